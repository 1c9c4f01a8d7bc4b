//管理拡張ログ種別マスター
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Manage{
	/// <summary>
	/// One row of the build log type master data from db/manage_build_log_type_data_m.dat, filled
	/// through SetData_fromMetaObj.
	/// </summary>
	public class ManageBuildLogTypeDataM {

		//Meta Data Define Part
		//管理アクション
		public int _man_id;



		//経営指標 1:経営 2:スタジアム 3:クラブハウス
		public int _type;

		//管理値ここから(MIN MAX)



		//拡張するために必要なレベル
		public int _lv;



		//獲得出来る経験値(MIN)
		public int _min_exp;

		//獲得出来る経験値(MAX)
		public int _max_exp;



		//管理値ここまで(MIN MAX)



		//拡張をしたキャラが実行する行動
		//		a:estimate:無し
		//		a:receipt:受付
		//		a:mail:郵送
		//		a:build:工事
		//		a:ident_1:鑑定
		//		a:ident_2:評議
		//		a:storage_1:倉庫整理1
		//		a:storage_2:倉庫整理2
		//		a:cashier_1:会計
		//		a:cashier_2:会計整理
		//		a:detery_1:実験
		//		a:detery_2:片付け
		//		a:nomal:管理室で行動
		//		a:angel:
		public string _chara_action;
		
		public void SetData_fromMetaObj(IDictionary<string,System.Object> meta_obj)
		{
			Common.SetMemberValue_fromMetaObj(this, meta_obj, new string[]{});
		}



		/// <summary>
		/// Same shape as the build data loader: a missing file or a nonzero error gives an empty
		/// list, and an exception is reported and leaves the rows added so far.
		/// </summary>
		public static List<ManageBuildLogTypeDataM> LoadGetManageBuildLogTypeDataMList_fromFile(){
			
			List<ManageBuildLogTypeDataM> _manage_build_log_type_data_m_list = new List<ManageBuildLogTypeDataM> ();
			
			int error;
			
			try
			{
				string save_path = Common.GetLocalInstallFilePath ("db/manage_build_log_type_data_m.dat");
				
				if( !System.IO.File.Exists ( save_path ) ){
					return _manage_build_log_type_data_m_list;
				}
				
				Dictionary<string, System.Object>	data;
				
				
				// error is read only after the call returns; a nonzero value returns the list
				// while it is still empty.
				data	= ObretiaFile.LoadLocalDBFile_toDicionary( save_path, "LOCAL_DB_KEY_PLACEHOLDER", out error );
				if(error!=0)
				{
					//破損しています
					return _manage_build_log_type_data_m_list;
				}
				
				
				
				
				// Rows are added in the dictionary's enumeration order; a value that is not a
				// dictionary reaches SetData_fromMetaObj as null through the as cast.
				foreach (var meta_itr in data) { 
					ManageBuildLogTypeDataM one_data_ins = new ManageBuildLogTypeDataM ();
					one_data_ins.SetData_fromMetaObj (meta_itr.Value as IDictionary<string,System.Object>); 
					_manage_build_log_type_data_m_list.Add(one_data_ins);
				}
			}
			catch(Exception e)
			{
				//固定ファイルなので出ないはず
				CrashReport.AddTyousaMsg("manage_build_log_type_data_m.dat");
				// The file name is added as a note before the exception's type name and stack
				// trace are reported, and execution then falls through to return the list.
				CrashReport.ReportLocalLogicalError( e.GetType().ToString(), e.StackTrace );
			}
			
			return _manage_build_log_type_data_m_list;
		}
	}
}
