/*
 * Runs the scene where the player picks a league or exhibition match. InitScene attaches a SubWnd
 * component to each named child object and hands it this manager. It then starts a three-step
 * startup coroutine that fetches league or exhibition data from the web server, links master and
 * user records, and loads images, sounds and sprite assets; only after that does IsStartSceneOK
 * report true. StartScene may leave for a scenario prologue; otherwise it sets up the motivation
 * display, builds the deck list and moves to the first sub window. Public Set* methods store the
 * player's choices in the _select_* fields, which Coroutine_LeaugeSubmit sends to start a match,
 * and StartEndScene posts any queued friend-match registrations before the scene closes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using LeagueGame2;
using GameLib;
using Team;
using static StdChara;
using Adv;

using Diccionary_TBData = System.Collections.Generic.Dictionary<string, System.Object>;

namespace League2Select
{
    /// <summary>
    /// Overrides the CommonManager scene hooks InitScene, IsStartSceneOK, StartScene,
    /// StartEndScene, IsEndSceneOK and DestoryScene. The base class drives them in that order, and
    /// the other members here support those hooks and the sub windows.
    /// </summary>
    public class Main_League2Select : CommonManager
    {
        /// <summary>
        /// Tag under which the background, SSP and character assets are loaded, so that
        /// DestoryScene can release them all with one ReleaseAsset call.
        /// </summary>
        private const string ASSET_CTRL_KEY = "League2Select";
        /// <summary>
        /// Key of the single dictionary in DataCache that holds every generic cache entry.
        /// DestoryScene removes the same literal key, so the entries last only as long as this
        /// scene.
        /// </summary>
        private const string DATA_CACHE_KEY = "League2Select";

        /// <summary>
        /// Plain read/write holder for a sub window reference. Nothing in this class reads it.
        /// </summary>
        public SubWnd friendmatch_select_mode
        {
            get { return _friendmatch_select_mode; }
            set { _friendmatch_select_mode = value; }
        }

        /// <summary>
        /// Exposes the live list, not a copy. Each entry has the form "type,id,unixtime".
        /// StartEndScene joins the entries with "|" into one update_id value and then clears the
        /// list.
        /// </summary>
        public List<string> friendmatch_regist_list
        {
            get { return _friendmatch_regist_list; }
        }

        /// <summary>
        /// Stamps the entry with the current time as Unix seconds. For example, a_type "A",
        /// a_target_id 42 and a time of 5000 give the entry "A,42,5000". Duplicates are not
        /// checked, so the same target can be queued more than once.
        /// </summary>
        public void AddFriendMatchRegist(string a_type, int a_target_id)
        {
            long ex_time = TimeManager.convDateTimeToUnixTime(TimeManager.GetNowDateTime(false));
            string add_val = a_type + "," + a_target_id.ToString() + "," + ex_time.ToString();
            _friendmatch_regist_list.Add(add_val);
        }

        /// <summary>
        /// Keyed by the owner user id taken from the data itself, so a second call for the same
        /// user replaces the earlier entry.
        /// </summary>
        public void SetUserDataCache(League2UserInfoData a_user_info_data)
        {
            _user_data_chaceh[a_user_info_data.GetOwnerUserId()] = a_user_info_data;
        }
        /// <summary>
        /// Returns null on a miss instead of throwing, so callers must null-check the result.
        /// </summary>
        public League2UserInfoData GetUserDataCache(int a_user_id)
        {
            return _user_data_chaceh.ContainsKey(a_user_id) ? _user_data_chaceh[a_user_id] : null;
        }

        //! 汎用キャッシュデータ取得
        public object GetCacheData(string a_key)
        {
            object ret_obj = DataCache.GetInstance().getData(DATA_CACHE_KEY);
            if (ret_obj == null)
            {
                ret_obj = new Dictionary<string, object>();
                DataCache.GetInstance().addData(DATA_CACHE_KEY, ret_obj);
            }
            Dictionary<string, object> dc = ret_obj as Dictionary<string, object>;
            if (dc.ContainsKey(a_key))
            {
                return dc[a_key];
            }
            return null;
        }

        //! 汎用キャッシュデータ格納
        public void SetCacheData(string a_key, object a_data)
        {
            // Same lazy creation as GetCacheData, so both methods share one store whichever is
            // called first.
            object res_obj = DataCache.GetInstance().getData(DATA_CACHE_KEY);
            if (res_obj == null)
            {
                res_obj = new Dictionary<string, object>();
                DataCache.GetInstance().addData(DATA_CACHE_KEY, res_obj);
            }
            Dictionary<string, object> res = res_obj as Dictionary<string, object>;
            // The indexer overwrites any existing value for the key rather than throwing on a
            // duplicate.
            res[a_key] = a_data;
            // Writes the dictionary back under the same key after the in-place change.
            DataCache.GetInstance().setData(DATA_CACHE_KEY, res);
        }

        //! 汎用キャッシュデータ削除
        public void RemoveCacheData(string a_key)
        {
            // When no store exists yet, it returns without creating one. Removing a key that is
            // not there is also a no-op.
            object res_obj = DataCache.GetInstance().getData(DATA_CACHE_KEY);
            if (res_obj == null)
            {
                return;
            }
            Dictionary<string, object> res = res_obj as Dictionary<string, object>;
            if (res.ContainsKey(a_key))
            {
                // Removes from the dictionary object in place; setData is not called here.
                res.Remove(a_key);
            }
        }

        /// <summary>
        /// Sound effect ids loaded in startup step 2 and unloaded in DestoryScene. Because one
        /// array drives both loops, a name added here is loaded and released together.
        /// </summary>
        private readonly string[] _load_se = new string[] {
            "se_0007",
            "se_0008",
            "se_0009",
            "se_0100",
        };

        // 通常イベントで利用できるリーグのみ格納する変数
        private List<int> _active_league_id_list = new List<int>();

        /// <summary>
        /// Exhibition ids the server reports as active. tmp_SetupData turns them into
        /// _exhibition_data_m_list, skipping any id GameMgr does not know.
        /// </summary>
        private List<int> _active_exhibition_list = new List<int>();
        /// <summary>
        /// Character ids parsed from "my_member_injury_man_id_ary"; GetMyMemberInjuryManIdList
        /// returns the list as is.
        /// </summary>
        private List<int> _my_member_injury_man_id_list = new List<int>();
        /// <summary>
        /// Replaced in tmp_SetupData. It holds only the active leagues that GameMgr has master data
        /// for, and GetLeagueDataM searches only this list.
        /// </summary>
        private List<League2DataM> _league_data_m_list = new List<League2DataM>();
        /// <summary>
        /// Sorted in tmp_SetupData by league id ascending, then division id descending. That order
        /// decides the order in which each league receives its divisions.
        /// </summary>
        private List<League2DivisionDataM> _league_division_data_m_list = new List<League2DivisionDataM>();
        /// <summary>
        /// User-side division records from the server. GetDivisionDataI, GetFindPlayDivisionDataI
        /// and GetFindDeepestDivisionM search this list.
        /// </summary>
        private List<League2DivisionDataI> _division_data_i_list = new List<League2DivisionDataI>();
        /// <summary>
        /// Play records parsed from the response. Each one is attached to its matching division
        /// record, or skipped if there is none.
        /// </summary>
        private List<League2DivisionPlayDataI> _league_divison_play_data_i_list = new List<League2DivisionPlayDataI>();
        private List<League2RewardDataM> _league_reward_data_m_list = new List<League2RewardDataM>();
        /// <summary>
        /// Other players' characters added through AddTargetCharaData. GetCharaDataEx searches it
        /// after the rental list; GetCharaDataEx_Enemy searches only this list.
        /// </summary>
        private List<StdChara.CharaDataEx> _target_chara_data_list = new List<StdChara.CharaDataEx>();

        private List<Exhibition2DataM> _exhibition_data_m_list = new List<Exhibition2DataM>();
        private List<Exhibition2RewardDataM> _exhibition_reward_data_m_list = new List<Exhibition2RewardDataM>();
        private List<AdvPrologue> _adv_prologue_data_list = new List<AdvPrologue>();

        /// <summary>
        /// User team-battle records keyed by exhibition id. SetTeamBtlDataI replaces a record in
        /// place or appends a new one.
        /// </summary>
        private List<TeamBtlDataI> _team_btl_data_i_list = new List<TeamBtlDataI>();
        private List<TeamBtlDataW> _team_btl_data_w_list = new List<TeamBtlDataW>();

        /// <summary>
        /// Container of template objects, hidden in InitScene. The GetSrc* methods look up the
        /// individual templates inside it.
        /// </summary>
        private GameObject _items_obj = null;
        /// <summary>
        /// Created in startup step 1 and reused by StartEndScene. IsEndSceneOK reads it, so it must
        /// exist before the scene ends.
        /// </summary>
        private HttpLoader _http_loader = null;

        /// <summary>
        /// Holds one window of each SubWnd type registered in InitScene. GetSubWndClass finds
        /// entries by their exact type.
        /// </summary>
        private List<SubWnd> _sub_wnd_list = new List<SubWnd>();
        /// <summary>
        /// Sprite objects loaded in step 2; GetCharaSSPObj finds them by GameObject name.
        /// </summary>
        private List<GameObject> _chara_ssp_res_obj_lit = new List<GameObject>();

        /// <summary>
        /// Set true only at the end of tmp_pre_startup; IsStartSceneOK waits on it.
        /// </summary>
        private bool _is_startup_cmp;
        /// <summary>
        /// Decided in InitScene from scene parameter 0. It selects which server endpoint, first
        /// window, sprites and submit URL are used.
        /// </summary>
        private bool _is_exhibition_mode;
        /// <summary>
        /// Set by PlayScenarioPrologue once a prologue starts loading. DestoryScene checks it
        /// before touching the event banner flag.
        /// </summary>
        private bool _is_play_scenario;
        // ユーザ用ディフュークカウント値枠を表示するかどうか
        private bool _is_view_demote_point = true;
        private bool _is_division_change_ok = false;

        /// <summary>
        /// Built from GameMgr's deck dictionary in StartScene and in ResetUserDeck; null until
        /// then.
        /// </summary>
        private List<League2DeckData> _deck_data_list;
        private ScoreAttackUserDataICls _score_attack_user_data_i_cls = null;
        private DragonLeague2Data _dragonLeagueData;

        private GameObject _motivationDispObj = null;
        private System.Action _motivation_cure_custom_act = null;
        private GameObject _venus_heart_obj = null;

        /// <summary>
        /// Window currently shown. It is updated at the end of tmp_NextWnd, immediately in
        /// SetMoveWnd_Quick and CancelMoveWnd, and cleared in DestoryScene.
        /// </summary>
        SubWnd _active_sub_wnd = null;
        /// <summary>
        /// Window that was active before the most recent tmp_NextWnd transition.
        /// </summary>
        SubWnd _prev_sub_wnd = null;

        /// <summary>
        /// Parsed from "game_first_win_flg": any nonzero integer means true. It stays false when
        /// the key is absent.
        /// </summary>
        private bool _game_first_win_flg = false;

        // 選択された状態のパラメータ群
        private League2DivisionDataM _select_league_division = null;
        /// <summary>
        /// The rental owner and character are set together through SetSelectRentalChara.
        /// </summary>
        private League2UserInfoData _select_rental_user_data = null;
        private CharaDataEx _select_rental_chara_data = null;
        private League2DeckNode _select_rental_chara = null;
        private League2DeckData _select_deck = null;
        private bool _select_cheer_flag = false;
        private Exhibition2DataM _select_exhibition_data = null;
        private League2UserInfoData _select_exhibition_user_data = null;
        /// <summary>
        /// Sent as an int under "play_mode" when submitting; defaults to MANUAL until
        /// SetManualOrAuto is called.
        /// </summary>
        private LEAGUE_PLAY_MODE _select_play_mode = LEAGUE_PLAY_MODE.MANUAL;
        private bool _select_use_game_skip_ticket = false;
        /// <summary>
        /// Sent as "reset_league_id" when submitting; it stays -1 unless SetSelectResetLeagueId
        /// changes it.
        /// </summary>
        private int _select_reset_league_id = -1;
        /// <summary>
        /// Written only through SetEventTotalPoint. GetCalcEventTotalPoint resets it to 0 and then
        /// sets it to the summed value when the selection is an event.
        /// </summary>
        private int _event_total_point = 0;
        private bool _select_is_double_try;

        /// <summary>
        /// Backing list for friendmatch_regist_list; filled by AddFriendMatchRegist and emptied in
        /// StartEndScene.
        /// </summary>
        private List<string> _friendmatch_regist_list = new List<string>();

        /// <summary>
        /// Cache of user info keyed by owner user id; see SetUserDataCache and GetUserDataCache.
        /// </summary>
        private Dictionary<int, League2UserInfoData> _user_data_chaceh = new Dictionary<int, League2UserInfoData>();

        /// <summary>
        /// Found and cached on the first SetDetailWindow call.
        /// </summary>
        private CharaDetailWindow _detail_window;
        private SubWnd _friendmatch_select_mode;
        /// <summary>
        /// Static, so the submit response outlives this scene instance. Coroutine_LeaugeSubmit
        /// fills it just before the scene loads, and the static accessors below read, test or clear
        /// it.
        /// </summary>
        private static Dictionary<string, object> s_submit_respons;

        /// <summary>
        /// Static flag set true when a prologue starts playing. Only SetBeginHelp changes it, so it
        /// persists across scene loads until reset through that method.
        /// </summary>
        private static bool s_is_begin_help = false;

        public void SetBeginHelp(bool val)
        {
            s_is_begin_help = val;
        }

        public bool IsBeginHelp()
        {
            return s_is_begin_help;
        }

        public static Dictionary<string, object> GetSubmitRespons()
        {
            return s_submit_respons;
        }

        public static void ClearSubmitRespons()
        {
            s_submit_respons = null;
        }

        /// <summary>
        /// True whenever a submit response is stored. ClearSubmitRespons makes it false again.
        /// </summary>
        public static bool IsSubmitRespons()
        {
            if (s_submit_respons != null)
            {
                return true;
            }
            return false;
        }

        public static void SetSubmitRespons(Dictionary<string, object> res_data)
        {
            s_submit_respons = res_data;
        }

        public void SetSelectResetLeagueId(int league_id)
        {
            _select_reset_league_id = league_id;
        }

        public void SetSelectCheerFlag(bool is_cheer)
        {
            _select_cheer_flag = is_cheer;
        }

        /// <summary>
        /// Stores the owner and the character as a pair; nothing here checks that the character
        /// belongs to that owner.
        /// </summary>
        public void SetSelectRentalChara(
            League2UserInfoData owner_user_data,
            CharaDataEx chara_data
        )
        {
            _select_rental_user_data = owner_user_data;
            _select_rental_chara_data = chara_data;
        }

        public void SetSelectLeagueDivision(League2DivisionDataM division_data)
        {
            _select_league_division = division_data;
        }

        public void SetSelectDeckData(League2DeckData deck_data)
        {
            _select_deck = deck_data;
        }

        public void SetSelectExhibitionData(Exhibition2DataM exhibition_data)
        {
            _select_exhibition_data = exhibition_data;
        }

        /// <summary>
        /// This bool overload sets the game-skip-ticket flag read by IsUseGameSkipTicket; it does
        /// not touch the selected exhibition.
        /// </summary>
        public void SetSelectExhibitionData(bool is_use)
        {
            _select_use_game_skip_ticket = is_use;
        }

        /// <summary>
        /// The selection counts as an event when the chosen exhibition or league master record
        /// reports IsEvent. Only then is the special total of the team's characters summed and
        /// stored; otherwise both the stored and the returned value are 0. In league mode,
        /// GetSelectLeagueId needs a division to have been selected first.
        /// </summary>
        public int GetCalcEventTotalPoint(TeamEditTeam active_team)
        {
            int return_val = 0;
            SetEventTotalPoint(0);
            bool is_event = false;
            if (IsExhibitionMode())
            {
                int exhibition_id = GetSelectExhibitionId();
                Exhibition2DataM exhibition_data = GetExhibitionDataM(exhibition_id);
                if (exhibition_data != null && exhibition_data.IsEvent())
                {
                    is_event = true;
                }
            }
            else
            {
                int track_id = GetSelectLeagueId();
                League2DataM track_data = GetLeagueDataM(track_id);
                if (track_data != null && track_data.IsEvent())
                {
                    is_event = true;
                }
            }

            if (is_event)
            {
                List<TeamEditNode> team_edit_node_list = active_team.GetTeamEditNodeList();
                for (int i = 0; i < team_edit_node_list.Count; ++i)
                {
                    // The break fires once i reaches 11, so only indexes 0 through 10 are summed.
                    // With 14 nodes, nodes 11 to 13 are ignored.
                    if (i > 10)
                    {
                        break;
                    }
                    CharaDataEx chara_data_ex = team_edit_node_list[i].GetDeckNode().GetCharaDataEx();
                    // Nodes without a character add nothing. For example, three filled nodes with
                    // special totals 5, 7 and 9 give 21.
                    if (chara_data_ex != null)
                    {
                        return_val += chara_data_ex.GetSpecialTotalParam();
                    }
                }
                // The sum is stored as well as returned, so GetEventTotalPoint reads the same
                // value afterwards.
                SetEventTotalPoint(return_val);
            }

            return return_val;
        }

        public void SetEventTotalPoint(int point)
        {
            _event_total_point = point;
        }

        public void SetSelectExhibitionUserData(League2UserInfoData a_user_data)
        {
            _select_exhibition_user_data = a_user_data;
        }

        public void SetManualOrAuto(LEAGUE_PLAY_MODE playMode)
        {
            _select_play_mode = playMode;
        }

        public bool IsExhibitionMode()
        {
            return _is_exhibition_mode;
        }

        public bool IsUseGameSkipTicket()
        {
            return _select_use_game_skip_ticket;
        }

        public List<League2DeckData> GetUserDeckDataList()
        {
            return _deck_data_list;
        }

        public List<int> GetMyMemberInjuryManIdList()
        {
            return _my_member_injury_man_id_list;
        }

        /// <summary>
        /// Delegates to the rental-select window and assumes it was registered in InitScene.
        /// </summary>
        public List<int> GetFriendIdList()
        {
            return GetSubWndClass<SubWnd_RentalSelect>().GetFriendIdList();
        }

        public void SetDoubleTry(bool enable)
        {
            _select_is_double_try = enable;
        }

        /// <summary>
        /// Reads the selected division directly, so a division must be chosen through
        /// SetSelectLeagueDivision before this is called.
        /// </summary>
        public int GetSelectLeagueId()
        {
            return _select_league_division._league_id;
        }

        /// <summary>
        /// Returns 0 instead of throwing when no division is selected.
        /// </summary>
        public int GetSelectDivisionId()
        {
            if (_select_league_division == null)
            {
                return 0;
            }
            return _select_league_division._division_id;
        }

        public int GetSelectExhibitionId()
        {
            if (_select_exhibition_data == null)
            {
                return 0;
            }
            return _select_exhibition_data._exhibition_id;
        }

        public League2UserInfoData GetSelectExhibitionUserData()
        {
            return _select_exhibition_user_data;
        }

        /// <summary>
        /// Picks the exhibition id in exhibition mode and the league id otherwise, so the same
        /// caller works in both modes.
        /// </summary>
        public int GetSelectLeagueId_OR_ExhibitionId()
        {
            if (IsExhibitionMode())
            {
                return GetSelectExhibitionId();
            }
            else
            {
                return GetSelectLeagueId();
            }
        }

        public LEAGUE_TYPE GetSelectLeagueType()
        {
            if (IsExhibitionMode())
            {
                return LEAGUE_TYPE.EXHIBTION;
            }
            else
            {
                return LEAGUE_TYPE.NORMAL;
            }
        }

        public League2DivisionDataM GetSelectLeagueDivision()
        {
            return _select_league_division;
        }

        public Exhibition2DataM GetSelectExhibision()
        {
            return _select_exhibition_data;
        }

        public DragonLeague2Data GetDragonLeagueData()
        {
            return _dragonLeagueData;
        }

        public ScoreAttackUserDataICls GetScoreAttackUserDataICls()
        {
            return _score_attack_user_data_i_cls;
        }

        /// <summary>
        /// Needs the score-attack data from the server response; that field stays null when the key
        /// was absent.
        /// </summary>
        public ScoreAttackUserDataI GetScoreAttackUserDataI(int stage)
        {
            return _score_attack_user_data_i_cls.GetScoreAttackUserDataI(stage);
        }

        public int GetEventTotalPoint()
        {
            return _event_total_point;
        }

        public bool GetGameFirstWinFlg()
        {
            return _game_first_win_flg;
        }

        /// <summary>
        /// Runs the transition as a coroutine and keeps its handle so that CancelMoveWnd can stop
        /// it partway.
        /// </summary>
        public void SetMoveWnd(SubWnd next_wnd)
        {
            _next_move_coroutine = StartCoroutine(tmp_NextWnd(next_wnd));
        }

        /// <summary>
        /// Switches at once, with no indicator and no wait for the next window to become ready. The
        /// old window is ended with true where tmp_NextWnd passes false, and _prev_sub_wnd is not
        /// updated. A window must already be active, and StartScene's first transition only sets
        /// one when tmp_NextWnd finishes.
        /// </summary>
        public void SetMoveWnd_Quick(SubWnd sub_wnd)
        {

            _active_sub_wnd.EndWnd(true);
            _active_sub_wnd = sub_wnd;
            _active_sub_wnd.StartupMenu();

            _active_sub_wnd.StartWnd_Quick();


            bool is_show_motivation = _active_sub_wnd.IsShowMotivation();
            _motivationDispObj.SetActive(is_show_motivation);
        }

        /// <summary>
        /// Stops a pending tmp_NextWnd and forces the given window to be active. Work already done
        /// by the stopped coroutine, such as the indicator panel or the next window's StartupWnd,
        /// is not undone here.
        /// </summary>
        public void CancelMoveWnd(SubWnd active_sub_wnd)
        {
            if (_next_move_coroutine != null)
            {
                StopCoroutine(_next_move_coroutine);
            }
            _active_sub_wnd = active_sub_wnd;
        }

        Coroutine _next_move_coroutine = null;
		
		/// <summary>
		/// Order matters: show the indicator, prepare the next window and wait until it reports
		/// ready, end the current window, then start the next one. The old window therefore stays
		/// visible while the new one loads. The active window reference is swapped only at the end,
		/// so _active_sub_wnd still names the old window during the wait.
		/// </summary>
		IEnumerator tmp_NextWnd(SubWnd next_wnd)
        {
			// Captured before any yield, so the window that gets ended is the one active when the
			// move began.
			var now_wnd = _active_sub_wnd;
			var game_mgr = GameMgr.GetInstance();
			game_mgr.StartIndicatorPanel(0.5f);
			// Gives the indicator panel one frame to appear before the next window starts its
			// setup work.
			yield return null;
			if (next_wnd != null)
			{
				next_wnd.StartupWnd();
				while (!next_wnd.IsOKStartWnd())
				{
					yield return null;
				}
			}
			if (now_wnd != null)
			{
				now_wnd.EndWnd(false);
			}
			if (next_wnd != null)
			{
				next_wnd.StartupMenu();
				next_wnd.StartWnd();
				
				// Each window decides whether the motivation display is visible while it is shown.
				bool is_show_motivation = next_wnd.IsShowMotivation();
				_motivationDispObj.SetActive(is_show_motivation);
			}
            game_mgr.EndIndicatorPanel();

            // A null next_wnd is allowed: the current window is ended and the active reference
            // becomes null.
            _prev_sub_wnd = _active_sub_wnd;
            _active_sub_wnd = next_wnd;
		}

        /// <summary>
        /// Runs before startup data exists. It only wires up the sub windows and finds objects; the
        /// data-dependent work is left to tmp_pre_startup and StartScene.
        /// </summary>
        public override void InitScene()
        {
            base.InitScene();
            _is_exhibition_mode = false;
            // Any nonzero first scene parameter selects exhibition mode. tmp_DivisionChangeMsg
            // reloads the scene with a leading 0 in its name.
            if (GetParamInt(0, 0) != 0)
            {
                _is_exhibition_mode = true;
            }

            _is_division_change_ok = false;
            _is_play_scenario = false;

            GameObject gameobj_root = this.gameObject;

            // The template container is hidden so its contents act only as sources for the GetSrc*
            // lookups.
            _items_obj = Common.GetFindGameObj_formPath(gameobj_root, "Items");
            _items_obj.SetActive(false);

            // Each block below follows the same pattern: find the named child, add or reuse the
            // matching SubWnd component, call Startup with this manager, and register it in
            // _sub_wnd_list. The object path names must match the scene hierarchy exactly as
            // written.
            GameObject league_select = Common.GetFindGameObj_formPath(gameobj_root, "League2Select");
            SubWnd_LeagueSelect select_wnd = Common.Add_OR_GetComponent<SubWnd_LeagueSelect>(league_select);
            select_wnd.Startup(this);
            _sub_wnd_list.Add(select_wnd);

            GameObject league_confirm = Common.GetFindGameObj_formPath(gameobj_root, "League2DivisionConfirm");
            SubWnd_DivisionConfirm confirm_wnd = Common.Add_OR_GetComponent<SubWnd_DivisionConfirm>(league_confirm);
            confirm_wnd.Startup(this);
            _sub_wnd_list.Add(confirm_wnd);

            GameObject rental_select = Common.GetFindGameObj_formPath(gameobj_root, "RentalSelect");
            SubWnd_RentalSelect rental_wnd = Common.Add_OR_GetComponent<SubWnd_RentalSelect>(rental_select);
            rental_wnd.Startup(this);
            _sub_wnd_list.Add(rental_wnd);

            GameObject team_edit = Common.GetFindGameObj_formPath(gameobj_root, "League2TeamEdit");
            SubWnd_TeamEdit team_edit_wnd = Common.Add_OR_GetComponent<SubWnd_TeamEdit>(team_edit);
            team_edit_wnd.Startup(this);
            _sub_wnd_list.Add(team_edit_wnd);

            GameObject game_starting = Common.GetFindGameObj_formPath(gameobj_root, "GameStarting");
            SubWnd_GameStarting starting_wnd = Common.Add_OR_GetComponent<SubWnd_GameStarting>(game_starting);
            starting_wnd.Startup(this);
            _sub_wnd_list.Add(starting_wnd);

            GameObject exhibition_select = Common.GetFindGameObj_formPath(gameobj_root, "Exhivition Select");
            SubWnd_ExhibitionSelect exhibition_wnd = Common.Add_OR_GetComponent<SubWnd_ExhibitionSelect>(exhibition_select);
            exhibition_wnd.Startup(this);
            _sub_wnd_list.Add(exhibition_wnd);

            GameObject exhibition_scene_top = Common.GetFindGameObj_formPath(gameobj_root, "ExhibitionTop");
            SubWnd_ExhibitionTop exhibition_top_wnd = Common.Add_OR_GetComponent<SubWnd_ExhibitionTop>(exhibition_scene_top);
            exhibition_top_wnd.Startup(this);
            _sub_wnd_list.Add(exhibition_top_wnd);

            GameObject dragon_league_root = Common.GetFindGameObj_formPath(gameobj_root, "DragonLeague");
            SubWnd_DragonLeagueTop dragon_league_top = Common.Add_OR_GetComponent<SubWnd_DragonLeagueTop>(dragon_league_root);
            dragon_league_top.Startup(this);
            _sub_wnd_list.Add(dragon_league_top);

            GameObject exhibition_friend_match = Common.GetFindGameObj_formPath(gameobj_root, "FrendlyMatch_IDorFriend_select");
            SubWnd_FriendMatchTop exhibition_friend_match_top = Common.Add_OR_GetComponent<SubWnd_FriendMatchTop>(exhibition_friend_match);
            exhibition_friend_match_top.Startup(this);
            _sub_wnd_list.Add(exhibition_friend_match_top);

            GameObject exhibition_friend_match_regist = Common.GetFindGameObj_formPath(gameobj_root, "FriendlyMatch_ID");
            SubWnd_FriendMatchRegist exhibition_friend_match_regist_top = Common.Add_OR_GetComponent<SubWnd_FriendMatchRegist>(exhibition_friend_match_regist);
            exhibition_friend_match_regist_top.Startup(this);
            _sub_wnd_list.Add(exhibition_friend_match_regist_top);

            GameObject exhibition_friend_match_friend = Common.GetFindGameObj_formPath(gameobj_root, "FriendlyMatch_friend");
            SubWnd_FriendMatchFriend exhibition_friend_match_friend_top = Common.Add_OR_GetComponent<SubWnd_FriendMatchFriend>(exhibition_friend_match_friend);
            exhibition_friend_match_friend_top.Startup(this);
            _sub_wnd_list.Add(exhibition_friend_match_friend_top);

            GameObject exhibition_friend_match_result = Common.GetFindGameObj_formPath(gameobj_root, "FriendlyMatch_history");
            SubWnd_FriendMatchResult exhibition_friend_match_result_top = Common.Add_OR_GetComponent<SubWnd_FriendMatchResult>(exhibition_friend_match_result);
            exhibition_friend_match_result_top.Startup(this);
            _sub_wnd_list.Add(exhibition_friend_match_result_top);

            GameObject team_btl_team_select = Common.GetFindGameObj_formPath(gameobj_root, "team_competition_entry");
            SubWnd_TeamBtlTeamSelect team_btl_team_select_wnd = Common.Add_OR_GetComponent<SubWnd_TeamBtlTeamSelect>(team_btl_team_select);
            team_btl_team_select_wnd.Startup(this);
            _sub_wnd_list.Add(team_btl_team_select_wnd);

            // The motivation display is also toggled per window by IsShowMotivation and by
            // SetActiveMenu_Act.
            _motivationDispObj = Common.GetFindGameObj_formPath(gameobj_root, "Yaruki");
            _venus_heart_obj = Common.GetFindGameObj_formPath(this.gameObject, "heart");

            // The flag is cleared before the startup coroutine starts, so IsStartSceneOK stays
            // false until all three steps finish.
            _is_startup_cmp = false;
            StartCoroutine(tmp_pre_startup());
        }

        /// <summary>
        /// Matches on exact runtime type, so a subclass of T is not returned; returns null when no
        /// registered window has type T.
        /// </summary>
        public T GetSubWndClass<T>() where T : SubWnd
        {
            for (int i = 0; i < _sub_wnd_list.Count; ++i)
            {
                if (_sub_wnd_list[i].GetType() == typeof(T))
                {
                    return (T)_sub_wnd_list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Both the GameMgr menu setup and this scene's own startup must finish before the scene
        /// may start.
        /// </summary>
        public override bool IsStartSceneOK()
        {
            if (!GameMgr.GetInstance().IsFinishInitMenu())
            {
                return false;
            }
            return _is_startup_cmp;
        }

        public List<Exhibition2DataM> GetExhibitionDataMList()
        {
            return _exhibition_data_m_list;
        }

        public List<League2DataM> GetLeagueDataMList()
        {
            return _league_data_m_list;
        }

        /// <summary>
        /// Linear scan of the active exhibitions; returns the first with the id, or null.
        /// </summary>
        public Exhibition2DataM GetExhibitionDataM(int exhibition_id)
        {
            for (int i = 0; i < _exhibition_data_m_list.Count; ++i)
            {
                if (_exhibition_data_m_list[i]._exhibition_id == exhibition_id)
                {
                    return _exhibition_data_m_list[i];
                }
            }
            return null;
        }

        public Exhibition2RewardDataM GetExhibitionRewardDataM(int exhibition_id)
        {
            for (int i = 0; i < _exhibition_reward_data_m_list.Count; ++i)
            {
                if (_exhibition_reward_data_m_list[i]._exhibition_id == exhibition_id)
                {
                    return _exhibition_reward_data_m_list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Searches only the active league list, so an inactive league id returns null even when
        /// GameMgr has data for it.
        /// </summary>
        public League2DataM GetLeagueDataM(int league_id)
        {
            for (int i = 0; i < _league_data_m_list.Count; ++i)
            {
                if (_league_data_m_list[i]._league_id == league_id)
                {
                    return _league_data_m_list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Both ids must match; returns the first such user record, or null.
        /// </summary>
        public League2DivisionDataI GetDivisionDataI(int league_id, int division_id)
        {
            for (int i = 0; i < _division_data_i_list.Count; ++i)
            {
                if (
                    _division_data_i_list[i]._league_id == league_id
                    && _division_data_i_list[i]._division_id == division_id
                  )
                {
                    return _division_data_i_list[i];
                }
            }
            return null;
        }

        public League2RewardDataM GetLeagueRewardData(int league_id, int division_id)
        {
            for (int i = 0; i < _league_reward_data_m_list.Count; ++i)
            {
                if (
                    _league_reward_data_m_list[i]._league_id == league_id
                    && _league_reward_data_m_list[i]._division_id == division_id
                  )
                {
                    return _league_reward_data_m_list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// LEAGUE prologues must also match event_id; any other type returns the first entry of
        /// that type. For example, with LEAGUE entries for events 3 and 5, asking for (LEAGUE, 5)
        /// returns the second, and (LEAGUE, -1) returns null unless an entry has event id -1.
        /// </summary>
        public AdvPrologue GetLeagueAdvPrologueData(AdvPrologue.SCENARIO_TYPE type, int event_id=-1)
        {
            for (int i = 0; i < _adv_prologue_data_list.Count; ++i)
            {
                if (_adv_prologue_data_list[i]._type == type)
                {
                    if (type == AdvPrologue.SCENARIO_TYPE.LEAGUE)
                    {
                        if (_adv_prologue_data_list[i]._event_id == event_id)
                        {
                            return _adv_prologue_data_list[i];
                        }
                    }
                    else
                    {
                        return _adv_prologue_data_list[i];
                    }
                }
            }
            return null;
        }

        public TeamBtlDataI GetTeamBtlDataI(int exhibition_id)
        {
            for (int i = 0; i < _team_btl_data_i_list.Count; ++i)
            {
                TeamBtlDataI tmp_team_btl_data_i = _team_btl_data_i_list[i];
                if (tmp_team_btl_data_i.GetExhibitionId() == exhibition_id)
                {
                    return tmp_team_btl_data_i;
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces the record with the same exhibition id in place, or appends it when none
        /// exists, so the list keeps one record per exhibition id.
        /// </summary>
        public void SetTeamBtlDataI(TeamBtlDataI team_btl_i)
        {
            for (int i = 0; i < _team_btl_data_i_list.Count; ++i)
            {
                TeamBtlDataI tmp_team_btl_data_i = _team_btl_data_i_list[i];
                if (tmp_team_btl_data_i.GetExhibitionId() == team_btl_i.GetExhibitionId())
                {
                    _team_btl_data_i_list[i] = team_btl_i;
                    return;
                }
            }
            _team_btl_data_i_list.Add(team_btl_i);
        }

        public TeamBtlDataW GetTeamBtlDataW(int exhibition_id)
        {
            for (int i = 0; i < _team_btl_data_w_list.Count; ++i)
            {
                TeamBtlDataW tmp_team_btl_data_w = _team_btl_data_w_list[i];
                if (tmp_team_btl_data_w.GetExhibitionId() == exhibition_id)
                {
                    return tmp_team_btl_data_w;
                }
            }
            return null;
        }



        /// <summary>
        /// Rebuilds the deck list the same way StartScene does, so it picks up deck changes made in
        /// GameMgr since then.
        /// </summary>
        public void ResetUserDeck()
        {
            Dictionary<int, Deck2.DeckData> deck_data_map = GameMgr.GetInstance().GetDeckDataAry();
            int user_id = UserData.GetUserId();
            _deck_data_list = League2DeckData.CreateList_fromDeckDataDictionary(
                user_id, deck_data_map);
        }

        /// <summary>
        /// Returns the first division in the league's list that reports IsPlaying(false). Because
        /// of the sort in tmp_SetupData, that list runs from the highest division id down.
        /// </summary>
        League2DivisionDataM GetPlayingDivisionDataM(League2DataM league_m)
        {
            List<League2DivisionDataM> division_m_list = league_m.GetDivisionDataMList();
            for (int i = 0; i < division_m_list.Count; ++i)
            {
                if (division_m_list[i].IsPlaying(false))
                {
                    return division_m_list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Ties cannot displace the current pick, since only a strictly larger id replaces it. For
        /// example, user data for divisions 1 and 3 gives division 3.
        /// </summary>
        League2DivisionDataM GetDeepestDivisionDataM(League2DataM league_m)
        {
            League2DivisionDataM deepest_division_m = null;
            List<League2DivisionDataM> division_m_list = league_m.GetDivisionDataMList();
            for (int i = 0; i < division_m_list.Count; ++i)
            {
                if (division_m_list[i].GetDivisionDataI() == null)
                {
                    continue;
                }
                if (
                    deepest_division_m == null
                    || division_m_list[i]._division_id > deepest_division_m._division_id
                  )
                {
                    deepest_division_m = division_m_list[i];
                }
            }
            return deepest_division_m;
        }

        /// <summary>
        /// Marks one division per non-score-attack league as pre-playing, then tries prologues in
        /// priority order. If any prologue starts, the method returns before the motivation, deck
        /// and window setup, because the scene is being left.
        /// </summary>
        public override void StartScene()
        {
            for (int i = 0; i < _league_data_m_list.Count; ++i)
            {
                League2DataM league_m = _league_data_m_list[i];
                // When no division is being played, the highest-id division that has user data is
                // used instead. If there is none, the result is null and the SetPrePlaying call
                // below is skipped.
                League2DivisionDataM playing_division_m = GetPlayingDivisionDataM(league_m);
                if (playing_division_m == null)
                {
                    playing_division_m = GetDeepestDivisionDataM(league_m);
                }

                // Score-attack leagues never get the pre-playing mark.
                if (league_m.IsEvent_ScoreAttack() == false && playing_division_m != null)
                {
                    playing_division_m.GetDivisionDataI().SetPrePlaying(true);
                }
            }

            // EVENT and LEAGUE prologues are tried only while the event banner flag is set, while
            // TUTORIAL and TEAM_BTL are tried in every case.
            if (PlayScenarioPrologue(AdvPrologue.SCENARIO_TYPE.TUTORIAL))
            {
                return;
            }

            bool is_event = GameMgr.GetInstance().GetEventBannerFlg();
            if (is_event)
            {
                if (PlayScenarioPrologue(AdvPrologue.SCENARIO_TYPE.EVENT))
                {
                    return;
                }
                int event_id = GameMgr.GetInstance().GetEventBannerId();
                if (PlayScenarioPrologue(AdvPrologue.SCENARIO_TYPE.LEAGUE, event_id))
                {
                    return;
                }
            }

            if (PlayScenarioPrologue(AdvPrologue.SCENARIO_TYPE.TEAM_BTL))
            {
                return;
            }

            // モチベーション情報の初期化
            MotivationManager motivationMgr = _motivationDispObj.GetComponent<MotivationManager>();
            // Init runs first; the currency total and the cure callback are set after it.
            motivationMgr.Init();
            motivationMgr.SetAccountItemData(GameMgr.GetInstance().GetVirtualCurrancySum());
            // After a cure, the heart counter is refreshed and then any action set through
            // SetMotivationCureAction runs.
            motivationMgr.SetCostomCureAction(() =>
            {
                _venus_heart_obj.GetComponent<NumberDisp>().updateDisp();
                if (_motivation_cure_custom_act != null)
                {
                    _motivation_cure_custom_act();
                }
                return;
            });

            // ユーザのデッキ情報を作成
            Dictionary<int, Deck2.DeckData> deck_data_map = GameMgr.GetInstance().GetDeckDataAry();
            int user_id = UserData.GetUserId();
            _deck_data_list = League2DeckData.CreateList_fromDeckDataDictionary(
                user_id, deck_data_map);


            // The first window depends on the mode. InitWnd runs before SetMoveWnd, so the window
            // is prepared before tmp_NextWnd calls StartupWnd on it.
            if (_is_exhibition_mode == true)
            {
                var exhibition_wnd = GetSubWndClass<SubWnd_ExhibitionSelect>();
                exhibition_wnd.InitWnd();
                SetMoveWnd(exhibition_wnd);
            }
            else
            {
                SubWnd league_wnd = null;
                league_wnd = GetSubWndClass<SubWnd_LeagueSelect>();
                (league_wnd as SubWnd_LeagueSelect).InitWnd();
                SetMoveWnd(league_wnd);
            }

            // These pop-ups are shown only when the scene has no tutorial: the login bonus notice
            // if it is due, otherwise the present box confirmation.
            if (!Singleton<SceneTutorialManager>.GetInstance().IsSceneHaveTutorial)
            {
                if (ConfirmLoiginBonus.IsShowLoginBonusNotification())
                {
                    ConfirmLoiginBonus.ShowLoginBonusNotification();
                }
                else
                {
                    PresentBoxOverConfirm.Create(Singleton<UserInfo>.GetInstance().PresentGeneralNum, null);
                }
            }

            // Starts the motivation refresh loop, which runs for the rest of the scene.
            StartCoroutine(coroutine_UpdateAct());
        }

        /// <summary>
        /// Searches the sorted master list of all divisions, not only those linked to active
        /// leagues.
        /// </summary>
        public League2DivisionDataM GetDivisionDataM(int league_id, int division_id)
        {
            for (int i = 0; i < _league_division_data_m_list.Count; ++i)
            {
                League2DivisionDataM division_m = _league_division_data_m_list[i];
                if (division_m._league_id == league_id && division_m._division_id == division_id)
                {
                    return division_m;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs only when at least one registration is queued. The list is cleared before the
        /// request is sent, so entries queued later are not included. The startup loader is reused,
        /// or created if missing, and restarted.
        /// </summary>
        public override void StartEndScene()
        {
            //----- フレンド登録対象者の登録要求 ------
            string update_id = Common.JoinTextEx<string>(friendmatch_regist_list, "|");
            if (update_id != string.Empty)
            {
                friendmatch_regist_list.Clear();
                if (_http_loader == null)
                {
                    _http_loader = new HttpLoader();
                }
                _http_loader.Startup();
                var query = new Dictionary<string, object>();
                query["update_id"] = update_id;
                string php_url = Common.GetWebServerURL("web/league2/exe_friendmatch_data.php");
                _http_loader.AddRequest("get_data", php_url, query, HttpRequest2.SIMPLE_MODE.NONE);
                _http_loader.StartRequest();
            }
        }

        /// <summary>
        /// When StartEndScene sent nothing, this reports on the loader left from startup, whose
        /// request had already completed.
        /// </summary>
        public override bool IsEndSceneOK()
        {
            return _http_loader.IsCmpAll();
        }

        /// <summary>
        /// Order: end the active window, destroy every window, release this scene's assets, then
        /// clear the shared state below.
        /// </summary>
        public override void DestoryScene()
        {
            if (_active_sub_wnd != null)
            {
                // Passes false, the same value tmp_NextWnd uses for a normal end.
                _active_sub_wnd.EndWnd(false);
                _active_sub_wnd = null;
            }
            for (int i = 0; i < _sub_wnd_list.Count; ++i)
            {
                _sub_wnd_list[i].DestoryWnd();
            }
            Singleton<GameAssetMgr>.GetInstance().ReleaseAsset(ASSET_CTRL_KEY);

            // プロローグを見て終了した場合のみスキップ。リザルトを見て戻っていた場合はちゃんと取得する。
            if (_is_play_scenario == false)
            {
                GameMgr.GetInstance().SetEventBannerFlg(false);
            }

            // Unloads exactly the sound effects loaded in step 2.
            foreach (string se in _load_se)
            {
                AudioManager.UnloadSe(se);
            }

            // Drops the generic cache store, so values set through SetCacheData do not survive
            // into the next scene.
            DataCache.GetInstance().removeCache("League2Select");

            GameLib.GameMgr.GetInstance().ReleaseScenarioInfoAll();
        }

        /// <summary>
        /// Parses the "get_league_data" response into the lists, then links master records, user
        /// records and rewards to each other. Absent keys leave their lists empty. Each id array
        /// arrives as a dictionary whose values are parsed as ints, so a non-numeric value throws.
        /// </summary>
        void tmp_SetupData(HttpLoader http_loader)
        {
            var response = http_loader.GetResponceData("get_league_data");
            if (response.ContainsKey("active_league_data_id_ary"))
            {
                var query_id_ary = response["active_league_data_id_ary"] as IDictionary<string, object>;
                foreach (KeyValuePair<string, object> data in query_id_ary)
                {
                    _active_league_id_list.Add(System.Int32.Parse(data.Value.ToString()));
                }
            }

            if (response.ContainsKey("active_exhibition_data_m_id_ary"))
            {
                var query_id_ary = response["active_exhibition_data_m_id_ary"] as IDictionary<string, object>;
                foreach (KeyValuePair<string, object> data in query_id_ary)
                {
                    _active_exhibition_list.Add(System.Int32.Parse(data.Value.ToString()));
                }
            }

            if (response.ContainsKey("my_member_injury_man_id_ary"))
            {
                var query_id_ary = response["my_member_injury_man_id_ary"] as IDictionary<string, object>;
                foreach (KeyValuePair<string, object> data in query_id_ary)
                {
                    _my_member_injury_man_id_list.Add(System.Int32.Parse(data.Value.ToString()));
                }
            }

            // Both casts are direct, so an "event_data" value without an "event" dictionary throws
            // here.
            if(response.ContainsKey("event_data"))
            {
                Dictionary<string, object> dic_event_data = (Dictionary<string, object>)response["event_data"];
                GameLib.EventDataMgr.GetInstance().SetData((Dictionary<string, object>)dic_event_data["event"]);
            }


            // Defaults to showing the demote point. Only an integer 0 hides it, and a value that
            // fails to parse also becomes 0, because TryParse outputs 0 on failure. For example,
            // "2" shows it, while "0" or "x" hides it.
            _is_view_demote_point = true;
            if (response.ContainsKey("is_view_demote_point"))
            {
                int tmp_int = 1;
                int.TryParse(response["is_view_demote_point"].ToString(), out tmp_int);
                if (tmp_int != 0)
                {
                    _is_view_demote_point = true;
                }
                else
                {
                    _is_view_demote_point = false;
                }
            }

            if (response.ContainsKey("league_division_data_i_ary"))
            {
                var muse_song_ary = response["league_division_data_i_ary"] as IDictionary<string, object>;
                foreach (KeyValuePair<string, object> data in muse_song_ary)
                {
                    League2DivisionDataI tmp_data = new League2DivisionDataI();
                    tmp_data.SetData_fromMetaObj(data.Value as IDictionary<string, object>);
                    _division_data_i_list.Add(tmp_data);
                }
            }

            if (response.ContainsKey("team_btl_data_i_ary"))
            {
                var team_btl_data_i_ary = response["team_btl_data_i_ary"] as IDictionary<string, object>;
                foreach (KeyValuePair<string, object> data in team_btl_data_i_ary)
                {
                    TeamBtlDataI tmp_data = new TeamBtlDataI();
                    tmp_data.SetData_fromMetaObj(data.Value as IDictionary<string, object>);
                    _team_btl_data_i_list.Add(tmp_data);
                }
            }

            
            if (response.ContainsKey("team_btl_data_w_ary"))
            {
                var team_btl_data_w_ary = response["team_btl_data_w_ary"] as IDictionary<string, object>;
                foreach (KeyValuePair<string, object> data in team_btl_data_w_ary)
                {
                    TeamBtlDataW tmp_data = new TeamBtlDataW();
                    tmp_data.SetData_fromMetaObj(data.Value as IDictionary<string, object>);
                    _team_btl_data_w_list.Add(tmp_data);
                }
            }
            
            // The key is used as spelled. Without it, _score_attack_user_data_i_cls stays null.
            if (response.ContainsKey("score_attak_user_data_i_cls"))
            {
                _score_attack_user_data_i_cls = new ScoreAttackUserDataICls();
                _score_attack_user_data_i_cls.SetData_fromMetaObj(
                    response["score_attak_user_data_i_cls"] as IDictionary<string, object>
                );
            }

            if (response.ContainsKey("league_division_play_data_i_ary"))
            {
                var muse_song_ary = response["league_division_play_data_i_ary"] as IDictionary<string, object>;
                foreach (KeyValuePair<string, object> data in muse_song_ary)
                {
                    League2DivisionPlayDataI tmp_data = new League2DivisionPlayDataI();
                    tmp_data.SetData_fromMetaObj(data.Value as IDictionary<string, object>);
                    _league_divison_play_data_i_list.Add(tmp_data);
                }
            }

            if (response.ContainsKey("dragon_league_data"))
            {
                _dragonLeagueData = new DragonLeague2Data();
                _dragonLeagueData.SetDragonLeagueData((Dictionary<string, object>)response["dragon_league_data"]);
            }

          //プロローグの見たどうかの判定追加
           if(response.ContainsKey("adv_data_ary"))
            {
                var query_divison_play_data = response["adv_data_ary"] as IDictionary<string, object>;
                foreach(KeyValuePair<string, object>data in query_divison_play_data )
                {
                    AdvPrologue adv_data = new AdvPrologue();
                    adv_data.SetData_fromMetaObj(data.Value as IDictionary<string, object>);
                    _adv_prologue_data_list.Add(adv_data);
                }
            }

            if (response.ContainsKey("game_first_win_flg"))
            {
                _game_first_win_flg = (int.Parse(response["game_first_win_flg"].ToString()) != 0) ? true : false;
            }


            // Keeps the server's order of active ids and skips any that GameMgr has no master
            // record for.
            GameMgr rGameMgr = GameMgr.GetInstance();
            _league_data_m_list = new List<League2DataM>();
            for (int i = 0; i < _active_league_id_list.Count; ++i)
            {
                League2DataM league_m = rGameMgr.GetLeagueDataM(_active_league_id_list[i]);
                if (league_m == null)
                {
                    continue;
                }
                _league_data_m_list.Add(league_m);
            }

            // The comparator orders by league id ascending, then by division id descending. For
            // example, (league 2, div 1), (1, 1), (1, 3) sort to (1, 3), (1, 1), (2, 1).
            _league_division_data_m_list.Clear();
            _league_division_data_m_list.AddRange(rGameMgr.GetLeagueDivisionDataMList());
            _league_division_data_m_list.Sort(
                delegate(League2DivisionDataM a, League2DivisionDataM b)
                {
                    if (a._league_id > b._league_id)
                    {
                        return 1;
                    }
                    else if (a._league_id < b._league_id)
                    {
                        return -1;
                    }
                    else
                    {
                        if (a._division_id > b._division_id)
                        {
                            return -1;
                        }
                        else if (a._division_id < b._division_id)
                        {
                            return 1;
                        }
                    }
                    return 0;
                }
            );

            _league_reward_data_m_list = rGameMgr.GetLeagueRewardDataMList();
            _exhibition_data_m_list = new List<Exhibition2DataM>();
            for (int i = 0; i < _active_exhibition_list.Count; ++i)
            {
                Exhibition2DataM exhibition_m = rGameMgr.GetExhibitionDataM(_active_exhibition_list[i]);
                if (exhibition_m == null)
                {
                    continue;
                }
                _exhibition_data_m_list.Add(exhibition_m);
            }


            _exhibition_reward_data_m_list = rGameMgr.GetExhibitionRewardDataMList();

            //--- 参照関係をつなげて行く。。 ---
            //リーグ配下の階級を登録し。
            //階級に参照を渡す。
            List<League2DataM> league_data_m_list = rGameMgr.GetLeagueDataMList();
            // Clears the divisions of every league GameMgr knows, active or not, so each league
            // holds only the divisions linked in the loop below.
            for (int i = 0; i < league_data_m_list.Count; ++i)
            {
                league_data_m_list[i].ClearDivisionDataM();
            }
            // Only divisions of active leagues are linked, because GetLeagueDataM searches the
            // active list. Division, user record and reward are cross-referenced both ways, and a
            // missing user record or reward is stored as null on the division.
            for (int i = 0; i < _league_division_data_m_list.Count; ++i)
            {
                League2DivisionDataM division_data_m = _league_division_data_m_list[i];
                League2DataM league_data_m = GetLeagueDataM(division_data_m._league_id);
                if (league_data_m == null)
                {
                    continue;
                }
                League2DivisionDataI division_data_i = GetDivisionDataI(division_data_m._league_id, division_data_m._division_id);
                League2RewardDataM league_reward_data = GetLeagueRewardData(division_data_m._league_id, division_data_m._division_id);
                league_data_m.AddDivisionDataM(division_data_m);
                if (league_reward_data != null)
                {
                    league_reward_data.SetLeagueDivisionDataM(division_data_m);
                }
                division_data_m.SetDivisionDataI(division_data_i);
                division_data_m.SetLeagueRewardData(league_reward_data);

                if (division_data_i != null)
                {
                    division_data_i.SetDivisionDataM(division_data_m);
                }
            }

            // Play records without a matching division record are skipped, so they are reachable
            // only through the raw list.
            for (int i = 0; i < _league_divison_play_data_i_list.Count; ++i)
            {
                League2DivisionPlayDataI play_data_i = _league_divison_play_data_i_list[i];
                League2DivisionDataI division_data_i = GetDivisionDataI(play_data_i.GetLeagueId(), play_data_i.GetDivisionId());
                if (division_data_i == null)
                {
                    continue;
                }
                division_data_i.AddDivisionPlayDataIList(play_data_i);
                play_data_i.SetDivisionUserData(division_data_i);

            }

            // Exhibitions without a reward record are left unlinked; the rest are linked in both
            // directions.
            for (int i = 0; i < _exhibition_data_m_list.Count; ++i)
            {
                Exhibition2DataM exhibition_m = _exhibition_data_m_list[i];
                Exhibition2RewardDataM exhibition_reward_m = GetExhibitionRewardDataM(exhibition_m._exhibition_id);
                if (exhibition_reward_m == null)
                {
                    continue;
                }
                exhibition_reward_m.SetExhibitionDataM(exhibition_m);
                exhibition_m.SetRewardData(exhibition_reward_m);
            }

            return;
        }

        /// <summary>
        /// The steps run strictly in sequence; the startup flag is raised only after step 3
        /// returns.
        /// </summary>
        IEnumerator tmp_pre_startup()
        {
            yield return StartCoroutine(tmp_pre_startup_step1());
            yield return StartCoroutine(tmp_pre_startup_step2());
            yield return StartCoroutine(tmp_pre_startup_step3());

            _is_startup_cmp = true;
            yield break;
        }

        IEnumerator tmp_pre_startup_step1()
        {
            //--- Gameマネージャからメニュー情報を取得するためのリクエスト ---
            GameMgr rGameMgr = GameMgr.GetInstance();
            // The menu request is issued before this scene's own request so both can load at the
            // same time; InitStartMenu runs only after this scene's request finishes.
            rGameMgr.RequestMenuResponse();

            //--- LeagueSelect要求、取得 ---
            _http_loader = new HttpLoader();
            _http_loader.Startup();

            var query = new Dictionary<string, object>();
            // Both endpoints are registered under the key "get_league_data", so tmp_SetupData
            // reads the response the same way in either mode.
            if (_is_exhibition_mode)
            {
                _http_loader.AddRequest("get_league_data", Common.GetWebServerURL("web/league2/get_exhibition_data.php"), query, HttpRequest2.SIMPLE_MODE.NONE);
            }
            else
            {
                _http_loader.AddRequest("get_league_data", Common.GetWebServerURL("web/league2/get_league_data.php"), query, HttpRequest2.SIMPLE_MODE.NONE);
            }
            
            _http_loader.StartRequest();

            while (!_http_loader.IsCmpAll())
            {
                yield return null;
            }

            rGameMgr.InitStartMenu();
            if (IsExhibitionMode())
            {
                // The help page is overridden only in exhibition mode.
                rGameMgr.GetMenu().SetHelpUrl("web/html/help/help_league_exhibition.html");
            }
            rGameMgr.InitFooterManager(MenuHiddenFooterManager.FooterType.Common);

            // Parsing happens only after the menu init, at the end of step 1, so step 2 can use
            // the parsed lists.
            tmp_SetupData(_http_loader);
        }

        IEnumerator tmp_pre_startup_step2()
        {
            // Sound loads are started first and waited on last, so they overlap the image and
            // asset loads.
            foreach (string se in _load_se)
            {
                AudioManager.LoadSe(se);
            }

            DataLoaderMgr data_mgr = DataLoaderMgr.GetInstance();
            //--- LeagueSelect 画像のロード ---
            for (int i = 0; i < _league_data_m_list.Count; ++i)
            {
                League2DataM data = _league_data_m_list[i];
                string url = Common.GetDataServerURL(data._image, "cmn/");
                // The record itself is passed as the parameter, so the callback sets the texture
                // on the right record. A failed load leaves the texture unset and does not stop
                // startup.
                data_mgr.requestLoad(1, url, data,
                    delegate(bool a_isSuccess, int a_type, string a_url, System.Object a_load_data, System.Object a_param_data)
                    {
                        if (!a_isSuccess)
                        {
                            return;
                        }
                        League2DataM l_param_data = (League2DataM)a_param_data;
                        l_param_data.SetSymbolTexture((Texture)a_load_data);

                        return;
                    }
                );
            }

            for (int i = 0; i < _exhibition_data_m_list.Count; ++i)
            {
                Exhibition2DataM data = _exhibition_data_m_list[i];
                string url = Common.GetDataServerURL(data._image, "cmn/");
                data_mgr.requestLoad(1, url, data,
                    delegate(bool a_isSuccess, int a_type, string a_url, System.Object a_load_data, System.Object a_param_data)
                    {
                        if (!a_isSuccess)
                        {
                            return;
                        }
                        Exhibition2DataM l_param_data = (Exhibition2DataM)a_param_data;
                        l_param_data.SetSymbolTexture((Texture)a_load_data);

                        return;
                    }
                );

                // Team-battle exhibitions also load the team-select image, which is cast to
                // Texture2D rather than Texture.
                if (data.IsTeamBtl())
                {
                    TeamBtlDataM team_btl_data_m = data.GetTeamBtlDataM();
                    string tmp_url = Common.GetDataServerURL(team_btl_data_m.GetTeamSelectImageStr(), "cmn/");
                    data_mgr.requestLoad(1, tmp_url, team_btl_data_m,
                   delegate (bool a_isSuccess, int a_type, string a_url, System.Object a_load_data, System.Object a_param_data)
                   {
                       if (!a_isSuccess)
                       {
                           return;
                       }
                       TeamBtlDataM l_param_data = (TeamBtlDataM)a_param_data;
                       l_param_data.SetTeamSelectImage((Texture2D)a_load_data);
                       return;
                   }
               );
                }
            }
            // Waits for every image request above before the asset loads start.
            while (!data_mgr.isLoadingEnd())
            {
                yield return null;
            }


            LoadBGAsset(ASSET_CTRL_KEY);

            var asset_mgr = GameAssetMgr.GetInstance();
            asset_mgr.StartLoadAsset_Ssp(this, "ssp_player_run1", ASSET_CTRL_KEY);
            asset_mgr.StartLoadAsset_Ssp(this, "ssp_player_jump1", ASSET_CTRL_KEY);
            asset_mgr.StartLoadAsset_Ssp(this, "ssp_player_jump2", ASSET_CTRL_KEY);
            asset_mgr.StartLoadAsset_Chara(this, 6, 0, 0, ASSET_CTRL_KEY);

            // Yielding 0 waits one frame, just as yielding null does.
            while (!asset_mgr.IsEndLoadAsset(ASSET_CTRL_KEY))
            {
                yield return 0;
            }

            // The objects are fetched only after the asset wait. GetCharaSSPObj later matches each
            // loaded object's name, not the asset key.
            GameObject ssp_obj_run = asset_mgr.Load2_ssp<GameObject>("ssp_player_run1", "player_run1");
            GameObject ssp_obj_jump1 = asset_mgr.Load2_ssp<GameObject>("ssp_player_jump1", "player_jump1");
            GameObject ssp_obj_jump2 = asset_mgr.Load2_ssp<GameObject>("ssp_player_jump2", "player_jump2");
            _chara_ssp_res_obj_lit.Add(ssp_obj_run);
            _chara_ssp_res_obj_lit.Add(ssp_obj_jump1);
            _chara_ssp_res_obj_lit.Add(ssp_obj_jump2);

            // Waits for the sound loads started at the top of this step.
            while (!AudioManager.GetInstance().IsLoadingEnd())
            {
                yield return null;
            }

            yield return null;
        }

        /// <summary>
        /// Turns on the rotating background, sets up the background, and queues delayed sprite
        /// images; exhibition mode also queues its own sprites. It does not wait for those images
        /// before finishing.
        /// </summary>
        IEnumerator tmp_pre_startup_step3()
        {
            GameObject gameobj_root = this.gameObject;
            Common.GetFindGameObj_formPath(gameobj_root, "Back/Rotation Back").SetActive(true);
            SetupBG();
			DelaySprite.RequestLoadImg("common/template_tab_Delay.png");
			DelaySprite.RequestLoadImg("common/template_scroll_bar_Delay.png");
            DelaySprite.RequestLoadImg("common/template_dialog0_Delay.png");
			DelaySprite.RequestLoadImg("league/league2_Sp_CharaList_Delay.png");
            DelaySprite.RequestLoadImg("league_arche/league_arche_select.png");

            if (IsExhibitionMode() == true)
            {
                DelaySprite.RequestLoadImg("league/league2_FriendlyMatch_symbol_Delay.png");
                DelaySprite.RequestLoadImg("league/league2_FriendlyMatch_Delay.png");
                DelaySprite.RequestLoadImg("league/team_competition_Delay.png");
                DelaySprite.RequestLoadImg("league/team_competition2_Delay.png");
                DelaySprite.RequestLoadImg("league/twitter_team_competition_Delay.png");
            }

            yield return null;
        }

        /// <summary>
        /// Returns the first loaded object with that exact name, or null.
        /// </summary>
        public GameObject GetCharaSSPObj(string obj_name)
        {
            for (int i = 0; i < _chara_ssp_res_obj_lit.Count; ++i)
            {
                if (_chara_ssp_res_obj_lit[i].name == obj_name)
                {
                    return _chara_ssp_res_obj_lit[i];
                }
            }
            return null;
        }

        /////////////////////////////////////////////////////////
        public IEnumerator Coroutine_LeaugeSubmit()
        {
            GameMgr rGameMgr = GameMgr.GetInstance();
            rGameMgr.StartIndicatorPanel(0.5f);
            HttpLoader http_loader = new HttpLoader();
            http_loader.Startup();

            //--- データの送信 ---
            IDictionary deck_data_dic = _select_deck.CreateDictionary();
            string deck_data_json = Common.ConvertObjectToJsonStr(deck_data_dic);

            var query = new Dictionary<string, object>();
            query.Add("deck_data_json", deck_data_json);
            // The flags are sent as 1 or 0 rather than as booleans.
            query.Add("cheer_flag", _select_cheer_flag ? 1 : 0);
            query.Add("play_mode", (int)_select_play_mode);
            query.Add("formation_id", _select_deck.GetFormationData().GetFormationId());
            query.Add("captain_man_id", _select_deck.GetCaptainNode().GetCharaManId());
            query.Add("reset_league_id", _select_reset_league_id);
            query.Add("is_double_try", _select_is_double_try ? 1 : 0);
			{
				var game_starting_wnd = GetSubWndClass<SubWnd_GameStarting>();
				League2UserInfoData enemy_user_data = game_starting_wnd.GetEnemyUserData();
				League2DeckData enemy_deck_data = game_starting_wnd.GetEnemyDeckData();
				query.Add("target_type", (int)enemy_user_data.GetOwnerType());
				query.Add("target_id", enemy_user_data.GetOwnerUserId());
				query.Add("target_formation", enemy_deck_data.GetFormationData().GetFormationId());
			}

            string php_url;
            if (IsExhibitionMode() == true)
            {
                query.Add("league_type", 1);
                query.Add("exhibition_id", _select_exhibition_data._exhibition_id);
                if (_select_exhibition_data.IsTeamBtl())
                {
                    // Team-battle exhibitions use their own endpoint and also send the act cost
                    // for the user's current use-act rank.
                    php_url = "web/league2/exe_start_league_exhibition_team_btl.php";
                    var team_btl_data_i = GetTeamBtlDataI(_select_exhibition_data._exhibition_id);
                    var team_btl_data_m = GameMgr.GetInstance().GetTeamBtlDataM(_select_exhibition_data._exhibition_id);
                    int view_use_act = team_btl_data_m.GetUseAct(team_btl_data_i.GetUseActRank());
                    query.Add("view_use_act", view_use_act);
                }
                else
                {
                    php_url = "web/league2/exe_start_league.php";
                }
            }
            else
            {
                query.Add("league_type", 0);
                query.Add("league_id", _select_league_division._league_id);
                query.Add("division_id", _select_league_division._division_id);
                php_url = "web/league2/exe_start_league.php";
            }

            // The pointer position is appended as a URL query with four decimals. For example, x
            // 12.5 and y 3 give "mpos=12.5000_3.0000".
            Vector3 mouse_pos = Common.GetMousePosition();
            string mpos_str = string.Format("mpos={0:f4}_{1:f4}", mouse_pos.x, mouse_pos.y);
            php_url = Common.AddURLGetQuery(php_url, mpos_str);

            http_loader.AddRequest("exe_start_league", Common.GetWebServerURL(php_url), query, HttpRequest2.SIMPLE_MODE.NONE);

            http_loader.StartRequest();

            while (!http_loader.IsCmpAll())
            {
                yield return null;
            }


            // Stored statically before the scene changes, so the response can still be read after
            // this object is gone.
            s_submit_respons = http_loader.GetResponceData("exe_start_league");
            rGameMgr.EndIndicatorPanel();


            // A "start_adv_id" other than "-1" plays that scenario first and then goes on to the
            // league game scene; otherwise the game scene loads directly.
            string start_adv_id = "-1";
            var res_exe_start_league = GetSubmitRespons();
            if (res_exe_start_league.ContainsKey("start_adv_id"))
            {
                start_adv_id = res_exe_start_league["start_adv_id"].ToString();
            }

            if (start_adv_id != "-1")
            {
                StdAdv.LoadLevel(start_adv_id, LeagueGame2.LeagueGame2.GetSceneName(), 0.2f, -0.2f);
            }
            else
            {
                FadeManager.Instance.LoadLevel(LeagueGame2.LeagueGame2.GetSceneName(), 0.2f, -0.2f);
            }
            
            yield return null;
        }

        /// <summary>
        /// The Mask object blocks input while active, so enabling clicks hides it and disabling
        /// them shows it.
        /// </summary>
        public void SetEnableClick(bool enable)
        {
            GameObject gameobj_root = this.gameObject;
            GameObject mask_obj = Common.GetFindGameObj_formPath(gameobj_root, "Mask");
            mask_obj.SetActive(!enable);

        }

        /// <summary>
        /// Each GetSrc* method finds a template by name inside the hidden items container. The
        /// names must match the hierarchy as written.
        /// </summary>
        public GameObject GetSrcLeagueDivisionOne()
        {
            return Common.GetFindGameObj_formPath(_items_obj, "League2DivisionOne");
        }

        public GameObject GetSrcLeagueSymbolOne()
        {
            return Common.GetFindGameObj_formPath(_items_obj, "League2SymbolOne");
        }

        public GameObject GetSrcLeagueRentalOne()
        {
            return Common.GetFindGameObj_formPath(_items_obj, "League2RentalOne");
        }

        public GameObject GetSrcExhibitionSymbolOne()
        {
            return Common.GetFindGameObj_formPath(_items_obj, "LeagueExhibitionSymbolOne");
        }

        public GameObject GetSrcExhibitionOne()
        {
            return Common.GetFindGameObj_formPath(_items_obj, "LeagueExhibitionOne");
        }

        public GameObject GetSrcExhibitionFriendMatchRegistOne()
        {
            return Common.GetFindGameObj_formPath(_items_obj, "FriendlyMatchOne_ID_Deray");
        }

        public GameObject GetSrcExhibitionFriendMatchFriendOne()
        {
            return Common.GetFindGameObj_formPath(_items_obj, "FriendlyMatchOne_friend_Deray");
        }

        /// <summary>
        /// Opens the confirm window of the motivation manager attached to the motivation display
        /// object.
        /// </summary>
        public void SetOpenMotivationWnd()
        {
            MotivationManager motivationMgr = _motivationDispObj.GetComponent<MotivationManager>();
            motivationMgr.OpenConfirm();

        }

        /// <summary>
        /// The action runs after each cure, following the heart refresh; pass null to remove it.
        /// </summary>
        public void SetMotivationCureAction(System.Action action)
        {
            _motivation_cure_custom_act = action;
        }

        public void SetActiveMenu_Act(bool enable)
        {
            _motivationDispObj.SetActive(enable) ;
        }


        public void SetActiveMenu_Token(bool enable)
        {
            _venus_heart_obj.SetActive(enable);
        }

        public List<StdChara.CharaDataEx> GetRentalCharaDataList()
        {
            return GetSubWndClass<SubWnd_RentalSelect>().GetRentalCharaDataList();
        }

        public List<League2UserInfoData> GetRentalUserDataList()
        {
            return GetSubWndClass<SubWnd_RentalSelect>().GetRentalUserDataList();
        }

        public League2DivisionDataM GetRentalUserDeepestDivisionM(int user_id)
        {
            return GetSubWndClass<SubWnd_RentalSelect>().GetRentalUserDeepestDivisionM(user_id);
        }

        public void AddTargetCharaData(StdChara.CharaDataEx a_chara_data)
        {
            _target_chara_data_list.Add(a_chara_data);
        }

        /// <summary>
        /// The user's own characters come from GameMgr. Other users' characters are searched first
        /// in the rental list, then in the target list, matching both user id and man id. Returns
        /// null when neither list has a match.
        /// </summary>
        public StdChara.CharaDataEx GetCharaDataEx(int owner_user_id, int chara_man_id)
        {
            int my_user_id = UserData.GetUserId();
            if (owner_user_id == my_user_id)
            {
                return GameMgr.GetInstance().GetCharaData(chara_man_id);
            }

            List<StdChara.CharaDataEx> rental_chara_list = GetRentalCharaDataList();
            for (int i = 0; i < rental_chara_list.Count; ++i)
            {
                CharaDataEx chara_data = rental_chara_list[i];
                if (chara_data._user_id != owner_user_id)
                {
                    continue;
                }

                if (chara_data._man_id == chara_man_id)
                {
                    return chara_data;
                }
            }
            for (int i = 0; i < _target_chara_data_list.Count; ++i)
            {
                StdChara.CharaDataEx chara_data = _target_chara_data_list[i];
                if (chara_data._user_id != owner_user_id)
                {
                    continue;
                }

                if (chara_data._man_id == chara_man_id)
                {
                    return chara_data;
                }
            }

            return null;

        }

        /// <summary>
        /// Searches only the target list, skipping GameMgr and the rental list.
        /// </summary>
        public StdChara.CharaDataEx GetCharaDataEx_Enemy(int owner_user_id, int chara_man_id)
        {
            for (int i = 0; i < _target_chara_data_list.Count; ++i)
            {
                StdChara.CharaDataEx chara_data = _target_chara_data_list[i];
                if (chara_data._user_id != owner_user_id)
                {
                    continue;
                }

                if (chara_data._man_id == chara_man_id)
                {
                    return chara_data;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the detail window on first use and caches it. The window opens on the status tab,
        /// with its condition and injury parts hidden.
        /// </summary>
        public void SetDetailWindow(CharaDataEx chara_data, int affi_pos=-1)
        {
            if (_detail_window == null)
            {
                GameObject detail_obj = Common.GetFindGameObj_formPath(this.gameObject, "PlayerDetailWindow");
                _detail_window = detail_obj.GetComponent<CharaDetailWindow>();
            }
            if (_detail_window != null)
            {
                _detail_window.OpenDetailWindow(this, chara_data, CharaDetailWindow.DETAIL_TYPE.STATUS, affi_pos);
                _detail_window.SetActiveCondition(false);
                _detail_window.SetActiveInjury(false);
            }

        }

        /// <summary>
        /// Shows either the injury panel with its remaining time or the condition panel. The
        /// condition panel shows a full-recovery label when condition has reached the maximum;
        /// otherwise it shows a "until full" label and the time left, computed from the recovery
        /// interval. For example, with a maximum of 100, a condition of 100 takes the first branch.
        /// The three constants are parsed with int.Parse, which throws on non-numeric text.
        /// </summary>
        void tmp_update_condition_injury(GameObject condition_obj, GameObject injury_obj, CharaDataEx chara_data)
        {
            int condition = chara_data.GetCondition();
            int max_chara_condition_time = int.Parse(GameLib.Def.GetConstData(GameLib.Def.MAX_CHARA_CONDITION_TIME));
            int condition_border_zero = int.Parse(GameLib.Def.GetConstData(GameLib.Def.CHARA_CONDITION_BORDER_ZERO));
            int recover_chara_condition_interval = int.Parse(GameLib.Def.GetConstData(GameLib.Def.REC_CHARA_CONDITION_INTERVAL));

            if (chara_data.IsInjury())
            {
                condition_obj.SetActive(false);
                injury_obj.SetActive(true);
                string left_time = Common.GetTimeLeft(0, 1, chara_data.GetInjuryTime(), 0, string.Empty);
                Common.SetFindTextVal2(injury_obj, "_dytext_allcure_time", left_time);

            }
            else
            {
                string tmp_str = "";
                string left_time = "";
                if (max_chara_condition_time - condition <= 0)
                {
                    tmp_str = "全快";
                    left_time = "";
                }
                else
                {
                    tmp_str = "全快まで";
                    left_time = Common.GetTimeLeft(
                        condition,
                        max_chara_condition_time,
                        chara_data.GetConditionTime(),
                        recover_chara_condition_interval,
                        "0:00");

                }


                Common.SetFindTextVal2(condition_obj, "condition_bar/text_time", tmp_str);
                Common.SetFindTextVal2(condition_obj, "_dytext_allcure_time", left_time);


                GameObject condition_preset_obj = Common.GetFindGameObj_formPath(condition_obj, "Condition");
                PresetCondition presetCondition = condition_preset_obj.GetComponent<PresetCondition>();
                presetCondition.SetCondition(chara_data);

                condition_obj.SetActive(true);
                injury_obj.SetActive(false);
            }

        }

        /// <summary>
        /// Null back_func clears the footer message and restores the owner-room back button.
        /// Otherwise it shows msg and routes the back button to back_func.
        /// </summary>
        public void SetCustomFooterMenu(ButtonAction.DelegateFunc back_func, string msg)
        {
            if (back_func == null)
            {
                GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetMessageText(string.Empty);
                GameMgr.GetInstance().GetFooterManager().GetCreateFooter_Common().EnableOwnerroomBack();
            }
            else
            {
                GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetMessageText(msg);
                GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetReturnActionFunction(back_func);
                GameMgr.GetInstance().GetFooterManager().GetNowFooter().EnableBtnBack();
            }
        }

        /// <summary>
        /// Resets the league on the server, hides the dialog, and reloads this scene with the
        /// chosen division in its name. For example, league 3 and division 2 give
        /// "league2_select%0%3%2".
        /// </summary>
        IEnumerator tmp_DivisionChangeMsg(int league_id, GameObject wnd, League2DivisionDataM select_division)
        {
            HttpLoader http_loader = new HttpLoader();
            http_loader.Startup();

            //--- 挑戦中ディビジョンのリセット ---
            var query = new Dictionary<string, object>();
            query.Add("reset_league_id", league_id);
            http_loader.AddRequest("exe_reset_league", Common.GetWebServerURL("web/league2/exe_reset_league.php"), query, HttpRequest2.SIMPLE_MODE.NONE);
            http_loader.StartRequest();


            while (!http_loader.IsCmpAll())
            {
                yield return null;
            }
            wnd.SetActive(false);
            string scene_name = string.Format("league2_select%{0}%{1}%{2}", 0, select_division._league_id, select_division._division_id);
            FadeManager.GetInstance().LoadLevel(scene_name, 0.2f, -0.2f);
        }

        /// <summary>
        /// Fills the challenge dialog for the chosen division and arms its buttons. Closing only
        /// hides the dialog; the challenge button starts the reset-and-reload coroutine.
        /// </summary>
        public void SetDivisionChangeMsg(League2DivisionDataM division_data_m, League2DivisionDataI play_division_data_i, System.Action ok_funk)
        {
            GameObject gameobj_root = this.gameObject;
            GameObject msg_obj = Common.GetFindGameObj_formPath(gameobj_root, "Challenge Dialog");

            msg_obj.SetActive(true);

            string league_name = division_data_m.GetLeagueDataM()._name;
            GameObject wnd_dialog = Common.GetFindGameObj_formPath(msg_obj, "Window/Dialog/Dialog0");
            var ConfirmBase_div = wnd_dialog.GetComponent<League.LeagueChallengeConfirmBase>();
            ConfirmBase_div.SetFunctionCloseButton(() =>
            {
                msg_obj.SetActive(false);
                return;
            });
            wnd_dialog.SetActive(true);
            GameObject wnd_text = Common.GetFindGameObj_formPath(wnd_dialog, "Dialog Content/Texts");

            Common.SetFindTextVal2(wnd_text, "_dytext_challenge2", league_name + division_data_m._name);

            GameObject wnd1 = Common.GetFindGameObj_formPath(wnd_dialog, "Dialog Content/Challenge Can");
            League2DivisionDataI division_data_i = division_data_m.GetDivisionDataI();
            string text1 = string.Empty;
            string text2 = string.Empty;
            string text3 = string.Empty;

            string tmp_str = string.Empty;
            if (play_division_data_i != null)
            {
                tmp_str = league_name + play_division_data_i.GetDivisionDataM()._name;
            }
            // With no division in play, tmp_str stays empty, so the text is just the prefix.
            text1 = ("現在：" + tmp_str);
            text2 = tmp_str + "に挑戦できなくなります";
            bool is_clear = false; 
            if (play_division_data_i != null)
            {
                is_clear = play_division_data_i.IsClear();
            }
            // If the current division is not cleared, the warning is shown and the "can no longer
            // challenge" text is kept. A cleared division hides the warning and blanks that text.
            if (is_clear == false)
            {
                Common.GetFindGameObj_formPath(wnd1, "_dytext_warning1").SetActive(true);
            }
            else
            {
                text2 = string.Empty;
                Common.GetFindGameObj_formPath(wnd1, "_dytext_warning1").SetActive(false);
            }
                 
            Common.SetFindTextVal2(wnd1, "_dytext_warning2", text2);
            Common.SetFindTextVal2(wnd_text, "_dytext_challenge3", text1);


            ButtonAction submit_btn = Common.GetFindGameObj_formPath(wnd1, "ButtonChallenge").GetComponent<ButtonAction>();
            submit_btn.SetActionFunction(() =>
            {
                // The reset request uses the league of the division being played. If
                // play_division_data_i is null, the league of the chosen division is used.
                int reset_league_id = (play_division_data_i != null) ? play_division_data_i._league_id : division_data_m._league_id;
                StartCoroutine(tmp_DivisionChangeMsg(reset_league_id, msg_obj, division_data_m));
                return;
            });
        }

        /// <summary>
        /// Returns the first user division record in the league that reports IsPlaying(true), or
        /// null.
        /// </summary>
        public League2DivisionDataI GetFindPlayDivisionDataI(int league_id)
        {
            for (int i = 0; i < _division_data_i_list.Count; ++i)
            {
                League2DivisionDataI division_data_i = _division_data_i_list[i];
                if (division_data_i._league_id != league_id)
                {
                    continue;
                }

                if (division_data_i.IsPlaying(true))
                {
                    return division_data_i;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the master record of the first division in the league that reports
        /// IsPlaying(true), looked up through GetDivisionDataM; null when none is playing.
        /// </summary>
        public League2DivisionDataM GetFindDeepestDivisionM(int league_id)
        {
            League2DivisionDataI find_division_data_i = null;
            int deepest_division_id = 0;

            for (int i = 0; i < _division_data_i_list.Count; ++i)
            {
                League2DivisionDataI division_data_i = _division_data_i_list[i];
                if (division_data_i._league_id != league_id)
                {
                    continue;
                }

                if (division_data_i.IsPlaying(true))
                {
                    find_division_data_i = division_data_i;
                    break;
                }

                if (division_data_i.IsClear())
                {
                    deepest_division_id = i;
                }
            }

            if (find_division_data_i == null)
            {
                return null;
            }

            return GetDivisionDataM(find_division_data_i._league_id, find_division_data_i._division_id);
        }

        //! オリジナル叙答録シナリオ再生
        bool PlayScenarioPrologue(AdvPrologue.SCENARIO_TYPE type, int event_id = -1)
        {
            AdvPrologue prologue_data = GetLeagueAdvPrologueData(type, event_id);
            if (prologue_data == null)
            {
                return false;
            }

            if (prologue_data.IsEmpty() == false && prologue_data._adv_flg == false)
            {
                _play_bgm = null;

                prologue_data._adv_flg = true;
                SetBeginHelp(true);
                // Appending the current parameter string makes the return load reopen the scene in
                // the same mode.
                string return_scene_name = "league2_select" + GetParamAllStr();

                StdAdv.LoadLevel(prologue_data.GetAdvId(),
                    return_scene_name, 0.2f, -0.2f
                    );

                _is_play_scenario = true;
            }
            return _is_play_scenario;
        }

        public bool IsViewDemotePoint()
        {
            return _is_view_demote_point;
        }

        /// <summary>
        /// Refreshes the motivation display once a second for the life of the scene; Unity stops
        /// the loop when this object is destroyed.
        /// </summary>
        IEnumerator coroutine_UpdateAct()
        {
            MotivationManager motivationMgr = _motivationDispObj.GetComponent<MotivationManager>();

            while (true)
            {
                motivationMgr.UpdateMotivation();
                yield return new WaitForSeconds(1.0f);
            }
        }
    }
}
