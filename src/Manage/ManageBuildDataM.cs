//管理拡張マスターデータ
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Manage{
	/// <summary>
	/// One row of the build master data from db/manage_build_data_m.dat, filled by passing the row
	/// to Common.SetMemberValue_fromMetaObj.
	/// </summary>
	public class ManageBuildDataM {

		//Meta Data Define Part

		//管理施設種別 1:応援　2:宣伝 3:回復
		public int _man_id;

		//経営指標 1:経営 2:スタジアム 3:クラブハウス
		public int _type;

		//宣伝等のレベル
		public int _lv;

		//拡張するために必要なGOLD
		public int _need_gold;

		//処理に乗っとる画像名
		public string _img;

		//宣伝等の効力
		public int _base_val;

		//スキルをもった者が拡張すると効力がのびるか 0;のびない 1:のびる
		public int _extend_flg;

		//拡張にかかる時間
		public int _build_time;

		//リミットを超えて加速する際にひつような数字を上から掛ける
		public int _speed_use_num;

		//ミニゲーム背景
		public int _game_bg_img;

		//他施設をタッチしたから、どれくらい管理施設を伸ばすか
		public int _add_house;
		
		public void SetData_fromMetaObj(IDictionary<string,System.Object> meta_obj)
		{
			Common.SetMemberValue_fromMetaObj(this, meta_obj, new string[]{});
		}



		/// <summary>
		/// Returns an empty list when the file is missing or the load reports a nonzero error. An
		/// exception is reported to CrashReport, and the list is then returned with whatever rows
		/// were added before it was thrown.
		/// </summary>
		public static List<ManageBuildDataM> LoadGetManageBuildDataMList_fromFile(){
			
			List<ManageBuildDataM> _accessory_m_data_list = new List<ManageBuildDataM> ();

			int error;

			try
			{
				string save_path = Common.GetLocalInstallFilePath ("db/manage_build_data_m.dat");
				
				if( !System.IO.File.Exists ( save_path ) ){
					return _accessory_m_data_list;
				}
				
				Dictionary<string, System.Object>	data;
				

				data	= ObretiaFile.LoadLocalDBFile_toDicionary( save_path, "LOCAL_DB_KEY_PLACEHOLDER", out error );
				if(error!=0)
				{
					//破損しています
					return _accessory_m_data_list;
				}




				foreach (var meta_itr in data) { 
					ManageBuildDataM one_data_ins = new ManageBuildDataM ();
					// Each top-level value of the loaded dictionary is one row; its key is not
					// kept.
					one_data_ins.SetData_fromMetaObj (meta_itr.Value as IDictionary<string,System.Object>); 
					_accessory_m_data_list.Add(one_data_ins);
				}
			}
			catch(Exception e)
			{
				//固定ファイルなので出ないはず
				CrashReport.AddTyousaMsg("manage_build_data_m.dat");
				CrashReport.ReportLocalLogicalError( e.GetType().ToString(), e.StackTrace );
			}
			
			return _accessory_m_data_list;
		}

	}
}
