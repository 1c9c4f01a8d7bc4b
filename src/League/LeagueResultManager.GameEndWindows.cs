/*
 * Builds the two end-of-match result screens from the data held by StdLeagueResult: the full
 * game-end window and the shorter window shown when a match was skipped. SetGameEndWindow adds up
 * fan and experience gains over the deck slots and fills both teams' headers. It fills the fan, G
 * and experience breakdowns, stores the start, target and step of the G count-up in fields, and
 * installs a tap handler. That handler reads the scene state at tap time and moves it to
 * GAME_END_PHASE3 both on this manager and in StdLeagueResult. SetGameSkipEndWindow shows the skip
 * ticket and an optional reward icon, then wires the return button to load the scene chosen from
 * the match type.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace League
{
	/// <summary>
	/// The tap handler below reaches this manager through CommonManager.Instance and casts it back
	/// to this type, so that cast fails if a different manager is the instance when a tap arrives.
	/// </summary>
	public class LeagueResultManager : CommonManager {
		[SerializeField]
		private Footer _footer_bar;
		[SerializeField]
		private GameObject _game_end_board_set;
		[SerializeField]
		private GameObject _game_end_fan_set;
		[SerializeField]
		private GameObject _game_end_sale_set;
		[SerializeField]
		private GameObject _game_end_exp_set;
		[SerializeField]
		private GameObject _game_end_header;
		[SerializeField]
		private TextUnit _game_end_fan_game_add_value;
		[SerializeField]
		private TextUnit _game_end_fan_stadium_lv;
		[SerializeField]
		private TextUnit _game_end_fan_stadium_add_value;
		[SerializeField]
		private TextUnit _game_end_fan_staff_add_value;
		[SerializeField]
		private TextUnit _game_end_fan_amount_add_value;
		[SerializeField]
		private TextUnit _game_end_sale_game_add_value;
		[SerializeField]
		private TextUnit _game_end_sale_company_lv;
		[SerializeField]
		private TextUnit _game_end_sale_company_add_value;
		[SerializeField]
		private TextUnit _game_end_sale_staff_add_value;
		[SerializeField]
		private TextUnit _game_end_sale_amount_add_value;
		/// <summary>
		/// Its "sales_amount" child animator is among those sped up when the screen is tapped in
		/// GAME_END_PHASE1.
		/// </summary>
		[SerializeField]
		private GameObject _game_end_sale_amount_set;
		/// <summary>
		/// Starts at the current G taken from the G reward string; a tap in phase 1 or 2 replaces
		/// it with the final capped total.
		/// </summary>
		[SerializeField]
		private TextUnit _game_end_sale_amount_value;
		[SerializeField]
		private TextUnit _game_end_exp_game_add_value;
		[SerializeField]
		private TextUnit _game_end_exp_clubhouse_lv;
		[SerializeField]
		private TextUnit _game_end_exp_clubhouse_add_value;
		[SerializeField]
		private TextUnit _game_end_exp_staff_add_value;
		[SerializeField]
		private TextUnit _game_end_exp_amount_add_value;
		/// <summary>
		/// Activated only when the result's first-win flag is exactly 1.
		/// </summary>
		[SerializeField]
		private GameObject _game_end_first_win_bonus_effect;
		/// <summary>
		/// Shown by SetGameEndWindow and hidden again by its own handler once the state moves to
		/// GAME_END_PHASE3.
		/// </summary>
		[SerializeField]
		private ButtonAction _game_end_touch_screen_button;
		/// <summary>
		/// Shown by the tap handler at the same moment the tap button is hidden, so only one of the
		/// two is active after a tap.
		/// </summary>
		[SerializeField]
		private ButtonAction _game_end_next_button;

		[SerializeField]
		private GameObject _game_skip_end_set;
		[SerializeField]
		private GameObject _game_skip_end_item_set;
		[SerializeField]
		private GameObject _game_skip_end_reward_set;

		/// <summary>
		/// Its length, not the deck's size, sets how many slots SetGameEndWindow sums: slots 0 to
		/// 10 come from the member list and any later slot from the bench list.
		/// </summary>
		[SerializeField]
		private GameObject[] _chara_confirm_icon_is_play_list;

		/// <summary>
		/// Activated by SetGameSkipEndWindow after the destination scene has been chosen.
		/// </summary>
		[SerializeField]
		private ButtonAction _friend_request_ownerroom_button;

		// 合計ファン増加量.
		int _get_fan_count_total = 0;
		// 合計経験値増加量.
		int _get_exp_count_total = 0;

		// 画面状態2.
		private StdLeagueResult.SCENE_STATE2 _scene_state2;

		// カウントGタイマー.
		private float _count_g_time = 0;

		// シーン終了ボタン.
		private ButtonAction _end_scene_button;

		/// <summary>
		/// Starting value of the G count-up, taken from the fifth G reward segment; a tap sets it
		/// equal to _after_g so the displayed amount jumps to the end.
		/// </summary>
		private long _before_g;
		/// <summary>
		/// Target value of the G count-up: the current G plus the gained G, capped at the
		/// OBJECT_MAX_G constant.
		/// </summary>
		private long _after_g;
		/// <summary>
		/// Divisor that splits the gained G into the per-step increment stored in _add_g.
		/// </summary>
		private float _count_comp_frame_g = 2;
		/// <summary>
		/// Per-step G increment, computed in SetGameEndWindow from the gained amount and
		/// _count_comp_frame_g.
		/// </summary>
		private float _add_g;

		/**
		 * 試合結果 試合終了 ウィンドウ設定する.
		 */
		private void SetGameEndWindow()
		{
			LeagueResultData result_data = StdLeagueResult.GetLeagueResultData();
			LeagueDeckData deck_date = StdLeagueResult.GetLeagueResultDeckData();
			LeagueMatchingData matching_data = StdLeagueResult.GetLeagueResultMatchingData();

			// 獲得ファン数、獲得経験値の合計値を取得する.
			for(int i = 0; i < _chara_confirm_icon_is_play_list.Length; i++)
			{
				// A slot whose id has no entry in _chara_base_exp adds 0 experience; the fan
				// lookup has no such check, so an id it lacks fails there instead of adding 0.
				int get_fan_num = 0;
				int get_exp_num = 0;

				// メンバー11人.
				if(i < 11)
				{
					get_fan_num = result_data._chara_fan[(int)deck_date._member_list[i]["man_id"]];
					
					if(result_data._chara_base_exp.ContainsKey((int)deck_date._member_list[i]["man_id"]))
					{
						get_exp_num = result_data._chara_base_exp[(int)deck_date._member_list[i]["man_id"]];
					}
				}
				// ベンチ.
				else
				{
					get_fan_num = result_data._chara_fan[(int)deck_date._bench_list[i-11]["man_id"]];
					
					if(result_data._chara_base_exp.ContainsKey((int)deck_date._bench_list[i-11]["man_id"]))
					{
						get_exp_num = result_data._chara_base_exp[(int)deck_date._bench_list[i-11]["man_id"]];
					}
				}

				// The totals are added onto fields that start at 0 and are not reset in this
				// method.
				_get_fan_count_total += get_fan_num;
				_get_exp_count_total += get_exp_num;
			}

			// 自分のゲーム結果情報を設定する.
			GameObject left_set = Common.GetFindGameObj(_game_end_header, "left");
			ObjectIcon left_icon = Common.GetFindGameObj(left_set, "Icon").GetComponent<ObjectIcon>();
			left_icon.SetLayer ("Default", "middle", 20);
			// The own icon uses the deck captain's chara id, pose and costume; the opponent's icon
			// below uses the matching data's target captain fields.
			left_icon.SetIcon (ObjectIcon.TYPE.CHARA, ObjectIcon.SIZE.SIZE_96, 
			                   (int)StdLeagueResult.GetLeagueResultDeckData()._captain_data["chara_id"], 
			                   (int)StdLeagueResult.GetLeagueResultDeckData()._captain_data["pose"], 
			                   (int)StdLeagueResult.GetLeagueResultDeckData()._captain_data["costume"],
			                   ObjectIcon.FRAME.NOT_TOUCH);
			
			TextUnit left_owner_name = Common.GetFindGameObj(left_set, "_dytext_owner_name").GetComponent<TextUnit>();
			TextUnit left_team_name = Common.GetFindGameObj(left_set, "_dytext_team_name").GetComponent<TextUnit>();
			TextUnit left_owner_lv = Common.GetFindGameObj(left_set, "_dytext_ownerLv").GetComponent<TextUnit>();
			GameObject left_goals_num = Common.GetFindGameObj(left_set, "_goals_num");
			GameObject left_score_10 = Common.GetFindGameObj(left_goals_num, "10");
			GameObject left_score_1 = Common.GetFindGameObj(left_goals_num, "1");
			// A score below 10 hides the tens object, moves the ones object to a fixed x offset
			// and activates its child named after the score, so 3 activates child "3" of "1". A
			// score of 10 or more uses the first and second characters, so 12 activates "1" under
			// "10" and "2" under "1".
			if(StdLeagueResult.GetLeagueResultData()._score["myself"] < 10)
			{
				left_score_10.SetActive(false);
				left_score_1.transform.localPosition = new Vector3(-0.324f, 0, 0);
				GameObject obj_score_10 = Common.GetFindGameObj(left_score_1, StdLeagueResult.GetLeagueResultData()._score["myself"].ToString());
				obj_score_10.SetActive(true);
			}
			else
			{
				string str_score = StdLeagueResult.GetLeagueResultData()._score["myself"].ToString();
				GameObject obj_score_10 = Common.GetFindGameObj(left_score_10, str_score.Substring(0, 1));
				obj_score_10.SetActive(true);
				GameObject obj_score_1 = Common.GetFindGameObj(left_score_1, str_score.Substring(1, 1));
				obj_score_1.SetActive(true);
			}
			left_owner_name.SetText(UserData.GetOwnerName());
			left_team_name.SetText(StdLeagueResult.GetTeamNameMyself());
			// The second comma-separated field of _owner_level_up is read as levels gained and
			// subtracted so the level before the match is shown. With current level 15 and a field
			// of 2, 13 is shown; 0 or less subtracts nothing. This needs at least two fields.
			List<string> text_data_list = Common.SplitText(result_data._owner_level_up, ",");
			int up_lv = int.Parse(text_data_list[1]) >= 1 ? int.Parse(text_data_list[1]) : 0;
			left_owner_lv.SetText((UserData.GetOwnerLv() - up_lv).ToString());
			GameObject result = null;
			bool is_active = true;
			// A PK entry for either side selects the PK panel, and a side with no entry is shown
			// as 0; otherwise the non-PK panel is used.
			if(result_data._pk_result.ContainsKey("myself") || result_data._pk_result.ContainsKey("target"))
			{
				result = Common.GetFindGameObj_formPath(_game_end_header, "center/_if_PK");
				int score_self = result_data._pk_result.ContainsKey("myself") ? result_data._pk_result["myself"] : 0;
				int score_target = result_data._pk_result.ContainsKey("target") ? result_data._pk_result["target"] : 0;
				Common.SetFindTextVal(result, "_dytext_pk_our", score_self.ToString());
				Common.SetFindTextVal(result, "_dytext_pk_enemy", score_target.ToString());
			}
			else
			{
				result = Common.GetFindGameObj_formPath(_game_end_header, "center/_if_NOT_PK");
				// Only a non-PK match with an exhibition id of 0 or more hides the result panel;
				// the skip window below treats an id of -1 as a league match.
				if(matching_data._exhibition_id >= 0)
				{
					// 親善試合はフラグを折る.
					is_active = false;
				}
			}
			// Picks a child of the chosen panel: LOSE shows "0", a WIN without PK shows "3", and
			// both a PK WIN and a DRAW show "1"; any other result activates no child.
			switch(result_data._result)
			{
			case StdLeagueResult.GAME_RESULT.LOSE:
				Common.GetFindGameObj(result, "0").SetActive(true);
				break;
			case StdLeagueResult.GAME_RESULT.WIN:
				if(!result_data._pk_result.ContainsKey("myself") && !result_data._pk_result.ContainsKey("target"))
				{
					Common.GetFindGameObj(result, "3").SetActive(true);
				}
				else
				{
					Common.GetFindGameObj(result, "1").SetActive(true);
				}
				break;
			case StdLeagueResult.GAME_RESULT.DRAW:
				Common.GetFindGameObj(result, "1").SetActive(true);
				break;
			default:
				break;
			}
			// Applied after the switch, so in the hidden exhibition case the child is still
			// activated under an inactive panel.
			result.SetActive(is_active);

			// 対戦相手のゲーム結果情報を設定する.
			GameObject right_set = Common.GetFindGameObj(_game_end_header, "right");
			ObjectIcon right_icon = Common.GetFindGameObj(right_set, "Icon").GetComponent<ObjectIcon>();
			right_icon.SetLayer ("Default", "middle", 20);
			right_icon.SetIcon (
					ObjectIcon.TYPE.CHARA, 
					ObjectIcon.SIZE.SIZE_96, 
					StdLeagueResult.GetLeagueResultMatchingData()._target_captain_id, 
					StdLeagueResult.GetLeagueResultMatchingData()._target_captain_pose, 
					StdLeagueResult.GetLeagueResultMatchingData()._target_captain_costume,
					ObjectIcon.FRAME.NOT_TOUCH);
			
			TextUnit right_owner_name = Common.GetFindGameObj(right_set, "_dytext_owner_name").GetComponent<TextUnit>();
			TextUnit right_team_name = Common.GetFindGameObj(right_set, "_dytext_team_name").GetComponent<TextUnit>();
			TextUnit right_owner_lv = Common.GetFindGameObj(right_set, "_dytext_ownerLv").GetComponent<TextUnit>();
			GameObject right_goals_num = Common.GetFindGameObj(right_set, "_goals_num");
			GameObject right_score_10 = Common.GetFindGameObj(right_goals_num, "10");
			GameObject right_score_1 = Common.GetFindGameObj(right_goals_num, "1");
			// Same two-digit rule as the own score, with the ones digit moved to a positive x
			// offset instead.
			if(StdLeagueResult.GetLeagueResultData()._score["target"] < 10)
			{
				right_score_10.SetActive(false);
				right_score_1.transform.localPosition = new Vector3(0.332f, 0, 0);
				GameObject obj_score_10 = Common.GetFindGameObj(right_score_1, StdLeagueResult.GetLeagueResultData()._score["target"].ToString());
				obj_score_10.SetActive(true);
			}
			else
			{
				string str_score = StdLeagueResult.GetLeagueResultData()._score["target"].ToString();
				GameObject obj_score_10 = Common.GetFindGameObj(right_score_10, str_score.Substring(0, 1));
				obj_score_10.SetActive(true);
				GameObject obj_score_1 = Common.GetFindGameObj(right_score_1, str_score.Substring(1, 1));
				obj_score_1.SetActive(true);
			}
			right_owner_name.SetText(StdLeagueResult.GetLeagueResultMatchingData()._target_name);
			right_team_name.SetText(StdLeagueResult.GetLeagueResultMatchingData()._target_team_name);
			// An opponent level of -1 is shown as "??" instead of a number.
			if(StdLeagueResult.GetLeagueResultMatchingData()._target_lv == -1)
			{
				right_owner_lv.SetText("??");
			}
			else
			{
				right_owner_lv.SetText(StdLeagueResult.GetLeagueResultMatchingData()._target_lv.ToString());
			}

			// ファン.
			List<string> fan_data_list = Common.SplitText(result_data._reward_fan, "|");
			for(int i = 0; i < fan_data_list.Count; i++)
			{
				switch(i)
				{
				case 0:
					string add_fan_cnt_game_str = "+#ADD_VALUE#";
					// The label is "+" followed by the value as formatted by
					// Common.GetValueCommaStr.
					add_fan_cnt_game_str = add_fan_cnt_game_str.Replace("#ADD_VALUE#", Common.GetValueCommaStr(long.Parse(fan_data_list[i])));
					_game_end_fan_game_add_value.SetText(add_fan_cnt_game_str);
					break;
				case 1:
					List<string> fan_data_2_list = Common.SplitText (fan_data_list [i], ",");
					for (int j = 0; j < fan_data_2_list.Count; j++) 
					{
						switch(j)
						{
						case 0:
							_game_end_fan_stadium_lv.SetText(fan_data_2_list[j]);
							break;
							
						case 1:
							string add_fan_cnt_stadium_str = "+#ADD_VALUE#";
							add_fan_cnt_stadium_str = add_fan_cnt_stadium_str.Replace("#ADD_VALUE#", Common.GetValueCommaStr(long.Parse(fan_data_2_list[j])));
							_game_end_fan_stadium_add_value.SetText(add_fan_cnt_stadium_str);
							break;
						}
					}
					break;
				case 2:
					string add_fan_cnt_staff_str = "+#ADD_VALUE#";
					add_fan_cnt_staff_str = add_fan_cnt_staff_str.Replace("#ADD_VALUE#", Common.GetValueCommaStr(long.Parse(fan_data_list[i])));
					_game_end_fan_staff_add_value.SetText(add_fan_cnt_staff_str);
					break;
				case 3:
					string add_fan_cnt_amount_str = "+#ADD_VALUE#";
					add_fan_cnt_amount_str = add_fan_cnt_amount_str.Replace("#ADD_VALUE#", Common.GetValueCommaStr(long.Parse(fan_data_list[i])));
					_game_end_fan_amount_add_value.SetText(add_fan_cnt_amount_str);
					break;
				default:
					break;
				}
			}
			// Play mode is compared with constants parsed from GameLib.Def. Semi-auto shows one
			// panel; manual shows another with the bonus ratio formatted "0.##", so 1.5 gives
			// "×1.5" and 2 gives "×2". Any other mode shows neither, and the same check repeats
			// for the G and experience sets.
			if (result_data._game_play_mode == int.Parse (GameLib.Def.GetConstData (GameLib.Def.GAME_PLAY_MODE_SEMI_AUTO)))
			{
				Common.GetFindGameObj(_game_end_fan_set, "_case_semiauto").SetActive(true);
			} 
			else if (result_data._game_play_mode == int.Parse (GameLib.Def.GetConstData (GameLib.Def.GAME_PLAY_MODE_MANUAL)))
			{
				Common.SetFindTextVal(_game_end_fan_set, "text_bonus_ratio", "×" + result_data._game_play_mode_bonus.ToString("0.##"));
				Common.GetFindGameObj(_game_end_fan_set, "_case_manual").SetActive(true);
			}
			
			// G.
			List<string> g_data_list = Common.SplitText(result_data._reward_g, "|");
			for(int i = 0; i < g_data_list.Count; i++)
			{
				switch(i)
				{
				case 0:
					string add_g_cnt_game_str = "+#ADD_VALUE#";
					add_g_cnt_game_str = add_g_cnt_game_str.Replace("#ADD_VALUE#", Common.GetValueCommaStr(long.Parse(g_data_list[i])));
					_game_end_sale_game_add_value.SetText(add_g_cnt_game_str);
					break;
				case 1:
					List<string> g_data_2_list = Common.SplitText (g_data_list [i], ",");
					for (int j = 0; j < g_data_2_list.Count; j++) 
					{
						switch(j)
						{
						case 0:
							_game_end_sale_company_lv.SetText(g_data_2_list[j]);
							break;
							
						case 1:
							string add_g_cnt_company_str = "+#ADD_VALUE#";
							add_g_cnt_company_str = add_g_cnt_company_str.Replace("#ADD_VALUE#", Common.GetValueCommaStr(long.Parse(g_data_2_list[j])));
							_game_end_sale_company_add_value.SetText(add_g_cnt_company_str);
							break;
						}
					}
					break;
				case 2:
					string add_g_cnt_staff_str = "+#ADD_VALUE#";
					add_g_cnt_staff_str = add_g_cnt_staff_str.Replace("#ADD_VALUE#", Common.GetValueCommaStr(long.Parse(g_data_list[i])));
					_game_end_sale_staff_add_value.SetText(add_g_cnt_staff_str);
					break;
				case 3:
					string add_g_cnt_amount_str = "+#ADD_VALUE#";
					add_g_cnt_amount_str = add_g_cnt_amount_str.Replace("#ADD_VALUE#", Common.GetValueCommaStr(long.Parse(g_data_list[i])));
					_game_end_sale_amount_add_value.SetText(add_g_cnt_amount_str);
					break;
				case 4:
					string g_cnt_amount_str = "#NOW_VALUE#";
					g_cnt_amount_str = g_cnt_amount_str.Replace("#NOW_VALUE#", Common.GetValueCommaStr(long.Parse(g_data_list[i])));
					_game_end_sale_amount_value.SetText(g_cnt_amount_str);
					break;
				default:
					break;
				}
			}
			if (result_data._game_play_mode == int.Parse (GameLib.Def.GetConstData (GameLib.Def.GAME_PLAY_MODE_SEMI_AUTO)))
			{
				Common.GetFindGameObj(_game_end_sale_set, "_case_semiauto").SetActive(true);
			} 
			else if (result_data._game_play_mode == int.Parse (GameLib.Def.GetConstData (GameLib.Def.GAME_PLAY_MODE_MANUAL)))
			{
				Common.SetFindTextVal(_game_end_sale_set, "text_bonus_ratio", "×" + result_data._game_play_mode_bonus.ToString("0.##"));
				Common.GetFindGameObj(_game_end_sale_set, "_case_manual").SetActive(true);
			}
			
			// 経験値.
			List<string> exp_data_list = Common.SplitText(result_data._reward_exp, "|");
			for(int i = 0; i < exp_data_list.Count; i++)
			{
				switch(i)
				{
				case 0:
					string add_exp_cnt_game_str = "+#ADD_VALUE#";
					add_exp_cnt_game_str = add_exp_cnt_game_str.Replace("#ADD_VALUE#", Common.GetValueCommaStr(long.Parse(exp_data_list[i])));
					_game_end_exp_game_add_value.SetText(add_exp_cnt_game_str);
					break;
				case 1:
					List<string> exp_data_2_list = Common.SplitText (exp_data_list [i], ",");
					for (int j = 0; j < exp_data_2_list.Count; j++) 
					{
						switch(j)
						{
						case 0:
							_game_end_exp_clubhouse_lv.SetText(exp_data_2_list[j]);
							break;
							
						case 1:
							string add_exp_cnt_company_str = "+#ADD_VALUE#";
							add_exp_cnt_company_str = add_exp_cnt_company_str.Replace("#ADD_VALUE#", Common.GetValueCommaStr(long.Parse(exp_data_2_list[j])));
							_game_end_exp_clubhouse_add_value.SetText(add_exp_cnt_company_str);
							break;
						}
					}
					break;
				case 2:
					string add_exp_cnt_staff_str = "+#ADD_VALUE#";
					add_exp_cnt_staff_str = add_exp_cnt_staff_str.Replace("#ADD_VALUE#", Common.GetValueCommaStr(long.Parse(exp_data_list[i])));
					_game_end_exp_staff_add_value.SetText(add_exp_cnt_staff_str);
					break;
				case 3:
					string add_exp_cnt_amount_str = "+#ADD_VALUE#";
					add_exp_cnt_amount_str = add_exp_cnt_amount_str.Replace("#ADD_VALUE#", Common.GetValueCommaStr(long.Parse(exp_data_list[i])));
					_game_end_exp_amount_add_value.SetText(add_exp_cnt_amount_str);
					break;
				default:
					break;
				}
			}
			if (result_data._game_play_mode == int.Parse (GameLib.Def.GetConstData (GameLib.Def.GAME_PLAY_MODE_SEMI_AUTO)))
			{
				Common.GetFindGameObj(_game_end_exp_set, "_case_semiauto").SetActive(true);
			} 
			else if (result_data._game_play_mode == int.Parse (GameLib.Def.GetConstData (GameLib.Def.GAME_PLAY_MODE_MANUAL)))
			{
				Common.SetFindTextVal(_game_end_exp_set, "text_bonus_ratio", "×" + result_data._game_play_mode_bonus.ToString("0.##"));
				Common.GetFindGameObj(_game_end_exp_set, "_case_manual").SetActive(true);
			}

			// 初勝利ボーナス.
			if(result_data._game_first_win == 1)
			{
				Common.SetFindTextVal(_game_end_first_win_bonus_effect, "text_initial_win", 
				                      "今日の初勝利ボーナス(×" + result_data._game_first_win_bonus.ToString("0.##") + ")");
				_game_end_first_win_bonus_effect.SetActive(true);
			}

			// 獲得G数.
			long result_get_g = long.Parse(g_data_list[4])
				+ long.Parse(g_data_list[3]);
			// Cap example: with a current G of 900, a gain of 170 and a max of 1000, the target
			// becomes 1000 rather than 1070.
			long max_g = long.Parse(GameLib.Def.GetConstData(GameLib.Def.OBJECT_MAX_G));
			if(max_g < result_get_g)
			{
				result_get_g = max_g;
			}
			_before_g = long.Parse(g_data_list[4]);
			_after_g = result_get_g;
			_count_g_time = 0;
			// The gain is divided as a float, so a gain of 170 with the divisor 2 gives a step of
			// 85.
			_add_g = ((long.Parse(g_data_list[3])) / _count_comp_frame_g);
			// Only a negative step is replaced by 0.1; a zero gain keeps a step of 0. The step is
			// then passed to Common.ToRoundUp with 2.
			_add_g = (_add_g < 0) ? 0.1f : _add_g;
			_add_g = Common.ToRoundUp(_add_g, 2);

			// 画面タッチに実行処理を設定する.
			_game_end_touch_screen_button.gameObject.SetActive(true);
			// The handler reads _scene_state2 when the tap happens, not when it is installed; any
			// state other than PHASE1 and PHASE2 makes the tap do nothing.
			_game_end_touch_screen_button.SetActionFunction(() => {
				switch(_scene_state2)
				{
				case StdLeagueResult.SCENE_STATE2.GAME_END_PHASE1:
					// Each amount label's UnityAnimatorSe is given this empty sound list before
					// its animation is rushed to the end.
					string[] se_id = {};

					// 各演出を更新速度最大にする.
					_game_end_board_set.GetComponent<Animator>().speed = 10000f;
					_game_end_fan_set.GetComponent<Animator>().speed = 10000f;
					Common.GetFindGameObj(_game_end_fan_set, "dot_line").GetComponent<Animator>().speed = 10000f;
					Common.GetFindGameObj(_game_end_fan_set, "animation_root1").GetComponent<Animator>().speed = 10000f;
					Common.GetFindGameObj(_game_end_fan_set, "animation_root2").GetComponent<Animator>().speed = 10000f;
					Common.GetFindGameObj(_game_end_fan_set, "animation_root3").GetComponent<Animator>().speed = 10000f;
					Common.GetFindGameObj(_game_end_fan_set, "_dytext_amount").GetComponent<Animator>().speed = 10000f;
					Common.GetFindGameObj(_game_end_fan_set, "_dytext_amount").GetComponent<UnityAnimatorSe>().SetSeAry(se_id);
					_game_end_sale_set.GetComponent<Animator>().speed = 10000f;
					Common.GetFindGameObj(_game_end_sale_set, "dot_line").GetComponent<Animator>().speed = 10000f;
					Common.GetFindGameObj(_game_end_sale_set, "animation_root1").GetComponent<Animator>().speed = 10000f;
					Common.GetFindGameObj(_game_end_sale_set, "animation_root2").GetComponent<Animator>().speed = 10000f;
					Common.GetFindGameObj(_game_end_sale_set, "animation_root3").GetComponent<Animator>().speed = 10000f;
					Common.GetFindGameObj(_game_end_sale_set, "_dytext_amount").GetComponent<Animator>().speed = 10000f;
					Common.GetFindGameObj(_game_end_sale_set, "_dytext_amount").GetComponent<UnityAnimatorSe>().SetSeAry(se_id);
					_game_end_exp_set.GetComponent<Animator>().speed = 10000f;
					Common.GetFindGameObj(_game_end_exp_set, "dot_line").GetComponent<Animator>().speed = 10000f;
					Common.GetFindGameObj(_game_end_exp_set, "animation_root1").GetComponent<Animator>().speed = 10000f;
					Common.GetFindGameObj(_game_end_exp_set, "animation_root2").GetComponent<Animator>().speed = 10000f;
					Common.GetFindGameObj(_game_end_exp_set, "animation_root3").GetComponent<Animator>().speed = 10000f;
					Common.GetFindGameObj(_game_end_exp_set, "_dytext_amount").GetComponent<Animator>().speed = 10000f;
					Common.GetFindGameObj(_game_end_exp_set, "_dytext_amount").GetComponent<UnityAnimatorSe>().SetSeAry(se_id);
					Common.GetFindGameObj(_game_end_sale_amount_set, "sales_amount").GetComponent<Animator>().speed = 10000f;
					
					// 各演出を終了位置にする.
					_before_g = _after_g;
					_game_end_sale_amount_value.SetText(Common.GetValueCommaStr(_before_g));
					AudioManager.StopSe("se_0066");
					
					// 画面中央の実行ボタンを非表示に設定する.
					_game_end_touch_screen_button.gameObject.SetActive(false);
					_game_end_next_button.gameObject.SetActive(true);
					((LeagueResultManager)CommonManager.Instance).SetSceneState2(StdLeagueResult.SCENE_STATE2.GAME_END_PHASE3);
					// The new state is stored on this manager and in StdLeagueResult, so both hold
					// GAME_END_PHASE3 and a further tap falls to the default case.
					StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.GAME_END_PHASE3);
					break;

				// PHASE2 skips the animator speed-up and only ends the G count before moving to
				// PHASE3.
				case StdLeagueResult.SCENE_STATE2.GAME_END_PHASE2:
					// 各演出を終了位置にする.
					_before_g = _after_g;
					_game_end_sale_amount_value.SetText(Common.GetValueCommaStr(_before_g));
					AudioManager.StopSe("se_0066");
					
					// 画面中央の実行ボタンを非表示に設定する.
					_game_end_touch_screen_button.gameObject.SetActive(false);
					_game_end_next_button.gameObject.SetActive(true);
					((LeagueResultManager)CommonManager.Instance).SetSceneState2(StdLeagueResult.SCENE_STATE2.GAME_END_PHASE3);
					StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.GAME_END_PHASE3);
					break;

				default:
					break;
				}});
		}

		/**
		 * 試合結果 試合終了[スキップ] ウィンドウ設定する.
		 */
		private void SetGameSkipEndWindow()
		{
			LeagueMatchingData matching_data = StdLeagueResult.GetLeagueResultMatchingData();

			// An exhibition id of -1 marks a league match here and picks one set of getRewardData
			// arguments; any other id picks the other set.
			Dictionary<int, GameLib.ObjectData2> tmp_reward_data = matching_data._exhibition_id == -1 ? 
				LeagueResultSetReward.getRewardData(1, 2, 2, 1, 1)
			: LeagueResultSetReward.getRewardData(0, 2, 2, 1, 0);

			// スキップチケットの情報を表示する.
			ItemManager.ItemData skip_ticket_data = ItemManager.GetItemData (6);
			int have_num = Singleton<UserItemHolder>.GetInstance ().GetItemNum ((6).ToString ());
			GameObject obj_skip_ticket_icon = Common.GetFindGameObj_formPath (_game_skip_end_item_set, "ticket/icon_ticket");
			(obj_skip_ticket_icon.GetComponent<Renderer> () as SpriteRenderer).sprite = SpriteManager.SetSprite (Resource.GetPath (Resource.Type.Item, Resource.Kind.Icon, 6), 0);
			Common.SetFindTextVal (_game_skip_end_item_set, "text_skip_ticket", skip_ticket_data._item_name);
			Common.SetFindTextVal (_game_skip_end_item_set, "text_skip_ticket 2", "残り" + Common.GetValueCommaStr (have_num));

			// プラチナスタッフの報酬を表示する.
			int ui_id = 3;
			// The reward block runs only when key 3 is in the reward data; otherwise the reward
			// icon is left as it is.
			if(tmp_reward_data.ContainsKey(ui_id))
			{
				GameObject reward_base = Common.GetFindGameObj(_game_skip_end_reward_set, "reward_icon");
				ObjectIcon icon = Common.GetFindGameObj (_game_skip_end_reward_set, "Icon(96x96)").GetComponent<ObjectIcon> ();
				LeagueResultSetReward.SetIcon(icon, ObjectIcon.FRAME.NOT_TOUCH, tmp_reward_data[ui_id]);
				Common.SetFindTextVal (_game_skip_end_reward_set, "_dytext_owner_name", tmp_reward_data [ui_id]._item_data._item_name + "×" + tmp_reward_data [ui_id]._num);

				// ICON に BoxCollider2D をアタッチする.
				BoxCollider2D col = reward_base.GetComponent<BoxCollider2D>();
				// The collider and the ButtonAction are added only when missing, so repeated calls
				// reuse them; a new collider's x offset copies the icon's local x.
				if(col == null)
				{
					reward_base.AddComponent(typeof(BoxCollider2D));
					reward_base.GetComponent<BoxCollider2D>().offset = new Vector2(icon.gameObject.transform.localPosition.x, 0f);
				}

				// ICON に ButtonAction をアタッチする.
				ButtonAction _icon_button = reward_base.GetComponent<ButtonAction>();
				if(_icon_button == null)
				{
					reward_base.AddComponent(typeof(ButtonAction));
					_icon_button = reward_base.GetComponent<ButtonAction>();
				}
				_icon_button.AddSpriteRenderer(Common.GetFindGameObj_formPath(reward_base, "Icon(96x96)/Icon").GetComponent<SpriteRenderer>());

				// １つ目のドロップキャラのアイコンのアクション.
				int select_id = tmp_reward_data[ui_id]._id;
				_icon_button.SetUserParamObj(ui_id);
				_icon_button.SetActionFunction2((ButtonAction a_btn_act) =>
				                                {
					// 確認状態にする
					LeagueResultSetReward.setConformViewFlg(true);
					
					// ポップウィンドウ表示中でないのでデータ取得
					Common.Log2("btn select_id:" + select_id,1);
					LeagueResultSetReward.SetSelectItemObjectData(tmp_reward_data[(int)a_btn_act.GetUserParamObj()]);	
					_icon_button.OnMouseExit();
				});
			}

			// 遷移先を設定し、リーグ戦の場合はロードパネルを設定する.
			string next_scene = "ownerroom";
			matching_data = StdLeagueResult.GetLeagueResultMatchingData();
			// A league match goes to "league" and sets StdLeague's event banner flag; an
			// exhibition keeps "ownerroom" and sets the flag on StdLeagueExhibition instead.
			if(matching_data._exhibition_id == -1)
			{
				next_scene = "league";
				LeagueResultData result_data = StdLeagueResult.GetLeagueResultData();
				DivisionMasterData division_data = StdLeagueResult.GetLeagueResultDivisionData();
				StdLeague.SetFromEventBannerFlg(matching_data._event_flg);

				List<string> text_data_list = Common.SplitText(result_data._owner_level_up, ",");
				// The load panel is switched off when the second _owner_level_up field is 1 or
				// more, or when a championship game was won with _championship_num equal to 1. The
				// Count check keeps a string with one field from being indexed.
				if (((text_data_list.Count >= 2 && int.Parse(text_data_list[1]) >= 1)
				     || (result_data._game_type == StdLeague.GAME_TYPE.CHAMPIONSHIP
				     && result_data._result == StdLeagueResult.GAME_RESULT.WIN
				     && division_data._championship_num == 1)))
				{
					SingletonMonoBehaviour2<FadeManager>.Instance.SetLoadPanelFlg(false);
				}
			}
			else
			{
				// 親善試合.
				LeagueExhibition.StdLeagueExhibition.SetFromEventBannerFlg(matching_data._event_flg);
			}
			_friend_request_ownerroom_button.gameObject.SetActive(true);

			// Fetched from the skip set on each call. The handler below captures next_scene, so
			// the destination is fixed when this method runs, not when the button is pressed.
			_end_scene_button = Common.GetFindGameObj(_game_skip_end_set, "btn_return_league").GetComponent<ButtonAction>();
			
			// ボタンアクションを再定義する
			_end_scene_button.SetActionFunction2((ButtonAction a_btn_act) =>  {
				Common.Log("friend_request_ownerroom_button!!!!!!!");
				SingletonMonoBehaviour2<FadeManager>.instance.LoadLevel(next_scene, 0.2f, -0.2f);				
				_end_scene_button.OnMouseExit();
			});
			
			GameLib.GameMgr.GetInstance().SetLeagueState(7);
			_footer_bar.gameObject.SetActive(true);
		}
	}
}
