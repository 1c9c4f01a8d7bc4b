/*
 * Runs the league exhibition screen. A chain of coroutines first fetches exhibition data from the
 * server, then loads the background, sound effects, deck character icons and reward assets, and
 * finally shows one of four panels: the exhibition symbol list, the opponent list, the game
 * confirmation or the captain effect. Panels are never switched directly by buttons. Button
 * delegates write a scene state into the static StdLeagueExhibition, and UpdateAfter compares that
 * state every frame with the copy held here. On a change it records the previous state and
 * rebuilds the view through SetSceneStateView. Asset loads are grouped under string keys that
 * DestoryScene releases when the scene ends.
 */
using System.Collections;
using System.Collections.Generic;
using GameLib;
using UnityEngine;
using UnityEngine.UI;

namespace LeagueExhibition
{
    /// <summary>
    /// Both start steps of this scene manager wait on _start_scene_chk. In this class only the end
    /// of UpdateLeagueDeck sets it to true, so neither step can report ready before every deck
    /// asset has loaded.
    /// </summary>
    public class LeagueExhibitionManager : CommonManager
    {
        /// <summary>
        /// Key for the background asset. UpdateLeagueBg loads under it, waits on it, and
        /// DestoryScene releases it, so all three must use this same string.
        /// </summary>
        public const string ASSET_CTRL_KEY_BG = "LeagueExhibitionManagerBg";

        /// <summary>
        /// Rotating background object; StartScene switches it on before the panels are built.
        /// </summary>
        [SerializeField] GameObject _rotation_bg;
        [SerializeField] Footer _footer_bar;
        [SerializeField] ButtonAction _back_button;
        [SerializeField] GameObject _menu_button;

        /// <summary>
        /// Header button showing action points. SetLeagueSymbolList and SetExhibitionWindow show
        /// it, and InactiveSceneStateView hides it.
        /// </summary>
        [SerializeField] GameObject _motivation_button;
        [SerializeField] ButtonAction _normal_league_button;

        /// <summary>
        /// Header token button. SetTokenWindow refreshes its NumberDisp every frame, whether it is
        /// visible or not.
        /// </summary>
        [SerializeField] GameObject _token_button;
        [SerializeField] TextUnit _token_num;

        /// <summary>
        /// Game confirmation panel root. Its LeagueExhibitionGameConfirm component receives the
        /// opponent and captain position in SetGameConfirmWindow and is destroyed in DestoryScene.
        /// </summary>
        [SerializeField] GameObject _game_confirm_set;
        [SerializeField] GameObject _game_play_mode_set;
        /// <summary>
        /// Captain effect panel root. Its LeagueExhibitionCaptainEffect component runs the effect
        /// coroutine with _captain_chara_data.
        /// </summary>
        [SerializeField] GameObject _captain_effect_set;

        /// <summary>
        /// Symbol selection panel. Whether it is active decides which branch UpdateBefore runs each
        /// frame.
        /// </summary>
        [SerializeField] GameObject _exhibition_select;

        /// <summary>
        /// Opponent list panel for one exhibition. UpdateBefore checks it only when the symbol
        /// panel is inactive.
        /// </summary>
        [SerializeField] GameObject _exhibition_set;

        // エキシビション所属コンテンツ一覧
        [SerializeField] ButtonAction[] _exhibition_scroll_button_list;
        /// <summary>
        /// Scroll list holding one LeagueExhibitionOne row per matching opponent. It is reset to
        /// zero entries before each rebuild.
        /// </summary>
        [SerializeField] ScrollControlList _exhibition_scroll_list;
        [SerializeField] GameObject _exhibition_list_parent;
        /// <summary>
        /// Camera for the opponent list. ScrollStart is called on it only after rows have been
        /// added.
        /// </summary>
        [SerializeField] ScrollControlListCamera _exhibition_list_camera;

        // レベルマッチ　簡易ロニセットなし
        [SerializeField] ScrollControl _symbol_camera;
        /// <summary>
        /// Parent of the instantiated symbol objects. It is emptied before each rebuild so old
        /// symbols do not stay on screen.
        /// </summary>
        [SerializeField] GameObject _obj_symbol_parent;
        [SerializeField] protected Paging.UtilPagingIcons _pageIconBase;

        [SerializeField] TextUnit _left_sd_text;
        [SerializeField] GameObject _right_sd_no_special_text;
        [SerializeField] GameObject _right_sd_special_text;

        /// <summary>
        /// Front masks toggled by the submit and back delegates. SetExhibitionWindow clears masks 2
        /// and 3, and SetSceneStateView clears mask 1.
        /// </summary>
        [SerializeField] GameObject _button_front_mask1;
        [SerializeField] GameObject _button_front_mask2;
        [SerializeField] GameObject _button_front_mask3;

        /// <summary>
        /// Result of the most recent injury scan of the current deck. It is read when symbol cases
        /// and opponent row buttons are set.
        /// </summary>
        private bool injury_in_team = false;
        /// <summary>
        /// Index into the deck member list of the chosen captain, or -1 when none is chosen.
        /// InitSceneView resets it, and SetGameConfirmWindow fills it from the boost character data
        /// when it is still -1.
        /// </summary>
        private int _captain_idx;
        private StdChara.CharaDataEx _captain_chara_data = null;
        private string _captain_message = null;

        /// <summary>
        /// Static loaders, so the same loader is shared by every instance of this manager. Each
        /// request coroutine replaces its loader with a new instance before adding requests, and
        /// StartScene reads the response that the last UpdateLeagueData call stored.
        /// </summary>
        private static HttpLoader scene_loader;
        private static HttpLoader ex_scene_loader;
        private static HttpLoader game_scene_loader;

        /// <summary>
        /// False from InitScene until the loading chain ends in UpdateLeagueDeck. It is returned by
        /// both IsStartSceneOK methods.
        /// </summary>
        private bool _start_scene_chk = false;
        /// <summary>
        /// Lets UpdateAfter react to scene state changes. StartScene_Step2 sets it only when it
        /// stays on this screen rather than jumping to a match scene.
        /// </summary>
        private bool _chk_scene_flg = false;
        /// <summary>
        /// Set whenever UpdateAfter sees a state change, and cleared right after SetSceneStateView
        /// runs, so the view is rebuilt once per change.
        /// </summary>
        private bool _chk_view_update_flg = false;

        /// <summary>
        /// Kept parallel to _a_exhibition_data: index i of each list refers to the same exhibition.
        /// UpdateBefore relies on the two counts matching.
        /// </summary>
        private List<GameObject> _symbol_object_list = new List<GameObject>();      // レベルマッチ記号リスト

        private List<LeagueExhibitionData> _a_exhibition_data = new List<LeagueExhibitionData>();       // エキシビションのコンテンツ一覧
        /// <summary>
        /// Action-point cost of the selected exhibition. It stays -1 until SetExhibitionWindow
        /// copies StdLeagueExhibition._select_exhibition_use_act.
        /// </summary>
        private int _exhibition_use_act = -1;
        /// <summary>
        /// Opponent rows built by SetExhibitionWindow. UpdateBefore walks them each frame to switch
        /// their buttons.
        /// </summary>
        private List<GameObject> _exhibition_obj_list = new List<GameObject>();

        //イベントリストの記号ボタンが押下された時呼ばれる
        private static ButtonAction.DelegateFunc _symbol_button_func;

        // コンテンツ内リストの「対戦する」ボタン
        private static ButtonAction.DelegateFunc _match_button_func;

        // 編成コンテンツ内「戻る」
        private static ButtonAction.DelegateFunc _deck_back_func;

        // ゲーム受付コンテンツ内「キャプテンにしたい選手をタップしてください」
        private static ButtonAction.DelegateFunc _captain_select_func;

