/*
 * Turns a list of mixer skill entries into item ids ordered by one of the SORT modes. SortData
 * keeps only entries whose item data exists and is in the CHARA_SKILL category. It indexes them by
 * item id so the comparers can reach skill type, parameter sum and _num, then sorts the item data
 * and copies the ids out. Every mode except NONE compares its own key first and falls back to
 * _effect ascending, while NONE sorts by _effect alone. SORT_NAME holds the display label for each
 * mode.
 */
using System.Collections.Generic;

namespace SkillMixer {
	public static class SkillMixerSort {

		public enum SORT {
			NONE = -1,			///< 無
			TYPE_ASC,			///< 種類 昇順
			TYPE_DESC,			///< 種類 逆順
			VAL_ASC,			///< 威力 昇順
			VAL_DESC,			///< 威力 逆順
			NAME_ASC,			///< 名前 昇順
			NAME_DESC,			///< 名前 逆順
			NUM_ASC,			///< 所持数 昇順
			NUM_DESC			///< 所持数 逆順
		}

 		/// <summary>
 		/// Label for each mode; ▲ marks the ascending and ▼ the descending member of each pair,
 		/// matching the enum suffixes.
 		/// </summary>
 		public static Dictionary<SORT, string> SORT_NAME = new Dictionary<SORT, string>() {
			{ SORT.NONE, "なし" },
			{ SORT.TYPE_ASC, "種類[▲]" },
			{ SORT.TYPE_DESC, "種類[▼]" },
			{ SORT.VAL_ASC, "威力[▲]" },
			{ SORT.VAL_DESC, "威力[▼]" },
			{ SORT.NAME_ASC, "名前[▲]" },
			{ SORT.NAME_DESC, "名前[▼]" },
			{ SORT.NUM_ASC, "所持数[▲]" },
			{ SORT.NUM_DESC, "所持数[▼]" }
		};

