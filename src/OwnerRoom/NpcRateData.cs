/*
 * Holds a rate, a priority, a tap flag and a validity window, read from a string-keyed dictionary
 * in which every key is optional. An absent key leaves that field's default, so an empty
 * dictionary gives rate 0, priority 0, tap on and a window from DateTime.MinValue to
 * DateTime.MaxValue. IsEffective passes the window to TimeManager.IsPeriod.
 */
using System;
using System.Collections.Generic;

namespace OwnerRoom
{
    public class NpcRateData
    {
        public int _rate = 0;
        public int _priority = 0;
        public bool _is_tap = true;
        public DateTime _start_time = DateTime.MinValue;
        public DateTime _end_time = DateTime.MaxValue;

        public NpcRateData() {}

        public NpcRateData(Dictionary<string, object> a_data) {
            if (a_data.ContainsKey("rate")) {
                _rate = int.Parse(a_data["rate"].ToString());
            }
            if (a_data.ContainsKey("priority")) {
                _priority = int.Parse(a_data["priority"].ToString());
            }
            if (a_data.ContainsKey("is_tap")) {
                // Only a parsed value of 1 sets the flag, so 0 or 2 both give false, and a
                // non-integer value makes int.Parse throw.
                _is_tap = (int.Parse(a_data["is_tap"].ToString()) == 1) == true;
            }
            if (a_data.ContainsKey("start_time") &&
                a_data["start_time"] != null) {
                _start_time = TimeManager.String2DateTime(a_data["start_time"].ToString());
            }
            if (a_data.ContainsKey("end_time") &&
                 a_data["end_time"] != null) {
                _end_time = TimeManager.String2DateTime(a_data["end_time"].ToString());
            }
        }
        public bool IsEffective()
        {
            return TimeManager.IsPeriod(_start_time, _end_time);
        }
    }
}
