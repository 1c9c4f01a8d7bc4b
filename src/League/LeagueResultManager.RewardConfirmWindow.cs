/*
 * Builds the reward confirmation screen of the league result scene one sub-state at a time, driven
 * by the shared field _scene_state2. SetRewardConfirmWindow plays the opening effect in phase 1,
 * lays out reward icons in phase 2 from reward data keyed by slot index, shows an event point
 * summary in phase 3_1 and hides it in phase 3_2. SetRewardNumerImage draws a reward quantity
 * digit by digit for one icon. SetRewardConfirmUseButton picks which single button is visible and
 * wires it either to advance _scene_state2 or to leave the scene. Throughout, a matching whose
 * _exhibition_id is -1 takes the league path and any other value takes the exhibition path.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace League
{
	public partial class LeagueResultManager : CommonManager
	{
		/// <summary>
		/// 報酬獲得画面を設定します。
		/// </summary>
		void SetRewardConfirmWindow()
		{
			// These children are looked up by exact name under _reward_confirm_set, so the names,
			// including the Japanese parenthetical text, must match the prefab hierarchy.
			GameObject		reward_title_obj	= Common.GetFindGameObj( _reward_confirm_set, "reward_title" );
			GameObject		reward_item_obj		= Common.GetFindGameObj( _reward_confirm_set, "items" );
			GameObject		not_reward_obj		= Common.GetFindGameObj( _reward_confirm_set, "non_reward(報酬が何もない)" );
			// item_obj_name gets a slot count appended in phase 2, and item_obj_name2 starts as
			// the plain icon name and is suffixed with a slot number only when more than one slot
			// is shown.
			string			item_obj_name		= "animation_root";
			string			item_icon_obj_name	= "animation_item";
			string			item_obj_name2		= item_icon_obj_name;

			// The items container is switched on before the state switch; phase 2 turns it off
			// again when there is no reward.
			reward_item_obj.SetActive( true );
						
			LeagueMatchingData	wk_l_matching_data	= StdLeagueResult.GetLeagueResultMatchingData();
			int					wk_obj_num			= 6;
			int					wk_reward_num		= LeagueResultSetReward.getRewardNum();
			// The returned dictionary is keyed by slot index (0 to 5), and phase 2 uses
			// ContainsKey(i) to decide whether a slot holds a reward; league matchings ask for
			// LEAGUE content with the league play mode, exhibitions ask for EXHIBITION content
			// with 0.
			Dictionary< int, GameLib.ObjectData2 > tmp_reward_data = ( wk_l_matching_data._exhibition_id == -1 ) ? LeagueResultSetReward.getRewardData( (int)LeagueResultSetReward.COTENTS_TYPE.LEAGUE, 
					2, 2, 1, (int)Player.PLAY_MODE.LEAGUE )
					: LeagueResultSetReward.getRewardData( (int)LeagueResultSetReward.COTENTS_TYPE.EXHIBITION, 2, 2, 1, 0 );
			
			// The three counts are logged on every call, whatever the sub-state.
			Common.Log2( "reward view num:" + wk_obj_num, 1 );
			Common.Log2( "reward num:" + wk_reward_num, 1 );
			Common.Log2( "tmp_reward_data.Count:" + tmp_reward_data.Count, 1 );
			
			// Sub-states not listed here do nothing beyond the lookups above.
			switch( _scene_state2 )
			{
				// 報酬獲得画面第１フェーズ
				case StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE1:
					// Phase 1 only shows the play mode effect and plays its sound; the buttons for
					// this phase are kept hidden by SetRewardConfirmUseButton.
					_reward_play_mode_effect.SetActive( true );
					AudioManager.PlaySe( "se_0107", "reward_get_se", false, null );
					break;

				// 報酬獲得画面第２フェーズ
				case StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE2:
				{
					// With no reward at all the title and item list are hidden and the no-reward
					// object is shown instead.
					if( wk_reward_num >= 1 )
					{
						reward_title_obj.SetActive( true );
						reward_item_obj.SetActive( true );
						not_reward_obj.SetActive( false );

						// Picks the slot container by name: with wk_obj_num 6 a league matching
						// uses "animation_root6" and an exhibition uses "animation_root7".
						item_obj_name	= item_obj_name + ( ( wk_l_matching_data._exhibition_id == -1 ) ? wk_obj_num.ToString() : ( wk_obj_num + 1 ).ToString() );

						GameObject		reward_root_obj			= Common.GetFindGameObj( reward_item_obj, item_obj_name );
						// When the CLASS reward list has any entry, the container is moved to x
						// 0.745 while keeping its y and z.
						List< GameLib.ObjectData2 >	tmp_reward_data_list	= LeagueResultSetReward.getRewardBaseData( (int)LeagueResultSetReward.INDEX.CLASS );

						if( tmp_reward_data_list.Count >= 1 )
						{
							Vector3		save_pos	= reward_root_obj.transform.localPosition;
							reward_root_obj.transform.localPosition = new Vector3( 0.745f, save_pos.y, save_pos.z );
						}

						Common.Log2( "item_obj_name:" + item_obj_name, 1 );
						// A fresh list is made each time phase 2 runs; the finish callback below
						// walks this list, so it must be filled before the animation ends.
						_reward_confirm_icon_obj_list	= new List<GameObject>();
						
						// i is both the slot number in the prefab and the key into
						// tmp_reward_data.
						for( int i = 0; i < wk_obj_num; i++ )
						{
							if( 1 < wk_obj_num )
							{
								// Slot anchors are named "animation_item1" to "animation_item6",
								// one higher than i.
								item_obj_name2 = item_icon_obj_name + ( i + 1 );
							}

							Common.Log2( "item_obj_icon_name:" + item_obj_name2, 1 );

							GameObject		find_obj	= Common.GetFindGameObj( reward_root_obj, item_obj_name2 );
							// A slot whose anchor is missing gets no icon and is not added to
							// _reward_confirm_icon_obj_list.
							if( find_obj == null ){ continue; }
							
							// Every slot gets a new icon prefab instance parented under its
							// anchor, so numbers and offsets set later start from the prefab
							// defaults.
							GameObject		icon_obj		= GameObject.Instantiate( Resources.Load( "Prefabs/LeagueResult/reward_confirm_icon" ) ) as GameObject;
							icon_obj.transform.parent		= find_obj.transform;
							GameObject		icon_sub_obj	= Common.GetFindGameObj( icon_obj, "Icon" );
							GameObject		number_obj		= Common.GetFindGameObj( icon_obj, "number" );
							GameObject		non_reward_obj	= Common.GetFindGameObj( icon_obj, "no_reward(獲得なし)" );
							GameObject		mark_obj		= null;
							BoxCollider2D	icon_collider	= icon_obj.GetComponent<BoxCollider2D>();
							ButtonAction	_icon_button	= icon_obj.GetComponent<ButtonAction>();
							string			mark_name		= "mark_reward_";
							
							// League slots map to marks as 0 victory, 1 and 2 win, 3 and 4 join, 5
							// manual; exhibition slots map 0 and 1 win, 2 and 3 join, 4 manual,
							// and slot 5 has no case, so its mark name stays without a suffix.
							// Slots 0 and 5 in a league and slot 4 in an exhibition are drawn at
							// scale 1.2 with a matching collider and number position.
							if( wk_l_matching_data._exhibition_id == -1 )
							{
								switch( i )
								{
								case 0:
									mark_name = mark_name + "victory";	
									icon_sub_obj.transform.localScale	= new Vector3( 1.2f, 1.2f, 1f );		// カードは大きく表示
									non_reward_obj.transform.localScale	= new Vector3( 1.2f, 1.2f, 1f );		// カードは大きく表示
									number_obj.transform.localPosition	= new Vector3( 0.7f, -0.67f, 6.56f );	// カードは位置修正
									icon_collider.size					= new Vector2( 1.2f, 1.2f );			// カードはサイズ修正
									break;
								case 1:
								case 2:
									mark_name = mark_name + "win";		
									break;
								case 3:
								case 4:
									mark_name = mark_name + "join";		
									break;
								case 5:
									mark_name = mark_name + "manual";	
									icon_sub_obj.transform.localScale	= new Vector3( 1.2f, 1.2f, 1f );		// カードは大きく表示
									non_reward_obj.transform.localScale	= new Vector3( 1.2f, 1.2f, 1f );		// カードは大きく表示
									number_obj.transform.localPosition	= new Vector3( 0.7f, -0.67f, 6.56f );	// カードは位置修正
									icon_collider.size					= new Vector2( 1.2f, 1.2f );			// カードはサイズ修正
									break;
								}
							}
							else
							{
								switch( i )
								{
								case 0:
								case 1:
									mark_name = mark_name + "win";	
									break;
								case 2:
								case 3:
									mark_name = mark_name + "join";	
									break;
								case 4:
									mark_name = mark_name + "manual";	
									icon_sub_obj.transform.localScale	= new Vector3( 1.2f, 1.2f, 1f );		// カードは大きく表示
									non_reward_obj.transform.localScale	= new Vector3( 1.2f, 1.2f, 1f );		// カードは大きく表示
									number_obj.transform.localPosition	= new Vector3( 0.7f, -0.67f, 6.56f );	// カードは位置修正
									icon_collider.size					= new Vector2( 1.2f, 1.2f );			// カードはサイズ修正
									break;
								}
							}

							mark_obj		= Common.GetFindGameObj( icon_obj, mark_name );

							// A slot present in the reward dictionary gets a real icon and a click
							// handler; a slot missing from it gets a placeholder or is hidden.
							if( tmp_reward_data.ContainsKey( i ) == true )
							{
								// アイテム表示する
								ObjectIcon			_object_icon	= icon_sub_obj.GetComponent<ObjectIcon>();
								// The icon is moved to the "middle" sort layer at order 10 before
								// it is set.
								_object_icon.SetLayer( "Default", "middle", 10 );

								// The quantity is shown by default and hidden only for characters;
								// a reward type matching none of the three checks keeps the CHARA
								// icon type and still shows its number.
								number_obj.SetActive( true );
								ObjectIcon.TYPE		w_type			= ObjectIcon.TYPE.CHARA;
								int					tmp_id			= tmp_reward_data[i]._id;
								int					tmp_pose		= 0;
								int					tmp_costume		= 0;
								// アイコン実態状態格納用
								if( tmp_reward_data[i]._type == (int)GameLib.ObjectData2.eMissionType.CHARACTER )
								{
									number_obj.SetActive( false );
									w_type		= ObjectIcon.TYPE.CHARA;					// タイプ＝キャラ
									tmp_pose		= tmp_reward_data[i]._chara_pose;			// ポーズ
									tmp_costume		= tmp_reward_data[i]._chara_costume;	// コスチューム
								}
								else if( tmp_reward_data[i]._type == (int)GameLib.ObjectData2.eMissionType.ITEM )
								{
									w_type		= ObjectIcon.TYPE.ITEM;					// タイプ＝アイテム
								}
								else if( tmp_reward_data[i]._type == (int)GameLib.ObjectData2.eMissionType.GP )
								{
									w_type		= ObjectIcon.TYPE.G;					// タイプ＝G
								}

								// Characters pass their pose and costume; items and G pass 0 for
								// both.
								_object_icon.SetIcon( w_type, ObjectIcon.SIZE.SIZE_120, tmp_id, tmp_pose, tmp_costume, ObjectIcon.FRAME.NOT_TOUCH );

								// activeSelf is false here only for characters, so only
								// non-character rewards get their quantity drawn.
								if( number_obj.activeSelf == true )
								{
									SetRewardNumerImage( number_obj, tmp_reward_data[i] );
								}

								non_reward_obj.SetActive( false );
								mark_obj.SetActive( true );
								icon_obj.SetActive( true );

								// select_id is captured only for the log line in the click
								// handler.
								int select_id = tmp_reward_data[i]._id;

								( _icon_button as ButtonAction ).SetUserParamObj( i );
								( _icon_button as ButtonAction ).SetActionFunction2( ( ButtonAction a_btn_act ) => {
									// The handler reads the slot index back from the button's user
									// parameter set just above, looks up that slot's reward in the
									// captured dictionary, marks the confirm view as open and
									// hands over the selected reward data.
									LeagueResultSetReward.setConformViewFlg( true );
									Common.Log2( "btn select_id:" + select_id, 1 );
									LeagueResultSetReward.SetSelectItemObjectData( tmp_reward_data[(int)a_btn_act.GetUserParamObj()] );
									_icon_button.OnMouseExit();
								});
							}
							else
							{
								// Removing the ButtonAction makes the slot unclickable and also
								// makes the finish callback below skip it, so only reward slots
								// get their sprite renderers registered.
								GameObject.Destroy( _icon_button );
								// An empty slot is hidden entirely when it is slot 5 of a league
								// or slot 4 or 5 of an exhibition; other empty slots show the
								// no-reward image with their mark.
								if( ( wk_l_matching_data._exhibition_id == -1 && i == 5 ) 
								|| ( wk_l_matching_data._exhibition_id != -1 && i >= 4 ) )
								{
									icon_obj.SetActive( false );
								}
								else
								{
									icon_obj.SetActive( true );
									icon_sub_obj.SetActive( false );
									number_obj.SetActive( false );
									non_reward_obj.SetActive( true );
									mark_obj.SetActive( true );
								}
							}

							// Every created icon is listed, including hidden and placeholder ones;
							// the callback filters them by ButtonAction.
							_reward_confirm_icon_obj_list.Add( icon_obj );
						}
						
						// The container must carry an AnimationCallback; activating the container
						// below starts the animation, and the callback runs after it finishes.
						AnimationCallback	anime_call	= reward_root_obj.GetComponent<AnimationCallback>();
						anime_call.SetCallbackAnimationFinish( () => {
							// アニメーション停止
							foreach( GameObject obj in _reward_confirm_icon_obj_list )
							{
								// Comparing the component with false uses Unity's object check, so
								// a component removed by Destroy counts as missing here.
								if( obj.GetComponent<ButtonAction>() == false ){ continue; }
								GameObject		icon	= Common.GetFindGameObj( obj, "Icon" );
								GameObject		number	= Common.GetFindGameObj( obj, "number" );
								GameObject		vic		= Common.GetFindGameObj( obj, "mark_reward_victory" );
								GameObject		win		= Common.GetFindGameObj( obj, "mark_reward_win" );
								GameObject		join	= Common.GetFindGameObj( obj, "mark_reward_join" );
								GameObject		manual	= Common.GetFindGameObj( obj, "mark_reward_manual" );
								GameObject		vip		= Common.GetFindGameObj( obj, "mark_reward_vip" );
								ButtonAction	but_act	= obj.GetComponent<ButtonAction>();
								// Every sprite of the icon, its marks and its quantity digits is
								// registered with the slot's button; the icon sprite sits on a
								// child "Icon" inside the prefab's own "Icon" object.
								but_act.AddSpriteRenderer( Common.GetFindGameObj( icon, "Icon" ).GetComponent<SpriteRenderer>() );
								but_act.AddSpriteRenderer( vic.GetComponent<SpriteRenderer>() );
								but_act.AddSpriteRenderer( win.GetComponent<SpriteRenderer>() );
								but_act.AddSpriteRenderer( join.GetComponent<SpriteRenderer>() );
								but_act.AddSpriteRenderer( manual.GetComponent<SpriteRenderer>() );
								but_act.AddSpriteRenderer( vip.GetComponent<SpriteRenderer>() );
								but_act.AddSpriteRenderer( Common.GetFindGameObj( number, "by" ).GetComponent<SpriteRenderer>() );
								but_act.AddSpriteRenderer( Common.GetFindGameObj( number, "num" ).GetComponent<SpriteRenderer>() );
								but_act.AddSpriteRenderer( Common.GetFindGameObj( number, "num 1" ).GetComponent<SpriteRenderer>() );
								but_act.AddSpriteRenderer( Common.GetFindGameObj( number, "num 2" ).GetComponent<SpriteRenderer>() );
								but_act.AddSpriteRenderer( Common.GetFindGameObj( number, "num 3" ).GetComponent<SpriteRenderer>() );
								but_act.AddSpriteRenderer( Common.GetFindGameObj( number, "num 4" ).GetComponent<SpriteRenderer>() );
								but_act.AddSpriteRenderer( Common.GetFindGameObj( number, "camma" ).GetComponent<SpriteRenderer>() );
							}
						});
						
						// アニメーション開始
						reward_root_obj.SetActive( true );
						
						// 報酬獲得SE
						AudioManager.PlaySe( "se_0115", "reward_get2_se", false, null );
					}
					else
					{
						// アイテム表示しない
						reward_title_obj.SetActive( false );
						// Hides the item list again after it was switched on at the top of the
						// method.
						reward_item_obj.SetActive( false );
						not_reward_obj.SetActive( true );
					}

					break;
				}
					
				// 報酬獲得画面第３－１フェーズ
				case StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE3_1:
				{
					// 連勝・上級さんポイント・昇格戦勝利ポイント1・昇格戦勝利ポイント2

					List<GameLib.ObjectData2>	cs_reward_data			= LeagueResultSetReward.getRewardBaseData( (int)LeagueResultSetReward.INDEX.CS );
					// The four base reward lists are summed into the event point display; phase
					// 2's next button uses the same four lists to decide whether this phase is
					// shown.
					List<GameLib.ObjectData2>	jang_reward_data		= LeagueResultSetReward.getRewardBaseData( (int)LeagueResultSetReward.INDEX.JANG );
					List<GameLib.ObjectData2>	tream_takot_reward_data	= LeagueResultSetReward.getRewardBaseData( (int)LeagueResultSetReward.INDEX.TREAM_TAKOT );
					List<GameLib.ObjectData2>	take_club_reward_data	= LeagueResultSetReward.getRewardBaseData( (int)LeagueResultSetReward.INDEX.TAKE_CUP );

					// Any entry in any of the four lists shows the summary; otherwise the state
					// moves straight on to phase 3_2.
					if( cs_reward_data.Count + jang_reward_data.Count + tream_takot_reward_data.Count + take_club_reward_data.Count >= 1 )
					{
						// ポイント数
						long		point_num			= 0;
						// base_point_num sums the first three lists and point_raising_num sums the
						// TAKE_CUP list, so point_num is their total; for example CS 100, JANG 50
						// and TAKE_CUP 30 give base 150, raise 30 and total 180.
						long		base_point_num		= 0;
						long		point_raising_num	= 0;
						foreach( GameLib.ObjectData2 data in cs_reward_data )
						{
							point_num += data._num;
							base_point_num += data._num;
						}
						foreach( GameLib.ObjectData2 data in jang_reward_data )
						{
							point_num += data._num;
							base_point_num += data._num;
						}
						foreach( GameLib.ObjectData2 data in tream_takot_reward_data )
						{
							point_num += data._num;
							base_point_num += data._num;
						}
						foreach( GameLib.ObjectData2 data in take_club_reward_data )
						{
							point_num += data._num;
							point_raising_num += data._num;
						}

						if( wk_l_matching_data._exhibition_id == -1 )
						{

							// イベント報酬ボーナス
							int[] event_reward_bonus	= LeagueResultSetReward.getRewardExtraData( (int)LeagueResultSetReward.INDEX_EXTRA.ANYKICK_EVENT_REWARD_BONUS ) as int[];
							// The bonus array holds four values, one per position, read by index 0
							// to 3; a value above 100 is shown as its excess, so 115 becomes +15%,
							// and 100 or less becomes 0. The all value is the sum, so 115, 110,
							// 100 and 100 give +25%.
							long forward_bonus_per		= ( event_reward_bonus[0] > 100 ) ? ( event_reward_bonus[0] - 100 ) : 0;	// バフは100で割り引いてから「%」表示する。
							long midfielder_bonus_per	= ( event_reward_bonus[1] > 100 ) ? ( event_reward_bonus[1] - 100 ) : 0;	// バフは100で割り引いてから「%」表示する。
							long defender_bonus_per		= ( event_reward_bonus[2] > 100 ) ? ( event_reward_bonus[2] - 100 ) : 0;	// バフは100で割り引いてから「%」表示する。
							long keeper_bonus_per		= ( event_reward_bonus[3] > 100 ) ? ( event_reward_bonus[3] - 100 ) : 0;	// バフは100で割り引いてから「%」表示する。
							long all_bonus_per			= forward_bonus_per + midfielder_bonus_per + defender_bonus_per + keeper_bonus_per;

							// リーグ昇格戦勝利
							Common.SetFindTextVal( _reward_event_league_effect, "_dytext_event_point", Common.GetValueCommaStr( point_num ), 0 );
							Common.SetFindTextVal( _reward_event_league_effect, "_dytext_base", Common.GetValueCommaStr( base_point_num ), 0 );
							Common.SetFindTextVal( _reward_event_league_effect, "_dytext_pointup", Common.GetValueCommaStr( point_raising_num ), 0 );
							// バフ
							Common.SetFindTextVal( _reward_event_league_effect, "_dytext_fw", string.Format( "+{0:D}%", forward_bonus_per ), 0 );
							Common.SetFindTextVal( _reward_event_league_effect, "_dytext_mf", string.Format( "+{0:D}%", midfielder_bonus_per ), 0 );
							Common.SetFindTextVal( _reward_event_league_effect, "_dytext_df", string.Format( "+{0:D}%", defender_bonus_per ), 0 );
							Common.SetFindTextVal( _reward_event_league_effect, "_dytext_gk", string.Format( "+{0:D}%", keeper_bonus_per ), 0 );
							Common.SetFindTextVal( _reward_event_league_effect, "_dytext_all", string.Format( "+{0:D}%", all_bonus_per ), 0 );

							// The OK button is enabled only after the effect animation ends; in a
							// league it hides the effect and goes straight to the friend request
							// phase, skipping phase 3_2.
							AnimationCallback	reward_callback	= Common.GetFindGameObj( _reward_event_league_effect, "animation_base" ).GetComponent<AnimationCallback>();
							reward_callback.SetCallbackAnimationFinish( () => {
								ButtonAction	btn_act	= Common.GetFindGameObj( _reward_event_league_effect, "btn_ok" ).GetComponent<ButtonAction>();
								btn_act.gameObject.SetActive( true );
								btn_act.SetActionFunction( ()=>{
									_reward_event_league_effect.SetActive( false );
									StdLeagueResult.SetLeagueResultSceneState( StdLeagueResult.SCENE_STATE.FRIEND_REQUEST_SET );
									StdLeagueResult.SetLeagueResultSceneState2( StdLeagueResult.SCENE_STATE2.FRIEND_REQUEST_PHASE1 );
								});
							}
							);
							_reward_event_league_effect.SetActive( true );
						}
						else
						{
							// 親善試合勝利
							Common.SetFindTextVal( _reward_event_exhibition_effect, "_dytext_event_point", Common.GetValueCommaStr( point_num ), 0 );
							Common.SetFindTextVal( _reward_event_exhibition_effect, "_dytext_base", Common.GetValueCommaStr( base_point_num ), 0 );
							Common.SetFindTextVal( _reward_event_exhibition_effect, "_dytext_pointup", Common.GetValueCommaStr( point_raising_num ), 0 );
							
							// In an exhibition the OK button hides the effect and moves to phase
							// 3_2, where SetRewardConfirmUseButton wires the return button.
							AnimationCallback	reward_callback	= Common.GetFindGameObj( _reward_event_exhibition_effect, "animation_base" ).GetComponent<AnimationCallback>();
							reward_callback.SetCallbackAnimationFinish( () => {
								ButtonAction	btn_act	= Common.GetFindGameObj( _reward_event_exhibition_effect, "btn_ok" ).GetComponent<ButtonAction>();
								btn_act.gameObject.SetActive( true );
								btn_act.SetActionFunction( ()=>{
									_reward_event_exhibition_effect.SetActive( false );
									StdLeagueResult.SetLeagueResultSceneState2( StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE3_2 );
								});
							}
							);
							_reward_event_exhibition_effect.SetActive( true );

						}
						// 報酬獲得SE
						AudioManager.PlaySe( "se_0107", "reward_get_se", false, null );
					}
					else
					{
						// No event points: phase 3_1 is skipped without showing anything.
						StdLeagueResult.SetLeagueResultSceneState2( StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE3_2 );
					}
					break;
				}
					
				// 報酬獲得画面第３－２フェーズ
				case StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE3_2:
					// Hides whichever event effect this matching used.
					if( wk_l_matching_data._exhibition_id == -1 )
					{
						_reward_event_league_effect.SetActive( false );
					}
					else
					{
						_reward_event_exhibition_effect.SetActive( false );
					}
					break;
			}
		}
		
		/// <summary>
		/// 報酬ポイント数値画像を設定します。
		/// </summary>
		/// <param name="a_number_obj">画像オブジェクト.</param>
		void SetRewardNumerImage( GameObject a_number_obj, GameLib.ObjectData2 a_object_data )
		{
			// 背景
			SpriteRenderer	num4		= Common.GetFindGameObj( a_number_obj, "num 4" ).GetComponent<SpriteRenderer>();
			// num4 holds the ones digit, num3 tens, num2 hundreds, num1 thousands and num the
			// ten-thousands and above, with camma between thousands and hundreds. Unused digits
			// are hidden and "by" is shifted right by 0.24 per hidden digit plus 0.07 when the
			// comma is hidden; for example 345 shows 3, 4, 5 and moves "by" by 0.55.
			SpriteRenderer	num3		= Common.GetFindGameObj( a_number_obj, "num 3" ).GetComponent<SpriteRenderer>();
			SpriteRenderer	num2		= Common.GetFindGameObj( a_number_obj, "num 2" ).GetComponent<SpriteRenderer>();
			SpriteRenderer	num1		= Common.GetFindGameObj( a_number_obj, "num 1" ).GetComponent<SpriteRenderer>();
			SpriteRenderer	num			= Common.GetFindGameObj( a_number_obj, "num" ).GetComponent<SpriteRenderer>();
			GameObject		camma_sp_r	= Common.GetFindGameObj( a_number_obj, "camma" );
			GameObject		by_sp_r		= Common.GetFindGameObj( a_number_obj, "by" );
			
			// 数字
			string[]		spr4		= Resource.GetLeagueResultNumber( Resource.Kind.Start_Number, Mathf.FloorToInt( a_object_data._num % 10 ) );
			// The ones digit is always drawn, so a quantity of 0 shows a single 0.
			num4.sprite					= SpriteManager.SetSprite( spr4[0], spr4[1] );
			
			if( a_object_data._num >= 10 )
			{
				string[]		spr3		= Resource.GetLeagueResultNumber( Resource.Kind.Start_Number, Mathf.FloorToInt( a_object_data._num %100 / 10 ) );
				num3.sprite					= SpriteManager.SetSprite( spr3[0], spr3[1] );
				
				if( a_object_data._num >= 100 )
				{
					string[]		spr2		= Resource.GetLeagueResultNumber( Resource.Kind.Start_Number, Mathf.FloorToInt( a_object_data._num%1000 /100 ) );
					num2.sprite					= SpriteManager.SetSprite( spr2[0], spr2[1] );
					
					if( a_object_data._num >= 1000 )
					{
						string[]		spr1		= Resource.GetLeagueResultNumber( Resource.Kind.Start_Number, Mathf.FloorToInt( a_object_data._num%10000 /1000 ) );
						num1.sprite					= SpriteManager.SetSprite( spr1[0], spr1[1] );
						
						if( a_object_data._num >= 10000 )
						{
							// The top slot receives everything above the thousands, so 12345 draws
							// 1 there and 2, 3, 4, 5 below.
							string[]		spr		= Resource.GetLeagueResultNumber( Resource.Kind.Start_Number, Mathf.FloorToInt( a_object_data._num/10000 ) );
							num.sprite				= SpriteManager.SetSprite( spr[0], spr[1] );
						}
						else
						{
							num.gameObject.SetActive( false );
							
							Vector3		wk_pos	= by_sp_r.transform.localPosition;
							// Only the top digit is hidden, so "by" moves 0.24 and the comma
							// stays.
							by_sp_r.transform.localPosition	= new Vector3( wk_pos.x + 0.24f, wk_pos.y, wk_pos.z );
						}
					}
					else
					{
						// Values 100 to 999 hide the comma and the two top digits.
						camma_sp_r.SetActive( false );
						num1.gameObject.SetActive( false );
						num.gameObject.SetActive( false );
						
						Vector3		wk_pos	= by_sp_r.transform.localPosition;
						by_sp_r.transform.localPosition	= new Vector3( wk_pos.x + 0.48f + 0.07f, wk_pos.y, wk_pos.z );
					}
				}
				else
				{
					// Values 10 to 99 keep only the ones and tens digits.
					num2.gameObject.SetActive( false );
					camma_sp_r.SetActive( false );
					num1.gameObject.SetActive( false );
					num.gameObject.SetActive( false );
					
					Vector3		wk_pos	= by_sp_r.transform.localPosition;
					by_sp_r.transform.localPosition	= new Vector3( wk_pos.x + 0.72f + 0.07f, wk_pos.y, wk_pos.z );
				}
			}
			else
			{
				// Values below 10 keep only the ones digit and move "by" the furthest, by 1.03.
				// The offset is added to the current position, so it relies on each icon being a
				// fresh prefab.
				num3.gameObject.SetActive( false );
				num2.gameObject.SetActive( false );
				camma_sp_r.SetActive( false );
				num1.gameObject.SetActive( false );
				num.gameObject.SetActive( false );
				
				Vector3		wk_pos	= by_sp_r.transform.localPosition;
				by_sp_r.transform.localPosition		= new Vector3( wk_pos.x + 0.96f + 0.07f, wk_pos.y, wk_pos.z );
			}
		}

		/// <summary>
		/// 報酬確認画面用ボタンを設定します。
		/// </summary>
		/// <param name="a_type">ボタン状態(正常が 0).</param>
		void SetRewardConfirmUseButton( int a_type )
		{
			// The three candidate buttons are found by exact name under the reward set.
			GameObject		challenge_btn_obj	= Common.GetFindGameObj( _reward_confirm_set, "btn_go_ownerroom(仲間申請できない場合である時はボタンこっち)" );
			GameObject		exhivition_obj		= Common.GetFindGameObj( _reward_confirm_set, "btn_return_exhivition" );
			GameObject		next_btn_obj		= Common.GetFindGameObj( _reward_confirm_set, "btn_next" );

			// All three start hidden so that at most one of them ends up visible; a nonzero a_type
			// leaves all of them hidden.
			challenge_btn_obj.SetActive( false );
			exhivition_obj.SetActive( false );
			next_btn_obj.SetActive( false );

			if( a_type == 0 )
			{
				LeagueMatchingData	wk_l_matching_data	= StdLeagueResult.GetLeagueResultMatchingData();
				if( wk_l_matching_data._exhibition_id == -1 )
				{
					next_btn_obj.SetActive( true );
					// In a league the next button becomes the end-scene button in every sub-state,
					// even when it is hidden below.
					_end_scene_button					= next_btn_obj.GetComponent<ButtonAction>();

					// チュートリアル中ならば
					if( OpeningTutorial.GetInstance().IsNowOpening() )
					{
						// During the opening tutorial the next button tears down the tutorial and
						// loads the "treatment" scene; the league state 7 below is set as soon as
						// the button is wired, not on click.
						_end_scene_button.SetActionFunction2( ( ButtonAction a_btn_act ) => {
							Common.Log( "reward_confirm_next_button!!!!!!!" );
							(CommonManager.Instance as LeagueResultManager).DestroySceneTutorial();
							FadeManager.instance.LoadLevel("treatment", 0.2f, -0.2f);
							_end_scene_button.OnMouseExit();
						});
						// チュートリアルシーンのエンドステート
						GameLib.GameMgr.GetInstance().SetLeagueState( 7 );
					}
					else
					{
						// Phase 1 and phase 3_1 keep the button hidden, since phase 3_1 ends
						// through its own OK button.
						if( _scene_state2 == StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE1 || _scene_state2 == StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE3_1 )
						{
							// 連打対策
							next_btn_obj.SetActive( false );
						}
						else
						{
							ButtonAction use_btn = next_btn_obj.GetComponent<ButtonAction>();
							// The handler reads _scene_state2 when clicked, not when wired: phase
							// 2 goes to phase 3_1 if any event point list has entries and to the
							// friend request otherwise, phase 3_2 goes to the friend request, and
							// any other state only resets the hover.
							use_btn.SetActionFunction( () => {
								Common.Log( "reward_confirm_next_button!!!!!!!" );

								switch( _scene_state2 )
								{
										// 報酬獲得画面第２フェーズ
									case StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE2:
									{
										// 昇格戦勝利数データ1
										List<GameLib.ObjectData2>	cs_reward_data			= LeagueResultSetReward.getRewardBaseData( (int)LeagueResultSetReward.INDEX.CS );
										
										// 昇格戦勝利数データ2
										List<GameLib.ObjectData2>	jang_reward_data		= LeagueResultSetReward.getRewardBaseData( (int)LeagueResultSetReward.INDEX.JANG );
										
										// 昇格戦勝利数データ3
										List<GameLib.ObjectData2>	tream_takot_reward_data	= LeagueResultSetReward.getRewardBaseData( (int)LeagueResultSetReward.INDEX.TREAM_TAKOT );
										
										// 昇格戦勝利数データ4
										List<GameLib.ObjectData2>	take_club_reward_data	= LeagueResultSetReward.getRewardBaseData( (int)LeagueResultSetReward.INDEX.TAKE_CUP );
										
										// イベント確認
										// リーグ戦イベント報酬データが入っているかを確認する
										if( cs_reward_data.Count + jang_reward_data.Count + tream_takot_reward_data.Count + take_club_reward_data.Count >= 1 )
										{
											// Same four-list test as phase 3_1 uses, so phase 3_1
											// is never entered with all of them empty from this
											// button.
											StdLeagueResult.SetLeagueResultSceneState2( StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE3_1 );
										}
										else
										{
											// Both the main state and the sub-state are set to
											// start the friend request flow.
											StdLeagueResult.SetLeagueResultSceneState( StdLeagueResult.SCENE_STATE.FRIEND_REQUEST_SET );
											StdLeagueResult.SetLeagueResultSceneState2( StdLeagueResult.SCENE_STATE2.FRIEND_REQUEST_PHASE1 );
										}
										break;

									}
										// 報酬獲得画面第３－２フェーズ
									case StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE3_2:
										
										StdLeagueResult.SetLeagueResultSceneState( StdLeagueResult.SCENE_STATE.FRIEND_REQUEST_SET );
										StdLeagueResult.SetLeagueResultSceneState2( StdLeagueResult.SCENE_STATE2.FRIEND_REQUEST_PHASE1 );
										break;
								}

								use_btn.OnMouseExit();
							});
						}
					}
				}
				else
				{
					// In an exhibition the return button is the default end-scene button; the
					// branches below may replace it.
					_end_scene_button = exhivition_obj.GetComponent<ButtonAction>();
					
					if( _scene_state2 == StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE1 || _scene_state2 == StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE3_1 )
					{
						// 連打対策
						exhivition_obj.SetActive( false );
					}
					else if( _scene_state2 == StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE2 )
					{
						// 昇格戦勝利数データ1
						List<GameLib.ObjectData2>	cs_reward_data			= LeagueResultSetReward.getRewardBaseData( (int)LeagueResultSetReward.INDEX.CS );
												
						// 昇格戦勝利数データ2
						List<GameLib.ObjectData2>	jang_reward_data		= LeagueResultSetReward.getRewardBaseData( (int)LeagueResultSetReward.INDEX.JANG );
												
						// 昇格戦勝利数データ3
						List<GameLib.ObjectData2>	tream_takot_reward_data	= LeagueResultSetReward.getRewardBaseData( (int)LeagueResultSetReward.INDEX.TREAM_TAKOT );
						
						// 昇格戦勝利数データ4
						List<GameLib.ObjectData2>	take_club_reward_data	= LeagueResultSetReward.getRewardBaseData( (int)LeagueResultSetReward.INDEX.TAKE_CUP );
						
						// With event points the next button is shown and leads to phase 3_1, and
						// the return button stays hidden until phase 3_2.
						if( cs_reward_data.Count + jang_reward_data.Count + tream_takot_reward_data.Count + take_club_reward_data.Count >= 1 )
						{
							next_btn_obj.SetActive( true );
							_end_scene_button = next_btn_obj.GetComponent<ButtonAction>();

							_end_scene_button.SetActionFunction2( ( ButtonAction a_btn_act ) => {
								Common.Log( "reward_next_button!!!!!!!" );
								StdLeagueResult.SetLeagueResultSceneState2( StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE3_1 );
							});
						}
						else
						{
							// 試合結果へ戻る
							exhivition_obj.SetActive( true );
							// Without event points the return flow is prepared at once: exhibition
							// state 7, the league scene states for the selection screen and the
							// event banner flag are all set when the button is wired, before any
							// click.
							_end_scene_button = exhivition_obj.GetComponent<ButtonAction>();
							
							LeagueResultData wk_l_data = StdLeagueResult.GetLeagueResultData();
							GameLib.GameMgr.GetInstance().SetExhibitionState( 7 );
							
							StdLeague.SetLeagueSceneState( StdLeague.SCENE_STATE.LEAGUE_SELECT );
							StdLeague.SetLeagueSceneState2( StdLeague.SCENE_STATE2.LEAGUE_SELECT_PHASE1 );
							
							// レベルアップしているかどうか
							List<string>		level_up_info	= Common.SplitText( wk_l_data._owner_level_up, "," );
							// _owner_level_up is a comma separated string and the FLG field must
							// parse as an integer; a value of 1 or more turns off the fade
							// manager's load panel flag.
							if( Int32.Parse( level_up_info[(int)LeagueResultManager.INDEX_OWNER_LEVEL_UP.FLG] ) >= 1 )
							{
								SingletonMonoBehaviour2<FadeManager>.Instance.SetLoadPanelFlg( false );
							}
							
							// 開始コート選択(道場の方の購買に使う)データ
							StdLeague.SetFromEventBannerFlg( wk_l_matching_data._event_flg );
							
							// The click only logs, loads the "league_exhibition" scene with a fade
							// and resets the hover.
							_end_scene_button.SetActionFunction2( ( ButtonAction a_btn_act ) => {
								Common.Log( "reward_ownerroom_button!!!!!!!" );
								FadeManager.instance.LoadLevel( "league_exhibition", 0.2f, -0.2f );
								_end_scene_button.OnMouseExit();
							});
							
							GameLib.GameMgr.GetInstance().SetExhibitionState( 7 );
							// The footer bar is shown along with the return button.
							_footer_bar.gameObject.SetActive( true );
						}
					}
					else if( _scene_state2 == StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE3_2 )
					{
						// 試合結果へ戻る
						exhivition_obj.SetActive( true );
						// Phase 3_2 of an exhibition repeats the same return setup as phase 2
						// without event points.
						_end_scene_button = exhivition_obj.GetComponent<ButtonAction>();
						
						LeagueResultData wk_l_data = StdLeagueResult.GetLeagueResultData();
						GameLib.GameMgr.GetInstance().SetExhibitionState( 7 );
						
						StdLeague.SetLeagueSceneState( StdLeague.SCENE_STATE.LEAGUE_SELECT );
						StdLeague.SetLeagueSceneState2( StdLeague.SCENE_STATE2.LEAGUE_SELECT_PHASE1 );
						
						// レベルアップしているかどうか
						List<string>		level_up_info	= Common.SplitText( wk_l_data._owner_level_up, "," );

						// Same level-up check as in phase 2: a FLG field of 1 or more turns off
						// the load panel flag.
						if( Int32.Parse( level_up_info[(int)LeagueResultManager.INDEX_OWNER_LEVEL_UP.FLG] ) >= 1 )
						{
							SingletonMonoBehaviour2<FadeManager>.Instance.SetLoadPanelFlg( false );
						}
						
						// 開始コート選択(道場の方の購買に使う)データ
						StdLeague.SetFromEventBannerFlg( wk_l_matching_data._event_flg );

						// Same click handler as in phase 2: it loads "league_exhibition" with a
						// fade.
						_end_scene_button.SetActionFunction2( ( ButtonAction a_btn_act ) => {
							Common.Log( "reward_ownerroom_button!!!!!!!" );
							FadeManager.instance.LoadLevel( "league_exhibition", 0.2f, -0.2f );
							_end_scene_button.OnMouseExit();
						});
						
						GameLib.GameMgr.GetInstance().SetExhibitionState( 7 );
						_footer_bar.gameObject.SetActive( true );
					}
				}
			}
		}
	}
}