		/// <summary>
		/// Returns the kept ids in sorted order, or an empty array when the input is empty or no
		/// entry survives filtering, so the result can be shorter than the input.
		/// </summary>
		public static int[] SortData( SORT a_sort, List<MixerSkillData> a_mixer_skill_data_list ) {

			// 管理リストへ
			var l_sorted_list = new List<ItemManager.ItemData>();
			// Keyed by item id so the comparison lambdas can reach the MixerSkillData behind each
			// ItemData; a second entry with the same item id makes Add throw ArgumentException.
			var dic_mixer_skill_data = new Dictionary<int, MixerSkillData>();
			foreach( var l_mixer_skill_data in a_mixer_skill_data_list ) {

				// アイテムデータ取得
				var l_item_data = ItemManager.GetItemData( l_mixer_skill_data._skill_data._item_id );
				if( l_item_data == null ) {
					continue;
				}

				// スキルのみ
				if( l_item_data._item_category != ItemManager.CATEGORY.CHARA_SKILL ) {
					continue;
				}

				// 追加
				dic_mixer_skill_data.Add( l_mixer_skill_data._skill_data._item_id, l_mixer_skill_data );
				l_sorted_list.Add( l_item_data );
			}

			// ソートしてリストを返す
			if( l_sorted_list.Count > 0 ) {

				// A value outside the listed members skips sorting and leaves the filtered input
				// order.
				switch( a_sort ) {
				case SORT.NONE:
					l_sorted_list.Sort( ( a, b ) => {
						// List.Sort is not stable, so entries with equal _effect may come back in
						// any order.
						return a._effect - b._effect;
					} );
					break;
				// 名前
				case SORT.NAME_ASC:
					l_sorted_list.Sort( ( a, b ) => {
						// Names compare on _item_ruby with culture-sensitive string.Compare, not
						// on _item_name.
						var l_compare = string.Compare( a._item_ruby, b._item_ruby );
						if( l_compare != 0 ) {
							return l_compare;
						}
						// 順
						return a._effect - b._effect;
					} );
					break;
				case SORT.NAME_DESC:
					l_sorted_list.Sort( ( a, b ) => {
						// 名前
						var l_compare = string.Compare( b._item_ruby, a._item_ruby );
						if( l_compare != 0 ) {
							return l_compare;
						}
						// 順
						return a._effect - b._effect;
					} );
					break;

				// 種類
				case SORT.TYPE_ASC:
					l_sorted_list.Sort( ( a, b ) => {
						var l_skill_type_a = dic_mixer_skill_data[ a._item_id ]._skill_data.PassiveData._skill_type;
						var l_skill_type_b = dic_mixer_skill_data[ b._item_id ]._skill_data.PassiveData._skill_type;

						// 種類
						var l_v = l_skill_type_a - l_skill_type_b;
						if( l_v > 0 ) {
							return 1;
						} else if( l_v < 0 ) {
							return -1;
						}
						// 順
						return a._effect - b._effect;
					} );
					break;
				case SORT.TYPE_DESC:
					l_sorted_list.Sort( ( a, b ) => {
						var l_skill_type_a = dic_mixer_skill_data[ a._item_id ]._skill_data.PassiveData._skill_type;
						var l_skill_type_b = dic_mixer_skill_data[ b._item_id ]._skill_data.PassiveData._skill_type;

						// 種類
						var l_v = l_skill_type_a - l_skill_type_b;
						if( l_v > 0 ) {
							return -1;
						} else if( l_v < 0 ) {
							return 1;
						}
						// 順
						return a._effect - b._effect;
					} );
					break;

				// 威力
				case SORT.VAL_ASC:
					l_sorted_list.Sort( ( a, b ) => {
						var l_val_a = dic_mixer_skill_data[ a._item_id ]._skill_data.PassiveData.GetParamSum();
						var l_val_b = dic_mixer_skill_data[ b._item_id ]._skill_data.PassiveData.GetParamSum();

						// 威力
						var l_v = l_val_a - l_val_b;
						if( l_v > 0 ) {
							return 1;
						} else if( l_v < 0 ) {
							return -1;
						}
						
						// 順
						return a._effect - b._effect;
					} );
					break;
				case SORT.VAL_DESC:
					l_sorted_list.Sort( ( a, b ) => {
						var l_val_a = dic_mixer_skill_data[ a._item_id ]._skill_data.PassiveData.GetParamSum();
						var l_val_b = dic_mixer_skill_data[ b._item_id ]._skill_data.PassiveData.GetParamSum();

						// 威力
						var l_v = l_val_a - l_val_b;
						// Example: sums of 30 for a and 50 for b give l_v = -20, so 1 is returned
						// and b, with the larger sum, is placed first.
						if( l_v > 0 ) {
							return -1;
						} else if( l_v < 0 ) {
							return 1;
						}

						// 順
						return a._effect - b._effect;
					} );
					break;

				// 所持数
				case SORT.NUM_ASC:
					l_sorted_list.Sort( ( a, b ) => {
						// _num comes from the MixerSkillData entry the caller passed, not from the
						// item data.
						var l_val_a = dic_mixer_skill_data[ a._item_id ]._num;
						var l_val_b = dic_mixer_skill_data[ b._item_id ]._num;

						// 所持数
						var l_v = l_val_a - l_val_b;
						if( l_v > 0 ) {
							return 1;
						} else if( l_v < 0 ) {
							return -1;
						}
						
						// 順
						return a._effect - b._effect;
					} );
					break;
				case SORT.NUM_DESC:
					l_sorted_list.Sort( ( a, b ) => {
						var l_val_a = dic_mixer_skill_data[ a._item_id ]._num;
						var l_val_b = dic_mixer_skill_data[ b._item_id ]._num;

						// 所持数
						var l_v = l_val_a - l_val_b;
						if( l_v > 0 ) {
							return -1;
						} else if( l_v < 0 ) {
							return 1;
						}

						// 順
						return a._effect - b._effect;
					} );
					break;
				}

				// 戻り値
				var l_array = new int[ l_sorted_list.Count ];
				for( int i = 0; i < l_array.Length; ++i ) {
					l_array[ i ] = l_sorted_list[ i ]._item_id;
				}
				return l_array;
			} else {
				return new int[ 0 ];
			}
		}
	}
}
