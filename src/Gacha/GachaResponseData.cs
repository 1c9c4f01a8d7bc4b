/*
 * Parses the server's scout status reply into three lookup tables, one each for normal, shiratori
 * and box scouts, keyed by set id. The constructor reads three nested maps from the reply, builds
 * one response object per entry and files it under that object's _set_id. The keys of the nested
 * entries are ignored. The Get methods return the entry for a set id, or null when none was
 * received, and each response class leaves its field defaults in place when given a null map.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Gacha
{
	public class GachaResponseData
	{
		Dictionary<int, NormalScoutResponseData>		_normal_scout_response_data_dic = new Dictionary<int, NormalScoutResponseData>();
		Dictionary<int, ShiratoriResponseData>			_shiratori_response_data_dic = new Dictionary<int, ShiratoriResponseData>();
		Dictionary<int, BoxResponseData>				_box_response_data_dic = new Dictionary<int, BoxResponseData>();

		/// <summary>
		/// A null reply leaves all three tables empty; otherwise each of the three keys must be
		/// present and hold a map, and two entries with the same _set_id make Add throw.
		/// </summary>
		public GachaResponseData (Dictionary<string, object> data)
		{
			if(data == null)
			{
				return;
			}

			#region 通常スカウト
			Dictionary<string, object> scout_data_ary = (Dictionary<string, object>)data["normal_scout_ary"];
			
			foreach (KeyValuePair<string, object> kvp in scout_data_ary)
			{
				NormalScoutResponseData scout_response_data = new NormalScoutResponseData((Dictionary<string, object>)kvp.Value);
				
				_normal_scout_response_data_dic.Add(scout_response_data._set_id, scout_response_data);
			}
			#endregion
			
			#region 白鳥スカウト
			Dictionary<string, object> shiratori_data_ary = (Dictionary<string, object>)data["shiratori_scout_ary"];
			
			foreach (KeyValuePair<string, object> kvp in shiratori_data_ary)
			{
				ShiratoriResponseData response_data = new ShiratoriResponseData((Dictionary<string, object>)kvp.Value);
				
				_shiratori_response_data_dic.Add(response_data._set_id, response_data);
			}
			#endregion
			
			#region 箱ガチャスカウト
			Dictionary<string, object> box_data_ary = (Dictionary<string, object>)data["box_scout_ary"];
			
			foreach (KeyValuePair<string, object> kvp in box_data_ary)
			{
				BoxResponseData response_data = new BoxResponseData((Dictionary<string, object>)kvp.Value);
				
				_box_response_data_dic.Add(response_data._set_id, response_data);
			}
			#endregion
		}
		
		public NormalScoutResponseData GetNormalScoutDataBySetId(int set_id)
		{
			// Returns null rather than throwing for an unknown set id, so callers must handle an
			// absent entry.
			if(! _normal_scout_response_data_dic.ContainsKey(set_id))
			{
				return null;
			}
			
			return _normal_scout_response_data_dic[set_id];
		}
		
		public ShiratoriResponseData GetShiratoriScoutDataBySetId(int set_id)
		{
			if(! _shiratori_response_data_dic.ContainsKey(set_id))
			{
				return null;
			}
			
			return _shiratori_response_data_dic[set_id];
		}
		
		public BoxResponseData GetBoxScoutDataBySetId(int set_id)
		{
			if(! _box_response_data_dic.ContainsKey(set_id))
			{
				return null;
			}
			
			return _box_response_data_dic[set_id];
		}
	}

	
	public class NormalScoutResponseData
	{
		public int		_set_id = 0;
		public int		_count = 0;
		public int		_is_open = 0;		// (購入可能数が大丈夫かを判断するフラグ)
		
		public NormalScoutResponseData(Dictionary<string, object> data)
		{
			if(data == null)
			{
				return;
			}
			
			Common.SetMemberValue_fromMetaObj(this, data);
		}
	}
	
	public class ShiratoriResponseData
	{
		public int		_set_id = 0;
		public int		_count = 0;
		public string	_object_str = null;
		public string	_token = null;
		public int		_is_open = 0;		// (購入可能数が大丈夫かを判断するフラグ)
		
		public ShiratoriResponseData(Dictionary<string, object> data)
		{
			if(data == null)
			{
				return;
			}
			
			Common.SetMemberValue_fromMetaObj(this, data);
		}
	}
	
	public class BoxResponseData
	{
		public int		_set_id = 0;
		public int		_total_num = 0;
		public int		_left_num = 0;
		public string	_box_token = null;
		public bool		_reset_flag = false;
		public int		_is_open = 0;		// (購入可能数が大丈夫かを判断するフラグ)
		
		//#### ミラー召喚の場合 ###
		public int		_reset_num = -1;
		
		//#### ビビットタウンガチャの場合 ###
		public int		_is_last_step = 0;
		/// <summary>
		/// _step and _next_set_id stay -1 when the constructor receives a null map.
		/// </summary>
		public int		_step = -1;
		public int		_next_set_id = -1;
		
		public BoxResponseData(Dictionary<string, object> data)
		{
			if(data == null)
			{
				return;
			}
			
			Common.SetMemberValue_fromMetaObj(this, data);
		}
	}
}