        /// <summary>
        /// Deck data cached by GetTeamData. UpdateLeagueDeck runs GetTeamData during loading, and
        /// the injury scans and captain search read the cache afterwards.
        /// </summary>
        private Dictionary<int,Deck2.FormationData> _formation_list = null;
        private Deck2.DeckData _deck_data = null;
        private Dictionary<int,StdChara.CharaDataEx> _myself_chara_list = null;
        /// <summary>
        /// Distinct character ids whose icons were requested. It is also the list handed to
        /// StartLoad_CharaLeague.
        /// </summary>
        private List<int> _loaded_chara_list = null;

        /// <summary>
        /// Captain of the opponent last submitted from the opponent list, captured by the submit
        /// delegate. LoadGameconfirm loads its icon.
        /// </summary>
        private int target_captain_id = -1;
        private int target_captain_pose = -1;
        private int target_captain_costume = -1;

        /// <summary>
        /// State held before the last change. SetSceneStateView uses it to decide whether
        /// EXHIBITION_TOP must fetch the opponent list again.
        /// </summary>
        private StdLeagueExhibition.SCENE_STATE _scene_state_before;
        private StdLeagueExhibition.SCENE_STATE _scene_state;

        private StdLeagueExhibition.SCENE_STATE2 _scene_state2;

        /// <summary>
        /// Deck number passed to GameMgr.GetDeckData by GetTeamData.
        /// </summary>
        private int _start_deck_id = 1;

        //================================================================================
        // Get/Set

        public GameObject GetMotivationButton() { return _motivation_button; }
        public GameObject GetTokenButton() { return _token_button; }

        public StdLeagueExhibition.SCENE_STATE GetSceneState() { return _scene_state; }
        public void SetSceneState( StdLeagueExhibition.SCENE_STATE a_scene_state ) { _scene_state = a_scene_state; }

        public StdLeagueExhibition.SCENE_STATE2 GetSceneState2() { return _scene_state2; }
        public void SetSceneState2( StdLeagueExhibition.SCENE_STATE2 a_scene_state2 ) { _scene_state2 = a_scene_state2; }

        public Dictionary<int,Deck2.FormationData> GetFormationList()
        {
            return _formation_list;
        }

        public Deck2.DeckData GetDeckData()
        {
            return _deck_data;
        }

        public Dictionary<int,StdChara.CharaDataEx> GetCharaListMyself()
        {
            return _myself_chara_list;
        }

        public int GetCaptainIdx() { return _captain_idx; }
        public void SetCaptainIdx( int a_captain_idx ) { _captain_idx = a_captain_idx; }
        public StdChara.CharaDataEx GetCaptainCharaData() { return _captain_chara_data; }
        public void SetCaptainCharaData( StdChara.CharaDataEx a_captain_chara_data ) { _captain_chara_data = a_captain_chara_data; }
        public string GetCaptainMessage() { return _captain_message; }
        public void SetCaptainMessage( string a_captain_message ) { _captain_message = a_captain_message; }

        public GameObject GetCaptainEffectSet() { return _captain_effect_set; }

        public void SetActiveMask1( bool a_is_active ) { _button_front_mask1.SetActive( a_is_active ); }
        public void SetActiveMask2( bool a_is_active ) { _button_front_mask2.SetActive( a_is_active ); }
        public void SetActiveMask3( bool a_is_active ) { _button_front_mask3.SetActive( a_is_active ); }

        /// <summary>
        /// Clears the static selection guard, so the submit button on an opponent row works again.
        /// It also stops UpdateAfter until StartScene_Step2 re-enables it.
        /// </summary>
        public override void Init()
        {
            StdLeagueExhibition._select_target = false;
            _chk_scene_flg = false;
            _chk_view_update_flg = false;
        }

        /// <summary>
        /// Starts the load chain UpdateLeagueData, then UpdateLeagueBg, UpdateLeagueSe and
        /// UpdateLeagueDeck. Each step starts the next by name once its wait ends.
        /// </summary>
        public override void InitScene()
        {
            Common.Log( "InitScene() ------------------------------------------------------------ user_id = " + UserData.GetUserId() );
            _start_scene_chk = false;
            StartCoroutine( "UpdateLeagueData" );
        }

        public override bool IsStartSceneOK()
        {
            return _start_scene_chk;
        }

        public override void StartScene()
        {
            Common.Log( "StartScene() ------------------------------------------------------------" );
            _rotation_bg.SetActive( true );

            // The "php1" response read next was stored by UpdateLeagueData. It only exists once
            // the load chain has finished, which IsStartSceneOK guarantees before this runs.
            SetupBG();

            Dictionary<string, object> wwwData = scene_loader.GetResponceData( "php1" );

            StdLeagueExhibition.SetLeagueExhibitionDBData( wwwData );

            LeagueExhibitionGameConfirm script_game_confirm = _game_confirm_set.GetComponent<LeagueExhibitionGameConfirm>();
            // Called after SetLeagueExhibitionDBData, so the confirmation script expands its
            // starting characters from the freshly stored exhibition data.
            script_game_confirm.ExpandStartingCharaList();
        }

        public override void InitScene_Step2()
        {
            // Sets the local and static scene states to the same values, so UpdateAfter detects no
            // change on its first frames.
            InitSceneView();
        }

        public override bool IsStartSceneOK_Step2()
        {
            return _start_scene_chk;
        }

        /// <summary>
        /// Checks whether the server reports an exhibition match already in progress. If so, it
        /// loads the halftime, game or result scene and returns before _chk_scene_flg is set, so
        /// this screen's state handling never starts. Otherwise it starts UpdateRewardItemAsset,
        /// which ends by building the symbol list.
        /// </summary>
        public override void StartScene_Step2()
        {
            Common.Log( "StartScene_Step2() ------------------------------------------------------------" );

            ExhibitionMatchingData exhibition_matching_target_data = StdLeagueExhibition.GetExhibitionMatchingTargetData();
            if( exhibition_matching_target_data != null )
            {
                StdLeagueExhibition._select_exhibition_id = exhibition_matching_target_data._exhibition_id;

                if( exhibition_matching_target_data._game_state == League.StdLeague.GAME_STATE.GAME_HALF_TIME )
                {
                    // The pre-game scenario plays before halftime only when the GAME_START key
                    // exists and its id is neither empty nor "-1". In every other case the plain
                    // fade to halftime is used.
                    if( exhibition_matching_target_data._adv_id.ContainsKey(League.StdLeague.ADV_TYPE.GAME_START) &&
                        !string.IsNullOrEmpty( exhibition_matching_target_data._adv_id[League.StdLeague.ADV_TYPE.GAME_START] ) &&
                        exhibition_matching_target_data._adv_id[League.StdLeague.ADV_TYPE.GAME_START] != "-1" )
                    {
                        Adv.StdAdv.LoadLevel( exhibition_matching_target_data._adv_id[League.StdLeague.ADV_TYPE.GAME_START], "league_game_halftime", 0.2f, -0.2f );
                    }
                    else
                    {
                        SingletonMonoBehaviour2<FadeManager>.instance.LoadLevel( "league_game_halftime", 0.2f, -0.2f );
                    }
                    return;
                }
                else if( exhibition_matching_target_data._game_state == League.StdLeague.GAME_STATE.GAME_START ||
                         exhibition_matching_target_data._game_state == League.StdLeague.GAME_STATE.GAME_SECOND_HALF ||
                         exhibition_matching_target_data._game_state == League.StdLeague.GAME_STATE.GAME_PENALTY_KICK )
                {
                    SingletonMonoBehaviour2<FadeManager>.instance.LoadLevel( "league_game2", 0.2f, -0.2f );
                    return;
                }
                else if( exhibition_matching_target_data._game_state == League.StdLeague.GAME_STATE.GAME_RESULT )
                {
                    SingletonMonoBehaviour2<FadeManager>.Instance.LoadLevel( "league_result", 0.2f, -0.2f );
                    return;
                }
                else
                {
                    StartCoroutine( "UpdateRewardItemAsset" );
                }
            }
            else
            {
                StartCoroutine( "UpdateRewardItemAsset" );
            }
            // Reached only on the paths that stay on this screen. From here UpdateAfter starts
            // polling the static scene state.
            _chk_scene_flg = true;
        }

