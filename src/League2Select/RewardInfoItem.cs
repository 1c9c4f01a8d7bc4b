/*
 * Shows up to six reward slots on a league screen and opens a detail popup when a filled slot is
 * tapped. Callers fill the fixed six-entry array through ResetRewardData,
 * AddRewardData_fromNodeList and AddRewardData_PadingNop, which all share one write index. They
 * then call Apply, which draws each entry onto the child objects reward_icon through reward_icon
 * 5. Startup must run first, because it stores the popup window and the Rarity sprite's base
 * position that SetRewardWindow reads later. An entry with no RewardNode is drawn as an empty slot
 * whose tap does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

namespace League2Select
{
	public class RewardInfoItem : MonoBehaviour {
		//--------------------------------------------------------------------
		// Reward Data
		//--------------------------------------------------------------------
		public class WorkRewardData {
			public enum TYPE {
				NONE,	// 空
				CHAMPIONSHIP,	// 優勝
				WIN,			// 勝利
				MANUAL,			// マニュアル
				JOIN,			// 参加
			};
			public TYPE					_type;
			public RewardNode			_reward;
			//------------------------------------------------------------------
			public WorkRewardData() {
			}
			//------------------------------------------------------------------
			public string GetTypeName() {
				// NONE matches no case, so its label stays an empty string.
				string ret = string.Empty;
				switch( _type ) {
				case TYPE.CHAMPIONSHIP:	ret = "優勝報酬";				break;
				case TYPE.WIN:			ret = "勝利報酬";				break;
				case TYPE.MANUAL:		ret = "マニュアル報酬";			break;
				case TYPE.JOIN:			ret = "参加報酬";				break;
				}
				return( ret );
			}
			//------------------------------------------------------------------
			public bool IsEmpty() {
				if( _reward == null ) {
					return( true );
				}
				return( false );
			}
		}
		//--------------------------------------------------------------------
		private Vector3 _chara_rarity_obj_base_pos;

		//--------------------------------------------------------------------
		GameObject			_reward_window;
		/// <summary>
		/// The array has exactly six entries, one for each reward_icon child that Apply binds.
		/// Anything added after the sixth entry is dropped by AddRewardData.
		/// </summary>
		WorkRewardData[]	_reward_data_ary		= new WorkRewardData[ 6 ];
		/// <summary>
		/// Index of the next free slot in _reward_data_ary. The Add methods share it, and
		/// ResetRewardData sets it back to zero.
		/// </summary>
		int					_reward_data_idx;

		//--------------------------------------------------------------------
		public void Startup( GameObject reward_info_window ) {
			_reward_window = reward_info_window;

			// This x value is the anchor from which SetRewardWindow shifts the rarity mark right
			// for each name character. If the object is not found, the anchor stays at zero.
			GameObject rarity_obj = Common.GetFindGameObj_formPath( _reward_window, "item_name/texts/Rarity" );
			if (rarity_obj != null) {
				_chara_rarity_obj_base_pos = rarity_obj.transform.localPosition;
			}

			// Every slot starts as a fresh entry with type NONE and no reward, so Apply never
			// meets a null element.
			ResetRewardData();
		}

		//--------------------------------------------------------------------
		public void Apply() {
			// Slots map to children in order: entry 0 goes to reward_icon, entry 1 to reward_icon
			// 1, and so on up to entry 5 and reward_icon 5.
			int data_idx = 0;

			tmp_SetupRewardIcon(
					Common.GetFindGameObj_formPath( gameObject, "reward_icon" ),
					_reward_data_ary[ data_idx++ ]
					);
			tmp_SetupRewardIcon(
					Common.GetFindGameObj_formPath( gameObject, "reward_icon 1" ),
					_reward_data_ary[ data_idx++ ]
					);
			tmp_SetupRewardIcon(
					Common.GetFindGameObj_formPath( gameObject, "reward_icon 2" ),
					_reward_data_ary[ data_idx++ ]
					);
			tmp_SetupRewardIcon(
					Common.GetFindGameObj_formPath( gameObject, "reward_icon 3" ),
					_reward_data_ary[ data_idx++ ]
					);
			tmp_SetupRewardIcon(
					Common.GetFindGameObj_formPath( gameObject, "reward_icon 4" ),
					_reward_data_ary[ data_idx++ ]
					);
			tmp_SetupRewardIcon(
					Common.GetFindGameObj_formPath( gameObject, "reward_icon 5" ),
					_reward_data_ary[ data_idx++ ]
					);
		}

		//--------------------------------------------------------------------
		void tmp_SetupRewardIcon( GameObject reward_icon_obj, WorkRewardData reward_data ) {
			// 全ゼロクリア
			Common.SetActive_OneChild( reward_icon_obj, false );

			// These four children are used without null checks, so each of them must exist under
			// every slot object.
			GameObject reward_type_obj = Common.GetFindGameObj_formPath( reward_icon_obj, "reward_type" );
			GameObject reward_ratio_obj = Common.GetFindGameObj_formPath( reward_icon_obj, "reward_ratio" );
			GameObject empty_obj = Common.GetFindGameObj_formPath( reward_icon_obj, "item_empty" );
			GameObject icon_obj = Common.GetFindGameObj_formPath( reward_icon_obj, "Icon" );

			// The type mark container is shown for both empty and filled slots, so a padded slot
			// still shows its category.
			reward_type_obj.SetActive( true );
			Common.SetActive_OneChild( reward_type_obj, false );

			string reward_type_name = string.Empty;
			switch( reward_data._type ) {
			case WorkRewardData.TYPE.CHAMPIONSHIP:
				reward_type_name = "mark_reward_victory";
				break;
			case WorkRewardData.TYPE.WIN:
				reward_type_name = "mark_reward_win";
				break;
			case WorkRewardData.TYPE.MANUAL:
				reward_type_name = "mark_reward_manual";
				break;
			case WorkRewardData.TYPE.JOIN:
				reward_type_name = "mark_reward_join";
				break;
			}
			// Only the mark for this slot's type is turned back on. If no child matches, no mark
			// is shown.
			GameObject work_obj = Common.GetFindGameObj_formPath( reward_type_obj, reward_type_name );
			if( work_obj != null ) {
				work_obj.SetActive( true );
			}

			if( reward_data.IsEmpty() ) {
				// 空っぽ表示
				empty_obj.SetActive( true );
				reward_icon_obj.GetComponent< ButtonAction >().SetActionFunction( () => {} );
			} else {
				icon_obj.SetActive( true );

				RewardNode reward = reward_data._reward;

				// 倍率表示
				reward_ratio_obj.SetActive( true );
				Common.SetFindTextVal( reward_ratio_obj, "_dytext_ratio", reward.GetPerLvStr(), 0 );

				// アイテム描画
				ObjectIcon item_icon = icon_obj.GetComponent< ObjectIcon >();
				// SetIcon reads the first three entries of the id array, so CreateIconIdAry must
				// return at least three values. SetRewardWindow relies on the same thing.
				int[] param_ary = reward.CreateIconIdAry();
				ObjectIcon.TYPE objicon_type = reward.GetObjIconType();
				item_icon.SetIcon( objicon_type, ObjectIcon.SIZE.SIZE_76, param_ary[ 0 ], param_ary[ 1 ], param_ary[ 2 ], ObjectIcon.FRAME.TOUCH );

				// アイテム情報のセット
				ButtonAction bai = reward_icon_obj.GetComponent< ButtonAction >();
				// Only filled slots get a click action that opens the popup. Empty slots get one
				// that does nothing.
				bai.SetActionFunction( () => {
					// The lambda captures reward_data, so the popup shows the entry this slot had
					// when Apply last ran, even after ResetRewardData puts new objects into the
					// array.
					SetRewardWindow( reward_data );
				} );
			}
		}

		//--------------------------------------------------------------------
		void SetRewardWindow( WorkRewardData reward_data )
		{
			// Fills the shared popup for one entry, using either the character view or the item
			// view, and then shows the window. _reward_window must already have been set by
			// Startup.
			GameMgr gm = GameMgr.GetInstance();

			RewardNode reward = reward_data._reward;

			GameObject chara_info_obj = Common.GetFindGameObj_formPath( _reward_window, "NaviChara" );
			GameObject item_info_obj = Common.GetFindGameObj_formPath( _reward_window, "large_icon" );
			GameObject info_texts_obj = Common.GetFindGameObj_formPath( _reward_window, "item_name/texts" );
			int[] param_ary = reward.CreateIconIdAry();

			// アイテム関連の値
			if( reward.IsType_Chara() ) {
				// キャラ
				CharaMasterData chara_master_data = gm.GetCharaMasterData( param_ary[ 0 ] );

				NaviChara navi_chara = chara_info_obj.GetComponent< NaviChara >();
				navi_chara.SetChara( param_ary[ 0 ], param_ary[ 1 ], param_ary[ 2 ], StdChara.FACE.BASIC, false, false );
				navi_chara.gameObject.SetActive( true );

				StdChara.AppearanceData appearance_data = gm.GetAppearanceData( param_ary[ 0 ], param_ary[ 1 ], param_ary[ 2 ] );

				// Rarity
				// レアリティオブジェクト
				Sprite icon_sprite_rarity = SpriteManager.SetSprite(Resource.GetRarity((StdChara.RARITY)chara_master_data._rarity, chara_master_data._rank, "icondata"));
				
				Common.SetFindTextVal( info_texts_obj, "_dytext_name", chara_master_data._name );
				Common.SetFindTextVal( info_texts_obj, "_dytext_type", reward_data.GetTypeName() );
				Common.SetFindTextVal( info_texts_obj, "_dytext_explain", appearance_data._name );

				//レアリティ設定
				GameObject ro = Common.GetFindGameObj_formPath(info_texts_obj, "Rarity");
				SpriteRenderer rarity = ro.GetComponent<Renderer>() as SpriteRenderer;
				rarity.sprite = icon_sprite_rarity;
				// Moves the rarity mark right by 0.493 per character of the name and keeps y and
				// z. For example, with a base x of 1.0 and a five-character name, x becomes 1.0 +
				// 5 × 0.493 = 3.465.
				ro.transform.localPosition = new Vector3(
					_chara_rarity_obj_base_pos.x + chara_master_data._name.Length * 0.493f,
					ro.transform.localPosition.y,
					ro.transform.localPosition.z
					);
				ro.SetActive( true );

				// Only one of the two views stays active: the character view here, and the large
				// item icon in the other branch.
				chara_info_obj.SetActive( true );

				item_info_obj.SetActive( false );
			} else {
				// アイテム
				ItemManager.ItemData item_data = ItemManager.GetItemData( param_ary[ 0 ] );
				if( item_data == null ) {
					// Without item master data the popup is neither filled nor opened, and no
					// close action is bound.
					return;
				}
				ObjectIcon large_icon = Common.GetFindGameObj_formPath( item_info_obj, "animation_base/Icon" ).GetComponent< ObjectIcon >();
				large_icon.SetIcon( reward.GetObjIconType(), ObjectIcon.SIZE.SIZE_120, param_ary[ 0 ], param_ary[ 1 ], param_ary[ 2 ], ObjectIcon.FRAME.NOT_TOUCH );

				GameObject info_texts = Common.GetFindGameObj_formPath( _reward_window, "item_name/texts" );

				Common.SetFindTextVal( info_texts_obj, "_dytext_name", item_data._item_name );
				Common.SetFindTextVal( info_texts_obj, "_dytext_type", reward_data.GetTypeName() );
				Common.SetFindTextVal( info_texts_obj, "_dytext_explain", item_data._item_text );
				
				GameObject ro = Common.GetFindGameObj_formPath(info_texts_obj, "Rarity");
				if (ro != null)
				{
					// A rarity mark left over from an earlier character reward is hidden when an
					// item is shown.
					ro.SetActive(false);
				}
				chara_info_obj.SetActive( false );
				
				item_info_obj.SetActive( true );
			}

			// 閉じるコールバック
			GameObject close_obj = Common.GetFindGameObj( _reward_window, "Close" );
			ButtonAction close_ac = close_obj.GetComponent< ButtonAction >();
			// The close action only hides the window, and it is bound again each time the popup
			// opens.
			close_ac.SetActionFunction( ()=>{
				_reward_window.SetActive( false );
			});

			// ウィンドウ展開
			_reward_window.SetActive( true );
		}


		//--------------------------------------------------------------------
		public void ResetRewardData() {
			for( int num=0; num<_reward_data_ary.Length; num++ ) {
				_reward_data_ary[ num ] = new WorkRewardData();
			}
			_reward_data_idx = 0;
		}

		//--------------------------------------------------------------------
		public void AddRewardData_fromNodeList( WorkRewardData.TYPE type, List< RewardNode > reward_node_list ) {
			for( int num=0; num<reward_node_list.Count; num++ ) {
				RewardNode node = reward_node_list[ num ];

				WorkRewardData reward_data = new WorkRewardData();
				reward_data._type = type;
				reward_data._reward = node;
				AddRewardData( reward_data );
			}
		}

		//--------------------------------------------------------------------
		void AddRewardData( WorkRewardData data ) {
			// Once all six slots are used, further entries are ignored without any error.
			if( _reward_data_idx >= _reward_data_ary.Length ) {
				return;
			}
			
			_reward_data_ary[ _reward_data_idx ] = data;
			_reward_data_idx++;
		}

		//--------------------------------------------------------------------
		public void AddRewardData_PadingNop( WorkRewardData.TYPE type, int num ) {
			// num is a target count, not a number to add. With three entries written and num 6,
			// three empty entries of the given type are appended; with three entries written and
			// num 3, nothing is added. Entries beyond the sixth are still capped by AddRewardData.
			if( _reward_data_idx >= num ) {
				return;
			}

			int add_num = num - _reward_data_idx;

			for( int idx=0; idx<add_num; idx++ ) {
				// These entries carry no reward, so Apply draws them as empty slots that show the
				// given type's mark.
				WorkRewardData reward_data = new WorkRewardData();
				reward_data._type = type;
				AddRewardData( reward_data );
			}
		}
	}
}
