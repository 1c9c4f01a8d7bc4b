/*
 * Turns a list of item ids into an array of skill item ids, filtered by skill kind and sorted by
 * the chosen key. Each id is looked up and dropped if it has no item data, is not a CHARA_SKILL
 * item, or has no skill data; the skill of each kept id goes into a map that the comparators read.
 * Each ordering ends ties on the item's _effect, ascending, so equal keys still get a fixed order.
 * Two tables give the display label for each filter and sort.
 */
namespace Chara
{
	public static class SkillItemSort
	{
		public enum SORT
		{
			NONE = -1,
			GET_TIME_ASC,
			GET_TIME_DESC,
			NAME_ASC,
			NAME_DESC,
			TYPE_ASC,
			TYPE_DESC,
			VAL_ASC,
			VAL_DESC,
			COST_STAMINA_ASC,
			COST_STAMINA_DESC
		};

		public enum FILTER
		{
			NONE = -1,
			ALL,
			ACTIVE,
			PASSIVE,
			SUB_PASSIVE
		};

		/// <summary>
		/// Label per filter; NONE maps to an empty string.
		/// </summary>
		public static System.Collections.Generic.Dictionary<FILTER, string> FILTER_NAME = new System.Collections.Generic.Dictionary<FILTER, string>
		{
			{FILTER.NONE, string.Empty},
			{FILTER.ALL, "すべて"},
			{FILTER.ACTIVE, "アクティブ"},
			{FILTER.PASSIVE, "パッシブ"},
			{FILTER.SUB_PASSIVE, "サブパッシブ"}
		};

		/// <summary>
		/// Label per sort, including NONE.
		/// </summary>
		public static System.Collections.Generic.Dictionary<SORT, string> SORT_NAME = new System.Collections.Generic.Dictionary<SORT, string>
		{
			{SORT.NONE, "なし"},
			{SORT.GET_TIME_ASC, "入手順[古い]"},
			{SORT.GET_TIME_DESC, "入手順[新しい]"},
			{SORT.NAME_ASC, "名前[▲]"},
			{SORT.NAME_DESC, "名前[▼]"},
			{SORT.TYPE_ASC, "種類[▲]"},
			{SORT.TYPE_DESC, "種類[▼]"},
			{SORT.VAL_ASC, "威力[▲]"},
			{SORT.VAL_DESC, "威力[▼]"},
			{SORT.COST_STAMINA_ASC, "消費スタミナ[▲]"},
			{SORT.COST_STAMINA_DESC, "消費スタミナ[▼]"}
		};