        public override void StartEndScene()
        {
            Common.Log( "StartEndScene() ------------------------------------------------------------" );
            // Clears the event-banner entry flag. SetLeagueSymbolList reads it to choose the first
            // symbol, so the next visit starts from the exhibition symbols.
            StdLeagueExhibition.SetFromEventBannerFlg( false );
        }

        public override bool IsEndSceneOK()
        {
            return true;
        }

        public override void DestoryScene()
        {
            // Unloads the sound effects named by the league scene list, one by one.
            var list = League.StdLeague.GetSceneSeList();
            for( int i = 0; i < list.Length; i++ )
            {
                string se_name = list[i];
                AudioManager.UnloadSe( se_name );
            }

            LeagueExhibitionGameConfirm script_game_confirm = _game_confirm_set.GetComponent<LeagueExhibitionGameConfirm>();
            script_game_confirm.Destroy();

            // Releases each asset group this screen loaded, by the same keys used when loading
            // them.
            GameLib.GameAssetMgr asset_mgr = GameLib.GameAssetMgr.GetInstance();
            asset_mgr.ReleaseAsset( ASSET_CTRL_KEY_BG, false );
            // Team icons are loaded under the key "EXHIBITON_TEAM", and this line releases
            // that same key.
            asset_mgr.ReleaseAsset( "EXHIBITON_TEAM", false );
            asset_mgr.ReleaseAsset( "TARGET_CAPTAIN", false );
            asset_mgr.ReleaseAsset( "NAVI_CHARA", false );
            NaviChara.ReleaseAssetSerifData();
        }

        /// <summary>
        /// Runs every frame. It refreshes the token count and then re-checks the deck for injuries,
        /// so the visible buttons follow changes in injury state and action points.
        /// </summary>
        public override void UpdateBefore()
        {
            SetTokenWindow();

            // レベルマッチ記号選択場面
            if( _exhibition_select.activeSelf )
            {
                // Both lists must have the same length before index idx is used in both of them.
                // While SetLeagueSymbolList is rebuilding, the check skips the update.
                if( _a_exhibition_data != null && _symbol_object_list != null && _a_exhibition_data.Count == _symbol_object_list.Count )
                {
                    injury_in_team = false;
                    Deck2.DeckData deck_data = GetDeckData();
                    // The starters are scanned first and the scan stops at the first injured one.
                    // The bench is scanned only when no starter is injured, and negative bench
                    // slots are skipped as empty.
                    for( int idx = 0; idx < deck_data._member_list.Count; idx++ )
                    {
                        int member_list_chara_id = deck_data._member_list[idx];
                        StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData( member_list_chara_id );
                        if( chara_data.GetInjury() != 0 ) {
                            injury_in_team = true;
                            break;
                        }
                    }

                    if( !injury_in_team ) {
                        for( int idx = 0; idx < deck_data._bench_list.Count; idx++ )
                        {
                            if( deck_data._bench_list[idx] >= 0 ) {
                                int bench_list_chara_id = deck_data._bench_list[idx];
                                StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData( bench_list_chara_id );
                                if( chara_data.GetInjury() != 0 ) {
                                    injury_in_team = true;
                                    break;
                                }
                            }
                        }
                    }

                    for( int idx = 0; idx < _a_exhibition_data.Count; idx++ )
                    {
                        // The same injury result is applied to every symbol's case and button.
                        _symbol_object_list[ idx ].GetComponent<LeagueExhibitionSymbol>().SetSymbolCase( injury_in_team );
                        _symbol_object_list[ idx ].GetComponent<LeagueExhibitionSymbol>().SetSymbolButton( injury_in_team );
                    }
                }
            }
            // エキシビションコンテンツ選択場面
            else if( _exhibition_set.activeSelf )
            {
                // Current action points are compared with the selected exhibition's cost. For
                // example, a cost of 10 with 8 points available shows the lack-of-action button
                // labelled " 10".
                int plus_num = UserData.GetMotivationNow( false );
                int use_num = _exhibition_use_act;

                injury_in_team = false;
                Deck2.DeckData deck_data = GetDeckData();
                for( int idx = 0; idx < deck_data._member_list.Count; idx++ )
                {
                    int member_list_chara_id = deck_data._member_list[idx];
                    StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData( member_list_chara_id );
                    if( chara_data.GetInjury() != 0 ) {
                        injury_in_team = true;
                    }
                }

                // Each opponent row shows exactly one of three buttons. Injury takes priority,
                // then lack of points, otherwise submit. With an injury the hidden lack-of-points
                // label still gets "-" plus the cost.
                foreach( GameObject obj in _exhibition_obj_list )
                {
                    GameObject button_injury = Common.GetFindGameObj( obj, "btn_isInjury" );
                    GameObject button_action = Common.GetFindGameObj( obj, "btn_lack_actionP" );
                    TextUnit TU1 = Common.GetFindGameObj( button_action, "_dytext_actopnP" ).GetComponent<TextUnit>();
                    GameObject button_subumit = Common.GetFindGameObj( obj, "btn_exivision_submit" );
                    TextUnit TU2   = Common.GetFindGameObj( button_subumit, "_dytext_actopnP" ).GetComponent<TextUnit>();

                    if( injury_in_team ) {
                        button_injury.SetActive( true );
                        button_action.SetActive( false );
                        TU1.SetText( "-" + use_num.ToString(),0,false );
                        button_subumit.SetActive( false );
                    } else if( use_num > plus_num ) {
                        button_injury.SetActive( false );
                        button_action.SetActive( true );
                        TU1.SetText( " " + use_num.ToString(),0,false );
                        button_subumit.SetActive( false );
                    } else {
                        button_injury.SetActive( false );
                        button_action.SetActive( false );
                        button_subumit.SetActive( true );
                        TU2.SetText( " " + use_num.ToString(),0,false );
                    }
                }

            }
        }

        /// <summary>
        /// Copies the static scene state into this object when it differs, keeping the old value in
        /// _scene_state_before. SCENE_STATE2 is compared only while in EXHIBITION_SELECT. Any
        /// change triggers a single SetSceneStateView call on the same frame.
        /// </summary>
        public override void UpdateAfter()
        {
            if( _chk_scene_flg ) {
                StdLeagueExhibition.SCENE_STATE scene_state = StdLeagueExhibition.GetLeagueSceneState();

                if( this._scene_state != scene_state ) {
                    _chk_view_update_flg = true;
                    this._scene_state_before = this._scene_state;
                    this._scene_state = scene_state;
                }

                if( scene_state == StdLeagueExhibition.SCENE_STATE.EXHIBITION_SELECT )
                {
                    StdLeagueExhibition.SCENE_STATE2 scene_state2 = StdLeagueExhibition.GetLeagueSceneState2();
                    if( this._scene_state2 != scene_state2 )
                    {
                        Common.Log( "UpdateAfter() scene state2 change!!!!!!!" );
                        this._scene_state2 = scene_state2;
                        _chk_view_update_flg = true;
                    }
                }

                if( _chk_view_update_flg ) {
                    SetSceneStateView();
                    _chk_view_update_flg = false;
                }
            }
        }

