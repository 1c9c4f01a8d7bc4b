/*
 * Reads a user id, a character id and a start time from a server response dictionary; keys that
 * are absent leave their fields unchanged.
 */
using System.Collections.Generic;

namespace GameLib
{
	public class SpecialUserData
	{
		public int _user_id;
		public int _chara_id;
		public string _start_time;

		/// <summary>
		/// サーバ返却用コンストラクタ
		/// </summary>
		public SpecialUserData(object a_data)
		{
			this.InitMetaData(a_data);			
		}

		public SpecialUserData()
		{
		}

		/// <summary>
		/// レスポンスからの情報取得
		/// </summary>
		public void InitMetaData(System.Object meta_obj)
		{
			
			Dictionary<string,System.Object> ht = meta_obj as Dictionary<string,System.Object>;
			if ( ht == null )
			{
				return;
			}
						
			if( ht.ContainsKey( "user_id" ) ) _user_id= (int)ht[ "user_id" ];
			if( ht.ContainsKey( "chara_id" ) ) _chara_id= (int)ht[ "chara_id" ];
			// The start time is kept as the raw string and is not converted to a DateTime.
			if( ht.ContainsKey( "start_time" ) ) _start_time= (string)ht[ "start_time" ];
		}
	}
}
