/*
 * Loads banner link and text records from a local data file and keeps only those whose banner ID
 * is in the requested list. GetDataMList reads the whole file into a dictionary, fills one
 * instance per entry through SetData_fromMetaObj, and then filters by ID. A missing file, a
 * non-zero load result or any exception returns whatever was collected up to that point, which may
 * be empty.
 */
using System;
using System.IO;
using System.Collections.Generic;

public class BannerCompanyDataM {
	// 広告ID
	public int _banner_id;
	// 画像ID
	public string _img_id;
	// 共通1端末共通遷移先
	public string _transition;
	// 共通2端末共通遷移先
	public string _transition_ios;
	// 共通3端末共通遷移先
	public string _transition_amazon;
	// テキスト
	public string _event_text;
	// 表示フラグ
	public int _view_flg;
	// 表示順
	public int _view_sort;
	// タイトル
	public string _event_title;
	
	public void SetData_fromMetaObj(IDictionary<string, object> meta_obj){
		Common.SetMemberValue_fromMetaObj(this, meta_obj);
	}

	public static List<BannerCompanyDataM> GetDataMList(List<int> banner_id_list) {
		List<BannerCompanyDataM> banner_company_data_m_list = new List<BannerCompanyDataM>();

		int result = 0;

		try {
			string path = Common.GetLocalInstallFilePath("db/banner_company_data_m.dat");
			if (!File.Exists(path)) {
				return banner_company_data_m_list;
			}

			Dictionary<string, object> meta_obj = ObretiaFile.LoadLocalDBFile_toDicionary(path, "DB_FILE_KEY_PLACEHOLDER", out result);
			if (result != 0) {
				return banner_company_data_m_list;
			}

			foreach (KeyValuePair<string, object> kvp in meta_obj as IDictionary<string, object>) {
				BannerCompanyDataM banner_period_data_m = new BannerCompanyDataM();
				banner_period_data_m.SetData_fromMetaObj(kvp.Value as IDictionary<string, object>);

				// Every entry is parsed before the ID check, and List.Contains is a linear scan,
				// so the cost grows with entries times requested IDs.
				if (banner_id_list.Contains(banner_period_data_m._banner_id)) {
					banner_company_data_m_list.Add(banner_period_data_m);
				}
			}
		}catch(Exception) {
		}
		return banner_company_data_m_list;
	}
}