        /// <summary>
        /// Rebuilds the view for the current state pair. PHASE1 reloads reward assets and rebuilds
        /// the symbol list, while PHASE2 only re-shows the existing symbol panel with the menu
        /// footer.
        /// </summary>
        private void SetSceneStateView()
        {
            switch( _scene_state )
            {
            case StdLeagueExhibition.SCENE_STATE.EXHIBITION_SELECT:
                _button_front_mask1.SetActive( false );
                switch( _scene_state2 )
                {
                case StdLeagueExhibition.SCENE_STATE2.EXHIBITION_SELECT_PHASE1:
                    StartCoroutine( "UpdateRewardItemAsset" );
                    break;
                case StdLeagueExhibition.SCENE_STATE2.EXHIBITION_SELECT_PHASE2:
                    _exhibition_set.SetActive( false );
                    _game_play_mode_set.SetActive( false );
                    _footer_bar.setFooterType( Footer.TYPE.MENU );
                    _footer_bar.Init( Footer.TYPE.MENU );
                    _exhibition_select.SetActive( true );
                    break;
                }
                break;
            // Arriving from EXHIBITION_SELECT fetches the opponent list for the selected
            // exhibition again. Arriving from another state, such as the back button on the
            // confirmation screen, reuses the stored list when it has at least one entry. With no
            // opponents it sends the state back to EXHIBITION_SELECT PHASE2.
            case StdLeagueExhibition.SCENE_STATE.EXHIBITION_TOP:
                _token_button.SetActive( false );
                if( _scene_state_before == StdLeagueExhibition.SCENE_STATE.EXHIBITION_SELECT )
                {
                    StartCoroutine( "UpdateExhibition" );
                }
                else
                {
                    List<ExhibitionMatchingData> a_exhibition_matching_list = StdLeagueExhibition.GetExhibitionMatchingDataList();
                    if( a_exhibition_matching_list != null && a_exhibition_matching_list.Count >= 1 )
                    {
                        SetExhibitionWindow();
                    }
                    else {
                        StdLeagueExhibition.SetLeagueSceneState( StdLeagueExhibition.SCENE_STATE.EXHIBITION_SELECT );
                        StdLeagueExhibition.SetLeagueSceneState2( StdLeagueExhibition.SCENE_STATE2.EXHIBITION_SELECT_PHASE2 );
                    }
                }
                break;
            // GAME_CONFIRM and CAPTAIN_EFFECT each open their panel directly. States not listed in
            // this switch leave the view unchanged.
            case StdLeagueExhibition.SCENE_STATE.GAME_CONFIRM:
                SetGameConfirmWindow();
                break;
            case StdLeagueExhibition.SCENE_STATE.CAPTAIN_EFFECT:
                SetCaptainEffectWindow();
                break;
            }
        }

        /// <summary>
        /// First step of the load chain. It requests exhibition data with exhibition_id -1 and
        /// waits one frame at a time until the request completes.
        /// </summary>
        private IEnumerator UpdateLeagueData()
        {
            scene_loader = new HttpLoader();
            Dictionary<string,object> query1 = new Dictionary<string,object>();
            query1["exhibition_id"] = -1;

            // Starts the loading panel that stays up through the whole chain. UpdateLeagueDeck
            // ends it.
            GameMgr.GetInstance().StartLoadingPanel();
            scene_loader.Startup();
            scene_loader.AddRequest( "php1", Common.GetWebServerURL( "web/exhibition/get_exhibition_data.php" ), query1, HttpRequest2.SIMPLE_MODE.NONE, true );
            scene_loader.StartRequest();

            while( !scene_loader.IsCmpAll() )
            {
                yield return 0;
            }

            StartCoroutine( "UpdateLeagueBg" );
        }

        /// <summary>
        /// Loads the background under ASSET_CTRL_KEY_BG, waits until that key reports finished,
        /// then moves on to sound effects.
        /// </summary>
        private IEnumerator UpdateLeagueBg()
        {
            LoadBGAsset( ASSET_CTRL_KEY_BG );

            while( !GameAssetMgr.GetInstance().IsEndLoadAsset( ASSET_CTRL_KEY_BG ) ) {
                yield return 0;
            }

            StartCoroutine( "UpdateLeagueSe" );
        }

        /// <summary>
        /// Queues every exhibition sound effect, then waits until the audio manager reports that
        /// loading has ended before loading the deck.
        /// </summary>
        private IEnumerator UpdateLeagueSe()
        {
            string[] se_list = StdLeagueExhibition.GetSceneSeList();
            foreach( string se_name in se_list )
            {
                AudioManager.LoadSe( se_name );
            }

            while( !AudioManager.GetInstance().IsLoadingEnd() ) {
                yield return 0;
            }

            StartCoroutine( "UpdateLeagueDeck" );
        }

        /// <summary>
        /// Builds the team list, then requests one icon per distinct character under
        /// "EXHIBITON_TEAM". It also requests the league character data and three player animations
        /// under the same key. It waits for both loads to finish, then closes the loading panel and
        /// marks the scene ready.
        /// </summary>
        private IEnumerator UpdateLeagueDeck()
        {
            GetTeamData();

            _loaded_chara_list = new List<int>();
            foreach( StdChara.CharaDataEx data in _myself_chara_list.Values )
            {
                // Skips ids whose icon was already requested, so each character is requested once.
                if( !_loaded_chara_list.Contains( data._chara_id ) )
                {
                    Common.Log( "deck_chara_id = " + data._chara_id );
                    GameLib.GameAssetMgr asset_mgr = GameLib.GameAssetMgr.GetInstance();
                    asset_mgr.StartLoadAsset_CharaIcon( this, data._chara_id, data._pose, data._costume, "EXHIBITON_TEAM" );
                    _loaded_chara_list.Add( data._chara_id );
                }
            }

            GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
            game_mgr.StartLoad_CharaLeague( _loaded_chara_list );

            GameLib.GameAssetMgr asset_mgr2 = GameLib.GameAssetMgr.GetInstance();
            asset_mgr2.StartLoadAsset_Ssp( this, "ssp_player_jump1", "EXHIBITON_TEAM" );
            asset_mgr2.StartLoadAsset_Ssp( this, "ssp_player_jump2", "EXHIBITON_TEAM" );
            asset_mgr2.StartLoadAsset_Ssp( this, "ssp_player_run1", "EXHIBITON_TEAM" );

            // The two waits can run in sequence because both loads were started before the first
            // wait.
            while( game_mgr.IsLoading_CharaLeague() ) {
                yield return 0;
            }

            while( !GameLib.GameAssetMgr.GetInstance().IsEndLoadAsset( "EXHIBITON_TEAM" ) ) {
                yield return 0;
            }

            GameLib.GameMgr.GetInstance().EndLoadingPanel();
            _start_scene_chk = true;
        }

        /// <summary>
        /// Loads the icon of the captain captured from the chosen opponent under "TARGET_CAPTAIN",
        /// showing the indicator while it waits, then opens the confirmation panel.
        /// </summary>
        private IEnumerator LoadGameconfirm()
        {
            GameLib.GameMgr.GetInstance().StartIndicatorPanel( 0.5f );

            GameLib.GameAssetMgr.GetInstance().StartLoadAsset_CharaIcon( this, target_captain_id, target_captain_pose, target_captain_costume, "TARGET_CAPTAIN" );

            while( !GameAssetMgr.GetInstance().IsEndLoadAsset( "TARGET_CAPTAIN" ) ) {
                yield return 0;
            }

            GameLib.GameMgr.GetInstance().EndIndicatorPanel();
            SetGameConfirmWindow();
        }

        /// <summary>
        /// Rebuilds the character map from the starters and bench of deck _start_deck_id, keyed by
        /// character id. Negative ids mark empty slots and are skipped. Dictionary.Add throws
        /// ArgumentException if the same id appears twice across the two lists.
        /// </summary>
        public void GetTeamData()
        {
            _myself_chara_list = new Dictionary<int, StdChara.CharaDataEx>();
            GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
            _deck_data = game_mgr.GetDeckData( _start_deck_id );
            int idx = 0;
            foreach( int chara_id in _deck_data._member_list )
            {
                Common.Log( "_member_list[" + idx + "] = " + chara_id );
                if( chara_id >= 0 ) {
                    _myself_chara_list.Add( chara_id, game_mgr.GetCharaData( chara_id ) );
                }
                ++idx;
            }
            idx = 0;
            foreach( int chara_id in _deck_data._bench_list )
            {
                Common.Log( "_bench_list[" + idx + "] = " + chara_id );
                if( chara_id >= 0 ) {
                    _myself_chara_list.Add( chara_id, game_mgr.GetCharaData( chara_id ) );
                }
                ++idx;
            }
            // Formation data is cached alongside the deck, so GetFormationList returns it after
            // this call.
            _formation_list = game_mgr.GetFormationDataAry();
        }

