/*
 * Sets up and tears down the league match scene in this partial class. tmp_pre_startup_step2 is a
 * coroutine that builds the helper managers, binds footer UI objects, creates every loaded player
 * and enemy, restores any saved half data, and waits for uniform loading before starting the
 * battle and skill UIs. Startup launches one game-loop coroutine, chosen by tutorial and demo
 * mode. StartEndScene saves local settings and posts a first-half, second-half or ticket-skip
 * request through _http_loader under the key "LeagueGame2". IsEndSceneOK polls that loader and
 * stores the result response. DestoryScene releases assets, and the SSP lookups try several asset
 * sources in turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace LeagueGame2
{
	public partial class LeagueGame2 : CommonManager
	{
		/// <summary>
		/// Steps run in order inside one coroutine. The yield on the uniform-loading coroutine
		/// means BattleUI, SkillUI, the initial strategy and the scoreboard are only set up after
		/// every queued uniform has finished loading.
		/// </summary>
		private IEnumerator tmp_pre_startup_step2()
		{
			_action_select_ui.SetActive(true);

			//スリープしない
			Screen.sleepTimeout = -1;

			// コマンドパネルの初期化
			this._cmd_panel_mgr = new CmdPanelMgr();
			// Each manager is handed this scene object at Startup.
			this._cmd_panel_mgr.Startup(this);

			// コマンドUIの初期化
			this._cmd_ui_mgr = new CmdUIMgr();
			this._cmd_ui_mgr.Startup(this);

			//AI思考開始
			this._team_ai_ary = new TeamAI[2];
			// Exactly two TeamAI instances are created, and each is started with this scene.
			for (int i = 0; i < 2; i ++ )
			{
				this._team_ai_ary[i] = new TeamAI();
				this._team_ai_ary[i].Startup(this);
			}

			//リソース保持のため、最初にPDでもロードしておく
			GameLib.GameAssetMgr asset_mgr = GameLib.GameAssetMgr.GetInstance();
			this._demo_core_tex_ary = asset_mgr.LoadAll_league_ssp_texutre();

			//実況板表示オン
			if (this._commentary_mask_panel != null)
			{
				this._commentary_mask_panel.SetActive(true);
			}

			//実況板キャラ顔画像差し替え
			for (int i = 0; i < this._commentary_chara_id_ary.Length; ++i)
			{
				Sprite nsd_00_sprite = asset_mgr.Load2_chara_league<Sprite>(this._commentary_chara_id_ary[i], "nsd_00");
				GameObject chara_anim_obj = Common.GetFindGameObj_formPath(this._commentary_obj[i], "chara_position/Mask/motion_base/chara");
				chara_anim_obj.GetComponent<SpriteRenderer>().sprite = nsd_00_sprite;
			}

			this._game_speed_obj.Startup(this, this.IsHiSpeedMode());

			//ここでスタンバイにしておかないとデモの時2Pとの判定が....
			this._action_select_ui.SetActive(true);

			//アクションポイントの初期化
			this._action_point_obj.Startup();
			this._action_point_obj.SetActionPoint(0, true);

			// キャラ情報
			for (int i = 0; i < 2; ++i)
			{
				// Object names are built from i + 1, so i = 0 finds "CharaInfo_1p" and i = 1 finds
				// "CharaInfo_2p". _chara_gauge_demo must already have two slots.
				GameObject obj = Common.GetFindGameObj_formPath(this._ui_item, "CharaInfo_" + (i + 1) + "p");
				this._chara_gauge_demo[i] = Common.Add_OR_GetComponent<CharaGauge2>(obj);
				this._chara_gauge_demo[i].Startup(null);  // playerが確定できないので設定できない
			}

			//フィールドマップ
			this._field_map = Common.GetFindGameObj_formPath(this._main_ui, "Footer/FieldMap");
			this._field_map_base = Common.GetFindGameObj_formPath(this._main_ui, "Footer/FieldMap/map_base");
			this._field_map_dot_1p = Common.GetFindGameObj_formPath(this._main_ui, "Footer/FieldMap/map_base/1P");
			this._field_map_dot_2p = Common.GetFindGameObj_formPath(this._main_ui, "Footer/FieldMap/map_base/2P");
			this._field_map_dot_ball = Common.GetFindGameObj_formPath(this._main_ui, "Footer/FieldMap/map_base/Ball");

			//フィールドマップの攻める向き
			this._field_map_strategy_base_R = Common.GetFindGameObj_formPath(this._field_map, "arrow_left");
			// The R fields bind to children of "arrow_left" and the L fields to children of
			// "arrow_right". The "upper" fields take side_left and the "lower" fields take
			// side_right.
			this._field_map_strategy_front_R = Common.GetFindGameObj_formPath(this._field_map, "arrow_left/center");	//中
			this._field_map_strategy_side_R_upper = Common.GetFindGameObj_formPath(this._field_map, "arrow_left/side_left");	//右
			this._field_map_strategy_side_R_lower = Common.GetFindGameObj_formPath(this._field_map, "arrow_left/side_right");	//左
			this._field_map_strategy_base_L = Common.GetFindGameObj_formPath(this._field_map, "arrow_right");
			this._field_map_strategy_front_L = Common.GetFindGameObj_formPath(this._field_map, "arrow_right/center");
			this._field_map_strategy_side_L_upper = Common.GetFindGameObj_formPath(this._field_map, "arrow_right/side_left");
			this._field_map_strategy_side_L_lower = Common.GetFindGameObj_formPath(this._field_map, "arrow_right/side_right");

			//フィールドマップの攻める向きは自動ならば表示しない
			//2013.09.03
			if (this.IsPlayMode_SemiAuto())
			{
				if (this._field_map_strategy_base_L != null)
				{
					this._field_map_strategy_base_L.SetActive(true);
				}
				if (this._field_map_strategy_base_R != null)
				{
					this._field_map_strategy_base_R.SetActive(true);
				}
			}
			else
			{
				if (this._field_map_strategy_base_L != null)
				{
					this._field_map_strategy_base_L.SetActive(false);
				}
				if (this._field_map_strategy_base_R != null)
				{
					this._field_map_strategy_base_R.SetActive(false);
				}
			}

			//スキルリスト
			this._skill_list_panel = Common.GetFindGameObj_formPath(this._main_ui, "SkillList");

			// 時間
			this._scorborad_time_obj = Common.GetFindGameObj_formPath(this._main_ui, "Footer/Scoreboard_time");

			//得点
			this._scorborad_L_obj = Common.GetFindGameObj_formPath(this._main_ui, "Footer/Scoreboard/left");
			this._scorborad_R_obj = Common.GetFindGameObj_formPath(this._main_ui, "Footer/Scoreboard/right");
			// The back colours swap between halves. In the second half the left score shows red
			// and the right shows blue; in the first half the left shows blue and the right shows
			// red.
			if (this._is_second_half)
			{
				Common.GetFindGameObj_formPath(this._scorborad_L_obj, "score_back_red").SetActive(true);
				Common.GetFindGameObj_formPath(this._scorborad_L_obj, "score_back_blue").SetActive(false);
				Common.GetFindGameObj_formPath(this._scorborad_R_obj, "score_back_red").SetActive(false);
				Common.GetFindGameObj_formPath(this._scorborad_R_obj, "score_back_blue").SetActive(true);
			}
			else
			{
				Common.GetFindGameObj_formPath(this._scorborad_L_obj, "score_back_red").SetActive(false);
				Common.GetFindGameObj_formPath(this._scorborad_L_obj, "score_back_blue").SetActive(true);
				Common.GetFindGameObj_formPath(this._scorborad_R_obj, "score_back_red").SetActive(true);
				Common.GetFindGameObj_formPath(this._scorborad_R_obj, "score_back_blue").SetActive(false);
			}

			// ゲージ
			GameObject skill_list_obj = Common.GetFindGameObj_formPath(this._main_ui, "BallList");
			//2013.09.02 パーツの管理を一元化 SkillGaugeがMonoBehaviourからcommonMonoBehaviourへ
			this._sp_gauge = skill_list_obj.AddComponent<SkillGauge>();
			//MonoBehaviourとして用意したので、Startup
			this._sp_gauge.Startup(this);

			//チーム毎のエリア
			this._player_area_ary = new int[11, 7];
			// Both grids are 11 by 7 and start with every cell at zero.
			this._enemy_area_ary = new int[11, 7];

			// ゲームで使う人数
			int member_num = 11;

			// キャラ作成＆初期化
			this._all_enemy_ary = new Enemy[this._load_enemy_data_list.Count];
			this._all_player_ary = new Player[this._load_player_data_list.Count];
			this._enemy_ary = new Enemy[member_num];
			this._player_ary = new Player[member_num];

			this._chara_list = new List<Chara>();

			// ボール作成＆初期化
			this._ball = new Ball();
			this._ball.Startup(this);

			// コマンドの初期化
			this._league_cmd = new LeagueCommand();
			// GameObject.Find only returns active objects, so "command_node" must be active at
			// this point. It is hidden only after LeagueCommand has received it.
			this._command_node_org = GameObject.Find("command_node");
			this._league_cmd.Startup(this, this._command_obj, this._command_node_org);
			this._command_node_org.SetActive(false);

			//SSP用エフェクトテクスチャをロード
			//ブルー側
			this._spTalkEffectBlue = Resources.Load<Texture2D>("League/effect_sptalk_tex/effect_sptalk_blue");
			//ピンク側
			this._spTalkEffectPink = Resources.Load<Texture2D>("League/effect_sptalk_tex/effect_sptalk_pink");

			//イベントリスト
			this._event_list = new List<EventNode>();

			//ウィンドウ初期化
			this._status_select = new Panel();
			// Each Panel wraps the scene object found by its name.
			this._status_select.Startup(this, GameObject.Find("status_select"));
			this._status1 = new Panel();
			this._status1.Startup(this, GameObject.Find("status1"));
			this._status2 = new Panel();
			this._status2.Startup(this, GameObject.Find("status2"));
			this._status3 = new Panel();
			this._status3.Startup(this, GameObject.Find("status3"));
			this._status4 = new Panel();
			this._status4.Startup(this, GameObject.Find("status4"));

			//戦術修正ボタン
			this._team_strategy_btn = Common.GetFindGameObj_formPath(this._main_ui, "Footer/Tactic/FrontOrSideAttack");
			ButtonAction team_strategy_btn_cls = LeagueUtil.CreateButtonAction(this._team_strategy_btn, "se_0003");
			team_strategy_btn_cls.SetActionFunction(() =>
			{
				// Each press moves team 1P to the next strategy and passes false as the last
				// argument. The setup call after uniform loading passes true.
				this.SetTeamStrategy(this.GetTeamStrategyNext(this._team_strategy), (int)TEAM_ID.TEAM_1P, false);
			});

			//SPアクションボタン
			this._sp_action_btn = Common.GetFindGameObj_formPath(this._main_ui, "Footer/Tactic/SkillBtn_motionBase");
			ButtonAction sp_act_btn_obj = LeagueUtil.CreateButtonAction(this._sp_action_btn, "se_0008");
			sp_act_btn_obj.SetActionFunction(() =>
			{
				this.SetEnableSPAction(!this.IsEnableSPAction());
			});
			// Applies the stored flag once so the button starts out matching _is_enable_sp_action.
			SetEnableSPAction(this._is_enable_sp_action);

			//すれ違った時にボタンを表示したい
			//2013.09.03
			if (this.IsPlayMode_SemiAuto())
			{
				this._team_strategy_btn.SetActive(true);
				this._sp_action_btn.SetActive(true);
			}
			else
			{
				this._team_strategy_btn.SetActive(false);
				this._sp_action_btn.SetActive(false);
			}

			this._enable_sp_act_btn = new TestButton();
			this._enable_sp_act_btn.Startup(this, GameObject.Find("enable_sp_action"));
			// This test button flips the field directly instead of going through
			// SetEnableSPAction, unlike the footer SP button above.
			this._enable_sp_act_btn.GetBtnAction().SetActionFunction(() =>
			{
				this._is_enable_sp_action = !this._is_enable_sp_action;
			});

			this._enable_side_attack = new TestButton();
			this._enable_side_attack.Startup(this, GameObject.Find("enable_side_attack"));
			this._enable_side_attack.GetBtnAction().SetActionFunction(() =>
			{
				this.SetTeamStrategy(this.GetTeamStrategyNext(this._team_strategy), (int)TEAM_ID.TEAM_1P, false);
			});

			//チームのフォーメーションを提示
			List<Chara> work_all_chara_list = new List<Chara>();
			// Players get positions for the _is_atk_right direction. Enemies later get the
			// opposite direction, with true as the second argument.
			FormationData[] pos_ary = GetFormationPosAry_Test(this._is_atk_right, false);

			//味方
			for(int i = 0; i < this._load_player_data_list.Count; ++i)
			{
				Player chara = new Player();
				chara.Init(this);

				//交代要員の抑制
				int index = i < 11 ? this._player_ary.Length - i - 1 : i;
				chara.SetData(this._load_player_data_list[index]);

				//アイコンスプライト
				Sprite icon_img = asset_mgr.Load2_chara_icon<Sprite>(chara.GetCharaId(), chara.GetPose(), chara.GetCostume());

				//スキルカットイン用の絵
				Sprite head_img = asset_mgr.Load2_chara_league_face<Sprite>(chara.GetCharaId(), "sd_face_00");

				chara.SetHeadSprite(head_img);
				chara.SetIconSprite(icon_img);
				// member_index records the slot in _all_player_ary, not the reversed data index.
				chara.member_index = i;

				//サポートキャラによるアクションポイント増減値データを取得
				ActionPointBonusCharaData apbcd = GetFindActionPointBonusCharaData( chara );
				// Only players look up action-point bonus data; no enemy gets it here.
				if( apbcd != null )
				{
					chara.SetActionPointBonusCharaData( apbcd );
				}

				work_all_chara_list.Add(chara);

				//ウィンドウ＆戦術の選択が上手くいかない問題に対処
				this._all_player_ary[i] = chara;

				//最終調整
				if (i < 11)
				{
					this._all_player_ary[i].Startup(this, pos_ary[i]);

					this._player_ary[i] = this._all_player_ary[i];

					// _chara_list is filled with the 11 players first and then the 11 enemies. The
					// reassignment loops below depend on that order for indexes 0 to 10 and 11 to
					// 21.
					this._chara_list.Add(this._all_player_ary[i]);
				}
			}
			//敵
			pos_ary = GetFormationPosAry_Test(!this._is_atk_right, true);
			for(int i = 0; i < this._load_enemy_data_list.Count; ++i)
			{
				Enemy chara = new Enemy();
				chara.Init(this);

				//交代要員の抑制
				int index = i < 11 ? this._enemy_ary.Length - i - 1 : i;
				chara.SetData(this._load_enemy_data_list[index]);

				//アイコンスプライト
				Sprite icon_img = asset_mgr.Load2_chara_icon<Sprite>(chara.GetCharaId(), chara.GetPose(), chara.GetCostume());

				//スキルカットイン用の絵
				Sprite head_img = asset_mgr.Load2_chara_league_face<Sprite>(chara.GetCharaId(), "sd_face_00");

				chara.SetHeadSprite(head_img);
				chara.SetIconSprite(icon_img);
				// Enemies get a fixed condition value here; players get no SetCondition call in
				// this method.
				chara.SetCondition(60);
				chara.member_index = i;

				//ウィンドウ＆戦術の選択が上手くいかない問題に対処
				this._all_enemy_ary[i] = chara;

				work_all_chara_list.Add(chara);

				//最終調整
				if (i < 11)
				{
					this._all_enemy_ary[i].Startup(this, pos_ary[i]);

					this._enemy_ary[i] = this._all_enemy_ary[i];

					this._chara_list.Add(this._all_enemy_ary[i]);
				}
			}

			// 試合が終わってセーブデータを作っていた場合、復帰する。
			if( !IsTutorial() )
			{
				string play_data_str = _league_game_data._play_data_str;
				if( !String.IsNullOrEmpty( play_data_str ) )
				{
					IDictionary meta_obj = Common.JsonData2DictionaryEx( LitJson.JsonMapper.ToObject( play_data_str ) );
					Load_SaveData( meta_obj as IDictionary<string, object> );
				}
			}

			if (this._is_second_half)
			{
				// This value is set only in the second half.
				this._member_change.order = 200;
			}

			//ボールを持っていない陣地を規定ボールにタッチしたときの交代命令
			string[] button_name = { "touchArea_left", "touchArea_right" };
			// Both field-map touch areas get the same handler. When member change is enabled, the
			// demo is paused before the window opens and is resumed from the close callback.
			foreach (var name in button_name)
			{
				ButtonAction btn_action = LeagueUtil.CreateButtonAction(Common.GetFindGameObj_formPath(this._main_ui, "Footer/FieldMap/" + name), "se_0001");
				if (btn_action != null)
				{
					btn_action.SetActionFunction(() =>
					{
						if (this._is_enable_member_change)
						{
							PauseDemo(true);
							this._member_change.Open(this._all_player_ary,
							() => {

								PauseDemo(false);

								});
						}
					});
				}
			}

			// マニュアルボタン表示判定
			GameObject main_ui_back_obj = Common.GetFindGameObj_formPath( this._main_ui, "Footer/back" );
			// The footer back object is shown only in semi-auto play.
			if( this.IsPlayMode_SemiAuto() )
			{
				main_ui_back_obj.SetActive(true);
			}
			else
			{
				main_ui_back_obj.SetActive( false );
			}

			// ゲーム用フラグを立てておく
			//
			//ALL -> this._all_player_aryから抽出
			Chara.PLAY_GAME_FLAG play_game_flag = this._is_second_half ? Chara.PLAY_GAME_FLAG.PLAY_GAME_2 : Chara.PLAY_GAME_FLAG.PLAY_GAME_1;

			// These calls replace the arrays filled in the creation loops. Both loops assume at
			// least 11 members and at least 22 entries in _chara_list, and they overwrite the
			// player slots 0 to 10 and the enemy slots 11 to 21 in place.
			this._player_ary = this.CreatePlayingPlayerAry();

			for (int i = 0; i != 11; ++i)
			{
				this._player_ary[i].SetPlayGame(play_game_flag);
				this._chara_list[i] = this._player_ary[i];
			}

			this._enemy_ary = this.GetEnemyAry();

			for (int i = 0; i != 11; ++i)
			{
				this._enemy_ary[i].SetPlayGame(play_game_flag);
				this._chara_list[i + 11] = this._enemy_ary[i];
			}

			// Def.ENABLE_UNIFORM3 selects the string-id uniform manager or the int-id one. In the
			// string branch the two team default uniforms are queued before each character's own
			// uniform.
			if ( Def.ENABLE_UNIFORM3 )
			{
				//fallされたくないので、先にロードするuniformを全部addしておく
				string def_player_uniform_id = GetDefUniformId3_Player();	//フォールバック
				string def_enemy_uniform_id = GetDefUniformId3_Enemy();
				this._chara_uniform3_mgr.AddLoadRequestCharaUniform(def_player_uniform_id);	//フォールバック用
				this._chara_uniform3_mgr.AddLoadRequestCharaUniform(def_enemy_uniform_id);

				for (int tmp_i = 0; tmp_i < this._chara_list.Count; ++tmp_i)
				{
					Chara tmp_chara = this._chara_list[tmp_i];
					string tmp_uniform_id = tmp_chara.GetUniformId3();
					this._chara_uniform3_mgr.AddLoadRequestCharaUniform(tmp_uniform_id);
				}

				//standbyに入ってから熱いなので目が見えてしまっているが無視
				yield return StartCoroutine(this._chara_uniform3_mgr.StartLoadReqCharaUniformCoroutineFunc(this));
			}
			else
			{
				//fallされたくないので、先にロードするuniformを全部addしておく
				for (int tmp_i = 0; tmp_i < this._chara_list.Count; ++tmp_i)
				{
					Chara tmp_chara = this._chara_list[tmp_i];
					int tmp_uniform_id = tmp_chara.GetUniformId(CHARA_UNIFORM_INDEX.AUTO);
					this._chara_uniform_mgr.AddLoadRequestCharaUniform(tmp_uniform_id);
				}

				//standbyに入ってから熱いなので目が見えてしまっているが無視
				yield return StartCoroutine(this._chara_uniform_mgr.StartLoadReqCharaUniformCoroutineFunc(this));
			}

			// バトルUIの初期設定
			BattleUI battle_ui_cls = Common.Add_OR_GetComponent<BattleUI>(this._battle_ui);
			battle_ui_cls.Startup(this);

			//スキルUIの初期設定
			SkillUI skill_ui_cls = Common.Add_OR_GetComponent<SkillUI>(this._skill_ui);
			skill_ui_cls.Startup(this);

			// 戦術をセッティング
			this.SetTeamStrategy(_team_strategy, (int)TEAM_ID.TEAM_1P, true);

			//ロストボールとボールを持っていな陣地を規定数タッチしていない場合が事象は直っていない状態で苦肉の策
			//2012.06.28
			this.Update_ScoreBoard();

			//ここから全キャラクター出力実験
			Common.Log("game_start:------------------------------");
			// Each on-field player and then each on-field enemy is logged with a separator line
			// before it.
			for(int i = 0; i < this._player_ary.Length; ++i)
			{
				Common.Log("game_start:------------player------------------");
				LeagueUtil.SetLogBaseInfo(this._player_ary[i]);
			}
			Common.Log("game_start:------------------------------");
			for(int i = 0; i < this._enemy_ary.Length; ++i)
			{
				Common.Log("game_start:----------enemy--------------------");
				LeagueUtil.SetLogBaseInfo(this._enemy_ary[i]);
			}
			//ここまで

			yield return null;
		}

		// ゲームの初期設定
		private void Startup()
		{
			// The tutorial runs two coroutines side by side. Otherwise exactly one loop starts,
			// chosen by _demo_player_mode, with Update_GameProc for any other mode. _is_setup is
			// set only after the loop, the debug UI and the two commentary lines are prepared.
			this.InitLeagueSe();

			//ゲームメインルーチンを起動
			if (this._is_tutorial_mode)
			{
				StartCoroutine(this.Update_GameProc_tutorial());
				StartCoroutine(this.Update_GameProc_tutorial2());
			}
			else
			{
				switch (this._demo_player_mode)
				{
					case DEMO_PLAYER_MODE.DEMO_PLAYER:
						StartCoroutine(this.Update_GameProc_DemoPlayer());
						break;
					case DEMO_PLAYER_MODE.FATE_PLAYER:
						StartCoroutine(this.Update_GameProc_DemoFatePlayer());
						break;
					default:
						//デフォルト
						StartCoroutine(this.Update_GameProc());
						break;
				}
			}

			this.tmp_setup_debug_btn();

			this.SetCommentaryText(0, string.Empty);
			this.SetCommentaryText(1, string.Empty);

			this._is_setup = true;
		}

		public bool IsDemoPlayerMode()
		{
			// True for every mode except NONE.
			return this._demo_player_mode == DEMO_PLAYER_MODE.NONE ? false : true;
		}

		public override void StartEndScene()
		{
			base.StartEndScene();

			// Ticket-skip games post immediately and skip the local save. When _scnene_cancel is
			// set, the method returns before saving or posting anything.
			if (this._league_game_data.IsSkipGamePlayMode())
			{
				this.tmp_EndTicketSkipGame();
				return;
			}

			//強制終了防止策
			if (this._scnene_cancel)
			{
				return;
			}

			GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
			GameLib.LocalData local_data_ = game_mgr.Loacl_data;
			// Hi-speed, SP-action and 1P strategy settings are saved locally before any
			// end-of-half request.
			local_data_._league_hi_speed_mode = this.IsHiSpeedMode();
			local_data_._league_enable_sp_action = this.IsEnableSPAction();
			local_data_._league_team_strategy = this.GetTeamStrategy((int)TEAM_ID.TEAM_1P);
			local_data_.Save();

			// The log takes the formation ids from the first on-field player and enemy.
			Common.Log(string.Format("game_end:cnt={0}:formation_id=[1P:{1},2P:{2}]", _debug_play_cnt, this._player_ary[0].GetFormationData().GetFormationId(), this._enemy_ary[0].GetFormationData().GetFormationId()));

			//チュートリアルの場合は前半後半の判定はスキップ
			if (this.IsTutorial())
			{
				this.tmp_EndSecondHalfGame();
				return;
			}

			//後半の場合、PKするかチェックし、しなかったら結果APIを投げる
			if (this._is_second_half)
			{
				if (this._pk_manager == null)
				{
					this.tmp_EndSecondHalfGame();
				}
			}
			//demoでも前半が終わったら処理を中断して後半に備える必要がある
			//前半の場合、前半終了APIを投げる->後半プロセスに委譲
			else
			{
				this.tmp_EndFirstHalfGame();
			}
		}

        /// <summary>
        /// Posts an empty parameter set to the result endpoint. IsEndSceneOK stores the response
        /// once the loader completes.
        /// </summary>
        private void tmp_EndTicketSkipGame()
        {
            Dictionary<string, object> dataToPost = new Dictionary<string, object>();

            this._http_loader.Startup();
            this._http_loader.AddRequest("LeagueGame2", Common.GetWebServerURL("web/league2/exe_result_league_game.php"), dataToPost);
            this._http_loader.StartRequest();
        }

		private void tmp_EndFirstHalfGame()
		{
			Dictionary<string, object> tmp_post_param = new Dictionary<string, object>();

			// The play data is serialized to JSON and sent as play_data_str, next to the cheat
			// fields and the halftime-skip flag sent as 1 or 0.
			IDictionary data_obj = this.CreateDictionary(0, 0, true, false, true);
			string data_str = Common.ConvertObjectToJsonStr(data_obj);
			tmp_post_param.Add("play_data_str", data_str);

			tmp_post_param.Add("cheat_result", this._cheat_result);
			tmp_post_param.Add("cheat_result_msg", this._cheat_result_msg);
			tmp_post_param.Add("is_halftime_skip", this._is_halftime_skip ? 1 : 0);

			//トータルバトルポイント+5%を渡す
			tmp_post_param.Add("player_total_btl_point", this.GetPlayerTotalBtlPoint());
			tmp_post_param.Add("player_total_btl_point_base", this.GetPlayerTotalBtlPointBase());
			tmp_post_param.Add("enemy_total_btl_point", this.GetEnemyTotalBtlPoint());
			tmp_post_param.Add("enemy_total_btl_point_base", this.GetEnemyTotalBtlPointBase());

			Common.Log(string.Format("game_end:前半終了:cnt={0}:{1}-{2}", _debug_play_cnt, this._score_1p, this._score_2p));

			this._http_loader.Startup();
			this._http_loader.AddRequest("LeagueGame2", Common.GetWebServerURL("web/league2/exe_end_first_half.php"), tmp_post_param);
			this._http_loader.StartRequest();

		}

		private void tmp_EndSecondHalfGame()
		{
			// A higher 1P score wins, a lower one loses, and a tie is settled by the PK manager,
			// so a tie needs _pk_manager set at this point.
			int result = Def.RESULT_VAL_NONE;
			if (this._score_1p > this._score_2p)
			{
				result = Def.RESULT_VAL_WIN;
				Common.Log(string.Format("game_end:後半終了:cnt={0}:勝利:{1}-{2}", _debug_play_cnt, this._score_1p, this._score_2p));
			}
			else if (this._score_1p == this._score_2p)
			{
				// A PK win needs result 0 with first_player true, or result 1 with first_player
				// false. For example, result 1 with first_player true is a PK loss.
				if ((this._pk_manager.result == 0 && this._pk_manager.first_player) || (this._pk_manager.result == 1 && !this._pk_manager.first_player))
				{
					result = Def.RESULT_VAL_PK_WIN;
					Common.Log(string.Format("game_end:後半終了:cnt={0}:勝利PK:{1}-{2}", _debug_play_cnt, this._score_1p, this._score_2p));
				}
				else
				{
					result = Def.RESULT_VAL_PK_LOSE;
					Common.Log(string.Format("game_end:後半終了:cnt={0}:敗北PK:{1}-{2}", _debug_play_cnt, this._score_1p, this._score_2p));
				}
				Common.Log("[RESULT:" + result + "]");
			}
			else
			{
				result = Def.RESULT_VAL_LOSE;
				Common.Log(string.Format("game_end:後半終了:cnt={0}:敗北:{1}-{2}", _debug_play_cnt, this._score_1p, this._score_2p));
			}

			// The counter advances once per second-half end, after the result logs that include
			// it.
			_debug_play_cnt++;

			Dictionary<string, object> dataToPost = new Dictionary<string, object>();
			dataToPost.Add("result", result);
			dataToPost.Add("score", string.Format("{0}-{1}", this._score_1p, this._score_2p));
			dataToPost.Add("cheat_result", this._cheat_result);
			dataToPost.Add("cheat_result_msg", this._cheat_result_msg);
			dataToPost.Add("league_key_id", League.StdLeague.GetLeagueKeyId());

			//トータルバトルポイント+5%を渡す
			dataToPost.Add("player_total_btl_point", this.GetPlayerTotalBtlPoint());
			dataToPost.Add("player_total_btl_point_base", this.GetPlayerTotalBtlPointBase());
			dataToPost.Add("enemy_total_btl_point", this.GetEnemyTotalBtlPoint());
			dataToPost.Add("enemy_total_btl_point_base", this.GetEnemyTotalBtlPointBase());

			IDictionary play_data = this.CreateDictionary(0, 0, true, false, true);
			string play_data_str = Common.ConvertObjectToJsonStr(play_data);
			dataToPost.Add("play_data_str", play_data_str);	

			Dictionary<int, int> play_char_list = new Dictionary<int, int>();
			string fan = string.Empty;
			string shoot_info = string.Empty;
			Dictionary<int, int> use_skill = new Dictionary<int, int>();

			// fan and shoot_info are pipe-framed records per player. For example, man id 12 with
			// fan 300 adds "|12,300|", and 5 shots with 2 successes adds "|12,5,2|".
			for (int i = 0; i < this._all_player_ary.Length; ++i)
			{
				Chara chara_ = this._all_player_ary[i];
				fan += string.Format("|{0},{1}|", chara_.GetManId(), chara_.GetFan());
				shoot_info += string.Format("|{0},{1},{2}|", chara_.GetManId(), chara_.GetShootCnt(), chara_.GetShootSuccessCnt());

				if (play_char_list.ContainsKey(chara_.GetManId()))
				{
					play_char_list[chara_.GetManId()]++;
				}
				else
				{
					play_char_list[chara_.GetManId()] = 1;
				}

				// Use counts are summed per skill id over all players, and skills with zero uses
				// are skipped. When no skill was used, the use_skill parameter is left out
				// entirely.
				foreach (SkillData skill in chara_.GetActiveTypeSkillList())
				{
					SkillDataActive active = skill.ActiveData;
					if (active.GetUseCount() > 0)
					{
						if (!use_skill.ContainsKey(active._skill_id))
						{
							use_skill[active._skill_id] = 0;
						}
						use_skill[active._skill_id] += active.GetUseCount();
					}
				}
			}

			// First-half-only players add fan records but no shoot records.
			for (int i = 0; i < this._first_half_only_player_list.Count; ++i)
			{
				Chara chara_ = this._first_half_only_player_list[i];
				fan += string.Format("|{0},{1}|", chara_.GetManId(), chara_.GetFan());

				if (play_char_list.ContainsKey(chara_.GetManId()))
				{
					play_char_list[chara_.GetManId()]++;
				}
				else
				{
					play_char_list[chara_.GetManId()] = 1;
				}
			}

			dataToPost.Add("fan", fan);
			dataToPost.Add("shoot_info", shoot_info);

			string field_flg = string.Empty;
			// field_flg holds one record per player in _all_player_ary with that player's
			// play-game flag.
			foreach (Chara col in _all_player_ary)
			{
				field_flg += string.Format("|{0},{1}|", col.GetManId(), col.GetPlayGame());

			}

			dataToPost.Add("field_flg", field_flg);

			if (use_skill.Count > 0)
			{
				string use_skill_str = string.Empty;
				foreach (int key_id in use_skill.Keys)
				{
					use_skill_str += "|" + key_id + "," + use_skill[key_id] + "|";
				}
				dataToPost.Add("use_skill", use_skill_str);
			}

			//PK結果を送る
			if (this._pk_manager != null)
			{
				// pk_result is sent only when a PK manager exists.
				dataToPost.Add("pk_result", this._pk_manager.GetResultStr());
			}

			//API呼び出し
			this._http_loader.Startup();
			this._http_loader.AddRequest("LeagueGame2", Common.GetWebServerURL("web/league2/exe_result_league_game.php"), dataToPost);
			this._http_loader.StartRequest();
		}

		//終了処理可能か
		public override bool IsEndSceneOK()
		{
			//共通のEndTicket中に使うので....
			bool check_api_load_end = this._http_loader.IsCmpAll();

			// Result data is stored only after every request is done. That happens for a second
			// half without PK, for the tutorial, or for a ticket-skip game.
			if (check_api_load_end)
			{
				// Responses are read by the same "LeagueGame2" key used in AddRequest. A
				// first-half end outside the tutorial stores nothing here. The method returns
				// false until every request is done, so callers keep polling.
				if (this._league_game_data.IsSkipGamePlayMode())
				{
					Dictionary<string, object> response_data = this._http_loader.GetResponceData("LeagueGame2");
					League.StdLeagueResult.SetLeagueResultDBData(response_data);
				}
				//前半で返ってきたLeagueResultのデータを格納しておく
				else if (this._is_second_half)
				{
					//PKを伴う場合ではなければ、後半の終わり
					if (this._pk_manager == null)
					{
						Dictionary<string, object> response_data = this._http_loader.GetResponceData("LeagueGame2");
						League.StdLeagueResult.SetLeagueResultDBData(response_data);
					}
				}
				//前半後趣旨通chベースプレイだったら納めなければ
				else if (this.IsTutorial())
				{
					Dictionary<string, object> response_data = this._http_loader.GetResponceData("LeagueGame2");
					League.StdLeagueResult.SetLeagueResultDBData(response_data);
				}
			}

			return check_api_load_end;
		}

		//終了処理
		public override void DestoryScene()
		{
			//念のため
			CrashReport.AddTyousaMsg( "" );

			// Teardown order is: demo resources from queued events, per-character assets for every
			// loaded data entry (substitutes included), both uniform managers, the base teardown,
			// then the scene asset key, unused resources, sound entries and the PK manager.
			GameLib.GameAssetMgr asset_mgr = GameLib.GameAssetMgr.GetInstance();
			AudioManager audio_mgr = AudioManager.GetInstance();

			//全部捨てられているか確認
			for (int loop = 0; loop < 10000; ++loop)
			{
				if (this._prev_event_que.Count <= 0)
				{
					break;
				}

				EventNode node = this._prev_event_que.Dequeue();
				if (node != null)
				{
					node.UnloadStartDemoResource();
				}
			}

			//csvsを利用しているキャラを全キャラkill
			foreach (StdChara.CharaDataEx csv in this._load_enemy_data_list)
			{
				string key = Chara.GetWorkAssetCtrlKey(csv.GetLeagueManId());
				asset_mgr.ReleaseAsset(key, true);
			}
			foreach (StdChara.CharaDataEx csv in this._load_player_data_list)
			{
				string key = Chara.GetWorkAssetCtrlKey(csv.GetLeagueManId());
				asset_mgr.ReleaseAsset(key, true);
			}

			// Both uniform managers are released whichever one Def.ENABLE_UNIFORM3 selected.
			this._chara_uniform_mgr.ReleaseAll();
			this._chara_uniform3_mgr.ReleaseAll();

			base.DestoryScene();

			//全消ししている
			asset_mgr.ReleaseAsset(ASSET_KEY, false);

			//boot時にアンロードされる、bootはskipされる
			Resources.UnloadUnusedAssets();

			//bgmの変更中に落ちたりする可能性...
			AudioManager.UnloadSe("se_0008");
			AudioManager.UnloadSe("se_0004");
			this.UnloadAllSe();

			if (this._pk_manager != null)
			{
				this._pk_manager.Release();
			}
		}

		public GameObject GetSSP_Obj(string ssp_id)
		{
			//2013.04.08 細かく検索できるようにする
			GameLib.GameAssetMgr asset_mgr = GameLib.GameAssetMgr.GetInstance();
			// Lookup falls back from league SSP assets to PK SSP assets and then to skill SSPs. A
			// warning is logged and null returned when all three fail.
			GameObject demo = asset_mgr.Load2_league_ssp<GameObject>(ssp_id);
			if (demo == null)
			{
				demo = asset_mgr.Load2_league_pk_ssp<GameObject>(ssp_id);
			}
			if (demo == null)
			{
				demo = GetSkillSSP_Obj(ssp_id);
			}

			if (demo == null)
			{
				UnityEngine.Debug.LogWarning("GetSSP_Obj :" + ssp_id);
			}
			return demo;
		}

		/// <summary>
		/// 動作中のアクティブスキルを只管キャッシュ
		/// </summary>
		/// <param name="skill"></param>
		public void AddActiveDemoSkill(SkillDataActive skill)
		{
			// List.Add keeps duplicates, and Remove below drops only the first matching entry.
			this._demo_ssp_skill_active_list.Add(skill);
		}

		/// <summary>
		/// 動作中のアクティブスキル破棄
		/// </summary>
		/// <param name="skill"></param>
		public void RemoveActiveDemoSkill(SkillDataActive skill)
		{
			this._demo_ssp_skill_active_list.Remove(skill);
		}

		/// <summary>
		/// SSP
		/// </summary>
		/// <param name="ssp_id"></param>
		/// <returns></returns>
		public GameObject GetSkillSSP_Obj(string ssp_id)
		{
			GameObject work = null;
			if (this.IsDemoPlayerMode())
			{
				GameLib.GameAssetMgr asset_mgr = GameLib.GameAssetMgr.GetInstance();
				// In demo mode the id must look like "sp_x_3". That splits into "sp", "x" and "3",
				// loads the skill set for "x" and 3, and returns the object named exactly
				// "sp_x_3". A first part other than "sp" returns null. Fewer than three parts, or
				// a non-numeric third part, makes the split or int.Parse throw.
				string[] split_ary = ssp_id.Split('_');
				if (split_ary[0] != "sp")
				{
					return null;
				}
				GameObject[] pd_ary = asset_mgr.LoadAll2_league_skill_ssp<GameObject>(split_ary[1], int.Parse(split_ary[2]));
				foreach (GameObject obj in pd_ary)
				{
					if (obj.name == ssp_id)
					{
						return obj;
					}
				}
			}
			else
			{
				//1.登録されているアクティブスキルを確認
				foreach (SkillDataActive calc_skill in this._demo_ssp_skill_active_list)
				{
					work = calc_skill.GetDemoSSPObj_forSSP_Id(ssp_id);
					if (work != null)
					{
						return work;
					}
				}
			}
			return null;
		}

		public void tmp_setup_debug_btn()
		{
			//DebugScene
			GameObject debug_btn = GameObject.Find("DebugBtn");
			// The debug button stays referenced from this first lookup, so the later cleanup still
			// reaches it after it is deactivated here.
			if (debug_btn != null)
			{
				debug_btn.SetActive(false);

				GameObject map = Common.GetFindGameObj_formPath(debug_btn, "map");
				if (map != null)
				{
					map.SetActive(false);
				}
			}
			
			//2012/03/25 ポケプルスキップ
			if (this._demo_player_mode == DEMO_PLAYER_MODE.NONE)
			{
				GameObject demo_info = GameObject.Find("demo_info");
				if (demo_info != null)
				{
					demo_info.SetActive(false);
				}
			}

			//デバッグボタンの非表示（後始末的)
			if (debug_btn != null)
			{
				debug_btn.SetActive(false);
				Common.DeleteChildAll(debug_btn);
			}
			// _debug_panel_obj is hidden on every call, so it must be assigned.
			this._debug_panel_obj.SetActive(false);
		}

		private void tmp_update_debug_btn()
		{
			GameObject debug_btn = GameObject.Find("DebugBtn/btn");
			if (debug_btn == null)
			{
				return;
			}

			// Each label is set to "[ON]" or "[OFF]" from a Def flag, and any missing child is
			// skipped.
			GameObject stamina_infinity = Common.GetFindGameObj_formPath(debug_btn, "player_stamina_infinity");
			if (stamina_infinity != null)
			{
				string state = "[OFF]";
				if (Def.ENABLE_PLAYER_STAMINA_INFINITY)
				{
					state = "[ON]";
				}
				Common.SetFindTextVal(stamina_infinity, "info", state);
			}

			GameObject skill_test = Common.GetFindGameObj_formPath(debug_btn, "enemy_skill_test");
			if (skill_test != null)
			{
				string state = "[OFF]";
				if (Def.ENABLE_ENEMY_STAMINA_INFINITY)
				{
					state = "[ON]";
				}
				Common.SetFindTextVal(skill_test, "info", state);
			}

			GameObject enemy_ctrl = Common.GetFindGameObj_formPath(debug_btn, "enemy_ctrl");
			if (enemy_ctrl != null)
			{
				string state = "[OFF]";
				if (Def.ENABLE_ENEMY_CTRL)
				{
					state = "[ON]";
				}
				Common.SetFindTextVal(enemy_ctrl, "info", state);
			}
		}
	}
}
