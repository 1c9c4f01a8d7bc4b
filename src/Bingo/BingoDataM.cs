/*
 * Master data for bingo periods, boards, lines and panels, with each record type loading itself
 * from its own local db file. Every loader resolves the install path and returns an empty list
 * when the file is missing or the read code is not CHK_SUCCESS. Otherwise it builds one record per
 * top-level dictionary value through SetData_fromMetaObj. Field filling is handed to
 * Common.SetMemberValue_fromMetaObj with a list of member names to skip, so the nested
 * dictionaries and the unit-type reference stay empty or null after loading. The loaders return
 * flat lists, and nothing here joins them by _period_id or _bingo_id.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

namespace Bingo{

public class BingoPeriodDataM
{
	public enum eResetType
	{
		None = 0,
		Weekly = 1,	//週間
	}

	public	int									_period_id;						//ビンゴ期間ID
	/// <summary>
	/// This is a raw int. eResetType names 0 as None and 1 as Weekly, but the field is not typed as
	/// that enum.
	/// </summary>
	public	int									_reset_period_type;				//リセット周期種別
	public	int									_beginner_flg;					//初心者フラグ
	public	int									_beginner_date;					//初心者条件達成日数
	public	string								_start_date;					//開始日
	public	string								_end_date;						//終了日
	public	string								_name;							//期間名
	public	string								_icon_img_path;					//アイコンてイメージパス
	public	string								_icon_select_img_path;			//選択時アイコンてイメージパス
	/// <summary>
	/// SetData_fromMetaObj skips this dictionary, so loading leaves it empty.
	/// </summary>
	public	Dictionary<int, BingoDataM>			_bingo_data_m_dic		= new Dictionary<int, BingoDataM>();

	public void SetData_fromMetaObj(IDictionary<string, object> meta_obj)
	{
		// Names listed in the array are excluded from the copy out of meta_obj.
		Common.SetMemberValue_fromMetaObj(this, meta_obj, new string[]{ "_bingo_data_m_dic" });
	}

	static public List<BingoPeriodDataM> LoadGetBingoPeriodDataMList_fromFile()
	{
		List<BingoPeriodDataM> ret_list = new List<BingoPeriodDataM>();

		int read_ret = 0;
		try{
			string data_file_path = Common.GetLocalInstallFilePath("db/bingo_period_data_m.dat");
			// A missing file is not an error: the empty list is returned and nothing is reported.
			if( File.Exists(data_file_path) == false ){	return ret_list;	}

			Dictionary<string,object> file_dic = ObretiaFile.LoadLocalDBFile_toDicionary(data_file_path, "YOUR_DB_FILE_KEY", out read_ret);
			if( read_ret != (int)FILE_ERR_CHK.CHK_SUCCESS ){	return ret_list;	}

			IDictionary<string, object> period_dic = file_dic;
			// The file's top-level keys are ignored. Each value is cast with as, so a value that
			// is not a string-keyed dictionary reaches SetData_fromMetaObj as null.
			foreach(KeyValuePair<string, object> pair in period_dic){
				BingoPeriodDataM	data = new BingoPeriodDataM();
					data.SetData_fromMetaObj(pair.Value as IDictionary<string, object>);
					ret_list.Add(data);
			}
		}
		catch(System.Exception e){
			// Any exception is reported to CrashReport with the file name. The list is then
			// returned holding whatever records were added before the failure.
			CrashReport.AddTyousaMsg("bingo_period_data_m.dat");
			CrashReport.ReportLocalLogicalError(e.GetType().ToString(), e.StackTrace);		return ret_list;
		}

		return ret_list;
	}
}

public class BingoDataM
{
	public	int									_period_id;				//ビンゴ期間ID
	public	int									_bingo_id;				//ビンゴID
	public	string								_reward_data;			//報酬データ

	/// <summary>
	/// Both dictionaries are excluded in SetData_fromMetaObj and stay empty after loading.
	/// </summary>
	public	Dictionary<int, BingoLineDataM>		_bingo_line_data_m_dic	= new Dictionary<int, BingoLineDataM>();
	public	Dictionary<int, BingoUnitDataM>		_bingo_unit_data_m_dic	= new Dictionary<int, BingoUnitDataM>();


	public void SetData_fromMetaObj(IDictionary<string, object> meta_obj)
	{
		Common.SetMemberValue_fromMetaObj(this, meta_obj, new string[]{ "_bingo_line_data_m_dic", "_bingo_unit_data_m_dic" });
	}

	static public List<BingoDataM> LoadGetBingoDataMList_fromFile()
	{
		List<BingoDataM> ret_list = new List<BingoDataM>();

		int read_ret = 0;
		try{
			string data_file_path = Common.GetLocalInstallFilePath("db/bingo_data_m.dat");
			if( File.Exists(data_file_path) == false ){	return ret_list;	}

			Dictionary<string,object> file_dic = ObretiaFile.LoadLocalDBFile_toDicionary(data_file_path, "YOUR_DB_FILE_KEY", out read_ret);
			if( read_ret != (int)FILE_ERR_CHK.CHK_SUCCESS ){	return ret_list;	}

			IDictionary<string, object> period_dic = file_dic;
			foreach(KeyValuePair<string, object> pair in period_dic){
				BingoDataM	data = new BingoDataM();
					data.SetData_fromMetaObj(pair.Value as IDictionary<string, object>);
					ret_list.Add(data);
			}
		}
		catch(System.Exception e){
			CrashReport.AddTyousaMsg("bingo_data_m.dat");
			CrashReport.ReportLocalLogicalError(e.GetType().ToString(), e.StackTrace);		return ret_list;
		}

		return ret_list;
	}
}

public class BingoLineDataM
{
	public	int		_period_id;				//ビンゴ期間ID
	public	int		_bingo_id;				//ビンゴID
	public	int		_line_id;				//ラインID
	public	string	_reward_data;			//報酬データ

	public void SetData_fromMetaObj(IDictionary<string, object> meta_obj)
	{
		// The exclusion array is empty, so every member of a line record may be filled from
		// meta_obj.
		Common.SetMemberValue_fromMetaObj(this, meta_obj, new string[]{});
	}

	static public List<BingoLineDataM> LoadGetBingoLineDataMList_fromFile()
	{
		List<BingoLineDataM> ret_list = new List<BingoLineDataM>();

		int read_ret = 0;
		try{
			string data_file_path = Common.GetLocalInstallFilePath("db/bingo_line_data_m.dat");
			if( File.Exists(data_file_path) == false ){	return ret_list;	}

			Dictionary<string,object> file_dic = ObretiaFile.LoadLocalDBFile_toDicionary(data_file_path, "YOUR_DB_FILE_KEY", out read_ret);
			if( read_ret != (int)FILE_ERR_CHK.CHK_SUCCESS ){	return ret_list;	}

			IDictionary<string, object> period_dic = file_dic;
			foreach(KeyValuePair<string, object> pair in period_dic){
				BingoLineDataM	data = new BingoLineDataM();
					data.SetData_fromMetaObj(pair.Value as IDictionary<string, object>);
					ret_list.Add(data);
			}
		}
		catch(System.Exception e){
			CrashReport.AddTyousaMsg("bingo_line_data_m.dat");
			CrashReport.ReportLocalLogicalError(e.GetType().ToString(), e.StackTrace);		return ret_list;
		}

		return ret_list;
	}
}

public class BingoUnitDataM
{
	public	int						_period_id;					//ビンゴ期間ID
	public	int						_bingo_id;					//ビンゴID
	public	int						_unit_id;					//パネルID
	public	int						_unit_type_id;				//ビンゴタイプID
	public	int						_inheritance_id;			//引継ぎビンゴID
	public	int						_clear_value;				//クリア条件数値
	public	string					_reward_data;				//報酬データ
	/// <summary>
	/// Excluded from loading, so it remains null after the loader runs.
	/// </summary>
	public	BingoUnitTypeDataM		_bingo_unit_type_data_m;	//ビンゴタイプマスター情報

	public void SetData_fromMetaObj(IDictionary<string, object> meta_obj)
	{
		Common.SetMemberValue_fromMetaObj(this, meta_obj, new string[]{ "_bingo_unit_type_data_m" });
	}

	/// <summary>
	/// Follows the same load path as the period loader, reading bingo_unit_data_m.dat.
	/// </summary>
	static public List<BingoUnitDataM> LoadGetBingoUnitDataMList_fromFile()
	{
		List<BingoUnitDataM> ret_list = new List<BingoUnitDataM>();

		int read_ret = 0;
		try{
			string data_file_path = Common.GetLocalInstallFilePath("db/bingo_unit_data_m.dat");
			if( File.Exists(data_file_path) == false ){	return ret_list;	}

			Dictionary<string,object> file_dic = ObretiaFile.LoadLocalDBFile_toDicionary(data_file_path, "YOUR_DB_FILE_KEY", out read_ret);
			if( read_ret != (int)FILE_ERR_CHK.CHK_SUCCESS ){	return ret_list;	}

			IDictionary<string, object> period_dic = file_dic;
			foreach(KeyValuePair<string, object> pair in period_dic){
				BingoUnitDataM	data = new BingoUnitDataM();
					data.SetData_fromMetaObj(pair.Value as IDictionary<string, object>);
					ret_list.Add(data);
			}
		}
		catch(System.Exception e){
			CrashReport.AddTyousaMsg("bingo_unit_data_m.dat");
			CrashReport.ReportLocalLogicalError(e.GetType().ToString(), e.StackTrace);		return ret_list;
		}

		return ret_list;
	}
}


}	//namespace Bingo