        /// <summary>
        /// Requests the opponent list for the selected exhibition and waits for the reply. It then
        /// loads navigator character 6, the same id SetExhibitionWindow shows, stores the reply,
        /// and hands over to UpdateExhibitionGameAsset.
        /// </summary>
        private IEnumerator UpdateExhibition()
        {
            ex_scene_loader = new HttpLoader();
            Dictionary<string,object> query1 = new Dictionary<string,object>();
            query1["exhibition_id"] = StdLeagueExhibition._select_exhibition_id;

            ex_scene_loader.Startup();
            ex_scene_loader.AddRequest( "php1", Common.GetWebServerURL( "web/exhibition/get_exhibition_matching_list.php" ), query1, HttpRequest2.SIMPLE_MODE.NONE, true );

            ex_scene_loader.StartRequest();
            while( !ex_scene_loader.IsCmpAll() )
            {
                yield return 0;
            }

            GameLib.GameAssetMgr asset_mgr2 = GameLib.GameAssetMgr.GetInstance();
            asset_mgr2.StartLoadAsset_Chara( this, 6, 0, 0, "NAVI_CHARA" );

            while( !asset_mgr2.IsEndLoadAsset( "NAVI_CHARA" ) ) {
                yield return 0;
            }

            // The response is stored only after the navigator asset is ready, so the next step
            // sees both.
            Dictionary<string, object> wwwData = ex_scene_loader.GetResponceData( "php1" );

            StdLeagueExhibition.SetLeagueExhibitionMatchingDBData( wwwData );

            StartCoroutine( "UpdateExhibitionGameAsset" );
        }

        /// <summary>
        /// Loads each opponent captain's icon under "TARGET_CAPTAIN". It waits for each before
        /// requesting the next, then builds the opponent list and closes the indicator.
        /// </summary>
        private IEnumerator UpdateExhibitionGameAsset()
        {
            List<ExhibitionMatchingData> exhibition_list = StdLeagueExhibition.GetExhibitionMatchingDataList();
            if( exhibition_list != null && exhibition_list.Count >= 1 )
            {
                foreach( ExhibitionMatchingData list_data in exhibition_list )
                {
                    GameLib.GameAssetMgr.GetInstance().StartLoadAsset_CharaIcon(
                        this,
                        list_data._target_captain_id,
                        list_data._target_captain_pose,
                        list_data._target_captain_costume,
                        "TARGET_CAPTAIN" );

                    while( !GameLib.GameAssetMgr.GetInstance().IsEndLoadAsset( "TARGET_CAPTAIN" ) ) {
                        yield return 0;
                    }
                }
            }

            SetExhibitionWindow();
            GameLib.GameMgr.GetInstance().EndIndicatorPanel();
        }

        /// <summary>
        /// Shows the indicator and loads reward assets for each exhibition. It waits after each
        /// exhibition until "REWARD_ITEM" finishes, then builds the symbol list.
        /// </summary>
        private IEnumerator UpdateRewardItemAsset()
        {
            GameMgr.GetInstance().StartIndicatorPanel( 0.5f );

            _a_exhibition_data = StdLeagueExhibition.GetLeagueExhibitionDataList();

            foreach( LeagueExhibitionData league_data in _a_exhibition_data )
            {
                GameAssetMgr asset_mgr = GameAssetMgr.GetInstance();

                foreach( string reward_key in league_data._reward_list.Keys )
                {
                    // Reward groups whose list is null are skipped.
                    if( league_data._reward_list[reward_key] == null ) continue;

                    // 報酬OBJデータ順に格納
                    for( int i=0; i<league_data._reward_list[reward_key].Count; i++ )
                    {
                        GameLib.ObjectData2 data = league_data._reward_list[reward_key][i];
                        // Type 1 loads both the character icon and the full character. Type 2
                        // loads the item whose id is given. Type 3 loads item 4. Any other type
                        // loads nothing.
                        switch( data._type ) {
                        // チャラあり
                        case 1:
                            asset_mgr.StartLoadAsset_CharaIcon( this, data._id, data._chara_pose, data._chara_costume, "REWARD_ITEM" );
                            asset_mgr.StartLoadAsset_Chara( this, data._id, data._chara_pose, data._chara_costume, "REWARD_ITEM" );
                            break;
                        // アイテム
                        case 2:
                            asset_mgr.StartLoadAsset_Item( this, int.Parse( data._id.ToString() ), "REWARD_ITEM" );
                            break;
                        case 3:
                            asset_mgr.StartLoadAsset_Item( this, 4, "REWARD_ITEM" );
                            break;
                        }
                    }
                }

                while( !GameLib.GameAssetMgr.GetInstance().IsEndLoadAsset( "REWARD_ITEM" ) ) {
                    yield return 0;
                }
            }

            GameMgr.GetInstance().EndIndicatorPanel();

            SetLeagueSymbolList();
        }

        /// <summary>
        /// Sends the changed play mode to the server first, only when it differs from the previous
        /// mode. It then requests the match for the selected exhibition and opponent index, stores
        /// the reply, and opens the confirmation panel.
        /// </summary>
        private IEnumerator UpdateGameStarting()
        {
            League.GameSetupUserData game_setup_user_data = StdLeagueExhibition.GetGameSetupUserData();
            if( game_setup_user_data._game_play_mode != game_setup_user_data._game_play_mode_before )
            {
                game_scene_loader = new HttpLoader();
                Dictionary<string,object> query2 = new Dictionary<string, object>();
                query2["type"] = GameLib.Def.GetConstData( GameLib.Def.GAME_SETUP_USER_TYPE_GAME_PLAY_MODE );
                query2["value"] = game_setup_user_data._game_play_mode;
                Common.Log( "exe_change_game_config type = " + GameLib.Def.GetConstData( GameLib.Def.GAME_SETUP_USER_TYPE_GAME_PLAY_MODE ) +
                            " , value = " + game_setup_user_data._game_play_mode );

                game_scene_loader.Startup();
                game_scene_loader.AddRequest( "php2", Common.GetWebServerURL( "web/league/exe_change_game_config.php" ), query2, HttpRequest2.SIMPLE_MODE.NONE, true );
                game_scene_loader.StartRequest();

                while( !game_scene_loader.IsCmpAll() ) {
                    yield return 0;
                }

                Dictionary<string, object> queryData2 = game_scene_loader.GetResponceData( "php2" );

                StdLeagueExhibition.SetGameConfigDBData( queryData2 );
            }

            // The loader is replaced again, so the config request above and the match request each
            // use their own instance.
            game_scene_loader = new HttpLoader();
            Dictionary<string,object> query1 = new Dictionary<string, object>();
            query1["exhibition_id"] = StdLeagueExhibition._select_exhibition_id;
            query1["matching_idx"] = StdLeagueExhibition._select_exhibition_match_target;

            game_scene_loader.Startup();
            game_scene_loader.AddRequest( "php1", Common.GetWebServerURL( "web/exhibition/exe_matching_exhibition_game.php" ), query1, HttpRequest2.SIMPLE_MODE.NONE, true );

            game_scene_loader.StartRequest();

            while( !game_scene_loader.IsCmpAll() )
            {
                yield return 0;
            }

            GameLib.GameMgr.GetInstance().EndIndicatorPanel();

            Dictionary<string, object> queryData1 = game_scene_loader.GetResponceData( "php1" );

            // Stores the match reply before SetGameConfirmWindow reads the target data from
            // StdLeagueExhibition.
            StdLeagueExhibition.SetLeagueExhibitionMatchingDBData( queryData1 );

            SetGameConfirmWindow();
        }

        private void InitSceneValue()
        {
        }

