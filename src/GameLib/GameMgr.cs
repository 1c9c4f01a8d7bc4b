/*
 * Holds the application-wide game state as a singleton that GetInstance creates on first use; it
 * owns a persistent GameObject whose GameMgrMonoBehaviour runs every coroutine and HTTP helper
 * this class starts. Startup runs as a chain: StartupScene launches sub_func_startup_game, which
 * fetches server domains, waits for InstallMgr, loads the master DB files on a background thread,
 * runs AfterInstallProcess and then subfunc_login, whose response reaches responseBootData. The
 * master tables, user characters, decks, tutorial progress and code results live in fields here
 * and are read through keyed or linear getters. UpdateSystemRespons applies later server responses
 * to this class and to other singletons. The class also drives the indicator and loading panels,
 * queued character asset loads with reload flags, cache deletion, and the menu canvas and footer.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;
using GameLib;

namespace GameLib
{
	/// <summary>
	/// アプリケーション全体を管理
	/// </summary>
	class GameMgr
	{
		/// <summary>
		/// The single instance, assigned only by GetInstance (which also runs Startup) and set back
		/// to null by FreeInstance.
		/// </summary>
		protected static GameMgr s_instance;
		/// <summary>
		/// Persistent root object created once by Startup. Every object made through CreateSysObj
		/// is parented under it, and FreeInstance destroys it.
		/// </summary>
		protected GameObject _sys_game_obj;
		/// <summary>
		/// Component on the root object. This class is not a MonoBehaviour, so every StartCoroutine
		/// call here and every HttpSimple request goes through this component.
		/// </summary>
		protected GameMgrMonoBehaviour _sys_mono_behaviour;
		/// <summary>
		/// Starts true, so IsStartupGame reports ready before any startup has run. StartupScene
		/// sets it false before launching the startup coroutine, and only that coroutine's normal
		/// end sets it true again.
		/// </summary>
		protected bool _is_startup_FuncEnd = true;
		/// <summary>
		/// Becomes true when the startup coroutine finishes with install and login satisfied. While
		/// it is true, StartupScene does nothing; ResetSystem clears it.
		/// </summary>
		protected bool _is_startup_ok;
		/// <summary>
		/// Completion flag of AfterInstallProcess. exeAfterInstallProcess clears it before starting
		/// the coroutine, and isEndAfterInstall reports it.
		/// </summary>
		protected bool _is_install_end_func_ok;
		/// <summary>
		/// Set by subfunc_login only after all of its steps finish. The startup coroutine skips
		/// login while it is true, and ResetSystem clears it.
		/// </summary>
		protected bool _is_user_check_cmp;
		
		// 入力検知オブジェクト.
		private SSPUnit _ssp_touch;
		
		// Debug用の描画用オブジェクト.
		private GameObject _debug_status;
		/// <summary>
		/// Debug display objects, instantiated from prefabs by StartupDebug as children of the
		/// system root.
		/// </summary>
		private GameObject _debug_time;
		private GameObject _debug_memory;
		private GameObject _debug_camera;
		private GameObject _debug_button;
		
		// 汎用描画用オブジェクト.
		private GameObject _loading_camera;
		/// <summary>
		/// Camera instances created in Startup through CreateSysObj, so they survive scene loads
		/// with the root.
		/// </summary>
		private GameObject _skybox_camera;
		
		// 共通コントロール用オブジェクト
		private GameObject _ssp_view;
		private GameObject _error_panel;
		
		
		// 画面パネル管理.
		private OnlyOneObjManager _panel_mgr = new OnlyOneObjManager();
		/// <summary>
		/// Keys under which Startup registers the indicator and loading prefabs in _panel_mgr. The
		/// panel methods create and release instances by these keys.
		/// </summary>
		private const string PANEL_KEY_INDCATOR = "indicator";
		private const string PANEL_KEY_LOADING = "loading";
		/// <summary>
		/// Default mask alpha for the indicator. StartIndicatorPanel recolors the mask only when it
		/// is given a different value.
		/// </summary>
		private const float INDICATOR_MASK_ALPHA = 0.5f;
		
		// マスタDBファイルの復号キー.
		private const string DB_ENCODE_KEY = "DB_ENCODE_KEY_PLACEHOLDER";
		
		// 共通マネージャー.
		protected CommonManager _active_cmn_mgr;
		
		// キャラデータ関連.
		protected CharaUtil _chara_util = new CharaUtil();
		
		// DB情報の読み込み.
		private bool _loaded_db_master = false;
		/// <summary>
		/// Written from the loader thread by LoadMasterData2 when loading did not reach the end.
		/// The startup coroutine polls it each frame and resets it before sending the user back to
		/// the top.
		/// </summary>
		private bool _is_load_master_error = false;
		/// <summary>
		/// Set together with _loaded_db_master as the final step of a complete master load.
		/// </summary>
		private bool _isEndLoadMasterData = false;
		
		/// <summary>
		/// Formation master, filled from formation_data_m.dat during the master load.
		/// GetSettingDeckId_PositionList and GetFormationDataAry read it.
		/// </summary>
		private FormationMasterData _formation_master_data = new FormationMasterData();
		/// <summary>
		/// League, division and reward master records in file order. The getters below search them
		/// linearly and return the first match.
		/// </summary>
		private List<League2DataM> _league_data_m_list = new List<League2DataM>();
		private List<League2DivisionDataM> _league_division_data_m_list = new List<League2DivisionDataM>();
		private List<League2RewardDataM> _league_reward_data_m_list = new List<League2RewardDataM>();
		/// <summary>
		/// Exhibition master records. LoadMasterData2Sub also appends one derived record per team
		/// battle, so team battles are found by exhibition id as well.
		/// </summary>
		private List<Exhibition2DataM> _exhibition_data_m_list = new List<Exhibition2DataM>();
		/// <summary>
		/// Team battle master records, each already given the master load reference time through
		/// Setup.
		/// </summary>
		private List<TeamBtlDataM> _team_btl_data_m_list = new List<TeamBtlDataM>();
		private List<Exhibition2RewardDataM> _exhibition_reward_data_m_list = new List<Exhibition2RewardDataM>();
		/// <summary>
		/// Team battle character SP records, filtered and sorted by GetTeamBtlCharaSpDataMList.
		/// </summary>
		private List<TeamBtlCharaSpDataM> _team_btl_chara_sp_data_m_list = new List<TeamBtlCharaSpDataM>();
		/// <summary>
		/// Event league character SP records. Three lookups filter them by event, league type,
		/// league, division and, where they apply, effect, character and appearance.
		/// </summary>
		private List<Event2LeagueCharaSpDataM> _event2_league_chara_sp_data_m_list = new List<Event2LeagueCharaSpDataM>();
		/// <summary>
		/// Campaign records, loaded only if campaign_data_m.dat exists. GetActiveCampaignDataMList
		/// filters them by the current time.
		/// </summary>
		private List<CampaignDataM> _campaign_data_m_list = new List<CampaignDataM>();
		/// <summary>
		/// Per-rarity limit-break records, loaded only if their file exists.
		/// GetCharaParamMaxDataMap reads them for rarities above 7.
		/// </summary>
		private List<CharaFragmentRarityDataM> _chara_fragment_rarity_data_m = new List<CharaFragmentRarityDataM>();

		/// <summary>
		/// Static so the thread's exception handler can read it. It holds the skill whose sub
		/// passive Setup is running, so a failure there reports that skill's id.
		/// </summary>
		static private SkillData _lastSkill = null;
		
		/// <summary>
		/// Reference time taken on the main thread just before the loader thread starts. It is
		/// passed to TeamBtlDataM.Setup and EventMasterDataHolder.SetData.
		/// </summary>
		private DateTime _loadMasterExeTime = new DateTime();
		
		// 広告ID.
		private string _adverId = string.Empty;
		
		// キャッシュ削除完了フラグ.
		private bool _is_end_cache_delete = true;
		
		// 定数情報.
		protected Dictionary<string, string> _const_data = new Dictionary<string, string>();
		
		/// <summary>
		/// CharaDataM per chara_id, built during the master load. AddCharaDataM replaces an
		/// existing entry for the same id.
		/// </summary>
		protected Dictionary<int, CharaDataM> _chara_data_m_dic = new Dictionary<int, CharaDataM>();
		/// <summary>
		/// CharaMasterData per chara_id. SetCharaMasterData overwrites by id.
		/// </summary>
		protected Dictionary<int, CharaMasterData> _charaData = new Dictionary<int, CharaMasterData>();
		
		/// <summary>
		/// Every chara id ever passed to ReadCharaProfDataRequest. Nothing in this class removes
		/// ids, so each id starts at most one profile read.
		/// </summary>
		protected List<int> _chara_prog_request = new List<int>();
		/// <summary>
		/// Profiles filled by ReadCharaProfDataCoroutine or SetCharaProfData, keyed by chara id.
		/// </summary>
		protected Dictionary<int, CharaProfData> _chara_prof_data = new Dictionary<int, CharaProfData>();
		
		/// <summary>
		/// Character growth rows keyed by their _lv. A later row with the same level replaces an
		/// earlier one.
		/// </summary>
		protected Dictionary<int, StdChara.GrowData> _chara_grow_data = new Dictionary<int, StdChara.GrowData>();
		
		// ユーザー経験値表、設定情報  
		// 育成データ.
		public struct UserGrowData
		{
			/// <summary>
			/// Level. IsEmpty treats 0 as "no record".
			/// </summary>
			public int _lv;
			/// <summary>
			/// Experience value read from the master row. GetUserGrowData_fromExp and
			/// GetNextUserLvExp compare against it.
			/// </summary>
			public long _exp;
			/// <summary>
			/// Extra action and friend maxima taken from the master row.
			/// </summary>
			public int _add_act_max;
			public int _add_friend_max;
			
			/// <summary>
			/// Shared "no data" value, returned by GetUserGrowData2 and GetUserGrowData_fromExp
			/// when nothing matches.
			/// </summary>
			static public readonly UserGrowData empty;
			
			/// <summary>
			/// Assigns zero to every field of empty; a default struct already holds these values,
			/// so the result is all-zero.
			/// </summary>
			static UserGrowData()
			{
				empty._lv = 0;
				empty._exp = 0;
				empty._add_act_max = 0;
				empty._add_friend_max = 0;
			}
			
			/// <summary>
			/// Only the level decides emptiness: a record with level 0 counts as empty whatever its
			/// exp or limits hold.
			/// </summary>
			public bool IsEmpty(){
				if(_lv == 0){
					return true;
				}
				return false;
			}
		}
		/// <summary>
		/// Struct copies of user growth rows keyed by level, filled by SetUserGrowData.
		/// GetUserGrowData(int) indexes it directly.
		/// </summary>
		protected Dictionary<int, UserGrowData> _userGrowData = new Dictionary<int, UserGrowData>();	// ユーザー経験値表、設定情報  

		/// <summary>
		/// The same rows as UserGrowDataM objects, in file order. GetUserGrowDataM_fromExp scans it
		/// from the end, so it relies on that order rising in exp.
		/// </summary>
		private List<UserGrowDataM> _user_grow_data = new List<UserGrowDataM>();

		// ガチャポイント.
		protected Dictionary<string, int> _virtual_currancy = new Dictionary<string, int>(){
									{"free", 0},
									{"pay", 0}};
		
		// セリフデータ.
		protected Dictionary<int, List<SerifData> > _serif_data_ary = new Dictionary<int, List<SerifData>>();
		
		// オブジェクトデータ.
		protected Dictionary<int, Dictionary<int, ObjectData>> _object_data2_ary = new Dictionary<int, Dictionary<int, ObjectData>>();
		
		// キャラデータ.
		protected Dictionary<int, StdChara.CharaDataEx> _chara_data_ary = new Dictionary<int, StdChara.CharaDataEx>();
		
		// デッキデータ.
		protected Dictionary<int, Deck2.DeckData> _deck_data_ary = new Dictionary<int, Deck2.DeckData>();
		
		// フォーメーションデータ.
		protected Dictionary<int, Deck2.FormationReleaseData> _formation_release_data_ary = new Dictionary<int, Deck2.FormationReleaseData>();
		
		// 育成タイプ.
		protected Dictionary<int, StdChara.TypeData> _grow_type_data_ary = new Dictionary<int, StdChara.TypeData>();
		
		// 外見データ.
		protected Dictionary<int, Dictionary<string, StdChara.AppearanceData>> _appearance_data_ary = new Dictionary<int, Dictionary<string, StdChara.AppearanceData>>();

		// スキルデータ.
		protected Dictionary<int, SkillData> _skill_data_ary = new Dictionary<int, SkillData>();
		
		// サブパッシブノードデータ.
		protected Dictionary<int, List<SkillDataSubPassive.Node>> _skill_sub_passive_node_data_ary = new Dictionary<int, List<SkillDataSubPassive.Node>>();

		// アドベンチャー関連.
		// シナリオカテゴリーはアドベンチャー一覧の情報表示でのみ参照するので、メモリ節約のため必要になったタイミングで読み込む.
		// シナリオユーザー情報は常に持っておく.
		protected Dictionary<int, Dictionary<int, string> > _scenario_category_data = new Dictionary<int, Dictionary<int, string>>();
		/// <summary>
		/// Scenario progress per adventure id, filled from login boot data by
		/// SetScenarioUserInfoData.
		/// </summary>
		protected Dictionary<string, Adv.StdAdv.ScenarioUserInfo> _sceanrio_user_info_data_ary = new Dictionary<string, Adv.StdAdv.ScenarioUserInfo>();
		
		// イベント管理
		public struct EventBanner{
			public int _event_id;
			public bool _event_flg;
		}
		/// <summary>
		/// Event banner id and flag. subfunc_login resets them to -1 and false after each login.
		/// </summary>
		private EventBanner _eventBannerData = new EventBanner();
		
		// ランキングデータ.
		protected Dictionary<int, CharaRankingData> _chara_ranking_data_ary = new Dictionary<int, CharaRankingData>();
		
		// リーグ状態.
		protected int _league_state = -1;
		
		// LOBI画面用.
		protected Lobi.LobiRecordData _lobiRecData = new Lobi.LobiRecordData();
		
		// チュートリアル.
		protected Dictionary<int, int> _tutorialSceneList = new Dictionary<int, int>();
		// チュートリアル進行(シーンごとの値): READY = 始める準備ができた.
		public enum TUTORIAL { READY = 1 }
		/// <summary>
		/// Set when a tutorial setter changes _tutorialSceneList. ClearTutorialFlag resets it, so a
		/// caller can tell when progress needs saving.
		/// </summary>
		protected bool _isUpdateTutorialSceneList = false;
		
		// 特別ユーザーデータ.
		protected Dictionary<int, SpecialUserData> _special_user_data = new Dictionary<int, SpecialUserData>();
		
		// MANAGE建築解放データ.
		protected Dictionary<int, ManageBuildReleaseData> _manage_build_release_data = new Dictionary<int, ManageBuildReleaseData>();
		
		// コードデータ.
		protected Dictionary<int, CodeData> _code_data_ary = new Dictionary<int, CodeData>();

		// 追加宿舎データ.
		protected Dictionary<int, int> _add_house_data_ary = new Dictionary<int, int>();

		// シナリオカテゴリー読み込み中かどうか.
		protected bool _reading_scenario_category = false;
		
		// 最初の起動かどうか.
		protected bool _is_first_start = false;
		
		// キャラ読み込み状態.
		private bool _loading_chara = false;
		/// <summary>
		/// Reload flags: set when a start request arrives while the matching load is still running.
		/// The load coroutine starts the request again once its current batch ends.
		/// </summary>
		private bool _reloading_chara = false;
		private bool _loading_chara_icon = false;
		private bool _reloading_chara_icon = false;
		private bool _loading_chara_league = false;
		private bool _reloading_chara_league = false;
		
		// メニュー.
		private GameObject _menuCanvasObj;
		/// <summary>
		/// Menu component and footer manager. ReleaseMenu and ReleaseFooter drop them.
		/// </summary>
		private MenuVer5 _menu;
		private MenuHiddenFooterManager _footerManager;
		
		// フォント更新対象テキスト.
		private List<UnityEngine.UI.Text> _canvasTextList = new List<UnityEngine.UI.Text>();
		
		#region スカウトからの入札データ
		/// <summary>
		/// プレーデータ
		/// </summary>
		public ScoutPlayData ScoutPlayData { get; set; }

		/// <summary>
		/// スカウト抽選結果
		/// </summary>
		public ScoutResultData ScoutResultData { get; set; }
		#endregion

		/// <summary>
		/// 広告ID.
		/// </summary>
		public string AdverId
		{
			get {
				return _adverId;
			}
			set {
				_adverId = value;
			}
		}

		/// <summary>
		/// Passes through to the system MonoBehaviour, which exists once GetInstance has run
		/// Startup.
		/// </summary>
		public bool IsAllowResumeHttpRequest
		{
			get { 
				return _sys_mono_behaviour.IsAllowResumeHttpRequest; 
			}
			set { 
				_sys_mono_behaviour.IsAllowResumeHttpRequest = value; 	
			}
		}

		// ローカルデータ.
		public LocalData Loacl_data { get; set; }
		
		/*
		 * 現在のコマンドマネージャーを設定
		 */
		public void SetActiveCommonMgr( CommonManager cmn_mgr )
		{
			_active_cmn_mgr = cmn_mgr;
		}

		/*
		 * 現在のコマンドマネージャーを取得
		 */
		public CommonManager GetActiveCommonMgr()
		{
			return _active_cmn_mgr;
		}
		
		/**
		 * ゲーム開始フラグ.
		 */
		public  bool STARTUP_GAME_FLAG{ get; set; }
		
		
		/**
		 *　デフォルトコンストラクタ.
		 */
		public GameMgr() {
			// スカウト.
			ScoutPlayData = null;
			// Scout data starts empty; other screens assign it through the public properties.
			ScoutResultData = null;
			
			// Local user data is read from user_data.dat as soon as the instance is built.
			// subfunc_login reloads it, and AfterInstallProcess writes the data version back.
			Loacl_data = new LocalData(Common.GetLocalFilePath("user_data.dat"));
			Loacl_data.Load();
			
			// Nothing in this class reads or sets the game-start flag after construction; it is a
			// public property for callers.
			STARTUP_GAME_FLAG = false;
		}
		
		/// <summary>
		/// キャラ関連ユーティリティを取得.
		/// </summary>
		public CharaUtil GetCharaUtil()
		{
			return _chara_util;
		}
		
		/// <summary>
		/// フォーメーションマスタを取得.
		/// </summary>
		public FormationMasterData GetFormationMasterData()
		{
			return _formation_master_data;
		}
		
		/// <summary>
		/// イベントリーグキャラSPリストを取得(表示順).
		/// </summary>
		public List<Event2LeagueCharaSpDataM> GetEventLeagueCharaSpDataMList( int event_id, LEAGUE_TYPE league_type, int league_id, int division_id )
		{
			// Keeps records matching all four keys and then sorts them, so the caller gets display
			// order rather than load order.
			List<Event2LeagueCharaSpDataM> ret_list = new List<Event2LeagueCharaSpDataM>();
			for( int i = 0; i < _event2_league_chara_sp_data_m_list.Count; i++ ) {
				Event2LeagueCharaSpDataM data = _event2_league_chara_sp_data_m_list[i];
				if( data.GetEventId() == event_id && data.GetLeagueType() == league_type && data.GetLeagueId() == league_id && data.GetDivisionId() == division_id ) {
					ret_list.Add( data );
				}
			}
			// The comparison subtracts sort values: with sort values 3 and 10 it returns -7, so
			// the record with 3 comes first.
			ret_list.Sort( (a, b) => a.GetSortVal() - b.GetSortVal() );
			return ret_list;
		}
		
		/// <summary>
		/// リーグ管理IDからイベントリーグキャラSPリストを取得.
		/// </summary>
		public List<Event2LeagueCharaSpDataM> GetEventLeagueCharaSpDataMList_fromLeagueManId( int event_id, string league_man_id, CHARA_SP_EFFECT_ID effect_id )
		{
			int league_id;
			LEAGUE_TYPE league_type;
			int division_id, sub_id;
			// Splits the league management id into type, league id, division id and sub id. The
			// sub id is parsed but does not take part in the match below.
			League2Util.PauseLeagueManId( out league_type, out league_id, out division_id, out sub_id, league_man_id );
			List<Event2LeagueCharaSpDataM> ret_list = new List<Event2LeagueCharaSpDataM>();
			// Unlike the overload above, this one also matches on effect id and does not sort, so
			// results stay in load order.
			for( int i = 0; i < _event2_league_chara_sp_data_m_list.Count; i++ ) {
				Event2LeagueCharaSpDataM data = _event2_league_chara_sp_data_m_list[i];
				if( data.GetEventId() == event_id && data.GetLeagueType() == league_type && data.GetLeagueId() == league_id && data.GetDivisionId() == division_id && data.GetEffectId() == effect_id ) {
					ret_list.Add( data );
				}
			}
			return ret_list;
		}
		
		/// <summary>
		/// イベントリーグキャラSPを取得(外見指定が無ければ共通設定).
		/// </summary>
		public Event2LeagueCharaSpDataM GetEventLeagueCharaSpDataM( int event_id, LEAGUE_TYPE league_type, int league_id, int division_id, int chara_id, int chara_pose, int chara_costume )
		{
			// Looks up the common record first, stored with pose-costume id "-1", and the EV_POINT
			// effect.
			Event2LeagueCharaSpDataM common_data = tmp_GetEventLeagueCharaSpDataM( event_id, CHARA_SP_EFFECT_ID.EV_POINT, league_type, league_id, division_id, chara_id, "-1" );
			// StdChara.CharaFormat of pose and costume produces the key string that is compared
			// with each record's pose-costume id.
			string pose_costume = StdChara.CharaFormat( chara_pose, chara_costume );
			Event2LeagueCharaSpDataM appearance_data = tmp_GetEventLeagueCharaSpDataM( event_id, CHARA_SP_EFFECT_ID.EV_POINT, league_type, league_id, division_id, chara_id, pose_costume );
			// A record for the exact appearance wins. Otherwise the common record is returned,
			// which is null when neither exists.
			if( appearance_data != null ) {
				return appearance_data;
			}
			return common_data;
		}
		
		/// <summary>
		/// Linear scan that returns the first record matching all seven keys in load order, or
		/// null.
		/// </summary>
		private Event2LeagueCharaSpDataM tmp_GetEventLeagueCharaSpDataM( int event_id, CHARA_SP_EFFECT_ID effect_id, LEAGUE_TYPE league_type, int league_id, int division_id, int chara_id, string chara_pose_costume )
		{
			for( int i = 0; i < _event2_league_chara_sp_data_m_list.Count; i++ ) {
				Event2LeagueCharaSpDataM data = _event2_league_chara_sp_data_m_list[i];
				if( data.GetEventId() == event_id && data.GetEffectId() == effect_id && data.GetLeagueType() == league_type && data.GetLeagueId() == league_id && data.GetDivisionId() == division_id && data.GetCharaId() == chara_id && data.GetPoseCostumeId() == chara_pose_costume ) {
					return data;
				}
			}
			return null;
		}
		
		public List<League2DataM> GetLeagueDataMList()
		{
			return _league_data_m_list;
		}
		
		public List<League2DivisionDataM> GetLeagueDivisionDataMList()
		{
			return _league_division_data_m_list;
		}
		
		/// <summary>
		/// Returns the first division record whose league and division ids both match, or null.
		/// </summary>
		public League2DivisionDataM GetLeagueDivisionDataM( int league_id, int division_id )
		{
			for( int i = 0; i < _league_division_data_m_list.Count; i++ ) {
				League2DivisionDataM data = _league_division_data_m_list[i];
				if( data._league_id == league_id && data._division_id == division_id ) {
					return data;
				}
			}
			return null;
		}
		
		public List<League2RewardDataM> GetLeagueRewardDataMList()
		{
			return _league_reward_data_m_list;
		}
		
		public List<Exhibition2DataM> GetExhibitionDataMList()
		{
			return _exhibition_data_m_list;
		}
		
		public List<Exhibition2RewardDataM> GetExhibitionRewardDataMList()
		{
			return _exhibition_reward_data_m_list;
		}
		
		/// <summary>
		/// チーム対戦キャラSPリストを取得(表示順).
		/// </summary>
		public List<TeamBtlCharaSpDataM> GetTeamBtlCharaSpDataMList( int exhibition_id, TEAM_BTL_TEAM_ID team_id )
		{
			List<TeamBtlCharaSpDataM> ret_list = new List<TeamBtlCharaSpDataM>();
			// The count is read once at loop start; the loop only reads the list.
			for( int count = _team_btl_chara_sp_data_m_list.Count, i = 0; i < count; i++ ) {
				TeamBtlCharaSpDataM data = _team_btl_chara_sp_data_m_list[i];
				if( data.GetExhibitionId() == exhibition_id && data.GetTeamId() == team_id ) {
					ret_list.Add( data );
				}
			}
			// Same subtraction sort as the event list, so lower sort values come first.
			ret_list.Sort( (a, b) => a.GetSortVal() - b.GetSortVal() );
			return ret_list;
		}
		
		/// <summary>
		/// Exact lookup, including the pose-costume string. The "-1" string selects the record
		/// shared by every appearance.
		/// </summary>
		public TeamBtlCharaSpDataM GetTeamBtlCharaSpDataM_Simple( int exhibition_id, TEAM_BTL_TEAM_ID team_id, int chara_id, string pose_cos_id )
		{
			for( int i = 0; i < _team_btl_chara_sp_data_m_list.Count; i++ ) {
				TeamBtlCharaSpDataM data = _team_btl_chara_sp_data_m_list[i];
				if( data.GetExhibitionId() == exhibition_id && data.GetTeamId() == team_id && data.GetPoseCostumeId() == pose_cos_id && data.GetCharaId() == chara_id ) {
					return data;
				}
			}
			return null;
		}
		
		/// <summary>
		/// チーム対戦キャラSPを取得(外見指定が無ければ共通設定).
		/// </summary>
		public TeamBtlCharaSpDataM GetTeamBtlCharaSpDataM( int exhibition_id, TEAM_BTL_TEAM_ID team_id, int chara_id, int chara_pose, int chara_costume )
		{
			// Builds the appearance key with two zero-padded digits for each part: pose 1 and
			// costume 3 give "0103".
			string pose_cos_id = string.Format( "{0:D2}{1:D2}", chara_pose, chara_costume );
			TeamBtlCharaSpDataM data = GetTeamBtlCharaSpDataM_Simple( exhibition_id, team_id, chara_id, pose_cos_id );
			if( data == null ) {
				// Falls back to the common record when the exact appearance has none; the result
				// can still be null.
				data = GetTeamBtlCharaSpDataM_Simple( exhibition_id, team_id, chara_id, "-1" );
			}
			return data;
		}
		
		public TeamBtlCharaSpDataM GetTeamBtlCharaSpDataM( int exhibition_id, TEAM_BTL_TEAM_ID team_id, StdChara.CharaDataEx chara_data )
		{
			// Convenience overload that takes id, pose and costume from the character data.
			return GetTeamBtlCharaSpDataM( exhibition_id, team_id, chara_data._chara_id, chara_data._pose, chara_data._costume );
		}
		
		/// <summary>
		/// The exhibition list also holds the records derived from team battles, so this finds
		/// team-battle ids too.
		/// </summary>
		public Exhibition2DataM GetExhibitionDataM( int exhibition_id )
		{
			for( int i = 0; i < _exhibition_data_m_list.Count; i++ ) {
				if( _exhibition_data_m_list[i]._exhibition_id == exhibition_id ) {
					return _exhibition_data_m_list[i];
				}
			}
			return null;
		}
		
		/// <summary>
		/// Linear searches that return the first record with the given id, or null.
		/// </summary>
		public TeamBtlDataM GetTeamBtlDataM( int exhibition_id )
		{
			for( int i = 0; i < _team_btl_data_m_list.Count; i++ ) {
				if( _team_btl_data_m_list[i].GetExhibitionId() == exhibition_id ) {
					return _team_btl_data_m_list[i];
				}
			}
			return null;
		}
		
		public Exhibition2RewardDataM GetExhibitionRewardDataM( int exhibition_id )
		{
			for( int i = 0; i < _exhibition_reward_data_m_list.Count; i++ ) {
				if( _exhibition_reward_data_m_list[i]._exhibition_id == exhibition_id ) {
					return _exhibition_reward_data_m_list[i];
				}
			}
			return null;
		}
		
		public League2DataM GetLeagueDataM( int league_id )
		{
			for( int i = 0; i < _league_data_m_list.Count; i++ ) {
				if( _league_data_m_list[i]._league_id == league_id ) {
					return _league_data_m_list[i];
				}
			}
			return null;
		}
		
		public League2RewardDataM GetLeagueRewardData( int league_id, int division_id )
		{
			for( int i = 0; i < _league_reward_data_m_list.Count; i++ ) {
				if( _league_reward_data_m_list[i]._league_id == league_id && _league_reward_data_m_list[i]._division_id == division_id ) {
					return _league_reward_data_m_list[i];
				}
			}
			return null;
		}
		
		public CampaignDataM GetCampaignDataM( int campaign_id )
		{
			for( int i = 0; i < _campaign_data_m_list.Count; i++ ) {
				if( _campaign_data_m_list[i].GetCampaignId() == campaign_id ) {
					return _campaign_data_m_list[i];
				}
			}
			return null;
		}
		
		/// <summary>
		/// 開催中のキャンペーンリストを取得.
		/// </summary>
		public List<CampaignDataM> GetActiveCampaignDataMList()
		{
			List<CampaignDataM> ret_list = new List<CampaignDataM>();
			// Current time from TimeManager; the false argument is passed as it stands.
			DateTime now = TimeManager.GetNowDateTime(false);
			for( int i = 0; i < _campaign_data_m_list.Count; i++ ) {
				CampaignDataM data = _campaign_data_m_list[i];
				// Start is inclusive and end exclusive. A campaign running 10:00 to 12:00 counts
				// as active at 10:00 but not at 12:00.
				if( now >= data.GetStartTime() && now < data.GetEndTime() ) {
					ret_list.Add( data );
				}
			}
			return ret_list;
		}
		
		/// <summary>
		/// カンマ区切りのキャンペーンID文字列からキャンペーンリストを取得.
		/// </summary>
		public List<CampaignDataM> GetCampaignDataMList_fromCampaignIdAryStr( string campaign_id_ary )
		{
			List<CampaignDataM> ret_list = new List<CampaignDataM>();
			// Given "3,x,-1,5", id 3 is looked up, "x" fails to parse and is skipped, -1 is
			// skipped as negative, and 5 is kept only if a record exists.
			string[] id_ary = campaign_id_ary.Split(',');
			for( int i = 0; i < id_ary.Length; i++ ) {
				int campaign_id;
				if( !int.TryParse( id_ary[i], out campaign_id ) ) {
					continue;
				}
				if( campaign_id < 0 ) {
					continue;
				}
				// Ids without a campaign record are dropped silently, so the result can be shorter
				// than the input.
				CampaignDataM data = GetCampaignDataM( campaign_id );
				if( data == null ) {
					continue;
				}
				ret_list.Add( data );
			}
			return ret_list;
		}
		
		/// <summary>
		/// 指定時刻・バージョンで表示するタイトル画像名を取得.
		/// </summary>
		public string GetNowTitleDisplayName( DateTime time, string version )
		{
			// Reads title_display_data_m.dat from disk on every call rather than keeping it.
			// Parsed records are collected first and then searched.
			List<TitleDisplayDataM> title_list = new List<TitleDisplayDataM>();
			int error_id = 0;
			string title_dir = "title/";
			// Any exception while reading or parsing is swallowed below and ends in the same
			// empty-string result as a missing file.
			try {
				string file_path = Common.GetLocalInstallFilePath( "db/title_display_data_m.dat" );
				// Returns empty when the title file is not installed, such as before the first
				// install.
				if( !System.IO.File.Exists( file_path ) ) {
					return string.Empty;
				}
				Dictionary<string, object> meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( file_path, DB_ENCODE_KEY, out error_id );
				// A non-zero error id from the DB loader also means no title.
				if( error_id != 0 ) {
					return string.Empty;
				}
				foreach( KeyValuePair<string, object> pair in meta_data ) {
					TitleDisplayDataM data = new TitleDisplayDataM();
					data.SetData_fromMetaObj( pair.Value as IDictionary<string, object> );
					title_list.Add( data );
				}
				// Returns the first record whose period contains the time and whose version string
				// equals the given one, prefixed with "title/".
				foreach( TitleDisplayDataM data in title_list ) {
					if( data.IsPeriod( time ) && version == data.GetVersion() ) {
						return title_dir + data.GetName();
					}
				}
			} catch( Exception ) {
			}
			return string.Empty;
		}
	
		/**
		 * インスタンスを取得.
		 */
		public static GameMgr GetInstance()
		{
			// なければ.
			if( s_instance == null )
			{
				// 生成.
				s_instance = new GameMgr();
				// Startup runs right after construction, so the first GetInstance call also builds
				// the system root, cameras and panel prefabs.
				s_instance.Startup();
			}
			
			return s_instance;
		}
		
		/**
		 * インスタンスの破棄.
		 */
		public static void FreeInstance()
		{
			// あったら.
			if( s_instance != null )
			{
				// Destroying the root also destroys its children and stops coroutines running on
				// its MonoBehaviour, which Unity does for a destroyed GameObject.
				if( s_instance._sys_game_obj != null )
				{
					// システムオブジェクト破棄.
					GameObject.Destroy( s_instance._sys_game_obj );
				}	
			}
			
			// The instance is dropped even if it had no root, so the next GetInstance builds a
			// fresh one and loads local data again.
			s_instance = null;
		}

		/// <summary>
		/// インスタンスが有る場合はtrue
		/// </summary>
		/// <returns><c>true</c>, if is created was ised, <c>false</c> otherwise.</returns>
		public static bool IsCreated()
		{
			// Only checks the field; unlike GetInstance it never creates the instance.
			if( s_instance == null ){
				return false;
			}
			return true;
		}

		
		/**
		 * カメラ設定.
		 */
		protected void tmp_setupCamera( Camera cam ){
			
			// Returns without work for a null camera or one without a GameObject.
			if( cam == null ){
				return;
			}
			if( cam.gameObject == null ){
				return;
			}
			CameraUtility cmr_utl = cam.gameObject.GetComponent<CameraUtility>();
			// Uses Unity's implicit bool, so a missing or destroyed CameraUtility skips Calc.
			if( cmr_utl ){
				cmr_utl.Calc();
			}
		}
		
		/**
		 * SSPVIEWのデフォルトパラメータが入った物を返す.
		 */
		public GameObject GetSSPViewDefaultObj()
		{
			return _ssp_view;
		}
		
		
		/**
		 * Monobehaviourを露出させる.
		 */
		public MonoBehaviour GetSystemMonobehaviour()
		{
			return _sys_mono_behaviour;
		}
		
		/**
		 * カメラ設定.
		 */
		public void SetupCamera()
		{
			// Makes sure the main camera has a CameraUtility before the loop below calls Calc on
			// it. Camera.main must exist, or this line throws.
			if( Camera.main.gameObject.GetComponent<CameraUtility>() == null ){
				Camera.main.gameObject.AddComponent<CameraUtility>();
			}
			// Resets the main camera's scale before the SSP view object is created from it.
			Camera.main.gameObject.transform.localScale = new Vector3(1f,1f,1f);
			_ssp_view = SSPUnit.CreateSSPViewObj( Camera.main.gameObject );
			// FindObjectsOfType returns only active cameras, so inactive ones are not set up.
			Camera[] cams = GameObject.FindObjectsOfType<Camera>();
			for( int i =0;i < cams.Length;i++ ){ 
				tmp_setupCamera(cams[i]);
			}
		}
		
		/**
		 * 起動処理呼び出し.
		 */
		protected void Startup()
		{
			// Guards only the root creation. The cameras and panel registrations below run on
			// every call.
			if( _sys_game_obj == null )
			{
				// 自分自身専用のゲームオブジェクトを作る.
				_sys_game_obj = new GameObject( "sys:" + typeof( GameMgr ).Name );
				// Keeps the root across scene loads, so system children and running coroutines
				// survive scene changes.
				GameObject.DontDestroyOnLoad( _sys_game_obj );
				_sys_mono_behaviour = _sys_game_obj.AddComponent<GameMgrMonoBehaviour>();
				// The component's Init is called once, right after it is added.
				_sys_mono_behaviour.Init();

			}
			
			// Both prefabs are instantiated under the root through CreateSysObj.
			_loading_camera = CreateSysObj( (GameObject)Resources.Load( "Prefabs/Common/Loading Camera" ) );
			_skybox_camera  = CreateSysObj( (GameObject)Resources.Load( "Prefabs/Common/SkyBoxCamera" ) );
			
			// Only the prefab originals are registered here; instances appear when a Start*Panel
			// method asks _panel_mgr for them.
			_panel_mgr.AddOriginalObject( PANEL_KEY_INDCATOR, Resources.Load<GameObject>( "Prefabs/Common/Indicator" ) );
			_panel_mgr.AddOriginalObject( PANEL_KEY_LOADING, Resources.Load<GameObject>( "Prefabs/Common/Loading_v5" ) );
			
			//ローディングヒント.
			ReadTipsData();
		}
		
		/**
		 * ローディング中かどうか.
		 */
		public bool IsLoadingPanel()
		{
			// A loading panel counts as shown while _panel_mgr holds an instance under its key.
			if( _panel_mgr.GetInstanceObject( PANEL_KEY_LOADING ) != null ){
				return true;
			}
			return false;
		}


		/**
		 * インディケーターを表示.
		 * a_alphaは、マスクの透明度(初期値は50%、黒)
		 */
		public void StartIndicatorPanel(float a_alpha=INDICATOR_MASK_ALPHA)
		{
			// Notes whether the indicator is new before CreateObj, because only a newly created
			// instance gets its mask recolored.
			bool tmp_new_flg = (_panel_mgr.GetInstanceObject( PANEL_KEY_INDCATOR ) == null) ? true : false;
			GameObject obj = _panel_mgr.CreateObj( PANEL_KEY_INDCATOR );
			// With the default alpha the prefab's mask color is kept. An indicator that already
			// exists keeps its color even if a different alpha is asked for.
			if(tmp_new_flg && a_alpha != INDICATOR_MASK_ALPHA && obj != null){
				GameObject maskObj = Common.GetFindGameObj_formPath(obj, "Mask");
				if(maskObj != null){
					// The mask becomes black with the requested alpha; 0.8 gives a darker mask
					// than the default 0.5.
					maskObj.GetComponent<SpriteRenderer>().color = new Color(0.0f,0.0f,0.0f,a_alpha);
				}
			}
		}
		
		/**
		 * インディケーターを非表示.
		 */
		public void EndIndicatorPanel()
		{
			// Releases through the normal path; ResetSystem uses the forced variant instead.
			_panel_mgr.ReleaseObj_fromKey( PANEL_KEY_INDCATOR );
		}
		
		/**
		 * ローディング表示.
		 */
		public void StartLoadingPanel()
		{
			// Creates the loading panel, then fills its tips text, so the text object must exist
			// on the new instance.
			_panel_mgr.CreateObj( PANEL_KEY_LOADING );
			setLoadingTips();
		}
		
		/**
		 * ローディング非表示.
		 */
		public void EndLoadingPanel()
		{
			_panel_mgr.ReleaseObj_fromKey( PANEL_KEY_LOADING );
		}
		
		/**
		 * ローディング強制終了.
		 */
		public void EndLoadingPanelForce()
		{
			// Forced release by key, for cases where the normal release does not remove the panel.
			_panel_mgr.ReleaseObj_fromKeyForce( PANEL_KEY_LOADING );
		}
		
		/**
		 * ローディングのヒント設定.
		 */
		public void setLoadingTips()
		{
			// Any failure, such as no panel, no "_dytext_tips" child or a missing key, is caught
			// and only logged with an empty message.
			try {
				GameObject loadingObj = _panel_mgr.GetInstanceObject(PANEL_KEY_LOADING);
				GameObject textObj = Common.GetFindGameObj(loadingObj, "_dytext_tips");
				UnityEngine.UI.Text cc = textObj.GetComponent<UnityEngine.UI.Text>();
				Dictionary<string, object> tipsList = UserData.getTipsList();
				if(tipsList.Count > 0) {
					// Random.Range with int bounds excludes the upper bound, so with 3 tips the
					// number is 1, 2 or 3. Tips must be keyed "1" to "N".
					int tipsNum = UnityEngine.Random.Range(1, tipsList.Count + 1);
					string getText = tipsList[tipsNum.ToString()].ToString();
					string text = TextUtil.GetGameText(getText , 23, false);
					cc.text = text;
				} else {
					// Fixed fallback line used when no tips have been loaded.
					string getText = "「ボールは友達」らしいのじゃが、＠蹴ったりして大丈夫なのかのぉ";
		   			string text = TextUtil.GetGameText(getText, 23, false);
					cc.text = text;
				}
			} catch {
				Debug.Log(string.Empty);
			}
		}
		
		/**
		 * PartyTrackのユーザーID設定.
		 */
		public void setPartytrackConfigure()
		{
			// A user id of -1 means no user data has loaded, so the configure call is skipped and
			// an error logged.
			int id = UserData.GetUserId();
			if( id == -1 ){
				Debug.LogError("PartyTrackConfigure error:UserDataLoadError" );				
				return;	
			}
			Advertise.PartyTrackSetConfigure(id.ToString());
		}

		/**
		 * NoAhの初期化.
		 */
		public void initNoah()
		{
			// Initializes the SDK through Advertise and then registers the current user id as its
			// GUID. subfunc_login repeats the registration after login.
			Advertise.NoahInit();
			Common.Log2("Noah SetGUID :"+UserData.GetUserId().ToString(),1);
			NoahUnity.Noah.Instance.SetGUID(UserData.GetUserId().ToString(), null);
		}

		
		/**
		 * デバッグ描画オブジェクト生成.
		 */
		protected void StartupDebug()
		{
			// デバッグ用ステータス表示.
			GameObject tmp_src_debug = (GameObject)Resources.Load("Prefabs/Debug/DebugStatus");			
			// Each debug prefab is loaded from Resources and instantiated as a child of the system
			// root.
			_debug_status = CreateSysObj(tmp_src_debug);
			
			// デバッグ用メモリ情報表示.
			tmp_src_debug = (GameObject)Resources.Load("Prefabs/Debug/DebugMemory");			
			_debug_memory = CreateSysObj(tmp_src_debug);
			
			// デバッグ用時間表示.
			tmp_src_debug = (GameObject)Resources.Load("Prefabs/Debug/DebugTime");			
			_debug_time = CreateSysObj(tmp_src_debug);
	
			// デバッグ用カメラ情報表示.
			tmp_src_debug = (GameObject)Resources.Load("Prefabs/Debug/DebugCamera");			
			_debug_camera = CreateSysObj(tmp_src_debug);
			
			// デバッグ描画用ボタン描画.
			tmp_src_debug = (GameObject)Resources.Load("Prefabs/Debug/DebugMenu");			
			_debug_button = CreateSysObj(tmp_src_debug);
		}
		
		/**
		 * デバッグ3D関連起動.
		 */
		public void StartupDebug3()
		{
		}
		
		/**
		 * 製品リリース用にデバッグ描画オブジェクトを破棄するか.
		 */
		protected void StartupReleaseDebug()
		{
		}
		
		/*
		 * システムオブジェクトを子供に設定.
		 */
		protected void AddChildGameObj(GameObject obj)
		{
			// Marks the object persistent and parents it under the root; the root must exist, so
			// Startup has to have run.
			GameObject.DontDestroyOnLoad(obj);
			obj.transform.parent = _sys_game_obj.transform;
		}
		
		/*
		 * システムオブジェクトを生成.
		 */
		public GameObject CreateSysObj(GameObject org_obj)
		{
			// Instantiates a copy of the prefab, so the original is not modified.
			GameObject ret_obj = GameObject.Instantiate(org_obj);
			AddChildGameObj(ret_obj);
			return ret_obj;
		}
		
		/*
		 * システムオブジェクトを生成(NULLから作る用)、
		 * Componentを付け外しする時にオブジェクトを作る.
		 */
		public GameObject CreateSysObj(string obj_name)
		{
			// Creates an empty named object under the root, for attaching components at runtime.
			GameObject ret_obj = new GameObject(obj_name);
			AddChildGameObj(ret_obj);
			return ret_obj;
		}
		
		/*
		 * システムオブジェクトを削除.
		 */
		public void DeleteSysObj(GameObject obj)
		{
			// Destroy takes effect at the end of the frame rather than at once.
			GameObject.Destroy(obj);
		}
		
		/*
		 * サーバーレスポンス情報でアプリの状態を更新.
		 */
		public void UpdateSystemRespons(Dictionary<string, object> respons_data)
		{
			/**
			 * 現在のユーザーのステータスをクリア.
			 */
			if( respons_data.ContainsKey("memory_clear") )
			{
				// "memory_clear" holds comma-separated ids, such as "2,5", each passed to
				// ClearFormServer. int.Parse throws on any non-numeric part.
				string response = respons_data["memory_clear"].ToString(); 
				string[] targetArray = response.Split(',');
				UserDataManager userDataMgr = Singleton<UserDataManager>.GetInstance();
				for( int i=0; i<targetArray.Length; i++ )
				{
					userDataMgr.ClearFormServer( int.Parse( targetArray[i] ) );
				}
			}
			
			// リクエストで指定されてるものをアップデート.
			if( respons_data.ContainsKey("udres") )
			{
				// Each key under "udres" is a request key as a number string; its value is handed
				// unchanged to UserDataManager.
				Dictionary<string,object> respons_info = respons_data["udres"] as Dictionary<string,object>;
				Dictionary<string,object>.KeyCollection respons_info_key = respons_info.Keys;
				foreach( string key in respons_info_key )
				{
					int req_key = int.Parse( key );
					object src  = respons_info[key];
					Singleton<UserDataManager>.GetInstance().SetServerResponseData( req_key, src );
				}
			}
			
			//タイマーセットがあったら.
			if( respons_data.ContainsKey("set_timer") )
			{
				// Converts the server's seconds value with ConvToDatetimeFromEvelenSec and makes
				// it the base time.
				DateTime sync_time = TimeManager.ConvToDatetimeFromEvelenSec( int.Parse( respons_data["set_timer"].ToString() ) );
				TimeManager.SetBaseTime( sync_time );
			}
			
			// デバッグタイマー.
			if( respons_data.ContainsKey("dbg_time_offs") )
			{
				// When the offset key is present, the base and scale keys must be present too, or
				// the indexer throws.
				float offs  = float.Parse( respons_data["dbg_time_offs"].ToString() );
				int   base_ = int.Parse( respons_data["dbg_time_base"].ToString() );
				float scale = float.Parse( respons_data["dbg_time_scale"].ToString() );
				
				TimeManager.SetTimeOffset( offs, base_, scale );
			}
			//ユ―ザーデータの更新があったら.
			if( respons_data.ContainsKey( "user_data2" ) )
			{
				// The user data string is handed to UserData to parse.
				string user_data_str = respons_data["user_data2"].ToString();				
				UserData.UpdateUserDataFromServerRes( user_data_str );
			}
			//ユ―ザー情報.
			if( respons_data.ContainsKey( "user_info" ) )
			{
				// The user info string is applied first; the notice block below then adjusts the
				// stored building levels.
				UserInfo userInfo = Singleton<UserInfo>.GetInstance();
				string info_str = respons_data["user_info"].ToString();
				userInfo.SetUserInfo( info_str );
				if( respons_data.ContainsKey( "req_update_notice_info" ) )
				{
					// Levels only rise or stay the same: stored 3 with response 2 stays 3, while a
					// response of 4 sets 4.
					int manageCompanyLv = int.Parse( respons_data["manage_company_lv"].ToString() );
					if( userInfo.ManageCompanyLv <= manageCompanyLv )
					{
						userInfo.ManageCompanyLv = manageCompanyLv;
					}
					int manageStadiumLv = int.Parse( respons_data["manage_stadium_lv"].ToString() );
					if( userInfo.ManageStadiumLv <= manageStadiumLv )
					{
						userInfo.ManageStadiumLv = manageStadiumLv;
					}
					int manageClubhouseLv = int.Parse( respons_data["manage_clubhouse_lv"].ToString() );
					if( userInfo.ManageClubhouseLv <= manageClubhouseLv )
					{
						userInfo.ManageClubhouseLv = manageClubhouseLv;
					}

					// A start time is taken when none is stored. Otherwise it is taken only if the
					// stored level is at most the response level; since the level was raised just
					// above, stored 3 with response 5 passes at 5 <= 5, while stored 6 with
					// response 5 keeps the old time.
					if( respons_data["manage_company_start_time"] != null )
					{
						if( userInfo.ManageCompanyStartTime == null )
						{
							userInfo.ManageCompanyStartTime = respons_data["manage_company_start_time"].ToString();
						}
						else if( userInfo.ManageCompanyLv <= manageCompanyLv )
						{
							userInfo.ManageCompanyStartTime = respons_data["manage_company_start_time"].ToString();
						}
					}
					if( respons_data["manage_stadium_start_time"] != null )
					{
						if( userInfo.ManageStadiumStartTime == null )
						{
							userInfo.ManageStadiumStartTime = respons_data["manage_stadium_start_time"].ToString();
						}
						else if( userInfo.ManageStadiumLv <= manageStadiumLv )
						{
							userInfo.ManageStadiumStartTime = respons_data["manage_stadium_start_time"].ToString();
						}
					}
					if( respons_data["manage_clubhouse_start_time"] != null )
					{
						if( userInfo.ManageClubhouseStartTime == null )
						{
							userInfo.ManageClubhouseStartTime = respons_data["manage_clubhouse_start_time"].ToString();	
						}
						else if( userInfo.ManageClubhouseLv <= manageClubhouseLv )
						{
							userInfo.ManageClubhouseStartTime = respons_data["manage_clubhouse_start_time"].ToString();
						}
					}
					// The rest times and rental fields are overwritten on every notice update, so
					// these keys must come with req_update_notice_info.
					userInfo.ManageCompanyRestTime = respons_data["manage_company_rest_time"].ToString();
					userInfo.ManageStadiumRestTime = respons_data["manage_stadium_rest_time"].ToString();
					userInfo.ManageClubhouseRestTime = respons_data["manage_clubhouse_rest_time"].ToString();
					// The direct (int) cast requires the value to be a boxed int, not a long or a
					// string.
					userInfo.rental_reward_read_flg = (int) respons_data["rental_reward_read_flg"];
					if( respons_data["rental_reward_data"] != null )
					{
						userInfo.rental_reward_data = respons_data["rental_reward_data"].ToString();
					}
				}
			}
			// ローカルフラグ.
			if( respons_data.ContainsKey( "local_flag" ) )
			{
				// "local_flag" has the form "id:value|id:value": "3:1|7:2" gives {3:"1", 7:"2"}.
				// An empty string still calls SetFlags, with an empty dictionary.
				string flag_str = respons_data["local_flag"].ToString();
				Dictionary<int, string> tmp_flag = new Dictionary<int, string>();
				
				///戻り値が空かどうか.
				if( !string.IsNullOrEmpty( flag_str ) )
				{
					// A repeated flag id makes Add throw, and an entry without ':' fails on
					// flagItem[1].
					string[] flag_ary = flag_str.Split('|');
					for( int i = 0; i < flag_ary.Length; i++ )
					{
						string[] flagItem = flag_ary[i].Split(':');
						int flg = int.Parse(flagItem[0]);
						string lv = flagItem[1];
						tmp_flag.Add(flg,lv);
					}
				}
				
				LocalFlags.SetFlags(tmp_flag);
			}
			
			//レビューのフラグ取得.
			if( respons_data.ContainsKey( "update_review" ) ){
				// The review flag must also be a boxed int for this cast.
				Singleton<UserInfo>.GetInstance().ReviewFlg = (int) respons_data["update_review"];
			}
			
			//開放したアドベンチャーリスト取得.
			if( respons_data.ContainsKey( "release_adv" ) && respons_data["release_adv"] != null ){
				// Released adventure ids arrive pipe-separated and replace the stored list.
				Singleton<UserInfo>.GetInstance().ReleaseAdv = Common.SplitText( respons_data["release_adv"].ToString() , "|");
			}
			//res_notification	プッシュ通知レスポンス.
			if( respons_data.ContainsKey( "res_notification" ) ){
				// Any "res_notification" key, whatever its value, marks the push notification send
				// as finished.
				Singleton<PushNotificationManager>.GetInstance().SetEndNotificationSend();
			}
			// 所有アイテム取得リクエスト.
			if( respons_data.ContainsKey( "res_res_ver_key" ) && respons_data["res_res_ver_key"].ToString() == "3" ){
				// 所持アイテム(文字列形式).
				if( respons_data.ContainsKey( "res_update_item" ) ){
					// A "res_res_ver_key" of "3" selects this tab-separated string format; any
					// other value or a missing key uses the array branch below. Entries look like
					// "itemKey:5", and no expiry is passed.
					string result = respons_data["user_item_str"].ToString();
					if( !string.IsNullOrEmpty(result) ){
						string[] get_data_list = result.Split('\t');
						foreach( string data in get_data_list ){
							string[] single = data.Split(':');
							string item_key_str = single[0];
							int item_num = int.Parse( single[1] );
							// 所持数更新
							Singleton<UserItemHolder>.GetInstance().SetItemNum( item_key_str, item_num, string.Empty );
						}
					}
					// Virtual currency is updated together with items, so "virtual_currancy_data"
					// must come with "res_update_item".
					IDictionary virtual_currancy = (IDictionary)respons_data["virtual_currancy_data"];
					GameMgr.GetInstance().SetVitrualCurrancyData(virtual_currancy);
				}
				// キャラ所持アイテム(文字列形式).
				if( respons_data.ContainsKey( "res_update_chara_item" ) ){
					// Character items in string form are tab-separated "charaId:itemId:count"
					// entries.
					string result = respons_data["chara_item_str"].ToString();
					if( !string.IsNullOrEmpty( result ) ){
						string[] get_data_list = result.Split('\t');
						foreach( string data in get_data_list ){
							string[] single = data.Split(':');
							int chara_id = int.Parse( single[0] );
							string item_id_str = single[1];
							int item_num = int.Parse( single[2] );
							Singleton<CharaItemHolder>.GetInstance().SetItemNum( chara_id, item_id_str, item_num, string.Empty );
						}
					}
				}
			}
			// 所持アイテム(配列形式).
			else
			{
				// Array format: each value has the form "key:count:expiry", where expiry is a unix
				// time or an empty string.
				if( respons_data.ContainsKey( "res_update_item" ) ){
					IDictionary user_item = (IDictionary)respons_data["user_item"];
					foreach( DictionaryEntry data in user_item ){
						string item = data.Value.ToString();
						string[] single = item.Split(':');
						string item_key_str = single[0];
						int item_num = int.Parse( single[1] );
						// 有効期限が無い場合は0.
						int item_validate = 0;
						// Each entry must have three fields. An empty third field means no expiry
						// and becomes 0 before conversion to a date string.
						if(!string.IsNullOrEmpty(single[2])){
							item_validate = int.Parse( single[2] );
						}
						string item_validate_date_str = TimeManager.convUnixTimeToDateString2( item_validate );
						// 所持数更新
						Singleton<UserItemHolder>.GetInstance().SetItemNum( item_key_str, item_num, item_validate_date_str );
					}
					IDictionary virtual_currancy = (IDictionary)respons_data["virtual_currancy_data"];
					GameMgr.GetInstance().SetVitrualCurrancyData(virtual_currancy);
				}
				// キャラ所持アイテム(配列形式).
				if( respons_data.ContainsKey( "res_update_chara_item" ) ){
					// Character items in array form carry four fields,
					// "charaId:itemId:count:expiry", with the same empty-expiry rule.
					IDictionary user_item = (IDictionary)respons_data["chara_item"];
					foreach( DictionaryEntry data in user_item ){
						string item = data.Value.ToString();
						string[] single = item.Split(':');
						int chara_id = int.Parse( single[0] );
						string item_id_str = single[1];
						int item_num = int.Parse( single[2] );
						// 有効期限が無い場合は0.
						int item_validate = 0;
						if(!string.IsNullOrEmpty(single[3])){
							item_validate = int.Parse( single[3] );
						}
						string item_validate_date_str = TimeManager.convUnixTimeToDateString2( item_validate );
						// 所持数更新
						Singleton<CharaItemHolder>.GetInstance().SetItemNum( chara_id, item_id_str, item_num, item_validate_date_str );
					}
				}
			}
			// キャラデータ更新.
			if(respons_data.ContainsKey("req_update_chara")  && respons_data.ContainsKey("user_chara") ){
				// Characters are merged only when both keys are present, and icon loading restarts
				// so new appearances get icons.
				IDictionary user_chara = (IDictionary)respons_data["user_chara"];
				SetCharaData(user_chara);
				// キャラアイコンの再読み込み
				StartLoad_CharaIcon();
			}
			// キャッシュ有効期限情報.
			if( respons_data.ContainsKey("res_cache_valid_time") ){
				// When the server's cache valid time is later than the local one, the data cache
				// is removed and the new time stored. An equal or earlier time changes nothing.
				DateTime response_valid_time = TimeManager.String2DateTime( respons_data["res_cache_valid_time"].ToString() );
				UserInfo userInfo = Singleton<UserInfo>.GetInstance();
				if( userInfo.LocalCacheValidTime < response_valid_time ){
					Singleton<DataCache>.GetInstance().removeCache();
					userInfo.LocalCacheValidTime = response_valid_time;
				}
			}
			
			// コード入力処理の結果.
			if( respons_data.ContainsKey( "req_us_response" ) ){
				// Code input results are stored only when "code_id" is present. The default error
				// text is replaced when the server sends its own message.
				if( respons_data.ContainsKey( "code_id" ) ){
					int code_id          = int.Parse( respons_data["code_id"].ToString() );
					string code_name     = respons_data["code_name"].ToString();
					int code_result      = int.Parse( respons_data["code_result"].ToString() );
					string code_reward   = respons_data["code_reward"].ToString();
					string code_error    = "コード入力でエラーが発生しました";
					if( respons_data.ContainsKey( "code_error_msg" ) ){
						code_error = respons_data["code_error_msg"].ToString();
					}
					SetCodeData( code_id, code_name, code_result, code_error, code_reward, false );
				}
				// The URL scheme parameter and stored scheme data are cleared for every code
				// response, with or without a code id.
				HttpRequest2.SetLastURLSchemeParam();
				URLSchemeReader.DeleteURLSchemeData();
			}
			
			// フラグ設定処理.
			if( respons_data.ContainsKey( "res_flag" ) ){
				// "res_flag" holds "id,value,extra" triples separated by '|', each passed to
				// FlagManager with true.
				List<string> flg_list = Common.SplitText(respons_data["res_flag"].ToString(), "|");
				for( int i = 0; i < flg_list.Count; i++ )
				{	List<string> flg_info = Common.SplitText( flg_list[i], "," ); 
					FlagManager.SetFlagData( int.Parse( flg_info[0] ), int.Parse( flg_info[1] ), true, flg_info[2] );
				}
			}
		}
		
		/**
		 * ゲーム起動処理
		 */
		public void StartupGame()
		{		
			// インストーラ立ち上げ
			DataLoaderMgr data_loader_mgr = Singleton<DataLoaderMgr>.GetInstance();
			// Hands the InstallMgr instance to DataLoaderMgr; actual installation starts later
			// from the startup coroutine.
			data_loader_mgr.setup( SingletonMonoBehaviour2<InstallMgr>.GetInstance() );
		}
		


		public void StartupScene(CommonManager cmn_mgr)
		{
			// 起動処理が終わっていなければ起動処理を開始.
			if(!_is_startup_ok)
			{
				// Cleared before the coroutine starts, so IsStartupGame returns false from this
				// call until the coroutine ends normally.
				_is_startup_FuncEnd = false;
	  			_sys_mono_behaviour.StartCoroutine( sub_func_startup_game( cmn_mgr ) );
			}
			
		}
		
		
		/**
		 * サーバーレスポンスの起動時データを反映.
		 */
		private void responseBootData(IDictionary	boot_data_obj)
		{
			/// ログインボーナス取得可能フラグ.
			UserData.SetLoginBonusFlag( bool.Parse( boot_data_obj["is_login_bonus"].ToString() ) );
			// The login bonus flag and next bonus time are required keys; bool.Parse accepts only
			// "True" or "False" text.
			UserData.SetNextLoginBonusDate( TimeManager.String2DateTime( boot_data_obj["next_login_bonus_time"].ToString() ) );
			
			/// キャラデータ.
			IDictionary chara_data = (IDictionary)boot_data_obj["chara_data"];
			// Character, deck and const data are required keys; each setter returns at once on a
			// null value.
			SetCharaData(chara_data);
			
			//デッキデータ.
			IDictionary	deck_data = (IDictionary)boot_data_obj["deck_data"];
			SetDeckData(deck_data);
			
			// 定数情報.
			IDictionary	const_data = (IDictionary)boot_data_obj["const_data"];
			SetConstData(const_data);
			
			// リーグ情報.
			if(boot_data_obj.Contains("league_state"))
			{
				// League state is optional and keeps its old value when missing.
				SetLeagueState( int.Parse( boot_data_obj["league_state"].ToString() ) );
			}

			// イベント情報.
			Dictionary<string,object> event_data = (Dictionary<string,object>)boot_data_obj["event_data"];
			// Event data must be a Dictionary<string,object> containing an "event" entry.
			Singleton<EventDataMgr>.GetInstance().SetData((Dictionary<string, object>)event_data["event"]);
			
			/// チュートリアル.
			IDictionary	tutorial_data = (IDictionary)boot_data_obj["tutorial_data"];
			// Tutorial progress and scenario progress are required keys of the boot data.
			SetTutorialSceneData(tutorial_data);
			
			/// ストーリー管理.
			IDictionary	scenario_user = (IDictionary)boot_data_obj["scenario_user"];
			SetScenarioUserInfoData(scenario_user);
			
			// 宿舎追加.
			if( boot_data_obj.Contains( "add_house_data" ) ) {
				// The house data setter clears its table first, so only levels in this response
				// remain.
				IDictionary	add_house_data = (IDictionary)boot_data_obj["add_house_data"];
				SetAddHouseData(add_house_data);
			}
			
			// 特別ユーザー.
			if( boot_data_obj.Contains( "special_user_data" ) ) {
				// Special user data is optional and merged by chara id.
				SetSpecialUserData(boot_data_obj["special_user_data"]);
			}
			
			// 友達招待ボタン表示.
			if( boot_data_obj.Contains( "chk_invite" ) ) {
				// Only the value 1 turns the invite button on; any other integer turns it off.
				Boolean flg_val = (int.Parse(boot_data_obj["chk_invite"].ToString())) == 1 ? true : false;
				ApplicationSettingData.setFriendInviteViewFlg(flg_val);
			}
			
			// Tapjoy広告表示.
			if( boot_data_obj.Contains( "chk_tapjoy_view" ) ) {
				// Ad view flag, following the same "1 means on" rule.
				Boolean flg_val = (int.Parse(boot_data_obj["chk_tapjoy_view"].ToString())) == 1 ? true : false;
				ApplicationSettingData.SetTapjoyViewFlg(flg_val);
			}
			
			// リリースシステムメッセージ.
			if( boot_data_obj.Contains( "mng_msg" ) ) {
				// The release message string is stored as given.
				string mng_msg = boot_data_obj["mng_msg"].ToString();
				ApplicationSettingData.SetMngMsg(mng_msg);
			}
			
		} 
		
		/// <summary>
		/// Loops until a domain server answers with res_code 0. Each round tries servers 0 and 1 in
		/// turn; if both fail, an error panel waits for the user's retry and the round starts over.
		/// </summary>
		public IEnumerator GetDomainCoroutine() {
			bool is_domain = false;
			int retry_num  = 0;
			while(true){
				// Two domain servers are tried per round, indexed 0 and 1.
				for(int no = 0;no < 2;no++){		// 2回調べる.
					bool is_retry = false;
					bool is_cmp	  = false;
					string set_base_url = Common.WebFolder;
					string url          = Common.GetDomainServerURL(no);
					HttpSimple http     = new HttpSimple(_sys_mono_behaviour, url);
					// Sends binary version, platform type number and debug connection number; the
					// request times out after 20 seconds.
					http.AddData("bin_ver",Common.GetBinVersion());
					http.AddData("p_type",((int)Common.GetPlatformType()).ToString());
					http.AddData("dbg_no",DebugConnectionFolder.GetInstance().GetConnectionNo().ToString());		//&dbg_no=:デバッグ時の接続先No
					http.Timeout        = 20.0f;
					
					// 成功処理
					http.OnDone = (WWW www)=>
					{
						// The response text is parsed as JSON into a dictionary. Only res_code 0
						// counts as success; a missing code goes the retry path.
						bool res_ok = false;
						Dictionary<string, object> meta_data = null;
						meta_data = Common.JsonData2DictionaryEx( LitJson.JsonMapper.ToObject(www.text) );
						if( meta_data.ContainsKey("res_code") && int.Parse(meta_data["res_code"].ToString()) == 0 ) {
							res_ok  = true;
						}
						// 接続ID取得できたら.
						if( res_ok ) {
							// Domains are applied inside the callback, before the coroutine sees
							// is_cmp.
							SetDomainData_formMetaData ( meta_data );
							is_domain = true;
							is_cmp	  = true;
						}
						else
						{
							// エラー.
							is_cmp	  = true;
							is_retry  = true;
						}
					};
					// 失敗処理.
					http.OnFail = (WWW www)=>
					{
						// Failure and timeout both end the wait and mark the attempt for retry.
						Common.Log2(url + ":OnFail", 1);
						// エラー.
						is_cmp	  = true;
						is_retry  = true;
					};
					// タイムアウト処理.
					http.OnTimeOut = ()=>
					{
						Common.Log2(url + ":OnTimeOut", 1);
						// エラー.
						is_cmp	  = true;
						is_retry  = true;
					};
					http.Request();
					// 接続完了待ち.
					while(is_cmp == false){
						// Polls once per frame until one of the three callbacks runs.
						yield return null;
					}

					if(is_retry == true){
						Common.Log2(url + ":Retry", 1);
						// リトライします.
						if(retry_num < 0){
							retry_num++;
							yield return new WaitForSeconds(1.0f);												// yieldで停止.
							continue;					// リトライします.
						}
					}
					// A successful server ends the inner loop, and the check below ends the outer
					// one.
					if(is_domain == true){
						break;	// ドメイン取得成功！
					}
				}

				if(is_domain == true){
					break;
				}

				// ドメイン取得失敗！.
				Common.Log2("GetDomainCoroutine:ERROR", 1);
				// エラー画面の表示.
				yield return _sys_mono_behaviour.StartCoroutine( StartError_Panel() );
				// After the user confirms the error panel, the retry counter resets and both
				// servers are tried again.
				retry_num  = 0;	// リトライ回数初期化.
			}
		}
		
		/// <summary>
		/// Each domain field is cleared before it is read, so a missing key leaves it null; the
		/// startup coroutine then fetches domains again on its next run.
		/// </summary>
		private void SetDomainData_formMetaData(Dictionary<string, object> meta_data){
			
			//WEB系ドメイン.
			Common.web_domain = null;
			if( meta_data.ContainsKey("web_domain") )
			{
				Common.web_domain = "http://"+meta_data["web_domain"].ToString()+"/";
			}
			
			//アセット系ドメイン.
			Common.asset_domain = null;
			if( meta_data.ContainsKey("asset_domain") )
			{
				Common.asset_domain = "http://"+meta_data["asset_domain"].ToString()+"/";
				
			}

			//ページドメイン.
			Common.page_domain = null;
			if( meta_data.ContainsKey("page_domain") )
			{
				Common.page_domain = "http://"+meta_data["page_domain"].ToString()+"/";
			}
			
			// WEBフォルダ名.
			if( meta_data.ContainsKey("web_folder") )
			{
				// Folder names and the info base URL are only changed when present, so missing
				// keys keep earlier values.
				Common.SetWebFolder( meta_data["web_folder"].ToString() );
			}

			//アセットフォルダ名.
			if( meta_data.ContainsKey("asset_folder") )
			{
				Common.SetAssetFolder( meta_data["asset_folder"].ToString() );
			}

			// インフォメーション・リサーチURLのベース.
			if( meta_data.ContainsKey("info_base_url") )
			{
				Common.SetInformationBaseURL( meta_data["info_base_url"].ToString() );
			}
			
			// httpsの情報更新.
			if( meta_data.ContainsKey("is_https_mode") ) {
				// Any non-zero integer turns HTTPS mode on and 0 turns it off; an unparsable value
				// leaves the mode unchanged.
				int is_https_mode = 0;
				if( int.TryParse( meta_data["is_https_mode"].ToString(), out is_https_mode ) ) {
					if(is_https_mode!=0){
						Common.SetHTTPSMode(true);
					} else {
						Common.SetHTTPSMode(false);
					}
				}
			}
			
		}
		
		// 前回のスリープから一定時間経過したかどうか.
		bool checkSleepTime(System.DateTime checkTime) {
			// True once more than 30 ms have passed since checkTime. The loader thread then calls
			// Thread.Sleep(0) and resets its mark: checked at 31 ms it yields, at 20 ms it keeps
			// working.
			if ((System.DateTime.Now-checkTime).TotalMilliseconds > 30) { 
				return true;
			} else {
				return false;
			}
		}
		
		/// <summary>
		/// ハッシュ値を生成する.
		/// </summary>
		/// <returns>生成したハッシュ値</returns>
		/// <param name="file_path">Source file_path.</param>
		protected static string create_hash_from_file(string file_path)
		{
			// ハッシュ値を生成する:
			FileStream fs = new FileStream(
				file_path,
				FileMode.Open,
				FileAccess.Read,
				FileShare.Read
				);
			
			// MD5 of the whole file read through a read-only stream that lets other readers share
			// it.
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
	
			byte[] hash = md5.ComputeHash(fs);
			
			md5.Clear();
			fs.Close();
			
			// Each of the 16 hash bytes becomes two lowercase hex digits, giving a 32-character
			// string.
			StringBuilder builder = new StringBuilder();
			foreach( byte hashByte in hash ) {
				builder.Append(hashByte.ToString("x2"));
			}
			return builder.ToString();
		}
		
		/// <summary>
		/// Set before each master file is read, so the thread's exception handler knows which file
		/// failed; cleared once all files are read.
		/// </summary>
		static private string _loadingFileName = string.Empty;
		/// <summary>
		/// マスタデータを読み込む(スレッド処理).
		/// </summary>
		static void LoadMasterData2()
		{
			// Thread entry point. An exception anywhere in the load lands in the catch below; an
			// early return on a DB error also leaves _loaded_db_master false, and the final line
			// turns either case into _is_load_master_error.
			try {
				GetInstance().LoadMasterData2Sub();
			} catch( System.Exception exp ) {
				string hash = string.Empty;
				// Records how far the cleanup got: 0 before the path, 1 after it, 2 with a
				// non-empty file name, 3 after hashing, 99 if the cleanup itself threw.
				int step = 0;
				try {
					string filePath = Common.GetLocalInstallFilePath( _loadingFileName );
					step = 1;
					
					if( !string.IsNullOrEmpty( _loadingFileName ) ) {
						step = 2;
						if( System.IO.File.Exists( filePath ) ) {
							hash = create_hash_from_file( filePath );
							step = 3;
							
							// The file that failed is hashed for the report and then deleted from
							// the install directory.
							System.IO.File.Delete( filePath );
						}
						
						FileListNoFile fileListNotFile = FileListNoFile.GetInstance();
						// FileListNoFile is flagged for a file-existence check and saved before
						// being released.
						fileListNotFile.SetFileExistCheckFlag();

						fileListNotFile.Save();
						FileListNoFile.Release();//別のDLが入ったときにクリアされているのを防ぐ
					}
				} catch( System.Exception ) {
					step = 99;
				}
				
				// 例外の発生箇所ごとに調査メッセージを記録.
				if( exp.StackTrace.IndexOf("SkillDataSubPassive.Setup") != -1 ) {
					// Failures inside sub passive setup report the skill id from _lastSkill
					// instead of a file name, since _loadingFileName is already empty at that
					// point.
					CrashReport.AddTyousaMsg( "LoadMasterData2 Skill Error:" + _lastSkill._skill_id );
				} else {
					CrashReport.AddTyousaMsg( "LoadMasterData2 Error:" + _loadingFileName + " step:" + step.ToString() + " hash:" + hash );
				}
				// The exception type and stack trace go to the crash report, the console and the
				// game log.
				CrashReport.ReportLocalLogicalError( exp.GetType().ToString(), exp.StackTrace );
				System.Console.Write("LoadMasterData2Sub Thread ocuured an Exception:"+exp.GetType() + Environment.NewLine + exp.StackTrace);
				Common.Log("LoadMasterData2Sub Thread ocuured an Exception:"+exp.GetType() + Environment.NewLine + exp.StackTrace);
			}
			// 読み込みが最後まで終わらなければ、起動処理にエラーを知らせる.
			GetInstance()._is_load_master_error = !GetInstance()._loaded_db_master;
		}

		private void LoadMasterData2Sub() {
			
			// Time of the last voluntary yield, compared by checkSleepTime.
			System.DateTime sleepUntilTime = System.DateTime.Now;
			
					
			// Each file load writes its error code here. A non-zero code returns without setting
			// _loaded_db_master, which the caller reports as a load error.
			int error_id = 0;
			Dictionary<string, object> meta_data;

			//キャラクター / プロフィール 共通.
			_loadingFileName = "db/chara_data_m.dat";
			// Character master file: each record becomes a CharaMasterData, an object data entry
			// of type 1 keyed by chara_id, and a CharaDataM.
			meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/chara_data_m.dat"), DB_ENCODE_KEY, out error_id );
			if( error_id != 0 ) {
				return;
			}
			// Records are Dictionary<string,object> values; chara_id must be a boxed int for the
			// cast in the object data call.
			foreach(DictionaryEntry pair in (IDictionary)meta_data)
			{	
				CharaMasterData chara_data = new CharaMasterData(pair.Value);
				SetCharaMasterData(chara_data);
				
				// キャラ.
				SetObjectData2(1,(int)((Dictionary<string,object>)pair.Value)["chara_id"],(Dictionary<string,object>)pair.Value);
				
				//この時点で生成.
				CharaDataM chara_data_m = new CharaDataM();
				chara_data_m.SetData_fromMetaObj( (Dictionary<string,object>)pair.Value );
				AddCharaDataM( chara_data_m );
				// Gives other threads a chance to run at most about every 30 ms of parsing, while
				// the main thread keeps polling.
				if(checkSleepTime(sleepUntilTime)) {
					sleepUntilTime = System.DateTime.Now;
					System.Threading.Thread.Sleep(0);
				}
			}
			
			// アイテム.
			_loadingFileName = "db/item_data_m.dat";
			// Item master: every item goes to ItemManager and is registered as object type 2 under
			// its item id.
			meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/item_data_m.dat"), DB_ENCODE_KEY, out error_id );
			if( error_id != 0 ) {
				return;
			}
			foreach(DictionaryEntry pair in (IDictionary)meta_data)
			{	
				ItemManager.ItemData item_data = new ItemManager.ItemData((Dictionary<string,object>)pair.Value);
				ItemManager.SetItemData( item_data );
				
				// 特定アイテムは個別のオブジェクトタイプとしても登録.
				if((int)((Dictionary<string,object>)pair.Value)["item_id"] == 4){
					// Items 4, 1 and 13 are also registered at id 0 of their own object types, so
					// lookups of those types find them.
					SetObjectData2(3, 0, (Dictionary<string,object>)pair.Value);
				}
				else if((int)((Dictionary<string,object>)pair.Value)["item_id"] == 1){
					SetObjectData2(5, 0, (Dictionary<string,object>)pair.Value);
				}
				else if((int)((Dictionary<string,object>)pair.Value)["item_id"] == 13){
					SetObjectData2(10, 0, (Dictionary<string,object>)pair.Value);
				}

				// アイテム.
				SetObjectData2(2,(int)((Dictionary<string,object>)pair.Value)["item_id"],(Dictionary<string,object>)pair.Value);
				if(checkSleepTime(sleepUntilTime)) {
					sleepUntilTime = System.DateTime.Now;
					System.Threading.Thread.Sleep(0);
				}
			}
			
			// キャラのレア度別限界突破情報.
			_loadingFileName = "db/chara_fragment_rarity_data_m.dat";
			// The fragment rarity file is optional: when absent the step is skipped and the list
			// stays empty.
			string chara_fragment_rarity_data_dat_path = Common.GetLocalInstallFilePath(_loadingFileName);
			if(System.IO.File.Exists(chara_fragment_rarity_data_dat_path)) {
				meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( chara_fragment_rarity_data_dat_path, DB_ENCODE_KEY, out error_id );
				if( error_id != 0 ) {
					return;
				}
				foreach(DictionaryEntry pair in (IDictionary)meta_data)
				{
					CharaFragmentRarityDataM tmp_data = new CharaFragmentRarityDataM();
					tmp_data.SetData_fromMetaObj( (Dictionary<string,object>)pair.Value );
					_chara_fragment_rarity_data_m.Add( tmp_data );
					if(checkSleepTime(sleepUntilTime)) {
						sleepUntilTime = System.DateTime.Now;
						System.Threading.Thread.Sleep(0);
					}
				}
			}

			// キャラ強化: レア度別最大強化値リストの生成
			bool is_exist_chara_grow_rarity_data_m = _chara_util.LoadCharaGrowRarityDataM();
			if( !is_exist_chara_grow_rarity_data_m ) {
				return;
			}
			if(checkSleepTime(sleepUntilTime)) {
				sleepUntilTime = System.DateTime.Now;
				System.Threading.Thread.Sleep(0);
			}
			
			// 育成マスタ情報.
			_loadingFileName = "db/chara_grow_data_m.dat";
			// Growth rows are stored by level through SetCharaGrowData.
			meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/chara_grow_data_m.dat"), DB_ENCODE_KEY, out error_id );
			if( error_id != 0 ) {
				return;
			}
			SetCharaGrowData( meta_data );
			if(checkSleepTime(sleepUntilTime)) {
				sleepUntilTime = System.DateTime.Now;
				System.Threading.Thread.Sleep(0);
			}
			// 外見.
			_loadingFileName = "db/chara_appearance_data_m.dat";
			// Appearance master: each record is stored by chara id and pose-costume key, and also
			// as object type 9.
			meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/chara_appearance_data_m.dat"), DB_ENCODE_KEY, out error_id );
			if( error_id != 0 ) {
				return;
			}
			foreach( DictionaryEntry pair in (IDictionary)meta_data ) {	
				// Pose and costume are parsed from their string form, so these fields may be any
				// type whose text is an integer.
				int chara_id = int.Parse(((Dictionary<string, object>)pair.Value)["chara_id"].ToString());
				int pose = int.Parse(((Dictionary<string, object>)pair.Value)["pose"].ToString());
				int costume = int.Parse(((Dictionary<string, object>)pair.Value)["costume"].ToString());
				
				// Object type 9 uses the full character format number of chara id, pose and
				// costume as its id, matching how GetObjectData2 looks that type up.
				SetAppearanceData( chara_id, pose, costume, (Dictionary<string, object>)pair.Value );
				// キャラ外見.
				SetObjectData2( 9, int.Parse(StdChara.CharaFormat(chara_id,pose,costume)), (Dictionary<string, object>)pair.Value );
				if(checkSleepTime(sleepUntilTime)) {
					sleepUntilTime = System.DateTime.Now;
					System.Threading.Thread.Sleep(0);
				}
			}

			// サブパッシブのノードデータ(スキル).
			_loadingFileName = "db/skill_sub_passive_node_data_m.dat";
			// Sub passive nodes load before the skill files; the nodes are used at the end when
			// every sub passive skill runs Setup.
			meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/skill_sub_passive_node_data_m.dat"), DB_ENCODE_KEY, out error_id );
			if( error_id != 0 ) {
				return;
			}
			SetSubPassiveNodeData( meta_data );
			if(checkSleepTime(sleepUntilTime)) {
				sleepUntilTime = System.DateTime.Now;
				System.Threading.Thread.Sleep(0);
			}

			// アクティブスキル(スキル).
			_loadingFileName = "db/skill_active_data_m.dat";
			// Active, passive and sub passive skill files all feed one dictionary keyed by skill
			// id, so a later file overwrites a repeated id.
			meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/skill_active_data_m.dat"), DB_ENCODE_KEY, out error_id );
			if( error_id != 0 ) {
				return;
			}
			SetSkillData( meta_data );
			if(checkSleepTime(sleepUntilTime)) {
				sleepUntilTime = System.DateTime.Now;
				System.Threading.Thread.Sleep(0);
			}
			
			// パッシブスキル(スキル).
			_loadingFileName = "db/skill_passive_data_m.dat";
			meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/skill_passive_data_m.dat"), DB_ENCODE_KEY, out error_id );
			if( error_id != 0 ) {
				return;
			}
			SetSkillData( meta_data );
			if(checkSleepTime(sleepUntilTime)) {
				sleepUntilTime = System.DateTime.Now;
				System.Threading.Thread.Sleep(0);
			}

			// サブパッシブスキル(スキル).
			_loadingFileName = "db/skill_sub_passive_data_m.dat";
			meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/skill_sub_passive_data_m.dat"), DB_ENCODE_KEY, out error_id );
			if( error_id != 0 ) {
				return;
			}
			SetSkillData( meta_data );
			if(checkSleepTime(sleepUntilTime)) {
				sleepUntilTime = System.DateTime.Now;
				System.Threading.Thread.Sleep(0);
			}
			
			// 育成タイプ.
			_loadingFileName = "db/type_revision_data_m.dat";
			// Growth type revisions, keyed by type revision id.
			meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/type_revision_data_m.dat"), DB_ENCODE_KEY, out error_id );
			if( error_id != 0 ) {
				return;
			}
			SetGrowTypeData( meta_data );
			if(checkSleepTime(sleepUntilTime)) {
				sleepUntilTime = System.DateTime.Now;
				System.Threading.Thread.Sleep(0);
			}
			
			// ユーザーマスタデータ.
			_loadingFileName = "db/user_grow_data_m.dat";
			// User growth rows fill both the keyed struct table and the ordered list.
			meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/user_grow_data_m.dat"), DB_ENCODE_KEY, out error_id );
			if( error_id != 0 ) {
				return;
			}
			SetUserGrowData( meta_data );
			if(checkSleepTime(sleepUntilTime)) {
				sleepUntilTime = System.DateTime.Now;
				System.Threading.Thread.Sleep(0);
			}

			// ローディングヒント.
			_loadingFileName = "db/loading_tips_m.dat";
			// ReadTipsData catches its own errors, so the tips step cannot end the master load.
			ReadTipsData();
			if(checkSleepTime(sleepUntilTime)) {
				sleepUntilTime = System.DateTime.Now;
				System.Threading.Thread.Sleep(0);
			}
			
			// MANAGE建築解放.
			_loadingFileName = "db/manage_build_release_data_m.dat";
			meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/manage_build_release_data_m.dat"), DB_ENCODE_KEY, out error_id );
			if( error_id != 0 ) {
				return;
			}
			// Building release rows keyed by their _man_id.
			SetManageBuildReleaseData( meta_data );
			if(checkSleepTime(sleepUntilTime)) {
				sleepUntilTime = System.DateTime.Now;
				System.Threading.Thread.Sleep(0);
			}


			// フォーメーション..
			_loadingFileName = "db/formation_data_m.dat";
			meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/formation_data_m.dat"), DB_ENCODE_KEY, out error_id );
			if( error_id != 0 ) {
				return;
			}
			// The formation master parses the whole dictionary itself.
			_formation_master_data.SetData( meta_data );
			if(checkSleepTime(sleepUntilTime)) {
				sleepUntilTime = System.DateTime.Now;
				System.Threading.Thread.Sleep(0);
			}
	
			// フォーメーションの解放情報.
			_loadingFileName = "db/formation_release_data_m.dat";
			meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/formation_release_data_m.dat"), DB_ENCODE_KEY, out error_id );
			if( error_id != 0 ) {
				return;
			}
			// Formation release rows keyed by formation id.
			SetFormationReleaseData( meta_data );
			if(checkSleepTime(sleepUntilTime)) {
				sleepUntilTime = System.DateTime.Now;
				System.Threading.Thread.Sleep(0);
			}
			
			// リーグ.
			_loadingFileName = "db/league2_data_m.dat";
			meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/league2_data_m.dat"), DB_ENCODE_KEY, out error_id );
			if( error_id != 0 ) {
				return;
			}
			// League, division and reward records are appended in file order, which decides the
			// first-match results of the linear getters.
			foreach( KeyValuePair<string, object> pair in meta_data )
			{
				League2DataM league_data_m = new League2DataM();
				league_data_m.SetData_fromMetaObj( pair.Value as Dictionary<string, object> );
				_league_data_m_list.Add( league_data_m );
			}
			if(checkSleepTime(sleepUntilTime)) {
				sleepUntilTime = System.DateTime.Now;
				System.Threading.Thread.Sleep(0);
			}
		
			// リーグ区分.
			_loadingFileName = "db/league2_division_data_m.dat";
			meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/league2_division_data_m.dat"), DB_ENCODE_KEY, out error_id );
			if( error_id != 0 ) {
				return;
			}
			foreach( KeyValuePair<string, object> pair in meta_data )
			{
				League2DivisionDataM division_data_m = new League2DivisionDataM();
				division_data_m.SetData_fromMetaObj( pair.Value as Dictionary<string, object> );
				_league_division_data_m_list.Add( division_data_m );
			}
			if(checkSleepTime(sleepUntilTime)) {
				sleepUntilTime = System.DateTime.Now;
				System.Threading.Thread.Sleep(0);
			}
		
			// リーグ報酬.
			_loadingFileName = "db/league2_reward_data_m.dat";
			meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/league2_reward_data_m.dat"), DB_ENCODE_KEY, out error_id );
			if( error_id != 0 ) {
				return;
			}
			foreach( KeyValuePair<string, object> pair in meta_data )
			{
				League2RewardDataM reward_data_m = new League2RewardDataM();
				reward_data_m.SetData_fromMetaObj( pair.Value as Dictionary<string, object> );
				_league_reward_data_m_list.Add( reward_data_m );
			}
			if(checkSleepTime(sleepUntilTime)) {
				sleepUntilTime = System.DateTime.Now;
				System.Threading.Thread.Sleep(0);
			}

			//対外試合.
			{
				// 対外試合マスタ.
				_loadingFileName = "db/exhibition_data_m.dat";
				meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/exhibition_data_m.dat"), DB_ENCODE_KEY, out error_id );
				if( error_id != 0 ) {
					return;
				}
				foreach( KeyValuePair<string, object> pair in meta_data )
				{
					Exhibition2DataM exhibition_data_m = new Exhibition2DataM();
					exhibition_data_m.SetData_fromMetaObj( pair.Value as Dictionary<string, object> );
					_exhibition_data_m_list.Add( exhibition_data_m );
				}
				if(checkSleepTime(sleepUntilTime)) {
					sleepUntilTime = System.DateTime.Now;
					System.Threading.Thread.Sleep(0);
				}
			
				// 対外試合報酬.
				_loadingFileName = "db/exhibition_reward_data_m.dat";
				meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/exhibition_reward_data_m.dat"), DB_ENCODE_KEY, out error_id );
				if( error_id != 0 ) {
					return;
				}
				foreach( KeyValuePair<string, object> pair in meta_data )
				{
					Exhibition2RewardDataM reward_data_m = new Exhibition2RewardDataM();
					reward_data_m.SetData_fromMetaObj( pair.Value as Dictionary<string, object> );
					_exhibition_reward_data_m_list.Add( reward_data_m );
				}
				if(checkSleepTime(sleepUntilTime)) {
					sleepUntilTime = System.DateTime.Now;
					System.Threading.Thread.Sleep(0);
				}
			
				// チーム対戦データ.
				_loadingFileName = "db/team_btl_data_m.dat";
				meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/team_btl_data_m.dat"), DB_ENCODE_KEY, out error_id );
				if( error_id != 0 ) {
					return;
				}
				foreach( KeyValuePair<string, object> pair in meta_data )
				{
					// Each team battle row is set up with the master reference time before being
					// stored.
					TeamBtlDataM team_btl_data_m = new TeamBtlDataM();
					team_btl_data_m.SetData_fromMetaObj( pair.Value as Dictionary<string, object> );
					team_btl_data_m.Setup(_loadMasterExeTime);
					_team_btl_data_m_list.Add( team_btl_data_m );
					
					// 対外試合の設定
					Exhibition2DataM exhibition_data_m = Exhibition2RewardDataM.CreateDummyData_fromTeamBtlDataM( team_btl_data_m );
					// A derived exhibition record is appended for every team battle, after the
					// exhibition file's own records, so exhibition lookups also cover team
					// battles.
					_exhibition_data_m_list.Add( exhibition_data_m );
				}
				if(checkSleepTime(sleepUntilTime)) {
					sleepUntilTime = System.DateTime.Now;
					System.Threading.Thread.Sleep(0);
				}
			
				// チーム対戦キャラSPテーブル.
				_loadingFileName = "db/team_btl_chara_sp_data_m.dat";
				meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/team_btl_chara_sp_data_m.dat"), DB_ENCODE_KEY, out error_id );
				if( error_id != 0 ) {
					return;
				}
				foreach( KeyValuePair<string, object> pair in meta_data )
				{
					TeamBtlCharaSpDataM team_btl_chara_sp_data_m = new TeamBtlCharaSpDataM();
					team_btl_chara_sp_data_m.SetData_fromMetaObj( pair.Value as Dictionary<string, object> );
					_team_btl_chara_sp_data_m_list.Add( team_btl_chara_sp_data_m );
				}
				if(checkSleepTime(sleepUntilTime)) {
					sleepUntilTime = System.DateTime.Now;
					System.Threading.Thread.Sleep(0);
				}
			}
			
			// イベントマスター管理.
			_loadingFileName = "db/event_data_m.dat";
			meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/event_data_m.dat"), DB_ENCODE_KEY, out error_id );
			if( error_id != 0 ) {
				return;
			}
			// イベント情報のステートを作成する時に、キャラデータを参照してるファイルがあるのでSetCharaMasterData後で.
			EventMasterDataHolder eventMasterDataHolder = Singleton<EventMasterDataHolder>.GetInstance();
			// Event master data is set up with the same reference time as the team battles.
			eventMasterDataHolder.SetData(meta_data, _loadMasterExeTime);

			if(checkSleepTime(sleepUntilTime)) {
				sleepUntilTime = System.DateTime.Now;
				System.Threading.Thread.Sleep(0);
			}
			
			//	キャラ特別情報.
			_loadingFileName = "db/chara_special_data_m.dat";
			meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/chara_special_data_m.dat"), DB_ENCODE_KEY, out error_id );
			if( error_id != 0 ) {
				return;
			}
			// Special character data goes to EventCharaDataMgr.
			EventCharaDataMgr.GetInstance().SetEventCharaData( meta_data );
			if(checkSleepTime(sleepUntilTime)) {
				sleepUntilTime = System.DateTime.Now;
				System.Threading.Thread.Sleep(0);
			}
			
			//	イベントリーグキャラSPテーブル.
			_loadingFileName = "db/event2_league_chara_sp_data_m.dat";
			meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath("db/event2_league_chara_sp_data_m.dat"), DB_ENCODE_KEY, out error_id );
			if( error_id != 0 ) {
				return;
			}
			// Event league SP records are appended for the event lookups above.
			foreach( KeyValuePair<string, object> pair in meta_data )
			{
				Event2LeagueCharaSpDataM event2_league_chara_sp_data_m = new Event2LeagueCharaSpDataM();
				event2_league_chara_sp_data_m.SetData_fromMetaObj( pair.Value as Dictionary<string, object> );
				_event2_league_chara_sp_data_m_list.Add( event2_league_chara_sp_data_m );
			}
			if(checkSleepTime(sleepUntilTime)) {
				sleepUntilTime = System.DateTime.Now;
				System.Threading.Thread.Sleep(0);
			}
			
			// キャンペーンデータ.
			_loadingFileName = "db/campaign_data_m.dat";			
			string loadingFileName = Common.GetLocalInstallFilePath(_loadingFileName);
			// The campaign file is optional; when it is missing the campaign list stays empty and
			// no error is raised.
			if(System.IO.File.Exists(loadingFileName)) {
				meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( loadingFileName, DB_ENCODE_KEY, out error_id );
				if( error_id != 0 ) {
					return;
				}
				foreach(DictionaryEntry pair in (IDictionary)meta_data)
				{
					CampaignDataM campaign_data = new CampaignDataM();
					campaign_data.SetData_fromMetaObj( (Dictionary<string,object>)pair.Value );
					_campaign_data_m_list.Add( campaign_data );
					if(checkSleepTime(sleepUntilTime)) {
						sleepUntilTime = System.DateTime.Now;
						System.Threading.Thread.Sleep(0);
					}
				}
			}
			
			// Cleared so that an exception from here on skips the file deletion branch in
			// LoadMasterData2.
			_loadingFileName = string.Empty;	

			// サブパッシブスキルのセットアップ.
			foreach( KeyValuePair<int, SkillData> pair in _skill_data_ary ) {
				SkillData skill = pair.Value;
				// Noted before Setup, so the handler can name the skill that threw.
				_lastSkill = skill;
				if( skill.IsSubPassive ) {
					// Runs only after all skill files and node data are loaded, since sub passive
					// setup may depend on both.
					skill.SubPassiveData.Setup();
				}
			}
			// Cleared after the loop; the thread's handler reads it only for failures inside
			// Setup.
			_lastSkill = null;
			// 全部読み込み終わるまで、次に行かない.
			_loaded_db_master  = true;
			// These flags are set only here, at the end of a complete load; the startup coroutine
			// stops waiting once _loaded_db_master is true.
			_isEndLoadMasterData = true;
		}
		
		/**
		 * ローディング豆知識の読み込み.
		 */
		public void ReadTipsData(){
			// Runs from Startup on the main thread and from the loader thread. Any exception is
			// swallowed, leaving the tips list as it was at that moment.
			try{
				int error_id = 0;

				string localTipsFile = Common.GetLocalInstallFilePath( "db/loading_tips2_m.dat");
				
				// A missing tips file keeps the current tips; this happens before the first
				// install.
				if(!System.IO.File.Exists(localTipsFile)){
					return;
				}
				
				Dictionary<string, object> meta_data = ObretiaFile.LoadLocalDBFile_toDicionary( localTipsFile, DB_ENCODE_KEY, out error_id );
				if( error_id != 0 ) {
					return;
				}
				
				Dictionary<string, object> localTipsList = UserData.getTipsList();
				if(localTipsList.Count > 0) {
					// Existing tips are reset before refilling, so entries missing from the new
					// file do not remain.
					UserData.initTipsList();
				}
				
				// Each record supplies an "id" parsed as an integer and a "text" string.
				foreach(DictionaryEntry pair in (IDictionary)meta_data) {
					int tips_id = int.Parse(((Dictionary<string,object>)pair.Value)["id"].ToString());
					string tips_text = ((Dictionary<string,object>)pair.Value)["text"].ToString();
					UserData.setTipsList(tips_id, tips_text);
				}
			} catch(Exception) {
			}
		}
		
		/**
		 * エラーパネルを表示し、リトライを待つ.
		 */
		protected IEnumerator StartError_Panel() {
			bool retry = false;
			// The error panel's action sets retry, which ends the wait below and returns control
			// to the caller.
			Action EventAction = new Action(()=>{ retry = true; });
			Singleton<ErrorPanelCtrl>.GetInstance().StartErrorPanel( EventAction );
			// Polls each frame until the user triggers the retry action.
			while(retry == false) {
				yield return null;
			}
		}
		
		/**
		 * ゲーム起動時の処理
		 */
		protected IEnumerator sub_func_startup_game( CommonManager cmn_mgr )
		{
			// A finished startup makes repeat calls return immediately.
			if( _is_startup_ok )
			{
				yield break;
			}
			
			// With no CommonManager, both install and login checks are treated as required.
			InstallMgr inst_mgr = SingletonMonoBehaviour2<InstallMgr>.GetInstance();
			
			// インストール済みかどうか, ログイン済みかどうかを取っておく( cmn_mgrがnullの場合は代替の値を利用 )
			bool tmp_install = true;
			bool tmp_check_login = true;
			if( cmn_mgr != null) {
				tmp_install      = cmn_mgr.IsInstall();
				tmp_check_login  = cmn_mgr.IsCheckLogin();
			}
			
			// Installation runs only when the scene needs it and InstallMgr has not started yet.
			if( tmp_install && ! inst_mgr.IsInstallStart() ) {
				// データ確認処理が開始されていなければ、データ診断開始

				// WEBサーバーからドメインを取得.
				if( Common.web_domain == null || Common.asset_domain == null )
				{
					// Domains are fetched only if a domain field is still null, so a later startup
					// reuses the ones already known.
					yield return _sys_mono_behaviour.StartCoroutine( GetDomainCoroutine() );
				}
				// キャッシュの読み込み終わり待ち.
				if(!Singleton<CacheMgr>.GetInstance().IsEndReadCache())
				{
					// Each cache check yields a single frame and then continues.
					yield return 0;
				}

				if(!Singleton<EventCacheMgr>.GetInstance().IsEndReadCache())
				{
					yield return 0;
				}
				
				Common.DebugTimeOut(" end EventCache Init +++++");		 

				// Cleared before install so the version is taken again from the next server
				// response.
				HttpRequest2.ServerVersion = string.Empty;
				
				inst_mgr.StartInstall();
				// データ配布待ち
				while( true ) {
					
					// Polls each frame for install end. An install error ends the coroutine
					// without restoring _is_startup_FuncEnd, so IsStartupGame keeps returning
					// false.
					if( inst_mgr.IsEndInstall() ) {
						break;
					}
					
					if(inst_mgr.IsInstallError()) {
						yield break;
					}
					yield return 0;
				}

				// The master data is loaded once per instance; later startups skip straight to the
				// after-install step.
				if( _loaded_db_master == false ) {
					// マスタデータ読み込みの基準時刻.
					_loadMasterExeTime = TimeManager.GetNowDateTime();
					
					// The loader runs on its own thread at below-normal priority while this
					// coroutine polls the flags every frame.
					System.Threading.Thread th = new System.Threading.Thread(LoadMasterData2);
					th.Priority = System.Threading.ThreadPriority.BelowNormal;
					th.Start();
					while( _loaded_db_master == false ) {
						// On a load error the flag is reset, InstallMgr is told to reset its load
						// state and the top-return error panel is shown; the coroutine ends with
						// _is_startup_FuncEnd still false.
						if( _is_load_master_error ) {
							// 読み込みエラー: インストールからやり直すようにしてTOPへ戻す.
							_is_load_master_error = false;
							inst_mgr.onLoadReset();
							Singleton<ErrorPanelCtrl>.GetInstance().StartErrorPanel_gotoTop( 0 );
							yield break;
						}
						yield return 0;
					}
				}

				Common.Log2(" end LoadMasterData +++++",1);

				
				// 事後処理.
				exeAfterInstallProcess();
				
				// Waits for AfterInstallProcess, started just above through
				// exeAfterInstallProcess.
				while(!isEndAfterInstall()){
					yield return 0;
				}
				Common.Log2(" end exeAfterInstallProcess +++++",1);	
			}
			
			// ログイン情報取得処理が終わっていなかったら.
			if( tmp_check_login && !_is_user_check_cmp )
			{
				// ログイン情報取得開始.
				yield return _sys_mono_behaviour.StartCoroutine( subfunc_login() );

				// ユーザー情報が取れていなければ中断.
				while( ! _is_user_check_cmp )
				{
					// Used as a single check rather than a loop: if login did not complete, the
					// coroutine ends without marking startup done.
					yield break;
				}
			}
			
			// ユーザー情報が取れてインストールしていたら起動許可を出す.
			if( cmn_mgr == null || ( cmn_mgr.IsInstall() && cmn_mgr.IsCheckLogin() ) )
			{
				// Startup counts as done only when the scene asks for both install and login, or
				// when there is no scene manager.
				_is_startup_ok = true;
			}
			
			// 処理終了.
			_is_startup_FuncEnd = true;
			// Reached only on the normal path, which is what lets IsStartupGame return true again.
			yield return null;
		}
		
		
		/**
		 * ユーザー情報を取得する(未登録なら作成する).
		 */
		protected IEnumerator subfunc_login()
		{	
			// アプリ署名のハッシュを取得.
			string sig = string.Empty;
			AndroidJavaClass cls = new AndroidJavaClass("jp.co.amazing.obretia1406jar.obretia1406Activity");
			AndroidJavaObject clsObj = cls.CallStatic<AndroidJavaObject>("GetInstance");
			sig = clsObj.Call<string>("getSignature");
			// The app signature is read from the Android activity through the Java bridge and
			// hashed; the hash is sent with the request as "sig".
			sig = Common.create_hash_from_str(sig);

			int friendNum = 0;
			
			// Local data is reloaded before the user id is checked.
			Loacl_data.Load();
	
			// 初期化.
			_is_user_check_cmp = false;
						
			bool endWebAccess = false;
			
			Common.Log("local_user_id="+UserData.GetUserId());
			// ユーザー情報が取得出来ていなかったら.	
			if( UserData.GetUserId() == -1 ) {
				// A user id of -1 means nothing is stored yet, so a new user is created.
				Common.Log("create.");
				
				HttpRequest2 http = new HttpRequest2();
				http.Startup();
				http.Url = Common.GetWebServerURL( "web/user/create_user.php" );
				// The create call skips the token check, since there is no account yet, and uses a
				// very long timeout.
				http.ChkTokenFlg = false;
				http.Field["adver_id"] = AdverId;						//広告ID
				http.Field["sig"] = sig;
				http.Field["get_vheart"] = UserData.getMinigameVHeart();
				http.TimeOutSecond = 100000.0f;
				// Only the second callback has a body: it stores the response and sets
				// endWebAccess. The first callback does nothing.
				http.SetCallBack( 
				(HttpRequest2 http2)=>{
				},
				(HttpRequest2 http2)=>{
					
					Dictionary<string, object> meta_data = http2.GetReturnData();
					
					// For a new user every block except the boot data is optional;
					// responseBootData still needs its required keys.
					if( meta_data.ContainsKey( "user_data" ) )
					{
						UserData.SetUserData_fromResponseStr( meta_data["user_data"].ToString() );
					}	
					
					if( meta_data.ContainsKey( "league_user_setting_data_i" ) )
					{
						LeagueUserSettingDataI league_db = UserData.GetLeagueUserSettingDataI();
						league_db.SetData_fromString(
							(string)meta_data["league_user_setting_data_i"]
						);
					}
					
					// 探索情報.
					if( meta_data.ContainsKey("expedition_data") ) {
						GameLib.ExpeditionData.ExditionUserData epdUserData = new GameLib.ExpeditionData.ExditionUserData(meta_data["expedition_data"].ToString());
						Singleton<UserDataManager>.GetInstance()._expeditionData = epdUserData;
					}
					
					// スキルビルダー情報.
					if(meta_data.ContainsKey("skill_mixer_data")){
						SkillMixer.GetResponseData skillMixierData = new SkillMixer.GetResponseData(meta_data["skill_mixer_data"].ToString());
						Singleton<UserDataManager>.GetInstance()._skillMixerData = skillMixierData;
					}
					
					// 投票権データ.
					if( meta_data.ContainsKey( "vote_data" ) ){
						RankingVote.VoteData vote_data = new RankingVote.VoteData();
						vote_data.SetResponseStr( meta_data["vote_data"].ToString() );
						Singleton<UserDataManager>.GetInstance()._voteData = vote_data;
					}
					
					// VIP情報データ.
					if( meta_data.ContainsKey( "vip_data" ) ){
						string vip_data = meta_data["vip_data"].ToString();
						Shop.ShopManager.UserVipInfo user_vip_info = new Shop.ShopManager.UserVipInfo(vip_data);
						Singleton<UserDataManager>.GetInstance()._userVipInfo = user_vip_info;
					}
					
					// チーム対戦情報データ.
					if( meta_data.ContainsKey( "team_btl_data" ) ){
						TeamBtlData _team_btl_data = new TeamBtlData();
						_team_btl_data.SetResponseData( meta_data["team_btl_data"] as Dictionary<string, object > );
						Singleton<UserDataManager>.GetInstance()._teamBattleData = _team_btl_data;
					}
					
					// Boot data is applied last, after the user-specific blocks, and only then is
					// the wait released.
					responseBootData( meta_data );
					endWebAccess = true;
					
				}
				);
				
				// デバッグ登録用id指定
				string tmpId = UserData.DebugGetAssingedId();
				if(!string.IsNullOrEmpty( tmpId )) {
					// A debug id, when one is set, is added to the create request.
					http.Field["assinged_id"] = tmpId;
				}
				
				http.ConnectionWithRequest();
			} else {

				// すでにゲームデータある.
				HttpRequest2 http = new HttpRequest2();
				http.Startup();
				http.Url = Common.GetWebServerURL( "web/user/get_user_data.php" );
				// An existing user is fetched with the token check on, sending the stored user id.
				http.ChkTokenFlg = true;

				//REQフィールドに設定.
				http.Field["user_id"] = UserData.GetUserId();			//ユーザーid
				http.Field["adver_id"] = AdverId;						//広告ID
				http.Field["sig"] = sig;
				http.Field["get_vheart"] = UserData.getMinigameVHeart();
				
				http.SetCallBack( 
						(HttpRequest2 http2)=>{
					},(HttpRequest2 http2)=>{
					
						Dictionary<string, object> meta_data = http2.GetReturnData();
					
						///ユーザーデータ取ったら.
						UserData.SetUserData_fromResponseStr( meta_data["user_data"].ToString() );
					
						// For an existing user, user_data, friend_num and minigameHeart are
						// required keys.
						friendNum = int.Parse( meta_data["friend_num"].ToString() );
					
						//リーグ関連のユーザーセッティング.
						if( meta_data.ContainsKey( "league_user_setting_data_i" ) )
						{
							LeagueUserSettingDataI league_db = UserData.GetLeagueUserSettingDataI();
							league_db.SetData_fromString(
								(string)meta_data["league_user_setting_data_i"]
							);
						}
						
						// 探索情報.
						if( meta_data.ContainsKey("expedition_data") ) {
							GameLib.ExpeditionData.ExditionUserData epdUserData = new GameLib.ExpeditionData.ExditionUserData(meta_data["expedition_data"].ToString());
							Singleton<UserDataManager>.GetInstance()._expeditionData = epdUserData;
						}
					
						// スキルビルダー情報.
						if(meta_data.ContainsKey("skill_mixer_data")){
							SkillMixer.GetResponseData skillMixierData = new SkillMixer.GetResponseData(meta_data["skill_mixer_data"].ToString());
							Singleton<UserDataManager>.GetInstance()._skillMixerData = skillMixierData;
						}
					
						// 投票権データ.
						if( meta_data.ContainsKey( "vote_data" ) ){
							RankingVote.VoteData vote_data = new RankingVote.VoteData();
							vote_data.SetResponseStr( meta_data["vote_data"].ToString() );
							Singleton<UserDataManager>.GetInstance()._voteData = vote_data;
						}							
						
						// VIP情報データ.
						if( meta_data.ContainsKey( "vip_data" ) ){
							string vip_data = meta_data["vip_data"].ToString();
							Shop.ShopManager.UserVipInfo user_vip_info = new Shop.ShopManager.UserVipInfo(vip_data);
							Singleton<UserDataManager>.GetInstance()._userVipInfo = user_vip_info;
						}
						
						// チーム対戦情報データ.
						if( meta_data.ContainsKey( "team_btl_data" ) ){
							TeamBtlData _team_btl_data = new TeamBtlData();
							_team_btl_data.SetResponseData( meta_data["team_btl_data"] as Dictionary<string, object > );
							Singleton<UserDataManager>.GetInstance()._teamBattleData = _team_btl_data;
						}
						int minigameHeart = int.Parse(meta_data["minigameHeart"].ToString() );
						UserData.setMinigameVHeart(minigameHeart);
						// The mini game heart value is stored and user data updated before the
						// boot data is applied.
						UserData.UpdateUserData();
						responseBootData( meta_data );
						endWebAccess = true;
					}
				
				);

				http.ConnectionWithRequest();
			}
			
			// Waits frame by frame until a response callback sets endWebAccess; nothing else ends
			// this wait.
			while(true){
				if(endWebAccess){
					break;
				}
				yield return null;
			}
			
			//イベントバナー更新の初期化.
			_eventBannerData._event_id = -1;
			// Banner state resets on every login.
			_eventBannerData._event_flg = false;
			
			//プッシュ通知の可否を取得する.
			int isValidNotification = (UserData.GetNotificationSetting()) ? 1 : 0;
			
			//Tapjoy制御オブジェクトにユーザー情報を送る.
			AdvertiseTapjoy tapjoyObj = AdvertiseTapjoy.GetInstance();
			// The ad SDK wrapper receives user id, owner level, friend count and the notification
			// setting as 1 or 0; friend count stays 0 for a newly created user.
			tapjoyObj.SetUserID( UserData.GetUserId().ToString() );
			tapjoyObj.SetUserDataLv( UserData.GetOwnerLv() );
			tapjoyObj.SetUserFriendCount(friendNum);
			tapjoyObj.SetPushNotificationEnable(isValidNotification);
			
			yield return null;

			// Only logs; login continues even without a user id.
			if( UserData.GetUserId() == -1 )
			{
				Debug.LogError( "error:UserDataLoadError" );
			}
			
			// 課金の復元処理.
			PurchasePlugin.SetupPaymentPlugin( _sys_mono_behaviour );
			
			// Purchase restore: the plugin is set up, unfinished purchases are resumed if setup
			// reported no error, and the plugin is ended in every case.
			while( ! PurchasePlugin.IsSetupEnd() ) {
				yield return 0;
			}
			
			if( ! PurchasePlugin.IsSetupError() )
			{
				PurchasePlugin.ResumePurchase( _sys_mono_behaviour );
				while( ! PurchasePlugin.isResumeEnd() ) {
					yield return 0;
				}
				
				DebugStatus.SetDebugString( "end  Game Mgr Resume" );
			}
			yield return 0;
			
			PurchasePlugin.EndPaymentPlugin();
			
			DebugStatus.SetDebugString( "end  Game Mgr  EndPaymentPlugin" );
		
			yield return 0;
			
			Common.Log2("Login Noah SetGUID :"+UserData.GetUserId().ToString(),1);
			// Registers the user id as the SDK GUID again, now that login is done.
			NoahUnity.Noah.Instance.SetGUID(UserData.GetUserId().ToString(), null);
			
			// The last-seen information time is copied from UserData to UserInfo.
			Singleton<UserInfo>.GetInstance().LastSawInformationTime = UserData.getViewInfoDatetime();
			
			// 終了完了
			_is_user_check_cmp = true;
		}
		
		/**
		 * 事後処理開始.
		 */
		public void exeAfterInstallProcess()
		{
			// Cleared before the coroutine starts, so isEndAfterInstall reports false until it
			// finishes.
			_is_install_end_func_ok = false;
			_sys_mono_behaviour.StartCoroutine(AfterInstallProcess());	
			
		}
		
		/**
		 * 事後処理が終了したかどうか.
		 */
		public bool isEndAfterInstall()
		{
			return _is_install_end_func_ok;
		}
		
		/**
		 * データ配布後の事後処理.
		 * キャッシュ・アセット管理情報の更新、サウンドとチュートリアルの初期化を行う.
		 */
		public IEnumerator AfterInstallProcess()
		{
			Common.DebugTimeOut(" coroutinue AfterInstallProcess start +++++");	
			
			InstallMgr inst_mgr = SingletonMonoBehaviour2<InstallMgr>.GetInstance();
			
			// The whole process is skipped if it already finished once since the flag was last
			// cleared.
			if( ! _is_install_end_func_ok ) {
				Common.DebugTimeOut("  AfterInstallProcess 1 +++++");	
				
				GameAssetMgr game_asset_mgr = Singleton<GameAssetMgr>.GetInstance();
				// The asset manager is set up with the system MonoBehaviour, and the coroutine
				// waits until it reports ready.
				game_asset_mgr.Setup(_sys_mono_behaviour);
				Common.DebugTimeOut("  AfterInstallProcess 2 +++++");	
				while( game_asset_mgr.IsSetup() == false ) {
					yield return null;
				}
				
				Common.DebugTimeOut("  AfterInstallProcess 3 +++++");	
				Dictionary<string,string> file_hash = inst_mgr.GetFileHashMap();
				int data_ver                        = inst_mgr.GetDataVer();
				
				Common.DebugTimeOut("  AfterInstallProcess 4 +++++");	
				// When the installed data version differs from the saved one (say saved 12, new
				// 13), Unity's asset cache is cleaned and the coroutine waits for Caching.ready.
				if( Loacl_data._data_ver != data_ver ) {
					Common.Log("CACHE CLEAR " + Loacl_data._data_ver + " != " + data_ver );
					Caching.CleanCache();
					Common.DebugTimeOut("  AfterInstallProcess 5 +++++");
					while(!Caching.ready){ 
						yield return null;
					}
				}
				
				
				Common.DebugTimeOut("  AfterInstallProcess 6 +++++");	
				
				// クライアントファイル情報更新.
				Loacl_data._data_ver = inst_mgr.GetDataVer();
				// The new data version is saved, so the cache is cleared only once per version
				// change.
				Loacl_data.Save();
				
				
				
				// ゲームアセット管理情報の更新.
				game_asset_mgr.SetFileHashMap( file_hash );
				// The asset manager gets the install's file hash map and data version.
				game_asset_mgr.SetDataVer( inst_mgr.GetDataVer() );
				
				FileListNoFile fileListNoFile = FileListNoFile.GetInstance();
				// The character cache date list is downloaded and applied only when FileListNoFile
				// asks for it.
				if(fileListNoFile.IsUpdateCharaDateList){
					// キャラキャッシュリストの更新が必要な場合はキャッシュ情報の更新も合わせて実施する
					int charaCacheNo = fileListNoFile.CharaDateListNo;
					// The download coroutine fills _cacheFileDateList, and IsEndGetCacheDate polls
					// it.
					_sys_mono_behaviour.StartCoroutine(GetCacheDateFileCoroutine(charaCacheNo));

					Common.DebugTimeOut("  AfterInstallProcess 7 +++++");
					while(!IsEndGetCacheDate()){
						yield return null;
					}
					Common.DebugTimeOut("  AfterInstallProcess 8 +++++");
					CacheMgr cacheMgr = Singleton<CacheMgr>.GetInstance();
					//取ってきたテキストファイルをCacheの情報に更新する.
					cacheMgr.StartCacheUpdate( _cacheFileDateList );
					
					Common.DebugTimeOut("  AfterInstallProcess 9 +++++");
					// Waits for CacheMgr to apply the downloaded list.
					while(!cacheMgr.IsEndUpdateCache()){
						yield return null;
					}
				}
				fileListNoFile.UpdateCharaCacheListNo();	// ※最新のキャッシュリストに合わせるためにバージョンを更新しておく
				// The cache list number is updated and saved whether or not a download happened.
				fileListNoFile.Save();
				FileListNoFile.Release();//別のDLが入ったときにクリアされているのを防ぐ
				
				Common.DebugTimeOut("  AfterInstallProcess 10 +++++");
				_cacheFileDateList = null;                // 取ってきたキャッシュリストを解放

				AudioManager audioMgr = SingletonMonoBehaviour2< AudioManager >.GetInstance();
				// Audio setup runs after install, and the coroutine waits for its loading to end.
				audioMgr.setupAfterInstall();
				
				Common.DebugTimeOut("  AfterInstallProcess 11 +++++");
				while(!audioMgr.IsLoadingEnd()) {
					yield return 0;
				}
				Common.DebugTimeOut("  AfterInstallProcess 12 +++++");
				yield return 0;

				
				// チュートリアル進捗パターンを初期化.
				Common.DebugTimeOut("  AfterInstallProcess 13 +++++");
				SceneTutorialManager sceneTutorialManager = Singleton<SceneTutorialManager>.GetInstance();
				// Tutorial patterns are initialized last, after audio.
				sceneTutorialManager.Initialize();
							
				// Set before the final frame, so isEndAfterInstall can turn true one frame before
				// the coroutine ends.
				_is_install_end_func_ok = true;
				Common.DebugTimeOut("  AfterInstallProcess 14 +++++");	
				yield return 0;				
				
				Common.DebugTimeOut(" coroutinue AfterInstallProcess end +++++");
			}			
		}


		/**
		 * インストールデータとダウンロードキャッシュを削除.
		 */
		public void exeDeleteCache()
		{
			// Cleared before the coroutine starts; IsEndDeleteCache returns true again only after
			// every deletion step.
			_is_end_cache_delete =false;
			_sys_mono_behaviour.StartCoroutine( deleteCacheCoroutine() );
		}
		/**
		 * インストールデータとダウンロードキャッシュの削除完了ならTrue
		 */
		public bool IsEndDeleteCache()
		{
			return _is_end_cache_delete;
		}
		/**
		 * インストールデータとダウンロードキャッシュを削除.
		 */
		private IEnumerator deleteCacheCoroutine()
		{
			InstallMgr inst_mgr = SingletonMonoBehaviour2<InstallMgr>.GetInstance();
			
		
			// インストール直下
			inst_mgr.DeleteFileListText();
			// Deletes the file list text and everything under the install directory, keeping the
			// directory itself.
			TargetDelete( Common.GetInstallDirPath(),false );
			
			// Cache.
			Caching.CleanCache();
			// Cleans Unity's asset cache and waits until caching is ready.
			while(!Caching.ready){
				yield return 0;
			}

			CacheMgr cacheMgr = Singleton<CacheMgr>.GetInstance();
			// Each cache manager must finish reading before it is reset, so a reset does not run
			// during a read.
			while(!cacheMgr.IsEndReadCache()){
				yield return 0;
			}
			cacheMgr.reset();
			EventCacheMgr eventCacheMgr = Singleton<EventCacheMgr>.GetInstance();
			while(!eventCacheMgr.IsEndReadCache()){
				yield return 0;
			}
			eventCacheMgr.reset();
			TargetDelete( Common.GetDataCacheDirPath(),false );
			TargetDelete( Common.GetDataEventCacheDirPath(),false );
			// Removes the FileListNoFile file; File.Delete does not throw when the file is already
			// absent.
			System.IO.File.Delete(FileListNoFile.GetFilePath());
			
			yield return 0;
			
			_is_end_cache_delete =true;
			
		}

		/**
		 * 指定ディレクトリとその下のファイルをすべて削除.
		 */
		public static void TargetDelete(string targetDirectoryPath, bool isDelDirectory) {
			// Recursive delete: files are made writable and removed, and subdirectories are always
			// deleted; the root itself is deleted only when isDelDirectory is true. A missing
			// directory is skipped.
			if (!Directory.Exists(targetDirectoryPath)) {
				return;
			}
			string[] filePaths = Directory.GetFiles(targetDirectoryPath);
			foreach (string filePath in filePaths) {
				// Attributes are reset to Normal so read-only files can be deleted.
				File.SetAttributes(filePath, FileAttributes.Normal);
				File.Delete(filePath);
			}

			string[] directoryPaths = Directory.GetDirectories(targetDirectoryPath);
			foreach (string directorypath in directoryPaths) {
				TargetDelete(directorypath, true);
			}
			if(isDelDirectory) {
				// A non-recursive Delete is enough here, because the files and subdirectories were
				// removed first.
				Directory.Delete(targetDirectoryPath, false);
			}
		}
		
		// 取得したキャラキャッシュ日付リスト.
		private string _cacheFileDateList = null;
		/**
		 * キャラキャッシュ日付リストを取得済みかどうか.
		 */
		private bool IsEndGetCacheDate()
		{
			// The download result doubles as the completion flag: non-null means fetched.
			// AfterInstallProcess sets it back to null.
			return !(_cacheFileDateList==null);
		}
		
		/// <summary>
		/// キャラキャッシュ日付リストを取得するコルーチン.
		/// </summary>
		private IEnumerator GetCacheDateFileCoroutine( int charaDateCacheNo )
		{
			int retryNum = 0;	// リトライ回数.
			bool isError  = false;
			bool isErrorWait = false;
			while(true){
				
				isError = false;
				
				// HTTP通信情報を取得.
				HttpSimple http = new HttpSimple(_sys_mono_behaviour, Common.GetTargetDataServerURL("chara_cache.txt?cacheNo=" + charaDateCacheNo));
				http.LoadingPanel = false;
				http.Timeout = 20.0f;

				// No success callback is set; success is recognized by the request completing
				// without isError being set.
				http.OnFail = (WWW www)=>{
					Common.Log2( "getCacheDateFileCoroutine エラーがありました:" + www.url + ":" + www.error, 1);
					isError = true;
				};
				
				http.OnTimeOut = ()=>{
					Common.Log2( "getCacheDateFileCoroutine タイムアウトエラーがありました:" , 1);
					isError = true;
				};
				
				http.Request();
				
				while(!http.IsCmp()){
					yield return null;
				}

				// On error, the user confirms the error panel, the retry counter resets and the
				// request is sent again.
				if( isError )
				{
					//リトライする.
					if( retryNum < 0 )
					{
						retryNum ++;
						yield return new WaitForSeconds(1.0f);			// yieldで停止.
					}
					else
					{
						// 通常のエラー処理.
						isErrorWait = true;
						
						GameMgr game_mgr = GameMgr.GetInstance();
						
						Action EventAction = new Action( ()=>{ isErrorWait=false; });
						
						// The panel's action clears isErrorWait, which ends the wait below.
						Singleton<ErrorPanelCtrl>.GetInstance().StartErrorPanel( EventAction );
				
						while( isErrorWait ) {
							yield return null;
						}
						
						retryNum    = 0;	// リトライ回数初期化.
					}
				}
				else
				{
					// The response text is stored, which makes IsEndGetCacheDate true, and the
					// request is disposed.
					_cacheFileDateList = http.getWWW().text;
					http.Dispose();
					break;
				}
			}
		}

		/// <summary>
		/// ゲーム開始できる状態かどうか、できたらtrue.
		/// </summary>
		/// <returns><c>true</c>, if startup game was ised, <c>false</c> otherwise.</returns>
		public bool IsStartupGame() {
			// Reflects only whether the startup coroutine is still running or stopped early, not
			// whether startup succeeded.
			if( _is_startup_FuncEnd == false){
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// ゲーム開始.
		/// </summary>
		public void StartGame() {
		}
		

		/// <summary>
		/// 定数情報登録処理を行う.
		/// </summary>
		public void SetConstData(object a_src)
		{
			// A null source is ignored. Each key overwrites its stored value as a string, and keys
			// not in the source keep their old values.
			if( a_src == null ){ return; }
			
			Dictionary<string,object> tmp_src = a_src as Dictionary<string,object>;
			
			foreach( string key in tmp_src.Keys )
			{
				_const_data[key] = tmp_src[key].ToString();
			}
		}
		
		/// <summary>
		/// 定数情報を取得する.
		/// </summary>
		/// <returns>定数情報</returns>
		public Dictionary<string, string> GetConstData() {
			return _const_data;
		}
		
		/// <summary>
		/// 定数情報を取得する.
		/// </summary>
		/// <returns>定数情報</returns>
		/// <param name="a_key">キー</param>
		public string GetConstData(string a_key) {
			// Returns null for an unknown key rather than throwing.
			return _const_data.ContainsKey(a_key) ? _const_data[a_key] : null;
		}
		
		/// <summary>
		/// キャラマスタデータメタテーブル追加.
		/// </summary>
		/// <param name="chara_data_m">追加するメタテーブル.</param>
		private void AddCharaDataM( CharaDataM chara_data_m )
		{
			int chara_id = chara_data_m._chara_id;

			// Replaces any earlier entry for the same chara id.
			if( _chara_data_m_dic.ContainsKey( chara_id ) ) {
				_chara_data_m_dic[chara_id] = chara_data_m;
			}
			else {
				_chara_data_m_dic.Add( chara_id,chara_data_m );
			}
		}
	
		/// <summary>
		/// キャラマスタデータメタテーブルを取得する.
		/// </summary>
		public CharaDataM GetCharaDataM(int chara_id)
		{
			if(_charaData.ContainsKey(chara_id)){
				return _chara_data_m_dic[chara_id];
			}
			
			return null;
		}
		
		/// <summary>
		/// キャラマスタデータを取得する.
		/// </summary>
		/// <returns>キャラマスタデータ</returns>
		/// <param name="a_chara_id">取得するキャラID</param>
		public CharaMasterData GetCharaMasterData( int a_chara_id )
		{
			if( _charaData.ContainsKey( a_chara_id ) ) {
				return _charaData[ a_chara_id ];
			}
			
			return null;
		}
		
		/// <summary>
		/// キャラマスタデータを設定する.
		/// </summary>
		public void SetCharaMasterData( CharaMasterData a_chara_data )
		{
			// Overwrites by chara id.
			_charaData[ a_chara_data._chara_id ] = a_chara_data;
		}

		/// <summary>
		/// キャラマスタデータ配列を取得する.
		/// </summary>
		/// <returns>キャラマスタデータ配列</returns>
		public Dictionary<int,CharaMasterData> GetCharaMasterDataArray()
		{
			return _charaData;
		}

		/// <summary>
		/// キャラプロフィールデータを設定する.
		/// </summary>
		public void SetCharaProfData( CharaProfData a_chara_data )
		{
			_chara_prof_data[ a_chara_data._chara_id ] = a_chara_data;
		}
		
		/// <summary>
		/// キャラプロフィールデータを取得する.
		/// </summary>
		/// <returns>キャラプロフィールデータ</returns>
		/// <param name="a_chara_id">キャラID</param>
		public CharaProfData GetCharaProfData( int a_chara_id )
		{
			if( _chara_prof_data.ContainsKey( a_chara_id ) ) {
				return _chara_prof_data[ a_chara_id ];
			}
			
			return null;
		}
		
		/// <summary>
		/// キャラプロフィールデータ配列を取得する.
		/// </summary>
		/// <returns>キャラプロフィールデータ配列</returns>
		public Dictionary<int,CharaProfData> GetCharaProfDataArray()
		{
			return _chara_prof_data;
		}
		
		/// <summary>
		/// キャラプロフィールデータの読み取り要求を行う.
		/// </summary>
		public void ReadCharaProfDataRequest( int a_chara_id )
		{
			// Single-id form of the request below.
			ReadCharaProfDataRequest( new int[]{ a_chara_id } );
		}
		
		/// <summary>
		/// キャラプロフィールデータの読み取り要求を行う.
		/// </summary>
		public void ReadCharaProfDataRequest( int[] a_chara_id_list )
		{
			// Only ids never requested before are read; already requested ids, including ones
			// still loading, are skipped.
			List<int> req_list = new List<int>();
			foreach( int chara_id in a_chara_id_list ) {
				if( ! _chara_prog_request.Contains( chara_id ) ) {
					_chara_prog_request.Add( chara_id );
					req_list.Add( chara_id );
				}
			}
			
			if( req_list.Count > 0 ) {
				// No coroutine starts when every id was already requested.
				GetSystemMonobehaviour().StartCoroutine( ReadCharaProfDataCoroutine( req_list.ToArray() ) );
			}
		}

		// キャラプロフィールデータを読み取るコルーチン.
		private IEnumerator ReadCharaProfDataCoroutine( int[] a_chara_id_list )
		{
			string file = "db/chara_prof_data_m.dat";
			
			int error_id = 0;
			// Loads the whole profile file in one step, then walks its entries one per frame.
			Dictionary<string, object> data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath(file), DB_ENCODE_KEY, out error_id );

			if( error_id == 0 )
			{
				int add_count = 0;
				foreach( DictionaryEntry entry in (IDictionary)data ) {
					int chara_id = (int) ((Dictionary<string,object>) entry.Value)["chara_id"];
					// 要求されたキャラのみ設定.
					if( System.Array.IndexOf( a_chara_id_list, chara_id ) != -1 ) {
						_chara_prof_data[chara_id] = new CharaProfData((Dictionary<string,object>) entry.Value);
						add_count++;
					}
					if( add_count >=a_chara_id_list.Length ) {
						yield break;
					}
					yield return 0;
				}
			}
			yield return 0;
		}

		/// <summary>
		/// キャラ育成マスターを設定.
		/// </summary>
		public void SetCharaGrowData(object a_src)
		{
			Dictionary<string,object> tmp_src = a_src as Dictionary<string,object>;
			foreach( string key in tmp_src.Keys )
			{
				// Each growth row is keyed by its own level, so key order in the source does not
				// matter.
				StdChara.GrowData growData = new StdChara.GrowData( (Dictionary<string,object>) tmp_src[key] );
				_chara_grow_data[ growData._lv ] = growData;
			}
		}
		
		/// <summary>
		/// キャラ育成マスターを取得.
		/// </summary>
		public Dictionary<int,StdChara.GrowData> GetCharaGrowData()
		{
			return _chara_grow_data;
		}
		
		/// <summary>
		/// キャラ育成マスターを取得.
		/// </summary>
		/// <returns>キャラ育成マスター</returns>
		/// <param name="a_lv">育成LV</param>
		public StdChara.GrowData GetCharaGrowData(int a_lv) {
			// Returns null for a level without a row.
			return _chara_grow_data.ContainsKey(a_lv) ? _chara_grow_data[a_lv] : null;
		}
		

		/// <summary>
		/// ユーザ成長情報設定.
		/// </summary>
		public void SetUserGrowData(object a_src)
		{
			Dictionary<string,object> tmp_src = a_src as Dictionary<string,object>;
			foreach( string key in tmp_src.Keys )
			{
				Dictionary<string,object> tmp_list = (Dictionary<string,object>) tmp_src[key];
				UserGrowData user_data;
				// Every row must carry lv, exp, add_act_max and add_friend_max; each is parsed
				// from its string form.
				user_data._lv              = int.Parse(tmp_list["lv"].ToString());
				user_data._exp             = long.Parse(tmp_list["exp"].ToString());
				user_data._add_act_max     = int.Parse(tmp_list["add_act_max"].ToString());
				user_data._add_friend_max  = int.Parse(tmp_list["add_friend_max"].ToString());
				_userGrowData[user_data._lv] = user_data;
				UserGrowDataM user_grow_data_m = new UserGrowDataM();
				user_grow_data_m.SetData_fromMetaObj( tmp_list );
				// The list keeps every row in source order, including repeated levels, while the
				// dictionary keeps only the last row per level.
				_user_grow_data.Add( user_grow_data_m );
				
			}
		}
		
		/// <summary>
		/// ユーザ成長情報配列取得.
		/// </summary>
		/// <returns>ユーザー成長情報配列.</returns>
		public Dictionary<int,UserGrowData> GetUserGrowData()
		{
			return _userGrowData;
		}
		
		/// <summary>
		/// ユーザー成長情報が存在するかどうか.
		/// </summary>
		/// <param name="a_lv">LV.</param>
		public bool IsExistUserData( int a_lv){
			return (_userGrowData.ContainsKey(a_lv));
		}
		
		/// <summary>
		/// ユーザ成長情報取得.
		/// </summary>
		/// <returns>ユーザー成長情報.</returns>
		/// <param name="a_lv">LV.</param>
		public UserGrowData GetUserGrowData( int a_lv ) {
			// Indexes directly and throws for an unknown level; GetUserGrowData2 returns the empty
			// value instead.
			return _userGrowData[a_lv];
		}
		
		/// <summary>
		/// ユーザ成長情報取得.
		/// </summary>
		/// <returns>ユーザー成長情報.</returns>
		/// <param name="a_lv">LV.</param>
		public UserGrowData GetUserGrowData2( int a_lv ) {
			if(_userGrowData.ContainsKey(a_lv)){
				return _userGrowData[a_lv];
			}
			return UserGrowData.empty;
		}
		
		/// <summary>
		/// ユーザーの次のLVに行くために必要な経験値を返す
		/// </summary>
		/// <returns>不足経験値</returns>
		public long GetNextUserLvExp() {
			int level = UserData.GetOwnerLv();
			if(IsExistUserData(level)) {
				int exp = UserData.GetUserExp();
				// Next level's exp minus the current exp: with level 5, level 6 exp 1200 and
				// current 1000 this gives 200. Level+1 must have a row; -1 is returned only when
				// the current level has none.
				return GetUserGrowData(level+ 1)._exp - exp;
			} else {
				return -1;
			}
		}
		
		/// <summary>
		/// Returns the first row, in dictionary enumeration order, whose exp is at least the given
		/// value. With exps 0, 100 and 300, exp 150 gives the 300 row and exp 500 gives the last
		/// row; an empty table gives empty.
		/// </summary>
		public UserGrowData GetUserGrowData_fromExp(long exp){
			UserGrowData tmpData = UserGrowData.empty;
			foreach(KeyValuePair<int, UserGrowData> pair in _userGrowData) {
				UserGrowData data = pair.Value;
				if(data._exp >= exp){
					return data;
				}
				tmpData = data;
			}
			// After the loop, a non-empty last row is returned when exp is above it; otherwise the
			// empty value.
			if(!tmpData.IsEmpty() && exp > tmpData._exp){
				return tmpData;
			}
			return UserGrowData.empty;
		}
		
		/// <summary>
		/// Linear search of the ordered list; returns the first row with that level, or null.
		/// </summary>
		public UserGrowDataM GetUserGrowDataM(int a_lv){
			for(int i = 0; i < _user_grow_data.Count ; i++){
				UserGrowDataM user_grow_data_m = _user_grow_data[i];
				if(user_grow_data_m._lv == a_lv) {
					return user_grow_data_m;
				}
			}
			return null;
		}
		
		public UserGrowDataM GetUserGrowDataM_fromExp( long exp ){
			// Scans from the end for the highest row whose exp is at or below the value: with exps
			// 0, 100 and 300, exp 150 gives the 100 row. Below the first row's exp the result is
			// null.
			for(int i = _user_grow_data.Count -1 ; i >= 0 ; i--){
				UserGrowDataM user_grow_data_m = _user_grow_data[i];
				if(exp >= user_grow_data_m._exp) {
					return user_grow_data_m;
				}
			}
			return null;
		}
		/// <summary>
		/// ガチャポイントを設定.
		/// </summary>
		public void SetVitrualCurrancyData(object a_src)
		{
			// Only the "free" and "pay" keys are copied; other keys are ignored and missing ones
			// keep their values.
			Dictionary<string,object> tmp_src = a_src as Dictionary<string,object>;
			List<string> key = new List<string>(_virtual_currancy.Keys);
			foreach( string k in key ) {
				if( tmp_src.ContainsKey(k) ) {
					this._virtual_currancy[k] = int.Parse(tmp_src[k].ToString());
				}
			}
		}
		
		/// <summary>
		///  ガチャポイント情報を取得する.
		/// </summary>
		/// <returns>ガチャポイントデータ配列.</returns>
		public Dictionary<string, int> GetVirtualCurrancy()
		{
			return this._virtual_currancy;
		}
		
		/// <summary>
		/// ガチャポイント合計を取得する
		/// </summary>
		/// <returns>ガチャポイント合計</returns>
		public int GetVirtualCurrancySum()
		{
			// Sum of free and pay points, for example 30 + 120 = 150.
			return this._virtual_currancy["free"] + this._virtual_currancy["pay"];
		}
		
		
		/// <summary>
		/// 指定キャラIDのセリフデータを読み込む.
		/// </summary>
		/// <returns>セリフデータリスト</returns>
		/// <param name="chara_id">セリフデータを読み込みたいキャラID</param>
		protected List<SerifData> LoadSerifData(int chara_id)
		{
			// Reads the character and navigator line files on every call; callers cache the result
			// in _serif_data_ary.
			List<SerifData> serifData = new List<SerifData>();
			
			// キャラセリフ.
			List<CharaSerifDataM> list1 = CharaSerifDataM.LoadGetBingoPeriodDataMList_fromFile();
			foreach(CharaSerifDataM d in list1) {
				
				// 指定キャラ以外は除外.
				if(d._chara_id != chara_id) {
					continue;
				}
				
				//special_flgが 1 で、ユーザー特別情報が取得できている場合は、
				//ボイスIDにあとからユーザーIDを付ける
				if(d._special_flg == 1 && GetSpecialUserData(d._chara_id) != null) {
					// Lines with special flag 1 get "_" plus the user id appended to their voice
					// when special user data exists for that character.
					d._voice = d._voice + "_" + UserData.GetUserId();
				}
				SerifData data = new SerifData(d);
				serifData.Add( data );
			}
			
			List<NaviSerifDataM> nlist1 = NaviSerifDataM.LoadGetBingoPeriodDataMList_fromFile();
			foreach(NaviSerifDataM d in nlist1) {
				// -1 については一致チェックをしない
				if(chara_id != -1 && chara_id != d._chara_id) {
					continue;
				}
				
				SerifData data = new SerifData(d);
				serifData.Add( data );
			}
			
			return serifData;
		}
		
		/// <summary>
		/// セリフデータを設定.
		/// </summary>
		/// <returns></returns>
		public void SetSerifData(object a_src)
		{
			// Keys are numeric ids. A known id has its list cleared and refilled, so the new data
			// fully replaces the old lines for that id.
			Dictionary<string,object> tmp_src = a_src as Dictionary<string,object>;
			foreach( string key in tmp_src.Keys )
			{
				int id = int.Parse( key );
				if( _serif_data_ary.ContainsKey( id ) )
				{
					_serif_data_ary[ id ].Clear();
				}
				else
				{
					_serif_data_ary[ id ] = new List<SerifData>();
				}
				
				foreach( object data in ( tmp_src[key] as Dictionary<string,object> ).Values )
				{
					_serif_data_ary[ id ].Add( new SerifData( data ) );
				}
			}
		}
		
		/// <summary>
		/// キャラIDをキーにしたセリフデータを取得.
		/// </summary>
		/// <returns>セリフデータ配列</returns>
		/// <param name="a_id">キー</param>
		/// <param name="a_place">セリフ表示場所</param>
		/// <param name="a_check_time">時間チェックを行うかどうか, デフォルトは行う</param>
		public SerifData[] GetSerifData_old( int a_id, int a_place=-1, bool a_check_time=true )
		{
			// A place of -1 matches all places, and a_check_time drops lines that IsEffective
			// rejects. An unknown id returns null, not an empty array.
			if( _serif_data_ary.ContainsKey( a_id ) )
			{
				List<SerifData> ary = new List<SerifData>();
				
				foreach( SerifData data in _serif_data_ary[ a_id ] )
				{
					if( ( a_place != -1 ) && ( data._place != a_place ) )
					{
						continue;
					}
					
					if( a_check_time && ! data.IsEffective() )
					{
						continue;
					}
					
					ary.Add( data );
				}
				
				return ary.ToArray();
			}
			
			return null;
		}
		
		/// <summary>
		/// セリフデータを取得
		/// </summary>
		public SerifData[] GetSerifData( int a_id, int a_place=-1, bool a_check_time=true )
		{
			// Passes through to the older lookup.
			return GetSerifData_old( a_id, a_place, a_check_time );
		}
		
		/// <summary>
		/// キャラIDをキーにしたセリフに必要なデータのキャラIDを取得.
		/// </summary>
		/// <returns>取得するセリフ等に必要なキャラID</returns>
		/// <param name="a_id">キー</param>
		/// <param name="a_place">セリフ表示場所</param>
		/// <param name="a_check_time">時間チェックを行うかどうか, デフォルトは行う</param>
		public int[] GetSerifDataCharaId(int a_id, int a_place=-1, bool a_check_time=true)
		{
			// 未読み込みのキャラは読み込んでキャッシュする.
			if( !_serif_data_ary.ContainsKey(a_id) ) {
				// Lines for a missing id are loaded and cached only when at least one is found; an
				// empty result is not cached, so the files are read again on the next call.
				List<SerifData> serifData = LoadSerifData( a_id );
				if(serifData != null && serifData.Count > 0) {
					_serif_data_ary.Add( a_id , serifData );
				}
			}
			
			if( _serif_data_ary.ContainsKey( a_id ) )
			{
				List<int> ary = new List<int>();
				
				foreach( SerifData data in _serif_data_ary[ a_id ] )
				{
					// Splits the line's character number into chara id, pose and costume parts.
					Dictionary<string, int> charaFormat = StdChara.CharaFormat(data._chara_id);
					
					if( ( a_place != -1 ) && ( data._place != a_place ) )
					{
						continue;
					}
					
					if( a_check_time && ! data.IsEffective() )
					{
						continue;
					}
					
					
					// Duplicates are removed by base chara id, so several poses of one character
					// give a single entry.
					if( ary.Contains( charaFormat["chara_id"] ) ){
						continue;
					}
					
					ary.Add( charaFormat["chara_id"] );
				}
				
				return ary.ToArray();
			}
			
			// Unlike GetSerifData, an unknown id gives an empty array here.
			return new int[0];
		}
		
		/// <summary>
		/// キャラIDをキーにしたセリフに必要なデータのキャラIDを取得.
		/// </summary>
		/// <returns>取得するセリフ等に必要なキャラID</returns>
		/// <param name="a_id">キー</param>
		/// <param name="a_place">セリフ表示場所</param>
		/// <param name="a_check_time">時間チェックを行うかどうか, デフォルトは行う</param>
		public Dictionary<string,int>[] GetSerifDataCharaIdExtra(int a_id, int a_place=-1, bool a_check_time=true)
		{
			// 未読み込みのキャラは読み込んでキャッシュする.
			if( !_serif_data_ary.ContainsKey(a_id) ) {
				List<SerifData> serifData = LoadSerifData( a_id );
				if(serifData != null && serifData.Count > 0) {
					_serif_data_ary.Add( a_id , serifData );
				}
			}
			
			if( _serif_data_ary.ContainsKey( a_id ) )
			{
				List<Dictionary<string,int>> ary = new List<Dictionary<string,int>>();
				List<int> idAry = new List<int>();
				
				foreach( SerifData data in _serif_data_ary[ a_id ] ) {
					
					Dictionary<string, int> charaFormat = StdChara.CharaFormat(data._chara_id);
					
					if( ( a_place != -1 ) && ( data._place != a_place ) ) {
						continue;
					}
					
					if( a_check_time && ! data.IsEffective() ) {
						continue;
					}
					
					// Duplicates are removed by the line's full character number, so different
					// poses of one character each give an entry.
					if( idAry.Contains( data._chara_id ) ) {
						continue;
					}
					ary.Add( charaFormat );
					idAry.Add( data._chara_id );
				}
				
				return ary.ToArray();
			}
			
			return new Dictionary<string, int>[0];
		}
		
		/// <summary>
		/// キャラIDをキーに、キャラIDとその固有のボイスIDの辞書を返す.
		/// </summary>
		/// <returns>取得するセリフ等に必要なキャラID</returns>
		/// <param name="a_id">キー</param>
		/// <param name="a_place">セリフ表示場所</param>
		/// <param name="a_check_time">時間チェックを行うかどうか, デフォルトは行う</param>
		public Dictionary<int, List<int>> GetSerifDataCharaVoiceExtra(int a_id, int a_place=-1, bool a_check_time=true)
		{
			// 未読み込みのキャラは読み込んでキャッシュする.
			if( !_serif_data_ary.ContainsKey(a_id) ) {
				List<SerifData> serifData = LoadSerifData( a_id );
				if(serifData != null && serifData.Count > 0) {
					_serif_data_ary.Add( a_id , serifData );
				}
			}
			
			if( _serif_data_ary.ContainsKey( a_id ) )
			{
				Dictionary<int, List<int>> ary = new Dictionary<int, List<int>>();

				foreach( SerifData data in _serif_data_ary[ a_id ] ) {
					if( ( a_place != -1 ) && ( data._place != a_place ) ) {
						continue;
					}
					
					if( a_check_time && ! data.IsEffective() ) {
						continue;
					}
					
					// Lines without a voice are skipped.
					if( data._voice == null || data._voice == string.Empty)
					{
						continue;	//定型データ.
					}
					// Voice text is split on '/'. One part maps the line's own character to suffix
					// 1; "a/b" maps a to 1 when b < 5000 and to 2 otherwise ("12/4999" gives
					// {12:[1]}, "12/5000" gives {12:[2]}); "a/b/c" maps a to b. Other part counts
					// are ignored.
					List<string> voics = Common.SplitText(data._voice, "/");
					if( voics.Count == 1 ) {
						// VOサフィクス未指定の場合は1
						int charaID = data._chara_id;
						int vo_suffix = 1;
						if( !ary.ContainsKey(charaID) ) {
							ary.Add(charaID, new List<int>());
						}
						
						if( ary[charaID].Contains(vo_suffix) ) {
							continue;
						}
						ary[charaID].Add(vo_suffix);
					} else if(voics.Count == 2) {
						int key		= int.Parse(voics[0]);
						int value	= int.Parse(voics[1]) < 5000 ? 1 : 2;

						if( !ary.ContainsKey(key) ) {
							ary.Add(key, new List<int>());
						}
						
						if(ary[key].Contains(value)) {
							continue;
						}
						ary[key].Add(value);
					} else if(voics.Count == 3) {
						int charaID = int.Parse(voics[0]);
						int vo_suffix = int.Parse(voics[1]);
						if( !ary.ContainsKey( charaID ) ) {
							ary.Add( charaID, new List<int>());
						}
						
						if(ary[charaID].Contains(vo_suffix)) {
							continue;
						}
						ary[charaID].Add(vo_suffix);
					}
				}
				return ary;
			}
			return new Dictionary<int, List<int>>();
		}
		
		/// <summary>
		/// オブジェクトデータを設定.
		/// </summary>
		public void SetObjectData2(int a_type, int a_id, object a_src)
		{	
			// Creates the per-type table on first use and replaces any object already stored for
			// the id.
			Dictionary<string,object> src = a_src as Dictionary<string,object>;
			
			if( ! _object_data2_ary.ContainsKey( a_type ) )
			{
				_object_data2_ary.Add( a_type, new Dictionary<int,ObjectData>() );
			}
			
			// The null placeholder is overwritten on the next line, so the net effect is a plain
			// set.
			if( ! _object_data2_ary[a_type].ContainsKey( a_id ) ) {
				_object_data2_ary[a_type].Add( a_id, null );
			}
			
			_object_data2_ary[ a_type ][ a_id ] = new ObjectData( a_type, a_id, src );
		}
		/// <summary>
		/// オブジェクト2データ取得.
		/// </summary>
		/// <returns>The object data2.</returns>
		public ObjectData GetObjectData2( int a_type, int a_id, int a_num=-1, int a_extra=-1, long a_probability=10000, bool a_clone_flg=false ) {
			ObjectData boc = null;
			
			// タイプ7は内部的にタイプ2として扱い、返す時に7に戻す.
			bool clone_stamina = false;
			// Character items are looked up in the item table; cloning is not forced, and the type
			// on the returned object is set back to the character item type.
			if( a_type == ObjectManager.OBJECT_TYPE_CHARA_ITEM ){
				a_type = ObjectManager.OBJECT_TYPE_ITEM;
				clone_stamina = true;
			}
			
			// 登録済みのオブジェクトデータから取得.
			if( _object_data2_ary.ContainsKey( a_type ) ){
				int id = a_id;
				int chara_pose = -1;
				int chara_costume = -1;
				// For the character type the key is the base chara id; the appearance type keys by
				// the full number. Both take pose and costume from a_id.
				if(a_type == ObjectManager.OBJECT_TYPE_CHARA || a_type == ObjectManager.OBJECT_TYPE_CHARA_APPEARANCE) {
					if(a_type == ObjectManager.OBJECT_TYPE_CHARA) {
						id = StdChara.CharaFormat(a_id)["chara_id"];
					}
					// キャラデータの場合はpose,costumeを別に持つ.
					chara_pose = StdChara.CharaFormat(a_id)["pose"];
					chara_costume = StdChara.CharaFormat(a_id)["costume"];
				}
				// These three types are always stored at id 0, so any a_id finds the same record.
				if( a_type == ObjectManager.OBJECT_TYPE_G || a_type == ObjectManager.OBJECT_TYPE_VC || a_type == ObjectManager.OBJECT_TYPE_RENTAL_POINT ) {
					id = 0;
				}
				
				if(_object_data2_ary[a_type].ContainsKey(id)) {
					// Without cloning, the stored shared object is returned, and the count, extra
					// and probability assignments below change it for every other caller.
					boc = a_clone_flg ? (ObjectData)_object_data2_ary[ a_type ][ id ].Clone() : _object_data2_ary[ a_type ][ id ];
					
					if(clone_stamina){
						boc._type = ObjectManager.OBJECT_TYPE_CHARA_ITEM;
					}
					
					if(a_type == ObjectManager.OBJECT_TYPE_CHARA || a_type == ObjectManager.OBJECT_TYPE_CHARA_APPEARANCE) {
						boc._chara_pose = chara_pose;
						boc._chara_costume = chara_costume;
					}
					// -1 means "keep the stored value" for count and extra; probability is always
					// overwritten, 10000 by default.
					if(a_num != -1 ) {
						boc._num = a_num;
					}
					if(a_extra != -1 ) {
						boc._extra = a_extra;
					}
					boc._probability = a_probability;
				}
			}
			
			#region 登録済みデータが無い場合の補完.
			// When no record exists, a fresh object is built per type; other types return null.
			if(boc == null) {
				switch(a_type) {
					// キャラ.
					case ObjectManager.OBJECT_TYPE_CHARA:
						Dictionary<string, int> charaFormat = StdChara.CharaFormat(a_id);
						// The character object is built with no source data, and its name is read
						// from its _chara_data.
						boc = new ObjectData(a_type, charaFormat["chara_id"], null);
						boc._num = a_num;
						boc._extra = a_extra;
						boc._probability = a_probability;
						
						boc._chara_pose = charaFormat["pose"];
						boc._chara_costume = charaFormat["costume"];
						
						boc._object_name = boc._chara_data._name;
						boc._object_unit = "人";
						break;
					// キャラ外見.
					case ObjectManager.OBJECT_TYPE_CHARA_APPEARANCE:
						Dictionary<string, int> charaFormat1 = StdChara.CharaFormat(a_id);
						boc = new ObjectData(a_type, a_id, null);
						boc._num = a_num;
						boc._extra = a_extra;
						boc._probability = a_probability;
						boc._chara_pose = charaFormat1["pose"];
						boc._chara_costume = charaFormat1["costume"];
						// The appearance name comes from the appearance table for that chara id,
						// pose and costume.
						StdChara.AppearanceData appearanceData = GetInstance().GetAppearanceData(charaFormat1["chara_id"],charaFormat1["pose"],charaFormat1["costume"]);
						boc._object_name = appearanceData._name;
						boc._object_unit = string.Empty;
						break;
					// アイテム.
					case ObjectManager.OBJECT_TYPE_ITEM:
						boc = new ObjectData(a_type, a_id, null);
						boc._num = a_num;
						boc._extra = a_extra;
						boc._probability = a_probability;
						boc._object_unit = string.Empty;
						break;
					// ゲーム内通貨.
					case ObjectManager.OBJECT_TYPE_G:
						// G and VC objects are built around item ids 4 and 1 and then given id 0,
						// matching the id-0 registrations in the master load.
						boc = new ObjectData(a_type, 4, null);
						boc._num = a_num;
						boc._extra = a_extra;
						boc._probability = a_probability;
						boc._id = 0;
						boc._object_unit = "G";
						break;
					case ObjectManager.OBJECT_TYPE_VC:
						boc = new ObjectData(a_type, 1, null);
						boc._num = a_num;
						boc._extra = a_extra;
						boc._probability = a_probability;
						boc._id = 0;
						boc._object_unit = "個";
						break;
					// ポイント.
					case ObjectManager.OBJECT_TYPE_RENTAL_POINT:
						// Rental points take the count through the constructor rather than through
						// _num.
						boc = new ObjectData(a_type, 13, a_num);
						boc._extra = a_extra;
						boc._probability = a_probability;
						boc._id = 0;
						boc._object_unit = "Pt";
						break;
				}
			}
			#endregion
			return boc;
		}//GetObjectData2.

		
		/// <summary>
		/// LOCALのMasterに存在するDICIONARYをObjectDataListに変更する
		/// </summary>
		/// <returns>ObjectDataのリスト</returns>
		/// <param name="a_object">ObjectDataの元となるLOCALMasterカラム</param>
		public List<ObjectData> ConvertObjectDataList(string a_object, bool a_clone_flg=false) {
			List<ObjectData> tmp = new List<ObjectData>();
			// Format: "type,id,count[,extra[,probability]]" entries separated by '|'. "2,15,3"
			// gives type 2, id 15, count 3, extra -1 and probability 10000.
			List<string> tmp_wh = Common.SplitText(a_object, "|");
			
			foreach(string ss in tmp_wh){
				List<string> tmp_wh_1 = Common.SplitText(ss.ToString(), ",");
				int wh_type 	   		= int.Parse( tmp_wh_1[0] );	// タイプ.
				int wh_id    	   		= int.Parse( tmp_wh_1[1] );	// ID.
				int wh_num				= int.Parse( tmp_wh_1[2] );	// 数.
				int wh_extra_data	    = tmp_wh_1.Count >= 4 ? int.Parse( tmp_wh_1[3] ) : -1;	// 追加情報.
				// Probability is in ten-thousandths: 2500 means a 25% chance.
				long wh_probability		= tmp_wh_1.Count >= 5 ? long.Parse(tmp_wh_1[4]) : 10000;	// 当選確率(万分率)
				// Objects are cloned when the caller asks or when there is more than one entry, so
				// entries sharing a stored record do not overwrite each other.
				tmp.Add(GetObjectData2(wh_type, wh_id, wh_num, wh_extra_data, wh_probability, a_clone_flg || tmp_wh.Count > 1));
			}
			
			return tmp;
		}
		
		
		/// <summary>
		/// キャラデータを設定.
		/// </summary>
		/// <param name="a_local_data_flg"></param> 
		public void SetCharaData( object a_src, bool a_local_data_flg=true )
		{
			if( a_src == null )
			{
				return;
			}
			
			// Entries are merged by _man_id: listed characters are replaced or added, and unlisted
			// ones stay. Null entries are skipped.
			Dictionary<string,object> tmp_src = a_src as Dictionary<string,object>;

			foreach( string key in tmp_src.Keys )
			{
				if( tmp_src[key] == null )
				{
					continue;
				}
				Dictionary<string,object> tmp_list = tmp_src[key] as Dictionary<string,object>;
				StdChara.CharaDataEx chara = new StdChara.CharaDataEx(tmp_list, a_local_data_flg);
				int man_id = chara._man_id;
				_chara_data_ary[ man_id ] = chara;
			}
			
			// プレイヤーベンチ負傷数カウント.
			Singleton<UserInfo>.GetInstance().SetInjuryPlayerNumDusty();
		}
		
		/// <summary>
		/// キャラデータを更新.
		/// </summary>
		public void UpdateCharaData( StdChara.CharaDataEx a_chara_data )
		{
			if( a_chara_data == null )
			{
				return;
			}
			
			// Only characters already known are replaced; an unknown man id is ignored.
			if( _chara_data_ary.ContainsKey( a_chara_data._man_id ) )
			{
				_chara_data_ary[ a_chara_data._man_id ] = a_chara_data;
			}
			// プレイヤーベンチ負傷数カウント.
			Singleton<UserInfo>.GetInstance().SetInjuryPlayerNumDusty();
		}
		
		/// <summary>
		/// キャプテンのキャラを設定.
		/// 元のキャプテンは一般、指定キャラはキャプテン.
		/// </summary>
		/// <param name="a_man_id">キャプテンに設定する生成キャラID</param>
		public void SetCharaData_Captain(int a_man_id)
		{
			// The current captain and the target must both exist. Captain 10 to 25 leaves 10 at 0
			// and 25 at 1; naming the current captain keeps it at 1.
			StdChara.CharaDataEx chara = GetCharaData_fromCaptain();
			chara._captain = 0;
			_chara_data_ary[ chara._man_id ] = chara;
			
			StdChara.CharaDataEx chara2 = GetCharaData( a_man_id );
			chara2._captain = 1;
			_chara_data_ary[ a_man_id ] = chara2;
		}
		
		/// <summary>
		/// キャラデータを取得.
		/// </summary>
		/// <returns>キャラデータ</returns>
		/// <param name="a_man_id">man_idは、生成キャラクター情報一意のid.</param>
		public StdChara.CharaDataEx GetCharaData( int a_man_id )
		{
			if( _chara_data_ary.ContainsKey( a_man_id ) )
			{
				return _chara_data_ary[ a_man_id ];
			}
			
			return null;
		}
		
		/// <summary>
		/// キャラIDよりキャラデータを取得.
		/// </summary>
		/// <returns>キャラデータ</returns>
		/// <param name="a_chara_id">キャラID</param>
		public StdChara.CharaDataEx GetCharaData_fromCharaId( int a_chara_id )
		{
			// Returns the first owned character with that chara id in dictionary order, or null.
			foreach( StdChara.CharaDataEx data in _chara_data_ary.Values )
			{
				if( data._chara_id == a_chara_id )
				{
					return data;
				}
			}
			
			return null;
		}
		

		/// <summary>
		/// 採用キャプテン情報を取得.
		/// </summary>
		/// <returns>採用キャプテン情報</returns>
		public StdChara.CharaDataEx GetCharaData_fromCaptain()
		{
			// First character flagged as captain, or null if none is.
			foreach( StdChara.CharaDataEx data in _chara_data_ary.Values )
			{
				if( data._captain == 1 )
				{
					return data;
				}
			}
			
			return null;
		}

		/// <summary>
		/// レンタルキャラ情報を取得.
		/// </summary>
		/// <returns>レンタルキャラ情報</returns>
		public StdChara.CharaDataEx GetCharaData_fromRental()
		{
			// First character flagged as rental, or null.
			foreach( StdChara.CharaDataEx data in _chara_data_ary.Values )
			{
				if( data._rental == 1 )
				{
					return data;
				}
			}
			
			return null;
		}

		/// <summary>
		/// 好感度が最も高いキャラデータを取得.
		/// </summary>
		/// <returns>好感度が最も高いキャラデータ.</returns>
		public StdChara.CharaDataEx GetCharaData_fromFavoriteDesc() {
			Dictionary<int, Dictionary<int, int>> hiFavCharaAry = new Dictionary<int, Dictionary<int, int>>();
			
			// 好感度ごとにグループを作成.
			foreach( StdChara.CharaDataEx data in _chara_data_ary.Values ) {
				// Characters are grouped by favorite value. Only values 3 down to 0 are checked,
				// so other values never get picked.
				if( !hiFavCharaAry.ContainsKey( data._favorite ) ) {
					hiFavCharaAry[ data._favorite ] = new Dictionary<int, int>();
				}
				hiFavCharaAry[ data._favorite ].Add( data._man_id, 1 );
			}
			// 好感度上位グループからランダムに返す.
			for( int i = 3; i >= 0; i-- ) {
				if( hiFavCharaAry.ContainsKey( i ) ) {
					// Common.DrawLot picks one man id from the highest group present; with {2:
					// man1, 3: man2, man3} it draws between man2 and man3.
					int manId = Common.DrawLot( hiFavCharaAry[i] );
					
					return _chara_data_ary[manId];
				}
			}
			return null;
		}
		public StdChara.CharaDataEx GetCharaData_fromFavoriteDesc( int out_chara_id ) {
			// The highest favorite is measured across every character, including the excluded
			// chara id.
			int highFav = 0;
			Dictionary<int, Dictionary<int, int>> hiFavCharaAry = new Dictionary<int, Dictionary<int, int>>();
			
			// 最大好感度の取得
			foreach( StdChara.CharaDataEx data in _chara_data_ary.Values ) {
				if(highFav < data._favorite) {
					highFav = data._favorite;
				}
				// Characters with out_chara_id are left out of the groups.
				if(data._chara_id == out_chara_id) {
					continue;
				}
				// 好感度ごとにグループを作成.
				if( !hiFavCharaAry.ContainsKey( data._favorite ) ) {
					hiFavCharaAry[ data._favorite ] = new Dictionary<int, int>();
				}
				hiFavCharaAry[ data._favorite ].Add( data._man_id, 1 );
			}
			// 最大好感度グループからランダムに返す.
			if( hiFavCharaAry.ContainsKey( highFav ) ) {
				// Returns null when every character at the top favorite has the excluded chara id,
				// even if lower groups exist.
				int manId = Common.DrawLot( hiFavCharaAry[highFav] );
				
				return _chara_data_ary[manId];
			}
			return null;
		}
		

		/// <summary>
		/// キャラデータ配列を取得.
		/// </summary>
		/// <returns>キャラデータ配列</returns>
		public Dictionary<int,StdChara.CharaDataEx> GetCharaDataArray()
		{
			return _chara_data_ary;
		}

		/// <summary>
		/// キャラIDで絞り込んだキャラデータ配列を取得.
		/// </summary>
		/// <returns>キャラデータ配列</returns>
		public Dictionary<int,StdChara.CharaDataEx> GetCharaDataArray_fromCharaId( int[] a_chara_id_list = null )
		{
			// The result is keyed by chara id and uses Add, so each chara id must appear only once
			// among owned characters.
			Dictionary<int,StdChara.CharaDataEx> tmp_list = new Dictionary<int,StdChara.CharaDataEx>(); 
			
			foreach( StdChara.CharaDataEx data in _chara_data_ary.Values )
			{
				// A null list keeps every character.
				if( a_chara_id_list != null && System.Array.IndexOf( a_chara_id_list, data._chara_id ) == -1 ) {
					continue;
				}
					
				tmp_list.Add( data._chara_id, data );
			}
			
			return tmp_list;
		}
		
		/// <summary>
		/// キャラデータ配列を設定.
		/// </summary>
		public void SetCharaDataArray(Dictionary<int,StdChara.CharaDataEx> a_chara_data_ary)
		{
			// The given dictionary itself becomes the live storage, so later changes by the caller
			// show up here.
			_chara_data_ary = a_chara_data_ary;
		}


		/*
		 * 指定宿舎の生成キャラクター人数を取得
		 */
		public int GetHouseCharaNum( int a_house_id )
		{
			int num = 0;
			
			foreach( int man_id in this._chara_data_ary.Keys )
			{
				// Counts characters whose house id equals the given id; 0 when none match.
				if( this._chara_data_ary[ man_id ]._house_id == a_house_id )
				{
					num ++;
				}
			}
			
			return num;
		}

		
		/// <summary>
		/// デッキ情報を設定.
		/// </summary>
		public void SetDeckData(object a_src)
		{
			if( a_src == null )
			{
				return;
			}
			
			// Decks are stored by their own deck id, replacing earlier decks with the same id.
			Dictionary<string,object> tmp_src = a_src as Dictionary<string,object>;
			foreach( string key in tmp_src.Keys )
			{
				Dictionary<string,object> tmp_list = tmp_src[key] as Dictionary<string,object>;
				Deck2.DeckData deck = new Deck2.DeckData( tmp_list );
				int deck_id = deck._deck_id;
				_deck_data_ary[ deck_id ] = deck;
				
				// 全データがなければコピーを作っておく.
				if( tmp_src.Count <= 1 )
				{
					// When the source holds at most one deck, copies of it fill ids 2 to 6, each a
					// separate DeckData, so ids 1 to 6 all exist when the single deck is id 1.
					for( int i=2; i<7; ++i ) {
						deck = new Deck2.DeckData( tmp_list );
						deck._deck_id = i;				// dic.keyと_deck_idを同値にする.
						_deck_data_ary[ i ] = deck;
					}
				}
			}
		} 	

		/// <summary>
		/// デッキデータを取得.
		/// </summary>
		public Deck2.DeckData GetDeckData(int deck_id)
		{
			if( _deck_data_ary.ContainsKey( deck_id ) )
			{
				return _deck_data_ary[ deck_id ];
			}
			return null;
		}

		/// <summary>
		/// デッキデータの配列を取得.
		/// </summary>
		/// <returns></returns>
		public Dictionary<int,Deck2.DeckData> GetDeckDataAry()
		{
			return _deck_data_ary;
		}


		/// <summary>
		/// キャラIDがデッキ情報に登録されているか.
		/// </summary>
		/// <returns>登録されている場合true, 未登録場合false</returns>
		/// <param name="chara_man_id">キャラのman_id</param>
		public bool IsInDeck(int chara_man_id) {
			
			// True as soon as the man id appears in any deck's members or bench.
			foreach(KeyValuePair<int, Deck2.DeckData> p in _deck_data_ary) {
				Deck2.DeckData data = p.Value;
				for(int i = 0;i < data._member_list.Count;i++) {
					if(data._member_list[i] == chara_man_id) {
						return true;
					}
				}
				for(int i = 0;i < data._bench_list.Count;i++) {
					if(data._bench_list[i] == chara_man_id) {
						return true;
					}
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// 設定されているデッキIDリストを返す.
		/// </summary>
		/// <returns>設定されているデッキIDリスト</returns>
		public List<int> GetSettingDeckIdList(int chara_man_id) {
			List<int> list = new List<int>();
			
			foreach(KeyValuePair<int, Deck2.DeckData> p in _deck_data_ary) {
				Deck2.DeckData data = p.Value;
				bool flag = false;
				// Each deck is added at most once: members are checked first and the bench only
				// when no member matched.
				if(!flag) {
					for(int i = 0; i < data._member_list.Count; i++ ){
						if(data._member_list[i] == chara_man_id) {
							list.Add(data._deck_id);
							flag = true;
							break;
						}
					}	
				}
				if(!flag) {
					for(int i = 0; i < data._bench_list.Count; i++ ){
						if(data._bench_list[i] == chara_man_id) {
							list.Add(data._deck_id);
							flag = true;
							break;
						}
					}
				}
			}
			return list;
		}
		
		/// <summary>
		/// 設定されているデッキとポジションを返す
		/// </summary>
		/// <returns>発見したデッキID,ポジション(ベンチの場合は-1)</returns>
		public Dictionary<int, int> GetSettingDeckId_PositionList(int chara_man_id) {
			Dictionary<int, int> list = new Dictionary<int, int>();
			
			foreach(KeyValuePair<int, Deck2.DeckData> p in _deck_data_ary) {
				Deck2.DeckData data = p.Value;
				bool flag = false;
				FormationMasterData formationMaster = GetFormationMasterData();
				if(!flag) {
					for(int i = 0; i < data._member_list.Count; i++) {
						if(data._member_list[i] == chara_man_id) {
							FormationMasterData.NODE nodeB = formationMaster.GetFormationDataNode(data._formation_id);
							// A member's position comes from the deck formation's node with a
							// 1-based index: list index 0 asks for position 1.
							list[data._deck_id] = (int)nodeB.GetPosition_fromPositionIndex( i+1 );
							flag = true;
							break;
						}
					}	
				}
				if(!flag) {
					for(int i = 0; i < data._bench_list.Count; i++) {
						if(data._bench_list[i] == chara_man_id) {
							// Bench players get -1 instead of a position.
							list[data._deck_id] = -1;
							flag = true;
							break;
						}
					}
				}
			}
			
			return list;
		}
		
		
		/// <summary>
		/// フォーメーション情報を取得.
		/// </summary>
		/// <returns>フォーメーション情報</returns>
		public Dictionary<int,FormationMasterData.NODE> GetFormationDataAry()
		{
			return GetFormationMasterData().GetFormationDataNode();
		} 	

		/// <summary>
		/// 解放フォーメーション情報を設定.
		/// </summary>
		public void SetFormationReleaseData(object a_src)
		{
			if( a_src == null )
			{
				return;
			}
			
			Dictionary<string,object> tmp_src = a_src as Dictionary<string,object>;
			foreach( string key in tmp_src.Keys )
			{
				Dictionary<string,object> tmp_list = tmp_src[key] as Dictionary<string,object>;
				Deck2.FormationReleaseData data = new Deck2.FormationReleaseData( tmp_list );
				int formation_id = data._formation_id;
				_formation_release_data_ary[ formation_id ] = data;
			}
		}
		
		/// <summary>
		/// 解放フォーメーション情報を取得.
		/// </summary>
		/// <returns>フォーメーション情報.</returns>
		/// <param name="formation_id">Id.</param>
		public Deck2.FormationReleaseData GetFormationReleaseData( int formation_id )
		{
			if( _formation_release_data_ary.ContainsKey( formation_id ) )
			{
				return _formation_release_data_ary[ formation_id ];
			}
			return null;
		} 
		/// <summary>
		/// オーナーレベルから解放フォーメーション情報を取得.
		/// </summary>
		/// <returns>フォーメーション情報.</returns>
		/// <param name="owner_lv">ユーザーレベル.</param>
		public Deck2.FormationReleaseData GetFormationReleaseDataFromOwnerLv( int owner_lv )
		{
			// Returns the first release whose owner level equals the given level exactly, or null;
			// lower releases are not considered.
			List<KeyValuePair<int,Deck2.FormationReleaseData>> formations = new List<KeyValuePair<int,Deck2.FormationReleaseData>>(_formation_release_data_ary);
			foreach(KeyValuePair<int, Deck2.FormationReleaseData> formation in formations) {
				Deck2.FormationReleaseData data = formation.Value;
				int formationOwnerLv = data._owner_lv;
				if( owner_lv == formationOwnerLv ) {
					return data;
				}
			}
			return null;
		}
		
		/// <summary>
		/// 解放フォーメーション情報配列を取得.
		/// </summary>
		/// <returns>解放フォーメーション情報配列.</returns>
		public Dictionary<int,Deck2.FormationReleaseData> GetFormationReleaseDataAry()
		{
            return _formation_release_data_ary;
		}
		
		/// <summary>
		/// フォーメーションの解放数を取得.
		/// </summary>
		public int GetFormationReleaseNum(int owner_lv) {
			int num = 0;
			List<KeyValuePair<int,Deck2.FormationReleaseData>> formations = new List<KeyValuePair<int,Deck2.FormationReleaseData>>(_formation_release_data_ary);
			foreach(KeyValuePair<int, Deck2.FormationReleaseData> formation in formations) {
				Deck2.FormationReleaseData data = formation.Value;
				int formationOwnerLv = data._owner_lv;
				// Counts releases at or below the owner level: at owner level 10 with release
				// levels 1, 5 and 12 this returns 2.
				if( owner_lv >= formationOwnerLv ) {
					num++;
				}
			}
			
			return num;
		}

		/// <summary>
		/// 育成タイプ情報を設定.
		/// </summary>
		public void SetGrowTypeData(object a_src)
		{	
			if( a_src == null )
			{
				return;
			}
			
			Dictionary<string,object> tmp_src = a_src as Dictionary<string,object>;
			foreach( string key in tmp_src.Keys )
			{
				Dictionary<string,object> tmp_list = tmp_src[key] as Dictionary<string,object>;
				StdChara.TypeData data = new StdChara.TypeData( tmp_list );
				
				int type_revision_id = data._type_revision_id;   
				
				// Growth types are keyed by type revision id and overwritten on repeat.
				_grow_type_data_ary[ type_revision_id ] = data;
			}
		}
		
		/// <summary>
		/// 育成タイプ情報を取得.
		/// </summary>
		/// <returns>育成タイプ情報</returns>
		/// <param name="a_id">育成IDタイプ</param>
		public StdChara.TypeData GetGrowTypeData( int a_id )
		{
			if( _grow_type_data_ary.ContainsKey( a_id ) )
			{
				return _grow_type_data_ary[ a_id ];
			}
			return null;
		} 	
		
		
		/// <summary>
		/// 育成レアリティ情報を取得.
		/// </summary>
		/// <returns>育成レアリティ情報</returns>
		/// <param name="a_rarity">Identifier.</param>
		public RarityData GetGrowRarityData( int a_rarity, int a_rank=1 )
		{	
			// Passes through to CharaUtil's rarity table; rank defaults to 1.
			return _chara_util.GetCharaGrowRarityDataM( a_rarity, a_rank );
		} 
		
		public RarityData GetGrowRarityData_fromExp(int a_exp) {
			return _chara_util.GetCharaGrowRarityDataM_fromExp( a_exp );
		}
		
		/// <summary>
		/// キャラ育成マスター情報とレア度情報を掛け合わせてMax能力値を取得する
		/// </summary>
		/// <returns>Max能力値</returns>
		/// <param name="a_rarity">Identifier.</param>
		public Dictionary<int, int> GetCharaParamMaxDataMap( int chara_id, int chara_rarity, int rank )
		{
			Dictionary<int, int> dic = new Dictionary<int, int>();
			
			// Slots 0 to 3 default to the rarity table's single max value when a row exists.
			RarityData rarityData = this.GetGrowRarityData( chara_rarity, rank );
			
			if( rarityData != null ) {
				dic[0] = rarityData._max_param;
				dic[1] = rarityData._max_param;
				dic[2] = rarityData._max_param;
				dic[3] = rarityData._max_param;
			}
			if( chara_rarity == 7 ) {	//通常7レア限はキャラマスターから取得.
				CharaMasterData cmd = GetCharaMasterData( chara_id );
				// At rarity 7 the whole map is replaced by the character master's own map; that
				// object is returned as is, and the master entry must exist.
				dic = cmd._max_param;
			} else if(chara_rarity > 7) {	//覚醒してたら限界突破テーブルに格納されてる値
				// Above rarity 7 the limit-break row for that character and rarity must exist, and
				// its shoot, dribble, pass and technic maxima fill slots 0 to 3.
				CharaFragmentRarityDataM cfr = GetCharaFragmentRarityDataM(chara_id,chara_rarity);
				dic[0] = cfr._max_shoot;
				dic[1] = cfr._max_dribble;
				dic[2] = cfr._max_pass;
				dic[3] = cfr._max_technic;
			}
			return dic;
		}

		/// <summary>
		/// キャラ外見情報を設定.
		/// </summary>
		public void SetAppearanceData(object a_src)
		{
			if( a_src == null )
			{
				return;
			}
			
			Dictionary<string,object> tmp_src = a_src as Dictionary<string,object>;
			foreach( string key in tmp_src.Keys )
			{
				// Outer keys are numeric chara ids; inner keys are appearance strings stored as
				// given.
				int id = int.Parse( key );
				if( ! _appearance_data_ary.ContainsKey( id ) )
				{
					_appearance_data_ary[ id ] = new Dictionary<string, StdChara.AppearanceData>();
				}
				
				foreach( string key2 in ( tmp_src[ key ] as Dictionary<string,object> ).Keys )
				{
					string appearance            = key2;
					// Each appearance entry is added or replaced, leaving other appearances of the
					// same character in place.
					_appearance_data_ary[ id ][ appearance ] = new StdChara.AppearanceData( ( tmp_src[ key ] as Dictionary<string,object> )[ key2 ] as Dictionary<string,object>, null, false );
				}
			}
		}
		
		/// <summary>
		/// 外見情報を指定要素で設定.
		/// </summary>
		public void SetAppearanceData(int a_chara_id, int a_pose, int a_costume, Dictionary<string, object> a_data) 
		{
			if(!_appearance_data_ary.ContainsKey( a_chara_id )){
				_appearance_data_ary[ a_chara_id ] = new Dictionary<string, StdChara.AppearanceData>();
			}
			// The appearance key is built from pose and costume in the same way as the lookups
			// below, so both sides must use CharaFormat.
			string appearance = StdChara.CharaFormat(a_pose, a_costume);
			_appearance_data_ary[ a_chara_id ][ appearance ] = new StdChara.AppearanceData( a_data, null, false );
		}
		
		/// <summary>
		/// 外見情報を取得.
		/// </summary>
		/// <returns>外見情報</returns>
		/// <param name="a_chara_id">キャラID</param>
		public Dictionary<string, StdChara.AppearanceData> GetAppearanceDataArray( int a_chara_id )
		{	
			// Returns null for an unknown character rather than an empty table.
			if( ! _appearance_data_ary.ContainsKey( a_chara_id ) )
			{
				return null;
			}
			
			return _appearance_data_ary[ a_chara_id ];
		}
		
		/// <summary>
		/// 外見情報を取得.
		/// </summary>
		/// <returns>外見情報</returns>
		/// <param name="a_chara_id">キャラID</param>
		public StdChara.AppearanceData GetAppearanceData( int a_chara_id, int a_pose, int a_costume )
		{	
			string appearance = StdChara.CharaFormat( a_pose, a_costume );
			return GetAppearanceData( a_chara_id, appearance );
		}

		/// <summary>
		/// 外見情報を取得.
		/// </summary>
		/// <returns>外見情報</returns>
		/// <param name="a_chara_id">キャラID</param>
		public StdChara.AppearanceData GetAppearanceData( int a_chara_id, string a_appearance )
		{	
			if( ! _appearance_data_ary.ContainsKey( a_chara_id ) )
			{
				return null;
			}
			
			// Null for an unknown appearance of a known character.
			return _appearance_data_ary[ a_chara_id ].ContainsKey( a_appearance ) ? _appearance_data_ary[ a_chara_id ][ a_appearance ] : null;
		}
		
		/// <summary>
		/// カラムを指定して外見情報を取得.
		/// </summary>
		/// <returns></returns>
		/// <param name="a_chara_id">Chara identifier.</param>
		/// <param name="a_pose">Pose.</param>
		/// <param name="a_costume">Costume.</param>
		public CharaAppearanceDataM GetCharaAppearanceDataM( int a_chara_id, int a_pose, int a_costume )
		{	
			// Returns the result of the string-key lookup, so an unknown appearance gives null.
			string appearance = StdChara.CharaFormat( a_pose, a_costume );
			return GetAppearanceData( a_chara_id, appearance );
		}
		
		/// <summary>
		/// 外見情報をCharaDataExから取得.
		/// </summary>
		/// <returns>CharaAppearanceDataM</returns>
		/// <param name="chara_data_ex">キャラの現在データ</param>
		public CharaAppearanceDataM GetCharaAppearanceDataM( StdChara.CharaDataEx chara_data_ex )
		{
			return GetCharaAppearanceDataM( chara_data_ex._chara_id, chara_data_ex._pose, chara_data_ex._costume );
		}
		
		/// <summary>
		/// 外見情報をStdChara.AppearanceDataから取得.
		/// </summary>
		/// <returns>CharaAppearanceDataM</returns>
		/// <param name="data">キャラの現在データ or 変更予定のデータ</param>
		public CharaAppearanceDataM GetCharaAppearanceDataM_fromStdCharaAppearanceData( StdChara.AppearanceData data)
		{
			return GetCharaAppearanceDataM( data._chara_id, data._pose, data._costume );			
		}
		
		
		/// <summary>
		/// スキル情報を設定.
		/// </summary>
		public void SetSkillData(object a_src)
		{
			if( a_src == null )
			{
				return;
			}
			
			Dictionary<string,object> tmp_src = a_src as Dictionary<string,object>;
			foreach( string key in tmp_src.Keys )
			{
				Dictionary<string,object> tmp_list = tmp_src[key] as Dictionary<string,object>;
				// Each row is turned into a skill through SkillData.CreateSkillData; a repeated
				// skill id overwrites the earlier skill.
				SkillData data = SkillData.CreateSkillData( tmp_list, false );
				
				int id = data._skill_id;
				
				_skill_data_ary[ id ] = data;
			}
		}
		
		/// <summary>
		/// スキル情報を取得.
		/// </summary>
		/// <returns></returns>
		/// <param name="a_id">スキルID</param>
		public SkillData GetSkillData( int a_id )
		{
			// Null for unknown skill ids.
			if( _skill_data_ary.ContainsKey( a_id ) )
			{
				return _skill_data_ary[ a_id ];
			}
			
			return null;
		}
		
		/// <summary>
		/// スキル情報配列を取得.
		/// </summary>
		/// <returns></returns>
		public Dictionary<int, SkillData> GetSkillDataArray()
		{
			return _skill_data_ary;
		}

		/// <summary>
		/// サブパッシブのノードを設定.
		/// </summary>
		/// <param name="a_src">A source.</param>
		public void SetSubPassiveNodeData( object a_src ) {
			if( a_src == null ) {
				return;
			}
			Dictionary<string, object> src = a_src as Dictionary<string, object>;
			foreach( string key in src.Keys ) {
				Dictionary<string, object> ls = src[key] as Dictionary<string, object>;
				SkillDataSubPassive.Node data = new SkillDataSubPassive.Node();
				data.SetData_fromMetaObj( ls );
				
				// Nodes are grouped per skill id. A node already in the list, as judged by
				// Contains, is not added twice.
				int id = data.GetSkillId();
				if( ! _skill_sub_passive_node_data_ary.ContainsKey( id ) ) {
					_skill_sub_passive_node_data_ary[ id ] = new List<SkillDataSubPassive.Node>();
				}
				if( ! _skill_sub_passive_node_data_ary[ id ].Contains( data ) ) {
					_skill_sub_passive_node_data_ary[ id ].Add( data );
				}
			}
		}
		
		/// <summary>
		/// サブパッシブのノードを取得.
		/// </summary>
		/// <returns>The sub passive node data.</returns>
		/// <param name="skill_id">Skill identifier.</param>
		public List<SkillDataSubPassive.Node> GetSubPassiveNodeData(int skill_id) {
			// Null when a skill has no nodes.
			if( _skill_sub_passive_node_data_ary.ContainsKey( skill_id ) ) {
				return _skill_sub_passive_node_data_ary[ skill_id ];	
			}
			return null;
		}

		/// <summary>
		/// シナリオ情報を設定.
		/// </summary>
		/// <param name="a_scenario_info">A scenario info.</param>
		public void		SetScenarioInfo( Adv.StdAdv.ScenarioInfo a_scenario_info ) {
			// Scenario info methods pass straight through to the AdvInfoData singleton, which
			// holds the state.
			Singleton<AdvInfoData>.GetInstance().SetScenarioInfo( a_scenario_info );
		}
		
		/// <summary>
		/// シナリオ情報を取得.
		/// </summary>
		/// <returns>The scenario info.</returns>
		/// <param name="a_adv_id">アドベンチャーID</param>
		public Adv.StdAdv.ScenarioInfo GetScenarioInfo( string a_adv_id ) {
			return Singleton<AdvInfoData>.GetInstance().GetScenarioInfo( a_adv_id );
		}
		
		/// <summary>
		/// シナリオ情報の配列を取得
		/// </summary>
		/// <returns>シナリオ情報の配列</returns>
		public Dictionary<string, Adv.StdAdv.ScenarioInfo> GetScenarioInfoArray() {
			return Singleton<AdvInfoData>.GetInstance().GetScenarioInfoArray();
		}
		
		/// <summary>
		/// ボードに使用するシナリオ情報の配列を取得
		/// </summary>
		/// <returns>シナリオ情報の配列</returns>
		public List<Adv.StdAdv.ScenarioInfo> GetScenarioInfoArray_fromBoardScenario(int a_chara_id) {
			return Singleton<AdvInfoData>.GetInstance().GetScenarioInfoArray_fromBoardScenario( a_chara_id );
		}
		
		/// <summary>
		/// シナリオ情報が読み込み中かどうか
		/// </summary>
		/// <returns>読み込み中 : true, 読み込み完了 : false</returns>
		/// <param name="a_adv_id">読み込んでいるアドベンチャーID</param>
		public bool IsReadingScenarioInfo( string a_adv_id ) {
			return Singleton<AdvInfoData>.GetInstance().IsReadingScenarioInfo( a_adv_id );
		}
		
		/// <summary>
		/// シナリオ情報が読み込み中かどうか
		/// </summary>
		/// <returns>読み込み中 : true, 読み込み完了 : false</returns>
		/// <param name="a_adv_list">読み込んでいるアドベンチャーIDリスト</param>
		public bool IsReadingScenarioInfo( string[] a_adv_list ) {
			return Singleton<AdvInfoData>.GetInstance().IsReadingScenarioInfo( a_adv_list );
		}
		
		/// <summary>
		/// シナリオ情報が読み込み中かどうか
		/// </summary>
		/// <returns>読み込み中 : true, 読み込み完了 : false</returns>
		public bool IsReadingScenarioInfo() {
			return Singleton<AdvInfoData>.GetInstance().IsReadingScenarioInfo();
		}
		
		/// <summary>
		/// シナリオ情報の読み込みリクエストを行う
		/// </summary>
		/// <returns>true ( 読み込むアドベンチャーIDがあったら ), false ( 読み込むアドベンチャーIDがなかったら) </returns>
		/// <param name="a_adv_id">読み込むアドベンチャーID</param>
		/// <param name="a_callback">読み込み完了後の呼び出し先</param>
		public bool ReadScenarioInfoRequest( string a_adv_id, System.Action a_callback = null ) {
			return Singleton<AdvInfoData>.GetInstance().ReadScenarioInfoRequest( a_adv_id, a_callback );
		}
		
		/// <summary>
		/// シナリオ情報の読み込みリクエストを行う
		/// </summary>
		/// <returns>true ( 読み込むアドベンチャーIDがあったら ), false ( 読み込むアドベンチャーIDがなかったら) </returns>
		/// <param name="a_adv_id_list">読み込むアドベンチャーIDリスト</param>
		/// <param name="a_callback">読み込み完了後の呼び出し先</param>
		public bool ReadScenarioInfoRequest( string[] a_adv_id_list, System.Action a_callback = null ) {
			return Singleton<AdvInfoData>.GetInstance().ReadScenarioInfoRequest( a_adv_id_list, a_callback );
		}
		
		/// <summary>
		/// シナリオ情報を解放する
		/// </summary>
		/// <param name="a_adv_id">解放するアドベンチャーID</param>
		public void 	ReleaseScenarioInfo( string a_adv_id ) {
			Singleton<AdvInfoData>.GetInstance().ReleaseScenarioInfo( a_adv_id );
		}
		
		/// <summary>
		/// シナリオ情報を解放する
		/// </summary>
		/// <param name="a_adv_id_list">解放するアドベンチャーIDリスト</param>
		public void 	ReleaseScenarioInfo( string[] a_adv_id_list ) {
			Singleton<AdvInfoData>.GetInstance().ReleaseScenarioInfo( a_adv_id_list );
		}
		
		/// <summary>
		/// シナリオ情報をすべて解放する
		/// </summary>
		public void 	ReleaseScenarioInfoAll() {
			Singleton<AdvInfoData>.GetInstance().ReleaseScenarioInfo();
		}
		
		
		/// <summary>
		/// シナリオカテゴリー情報を設定
		/// </summary>
		/// <param name="a_main_category">メインカテゴリー</param>
		/// <param name="a_sub_category">サブカテゴリー</param>
		/// <param name="a_category_name">情報文字列</param>
		public void SetScenarioCategory( int a_main_category, int a_sub_category, string a_category_name ) {
			
			// Creates the main category bucket on first use; the name for a main and sub pair is
			// overwritten.
			if( ! _scenario_category_data.ContainsKey( a_main_category ) ) {
				_scenario_category_data.Add( a_main_category, new Dictionary<int, string>() );
			}
			_scenario_category_data[ a_main_category ][ a_sub_category ] = a_category_name;
		}
		
		/// <summary>
		/// シナリオカテゴリー情報を取得
		/// </summary>
		/// <returns>情報表示文字列</returns>
		/// <param name="a_main_category">メインカテゴリー</param>
		/// <param name="a_sub_category">サブカテゴリー</param>
		public string GetScenarioCategory( int a_main_category, int a_sub_category ) {
			// Null when either the main or the sub category is unknown.
			if( _scenario_category_data.ContainsKey( a_main_category )
				&& _scenario_category_data[ a_main_category ].ContainsKey( a_sub_category ) ) {
				return _scenario_category_data[ a_main_category ][ a_sub_category ];
			}
			
			return null;
		}
		
		/// <summary>
		/// シナリオカテゴリー情報の配列を取得
		/// </summary>
		/// <returns></returns>
		public Dictionary<int, Dictionary<int, string>> GetScenarioCategoryArray() {
			return _scenario_category_data;
		}
		
		/// <summary>
		/// シナリオカテゴリー情報が読み込み中かどうか
		/// </summary>
		/// <value>読み込み中 : true, 読み込み完了 : false</value>
		public bool	IsReadingScenarioCategory() {
			return _reading_scenario_category;
		}
		
		/// <summary>
		/// シナリオカテゴリー情報の読み込みリクエストを行う
		/// </summary>
		public void	ReadScenarioCategoryRequest() {
			
			// Loads only once: when any category data exists the request does nothing.
			if( _scenario_category_data.Count > 0 ) {
				return;
			}
			
			// Set before the coroutine starts, so IsReadingScenarioCategory is true at once.
			_reading_scenario_category = true;
			
			GetSystemMonobehaviour().StartCoroutine( ReadScenarioCategoryCoroutine() );
		}
		
		// シナリオカテゴリー情報を読み取るコルーチン.
		private IEnumerator ReadScenarioCategoryCoroutine() {
			
			string file = "db/adv_category_data_m.dat";
			
			int error_id = 0;
			// The whole file is loaded in the coroutine's first step, then one category is stored
			// per frame.
			Dictionary<string, object> data = ObretiaFile.LoadLocalDBFile_toDicionary( Common.GetLocalInstallFilePath(file), DB_ENCODE_KEY, out error_id );
			if( error_id == 0 ) {
				foreach( DictionaryEntry entry in (IDictionary)data ) {
					int main_category = (int) ((Dictionary<string,object>) entry.Value)["category_main"];
					int sub_category  = (int) ((Dictionary<string,object>) entry.Value)["category_sub"];
					string category_name = ((Dictionary<string,object>) entry.Value)["category_name"].ToString();
					SetScenarioCategory( main_category, sub_category, category_name );
					yield return 0;
				}
			}
			
			// Cleared on a load error as well, leaving the category table empty.
			_reading_scenario_category = false;
		}
		
		/// <summary>
		/// シナリオユーザー情報を設定.
		/// </summary>
		public void SetScenarioUserInfoData(object a_src)
		{
			if( a_src == null )
			{
				return;
			}
			
			Dictionary<string,object> tmp_src = a_src as Dictionary<string,object>;
			foreach( string key in tmp_src.Keys )
			{
				Dictionary<string,object> tmp_list = tmp_src[key] as Dictionary<string,object>;
				// Scenario progress is keyed by adventure id and overwritten on repeat.
				Adv.StdAdv.ScenarioUserInfo data = new Adv.StdAdv.ScenarioUserInfo( tmp_list );
				
				string id = data._adv_id;   
				
				_sceanrio_user_info_data_ary[ id ] = data;
			}
		}
		
		/// <summary>
		/// シナリオユーザー情報を取得.
		/// </summary>
		/// <returns>シナリオユーザー情報</returns>
		/// <param name="a_id">シナリオユーザー情報ID</param>
		public Adv.StdAdv.ScenarioUserInfo  GetScenarioUserInfoData( string a_id )
		{
			if( _sceanrio_user_info_data_ary.ContainsKey( a_id ) )
			{
				return _sceanrio_user_info_data_ary[ a_id ];
			}
			return null;
		} 
		
		/// <summary>
		/// シナリオユーザー情報配列を取得.
		/// </summary>
		/// <returns>シナリオユーザー情報配列</returns>
		public Dictionary<string, Adv.StdAdv.ScenarioUserInfo > GetScenarioUserInfoDataArray()
		{
			return _sceanrio_user_info_data_ary;
			
		}
		

		/// <summary>
		/// イベントBanner系を設定＆取得.
		/// </summary>
		public void SetEventBannerId( int id )	   { _eventBannerData._event_id = id; }
		/// <summary>
		/// Plain access to the banner struct fields.
		/// </summary>
		public void SetEventBannerFlg( bool flg )     { _eventBannerData._event_flg = flg; }
		public int  GetEventBannerId()				 { return _eventBannerData._event_id; }
		public bool GetEventBannerFlg()				 { return _eventBannerData._event_flg; }
		

		//キャラのランキングデータを解析する.
		public void SetCharaRankingData(object a_src)
		{
			if( a_src == null ){
				return;
			}

			Dictionary<string,object> tmp_src = a_src as Dictionary<string,object>;
			foreach( string key in tmp_src.Keys )
			{
				Dictionary<string,object> tmp_list = tmp_src[key] as Dictionary<string,object>;
				CharaRankingData data = new CharaRankingData( tmp_list );
				// Ranking entries are keyed by chara id and overwritten on repeat.
				int chara_id = data._chara_id;
				_chara_ranking_data_ary[ chara_id ] = data;
			}
		}
		
		/// <summary>
		/// キャラIDによるランキング情報の取得.
		/// </summary>
		/// <returns>キャラのランキング情報.</returns>
		/// <param name="a_chara_id">キャラクターのID.</param>
		public CharaRankingData GetCharaRankingData( int a_chara_id )
		{	
			if( _chara_ranking_data_ary.ContainsKey( a_chara_id ) )
			{	
				return _chara_ranking_data_ary[ a_chara_id ];
			}
			
			return null;
		}

		/// <summary>
		/// 指定キャラIDのランキングデータを消去する.
		/// </summary>
		/// <param name="a_chara_id">キャラID.</param>
		public void RemoveCharaRankingData( int a_chara_id )
		{
			// Removing an id that is absent does nothing.
			if( _chara_ranking_data_ary.ContainsKey( a_chara_id ) )
			{	
				_chara_ranking_data_ary.Remove( a_chara_id );
			}
		}

		/// <summary>
		/// リーグ状態.
		/// @param a_state 0:非公開 1:予選終了 2:1回戦終了 3:2回戦終了 4:リーグ終了 
		/// </summary>
		public void SetLeagueState(int a_state=-1) {
			// -1 is the default and means no state has been set.
			_league_state = a_state;
		}
		
		/// <summary>
		/// リーグ状態.
		/// @return 0:非公開 1:予選終了 2:1回戦終了 3:2回戦終了 4:リーグ終了 
		/// </summary>
		public int GetLeagueState() {
			return _league_state;
		}
		
		/// <summary>
		/// リーグ状態が進行中か判定.
		/// @return true:進行中 false:終了中.
		/// </summary>
		public bool IsLeagueState_PlayGame() {
			// States 1 to 4 return true; 0, -1 and any other value return false.
			switch( _league_state ) {
			case 1:
			case 2:
			case 3:
			case 4:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// LOBI.
		/// </summary>
		public Lobi.LobiRecordData GetLobiRecordData(){
			return _lobiRecData;
		}
		
		/// <summary>
		/// チュートリアルシーン情報を設定.
		/// </summary>
		/// <param name="a_src">シーンごとの経過番号が記されたDictionary</param>
		public void SetTutorialSceneData(System.Collections.IDictionary a_src) {
			if( a_src == null ) {
				return;
			}
			
			// Each value is a "sceneId:count" string, such as "12:3", which sets scene 12 to 3.
			Dictionary<string,object> tmp_src = (object)a_src as Dictionary<string,object>;
			foreach( string key in tmp_src.Keys )
			{
				string tmp_list = tmp_src[key].ToString();
				// Entries without ':' fail on tmps[1], and non-numeric parts fail to parse.
				string[] tmps = tmp_list.Split(':');
				int scene_id = int.Parse(tmps[0]);
				int scene_num = int.Parse(tmps[1]);
				_tutorialSceneList[scene_id] = scene_num;
			}
		}
		
		/// <summary>
		/// チュートリアルシーン情報を取得.
		/// </summary>
		public Dictionary<int, int> GetTutorialSceneData() {
			return _tutorialSceneList;
		}
		
		/// <summary>
		/// シーンで指定したチュートリアルシーン情報を取得.
		/// </summary>
		/// <returns>シーン情報</returns>
		/// <param name="scene_name">シーン名</param>
		public int GetTutorialSceneNum(string scene_name) {
			// The scene name is mapped to its id; -1 means no progress is recorded.
			int id = SceneID.SceneNameToSceneID(scene_name);
			if(_tutorialSceneList.ContainsKey(id)){
				return _tutorialSceneList[id];
			}
			return -1;
		}

		/// <summary>
		/// シーンで指定したチュートリアルシーン情報を設定.
		/// </summary>
		/// <param name="scene_name">シーン名</param>
		/// <param name="num">数値</param>
		public void SetTutorialSceneNum(string scene_name, int num) {
			int id = SceneID.SceneNameToSceneID(scene_name);
			_tutorialSceneList[id] = num;
			// Every set marks the list as changed, even when the value is the same.
			_isUpdateTutorialSceneList = true;
		}

		public void SetTutorialSceneData(int a_scene_id, int a_num){
			// Only adds a scene not yet present; an existing value is left alone and the change
			// flag stays as it was.
			if(!_tutorialSceneList.ContainsKey(a_scene_id)){
				_tutorialSceneList[a_scene_id] = a_num;
				_isUpdateTutorialSceneList = true;
			}
		}

		public bool IsUpdateTutorialFlag(){
			return _isUpdateTutorialSceneList;
		}

		public void ClearTutorialFlag(){
			_isUpdateTutorialSceneList = false;
		}
		
		/// <summary>
		/// 特別ユーザー情報を設定.
		/// </summary>
		public void SetSpecialUserData(object a_src)
		{
			if( a_src == null )
			{
				return;
			}
			
			Dictionary<string,object> tmp_src = a_src as Dictionary<string,object>;
			foreach( string key in tmp_src.Keys )
			{
				Dictionary<string,object> tmp_list = tmp_src[key] as Dictionary<string,object>;
				// Special user data is keyed by its chara id, which LoadSerifData uses to decide
				// on voice suffixes.
				SpecialUserData data = new SpecialUserData( tmp_list );
				
				int id = data._chara_id;
				
				_special_user_data[ id ] = data;
			}
		}
		
		/// <summary>
		/// 特別ユーザー情報を取得.
		/// </summary>
		/// <returns></returns>
		/// <param name="a_id">特別ユーザーID</param>
		public SpecialUserData GetSpecialUserData( int a_id ) {
			return _special_user_data.ContainsKey(a_id) ? _special_user_data[a_id] : null;
		} 
		
		
		/// <summary>
		/// 特別ユーザー情報配列を取得.
		/// </summary>
		/// <returns></returns>
		public Dictionary<int, SpecialUserData> GetSpecialUserDataAry()
		{
			return _special_user_data;
		}
				
		/// <summary>
		/// MANAGE建築解放情報を設定.
		/// </summary>
		public void SetManageBuildReleaseData(object a_src)
		{
			if( a_src == null )
			{
				return;
			}
			
			Dictionary<string,object> tmp_src = a_src as Dictionary<string,object>;
			foreach( string key in tmp_src.Keys )
			{
				Dictionary<string,object> tmp_list = tmp_src[key] as Dictionary<string,object>;
				ManageBuildReleaseData data = new ManageBuildReleaseData( tmp_list );
				
				// Release rows are keyed by their _man_id.
				int id = data._man_id;
				
				_manage_build_release_data[ id ] = data;
			}
		}
		
		/// <summary>
		/// MANAGE建築解放情報を取得.
		/// </summary>
		/// <returns></returns>
		/// <param name="a_man_id">管理ID</param>
		public ManageBuildReleaseData GetManageBuildReleaseData( int a_man_id ) {
			return _manage_build_release_data.ContainsKey(a_man_id) ? _manage_build_release_data[a_man_id] : null;
		} 
		
		
		/// <summary>
		/// MANAGE建築解放情報配列を取得.
		/// </summary>
		/// <returns></returns>
		public Dictionary<int, ManageBuildReleaseData> GetManageBuildReleaseDataAry()
		{
			return _manage_build_release_data;
		}
		
		/// <summary>
		/// MANAGE建築解放レベルを取得.
		/// </summary>
		/// <param name="a_company_lv">A company level.</param>
		/// <param name="a_stadium_lv">A stadium level.</param>
		/// <param name="a_clubhouse_lv">A clubhouse level.</param>
		public Dictionary<int, int> GetManageBuildReleaseData( int a_company_lv, int a_stadium_lv, int a_clubhouse_lv ) {
			
			Dictionary<int, int> ret_data = new Dictionary<int, int>();
			
			foreach( ManageBuildReleaseData data in _manage_build_release_data.Values ) {
				// Rows whose company, stadium and clubhouse requirements are all met count. For
				// each open type the highest release level is kept: with met rows of type 1 at
				// levels 2 and 4 the result holds {1:4}.
				if( data._company_lv     <= a_company_lv
				 && data._stadium_lv     <= a_stadium_lv
				 && data._clubhouse_lv   <= a_clubhouse_lv )
				{
					if( ! ret_data.ContainsKey( data._open_type ) ) {
						ret_data[ data._open_type ] = data._open_release_lv;
					}
					else if( ret_data[ data._open_type ] < data._open_release_lv ) {
						ret_data[ data._open_type ] = data._open_release_lv;
					}
				}
			}
			
			return ret_data;
		}
		
		/// <summary>
		/// コード入力結果データを設定.
		/// </summary>
		/// <param name="a_event_id">A event identifier.</param>
		/// <param name="a_event_name">A event name.</param>
		/// <param name="a_result">A result.</param>
		/// <param name="a_error_msg">A error message.</param>
		/// <param name="a_reward">A reward.</param>
		/// <param name="a_read_flg">If set to <c>true</c> a read flag.</param>
		public void SetCodeData(int a_event_id, string a_event_name, int a_result, string a_error_msg = "", string a_reward="", bool a_read_flg=false) {
			// Creates the entry on first use and then overwrites every field, so a repeated event
			// id replaces the earlier result.
			if( ! _code_data_ary.ContainsKey( a_event_id ) ) {
				_code_data_ary[ a_event_id ] = new CodeData();
			}
			_code_data_ary[ a_event_id ]._event_id   = a_event_id;
			_code_data_ary[ a_event_id ]._event_name = a_event_name;
			_code_data_ary[ a_event_id ]._result     = a_result;
			_code_data_ary[ a_event_id ]._error_msg  = a_error_msg;
			// The reward string is decoded into objects with ObjectManager.DecodeObject.
			_code_data_ary[ a_event_id ]._reward     = ObjectManager.DecodeObject( a_reward );
			_code_data_ary[ a_event_id ]._read_flg   = a_read_flg;
		}
		
		/// <summary>
		/// 読み込み済みフラグ.
		/// </summary>
		/// <param name="a_event_id">A event identifier.</param>
		/// <param name="a_read_flg">If set to <c>true</c> a read flag.</param>
		public void SetCodeDataReadFlg(int a_event_id, bool a_read_flg) {
			// Unknown ids are ignored.
			if( _code_data_ary.ContainsKey( a_event_id ) ) {
				_code_data_ary[ a_event_id ]._read_flg = a_read_flg;
			}
		}
		
		/// <summary>
		/// コード入力結果データ.
		/// </summary>
		/// <returns>The code data.</returns>
		/// <param name="a_id">A identifier.</param>
		public CodeData GetCodeData( int a_id ) {
			
			if( _code_data_ary.ContainsKey( a_id ) ) {
				return _code_data_ary[ a_id ];
			}
			
			return null;
		}
		
		/// <summary>
		/// コード入力結果データ配列.
		/// </summary>
		/// <returns>The code data array.</returns>
		public Dictionary<int, CodeData> GetCodeDataArray() {
			return _code_data_ary;
		}
		
		/// <summary>
		/// データの個数を返す.
		/// </summary>
		/// <returns>The code data number.</returns>
		/// <param name="a_read_flg">If set to <c>true</c> a read flag.</param>
		public int GetCodeDataNum( bool a_read_flg = false ) {
			// Counts results whose read flag equals the argument; the default false counts unread
			// results.
			int ret_num = 0;
			foreach( CodeData data in _code_data_ary.Values ) {
				if( data._read_flg == a_read_flg ) {
					ret_num ++;
				}
			}
			return ret_num;
		}
		
		/// <summary>
		/// 追加宿舎情報を設定.
		/// </summary>
		/// <param name="a_src">A source.</param>
		public void SetAddHouseData(object a_src)
		{
			if( a_src == null ) {
				return;
			}
			
			// 情報は毎回送られてくるものなので、配列から元情報削除してから更新を行う.
			_add_house_data_ary.Clear();
			
			Dictionary<string,object> tmp_src = a_src as Dictionary<string,object>;
			foreach( string key in tmp_src.Keys ) {
				Dictionary<string,object> tmp_list = tmp_src[key] as Dictionary<string,object>;
				// Each entry maps a clubhouse level ("lv") to the number of houses it adds
				// ("add").
				int lv     = int.Parse( tmp_list["lv"].ToString() );
				int add    = int.Parse( tmp_list["add"].ToString() );
				_add_house_data_ary[lv] = add;
			}
		}

		/// <summary>
		/// 追加宿舎増加情報を取得
		/// </summary>
		/// <returns>追加宿舎増加情報.</returns>
		public System.Collections.Generic.Dictionary<int, int> GetAddHouseDataArray() {
			return _add_house_data_ary;
		}
		
		/// <summary>
		/// 指定クラブハウスレベルより上の追加宿舎増加情報を取得
		/// </summary>
		/// <returns>追加宿舎増加情報.</returns>
		/// <param name="a_clubhouse_lv">クラブハウスのレベル.</param>
		public Queue<int> GetAddHouseData( int a_clubhouse_lv ) {
			
			// Levels above the given one are each repeated "add" times: with {3:1, 5:2} and level
			// 3 the queue holds 5, 5.
			Queue<int> ret_data = new Queue<int>();
			
			foreach( int lv in _add_house_data_ary.Keys ) {
				if( lv <= a_clubhouse_lv ) {
					continue;
				}
				
				// An "add" of 0 or less contributes nothing.
				for( int num=0; num<_add_house_data_ary[lv]; num++ ) {
					ret_data.Enqueue( lv );
				}
			}
			
			return ret_data;
		}
		
		/// <summary>
		/// 追加宿舎増加情報を取得(宿舎レベルによって絞り込まない)
		/// </summary>
		/// <returns>追加宿舎増加情報.</returns>
		public List<int> GetAddHouseData() {
			
			List<int> ret_data = new List<int>();
			
			// The same expansion without the level filter: {3:1, 5:2} gives 3, 5, 5 in dictionary
			// order.
			foreach( int lv in _add_house_data_ary.Keys ) {
				
				for( int num=0; num<_add_house_data_ary[lv]; num++ ) {
					ret_data.Add( lv );
				}
			}
			
			return ret_data;
		}

		/// <summary>
		/// キャラ読み込みリスト.
		/// </summary>
		private List<int> _load_chara_list = new List<int>();
		/// <summary>
		/// Characters already loaded into memory; sub_func_load_chara fills it after the disk step.
		/// </summary>
		private List<int> _memory_chara_list = new List<int>();
		/// <summary>
		/// Characters requested while a load was running; they are started once the current batch
		/// ends.
		/// </summary>
		private List<int> _reloading_chara_list = new List<int>();
		private List<string> _load_chara_ctrl_key = new List<string>();
		/// <summary>
		/// キャラ読み込みの開始
		/// <para> a_man_id_list未設定で全員 : [ man_id ,,, ]　man_idの配列で限定</para>
		/// <para> a_appearance_all  : true で所持しているすべての外見を読む</para>
		/// </summary>
		/// <param name="a_ctrl_key">Controller key.</param>
		/// <param name="a_man_id_list">User identifier list.</param>
		public void StartLoad_Chara(string a_ctrl_key, int[] a_man_id_list = null, bool a_appearance_all = false)
		{
			// Loads each owned character in the man id filter, or every character when the filter
			// is null. With a_appearance_all only the current appearance is skipped from the
			// filter; each formatted key is requested once per call.
			List<string> load_chara_list = new List<string>();
			Dictionary<int,StdChara.CharaDataEx> chara_list = GetCharaDataArray();
			foreach(StdChara.CharaDataEx lp_data in chara_list.Values)
			{	
				if(a_man_id_list == null || (System.Array.IndexOf( a_man_id_list, lp_data._man_id ) != -1)) {
					foreach(string val in lp_data._appearance_data.Keys){
						if(a_appearance_all || val == lp_data._now_appearance_data.Appearance){
							// The key joins chara id, pose and costume, so two characters with the
							// same appearance load once.
							string temp_chara = StdChara.CharaFormat( lp_data._chara_id, lp_data._appearance_data[val]._pose, lp_data._appearance_data[val]._costume);
							
							if(load_chara_list.Contains(temp_chara) == false){
								Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Chara(_sys_mono_behaviour, lp_data._chara_id, lp_data._appearance_data[val]._pose, lp_data._appearance_data[val]._costume, a_ctrl_key);
								load_chara_list.Add(temp_chara);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// キャラ読み込みの開始
		/// </summary>
		/// <param name="a_ctrl_key">管理KEY</param>
		/// <param name="a_chara_id">キャラID</param>
		/// <param name="a_pose">ポーズ</param>
		/// <param name="a_costume">コスチューム</param>
		public void StartLoad_Chara(string a_ctrl_key, int a_chara_id, int a_pose = 0, int a_costume = 0)
		{
			GameAssetMgr game_asset_mgr = Singleton<GameAssetMgr>.GetInstance();
			game_asset_mgr.StartLoadAsset_Chara(_sys_mono_behaviour, a_chara_id, a_pose, a_costume, a_ctrl_key);
		}
		
		/// <summary>
		/// [戦績一覧] 指定したキャラIDのバンドル名を定義し、読み込む.
		/// a_appearance_stateがtrueで所持キャラの場合は所持している外見をすべて読み込む.
		/// </summary>
		public void StartLoad_Chara_fromCharaId(string a_ctrl_key, int[] a_chara_id, bool a_appearance_state = false)
		{
			// Owned characters for the given ids, used to find their held appearances.
			Dictionary<int,StdChara.CharaDataEx> chara_list = GetInstance().GetCharaDataArray_fromCharaId(a_chara_id);	//本人キャラ.

			List<string> load_chara_list = new List<string>();
			foreach(int chara_id in a_chara_id)
			{
				Dictionary<string, int> charaFormat = StdChara.CharaFormat(chara_id);
				// Loads the single formatted id unless appearance loading was asked for and the
				// character is owned.
				if(!a_appearance_state || !(chara_list.ContainsKey(charaFormat["chara_id"]))) {
					if(load_chara_list.Contains(chara_id.ToString()) == false){
						Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Chara(_sys_mono_behaviour, charaFormat["chara_id"], charaFormat["pose"], charaFormat["costume"], a_ctrl_key);
						load_chara_list.Add(chara_id.ToString());
					}
				} else {
					foreach(string appearance in chara_list[charaFormat["chara_id"]]._appearance_data.Keys) {
						// Builds the number from the 4-digit zero-padded chara id followed by the
						// appearance key, then splits it again with CharaFormat.
						int appearance_chara = int.Parse(string.Format("{0:D4}{1}", charaFormat["chara_id"], appearance));
						if(load_chara_list.Contains(appearance_chara.ToString()) == false){
							Dictionary<string, int> appearanceFormat = StdChara.CharaFormat(appearance_chara);
							Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Chara(_sys_mono_behaviour, appearanceFormat["chara_id"], appearanceFormat["pose"], appearanceFormat["costume"], a_ctrl_key);
							load_chara_list.Add(appearance_chara.ToString());
						}
					}
				}
			}
		}
		
		/// <summary>
		/// キャラをDiskからMemoryに読み込む
		/// </summary>
		public void StartLoad_Chara_ToDisk_ToMemory(int a_chara_id, int a_pose, int a_costume, string a_ctrl_key) {
			// Loads one character through the list overload, always under the "CharaMemory" key.
			string character = StdChara.CharaFormat(a_chara_id, a_pose, a_costume);
			List<int> list = new List<int>();
			list.Add(int.Parse(character));
			StartLoad_Chara_ToDisk_ToMemory(list, "CharaMemory");
		}
		
		/// <summary>
		///　キャラをDiskからMemoryに読み込む
		/// </summary>
		public void StartLoad_Chara_ToDisk_ToMemory(List<int> a_chara_list, string a_ctrl_key)
		{
			// While a load runs, the list is queued and the reload flag set; the coroutine starts
			// it when the batch ends.
			if(IsLoading_Chara()) {
				_reloading_chara = true;
				_reloading_chara_list.AddRange(a_chara_list);
				return;
			}
			
			foreach(int chara in a_chara_list) {
				// Characters already loaded or already requested are skipped, so repeated calls
				// add only new ones.
				if(!_memory_chara_list.Contains(chara) && !_load_chara_list.Contains(chara)) {
					Dictionary<string, int> charaFormat = StdChara.CharaFormat(chara);
					// The disk load is started first; the coroutine moves each character to memory
					// afterwards.
					Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Chara_ToDisk(charaFormat["chara_id"], charaFormat["pose"], charaFormat["costume"], "CharaMemory", null, false);
					_load_chara_list.Add(chara);
					_loading_chara = true;
				}
			}
			// The queue is cleared because its items were just handled by this call.
			_reloading_chara = false;
			_reloading_chara_list.Clear();
			if(_loading_chara) {
				// The coroutine starts only when at least one new character was requested.
				_sys_mono_behaviour.StartCoroutine(sub_func_load_chara());
			}
		}
		
		// キャラのDiskからMemoryに読み込む（コルーチン）
		protected IEnumerator sub_func_load_chara() {
			// Waits for the disk loads under "CharaMemory", then starts the memory loads for every
			// requested character not yet in memory.
			while(!Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset("CharaMemory")) {
				yield return 0;
			}
			
			foreach(int chara_id in _load_chara_list) {
				if(!_memory_chara_list.Contains(chara_id)) {
					Dictionary<string, int> chara = StdChara.CharaFormat(chara_id);
					Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Chara_ToMemory(_sys_mono_behaviour, chara["chara_id"], chara["pose"], chara["costume"], "CharaMemory");
					_memory_chara_list.Add(chara_id);
				}
			}
			
			// Waits again for the memory loads before clearing the loading flag.
			while(!Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset("CharaMemory")) {
				yield return 0;
			}
			_loading_chara = false;
			
			if(_reloading_chara) {
				// Requests that arrived during the load are started now, once _loading_chara is
				// false so they are not queued again.
				StartLoad_Chara_ToDisk_ToMemory(_reloading_chara_list, "CharaMemory");
				yield break;
			}
		}

		/// <summary>
		/// キャラ読み込み中判定.
		/// </summary>
		/// <returns><c>true</c>, if loading_ chara was ised, <c>false</c> otherwise.</returns>
		public bool IsLoading_Chara()
		{
			return _loading_chara;
		}
		/// <summary>
		/// キャラの読み込み記録を破棄.
		/// </summary>
		/// <param name="a_chara">キャラ.</param>
		public void ReleaseChara(int a_chara) {
			// Forgets one character, so a later request loads it again; the asset is not released
			// here.
			_load_chara_list.Remove(a_chara);
			_memory_chara_list.Remove(a_chara);
		}
		public void ReleaseChara() {
			// Releases every "CharaMemory" asset and both records.
			Singleton<GameAssetMgr>.GetInstance().ReleaseAsset("CharaMemory");
			_load_chara_list.Clear();
			_memory_chara_list.Clear();
		}

		/// <summary>
		/// キャラアイコン読み込みリスト.
		/// </summary>
		private List<string> load_chara_icon_list = new List<string>();
		/// <summary>
		/// キャラアイコン読み込み開始.
		/// </summary>
		public void StartLoad_CharaIcon()
		{
			// While icons are loading, another call only sets the reload flag; the coroutine then
			// runs this method again for any new characters.
			if(IsLoading_CharaIcon()) {
				Common.Log2("[CharaIcon] ReLoad...", 1);
				_reloading_chara_icon = true;
				return;
			}
			_reloading_chara_icon = false;
			
			// キャラアイコン読み込み.
			Dictionary<int,StdChara.CharaDataEx> dic = GetCharaDataArray();
			foreach(StdChara.CharaDataEx d in dic.Values) {
				string c = StdChara.CharaFormat(d._chara_id, d._pose, d._costume);
				// Icons are keyed by chara id, pose and costume, and each key is loaded once until
				// ReleaseCharaIcon clears the record.
				if(!load_chara_icon_list.Contains(c)) {
					Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon2(_sys_mono_behaviour, d._chara_id, d._pose, d._costume, "CharaIcon", 1);
					load_chara_icon_list.Add(c);
					Common.Log2("[CharaIcon] Add[" + c + "]...", 1);
					_loading_chara_icon = true;
				}
			}
			
			// The coroutine starts only when there are new icons to load.
			if(_loading_chara_icon) {
				_sys_mono_behaviour.StartCoroutine(sub_func_load_chara_icon());
			}
		}

		// キャラアイコン読み込み（コルーチン）
		protected IEnumerator sub_func_load_chara_icon() {
			Common.Log2("[CharaIcon] Start...", 1);
			// Waits for all "CharaIcon" loads, then clears the flag and rescans if a reload was
			// requested.
			while(!Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset("CharaIcon")) {
				yield return 0;
			}
			_loading_chara_icon = false;
			
			if(_reloading_chara_icon) {
				StartLoad_CharaIcon();
				yield break;
			}
			Common.Log2("[CharaIcon] End...", 1);
		}
		
		/// <summary>
		/// キャラアイコン読み込み中判定.
		/// </summary>
		/// <returns><c>true</c>, if loading_ chara was ised, <c>false</c> otherwise.</returns>
		public bool IsLoading_CharaIcon()
		{
			return _loading_chara_icon;
		}
		
		/// <summary>
		/// アイコン破棄.
		/// </summary>
		public void ReleaseCharaIcon() {
			// Releases every icon asset and clears the record, so the next call reloads all icons.
			Singleton<GameAssetMgr>.GetInstance().ReleaseAsset("CharaIcon");
			load_chara_icon_list.Clear();
		}

		/// <summary>
		/// キャラリーグ読み込みリスト.
		/// </summary>
		private List<int> load_chara_league_list = new List<int>();
		/// <summary>
		/// League assets already loaded into memory.
		/// </summary>
		private List<int> memory_chara_league_list = new List<int>();
		/// <summary>
		/// League loads requested while a load was running.
		/// </summary>
		private List<int> _reloading_chara_league_list = new List<int>();
		/// <summary>
		/// キャラリーグ読み込み開始.
		/// </summary>
		public void StartLoad_CharaLeague(int a_chara_id) {
			List<int> list = new List<int>();
			list.Add(a_chara_id);
			StartLoad_CharaLeague(list);
		}
		public void StartLoad_CharaLeague(List<int> a_chara_list)
		{
			// Same queueing pattern as character loading: busy calls add their ids to the reload
			// list.
			if(IsLoading_CharaLeague()) {
				Common.Log2("[CharaLeague] ReLoad...", 1);
				_reloading_chara_league = true;
				_reloading_chara_league_list.AddRange(a_chara_list);
				return;
			}
			_reloading_chara_league = false;
			_reloading_chara_league_list.Clear();
			
			foreach(int a_chara_id in a_chara_list) {
				// Each chara id is requested from disk once until ReleaseCharaLeague.
				if(!load_chara_league_list.Contains(a_chara_id)) {
					Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_CharaLeague_ToDisk(a_chara_id, "CharaLeague");
					load_chara_league_list.Add(a_chara_id);
					Common.Log2("[CharaLeague] Add[" + a_chara_id + "]...", 1);
					_loading_chara_league = true;
				}
			}
			
			if(_loading_chara_league) {
				_sys_mono_behaviour.StartCoroutine(sub_func_load_chara_league());
			}
		}
		
		// キャラリーグ読み込み（コルーチン）
		protected IEnumerator sub_func_load_chara_league() {
			// Disk loads use "CharaLeague", memory loads "CharaLeagueMemory"; the coroutine waits
			// for each in turn.
			while(!Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset("CharaLeague")) {
				yield return 0;
			}
			
			foreach(int chara_id in load_chara_league_list) {
				if(!memory_chara_league_list.Contains(chara_id)){
					Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_CharaLeague_ToMemory(_sys_mono_behaviour, chara_id, "CharaLeagueMemory");
					memory_chara_league_list.Add(chara_id);
				}
			}
			
			while(!Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset("CharaLeagueMemory")) {
				yield return 0;
			}
			_loading_chara_league = false;
			
			if(_reloading_chara_league) {
				// The queued ids are copied, because the restarted call clears the reload list
				// before using its argument.
				StartLoad_CharaLeague(new List<int>(_reloading_chara_league_list));
				yield break;
			}
			Common.Log2("[CharaLeague] End...", 1);
		}
		
		/// <summary>
		/// キャラリーグ読み込み中判定.
		/// </summary>
		/// <returns><c>true</c>, if loading_ chara was ised, <c>false</c> otherwise.</returns>
		public bool IsLoading_CharaLeague()
		{
			return _loading_chara_league;
		}
		
		/// <summary>
		/// キャラリーグ破棄.
		/// </summary>
		public void ReleaseCharaLeague() {
			// Releases only the "CharaLeague" assets and clears both records.
			Singleton<GameAssetMgr>.GetInstance().ReleaseAsset("CharaLeague");
			load_chara_league_list.Clear();
			memory_chara_league_list.Clear();
		}

		/// <summary>
		/// 一時システム＆シーンフラグ管理.
		/// </summary>
		public void ResetSystem()
		{
			// Returns the startup flags to their initial values, so the next StartupScene runs
			// startup again; the master data flags are kept, so the master files are not reloaded.
			_is_startup_ok          = false;		// ゲーム起動したか.
			_is_startup_FuncEnd     = true;			// 初期化処理が終了したか.
			_is_install_end_func_ok = false;		// データ配布後の事後処理が終了したか.
			_is_user_check_cmp      = false;		// ユーザー確認処理が終了したか.
						
			// Both panels are removed with the forced release.
			_panel_mgr.ReleaseObj_fromKeyForce( PANEL_KEY_INDCATOR );
			_panel_mgr.ReleaseObj_fromKeyForce( PANEL_KEY_LOADING );
			
			// オフライン警告フラグの終了処理.
			HttpRequest2.SystemSyncFlagReset();
			
			// The server version is cleared, as before an install.
			HttpRequest2.ServerVersion = string.Empty;
			
			// The menu and footer are released as part of the reset.
			ReleaseMenu();
		}
		

		/**
		 * デバッグスタートメニュー中かどうか.
		 */
		public bool IsDebugFirstStart()
		{
			// Always false, so callers never see a debug start menu.
			return false;
		}
		
		/**
		 * 完了したことにする.
		 */
		public void SetEndDebugFirst()
		{
			_is_first_start = true;
		}

		/// <summary>
		/// デバッグメニュープレートが使えるかどうか.
		/// </summary>
		/// <param name="enable">True or False</param>
		public void SetEnableDebugBtn(bool enable)
		{		
			
		}
		
		/// <summary>
		/// キャラのレア度別限界突破情報を取得する.
		/// </summary>
		public CharaFragmentRarityDataM GetCharaFragmentRarityDataM(int chara_id, int rarity)
		{
			// Returns the first row matching both chara id and rarity, or null; the list is empty
			// when its file was missing.
			for(int i = 0; i < _chara_fragment_rarity_data_m.Count; i++){
				CharaFragmentRarityDataM tmp_data = _chara_fragment_rarity_data_m[i];
				if(tmp_data._chara_id == chara_id && tmp_data._rarity == rarity){
					return _chara_fragment_rarity_data_m[i];	
				}
			}
			return null;
		}

		#region メニュー

		GameObject MenuCanvasObj
		{
			get
			{
				// Creates the canvas on first access and again after it has been destroyed, since
				// a destroyed Unity object compares equal to null.
				if(_menuCanvasObj != null){
					return _menuCanvasObj;
				}
				_menuCanvasObj = GameObject.Instantiate (Resources.Load<GameObject>("Prefabs/MenuVer5/MenuVer5Canvas"));
				// The canvas survives scene loads.
				GameObject.DontDestroyOnLoad(_menuCanvasObj);
				return _menuCanvasObj;
			}
		}

		/**
		 * メニュー表示用情報を要求
		 * @return RequestFlag
		 */
		public bool RequestMenuResponse()
		{
			//request flags
			bool req = false;

			//vip.
			if(Singleton<UserDataManager>.GetInstance()._userVipInfo == null || !Singleton<UserDataManager>.GetInstance()._userVipInfo.IsValid()){
				// Each kind of data that is missing or reports invalid gets a request flag; the
				// return value tells whether any flag was set.
				DataRequestPool.SetFlag(UserDataManager.DataType.VIP);
				req = true;
			}

			//skill mixier
			if(Singleton<UserInfo>.GetInstance().OpenSkillMixerFlg && (Singleton<UserDataManager>.GetInstance()._skillMixerData == null
			   || !Singleton<UserDataManager>.GetInstance()._skillMixerData.IsValid())){
				// Skill mixer data is requested only when that feature is open for the user.
				DataRequestPool.SetFlag(UserDataManager.DataType.SKILL_MIXER);
				req = true;
			}
			
			// 投票.
			if(Singleton<UserDataManager>.GetInstance()._voteData == null || !Singleton<UserDataManager>.GetInstance()._voteData.IsValid()){
				DataRequestPool.SetFlag(UserDataManager.DataType.VOTE);
				req = true;
			}

			//team batle
			if(Singleton<UserDataManager>.GetInstance()._teamBattleData == null || !Singleton<UserDataManager>.GetInstance()._teamBattleData.IsValid()){
				DataRequestPool.SetFlag(UserDataManager.DataType.TEAM_BATTLE);
				req = true;
			}
			
			return req ;
		}

		/**
		 * メニューの初期化
		 */
		public void InitStartMenu()
		{	
			// The getter creates the canvas if needed, and it is activated first.
			MenuCanvasObj.gameObject.SetActive(true);

			//re create
			if(_menu == null){
				// The menu is created only when missing; otherwise its window is closed and it is
				// initialized again.
				GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/MenuVer5/MenuVer5"));
				GameObject.DontDestroyOnLoad (obj);
				_menu = obj.GetComponent<MenuVer5>();
				_menu.transform.SetParent(MenuCanvasObj.transform,false);
			}
			//renew
			else{
				_menu.CloseWindow();
			}

			_menu.gameObject.SetActive(false);
			// The menu starts hidden, and OpenFooter is handed over as its callback.
			_menu.Init(MenuCanvasObj,OpenFooter);
		}
		
		private void OpenMenu(){
			// Refreshes both notification areas before showing the menu; it is the callback passed
			// to the footer manager.
			if(_menu != null){
				_menu.GetMenuNotification().UpdateNotification();
				_menu.GetMenuFooter().UpdateNotification();
				_menu.gameObject.SetActive(true);
			}
		}

		/**
		 * 初期化が終了しているか
		 * @return true:終了 false:終了していない
		 */
		public bool IsFinishInitMenu(){
			// With no menu there is nothing to wait for, so this counts as finished.
			if(_menu == null){
				return true;
			}
			if(!_menu.IsFinishInit()){
				return false;
			}
			return true;
		}

		public MenuVer5 GetMenu(){
			return _menu;
		}

		public void SetActiveMenu(bool active){
			// Checks the field rather than the property, so a missing canvas is not created just
			// to be hidden.
			if(_menuCanvasObj != null){
				MenuCanvasObj.gameObject.SetActive(active);
			}
		}


		/**
		 * 関連リソースの開放
		 */
		public void ReleaseMenu(){
			// The footer is released before the canvas is destroyed. The menu is a child of the
			// canvas, so it goes with it, and both compare to null afterwards.
			ReleaseFooter();
			if (_menuCanvasObj != null) {
				GameObject.Destroy (_menuCanvasObj);
			}
		}

		#endregion


		#region メニューフッター
		/**
		 * 初期化
		 */
		public void InitFooterManager(MenuHiddenFooterManager.FooterType footerType)
		{
			if(_footerManager == null){
				_footerManager = new MenuHiddenFooterManager();
			}
			// The manager is created once and initialized again on each call, with OpenMenu as its
			// callback.
			_footerManager.Init(MenuCanvasObj,footerType,OpenMenu);
		}

		/**
		 * フッターを開く
		 */
		private void OpenFooter()
		{
			// Shows the current footer when one exists.
			MenuHiddenFooterBase footer = _footerManager.GetNowFooter();
			if(footer != null){
				footer.gameObject.SetActive(true);
			}
		}

		public MenuHiddenFooterManager GetFooterManager()
		{
			return _footerManager;
		}

		/**
		 * 関連リソースの開放
		 */
		public void ReleaseFooter(){
			if(_footerManager != null){
				// The manager is released and dropped, so the next InitFooterManager creates a new
				// one.
				_footerManager.Release();
				_footerManager = null;
			}
		}
		#endregion

		#region キャンバステキスト
		/**
		 * フォント更新対象のテキストを追加
		 */
		public void AddCanvasText(UnityEngine.UI.Text text)
		{
			// Texts are collected until UpdateCanvasText runs.
			_canvasTextList.Add(text);
		}

		/**
		 * 登録されたテキストのフォントを更新
		 */
		public void UpdateCanvasText()
		{
			// The font is loaded from Resources and its material's shader replaced; the shader
			// change applies to the font asset itself.
			Font font = Resources.Load<Font>("FOT-NEWRODINPRON-DB");
			font.material.shader = Shader.Find("Custom/MyTextShader");
			foreach(UnityEngine.UI.Text text in _canvasTextList){
				text.font = font;
				text.FontTextureChanged();
			}
			// The list is cleared, so each registered text is updated once and must be registered
			// again for the next update.
			_canvasTextList.Clear();
		}
		#endregion
}//class GameMgr.
} // namespace GameLib.
