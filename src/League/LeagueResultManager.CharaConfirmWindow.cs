/*
 * Builds and drives the post-match player tally window, which runs in ordered phases keyed on
 * StdLeagueResult's second scene state: icon setup (1), MVP effect (2), score badges (3), fan
 * gauge (4) and experience gauge (5). Phase 1 creates one icon per slot and fills shared fields
 * (injury flag, fan maximum, MVP id, base exp values) that the later phases read. Every phase maps
 * slot indexes below 11 to the deck's member list and the rest to its bench list, so slot order
 * must match members-then-bench. A single screen-tap handler, registered in phase 1, advances the
 * state or sets skip flags depending on the state at the moment of the tap.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using GameLib;
using DG.Tweening;
using SpriteUtil;

namespace League
{
//リーグシーンマネージャクラス.
public partial class LeagueResultManager : CommonManager
{
	// ==============================================================================
	// Private Function
	// ==============================================================================
	// 選手集計画面ウインドウフェーズ１（表示）
	private void SetCharaConfirmWindowPhase1()
	{
		// Both the result data and the deck are fetched fresh from StdLeagueResult; each
		// per-player lookup below indexes the result dictionaries by the deck entry's man_id.
		LeagueResultData	league_result_data = StdLeagueResult.GetLeagueResultData();
		LeagueDeckData		league_result_deck_data = StdLeagueResult.GetLeagueResultDeckData();

		int			for_cnt1;
		int			for_cnt2 = 0;
		int			for_cnt3 = 0;
		int			bench_cnt = 0;

		// Holds man_ids in members-then-bench order, so entry i belongs to icon slot i; the icon
		// buttons created in PHASE5_2 rely on this to map a button number to a player.
		List<int>	league_result_chara_man_id_list = new List<int>();

		// メンバーから取得
		for(for_cnt1 = 0; for_cnt1 < league_result_deck_data._member_list.Count; for_cnt1++ )
		{
			league_result_chara_man_id_list.Add((int)league_result_deck_data._member_list[for_cnt1]["man_id"]);
		}
		// ベンチから取得
		for(for_cnt1 = 0; for_cnt1 < league_result_deck_data._bench_list.Count; for_cnt1++ )
		{
			league_result_chara_man_id_list.Add((int)league_result_deck_data._bench_list[for_cnt1]["man_id"]);
		}

		// One icon per parent slot; for_cnt2 is the slot index, while for_cnt3 and bench_cnt
		// separately walk the member and bench lists.
		_chara_confirm_icon_obj_list = new GameObject[_chara_confirm_icon_is_play_list.Length];
		foreach( GameObject _icon_parent_obj in _chara_confirm_icon_is_play_list )
		{
			GameObject		_icon_obj = (GameObject)Instantiate(Resources.Load("Prefabs/LeagueResult/chara_confirm_icon"));	// 選手アイコンオブジェクト

			_icon_obj.transform.parent = _icon_parent_obj.transform;
			_chara_confirm_icon_obj_list[for_cnt2] = _icon_obj;
			// 集計表示
			int			injury;							// ケガしてるかしてないか
			int			fan;							// 獲得ファン数
			int			mvp;							// MVPなのか違うのか
			int			exp;							// 基礎経験値
			int			exp_tmp;						// 獲得経験値
			ObjectIcon	_object_icon_icon = Common.GetFindGameObj(_chara_confirm_icon_obj_list[for_cnt2],"Icon").GetComponent<ObjectIcon>();

			// メンバから取り出す
			if(for_cnt2 < 11)
			{
				// Slots 0 to 10 take the next member via for_cnt3; from slot 11 on, the else
				// branch takes bench entries via bench_cnt, so with 11 members and 3 bench players
				// slot 12 reads bench entry 1.
				StdChara.CharaDataEx _league_result_chara_data = (StdChara.CharaDataEx)league_result_deck_data._member_list[for_cnt3]["chara_data"];
				_object_icon_icon.SetIcon(ObjectIcon.TYPE.CHARA,
										  ObjectIcon.SIZE.SIZE_120,
										  _league_result_chara_data._chara_id,
										  _league_result_chara_data._pose,
										  _league_result_chara_data._costume,
										  ObjectIcon.FRAME.NOT_TOUCH);

				injury		= league_result_data._chara_injury[(int)league_result_deck_data._member_list[for_cnt3]["man_id"]];						// ケガしてるかしてないか
				fan			= league_result_data._chara_fan   [(int)league_result_deck_data._member_list[for_cnt3]["man_id"]];						// 獲得ファン数
				mvp			= league_result_data._chara_mvp   [(int)league_result_deck_data._member_list[for_cnt3]["man_id"]];						// MVPなのか違うのか
				// Base exp falls back to 0 when the player has no entry, while injury, fan, mvp
				// and exp are read without a key check.
				exp = 0;

				// 人が微妙に多いので必要かどうか
				if(league_result_data._chara_base_exp.ContainsKey((int)league_result_deck_data._member_list[for_cnt3]["man_id"]))
				{
					exp			= league_result_data._chara_base_exp[(int)league_result_deck_data._member_list[for_cnt3]["man_id"]];				// 基礎経験値
				}

				exp_tmp		= league_result_data._chara_exp[(int)league_result_deck_data._member_list[for_cnt3]["man_id"]];							// 獲得経験値
				// The counter is advanced after reading, which is why the MVP lookup further down
				// subtracts one.
				for_cnt3++;
			}
			// ベンチから取り出す
			else
			{
				// Same reads as the member branch, but against the bench entry selected by
				// bench_cnt.
				StdChara.CharaDataEx _league_result_chara_data = (StdChara.CharaDataEx)league_result_deck_data._bench_list[bench_cnt]["chara_data"];
				_object_icon_icon.SetIcon(ObjectIcon.TYPE.CHARA,
				                          ObjectIcon.SIZE.SIZE_120,
				                          _league_result_chara_data._chara_id,
				                          _league_result_chara_data._pose,
				                          _league_result_chara_data._costume,
				                          ObjectIcon.FRAME.NOT_TOUCH);

				injury		= league_result_data._chara_injury[(int)league_result_deck_data._bench_list[bench_cnt]["man_id"]];						// ケガしてるかしてないか
				fan			= league_result_data._chara_fan   [(int)league_result_deck_data._bench_list[bench_cnt]["man_id"]];						// 獲得ファン数
				mvp			= league_result_data._chara_mvp   [(int)league_result_deck_data._bench_list[bench_cnt]["man_id"]];						// MVPなのか違うのか
				exp = 0;

				// 人が微妙に多いので必要かどうか
				if(league_result_data._chara_base_exp.ContainsKey((int)league_result_deck_data._bench_list[bench_cnt]["man_id"]))
				{
					exp			= league_result_data._chara_base_exp[(int)league_result_deck_data._bench_list[bench_cnt]["man_id"]];				// 基礎経験値
				}

				exp_tmp		= league_result_data._chara_exp[(int)league_result_deck_data._bench_list[bench_cnt]["man_id"]];							// 獲得経験値
				bench_cnt++;
			}

			_object_icon_icon.SetFrame(ObjectIcon.FRAME.NOT_TOUCH,0,0);

			// レベルアップフラグ
			GameObject		_icon_obj_lvup = Common.GetFindGameObj(_chara_confirm_icon_obj_list[for_cnt2],"Lvup");
			// The level-up marker starts hidden; phase 5 hides it again rather than showing it.
			_icon_obj_lvup.SetActive(false);

			// 怪我確認
			if(injury == 1)
			{
				// Only ever set to true, so one injured player anywhere in the deck makes the
				// injury sound play when the next button is pressed.
				_injury_existence = true;
			}
			// 獲得ファン数確認
			if(_get_fan_count_max <= fan)
			{
				// Tracks the highest fan gain seen so far; phase 4 uses it as the shared maximum
				// of every fan bar so the bars are comparable.
				_get_fan_count_max = fan;
			}
			// 集計表示
			if(mvp == 1)
			{
				if(for_cnt2 < 11)
				{
					// The counter was already incremented for this player, so the entry just read
					// is at counter minus one; for example, the member read at index 3 leaves
					// for_cnt3 at 4 and this reads index 3.
					_mvp_chara_id = (int)league_result_deck_data._member_list[for_cnt3 - 1]["chara_id"];
				}
				else
				{
					_mvp_chara_id = (int)league_result_deck_data._bench_list[bench_cnt - 1]["chara_id"];
				}
				// Each assignment overwrites the previous one, so the last MVP and the last
				// non-MVP icon decide the two values shown in the phase 5 breakdown text.
				_exp_mvp_value = exp;
			}
			else
			{
				_exp_normal_value = exp;
			}

			GameObject				phase2_mvp = Common.GetFindGameObj(_chara_confirm_icon_obj_list[for_cnt2],"phase2_mvp");
			// The per-phase overlays start hidden and are switched on by phases 2, 4 and 5 in
			// turn.
			phase2_mvp.SetActive(false);
			GameObject				phase3_fan = Common.GetFindGameObj(_chara_confirm_icon_obj_list[for_cnt2],"phase3_fan");
			phase3_fan.SetActive(false);
			GameObject				phase4_exp = Common.GetFindGameObj(_chara_confirm_icon_obj_list[for_cnt2],"phase4_exp");
			phase4_exp.SetActive(false);


			for_cnt2++;
		}

		_chara_confirm_icon_is_play_parent.SetActive(true);
		// The full-screen tap button is the input for all phases until PHASE5_2 hides it.
		_chara_confirm_touch_screen_button.gameObject.SetActive(true);

		// 集計表示
		GameObject				btn_go_ownerroom_obj = Common.GetFindGameObj(_chara_confirm_set,"btn_go_ownerroom(報酬がない場合である時はボタンこっち)");
		GameObject				btn_next_obj = Common.GetFindGameObj(_chara_confirm_set,"btn_next");
		// Both exit buttons stay hidden until the tap handler reaches PHASE5_2.
		btn_go_ownerroom_obj.SetActive(false);
		btn_next_obj.SetActive(false);

		// 画面をタッチしたら
		_chara_confirm_touch_screen_button.SetActionFunction(()=>{
			// The lambda reads _scene_state2 when tapped, not when registered, so this one handler
			// serves every phase; states not listed here ignore taps.
			switch(_scene_state2)
			{
				case StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE1:
					Common.Log("Touch Screen Button phase1 !!!");
					// Raising the Animator speed to 10000 makes the icon entry animations play out
					// almost at once, letting a tap skip them before moving to phase 2.
					_chara_confirm_icon_is_play_parent.GetComponent<Animator>().speed = 10000;
					for( int for_cnt4 = 0; for_cnt4 < _chara_confirm_icon_is_play_list.Length; for_cnt4++ )
					{
						// Slots whose icon object is inactive are left untouched.
						if( !_chara_confirm_icon_obj_list[for_cnt4].activeSelf )
						{
							continue;
						}
						_chara_confirm_icon_obj_list[for_cnt4].GetComponent<Animator>().speed = 10000;
					}
					StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE2);
					break;
				case StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE3:
					Common.Log("Touch Screen Button phase3 !!!");
					StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE4_1);
					break;
				case StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE4_1:
					// Only raises a flag; the fan gauge animation elsewhere is expected to read it
					// and finish early, and the state change to PHASE4_2 happens there.
					_chk_fan_gauge_skip_flg = true;
					break;
				case StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE4_2:
					Common.Log("Touch Screen Button phase4 !!!");
					StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE5_1);
					break;
				case StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE5_1:
					// Same pattern as the fan gauge: the flag asks the exp gauge animation to
					// finish, and PHASE5_2 is set elsewhere.
					_chk_exp_gauge_skip_flg = true;
					break;
				case StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE5_2:
					Common.Log("Touch Screen Button phase5 !!!");
					// After the last phase the tap button is retired and the icons below become
					// the interactive elements.
					_chara_confirm_touch_screen_button.gameObject.SetActive(false);

					GameObject				exp_obj = Common.GetFindGameObj(_chara_confirm_set,"exp");
					exp_obj.SetActive(false);
					
					// オープニングチュートリアルスキップ設定
					if(Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
					{
						// In the opening tutorial the character dialog is shown over a mask, and
						// the next button appears only after the mask has been tapped through the
						// dialog steps.
						_sd_parent.SetActive(true);
						_sd_hina.SetActive(false);
						_sd_tsugumi.SetActive(false);
						_sd_fukidashi_tutorial.SetActive(false);
						_sd_mask.SetActive(true);
						// Moving the mask to the Default layer keeps it in the same render layer
						// as the tutorial sprites set below.
						Common.SetLayer(_sd_mask, "Default");
						
						_sd_tsugumi.SetActive(true);
						
						TextUnit				 text_unit = Common.GetFindGameObj(_sd_fukidashi_tutorial,"text_tsugumi1").GetComponent<TextUnit>();
						text_unit.SetText("もちろん他の選手たちも経験値を獲得しますよ！",0,false);
						_sd_fukidashi_tutorial.SetActive(true);
						
						Common.SetLayer(_sd_tsugumi, "Default");
						SpriteManager.SetSortingLayer(_sd_tsugumi, "front", null);
						Common.SetLayer(_sd_fukidashi_tutorial, "Default");
						SpriteManager.SetSortingLayer(_sd_fukidashi_tutorial, "front", null);
						
						// 各吹き出しの進行
						_opening_tutorial_progress = OPENING_TUTORIAL_PROGRESS.CHARA_CONFIRM_2_1;
						
						// The mask tap handler steps through two progress values: the first tap
						// swaps the dialog text and moves to CHARA_CONFIRM_2_2, the second closes
						// the dialog and reveals the next button.
						_sd_mask.GetComponent<ButtonAction>().SetActionFunction(()=>{
							Common.Log("sd_mask touched !!!!!!!");
							switch(_scene_state2)
							{
								case StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE5_2:
									switch(_opening_tutorial_progress)
									{
										case OPENING_TUTORIAL_PROGRESS.CHARA_CONFIRM_2_1:
											// text_unit is the variable captured from the
											// enclosing scope, reassigned here to the same child
											// component before the new text is set.
											text_unit = Common.GetFindGameObj(_sd_fukidashi_tutorial,"text_tsugumi1").GetComponent<TextUnit>();
											text_unit.SetText("試合をこなして、\nどんどん選手のレベルを上げましょう♪",0,false);
											_sd_fukidashi_tutorial.SetActive(true);
											_opening_tutorial_progress = OPENING_TUTORIAL_PROGRESS.CHARA_CONFIRM_2_2;
											break;
										case OPENING_TUTORIAL_PROGRESS.CHARA_CONFIRM_2_2:
											_sd_parent.SetActive(false);
											_sd_mask.SetActive(false);
											btn_next_obj.SetActive(true);
											// In the tutorial, pressing next first tears down the
											// scene tutorial started just below, then behaves like
											// the normal next button; StartSceneTutorial is called
											// right after the button is armed so it highlights the
											// button area.
											btn_next_obj.GetComponent<ButtonAction>().SetActionFunction(()=>{
												((LeagueResultManager)CommonManager.Instance).DestroySceneTutorial();
												if(_injury_existence)
												{
													AudioManager.PlaySe("se_0005", "injury_se");
												}
												_go_reward_confirm = true;
											});
											((LeagueResultManager)CommonManager.Instance).StartSceneTutorial(
													"[\r\n" +
													"{\"scene\":\"league_result\",\"dispType\":1,\"waitFrame\":0,\"focusPos\":\"0,-2.13\",\"sizeWH\":\"3,1\",\"isCircle\":1,\"isScreenTap\":0,\"isShowArrow\":1,\"isNaviShow\":0,\"isDark\":1,\"naviId\":0,\"arrowType\":1}\r\n" +
													"]");
											break;
									}
									break;
								default:
									break;
							}
						});
					}
					else
					{
						// Outside the tutorial the next button appears immediately after the final
						// tap.
						btn_next_obj.SetActive(true);
						btn_next_obj.GetComponent<ButtonAction>().SetActionFunction(()=>{
							// Uses the injury flag gathered in phase 1; setting _go_reward_confirm
							// lets the scene move on to the reward screen.
							if(_injury_existence)
							{
								AudioManager.PlaySe("se_0005", "injury_se");
							}
							_go_reward_confirm = true;
						});
					}

					// Each active icon gets a touchable frame and a 2D collider so it can receive
					// input.
					for( int for_cnt4 = 0; for_cnt4 < _chara_confirm_icon_is_play_list.Length; for_cnt4++ )
					{
						if( !_chara_confirm_icon_obj_list[for_cnt4].activeSelf )
						{
							continue;
						}
						GameObject				_icon_obj = _chara_confirm_icon_obj_list[for_cnt4];
						ObjectIcon		_icon_object = Common.GetFindGameObj(_icon_obj,"Icon").GetComponent<ObjectIcon>();
						_icon_object.SetFrame(ObjectIcon.FRAME.TOUCH,0,0);
						BoxCollider2D	_icon_obj_bcoll2d	= _icon_obj.GetComponent<BoxCollider2D>();
						// The collider is added only when missing, so running this block twice
						// does not stack components.
						if( _icon_obj_bcoll2d == null )
						{
							_icon_obj.AddComponent(typeof(BoxCollider2D));
						}
						
						// チュートリアル中ならボタンを触れられなくする
						if(Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
						{
							// During the tutorial the icons look touchable but get no button, so
							// tapping them does nothing.
							continue;
						}
						
						LeagueResultButton	_icon_button = _icon_obj.GetComponent<LeagueResultButton>();
						// The button component, its number and its sound are set up only when the
						// component is created; the action below is assigned on every pass.
						if( _icon_button == null )
						{
							_icon_obj.AddComponent(typeof(LeagueResultButton));
							_icon_button = _icon_obj.GetComponent<LeagueResultButton>();
							
							_icon_button.AddSpriteRenderer(_icon_object.GetIconRenderer());
							
							_icon_button.SetButtonNo(for_cnt4);
							_icon_button.SetPlaySe("se_0008");
						}
						_icon_button.SetActionFunction(()=>{
							// Clears the selection marker on every other icon; the tapped icon's
							// own marker is left as it is.
							for(int for_cnt5 = 0; for_cnt5 < _chara_confirm_icon_is_play_list.Length; for_cnt5++)
							{
								Common.Log("for_cnt2:" + for_cnt5 + " == button no:" + _icon_button.GetButtonNo());
								if(for_cnt5 == _icon_button.GetButtonNo())
								{
									continue;
								}
								Common.GetFindGameObj(_chara_confirm_icon_obj_list[for_cnt5],"_if_selected").SetActive(false);
							}
							// The button number equals the slot index, which indexes the
							// members-then-bench man_id list built at the top of phase 1.
							StdLeagueResult.SetLeagueResultSelectDetailCharaId(league_result_chara_man_id_list[_icon_button.GetButtonNo()]);
							_view_chara_detail = true;
							_icon_button.OnMouseExit();
						});
					}

					break;
			}
		});
		_chara_confirm_set.SetActive(true);
	}

	// 選手集計画面ウインドウフェーズ２（ＭＶＰエフェクト）
	private void SetCharaConfirmWindowPhase2()
	{
		LeagueResultData		league_result_data = StdLeagueResult.GetLeagueResultData();
		LeagueDeckData			league_result_deck_data = StdLeagueResult.GetLeagueResultDeckData();
		// The matching data decides below whether the event bonus marker may appear.
		LeagueMatchingData		league_result_deck_matching = StdLeagueResult.GetLeagueResultMatchingData();

		// MVP画像
		LeagueCharaEffect		mvp_obj = Common.GetFindGameObj(_chara_confirm_set,"mvp").GetComponent<LeagueCharaEffect>();
		// When the MVP effect is disabled it advances the scene to phase 3, so closing the effect
		// is what ends this phase.
		mvp_obj.SetFunctionDisable(()=>{
			StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE3);
		});
		// Init runs before Open, whether Open is called right away or later from the tutorial mask
		// tap.
		mvp_obj.Init();
		
		// オープニングチュートリアルスキップ設定
		if(Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
		{
			// In the tutorial the MVP effect waits behind an explanatory dialog; one mask tap
			// closes the dialog and opens the effect.
			_sd_parent.SetActive(true);
			_sd_hina.SetActive(false);
			_sd_tsugumi.SetActive(false);
			_sd_fukidashi_tutorial.SetActive(false);
			_sd_mask.SetActive(true);
			_sd_tsugumi.SetActive(true);
			
			TextUnit				 text_unit = Common.GetFindGameObj(_sd_fukidashi_tutorial,"text_tsugumi1").GetComponent<TextUnit>();
			text_unit.SetText("MVPに選ばれると、各選手に割り振られる\nファン数と経験値がより多く獲得できちゃいます",0,false);
			_sd_fukidashi_tutorial.SetActive(true);
			
			// 各吹き出しの進行
			_opening_tutorial_progress = OPENING_TUTORIAL_PROGRESS.CHARA_CONFIRM_1_1;
			
			_sd_mask.GetComponent<ButtonAction>().SetActionFunction(()=>{
				Common.Log("sd_mask touched !!!!!!!");
				switch(_scene_state2)
				{
					case StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE2:
						switch(_opening_tutorial_progress)
						{
							case OPENING_TUTORIAL_PROGRESS.CHARA_CONFIRM_1_1:
								_sd_parent.SetActive(false);
								_sd_mask.SetActive(false);
								// _mvp_chara_id was set in phase 1 from the deck entry whose mvp
								// value was 1.
								mvp_obj.Open(LeagueCharaEffect.TYPE.MVP, _mvp_chara_id);
								break;
						}
						break;
					default:
						break;
				}
			});
		}
		else
		{
			// Without the tutorial the effect opens immediately.
			mvp_obj.Open(LeagueCharaEffect.TYPE.MVP, _mvp_chara_id);
		}

		// MVPの人の白く光ってるやつを見せる
		for(int for_cnt2 = 0; for_cnt2 < _chara_confirm_icon_is_play_list.Length; for_cnt2++ )
		{
			int								mvp;
			StdChara.CharaDataEx			_chara_data;
			
			// メンバから取り出す
			if(for_cnt2 < 11)
			{
				// Unlike phase 1, the slot index is used directly: member index for_cnt2, bench
				// index for_cnt2 - 11, which gives the same players as phase 1's counters.
				mvp			= league_result_data._chara_mvp[(int)league_result_deck_data._member_list[for_cnt2]["man_id"]];					// MVPなのか違うのか
				_chara_data = (StdChara.CharaDataEx)league_result_deck_data._member_list[for_cnt2]["chara_data"];
			}
			// ベンチから取り出す
			else
			{
				mvp			= league_result_data._chara_mvp[(int)league_result_deck_data._bench_list[for_cnt2 - 11]["man_id"]];			// MVPなのか違うのか
				_chara_data = (StdChara.CharaDataEx)league_result_deck_data._bench_list[for_cnt2 - 11]["chara_data"];
			}
			
			// MVPの人に白いエフェクト付ける
			if(mvp == 1)
			{
				GameObject	phase2_mvp = Common.GetFindGameObj(_chara_confirm_icon_obj_list[for_cnt2],"phase2_mvp");
				
				// The double-point marker defaults to hidden and is turned on only under the
				// conditions below.
				Common.GetFindGameObj(phase2_mvp,"point_2by").SetActive(false);

				// エキシビジョンじゃなければ
				if(league_result_deck_matching._exhibition_id == -1 &&
				   league_result_deck_matching._event_flg == true)
				{
					// The marker can only appear when the result has at least one item in reward
					// lists 3 to 6 combined.
					List<ObjectData2>		item_obj_list = LeagueResultSetReward.getRewardBaseData(3);
					List<ObjectData2>		gacha_ticket_list = LeagueResultSetReward.getRewardBaseData(4);
					List<ObjectData2>		event_play_buff_factor_paper_list = LeagueResultSetReward.getRewardBaseData(5);
					List<ObjectData2>		event_buff_factor_paper_list = LeagueResultSetReward.getRewardBaseData(6);
					if(item_obj_list.Count + gacha_ticket_list.Count +
					   event_play_buff_factor_paper_list.Count + event_buff_factor_paper_list.Count >= 1)
					{
						// Asks the player's data for its special bonus total for the current event
						// and the event-point special type from the constant table.
						int						chara_bonus_param_event_pt = _chara_data.GetSpecialTotalParam(
							                                                             	new List<int>() {
																								league_result_deck_matching._event_id,
							                                                             	},
							                                                             	new List<int>() {
							                                                              		int.Parse(Def.GetConstData(Def.CHARA_SPECIAL_TYPE_EVENT_PT))
							                                                             	},
							                                                             	true
						                                                            );
						// Shown only when that bonus is positive.
						Common.GetFindGameObj(phase2_mvp,"point_2by").SetActive(chara_bonus_param_event_pt > 0);
					}
				}
				
				// The MVP overlay is shown for every player with mvp 1, whether or not the bonus
				// marker is visible.
				phase2_mvp.SetActive(true);
			}
		}
	}

	// 選手集計画面ウインドウフェーズ３（戦績表示）
	private void SetCharaConfirmWindowPhase3()
	{
		LeagueResultData		league_result_data = StdLeagueResult.GetLeagueResultData();
		LeagueDeckData			league_result_deck_data = StdLeagueResult.GetLeagueResultDeckData();

		int 					disp_num = 0;

		// 戦績表示
		for(int for_cnt2 = 0; for_cnt2 < _chara_confirm_icon_is_play_list.Length; for_cnt2++ )
		{
			// Inactive icon slots are skipped and add nothing to disp_num.
			if( !_chara_confirm_icon_obj_list[for_cnt2].activeSelf )
			{
				continue;
			}

			int				 score;							// スコア貢献度

			// メンバから取り出す
			if(for_cnt2 < 11)
			{
				score		= league_result_data._chara_score[(int)league_result_deck_data._member_list[for_cnt2]["man_id"]];					// スコア貢献度
			}
			// ベンチから取り出す
			else
			{
				score		= league_result_data._chara_score[(int)league_result_deck_data._bench_list[for_cnt2 - 11]["man_id"]];			// スコア貢献度
			}


			// Only players with a score of at least 1 get the score badge; disp_num counts how
			// many were shown.
			if(score >= 1)
			{
				GameObject		phase1_stars_reasons = Common.GetFindGameObj(_chara_confirm_icon_obj_list[for_cnt2],"phase1_stars_reasons");
				phase1_stars_reasons.SetActive(true);
				GameObject		animation_root = Common.GetFindGameObj(phase1_stars_reasons,"animation_root");
				GameObject		_dytext_score = Common.GetFindGameObj(animation_root,"_dytext_score");
				TextUnit 		score_text_unit = _dytext_score.GetComponent<TextUnit>();
				score_text_unit.SetText( score.ToString(), 0, false);
				disp_num++;
			}
		}

		// コストサマリーがない場合は飛ばす処理へ
		if(disp_num == 0)
		{
			// When no badge was shown there is nothing to watch, so the phase is skipped straight
			// to the fan gauge state.
			StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE4_1);
		}
	}

	// 選手集計画面ウインドウフェーズ４（ファンゲージ）
	private void SetCharaConfirmWindowPhase4()
	{
		GameObject				mvp_obj = Common.GetFindGameObj(_chara_confirm_set,"mvp");
		// Phase 4 starts by removing the MVP effect left over from phase 2.
		mvp_obj.SetActive(false);

		// ファンゲージ
		GameObject				fan_obj = Common.GetFindGameObj(_chara_confirm_set,"fan");
		GameObject				animation_root = Common.GetFindGameObj(fan_obj,"animation_root");
		GameObject				_dytext_fan_amount = Common.GetFindGameObj(animation_root,"_dytext_fan_amount");
		TextUnit 				fan_amount_text_unit = _dytext_fan_amount.GetComponent<TextUnit>();
		string					fan_amount_str = "+#ADD_VALUE#";
				// The total fan gain is converted to text, parsed as a long, formatted by
				// Common.GetValueCommaStr and put in place of the placeholder after the plus sign.
				fan_amount_str = fan_amount_str.Replace("#ADD_VALUE#", Common.GetValueCommaStr(long.Parse(_get_fan_count_total.ToString())));
		fan_amount_text_unit.SetText(fan_amount_str, 0, false);

		LeagueResultData		league_result_data = StdLeagueResult.GetLeagueResultData();
		LeagueDeckData			league_result_deck_data = StdLeagueResult.GetLeagueResultDeckData();
		
		// -1 marks "nothing seen yet", so the first player always sets both extremes.
		int 					fan_count_min = -1;
		int 					fan_count_max = -1;

		// 戦績表示
		for(int for_cnt2 = 0; for_cnt2 < _chara_confirm_icon_is_play_list.Length; for_cnt2++ )
		{
			int					fan;						// 獲得ファン数

			
			// メンバから取り出す
			if(for_cnt2 < 11)
			{
				fan			= league_result_data._chara_fan[(int)league_result_deck_data._member_list[for_cnt2]["man_id"]];						// 獲得ファン数
			}
			// ベンチから取り出す
			else
			{
				fan			= league_result_data._chara_fan[(int)league_result_deck_data._bench_list[for_cnt2 - 11]["man_id"]];				// 獲得ファン数
			}
			
			// 前のフェーズ表示を消す
			GameObject				phase1_stars_reasons = Common.GetFindGameObj(_chara_confirm_icon_obj_list[for_cnt2],"phase1_stars_reasons");
			// Hides the phase 3 score badge before showing the fan gauge.
			phase1_stars_reasons.SetActive(false);

			// 表示とデフォ値初期化
			GameObject				phase3_fan = Common.GetFindGameObj(_chara_confirm_icon_obj_list[for_cnt2],"phase3_fan");
			phase3_fan.SetActive(true);
			GameObject				animation_root2 = Common.GetFindGameObj(phase3_fan,"animation_root");
			GameObject				_dytext_fan_count = Common.GetFindGameObj(animation_root2,"_dytext_fan_count");
			TextUnit 				fan_count_text_unit = _dytext_fan_count.GetComponent<TextUnit>();
			// The per-player count text starts empty and every bar starts at 0, so the gauge
			// animation fills them from zero.
			fan_count_text_unit.SetText(string.Empty, 0, false);
			// プログレスバー
			GameObject				_gage = Common.GetFindGameObj(animation_root2,"gage");
			GameObject				_bar = Common.GetFindGameObj(_gage,"bar");
			BarSpriteRenderer		progress_bar = _bar.GetComponent<BarSpriteRenderer>();
			// 最大表記設定
			progress_bar.MaxVal	= _get_fan_count_max;
			progress_bar.Val	= 0;
			progress_bar.UpdateSprite();

			// 潰れるギリギリを設定
			if((fan_count_min == -1) || (fan_count_min > fan))
			{
				// Lowest fan gain across all slots.
				fan_count_min = fan;
			}
			// 一番倒れる値を設定
			if((fan_count_max == -1) || (fan_count_max < fan))
			{
				// Highest fan gain across all slots; it sets the per-frame gauge step below.
				fan_count_max = fan;
			}
		}

		// Step size is the largest gain divided by the gauge completion frame count, so the
		// biggest bar fills in that many frames; for example 300 fans over 60 frames gives 5.0, a
		// negative result becomes 0.1, and the value is then passed to Common.ToRoundUp with 2.
		_add_fan	= (float)fan_count_max / _gauge_comp_frame_fan;
		_add_fan	= ((_add_fan < 0) ? 0.1f : _add_fan);
		_add_fan	= Common.ToRoundUp(_add_fan, 2);

		fan_obj.SetActive(true);
		return;
	}

	// 選手集計画面ウインドウフェーズ５（経験値ゲージ）
	private void SetCharaConfirmWindowPhase5()
	{
		// ファンゲージ
		GameObject				fan_obj = Common.GetFindGameObj(_chara_confirm_set,"fan");
		// Phase 5 replaces the fan window with the experience window.
		fan_obj.SetActive(false);

		// 経験値ゲージ
		GameObject				exp_obj = Common.GetFindGameObj(_chara_confirm_set,"exp");
		GameObject				fan_animation_root = Common.GetFindGameObj(exp_obj,"animation_root");
		GameObject				_dytext_fan_amount = Common.GetFindGameObj(fan_animation_root,"_dytext_fan_amount");
		TextUnit 				fan_amount_text_unit = _dytext_fan_amount.GetComponent<TextUnit>();
		string					fan_amount_str = "+#ADD_VALUE#";
				// Built the same way as the fan total, but from _get_exp_count_total.
				fan_amount_str = fan_amount_str.Replace("#ADD_VALUE#", Common.GetValueCommaStr(long.Parse(_get_exp_count_total.ToString())));
		fan_amount_text_unit.SetText(fan_amount_str, 0, false);
		GameObject				_dytext_exp_devide = Common.GetFindGameObj(fan_animation_root,"_dytext_exp_devide");
		TextUnit 				exp_devide_text_unit = _dytext_exp_devide.GetComponent<TextUnit>();
		// Uses the MVP and non-MVP base exp values captured in phase 1.
		exp_devide_text_unit.SetText("(MVP +" + _exp_mvp_value.ToString() + "exp/他 +" + _exp_normal_value.ToString() + "exp)" ,0 ,false );

		LeagueResultData		league_result_data = StdLeagueResult.GetLeagueResultData();
		LeagueDeckData			league_result_deck_data = StdLeagueResult.GetLeagueResultDeckData();

		// For these two counters, count_member always equals for_cnt1 in the member branch and
		// count_bench equals for_cnt1 - 11 in the bench branch.
		int						count_member = 0;				// メンバー取り出す時に使用
		int 					count_bench = 0;				// ベンチ取り出す時に使用
		int 					exp_count_min = -1;
		int 					exp_count_max = -1;

		// 戦績表示
		for(int for_cnt1 = 0; for_cnt1 < _chara_confirm_icon_is_play_list.Length; for_cnt1++ )
		{
			int					exp;						// 獲得経験値
			int					isLvup;						// レベルアップしたかして無いか
			
			// メンバから取り出す
			if(for_cnt1 < 11)
			{
				// Gained exp and the level-up flag are read from the result data; the current
				// level and exp come from the deck's character data below.
				exp			= league_result_data._chara_exp[(int)league_result_deck_data._member_list[for_cnt1]["man_id"]];							// 獲得経験値
				isLvup		= league_result_data._chara_level_up[(int)league_result_deck_data._member_list[for_cnt1]["man_id"]];						// レベルアップしていたら
			}
			// ベンチから取り出す
			else
			{
				exp			= league_result_data._chara_exp[(int)league_result_deck_data._bench_list[for_cnt1 - 11]["man_id"]];						// 獲得経験値
				isLvup		= league_result_data._chara_level_up[(int)league_result_deck_data._bench_list[for_cnt1 - 11]["man_id"]];				// レベルアップしていたら
			}

			// 前のフェーズ表示を消す
			GameObject				phase3_fan = Common.GetFindGameObj(_chara_confirm_icon_obj_list[for_cnt1],"phase3_fan");
			phase3_fan.SetActive(false);
		
			// 表示
			GameObject				phase4_exp = Common.GetFindGameObj(_chara_confirm_icon_obj_list[for_cnt1],"phase4_exp");
			phase4_exp.SetActive(true);
			GameObject				animation_root2 = Common.GetFindGameObj(phase4_exp,"animation_root");
			GameObject				_dytext_lv = Common.GetFindGameObj(animation_root2,"_dytext_lv");
			TextUnit 				lv_text_unit = _dytext_lv.GetComponent<TextUnit>();
			Int32					now_lv = 0;
			Int32					max_lv = 0;
			Int32					now_exp = 0;
			// 初期化
			if(for_cnt1 < 11)
			{
				StdChara.CharaDataEx _member_chara_data = (StdChara.CharaDataEx)league_result_deck_data._member_list[count_member]["chara_data"];

				// 表示
				if(isLvup == 1)
				{
					// When the player levelled up, the label shows the level stored in _back_param
					// instead of _lv, so the label and the bar start from the level before the
					// gain.
					lv_text_unit.SetText("Lv." + _member_chara_data._back_param._lv.ToString(), 0, false);
				}
				else
				{
					lv_text_unit.SetText("Lv." + _member_chara_data._lv.ToString(), 0, false);
				}
				count_member++;
				max_lv	= _member_chara_data._max_lv;
				now_lv	= _member_chara_data._lv;
				now_exp	= _member_chara_data._exp;
				Common.Log("chara_id = " + _member_chara_data._chara_id);
			}
			else
			{
				StdChara.CharaDataEx _bench_chara_data = (StdChara.CharaDataEx)league_result_deck_data._bench_list[count_bench]["chara_data"];

				// 表示
				if(isLvup == 1)
				{
					// Same level label choice as for members.
					lv_text_unit.SetText("Lv." + _bench_chara_data._back_param._lv.ToString(), 0, false);	// ここ大事 おそらくレベルアップ前は選手表示の所でなってるはず
				}
				else
				{
					lv_text_unit.SetText("Lv." + _bench_chara_data._lv.ToString(), 0, false);	// ここ大事 おそらくレベルアップ前は選手表示の所でなってるはず
				}
				count_bench++;
				max_lv	= _bench_chara_data._max_lv;
				now_lv	= _bench_chara_data._lv;
				now_exp	= _bench_chara_data._exp;
				Common.Log("chara_id = " + _bench_chara_data._chara_id);
			}
			bool isLvup2 = false;
			GameObject	icon_obj_lvup = Common.GetFindGameObj(_chara_confirm_icon_obj_list[for_cnt1],"Lvup");
			if(isLvup == 1)
			{
				isLvup2 = true;
			}
			// The level-up marker stays hidden at this point; isLvup2 carries the level-up state
			// into the bar math instead.
			icon_obj_lvup.SetActive(false);
			// simple_tutorialなら
			if(Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
			{
				// During the opening tutorial the real exp is replaced with fixed values, 75 for
				// the first slot and 50 for the others.
				now_exp = (for_cnt1 == 0 ? 75 : 50);
			}
			// Exp before the gain, clamped at 0; for example now_exp 40 with a gain of 60 gives 0
			// instead of -20.
			Int32					between_now_to_old_exp = ((now_exp - exp) < 0 ? 0 : (now_exp - exp));
			Int32					next_exp = StdChara.GetNextExpBase(now_lv, max_lv);			// レベルアップ用必要経験値
			// old_lv is the level that the pre-gain exp corresponds to, and next_exp is the
			// threshold for the level after now_lv.
			Int32					old_lv = StdChara.GetLvExp(between_now_to_old_exp, max_lv);	// 中身が古いレベル 経験値0ならLV1経験値から引いて実数として割り出せる
			// ここから例として計算する
			// レベル30ならLv30経験値ではなくてLv29経験値を主に扱う事
			Int32					old_next_exp;			// アタリ前の次のレベルに必要な経験値
			Int32					old_next_exp2 = 0;		// アタリ前の次のレベルに必要な経験値(レベルアップマックス時用)
			Int32					bar_val_min = 0;		// 一番下の経験値1つ前から0
			Int32					bar_val_now = 0;		// アタリ前の経験値を保持している値から現在の値
			Int32					bar_val_max = 0;		// アタリ前の経験値を保持している値からMAX値
			Common.Log("old_exp:" + between_now_to_old_exp + " = (now_exp:" + now_exp + " - get_exp:" + exp + ")");
			Common.Log("now_lv = " + now_lv + ", old_lv = " + old_lv + ", max_lv = " + max_lv);
			// まずここでその経験値を得るまんま使って上げると
			// レベルの計算がめちゃくちゃな計算になる事がある
			// よってori_levelの-1もしくは0から計算していき
			// old行をしてからここも計算する
			old_next_exp	= StdChara.GetNextExpBase(old_lv - 1, max_lv);		// レベルアップ用必要経験値
			// The bar is measured from the threshold of the old level: with old_next_exp 1000,
			// next_exp 1500, now_exp 1300 and a gain of 200, pre-gain exp is 1100, so min 100, now
			// 300 and max 500.
			bar_val_min		= between_now_to_old_exp - old_next_exp;
			bar_val_now		= now_exp - old_next_exp;
			bar_val_max		= next_exp - old_next_exp;
			if(isLvup2)
			{
				// On level-up the bar spans only the old level: with thresholds 1000 and 1500,
				// old_next_exp becomes 1500 and both now and max are 500, so the animation fills
				// the bar completely.
				old_next_exp2	= old_next_exp;
				old_next_exp	= StdChara.GetNextExpBase(old_lv, max_lv);
				bar_val_now		= old_next_exp - old_next_exp2;
				bar_val_max		= old_next_exp - old_next_exp2;
			}
			// 例：next_exp_m1 = 7536 - 7179 = 357が０自体に値する事となる
			if(bar_val_max < 0)
			{
				// A negative span falls back to the starting value, keeping the maximum from going
				// below zero.
				bar_val_max = bar_val_min;
			}
			// 一致していれば代入
			if(now_lv == max_lv && now_exp == between_now_to_old_exp)
			{
				// At max level with no exp added, the MAX label replaces the bar.
				GameObject	_dytext_lvMAX = Common.GetFindGameObj(animation_root2,"_dytext_lvMAX");
				_dytext_lvMAX.SetActive(true);
				GameObject	_bar = Common.GetFindGameObj_formPath(animation_root2,"gage/bar");
				_bar.SetActive(false);
			}
			Common.Log("isLvup = " + (isLvup2 == true ? 1 : 0) + ", next_exp = " + next_exp + ", old_next_exp = " + old_next_exp + ", old_next_exp2 = " + old_next_exp2);
			GameObject			animation_root3 = Common.GetFindGameObj(animation_root2,"gage");
			GameObject			bar_obj = Common.GetFindGameObj(animation_root3,"bar");
			BarSpriteRenderer	bar_sprite_renderer = bar_obj.GetComponent<BarSpriteRenderer>();
			// The bar starts at the pre-gain position; the animation moves it toward the value
			// stored in _bar_val_list.
			bar_sprite_renderer.MaxVal		= bar_val_max;
			bar_sprite_renderer.MinVal		= 0;
			bar_sprite_renderer.Val			= bar_val_min;
			bar_sprite_renderer.UpdateSprite();

			// アニメーション用に格納
			_now_lv_list.Add(now_lv);
			_max_lv_list.Add(max_lv);
			_up_lv_list.Add(now_lv - old_lv);
			_old_next_exp_list.Add(old_next_exp);
			_now_exp_list.Add(now_exp);
			_bar_val_list.Add(bar_val_now);
			_bar_count_list.Add(0);

			Common.Log("bar_val_min = " + bar_val_min + ", bar_val_now = " + bar_val_now + ", bar_val_max = " + bar_val_max);

			// 潰れるギリギリを設定
			if((exp_count_min == -1) || (exp_count_min > exp))
			{
				// Lowest exp gain across all slots.
				exp_count_min = exp;
			}
			// 一番倒れる値を設定
			if((exp_count_max == -1) || (exp_count_max < exp))
			{
				// Highest exp gain across all slots.
				exp_count_max = exp;
			}
		}

		// Same step rule as the fan gauge: the largest gain divided by _gauge_comp_frame_exp, 0.1
		// if negative, then passed to Common.ToRoundUp with 2.
		_add_exp	= (float)exp_count_max / _gauge_comp_frame_exp;
		_add_exp	= ((_add_exp < 0) ? 0.1f : _add_exp);
		_add_exp	= Common.ToRoundUp(_add_exp, 2);

		exp_obj.SetActive(true);
		return;
	}
}
}