        /// <summary>
        /// Puts both the local and static states at EXHIBITION_SELECT PHASE1. It wires the
        /// normal-league button, fills the motivation button and clears the captain choice.
        /// </summary>
        private void InitSceneView()
        {
            _scene_state = StdLeagueExhibition.SCENE_STATE.EXHIBITION_SELECT;
            _scene_state_before = StdLeagueExhibition.SCENE_STATE.EXHIBITION_SELECT;
            _scene_state2 = StdLeagueExhibition.SCENE_STATE2.EXHIBITION_SELECT_PHASE1;
            // The static state must match the local one set just above. A mismatch would make
            // UpdateAfter start a second reward load once it is enabled.
            StdLeagueExhibition.SetLeagueSceneState( StdLeagueExhibition.SCENE_STATE.EXHIBITION_SELECT );
            StdLeagueExhibition.SetLeagueSceneState2( StdLeagueExhibition.SCENE_STATE2.EXHIBITION_SELECT_PHASE1 );

            _normal_league_button.SetActionFunction( delegate{
                    SingletonMonoBehaviour2<FadeManager>.instance.LoadLevel( "league", 0.2f, -0.2f ); } );

            SetMotivationWindow();

            _captain_idx = -1;
        }

        /// <summary>
        /// Hides all four panels and every header and footer control. Each Set...Window method
        /// calls this first, then shows only what it needs.
        /// </summary>
        private void InactiveSceneStateView()
        {
            _exhibition_select.SetActive( false );
            _exhibition_set.SetActive( false );
            _game_confirm_set.SetActive( false );
            _game_play_mode_set.SetActive( false );
            _captain_effect_set.SetActive( false );

            _motivation_button .SetActive( false );
            _token_button      .SetActive( false );
            _footer_bar        .gameObject.SetActive( false );
            _menu_button       .SetActive( false );
        }

        /// <summary>
        /// Builds the exhibition symbol screen. It creates one symbol per exhibition, marks them
        /// all with the deck's injury state, and sets the back button to leave the screen. It then
        /// scrolls to the symbol chosen for this entry and shows the scroll arrows only when there
        /// are at least two symbols.
        /// </summary>
        private void SetLeagueSymbolList()
        {
            InactiveSceneStateView();

            _exhibition_select.SetActive( true );
            _exhibition_set.SetActive( false );
            _game_confirm_set.SetActive( false );
            _captain_effect_set.SetActive( false );

            _motivation_button.SetActive( true );
            _token_button.SetActive( true );

            _footer_bar.setFooterType( Footer.TYPE.MENU );
            _footer_bar.Init( Footer.TYPE.MENU );
            _footer_bar.gameObject.SetActive( true );
            _menu_button.SetActive( true );

            // The play-mode panel is shown together with the symbol list.
            SetGamePlayModeWindow();

            injury_in_team = false;
            //チーム編成内に怪我をしている選手がいないか
            Deck2.DeckData deck_data = GetDeckData();
            for( int idx = 0; idx < deck_data._member_list.Count; idx++ )
            {
                int member_list_chara_id = deck_data._member_list[idx];
                StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData( member_list_chara_id );
                if( chara_data.GetInjury() != 0 ) {
                    injury_in_team = true;
                    break;
                }
            }

            if( !injury_in_team ) {
                for( int idx = 0; idx < deck_data._bench_list.Count; idx++ )
                {
                    if( deck_data._bench_list[idx] >= 0 ) {
                        int bench_list_chara_id = deck_data._bench_list[idx];
                        StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData( bench_list_chara_id );
                        if( chara_data.GetInjury() != 0 ) {
                            injury_in_team = true;
                            break;
                        }
                    }
                }
            }

            SetInformationText( "チャレンジするエキシビションを選択してください" );
            _back_button.SetActionFunction( delegate { SingletonMonoBehaviour2<FadeManager>.GetInstance().GoBack( 0.2f ); } );

            int data_idx = 0;
            int top_idx = -1;
            int _exhibition_id_min = 0;
            bool exhibition_chk = false;

            // Old symbols are destroyed and the scroll control is reset before new ones are added,
            // so indices start at 0 again.
            _symbol_object_list = new List<GameObject>();
            Common.DeleteChildAll( _obj_symbol_parent );
            _symbol_camera.ResetList();

            for( int i=0; i<_exhibition_scroll_button_list.Length; i++ ) {
                _exhibition_scroll_button_list[i].gameObject.SetActive( false );
            }

            _a_exhibition_data = StdLeagueExhibition.GetLeagueExhibitionDataList();
            foreach( LeagueExhibitionData exhibition_data in _a_exhibition_data )
            {
                GameObject symbol_obj = Instantiate( Resources.Load( "Prefabs/league/LeagueExhibitionSymbol" ) ) as GameObject;

                _symbol_object_list.Add( symbol_obj );
                // data_idx equals the symbol's position in _symbol_object_list, because one object
                // is added per loop pass.
                _symbol_object_list[data_idx].GetComponent<LeagueExhibitionSymbol>().SetSymbolData( data_idx, exhibition_data );
                _symbol_object_list[data_idx].GetComponent<LeagueExhibitionSymbol>().SetSymbolCase( injury_in_team );
                _symbol_object_list[data_idx].GetComponent<LeagueExhibitionSymbol>().SetSymbolButton( injury_in_team );
                _symbol_camera.AddWithPosition( symbol_obj, true, true );
                // 遷移時指定あり&&記号がイベント配信
                if ( StdLeagueExhibition.GetFromEventBannerFlg() && exhibition_data._event_flg == 1 ) {
                    if ( !exhibition_chk )  _exhibition_id_min = data_idx;
                    exhibition_chk = true;
                    top_idx = data_idx;
                // 遷移時指定なし&&記号がエキシビション配信
                } else if ( !StdLeagueExhibition.GetFromEventBannerFlg() && exhibition_data._event_flg == 0 ) {
                    if ( !exhibition_chk )  _exhibition_id_min = data_idx;
                    exhibition_chk = true;
                    if( exhibition_data._exhibition_id == StdLeagueExhibition._select_exhibition_id ) {
                        top_idx = data_idx;
                    }
                }
                data_idx++;
            }

            // With no selected match, the first candidate is used. For flags [1,0,0] entered
            // normally and no id match, top_idx is -1, so it becomes 1. If no symbol is a
            // candidate, it becomes 0.
            if( top_idx == -1 )  top_idx = _exhibition_id_min;

            // スクロールボタン
            ButtonAction[] ref_array = null;
            // With fewer than two symbols, a null array is registered, so the scroll control gets
            // no arrow buttons.
            if( data_idx >= 2 ) {
                ref_array = _exhibition_scroll_button_list;
                for( int i=0; i<_exhibition_scroll_button_list.Length; i++ ) {
                    _exhibition_scroll_button_list[i].gameObject.SetActive( true );
                }
            } else {
                for( int i=0; i<_exhibition_scroll_button_list.Length; i++ ) {
                    _exhibition_scroll_button_list[i].gameObject.SetActive( false );
                }
            }

            _symbol_camera.RegButton( ref_array );
            // Whenever the symbol scroll triggers its action, every symbol's reward index is reset
            // to -1.
            _symbol_camera.SetActionFunction( delegate {
                    foreach( GameObject set_obj in _symbol_object_list ) {
                        set_obj.GetComponent<LeagueExhibitionSymbol>().SetNowRewardIdx( -1 );
                    }
                } );
            _symbol_camera.ListMoveIndex( top_idx, 0 );
            _symbol_camera.ScrollIn( 0 );
        }