		/// <summary>
		/// Returns an empty array when nothing passes; a duplicate id in a_item_list makes
		/// Dictionary.Add throw ArgumentException.
		/// </summary>
		public static int[] SortData(SORT a_sort, FILTER a_filter, System.Collections.Generic.List<int> a_item_list)
		{
			System.Collections.Generic.List<ItemManager.ItemData> list = new System.Collections.Generic.List<ItemManager.ItemData>();
			System.Collections.Generic.Dictionary<int, SkillData> dictionary = new System.Collections.Generic.Dictionary<int, SkillData>();
			foreach (int a_item_id in a_item_list)
			{
				ItemManager.ItemData itemData = ItemManager.GetItemData(a_item_id);
				if (itemData == null)
				{
					continue;
				}
				if (itemData._item_category != ItemManager.CATEGORY.CHARA_SKILL)
				{
					continue;
				}
				SkillData skillData = GameLib.GameMgr.GetInstance().GetSkillData(itemData._effect);
				if (skillData == null)
				{
					continue;
				}
				// The map is filled before filtering, so it also holds skills that are dropped;
				// FILTER.NONE and ALL match no test and keep every item.
				dictionary.Add(a_item_id, skillData);
				switch (a_filter)
				{
				case FILTER.ALL:
					break;
				case FILTER.ACTIVE:
					if (!skillData.IsActive)
					{
						continue;
					}
					break;
				case FILTER.PASSIVE:
					if (!skillData.IsPassive)
					{
						continue;
					}
					break;
				case FILTER.SUB_PASSIVE:
					if (!skillData.IsSubPassive)
					{
						continue;
					}
					break;
				}
				list.Add(itemData);
			}
			// Nothing to sort, so an empty array is returned.
			if (list.Count <= 0)
			{
				return new int[0];
			}
			switch (a_sort)
			{
			case SORT.NONE:
				// NONE orders by _effect ascending.
				list.Sort((ItemManager.ItemData a, ItemManager.ItemData b) => a._effect - b._effect);
				break;
			case SORT.GET_TIME_ASC:
				list.Sort(delegate(ItemManager.ItemData a, ItemManager.ItemData b)
				{
					string itemLastAddTime = Singleton<UserItemHolder>.GetInstance().GetItemLastAddTime(a._item_id.ToString());
					string itemLastAddTime2 = Singleton<UserItemHolder>.GetInstance().GetItemLastAddTime(b._item_id.ToString());
					// A missing last-add time counts as "0", i.e. oldest; a later time for a gives
					// 1 so a goes after b, and equal times fall back to _effect.
					long num = TimeManager.String2Long(itemLastAddTime ?? "0") - TimeManager.String2Long(itemLastAddTime2 ?? "0");
					return (num > 0) ? 1 : ((num >= 0) ? (a._effect - b._effect) : (-1));
				});
				break;
			case SORT.GET_TIME_DESC:
				list.Sort(delegate(ItemManager.ItemData a, ItemManager.ItemData b)
				{
					string itemLastAddTime = Singleton<UserItemHolder>.GetInstance().GetItemLastAddTime(a._item_id.ToString());
					string itemLastAddTime2 = Singleton<UserItemHolder>.GetInstance().GetItemLastAddTime(b._item_id.ToString());
					long num = TimeManager.String2Long(itemLastAddTime ?? "0") - TimeManager.String2Long(itemLastAddTime2 ?? "0");
					// Signs are flipped so the newest comes first, but ties still go by _effect
					// ascending.
					return (num > 0) ? (-1) : ((num >= 0) ? (a._effect - b._effect) : 1);
				});
				break;
			case SORT.NAME_ASC:
				list.Sort(delegate(ItemManager.ItemData a, ItemManager.ItemData b)
				{
					// Names compare by _item_ruby with string.Compare; NAME_DESC swaps the
					// arguments, while ties stay ascending by _effect.
					int num = string.Compare(a._item_ruby, b._item_ruby);
					return (num != 0) ? num : (a._effect - b._effect);
				});
				break;
			case SORT.NAME_DESC:
				list.Sort(delegate(ItemManager.ItemData a, ItemManager.ItemData b)
				{
					int num = string.Compare(b._item_ruby, a._item_ruby);
					return (num != 0) ? num : (a._effect - b._effect);
				});
				break;
			case SORT.TYPE_ASC:
				list.Sort(delegate(ItemManager.ItemData a, ItemManager.ItemData b)
				{
					// Key is category * 10000 plus the active or passive skill type, e.g. category
					// 1 with type 7 gives 10007 and category 0 with type 12 gives 12; categories
					// stay apart only while types are under 10000.
					int num9 = (int)dictionary[a._item_id]._skill_category * 10000 + ((!dictionary[a._item_id].IsActive) ? dictionary[a._item_id].PassiveData._skill_type : dictionary[a._item_id].ActiveData._skill_type);
					int num10 = (int)dictionary[b._item_id]._skill_category * 10000 + ((!dictionary[b._item_id].IsActive) ? dictionary[b._item_id].PassiveData._skill_type : dictionary[b._item_id].ActiveData._skill_type);
					int num11 = num9 - num10;
					return (num11 <= 0) ? ((num11 < 0) ? (-1) : (a._effect - b._effect)) : 1;
				});
				break;
			case SORT.TYPE_DESC:
				list.Sort(delegate(ItemManager.ItemData a, ItemManager.ItemData b)
				{
					int num = (int)dictionary[a._item_id]._skill_category * 10000 + ((!dictionary[a._item_id].IsActive) ? dictionary[a._item_id].PassiveData._skill_type : dictionary[a._item_id].ActiveData._skill_type);
					int num2 = (int)dictionary[b._item_id]._skill_category * 10000 + ((!dictionary[b._item_id].IsActive) ? dictionary[b._item_id].PassiveData._skill_type : dictionary[b._item_id].ActiveData._skill_type);
					int num3 = num - num2;
					// Key order is reversed but ties stay ascending by _effect.
					return (num3 <= 0) ? ((num3 < 0) ? 1 : (a._effect - b._effect)) : (-1);
				});
				break;
			case SORT.VAL_ASC:
				list.Sort(delegate(ItemManager.ItemData a, ItemManager.ItemData b)
				{
					// Category always sorts ascending first; category 0 then compares
					// ActiveData._val and category 1 the passive param sum, and other categories
					// go straight to _effect.
					int num6 = (int)dictionary[a._item_id]._skill_category;
					int num7 = (int)dictionary[b._item_id]._skill_category;
					int num8 = num6 - num7;
					if (num8 > 0)
					{
						return 1;
					}
					if (num8 < 0)
					{
						return -1;
					}
					if (num6 == 0)
					{
						num8 = dictionary[a._item_id].ActiveData._val - dictionary[b._item_id].ActiveData._val;
						if (num8 > 0)
						{
							return 1;
						}
						if (num8 < 0)
						{
							return -1;
						}
					}
					else if (num6 == 1)
					{
						num8 = dictionary[a._item_id].PassiveData.GetParamSum() - dictionary[b._item_id].PassiveData.GetParamSum();
						if (num8 > 0)
						{
							return 1;
						}
						if (num8 < 0)
						{
							return -1;
						}
					}
					return a._effect - b._effect;
				});
				break;
			case SORT.VAL_DESC:
				list.Sort(delegate(ItemManager.ItemData a, ItemManager.ItemData b)
				{
					// Only the value inside a category is reversed; category order stays
					// ascending.
					int num3 = (int)dictionary[a._item_id]._skill_category;
					int num4 = (int)dictionary[b._item_id]._skill_category;
					int num5 = num3 - num4;
					if (num5 > 0)
					{
						return 1;
					}
					if (num5 < 0)
					{
						return -1;
					}
					if (num3 == 0)
					{
						num5 = dictionary[a._item_id].ActiveData._val - dictionary[b._item_id].ActiveData._val;
						if (num5 > 0)
						{
							return -1;
						}
						if (num5 < 0)
						{
							return 1;
						}
					}
					else if (num3 == 1)
					{
						num5 = dictionary[a._item_id].PassiveData.GetParamSum() - dictionary[b._item_id].PassiveData.GetParamSum();
						if (num5 > 0)
						{
							return -1;
						}
						if (num5 < 0)
						{
							return 1;
						}
					}
					return a._effect - b._effect;
				});
				break;
			case SORT.COST_STAMINA_ASC:
				list.Sort(delegate(ItemManager.ItemData a, ItemManager.ItemData b)
				{
					// Only category 0 compares stamina cost; other categories fall back to _effect
					// after the category check.
					int num = (int)dictionary[a._item_id]._skill_category;
					int num2 = (int)dictionary[b._item_id]._skill_category;
					int num3 = num - num2;
					if (num3 > 0)
					{
						return 1;
					}
					if (num3 < 0)
					{
						return -1;
					}
					if (num == 0)
					{
						num3 = dictionary[a._item_id].ActiveData.GetSkillStaminaCost() - dictionary[b._item_id].ActiveData.GetSkillStaminaCost();
						if (num3 > 0)
						{
							return 1;
						}
						if (num3 < 0)
						{
							return -1;
						}
					}
					return a._effect - b._effect;
				});
				break;
			case SORT.COST_STAMINA_DESC:
				list.Sort(delegate(ItemManager.ItemData a, ItemManager.ItemData b)
				{
					// Cost is reversed inside category 0; category order stays ascending.
					int num = (int)dictionary[a._item_id]._skill_category;
					int num2 = (int)dictionary[b._item_id]._skill_category;
					int num3 = num - num2;
					if (num3 > 0)
					{
						return 1;
					}
					if (num3 < 0)
					{
						return -1;
					}
					if (num == 0)
					{
						num3 = dictionary[a._item_id].ActiveData.GetSkillStaminaCost() - dictionary[b._item_id].ActiveData.GetSkillStaminaCost();
						if (num3 > 0)
						{
							return -1;
						}
						if (num3 < 0)
						{
							return 1;
						}
					}
					return a._effect - b._effect;
				});
				break;
			}
			// Item ids are copied out in sorted order.
			int[] array = new int[list.Count];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = list[i]._item_id;
			}
			return array;
		}
	}
}
