/*
 * Parses the "chara_data_list" value of a start response into strings split on commas. A missing
 * key or an empty value leaves an empty list, and pieces are kept untrimmed, including empty ones.
 */
using GameLib;
using System.Collections.Generic;

namespace MedalExchange {
	/// <summary>
	/// 起動レスポンス用
	/// </summary>
	public class StartResponseData
	{
		public List<string> _chara_list;

		public StartResponseData( Dictionary<string, object> response_data )
		{
			_chara_list = new List<string>();
			if( response_data.ContainsKey( "chara_data_list" ) )
			{
				string chara_str = response_data[ "chara_data_list" ].ToString();
				if( chara_str != string.Empty )
				{
					string[] chara = chara_str.Split( ',' );
					_chara_list.AddRange( chara );
				}
			}

		}
	}
}