        /// <summary>
        /// Builds the opponent list for the selected exhibition. It sets the navigator message and
        /// creates one row per matching opponent with the right button for injury and action
        /// points. Each submit delegate moves the state to GAME_CONFIRM. When the stored match list
        /// is null, the no-match view is shown instead.
        /// </summary>
        private void SetExhibitionWindow()
        {
            InactiveSceneStateView();
            _exhibition_select.SetActive( false );
            _game_confirm_set.SetActive( false );
            _captain_effect_set.SetActive( false );
            _button_front_mask2.SetActive( false );
            _button_front_mask3.SetActive( false );

            _a_exhibition_data = StdLeagueExhibition.GetLeagueExhibitionDataList();

            LeagueExhibitionData exhibition_data = null;
            // The loop does not stop at a match, so the last exhibition with the selected id is
            // used.
            foreach( LeagueExhibitionData data in _a_exhibition_data )
            {
                if( data._exhibition_id == StdLeagueExhibition._select_exhibition_id ) {
                    exhibition_data = data;
                }
            }

            _exhibition_use_act = StdLeagueExhibition._select_exhibition_use_act;
            int use_act = _exhibition_use_act;

            // Back from this panel returns to the symbol list in PHASE2, which re-shows it without
            // reloading rewards.
            _back_button.SetActionFunction( delegate {
                    StdLeagueExhibition.SetLeagueSceneState( StdLeagueExhibition.SCENE_STATE.EXHIBITION_SELECT );
                    StdLeagueExhibition.SetLeagueSceneState2( StdLeagueExhibition.SCENE_STATE2.EXHIBITION_SELECT_PHASE2 );
                } );

            GameObject left = Common.GetFindGameObj( _exhibition_set, "left" );

            GameObject hina = Common.GetFindGameObj( left, "hina" );
            NaviChara TLE_chara = Common.GetFindGameObj( hina, "NaviChara(ヒナで)" ).GetComponent<NaviChara>();
            // Navigator character 6 with pose and costume 0, matching the asset UpdateExhibition
            // loaded under "NAVI_CHARA".
            TLE_chara.SetChara( 6, 0, 0, StdChara.FACE.BASIC, false );

            string message = "エキシビションは＠入手できるアイテムが＠日によって変わるのじゃ！";
            // The exhibition's own comment replaces the default message only when it is neither
            // null nor empty.
            if( exhibition_data != null && exhibition_data._exhibition_comment != null && exhibition_data._exhibition_comment != string.Empty )
            {
                message = exhibition_data._exhibition_comment;
            }

            TLE_chara._msg.SetMessage( message, true, 0 );
            TLE_chara.SetActive( true );

            //チーム編成内に怪我をしている選手がいないか
            Deck2.DeckData deck_data = GetDeckData();
            // The result decides which of the three row buttons each opponent row shows below.
            for( int idx = 0; idx < deck_data._member_list.Count; idx++ )
            {
                int member_list_chara_id = deck_data._member_list[idx];
                StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData( member_list_chara_id );
                if( chara_data.IsInjury() ) {
                    injury_in_team = true;
                }
            }

            List<ExhibitionMatchingData> a_exhibition_matching_list = new List<ExhibitionMatchingData>();
            a_exhibition_matching_list = StdLeagueExhibition.GetExhibitionMatchingDataList();

            int plus_num = UserData.GetMotivationNow( false );

            // The scroll list, the row list and the parent's children are cleared together, so row
            // index idx2 matches the scroll entry index.
            _exhibition_scroll_list.SetNum( 0 );
            _exhibition_obj_list = new List<GameObject>();
            Common.DeleteChildAll( _exhibition_list_parent );

            int idx2 = 0;

            if( a_exhibition_matching_list != null )
            {
                GameObject owner_list = Common.GetFindGameObj_formPath( _exhibition_set, "right/OwnerList" );
                GameObject _if_no_match = Common.GetFindGameObj_formPath( _exhibition_set, "right/_if_no_match" );
                owner_list.SetActive( true );
                _if_no_match.SetActive( false );

                for( int idx = 0; idx < a_exhibition_matching_list.Count; idx++ )
                {
                    ExhibitionMatchingData list_data = a_exhibition_matching_list [idx];
                    Common.Log("_target_name[" + idx2 + "] = " + list_data._target_name );
                    // The delegate below captures this per-pass copy. idx2 is shared across passes
                    // and keeps increasing, so capturing it directly would give every row the
                    // final count.
                    int use_idx2 = idx2;

                    GameObject list_obj = Instantiate( Resources.Load( "Prefabs/league/LeagueExhibitionOne" ) ) as GameObject;
                    _exhibition_scroll_list.SetObjectParam(ref list_obj, _exhibition_scroll_list.GetNum() );
                    _exhibition_obj_list.Add( list_obj );

                    GameObject flag_owner_level = Common.GetFindGameObj( _exhibition_obj_list[ idx2 ], "flag_owner_level" );
                    TextUnit TU1 = Common.GetFindGameObj( flag_owner_level, "_dytext_owner_lv" ).GetComponent<TextUnit>();
                    TU1.SetText( list_data._target_lv.ToString(),0,false );

                    GameObject owner_info = Common.GetFindGameObj( _exhibition_obj_list[ idx2 ], "owner_info" );
                    GameObject owner_event = Common.GetFindGameObj( _exhibition_obj_list[ idx2 ], "owner_info_event" );
                    // Event exhibitions show the event info block, which adds the opponent's event
                    // points with comma separators. Other exhibitions use the plain info block.
                    if( exhibition_data._event_flg == 1 ) {
                        owner_info.SetActive( false );
                        owner_event.SetActive( true );
                        Common.SetFindTextVal( owner_event, "_dytext_owner_lv", list_data._target_name.ToString(), 0 );
                        Common.SetFindTextVal( owner_event, "_dytext_owner_league", list_data._accession_league.ToString(), 0 );
                        Common.SetFindTextVal( owner_event, "_dytext_owner_point", Common.GetValueCommaStr(list_data._event_pt), 0 );
                    } else {
                        owner_info.SetActive( true );
                        owner_event.SetActive( false );
                        Common.SetFindTextVal( owner_info, "_dytext_owner_lv", list_data._target_name.ToString(), 0 );
                        Common.SetFindTextVal( owner_info, "_dytext_owner_league", list_data._accession_league.ToString(), 0 );
                    }

                    GameObject owner_chara_icon = Common.GetFindGameObj( _exhibition_obj_list[ idx2 ], "Icon" );
                    ObjectIcon TIcon = owner_chara_icon.GetComponent<ObjectIcon>();
                    TIcon.SetIcon( ObjectIcon.TYPE.CHARA,ObjectIcon.SIZE.SIZE_96,list_data._target_captain_id,list_data._target_captain_pose,list_data._target_captain_costume,ObjectIcon.FRAME.NOT_TOUCH );
                    if( injury_in_team ) {
                        Common.GetFindGameObj( _exhibition_obj_list[ idx2 ], "btn_lack_actionP" ).SetActive( false );
                        Common.GetFindGameObj( _exhibition_obj_list[ idx2 ], "btn_isInjury" ).SetActive( true );
                        Common.GetFindGameObj( _exhibition_obj_list[ idx2 ], "btn_exivision_submit" ).SetActive( false );
                    } else if( use_act > plus_num ) {
                        Common.GetFindGameObj( _exhibition_obj_list[ idx2 ], "btn_lack_actionP" ).SetActive( true );
                        Common.GetFindGameObj( _exhibition_obj_list[ idx2 ], "btn_isInjury" ).SetActive( false );
                        Common.GetFindGameObj( _exhibition_obj_list[ idx2 ], "btn_exivision_submit" ).SetActive( false );
                    } else {
                        Common.GetFindGameObj( _exhibition_obj_list[ idx2 ], "btn_lack_actionP" ).SetActive( false );
                        Common.GetFindGameObj( _exhibition_obj_list[ idx2 ], "btn_isInjury" ).SetActive( false );
                        Common.GetFindGameObj( _exhibition_obj_list[ idx2 ], "btn_exivision_submit" ).SetActive( true );

                        GameObject in_value_text = Common.GetFindGameObj( Common.GetFindGameObj( _exhibition_obj_list[ idx2 ], "btn_exivision_submit" ), "_dytext_actopnP" );
                        TextUnit TU2 = in_value_text.GetComponent<TextUnit>();
                        TU2.SetText( " " + use_act.ToString(),0,false );
                    }

                    GameObject in_btn_exivision_submit = Common.GetFindGameObj( _exhibition_obj_list[ idx2 ], "btn_exivision_submit" );
                    ButtonAction ButtonA = in_btn_exivision_submit.GetComponent<ButtonAction>();
                    // The _select_target guard makes only the first tap count until Init or the
                    // confirmation back button clears it. The tap raises masks 2 and 3 and stores
                    // the opponent's captain and row index before UpdateAfter switches the view.
                    ButtonA.SetActionFunction( delegate {
                            if( !StdLeagueExhibition._select_target ) {
                                _button_front_mask2.SetActive( true );
                                _button_front_mask3.SetActive( true );
                                StdLeagueExhibition.SetLeagueSceneState( StdLeagueExhibition.SCENE_STATE.GAME_CONFIRM );
                                StdLeagueExhibition.SetLeagueSceneState2( StdLeagueExhibition.SCENE_STATE2.NONE );

                                _back_button.SetActionFunction( delegate {
                                        StdLeagueExhibition.SetLeagueSceneState( StdLeagueExhibition.SCENE_STATE.EXHIBITION_SELECT );
                                        StdLeagueExhibition.SetLeagueSceneState2( StdLeagueExhibition.SCENE_STATE2.EXHIBITION_SELECT_PHASE2 );
                                } );
                                this.target_captain_id = list_data._target_captain_id;
                                this.target_captain_pose = list_data._target_captain_pose;
                                this.target_captain_costume = list_data._target_captain_costume;
                                StdLeagueExhibition._select_target = true;
                                StdLeagueExhibition._select_exhibition_match_target = use_idx2;
                            }
                        });

                    _exhibition_scroll_list.AddNum( _exhibition_obj_list[idx2], -1, -1 );

                    idx2++;
                }

                ScrollControlListBar _exhibition_scroll_list_bar = _exhibition_scroll_list.GetBar();
                if( _exhibition_scroll_list_bar != null ) _exhibition_scroll_list_bar.SetScale();
                // Scrolls the list to the top after all rows have been added and the bar rescaled.
                _exhibition_scroll_list.SetPosY_fromRate( 0.0f, true, true );

                _exhibition_list_camera.ScrollStart();
            } else {
                GameObject owner_list = Common.GetFindGameObj_formPath( _exhibition_set, "right/OwnerList" );
                GameObject _if_no_match = Common.GetFindGameObj_formPath( _exhibition_set, "right/_if_no_match" );
                owner_list.SetActive( false );
                _if_no_match.SetActive( true );
            }

            _motivation_button.SetActive( true );
            _token_button.SetActive( true );

            // The opponent list uses the default footer, unlike the menu footer on the symbol
            // list.
            _footer_bar.setFooterType( Footer.TYPE.DEFAULT );
            _footer_bar.Init( Footer.TYPE.DEFAULT );
            _footer_bar.gameObject.SetActive( true );
            _menu_button.SetActive( true );

            SetInformationText( "対戦相手を選択してください" );

            _exhibition_set.SetActive( true );
        }

