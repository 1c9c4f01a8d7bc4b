/*
 * Loads every record of chara_grow_rarity_data_m.dat into a list and hands each raw entry to the
 * InitMetaData method inherited from GameLib.RarityData. Unlike the other master loaders here, it
 * returns null, not an empty list, when the file is missing, fails to load or throws. An exception
 * is also sent to the crash report.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class CharaGrowRarityDataM : GameLib.RarityData {
	public CharaGrowRarityDataM() {}
	private void SetData_fromMetaObj(IDictionary<string, object> meta_obj) {
		Common.SetMemberValue_fromMetaObj(this, meta_obj);
	}

	/**
	全キャラのデータを持つジェネリックリストを返す
	*/
	public static List<CharaGrowRarityDataM> LoadGetCharaGrowRarityDataMList_fromFile() {

		List<CharaGrowRarityDataM> all_chara_data_m_array = new List<CharaGrowRarityDataM>();
		int file_err_chk = (int)FILE_ERR_CHK.CHK_SUCCESS;

		try {
			string path = Common.GetLocalInstallFilePath("db/chara_grow_rarity_data_m.dat");
			if (! File.Exists(path)) {
				// ファイルが存在しない.
				return null;
			}
			Dictionary<string, object> meta_data =  ObretiaFile.LoadLocalDBFile_toDicionary(
				path,  
				"YOUR_DB_FILE_KEY", out file_err_chk);
			if (file_err_chk != (int)FILE_ERR_CHK.CHK_SUCCESS) {
				return null;
			}
			foreach (KeyValuePair<string, object> kv_pair in meta_data) {
				CharaGrowRarityDataM main_data = new CharaGrowRarityDataM();
				// MetaObjectをメンバ変数にセットする.
				main_data.InitMetaData(kv_pair.Value);
				all_chara_data_m_array.Add( main_data );
			}
		} catch (Exception e) {
			// The file name is attached before the exception type and stack trace are sent, so the
			// report shows which master file failed.
			CrashReport.AddTyousaMsg("chara_grow_rarity_data_m.dat");
			CrashReport.ReportLocalLogicalError(
				e.GetType().ToString(), 
				e.StackTrace
			);
			return null;
		}

		return all_chara_data_m_array;
	}
}
