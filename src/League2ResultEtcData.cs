/*
 * Holds the owner's before and after state from a match result, parsed from a JSON string. That
 * state covers level, friend count, experience, newly unlocked formations, and optional nested
 * team battle and event type 5 payloads that their own classes parse. Every key is optional, and a
 * missing key leaves the field as it was, which is zero or null on a fresh object. Callers read
 * the values through the getters after fromValueString.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class League2ResultEtcData
{
    private int _ver;
    private int _owner_before_lv;
    private int _owner_after_lv;
    private int _owner_before_friend_num;
    private int _owner_after_friend_num;
    private long _owner_before_exp;
    private long _owner_after_exp;
    private string _unlock_formation_ids_str;
    private TeamBtlInfoData _team_btl_info_data;
    private League2ResultEtcDataEventType5Data _event_type5_data;

    public TeamBtlInfoData GetTeamBtlInfoData()
    {
        return _team_btl_info_data;
    }

    public League2ResultEtcDataEventType5Data GetEventType5Data()
    {
        return _event_type5_data;
    }

    public void SetEventType5Data(League2ResultEtcDataEventType5Data event_type5_data)
    {
        _event_type5_data = event_type5_data;
    }

    /// <summary>
    /// 解放されたフォーメーションのIDのリスト
    /// </summary>
    public int[] GetUnlockFormationIdAry()
    {
        // Null or empty text yields an empty array rather than null, so callers can loop over the
        // result without a check.
        if (string.IsNullOrEmpty(_unlock_formation_ids_str))
        {
            return new int[0];
        }

        // Each call parses the text again into a new array, so "3,7,12" gives [3, 7, 12]. Every
        // item must be an integer, or int.Parse throws.
        string[] splitAry = _unlock_formation_ids_str.Split(new char[] { ',' });
        int[] unlockIdAry = new int[splitAry.Length];
        for (int i = 0; i < splitAry.Length; i++)
        {
            unlockIdAry[i] = int.Parse(splitAry[i]);
        }
        return unlockIdAry;
    }

    public void fromValueString(string val_str)
    {
        if (string.IsNullOrEmpty(val_str))
        {
            return;
        }

        JsonData json_data = JsonMapper.ToObject(val_str);
        Dictionary<string, object> meta_obj = Common.JsonData2DictionaryEx(json_data);
        if (meta_obj.ContainsKey("ver"))
        {
            // Numbers arrive in the dictionary as objects, so each one is turned into text and
            // parsed; the experience values use long.
            _ver = int.Parse(meta_obj["ver"].ToString());
        }
        if (meta_obj.ContainsKey("before_lv"))
        {
            _owner_before_lv = int.Parse(meta_obj["before_lv"].ToString());
        }
        if (meta_obj.ContainsKey("after_lv"))
        {
            _owner_after_lv = int.Parse(meta_obj["after_lv"].ToString());
        }
        if (meta_obj.ContainsKey("before_friend"))
        {
            _owner_before_friend_num = int.Parse(meta_obj["before_friend"].ToString());
        }
        if (meta_obj.ContainsKey("after_friend"))
        {
            _owner_after_friend_num = int.Parse(meta_obj["after_friend"].ToString());
        }
        if (meta_obj.ContainsKey("before_exp"))
        {
            _owner_before_exp = long.Parse(meta_obj["before_exp"].ToString());
        }
        if (meta_obj.ContainsKey("after_exp"))
        {
            _owner_after_exp = long.Parse(meta_obj["after_exp"].ToString());
        }
        if (meta_obj.ContainsKey("unlock_formation_ids_str"))
        {
            // Kept as raw text; GetUnlockFormationIdAry splits it on each request.
            _unlock_formation_ids_str = meta_obj["unlock_formation_ids_str"].ToString();
        }

        if (meta_obj.ContainsKey("team_btl_info_data"))
        {
            _team_btl_info_data = new TeamBtlInfoData();
            // The nested value is itself a serialized string, which TeamBtlInfoData parses. A new
            // instance replaces any earlier one.
            _team_btl_info_data.fromValueString(meta_obj["team_btl_info_data"].ToString());
        }

        if (meta_obj.ContainsKey("event_type5_data"))
        {
            _event_type5_data =
                new League2ResultEtcDataEventType5Data();
            // Follows the same nested pattern; SetEventType5Data can also replace this object
            // directly.
            _event_type5_data.fromValueString(
                meta_obj["event_type5_data"].ToString());
        }
    }

    public int GetBeforeOwnerLevel()
    {
        return _owner_before_lv;
    }

    public int GetAfterOwnerLevel()
    {
        return _owner_after_lv;
    }

    public int GetBeforeOwnerFriendNum()
    {
        return _owner_before_friend_num;
    }

    public int GetAfterOwnerFriendNum()
    {
        return _owner_after_friend_num;
    }

    public long GetBeforeOwnerExp()
    {
        return _owner_before_exp;
    }

    public long GetAfterOwnerExp()
    {
        return _owner_after_exp;
    }
}