        /// <summary>
        /// Shows the confirmation panel and works out the captain position before passing it to
        /// LeagueExhibitionGameConfirm with the match target data. The back button clears the
        /// selection guard and returns to EXHIBITION_TOP, which reuses the stored opponent list.
        /// </summary>
        public void SetGameConfirmWindow()
        {
            InactiveSceneStateView();
            _exhibition_select.SetActive( false );
            _exhibition_set.SetActive( false );
            _game_confirm_set.SetActive( true );
            _captain_effect_set.SetActive( false );

            _token_button.SetActive( true );

            _footer_bar.setFooterType( Footer.TYPE.DEFAULT );
            _footer_bar.Init( Footer.TYPE.DEFAULT );
            _footer_bar.gameObject.SetActive( true );

            SetInformationText( "キャプテンにしたい選手をタップしてください", -1.53f, 0f );

            ExhibitionMatchingData target_data = StdLeagueExhibition.GetExhibitionMatchingTargetData();

            // The boost data is expected as "man_id,boost_flg". For example, "12,1" looks for a
            // starter owned by the current user whose _man_id is 12. Any other part count leaves
            // captain_pos at -1, and int.Parse throws on a non-numeric part.
            string leader_data = League.StdLeague.GetBoostCharaFlg();

            int captain_pos = -1;
            if( _captain_idx == -1 ) {
                if( leader_data != string.Empty )
                {
                    List<string> words = Common.SplitText( leader_data, "," );
                    if( words.Count == 2 )
                    {
                        Dictionary<string,int> boost_chara_data = new Dictionary<string, int>() {
                            {"man_id", int.Parse( words[0] ) },
                            {"boost_flg", int.Parse( words[1] ) } };

                        Deck2.DeckData member_list = GetDeckData();
                        StdChara.CharaDataEx[] data_ary = new StdChara.CharaDataEx[member_list._member_list.Count];
                        for( int i=0; i<data_ary.Length; i++ ) {
                            data_ary[i] = GameMgr.GetInstance().GetCharaData( member_list._member_list[i] );
                        }

                        for( int i=0; i<data_ary.Length; i++ ) {
                            StdChara.CharaDataEx ch_data = data_ary[i];
                            // Every matching starter overwrites the result, so the last match in
                            // member order becomes the captain. Once set, _captain_idx is reused
                            // on later calls instead of searching again.
                            if( ch_data._user_id == UserData.GetUserId() &&
                                ch_data._man_id == boost_chara_data["man_id"] ) {
                                captain_pos = i;
                                _captain_idx = captain_pos;
                            }
                        }
                    }
                }
            } else {
                captain_pos = _captain_idx;
            }


            _back_button.SetActionFunction( delegate {
                    StdLeagueExhibition._select_target = false;
                    StdLeagueExhibition.SetLeagueSceneState( StdLeagueExhibition.SCENE_STATE.EXHIBITION_TOP );
                    StdLeagueExhibition.SetLeagueSceneState2( StdLeagueExhibition.SCENE_STATE2.NONE );
                } );

            LeagueExhibitionGameConfirm script = _game_confirm_set.GetComponent<LeagueExhibitionGameConfirm>();
            script.SetGameData( target_data, captain_pos );
        }

        /// <summary>
        /// Activates the play-mode panel and lets its script set the current play mode.
        /// </summary>
        private void SetGamePlayModeWindow()
        {
            _game_play_mode_set.SetActive( true );
            LeagueExhibitionGamePlayMode TGP = _game_play_mode_set.GetComponent<LeagueExhibitionGamePlayMode>();
            TGP.SetGamePlayMode();
        }

        private void SetCaptainEffectWindow()
        {
            _captain_effect_set.SetActive( true );

            LeagueExhibitionCaptainEffect script_captain_effect =
                _captain_effect_set.GetComponent<LeagueExhibitionCaptainEffect>();
            // The effect runs as a coroutine started on this manager, so it continues only while
            // this object is active.
            StartCoroutine( script_captain_effect.UpdateCaptainEffect( _captain_chara_data ) );
        }

        //トークンボタンウィンドウ
        private void SetTokenWindow()
        {
            // Called every frame from UpdateBefore, so the token count follows changes made
            // elsewhere.
            _token_button.GetComponent<NumberDisp>().updateDisp();
        }

        public void SetTokenNum()
        {
        }

        /// <summary>
        /// Only the text reaches the footer; the position arguments are not used by this method.
        /// </summary>
        private void SetInformationText( string a_information_text, float a_information_x = 0.0f, float a_information_y = 0.0f )
        {
            _footer_bar.SetMessageText( a_information_text );
        }

        //手数ボタンウィンドウ
        private void SetMotivationWindow()
        {
            // Init must run before the account data is set. The second value passed is -1.
            _motivation_button.GetComponent<MotivationManager>().Init();
            _motivation_button.GetComponent<MotivationManager>().SetAccountItemData( GameMgr.GetInstance().GetVirtualCurrancySum(), -1 );
        }
    };
}
