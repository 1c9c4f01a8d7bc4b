/*
 * Drives the league scene, from loading data to choosing a league, division, rental player and
 * captain, and then hands off to the game scenes. InitScene starts a chain of coroutines:
 * UpdateLeagueData, then UpdateLeagueBg, UpdateLeagueSe and UpdateLeagueDeck. The last of these
 * sets _start_scene_chk, which gates both start steps. StartScene may divert to a prologue scene,
 * and StartScene_Step2 may jump straight to a game, half-time or result scene from the stored
 * matching state. Otherwise, every frame UpdateAfter calls LeagueUpdate, which copies the scene
 * state held in StdLeague into local fields and rebuilds the visible panels through
 * SetSceneStateView once the matching and rental flags allow it. Back buttons and server
 * coroutines change only the StdLeague state, so each screen change passes through LeagueUpdate on
 * a later frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using GameLib;

using UnityEngine;

namespace League
{
    //=====================================
    /// <summary>
    /// LeagueManager
    /// </summary>
    //=====================================
    public class LeagueManager : CommonManager
    {
        /// <summary>
        /// Asset group keys. Every load is tagged with one of these keys so that DestoryScene can
        /// release a whole group with one ReleaseAsset call. TEAM holds own and rental icons plus
        /// the ssp assets, CHARA holds rental assets loaded through StartLoadAsset_Chara, CAPTAIN
        /// holds the opponent captain icon, ITEM holds item images, and BG holds the background.
        /// </summary>
        public const string ASSET_CTRL_KEY_TEAM = "LeagueManagerTeam";
        public const string ASSET_CTRL_KEY_CHARA = "LeagueManagerChara";
        public const string ASSET_CTRL_KEY_CAPTAIN = "LeagueManagerCAPTAIN";
        public const string ASSET_CTRL_KEY_ITEM = "LeagueManagerItem";
        public const string ASSET_CTRL_KEY_BG = "LeagueManagerBg";

        /// <summary>
        /// Turned on only at the end of StartScene_Step2, after the routing to game, half-time and
        /// result scenes has not returned.
        /// </summary>
        [SerializeField]
		private GameObject _rotation_bg = null;
        [SerializeField]
        private Footer _footer_bar = null;   // 画面下部のフッター

        [SerializeField]
        private ButtonAction _back_button = null;

        /// <summary>
        /// Shown in the league and division states; InactiveSceneStateView hides it along with the
        /// other panels.
        /// </summary>
        [SerializeField]
        private GameObject _menu_button = null;
        [SerializeField]
        private GameObject _motivation_button = null;
        /// <summary>
        /// Its click action is rebound every time the LEAGUE_SELECT view is built.
        /// </summary>
        [SerializeField]
        private ButtonAction _exhibition_button = null;
        [SerializeField]
        private GameObject _token_button = null;

        /// <summary>
        /// While this set is active, UpdateAfter watches the scroll index to keep the selected
        /// league in sync.
        /// </summary>
        [SerializeField]
        private GameObject _league_select_set = null;
        /// <summary>
        /// These arrow buttons are shown and registered with the scroll only when at least two
        /// league symbols were built.
        /// </summary>
        [SerializeField]
        private ButtonAction[] _league_select_scroll_button_list = null;
        [SerializeField]
        private ScrollControl _league_select_scroll = null;
        /// <summary>
        /// All children of this parent are deleted before SetLeagueSymbolList creates new symbols.
        /// </summary>
        [SerializeField]
        private GameObject _league_select_list_parent = null;
        /// <summary>
        /// Rebuilt by each SetLeagueSymbolList call. It is indexed in the order of the visible
        /// symbols, which can differ from the order of StdLeague.GetLeagueList when event leagues
        /// are hidden.
        /// </summary>
        private List<GameObject> _league_symbol_list = null;

        [SerializeField]
        private GameObject _division_select_set = null;

        private List<GameObject> _division_window_list = null;
        [SerializeField]
        private GameObject _rental_select_set = null;
        [SerializeField]
        private GameObject _rental_detail_window = null;
        [SerializeField]
        private GameObject _rental_position_set = null;

        /// <summary>
        /// Carries the LeagueGameConfirm component used by StartScene, SetGameConfirmWindow and
        /// DestoryScene.
        /// </summary>
        [SerializeField]
        private GameObject _game_confirm_set = null;
        [SerializeField]
        private GameObject _game_play_mode_set = null;
        [SerializeField]
        private GameObject _captain_effect_set = null;

        /// <summary>
        /// Its activeSelf also serves as the guard that makes the CHALLENGE_DIALOG state set up the
        /// dialog only once.
        /// </summary>
        [SerializeField]
        private GameObject _challenge_dialog_set = null;
        [SerializeField]
        private ConfirmBase _challenge_dialog_base = null;
        [SerializeField]
        private GameObject _challenge_dialog_content = null;

        [SerializeField]
        private ButtonAction _adv_prologue_btn = null;

        [SerializeField]
        private help.HelpButtonAction _event_detail_confirm = null;   //イベント詳細ヘルプ
        [SerializeField]
        private help.HelpButtonAction _event_sp_confirm = null;       //特殊なイベントの詳細ヘルプ

        /// <summary>
        /// Masks 1 and 2 are hidden on entering LEAGUE_SELECT and mask 3 on entering RENTAL_SELECT;
        /// everything else switches them through SetActiveMask1 to SetActiveMask3.
        /// </summary>
        [SerializeField]
        private GameObject _button_front_mask1 = null;
        [SerializeField]
        private GameObject _button_front_mask2 = null;
        [SerializeField]
        private GameObject _button_front_mask3 = null;

        //-------------------------------------------------------------
        // データ取得系
        //-------------------------------------------------------------
        public GameObject GetMotivationButton() {
            return _motivation_button;
        }
        public GameObject GetTokenButton()
        {
            return _token_button;
        }

        //-------------------------------------------------------------
        // シーン状態系
        //-------------------------------------------------------------
        static private HttpLoader scene_loader = null; // 通信クラス
        /// <summary>
        /// Cleared in InitScene and set only at the end of UpdateLeagueDeck, so both IsStartSceneOK
        /// and IsStartSceneOK_Step2 report false until every asset in the load chain is ready.
        /// </summary>
        private bool _start_scene_chk = false;
		/// <summary>
		/// Set when StartScene hands off to a prologue scene. It blocks step 2, and it tells
		/// StartEndScene and DestoryScene to keep the event-banner flag and the StdLeague data for
		/// the return trip.
		/// </summary>
		private bool _adv_fade_flg = false;
        /// <summary>
        /// Stays false until StartScene_Step2 has laid out the first view. Until then LeagueUpdate
        /// ignores changes in the StdLeague scene state.
        /// </summary>
        private bool _chk_scene_flg = false;
        /// <summary>
        /// Raised by LeagueUpdate when it sees a state change and cleared only after
        /// SetSceneStateView has run, so a rebuild held back by the other two flags is not lost.
        /// </summary>
        private bool _chk_view_update_flg = false;
        /// <summary>
        /// Cleared while the matching coroutines run. This keeps the RENTAL_SELECT view from being
        /// built before the opponent data and captain icon are in place.
        /// </summary>
        private bool _chk_matching_flg = false;
        /// <summary>
        /// Must be true together with the other two check flags for LeagueUpdate to rebuild the
        /// view.
        /// </summary>
        private bool _chk_rental_list_flg = false;
        /// <summary>
        /// Local copies of the scene state. StdLeague holds the value that back buttons and
        /// coroutines change, and LeagueUpdate copies it here when it differs.
        /// </summary>
        private StdLeague.SCENE_STATE _scene_state_before = StdLeague.SCENE_STATE.LEAGUE_SELECT;
        private StdLeague.SCENE_STATE _scene_state = StdLeague.SCENE_STATE.LEAGUE_SELECT;
        private StdLeague.SCENE_STATE2 _scene_state2 = StdLeague.SCENE_STATE2.LEAGUE_SELECT_PHASE1;
        public Dictionary<Treatment.StdTreatment.Tab, bool> _is_injury_exist = new Dictionary<Treatment.StdTreatment.Tab, bool>();

        public StdLeague.SCENE_STATE GetSceneState() {
            return _scene_state;
        }
        /// <summary>
        /// Writes only the local copy. The next LeagueUpdate compares it with the StdLeague state
        /// and overwrites it if the two differ.
        /// </summary>
        public void SetSceneState(StdLeague.SCENE_STATE a_scene_state) {
            _scene_state = a_scene_state;
        }
        public StdLeague.SCENE_STATE2 GetSceneState2() {
            return _scene_state2;
        }
        public void SetSceneState2(StdLeague.SCENE_STATE2 a_scene_state2) {
            _scene_state2 = a_scene_state2;
        }

        /// <summary>
        /// -1 means no league is chosen yet, which makes SetLeagueSymbolList pick a default league.
        /// </summary>
        private int _select_league_idx = -1;      // 選択したリーグIDindex
        /// <summary>
        /// The last scroll index seen by UpdateAfter. The selection is stored again only when the
        /// scroll index moves away from this value.
        /// </summary>
        private int _select_league_idx_before = -1; // 選択したリーグIDindex
        private int _select_division_idx = -1;    // 選択したディビジョンIDindex
        public int GetSelectLeagueIdx() {
            return _select_league_idx;
        }
        /// <summary>
        /// Keeps the league id in StdLeague and the local index in step; callers pass (-1, -1) to
        /// clear both.
        /// </summary>
        public void SetSelectLeagueIdx(int a_select_league_idx, int a_select_league_id) {
            StdLeague.SetSelectLeagueId(a_select_league_id);
            _select_league_idx = a_select_league_idx;
        }

        public int GetSelectDivisionIdx() {
            return _select_division_idx;
        }
        /// <summary>
        /// Same pairing for the division: the id goes to StdLeague and the index stays local.
        /// </summary>
        public void SetSelectDivisionIdx(int a_select_division_idx, int a_select_division_id) {
            StdLeague.SetSelectDivisionId(a_select_division_id);
            _select_division_idx = a_select_division_idx;
        }

        public GameObject GetChallengeDialogSet() {
            return _challenge_dialog_set;
        }

        /// <summary>
        /// Set by UpdateChangeDivision so that the next LEAGUE_SELECT view rebuilds the symbol list
        /// even in PHASE2. It is cleared after that rebuild and in InitSceneValue.
        /// </summary>
        private bool _change_division_flg = false;

        private List<GameObject> _rental_chara_list = null;

        //-------------------------------------------------------------
        // 編成系アイテム
        //-------------------------------------------------------------
        private LeagueRentalData _select_rental_data = null;  // 選択したレンタル選手

        public LeagueRentalData GetSelectRentalData() {
            return _select_rental_data;
        }
        public void SetSelectRentalData(LeagueRentalData a_select_rental_data) {
            _select_rental_data = a_select_rental_data;
        }

        private int _rental_change_idx = -1;          // 選択したスタメンIDindex

		public int GetRentalChangeIdx() {
            return _rental_change_idx;
		}
		public void SetRentalChangeIdx(int a_rental_change_idx) {
            _rental_change_idx = a_rental_change_idx;
		}

        public GameObject GetRentalDetailWindow() {
            return _rental_detail_window;
        }

		private StdChara.CharaDataEx _rental_change_chara_data = null;	// 選択したチャラデータ

		public StdChara.CharaDataEx GetRentalChangeCharaData() {
			return _rental_change_chara_data;
		}
		public void SetRentalChangeCharaData(StdChara.CharaDataEx a_rental_change_chara_data) {
            _rental_change_chara_data = a_rental_change_chara_data;
		}

		/// <summary>
		/// -1 until a captain slot is known. SetGameConfirmWindow fills it from the boost value
		/// when it is -1, and InitSceneValue resets it on every scene entry.
		/// </summary>
		private int _captain_idx = -1;          	  // 選択したスタメンIDindex

		public int GetCaptainIdx() {
			return _captain_idx;
		}
		public void SetCaptainIdx(int a_captain_idx) {
			_captain_idx = a_captain_idx;
		}

		private StdChara.CharaDataEx _captain_chara_data = null;	// 選択したキャプテン

		public StdChara.CharaDataEx GetCaptainCharaData() {
			return _captain_chara_data;
		}
		public void SetCaptainCharaData(StdChara.CharaDataEx a_captain_chara_data) {
			_captain_chara_data = a_captain_chara_data;
		}
		
		private string _captain_message = null;      	// キャプテンメッセージ

		public string GetCaptainMessage() {
			return _captain_message;
		}
		public void SetCaptainMessage(string a_captain_message) {
			_captain_message = a_captain_message;
		}

        public GameObject GetCaptainEffectSet() {
	        return _captain_effect_set;
        }

        //-------------------------------------------------------------
        // フォーメーションデータ
        //-------------------------------------------------------------
        private Dictionary<int, Deck2.FormationData> _formation_list = null;

        public Dictionary<int, Deck2.FormationData> GetFormationList() {
            return _formation_list;
        }
        //-------------------------------------------------------------
        // デッキデータ
        //-------------------------------------------------------------
        private int _start_deck_id = 1;
        /// <summary>
        /// Null until GetTeamData runs inside UpdateLeagueDeck. UpdateRentalRegist and
        /// SetGameConfirmWindow read it through GetDeckData afterwards.
        /// </summary>
        private Deck2.DeckData _deck_data = null;

        public Deck2.DeckData GetDeckData() {
            return _deck_data;
        }
        //-------------------------------------------------------------
        // 所属キャラデータ
        //-------------------------------------------------------------
        private Dictionary<int, StdChara.CharaDataEx> _myself_chara_list = null;

        public Dictionary<int, StdChara.CharaDataEx> GetCharaListMyself() {
            return _myself_chara_list;
        }

        /// <summary>
        /// The character ids handed to StartLoad_CharaLeague. Each id is added once, even when it
        /// appears both in the team and among the rentals.
        /// </summary>
        private List< int > _loaded_chara_list = null;

        /// <summary>
        /// Template for the rental rows, looked up once by SetRentalSelectOneData and then cloned
        /// for every row.
        /// </summary>
        private GameObject _obj_base_rental_one = null;

        #region マスク
        /// <summary>マスク1設定</summary>
        public void SetActiveMask1(bool a_is_active) {
            // Calls SetActive directly, so the serialized mask reference must be assigned in the
            // scene.
            _button_front_mask1.SetActive(a_is_active);
        }
        /// <summary>マスク2設定</summary>
        public void SetActiveMask2(bool a_is_active) {
            _button_front_mask2.SetActive(a_is_active);
        }
        /// <summary>マスク3設定</summary>
        public void SetActiveMask3(bool a_is_active) {
            _button_front_mask3.SetActive(a_is_active);
        }
        #endregion

        //-------------------------------------------------------------
        //-------------------------------------------------------------
        public override void Init()
        {
            // Resets the flags for each entry; _start_scene_chk is reset in InitScene instead.
            _adv_fade_flg   = false;
            _chk_scene_flg  = false;
            _chk_view_update_flg = false;
        }

        public override void InitScene()
		{
            Common.Log( "InitScene() ------------------------------------------------------------ user_id = " + UserData.GetUserId() );
            _start_scene_chk = false;

			// 値の初期化
            InitSceneValue();

            // Starts the load chain. Until it ends, IsStartSceneOK returns false.
            StartCoroutine(UpdateLeagueData());
        }

        public override bool IsStartSceneOK()
		{
			// ローディング中(取得中)は未完成
            if (GameMgr.GetInstance().IsLoading_CharaIcon())
			{
				return false;
			}
			
            return _start_scene_chk;
		}

		public override void StartScene()
		{
			Common.Log( "StartScene() ------------------------------------------------------------" );

			//Step2となるリーグリストデータを作成しておく
			List<LeagueData>   league_list			= StdLeague.GetLeagueList();
			StdLeague.AdvPrologue adv_prologue		= StdLeague.GetAdvTutorialPrologue();
			StdLeague.AdvPrologue adv_event_prologue= StdLeague.GetAdvEventPrologue();
			bool deploy_tutorial	= Singleton<SceneTutorialManager>.GetInstance().IsSceneHaveTutorial;

			if(deploy_tutorial) {
				// A prologue id of "-1" is skipped, and so is one whose played flag is already
				// set.
				if(adv_prologue._adv_id_prologue != "-1" && adv_prologue._adv_flg_prologue == false)
				{
					_play_bgm = null;
					_adv_fade_flg = true;
					FadeManager.GetInstance().SetLoadPanelFlg(false);
					// The prologue is marked played before the scene loads, so a later StartScene
					// that sees the same object does not hand off to it again.
					adv_prologue.SetAdvFlg(true);
					Adv.StdAdv.LoadLevel(adv_prologue._adv_id_prologue, "league", 0.2f, -0.2f);
					return;
				}
			}else{
				//イベント会話を用意
				if(adv_event_prologue._adv_id_prologue != "-1" && adv_event_prologue._adv_flg_prologue == false &&
				   StdLeague.GetFromEventBannerFlg())
				{
					_play_bgm = null;
					_adv_fade_flg = true;
					FadeManager.GetInstance().SetLoadPanelFlg(false);
					adv_event_prologue.SetAdvFlg(true);
					Adv.StdAdv.LoadLevel(adv_event_prologue._adv_id_prologue, "league", 0.2f, -0.2f);
					return;
				}
				//一般の会話
				foreach (LeagueData league_data in league_list) {
					// 前口上
					if(league_data._adv_id_prologue != "-1" && league_data._adv_flg_prologue == false)
					{
						// For example, a league with _event_flg 0 plays its prologue only on a
						// normal entry, and one with _event_flg 1 only on an event-banner entry.
						// Any other pairing is skipped, and only the first matching league hands
						// off.
						if( // 通常起動かつ、リーグのprologueだが、event限定リーグではないので、ok
						   (league_data._event_flg == 0 && (StdLeague.GetFromEventBannerFlg()==false)) ||
						   // イベント起動かつ、イベント用リーグなので、ok
						   (league_data._event_flg == 1 && StdLeague.GetFromEventBannerFlg()) )
						{
							// This flag is read in SetLeagueSymbolList to mark the event league as
							// a tournament symbol, and it is cleared there after one use.
							if(league_data._event_flg == 1)
							{	//イベントの最初のアドのみ
								StdLeague.SetEventFirstTransition(true);
							}
							_play_bgm = null;
							_adv_fade_flg = true;
							FadeManager.GetInstance().SetLoadPanelFlg(false);
							league_data._adv_flg_prologue = true;
							Adv.StdAdv.LoadLevel(league_data._adv_id_prologue, "league", 0.2f, -0.2f);
							return;
						}

					}
				}
			}

            // Reached only when no prologue handed off. The two flags let LeagueUpdate rebuild the
            // view once step 2 sets _chk_scene_flg.
            LeagueGameConfirm game_confirm = _game_confirm_set.GetComponent<LeagueGameConfirm>();
            game_confirm.ExpandStartingCharaList();

            _chk_matching_flg = true;
            _chk_rental_list_flg = true;
		}

        public override void InitScene_Step2()
		{
            InitSceneView();
        }

        /// <summary>
        /// Holds step 2 while a prologue handoff is pending, even after the loads have finished.
        /// </summary>
        public override bool IsStartSceneOK_Step2()
		{
			if (_adv_fade_flg)
			{
				return false;
			}

            return _start_scene_chk;
        }

		public override void StartScene_Step2()
		{
            Common.Log( "StartScene_Step2() ------------------------------------------------------------" );

            // A stored match in half time, in play or on its result page loads that scene and
            // returns before any league view is built. Any other stored match state resets the
            // selection and starts again at league selection. With no match at all, the state kept
            // in StdLeague is shown as is.
            LeagueMatchingData matching_data = StdLeague.GetLeagueMatchingData();
            if (matching_data != null)
            {
                // 途中から進行
                if (matching_data._game_state == StdLeague.GAME_STATE.GAME_HALF_TIME)
                {
                    FadeManager.instance.LoadLevel("league_game_halftime", 0.2f, -0.2f);
                    return;
                }
                else if (matching_data._game_state == StdLeague.GAME_STATE.GAME_START ||
                    matching_data._game_state == StdLeague.GAME_STATE.GAME_SECOND_HALF ||
                    matching_data._game_state == StdLeague.GAME_STATE.GAME_PENALTY_KICK)
                {
                    FadeManager.instance.LoadLevel(LeagueGame2.LeagueGame2.GetSceneName(), 0.2f, -0.2f);
                    return;
                }
                else if (matching_data._game_state == StdLeague.GAME_STATE.GAME_RESULT)
                {
                    FadeManager.Instance.LoadLevel("league_result", 0.2f, -0.2f);
                    return;
                }
                // 最初から進行
                else
                {
                    // 選択状態の保存がないので初期化
                    StdLeague.SCENE_STATE new_scene_state = StdLeague.SCENE_STATE.LEAGUE_SELECT;
                    StdLeague.SCENE_STATE2 new_scene_state2 = StdLeague.SCENE_STATE2.LEAGUE_SELECT_PHASE1;
                    // Clearing the selection to (-1, -1) makes SetLeagueSymbolList choose the
                    // default league.
                    SetSelectLeagueIdx(-1, -1);
                    SetSelectDivisionIdx(-1, -1);
                    _scene_state_before = new_scene_state;
                    _scene_state = new_scene_state;
                    StdLeague.SetLeagueSceneState(new_scene_state);
                    _scene_state2 = new_scene_state2;
                    StdLeague.SetLeagueSceneState2(new_scene_state2);
                    _chk_matching_flg = true;
                    _chk_rental_list_flg = true;
                    SetSceneStateView();
                    // From here on LeagueUpdate reacts to changes in the StdLeague state.
                    _chk_scene_flg = true;
                }
            }
            else
            {
                SetSceneStateView();
                _chk_scene_flg = true;
                _chk_matching_flg = true;
                _chk_rental_list_flg = true;
            }
            _rotation_bg.SetActive(true);
            SetupBG();
        }

        public override void StartEndScene()
        {
            Common.Log( "StartEndScene() ------------------------------------------------------------" );

            // from event banner
            if (_adv_fade_flg == false)
            {
                StdLeague.SetFromEventBannerFlg(false);
                
            }
        } 

        public override bool IsEndSceneOK()
        {
            return true;
        }
		
		public override void DestoryScene()
        {
            // Kept during a prologue handoff. UpdateLeagueData fetches from the server only when
            // the league list is null or empty.
            if (_adv_fade_flg == false)
            {
                StdLeague.InitLeagueDBData();
            }
            
			// Unloads the same list of sound effects that UpdateLeagueSe loaded.
			string[] se_list = StdLeague.GetSceneSeList();
			foreach (string se_name in se_list) {
				AudioManager.UnloadSe(se_name);
			}
            
            _division_select_set.GetComponent<LeagueDivisionConfirm>().Destroy();
            _game_confirm_set.GetComponent<LeagueGameConfirm>().Destroy();
            
            GameAssetMgr gam = GameAssetMgr.GetInstance();
            // Releases every asset group that the load coroutines tagged with these keys.
            gam.ReleaseAsset(ASSET_CTRL_KEY_TEAM, false);
            gam.ReleaseAsset(ASSET_CTRL_KEY_CHARA, false);
            gam.ReleaseAsset(ASSET_CTRL_KEY_CAPTAIN, false);
            gam.ReleaseAsset(ASSET_CTRL_KEY_ITEM, false);
            gam.ReleaseAsset(ASSET_CTRL_KEY_BG, false);
            NaviChara.ReleaseAssetSerifData();
            
            //画像の解放
            LeagueDivisionConfirm divisionconf = _division_select_set.GetComponent<LeagueDivisionConfirm>();
            divisionconf.LeagueRewardImgDataRelease();
		}

        public override void UpdateBefore()
        {
            // Refreshes the token display on every frame.
            SetTokenWindow();
        }

		public override void UpdateAfter()
		{
            // リーグ進行状態の取得(状態変化時の処理をかねる)
            LeagueUpdate(_chk_scene_flg);

            // 選択リーグを保存しておく
            if (_league_select_set.activeSelf)
            {
                // When the user scrolls, for example from index 0 to 2, this stores index 2 and
                // the _league_id of StdLeague.GetLeagueList()[2] as the selected league.
                if (_select_league_idx_before != _league_select_scroll.GetSelectListIndex())
                {
                    _select_league_idx_before = _league_select_scroll.GetSelectListIndex();
                    SetSelectLeagueIdx( _select_league_idx_before, StdLeague.GetLeagueList()[_select_league_idx_before]._league_id );
                }
            }
            else if (_division_select_set.activeSelf)
            {
                // 回復アイテムを使用してケガが治っていたら、ケガチェック内容を更新
                if (_motivation_before != -1 &&
                    _motivation_before != UserData.GetMotivationNow( false ))
                {
                    int sick_num = 0;
                    LeagueDeckData league_deck_data = StdLeague.GetLeagueDeckData();
                    foreach (Dictionary<string, object> member in league_deck_data._member_list)
                    {
                        // Each deck member is a dictionary whose "man_id" entry is parsed to an
                        // int. Members that GameMgr cannot resolve are left out of the count.
                        StdChara.CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData(int.Parse(member["man_id"].ToString()));
                        if (chara_data != null)
                        {
                            if (chara_data.GetInjury() != 0)
                            {
                                // Counts every member whose injury value is nonzero, whatever its
                                // size.
                                sick_num++;
                            }
                        }
                    }

                    LeagueDivisionConfirm div_conf = _division_select_set.GetComponent<LeagueDivisionConfirm>();
                    // The new baseline is stored only after the buttons are updated, so the same
                    // change is not handled twice.
                    div_conf.SetButton(sick_num, _select_league_idx, _select_division_idx);

                    _motivation_before = UserData.GetMotivationNow( false );
                }
            }
        }

        /// <summary>
        /// Called every frame with _chk_scene_flg, so state changes are ignored until step 2 has
        /// built the first view.
        /// </summary>
        public void LeagueUpdate(bool a_start_chk)
        {
            if (a_start_chk)
            {
                StdLeague.SCENE_STATE new_scene_state = StdLeague.GetLeagueSceneState();
                if (_scene_state != new_scene_state)
                {
                    Common.Log("LeagueUpdate() scene state change!!!!!!!");
                    _scene_state_before = _scene_state;
                    _scene_state = new_scene_state;
                    _chk_view_update_flg = true;


                    // 状態遷移に伴う処理
                    if (new_scene_state == StdLeague.SCENE_STATE.RENTAL_SELECT &&
                        _scene_state_before == StdLeague.SCENE_STATE.DIVISION_SELECT)
                    {
                        _chk_matching_flg = false;
                        StartCoroutine("UpdateMatchingLeagueGameData");
                    }
                }

                // PHASE1 and PHASE2 of league selection are told apart only while the state is
                // LEAGUE_SELECT.
                if (new_scene_state == StdLeague.SCENE_STATE.LEAGUE_SELECT)
                {
                    StdLeague.SCENE_STATE2 new_scene_state2 = StdLeague.GetLeagueSceneState2();
                    if (_scene_state2 != new_scene_state2)
                    {
                        Common.Log("LeagueUpdate() scene state2 change!!!!!!!");
                        _scene_state2 = new_scene_state2;
                        _chk_view_update_flg = true;
                    }
                }
            }

            // update view
            if (_chk_view_update_flg && _chk_matching_flg && _chk_rental_list_flg)
            {
                SetSceneStateView();
                _chk_view_update_flg = false;
            }
		}

		// リーグ情報をDBから取得
		private IEnumerator UpdateLeagueData()
		{
			// リーグデータの取得
			List<LeagueData> league_list	= StdLeague.GetLeagueList();
            // The league list is fetched only when nothing is cached; otherwise the chain goes
            // straight on to the background.
            if (league_list == null || league_list.Count <= 0)
			{
				// 取得中いんじゃネーター
				// 通信クラス初期化
				scene_loader = new HttpLoader();
				Dictionary<string, object> query1 = new Dictionary<string, object>();
				query1["league_id"]         	= (int)-1;			// リーグID(-1:全リーグ)
				// モーダル表示
				GameMgr.GetInstance().StartLoadingPanel();
				
				// 通信開始
				scene_loader.Startup();
                scene_loader.AddRequest("php1", Common.GetWebServerURL("web/league/get_league_data.php"), query1, HttpRequest2.SIMPLE_MODE.NONE);
				scene_loader.StartRequest();
				
				// 通信待ち
				while (!scene_loader.IsCmpAll())
				{
					// Waits one frame per check until the request completes.
					yield return 0;
				}
				Dictionary<string, object> league_result_data = scene_loader.GetResponceData("php1");
			
				StdLeague.SetLeagueDBData(league_result_data);
			}

            // Each step starts the next one only after its own loads have finished.
            StartCoroutine(UpdateLeagueBg());
        }

        // 背景の読み込み
        private IEnumerator UpdateLeagueBg()
        {
            // Waits until every asset under the BG key has finished loading.
            LoadBGAsset(ASSET_CTRL_KEY_BG);
            while (GameAssetMgr.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY_BG) == false)
            {
                yield return 0;
            }

            StartCoroutine(UpdateLeagueSe());
        }

        // SEの読み込み
        private IEnumerator UpdateLeagueSe()
        {
            // Starts every sound effect load before waiting once on the audio manager for all of
            // them.
            string[] se_list = StdLeague.GetSceneSeList();
            foreach (string se_name in se_list)
            {
                AudioManager.LoadSe(se_name);
            }

            while (AudioManager.GetInstance().IsLoadingEnd() == false)
            {
                yield return 0;
            }

            StartCoroutine(UpdateLeagueDeck());
        }

        /// <summary>
        /// GetTeamData must run first, because the icon loop below reads _myself_chara_list.
        /// </summary>
        private IEnumerator UpdateLeagueDeck() {
            // チーム情報の取得
            GetTeamData();

            // 使用するアイテム画像リストをロード
            GameAssetMgr gam = GameAssetMgr.GetInstance();
            gam.StartLoadAsset_Item(this, 6, ASSET_CTRL_KEY_ITEM);

            // 使用するキャラ画像リストをロード
            _loaded_chara_list = new List<int>();
            // Entries are checked by chara id alone, so for an id only the first pose and costume
            // met are requested.
            foreach (StdChara.CharaDataEx data in _myself_chara_list.Values)
            {
                if (_loaded_chara_list.Contains(data._chara_id) == false)
                {
                    gam.StartLoadAsset_CharaIcon(this,
                                                 data._chara_id,
                                                 data._pose,
                                                 data._costume, ASSET_CTRL_KEY_TEAM);
                    _loaded_chara_list.Add(data._chara_id);
                }
            }

            // レンタル選手の画像をロード
            Dictionary<int, List<LeagueRentalData>> league_rental_list = StdLeague.GetLeagueRentalList();
            // The rental list is keyed by rental kind. Every rental requests both an icon and a
            // character asset, while its id joins _loaded_chara_list only once.
            foreach (int league_rental_key in league_rental_list.Keys)
            {
                foreach (LeagueRentalData league_rental_data in league_rental_list[league_rental_key])
                {
                    StdChara.CharaDataEx rental_chara = league_rental_data._rental_chara_data;

                    if (_loaded_chara_list.Contains(league_rental_data._rental_chara_data._chara_id) == false)
                    {
                        _loaded_chara_list.Add(rental_chara._chara_id);
                    }

                    gam.StartLoadAsset_CharaIcon(this,
                                                 rental_chara._chara_id,
                                                 rental_chara._pose,
                                                 rental_chara._costume, ASSET_CTRL_KEY_TEAM);

                    gam.StartLoadAsset_Chara(this, rental_chara._chara_id,
                                                 rental_chara._pose,
                                                 rental_chara._costume, ASSET_CTRL_KEY_CHARA);
                }
            }
            
            // Hands the ids gathered from the team and the rentals to GameMgr in one call.
            GameMgr.GetInstance().StartLoad_CharaLeague(_loaded_chara_list);

            gam.StartLoadAsset_Ssp(this, "ssp_player_jump1", ASSET_CTRL_KEY_TEAM);
            gam.StartLoadAsset_Ssp(this, "ssp_player_jump2", ASSET_CTRL_KEY_TEAM);
            gam.StartLoadAsset_Ssp(this, "ssp_player_run1", ASSET_CTRL_KEY_TEAM);

            // チーム画像取得待ち
            while (GameMgr.GetInstance().IsLoading_CharaLeague())
            {
                yield return 0;
            };

            while (gam.IsEndLoadAsset(ASSET_CTRL_KEY_TEAM) == false)
            {
                yield return 0;
            }

            GameMgr.GetInstance().EndLoadingPanel();

            _start_scene_chk = true;
        }

        // ディビジョン変更
        private IEnumerator UpdateChangeDivision()
        {
            // 通信クラス初期化
            scene_loader = new HttpLoader();
            Dictionary<string, object> query1 = new Dictionary<string, object>();
            query1["league_id"] = StdLeague.GetRetryDivisionData()._league_id;
            query1["division_id"] = StdLeague.GetRetryDivisionData()._division_id;

            Common.Log("exe_change_division league_id = " + StdLeague.GetRetryDivisionData()._league_id + ", division_id = " + StdLeague.GetRetryDivisionData()._division_id);

            // モーダル表示
            GameMgr.GetInstance().StartIndicatorPanel(0.5f);

            // 通信開始
            scene_loader.Startup();
            scene_loader.AddRequest("php1", Common.GetWebServerURL("web/league/exe_change_division.php"), query1, HttpRequest2.SIMPLE_MODE.NONE);
            scene_loader.StartRequest();

            // 通信待ち
            while (!scene_loader.IsCmpAll())
            {
                yield return 0;
            }
            GameMgr.GetInstance().EndIndicatorPanel();

            Dictionary<string, object> change_division_result_data = scene_loader.GetResponceData("php1");

            // 最新のディビジョン状態に更新
            StdLeague.SetChangeDivisionDBData(change_division_result_data);

            _change_division_flg = true;
            StdLeague.SetLeagueSceneState(StdLeague.SCENE_STATE.LEAGUE_SELECT);
            StdLeague.SetLeagueSceneState2(StdLeague.SCENE_STATE2.LEAGUE_SELECT_PHASE2);

            // Resumes the two pause keys named here once the change is stored, so the scroll lists
            // move again.
            Pauser.Resume("ScrollInterface");
            Pauser.Resume("ScrollList");
        }

        // 対戦相手のマッチング
        private IEnumerator UpdateMatchingLeagueGameData()
        {
            // モーダル表示
            GameMgr.GetInstance().EndIndicatorPanel();
            GameMgr.GetInstance().StartIndicatorPanel(0.5f);

            // ゲームプレイモードが変更されていたら保存
            GameSetupUserData game_setup_user_data = StdLeague.GetGameSetupUserData();
            // For example, when the mode was 0 and is now 1, the new mode is posted first and the
            // returned setup is stored before matching starts.
            if (game_setup_user_data._game_play_mode != game_setup_user_data._game_play_mode_before)
            {
                // 通信クラス初期化
                scene_loader = new HttpLoader();
                Dictionary<string, object> query2 = new Dictionary<string, object>();
                query2["type"] = Def.GetConstData(Def.GAME_SETUP_USER_TYPE_GAME_PLAY_MODE);
                query2["value"] = game_setup_user_data._game_play_mode;

                Common.Log("exe_change_game_config type = " + Def.GetConstData(Def.GAME_SETUP_USER_TYPE_GAME_PLAY_MODE) + " , value = " + game_setup_user_data._game_play_mode);

                // 通信開始
                scene_loader.Startup();
                scene_loader.AddRequest("php2", Common.GetWebServerURL("web/league/exe_change_game_config.php"), query2, HttpRequest2.SIMPLE_MODE.NONE);
                scene_loader.StartRequest();

                // 通信待ち
                while (!scene_loader.IsCmpAll())
                {
                    yield return 0;
                }

                StdLeague.SetGameSetupUserDBData(scene_loader.GetResponceData("php2"));
            }

            // 通信クラス初期化
            scene_loader = new HttpLoader();
            Dictionary<string, object> query1 = new Dictionary<string, object>();
            query1["league_id"] = StdLeague.GetSelectDivisionData()._league_id;
            query1["division_id"] = StdLeague.GetSelectDivisionData()._division_id;

            Common.Log("exe_matching_league_game league_id = " + StdLeague.GetSelectDivisionData()._league_id + ", division_id = " + StdLeague.GetSelectDivisionData()._division_id);

            // 通信開始
            scene_loader.Startup();
            scene_loader.AddRequest("php1", Common.GetWebServerURL("web/league/exe_matching_league_game.php"), query1, HttpRequest2.SIMPLE_MODE.NONE);
            scene_loader.StartRequest();

            // 通信待ち
            while (!scene_loader.IsCmpAll())
            {
                yield return 0;
            }

            StdLeague.SetLeagueMatchingDBData(scene_loader.GetResponceData("php1"));

            // The asset step runs only after the matching data has been stored in StdLeague.
            StartCoroutine("UpdateMatchingLeagueGameAsset");
        }

        // 対戦相手キャプテン画像の読み込み
        private IEnumerator UpdateMatchingLeagueGameAsset()
        {
            // Waits for the rental CHARA assets, then loads the opponent captain icon when the
            // captain id is not -1. Finally it closes the indicator and sets _chk_matching_flg,
            // which lets LeagueUpdate build the held-back rental view.
            while (GameAssetMgr.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY_CHARA) == false)
            {
                yield return 0;
            }

            LeagueMatchingData matching_data = StdLeague.GetLeagueMatchingData();
            if (matching_data._target_captain_id != -1)
            {
                Common.Log("target_captain_id = " + matching_data._target_captain_id);
                GameAssetMgr.GetInstance().StartLoadAsset_CharaIcon(this,
                                                                   matching_data._target_captain_id,
                                                                   matching_data._target_captain_pose,
                                                                   matching_data._target_captain_costume, ASSET_CTRL_KEY_CAPTAIN);

                while (GameAssetMgr.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY_CAPTAIN) == false)
                {
                    yield return 0;
                }
            }

            GameMgr.GetInstance().EndIndicatorPanel();

            _chk_matching_flg = true;
        }

        // レンタル選手登録
        public void UpdateRentalRegist(bool a_change_state_flg)
        {
            //--------------------------------------------------------
            // レンタル選手
            //--------------------------------------------------------
            LeagueRentalData rental_data = GetSelectRentalData();

            if (a_change_state_flg)
            {
                StdLeague.SetLeagueSceneState(StdLeague.SCENE_STATE.GAME_CONFIRM);
                StdLeague.SetLeagueSceneState2(StdLeague.SCENE_STATE2.NONE);
            }
            else
            {
                GameMgr.GetInstance().EndIndicatorPanel();

                var rental_position = 
                    _rental_position_set.GetComponent<LeagueRentalPosition>();

                var starting_member = rental_position.GetLeagueStartingMember();

                var myself_member_gobj_list = rental_position.GetStartingMemberObj(-1);
                var starting_position = rental_position.GetStartingPosition();

                starting_member.UpdateRentalMemberIcon(rental_data._rental_chara_deck_idx,
                                                       myself_member_gobj_list,
                                                       starting_position,
                                                       rental_data._rental_chara_data,
                                                       rental_position.SetSelectChara_afterChange);

                // The replaced character is the one in the own deck member list at the rental's
                // deck index.
                rental_position.SetRentalChara_afterChange(GameMgr.GetInstance().GetCharaData(GetDeckData()._member_list[rental_data._rental_chara_deck_idx]));
                rental_position.SetSelectChara_afterChange(rental_data._rental_chara_deck_idx, rental_data._rental_chara_data);

                rental_position.SetToggleButton(rental_position.GetToggleButtonIdx());

                rental_position.SetEventPointNum();
            }
        }
        // チームデータ取得(自分のみ)
        public void GetTeamData() {

            // 自分のチームデータ
            _myself_chara_list = new Dictionary<int, StdChara.CharaDataEx>();

			_deck_data = GameMgr.GetInstance().GetDeckData(_start_deck_id);
			// The counter is used only to number the log lines.
			int counter = 0;
            foreach (int member in _deck_data._member_list) {
                Common.Log("_member_list["+counter+"] = " + member);
                if (member >= 0)
                {
                    _myself_chara_list.Add(member, GameMgr.GetInstance().GetCharaData(member));
                }
                counter++;
            }
			counter = 0;
            foreach (int bench in _deck_data._bench_list) {
                Common.Log("_bench_list[" + counter + "] = " + bench);

                if (bench >= 0)
                {
                    _myself_chara_list.Add(bench, GameMgr.GetInstance().GetCharaData(bench));
                }
                counter++;
            }

            // フォーメーションリストの取得
            _formation_list = GameMgr.GetInstance().GetFormationDataAry();
        }
        //-------------------------------------------------------------
        //-------------------------------------------------------------

        private void InitSceneValue()
        {
            if (StdLeague.GetLeagueSceneState() == StdLeague.SCENE_STATE.NONE)
            {
                // 選択状態の保存がないので初期化
                StdLeague.SCENE_STATE new_scene_state = StdLeague.SCENE_STATE.LEAGUE_SELECT;
                _scene_state_before = new_scene_state;
                _scene_state = new_scene_state;
                StdLeague.SetLeagueSceneState(new_scene_state);

                StdLeague.SCENE_STATE2 new_scene_state2 = StdLeague.SCENE_STATE2.LEAGUE_SELECT_PHASE1;
                _scene_state2 = new_scene_state2;
                StdLeague.SetLeagueSceneState2(new_scene_state2);

                SetSelectLeagueIdx(-1, -1);
                SetSelectDivisionIdx(-1, -1);
            }
            _change_division_flg = false;

            // The captain slot is resolved again on each entry, in SetGameConfirmWindow.
            _captain_idx = -1;
        }

        private void InitSceneView()
        {
            // 戻る
            _back_button.SetActionFunction(delegate ()
            {
                FadeManager.GetInstance().GoBack(0.2f);
            });

            SetMotivationWindow();
        }

        /// <summary>
        /// Most cases first call InactiveSceneStateView to hide every panel and then turn on only
        /// their own. Each case rebinds the back button to set an earlier StdLeague state, so going
        /// back also passes through LeagueUpdate. CAPTAIN_EFFECT and CHALLENGE_DIALOG hide nothing,
        /// so they appear over the current view.
        /// </summary>
        private void SetSceneStateView()
        {
            // フッター
            _footer_bar.setFooterType(Footer.TYPE.DEFAULT);

            switch (_scene_state)
            {
                // リーグ選択
                case StdLeague.SCENE_STATE.LEAGUE_SELECT:

                    _button_front_mask1.SetActive(false);
                    _button_front_mask2.SetActive(false);

                    // リーグ選択
                    if (_scene_state2 == StdLeague.SCENE_STATE2.LEAGUE_SELECT_PHASE1 ||
                        _change_division_flg)
                    {
                        InactiveSceneStateView();
                        _game_play_mode_set.SetActive(true);
                        _league_select_set.SetActive(true);
                        _motivation_button.SetActive(true);
                        _token_button.SetActive(true);

                        // The play-mode window is shown only in PHASE1. After a division change in
                        // PHASE2 it is hidden again.
                        if (_scene_state2 == StdLeague.SCENE_STATE2.LEAGUE_SELECT_PHASE1)
                        {
                            SetGamePlayModeWindow();
                        }
                        else
                        {
                            _game_play_mode_set.SetActive(false);
                        }

                        if (_scene_state2 == StdLeague.SCENE_STATE2.LEAGUE_SELECT_PHASE1 ||
                            _change_division_flg)
                        {
                            SetLeagueSymbolList();
                        }

                        // Cleared here so that later PHASE2 visits do not rebuild the list again.
                        _change_division_flg = false;
                    }
                    else
                    {
                        _division_select_set.SetActive(false);
                        _game_play_mode_set.SetActive(false);
                        _league_select_set.SetActive(true);
                        _motivation_button.SetActive(true);
                        _token_button.SetActive(true);
                    }

                    // Only league selection uses the MENU footer; the other states set DEFAULT.
                    _footer_bar.setFooterType(Footer.TYPE.MENU);
                    _footer_bar.Init(Footer.TYPE.MENU);
                    _footer_bar.gameObject.SetActive(true);

                    _menu_button.SetActive(true);
                    _back_button.gameObject.SetActive(true);
                    // From league selection, back leaves the league scene for the owner room.
                    _back_button.SetActionFunction(delegate ()
                    {
                        FadeManager.instance.LoadLevel("ownerroom", 0.2f, -0.2f);
                    });

                    _exhibition_button.SetActionFunction(delegate ()
                    {
                        FadeManager.Instance.LoadLevel("league_exhibition", 0.2f, -0.2f);
                    });
                    

                    // The text goes to the footer message.
                    SetInformationText( "チャレンジするリーグを選択してください" );
                    Debug.Log("league チュートリアル再開");
                    //チュートリアル再開
                    Singleton<SceneTutorialManager>.GetInstance().IsTutorialStop = false; 
                    break;

                // ディビジョン選択
                case StdLeague.SCENE_STATE.DIVISION_SELECT:
                    // The division back action returns to LEAGUE_SELECT PHASE2, so the league list
                    // is only toggled and the current selection survives.
                    InactiveSceneStateView();
                    _division_select_set.SetActive(true);
                    _motivation_button.SetActive(true);
                    SetDivisionWindow();

                    _footer_bar.setFooterType(Footer.TYPE.DEFAULT);
                    _footer_bar.Init(Footer.TYPE.DEFAULT);
                    _footer_bar.gameObject.SetActive(true);

                    _menu_button.SetActive(true);
                    _back_button.gameObject.SetActive(true);
                    _back_button.SetActionFunction(delegate ()
                    {
                        StdLeague.SetLeagueSceneState(StdLeague.SCENE_STATE.LEAGUE_SELECT);
                        StdLeague.SetLeagueSceneState2(StdLeague.SCENE_STATE2.LEAGUE_SELECT_PHASE2);
                    });
                    SetInformationText( "試合の結果次第でリーグでの昇格や降格が決まります" );
                    break;


                // レンタル選手選択
                case StdLeague.SCENE_STATE.RENTAL_SELECT:
                    // This view is built only after matching has finished, because
                    // _chk_matching_flg is cleared on entering this state.
                    _button_front_mask3.SetActive(false);

                    InactiveSceneStateView();
                    _rental_select_set.SetActive(true);
                    SetRentalSelectWindow();

                    _footer_bar.setFooterType(Footer.TYPE.DEFAULT);
                    _footer_bar.Init(Footer.TYPE.DEFAULT);
                    _footer_bar.gameObject.SetActive(true);

                    _back_button.gameObject.SetActive(true);
                    _back_button.SetActionFunction(delegate ()
                    {
                        // Clears the rental list before going back, so the rows are built again
                        // the next time this state is entered.
                        var rental_list = Common.GetFindGameObj(_rental_select_set, "RentalList").GetComponent<LeagueRentalList>();
                        rental_list.ClearRentalListData();

                        StdLeague.SetLeagueSceneState(StdLeague.SCENE_STATE.DIVISION_SELECT);
                        StdLeague.SetLeagueSceneState2(StdLeague.SCENE_STATE2.NONE);
                    });
                    SetInformationText( "フレンドから選手を借りよう" );

                    Debug.Log("league チュートリアル再開");
                    //チュートリアル再開
                    Singleton<SceneTutorialManager>.GetInstance().IsTutorialStop = false; 
                    break;

                // レンタル選手登録
                case StdLeague.SCENE_STATE.RENTAL_POSITION:
                    InactiveSceneStateView();
                    _rental_position_set.SetActive(true);
                    SetRentalPositionWindow();

                    _footer_bar.setFooterType(Footer.TYPE.DEFAULT);
                    _footer_bar.Init(Footer.TYPE.DEFAULT);
                    _footer_bar.gameObject.SetActive(true);

                    _back_button.gameObject.SetActive(true);
                    _back_button.SetActionFunction(delegate ()
                    {
                        // The same clearing is done when leaving the position screen for the
                        // rental list, which SetRentalSelectWindow fills again on entry.
                        var rental_list = Common.GetFindGameObj(_rental_select_set, "RentalList").GetComponent<LeagueRentalList>();
                        rental_list.ClearRentalListData();

                        StdLeague.SetLeagueSceneState(StdLeague.SCENE_STATE.RENTAL_SELECT);
                        StdLeague.SetLeagueSceneState2(StdLeague.SCENE_STATE2.NONE);
                    });
                    SetInformationText("借りてきた選手を登録してください");
                    break;

                // 試合開始確認
                case StdLeague.SCENE_STATE.GAME_CONFIRM:
                    InactiveSceneStateView();
                    _game_confirm_set.SetActive(true);
                    _token_button.SetActive(true);
                    SetGameConfirmWindow();
                    
                    _footer_bar.setFooterType(Footer.TYPE.DEFAULT);
                    _footer_bar.Init(Footer.TYPE.DEFAULT);
                    _footer_bar.gameObject.SetActive(true);

                    _back_button.gameObject.SetActive(true);
                    _back_button.SetActionFunction(delegate ()
                    {
                        // Back from game confirmation returns to the rental position screen.
                        StdLeague.SetLeagueSceneState(StdLeague.SCENE_STATE.RENTAL_POSITION);
                        StdLeague.SetLeagueSceneState2(StdLeague.SCENE_STATE2.NONE);
                    });

                    SetInformationText( "キャプテンにしたい選手をタップしてください", -1.53f );
                    break;

                // キャプテン選択演出
                case StdLeague.SCENE_STATE.CAPTAIN_EFFECT:
                    // The effect appears over the game-confirm view without hiding it; the
                    // coroutine reads _captain_chara_data, which must be set before this state.
                    _captain_effect_set.SetActive(true);
                    SetCaptainEffectWindow();
                    
                    break;


                // チャレンジダイアログ
                case StdLeague.SCENE_STATE.CHALLENGE_DIALOG:
                    // 内部ステートChallengeDialogのこの場処(一度だけ実行したい)でダイアログ表示処理を行うと
                    // 演出中にコード(他スクリプトのUpdate)にて再度強制的に内部ステートChallengeDialogとして設定するため
                    // ダイアログが表示されていないかチェックしてます
                    if (_challenge_dialog_set.activeSelf == false)
                    {
                        Common.Log("挑戦ダイアログON");
                        _challenge_dialog_set.SetActive(true);
                        SetChallengeDialogWindow();
                        _challenge_dialog_base.On();
                        
                        SetInformationText( "チャレンジするリーグを選択してください" );
                    }
                    break;
            }
        }
        /// <summary>
        /// Hides the footer, the back button and every state panel; each caller turns its own parts
        /// back on afterwards.
        /// </summary>
        private void InactiveSceneStateView()
        {
            _footer_bar.gameObject.SetActive(false);

            _back_button.gameObject.SetActive(false);

            _menu_button.SetActive(false);
            _motivation_button.SetActive(false);
            _token_button.SetActive(false);
            _league_select_set.SetActive(false);
            _division_select_set.SetActive(false);
            _rental_select_set.SetActive(false);
            _rental_position_set.SetActive(false);
            _game_confirm_set.SetActive(false);
            _game_play_mode_set.SetActive(false);
            _captain_effect_set.SetActive(false);
            _challenge_dialog_set.SetActive(false);
        }

        #region 追加のやつ

        /// <summary>
        /// The motivation value recorded when the division window opened, or -1 before that;
        /// UpdateAfter compares against it.
        /// </summary>
        private int _motivation_before = -1;

        private List<GameObject> _symbol_object_list = new List<GameObject>();
        
        // リーグシンボル一覧の設定
        private void SetLeagueSymbolList()
        {
            int count = 0;
            
            int defalt_set_id = -1;

            _symbol_object_list = new List<GameObject>();
            _league_symbol_list = new List<GameObject>();

            Common.DeleteChildAll(_league_select_list_parent);

            _league_select_scroll.ResetList();
            
            // Example with league ids 10, 20 and 30: the last match was in league 20 on a normal
            // entry, so index 1 is chosen. If that match was a championship in league 20's last
            // division and championship_num is 1, the default becomes 20. League 30, whose
            // _before_id is 20 and whose first division has 0 total games, then replaces it,
            // giving index 2.
            if (_select_league_idx == -1)
            {
                LeagueMatchingData league_matching_data = StdLeague.GetLeagueMatchingData();
                
                // default
                count = 0;

                List<LeagueData> league_list = StdLeague.GetLeagueList();
                foreach (LeagueData league_data in league_list)
                {
                    bool set_flg = false;
                    
                    //マッチングと再挑戦で有利なリーグ(eventかどうかの判定も付加
                    if(league_matching_data != null && league_matching_data._league_id == league_data._league_id)
                    {
                        if( (StdLeague.GetFromEventBannerFlg() && league_data._event_flg == 1)||
                            (!StdLeague.GetFromEventBannerFlg() && league_data._event_flg == 0) )
                        {
                            set_flg = true;
                        }
                    }
                   
                    if(set_flg)
                    {
                        SetSelectLeagueIdx(count, league_data._league_id);

                        // The last entry of _division_list is taken as the league's top division
                        // for this championship check.
                        if (league_matching_data._game_type == StdLeague.GAME_TYPE.CHAMPIONSHIP &&
                            league_matching_data._division_id == league_data._division_list[league_data._division_list.Count - 1]._division_id &&
                            league_data._division_list[league_data._division_list.Count - 1]._championship_num == 1)
                        {
                            defalt_set_id = league_data._league_id;
                        }

                        break;
                    }

                    ++count;
                }

                foreach (LeagueData league_data in league_list)
                {
                    if (defalt_set_id != -1 &&
                        defalt_set_id == league_data._before_id &&
                        league_data._division_list.Count >= 1 &&
                        league_data._division_list[0]._total_games == 0)
                    {
                        defalt_set_id = league_data._league_id;
                        break;
                    }
                }

                count = 0;
                foreach (LeagueData league_data in league_list)
                {
                    if (defalt_set_id == league_data._league_id)
                    {
                        SetSelectLeagueIdx(count, league_data._league_id);
                        break;
                    }

                    ++count;
                }

                // Falls back to the first league; this needs the league list to hold at least one
                // entry.
                if (_select_league_idx == -1)
                {
                    SetSelectLeagueIdx(0, league_list[0]._league_id);
                }
            }
            _select_league_idx_before = GetSelectLeagueIdx();

            
            Common.Log("SetLeagueSymbolList() _select_league_idx = " + _select_league_idx);
            
            count = 0;
            foreach (LeagueData league_data in StdLeague.GetLeagueList())
            {
                Common.Log("SetLeagueSymbolList() league_id = " + league_data._league_id);

                // イベントリーグをSERVERコントロールで公開する期間を設けている、その期間中のイベントを非表示にしておく処理
                if (StdLeague.GetFromEventBannerFlg() == false && league_data._event_flg == 1 &&
                   league_data._adv_id_prologue != "-1" && league_data._adv_flg_prologue == false)
                {
                    // Noop
                }
                else
                {
                    bool tournament   = false;
                    bool final_stage_chk = false;
                    // Only an event league on the first transition after its prologue is marked as
                    // a tournament; the flag is cleared after this loop, so it applies once.
                    if (StdLeague.GetFromEventBannerFlg() && league_data._event_flg == 1 && StdLeague.GetEventFirstTransition())
                    {
                        tournament = true;
                    }

                    GameObject symbol = (GameObject)Instantiate(Resources.Load("Prefabs/League/LeagueSymbolList"));
                    symbol.GetComponent<LeagueSymbolList>().SetSymbolData(league_data, tournament, final_stage_chk);
                    
					_symbol_object_list.Add(symbol);
					_league_symbol_list.Add(symbol);
                    
                    Common.Log("league_symbol_list.Count = " + _league_symbol_list.Count + ", league_count = " + count);
                    // count equals the index of the symbol just added, because it advances only
                    // for visible leagues.
                    _league_select_scroll.AddWithPosition(_league_symbol_list[count], true, true);

                    ++count;
                }
            }
            StdLeague.SetEventFirstTransition(false);
            
            count = 0;
            List<GameObject> object_list = _league_select_scroll.GetList();
            // This second pass repeats the visibility test exactly, so object_list[count] is the
            // symbol made for the same league.
            foreach (LeagueData league_data in StdLeague.GetLeagueList())
            {
                // イベントリーグをSERVERコントロールで公開する期間を設けている、その期間中のイベントを非表示にしておく処理
                if (StdLeague.GetFromEventBannerFlg() == false && league_data._event_flg == 1 &&
                   league_data._adv_id_prologue != "-1" && league_data._adv_flg_prologue == false)
                {
                    // Noop
                }
                else
                {
                    LeagueSymbolList symbol = object_list[count].GetComponent<LeagueSymbolList>();

                    var sub_scroll_list = symbol.GetDivisionList();

                    int now_division_idx = 0;
                    // Divisions are added from last to first. now_division_idx keeps the index of
                    // the division flagged as current, and stays 0 if none is.
                    for (int i = league_data._division_list.Count - 1; i >= 0; i--)
                    {
                        DivisionData division_data = league_data._division_list[i];
                        
                        GameObject division_one = (GameObject)Instantiate(Resources.Load("Prefabs/League/LeagueDivisionOne"));
                        
                        DivisionData.DIVISION_CASE division_case = DivisionData.DIVISION_CASE.NONE;
                        if (division_data._now_flg)
                        {
                            // 現在挑戦中
                            now_division_idx = i;

                            // ディビジョン挑戦の消費アクション数が最大アクション数よりも大きいものはチャレンジ不可能
                            int division_use_act = division_data._use_act;
                            // For example, with a maximum of 10 and a division cost of 12, the
                            // division shows SHORT_MAX_ACT instead of CHALLENGE.
                            if (division_use_act <= UserData.GetMotivationMax(false))
                            {
                                division_case = DivisionData.DIVISION_CASE.CHALLENGE;
                            }
                            else 
                            {
                                division_case = DivisionData.DIVISION_CASE.SHORT_MAX_ACT;
                            }
                        }
                        else if(division_data._progress_flg)
                        {
                            division_case = DivisionData.DIVISION_CASE.RETRY;
                        }
                        else
                        {
                            division_case = DivisionData.DIVISION_CASE.CANNOT_CHALLENGE;
                        }
                        
                        symbol.AddDivisionOne(division_data._division_id, division_one.GetComponent<LeagueDivisionOne>());
                        division_one.GetComponent<LeagueDivisionOne>().SetDivisionData(division_case, 
                                                                                       count, i);
                        sub_scroll_list.SetObjectParam(ref division_one, sub_scroll_list.GetNum());
                        sub_scroll_list.AddNum(division_one, -1.0f, -1.0f);
                    }
                    // Example: with 5 divisions and the current one at index 1, the list starts at
                    // (5 - 1 - 1) * 0.895 = 2.685.
                    float set_sub_scroll_list_pos_y = (float)((league_data._division_list.Count - 1 - now_division_idx) * 0.895);
                    sub_scroll_list.SetPosY(set_sub_scroll_list_pos_y, false, true);

                    ++count;
                }
            }
            
            // メインのスクロールのボタン調整
            ButtonAction[] set_list = null;
            Common.Log("_league_symbol_list.Count = " + _league_symbol_list.Count);
            // With fewer than two symbols the buttons are hidden and null is registered, so the
            // scroll has no arrow buttons.
            if (_league_symbol_list.Count >= 2)
            {
                set_list = _league_select_scroll_button_list;
                foreach (ButtonAction act in _league_select_scroll_button_list)
                {
                    act.gameObject.SetActive(true);
                }
            }
            else
            {
                foreach (ButtonAction act in _league_select_scroll_button_list)
                {
                    act.gameObject.SetActive(false);
                }
            }
            _league_select_scroll.RegButton(set_list);
            // Jumps straight to the selected league with no move time before the list scrolls in.
            _league_select_scroll.ListMoveIndex(GetSelectLeagueIdx(),0.0f);
            _league_select_scroll.ScrollIn();
        }

        /// <summary>イベント詳細ヘルプ起動</summary>
        public void OpenLeagueEventDetailHelp()
        {
            _event_detail_confirm.ActionScene();
        }

        /// <summary>スペシャルイベントヘルプ起動</summary>
        public void OpenLeagueEventSpHelp()
        {
            _event_sp_confirm.ActionScene();
        }

        // ディビジョン選択
        private void SetDivisionWindow()
        {
            // Records the motivation baseline that UpdateAfter uses to notice recovery items.
            _motivation_before = UserData.GetMotivationNow( false );
            LeagueDivisionConfirm division_conf = _division_select_set.GetComponent<LeagueDivisionConfirm>();
            division_conf.SetDivisionData(_select_league_idx, _select_division_idx);
        }

        // レンタル選手一覧
        private void SetRentalSelectWindow()
        {
            var rental_list = Common.GetFindGameObj(_rental_select_set, "RentalList").GetComponent<LeagueRentalList>();
            
            Dictionary<int, List<LeagueRentalData>> rental_list_data = StdLeague.GetLeagueRentalList();
            // 先にフレンド、次に共通
            List<LeagueRentalData> league_rental_data_friend = new List<LeagueRentalData>();
            List<LeagueRentalData> league_rental_data_common = new List<LeagueRentalData>();

            foreach (var rental_list_data_key in rental_list_data.Keys)
            {
                // The kind constants come from Def as strings and are parsed for each key
                // compared.
                if (rental_list_data_key == int.Parse(Def.GetConstData(Def.RENTAL_KIND_LEAGUE_FRIEND)))
                {
                    league_rental_data_friend = rental_list_data[rental_list_data_key];
                }
                else if (rental_list_data_key == int.Parse(Def.GetConstData(Def.RENTAL_KIND_LEAGUE_COMMON)))
                {
                    league_rental_data_common = rental_list_data[rental_list_data_key];
                }
            }

            int count = 0;
            foreach (LeagueRentalData rental_data in league_rental_data_friend)
            {
                SetRentalSelectOneData(rental_list, rental_data);
                ++count;
            }
            foreach (LeagueRentalData rental_data in league_rental_data_common)
            {
                SetRentalSelectOneData(rental_list, rental_data);
                ++count;
            }
            ScrollControlListBar bar = rental_list.GetRentalList().GetBar();
            if (bar != null)
            {
	            bar.SetScale();
            }
            rental_list.GetRentalList().SetPosY_fromRate(0.0f, true, true);
            rental_list.GetRentalListCamera().ScrollStart();
        }

        // レンタル選手一覧の表示
        private void SetRentalSelectOneData(LeagueRentalList a_league_rental_list, LeagueRentalData a_league_rental_data)
        {
            if (_obj_base_rental_one == null)
            {
                _obj_base_rental_one = Common.GetFindGameObj_formPath(this.gameObject, "LeagueRentalOneBase");
            }

            // Each row is a clone of the template, turned on and appended at the list's current
            // count.
            GameObject new_gobj = Instantiate(_obj_base_rental_one) as GameObject;
            new_gobj.SetActive(true);
            var rental_league_one = new_gobj.GetComponent<LeagueRentalOne>();
            
            rental_league_one.SetRentalData(a_league_rental_data);

            ScrollControlList league_rental_one_list = a_league_rental_list.GetRentalList();
            league_rental_one_list.SetObjectParam(ref new_gobj, league_rental_one_list.GetNum());
            league_rental_one_list.AddNum(new_gobj, -1.0f, -1.0f);
        }


        // レンタル選手所属選択
        private void SetRentalPositionWindow()
        {
            LeagueRentalPosition rental_position = _rental_position_set.GetComponent<LeagueRentalPosition>();
            // Opens the position screen with -1 and the RARITY toggle.
            rental_position.SetRentalPositionData(-1, StdLeague.TOGGLE_BUTTON.RARITY);
        }

        // ゲーム始め前確認
        private void SetGameConfirmWindow()
        {
            // A stored captain slot is reused. Otherwise the boost value, split on a comma into a
            // man id and a flag, picks the slot. For example, "123,1" selects the deck slot
            // holding the user's own character with man_id 123. If no value is present, it does
            // not split into two parts, or no slot matches, -1 is passed and no captain is shown.
            LeagueMatchingData matching_data = StdLeague.GetLeagueMatchingData();
            string boost_flg = StdLeague.GetBoostCharaFlg();
            int captain_idx = -1;

            // サーバ側から値が削除されていたらキャプテン表示無し
            if (_captain_idx == -1)
            {
                if (boost_flg != string.Empty)
                {
                    List<string> boost = Common.SplitText(boost_flg, ",");
                    if (boost.Count == 2)
                    {
                        Dictionary<string, int> boost_data = new Dictionary<string, int>()
                        {
                            {"man_id", int.Parse(boost[0])},
                            {"boost_flg", int.Parse(boost[1])}
                        };
                        
                        Deck2.DeckData deck_data = GetDeckData();
                        // The array follows the deck's member order, so j is the member slot
                        // index; if several slots match, the last one wins.
                        StdChara.CharaDataEx[] chara_data_list = new StdChara.CharaDataEx[deck_data._member_list.Count];
                        for (int i = 0; i < chara_data_list.Length; i++)
                        {
                            chara_data_list[i] = GameMgr.GetInstance().GetCharaData(deck_data._member_list[i]);
                        }

                        for (int j = 0; j < chara_data_list.Length; j++)
                        {
                            StdChara.CharaDataEx chara_data = chara_data_list[j];

                            if (chara_data != null &&
                                chara_data._user_id == UserData.GetUserId() &&
                                chara_data._man_id == boost_data["man_id"])
                            {
                                captain_idx = j;
                                _captain_idx = captain_idx;
                            }
                        }
                    }
                }
            }
            else
            {
                captain_idx = _captain_idx;
            }

            LeagueGameConfirm game_confirm = _game_confirm_set.GetComponent<LeagueGameConfirm>();
            game_confirm.SetGameData(matching_data, captain_idx);
        }

        // ゲームプレイモード(視点カメラ変更)
        private void SetGamePlayModeWindow()
        {
            LeagueGamePlayMode game_play_mode = _game_play_mode_set.GetComponent<LeagueGamePlayMode>();
            game_play_mode.SetGamePlayMode();

        }

        // キャプテン選択演出
        private void SetCaptainEffectWindow()
        {
            LeagueCaptainEffect captain_effect = _captain_effect_set.GetComponent<LeagueCaptainEffect>();
            // The effect runs as a coroutine on this component, using the captain data set
            // beforehand through SetCaptainCharaData.
            StartCoroutine(captain_effect.UpdateCaptainEffect(_captain_chara_data));
        }

        // チャレンジダイアログ設定
        private void SetChallengeDialogWindow()
        {
            // Always shows the challenge variant and wires its button to UpdateChangeDivision.
            // When the current division's championship_num is 0 or less, two warnings are shown
            // and the button sits lower, at y -1.05 instead of -0.75.
            LeagueData retry_league_data = StdLeague.GetRetryLeagueData();
            DivisionData retry_division_data = StdLeague.GetRetryDivisionData();
            DivisionData now_division_data = StdLeague.GetNowDivisionData(retry_league_data._league_id);

            Common.GetFindGameObj(_challenge_dialog_content, "Challenge Can Not").SetActive(false);
            GameObject challenge_can = Common.GetFindGameObj(_challenge_dialog_content, "Challenge Can");
            challenge_can.SetActive(true);
            ButtonAction challenge = Common.GetFindGameObj(challenge_can, "ButtonChallenge").GetComponent<ButtonAction>();
            challenge.SetActionFunction(delegate ()
            {
                StartCoroutine("UpdateChangeDivision");
            });

            if (now_division_data._championship_num <= 0)
            {
                Common.GetFindGameObj(challenge_can, "_dytext_warning1").SetActive(true);
                Common.GetFindGameObj(challenge_can, "_dytext_warning2").SetActive(true);
                // The #NOW_DIVISION_NAME# placeholder is replaced by the retry league's name
                // followed by the current division's name.
                string warning_text2 = "　#NOW_DIVISION_NAME#に挑戦できなくなります";
                warning_text2 = warning_text2.Replace("#NOW_DIVISION_NAME#", retry_league_data._name + " " + now_division_data._name);
                Common.SetFindTextVal(challenge_can, "_dytext_warning2", warning_text2, 0);
                challenge.gameObject.transform.localPosition = new Vector3(0.15f, -1.05f, 0.0f);
            }
            else
            {
                Common.GetFindGameObj(challenge_can, "_dytext_warning1").SetActive(false);
                Common.GetFindGameObj(challenge_can, "_dytext_warning2").SetActive(false);
                challenge.gameObject.transform.localPosition = new Vector3(0.15f, -0.75f, 0.0f);
            }

            GameObject challenge_can_content = Common.GetFindGameObj(_challenge_dialog_content, "Texts");
            TextUnit text_challenge_league = Common.GetFindGameObj(challenge_can_content, "_dytext_challenge2").GetComponent<TextUnit>();
            TextUnit text_now_division_name = Common.GetFindGameObj(challenge_can_content, "_dytext_challenge3").GetComponent<TextUnit>();
            // The first line names the target league and division, the second the league with its
            // current division.
            text_challenge_league.SetText(retry_league_data._name + " " + retry_division_data._name);
            text_now_division_name.SetText("現在：" + retry_league_data._name + " " + now_division_data._name);
        }

        // モチベーション
        private void SetMotivationWindow()
        {
            _motivation_button.GetComponent<MotivationManager>().Init();
            // Passes the total of virtual currency from GameMgr to the motivation display, with -1
            // as the second argument.
            _motivation_button.GetComponent<MotivationManager>().SetAccountItemData(GameMgr.GetInstance().GetVirtualCurrancySum(), -1);
        }

        // トークン
        private void SetTokenWindow()
        {
            // Called from UpdateBefore, so the token count is refreshed every frame.
            _token_button.GetComponent<NumberDisp>().updateDisp();
        }

        // インフォメーションテキスト
        private void SetInformationText(string a_information_text, float a_information_x = 0f, float a_information_y = 0f)
        {
            // Only the text reaches the footer; the position arguments are accepted but not passed
            // on.
            _footer_bar.SetMessageText(a_information_text);
        }
        #endregion
    }
}
