/*
 * Shows the previous league result popup. SetDragonLeaguePrevResultEffectData lights the next
 * stage and the up, down or stay badge, fills the rank, point and border texts and the first
 * ranking reward, and picks a sound number. It also marks the result data as shown and, once the
 * animation finishes, shows the OK button; pressing it hides the popup and runs the caller's
 * callback. StartDragonLeaguePrevResultEffect activates the popup and plays the chosen sound, so
 * it must run after the setter, or it plays whatever `_play_se_no` last held (0 by default).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameLib;

namespace League2Select
{
	public class DragonLeague2PrevResultEffect : MonoBehaviour
	{
		/// <summary>
		/// Root of the popup; hidden by Init, shown by StartDragonLeaguePrevResultEffect, hidden
		/// again when OK is pressed.
		/// </summary>
		[SerializeField]
		private GameObject _result_effect_obj;
		/// <summary>
		/// Its finish callback is where the OK button gets revealed and wired.
		/// </summary>
		[SerializeField]
		private AnimationCallback _result_effect_callback;
		/// <summary>
		/// One object per stage, indexed by the stage number from GetNextStage.
		/// </summary>
		[SerializeField]
		private GameObject[] _dragon_league_stage_obj_list;
		/// <summary>
		/// Indexed 0 for stage up, 1 for stage down, 2 for neither, so it needs at least three
		/// entries.
		/// </summary>
		[SerializeField]
		private GameObject[] _dragon_league_updown_obj_list;
		[SerializeField]
		private TextUnit _text_unit_rank;
		[SerializeField]
		private TextUnit _text_unit_point;
		[SerializeField]
		private TextUnit _text_unit_up_border;
		[SerializeField]
		private TextUnit _text_unit_down_border;
		[SerializeField]
		private GameObject _reward_parent_obj;
		[SerializeField]
		private GameObject _reward_icon_parent_obj;
		/// <summary>
		/// Only entry 1 is read, for its "Icon" and "item_empty" children.
		/// </summary>
		[SerializeField]
		private GameObject[] _reward_icon_obj_list;
		[SerializeField]
		private ButtonAction _button_ok;
		/// <summary>
		/// Sound number picked by the data setter and formatted to four digits, e.g. 116 becomes
		/// "se_0116".
		/// </summary>
		private int _play_se_no;

		/// <summary>
		/// Hides every stage object, every up/down badge and the popup root, so a later setter call
		/// lights exactly one of each.
		/// </summary>
		private void Init()
		{
			for( int i = 0 ; i < _dragon_league_stage_obj_list.Length ; i++ )
			{
				_dragon_league_stage_obj_list[i].SetActive( false );
			}
			
			for( int i = 0 ; i < _dragon_league_updown_obj_list.Length ; i++ )
			{
				_dragon_league_updown_obj_list[i].SetActive( false );
			}
			_result_effect_obj.SetActive( false );
		}

		public void StartDragonLeaguePrevResultEffect()
		{
			_result_effect_obj.SetActive( true );
			// The second argument is passed as a fixed string alongside the formatted sound name.
			AudioManager.PlaySe( string.Format( "se_{0:D4}" , _play_se_no ) , "prev_result_effect_se" );
		}

		public void SetDragonLeaguePrevResultEffectData( DragonLeague2Data a_dragon_league_data , DragonLeague2Data.DragonLeague2PrevResultData a_dragon_league_prev_result_data , System.Action callback )
		{
			// Only a stage index below the list length lights an object; a larger index shows no
			// stage.
			if( _dragon_league_stage_obj_list.Length > a_dragon_league_prev_result_data.GetNextStage() )
			{
				_dragon_league_stage_obj_list[ a_dragon_league_prev_result_data.GetNextStage() ].SetActive( true );
			}

			// Stage up is tested before stage down, so if both were true the up badge and sound
			// win.
			if( a_dragon_league_prev_result_data.IsStageUp() )
			{
				_dragon_league_updown_obj_list[ 0 ].SetActive( true );
				_play_se_no = 116;
			}
			else
			if( a_dragon_league_prev_result_data.IsStageDown() )
			{
				_dragon_league_updown_obj_list[ 1 ].SetActive( true );
				_play_se_no = 118;
			}
			else
			{
				_dragon_league_updown_obj_list[ 2 ].SetActive( true );

				// With no stage change, an up percentage of exactly 100 plays the same sound as a
				// stage up (116); any other value plays 117.
				if( a_dragon_league_data.GetUpPer() == 100 )
				{
					_play_se_no = 116;
				}
				else
				{
					_play_se_no = 117;
				}
			}


			// Each text unit is optional; an unassigned one is skipped rather than failing.
			if( _text_unit_rank != null )
			{
				_text_unit_rank.SetText( Common.GetValueCommaStr( a_dragon_league_prev_result_data.GetRank() ) );
			}
			if( _text_unit_point != null )
			{
				_text_unit_point.SetText( Common.GetValueCommaStr( a_dragon_league_prev_result_data.GetPoint() ) );
			}
			if( _text_unit_up_border != null )
			{
				_text_unit_up_border.SetText( Common.GetValueCommaStr( a_dragon_league_prev_result_data.GetUpBorder() ) );
			}
			if( _text_unit_down_border != null )
			{
				_text_unit_down_border.SetText( Common.GetValueCommaStr( a_dragon_league_prev_result_data.GetDownBorder() ) );
			}

			//報酬の表示.

			List<RewardNode> reward_list = a_dragon_league_prev_result_data.GetRankReward();
			// The empty placeholder is shown and the icon hidden first, so a null or empty reward
			// list leaves the empty frame visible.
			GameObject result_icon = Common.GetFindGameObj( _reward_icon_obj_list[ 1 ] , "Icon" );
			result_icon.SetActive( false );
			GameObject result_empty_icon = Common.GetFindGameObj( _reward_icon_obj_list[ 1 ] , "item_empty" );
			result_empty_icon.SetActive( true );

			
			//ランキング報酬の表示.
			if( reward_list != null &&
				reward_list.Count > 0 )
			{
				// Only the first reward in the list is displayed.
				RewardNode reward_node = reward_list[ 0 ];
				
				int num = reward_node._num;
				ItemManager.ItemData item_data = null;
				string item_name = string.Empty;
				ObjectIcon.TYPE icon_type = ObjectIcon.TYPE.NONE;

				switch( reward_node._type )
				{
					case ObjectManager.OBJ_TYPE.CHARA:
					{
						// Entry 0 is the chara id used both for the name lookup and for SetIcon;
						// entries 1 and 2 are passed on to SetIcon as they are.
						int[] chara_data_ary = reward_node.CreateIconIdAry();
						icon_type = ObjectIcon.TYPE.CHARA;
						StdChara.CharaDataEx base_chara_data = GameMgr.GetInstance().GetCharaData_fromCharaId( chara_data_ary[ 0 ] );
						item_name = base_chara_data._name;
						result_icon.GetComponent< ObjectIcon >().SetIcon( ObjectIcon.TYPE.CHARA , ObjectIcon.SIZE.SIZE_76 , chara_data_ary[ 0 ] , chara_data_ary[ 1 ] , chara_data_ary[ 2 ] , ObjectIcon.FRAME.NOT_TOUCH );
						int rare = -1;
						// An extra value of -1 means no rarity override; any other value is
						// applied as the rarity.
						if( reward_node._extra != -1 )
						{
							rare = reward_node._extra;
						}
						if( rare != -1 )
						{
							result_icon.GetComponent< ObjectIcon >().SetRarity( rare );
						}					
					}
						break;

					case ObjectManager.OBJ_TYPE.ITEM:
					{
						icon_type = ObjectIcon.TYPE.ITEM;
						item_data = ItemManager.GetItemData( reward_node._id );
						// The label is the item name, "×" and the count, e.g. a count of 3 gives
						// "<name>×3".
						item_name = item_data._item_name + "×" + num;
						result_icon.GetComponent< ObjectIcon >().SetIcon( icon_type , ObjectIcon.SIZE.SIZE_76 , reward_node._id , 0 , 0 , ObjectIcon.FRAME.NOT_TOUCH );
					}
						break;
					case ObjectManager.OBJ_TYPE.G:
					{
						icon_type = ObjectIcon.TYPE.G;
						item_data = ItemManager.GetItemData( (int)ItemManager.ITEM_ID.GP );
						item_name = item_data._item_name + "×" + num;
						// Money rewards use the currency icon with no id, and take their display
						// name from the GP item entry.
						result_icon.GetComponent< ObjectIcon >().SetIcon( icon_type , ObjectIcon.SIZE.SIZE_76 , -1 , 0 , 0 , ObjectIcon.FRAME.NOT_TOUCH );
					}
						break;
				}

				// For a reward type other than the three handled, the name stays empty and the
				// icon is activated without a SetIcon call here.
				Common.SetFindTextVal( _reward_parent_obj , "text_recieve" , item_name );
				result_icon.SetActive( true );
				result_empty_icon.SetActive( false );
			}
			
			// The data is flagged as shown while the popup is prepared, before it is started or
			// dismissed.
			a_dragon_league_prev_result_data._show_flg = true;		

			//戻るボタン.
			_result_effect_callback.SetCallbackAnimationFinish(
				delegate() 
				{
					// The OK button only appears and gets its action once the result animation has
					// finished.
					_button_ok.gameObject.SetActive( true );
					_button_ok.SetActionFunction(
						delegate()
						{
							// The popup is hidden before the caller's callback runs.
							_result_effect_obj.SetActive( false );
							callback();
						}
					);
				}
			);
		}

		//数字の入ったセルに数字を入れる.
		private void SetRewardNumerImage( GameObject a_number_obj , ObjectData a_object_data )
		{
			// Horizontal shift applied to the "by" label for each leading digit slot that is
			// hidden, so the label sits next to the last shown digit.
			const float ADD_WIDTH = 0.24f;
			//それぞれの桁のゲームオブジェクトの取得.
			SpriteRenderer number_1 = ( Common.GetFindGameObj( a_number_obj , "num 4" ) ).GetComponent< SpriteRenderer >();
			SpriteRenderer number_10 = ( Common.GetFindGameObj( a_number_obj , "num 3" ) ).GetComponent< SpriteRenderer >();
			SpriteRenderer number_100 = ( Common.GetFindGameObj( a_number_obj , "num 2" ) ).GetComponent< SpriteRenderer >();
			SpriteRenderer number_1000 = ( Common.GetFindGameObj( a_number_obj , "num 1" ) ).GetComponent< SpriteRenderer >();
			SpriteRenderer number_max = ( Common.GetFindGameObj( a_number_obj , "num" ) ).GetComponent< SpriteRenderer >();

			GameObject camma = Common.GetFindGameObj( a_number_obj , "camma" );
			GameObject by = Common.GetFindGameObj( a_number_obj , "by" );
			
			//数字を入れる.
			string[] number_ary = Resource.GetLeagueResultNumber( Resource.Kind.Start_Number , Mathf.FloorToInt( a_object_data._num % 10 ) );
			// The ones digit is always drawn, so a value of 0 shows a single "0".
			number_1.sprite = SpriteManager.SetSprite( number_ary[ 0 ] , number_ary[ 1 ] );

			// Each nested threshold adds one more digit; a branch that fails hides all higher
			// digit slots and moves the label.
			if( a_object_data._num >= 10 )
			{
				number_ary = Resource.GetLeagueResultNumber( Resource.Kind.Start_Number , Mathf.FloorToInt( ( a_object_data._num % 100 ) / 10 ) );
				number_10.sprite = SpriteManager.SetSprite( number_ary[ 0 ] , number_ary[ 1 ] );

				if( a_object_data._num >= 100 )
				{
					number_ary = Resource.GetLeagueResultNumber( Resource.Kind.Start_Number , Mathf.FloorToInt( ( a_object_data._num % 1000 ) / 100 ) );
					number_100.sprite = SpriteManager.SetSprite( number_ary[ 0 ] , number_ary[ 1 ] );

					if( a_object_data._num >= 1000 )
					{
						number_ary = Resource.GetLeagueResultNumber( Resource.Kind.Start_Number , Mathf.FloorToInt( ( a_object_data._num % 10000 ) / 1000 ) );
						number_1000.sprite = SpriteManager.SetSprite( number_ary[ 0 ] , number_ary[ 1 ] );

						if( a_object_data._num >= 10000 )
						{
							// The top slot takes the value divided by 10000 without a modulo, so
							// it holds everything above the thousands.
							number_ary = Resource.GetLeagueResultNumber( Resource.Kind.Start_Number , Mathf.FloorToInt( ( a_object_data._num / 10000 ) ) );
							number_max.sprite = SpriteManager.SetSprite( number_ary[ 0 ] , number_ary[ 1 ] );
						}
						else
						{
							//最大値以外表示を切る.
							number_max.gameObject.SetActive( false );
							
							//文字の移動.
							Vector3 set_pos = by.transform.localPosition;
							by.transform.localPosition = new Vector3( set_pos.x + ADD_WIDTH , set_pos.y , set_pos.z );
						}
					}
					else
					{
						//1000以外表示を切る.
						camma.SetActive( false );
						// Example: a value of 250 draws 0, 5 and 2, hides the comma, thousands and
						// top slots, and moves the label by 0.24 × 2 + 0.07 = 0.55.
						number_1000.gameObject.SetActive( false );
						number_max.gameObject.SetActive( false );

						//文字の移動.
						Vector3 set_pos = by.transform.localPosition;
						by.transform.localPosition = new Vector3( set_pos.x + ADD_WIDTH * 2 + 0.07f , set_pos.y , set_pos.z );
					}
				}
				else
				{
					//100以外表示を切る.
					number_100.gameObject.SetActive( false );
					// The comma is hidden together with the thousands slot whenever the value is
					// below 1000.
					camma.SetActive( false );
					number_1000.gameObject.SetActive( false );
					number_max.gameObject.SetActive( false );

					//文字の移動.
					Vector3 set_pos = by.transform.localPosition;
					by.transform.localPosition = new Vector3( set_pos.x + ADD_WIDTH * 3 + 0.07f , set_pos.y , set_pos.z );
				}
			}
			else
			{
				//10以外表示を切る.
				number_10.gameObject.SetActive( false );
				// A single-digit value hides four slots and moves the label by 0.24 × 4 + 0.07 =
				// 1.03.
				number_100.gameObject.SetActive( false );
				camma.SetActive( false );
				number_1000.gameObject.SetActive( false );
				number_max.gameObject.SetActive( false );

				//文字の移動.
				Vector3 set_pos = by.transform.localPosition;
				by.transform.localPosition = new Vector3( set_pos.x + ADD_WIDTH * 4 + 0.07f , set_pos.y , set_pos.z );
			}
		}
	}
}
