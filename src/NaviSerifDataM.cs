/*
 * Master record with speaker, face, priority, order, rate, wait, conditions, place, text, mouth
 * animation, action and voice fields, plus start and end time strings. The static loader reads
 * navi_serif_data_m.dat, fills one record per entry through the shared reflective setter, and
 * returns a list on every path.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class NaviSerifDataM
{
	public int _serif_id;
	public int _chara_id;
	public int _face;
	public int _dere_flg;
	public int _priority;
	public int _order_no;
	public int _rate;
	public int _wait_time;
	public string _conditions;
	public string _place;
	public string _name;
	public string _serif; 
	public int _mouth_anim;
	public int _action;
	public int _open_flg;
	public string _voice;
	public string _start_time;
	public string _end_time;
		
	public NaviSerifDataM() {
	}

	public void  SetData_fromMetaObj(IDictionary<string, object> meta_obj)
	{
		Common.SetMemberValue_fromMetaObj(this, meta_obj);
	}
	
	public static List<NaviSerifDataM> LoadGetBingoPeriodDataMList_fromFile() {
		List<NaviSerifDataM> all_data_m_array = new List<NaviSerifDataM>();
		int file_err_chk = (int)FILE_ERR_CHK.CHK_SUCCESS;
		
		try {
			string path = Common.GetLocalInstallFilePath("db/navi_serif_data_m.dat");
			if (! File.Exists(path)) {
				// ファイルが存在しない.
				return all_data_m_array;
			}
			
			Dictionary<string, object> meta_data =  ObretiaFile.LoadLocalDBFile_toDicionary(
				path,  
				"YOUR_DB_FILE_KEY", out file_err_chk);
			if (file_err_chk != (int)FILE_ERR_CHK.CHK_SUCCESS) {
				return all_data_m_array;
			}
			
			foreach (KeyValuePair<string, object> kv_pair in meta_data) {
				NaviSerifDataM record_data = new NaviSerifDataM();
				record_data.SetData_fromMetaObj(kv_pair.Value as IDictionary<string, object>);
				all_data_m_array.Add( record_data );
			}
		} catch (Exception e) {
			CrashReport.AddTyousaMsg("navi_serif_data_m.dat");
			CrashReport.ReportLocalLogicalError(
				e.GetType().ToString(), 
				e.StackTrace
			);
		}
		
		return all_data_m_array;
	}
}
