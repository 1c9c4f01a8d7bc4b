/*
 * Holds the state of one league match scene: both teams' rosters, scores, turn and half, ball
 * holder, game speed and the UI handles the rest of the class uses. CreateDictionary turns the
 * live match into a string-keyed map, and Load_SaveData reads such a map back into that state.
 * Load_SaveData replays substitutions, rebuilds the on-field arrays and _chara_list, and then runs
 * IsSaveDataCheck before it restores the reserve list, the ball holder and the running event.
 * Before loading, _all_player_ary, _all_enemy_ary, _member_change and a _chara_list with room for
 * 22 entries must already be set up. The remaining members are getters, setters and linear
 * searches over the shared character arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace LeagueGame2 {
	public partial class LeagueGame2 : CommonManager {

		bool _is_enable_member_change = true;

		public static string ASSET_KEY = "LeagueGame2";

		bool _is_pre_setup;
		bool _is_setup;
		LEAGUE_PLAY_MODE _league_play_mode;

		protected DemoDataMgr _demo_data_mgr = new DemoDataMgr();
		protected bool _is_second_half;
		protected bool _is_halftime_skip;

		/// <summary>
		/// Occupancy grids indexed [x, y]; GetCalcEmptyArea_UpDown treats a cell value of zero or
		/// less as free and reads rows 0 to 6, so each column needs at least 7 entries.
		/// </summary>
		protected int[,] _enemy_area_ary;
		protected int[,] _player_area_ary;

		Chara _pass_prev_ball_chara;

		CharaUniformMgr _chara_uniform_mgr = new CharaUniformMgr();
		CharaUniform3Mgr _chara_uniform3_mgr = new CharaUniform3Mgr();

		private bool _scnene_cancel = false;

		/// <summary>
		/// The _all_* arrays hold every registered member, bench included, while _player_ary and
		/// _enemy_ary hold the members on the field; the search helpers pick one or the other by a
		/// flag.
		/// </summary>
		protected Chara[] _all_enemy_ary;
		protected Chara[] _all_player_ary;
		protected Chara[] _enemy_ary;
		protected Chara[] _player_ary;
		protected TeamAI[] _team_ai_ary;
		/// <summary>
		/// Filled by Load_SaveData with characters rebuilt from the save whose global_man_id is not
		/// found in _player_ary.
		/// </summary>
		protected List<Chara> _first_half_only_player_list = new List<Chara>();

		protected ValueChecker _value_checker = new ValueChecker();
		protected string _cheat_result_msg = string.Empty;
		protected int _cheat_result;

		protected List<StdChara.CharaDataEx> _load_player_data_list = new List<StdChara.CharaDataEx>();
		protected List<StdChara.CharaDataEx> _load_enemy_data_list = new List<StdChara.CharaDataEx>();

		List<SE_DATA> _se_data_list = new List<SE_DATA>();
		/// <summary>
		/// Combined on-field list: Load_SaveData puts players in slots 0–10 and enemies in slots
		/// 11–21, and the lg_man_id lookups search it.
		/// </summary>
		protected List<Chara> _chara_list;

		protected int _league_bg_id;
		protected string _bgm_name = "bgm_0006";
		protected Texture2D[] _league_bg_tex_ary;

		/// <summary>
		/// Set true once a version 1 save is accepted; reset to false when IsSaveDataCheck rejects
		/// the save.
		/// </summary>
		protected bool _is_save_data;

		/// <summary>
		/// Event rebuilt from the save's "now_event_data" entry; it stays unset when the save has
		/// none or fails the check.
		/// </summary>
		protected EventNode _load_event;

		protected int _turn_phase_no;

		protected int _score_1p;
		protected int _score_2p;
		int _start_rand_seed;

		/** スタミナシステムに使う係数 */
		protected float stamina_rate_1p;
		protected float stamina_rate_2p;

		/** リーグ戦関係 */
		protected int ai_skill_use_per;
		protected int _sp_point;
		protected bool _is_enable_sp_action = true;

		bool _debug_force_end;

		protected TEAM_STRATEGY _team_strategy;
		protected TEAM_STRATEGY _team_strategy_enemy;
		protected GameObject _team_strategy_btn;
		protected GameObject _sp_action_btn;

		protected float _move_cnt;

		protected bool _is_first_move;

		/// <summary>
		/// Restored from the save's "is_player_ball" entry; it stays true when the key is missing.
		/// </summary>
		protected bool _is_restart_player_ball = true;

		protected int _turn_cnt;

		protected List<SkillDataActive> _demo_ssp_skill_active_list = new List<SkillDataActive>();

		LeagueDemoPlayer _joint_demo;

		bool _is_play_harryup_demo;

		public Panel _status_select;
		protected Panel _status1;
		protected Panel _status2;
		protected Panel _status3;
		protected Panel _status4;
		protected Panel _game_status;

		protected CharaGauge2 _chara_gauge;
		protected CharaGauge2[] _chara_gauge_demo = new CharaGauge2[2];

		protected DetailMap _detail_map;
		protected TestButton _enable_sp_act_btn;
		protected TestButton _enable_side_attack;

		League2GameData _league_game_data = new League2GameData();
		protected Dictionary<int, League.LeagueCommentData> _comment_data_ary = new Dictionary<int, League.LeagueCommentData>();

		List<StdChara.CharaDataEx> _load_my_deck_chara_data_list = new List<StdChara.CharaDataEx>();
		List<StdChara.CharaDataEx> _load_tgt_deck_chara_data = new List<StdChara.CharaDataEx>();

		protected LeagueCommand _league_cmd = new LeagueCommand();

		public GameObject _command_node_org;

		protected List<EventNode> _event_list;
		protected EventNode _prev_event;
		protected Queue<EventNode> _prev_event_que = new Queue<EventNode>();

		protected HttpLoader _http_loader;
		protected HttpRequest2 _http_work;
		protected Dictionary<string, object> _exe_start_league_res;

		protected int[] _commentary_chara_id_ary = new int[2];

		protected int _commentary_type;

		protected bool _is_atk_right;

		CmdPanelMgr _cmd_panel_mgr;
		CmdUIMgr _cmd_ui_mgr;
		Texture2D[] _demo_core_tex_ary;

		/// <summary>
		/// The active rate and a pending request; Update_GameSpeedRate copies the request into the
		/// rate, and while the two differ IsGameSpeedChanging reports true.
		/// </summary>
		float _game_speed_rate = Def.GAME_SPEED;
		float _game_speed_rate_req = Def.GAME_SPEED;

		protected string _league_man_id;
		int _league_ai_lv = 1;

		[SerializeField]
		protected GameObject[] _commentary_obj = new GameObject[2];
		protected int[] _commentary_cnt_ary = new int[2];

		bool _is_tutorial_mode;
		GameObject _tutorial_base_obj;
		GameObject _now_tutorial_obj;
		bool _tutorial_is_chara_move;

		[SerializeField]
		public GameObject _command_obj;
		[SerializeField]
		public GameObject _debug_panel_obj;
		[SerializeField]
		protected GameObject _main_ui;
		[SerializeField]
		protected GameObject _battle_ui;
		[SerializeField]
		protected GameObject _skill_ui;
		[SerializeField]
		protected DEMO_PLAYER_MODE _demo_player_mode;
		[SerializeField]
		public GameObject _score_obj;
		[SerializeField]
		protected GameObject _ui_item;

		GameSpeedObj _game_speed_obj = new GameSpeedObj();
		ActionPointObj _action_point_obj = new ActionPointObj();

		[SerializeField]
		protected GameObject _commentary_mask_panel;

		[SerializeField]
		protected GameObject _spTalkObj;

		protected Texture2D _spTalkEffectBlue;
		protected Texture2D _spTalkEffectPink;

		[SerializeField]
		protected GameObject[] _debug_chara_comment_obj;
		protected int[] _chara_comment_cnt_ary = new int[2];

		[SerializeField]
		protected GameObject _action_select_ui;

		[SerializeField]
		protected GameObject _lobiRecObj;

		protected GameObject _field_map;
		protected GameObject _field_map_base;
		protected GameObject _field_map_dot_1p;
		protected GameObject _field_map_dot_2p;
		protected GameObject _field_map_dot_ball;
		protected GameObject _field_map_strategy_base_R;
		protected GameObject _field_map_strategy_front_R;
		protected GameObject _field_map_strategy_side_R_upper;
		protected GameObject _field_map_strategy_side_R_lower;
		protected GameObject _field_map_strategy_base_L;
		protected GameObject _field_map_strategy_front_L;
		protected GameObject _field_map_strategy_side_L_upper;
		protected GameObject _field_map_strategy_side_L_lower;

		protected GameObject _scorborad_time_obj;
		protected GameObject _scorborad_L_obj;
		protected GameObject _scorborad_R_obj;

		protected GameObject _skill_list_panel;
		protected List<Dictionary<string, object>> _skill_list;

		protected SkillGauge _sp_gauge;

		public static readonly string SE_GROUP = "league_se";
		public static readonly string VOICE_GROUP = "league_voice";
		public static readonly string VOICE_GROUP_COMMENT = "league_voice_comment";

		/// <summary>
		/// Goal points in field coordinates: index 0 on the left edge (x 0), index 1 on the right
		/// (x 1050), both at y 340.
		/// </summary>
		public static Vector2[] GOAL_POS = new Vector2[] { new Vector2( 0f, 340f ), new Vector2( 1050f, 340f ) };
		static int _debug_play_cnt = 0;

		protected bool _is_force_end_goal;

		protected bool _is_force_end_form_event;

		LEAGUE_GAME_MODE _league_game_mode;

		LeagueDemoPlayer _now_demo;
		List<DEMO_DEL_DATA> _demo_del_data_list = new List<DEMO_DEL_DATA>();

		protected Ball _ball;
		protected Chara _old_ball_chara;
		protected MemberChange _member_change;
		/// <summary>
		/// Written to saves only when they are not start data; read back only after the save passes
		/// IsSaveDataCheck.
		/// </summary>
		protected List<MemberChange.ChangeData> _member_change_reserve = new List<MemberChange.ChangeData>();
		protected PKManager _pk_manager;
		protected IDictionary<string, object> _player_log;
		protected IDictionary<string, object> _enemy_log;
		/// <summary>
		/// Read by GetStaminaRate1P, GetStaminaRate2P and GetLeagueAiSkillUsePer.
		/// </summary>
		protected float _stamina_rate_1p;
		protected float _stamina_rate_2p;
		protected int _ai_skill_use_per;
		protected LeagueUnionData_Base _league_data;

		[SerializeField]
		GameObject _game_speed_select;

		bool _demo_tool_left;
		bool _demo_tool_right;
		bool _demo_tool_rev;
		bool _demo_tool_player_rev;
		int _demo_tool_disp_mode;

		TeamBtlDataI _team_btl_data_i;
		TeamBtlDataW _team_btl_data_w;

		bool _is_meta_load_error;

		Dictionary<string, SkillEffectResource> _skill_effect_res_map = new Dictionary<string, SkillEffectResource>();
		List<ActionPointBonusCharaData> _action_point_bonus_chara_data_list = new List<ActionPointBonusCharaData>();
		bool _enable_arche_mira_ai = true;
		Dictionary<string, List<string>> _skill_se_name_map = new Dictionary<string, List<string>>();
		List<string> _core_se_name_list = new List<string>();
		ObretiaRandom _rand = new ObretiaRandom();
		List<EnemyUniformMapDataM> _enemy_uniform_map_data_m_list = new List<EnemyUniformMapDataM>();
		List<League2SeDataM> _league_se_data_m_list = new List<League2SeDataM>();
		Dictionary<string, League2SeDataM> _league_se_data_map = new Dictionary<string, League2SeDataM>();
		UNIFORM_COLOR_TYPE _player_uniform_color_type;
		UNIFORM_COLOR_TYPE _enemy_uniform_color_type = UNIFORM_COLOR_TYPE.TYPE_6;

		public override string GetBGMName() {
			return _bgm_name;
		}
		public static string GetSceneName() {
			return "league_game2";
		}
		public void SetLeaguePlayMode(LEAGUE_PLAY_MODE league_play_mode) {
			_league_play_mode = league_play_mode;
		}
		public int[,] GetTargetAreaAry( bool is_enemy ) {
			if( is_enemy ) {
				return _enemy_area_ary;
			}
			else {
				return _player_area_ary;
			}
		}
		public DemoDataMgr GetDemoDataMgr() {
			return _demo_data_mgr;
		}

		public bool IsPlayMode_SemiAuto() {
			if( _league_play_mode == LEAGUE_PLAY_MODE.SEMI_AUTO ) {
				return true;
			}
			return false;
		}
		/// <summary>
		/// Looks for a free cell in column pos.x. It first scans from pos.y down to row 0, then
		/// from pos.y up to row 6, and returns the first cell whose value is zero or less. Example:
		/// pos (3,4) checks rows 4,3,2,1,0 and then 4,5,6 of column 3. When nothing is free, hit is
		/// false and the freshly constructed IntVec2 is returned. pos.y must lie within 0–6 and
		/// pos.x within the grid, or indexing throws.
		/// </summary>
		public IntVec2 GetCalcEmptyArea_UpDown( int[,] target, IntVec2 pos, out bool hit ) {
			IntVec2 ret_iv;
			ret_iv = new IntVec2();

			for( int y = pos.y; y >= 0; y-- ) {
				if( target[ pos.x, y ] <= 0 ) {
					hit = true;
					ret_iv.x = pos.x;
					ret_iv.y = y;
					return ret_iv;
				}
			}

			for( int y = pos.y; y < 7; y++ ) {
				if( target[ pos.x, y ] <= 0 ) {
					hit = true;
					ret_iv.x = pos.x;
					ret_iv.y = y;
					return ret_iv;
				}
			}

			hit = false;
			return ret_iv;
		}
		public CharaUniformMgr GetCharaUniformMgr() {
			return _chara_uniform_mgr;
		}
		public CharaUniform3Mgr GetCharaUniform3Mgr() {
			return _chara_uniform3_mgr;
		}

		public bool IsDebugForceEnd() {
			return _debug_force_end;
		}
		public string GetLeagueManId() {
			return _league_man_id;
		}
		public int GetLeagueId() {
			return League2Util.GetLeagueId_fromLeagueManId( _league_man_id );
		}
		public int GetLeagueAiLv() {
			return _league_ai_lv;
		}
		public void SetForceEndGoal( bool is_force_end_goal ) {
			_is_force_end_goal = is_force_end_goal;
		}
		public bool IsForceEndGoal() {
			return _is_force_end_goal;
		}
		public void SetForceEndFromEvent( bool set_val ) {
			_is_force_end_form_event = set_val;
		}
		public bool IsForceEndFromEvent() {
			return _is_force_end_form_event;
		}
		protected bool _enable_voice = true;
		protected bool _enable_se = true;
		public bool IsEnableVoice() {
			return _enable_voice;
		}
		public bool IsEnableSe() {
			return _enable_se;
		}
		public List<Chara> GetAllCharaList() {
			return _chara_list;
		}

		/// <summary>
		/// Serializes the match into a string-keyed map that Load_SaveData reads back. Booleans are
		/// written as 1 or 0. Characters are placed in arrays by member_index, so each member_index
		/// must be unique and below the array length. The reserve list is left out when
		/// is_start_data is true. The ball holder and the running event are added only when they
		/// exist.
		/// </summary>
		public IDictionary CreateDictionary( int turn_cnt, int turn_phase_no, bool is_second_half, bool is_player_ball, bool is_start_data, EventNode now_event_node = null )
		{
			Dictionary<string,object> dic = new Dictionary<string,object>();

			// Load_SaveData ignores any map whose version is missing or is not exactly 1.
			dic.Add("save_data_ver", 1);

			dic.Add( "rand_seed", GetRandSeed() );
			Common.Log("SaveRandSeed:"+GetRandSeed());

			IDictionary[] player_dic = new IDictionary[_all_player_ary.Length];
			for( int i = 0; i < _all_player_ary.Length; i++ ) {
				// The slot comes from member_index, not from the loop index, so the order of the
				// array does not decide the layout.
				player_dic[ _all_player_ary[i].member_index ] = _all_player_ary[i].CreateDictionary();
			}
			dic.Add( "player_ary", player_dic );

			IDictionary[] enemy_dic = new IDictionary[_all_enemy_ary.Length];
			for( int i = 0; i < _all_enemy_ary.Length; i++ ) {
				enemy_dic[ _all_enemy_ary[i].member_index ] = _all_enemy_ary[i].CreateDictionary();
			}
			dic.Add( "enemy_ary", enemy_dic );

			dic.Add("score_1p", _score_1p);
			dic.Add("score_2p", _score_2p);

			dic.Add( "turn_cnt", turn_cnt );
			dic.Add( "turn_phase_no", turn_phase_no );
			dic.Add( "is_second_half", ( is_second_half == true ) ? 1 : 0 );

			dic.Add( "action_point_total", _action_point_obj.GetActionPointTotal() );
			dic.Add( "action_combo_cnt", _action_point_obj.GetActionComboCnt() );

			if( _member_change != null ) {
				dic.Add( "member_change_order", _member_change.order );
			}

			if( !is_start_data ) {
				IDictionary[] target = new IDictionary[_member_change_reserve.Count];
				for( int i = 0; i < _member_change_reserve.Count; i++ ) {
					target[i] = _member_change_reserve[i].CreateMetaObj();
				}
				dic.Add( "member_change_reserve_list", target );
			}

			dic.Add( "is_player_ball", (is_player_ball==true)?1:0 );
			Chara ball_chara = GetBallChara();
			if( ball_chara != null ) {
				dic.Add( "ball_chara_lg_man_id", ball_chara.GetLgManId() );
			}

			// Hi-speed is stored as 1 whenever the current rate is above Def.GAME_SPEED.
			if( IsHiSpeedMode() ) {
				dic.Add( "is_hi_speed_mode", 1 );
			}
			else {
				dic.Add( "is_hi_speed_mode", 0 );
			}

			// An event is stored only if it can produce meta data and that data is not null.
			if( now_event_node != null && now_event_node.IsExistCreateMetaObj() ) {
				Dictionary<string,object> now_event_dic = now_event_node.CreateMetaObj();
				if( now_event_dic != null ) {
					dic.Add("now_event_data",now_event_dic);
				}
			}

			return dic;
		}
		/// <summary>
		/// True only for this one exact league man id.
		/// </summary>
		public bool Is1PWinForce() {
			if( _league_man_id == "0000050000" ) {
				return true;
			}
			return false;
		}
		public float GetStaminaRate1P() {
			return _stamina_rate_1p;
		}
		public float GetStaminaRate2P() {
			return _stamina_rate_2p;
		}
		public int GetLeagueAiSkillUsePer() {
			return _ai_skill_use_per;
		}
		public bool IsSecondHalf() {
			return _is_second_half;
		}
		public TeamAI GetTeamAI( int team_id ) {
			return _team_ai_ary[team_id];
		}
		public int GetCommentaryCharaId( int index ) {
			return _commentary_chara_id_ary[index];
		}
		public Texture2D[] GetDemoCoreTextureAry() {
			return _demo_core_tex_ary;
		}
		/// <summary>
		/// Returns an empty array when there is no PK manager, so callers can loop without a null
		/// check.
		/// </summary>
		public Texture2D[] GetDemoPKCoreTextureAry() {
			if( _pk_manager != null ) {
				return _pk_manager.pk_demo_core_tex_ary;
			}
			return new Texture2D[0];
		}
		public CmdPanelMgr GetCmdPanelMgr() {
			return _cmd_panel_mgr;
		}
		public CmdUIMgr GetCmdUIMgr() {
			return _cmd_ui_mgr;
		}

		/// <summary>
		/// Resets command nodes on every character in _chara_list except exclusion_chara; passing
		/// null resets all of them.
		/// </summary>
		public void ResetCmdNode( Chara exclusion_chara ) {
			for( int i = 0; i < _chara_list.Count; i++ ) {
				if( exclusion_chara == _chara_list[i] ) {
					continue;
				}

				_chara_list[i].ResetCmdNode();
			}
		}
		/// <summary>
		/// Strictly greater: a rate equal to Def.GAME_SPEED does not count as hi-speed.
		/// </summary>
		public bool IsHiSpeedMode() {
			if( _game_speed_rate > Def.GAME_SPEED ) {
				return true;
			}
			return false;
		}
		public float GetGameSpeedRate() {
			return _game_speed_rate;
		}
		/// <summary>
		/// Sets the rate and the request together, so the change is immediate and
		/// IsGameSpeedChanging goes false.
		/// </summary>
		public void SetGameSpeedRate( float game_speed_rate ) {
			_game_speed_rate = game_speed_rate;
			_game_speed_rate_req = _game_speed_rate;
		}
		/// <summary>
		/// Only records the wanted rate; it takes effect at the next Update_GameSpeedRate.
		/// </summary>
		public void SetGameSpeedRateRequest( float game_speed_rate ) {
			_game_speed_rate_req = game_speed_rate;
		}
		public bool IsGameSpeedChanging() {
			if( _game_speed_rate != _game_speed_rate_req ) {
				return true;
			}
			return false;
		}
		public void Update_GameSpeedRate() {
			if( _game_speed_rate != _game_speed_rate_req ) {
				_game_speed_rate = _game_speed_rate_req;
			}

			_game_speed_obj.Update();
		}
		public ValueChecker GetValueChecker() {
			return _value_checker;
		}
		public GameObject GetScoreObj( ) {
			return _score_obj;
		}
		public GameObject GetCommandNodeOrg() {
			return _command_node_org;
		}
		public GameObject GetActionSelectUI() {
			return _action_select_ui;
		}
		/// <summary>
		/// Linear search by texture name; with duplicate names the first wins, and null is returned
		/// when nothing matches.
		/// </summary>
		public Texture2D GetLeagueBgTexture( string bg_parts_name ) {
			for( int i = 0; i < _league_bg_tex_ary.Length; i++ ) {
				Texture2D main_tex = _league_bg_tex_ary[i];
				if( main_tex.name == bg_parts_name ) {
					return main_tex;
				}
			}
			return null;
		}

		/// <summary>
		/// Restores a match from a map made by CreateDictionary. Keys are optional, and any key
		/// that is present must parse with int.Parse. The steps run in order: seed, character data,
		/// counters, substitution replay, on-field arrays, positions, then the validity check. Only
		/// after the check passes are the reserve list, ball holder and running event restored. A
		/// failed check leaves everything restored so far in place and sets the turn phase to 0.
		/// </summary>
		protected void Load_SaveData( IDictionary<string,object> dic ) {
			if( !dic.ContainsKey("save_data_ver") ) {
				return;
			}
			int save_data_ver = int.Parse( dic["save_data_ver"].ToString() );
			if( save_data_ver != 1 ) {
				return;
			}
			_is_save_data = true;

			if( dic.ContainsKey( "rand_seed" ) ) {
				int rand_seed = int.Parse( dic["rand_seed"].ToString() );
				// The seed is restored first, before any character is rebuilt.
				InitRandSeed( rand_seed );
			}

			if( dic.ContainsKey( "player_ary" ) ) {
				// Each saved player is rebuilt into a temporary Chara and copied into the
				// registered member with the same global_man_id. If that id is not in the on-field
				// _player_ary (the second lookup uses false), the temporary Chara is kept in
				// _first_half_only_player_list.
				_player_log = dic["player_ary"] as IDictionary<string,object>;
				foreach( KeyValuePair<string,object> pair in _player_log ) {
					Chara load_chara = new Chara();
					load_chara.Init( this );
					load_chara.SetData_fromMetaObj( pair.Value as IDictionary<string, object> );

					IDictionary<string,object> meta_obj = pair.Value as IDictionary<string,object>;
					string global_man_id = string.Empty;
					if( meta_obj.ContainsKey( "global_man_id" ) ) {
						global_man_id = meta_obj[ "global_man_id" ] as string;
					}

					Chara find_player = GetFindPlayer_fromGlobalManId( global_man_id, true );
					if( find_player != null ) {
						find_player.SetData_fromChara( load_chara );
					}
					Chara find_player_all = GetFindPlayer_fromGlobalManId( global_man_id, false );
					if( find_player_all == null ) {
						_first_half_only_player_list.Add( load_chara );
					}
				}
			}

			if( dic.ContainsKey( "enemy_ary" ) ) {
				_enemy_log = dic["enemy_ary"] as IDictionary<string,object>;
				foreach( KeyValuePair<string,object> pair in _enemy_log ) {
					Chara load_chara = new Chara();
					load_chara.Init( this );
					load_chara.SetData_fromMetaObj( pair.Value as IDictionary<string, object> );

					// Enemies are matched by man id against the on-field _enemy_ary only, because
					// is_all_enemy defaults to false.
					Chara find_enemy = GetFindEnemy( load_chara.GetManId() );
					if( find_enemy != null ) {
						find_enemy.SetData_fromChara( load_chara );
					}
				}
			}

			if( dic.ContainsKey( "turn_cnt" ) ) {
				SetTurnCnt( int.Parse( dic["turn_cnt"].ToString() ) );
			}
			if( dic.ContainsKey( "turn_phase_no" ) ) {
				_turn_phase_no = int.Parse( dic["turn_phase_no"].ToString() );
			}
			if( dic.ContainsKey( "is_second_half" ) ) {
				// Any nonzero value means second half.
				_is_second_half = !( int.Parse( dic["is_second_half"].ToString() ) == 0 );
			}
			if( dic.ContainsKey("score_1p") ) {
				SetScore1P( int.Parse( dic["score_1p"].ToString() ) );
			}
			if( dic.ContainsKey("score_2p") ) {
				SetScore2P( int.Parse( dic["score_2p"].ToString() ) );
			}

			if( dic.ContainsKey( "action_point_total" ) ) {
				SetActionPoint(int.Parse( dic["action_point_total"].ToString() ), true );
			}
			if( dic.ContainsKey( "action_combo_cnt" ) ) {
				SetActionComboCnt( int.Parse( dic["action_combo_cnt"].ToString() ) );
			}

			if( dic.ContainsKey( "member_change_order" ) && _member_change != null ) {
				_member_change.order = int.Parse( dic["member_change_order"].ToString() );
			}

			bool is_player_ball = true;
			if( dic.ContainsKey( "is_player_ball" ) ) {
				int num = int.Parse( dic[ "is_player_ball" ].ToString() );
				if( num == 0 ) {
					is_player_ball = false;
				}
				else {
					is_player_ball = true;
				}
			}
			_is_restart_player_ball = is_player_ball;

			// Replays the saved substitutions in ascending key order, with each key passed as the
			// level argument; for example, keys {3,1} run 1 and then 3.
			if( _player_log != null ) {
				// 交代ログあれば交代
				Dictionary<int,MemberChange.ChangeData> change_dic = MemberChange.GetChangeLog( _player_log );
				List<int> keys = new List<int>( change_dic.Keys );
				keys.Sort();
				foreach( int load_level in keys ) {
					ExeMemberChange( false, change_dic[ load_level ]._field_index, change_dic[ load_level ]._index, load_level );
				}
			}

			// Every on-field member is marked as playing only in the current half.
			Chara.PLAY_GAME_FLAG fst_play_game = Chara.PLAY_GAME_FLAG.OnlyFirstHalf;
			if( _is_second_half == true ) {
				fst_play_game = Chara.PLAY_GAME_FLAG.OnlySecondHalf;
			}
			// Assumes exactly 11 on each side and fills _chara_list slots 0–10 with players and
			// 11–21 with enemies, so _chara_list must already hold at least 22 entries.
			_player_ary = CreatePlayingPlayerAry();
			for( int i = 0; i < 11; i++ ) {
				_player_ary[i].SetPlayGame( fst_play_game );
				_chara_list[ i ] = _player_ary[ i ];
			}

			_enemy_ary = GetEnemyAry();
			for( int i = 0; i < 11; i++ ) {
				_enemy_ary[i].SetPlayGame( fst_play_game );
				_chara_list[ i + 11 ] = _enemy_ary[ i ];
			}
			// The member-change helper is refreshed with the full player roster after the
			// substitutions.
			_member_change.UpdateData( _all_player_ary );

			// Positions are rebuilt from the lineup that was just restored.
			RecreateCharaPosition();

			// On failure the save is marked as not loaded and the phase goes back to 0. The
			// reserve list, ball holder and event below are then skipped.
			if( IsSaveDataCheck(dic)==false ) {
				_is_save_data = false;
				_turn_phase_no = 0;
				return;
			}

			if( dic.ContainsKey ("member_change_reserve_list") ) {
				IDictionary<string,object> change_list = dic["member_change_reserve_list"] as IDictionary<string, object>;
				foreach( KeyValuePair<string,object> pair in change_list ) {
					MemberChange.ChangeData change_data = new MemberChange.ChangeData();
					change_data.SetData_fromMetaObj( (Dictionary<string,object>)pair.Value );
					_member_change_reserve.Add( change_data );
				}
			}

			if( dic.ContainsKey("ball_chara_lg_man_id" ) ){
				// The ball is given only if the saved id matches a character on the field.
				Chara buff_chara = GetFindChara_formLgManId( int.Parse( dic[ "ball_chara_lg_man_id" ].ToString() ) );
				if( buff_chara != null ) {
					SetBallChara( buff_chara );
				}
			}
			if( dic.ContainsKey("now_event_data") ) {
				// The event is only stored here; it is not started.
				EventNode now_event = EventNode.CreateEventNode_fromMetaObj( this, (Dictionary<string, object>)dic["now_event_data"] );
				_load_event = now_event;
			}

		}
		/// <summary>
		/// セーブデータ（実行中イベント含む）のlg_man_idのキャラが存在するか確認する
		/// ・見つからなければfalseを返す
		/// </summary>
		public bool IsSaveDataCheck( IDictionary<string,object> meta_obj ) {

			if( tmp_IsSaveDataCheck( meta_obj ) == false ) {
				return false;
			}

			// The running event is a nested map, and the check loop only scans top-level keys, so
			// the event is checked on its own.
			if( meta_obj.ContainsKey ("now_event_data") ) {
				if( tmp_IsSaveDataCheck ( (IDictionary<string,object>)meta_obj["now_event_data"] ) == false ) {
					return false;
				}
			}


			return true;
		}

		/// <summary>
		/// Scans top-level keys that contain "lg_man_id", such as "ball_chara_lg_man_id". A value
		/// that does not parse as an int fails the check. Negative ids are skipped. Any other id
		/// must match a character in _chara_list. Example: -1 passes, and 12 fails when no
		/// character on the field has lg_man_id 12. Nested maps are not visited.
		/// </summary>
		bool tmp_IsSaveDataCheck( IDictionary<string,object> meta_obj ) {
			foreach( KeyValuePair<string,object> pair in meta_obj ) {
				string key = pair.Key;
				if( key.Contains ("lg_man_id") ) {
					int chara_lg_man_id;
					if( int.TryParse ( pair.Value.ToString(), out chara_lg_man_id ) == false ) {
						return false;
					}
					if( chara_lg_man_id >= 0 ) {
						Chara find_chara = GetFindChara_formLgManId ( chara_lg_man_id );
						if( find_chara == null ) {
							// いなかった。
							return false;
						}
					}
				}
			}

			return true;
		}

		public int GetTurnPhaseNo() {
			return _turn_phase_no;
		}
		public GameObject GetUIItemObj() {
			return _ui_item;
		}
		public void SetPassPrevBallChara( Chara chara ) {
			_pass_prev_ball_chara = chara;
		}
		public Chara GetPassPrevBallChara() {
			return _pass_prev_ball_chara;
		}
		/// <summary>
		/// By default this searches only the on-field players; is_all_player widens it to the whole
		/// roster. The first match wins, and null comes back when nothing matches.
		/// </summary>
		public Chara GetFindPlayer_fromGlobalManId( string global_man_id, bool is_all_player=false ) {
			Chara[] target_ary;
			if( is_all_player ) {
				target_ary = _all_player_ary;
			}
			else {
				target_ary = _player_ary;
			}
			for( int i = 0; i < target_ary.Length; i ++ ) {
				if( target_ary[i].GetGlobalManId() == global_man_id ) {
					return target_ary[i];
				}
			}
			return null;
		}
		public Chara GetFindPlayer( int man_id, bool is_all_player=false ) {
			Chara[] target_ary;
			if( is_all_player ) {
				target_ary = _all_player_ary;
			}
			else {
				target_ary = _player_ary;
			}
			for( int i = 0; i < target_ary.Length; i ++ ) {
				if( target_ary[i].GetManId() == man_id ) {
					return target_ary[i];
				}
			}
			return null;
		}
		/// <summary>
		/// Searches on-field enemies unless is_all_enemy is set; the first match wins, and null
		/// comes back when nothing matches.
		/// </summary>
		public Chara GetFindEnemy( int man_id, bool is_all_enemy=false ) {
			Chara[] target_ary;
			if( is_all_enemy ) {
				target_ary = _all_enemy_ary;
			}
			else {
				target_ary = _enemy_ary;
			}
			for( int i = 0; i < target_ary.Length; i ++ ) {
				if( target_ary[i].GetManId() == man_id ) {
					return target_ary[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Signals the start of an event turn to each character in _chara_list.
		/// </summary>
		public void BeginEventTrun() {
			foreach( var chara in _chara_list ) {
				chara.BeginEventTern();
			}
		}

		/// <summary>
		/// Searches only the characters on the field; use GetFindAllChara_formLgManId to include
		/// the bench.
		/// </summary>
		public Chara GetFindChara_formLgManId( int lg_man_id ) {
			foreach( var chara in _chara_list ) {
				if( chara.GetLgManId() == lg_man_id ) {
					return chara;
				}
			}

			return null;
		}
		/// <summary>
		/// Players are searched before enemies, so a player wins if both sides share an lg_man_id.
		/// </summary>
		public Chara GetFindAllChara_formLgManId( int lg_man_id ) {
			foreach( var chara in _all_player_ary ) {
				if( chara.GetLgManId() == lg_man_id ) {
					return chara;
				}
			}
			foreach( var chara in _all_enemy_ary ) {
				if( chara.GetLgManId() == lg_man_id ) {
					return chara;
				}
			}

			return null;
		}

		/// <summary>
		/// Uses the character's current _pos as the origin and passes my_chara along as an
		/// exclusion.
		/// </summary>
		public Chara GetFind_NearChara( Chara my_chara, bool is_enemy ) {
			return GetFind_NearChara_Pos( my_chara._pos, is_enemy, my_chara );
		}

		/// <summary>
		/// Picks the on-field member of the chosen side whose formation position, not current
		/// position, is closest to pos, skipping anyone in exclusion_chara_ary. Squared distance
		/// keeps the same order, so no square root is needed. On a tie the earlier member is kept:
		/// squared distances 25, 9, 9 select the second one. Returns null when every member is
		/// excluded.
		/// </summary>
		public Chara GetFind_NearChara_FormationPos( Vector2 pos, bool is_enemy, params Chara[] exclusion_chara_ary ) {
			Chara ret_chara = null;
			float ret_len = 0;

			Chara[] attack_ary;
			if( is_enemy ) {
				attack_ary = _enemy_ary;
			}
			else {
				attack_ary = _player_ary;
			}
			for( int i = 0; i < attack_ary.Length; i++ ) {
				Chara chara = attack_ary[i];
				bool is_ok = true;
				for( int j = 0; j < exclusion_chara_ary.Length; j ++ ) {
					if( exclusion_chara_ary[j] == chara ) {
						is_ok = false;
						break;
					}
				}
				if( is_ok == false ) {
					continue;
				}

				float len = Common.GetCalcPointLengthSqr( pos, chara.GetFormationPos() );
				if( ret_chara == null || ret_len > len ) {
					ret_chara = chara;
					ret_len = len;
				}
			}

			return ret_chara;
		}
	}
}
