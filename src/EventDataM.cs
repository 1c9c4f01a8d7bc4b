/*
 * Master record for an event. It holds banners, transitions and texts for its teaser, open and
 * result phases, plus four time strings that split its life into those phases. The time checks
 * parse the strings on every call and compare them with the given time. GetDataMList loads every
 * record from event_data_m.dat and, on a missing file, a load error or an exception, returns what
 * it has read so far, which is often empty.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class EventDataM
{
	public int _event_id;
	public int _event_type;
	public string _name;
	public string _transition_teaser;
	public string _transition_open;
	public string _transition_result;
	public string _banner_teaser;
	public string _banner_open;
	public string _banner_result;
	public int _banner_view_sort;
	public int _platform_flg;
	public string _interval_week;
	public string _interval_date;
	public string _start_teaser_time;
	public string _start_time;
	public string _end_time;
	public string _end_result_time;
	public string _directory;
	public int _banner_open_user_lv;
	public string _banner_text_teaser;
	public string _banner_text_open;
	public string _banner_text_result;

	public EventDataM () {

	}

	public bool IsInPeriod(DateTime time)
	{
		DateTime start_time = TimeManager.String2DateTime2(_start_teaser_time);
		DateTime end_time = TimeManager.String2DateTime2(_end_result_time);
		// Covers the whole life of the event, from the teaser start through the result end, with
		// both ends included.
		return (start_time.CompareTo(time) <= 0) && (end_time.CompareTo(time) >= 0);
	}

	public bool IsTeaser(DateTime time)
	{
		DateTime start_teaser_time = TimeManager.String2DateTime2(_start_teaser_time);
		DateTime start_time = TimeManager.String2DateTime2(_start_time);
		// The phases split at their boundaries: teaser is [start_teaser, start), open is [start,
		// end], and result is (end, end_result]. At exactly _start_time the event is open, not in
		// teaser, and at exactly _end_time it is still open.
		return (start_teaser_time.CompareTo(time) <= 0) && (start_time.CompareTo(time) > 0);
	}

	public bool IsOpen(DateTime time)
	{
		DateTime start_time = TimeManager.String2DateTime2(_start_time);
		DateTime end_time = TimeManager.String2DateTime2(_end_time);
		return (start_time.CompareTo(time) <= 0) && (end_time.CompareTo(time) >= 0);
	}

	public bool IsResult(DateTime time)
	{
		DateTime end_time = TimeManager.String2DateTime2(_end_time);
		DateTime end_result_time = TimeManager.String2DateTime2(_end_result_time);
		// Strictly after _end_time, so this never overlaps IsOpen.
		return (end_time.CompareTo(time) < 0) && (end_result_time.CompareTo(time) >= 0);
	}

	public bool IsAfterTeaser(DateTime time) {
		DateTime start_teaser_time = TimeManager.String2DateTime2(_start_teaser_time);
		return start_teaser_time.CompareTo(time) <= 0 ;
	}
	public bool IsEnd(DateTime time) {
		DateTime end_result_time = TimeManager.String2DateTime2(_end_result_time);
		// True only strictly after _end_result_time, so at that exact instant IsInPeriod is still
		// true and this is false.
		return end_result_time.CompareTo(time) < 0;
	}

	/**
	チームバトルイベントか
	*/
	public bool IsTeamBtl() {
		return (_event_type == 127);
	}

	public void  SetData_fromMetaObj(IDictionary<string, object> meta_obj)
	{
		Common.SetMemberValue_fromMetaObj(this, meta_obj);
	}

	// マスタデータリストを返す.
	public static List<EventDataM> GetDataMList(DateTime time)
	{
		List<EventDataM> ret_record_data_m_list = new List<EventDataM>();
		int file_err_chk = (int)FILE_ERR_CHK.CHK_SUCCESS;
		try
		{
			string path = Common.GetLocalInstallFilePath("db/event_data_m.dat");
			if (!File.Exists(path))
			{
				// ファイルが存在しない.
				return ret_record_data_m_list;
			}
			Dictionary<string, object> meta_data = ObretiaFile.LoadLocalDBFile_toDicionary(
				path,
				"YOUR_DB_FILE_KEY", out file_err_chk);
			if (file_err_chk != (int)FILE_ERR_CHK.CHK_SUCCESS)
			{
				return ret_record_data_m_list;
			}
			foreach (KeyValuePair<string, object> kv_pair in meta_data)
			{
				EventDataM rd_data = new EventDataM();
				rd_data.SetData_fromMetaObj(kv_pair.Value as IDictionary<string, object>);
				ret_record_data_m_list.Add(rd_data);
			}
		}
		catch (Exception) { }

		return ret_record_data_m_list;
	}
}
