/*
 * Runs the half-time lineup edit screen of a league match. InitScene starts a coroutine that
 * fetches half-time data. onGetPHPResponse then builds the starter list (_league_deck_data) and
 * bench list (_league_bench_data) from the play data's player_ary, and GetData/SetData queue the
 * character and sound loads that IsStartSceneOK waits on. StartScene calls InitSelectDeckData,
 * which fills the formation and bench components, applies stamina, replays exchanges already
 * recorded in the play data and snapshots both lists for reset. Drag swaps pass through
 * SwapDeckChara, which spends the change count and hands a command to _undoRedoMgr;
 * ExeSwapDeckChara and the reset methods change the lists and the UI. StartEndScene uploads the
 * final lineup, and IsEndSceneOK waits on the shared _isLoadEnd flag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameLib;
using LitJson;

namespace Team
{
    public class HarfTimeEditManager : CommonManager
    {
        /// <summary>
        /// Tag for the background assets loaded in SetData. IsStartSceneOK waits for this group to
        /// finish, and DestoryScene releases it by the same tag.
        /// </summary>
        private const string ASSET_LOAD_KEY = "HarfTimeEditManager";
        /// <summary>
        /// Sound effects loaded in SetData and unloaded in DestoryScene. SetRecoveryEffect plays
        /// se_0100 by name, so that entry must stay in this list.
        /// </summary>
        private readonly string[] _load_se = new string[]{
            "se_0008",  // スワイプ音
            "se_0009",  // 変更音
            "se_0100",  // チーム編成スタンバイ音
        };
        [SerializeField]
        private ButtonAction _btn_auto;
        [SerializeField]
        private ButtonAction _btn_next;
        [SerializeField]
        private ButtonAction _btnDetailBack;
        [SerializeField]
        private ButtonAction _btnStamina;
        [SerializeField]
        private GameObject _staminaFull;
        [SerializeField]
        private GameObject _formation_pos_root;
        [SerializeField]
        private NextGameWindow _next_game_window_obj;
        [SerializeField]
        private GameObject _condition_obj;
        [SerializeField]
        private GameObject _selected_chara_info;
        [SerializeField]
        private GameObject _right;
        [SerializeField]
        private GameObject _rightDetail;
        [SerializeField]
        private GameObject _textNaviObj; // 編集画面
        [SerializeField]
        private GameObject _textDetailNaviObj; // 詳細画面
        [SerializeField]
        private GameObject _recoverEffectObj; // 回復エフェクト（発光）
        [SerializeField]
        private NumberDisp _numberDispHeart; // ハートのNumObj
        [SerializeField]
        private GameObject _charaDetailWindow;

        [SerializeField]
        private GameObject _scoreObj;

        /// <summary>
        /// Only element 0 is ever read. InitSelectDeckData overwrites it with the "4-4-2" child of
        /// a freshly instantiated formation prefab, and every later lookup of TeamStartingMember
        /// goes through that element.
        /// </summary>
        [SerializeField] List<GameObject> _starting_member;
        // フォーメーション情報
        private GameObject _formation_obj;

        [SerializeField]
        List<GameObject> _bench_member;
        [SerializeField]
        GameObject _bench_chara_info;
        [SerializeField]
        GameObject _bench_chara_icon;

        /// <summary>
        /// Formation master data keyed by formation id. It is indexed with _formation_id, so a
        /// server id that has no entry makes InitSelectDeckData and GetFormationData throw.
        /// </summary>
        private Dictionary<int, FormationMasterData.NODE> _formation_data_list;

        [SerializeField]
        private ScrollControl _scroll;
        [SerializeField]
        private ScrollControlList _list;
        [SerializeField]
        private GameObject _list_one;
        [SerializeField]
        private ScrollControlListCamera _list_camera;
        private List<GameObject> _scroll_list_obj;
        /// デッキ編成一手戻る進む
        [SerializeField]
        private GameObject _undoRedoObj;
        [SerializeField]
        private ButtonAction _btnUndo;
        [SerializeField]
        private ButtonAction _btnRedo;
        [SerializeField]
        private GameObject _cannotChangeObj;
        [SerializeField]
        private TextUnit _changeCntText;
        [SerializeField]
        private ButtonAction _btnReset;
        [SerializeField]
        private ButtonAction _btnDetail;
        [SerializeField]
        private GameObject _specialNumObj;

        /// <summary>
        /// Fixed deck number passed to GetDeckData in GetData. Its member and bench ids only drive
        /// asset loading and SetSelectDeckNum.
        /// </summary>
        private int _deck_id = 1;
        /// <summary>
        /// Defaults to 1 and is replaced by select_formation_id when the response has
        /// league_game_data.
        /// </summary>
        private int _formation_id = 1;
        /// <summary>
        /// Local user's deck. Its member and bench id lists are merged in SetData to decide which
        /// characters to load.
        /// </summary>
        private Deck2.DeckData _user_deck_data;
        private List<int> _deck_bench_List;
        /// <summary>
        /// Selected slot index, or -1 for no selection. Whether it points into the starters or the
        /// bench depends on _select_deck_type.
        /// </summary>
        private int _select_deck_num = -1;
        /// <summary>
        /// Starters in formation slot order. Swaps, the auto lineup and the reset methods reorder
        /// it, and UpdateDeckData sends it to the server in this order.
        /// </summary>
        private List<StdChara.CharaDataEx> _league_deck_data;
        /// <summary>
        /// Filled in step with _league_bench_data while the response is parsed, holding the
        /// chara_data entry at the bench player's index.
        /// </summary>
        private List<StdChara.CharaDataEx> _init_bench_data;
        /// <summary>
        /// Bench characters in bench slot order. Slots line up with the HarfTimeBenchMember and
        /// HarfTimeBenchDetail components.
        /// </summary>
        private List<StdChara.CharaDataEx> _league_bench_data;
        /// <summary>
        /// Each starter's _affiliation_position_index as loaded, reversed into the same order as
        /// _league_deck_data. The reset paths write these values back slot by slot, so its length
        /// must cover the starter list.
        /// </summary>
        private List<int> _league_affilliation_list;
        /// <summary>
        /// Parsed from the server's league man id. Supplies league id, league type and division to
        /// IsEventEnable and SetEventPointNum.
        /// </summary>
        private LeagueManIdStruct _leagueManIdSt;
        private Dictionary<string, object> _leagueBaseData;
        /// <summary>
        /// Character owned by another user, found by CheckRentalCharaData. SetData loads its icon
        /// and model on their own because it is not in the local deck.
        /// </summary>
        private StdChara.CharaDataEx _rentalCharaData;
        /// <summary>
        /// Entries keyed 0, 1, 2… in the order found, each holding a "man_id" global id string and
        /// a "stamina_max" int. GetMaxStamina searches these first, then the bench table below.
        /// </summary>
        private Dictionary<int, Dictionary<string, object>> _league_deck_stamina_ary = new Dictionary<int, Dictionary<string, object>>();
        private Dictionary<int, Dictionary<string, object>> _league_bench_stamina_ary = new Dictionary<int, Dictionary<string, object>>();
        /// <summary>
        /// One LeagueGame2.Chara per player_ary entry. Stamina recovery replaces the matching entry
        /// through SetLeagueGameCharaData, and GetCharaDataFromPlayData reads from it.
        /// </summary>
        private List<LeagueGame2.Chara> _leagueGameCharaList = new List<LeagueGame2.Chara>();
        private Dictionary<string, int> _rentalData = new Dictionary<string, int>();
        private bool _auto_change_flg;
        /// <summary>
        /// Starts at 3. CreateLeagueDeckData lowers it once for each exchange already in the play
        /// data, so it becomes the count of changes left this half. Resets restore _changeDeckCnt
        /// to this value.
        /// </summary>
        private int _changeDeckCntMax = 3;

        private SELECT_DECK_TYPE _select_deck_type;
        private EDIT_TYPE _editType;
        
        /// <summary>
        /// Play data parsed from JSON. It holds player_ary and the scores. UpdateLeagueCharaStamina
        /// writes new stamina values into its player dictionaries and returns it.
        /// </summary>
        private IDictionary _machingObj;
        /// <summary>
        /// Snapshot of both lists taken once during InitSelectDeckData. ExeResetDeckData restores
        /// from it. The lists are copies, but the CharaDataEx objects inside are shared with the
        /// live lists.
        /// </summary>
        private CopyData _copyData;
        /// <summary>
        /// Global ids of bench characters that CreateLeagueDeckData moved onto the field.
        /// SwapDeckChara lets a character in the bench component's list take part in a
        /// starter/bench move only if its id is here.
        /// </summary>
        private List<string> _changedGrobalManIdList = new List<string>();
        /// <summary>
        /// Global man id to affiliation position index. When characters replace each other, the
        /// incoming one is given the index of the one it replaced.
        /// </summary>
        private Dictionary<string, int> _charaAffiliationIndexList = new Dictionary<string, int>();

        /// <summary>
        /// Holds swap and reset commands. Its CanUndoChange/CanRedoChange events, hooked in
        /// InitSelectDeckData, show or hide the undo and redo buttons.
        /// </summary>
        private UndoRedoManager _undoRedoMgr = new UndoRedoManager();
        private bool _isDrag;
        /// <summary>
        /// _swap_num and _swap_bench_flg describe the drag source slot. Other components set them
        /// through SetSwapDeckNum/SetSwapBenchFlg before calling SwapDeckChara.
        /// </summary>
        private HarfTimeCharaUnit _swap_chara_unit;
        private int _swap_num;
        private bool _swap_bench_flg;
        /// <summary>
        /// Changes left. SetChangeCnt clamps it at 0, and SwapDeckChara refuses every move once it
        /// reaches 0.
        /// </summary>
        private int _changeDeckCnt;
        private StaminaConfirmWindow _confirmStamina;
        /// <summary>
        /// While true, UpdateAfter polls the recovery animation each frame until it has played out.
        /// </summary>
        private bool _recoveryEffectFlg;
        /// <summary>
        /// Set by the shop jump path. When true, StartEndScene skips the lineup upload and reports
        /// the end as ready at once.
        /// </summary>
        private bool _isJumpShop;
        /// <summary>
        /// Completion flag shared by both scene phases: set after the first response is processed,
        /// cleared by StartEndScene, set again when the upload finishes. IsStartSceneOK and
        /// IsEndSceneOK both read it.
        /// </summary>
        private bool _isLoadEnd;
        /// <summary>
        /// True while UpdateDeckData runs, so a repeat StartEndScene does not start a second
        /// upload.
        /// </summary>
        private bool _isLoading;
        private TeamBtlDataI _team_btl_data_i;
        private TeamBtlDataW _team_btl_data_w;
        private List<TeamBtlDataI> _team_btl_data_i_list = new List<TeamBtlDataI>();
        private List<TeamBtlDataW> _team_btl_data_w_list = new List<TeamBtlDataW>();

        /// <summary>
        /// Null until a response containing team_btl_data_i has been processed.
        /// tmp_UpdateTeamBtlPointTotal relies on that null check.
        /// </summary>
        public TeamBtlDataI GetTeamBtlDataI()
        {
            return _team_btl_data_i;
        }

        public TeamBtlDataW GetTeamBtlDataW()
        {
            return _team_btl_data_w;
        }

        public LeagueManIdStruct GetLeagueManIdStruct()
        {
            return _leagueManIdSt;
        }

        //-------------------------------------------------------
        // CommonManagerの処理
        //-------------------------------------------------------
        // シーン開始時
        public override void InitScene()
        {
            // The heart display's plus button loses its ButtonScene component and gets
            // HalfTimeJumpShop instead. Both flags are reset before the fetch starts.
            GameObject number_disp_heart = Common.GetFindGameObj_formPath(_numberDispHeart.gameObject,"btn_plus_circle");
            Destroy(number_disp_heart.GetComponent<ButtonScene>());
            number_disp_heart.gameObject.AddComponent<HalfTimeJumpShop>();
            _isJumpShop = false;
            _isLoadEnd = false;
            // Started by method name, so renaming GetHarfTimeData would break this call without a
            // compile error.
            StartCoroutine("GetHarfTimeData");
        }

        // Updateの後に常に尾呼ばれる処理
        public override void UpdateAfter()
        {
            // 回復演出中なら処理
            if (_recoveryEffectFlg)
            {
                // Turns the effect off once the animator reports it has finished, and clears the
                // flag.
                UpdateRecoveryEffect();
            }
        }

        /// <summary>
        /// Wires the buttons, records tutorial tracking events, and builds the edit UI.
        /// InitSelectDeckData reads the lists built by onGetPHPResponse and the formation table
        /// from GetData, so those must already exist here.
        /// </summary>
        public override void StartScene()
        {
            SetupBG();

            if (_btn_auto != null)
            {
                _btn_auto.SetActionFunction(() => {
                    ExeAutoDeck();
                });
            }

            bool is_scene_have_tutorial = SceneTutorialManager.GetInstance().IsSceneHaveTutorial;
            if( is_scene_have_tutorial ) {
                AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_VEV,"minor_league_game_end_first_half",1);
            }
            if (_btn_next != null)
            {
                _btn_next.SetActionFunction(() => {
                    bool is_tutorial = SceneTutorialManager.GetInstance().IsSceneHaveTutorial;
                    if (is_tutorial) {
                        AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_VEV, "minor_league_game_second_half_btn_click", 1);
                    }
					// The next button leaves for the league_game2 scene through FadeManager.
					// Leaving runs StartEndScene, which uploads the lineup.
					FadeManager.Instance.LoadLevel( "league_game2" , 0.2f , -0.2f );
                });
            }

            // _rightDetail is switched on here and back off near the end of InitSelectDeckData, so
            // the screen ends with only _right visible.
            _right.SetActive(true);
            _rightDetail.SetActive(true);

            InitSelectDeckData();
        }

        // StartSceneの読み込みが終わったかどうか
        public override bool IsStartSceneOK()
        {
            // Returns true only when every load is finished: audio, character icons, character
            // models, DataLoaderMgr, the asset groups for this screen and for "CharaListManager",
            // and the server response (_isLoadEnd). Any one still pending gives false for that
            // frame.
            if (!AudioManager.GetInstance().IsLoadingEnd()) { return false; }
            if (GameMgr.GetInstance().IsLoading_CharaIcon()) { return false; }
            if (GameMgr.GetInstance().IsLoading_Chara()) { return false; }
            DataLoaderMgr loader = DataLoaderMgr.GetInstance();
            GameAssetMgr game_asset_mgr = GameAssetMgr.GetInstance();
            // Despite the variable names, true here means the group has finished loading.
            bool other_loading = game_asset_mgr.IsEndLoadAsset( ASSET_LOAD_KEY );
            bool common_loading = game_asset_mgr.IsEndLoadAsset("CharaListManager");    //common.
            if (loader.isLoadingEnd() && _isLoadEnd && other_loading && common_loading)
            {
                return true;
            }
            return false;
        }

        // StartからUpdateに処理が移る時
        public override void StartEndScene()
        {
            // On the way to the shop nothing is uploaded, and the end phase is marked complete at
            // once.
            if (_isJumpShop) { _isLoadEnd = true; return; }
            _isLoadEnd = false;
            // Clearing _isLoadEnd first makes IsEndSceneOK wait until UpdateDeckData sets it again
            // after the server replies.
            if(!_isLoading)StartCoroutine("UpdateDeckData");
        }

        // EndSceneが終了したか
        public override bool IsEndSceneOK()
        {
            // True once _isLoadEnd is set, which after StartEndScene means the lineup upload
            // finished or was skipped for the shop.
            if (_isLoadEnd)
            {
                return true;
            }
            return false;
        }

        // シーン終了
        public override void DestoryScene()
        {
            // Unloads the same sound list that SetData loaded, then releases characters and every
            // asset tagged with ASSET_LOAD_KEY.
            foreach (string se_name in _load_se)
			{
				AudioManager.UnloadSe( se_name );
			}

            GameMgr.GetInstance().ReleaseChara();       // キャラデータを開放
            GameAssetMgr game_asset_mgr = GameAssetMgr.GetInstance();
            game_asset_mgr.ReleaseAsset( ASSET_LOAD_KEY , false );  // タグでの開放
        }

        //-------------------------------------------------------
        // 初回画面読み込み処理
        //-------------------------------------------------------
        // データ取得
        public void GetData()
        {
            // Reads the local deck and the formation table, then goes straight to SetData. It runs
            // from onGetPHPResponse, after the league lists are built.
            _user_deck_data = GameMgr.GetInstance().GetDeckData(_deck_id);
            _deck_bench_List = _user_deck_data._bench_list;
            _formation_data_list = GameMgr.GetInstance().GetFormationDataAry();
            // 表示
            SetData();
        }

        // 画面表示用の付加情報を作成
        public void SetData()
        {
            // リソースの読み込み
            LoadBGAsset(ASSET_LOAD_KEY);

            // Starts every load that IsStartSceneOK later polls: background assets, character
            // icons, character models, the rental character and the sound effects.
            GameLib.GameMgr.GetInstance().StartLoad_CharaIcon();

            // 表示するキャラを読み込む
            List<int> chara_load_list = new List<int>();
            // Member ids come first, then bench ids. Empty slots are -1 and are filtered out
            // below.
            for (int idx = 0; idx < _user_deck_data._member_list.Count; idx ++ ) {
                chara_load_list.Add( _user_deck_data._member_list[idx] );
            }
            for (int idx = 0; idx < _deck_bench_List.Count; idx++) {
                chara_load_list.Add(_deck_bench_List[idx]);
            }
            // The array is sized for every entry, including the -1 slots, and filled from the
            // front. Example: members [5,-1,7] and bench [9] give a list of 4, an array of length
            // 4 holding 5, 7, 9, and a last element left at its default 0.
            int[] load_chara_id_ary = new int[chara_load_list.Count];
            int chara_cnt = 0;
            for (int idx = 0; idx < chara_load_list.Count; idx ++ ) {
                if(chara_load_list[idx] != -1)
                {
                    load_chara_id_ary[chara_cnt] = chara_load_list[idx];
                    chara_cnt += 1;
                }
            }

            // Tagged "CharaListManager", the same group IsStartSceneOK waits on.
            GameLib.GameMgr.GetInstance().StartLoad_Chara("CharaListManager", load_chara_id_ary, false);

            // The rental character belongs to another user and is not in the local deck, so its
            // icon and model are requested here by its own id, pose and costume.
            if (_rentalCharaData != null)
            {
                GameAssetMgr.GetInstance().StartLoadAsset_CharaIcon(this, _rentalCharaData._chara_id, _rentalCharaData._pose, _rentalCharaData._costume, ASSET_LOAD_KEY);
                GameMgr.GetInstance().StartLoad_Chara("CharaListManager", _rentalCharaData._chara_id, 0, 0);
            }

			foreach (string se_name in _load_se)
			{
				AudioManager.LoadSe( se_name );
			}
		}

        #region 初期情報取得
        /// <summary>
        /// Posts one request with an empty query and checks for completion once per frame (yield
        /// return 0). It passes the response dictionary to onGetPHPResponse, which may receive
        /// null.
        /// </summary>
        private IEnumerator GetHarfTimeData()
        {
            HttpLoader _http_loader = new HttpLoader();
            Dictionary<string, object> query1 = new Dictionary<string, object>();
            _http_loader.Startup();
            _http_loader.AddRequest("php1", Common.GetWebServerURL("web/deck/get_leage_harftime_data.php"), query1, HttpRequest2.SIMPLE_MODE.NONE, true);
            _http_loader.StartRequest();
            while (!_http_loader.IsCmpAll())
            {
                yield return 0;
            }

            Dictionary<string, object> ret_data = _http_loader.GetResponceData("php1");
            onGetPHPResponse(ret_data);
        }
        #endregion

        /// <summary>
        /// PHPレスポンス処理
        /// </summary>
        private void onGetPHPResponse(Dictionary<string, object> ret_data)
        {
            // Every list is recreated on each call, so a repeat response rebuilds the lineup
            // instead of appending to it.
            _league_deck_data = new List<StdChara.CharaDataEx>();
            _league_bench_data = new List<StdChara.CharaDataEx>();
            _init_bench_data = new List<StdChara.CharaDataEx>();
            _league_affilliation_list = new List<int>();
            _leagueManIdSt = new LeagueManIdStruct();
            League2GameData league2_game_data = new League2GameData();
            List<StdChara.CharaDataEx> chara_data = new List<StdChara.CharaDataEx>();

            // リーグゲームデータ取得
            if (ret_data != null)
            {
                // league_game_data supplies the league ids, the play data JSON and the formation
                // id. If the play data string is empty, _machingObj keeps its earlier value, null
                // on first load.
                if (ret_data.ContainsKey("league_game_data"))
                {
                    league2_game_data.SetData_fromMetaObj((IDictionary<string, object>)ret_data["league_game_data"]);
                    _leagueManIdSt.SetData_fromLeagueManId(league2_game_data._league_man_id);
                    string play_data_str = league2_game_data._play_data_str;
                    if(!string.IsNullOrEmpty(play_data_str))_machingObj = Common.JsonData2DictionaryEx(JsonMapper.ToObject(play_data_str));
                    _formation_id = league2_game_data._select_formation_id;
                }

                // Team battle data is optional. Without it the getters return null and
                // tmp_UpdateTeamBtlPointTotal hides its total.
                if (ret_data.ContainsKey("team_btl_data_w"))
                {
                    _team_btl_data_w = new TeamBtlDataW();
                    _team_btl_data_w.SetData_fromMetaObj((IDictionary<string, object>)ret_data["team_btl_data_w"]);
                }
                if (ret_data.ContainsKey("team_btl_data_i"))
                {
                    _team_btl_data_i = new TeamBtlDataI();
                    _team_btl_data_i.SetData_fromMetaObj((IDictionary<string, object>)ret_data["team_btl_data_i"]);
                }

                // Builds chara_data in the enumeration order of chara_data_ary. Null values are
                // kept as null entries so that later positions still line up with the indexes
                // taken from member_index.
                if (ret_data.ContainsKey("chara_data_ary"))
                {
                    // 取得したデータからキャラデータを作成する
                    IDictionary<string, object> oIDictionary = ret_data["chara_data_ary"] as IDictionary<string, object>;
                    foreach (KeyValuePair<string, object> oKeyValue in oIDictionary)
                    {
                        StdChara.CharaDataEx data = null;
                        if (oKeyValue.Value != null)
                        {
                            data = new StdChara.CharaDataEx((Dictionary<string, object>)oKeyValue.Value, true);
                        }
                        chara_data.Add(data);
                    }
                }

                // Read with the indexer, so a response that has other keys but no rental_data
                // throws KeyNotFoundException here.
                Dictionary<string, object> rentalDataObj= (Dictionary<string, object>)ret_data["rental_data"];
                int member_index = -1;
                int man_id = -1;
                int league_chara_index = -1;
                int index = -1;
                StdChara.CharaDataEx data1;
                StdChara.CharaDataEx data2;

                // _machingObj is typed as non-generic IDictionary. The as-cast yields null when
                // the parsed object does not implement the generic interface, and that null skips
                // the score and player handling.
                IDictionary<string, object> maching_data = (object)_machingObj as IDictionary<string, object>;

                // The code from here on reads _machingObj as set from play_data. If it is null,
                // the score and player lists are skipped.
                if (maching_data != null) SetScore(maching_data);

                // Every player is added to _leagueGameCharaList first, whether starter or bench.
                if (maching_data != null && maching_data.ContainsKey("player_ary"))
                {
                    Dictionary<string, object> player_ary = (Dictionary<string, object>)maching_data["player_ary"];
                    // リーグゲームキャラデータ
                    foreach (string key in player_ary.Keys)
                    {
                        Dictionary<string, object> player = player_ary[key] as Dictionary<string, object>;
                        LeagueGame2.Chara leagueGame_chara = new LeagueGame2.Chara();
                        leagueGame_chara.SetData_fromMetaObj(player);
                        _leagueGameCharaList.Add(leagueGame_chara);

                        // member_index and man_id are declared outside the loop, so a player
                        // missing either key reuses the value from the previous player.
                        if (player.ContainsKey("member_index"))
                        {
                            member_index = (int)player["member_index"];
                        }
                        if (player.ContainsKey("man_id"))
                        {
                            man_id = (int)player["man_id"];
                        }

                        // Starters (member_index 0–10) are mirrored into chara_data: member_index
                        // 0 reads chara_data[10] and member_index 10 reads chara_data[0]. Bench
                        // players (above 10) read chara_data[member_index] directly.
                        league_chara_index = member_index;
                        //スタメンのみ、表示順序の調整
                        if (member_index <= 10)
                        {
                            league_chara_index = 10 - member_index;
                        }

                        // Starters also record their affiliation index so the reset paths can
                        // restore it by slot.
                        if (member_index <= 10)
                        {
                            data1 = chara_data[league_chara_index];
                            _league_deck_data.Add(data1);
                            _league_affilliation_list.Add(data1._affiliation_position_index);
                        }
                        else
                        {
                            // A bench character owned by another user has both affiliation fields
                            // cleared to -1 and becomes _rentalCharaData.
                            data2 = chara_data[league_chara_index];
                            bool exist_rental_data = CheckRentalCharaData(chara_data[league_chara_index]);
                            if (exist_rental_data)
                            {
                                // レンタルキャラ
                                data1 = chara_data[league_chara_index];
                                data1._affiliation_position = -1;
                                data1._affiliation_position_index = -1;
                                _rentalCharaData = data1;
                            }
                            else
                            {
                                data1 = chara_data[member_index];
                            }
                            _league_bench_data.Add(data1);
                            _init_bench_data.Add(data2);
                        }
                    }
                    // Undoes the mirroring above. If players arrive with member_index 0..10, the
                    // list is built as chara_data[10]…chara_data[0] and reversed to
                    // chara_data[0]…chara_data[10], so slot i holds chara_data[i].
                    _league_deck_data.Reverse();
                    _league_affilliation_list.Reverse();
                }
            }

            // レンタルデータ取得
            int rentalCharaIdx = 1;
            // A starter owned by another user takes precedence: the first one found replaces any
            // rental found on the bench.
            foreach (StdChara.CharaDataEx data in _league_deck_data)
            {
                bool flag = CheckRentalCharaData(data);
                if (flag)
                {
                    _rentalCharaData = data;
                    break;
                }
                rentalCharaIdx++;
            }

            // Marks the response as processed before GetData starts the asset loads.
            // IsStartSceneOK still waits for those loads itself.
            _isLoadEnd = true;

            GetData();
        }
        #region スコア
        /// <summary>
        /// A missing score key leaves that side's text empty. Both text objects must exist under
        /// _scoreObj, or GetComponent is called on null.
        /// </summary>
        private void SetScore(IDictionary<string, object> maching_data)
        {
            string score_1p = string.Empty;
            string score_2p = string.Empty;
            if (maching_data.ContainsKey("score_1p"))
            {
                score_1p = maching_data["score_1p"].ToString();
            }
            if (maching_data.ContainsKey("score_2p"))
            {
                score_2p = maching_data["score_2p"].ToString();
            }
            TextUnit txt_1p = Common.GetFindGameObj_formPath(_scoreObj, "_dytext_player_score").GetComponent<TextUnit>();
            TextUnit txt_2p = Common.GetFindGameObj_formPath(_scoreObj, "_dytext_rival_score").GetComponent<TextUnit>();
            txt_1p.SetText2(score_1p,0,false);
            txt_2p.SetText2(score_2p,0,false);
        }
        #endregion

        #region デッキ更新
        /// <summary>
        /// Sends the current lineup as two comma-joined lists of global man ids, starters in slot
        /// order and bench in slot order, e.g. "a,b,c". The reply body is not read; only completion
        /// matters.
        /// </summary>
        private IEnumerator UpdateDeckData()
        {
            _isLoading = true;
            List<string> deck_ids = new List<string>();
            int cnt = 0;
            string val = string.Empty;
            foreach (StdChara.CharaDataEx league_data in _league_deck_data)
            {
                val = league_data.GetGlobalManId();
                deck_ids.Add(val);
                cnt++;
            }
            val = string.Empty;
            List<string> bench_ids = new List<string>();
            cnt = 0;
            foreach (StdChara.CharaDataEx bench_data in _league_bench_data)
            {
                val = bench_data.GetGlobalManId();
                bench_ids.Add(val);
                cnt++;
            }
            // tutorial_flg is added only during the tutorial. Otherwise the key is absent.
            Dictionary<string, object> query = new Dictionary<string, object>();
            bool is_scene_have_tutorial = SceneTutorialManager.GetInstance().IsSceneHaveTutorial;
            if (is_scene_have_tutorial){
                query["tutorial_flg"] = 1;
            }
            query["deck_man_id_ary"] = string.Join(",", deck_ids.ToArray());
            query["bench_man_id_ary"] = string.Join(",", bench_ids.ToArray());

            HttpLoader _http_loader = new HttpLoader();
            _http_loader.Startup();
            _http_loader.AddRequest("php1", Common.GetWebServerURL("web/deck/exe_update_deck_harftime.php"), query, HttpRequest2.SIMPLE_MODE.NONE, true);
            _http_loader.StartRequest();
            // Checks once per frame. _isLoadEnd is set only after the request completes, and
            // IsEndSceneOK waits on it.
            while (!_http_loader.IsCmpAll())
            {
                yield return 0;
            }
            _isLoadEnd = true;
            _isLoading = false;
        }
        #endregion

        #region 疑似マッチングデータ取得
        /// <summary>
        /// Returns the same object this class mutates, so callers see stamina changes written by
        /// UpdateLeagueCharaStamina.
        /// </summary>
        public IDictionary GetMachingData()
        {
            return _machingObj;
        }

        /// <summary>
        /// playerAryの順序再配置
        /// </summary>
        /// <param name="player_obj_ary"></param>
        /// <returns></returns>
        private Dictionary<string, object> PlayerArySortExcangeOrder(Dictionary<string, object> player_obj_ary)
        {
            // Copies the player dictionaries into a list, sorts it ascending by exchange_order,
            // and rekeys it "0", "1", ….
            Dictionary<string, object> return_obj = new Dictionary<string, object>();
            List<Dictionary<string, object>> player_list = new List<Dictionary<string, object>>();
            foreach (string key in player_obj_ary.Keys)
            {
                Dictionary<string, object> player_obj = player_obj_ary[key] as Dictionary<string, object>;
                player_list.Add(player_obj);
            }
            // Every player needs an int exchange_order, or the unboxing cast throws. Example:
            // orders 2, 0, 1 become keys "0", "1", "2" holding orders 0, 1, 2.
            player_list.Sort((Dictionary<string, object> a, Dictionary<string, object> b) =>
            {
                int result = -1;
                int a_index = (int)a["exchange_order"];
                int b_index = (int)b["exchange_order"];
                result = a_index - b_index;
                return result;
            });
            for (int cnt = 0; cnt < player_list.Count; cnt++)
            {
                return_obj.Add(cnt.ToString(), player_list[cnt]);
            }
            return return_obj;
        }

        /// <summary>
        /// リーグゲームデータからガチャデータで上書き処理
        /// </summary>
        private void CreateLeagueDeckData()
        {
            // Called only when _machingObj is non-null. Replays, in exchange_order, the
            // substitutions already stored in the play data, so both lists and the UI start from
            // the post-exchange lineup.
            IDictionary<string, object> maching_data = (object)_machingObj as IDictionary<string, object>;
            if (maching_data.ContainsKey("player_ary"))
            {
                // Sorting first makes several exchanges apply in the order they happened, since
                // later ones can depend on slots moved by earlier ones.
                Dictionary<string, object> player_ary = (Dictionary<string, object>)maching_data["player_ary"];
                // 表示順に並び替えてから取得する
                player_ary = PlayerArySortExcangeOrder(player_ary);

                foreach(string key in player_ary.Keys)
                {
                    //------------------------------
                    // マッチングデータ取得
                    //------------------------------
                    Dictionary<string, object> player = player_ary[key] as Dictionary<string, object>;
                    int member_index = -1;
                    string get_manid = null;
                    int exchange_field = -1;
                    int exchange_bench = -1;

                    // Only bench entries (member_index above 10) carry an exchange. A missing
                    // member_index stays -1 and is also skipped.
                    if (player.ContainsKey("member_index")) { member_index = (int)player["member_index"]; }
                    if (member_index <= 10){ continue; }

                    //交代キャラIDを取得
                    if (player.ContainsKey("exchange_chara_man_id"))
                    {
                        // Players with no exchange_chara_man_id, or an empty one, are skipped.
                        string manId = player["exchange_chara_man_id"].ToString();
                        if (string.IsNullOrEmpty(manId)) { continue; }
                        get_manid = manId;
                    }
                    if (string.IsNullOrEmpty(get_manid)) { continue; }

                    // exchange_field uses the same mirroring as the starter load: field 3 becomes
                    // slot 7 and field 10 becomes slot 0.
                    if (player.ContainsKey("exchange_field")) { exchange_field = (int)player["exchange_field"]; exchange_field = 10 - exchange_field; }
                    if (player.ContainsKey("exchange_bench")) { exchange_bench = (int)player["exchange_bench"]; }

                    //------------------------------
                    // マッチングデータベンチ用キャラ設定
                    //------------------------------
                    // キャラデータ取得
                    StdChara.CharaDataEx exchange_chara_data = null;
                    // The incoming character is looked up on the bench by the exchange global id.
                    foreach (StdChara.CharaDataEx chara_data in _league_bench_data)
                    {
                        if (chara_data.GetGlobalManId() == get_manid)
                        {
                            exchange_chara_data = chara_data;
                            break;
                        }
                    }

                    //------------------------------
                    // マッチングデータスタメン用　交代キャラ設定
                    //------------------------------
                    StdChara.CharaDataEx chara_data2 = null;
                    // get_manid is reused to hold this player's own global id, built from
                    // owner_user_id and man_id, which is then looked up among the starters.
                    if (player.ContainsKey("owner_user_id") && player.ContainsKey("man_id"))
                    {
                        get_manid = LeagueGame2.LeagueUtil.GetGlobalManId((int)player["owner_user_id"], (int)player["man_id"]);
                    }
                    foreach (StdChara.CharaDataEx chara_data in _league_deck_data)
                    {
                        if (chara_data.GetGlobalManId() == get_manid)
                        {
                            chara_data2 = chara_data;
                            break;
                        }
                    }

                    // Records the incoming character's id for the starter/bench checks in
                    // SwapDeckChara.
                    _changedGrobalManIdList.Add(exchange_chara_data.GetGlobalManId());

                    // The bench character takes the field slot, and the replaced starter takes the
                    // bench slot named by exchange_bench.
                    _league_deck_data[exchange_field] = exchange_chara_data;
                    _league_bench_data[exchange_bench] = chara_data2;

                    //AffiliationPosison次手
                    int league_chara_index = GetAffiliationPositionIndex(chara_data2.GetGlobalManId());

                    // The incoming character takes over the affiliation index stored for the
                    // character it replaced, or -1 when none is stored.
                    SetAffiliationPositionIndex(exchange_chara_data.GetGlobalManId(), league_chara_index);

                    //------------------------------
                    // 編成画面側処理
                    //------------------------------
                    //スタメン
                    GameObject starting_member_obj = _starting_member[0];
                    TeamStartingMember starting_member = starting_member_obj.GetComponent<TeamStartingMember>();
                    //ベンチ
                    HarfTimeBenchMember bench_chara_icon = _bench_chara_icon.GetComponent<HarfTimeBenchMember>();
                    HarfTimeBenchDetail bench_chara_window = _bench_chara_info.GetComponent<HarfTimeBenchDetail>();

                    starting_member.SetMemberDetailHarfTime(exchange_chara_data, exchange_field);
                    bench_chara_icon.SetMemberDetail(chara_data2, exchange_bench, true);
                    bench_chara_window.HideMemberDetail(exchange_bench);
                    // Each replayed exchange uses one of the 3 changes. Two recorded exchanges
                    // leave a maximum of 1.
                    _changeDeckCntMax--;
                }
            }
            // The snapshot is taken after the replay, so a reset returns to the post-exchange
            // lineup rather than the pre-match one.
            SetChangeCnt(_changeDeckCntMax);
            Dictionary<string, object> dic = new Dictionary<string, object>();
            List<StdChara.CharaDataEx> leagueDeckData = new List<StdChara.CharaDataEx>(_league_deck_data);
            List<StdChara.CharaDataEx> benchDeckData = new List<StdChara.CharaDataEx>(_league_bench_data);
            dic["league_deck_data"] = leagueDeckData;
            dic["league_bench_data"] = benchDeckData;
            _copyData = new CopyData(dic);
        }
        #endregion

        /// <summary>
        /// スタミナ設定処理
        /// </summary>
        public void SetLeagueCharaStamina()
        {
            // Copies stamina from the play data onto each starter and bench character, matched by
            // global id, and records stamina_max for GetMaxStamina. It then updates the
            // full-stamina button.
            IDictionary<string, object> maching_data = (object)_machingObj as IDictionary<string, object>;
            int s_cnt = 0;
            int b_cnt = 0;

            if (maching_data != null && maching_data.ContainsKey("player_ary"))
            {
                Dictionary<string, object> player_ary = (Dictionary<string, object>)maching_data["player_ary"];

                // InitSelectDeckData sets _starting_member[0] to the formation child before
                // calling this, so the object activated here is that child.
                GameObject go = _starting_member[0];
                go.SetActive(true);

                // Each list is matched against every player, which costs starters × players
                // comparisons.
                for (int idx = 0; idx < _league_deck_data.Count; idx++)
                {
                    foreach (string key in player_ary.Keys)
                    {
                        Dictionary<string, object> player = player_ary[key] as Dictionary<string, object>;
                        string gl_man_id = null;
                        if (player.ContainsKey("owner_user_id") && player.ContainsKey("man_id"))
                        {
                            gl_man_id = LeagueGame2.LeagueUtil.GetGlobalManId((int)player["owner_user_id"], (int)player["man_id"]);
                        }
                        // Players without owner_user_id or man_id leave gl_man_id null, and a null
                        // never equals a real global id.
                        if (_league_deck_data[idx].GetGlobalManId() == gl_man_id)
                        {
                            // Keys run 0, 1, 2… in match order and restart at 0 on each call,
                            // overwriting the entries from an earlier call.
                            if (player.ContainsKey("stamina_max"))
                            {
                                Dictionary<string, object> staminaDataObj = new Dictionary<string, object>();
                                staminaDataObj["man_id"] = gl_man_id;
                                staminaDataObj["stamina_max"] = (int)player["stamina_max"];
                                _league_deck_stamina_ary[s_cnt] = staminaDataObj;
                                s_cnt += 1;
                            }

                            // The inner loop stops at the first match only when it carries
                            // stamina. Without that key, scanning continues over the remaining
                            // players.
                            if (player.ContainsKey("stamina"))
                            {
                                _league_deck_data[idx]._stamina = (int)player["stamina"];
                                break;
                            }
                        }
                    }
                }

                // The bench pass mirrors the starter pass but writes to the bench table and
                // counter.
                for (int idx = 0; idx < _league_bench_data.Count; idx++)
                {
                    foreach (string key in player_ary.Keys)
                    {
                        Dictionary<string, object> player = player_ary[key] as Dictionary<string, object>;
                        string gl_man_id = null;
                        if (player.ContainsKey("owner_user_id") && player.ContainsKey("man_id"))
                        {
                            gl_man_id = LeagueGame2.LeagueUtil.GetGlobalManId((int)player["owner_user_id"], (int)player["man_id"]);
                        }
                        if (_league_bench_data[idx].GetGlobalManId() == gl_man_id)
                        {
                            if (player.ContainsKey("stamina_max"))
                            {
                                Dictionary<string, object> staminaDataObj = new Dictionary<string, object>();
                                staminaDataObj["man_id"] = gl_man_id;
                                staminaDataObj["stamina_max"] = (int)player["stamina_max"];
                                _league_bench_stamina_ary[b_cnt] = staminaDataObj;
                                b_cnt += 1;
                            }

                            if (player.ContainsKey("stamina"))
                            {
                                _league_bench_data[idx]._stamina = (int)player["stamina"];
                                break;
                            }
                        }
                    }
                }

            }
            // Runs even when there is no play data. With no stamina records, every maximum comes
            // back as -1.
            SetBtnStaminaFull();
        }

        /// <summary>
        /// Searches the starter stamina table, then the bench table, by global id. Returns -1 when
        /// neither has a stamina_max for that id.
        /// </summary>
        public int GetMaxStamina(string man_id, bool is_bench = false)
        {
            int maxStamina = -1;
            foreach (int key in _league_deck_stamina_ary.Keys)
            {
                Dictionary<string, object> stamina = _league_deck_stamina_ary[key];
                if (stamina.ContainsKey("man_id") && man_id == stamina["man_id"].ToString())
                {
                    if (stamina.ContainsKey("stamina_max"))
                    {
                        maxStamina = (int)stamina["stamina_max"];
                        break;
                    }
                }
            }
            // The bench table is searched only when the starter table has no answer, so a starter
            // entry wins for a duplicated id.
            if (maxStamina == -1)
            {
                foreach (int key in _league_bench_stamina_ary.Keys)
                {
                    Dictionary<string, object> stamina = _league_bench_stamina_ary[key];
                    if (stamina.ContainsKey("man_id") && man_id == stamina["man_id"].ToString())
                    {
                        if (stamina.ContainsKey("stamina_max"))
                        {
                            maxStamina = (int)stamina["stamina_max"];
                            break;
                        }
                    }
                }
            }
            return maxStamina;
        }

        /// <summary>
        /// スタミナ回復処理
        /// </summary>
        public IDictionary UpdateLeagueCharaStamina(float point)
        {
            // Adds point × stamina_max to each matched player's stamina, capped at stamina_max. It
            // writes the value into the play data, the matching LeagueGame2.Chara and the
            // CharaDataEx, and refreshes that slot.
            IDictionary<string, object> maching_data = (object)_machingObj as IDictionary<string, object>;
            if (maching_data != null && maching_data.ContainsKey("player_ary"))
            {
                Dictionary<string, object> player_ary = (Dictionary<string, object>)maching_data["player_ary"];

                GameObject go = _starting_member[0];
                TeamStartingMember sm = go.GetComponent<TeamStartingMember>();

                // The loop runs over players. Each player is checked against every starter and
                // then every bench character.
                foreach (string key in player_ary.Keys)
                {
                    Dictionary<string, object> player = player_ary[key] as Dictionary<string, object>;
                    string gl_man_id = null;
                    if (player.ContainsKey("owner_user_id") && player.ContainsKey("man_id"))
                    {
                        // Players lacking either id key keep a null gl_man_id and match nothing.
                        gl_man_id = LeagueGame2.LeagueUtil.GetGlobalManId((int)player["owner_user_id"], (int)player["man_id"]);
                    }
                    for (int idx = 0; idx < _league_deck_data.Count; idx++)
                    {
                        if (_league_deck_data[idx].GetGlobalManId() == gl_man_id)
                        {
                            int stamina_max = -1;
                            if (player.ContainsKey("stamina_max"))
                            {
                                stamina_max = (int)player["stamina_max"];
                            }
                            if (player.ContainsKey("stamina"))
                            {
                                // Example: stamina 30, stamina_max 100, point 0.5 gives 30 + 50 =
                                // 80. With point 1.0 it gives 130, which is capped to 100.
                                int stamina = (int)player["stamina"] + (int)(stamina_max * point);
                                if (stamina_max < stamina)
                                {
                                    stamina = stamina_max;
                                }
                                // Writing into the player dictionary changes _machingObj itself,
                                // which is also what this method returns.
                                player["stamina"] = stamina;

                                // A fresh LeagueGame2.Chara is built from the updated player and
                                // replaces the entry with the same man id in _leagueGameCharaList.
                                LeagueGame2.Chara lcs = new LeagueGame2.Chara();
                                lcs.SetData_fromMetaObj(player);
                                SetLeagueGameCharaData(lcs);

                                // The value is read back from the dictionary so the display and
                                // the play data hold the same number.
                                _league_deck_data[idx]._stamina = (int)player["stamina"];
                                sm.SetMemberDetailHarfTime(_league_deck_data[idx], idx);
                                break;
                            }
                        }
                    }

                    for (int idx = 0; idx < _league_bench_data.Count; idx++)
                    {
                        if (_league_bench_data[idx].GetGlobalManId() == gl_man_id)
                        {
                            int stamina_max = -1;
                            if (player.ContainsKey("stamina_max"))
                            {
                                stamina_max = (int)player["stamina_max"];
                            }
                            if (player.ContainsKey("stamina"))
                            {
                                // The bench pass uses the same formula and cap, but refreshes the
                                // bench icon instead of the formation slot.
                                int stamina = (int)player["stamina"] + (int)(stamina_max * point);
                                if (stamina_max < stamina)
                                {
                                    stamina = stamina_max;
                                }
                                player["stamina"] = stamina;

                                _league_bench_data[idx]._stamina = (int)player["stamina"];

                                LeagueGame2.Chara lcs = new LeagueGame2.Chara();
                                lcs.SetData_fromMetaObj(player);
                                SetLeagueGameCharaData(lcs);

                                HarfTimeBenchMember bm = _bench_chara_icon.GetComponent<HarfTimeBenchMember>();
                                bm.SetChangeMemberDetailIcon(_league_bench_data[idx], idx);
                                break;
                            }
                        }
                    }

                }
            }
            // Returns the play data object, changed or not, or null when there is none.
            return _machingObj;
        }

        /// <summary>
        /// 全員のスタミナ回復ボタン
        /// </summary>
        public void SetBtnStaminaFull()
        {
            // Switches to the full-stamina state only when every starter and every bench character
            // has _stamina at or above its maximum. An unknown maximum (-1) counts as full.
            bool isVisible = true;

            for (int idx = 0; idx < _league_deck_data.Count; idx++)
            {
                int maxStamina = GetMaxStamina(_league_deck_data[idx].GetGlobalManId());
                if (_league_deck_data[idx]._stamina < maxStamina)
                {
                    isVisible = false;
                    break;
                }
            }

            // The bench is checked only if all starters passed.
            if (isVisible)
            {
                for (int idx = 0; idx < _league_bench_data.Count; idx++)
                {
                    int maxStamina = GetMaxStamina(_league_bench_data[idx].GetGlobalManId(), true);
                    if (_league_bench_data[idx]._stamina < maxStamina)
                    {
                        isVisible = false;
                        break;
                    }
                }
            }

            // Only the full state is applied here. When someone is below maximum, the button is
            // left as it is.
            if (isVisible)
            {
                _btnStamina.SetVisible(false);
                _staminaFull.SetActive(true);
            }
        }

        /// <summary>
        /// スタメン、ベンチ用データ取得
        /// </summary>
        public void InitSelectDeckData()
        {
            // Builds the whole edit screen from the loaded lists, then wires buttons, the
            // undo/redo events and the stamina window. It needs _formation_data_list and both
            // league lists to be set already.
            _cannotChangeObj.SetActive(false);

            // The formation prefab is loaded from Resources and placed at _formation_pos_root. A
            // new instance is created on each call.
            _formation_obj = GameObject.Instantiate(Resources.Load("Prefabs/Team/formation")) as GameObject;
            _formation_obj.SetActive(true);
            _formation_obj.transform.position = _formation_pos_root.transform.position;

            // Indexing throws if the server's formation id has no master entry.
            FormationMasterData.NODE current_formation = _formation_data_list[_formation_id];
            string formation_name = current_formation._type.ToString();
            // The child named "4-4-2" becomes _starting_member[0]. It is deactivated here and
            // reactivated by SetLeagueCharaStamina.
            GameObject _formation_4_4_2 = _formation_obj.transform.FindChild("4-4-2").gameObject;
            _formation_4_4_2.SetActive(false);
            _starting_member[0] = _formation_4_4_2;

            // Stamina has to be on the characters before the starting member and bench components
            // are filled below.
            SetLeagueCharaStamina();

            GameObject go = _starting_member[0];
            go.SetActive(true);
            TeamStartingMember sm = go.GetComponent<TeamStartingMember>();

            sm.SetStartingMemberHarfTime(this, _league_deck_data);

            // ベンチ
            _bench_chara_icon.SetActive(true);
            HarfTimeBenchMember bcm = _bench_chara_icon.GetComponent<HarfTimeBenchMember>();
            bcm.SetBenchMember(this, _league_bench_data);

            _bench_chara_info.SetActive(true);
            HarfTimeBenchDetail bcdm = _bench_chara_info.GetComponent<HarfTimeBenchDetail>();
            bcdm.SetBenchMember(_league_bench_data);

            _textNaviObj.SetActive(true);
            _textDetailNaviObj.SetActive(false);

            // With play data, CreateLeagueDeckData replays the exchanges and takes the reset
            // snapshot. Without it, the snapshot is taken directly from the loaded lists.
            if (_machingObj != null) { CreateLeagueDeckData(); }
            else
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                List<StdChara.CharaDataEx> leagueDeckData = new List<StdChara.CharaDataEx>(_league_deck_data);
                List<StdChara.CharaDataEx> benchDeckData = new List<StdChara.CharaDataEx>(_league_bench_data);
                dic["league_deck_data"] = leagueDeckData;
                dic["league_bench_data"] = benchDeckData;
                _copyData = new CopyData(dic);
            }

            // The remaining count starts at the maximum left after the replayed exchanges.
            _changeDeckCnt = _changeDeckCntMax;
            SetTextChangeCnt();

            if (_btnDetail != null)
            {
                _btnDetail.SetActionFunction(() => {
                    ShowRightDetail();
                });
            }
            if (_btnDetailBack != null)
            {
                _btnDetailBack.SetActionFunction(() => {
                    HideRightDetail();
                });
            }


            // The stamina confirm window gets starters first, then bench characters. It opens from
            // the stamina button.
            GameObject confirOne = GameObject.Instantiate(Resources.Load("Prefabs/Team/ConfirmStaminaCureWindow")) as GameObject;
            _confirmStamina = confirOne.GetComponent<StaminaConfirmWindow>();

            List<StdChara.CharaDataEx> charaDataList = new List<StdChara.CharaDataEx>();
            for (int idx = 0; idx < _league_deck_data.Count; idx++)
            {
                charaDataList.Add(_league_deck_data[idx]);
            }
            for (int idx = 0; idx < _league_bench_data.Count; idx++)
            {
                charaDataList.Add(_league_bench_data[idx]);
            }
            _confirmStamina.Init(charaDataList);

            if (_btnStamina != null)
            {
                _btnStamina.SetActionFunction(() =>
                {
                    _confirmStamina.Open();
                });
            }

            List<int> eventList = GameLib.EventDataMgr.GetInstance().GetEventActiveIds();
            // Shows the special point total only while the league or exhibition has an active
            // event, and hides it otherwise.
            if (IsEventEnable()) { SetEventPointNum(); }
            else { _specialNumObj.SetActive(false); }

            tmp_UpdateTeamBtlPointTotal();


            // Undo and redo start hidden. The manager's change events show each button as soon as
            // that action becomes possible.
            _undoRedoObj.SetActive(true);
            if (_btnUndo != null)
            {
                _btnUndo.SetActionFunction(() => {
                    btnClickUndo();
                });
            }
            if (_btnRedo != null)
            {
                _btnRedo.SetActionFunction(() => {
                    btnClickRedo();
                });
            }
            if (_btnReset != null)
            {
                _btnReset.SetActionFunction(() => {
                    ResetDeckData();
                });
            }
            _btnUndo.SetVisible(false);
            _btnRedo.SetVisible(false);
            // These handlers are added on every call, so calling InitSelectDeckData again would
            // attach a second set.
            _undoRedoMgr.CanUndoChange += (object sender,System.EventArgs e) =>
            {
                bool canUndo = _undoRedoMgr.CanUndo;
                _btnUndo.SetVisible(canUndo);
            };
            _undoRedoMgr.CanRedoChange += (object sender,System.EventArgs e) =>
            {
                bool canRedo = _undoRedoMgr.CanRedo;
                _btnRedo.SetVisible(canRedo);
            };

            // The detail panel ends hidden. The SetSelectDeckNum call that follows passes -1 on
            // first entry, so it only stores the value and returns.
            _rightDetail.SetActive(false);

            // 情報を再度表示
            SetSelectDeckNum(_select_deck_num, true);

            // During the tutorial everyone is healed to full: point 1.0 adds a full stamina_max,
            // and the result is capped.
            bool is_scene_hava_tutorial = SceneTutorialManager.GetInstance().IsSceneHaveTutorial;
            if (is_scene_hava_tutorial) {
                UpdateLeagueCharaStamina(1.0f);
            }
        }

        /// <summary>
        /// キャラの詰め位置設定処理
        /// </summary>
        public void SetAffiliationPositionIndex(string global_man_id, int index)
        {
            // Inserts the index for a new id, or overwrites the existing one.
            if (!_charaAffiliationIndexList.ContainsKey(global_man_id))
            {
                _charaAffiliationIndexList.Add(global_man_id, index);
            }
            else
            {
                _charaAffiliationIndexList[global_man_id] = index;
            }
        }

        // 詰めが変わったキャラの情報を取得する
        public int GetAffiliationPositionIndex(string global_man_id)
        {
            // Returns -1 when the id has no recorded index.
            int val = -1;
            if (_charaAffiliationIndexList.ContainsKey(global_man_id))
            {
                val = _charaAffiliationIndexList[global_man_id];
            }
            return val;
        }

        // 編集タイプを設定
        public void SetEditType(EDIT_TYPE type)
        {
            // NONE shows the edit guidance text. Any other type shows the detail guidance text.
            _editType = type;
            if (_editType == EDIT_TYPE.NONE)
            {
                _textNaviObj.SetActive(true);
                _textDetailNaviObj.SetActive(false);
            }
            else
            {
                _textNaviObj.SetActive(false);
                _textDetailNaviObj.SetActive(true);
            }
        }

        // 取得
        public EDIT_TYPE GetEditMode()
        {
            return _editType;
        }

        // 変更回数取得
        public int GetChangeCnt()
        {
            return _changeDeckCnt;
        }

        /// <summary>
        /// Values at or below 0 are stored as 0 and show the cannot-change overlay. Example: -1
        /// becomes 0.
        /// </summary>
        public void SetChangeCnt(int num)
        {
            _changeDeckCnt = num;
            if (_changeDeckCnt <= 0)
            {
                _cannotChangeObj.SetActive(true);
                _changeDeckCnt = 0;
            }
            else
            {
                _cannotChangeObj.SetActive(false);
            }
            SetTextChangeCnt();
        }

        // 変更回れのテキスト情報を最新状態にする処理
        public void SetTextChangeCnt()
        {
            // Shows _changeDeckCnt as it is now, so callers must update the field first.
            _changeCntText.SetText(_changeDeckCnt.ToString(), 0, false);
        }

        public Dictionary<string, int> GetRentalData()
        {
            return _rentalData;
        }

        public StdChara.CharaDataEx GetRentalCharaData()
        {
            return _rentalCharaData;
        }

        public void btnClickUndo()
        {
            _undoRedoMgr.Undo();
        }

        public void btnClickRedo()
        {
            _undoRedoMgr.Redo();
        }

        public int GetSelectDeckNum()
        {
            return _select_deck_num;
        }

        /// <summary>
        /// A negative number clears the selection and stops. With set_maching_flg, the bench detail
        /// receives the selected starter for position matching, or null when the selection is on
        /// the bench.
        /// </summary>
        public void SetSelectDeckNum(int num, bool set_maching_flg = false)
        {
            _select_deck_num = num;
            if(_select_deck_num < 0) { return;}

            if (set_maching_flg)
            {
                if (_select_deck_type == SELECT_DECK_TYPE.STAMEN)
                {
                    int man_id = _user_deck_data._member_list[num];
                    StdChara.CharaDataEx league_chara_data = _league_deck_data[num];
                    HarfTimeBenchDetail member_detail = _bench_chara_info.GetComponent<HarfTimeBenchDetail>();
                    member_detail.SetPositionMaching(league_chara_data);
                }
                else
                {
                    HarfTimeBenchDetail member_detail = _bench_chara_info.GetComponent<HarfTimeBenchDetail>();
                    member_detail.SetPositionMaching(null);
                }
            }
        }

        // デッキ編成位置のカーソルを移動させる
        public void SetSelectDeckCursor(int num, bool is_bench)
        {
            // Clears the cursor in both the formation and the bench, then sets it in one of them.
            // Passing -1 leaves no cursor.
            GameObject go = _starting_member[0];
            TeamStartingMember sm = go.GetComponent<TeamStartingMember>();

            HarfTimeBenchMember bcm = _bench_chara_icon.GetComponent<HarfTimeBenchMember>();

            sm.SetSelectCursorHarfTime(-1, false);
            bcm.SetSelectCursorHarfTime(-1);

            if (!is_bench)
            {
                sm.SetSelectCursorHarfTime(num, is_bench);
            }
            else
            {
                bcm.SetSelectCursorHarfTime(num);
            }
        }

        /// <summary>
        /// Clears the cursor and the selection index, and hides the selected character panel.
        /// </summary>
        public void ClearSelectDeckCursor()
        {
            SetSelectDeckCursor(-1, false);
            SetSelectDeckNum(-1);
            _selected_chara_info.SetActive(false);
        }

        public bool GetJumpShopFlg()
        {
            return _isJumpShop;
        }

        public void SetJumpShopFlg(bool flg)
        {
            _isJumpShop = flg;
        }

        public FormationMasterData.NODE GetFormationData()
        {
            return _formation_data_list[_formation_id];
        }

        public Dictionary<int, FormationMasterData.NODE> GetFormationDataAll()
        {
            return _formation_data_list;
        }

        public int GetFormationId()
        {
            return _formation_id;
        }
        
        public GameObject GetFormationPosRootData()
        {
            return _formation_pos_root;
        }

        /// <summary>
        /// 選択中のメンバーの情報更新
        /// </summary>
        /// <param name="chara_data"></param>
        public void ShowRightCharaDetail(StdChara.CharaDataEx chara_data, int affiliation_position)
        {
            // The component is always updated. The panel stays visible only when a slot is
            // selected and the edit type is not NONE.
            if (_select_deck_num < 0) { _selected_chara_info.SetActive(false); } else { _selected_chara_info.SetActive(true); }

            TeamCharaDetail team_detail = _selected_chara_info.GetComponent<TeamCharaDetail>();
            team_detail.SetCharaDetail(chara_data, affiliation_position, false, true);
            if (_editType == EDIT_TYPE.NONE)
            {
                _selected_chara_info.SetActive(false);
            }
        }
        /// <summary>
        /// チームデッキで選択されているキャラ情報で詳細情報更新
        /// </summary>
        public void ShowRightDetail()
        {
            // Reads the selected character from the list chosen by _select_deck_type.
            StdChara.CharaDataEx chara_data = getDeckCharaDataFromDeckNum(_select_deck_num);
            if (chara_data != null)
            {
                ShowRightCharaDetail(chara_data, chara_data._affiliation_position);
                // ShowRightCharaDetail hides the panel while _editType is still NONE, so it is
                // shown again here. SetEditType(DETAIL) comes afterwards.
                _selected_chara_info.SetActive(true);
            }
            else
            {
                _selected_chara_info.SetActive(false);
            }
            SetEditType(EDIT_TYPE.DETAIL);
            _right.SetActive(false);
            _rightDetail.SetActive(true);
        }

        /// <summary>
        /// Returns to edit mode: guidance text back, detail panels hidden, the main right panel
        /// shown.
        /// </summary>
        public void HideRightDetail()
        {
            SetEditType(EDIT_TYPE.NONE);
            _selected_chara_info.SetActive(false);
            _right.SetActive(true);
            _rightDetail.SetActive(false);
        }

        /// <summary>
        /// CharaDetailWindow.asset_key is static, so setting it here affects every
        /// CharaDetailWindow opened afterwards.
        /// </summary>
        public void ShowCharaDetailWindow(StdChara.CharaDataEx chara_data)
        {
            _charaDetailWindow.SetActive(true);
            CharaDetailWindow detailWindow = _charaDetailWindow.GetComponent<CharaDetailWindow>();
            CharaDetailWindow.asset_key = "TeamSelectManager";
            detailWindow.OpenDetailWindow(this, chara_data, CharaDetailWindow.DETAIL_TYPE.STATUS, -1, null, true);
        }

        /// <summary>
        /// 仮実装
        /// チームで選択されている情報でスタメンかベンチかを調べて対象のデータを返す
        /// </summary>
        /// <param name="deck_num"></param>
        /// <returns></returns>
        public StdChara.CharaDataEx getDeckCharaDataFromDeckNum(int deck_num)
        {
            // Negative numbers return null. Otherwise the index goes into the starter or bench
            // list according to _select_deck_type, and an index past the end throws.
            if (deck_num < 0) { return null; }
            StdChara.CharaDataEx target_deck;
            if (_select_deck_type == SELECT_DECK_TYPE.STAMEN)
            {
                target_deck = _league_deck_data[deck_num];
            }
            else
            {
                target_deck = _league_bench_data[deck_num];
            }
            return target_deck;
        }

        public SELECT_DECK_TYPE GetSelectDeckType()
        {
            return _select_deck_type;
        }

        /// <summary>
        /// True only when the selection type is BENCH.
        /// </summary>
        public bool GetSelectIsBench()
        {
            bool val = false;
            if(GetSelectDeckType() == SELECT_DECK_TYPE.BENCH) {
                val = true;
            }
            return val;
        }

        public void SetSelectDeckType(SELECT_DECK_TYPE type)
        {
            _select_deck_type = type;
        }

        public bool GetDragStatus()
        {
            return _isDrag;
        }

        public void SetDragStatus(bool flg)
        {
            _isDrag = flg;
        }

        public int GetSwapDeckNum()
        {
            return _swap_num;
        }

        public void SetSwapDeckNum(int num)
        {
            _swap_num = num;
        }

        public bool GetSwapBenchFlg()
        {
            return _swap_bench_flg;
        }

        public void SetSwapBenchFlg(bool flg)
        {
            _swap_bench_flg = flg;
        }

        /// <summary>
        /// deck_num/is_bench is the tap target, and _swap_num/_swap_bench_flg is the drag source.
        /// After validating, it spends a change for a starter/bench move and hands the swap to
        /// _undoRedoMgr as a command with the counts before and after. Returns true only when that
        /// command is recorded.
        /// </summary>
        public bool SwapDeckChara(int deck_num = -1, bool is_bench = false)
        {
            // ドラッグで操作したキャラの情報
            int swap_num = GetSwapDeckNum();
            // The checks below reject: no target, no source, the same slot, bench to bench, and no
            // changes left.
            bool now_swap_bench_flg = GetSwapBenchFlg();
            
            // タップした対象が無い
            if (deck_num == -1) { return false; }
            // ドラッグでキャラが選択されていない
            if (swap_num == -1) { return false; }
            // 同じ場所をタップしたら何もしない
            if (deck_num == swap_num && is_bench == now_swap_bench_flg) { return false; }
            // ドラッグ操作がベンチの場合はベンチで何もしなくてよいので処理をしない
            if (is_bench && now_swap_bench_flg) { return false; }
            // 変更回数が０回になっている時
            if (_changeDeckCnt <= 0) { return false; }

            // A _man_id of -1 marks an empty target slot, which cannot be swapped.
            int man_id = -1;
            if(!is_bench)
            {
                man_id = _league_deck_data[deck_num]._man_id;
            } else {
                man_id = _league_bench_data[deck_num]._man_id;
            }
            if (man_id == -1) { return false; }

            StdChara.CharaDataEx drag_chara_data = new StdChara.CharaDataEx();
            StdChara.CharaDataEx click_chara_data = new StdChara.CharaDataEx();
            GameObject go = _starting_member[0];
            TeamStartingMember sm = go.GetComponent<TeamStartingMember>();
            HarfTimeBenchMember bcm = _bench_chara_icon.GetComponent<HarfTimeBenchMember>();
            // The bench component's character list is used to decide which characters may cross
            // between field and bench.
            List<StdChara.CharaDataEx> overCharaList = bcm.GetCharaDataList();

            if (!is_bench)
            {
                drag_chara_data = _league_deck_data[deck_num];
            }
            else
            {
                drag_chara_data = _league_bench_data[deck_num];
            }

            if (!now_swap_bench_flg)
            {
                click_chara_data = _league_deck_data[swap_num];
            }
            else
            {
                click_chara_data = _league_bench_data[swap_num];
            }

            // Bench source onto a starter: refused when the target starter appears in the bench
            // component's list without being in _changedGrobalManIdList. The bench selection
            // circle is cleared.
            if (!is_bench && now_swap_bench_flg)
            {
                for (int idx = 0; idx < overCharaList.Count; idx++)
                {
                    if (drag_chara_data.GetGlobalManId() == overCharaList[idx].GetGlobalManId())
                    {
                        bool isOverCharaChanged = false;
                        for (int num = 0; num < _changedGrobalManIdList.Count; num++)
                        {
                            string changedGlobalManId = _changedGrobalManIdList[num];
                            if (drag_chara_data.GetGlobalManId() == changedGlobalManId)
                            {
                                isOverCharaChanged = true;
                                break;
                            }
                        }
                        if (!isOverCharaChanged)
                        {
                            bcm.SetSelectCircle(swap_num, false);
                            return false;
                        }
                    }
                }
            }
            else if (is_bench && !now_swap_bench_flg)
            {
                // Starter source onto a bench slot: the same test is applied to the source
                // starter, and the formation selection circle is cleared on refusal.
                for (int idx = 0; idx < overCharaList.Count; idx++)
                {
                    if (click_chara_data.GetGlobalManId() == overCharaList[idx].GetGlobalManId())
                    {
                        bool isOverCharaChanged = false;
                        for (int num = 0; num < _changedGrobalManIdList.Count; num++)
                        {
                            string changedGlobalManId = _changedGrobalManIdList[num];
                            if (click_chara_data.GetGlobalManId() == changedGlobalManId)
                            {
                                isOverCharaChanged = true;
                                break;
                            }
                        }
                        if (!isOverCharaChanged)
                        {
                            sm.SetSelectCircleHarfTime(swap_num, false);
                            return false;
                        }
                    }
                }
            }

            // Only starter/bench moves spend a change. Starter-to-starter moves are free. Example:
            // 3 left, bench onto starter leaves 2.
            int now_change_cnt = _changeDeckCnt;
            if ((!is_bench && now_swap_bench_flg) || (is_bench && !now_swap_bench_flg))
            {
                _changeDeckCnt--;
                SetChangeCnt(_changeDeckCnt);
            }

            // The command receives the count before and after so undo and redo can restore either
            // value.
            UndoRedoCommand.SetDeckHarfTimeUndoRedo command = new UndoRedoCommand.SetDeckHarfTimeUndoRedo(this, deck_num, is_bench, swap_num,now_swap_bench_flg, now_change_cnt,_changeDeckCnt);
            _undoRedoMgr.Do(command);
            
            return true;
        }

        /// <summary>
        /// Performs a swap that SwapDeckChara has validated, using the same target/source
        /// convention. undo_flg also clears the changed marker on the bench slot and shows its
        /// detail again. It does not check or change _changeDeckCnt.
        /// </summary>
        public void ExeSwapDeckChara(int deck_num = -1, bool is_bench = false, bool undo_flg = false)
        {
            // ドラッグで操作したキャラの情報
            int swap_num = GetSwapDeckNum();
            bool now_swap_bench_flg = GetSwapBenchFlg();

            // タップした対象が無い
            if (deck_num == -1) { return; }
            // ドラッグでキャラが選択されていない
            if (swap_num == -1) { return; }
            // 同じ場所をタップしたら何もしない
            if (deck_num == swap_num && is_bench == now_swap_bench_flg) { return; }
            // ドラッグ操作がベンチの場合はベンチで何もしなくてよいので処理をしない
            if (is_bench && now_swap_bench_flg) { return; }


            // drag_chara_data is the character at the target, and click_chara_data is the one at
            // the drag source.
            StdChara.CharaDataEx drag_chara_data = new StdChara.CharaDataEx();
            StdChara.CharaDataEx click_chara_data = new StdChara.CharaDataEx();
            if (!is_bench)
            {
                drag_chara_data = _league_deck_data[deck_num];
            }
            else
            {
                drag_chara_data = _league_bench_data[deck_num];
            }

            if (!now_swap_bench_flg)
            {
                click_chara_data = _league_deck_data[swap_num];
            }
            else
            {
                click_chara_data = _league_bench_data[swap_num];
            }

            // Positionの紐付け情報更新
            int index = GetAffiliationPositionIndex((now_swap_bench_flg ? drag_chara_data : click_chara_data).GetGlobalManId());
            // From a bench source, the incoming bench character gets the target starter's
            // affiliation index. From a starter source, the target character gets the source
            // starter's index.
            SetAffiliationPositionIndex((now_swap_bench_flg ? click_chara_data : drag_chara_data).GetGlobalManId(), index);

            GameObject go = _starting_member[0];
            TeamStartingMember sm = go.GetComponent<TeamStartingMember>();
            HarfTimeBenchMember bcm = _bench_chara_icon.GetComponent<HarfTimeBenchMember>();
            HarfTimeBenchDetail bcdm = _bench_chara_info.GetComponent<HarfTimeBenchDetail>();
            // スタメン位置を入れ替える
            if (!is_bench && !now_swap_bench_flg)
            {
                // Starter to starter: the two slots trade characters and both formation slots are
                // redrawn.
                _league_deck_data[deck_num] = click_chara_data;
                _league_deck_data[swap_num] = drag_chara_data;

                sm.SetMemberDetailHarfTime(drag_chara_data, swap_num);
                sm.SetMemberDetailHarfTime(click_chara_data, deck_num);
            }
            // スタメン＋ベンチ位置
            else if (!is_bench && now_swap_bench_flg)
            {
                // Bench source onto starter slot deck_num: the bench character plays, and the
                // starter goes to bench slot swap_num with its detail hidden.
                _league_deck_data[deck_num] = click_chara_data;
                _league_bench_data[swap_num] = drag_chara_data;

                sm.SetMemberDetailHarfTime(click_chara_data, deck_num);
                bcm.SetMemberDetail(drag_chara_data, swap_num, false);
                bcdm.HideMemberDetail(swap_num);
                // When undoing, the bench slot is shown as unchanged again.
                if (undo_flg) {
                    bcm.ClearChangeMemberOne(swap_num);
                    bcdm.ShowMemberDetail(swap_num);
                }
            }
            // ベンチ＋スタメン位置
            else if (is_bench && !now_swap_bench_flg)
            {
                // Starter source onto bench slot deck_num: the bench character fills starter slot
                // swap_num, and the starter moves to the bench.
                _league_deck_data[swap_num] = drag_chara_data;
                _league_bench_data[deck_num] = click_chara_data;

                // The bench slot takes the incoming character's affiliation position and index
                // before its icon is redrawn.
                bcm.SetAffiliationPosition(deck_num, drag_chara_data._affiliation_position, drag_chara_data._affiliation_position_index);
                sm.SetMemberDetailHarfTime(drag_chara_data, swap_num);
                bcm.SetMemberDetail(click_chara_data, deck_num, false);
                bcdm.HideMemberDetail(deck_num);
                if (undo_flg) {
                    bcm.ClearChangeMemberOne(deck_num);
                    bcdm.ShowMemberDetail(deck_num);
                }
            }

            // Totals depend on who is starting, so they are recomputed after every swap, and the
            // selection is cleared.
            if (IsEventEnable()) { SetEventPointNum(); }
            tmp_UpdateTeamBtlPointTotal();
            // 選択解除
            ClearSelectDeckCursor();
        }

        /// <summary>
        /// デッキとベンチのキャラを入れ替える処理
        /// </summary>
        public void ChangeDeck(StdChara.CharaDataEx chara_data, int bench_deck_num)
        {
            // Swaps the selected starter with a bench slot. The UI is updated first because the
            // bench detail must read the old starter from _league_deck_data before it is
            // overwritten.
            int update_num = GetSelectDeckNum();
            GameObject go = _starting_member[0];
            TeamStartingMember sm = go.GetComponent<TeamStartingMember>();
            sm.SetMemberDetailHarfTime(chara_data, update_num);

            HarfTimeBenchDetail bcm = _bench_chara_info.GetComponent<HarfTimeBenchDetail>();
            bcm.SetBenchMemberOne(_league_deck_data[update_num], bench_deck_num);

            ShowRightCharaDetail(chara_data, chara_data._affiliation_position);

            // マスタデータも書き換えておく
            _league_bench_data[bench_deck_num] = _league_deck_data[update_num];
            _league_deck_data[update_num] = chara_data;
        }

        /// <summary>
        /// Same swap as ChangeDeck for a given starter slot, redrawing the bench icon instead of
        /// the bench detail. The bench write must again come before the starter write.
        /// </summary>
        public void ChangeDeckAutoOne(int change_deck_num, StdChara.CharaDataEx chara_data, int bench_deck_num)
        {
            GameObject go = _starting_member[0];
            TeamStartingMember sm = go.GetComponent<TeamStartingMember>();
            sm.SetMemberDetailHarfTime(chara_data, change_deck_num);
            HarfTimeBenchMember bcm = _bench_chara_icon.GetComponent<HarfTimeBenchMember>();
            bcm.SetMemberDetail(_league_deck_data[change_deck_num], bench_deck_num, false);

            // マスタデータも書き換えておく
            _league_bench_data[bench_deck_num] = _league_deck_data[change_deck_num];
            _league_deck_data[change_deck_num] = chara_data;
        }

        /// <summary>
        /// Sorts a copy of the starters with SortCharaDataCondition and replaces them in that order
        /// with bench slots 0, 1, 2… until the bench runs out. Example: with 3 bench characters,
        /// the first three starters in sort order leave. The lists change directly, without
        /// _undoRedoMgr or _changeDeckCnt.
        /// </summary>
        public void ExeAutoDeck()
        {
            List<StdChara.CharaDataEx> sortCharaData = new List<StdChara.CharaDataEx>(_league_deck_data);
            sortCharaData = SortCharaDataCondition(sortCharaData);

            // キャラの入れ替えチェック
            List<StdChara.CharaDataEx> overCharaDataList = new List<StdChara.CharaDataEx>();

            int deck_num = 0;
            // Matching uses the starter order from before any replacement, by _man_id, so each
            // sorted character is found at its original slot.
            List<StdChara.CharaDataEx> changeCharaDataMaster = new List<StdChara.CharaDataEx>(_league_deck_data);

            //ユーザーコンディションに関わらず、時間順にソートし入れ替え処理
            bool isChanged = false;
            foreach (StdChara.CharaDataEx charaData in sortCharaData)
            {
                for (int idx = 0; idx < changeCharaDataMaster.Count; idx ++ )
                {
                    if (charaData._man_id == changeCharaDataMaster[idx]._man_id)
                    {
                        StdChara.CharaDataEx tmpChara = changeCharaDataMaster[idx];
                        overCharaDataList.Add(tmpChara);
                        ChangeDeckAutoOne(idx, _league_bench_data[deck_num], deck_num);
                        deck_num++;
                        break;
                    }
                }
                // Stops once every bench slot has been used, so no bench index goes past the end
                // of the list.
                if (deck_num >= _league_bench_data.Count) { break; }
            }


            // 詳細データを再設定する
            ShowRightCharaDetail(_league_deck_data[0], _league_deck_data[0]._affiliation_position);
            // Shows slot 0 in the detail panel and puts the cursor on it.
            SetSelectDeckCursor(0, false);
        }

        /// <summary>
        /// Does nothing without a selection. Otherwise it reads the starter list even when the
        /// selection type is BENCH.
        /// </summary>
        public void SetSelectDetail()
        {
            int num = GetSelectDeckNum();
            if(num <= -1) { return; }
            StdChara.CharaDataEx chara_data = _league_deck_data[num];
            ShowRightCharaDetail(chara_data, chara_data._affiliation_position);
        }

        public bool GetAutoChangeFlg()
        {
            return _auto_change_flg;
        }

        /// <summary>
        /// キャラを並び替え用処理
        /// </summary>
        public List<StdChara.CharaDataEx> SortCharaDataCondition(List<StdChara.CharaDataEx> a_chara_data)
        {
            // Sorts the given list in place and returns the same list. An empty list is returned
            // unchanged.
            if (a_chara_data.Count > 0)
            {
                a_chara_data.Sort((StdChara.CharaDataEx a, StdChara.CharaDataEx b) =>
                {
                    //負傷データ取得
                    string str_a_time = a.GetInjuryTime();
                    // A null time counts as 0 and sorts first. Order is ascending by injury time,
                    // then condition, then condition time, then the character sort id. Example: a
                    // with no injury time and b with one comes out a, b.
                    long l_a_time = (str_a_time == null) ? 0 : TimeManager.String2Long(str_a_time);
                    string str_b_time = b.GetInjuryTime();
                    long l_b_time = (str_b_time == null) ? 0 : TimeManager.String2Long(str_b_time);
                    long injury_time = l_a_time - l_b_time;
                    if (injury_time > 0) { return 1; }
                    if (injury_time < 0) { return -1; }

                    //コンディション取得
                    int cond_a = a.GetCondition();
                    int cond_b = b.GetCondition();
                    if (cond_a > cond_b) { return 1; }
                    if (cond_a < cond_b) { return -1; }

                    string str_a_cond_time = a.GetConditionTime();
                    long l_a_cond_time = (str_a_cond_time == null) ? 0 : TimeManager.String2Long(str_a_cond_time);
                    string str_b_cond_time = b.GetConditionTime();
                    long l_b_cond_time = (str_b_cond_time == null) ? 0 : TimeManager.String2Long(str_b_cond_time);
                    long cond_time = l_a_cond_time - l_b_cond_time;
                    if (cond_time > 0) { return 1; }
                    if (cond_time < 0) { return -1; }

                    //キャラID取得
                    return (StdChara.CharaId2SortId(a._chara_id) - StdChara.CharaId2SortId(b._chara_id));
                });
            }
            return a_chara_data;
        }

        /// <summary>
        /// デッキをリセットする
        /// </summary>
        public void ResetDeckData()
        {
            // The reset goes through _undoRedoMgr as a command carrying the current lists, count
            // and bench change flags. ExeResetDeckData assigns new lists rather than editing
            // these, so the command keeps the pre-reset order.
            HarfTimeBenchMember hbm = _bench_chara_icon.GetComponent<HarfTimeBenchMember>();
            List<bool> change_flg_list = hbm.GetChangeFlgList();
            UndoRedoCommand.HarfTimeResetDeck reset = new UndoRedoCommand.HarfTimeResetDeck(
                this,
                _league_deck_data,
                _league_bench_data,
                _changeDeckCnt,
                change_flg_list);
            _undoRedoMgr.Do(reset);
        }

        /// <summary>
        /// デッキリセット実行
        /// </summary>
        public void ExeResetDeckData()
        {
            // Restores both lists from the _copyData snapshot into new lists. It reapplies the
            // loaded affiliation indexes to the starters, clears them on the bench, puts the
            // change count back to the maximum and selects slot 0.
            StdChara.CharaDataEx charaData;

            //メンバー
            List<StdChara.CharaDataEx> recoverLeagueDeckData = new List<StdChara.CharaDataEx>(_copyData._copyLeagueDeckData);
            GameObject go = _starting_member[0];
            TeamStartingMember sm = go.GetComponent<TeamStartingMember>();
            for (int idx = 0; idx < recoverLeagueDeckData.Count; idx++)
            {
                charaData = recoverLeagueDeckData[idx];
                // _league_affilliation_list is indexed by slot, so the snapshot must not have more
                // starters than were loaded.
                charaData._affiliation_position_index = _league_affilliation_list[idx];
                sm.SetMemberDetailHarfTime(charaData, idx);
            }
            _league_deck_data = recoverLeagueDeckData;

            //ベンチ
            HarfTimeBenchMember bcm = _bench_chara_icon.GetComponent<HarfTimeBenchMember>();
            HarfTimeBenchDetail bcdm = _bench_chara_info.GetComponent<HarfTimeBenchDetail>();

            List<StdChara.CharaDataEx> recoverBenchDeckData = new List<StdChara.CharaDataEx>(_copyData._copyLeagueBenchData);
            for (int idx = 0; idx < recoverBenchDeckData.Count; idx++)
            {
                charaData = recoverBenchDeckData[idx];
                charaData._affiliation_position_index = -1;
                bcm.SetMemberDetail(charaData, idx, false);
                // A bench detail is shown again only where the bench component does not mark the
                // slot as changed. All marks are cleared after the loop.
                if (!bcm.GetChangedFlgListOne(idx))
                {
                    bcdm.ShowMemberDetail(idx);
                }
                bcdm.SetBenchMemberOne(charaData, idx);
            }
            bcm.ClearChangeMember();
            _league_bench_data = recoverBenchDeckData;

            // _changeDeckCntMax already excludes the exchanges replayed from the play data.
            _changeDeckCnt = _changeDeckCntMax;
            SetChangeCnt(_changeDeckCnt);
            _select_deck_num = 0;
            SetSelectDeckCursor(0, false);
            SetSelectDetail();

            if (IsEventEnable()) { SetEventPointNum(); }
            tmp_UpdateTeamBtlPointTotal();
        }

        /// <summary>
        /// 一手戻るリセットデッキ実行
        /// </summary>
        public void ExeUndoResetDeck(
            List<StdChara.CharaDataEx> deck_data,
            List<StdChara.CharaDataEx> bench_data,
            int change_cnt,
            List<bool> change_flg_list)
        {
            // Undoes a reset using the lists, count and bench flags saved in the HarfTimeResetDeck
            // command. It redraws the starters, then only the bench slots flagged in
            // change_flg_list.
            StdChara.CharaDataEx charaData;

            // メンバー
            GameObject go = _starting_member[0];
            TeamStartingMember sm = go.GetComponent<TeamStartingMember>();
            for (int idx = 0; idx < deck_data.Count; idx++)
            {
                charaData = deck_data[idx];
                charaData._affiliation_position_index = _league_affilliation_list[idx];
                sm.SetMemberDetailHarfTime(charaData, idx);
            }
            _league_deck_data = deck_data;

            // ベンチ
            HarfTimeBenchMember bcm = _bench_chara_icon.GetComponent<HarfTimeBenchMember>();
            HarfTimeBenchDetail bcdm = _bench_chara_info.GetComponent<HarfTimeBenchDetail>();            
            for (int idx = 0; idx < bench_data.Count; idx++)
            {
                // Unflagged bench slots keep their current display. Flagged ones are redrawn,
                // marked changed if the bench component already has them marked, and their detail
                // is hidden.
                if (change_flg_list[idx])
                {
                    charaData = bench_data[idx];
                    charaData._affiliation_position_index = -1;
                    if (!bcm.GetChangedFlgListOne(idx))
                    {
                        bcm.SetMemberDetail(charaData, idx, false);
                    }else{
                        bcm.SetMemberDetail(charaData, idx, true);
                    }
                    bcdm.HideMemberDetail(idx);
                }
            }
            _league_bench_data = bench_data;

            _changeDeckCnt = change_cnt;
            SetChangeCnt(_changeDeckCnt);
            _select_deck_num = 0;
            SetSelectDeckCursor(0, false);
            SetSelectDetail();

            if (IsEventEnable()) { SetEventPointNum(); }
            tmp_UpdateTeamBtlPointTotal();
        }

        /// <summary>
        /// Plays se_0100 and starts the glow. UpdateAfter then calls UpdateRecoveryEffect every
        /// frame until it ends.
        /// </summary>
        public void SetRecoveryEffect()
        {
            AudioManager.PlaySe( "se_0100" );
            _recoverEffectObj.SetActive(true);
            _recoveryEffectFlg = true;
        }

        /// <summary>
        /// normalizedTime counts completed loops of the state on layer 0, so the effect stays until
        /// three passes have played. Example: 2.5 keeps it on, 3.0 turns it off.
        /// </summary>
        public void UpdateRecoveryEffect()
        {
            GameObject go = _recoverEffectObj;
            Animator anim = go.GetComponent<Animator>();

            if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 3.0f)
            {
                return;
            }

            _recoverEffectObj.SetActive(false);
            _recoveryEffectFlg = false;
        }

        public void SetDispHeart()
        {
            _numberDispHeart.updateDisp();
        }

        /// <summary>
        /// Replaces the first entry with the same man id. If none matches, the list is left
        /// unchanged.
        /// </summary>
        public void SetLeagueGameCharaData(LeagueGame2.Chara chara)
        {
            for (int idx = 0; idx < _leagueGameCharaList.Count; idx++)
            {
                int man_id = _leagueGameCharaList[idx].GetManId();
                if (man_id == chara.GetManId())
                {
                    _leagueGameCharaList[idx] = chara;
                    break;
                }
            }
        }

        /// <summary>
        /// Matches by man id alone and returns the stored object, or null when nothing matches.
        /// </summary>
        public LeagueGame2.Chara GetCharaDataFromPlayData(int man_iid)
        {
            LeagueGame2.Chara game_data = new LeagueGame2.Chara();
            for (int idx = 0; idx < _leagueGameCharaList.Count; idx++)
            {
                int man_id = _leagueGameCharaList[idx].GetManId();
                if (man_id == man_iid)
                {
                    game_data = _leagueGameCharaList[idx];
                    return game_data;
                }
            }
            return null;
        }

        /// <summary>
        /// プレイヤーキャラのレンタル情報を取得する
        /// </summary>
        public bool CheckRentalCharaData(StdChara.CharaDataEx chara_data)
        {
            // Any character whose _user_id differs from the local user id counts as a rental.
            bool flg = false;

            int owner_user_id = chara_data._user_id;
            int my_user_id = UserData.GetUserId();
            if (my_user_id != owner_user_id)
            {
                flg = true;
            }

            return flg;
        }

        /// <summary>
        /// リーグのスペシャルが適応されているのかをチェック
        /// </summary>
        /// <returns></returns>
        public bool IsEventEnable()
        {
            // True only when the league (NORMAL) or exhibition (EXHIBTION) master for this league
            // id exists and reports an event. Other types, or a missing master, give false.
            int rate = -1;

            int league_id = _leagueManIdSt.leauge_id;
            LEAGUE_TYPE league_type = _leagueManIdSt.leauge_type;
            if (league_type == LEAGUE_TYPE.NORMAL)
            {
                League2DataM league_data2 = GameMgr.GetInstance().GetLeagueDataM(league_id);
                if (league_data2 != null) { rate = league_data2.IsEvent() ? 1 : 0; }
            }
            else if (league_type == LEAGUE_TYPE.EXHIBTION)
            {
                Exhibition2DataM exhibition_data2 = GameMgr.GetInstance().GetExhibitionDataM(league_id);
                if (exhibition_data2 != null) { rate = exhibition_data2.IsEvent() ? 1 : 0; }
            }

            if (rate == 1) { return true; }
            return false;
        }

        /// <summary>
        /// スペシャル加算
        /// </summary>
        public void SetEventPointNum()
        {
            // Sums each starter's special value for the league's event (event id -1 when none is
            // found) and shows the total. Bench characters do not count.
            int point = 0;
            EventDataMgr.OneEventData evd = EventDataMgr.GetInstance().GetEventData_fromLeagueId(_leagueManIdSt.leauge_type, _leagueManIdSt.leauge_id);
            int event_id = -1;
            if(evd != null) { event_id = evd._eventId; }

            for (int idx = 0; idx < _league_deck_data.Count; idx ++ ) {
                StdChara.CharaDataEx charaData = _league_deck_data[idx];
                int cal1 = charaData.GetCalcCharaSpVal(event_id, _leagueManIdSt.leauge_type, _leagueManIdSt.leauge_id, _leagueManIdSt.division_id);
                point += cal1;
            }

            GameObject baseObj = Common.GetFindGameObj_formPath(_specialNumObj.gameObject, "event_pointUp");
            NumericObj numObj = baseObj.GetComponent<NumericObj>();
            numObj.SetNum(point, Common.GetFindGameObj_formPath(numObj.gameObject, "+(3ケタの時のみ使用)"));

            tmp_UpdateTeamBtlPointTotal();
        }

        /// <summary>
        /// 総得点UI表示
        /// </summary>
        private void tmp_UpdateTeamBtlPointTotal() {
            // Hides the team battle total first. It stays hidden unless both team battle records
            // exist, and otherwise shows the sum of each starter's bonus at the selected team's
            // point rate.
            GameObject obj = Common.GetFindGameObj_formPath(gameObject, "teamBtlPointUp");
            if (obj != null) { obj.SetActive(false); }

            int sp_point = 0;
            TeamBtlDataI team_btl_data_i = GetTeamBtlDataI();
            if (team_btl_data_i == null) {
                return;
            }
            TeamBtlDataW team_btl_data_w = GetTeamBtlDataW();
            if (team_btl_data_w == null) {
                return;
            }

            GameMgr game_mgr = GameMgr.GetInstance();
            int exhibition_id = team_btl_data_i.GetExhibitionId();
            TEAM_BTL_TEAM_ID select_team_id = team_btl_data_i.GetSelectTeamId();
            float team_pnt_rate = team_btl_data_w.GetTeamPointRate(select_team_id);

            for (int idx = 0; idx < _league_deck_data.Count; ++idx) {
                StdChara.CharaDataEx charaData = _league_deck_data[idx];
                TeamBtlCharaSpDataM m = game_mgr.GetTeamBtlCharaSpDataM(exhibition_id, select_team_id, charaData);
                if (m != null) {
                    sp_point += m.GetBonusVal(charaData._rarity, team_pnt_rate);
                }
            }

            if (obj != null) {
                obj.SetActive(true);
                GameObject baseObj = Common.GetFindGameObj_formPath(obj, "btn_eventPointUp/event_pointUp");
                NumericObj numObj = Common.Add_OR_GetComponent<NumericObj>(baseObj);
                numObj.SetNum(sp_point, Common.GetFindGameObj_formPath(baseObj, "+(3ケタの時のみ使用)"));
            }
        }

        #region COPYDATA
        /// <summary>
        /// Holds the starter and bench lists for reset. The constructor casts the
        /// "league_deck_data" and "league_bench_data" entries, so both must be present as
        /// List&lt;StdChara.CharaDataEx&gt;.
        /// </summary>
        private class CopyData
        {
            public CopyData(Dictionary<string, object> data)
            {
                _copyLeagueDeckData = (List<StdChara.CharaDataEx>)data["league_deck_data"];
                _copyLeagueBenchData = (List<StdChara.CharaDataEx>)data["league_bench_data"];
            }

            public List<StdChara.CharaDataEx> _copyLeagueDeckData
            {
                get; set;
            }

			public List<StdChara.CharaDataEx> _copyLeagueBenchData
            {
                get; set;
            }
        }
        #endregion

        /// <summary>
        /// NONE is the plain edit view and DETAIL the detail view. SetEditType switches the
        /// guidance text between them, and ShowRightCharaDetail hides the panel under NONE.
        /// </summary>
        public enum EDIT_TYPE
        {
            NONE,
            DETAIL,
        }

        /// <summary>
        /// Selects which list a selected or swapped index refers to: STAMEN means _league_deck_data
        /// and BENCH means _league_bench_data.
        /// </summary>
        public enum SELECT_DECK_TYPE
        {
            STAMEN,
            BENCH,
        }

    }
}
