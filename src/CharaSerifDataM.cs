/*
 * Master record with speaker, face, priority, order, rate, wait, conditions, place, text, mouth
 * animation, action and voice fields. The static loader reads chara_serif_data_m.dat and fills one
 * record per entry through the shared reflective setter.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class CharaSerifDataM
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
	public int _special_flg;

	public CharaSerifDataM() {
	}

	public void  SetData_fromMetaObj(IDictionary<string, object> meta_obj)
	{
		Common.SetMemberValue_fromMetaObj(this, meta_obj);
	}

	/// <summary>
	/// Returns an empty list when the file is missing or fails to load. On an exception it reports
	/// the file name, exception type and stack trace, then returns the records read so far. Every
	/// path returns a list, never null.
	/// </summary>
	public static List<CharaSerifDataM> LoadGetBingoPeriodDataMList_fromFile() {
		List<CharaSerifDataM> all_data_m_array = new List<CharaSerifDataM>();
		int file_err_chk = (int)FILE_ERR_CHK.CHK_SUCCESS;
		
		try {
			string path = Common.GetLocalInstallFilePath("db/chara_serif_data_m.dat");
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
				CharaSerifDataM record_data = new CharaSerifDataM();
				record_data.SetData_fromMetaObj(kv_pair.Value as IDictionary<string, object>);
				all_data_m_array.Add( record_data );
			}
		} catch (Exception e) {
			CrashReport.AddTyousaMsg("chara_serif_data_m.dat");
			CrashReport.ReportLocalLogicalError(
				e.GetType().ToString(), 
				e.StackTrace
			);
		}
		
		return all_data_m_array;
	}
}
