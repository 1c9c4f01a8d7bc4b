/*
 * Holds one banner's display window as start and end time strings, checks a given time against it,
 * and loads every such record from the local master file banner_period_data_m.dat. Both
 * GetDataMList overloads read the file and fill one record per entry through the shared reflective
 * setter. The second one keeps only records whose banner ID is in the given list. A missing file,
 * a load error or any exception returns the list built so far, which is often empty, and nothing
 * is reported.
 */
using System;
using System.Collections.Generic;
using System.IO;


public class BannerPeriodDataM
{
	public int _banner_id;
	public string _start_time;
	public string _end_time;
	public BannerPeriodDataM() { }

	public bool IsInPeriod(DateTime time)
	{
		DateTime start_time = TimeManager.String2DateTime2(_start_time);
		DateTime end_time = TimeManager.String2DateTime2(_end_time);
		// The window is closed at both ends, so a time equal to the start or to the end counts as
		// inside.
		return (start_time.CompareTo(time) <= 0) && (end_time.CompareTo(time) >= 0);
	}

	public bool IsStart(DateTime time)
	{
		DateTime start_time = TimeManager.String2DateTime2(_start_time);
		return (start_time.CompareTo(time) <= 0);
	}

	public bool IsEnd(DateTime time)
	{
		DateTime end_time = TimeManager.String2DateTime2(_end_time);
		// This also uses <=, so at exactly the end time both IsInPeriod and IsEnd return true.
		return (end_time.CompareTo(time) <= 0);
	}

	public void  SetData_fromMetaObj(IDictionary<string, object> meta_obj)
	{
		Common.SetMemberValue_fromMetaObj(this, meta_obj);
	}

	// マスタデータリストを返す.
	public static List<BannerPeriodDataM> GetDataMList()
	{
		List<BannerPeriodDataM> ret_record_data_m_list = new List<BannerPeriodDataM>();
		int file_err_chk = (int)FILE_ERR_CHK.CHK_SUCCESS;
		try
		{
			string path = Common.GetLocalInstallFilePath("db/banner_period_data_m.dat");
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
				BannerPeriodDataM rd_data = new BannerPeriodDataM();
				rd_data.SetData_fromMetaObj(kv_pair.Value as IDictionary<string, object>);
				ret_record_data_m_list.Add(rd_data);
			}
		}
		catch (Exception) { }

		return ret_record_data_m_list;
	}

    // マスタデータリストを返す.
    public static List<BannerPeriodDataM> GetDataMList(List<int> bannerIdList)
    {
        List<BannerPeriodDataM> ret_record_data_m_list = new List<BannerPeriodDataM>();
        int file_err_chk = (int)FILE_ERR_CHK.CHK_SUCCESS;
        try
        {
            string path = Common.GetLocalInstallFilePath("db/banner_period_data_m.dat");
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
                BannerPeriodDataM rd_data = new BannerPeriodDataM();
                rd_data.SetData_fromMetaObj(kv_pair.Value as IDictionary<string, object>);
                // Filtering happens after each record is filled, so every entry is parsed even
                // when its ID is not wanted, and List.Contains scans the whole ID list for each
                // record.
                if(bannerIdList.Contains(rd_data._banner_id))
                ret_record_data_m_list.Add(rd_data);
            }
        }
        catch (Exception) { }

        return ret_record_data_m_list;
    }
}
