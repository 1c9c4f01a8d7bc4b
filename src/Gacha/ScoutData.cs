/*
 * Loads three kinds of scout master records from local DB files and turns them into GachaData for
 * display. Each GetScoutDataMList reads its file into a map, builds one record per entry and keeps
 * only the records whose period contains the given time. A missing file or a load error returns an
 * empty list, while an exception returns the rows collected before it. ConvertToGachaData then
 * merges a record with its server response from GachaResponseData to fill the single or multi draw
 * fields, and only the normal list is sorted, by _sort.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;

namespace Gacha
{
	/// <summary>
	/// One normal scout row; a row fills at most one side of GachaData, single when _num is 1 or
	/// multi when _num is above 1.
	/// </summary>
	public class ScoutDataM
	{
		public int		_man_id = 0;
		public int		_scout_id = 0;
		public int		_contents_id = 0;
		public int		_need_item_id = 0;
		public string	_name = null;
		public string	_text = null;
		public int		_daily = 0;
		public int		_type = 0;
		public int		_need_num = 0;
		public int		_num = 0;
		public int		_img_id = 0;
		public string	_start_time = null;
		public string	_end_time = null;
		public int		_need_item2_id = 0;
		public int		_need_num2 = 0;
		public int		_limit_count = 0;
		public int		_sort = 0;
		public int		_set_id = 0;
		public string	_img_left_path = null;
		public string	_img_right_path = null;
		public string	_img_thumb_path = null;
		public string	_img_thumb_select_path = null;
		public int		_prefab_type = 0;
		public int		_new_flg = 0;
		public string	_detail_img_list = null;
		public string	_disp_text = null;
		public int		_disp_font_size = 0;
		public int		_scout_group_id = 0;
		public int		_confirm9 = 0;
		/// <summary>
		/// Used as the open flag when the server sent no response for this set.
		/// </summary>
		public int		_is_always_open = 1;
		public int		_first_need_num = 0;
		
		/// <summary>
		/// After the fields are filled, a _limit_count of 0 becomes -1, the value used downstream
		/// for an unlimited count; any other value is kept.
		/// </summary>
		public void SetData_fromMetaObj(IDictionary<string, object> meta_obj)
		{
			Common.SetMemberValue_fromMetaObj(this, meta_obj);
			
			// 0は制限なし
			if(_limit_count == 0)
			{
				_limit_count = -1;
			}
		}
		
		/// <summary>
		/// Both ends are inclusive: with start 10:00 and end 12:00, times of 10:00 and 12:00 are in
		/// period and 12:01 is not.
		/// </summary>
		public bool IsInPeriod(DateTime time)
		{
			DateTime st_dt = TimeManager.String2DateTime2(_start_time);
			DateTime et_dt = TimeManager.String2DateTime2(_end_time);
			
			return (st_dt.CompareTo(time) <= 0) && (!(et_dt.CompareTo(time) < 0));
		}
		
		/// <summary>
		/// Checks only the end, so a scout that has not started yet still counts as not ended.
		/// </summary>
		public bool IsNotEnd(DateTime time)
		{
			DateTime et_dt = TimeManager.String2DateTime2(_end_time);
			
			return et_dt.CompareTo(time) >= 0;
		}
		
		/// <summary>
		/// Defaults both sides to id -1, price 0, count 0 and limit -1, then fills only the side
		/// that matches _num; a null response gives count 0 and takes the open flag from
		/// _is_always_open.
		/// </summary>
		public GachaData ConvertToGachaData(NormalScoutResponseData response_data)
		{
			GachaData gdata = new GachaData();
			
			gdata._extra_type = GachaData.EXTRA_TYPE.NORMAL;
			
			gdata._set_id = this._set_id;
			
			gdata._new_flag = (this._new_flg == 1) ? true : false;
			
			gdata._prefab_type = (GachaData.PREFAB_TYPE)this._prefab_type;
			
			gdata._start_time = TimeManager.String2DateTime2(this._start_time);
			gdata._end_time = TimeManager.String2DateTime2(this._end_time);
			
			gdata._disp_text = (this._disp_text == null) ? string.Empty : this._disp_text;
			// A font size of 0 falls back to 16.
			gdata._disp_font_size = (this._disp_font_size == 0) ? 16 : this._disp_font_size;
			
			// Concatenating null yields just gacha/, so an absent image path still gives a
			// non-null string.
			gdata._img_left_path = "gacha/" + this._img_left_path;
			gdata._img_right_path = "gacha/" + this._img_right_path;
			gdata._img_thumb_path = "gacha/" + this._img_thumb_path;
			gdata._img_thumb_select_path = "gacha/" + this._img_thumb_select_path;
			
			// The hina flag is set only for prefab type 999.
			gdata._is_hina = (this._prefab_type == 999);
			
			gdata._need_item_id = this._need_item_id;
			gdata._need_item2_id = this._need_item2_id;
			
			gdata._single_scout_id = -1;
			gdata._single_price = 0;
			gdata._single_num = 0;
			gdata._single_count = 0;
			gdata._single_limit_count = -1;
			
			gdata._multi_scout_id = -1;
			gdata._multi_price = 0;
			gdata._multi_num = 0;
			gdata._multi_count = 0;
			gdata._multi_limit_count = -1;
			
			// A _num of 0 or less fills neither side, leaving both scout ids at -1.
			if(this._num == 1)
			{
				gdata._single_scout_id = this._scout_id;
				gdata._single_price = this._need_num;
				gdata._single_num = this._num;
				
				if(response_data == null)
				{
					gdata._single_count = 0;
					gdata._is_open = _is_always_open;
				}
				else
				{
					gdata._single_count = response_data._count;
					gdata._is_open = response_data._is_open;
				}
				
				gdata._single_limit_count = this._limit_count;
				
				// The second-item prices are not defaulted above, so the unused side keeps
				// whatever GachaData initializes.
				gdata._single_price2 = _need_num2;
			}
			else if(this._num > 1)
			{
				gdata._multi_scout_id = this._scout_id;
				gdata._multi_price = this._need_num;
				gdata._multi_num = this._num;
				
				if(response_data == null)
				{
					gdata._multi_count = 0;
					gdata._is_open = _is_always_open;
				}
				else
				{
					gdata._multi_count = response_data._count;
					gdata._is_open = response_data._is_open;
				}
				
				gdata._multi_limit_count = this._limit_count;
				
				gdata._multi_price2 = _need_num2;
			}		
			
			return gdata;
		}
		
		
		/// <summary>
		/// Returns only the rows in period at the given time, ordered by ascending _sort.
		/// </summary>
		public static List<ScoutDataM> GetScoutDataMList(DateTime time)
		{
			List<ScoutDataM> scout_data_m_list = new List<ScoutDataM>();
			
			int err;
			
			// ここでとってくる
			try
			{
				string path = Common.GetLocalInstallFilePath("db/scout_data_m.dat");
				// A missing file or a nonzero error code returns an empty list; an exception
				// during parsing keeps the rows added before it, and those rows are still sorted.
				if(! File.Exists(path))
				{
					return scout_data_m_list;
				}
				
				Dictionary<string, object>	root_dic = ObretiaFile.LoadLocalDBFile_toDicionary(path, "<db-file-key>", out err);
				if(err != 0)
				{
					return scout_data_m_list;
				}

				IDictionary<string, object> root_obj = root_dic;

				foreach(KeyValuePair<string, object> kvp in root_obj)
				{
					ScoutDataM scout_data_m = new ScoutDataM();
					scout_data_m.SetData_fromMetaObj(kvp.Value as IDictionary<string, object>);
					
					if(scout_data_m.IsInPeriod(time))
					{
						scout_data_m_list.Add(scout_data_m);
					}
				}
			}
			catch(Exception)
			{
			}
			
			// ソートしておく
			scout_data_m_list.Sort(delegate(ScoutDataM a, ScoutDataM b)
			                       {
									// Ascending order: _sort values of 3 and 1 put the row with 1
									// first.
									return a._sort - b._sort;
			                       });

			return scout_data_m_list;
		}
	}
	
	/// <summary>
	/// Shiratori rows always describe a single draw, whose scout id is the set id.
	/// </summary>
	public class ShiratoriDataM
	{
		public int		_set_id = 0;
		public int		_contents_id = 0;
		public int		_limit_count = 0;
		public string	_start_time = null;
		public string	_end_time = null;
		public string	_img_left_path = null;
		public string	_img_right_path = null;
		public string	_img_thumb_path = null;
		public string	_img_thumb_select_path = null;
		public int		_prefab_type = 0;
		public string	_help_url = null;
		public string	_detail_img_list = null;
		public string	_disp_text = null;
		public int		_disp_font_size = 0;
		public int		_need_item_id = 0;
		public int		_price = 0;
		public int		_num = 0;
		public string	_remain_url = null;
		public int		_is_always_open = 1;

		public void SetData_fromMetaObj(IDictionary<string, object> meta_obj)
		{
			Common.SetMemberValue_fromMetaObj(this, meta_obj);
			
			// 0は制限なし
			if(_limit_count == 0)
			{
				_limit_count = -1;
			}
		}
		
		public bool IsInPeriod(DateTime time)
		{
			DateTime st_dt = TimeManager.String2DateTime2(_start_time);
			DateTime et_dt = TimeManager.String2DateTime2(_end_time);
			
			return (st_dt.CompareTo(time) <= 0) && (!(et_dt.CompareTo(time) < 0));
		}
		
		public bool IsNotEnd(DateTime time)
		{
			DateTime et_dt = TimeManager.String2DateTime2(_end_time);
			
			return et_dt.CompareTo(time) >= 0;
		}
		
		/// <summary>
		/// Null URLs become empty strings and _object_str is always empty; the token is copied only
		/// when a response exists and otherwise keeps GachaData's default.
		/// </summary>
		public GachaData ConvertToGachaData(ShiratoriResponseData response_data)
		{
			GachaData gdata = new GachaData();
			
			gdata._extra_type = GachaData.EXTRA_TYPE.SHIRATORI;
			
			gdata._set_id = this._set_id;
			
			gdata._new_flag = false;
			
			gdata._prefab_type = (GachaData.PREFAB_TYPE)this._prefab_type;
			
			gdata._start_time = TimeManager.String2DateTime2(this._start_time);
			gdata._end_time = TimeManager.String2DateTime2(this._end_time);
			
			gdata._disp_text = (this._disp_text == null) ? string.Empty : this._disp_text;
			gdata._disp_font_size = (this._disp_font_size == 0) ? 16 : this._disp_font_size;
			
			gdata._img_left_path = "gacha/" + this._img_left_path;
			gdata._img_right_path = "gacha/" + this._img_right_path;
			gdata._img_thumb_path = "gacha/" + this._img_thumb_path;
			gdata._img_thumb_select_path = "gacha/" + this._img_thumb_select_path;
			
			if(this._help_url == null)
			{
				gdata._help_url = string.Empty;
			}
			else
			{
				gdata._help_url = this._help_url;
			}
			
			if(this._remain_url == null)
			{
				gdata._remain_url = string.Empty;
			}
			else
			{
				gdata._remain_url = this._remain_url;
			}

			gdata._need_item_id = this._need_item_id;

			gdata._single_scout_id = this._set_id;
			gdata._single_price = this._price;
			gdata._single_num = this._num;
			gdata._single_limit_count = this._limit_count;

			if(response_data == null)
			{
				gdata._single_count = 0;
				gdata._object_str = string.Empty;
				gdata._is_open = _is_always_open;
			}
			else
			{
				gdata._single_count = response_data._count;
				gdata._object_str = string.Empty;
				gdata._is_open = response_data._is_open;
				gdata._token = response_data._token;
			}
			
			return gdata;
		}
		
		/// <summary>
		/// Uses the same loading and period filter as the normal list but returns the rows
		/// unsorted, in map enumeration order.
		/// </summary>
		public static List<ShiratoriDataM> GetScoutDataMList(DateTime time)
		{
			List<ShiratoriDataM> scout_data_m_list = new List<ShiratoriDataM>();
			
			int err;
			
			// ここでとってくる
			try
			{
				string path = Common.GetLocalInstallFilePath("db/shiratori_data_m.dat");
				if(! File.Exists(path))
				{
					return scout_data_m_list;
				}
				
				Dictionary<string, object>	root_dic = ObretiaFile.LoadLocalDBFile_toDicionary(path, "<db-file-key>", out err);
				if(err != 0)
				{
					return scout_data_m_list;
				}
				
				IDictionary<string, object> root_obj = root_dic;
				
				foreach(KeyValuePair<string, object> kvp in root_obj)
				{
					ShiratoriDataM scout_data_m = new ShiratoriDataM();
					scout_data_m.SetData_fromMetaObj(kvp.Value as IDictionary<string, object>);
					
					if(scout_data_m.IsInPeriod(time))
					{
						scout_data_m_list.Add(scout_data_m);
					}
				}
			}
			catch(Exception)
			{
			}
			
			return scout_data_m_list;
		}
	}
	
	/// <summary>
	/// Box rows have no limit count, so their SetData_fromMetaObj does not map 0 to unlimited.
	/// </summary>
	public class BoxDataM
	{
		public int		_set_id = 0;
		public int		_lineup_id = 0;
		public string	_start_time = null;
		public string	_end_time = null;
		public string	_img_left_path = null;
		public string	_img_right_path = null;
		public string	_img_thumb_path = null;
		public string	_img_thumb_select_path = null;
		public string	_disp_text = null;
		public int		_disp_font_size = 0;
		public int		_need_item_id = 0;
		public int		_need_num = 0;
		public int		_num = 0;
		public int		_prefab_type = 0;
		public string	_help_url = null;
		public string	_box_remain_url = null;
		public int		_enable_reset_num = 0;
		public int		_need_item2_id = 0;
		public int		_need_num2 = 0;
		public string 	_name = null;
		public int		_is_always_open = 1;

		public void SetData_fromMetaObj(IDictionary<string, object> meta_obj)
		{
			Common.SetMemberValue_fromMetaObj(this, meta_obj);
		}

		public bool IsNotEnd(DateTime time)
		{
			DateTime et_dt = TimeManager.String2DateTime2(_end_time);
			
			return et_dt.CompareTo(time) >= 0;
		}

		public bool IsInPeriod(DateTime time)
		{
			DateTime st_dt = TimeManager.String2DateTime2(_start_time);
			DateTime et_dt = TimeManager.String2DateTime2(_end_time);
			
			return (st_dt.CompareTo(time) <= 0) && (!(et_dt.CompareTo(time) < 0));
		}

		/// <summary>
		/// The response is read without a null check, so every box row needs its server response.
		/// Prefab type 1002 selects MIRA and every other value selects VIVID_TOWN.
		/// </summary>
		public GachaData ConvertToGachaData(BoxResponseData box_response_data)
		{
			GachaData gdata = new GachaData();
			
			if(_prefab_type == 1002)
			{
				gdata._extra_type = GachaData.EXTRA_TYPE.MIRA;
			}
			else
			{
				gdata._extra_type = GachaData.EXTRA_TYPE.VIVID_TOWN;
			}

			gdata._set_id = this._set_id;
			
			gdata._new_flag = false;
			
			gdata._prefab_type = (GachaData.PREFAB_TYPE)this._prefab_type;
			
			gdata._start_time = TimeManager.String2DateTime2(this._start_time);
			gdata._end_time = TimeManager.String2DateTime2(this._end_time);
			
			gdata._disp_text = (this._disp_text == null) ? string.Empty : this._disp_text;
			gdata._disp_font_size = (this._disp_font_size == 0) ? 16 : this._disp_font_size;
			
			gdata._img_left_path = "gacha/" + this._img_left_path;
			gdata._img_right_path = "gacha/" + this._img_right_path;
			gdata._img_thumb_path = "gacha/" + this._img_thumb_path;
			gdata._img_thumb_select_path = "gacha/" + this._img_thumb_select_path;
			
			gdata._help_url = _help_url;
			gdata._remain_url = _box_remain_url;
			
			gdata._need_item_id = this._need_item_id;
	
			gdata._single_scout_id = this._set_id;
			gdata._single_num = this._num;
			
			int		now_price = this._need_num;
			// The drawn count is the total minus the remaining: a total of 10 with 4 left gives 6
			// drawn, which is passed on with the total and the per-draw price.
			int		unlock_num = box_response_data._total_num - box_response_data._left_num;
			int		unlock_total_num = box_response_data._total_num;
			
			// 箱ガチャの購入数制限を設定
			gdata.SetBoxGachaLimit(unlock_total_num, unlock_num, now_price);

			// MIRA reuses the single scout id for multi draws; other box types set every multi
			// field to -1.
			if(gdata._extra_type == GachaData.EXTRA_TYPE.MIRA)
			{
				gdata._multi_scout_id = gdata._single_scout_id;
			}
			else
			{
				gdata._multi_count = -1;
				gdata._multi_limit_count = -1;
				gdata._multi_price = -1;
				gdata._multi_price2 = -1;
			}
			gdata._is_open = box_response_data._is_open;
			// The last-step flag is true only when the response sends 1.
			gdata._box_is_last_step = (box_response_data._is_last_step == 1) ? true : false;
			
			int need_item2_id = _need_item2_id;
			gdata._need_item2_id = need_item2_id;
			
			// A second item id of -1 leaves _single_price2 at GachaData's default.
			if(need_item2_id != -1)
			{
				gdata._single_price2 = _need_num2;
			}
			
			gdata._token = box_response_data._box_token;

			gdata._isEnableReset = box_response_data._reset_flag;
			gdata._box_reset_num = box_response_data._reset_num;
			
			gdata._box_now_step = box_response_data._step;
			gdata._box_next_set_id = box_response_data._next_set_id;
			gdata._name = _name;

			return gdata;
		}
		
		/// <summary>
		/// Uses the same loading and period filter as the other lists and returns the box rows
		/// unsorted.
		/// </summary>
		public static List<BoxDataM> GetScoutDataMList(DateTime time)
		{
			List<BoxDataM> scout_data_m_list = new List<BoxDataM>();
			
			int err;
			
			// ここでとってくる
			try
			{
				string path = Common.GetLocalInstallFilePath("db/box_data_m.dat");
				if(! File.Exists(path))
				{
					return scout_data_m_list;
				}
				
				Dictionary<string, object>	root_dic = ObretiaFile.LoadLocalDBFile_toDicionary(path, "<db-file-key>", out err);
				if(err != 0)
				{
					return scout_data_m_list;
				}
				
				IDictionary<string, object> root_obj = root_dic;
				
				foreach(KeyValuePair<string, object> kvp in root_obj)
				{
					BoxDataM scout_data_m = new BoxDataM();
					scout_data_m.SetData_fromMetaObj(kvp.Value as IDictionary<string, object>);
					
					if(scout_data_m.IsInPeriod(time))
					{
						scout_data_m_list.Add(scout_data_m);
					}
				}
			}
			catch(Exception)
			{
			}
			
			return scout_data_m_list;
		}
	}
}
