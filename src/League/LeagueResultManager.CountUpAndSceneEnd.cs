/*
 * Runs the league result screen's per-frame count-up animations and its scene teardown.
 * UpdateAfter checks the scene state fields on each call and takes one step of the active
 * animation: it slides a parent object with the footer, counts up the gold total, fills each
 * character's fan and experience gauges with level-up rollovers, and fills the rental point gauge.
 * When an animation finishes, it moves the second scene state forward through StdLeagueResult and
 * then hands off to LeagueResultUpdate. PlayLeagueResultAdv sets _adv_fade_flg when it loads an
 * adventure, which makes StartEndScene defer the normal end and makes DestoryScene keep the result
 * data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

namespace League
{
	public partial class LeagueResultManager : CommonManager
	{
		/// <summary>
		/// Each branch advances one step per call and keeps its progress in fields such as
		/// _before_g, the bar renderers' Val and the skip flags, so an animation spans many frames.
		/// Whichever branch runs, LeagueResultUpdate(_chk_scene_flg) is called at the end.
		/// </summary>
		public override void UpdateAfter()
		{

			// フッターの位置を変更する
			if (_scene_state == StdLeagueResult.SCENE_STATE.REWARD_CONFIRM_SET ||
			    _scene_state == StdLeagueResult.SCENE_STATE.FRIEND_REQUEST_SET ||
				_scene_state == StdLeagueResult.SCENE_STATE.GAME_SKIP_END_SET)
			{
				if (_footer_bar.gameObject.activeSelf)
				{
					GameObject footer_img = Common.GetFindGameObj(_footer_bar.gameObject, "motion_base");
					Vector3 pos = footer_img.transform.position;
					// The parent only follows the footer once the footer's motion_base world y
					// reaches -3.2 or higher.
					if (pos.y >= -3.2f)
					{
						Vector3 y_slide_obj_pos = _sd_parent.transform.localPosition;
						// Example: a footer at y = -3.2 gives -0.28, at -3.0 it gives -0.08, and
						// at -2.9 it gives 0.02, which the check below clamps to 0. The parent
						// therefore never moves above local y 0.
						float sd_slide_y = -0.28f + (pos.y + 3.2f);
						if (sd_slide_y > 0)
						{
							sd_slide_y = 0;
						}
						_sd_parent.transform.localPosition = new Vector3(y_slide_obj_pos.x, sd_slide_y, y_slide_obj_pos.z);
					}
				}
			}

			if (_scene_state2 == StdLeagueResult.SCENE_STATE2.GAME_SKIP_END_PHASE1)
			{
				// This runs on every frame of this phase, so the object stays hidden even if
				// something re-enables it.
				GameObject sp_tokkun_name_bese = Common.GetFindGameObj(_game_skip_end_effect_ssp_parent_obj, "tokkun_name_bese");
				if (sp_tokkun_name_bese != null)
				{
					sp_tokkun_name_bese.SetActive(false);
				}
			}
			else if (_scene_state2 == StdLeagueResult.SCENE_STATE2.GAME_END_PHASE2)
			{
				LeagueResultData result_data = StdLeagueResult.GetLeagueResultData();
				// The reward string is split on "|", and the code below reads index 4, so the
				// string must have at least five fields.
				List<string> reward_g = Common.SplitText(result_data._reward_g, "|");

				if (_before_g < _after_g)
				{
					_count_g_time += Time.deltaTime;
					
					// The count sound restarts when the displayed gold equals the fifth reward
					// field or when the interval timer runs out. Each restart stops the current
					// group and plays in the other group name, alternating between the two.
					if (_before_g == long.Parse(reward_g[4]) || _count_g_time >= _count_g_se_interval_time)
					{
						AudioManager.StopSeGroup(_g_count_se_group_name);
						_g_count_se_group_name = (_g_count_se_group_name == "g_count_se_group1") ? "g_count_se_group2" : "g_count_se_group1";
						AudioManager.PlaySe("se_0066", _g_count_se_group_name);
						_count_g_time = 0f;
					}

					// CeilToInt makes each frame add at least 1 whenever _add_g is positive. The
					// last step can overshoot _after_g; on the next frame the else branch snaps
					// the value back to _after_g.
					_before_g += Mathf.CeilToInt(_add_g);
					 _game_end_sale_amount_value.SetText(Common.GetValueCommaStr(_before_g));
				}
				else
				{
					_before_g = _after_g;
					_game_end_sale_amount_value.SetText(Common.GetValueCommaStr(_before_g));
					// In the opening tutorial, the result page waits behind a tap-through
					// explanation instead of showing the next button immediately.
					if (OpeningTutorial.GetInstance().IsNowOpening())
					{
						GameObject sd_mask = ((LeagueResultManager)LeagueResultManager.Instance).GetSdMask();
						GameObject sd_parent = ((LeagueResultManager)LeagueResultManager.Instance).GetSdParent();
						GameObject sd_tsugumi = ((LeagueResultManager)LeagueResultManager.Instance).GetSdTsugumi();
						GameObject sd_fukidashi_tutorial = ((LeagueResultManager)LeagueResultManager.Instance).GetSdFukidashiTutorial();
						LeagueResultManager.OPENING_TUTORIAL_PROGRESS opening_tutorial_progress = ((LeagueResultManager)LeagueResultManager.Instance).GetOpeningTutorialProgress();

						sd_mask.SetActive(true);
						sd_tsugumi.SetActive(true);

						TextUnit sd_tsugumi_text_unit = Common.GetFindGameObj(sd_fukidashi_tutorial, "text_tsugumi1").GetComponent<TextUnit>();
						sd_tsugumi_text_unit.SetText("試合が終わったので、\n今回の結果を確認しましょう");
						sd_fukidashi_tutorial.SetActive(true);
						// opening_tutorial_progress is a local captured by the lambda below, so
						// each tap advances the closure's copy. The value read from
						// GetOpeningTutorialProgress is overwritten here and is never written back
						// to the manager.
						opening_tutorial_progress = LeagueResultManager.OPENING_TUTORIAL_PROGRESS.GAME_END_SET_1;
						// Each tap on the mask moves forward one step, from GAME_END_SET_1 to
						// GAME_END_SET_8. Steps 2 to 4 highlight three regions in turn through
						// JSON focus positions (-3.55, 0 and 3.53 on x). Each new highlight is
						// preceded by DestroySceneTutorial, so only one is shown at a time.
						sd_mask.GetComponent<ButtonAction>().SetActionFunction(() => {
							Common.Log("sd_mask touched !!!!!!!");
							switch (opening_tutorial_progress)
							{
								case LeagueResultManager.OPENING_TUTORIAL_PROGRESS.GAME_END_SET_1:
									sd_tsugumi_text_unit = Common.GetFindGameObj(sd_fukidashi_tutorial, "text_tsugumi1").GetComponent<TextUnit>();
									sd_tsugumi_text_unit.SetText("試合では「ファン数」「ゴールド」「経験値」が\n獲得できます");
									sd_fukidashi_tutorial.SetActive(true);
									opening_tutorial_progress = LeagueResultManager.OPENING_TUTORIAL_PROGRESS.GAME_END_SET_2;
									break;
								case LeagueResultManager.OPENING_TUTORIAL_PROGRESS.GAME_END_SET_2:
									sd_tsugumi_text_unit = Common.GetFindGameObj(sd_fukidashi_tutorial, "text_tsugumi1").GetComponent<TextUnit>();
									sd_tsugumi_text_unit.SetText("ファン数は人気選手ランキングに影響します！");
									sd_fukidashi_tutorial.SetActive(true);
									// The speech objects go to the TutorialSprite layer while the
									// highlights are shown; step 5 returns them to Default.
									Common.SetLayer(sd_tsugumi, "TutorialSprite");
									Common.SetLayer(sd_fukidashi_tutorial, "TutorialSprite");
									((LeagueResultManager)LeagueResultManager.Instance).StartSceneTutorial("[\r\n{\"scene\":\"league_result\",\"dispType\":1,\"waitFrame\":10,\"focusPos\":\"-3.55,0.3\",\"sizeWH\":\"3.4,2.3\",\"isCircle\":0,\"isScreenTap\":0,\"isShowArrow\":0,\"isNaviShow\":0,\"naviPos\":\"\",\"isNaviRight\":1,\"naviMsg\":\"\"}\r\n]");
									opening_tutorial_progress = LeagueResultManager.OPENING_TUTORIAL_PROGRESS.GAME_END_SET_3;
									break;
								case LeagueResultManager.OPENING_TUTORIAL_PROGRESS.GAME_END_SET_3:
									sd_tsugumi_text_unit = Common.GetFindGameObj(sd_fukidashi_tutorial, "text_tsugumi1").GetComponent<TextUnit>();
									sd_tsugumi_text_unit.SetText("売上高は獲得したお金で、\n主に経営やショップで使います");
									sd_fukidashi_tutorial.SetActive(true);
									((LeagueResultManager)LeagueResultManager.Instance).DestroySceneTutorial();
									((LeagueResultManager)LeagueResultManager.Instance).StartSceneTutorial("[\r\n{\"scene\":\"league_result\",\"dispType\":1,\"waitFrame\":10,\"focusPos\":\"0,0.3\",\"sizeWH\":\"3.4,2.3\",\"isCircle\":0,\"isScreenTap\":0,\"isShowArrow\":0,\"isNaviShow\":0,\"naviPos\":\"\",\"isNaviRight\":1,\"naviMsg\":\"\"}\r\n]");
									opening_tutorial_progress = LeagueResultManager.OPENING_TUTORIAL_PROGRESS.GAME_END_SET_4;
									break;
								case LeagueResultManager.OPENING_TUTORIAL_PROGRESS.GAME_END_SET_4:
									sd_tsugumi_text_unit = Common.GetFindGameObj(sd_fukidashi_tutorial, "text_tsugumi1").GetComponent<TextUnit>();
									sd_tsugumi_text_unit.SetText("経験値は選手のレベルアップに\n必要なポイントです");
									sd_fukidashi_tutorial.SetActive(true);
									((LeagueResultManager)LeagueResultManager.Instance).DestroySceneTutorial();
									((LeagueResultManager)LeagueResultManager.Instance).StartSceneTutorial("[\r\n{\"scene\":\"league_result\",\"dispType\":1,\"waitFrame\":10,\"focusPos\":\"3.53,0.3\",\"sizeWH\":\"3.4,2.3\",\"isCircle\":0,\"isScreenTap\":0,\"isShowArrow\":0,\"isNaviShow\":0,\"naviPos\":\"\",\"isNaviRight\":1,\"naviMsg\":\"\"}\r\n]");
									opening_tutorial_progress = LeagueResultManager.OPENING_TUTORIAL_PROGRESS.GAME_END_SET_5;
									break;
								case LeagueResultManager.OPENING_TUTORIAL_PROGRESS.GAME_END_SET_5:
									sd_tsugumi_text_unit = Common.GetFindGameObj(sd_fukidashi_tutorial, "text_tsugumi1").GetComponent<TextUnit>();
									sd_tsugumi_text_unit.SetText("これらは経営を利用することで、\nより多く獲得することができます");
									sd_fukidashi_tutorial.SetActive(true);
									((LeagueResultManager)LeagueResultManager.Instance).DestroySceneTutorial();
									Common.SetLayer(sd_tsugumi, "Default");
									Common.SetLayer(sd_fukidashi_tutorial, "Default");
									opening_tutorial_progress = LeagueResultManager.OPENING_TUTORIAL_PROGRESS.GAME_END_SET_6;
									break;
								case LeagueResultManager.OPENING_TUTORIAL_PROGRESS.GAME_END_SET_6:
									sd_tsugumi_text_unit = Common.GetFindGameObj(sd_fukidashi_tutorial, "text_tsugumi1").GetComponent<TextUnit>();
									sd_tsugumi_text_unit.SetText("詳細な説明は、\nまた経営を利用した時にお話しますね♪");
									sd_fukidashi_tutorial.SetActive(true);
									opening_tutorial_progress = LeagueResultManager.OPENING_TUTORIAL_PROGRESS.GAME_END_SET_7;
									break;
								case LeagueResultManager.OPENING_TUTORIAL_PROGRESS.GAME_END_SET_7:
									sd_tsugumi_text_unit = Common.GetFindGameObj(sd_fukidashi_tutorial, "text_tsugumi1").GetComponent<TextUnit>();
									sd_tsugumi_text_unit.SetText("次はMVPなのですが、MVPは試合で最も活躍\nした選手が試合の勝敗に関係なく選ばれます");
									sd_fukidashi_tutorial.SetActive(true);
									opening_tutorial_progress = LeagueResultManager.OPENING_TUTORIAL_PROGRESS.GAME_END_SET_8;
									break;
								case LeagueResultManager.OPENING_TUTORIAL_PROGRESS.GAME_END_SET_8:
									// The final step does not change the progress, so further taps
									// repeat it. It hides the character, swaps the touch button
									// for the next button, and starts a circular highlight with an
									// arrow.
									sd_parent.SetActive (false);
									sd_mask.SetActive(false);
									_game_end_touch_screen_button.gameObject.SetActive(false);
									_game_end_next_button.gameObject.SetActive(true);
									((LeagueResultManager)LeagueResultManager.Instance).StartSceneTutorial("[\r\n{\"scene\":\"league_result\",\"dispType\":1,\"waitFrame\":0,\"focusPos\":\"0,-2.13\",\"sizeWH\":\"3,1\",\"isCircle\":1,\"isScreenTap\":0,\"isShowArrow\":1,\"isNaviShow\":0,\"isDark\":1,\"naviId\":0,\"arrowType\":1}\r\n]");
									break;
							}
						});
					}
					else
					{
						// Outside the tutorial, the next button replaces the touch-screen button
						// as soon as the count ends.
						_game_end_touch_screen_button.gameObject.SetActive(false);
						_game_end_next_button.gameObject.SetActive(true);
					}

					((LeagueResultManager)LeagueResultManager.Instance).SetSceneState2(StdLeagueResult.SCENE_STATE2.GAME_END_PHASE3);
					StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.GAME_END_PHASE3);
				}
			}
			/* キャラ確認 - start */
			else if (_scene_state2 == StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE4_1)
			{
				// This counts the icons whose fan gauge reached its target on this frame. The
				// phase ends only when every icon finishes on the same frame, so an icon whose
				// animation has not reached the halfway point holds the state in place.
				int chk_full_count = 0;
				LeagueResultData result_data = StdLeagueResult.GetLeagueResultData();
				LeagueDeckData deck_data = StdLeagueResult.GetLeagueResultDeckData();

				for (int i = 0; i < _chara_confirm_icon_is_play_list.Length; i++)
				{
					GameObject root_obj = Common.GetFindGameObj(_chara_confirm_icon_obj_list[i], "phase3_fan");
					GameObject animation_root_obj = Common.GetFindGameObj(root_obj, "animation_root");
					GameObject dytext_fan_count_obj = Common.GetFindGameObj(animation_root_obj, "_dytext_fan_count");

					Animator animator = animation_root_obj.GetComponent<Animator>();
					AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
					// Counting for an icon starts only after its animator has passed halfway
					// through its current layer-0 state.
					if (state.normalizedTime >= 0.5f)
					{
						if (!AudioManager.IsPlaySe("se_0080"))
						{
							AudioManager.PlaySe("se_0080", "loop_se2", true);
						}

						// ファン数をカウントアップさせる
						GameObject gage_obj = Common.GetFindGameObj(animation_root_obj, "gage");
						GameObject bar_obj = Common.GetFindGameObj(gage_obj, "bar");
						SpriteUtil.BarSpriteRenderer bar_val_script = bar_obj.GetComponent<SpriteUtil.BarSpriteRenderer>();
						float after = 0f;
						// Indices 0 to 10 read _member_list and higher indices read _bench_list[i
						// - 11]. For example, i = 13 uses bench entry 2.
						if (i < 11)
						{
							after = result_data._chara_fan[(int)deck_data._member_list[i]["man_id"]];
						}
						else
						{
							after = result_data._chara_fan[(int)deck_data._bench_list[i - 11]["man_id"]];
						}
						float before = bar_val_script.Val;
						TextUnit  dytext_unit = dytext_fan_count_obj.GetComponent<TextUnit>();
						// With skip set, before equals after, so the else branch finishes this
						// gauge in the same frame.
						if (_chk_fan_gauge_skip_flg)
						{
							before = after;

							AudioManager.StopSe("se_0080");
						}

						if (after > before)
						{
							// The bar grows by _add_fan per frame, and the text shows the floored
							// value. An overshoot past after is clamped to after on the next
							// frame.
							bar_val_script.Val = before + _add_fan;
							dytext_unit.SetText("+" + Mathf.FloorToInt(bar_val_script.Val));
						}
						else
						{
							bar_val_script.Val = after;
							dytext_unit.SetText("+" + Mathf.FloorToInt(after));
							chk_full_count += 1;
						}
						bar_val_script.UpdateSprite();
					}
				}
				if (chk_full_count == _chara_confirm_icon_is_play_list.Length)
				{
					AudioManager.StopSe("se_0080");
					StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE4_2);
				}
			}
			else if (_scene_state2 == StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE5_1)
			{
				// Experience gauges can fill several times per character. _bar_count_list[i]
				// counts the bars already filled, up to _up_lv_list[i] (the levels gained), and
				// _bar_val_list[i] holds the current bar's target.
				int chk_full_count = 0;
				LeagueResultData result_data = StdLeagueResult.GetLeagueResultData();
				LeagueDeckData deck_data = StdLeagueResult.GetLeagueResultDeckData();

				for (int i = 0; i < _chara_confirm_icon_is_play_list.Length; i++)
				{
					GameObject root_obj = Common.GetFindGameObj(_chara_confirm_icon_obj_list[i], "phase4_exp");
					GameObject animation_root_obj = Common.GetFindGameObj(root_obj, "animation_root");
					Animator animator = animation_root_obj.GetComponent<Animator>();
					AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
					if (state.normalizedTime >= 0.5f)
					{
						if (!AudioManager.IsPlaySe("se_0080"))
						{
							AudioManager.PlaySe("se_0080", "loop_se2", true);
						}
						
						// ゲージをカウントアップさせる
						int man_id = -1;
						if (i < 11)
						{
							man_id = (int)deck_data._member_list[i]["man_id"];
						}
						else
						{
							man_id = (int)deck_data._bench_list[i - 11]["man_id"];
						}
						GameObject gage_obj = Common.GetFindGameObj(animation_root_obj, "gage");
						GameObject bar_obj = Common.GetFindGameObj(gage_obj, "bar");
						SpriteUtil.BarSpriteRenderer bar_val_script = bar_obj.GetComponent<SpriteUtil.BarSpriteRenderer>();
						float next_exp = _bar_val_list[i];
						float current_exp = bar_val_script.Val;
						// Skip jumps straight to the final level's bar. MaxVal becomes the next
						// level's requirement minus _old_next_exp_list[i], and the target becomes
						// _now_exp_list[i] minus that same value, both floored at 0. Example: a
						// requirement of 500, an old value of 300 and a current exp of 380 give
						// MaxVal 200 and a target of 80. Setting the bar count to _up_lv_list[i]
						// stops any further rollover.
						if (_chk_exp_gauge_skip_flg)
						{
							int next_level_need_exp = StdChara.GetNextExpBase(_now_lv_list[i], _max_lv_list[i]);
							bar_val_script.MaxVal = (float)(((float)next_level_need_exp - (float)_old_next_exp_list[i]) >= 0 ? ((float)next_level_need_exp - (float)_old_next_exp_list[i]) : 0);
							_bar_val_list[i] = ((_now_exp_list[i] - _old_next_exp_list[i]) >= 0 ? (_now_exp_list[i] - _old_next_exp_list[i]) : 0);
							next_exp = _bar_val_list[i];
							current_exp = next_exp;
							_bar_count_list[i] = _up_lv_list[i];
							Common.GetFindGameObj(_chara_confirm_icon_obj_list[i], "Lvup").SetActive(false);

							AudioManager.StopSeGroup("lvup_se");

							GameObject lv_obj = Common.GetFindGameObj(animation_root_obj, "_dytext_lv");
							TextUnit lv_text = lv_obj.GetComponent<TextUnit>();
							lv_text.SetText("Lv." + _now_lv_list[i]);
							// At max level, the MAX label is shown and the bar is hidden.
							if (_now_lv_list[i] == _max_lv_list[i])
							{
								Common.GetFindGameObj(animation_root_obj, "_dytext_lvMAX").SetActive(true);
								Common.GetFindGameObj_formPath(animation_root_obj, "gage/bar").SetActive(false);
							}

							AudioManager.StopSe("se_0080");
						}

						if (next_exp > current_exp)
						{
							// The bar grows by _add_exp per frame until it reaches next_exp.
							bar_val_script.Val = current_exp + _add_exp;
						}
						else 
						{
							bar_val_script.Val = next_exp;

							// レベルアップ判定
							int level_up_check = result_data._chara_level_up[man_id];
							// A full bar rolls over only when the result marks this character as
							// leveled up and levels remain to show. Otherwise the character counts
							// as finished.
							if (level_up_check == 1 && _bar_count_list[i] < _up_lv_list[i])
							{
								// On the last rollover, the bar gets the final level's range,
								// computed the same way as in the skip branch.
								if (_bar_count_list[i] == _up_lv_list[i] - 1)
								{
									int next_level_need_exp = StdChara.GetNextExpBase(_now_lv_list[i], _max_lv_list[i]);
									bar_val_script.MaxVal = (float)(((float)next_level_need_exp - (float)_old_next_exp_list[i]) >= 0 ? ((float)next_level_need_exp - (float)_old_next_exp_list[i]) : 0);
									_bar_val_list[i] = ((_now_exp_list[i] - _old_next_exp_list[i]) >= 0 ? (_now_exp_list[i] - _old_next_exp_list[i]) : 0);
									if (_now_lv_list[i] == _max_lv_list[i])
									{
										Common.GetFindGameObj(animation_root_obj, "_dytext_lvMAX").SetActive(true);
										Common.GetFindGameObj_formPath(animation_root_obj, "gage/bar").SetActive(false);
									}
								}
								else
								{
									// This rebuilds the level for the bar being filled. Example: a
									// current level of 12, 3 levels gained and 1 bar already
									// filled give 12 - 2 + 1 = 11.
									int now_lv = (_now_lv_list[i] - (_up_lv_list[i] - 1) + _bar_count_list[i]);
									int next_level_need_exp = StdChara.GetNextExpBase(now_lv, _max_lv_list[i]);
									// MaxVal and the next target are both the requirement minus
									// the previous target, floored at 0. Example: a requirement of
									// 400 and a previous target of 150 give 250 for both.
									bar_val_script.MaxVal = ((next_level_need_exp - _bar_val_list[i]) >= 0 ? (next_level_need_exp - _bar_val_list[i]) : 0);
									_bar_val_list[i] = ((next_level_need_exp - _bar_val_list[i]) >= 0 ? (next_level_need_exp - _bar_val_list[i]) : 0);
								}
								// The bar restarts from 0 for the next level's fill.
								bar_val_script.MinVal = 0;
								bar_val_script.Val = 0;
								_bar_count_list[i] = _bar_count_list[i] + 1;
								// レベル上げる
								GameObject lv_obj = Common.GetFindGameObj(animation_root_obj, "_dytext_lv");
								TextUnit lv_text = lv_obj.GetComponent<TextUnit>();
								// The shown level is parsed from the text after "Lv." is removed,
								// so the text must stay in the form "Lv." followed by an integer.
								int disp_lv = int.Parse(lv_text._text.Replace("Lv.", string.Empty));
								lv_text.SetText("Lv." + (disp_lv + 1));
								// Turning Lvup off and then on enables it afresh for every level
								// gained, even if it was already active.
								Common.GetFindGameObj(_chara_confirm_icon_obj_list[i], "Lvup").SetActive(false);
								Common.GetFindGameObj(_chara_confirm_icon_obj_list[i], "Lvup").SetActive(true);

								// Stopping the lvup_se group first keeps level-up sounds from
								// stacking when several characters roll over together.
								AudioManager.StopSeGroup("lvup_se");
								AudioManager.PlaySe("se_0067", "lvup_se");
							}
							else
							{
								chk_full_count++;
							}
						}
						bar_val_script.UpdateSprite();
					}
				}

				// The threshold is >=, unlike the == check in the fan phase.
				if (chk_full_count >= _chara_confirm_icon_is_play_list.Length)
				{
					AudioManager.StopSe("se_0080");
					StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE5_2);
				}
			}
			else if (_scene_state2 == StdLeagueResult.SCENE_STATE2.FRIEND_REQUEST_PHASE2 && _chk_rental_point_anime_flg == 1)
			{
				if (!AudioManager.IsPlaySe("se_0080"))
				{
					AudioManager.PlaySe("se_0080", "loop_se2", true);
				}
				LeagueResultData result_data = StdLeagueResult.GetLeagueResultData();
				GameObject rental_point_animation_base_obj = Common.GetFindGameObj(_friend_rental_point_set, "_case_itemNotGotten");
				if (rental_point_animation_base_obj.activeSelf)
				{
					SpriteUtil.BarSpriteRenderer bar = Common.GetFindGameObj(rental_point_animation_base_obj, "gage_rentalp").GetComponent<SpriteUtil.BarSpriteRenderer>();
					float after = _now_rental_point;
					float before = bar.Val;
					if (_chk_rental_point_gauge_skip_flg)
					{
						before = after;
					}

					// The rental bar follows the same count-up pattern as the fan gauge: it grows
					// by _add_rental per frame until it reaches _now_rental_point.
					if (after > before)
					{
						bar.Val = before + _add_rental;
						Common.SetFindTextVal(rental_point_animation_base_obj, "_dytext_rentalP_after", Mathf.FloorToInt(bar.Val).ToString());
					}
					else
					{
						bar.Val = after;

						AudioManager.StopSe("se_0080");

						_friend_request_touch_screen_button.gameObject.SetActive(false);

						// レンタルアイテムGETフェーズヘ移行
						Common.Log("get_reward_id = " + (int)result_data._rental_point_log_data["get_reward_id"]);
						_chk_rental_point_anime_flg = -1;
						// A get_reward_id of -1 routes to PHASE4; any other id routes to PHASE3.
						if ((int)result_data._rental_point_log_data["get_reward_id"] != -1)
						{
							StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.FRIEND_REQUEST_PHASE3);
						}
						else
						{
							StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.FRIEND_REQUEST_PHASE4);
						}
						// The final text shows the floored target rather than the last increment.
						Common.SetFindTextVal(rental_point_animation_base_obj, "_dytext_rentalP_after", Mathf.FloorToInt(after).ToString());
					}
					bar.UpdateSprite();
				}
			}

			LeagueResultUpdate(_chk_scene_flg);
		}

		/// <summary>
		/// When an adventure load is pending, this only marks the scene as ready to end and skips
		/// UpdateLeagueGameStateEnd.
		/// </summary>
		public override void StartEndScene()
		{
			Common.Log("StartEndScene() ------------------------------------------------------------");

			if (_adv_fade_flg)
			{
				_end_scene_chk = true;

				return;
			}
			else
			{
				UpdateLeagueGameStateEnd();
			}
		}

		/// <returns></returns>
		public override bool IsEndSceneOK()
		{
			// StartEndScene sets this flag when _adv_fade_flg is set.
			return _end_scene_chk;
		}

		/// <summary>
		/// The steps are: clear the result data unless an adventure will use it, destroy the
		/// character icons, unload the scene's sounds, then release the four asset groups and the
		/// character data.
		/// </summary>
		public override void DestoryScene()
		{
			// 試合結果データの初期化
			// 試合結果ページのアドベンチャーを読み込んだ場合はそのままデータを渡すので初期化しない
			if (!_adv_fade_flg)
			{
				StdLeagueResult.InitLeagueResultDBData();
			}

			//キャラ画像の削除
			if (_chara_confirm_icon_obj_list != null && _chara_confirm_icon_obj_list.Length >= 1)
			{
				// Each icon object is destroyed, but the array still holds the destroyed
				// references afterwards.
				foreach (GameObject value in _chara_confirm_icon_obj_list)
				{
					UnityEngine.GameObject.Destroy(value);                        //用途終了したらDestroyする
				}
			}

			//音声の削除
			string[] se_list = StdLeagueResult.GetSceneSeList();
			// Every name returned by GetSceneSeList is unloaded.
			foreach (string set_name in se_list)
			{
				AudioManager.UnloadSe(set_name);
			}

			//アセットの削除
			Singleton<GameLib.GameAssetMgr>.GetInstance().ReleaseAsset(ASSET_CTRL_KEY_CHARA, false);
			// These calls release the asset groups by their control keys, matching the chara and
			// reward keys around them.
			Singleton<GameLib.GameAssetMgr>.GetInstance().ReleaseAsset(ASSET_CTRL_KEY_BG, false);
			Singleton<GameLib.GameAssetMgr>.GetInstance().ReleaseAsset(ASSET_CTRL_KEY_REWARD, false);
			Singleton<GameLib.GameAssetMgr>.GetInstance().ReleaseAsset(ASSET_CTRL_KEY_SSP, false);

			// The navigator dialogue and league character data are released last, after the scene
			// assets.
			NaviChara.ReleaseAssetSerifData();
			GameLib.GameMgr.GetInstance().ReleaseCharaLeague();
		}

		/// <summary>
		/// 試合結果アドベンチャー
		/// </summary>
		private void PlayLeagueResultAdv(LeagueMatchingData a_league_matching_data = null, League.LeagueResultData a_league_result_data = null)
		{
			// When an argument is null, the matching data stored in StdLeagueResult is used
			// instead.
			LeagueMatchingData league_matching = a_league_matching_data != null ? a_league_matching_data : StdLeagueResult.GetLeagueResultMatchingData();
			LeagueResultData league_result = a_league_result_data != null ? a_league_result_data : StdLeagueResult.GetLeagueResultData();

			// 勝敗に合わせたIDを取得
			StdLeague.ADV_TYPE check_type = StdLeague.ADV_TYPE.NONE;
			// Any result other than LOSE, WIN or DRAW leaves NONE, and the lookup below then needs
			// a NONE key in _adv_id.
			switch (league_result._result)
			{
				case StdLeagueResult.GAME_RESULT.LOSE:	check_type = StdLeague.ADV_TYPE.GAME_LOSE;	break;
				case StdLeagueResult.GAME_RESULT.WIN:	check_type = StdLeague.ADV_TYPE.GAME_WIN;	break;
				case StdLeagueResult.GAME_RESULT.DRAW:	check_type = StdLeague.ADV_TYPE.GAME_DRAW;	break;
			}

			// An adventure plays only when the id for this outcome exists, is not empty, and is
			// not "-1".
			if (league_matching._adv_id.ContainsKey(check_type) && !string.IsNullOrEmpty(league_matching._adv_id[check_type]) && league_matching._adv_id[check_type] != "-1")
			{
				// The flag is set before the load. From then on, StartEndScene only marks the end
				// as ready and DestoryScene keeps the result data.
				_adv_fade_flg = true;
				Adv.StdAdv.LoadLevel(league_matching._adv_id[check_type], "league_result", 0.2f, -0.2f);
			}
		}
	}
}
