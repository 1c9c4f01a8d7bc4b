/*
 * Runs one half of a league match as a Unity coroutine, from the kickoff demo through repeated
 * turns to the end-of-half demo, an optional penalty shoot-out and the scene change. Each turn
 * passes through numbered phases kept in _turn_phase_no: events are queued with PushEvent and
 * drained by tmp_EventProc_Coroutine, and between those drains a per-frame movement loop runs
 * until an event fires or a time budget runs out. Turn count, ball holder and a pending
 * _load_event are shared with the rest of the class and decide where play resumes. Helper methods
 * place the teams, pick the kickoff pair, detect pressure and opponent contacts, and rebuild the
 * 11-a-side arrays after substitutions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// リーグ戦メイン管理マネージャー
/// </summary>
namespace LeagueGame2
{
	public partial class LeagueGame2 : CommonManager
    {
		//////////////////////////
		/// システム処理

		/// <summary>メインコルーチン</summary>
		private IEnumerator Update_GameProc()
		{
			//----------------------
			// 初期化処理
			//----------------------
			Resources.UnloadUnusedAssets();
			System.GC.Collect();

			ResetRandSeed();

			// Characters without an AI are skipped, so only AI-driven entries have their
			// individual value logged.
			for (int i = 0; i < _all_player_ary.Length; i++)
			{
				Chara chara = _all_player_ary[i];
				if (chara.GetCharaAI() == null)
				{
					continue;
				}

				Common.Log("player[" + i + "]:IndividualVal:" + chara.GetCharaAI().GetIndividualVal());
			}

			Chara[] start_team_ary = null;
			// A positive turn count means play is resuming after a possession change, so
			// _is_restart_player_ball picks the side. Otherwise the half decides: the enemy team
			// starts the second half and the player's team starts the first.
			if (_turn_cnt > 0)
			{
				// ポゼッションの返却後
				if (_is_restart_player_ball)
				{
					start_team_ary = GetPlayerAry();
				}
				else
				{
					start_team_ary = GetEnemyAry();
				}
			}
			else
			{
				// 後攻の場合は相手リーダー
				if (_is_second_half)
				{
					start_team_ary = GetEnemyAry();
				}
				// 先行の場合は自分のチーム
				else
				{
					start_team_ary = GetPlayerAry();
				}
			}

			LeagueDemoPlayer start_demo = null;
			SSPUnit start_ssp_unit = null;
			// Only a turn phase of zero or below runs the kickoff sequence; a resumed later phase
			// goes straight on to the pending event and the main loop.
			if (_turn_phase_no <= 0)
			{
				// Element 10 of the starting team stands for the whole team here, and its IsEnemy
				// result tells ResetTeamPos and GetKickOffCharaAry which side kicks off.
				ResetTeamPos(start_team_ary[10].IsEnemy());
				Chara[] start_chara_ary = GetKickOffCharaAry(start_team_ary[10].IsEnemy());

				// ボールをセットする
				Vector2 center_pos = new Vector2(525.0f, 340.0f);
				// ResetTeamPos has already pushed everyone out of a 100-unit circle around this
				// spot, so the two kickers are placed afterwards. The first stands on the spot and
				// receives the ball, and the second stands 50 units further along y.
				start_chara_ary[0].SetPos(center_pos);
				start_chara_ary[1].SetPos(center_pos.x, center_pos.y + 50.0f);
				SetBallChara(start_chara_ary[0]);
				start_demo = new LeagueDemoPlayer();
				start_demo.Startup(this, _debug_panel_obj);
				start_demo.Setup("begin_kick_off",
					IsDemoRev(start_team_ary[10]), "middle",
					20, gameObject.layer);
				start_demo.SetDemo_1P(new Chara[] { start_chara_ary[0], start_chara_ary[1] });
				PlayDemo(start_demo);

				// チームのcan_charge
				for (int i = 0; i < _all_player_ary.Length; i++)
				{
					_all_player_ary[i].ResetKickOff();
				}
				for (int i = 0; i < _all_enemy_ary.Length; i++)
				{
					_all_enemy_ary[i].ResetKickOff();
				}

				// ここはアトランタ君側で始まるかどうか
				GameObject start_obj;
				if (_is_second_half)
				{
					start_obj = GetSSP_Obj("call00");
				}
				else
				{
					start_obj = GetSSP_Obj("call00");
				}

				start_ssp_unit = new SSPUnit();
				start_ssp_unit.SeGroup = SE_GROUP;
				start_ssp_unit.LoadFile_fromResourceObj(start_obj);
				start_ssp_unit._obj.transform.position = Vector3.zero;
				start_ssp_unit.SetPos_Z(-2.0f);
				start_ssp_unit.SetTextureAll(_demo_core_tex_ary);
				start_ssp_unit.AnimationPlay(0, 1, -1, GetGameSpeedRate());

				// キックオフの掛け声
				if (IsSecondHalf())
				{
					PlayLeagueSe_Rand(new string[]{
							"start_2nd_00",
						});
				}
				else
				{
					PlayLeagueSe_Rand(new string[]{
							"start_1st_00",
							"start_1st_01",
							"start_1st_02",
						});
				}
				// The wait shrinks as game speed rises: at rate 2 it lasts 0.9 seconds.
				yield return new WaitForSeconds(1.8f / GetGameSpeedRate());

				if (start_demo != null)
				{
					// The begin_kick_off demo is cleared before the kick_off demo is built with
					// the same two characters.
					ClearNowDemo(false);
				}

				start_demo = new LeagueDemoPlayer();
				start_demo.Startup(this, _debug_panel_obj);
				start_demo.Setup("kick_off", IsDemoRev(start_team_ary[10]), "middle",
					20, gameObject.layer);
				start_demo.SetDemo_1P(new Chara[] { start_chara_ary[0], start_chara_ary[1] });
				PlayDemo(start_demo);
				// The coroutine blocks until the kickoff demo ends, and only then deletes the
				// overlay animation loaded above.
				while (!start_demo.IsEnd())
				{
					yield return null;
				}

				// アトランタ君側を削除
				if (start_ssp_unit != null)
				{
					start_ssp_unit.Delete();
				}
			}

			Chara ball_chara = GetBallChara();
			bool is_game_loop = true;
			// When the league game is being skipped, the turn loop never runs and control falls
			// straight through to the end-of-half handling.
			if (PKManager.SkipLeague())
			{
				// 試合スキップ
				is_game_loop = false;
			}

			//----------------------
			// 全体ループ
			//----------------------
			if (_load_event != null)
			{
				// イベント突入
				_load_event.SetLoadStart(true);
				// A pending event is queued with its stored owner and parameter characters. Only
				// when it was saved at phase 2 or later is it processed here; otherwise it is
				// handled by the first pass of the loop below.
				PushEvent(_load_event, 0,
					_load_event.GetEventOwnerChara(),
					_load_event.GetEventParamCharaList().ToArray());

				if (_turn_phase_no >= 2)
				{
					// イベントに入ったから先頭に戻る
					yield return StartCoroutine(tmp_EventProc_Coroutine());
					_load_event = null;

					//---------
					// シュートだったら出す
					//---------
					if (IsForceEndGoal() || IsForceEndFromEvent())
					{
						// A goal or forced ending from this event at turn 14 or later ends the
						// half without entering the turn loop.
						if (_turn_cnt >= 14)
						{
							// 前後半が終わってたらループ抜けます
							is_game_loop = false;
						}
					}
				}
			}

			while (is_game_loop)
			{
				// A new turn starts, with stamina recovery and an input event, only when no
				// pending event remains or the phase is zero. A pending event resumed at phase 1
				// skips this block and is drained directly.
				if (_load_event == null || _turn_phase_no == 0)
				{
					// 自分のチームのターン開始
					BeginEventTrun();
					ball_chara = GetBallChara();
					for (int i = 0; i < _chara_list.Count; i++)
					{
						// ボールは除外
						if (_chara_list[i].IsBall())
						{
							continue;
						}

						// キーパーも実行する
						_chara_list[i].UpdateStaminaRec();
					}

					// まず入力を促す
					PushEvent(new EventNode_Input(), 0, ball_chara, new Chara[0] {});
				}
				// Clearing _load_event here means any resumed event is handled only once; later
				// passes always begin a fresh turn.
				_load_event = null;
				_turn_phase_no = 1;
				yield return StartCoroutine(tmp_EventProc_Coroutine());
				// The turn counter advances after the input phase, so the checks below see the
				// count of completed input phases.
				AddTurnCnt(1);

				// まず先にスコアを更新しておく
				Update_ScoreBoard();

				// 残り1分のレッドステージ
				if (_turn_cnt > 14)
				{
					// 試合終了
					is_game_loop = false;
					// With the counter above 14, the 15th increment ends the half before another
					// movement phase.
					break;
				}

				//---------------
				//---------------
				if (_turn_cnt >= 9 &&
					_is_play_harryup_demo == false)
				{
					// 残り60秒になったらHARRY UPを知らせる
					_is_play_harryup_demo = true;
					// The _is_play_harryup_demo flag keeps the hurry-up demo to a single showing,
					// from turn 9 onward.
					yield return StartCoroutine(StartDemo_TimeHarryup());
				}

				_joint_demo = null;
				ball_chara = GetBallChara();
				// The looping dribble demo runs only for a non-keeper ball holder. It becomes the
				// current demo, and the holder gains one fan.
				if (ball_chara != null &&
					!ball_chara.IsKeeper())
				{
					// actionを使い果たしてたらリセットする
					UpdateActionComboResetCheck();

					_joint_demo = new LeagueDemoPlayer();
					_joint_demo.Startup(this, _debug_panel_obj);
					_joint_demo.Setup("dribble_joint", IsDemoRev(ball_chara), "middle",
						20, gameObject.layer);
					_joint_demo.SetMainLoop(true);
					_joint_demo.SetDemo_1P(new Chara[] { ball_chara });
					_joint_demo.PlayDemo();
					SetCharaGaugeDemo_1p(ball_chara, STATUS_INDEX.NONE, STATUS_INDEX.NONE);
					ClearNowDemo(false);
					SetNowDemo(_joint_demo);

					ball_chara.AddFan(1);
				}

				// _move_cnt is the time budget of the movement phase, and _is_first_move marks the
				// first frame for the character updates.
				_move_cnt = 0.0f;
				_is_first_move = true;

				bool is_dribble_no_hit = false;
				// The order of each frame matters. Pressure is recomputed first, then pre-move,
				// the team AIs, the move itself, contact-triggered events for characters not
				// already performing one, and CPU encounter checks. Any queued event ends the loop
				// at once, before the timer advances.
				while (true)
				{
					update_pressure_check();

					//---------------
					// プリムーブ
					for (int i = 0; i < _chara_list.Count; i++)
					{
						_chara_list[i].Update_PreMove();
					}

					//---------------
					// チームAI
					for (int i = 0; i < 2; i++)
					{
						// Exactly two team AIs are updated, one per side.
						_team_ai_ary[i].Update();
					}

					//---------------
					// ムーブ
					for (int i = 0; i < _chara_list.Count; i++)
					{
						_chara_list[i].Update_Move(false);
					}

					//---------------
					// ムーブ終了
					_is_first_move = false;

					//---------------
					// 生存時間を加算
					AddSPPoint(false, 1);

					//---------------
					// 触発系イベント
					for (int i = 0; i < _chara_list.Count; i++)
					{
						if (IsEventPerformer(_chara_list[i]))
						{
							continue;
						}
						_chara_list[i].Update_InterruptEvent();
						if (IsEvent())
						{
							break;
						}
					}
					if (IsEvent())
					{
						break;
					}

					//---------------
					// イベント(CPUのみ)
					update_event_check();
					if (IsEvent())
					{
						break;
					}

					//---------------
					// ウエイト

					_move_cnt += (1.0f * GetGameSpeedRate());
					// Each frame adds the game speed rate. At rate 1 the phase lasts 60 frames; at
					// rate 1.5 it lasts 40 frames.
					if (_move_cnt >= 60.0f)
					{
						is_dribble_no_hit = true;
						break;
					}

					yield return null;
				}

				//----------------------
				// ボールが誰にも当たらなかったらフラグを立てる
				if (is_dribble_no_hit)
				{
					// Only when the budget ran out with no event, and a dribble demo exists, is
					// the action-point node of the sys_dribble_joint_run command run against that
					// demo.
					if (_joint_demo != null)
					{
						DemoCmdData command_data = _demo_data_mgr.GetDemoCommandData("sys_dribble_joint_run");
						if (command_data != null)
						{
							DemoNodeBase sys_dribble_run_demo_node = command_data.GetFindDemNodeData_forType(DEMO_CMD_TYPE.ACTION_POINT);
							sys_dribble_run_demo_node.Exe(this, _joint_demo);
						}
					}
				}
				SetCharaGaugeDemo_1p(null, STATUS_INDEX.NONE, STATUS_INDEX.NONE);

				// Phase 2 drains the events queued during the movement loop, such as encounters.
				_turn_phase_no = 2;
				yield return StartCoroutine(tmp_EventProc_Coroutine());
				// A goal or forced ending at turn 14 or later ends the half here instead of
				// starting another turn.
				if ((IsForceEndGoal() || IsForceEndFromEvent()) &&
					_turn_cnt >= 14)
				{
					// シュート終了扱いなら試合終了です
					break;
				}
			}

			//----------------------
			// 試合終了処理
			//----------------------
			List<SSPUnit> work_ssp_list = new List<SSPUnit>();
			LeagueDemoPlayer end_demo = null;
			// A tie at the end of the second half leads to the shoot-out; every other case plays
			// an end-of-half demo in the else branch.
			if (_is_second_half && _score_1p == _score_2p)
			{
				//---------
				// リーグPK戦
				//---------
				_game_speed_obj.SetActive(false);

				// 試合終了
				PlayLeagueSe_Rand(new string[]{
						"end_2nd_03",
					});

				// 終了前に同点になってることがあるので先にシュート戦やっちゃいます
				end_demo = tmp_PlayEndScoreDemo(
					"game_end_pk",
					"call04",
					false,
					ref work_ssp_list);
				// The SSP units added to work_ssp_list by tmp_PlayEndScoreDemo stay on screen
				// until this demo ends, and are deleted only afterwards.
				while (!end_demo.IsEnd())
				{
					yield return null;
				}
				ClearNowDemo(false);

				// SSP削除
				for (int i = 0; i < work_ssp_list.Count; i++)
				{
					work_ssp_list[i].Delete();
				}

				// ロードパネルを開始
				GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
				// The loading panel covers both the shoot-out dialog's initialisation and the HTTP
				// loads started around it.
				game_mgr.StartLoadingPanel();

				// ゲームデータのロードやチームデータの確定
				SetScore(false);

				// メイン部分は全部非表示
				SetActive_MainUI(false);
				_battle_ui.SetActive(false);
				_skill_ui.SetActive(false);

				// PK戦の情報と各カットの情報をセットアップして開始
				GameObject obj_pk = Instantiate(Resources.Load("League/DialogPK2")) as GameObject;
				obj_pk.transform.localPosition = Vector3.zero;
				_pk_manager = obj_pk.GetComponent<PKManager>();
				_pk_manager.Init(this, true);
				// PKManager.Init finishes over later frames, so tmp_EndSecondHalfGame is called
				// only once init_flg is set.
				while (!_pk_manager.init_flg)
				{
					yield return null;
				}
				tmp_EndSecondHalfGame();

				// ロード終わり待ち
				while (!_http_loader.IsCmpAll())
				{
					yield return null;
				}

				// ロード終わったらデータを取得する
				Dictionary<string, object> league_result_data = _http_loader.GetResponceData("LeagueGame2");
				League.StdLeagueResult.SetLeagueResultDBData(league_result_data);

				// ロードパネルを閉じる
				game_mgr.EndLoadingPanel();

				// シュート戦開始
				PKManager.ResultData[] result_data = _pk_manager.GetResultData();
				// The index walks the shoot-out entries in order, one kick each.
				int i_result_data = 0;
				while (true)
				{
					//----
					// シュートを始める
					PushEvent(new EventNode_PKStart(_pk_manager, result_data[i_result_data]),
						0,
						result_data[i_result_data]._kicker,
						new Chara[] { result_data[i_result_data]._keeper });
					yield return null;

					//----
					// シュート演出の前までの処理を実行
					_pk_manager.SetKickerParam(true, i_result_data);
					// Kicker parameters are set for the current index before the pre-kick events
					// run, and cleared with -1 once they finish.
					yield return StartCoroutine(tmp_PKEventProc_Coroutine());
					if (_pk_manager.skip_flg)
					{
						break;
					}
					_pk_manager.SetKickerParam(false, -1);

					//----
					// シュートの演出自体を実行
					PushEvent(new EventNode_PKMain(result_data[i_result_data]), 0,
						result_data[i_result_data]._kicker,
						new Chara[] { result_data[i_result_data]._keeper });
					yield return StartCoroutine(tmp_PKEventProc_Coroutine());
					if (_pk_manager.skip_flg)
					{
						break;
					}

					//----
					// シュート演出をスキップし、次のデータがない場合は終了
					i_result_data++;
					// After the last kick the loop ends with the index equal to the array length,
					// and that value is later passed to SetResultLog.
					if (i_result_data >= result_data.Length)
					{
						break;
					}

					//----
					// 次のシュートに向けての動作を行いつつ、次のシュートに向けて初期化する
					PushEvent(new EventNode_PKInterval(_pk_manager, i_result_data), 0,
						result_data[i_result_data - 1]._kicker,
						new Chara[] { result_data[i_result_data]._kicker });
					// The interval event queued above is owned by the previous kicker and lists
					// the next kicker. An extra frame passes before its events are drained.
					yield return null;
					yield return StartCoroutine(tmp_PKEventProc_Coroutine());
					if (_pk_manager.skip_flg)
					{
						break;
					}
				}

				// ディレイでスキップしたときは処理が続いてしまうので、その判定をして処理を抜ける
				if (_pk_manager.skip_flg)
				{
					// After a skip, this coroutine ends without the result display or the scene
					// change.
					yield break;
				}

				// スキップボタンを非表示にする
				_pk_manager.SetActiveSkipButton(false);

				// 表示デモを行う
				GameObject src_obj = GetSSP_Obj("display_kmfbk");
				SSPUnit ssp_unit = new SSPUnit();
				ssp_unit.SeGroup = SE_GROUP;
				ssp_unit.LoadFile_fromResourceObj(src_obj);
				ssp_unit.SetTextureAll(GetDemoCoreTextureAry());
				ssp_unit._obj.transform.position = Vector3.zero;
				ssp_unit.SetPos_Z(-2.0f);
				ssp_unit.AnimationPlay(0, 0, -1, GetGameSpeedRate());

				//----
				// 勝敗別にデモを行う
				GameObject text_ssp_obj;
				// The player wins when result is 0 with first_player set, or when result is 1 with
				// first_player clear; every other combination is shown as a loss.
				if (_pk_manager.result == 0 && _pk_manager.first_player == true ||
					_pk_manager.result == 1 && _pk_manager.first_player == false)
				{
					// 勝ち
					text_ssp_obj = GetSSP_Obj("pk_call01");
					PlaySe("se_5046", SE_GROUP, false);
				}
				else
				{
					// 負け
					text_ssp_obj = GetSSP_Obj("pk_call02");
					PlaySe("se_5047", SE_GROUP, false);
				}
				SSPUnit text_ssp_unit = new SSPUnit();
				text_ssp_unit.SeGroup = SE_GROUP;
				text_ssp_unit.LoadFile_fromResourceObj(text_ssp_obj);
				text_ssp_unit._obj.transform.position = Vector3.zero;
				text_ssp_unit.SetTextureAll(GetDemoPKCoreTextureAry());
				LeagueDemoPlayer.SetCoreTexture(text_ssp_unit, this);
				text_ssp_unit.SetPos_Z(-2.0f);
				text_ssp_unit.AnimationPlay(0, 1, -1, GetGameSpeedRate());

				// シュート結果の記録をリーグ戦に保存する
				_pk_manager.SetResultLog(true, true, i_result_data);

				// 解説者の演出を消す
				foreach (GameObject obj in _commentary_obj)
				{
					// Each commentary object is hidden before the three-second result display.
					obj.SetActive(false);
				}

				// 結果画面
				yield return new WaitForSeconds(3.0f);
				ClearNowDemo(false);
				ssp_unit.Delete();
				text_ssp_unit.Delete();
			}
			else
			{
				// Only the second half uses the display_kmfbk overlay (is_kfbk); the first half
				// ends with game_first_end and call03.
				bool is_kfbk = false;
				string sub_text_ssp_name;
				string main_demo_name;

				// 決着が付かない場合
				if (_is_second_half)
				{
					// The second-half text follows the score: call01 when the scores match or 1P
					// leads, and call02 when 2P leads.
					if (GetScore1P() == _score_2p)
					{
						// 共旋
						sub_text_ssp_name = "call01";
					}
					else if (_score_1p > _score_2p)
					{
						PlayLeagueSe_Rand(new string[]{
								"end_2nd_00",
								"end_2nd_01",
								"end_2nd_02",
							});
						// アトランタ君の勝利
						sub_text_ssp_name = "call01";
					}
					else
					{
						PlayLeagueSe_Rand(new string[]{
								"end_2nd_04",
							});
						// ユーザーの勝利
						sub_text_ssp_name = "call02";
					}
					main_demo_name = "game_end";
					is_kfbk = true;
				}
				else
				{
					PlayLeagueSe_Rand(new string[]{
							"end_1st_00",
						});
					// 前半線静止画
					sub_text_ssp_name = "call03";
					main_demo_name = "game_first_end";
				}

				// A fresh list collects the SSP units created for the end demo, so they can be
				// deleted once it has finished.
				work_ssp_list = new List<SSPUnit>();
				end_demo = tmp_PlayEndScoreDemo(
					main_demo_name,
					sub_text_ssp_name,
					is_kfbk,
					ref work_ssp_list);
				while (!end_demo.IsEnd())
				{
					yield return null;
				}
				ClearNowDemo(false);

				// SSP削除
				for (int i = 0; i < work_ssp_list.Count; i++)
				{
					work_ssp_list[i].Delete();
				}
			}

			// シーンをスキップするかどうかの表示
			if (IsHalfTimeSkipDlg())
			{
				// When the half-time dialog applies, the coroutine handles the scene change
				// itself; otherwise the change happens at once.
				_member_change.Off();
				yield return StartCoroutine(StartGotoNextScene_Coroutine());
			}
			else
			{
				GotoNextScene();
			}
		}

		/// <summary>
		/// リーグ情報を取得して、ハーフタイム直行のダイアログを表示するかどうかの判定を行う
		/// </summary>
		private bool IsHalfTimeSkipDlg()
		{
			// 後半は表示しない
			GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
			// From the second half on, the dialog is never offered.
			if (_is_second_half)
			{
				return false;
			}

			// チュートリアルが残っている場合は表示しない
			if (SceneTutorialManager.GetInstance().IsSceneHaveTutorial_fromSceneName("league_game_halftime"))
			{
				// A tutorial still pending for the half-time scene suppresses the dialog;
				// otherwise the saved option decides.
				return false;
			}

			// オプション設定値にしたがって出す
			return game_mgr.Loacl_data._league_is_half_time_wnd;
		}

		/// <summary>
		/// ハーフタイム直行画面を表示し、指定時間が経過したらハーフタイム直行、または通常通り遷移する
		/// </summary>
		private IEnumerator StartGotoNextScene_Coroutine()
		{
			// 表示されているダイアログを取得し、ボタンやテキストなどの処理
			GameObject dlg = Common.GetFindGameObj_formPath(_ui_item, "HalfTimeSkipDlg");
			// The close button, OK button and countdown text are found by fixed paths under the
			// dialog.
			GameObject close_obj = Common.GetFindGameObj_formPath(dlg, "Window/Dialog/Dialog0/Dialog/ButtonClose");
			GameObject btn_ok = Common.GetFindGameObj_formPath(dlg, "Window/Dialog/Dialog0/Dialog/btn_ok");
			TextUnit time_limit_text = Common.GetFindGameObj_formPath(dlg, "Window/Dialog/Dialog0/Dialog/text_time").GetComponent<TextUnit>();
			
			// ループ処理用の定義
			GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
			bool is_loop = true;
			// Skipping half time is the default. It stays set when the timer runs out or the close
			// button is pressed, and only the OK button clears it.
			_is_halftime_skip = true;

			// 閉じるボタンが押されたらループを終了し、ハーフタイム直行
			{ 
				ButtonAction btn_act = close_obj.GetComponent<ButtonAction>();
				btn_act.SetActionFunction(
					delegate
					{
						is_loop = false;
						dlg.SetActive(false);
					});
			}

			// OKボタンが押されたらループを終了し、ハーフタイム直行しない
			{ 
				ButtonAction btn_act = btn_ok.GetComponent<ButtonAction>();
				btn_act.SetActionFunction(
					delegate
					{
						is_loop = false;
						_is_halftime_skip = false;
						dlg.SetActive(false);
					});
			}
			
			// ダイアログを表示
			dlg.SetActive(true);
			// The limit is counted in frames at 30 per configured second. With a setting of 5, cnt
			// starts at 150, and after the first frame 149/30+1 shows 5 seconds.
			int cnt = game_mgr.Loacl_data._league_half_time_wnd_time * 30;
			while (is_loop)
			{
				cnt--;
				if (cnt <= 0)
				{
					break;
				}

				// テキスト表示
				time_limit_text.SetText("あと:" + ((cnt/30)+1) +"秒");
				yield return null;
			}
			// Whether the loop ended by button or by timeout, the dialog is hidden and
			// GotoNextScene uses the current _is_halftime_skip.
			dlg.SetActive(false);
			GotoNextScene();

			yield return null;
		}

		/// <summary>
		/// 次のシーンへ飛ばす処理
		/// </summary>
		public void GotoNextScene()
		{
			//----------------------
			// シーンを遷移させる
			//----------------------
			if (_is_second_half)
			{
				// 試合終了
				GameLib.GameMgr.GetInstance().SetLeagueState(5);	// 5:結果待ち (map.Def.State).
				// The second half always goes to the result scene. After the first half,
				// _is_halftime_skip sends play straight back into the match scene; otherwise it
				// goes to the half-time scene.
				FadeManager.Instance.LoadLevel("league2_result", 0.2f, -0.2f);
			}
			else if (_is_halftime_skip)
			{
				FadeManager.Instance.LoadLevel("league_game2", 0.2f, -0.2f);
			}
			else
			{
				FadeManager.Instance.LoadLevel("league_game_halftime", 0.2f, -0.2f);
			}
		}

		/// <summary>
		/// スコアの終了デモの再生
		/// </summary>
		private LeagueDemoPlayer tmp_PlayEndScoreDemo(
			string main_demo_name,
			string text_ssp_name,
			bool is_kfbk,
			ref List<SSPUnit> ssp_list)
		{
			//---------
			// メインデモ
			LeagueDemoPlayer end_demo = new LeagueDemoPlayer();
			// The end demo is never mirrored, unlike the in-play demos that use IsDemoRev.
			end_demo.Startup(this, _debug_panel_obj);
			end_demo.Setup(
				main_demo_name,
				false,
				"middle",
				20,
				gameObject.layer);
			PlayDemo(end_demo);

			// Each SSP unit created here is appended to ssp_list, and the caller deletes them
			// after the returned demo ends.
			if (is_kfbk)
			{
				// 表示デモを行う
				GameObject src_obj = GetSSP_Obj("display_kmfbk");
				SSPUnit ssp_unit = new SSPUnit();
				ssp_unit.SeGroup = SE_GROUP;
				ssp_unit.LoadFile_fromResourceObj(src_obj);
				ssp_unit.SetTextureAll(_demo_core_tex_ary);
				ssp_unit._obj.transform.position = Vector3.zero;
				ssp_unit.SetPos_Z(-2.0f);
				ssp_unit.AnimationPlay(0, 0, -1, GetGameSpeedRate());
				ssp_list.Add(ssp_unit);
			}

			//---------
			// リザルトのテキスト表示
			GameObject text_ssp_obj = GetSSP_Obj(text_ssp_name);
			SSPUnit text_ssp_unit = new SSPUnit();
			text_ssp_unit.SeGroup = SE_GROUP;
			text_ssp_unit.LoadFile_fromResourceObj(text_ssp_obj);
			text_ssp_unit._obj.transform.position = Vector3.zero;
			text_ssp_unit.SetTextureAll(_demo_core_tex_ary);
			text_ssp_unit.SetPos_Z(-2.0f);
			text_ssp_unit.AnimationPlay(0, 1, -1, GetGameSpeedRate());
			ssp_list.Add(text_ssp_unit);

			// The score is set only after the demo and overlays have started.
			SetScore(true);
			return end_demo;
		}

		/// <summary>
		/// チュートリアルモードか
		/// </summary>
		public bool IsTutorial()
		{
			return _is_tutorial_mode;
		}

		/// <summary>
		/// Waits for the left mouse button to be released, then yields one more frame before
		/// finishing.
		/// </summary>
		private IEnumerator tmp_WaitKey_Coroutine()
		{
			while (true)
			{
				if (Input.GetMouseButtonUp(0))
				{
					break;
				}

				yield return null;
			}
			yield return null;
		}

		/// <summary>
		/// プレッシャーチェック
		/// </summary>
		protected void update_pressure_check()
		{
			// Without a ball holder nothing changes, so pressure flags from the previous frame
			// stay as they were.
			Ball ball = GetBall();
			Chara ball_chara = GetBallChara();
			if (ball_chara == null)
			{
				return;
			}

			Chara[] target_ary = GetTargetTeamAry(ball_chara);

			// いったん全員ふりこ
			for (int i = 0; i < _chara_list.Count; i++)
			{
				// Every character's flag is cleared first, so at most the ball holder ends up
				// under pressure this frame.
				_chara_list[i].SetPressure(false);
			}

			// ふりこだといない判定にしたりする
			for (int i = 0; i < target_ary.Length; i++)
			{
				Chara chara = target_ary[i];

				// アクション中以外は無視する
				if (!chara.IsAction())
				{
					continue;
				}

				//----------
				// ボールの中心がすっぽり入ってたら引っかかってる判定にする
				if (Common.IsHitCircle2Circle(ball_chara._pos, 20.0f, chara._pos, 20.0f))
				{
					// プレッシャー
					ball_chara.SetPressure(true);
					// One opponent in action within the two 20-unit circles is enough; the search
					// stops at the first hit.
					break;
				}
			}
		}

		/// <summary>
		/// Builds debug text: the first five of each team go to one label and the rest to a second,
		/// so each array needs at least five entries.
		/// </summary>
		private void UpdateStatus()
		{
			Chara[] player_ary = GetPlayerAry();
			string str = string.Empty;
			for (int i = 0; i < 5; i++)
			{
				str += player_ary[i].GetText() + "\n";
			}
			_status1.SetText(str);
			str = string.Empty;

			for (int i = 5; i < player_ary.Length; i++)
			{
				str += player_ary[i].GetText() + "\n";
			}
			_status2.SetText(str);

			Chara[] enemy_ary = GetEnemyAry();
			str = string.Empty;
			for (int i = 0; i < 5; i++)
			{
				str += enemy_ary[i].GetText() + "\n";
			}
			_status3.SetText(str);

			str = string.Empty;
			for (int i = 5; i < enemy_ary.Length; i++)
			{
				str += enemy_ary[i].GetText() + "\n";
			}
			_status4.SetText(str);
		}

		/// <summary>イベントチェック</summary>
		protected void update_event_check()
		{
			// Encounter checks and the separation pass run only while someone holds the ball.
			Ball ball = GetBall();
			Chara ball_chara = GetBallChara();
			Chara pass_chara = null;
			if (ball_chara == null)
			{
				return;
			}

			// エンカウント
			tmp_encount_chara();

			// バウンディングボードの位置調整
			UpdateCharaBoundingPos();
		}

		/// <summary>触発エンカウント計算</summary>
		protected void tmp_encount_chara()
		{
			Ball ball = GetBall();
			Chara ball_chara = GetBallChara();
			if (ball_chara == null)
			{
				return;
			}

			//--------------------
			// キーパリングかどうかのテスト
			Chara ball_chara2 = GetBallChara();
			List<Chara> front_list;
			List<Chara> back_list;
			tmp_GetCharaHit(ball_chara2, out front_list, out back_list);
			// With no opponent touching the holder, no encounter event is queued.
			if (front_list.Count <= 0 &&
				back_list.Count <= 0)
			{
				return;
			}

			// 数の多い方を取る
			List<Chara> source_list;
			bool is_back = false;
			// The front list wins only when it is strictly larger; on equal counts the back list
			// and EncountBack are used.
			if (front_list.Count > back_list.Count)
			{
				// アクション方向優先
				source_list = front_list;
			}
			else
			{
				source_list = back_list;
				is_back = true;
			}

			// まずは当たり判定用のリストを作成する
			if (source_list.Count >= 3)
			{
				// 3人も当ったら絞る
				for (int i = 3; i < 100; i++)
				{
					// The last entries are removed until at most three remain. For example, five
					// contacts shrink to four and then three, and the loop stops.
					source_list.RemoveAt(source_list.Count - 1);
					if (source_list.Count <= 3)
					{
						break;
					}
				}
			}

			// 向きとの簡易法線
			if (is_back)
			{
				// Only one encounter event is pushed per call, listing the chosen contacts as
				// participants.
				PushEvent(new EventNode_EncountBack(), 0, ball_chara2, source_list.ToArray());
			}
			else
			{
				PushEvent(new EventNode_Encount(), 0, ball_chara2, source_list.ToArray());
			}
		}
		/// <summary>
		/// Splits the opponents touching the ball holder into those in front of it and those
		/// behind, based on the holder's facing.
		/// </summary>
		private void tmp_GetCharaHit(Chara ball_chara, out List<Chara> front_list, out List<Chara> back_list)
		{
			Chara[] target_ary = GetTargetTeamAry(ball_chara);
			front_list = new List<Chara>();
			back_list = new List<Chara>();


			// キーパーは除外
			if (ball_chara.IsKeeper())
			{
				// A keeper holding the ball produces empty lists, so no encounter is raised.
				return;
			}

			// まずは当たり判定用のリストを作成する
			for (int i = 0; i < target_ary.Length; i++)
			{
				Chara chara = target_ary[i];

				// フリーズ中はスルーするー
				if (chara.IsFreeze())
				{
					continue;
				}
				// 自分以外が引っかかる
				if (chara.IsKeeper())
				{
					continue;
				}

				// ボールの中心がすっぽり入ってたら引っかかってる判定にする
				if (Common.IsHitCircle2Circle(ball_chara._pos, 20.0f, chara._pos, chara.GetBtlHitRadius()))
				{
					// 向きとの簡易法線
					Vector2 front_dir = ball_chara.GetDir();
					Vector2 front_to_chara_pos = chara._pos - ball_chara._pos;
					// The dot product of the facing direction and the offset to the opponent is
					// positive only when the opponent is ahead. A value of zero, directly to the
					// side, counts as behind.
					float dot = Vector2.Dot(front_dir, front_to_chara_pos);
					if (dot > 0)
					{
						// アクション方向優先
						front_list.Add(chara);
					}
					else
					{
						back_list.Add(chara);
					}
				}
			}
		}

		/// <summary>コマンドにより一度カーソルキャラの座標を移動させる</summary>
		public void UpdateCharaBoundingPos()
		{
			// Every ordered pair of non-ball characters is separated, moving the second one out of
			// the first's 20-unit circle. Keepers are never moved but still push others. Pairs are
			// handled in list order, so a later move can bring characters back into contact.
			for (int i = 0; i < _chara_list.Count; i++)
			{
				Chara is_chara = _chara_list[i];
				for (int j = 0; j < _chara_list.Count; j++)
				{
					Chara j_chara = _chara_list[j];
					if (is_chara == j_chara)
					{
						continue;
					}

					// キーパー以外が対象です
					if (j_chara.IsKeeper())
					{
						continue;
					}
					// ボールは対象外
					if (is_chara.IsBall() || j_chara.IsBall())
					{
						continue;
					}

					// Only j_chara moves; is_chara keeps its position for this pair.
					Vector2 cal_pos = Common.GetCalcHitCicleRebellion(j_chara._pos, 20.0f, is_chara._pos, 20.0f);
					j_chara.SetPos(cal_pos);
				}
			}
		}
		/// <summary>
		/// Lays out both teams like ResetTeamPos, but chooses the two kickers by current distance
		/// to the spot, gives the ball to the first, and returns the pair. The kickers are exempt
		/// from the forward shift and the push-out.
		/// </summary>
		public Chara[] ResetTeamPos_old(bool is_enemy_start)
		{
			Chara[] team_ary;
			FormationData[] form_pos_data_ary;
			Chara[] src_start_formation = new Chara[2];
			// The enemy formation is requested with the attack direction inverted, so the two
			// teams face opposite goals.
			form_pos_data_ary = GetFormationPosAry_Test(IsAtkRight(), false);
			team_ary = GetPlayerAry();
			for (int i = 0; i < team_ary.Length; i++)
			{
				Chara chara = team_ary[i];
				chara.Reset();
				chara.SetFormationPosData(form_pos_data_ary[i]);
			}

			// 逆でないといけません
			form_pos_data_ary = GetFormationPosAry_Test(!IsAtkRight(), true);
			team_ary = GetEnemyAry();
			for (int i = 0; i < team_ary.Length; i++)
			{
				Chara enemy = team_ary[i];
				enemy.Reset();
				enemy.SetFormationPosData(form_pos_data_ary[i]);
			}

			// 配置決め
			Chara[] target_ary;
			if (is_enemy_start)
			{
				target_ary = GetEnemyAry();
			}
			else
			{
				target_ary = GetPlayerAry();
			}

			// キックオフで配置がつまらないので、現在位置指定年にしておく
			Vector2 ball_start_pos = new Vector2(525.0f, 340.0f);

			// ボールをセットする
			Chara first_chara = GetFind_NearChara_Pos(ball_start_pos, is_enemy_start, new Chara[] { });
			// The second search excludes the first kicker, so two different characters are
			// returned.
			Chara second_chara = GetFind_NearChara_Pos(ball_start_pos, is_enemy_start, new Chara[] { first_chara });
			SetBallChara(first_chara);
			src_start_formation[0] = first_chara;
			src_start_formation[1] = second_chara;
			first_chara.SetPos(ball_start_pos);
			second_chara.SetPos(ball_start_pos.x, ball_start_pos.y + 50.0f);

			for (int i = 0; i < target_ary.Length; i++)
			{
				Chara chara = target_ary[i];
				if (chara.GetPositionCategory() == POSITION_CATEGORY.GK)
				{
					continue;
				}
				if (first_chara == chara)
				{
					continue;
				}
				if (second_chara == chara)
				{
					continue;
				}
				// Non-keepers other than the two kickers move 150 units toward their goal
				// direction.
				chara._pos.x += chara.GetGoalDir_X(150.0f);
			}

			//-------------
			// チームがバラバラにならないように適当に押し出す
			for (int i = 0; i < target_ary.Length; i++)
			{
				Chara chara = target_ary[i];

				//-------------
				// 移動させる
				if (target_ary[0].GetGoalDir_X(1.0f) > 0.0f)
				{
					// The first member's goal direction decides which half is the team's own.
					// Anyone on or past the spot's x is pulled back to 10 units short of it.
					if (chara._pos.x >= ball_start_pos.x)
					{
						chara._pos.x = ball_start_pos.x - 10.0f;
					}
				}
				else
				{
					if (chara._pos.x < ball_start_pos.x)
					{
						chara._pos.x = ball_start_pos.x + 10.0f;
					}
				}
			}

			//-------------
			// ボールの周囲の何かはどいて下さい
			for (int i = 0; i < _chara_list.Count; i++)
			{
				Chara chara = _chara_list[i];
				if (first_chara == chara)
				{
					continue;
				}
				if (second_chara == chara)
				{
					continue;
				}

				// Everyone but the kickers is pushed outside a 100-unit circle around the spot.
				Vector2 move_pos = Common.GetCalcHitCicleRebellion(chara._pos, 20.0f, ball_start_pos, 100.0f);
				chara._pos = move_pos;
			}

			return src_start_formation;
		}

		/// <summary>チームフォーメーションを再構成し、キックオフするキャラを決定する。</summary>
		public void ResetTeamPos(bool is_enemy_start)
		{
			Chara[] team_ary;
			FormationData[] form_pos_data_ary;
			Chara[] src_start_formation = new Chara[2];
			// Each character is reset and given its formation entry by array index, so the
			// formation array needs at least as many entries as the team.
			form_pos_data_ary = GetFormationPosAry_Test(IsAtkRight(), false);
			team_ary = GetPlayerAry();
			for (int i = 0; i < team_ary.Length; i++)
			{
				Chara chara = team_ary[i];
				chara.Reset();
				chara.SetFormationPosData(form_pos_data_ary[i]);
			}

			// 逆でないといけません
			form_pos_data_ary = GetFormationPosAry_Test(!IsAtkRight(), true);
			team_ary = GetEnemyAry();
			for (int i = 0; i < team_ary.Length; i++)
			{
				Chara enemy = team_ary[i];
				enemy.Reset();
				enemy.SetFormationPosData(form_pos_data_ary[i]);
			}

			// 配置決め
			Chara[] target_ary;
			if (is_enemy_start)
			{
				target_ary = GetEnemyAry();
			}
			else
			{
				target_ary = GetPlayerAry();
			}
			
			for (int i = 0; i < target_ary.Length; i++)
			{
				Chara chara = target_ary[i];
				if (chara.GetPositionCategory() == POSITION_CATEGORY.GK)
				{
					continue;
				}
				// Only the kicking team's non-keepers shift 150 units in their goal direction.
				chara._pos.x += chara.GetGoalDir_X(150.0f);
			}

			//-------------
			// チームがバラバラにならないように適当に押し出す
			// キックオフで配置がつまらないので、現在位置指定年にしておく
			Vector2 ball_start_pos = new Vector2(525.0f, 340.0f);

			// Characters that have crossed the spot's x on their team's attacking side are set 10
			// units short of it. For example, with a positive goal direction an x of 600 becomes
			// 515.
			for (int i = 0; i < target_ary.Length; i++)
			{
				Chara chara = target_ary[i];

				//-------------
				// 移動させる
				if (target_ary[0].GetGoalDir_X(1.0f) > 0.0f)
				{
					if (chara._pos.x >= ball_start_pos.x)
					{
						chara._pos.x = ball_start_pos.x - 10.0f;
					}
				}
				else
				{
					if (chara._pos.x < ball_start_pos.x)
					{
						chara._pos.x = ball_start_pos.x + 10.0f;
					}
				}
			}

			//-------------
			// ボールの周囲の何かはどいて下さい
			for (int i = 0; i < _chara_list.Count; i++)
			{
				Chara chara = _chara_list[i];

				// Unlike ResetTeamPos_old, every character is pushed out of the 100-unit circle;
				// the caller places the kickers afterwards.
				Vector2 move_pos = Common.GetCalcHitCicleRebellion(chara._pos, 20.0f, ball_start_pos, 100.0f);
				chara._pos = move_pos;
			}

			// A final separation pass removes overlaps caused by the clamping and the push-out.
			UpdateCharaBoundingPos();
		}

		/// <summary>キックオフ開始する2体を探す</summary>
		public Chara[] GetKickOffCharaAry(bool is_enemy_team)
		{
			Chara[] kickoff_chara = new Chara[2];

			// キックオフの位置
			if (IsTutorial())
			{
				// In tutorial mode the kickers are always elements 10 and 9 of the player array,
				// whatever is_enemy_team says.
				kickoff_chara[0] = _player_ary[10];
				kickoff_chara[1] = _player_ary[9];
			}
			else
			{
				Vector2 ball_start_pos = new Vector2(525.0f, 340.0f);
				// The kickers are the two team members whose formation positions lie nearest the
				// spot, with the first excluded from the second search.
				kickoff_chara[0] = GetFind_NearChara_FormationPos(ball_start_pos, is_enemy_team, new Chara[] { });
				kickoff_chara[1] = GetFind_NearChara_FormationPos(ball_start_pos, is_enemy_team, new Chara[] { kickoff_chara[0] });
			}
			return kickoff_chara;
		}


		/// <summary> 味方リストを返す </summary>
		public Chara[] GetPlayerAry() { return _player_ary; }
		/// <summary> 敵リストを返す </summary>
		public Chara[] GetEnemyAry() { return _enemy_ary; }
		/// <summary> 全員リストを返す </summary>
		public Chara[] GetAllPlayerAry() { return _all_player_ary; }

		/// <summary>キャラの配置を整理する</summary>
		public void RecreateCharaPosition()
		{
			//--- 味方の配列を再度作りだす
			_player_ary = CreatePlayingPlayerAry();
			// キャラリストの更新
			for (int i = 0; i < 11; i++)
			{
				// The first 11 entries of _chara_list mirror the player array; entries 11 to 21
				// mirror the enemy array.
				_chara_list[i] = _player_ary[i];
			}

			//--- 敵も再度作りだす
			_enemy_ary = CreatePlayingEnemyAry();
			// キャラリストの更新
			for (int i = 0; i < 11; i++)
			{
				_chara_list[i + 11] = _enemy_ary[i];
			}

			//--- 全員のポジションによって対象のキャラクターを再設定する
			for (int i = 0; i < _player_ary.Length; i++)
			{
				// Once both arrays are rebuilt, every field character refreshes the characters it
				// is involved with for its new position.
				_player_ary[i].UpdateInvolved_WithPositonChanage();
			}
			for (int i = 0; i < _enemy_ary.Length; i++)
			{
				_enemy_ary[i].UpdateInvolved_WithPositonChanage();
			}
		}

		/// <summary>プレイヤーのキャラ配列を作りだす</summary>
		private Chara[] CreatePlayingPlayerAry()
		{
			Chara[] change_player_ary = new Chara[11];
			for (int i = 0; i < 11; i++)
			{
				foreach (Player player in _all_player_ary)
				{
					if (i == player.member_index)
					{
						// Slot i takes the first member whose member_index equals i; a slot with
						// no match stays null.
						change_player_ary[i] = player;
						break;
					}
				}
			}

			return change_player_ary;
		}

		/// <summary>敵のキャラ配列を作りだす</summary>
		private Chara[] CreatePlayingEnemyAry()
		{
			Chara[] change_enemy_ary = new Chara[11];
			for (int i = 0; i < 11; i++)
			{
				foreach (Enemy enemy in _all_enemy_ary)
				{
					if (i == enemy.member_index)
					{
						change_enemy_ary[i] = enemy;
						break;
					}
				}
			}

			return change_enemy_ary;
		}

		/// <summary> ベース配列のグローバルマンIDからメンバー配列の添え字を返す </summary>
		private int GetAllPlayerAryIndex(string a_global_man_id)
		{
			for (int i = 0; i < _all_player_ary.Length; i++)
			{
				if (_all_player_ary[i].GetGlobalManId() == a_global_man_id)
				{
					return i;
				}
			}

			// Returns -1 when no entry has the given global ID.
			return -1;
		}

		// ベンチ→フィールド選手のLeagueGame2における、ベース配列のキャラデータを取得する
		public Chara GetPlayerBenchToField(MemberChange.ChangeData a_data)
		{
			foreach (Player player in _all_player_ary)
			{
				// Bench members sit 11 positions above the bench index, so bench index 2 matches
				// member_index 13.
				if (a_data._index + 11 == player.member_index)
				{
					return player;
				}
			}

			return null;
		}

		// フィールド→ベンチ選手のLeagueGame2における、ベース配列のキャラデータを取得する
		public Chara GetPlayerFieldToBench(MemberChange.ChangeData a_data)
		{
			foreach (Player player in _all_player_ary)
			{
				if (a_data._field_index == player.member_index)
				{
					return player;
				}
			}

			return null;
		}

		/// <summary>charaから見た相手チームのcharaリストを返す</summary>
		public Chara[] GetTargetTeamAry(Chara chara)
		{
			// Characters are split only by IsEnemy, so any non-enemy character counts as a player.
			if (chara.IsEnemy())
			{
				return GetPlayerAry();
			}
			return GetEnemyAry();
		}

		/// <summary>charaから見た自分のチームのcharaリストを返す</summary>
		public Chara[] GetMyTeamAry(Chara chara)
		{
			if (chara.IsEnemy())
			{
				return GetEnemyAry();
			}
			return GetPlayerAry();
		}

		/// <summary>ボール持ちCHARAを返す</summary>
		public Chara GetBallChara()
		{
			// The holder is the ball's parent, so this returns null while nobody has the ball.
			return _ball._parent;
		}

		/// <summary>ボールをチェックする(サーチ用ね)</summary>
		public Ball GetBall()
		{
			return _ball;
		}

		/// <summary>ボールをチェックする(サーチ用ね)</summary>
		public Vector3 GetBallPos()
		{
			return _ball.GetPos();
		}
		
		/// <summary>ボールを持ってる方が生存価値が上がる</summary>
		public bool IsTeamAdvantage(Chara chara)
		{
			if (IsTeamBall(chara) && IsBallTargetField(chara))
			{
				return true;
			}
			return true;
		}
		/// <summary>ボールを持ってる方が多分有利な指標</summary>
		public float GetTeamAdvantageVal(Chara chara)
		{
			Vector2 ball_pos = GetBallPos();
			float result = 0.0f;
			// The ball's x is scaled by 1050 and flipped for the opposite direction. With the ball
			// at x 210, a team whose goal direction is non-negative gets 0.2 and the other team
			// gets 0.8.
			if (chara.GetGoalDir_X(1.0f) >= 0.0f)
			{
				result = ball_pos.x / (350 * 3);
			}
			else
			{
				result = 1.0f - (ball_pos.x / (350 * 3));
			}

			return result;
		}

		/// <summary>フィルター：ポジションカテゴリ</summary>
		public List<Chara> GetFilter_PosCategory(List<Chara> chara_list, POSITION_CATEGORY pos_category)
		{
			// Returns a new list of matching characters in input order, leaving the input
			// unchanged.
			List<Chara> work_chara_list = new List<Chara>();

			for (int i = 0; i < chara_list.Count; i++)
			{
				Chara chara = chara_list[i];
				if (chara.GetPositionCategory() == pos_category)
				{
					work_chara_list.Add(chara);
				}
			}

			return work_chara_list;
		}

		/// <summary>現ターゲット方向に球が向いてるかどうか</summary>
		public bool IsBallTargetField(Chara chara)
		{
			// Uses the ball's current position as the test position.
			return IsBallTargetField_Pos(chara, GetBall().GetPos());
		}
	}
}
