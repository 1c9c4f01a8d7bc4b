/*
 * Holds one gacha banner's display, timing and pricing data, and derives the bulk-draw (multi)
 * settings from the single-draw limits. AddSingleOrMultiData merges the single-draw or multi-draw
 * block from another record into this one. SetBoxGachaLimit rebuilds the multi block from the
 * remaining single draws and the player's count of _need_item_id, read from UserItemHolder.
 * IsEffective combines the time window with the open flag.
 */
using UnityEngine;

namespace Gacha
{
	public class GachaData
	{
		public GachaData.EXTRA_TYPE _extra_type;

		public GachaData.PREFAB_TYPE _prefab_type;

		public int _set_id;

		public bool _new_flag;

		public string _img_left_path;

		public string _img_right_path;

		public string _img_thumb_path;

		public string _img_thumb_select_path;

		public System.DateTime _start_time;

		public System.DateTime _end_time;

		public string _disp_text;

		public int _disp_font_size;

		public bool _is_hina;

		public string _help_url;

		public string _remain_url;

		public int _single_price = -1;

		public int _need_item_id;

		public int _need_item2_id = -1;

		public int _single_scout_id;

		public int _single_price2 = -1;

		public int _single_num;

		public int _single_count;

		public int _single_limit_count;

		public int _multi_scout_id = -1;

		public int _multi_price = -1;

		public int _multi_price2 = -1;

		public int _multi_num;

		public int _multi_count;

		public int _multi_limit_count;

		public bool _isEnableReset;

		public int _box_reset_num;

		public bool _box_is_last_step;

		public string _name = string.Empty;

		public string _token;

		public int _is_open;

		public int _box_now_step = -1;

		public int _box_next_set_id = -1;

		public bool _is_free_single;

		public string _object_str = string.Empty;

		public bool IsEffective
		{
			get
			{
				// True only within the period and when _is_open is exactly 1; any other value
				// counts as closed.
				return TimeManager.IsPeriod(this._start_time, this._end_time) && this._is_open == 1;
			}
		}

		public static string GetPrefabPath(GachaData.PREFAB_TYPE a_type)
		{
			string result;
			// UNLIMITED and LEAGUE have no case, so they fall through to the normal unit prefab.
			switch (a_type)
			{
			case GachaData.PREFAB_TYPE.TEXT:
				result = "Prefabs/Gacha/GachaUnitText";
				return result;
			case GachaData.PREFAB_TYPE.LIMITED:
				result = "Prefabs/Gacha/GachaUnitLimited";
				return result;
			case GachaData.PREFAB_TYPE.MIRA:
				result = "Prefabs/Gacha/GachaUnitMiraFoutain";
				return result;
			case GachaData.PREFAB_TYPE.HINA:
				result = "Prefabs/Gacha/GachaUnitHina";
				return result;
			case GachaData.PREFAB_TYPE.FRIEND:
				result = "Prefabs/Gacha/GachaUnitFriend";
				return result;
			case GachaData.PREFAB_TYPE.SHIRATORI:
				result = "Prefabs/Gacha/GachaUnitShiratori";
				return result;
			case GachaData.PREFAB_TYPE.VIVID_TOWN:
				result = "Prefabs/Gacha/GachaUnitVIVIdTOWN";
				return result;
			}
			result = "Prefabs/Gacha/GachaUnitNormal";
			return result;
		}

		public void AddSingleOrMultiData(GachaData data)
		{
			// The single block wins: if the incoming single scout id is anything but -1, only
			// single fields are copied, even when a multi id is also set. _single_price2 and
			// _multi_price2 are never copied.
			if (data._single_scout_id != -1)
			{
				this._single_scout_id = data._single_scout_id;
				this._single_price = data._single_price;
				this._single_num = data._single_num;
				this._single_count = data._single_count;
				this._single_limit_count = data._single_limit_count;
			}
			else if (data._multi_scout_id != -1)
			{
				this._multi_scout_id = data._multi_scout_id;
				this._multi_price = data._multi_price;
				this._multi_num = data._multi_num;
				this._multi_count = data._multi_count;
				this._multi_limit_count = data._multi_limit_count;
			}
		}

		public void SetBoxGachaLimit(int singleLimitCnt, int singleCnt, int singlePrice)
		{
			this._single_count = singleCnt;
			this._single_limit_count = singleLimitCnt;
			this._single_price = singlePrice;
			// num is the number of single draws still left; zero or below clears the multi block
			// to -1 values.
			int num = singleLimitCnt - singleCnt;
			if (num > 0)
			{
				if (num >= 2)
				{
					int num2 = Singleton<UserItemHolder>.GetInstance().GetItemNum(this._need_item_id.ToString());
					// Gives how many draws the held items can pay for at the single price; none
					// affordable also clears the multi block.
					int num3 = num2 / singlePrice;
					if (num3 == 0)
					{
						this._multi_num = -1;
						this._multi_count = 0;
						this._multi_limit_count = -1;
						this._multi_price = -1;
					}
					else
					{
						// The batch size is capped at 10 and at the draws left. For example, limit
						// 30 and count 5 give num 25; 120 items at price 5 afford 24, which is
						// capped to 10, so the multi limit is ceil(25/10) = 3 and the multi price
						// is 50.
						if (num3 > 10)
						{
							num3 = 10;
						}
						if (num3 > num)
						{
							num3 = num;
						}
						this._multi_num = num3;
						this._multi_count = 0;
						this._multi_limit_count = Mathf.CeilToInt(num / (float)num3);
						this._multi_price = singlePrice * num3;
					}
				}
				else
				{
					// With exactly one draw left, the multi batch is that single draw, allowed
					// once and priced as a single.
					this._multi_num = num;
					this._multi_count = 0;
					this._multi_limit_count = 1;
					this._multi_price = singlePrice * num;
				}
			}
			else
			{
				this._multi_num = -1;
				this._multi_count = 0;
				this._multi_limit_count = -1;
				this._multi_price = -1;
			}
		}

		public enum EXTRA_TYPE
		{
			NORMAL = 0,
			SHIRATORI = 1,
			VIVID_TOWN = 2,
			MIRA = 3
		}

		public enum PREFAB_TYPE
		{
			UNLIMITED = 0,
			LIMITED = 1,
			TEXT = 2,
			FRIEND = 3,
			LEAGUE = 4,
			HINA = 999,
			SHIRATORI = 1000,
			VIVID_TOWN = 1001,
			MIRA = 1002
		}
	}
}
