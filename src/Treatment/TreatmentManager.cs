/*
 * Runs the treatment screen, where injured characters from the player's own roster or from friends
 * are cured by spending an account item or motivation, and where a log of rental users is listed.
 * Loading has two phases: the scene-start coroutines fetch the server data and the navigator
 * lines, then the Step2 methods load icons, the background and sound effects. After that,
 * TreatmentUpdate polls flags kept in StdTreatment on every frame. It starts the cure request,
 * plays the result and rental-reward animations, and rebuilds the whole view through
 * fnc_setTreatmentViewData whenever something sets _chk_view_update_flg. The static tab index
 * _mg_tab_type (0 own, 1 friend, 2 log) chooses which list, dialog and panel each view routine
 * works on.
 */
using UnityEngine;
using System.Collections;
using GameLib;
using System.Collections.Generic;

namespace Treatment
{
    /// <summary>
    /// The overrides that have bodies split loading into a server-wait phase (InitScene,
    /// IsStartSceneOK) and an asset phase (InitScene_Step2, IsStartSceneOK_Step2,
    /// StartScene_Step2). The per-frame work runs from UpdateAfter.
    /// </summary>
    public class TreatmentManager : CommonManager
    {
        /// <summary>キー名</summary>
        private const string ASSET_CTRL_KEY = "TreatmentManager";

        //画面オブジェクト
        [SerializeField] private GameObject _scene_obj = null;
        /// <summary>
        /// The TabControl on this object supplies the tab index read in fnc_chkTreatmentTabState.
        /// Its children Tab1 to Tab3 hold the "Check" markers that fnc_SetTreatmentTabViewData
        /// switches.
        /// </summary>
        [SerializeField] private GameObject _tab_list_obj = null;
        /// <summary>
        /// These three panels go with tab values 0, 1 and 2, and fnc_SetTreatmentTabViewData
        /// activates one of them. Each panel has a "List Camera" child bound to the scroll list and
        /// a "List" child whose "Set" child is the row template.
        /// </summary>
        [SerializeField] private GameObject _user_injury_obj = null;
        [SerializeField] private GameObject _fellow_injury_obj = null;
        [SerializeField] private GameObject _log_injury_obj = null;
        /// <summary>
        /// These are the parents of the instantiated rows, one per tab. Each carries a
        /// ScrollControlList, and fnc_deleteInjuryList destroys all of its children before a
        /// rebuild.
        /// </summary>
        [SerializeField] private GameObject _treatment_injury_list = null;
        [SerializeField] private GameObject _treatment_felllow_injury_list = null;
        [SerializeField] private GameObject _treatment_log_injury_list = null;
        /// <summary>
        /// These objects show the result after a cure. TreatmentUpdate waits on their Animator
        /// before hiding both of them, and only _other_result_obj also shows the reward count text.
        /// </summary>
        [SerializeField] private GameObject _user_result_obj = null;
        [SerializeField] private GameObject _other_result_obj = null;
        /// <summary>
        /// This popup plays after the result animation when the response contained a rental reward.
        /// The reward's icon and label are set on its "Icon" and "_dytext_name" children.
        /// </summary>
        [SerializeField] private GameObject _rental_reward_obj = null;
        /// <summary>
        /// These are the cure confirmation dialogs. _dialog_obj serves tab 0 and is priced in the
        /// account item; _other_dialog_obj serves tab 1 and is priced in motivation.
        /// _failed_dialog_obj follows the exception flag.
        /// </summary>
        [SerializeField] private GameObject _dialog_obj = null;
        [SerializeField] private GameObject _other_dialog_obj = null;
        [SerializeField] private GameObject _failed_dialog_obj = null;
        [SerializeField] private NaviChara _navi_chara = null;
        /// <summary>
        /// This widget is started in InitScene_Step2 and refreshed on every frame in
        /// TreatmentUpdate. It is also handed to the shortage button in the tab 1 dialog.
        /// </summary>
        [SerializeField] private MotivationManager _yarukiInfo = null;
        /// <summary>
        /// This object is hidden in StartScene while the opening tutorial runs, and is checked for
        /// null first because it may be unassigned.
        /// </summary>
        [SerializeField] private GameObject _obj_shop = null;

        /// <summary>
        /// These sound effects are loaded in InitScene_Step2 and unloaded from the same array in
        /// DestoryScene, so loads and unloads stay paired. The second name is played when
        /// ExeTreatment finishes.
        /// </summary>
        private readonly string[] _load_se = 
        { 
            "se_0100", 
            "se_0108" 
        };
        /// <summary>自身治療者情報リスト</summary>
        private static List<StdTreatment.InjuryData> _user_injury_data_list = null;
        /// <summary>フレンド治療者情報リスト</summary>
        private static List<StdTreatment.InjuryData> _fellow_injury_data_list = null;
        /// <summary>レンタルキャラのレンタル期間切れ報酬データ</summary>
        private Dictionary<string, string> _rental_reward_data;
        /// <summary>ネット通信用</summary>
        private static HttpLoader _http_loader = null;
        /// <summary>表示タブ位置(0:自身治療状態タブ,1:フレンド治療状態タブ,2:治療ログタブ)</summary>
        private static int _mg_tab_type = 0;
        /// <summary>治療管理ダイアログ表示中かどうか</summary>
        private bool _mg_manage_dialog_flg = false;
        /// <summary>治療管理中エラーダイアログ表示中かどうか</summary>
        private bool _mg_exception_dialog_flg = false;
        /// <summary>治療開始シーンフラグ</summary>
        private bool _start_scene_chk = false;
        /// <summary>ゲーム起動初めのみ想定</summary>
        private bool _chk_scene_flg = false;
        /// <summary>治療実行時の演出表示フラグ</summary>
        private bool _mg_cure_result_flg = false;
        /// <summary>
        /// This is the dirty flag. Any change TreatmentUpdate detects sets it, and the end of that
        /// method rebuilds the view once and clears it, so several changes in one frame cost only
        /// one rebuild.
        /// </summary>
        private bool _chk_view_update_flg = false;
        /// <summary>
        /// This is true while the rental-reward popup is playing. It is set when the result
        /// animation ends and the reward type string is not empty, and cleared when the popup's
        /// animation has run out.
        /// </summary>
        private bool _chk_view_reward_flg = false;
        private string[] _use_se_name_list;
        /// <summary>
        /// This guards ExeTreatment against re-entry. It is set when a cure request starts and
        /// cleared only in TreatmentUpdate, after the result animation ends or on the failure path,
        /// so a second cure in between returns at once.
        /// </summary>
        private bool _chk_cure_fnc_flg = false;

        /// <summary>
        /// This dialog opens from log rows to show the rental user and offer an application. Its
        /// child components below are looked up on the first open and cached.
        /// </summary>
        [SerializeField]
        private GameObject _confirm_applicate = null;
        ObjectIcon _confirm_icon = null;
        ButtonAction _confirm_button = null;
        ButtonAction _confirm_button_close = null;
        TextUnit _confirm_text_name = null;
        TextUnit _confirm_text_lv = null;
        TextUnit _confirm_text_league_name = null;
        TextUnit _confirm_text_last_login = null;

        /// <summary>
        /// This dialog shows the server message after a friend application. Its close button and
        /// message text are cached on the first open.
        /// </summary>
        [SerializeField]
        GameObject _confirm_result = null;
        ButtonAction _confirm_button_result_close = null;
        TextUnit _confirm_text_result_message = null;

        /// <summary>
        /// 初期化前処理
        /// </summary>
        public override void AwakeBefore()
        {
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void AwakeAfter()
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Init()
        {
            // Static fields outlive this instance, so the tab goes back to the first tab here. The
            // static injury lists are not cleared; UpdateTreatmentData replaces them when the
            // response arrives.
            _mg_tab_type = 0;

            _mg_manage_dialog_flg = false;

            _start_scene_chk = false;
            _chk_scene_flg = false;

            _chk_view_update_flg = false;

            _mg_cure_result_flg = false;

            //エラーフラグ
            _mg_exception_dialog_flg = false;

            //レンタルキャラ報酬演出
            _chk_view_reward_flg = false;
        }

        /// <summary>
        /// シーン開始した際の初期化
        /// </summary>
        public override void InitScene()
        {
            //AppData初期値
            StdTreatment.initTreatmentAppData();
            // Both StdTreatment stores are reset before the two coroutines start. This way no
            // values from before this scene start can be read until the new response is written.
            StdTreatment.initTreatmentDBData();
            //メニューAPI
            GameMgr.GetInstance().RequestMenuResponse();
            //ナビデータ
            base.StartCoroutine("UpdateNaviData");

            //コルーチ開始
            base.StartCoroutine("UpdateTreatmentData");
        }

        /// <summary>
        /// シーン読み込み開始して良いかを判定
        /// </summary>
        /// <returns>true:開始してよい</returns>
        public override bool IsStartSceneOK()
        {
            //メニュー情報取得した？
            if (!GameMgr.GetInstance().IsFinishInitMenu())
            {
                // Loading may move on only when two things are in: the menu response requested in
                // InitScene, and the treatment data from UpdateTreatmentData. _start_scene_chk is
                // set as that coroutine's last step.
                return false;
            }

            //サーバより初期化に必要な情報を取得し終えた？
            return _start_scene_chk ;
        }

        /// <summary>
        /// シーンを開始（遷移直後の黒幕が開いた直後)
        /// </summary>
        public override void StartScene()
        {
            //オープニングチュートリアル回避
            if (Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
            {
                // During the opening tutorial the shop and motivation widgets are hidden. Each
                // reference is checked for null first.
                if (_obj_shop != null)
                {
                    _obj_shop.SetActive(false);
                }
                if (_yarukiInfo != null)
                {
                    _yarukiInfo.gameObject.SetActive(false);
                }
            }

        }

        /// <summary>
        /// 読み込み処理２開始
        /// MenuManagerさんのサーバ通信とかあるからずっと１に居るよ
        /// </summary>
        public override void InitScene_Step2()
        {
            // This starts the motivation widget before any icons are requested. From then on
            // TreatmentUpdate calls UpdateMotivation and SetAccountItemData on it every frame.
            _yarukiInfo.Init(true);

            //背景読み込み
            LoadBGAsset(ASSET_CTRL_KEY);

            //キャラアイコン読み込み
            GameLib.GameMgr.GetInstance().StartLoad_CharaIcon();

            //フレンドキャラアイコン読み込み
            for (int i = 0; i < _fellow_injury_data_list.Count; i++)
            {
                // The friend list is assigned only in UpdateTreatmentData and ExeTreatment, so
                // this loop depends on the scene-start response having been stored, which
                // IsStartSceneOK waits for. Each icon is registered under ASSET_CTRL_KEY. That
                // lets IsStartSceneOK_Step2 wait for all of them and lets DestoryScene release
                // them together.
                Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon(this,
                                                                                            _fellow_injury_data_list[i]._chara_id,
                                                                                            _fellow_injury_data_list[i]._pose,
                                                                                            _fellow_injury_data_list[i]._costume,
                                                                                            ASSET_CTRL_KEY);
            }

            // Log users are keyed by user id. Each one's rental character icon is loaded so the
            // log rows and the applicant dialog can show it.
            Dictionary<int, StdTreatment.InjuryUserData> rental_log_list = StdTreatment.getLogUserDataList();
            foreach (StdTreatment.InjuryUserData add_log_data in rental_log_list.Values)
            {
                Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon(this,
                                                                                            add_log_data._rental_chara_id,
                                                                                            add_log_data._rental_chara_pose,
                                                                                            add_log_data._rental_chara_costume,
                                                                                            ASSET_CTRL_KEY);
            }

            //SE読み込み
            foreach( string load_name in _load_se )
            {
                // Each name is loaded here and released in DestoryScene. IsStartSceneOK_Step2
                // waits for the AudioManager to finish these loads.
                AudioManager.LoadSe( load_name );
            }
        }


        /// <summary>
        /// 読み込み処理２終了して次行って良いかチェック
        /// </summary>
        public override bool IsStartSceneOK_Step2()
        {

            //キャラアイコン取得した？
            if (GameLib.GameMgr.GetInstance().IsLoading_CharaIcon())
            {
                // There are four checks, in this order: player character icons, navigator lines,
                // assets under ASSET_CTRL_KEY and sound effects. The first one still loading makes
                // the method return false.
                return false;
            }

            //つぶやき取得した？
            if( NaviChara.IsLoadingSerifData() )
            {
                return false;
            }

            //UI読み込んだ？
            if (!Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY))
            {
                return false;
            }

            //SE
            if( ! SingletonMonoBehaviour2< AudioManager >.GetInstance().IsLoadingEnd() )
            {
                return false;
            }

            // This is reached only when all four loads are finished.
            return true;
        }


        /// <summary>
        /// 読み込み処理２終了
        /// </summary>
        public override void StartScene_Step2()
        {
            //ナビ
            int target_chara_id = -1;

            // Picks a navigator line for the treatment place with -1 as the target character, then
            // shows it with -1 passed to UpdateComment.
            _navi_chara.SetSerifForList(NaviChara.PLACE_ID.TREATMENT, target_chara_id);
            _navi_chara.UpdateComment(-1);

            //レンタル報酬
            _rental_reward_data = StdTreatment.getRentalRewardData();

            // The background and the first full view are built here, and only then is
            // _chk_scene_flg raised.
            SetupBG();

            //画面状態
            fnc_setTreatmentViewData();

            //フラグチェック開始
            _chk_scene_flg = true;
        }

        /// <summary>
        /// シーン開始した際の解放処理
        /// </summary>
        public override void DestoryScene()
        {
            // Releases every asset this class requested under ASSET_CTRL_KEY in one call. That
            // includes icons loaded later in ExeTreatment for friends and rewards.
            Singleton<GameLib.GameAssetMgr>.GetInstance().ReleaseAsset( ASSET_CTRL_KEY );
            NaviChara.ReleaseAssetSerifData();

            foreach( string load_name in _load_se )
            {
                AudioManager.UnloadSe( load_name );
            }
        }

        /// <summary>
        /// 準備完了した後に呼ばれる
        /// </summary>
        public override void Preparation()
        {
        }

        /// <summary>
        /// Start前処理
        /// </summary>
        public override void StartBefore()
        {
        }

        /// <summary>
        /// Start後処理
        /// </summary>
        public override void StartAfter()
        {
        }

        /// <summary>
        /// update前処理
        /// </summary>
        public override void UpdateBefore()
        {
        }

        /// <summary>
        /// update後処理
        /// </summary>
        public override void UpdateAfter()
        {
            // Hands the scene-ready flag to the per-frame routine.
            TreatmentUpdate(_chk_scene_flg);
        }

        /// <summary>
        /// Each frame does the following in order: sync the tab, dialog and error flags from
        /// StdTreatment; start a pending cure; advance the result and reward animations; refresh
        /// motivation; then rebuild the view once if anything set the dirty flag. Because the
        /// rebuild comes last, a change noticed in any earlier step is drawn in the same frame.
        /// </summary>
        public void TreatmentUpdate(bool a_start_chk)
        {
            //チェック

            //タブ状態
            if (StdTreatment.getTreatmentTabChangeFlg() == true)
            {
                // fnc_chkTreatmentTabState copies the TabControl index into _mg_tab_type. The
                // rebuild at the end of this method then draws the list, header and panel for that
                // tab.
                fnc_chkTreatmentTabState();
                _chk_view_update_flg = true;
            }

            //ダイアログ
            bool chk_dialog_flg = StdTreatment.getAppDialogViewFlg();
            // Only a change in the StdTreatment dialog flag triggers a redraw. When the flag is
            // flipped from outside, the dialog appears or disappears within one frame.
            if (_mg_manage_dialog_flg != chk_dialog_flg)
            {
                _mg_manage_dialog_flg = chk_dialog_flg;
                _chk_view_update_flg = true;

                //ダイアログ表示中はチュートリアルがかぶってしまうイベントがあるので緊急処置
                Singleton<SceneTutorialManager>.GetInstance().IsTutorialStop = false;
            }

            //エラーダイアログ
            bool chk_exception_dialog_flg = StdTreatment.getAppExceptionDialogViewFlg();
            // The error dialog uses the same change detection. The failure path below sets the
            // StdTreatment flag, and this block copies it into the member on the following frame.
            if(_mg_exception_dialog_flg != chk_exception_dialog_flg )
            {
                _mg_exception_dialog_flg = chk_exception_dialog_flg;
                _chk_view_update_flg = true;
            }

            // A cure is requested by setting this StdTreatment flag. It is cleared right after the
            // coroutine starts, so each request starts ExeTreatment once, and ExeTreatment itself
            // returns early while an earlier cure is still running.
            if( StdTreatment.getCureRunFlg() == true )
            {
                base.StartCoroutine("ExeTreatment");
                StdTreatment.setCureRunFlg(false);
            }

            //演出
            if (_mg_cure_result_flg == true)
            {
                //データを持ってる
                if (StdTreatment.getCureResultFlg() == true)
                {
                    // ExeTreatment sets _mg_cure_result_flg after the response is stored, and
                    // getCureResultFlg then separates success from failure. On success, tab 0
                    // shows its result object as it is, while tab 1 first writes getRewardItemNum
                    // into "_dytext_get_ball".
                    GameObject active_result_obj = null;
                    //タブ表示
                    if (_mg_tab_type == 0)
                    {
                        active_result_obj = _user_result_obj;
                        _user_result_obj.SetActive(true);
                    }
                    else if (_mg_tab_type == 1)
                    {
                        active_result_obj = _other_result_obj;

                        //報酬表示
                        int get_item_rarity = StdTreatment.getRewardItemNum();
                        Common.SetFindTextVal(active_result_obj, "_dytext_get_ball", get_item_rarity.ToString(), 0);

                        _other_result_obj.SetActive(true);
                    }


                    // normalizedTime counts whole passes of the current state, so it is 1.0 after
                    // one pass of the clip. Against 3.0, the result stays up for about three clip
                    // lengths, which is about three seconds for a one-second clip. The empty
                    // branch just waits for the next frame.
                    Animator anim_control = active_result_obj.GetComponent<Animator>();
                    AnimatorStateInfo state_info = anim_control.GetCurrentAnimatorStateInfo(0);
                    if (state_info.normalizedTime < 3.0f)
                    {
                    }
                    else
                    {
                        // Clearing both result flags and the re-entry guard lets the next cure
                        // through. This also ends the indicator that ExeTreatment started just
                        // before setting the result flag.
                        _mg_cure_result_flg = false;
                        StdTreatment.setCureResultFlg(false);

                        GameLib.GameMgr.GetInstance().EndIndicatorPanel();
                        _chk_cure_fnc_flg = false;

                        _user_result_obj.SetActive(false);
                        _other_result_obj.SetActive(false);

                        //チュートリアル中はスキップ
                        //チュートリアル中は報酬が無い
                        if (_rental_reward_data["type"] != string.Empty)
                        {
                            // A non-empty type means the response carried a rental reward, so the
                            // reward popup runs next under its own indicator. With an empty type
                            // the view is redrawn at once.
                            _chk_view_reward_flg = true;

                            GameLib.GameMgr.GetInstance().StartIndicatorPanel(0.0f);
                            Common.Log2("reward flg on", 1);
                        }
                        else
                        {
                            _chk_view_update_flg = true;
                        }

                        // tapjoy
                        if (Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
                        {
                            // While the opening tutorial runs, a "tutorial_cure" event is tracked
                            // and a fade to the "tutorial_chara" level starts.
                            AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_VEV, "tutorial_cure", 1);
                            FadeManager.Instance.LoadLevel("tutorial_chara", 0.2f, -0.2f);
                        }

                    }
                }
                else
                {
                    // On the failure path, setting the StdTreatment error flag makes the block
                    // above update the member and redraw on the next frame. The error dialog
                    // routine is also called here, with the member value as it stands before that
                    // sync.
                    StdTreatment.setAppExceptionDialogViewFlg(true);

                    //エラー表示
                    fnc_SetTreatmentExceptionDialogViewData(_mg_exception_dialog_flg);

                    // Clears the result flag, the indicator and the re-entry guard, so that
                    // another cure can be requested.
                    _mg_cure_result_flg = false;

                    GameLib.GameMgr.GetInstance().EndIndicatorPanel();
                    _chk_cure_fnc_flg = false;
                }
            }

            //レンタルキャラの報酬がある
            if (_chk_view_reward_flg)
            {
                // This block runs on every frame while the reward flag is on. The popup is
                // activated, and its icon and label are set again each frame until the animation
                // passes 3.0 normalized time.
                Common.Log2("reward start", 1);
                _rental_reward_obj.SetActive(true);
                GameObject Icon_Obj = Common.GetFindGameObj(_rental_reward_obj, "Icon");
                ObjectIcon Icon_Script = Icon_Obj.GetComponent<ObjectIcon>();

                ObjectIcon.TYPE object_setup_type = ObjectIcon.TYPE.ITEM;
                // The reward dictionary holds strings, and "item_id" is parsed for both kinds of
                // reward. A type of "1" means a character, whose id StdChara.CharaFormat splits
                // into chara_id, pose and costume; any other type is shown as an item.
                int object_setup_id = int.Parse(_rental_reward_data["item_id"]);
                int object_setup_pose = 0;
                int object_setup_costume = 0;
                string object_setup_text = string.Empty;

                if (int.Parse(_rental_reward_data["type"]) == 1)
                {
                    object_setup_type = ObjectIcon.TYPE.CHARA_ICON;
                    Dictionary<string, int> chara_icon_data = StdChara.CharaFormat(int.Parse(_rental_reward_data["item_id"]));
                    object_setup_id = chara_icon_data["chara_id"];
                    object_setup_pose = chara_icon_data["pose"];
                    object_setup_costume = chara_icon_data["costume"];
                    //キャラだけNAMEの表示を下に持っていくので表示しない
                }
                else
                {
                    ItemManager.ItemData get_item_data = ItemManager.GetItemData(object_setup_id);
                    // The item label is the item name, then "x", then the parsed "num". A num of
                    // "3" gives the name followed by "x3", and parsing also turns "03" into "x3".
                    object_setup_text = get_item_data._item_name + "x" + int.Parse(_rental_reward_data["num"]);
                }

                Icon_Script.SetIcon(object_setup_type,
                                    ObjectIcon.SIZE.SIZE_76,
                                    object_setup_id, object_setup_pose
                                    , object_setup_costume
                                    , ObjectIcon.FRAME.NOT_TOUCH);
                // A character reward writes an empty string here, so any earlier label is cleared.
                Common.SetFindTextVal(_rental_reward_obj, "_dytext_name", object_setup_text, 0);

                Animator anim_control = _rental_reward_obj.GetComponent<Animator>();
                AnimatorStateInfo state_info = anim_control.GetCurrentAnimatorStateInfo(0);
                if (state_info.normalizedTime < 3.0f)
                {
                }
                else
                {
                    //終了
                    Common.Log2("reward end", 1);
                    // When the popup finishes, the stored reward is reset in StdTreatment and the
                    // view is redrawn.
                    _rental_reward_obj.SetActive(false);
                    _chk_view_reward_flg = false;

                    GameLib.GameMgr.GetInstance().EndIndicatorPanel();

                    StdTreatment.ResetRentalRewardData();
                    _chk_view_update_flg = true;
                }
            }

            //やるきがMaxであるかチェック
            _yarukiInfo.UpdateMotivation();
            //やるきの値を設定
            _yarukiInfo.SetAccountItemData(StdTreatment.getAccountItemNum(), 1);


            //最後チェックして画像更新
            if (_chk_view_update_flg == true)
            {
                // This is a full rebuild: the current tab's rows are destroyed and created again.
                // That is why it runs only when the dirty flag is set.
                fnc_setTreatmentViewData();
                _chk_view_update_flg = false;
            }
        }

        /// <summary>
        /// 治療オブジェクトの削除
        /// </summary>
        private void fnc_deleteInjuryList(ScrollControlList a_scroll_ctrl_list)
        {
            //設定データを削除
            if (_mg_tab_type == 0)
            {
                // Only the current tab's list loses its children. The scroll list passed in is
                // then emptied of objects, renderers and count, so it must be the
                // ScrollControlList on that same list object, which is how fnc_createInjuryList
                // calls it.
                Common.DeleteChildAll(_treatment_injury_list);
            }
            else if (_mg_tab_type == 1)
            {
                Common.DeleteChildAll(_treatment_felllow_injury_list);
            }
            else if (_mg_tab_type == 2)
            {
                Common.DeleteChildAll(_treatment_log_injury_list);
            }
            a_scroll_ctrl_list.ClearObjectList();
            a_scroll_ctrl_list.ClearRendererList();

            a_scroll_ctrl_list.SetNum(0);
        }

        /// <summary>
        /// 治療状態リストを作る
        /// </summary>
        private void fnc_createInjuryList(List<StdTreatment.InjuryData> src_list)
        {
            //リストの取得
            ScrollControlList inif_scroll_ctrl_list = null;
            // For each tab, the matching list is emptied, the panel's "List Camera" is bound to
            // the scroll list, and the panel's "List" object is kept so the "Set" row template can
            // be found in it.
            GameObject load_object = null;
            if (_mg_tab_type == 0)
            {
                inif_scroll_ctrl_list = _treatment_injury_list.GetComponent<ScrollControlList>();
                fnc_deleteInjuryList(inif_scroll_ctrl_list);

                GameObject list_camera_obj = Common.GetFindGameObj(_user_injury_obj, "List Camera");
                ScrollControlListCamera list_camera = list_camera_obj.GetComponent<ScrollControlListCamera>();
                inif_scroll_ctrl_list.SetCamera(list_camera);
                load_object = Common.GetFindGameObj(_user_injury_obj, "List");
            }
            else if (_mg_tab_type == 1)
            {
                inif_scroll_ctrl_list = _treatment_felllow_injury_list.GetComponent<ScrollControlList>();
                fnc_deleteInjuryList(inif_scroll_ctrl_list);

                GameObject list_camera_obj = Common.GetFindGameObj(_fellow_injury_obj, "List Camera");
                ScrollControlListCamera list_camera = list_camera_obj.GetComponent<ScrollControlListCamera>();
                inif_scroll_ctrl_list.SetCamera(list_camera);
                load_object = Common.GetFindGameObj(_fellow_injury_obj, "List");
            }
            else if (_mg_tab_type == 2)
            {
                inif_scroll_ctrl_list = _treatment_log_injury_list.GetComponent<ScrollControlList>();
                fnc_deleteInjuryList(inif_scroll_ctrl_list);

                GameObject list_camera_obj = Common.GetFindGameObj(_log_injury_obj, "List Camera");
                ScrollControlListCamera list_camera = list_camera_obj.GetComponent<ScrollControlListCamera>();
                inif_scroll_ctrl_list.SetCamera(list_camera);

                load_object = Common.GetFindGameObj(_log_injury_obj, "List");
            }

            // Tab 2 does not use src_list, which fnc_SetTreatmentListViewData passes as null. Its
            // rows are built from the StdTreatment log data instead.
            if (_mg_tab_type == 2)
            {
                //ログ一覧
                GameObject src_obj = Common.GetFindGameObj(load_object, "Set");

                //ログ情報
                List<StdTreatment.InjuryLogData> log_data_list = StdTreatment.getLogDataList();

                inif_scroll_ctrl_list.SetNum(0);
                foreach (StdTreatment.InjuryLogData log_data in log_data_list)
                {
                    // Each row is a copy of the "Set" template. It is filled with the treating
                    // character, taken from the player's character data, and the owner taken from
                    // the log user store.
                    GameObject log_obj = GameObject.Instantiate(src_obj);
                    TreatmentLogUnit treat_log_unit = log_obj.GetComponent<TreatmentLogUnit>();

                    StdChara.CharaDataEx treatmen_chara_data
                        = GameMgr.GetInstance().GetCharaData_fromCharaId(log_data._treatment_chara_id);

                    StdTreatment.InjuryUserData user_data = StdTreatment.getLogUserData(log_data._user_id);

                    log_obj.SetActive(true);
                    // The callback opens the applicant dialog with the user id the row hands back,
                    // not with the loop variable, so each row stays bound to its own owner.
                    treat_log_unit.Init((int a_user_id) => 
                    {
                        OpenConfirmApplicate(a_user_id);
                    });
                    treat_log_unit.SetChara(
                                                    treatmen_chara_data._chara_id,
                                                    treatmen_chara_data._pose,
                                                    treatmen_chara_data._costume
                                                    );

                    treat_log_unit.SetOwner(
                                        log_data._user_id,
                                        user_data._owner_name,
                                        log_data._treatment_time,
                                        user_data._friend_state);


                    // The position index is the count before AddNum, so rows are laid out as 0, 1,
                    // 2 and so on, in list order.
                    inif_scroll_ctrl_list.SetObjectParam(ref log_obj, inif_scroll_ctrl_list.GetNum());
                    inif_scroll_ctrl_list.AddNum(log_obj, -1, -1);
                }
            }
            else
            {
                //情報セット
                GameObject bg = Common.GetFindGameObj(load_object, "Set");

                inif_scroll_ctrl_list.SetNum(0);
                for (int i = 0; i < src_list.Count; i++)
                {
                    GameObject injury_node = UnityEngine.Object.Instantiate(bg);
                    StdTreatment.InjuryData injury_data = src_list[i];
                    // The row object is stored on its data entry. UpdateInjuryTime is then run
                    // once on that entry, before the timer's first call.
                    injury_data._work_obj = injury_node;

                    injury_node.SetActive(true);
                    fnc_setupInjuryNode(injury_node, src_list[i]);
                    injury_data.UpdateInjuryTime();

                    inif_scroll_ctrl_list.SetObjectParam(ref injury_node, inif_scroll_ctrl_list.GetNum());
                    inif_scroll_ctrl_list.AddNum(injury_node, -1, -1);
                }
            }

            // If the list has a scroll bar, it is rescaled to the new number of rows.
            ScrollControlListBar bar = inif_scroll_ctrl_list.GetBar();
            if (bar != null)
            {
                bar.SetScale();
            }

            // Starts the "InjuryCure" timer with 1 as its interval argument, calling
            // UpdateInjuryCureTime. Every rebuild passes the same timer name.
            TimeCounter.StartTimer("InjuryCure", 1, UpdateInjuryCureTime);
        }

        /// <summary>
        /// This timer callback runs UpdateInjuryTime on each entry in the current tab's list; tab 2
        /// has no entries here. A bool |= evaluates its right side every time, so every entry is
        /// updated even after one of them returns true.
        /// </summary>
        private void UpdateInjuryCureTime()
        {
            bool recreate_flg = false;

            if (_mg_tab_type == 0)
            {
                foreach (StdTreatment.InjuryData target_data in _user_injury_data_list)
                {
                    recreate_flg |= target_data.UpdateInjuryTime();
                }
            }
            else if (_mg_tab_type == 1)
            {
                foreach (
                            StdTreatment.InjuryData target_data
                            in _fellow_injury_data_list
                            )
                {
                    recreate_flg |= target_data.UpdateInjuryTime();
                }
            }

            if (recreate_flg)
            {
                //ここではリストの再作成をしない
            }
        }

        /// <summary>
        /// Fills one copied row with the name and a size-96 character icon, with the expedition
        /// mark off. On tabs 0 and 1 it also prepares the "Btn" child. The method is static and
        /// reads the static _mg_tab_type.
        /// </summary>
        private static void fnc_setupInjuryNode(GameObject injury_node, StdTreatment.InjuryData src_data)
        {
            Common.SetFindTextVal(injury_node, "_dytext_name", src_data._chara_name, 0);

            GameObject Icon = Common.GetFindGameObj(injury_node, "Icon");
            ObjectIcon Icon_Script = Icon.GetComponent<ObjectIcon>();

            Icon_Script.SetIcon(
                                            ObjectIcon.TYPE.CHARA_ICON,
                                            ObjectIcon.SIZE.SIZE_96,
                                            src_data._chara_id, 
                                            src_data._pose, 
                                            src_data._costume, 
                                            ObjectIcon.FRAME.NOT_TOUCH
                                            );

            //探索中表示
            Icon_Script.SetExpeditionActive(false);


            //ボタン設定
            GameObject Btn = Common.GetFindGameObj(injury_node, "Btn");
            if (_mg_tab_type == 0)
            {
                // Rows on tab 0 also look up the player's own character data and pass it to
                // SetEventPointUp on the icon.
                StdChara.CharaDataEx charaData
                    = GameMgr.GetInstance().GetCharaData_fromCharaId(src_data._chara_id);
                //チャラ設定
                Icon_Script.SetEventPointUp(charaData
                    , 0
                    , LEAGUE_TYPE.NONE
                    , -1
                    , -1
                    );

                BoxCollider2D cs_Col = Btn.GetComponent<BoxCollider2D>();
                // The collider and the button component are added only if the copied template
                // lacks them. The button is set up (speed 3.0, type 0, selected entry) only in the
                // branch that adds it, so a component already on the template keeps its own
                // settings.
                if (cs_Col == null)
                {
                    Btn.AddComponent(typeof(BoxCollider2D));
                }

                TreatmentButtonAction cs_Action = Btn.GetComponent<TreatmentButtonAction>();
                if (cs_Action == null)
                {
                    Btn.AddComponent(typeof(TreatmentButtonAction));
                    cs_Action = Btn.GetComponent<TreatmentButtonAction>();
                    cs_Action.SetMoveSpeed(3.0f);
                    cs_Action.setBtnType(0);

                    cs_Action.setSelectCharaData(src_data);
                }
            }
            else if (_mg_tab_type == 1)
            {
                // Rows on tab 1 differ from tab 0 only in showing the owner name from
                // _pos_user_name and in not calling SetEventPointUp.
                Common.SetFindTextVal(injury_node, "_dytext_ownername", src_data._pos_user_name, 0);

                BoxCollider2D cs_Col = Btn.GetComponent<BoxCollider2D>();
                if (cs_Col == null)
                {
                    Btn.AddComponent(typeof(BoxCollider2D));
                }

                TreatmentButtonAction cs_Action = Btn.GetComponent<TreatmentButtonAction>();
                if (cs_Action == null)
                {
                    Btn.AddComponent(typeof(TreatmentButtonAction));
                    cs_Action = Btn.GetComponent<TreatmentButtonAction>();
                    cs_Action.SetMoveSpeed(3.0f);
                    cs_Action.setBtnType(0);                    

                    cs_Action.setSelectCharaData(src_data);
                }
            }

        }

        /// <summary>
        /// データ情報の取得
        /// </summary>
        IEnumerator UpdateTreatmentData()
        {
            //Post値
            Dictionary<string, System.Object> set_query = new Dictionary<string, System.Object>();
            // tutorial_flg is sent as 1 while the opening tutorial runs, and as 0 otherwise.
            set_query["tutorial_flg"] = 0;
            if (Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
            { 
                set_query["tutorial_flg"] = 1;
            }

            // A new loader replaces the static _http_loader for this request; ExeTreatment
            // replaces it the same way later.
            _http_loader = new HttpLoader();
            //初期化
            _http_loader.Startup();
            _http_loader.AddRequest("scene_start", Common.GetWebServerURL("web/treatment/get_treatment_data.php"), set_query);
            _http_loader.StartRequest();

            //サーバレスポンス
            while (_http_loader.IsCmpAll() == false)
            {
                // yield return 0 resumes on the next frame, so IsCmpAll is polled once per frame
                // until the response is complete.
                yield return 0;
            }

            //メニュー設定
            GameMgr.GetInstance().InitStartMenu();
            // The menu and footer are set up only after the response arrives.
            // fnc_SetFooterViewData then hides the footer during the opening tutorial.
            GameMgr.GetInstance().InitFooterManager(MenuHiddenFooterManager.FooterType.Common);
            fnc_SetFooterViewData();

            Dictionary<string, object> result_data = null;

            result_data = _http_loader.GetResponceData("scene_start");

            //AppData初期ろ
            StdTreatment.setTreatmentDBData(result_data);

            //取得データ再取得
            _user_injury_data_list = StdTreatment.getUserInjuryData();
            // Both static lists are read again after the store is written, so they reflect this
            // response. Because _start_scene_chk is set after this, IsStartSceneOK never reports
            // ready while the lists are unset.
            _fellow_injury_data_list = StdTreatment.getFollowInjuryData();

            //取得
            _start_scene_chk = true;
        }

        IEnumerator UpdateNaviData()
        {
            List<int> select_sitagaki_list = new List<int>();
            select_sitagaki_list.Add(-1);
            // Requests navigator lines with a one-element list holding -1. The loop below waits,
            // frame by frame, for the same loading flag that IsStartSceneOK_Step2 checks.
            NaviChara.LoadSerifData(this, select_sitagaki_list, 106, false);

            //つぶやき取得待ち
            while (NaviChara.IsLoadingSerifData())
            {
                yield return 0;
            }
        }

        /// <summary>
        /// 治療実行
        /// </summary>
        IEnumerator ExeTreatment()
        {
            Common.Log2("call exe treatment start", 1);
            // Returns at once while an earlier cure is still in progress. The guard is set a few
            // lines below and cleared only by TreatmentUpdate.
            if (_chk_cure_fnc_flg == true)
            {
                yield break;
            }
            // The indicator started with 0.5 here is replaced near the end of this coroutine.
            GameMgr.GetInstance().StartIndicatorPanel(0.5f);

            // Clearing the StdTreatment dialog flag lets TreatmentUpdate notice the change and
            // redraw without the confirmation dialog.
            StdTreatment.setAppDialogViewFlg(false);
            _chk_cure_fnc_flg = true;

            StdTreatment.InjuryData cure_chara_data = StdTreatment.getTreatmentCharaData();

            // This value is overwritten by the entry's _pos_user_id below, so the request carries
            // the id of the user who holds the injured character, together with the entry's man_id
            // and cost.
            int set_user_id = UserData.GetUserId();
            int set_chara_man_id = -1;      //man_id

            int set_use_item_num = cure_chara_data._use_account_num;
            set_chara_man_id = cure_chara_data._man_id;

            set_user_id = cure_chara_data._pos_user_id;

            //POST値
            Dictionary<string, System.Object> set_query = new Dictionary<string, System.Object>();
            set_query["user_id"] = set_user_id;
            set_query["man_id"] = set_chara_man_id;
            set_query["use_item_num"] = set_use_item_num;
            set_query["tutorial_flg"] = 0;

            if (Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
            {
                set_query["tutorial_flg"] = 1;
                // In the opening tutorial the request is flagged, and the tutorial step is set to
                // Treatment before the request goes out.
                Singleton<OpeningTutorial>.GetInstance().SetStartOpeningStep(OpeningTutorial.OpeningTutorialStep.Treatment);
            }

            //REQUEST生成
            _http_loader = new HttpLoader();
            //初期化
            _http_loader.Startup();
            _http_loader.AddRequest("exe_treatment", Common.GetWebServerURL("web/treatment/exe_treatment.php"), set_query);
            //リクエスト開始 
            _http_loader.StartRequest();

            //サーバレスポンス
            while (_http_loader.IsCmpAll() == false)
            {
                yield return 0;
            }

            Common.Log2("call exe treatment server_end", 1);

            // The response is stored in StdTreatment in the same way as at scene start, and both
            // static lists are then read again from it.
            Dictionary<string, System.Object> result_data = _http_loader.GetResponceData("exe_treatment");

            //AppData初期ろ
            StdTreatment.setTreatmentDBData(result_data);

            Common.Log2("call exe treatment data set end", 1);

            // プレイヤーのけがにん数を取得
            int injury_num = Singleton<UserInfo>.GetInstance().injuryPlayerNum;

            //取得データ再取得
            _user_injury_data_list = StdTreatment.getUserInjuryData();
            _fellow_injury_data_list = StdTreatment.getFollowInjuryData();

            //フレンドデータ読み込み
            for (int j = 0; j < _fellow_injury_data_list.Count; j++)
            {
                // The friend list has just been replaced, so icons are requested for its current
                // entries under the same key.
                Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon(this,
                                                                                            _fellow_injury_data_list[j]._chara_id,
                                                                                            _fellow_injury_data_list[j]._pose,
                                                                                            _fellow_injury_data_list[j]._costume,
                                                                                            ASSET_CTRL_KEY);
            }

            //読み込み完了待ち
            if (Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY) == false)
            {
                yield return 0;
            }
            yield return 0;

            _rental_reward_data = StdTreatment.getRentalRewardData();
            // A reward type of 1 loads a character icon and 2 loads an item icon, both under
            // ASSET_CTRL_KEY, and the loop waits frame by frame until that key is done. An empty
            // type skips loading.
            if (_rental_reward_data["type"] != string.Empty)
            {
                int reward_type_int = int.Parse(_rental_reward_data["type"]);
                //キャラクター
                if (reward_type_int == 1)
                {
                    Dictionary<string, int> chara_icon_data = StdChara.CharaFormat(int.Parse(_rental_reward_data["item_id"]));
                    Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon(this,
                                                                                                chara_icon_data["chara_id"],
                                                                                                chara_icon_data["pose"],
                                                                                                chara_icon_data["costume"],
                                                                                                ASSET_CTRL_KEY);
                }
                //アイテム
                else if (reward_type_int == 2)
                {
                    Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Item(this,
                                                                                        int.Parse(_rental_reward_data["item_id"]),
                                                                                        ASSET_CTRL_KEY);
                }
                //読み込み完了待ち
                while (Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY) == false)
                {
                    yield return 0;
                }
            }
            yield return 0;


            // The indicator is swapped for one started with 0.0. It stays up through the result
            // animation and is ended in TreatmentUpdate.
            GameMgr.GetInstance().EndIndicatorPanel();
            GameMgr.GetInstance().StartIndicatorPanel(0.0f);

            //演出表示フラグ
            _mg_cure_result_flg = true;

            // With _mg_cure_result_flg set, TreatmentUpdate takes over the result display. The
            // cure sound plays one frame after that flag is set.
            yield return null;
            AudioManager.PlaySe( "se_0108" );

            Common.Log2("call exe treatment end", 1);
        }

        private void fnc_chkTreatmentTabState()
        {
            TabControl tab_manager = _tab_list_obj.gameObject.GetComponent<TabControl>();

            // The StdTreatment change flag is cleared only when the TabControl index differs from
            // the stored one.
            int tab_type = tab_manager.getTabIndex();
            if (_mg_tab_type != tab_type)
            {
                _mg_tab_type = tab_type;

                StdTreatment.setTreatmentTabChangeFlg(false);
                Common.Log2("fnc_chkTreatmentTabState:" + _mg_tab_type, 1);
            }
        }

        private void fnc_TabStateClear()
        {
            // Sets tab 0 both in the stored index and in the TabControl.
            _mg_tab_type = 0;
            TabControl tab_manager = _tab_list_obj.gameObject.GetComponent<TabControl>();
            tab_manager.ChangeTab(_mg_tab_type);

            Common.Log2("TabStateClear:" + _mg_tab_type, 1);
        }

        /// <summary>
        /// 治療画面の情報を画面に設定
        /// </summary>
        private void fnc_setTreatmentViewData()
        {
            // Builds in this order: the header, the rows of the current tab, the visible panel,
            // the confirmation dialog and the error dialog. Each step reads the current
            // _mg_tab_type and member flags.
            fnc_SetTreatmentBaseViewData();
            fnc_SetTreatmentListViewData();
            fnc_SetTreatmentTabViewData(_mg_tab_type);
            fnc_SetTreatmentDialogViewData(_mg_manage_dialog_flg);
            fnc_SetTreatmentExceptionDialogViewData(_mg_exception_dialog_flg);
        }

        private void fnc_SetTreatmentBaseViewData()
        {
            switch (_mg_tab_type)
            {
                //アカウントアイテム
                case 0:
                {
                    GameObject treatment_list_obj;
                    GameObject account_item_obj;
                    TreatmentButtonAction cs_Action;

                    // Only tab 0 has a header. Its count uses "#,0" grouping, so 12345 shows as
                    // "12,345" in cultures that group with commas, and its "buy" button gets type
                    // 5.
                    int have_item_num = StdTreatment.getAccountItemNum();

                    treatment_list_obj
                        = Common.GetFindGameObj(_user_injury_obj, "treatment_0");

                    Common.SetFindTextVal(treatment_list_obj, "_dytext_binusheart_count", have_item_num.ToString("#,0"), 0);

                    account_item_obj
                        = Common.GetFindGameObj(treatment_list_obj, "buy");

                    //ボタン設定
                    cs_Action = account_item_obj.GetComponent<TreatmentButtonAction>();
                    cs_Action.setBtnType(5);
                    break;
                }
                case 1:
                {
                    break;
                }
                default:
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 治療状態リストを設定する
        /// </summary>
        private void fnc_SetTreatmentListViewData()
        {
            // Tab 0 uses the player's list and tab 1 the friend list. Tab 2 passes null because
            // its rows come from the StdTreatment log data.
            List<StdTreatment.InjuryData> src_list = _user_injury_data_list;
            if (_mg_tab_type == 1)
            {
                src_list = _fellow_injury_data_list;
            }
            else if (_mg_tab_type == 2)
            {
                src_list = null;
            }

            fnc_createInjuryList(src_list);
        }


        private void fnc_SetTreatmentTabViewData(int a_tab_type)
        {
            // All three "Check" markers are switched off. The switch then activates one panel for
            // tabs 0 to 2, and any other value leaves the panels as they were.
            GameObject cs_tab1_obj = Common.GetFindGameObj(_tab_list_obj, "Tab1");
            GameObject cs_tab1_check = Common.GetFindGameObj(cs_tab1_obj, "Check");

            GameObject cs_tab2_obj = Common.GetFindGameObj(_tab_list_obj, "Tab2");
            GameObject cs_tab2_check = Common.GetFindGameObj(cs_tab2_obj, "Check");

            GameObject cs_tab3_obj = Common.GetFindGameObj(_tab_list_obj, "Tab3");
            GameObject cs_tab3_check = Common.GetFindGameObj(cs_tab3_obj, "Check");

            cs_tab1_check.SetActive(false);
            cs_tab2_check.SetActive(false);
            cs_tab3_check.SetActive(false);

            switch (a_tab_type)
            {
                case 0:
                    {
                        _user_injury_obj.SetActive(true);
                        _fellow_injury_obj.SetActive(false);
                        _log_injury_obj.SetActive(false);
                        break;
                    }
                case 1:
                    {
                        _user_injury_obj.SetActive(false);
                        _fellow_injury_obj.SetActive(true);
                        _log_injury_obj.SetActive(false);
                        break;
                    }
                case 2:
                    {
                        _user_injury_obj.SetActive(false);
                        _fellow_injury_obj.SetActive(false);
                        _log_injury_obj.SetActive(true);
                        break;
                    }
                default:
                    break;
            }
        }

        private void fnc_SetTreatmentDialogViewData(bool a_view_flg)
        {
            // chk_view1 and chk_view2 decide which dialog is active at the end. Both stay false
            // when a_view_flg is off, which hides both dialogs.
            bool chk_view1 = false;
            bool chk_view2 = false;

            if (a_view_flg)
            {
                GameObject target_obj = null;
                string target_case_enough = "_case_enough_hearts";
                string target_case_lack = "_case_lack_hearts";
                // Tab 0 looks up heart-named children in _dialog_obj, and tab 1 replaces these
                // names with actionP-named children in _other_dialog_obj.
                string target_item_name = "heart";

                if (_mg_tab_type == 0)
                {
                    target_obj = _dialog_obj;
                    chk_view1 = true;
                }
                else if (_mg_tab_type == 1)
                {
                    target_obj = _other_dialog_obj;
                    target_case_enough = "_case_enough_actionP";
                    target_case_lack = "_case_lack_actionP";
                    target_item_name = "actionP";
                    chk_view2 = true;
                }

                StdTreatment.InjuryData dialog_Injury_Data = StdTreatment.getTreatmentCharaData();
                // The value for the next level comes from StdChara.GetNextExp with the entry's
                // exp, level and max level, and is shown in "_dytext_next".
                int dialog_next_exp = StdChara.GetNextExp(
                                                                        dialog_Injury_Data._exp,
                                                                        dialog_Injury_Data._lv,
                                                                        dialog_Injury_Data._max_lv
                                                                        );

                int now_have_item = 0;
                int use_item = 0;
                int treat_have_item = 0;

                GameObject dialog_Item
                    = Common.GetFindGameObj(target_obj, target_item_name);
                GameObject dialog_window
                    = Common.GetFindGameObj(target_obj, "Set");
                GameObject dialog_enough_obj
                    = Common.GetFindGameObj(target_obj, target_case_enough);
                GameObject dialog_lack_obj
                    = Common.GetFindGameObj(target_obj, target_case_lack);
                GameObject dialog_close
                    = Common.GetFindGameObj(target_obj, "ButtonClose");

                // Every section is hidden first, so only the parts chosen below appear, and the
                // close button is always switched on.
                dialog_window.SetActive(false);
                dialog_Item.SetActive(false);
                dialog_enough_obj.SetActive(false);
                dialog_lack_obj.SetActive(false);
                dialog_close.SetActive(true);

                //キャラ情報
                GameObject dialog_Chara
                    = Common.GetFindGameObj(dialog_window, "Icon");
                ObjectIcon cs_Object
                    = dialog_Chara.GetComponent<ObjectIcon>();
                cs_Object.SetIcon(ObjectIcon.TYPE.CHARA_ICON,
                                  ObjectIcon.SIZE.SIZE_96,
                                  dialog_Injury_Data._chara_id,
                                  dialog_Injury_Data._pose,
                                  dialog_Injury_Data._costume,
                                  ObjectIcon.FRAME.NOT_TOUCH);
                cs_Object.SetExpeditionActive(false);

                Common.SetFindTextVal(dialog_window, "_dytext_name", dialog_Injury_Data._chara_name, 0);
                Common.SetFindTextVal(dialog_window, "_dytext_furigana", dialog_Injury_Data._chara_furigana, 0);
                Common.SetFindTextVal(dialog_window, "_dytext_lv", dialog_Injury_Data._lv.ToString(), 0);
                Common.SetFindTextVal(dialog_window, "_dytext_next", dialog_next_exp.ToString(), 0);


                GameObject level_max_obj
                    = Common.GetFindGameObj(dialog_window, "text_LEVELMAX");
                GameObject levelup_obj
                    = Common.GetFindGameObj(dialog_window, "Lvup");
                level_max_obj.SetActive(false);
                levelup_obj.SetActive(false);

                // 星数の反映
                GameObject rarity_obj = Common.GetFindGameObj(dialog_window, "rarity_emblem");
                RarityEmblem rarity_emblem = rarity_obj.GetComponent<RarityEmblem>();
                // The star emblem is filled from the entry by StdTreatment.SetRarityTreatment.
                StdTreatment.SetRarityTreatment(dialog_Injury_Data, rarity_emblem);

                // LEVELMAX is shown when the level equals the max level; otherwise the Lvup marker
                // is shown.
                if (dialog_Injury_Data._lv == dialog_Injury_Data._max_lv)
                {
                    level_max_obj.SetActive(true);
                }
                else
                {
                    levelup_obj.SetActive(true);
                }

                if (_mg_tab_type == 1)
                {
                    // On tab 1 the status notice shows the name of the user who holds the
                    // character.
                    Common.SetFindTextVal(dialog_window, "text_status_notice", dialog_Injury_Data._pos_user_name, 0);
                }

                dialog_window.SetActive(true);

                //アイテム設定
                switch (_mg_tab_type)
                {
                    case 0:
                        {
                            now_have_item = StdTreatment.getAccountItemNum();
                            // The cost is kept negative so that the after value is a plain sum.
                            // With 10 held and _use_account_num 4, use_item is -4 and
                            // treat_have_item is 6; with 3 held the result is -1, which selects
                            // the shortage panel below.
                            use_item = -1 * dialog_Injury_Data._use_account_num;
                            treat_have_item = now_have_item + use_item;
                            break;
                        }
                    case 1:
                        {
                            // Tab 1 pays from the current motivation instead of the account item,
                            // using the same formula.
                            now_have_item = UserData.GetMotivationNow();
                            use_item = -1 * dialog_Injury_Data._use_account_num;
                            treat_have_item = now_have_item + use_item;
                            
                            break;
                        }
                    default:
                        break;
                }

                if( Singleton< OpeningTutorial >.GetInstance().IsNowOpening() )
                {
                    // During the opening tutorial the cure is shown as free: the after value
                    // equals the held value, and the item image under "Dialog/heart" is hidden if
                    // it is found.
                    use_item = 0;
                    treat_have_item = now_have_item;
                    GameObject treat_item_img = Common.GetFindGameObj_formPath( target_obj, "Dialog/heart" );
                    if( treat_item_img != null )
                    {
                        treat_item_img.SetActive( false );
                    }

                }

                Common.SetFindTextVal(dialog_Item, "_dytext_heart_before", now_have_item.ToString("#,0"), 0);
                Common.SetFindTextVal(dialog_Item, "_dytext_heart_after", treat_have_item.ToString("#,0"), 0);

                // A result of zero or more selects the sufficient panel, whose button shows the
                // cost as a positive number through Mathf.Abs and gets type 1. A negative result
                // shows the shortage panel instead.
                if (0 <= treat_have_item)
                {
                    dialog_Item.SetActive(true);
                    dialog_enough_obj.SetActive(true);
                    GameObject target_obj_btn = Common.GetFindGameObj(dialog_enough_obj, "btn_reselect");
                    Common.SetFindTextVal(target_obj_btn, "_dytext_need_harts"
                                                , Mathf.Abs(use_item).ToString("#,0"), 0);

                    //ボタン
                    TreatmentButtonAction dialog_btn_com
                        = target_obj_btn.GetComponent<TreatmentButtonAction>();
                    dialog_btn_com.setBtnType(1);
                }
                else
                {
                    GameObject target_buy_obj_btn = Common.GetFindGameObj(dialog_lack_obj, "btn_goto_shop 1");
                    TreatmentButtonAction buy_dialog_btn_com
                        = target_buy_obj_btn.GetComponent<TreatmentButtonAction>();
                        // The shortage button is type 3 on tab 0. On tab 1 it becomes type 4 with
                        // the motivation widget attached, and it is hidden when motivation already
                        // equals its maximum.
                        buy_dialog_btn_com.setBtnType(3);

                    if (_mg_tab_type == 1)
                    {
                        Common.Log2("MotivationNow:"+UserData.GetMotivationNow()+",MotivationMax:"+UserData.GetMotivationMax(), 1);
                        buy_dialog_btn_com.setBtnType(4);
                        buy_dialog_btn_com.setUseYarukiData(_yarukiInfo);

                        //やるきMaxチェック
                        if (UserData.GetMotivationNow() == UserData.GetMotivationMax())
                        {
                            target_buy_obj_btn.SetActive(false);
                        }
                    }

                    dialog_lack_obj.SetActive(true);
                }

                //ボタン設定
                TreatmentButtonAction cs_Action = dialog_close.GetComponent<TreatmentButtonAction>();
                // The close button gets type 2 and its own sound effect.
                cs_Action.setBtnType(2);
                cs_Action.SetPlaySe( "se_0002" );

                // While the dialog is open, the "InjuryCureDialog" timer refreshes its numbers
                // through UpdateInjuryCureTimeDialog. The timer is stopped when the dialog flag is
                // off.
                TimeCounter.StartTimer("InjuryCureDialog", 1, UpdateInjuryCureTimeDialog);
            }
            else
            {
                TimeCounter.StopTimer("InjuryCureDialog");
            }

            _dialog_obj.SetActive(chk_view1);
            _other_dialog_obj.SetActive(chk_view2);
        }

        /// <summary>
        /// This timer callback recomputes the numbers of whichever dialog is active, using the
        /// formula from fnc_SetTreatmentDialogViewData. It swaps the sufficient and shortage panels
        /// when the held amount crosses the cost.
        /// </summary>
        private void UpdateInjuryCureTimeDialog()
        {
            if (_dialog_obj.activeSelf)
            {
                StdTreatment.InjuryData dialog_Injury_Data = StdTreatment.getTreatmentCharaData();

                int now_have_item = StdTreatment.getAccountItemNum();
                int treat_have_item = now_have_item - dialog_Injury_Data._use_account_num;

                GameObject dialog_Item
                    = Common.GetFindGameObj(_dialog_obj, "heart");

                GameObject dialog_enough_obj
                    = Common.GetFindGameObj(_dialog_obj, "_case_enough_hearts");
                GameObject dialog_lack_obj
                    = Common.GetFindGameObj(_dialog_obj, "_case_lack_hearts");
                GameObject target_obj_btn
                    = Common.GetFindGameObj(dialog_enough_obj, "btn_reselect");

                int use_item = -1 * dialog_Injury_Data._use_account_num;

                if( Singleton< OpeningTutorial >.GetInstance().IsNowOpening() )
                {
                    use_item = 0;
                    treat_have_item = now_have_item;
                }

                Common.SetFindTextVal(dialog_Item, "_dytext_heart_before", "" + now_have_item.ToString("#,0"), 0);
                Common.SetFindTextVal(dialog_Item, "_dytext_heart_after", "" + treat_have_item.ToString("#,0"), 0);
                // This follows the same tutorial rule as the dialog build: a cost of zero and an
                // unchanged after value.
                Common.SetFindTextVal(target_obj_btn, "_dytext_need_harts", Mathf.Abs( use_item ).ToString("#,0"), 0);

                if (0 <= treat_have_item)
                {
                    dialog_enough_obj.SetActive(true);
                    dialog_lack_obj.SetActive(false);
                }
                else
                {
                    dialog_enough_obj.SetActive(false);
                    dialog_lack_obj.SetActive(true);
                }
            }
            else if (_other_dialog_obj.activeSelf)
            {
                StdTreatment.InjuryData dialog_Injury_Data = StdTreatment.getTreatmentCharaData();

                int now_have_item = UserData.GetMotivationNow();
                int treat_have_item = now_have_item - dialog_Injury_Data._use_account_num;

                GameObject dialog_Item
                    = Common.GetFindGameObj(_other_dialog_obj, "actionP");

                Common.SetFindTextVal(dialog_Item, "_dytext_heart_before", "" + now_have_item.ToString("#,0"), 0);
                Common.SetFindTextVal(dialog_Item, "_dytext_heart_after", "" + treat_have_item.ToString("#,0"), 0);

                GameObject dialog_enough_obj
                    = Common.GetFindGameObj(_other_dialog_obj, "_case_enough_actionP");
                GameObject dialog_lack_obj
                    = Common.GetFindGameObj(_other_dialog_obj, "_case_lack_actionP");

                GameObject target_obj_btn
                    = Common.GetFindGameObj(dialog_enough_obj, "btn_reselect");
                // The motivation dialog writes the cost as a plain number without grouping, and it
                // has no tutorial branch.
                Common.SetFindTextVal(target_obj_btn, "_dytext_need_harts", "" + dialog_Injury_Data._use_account_num, 0);

                if (0 <= treat_have_item)
                {
                    dialog_enough_obj.SetActive(true);
                    dialog_lack_obj.SetActive(false);
                }
                else
                {
                    dialog_enough_obj.SetActive(false);
                    dialog_lack_obj.SetActive(true);
                }

            }
        }

        private void fnc_SetTreatmentExceptionDialogViewData(bool a_flg)
        {
            // Shows or hides the failed dialog from the flag. Its close button is set to type 6,
            // with a sound effect, on every call, whether the dialog is shown or hidden.
            _failed_dialog_obj.SetActive( a_flg );

            GameObject dialog_close = Common.GetFindGameObj(_failed_dialog_obj, "ButtonClose");

            TreatmentButtonAction cs_Action = dialog_close.GetComponent<TreatmentButtonAction>();
            cs_Action.setBtnType(6);
            cs_Action.SetPlaySe( "se_0002");
        }

        private void fnc_SetFooterViewData()
        {
            //メニュー表示
            GameLib.GameMgr.GetInstance().GetFooterManager().GetNowFooter().gameObject.SetActive(true);

            //オープニングチュートリアル回避
            if (Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
            {
                // The footer is shown first, then hidden again while the opening tutorial runs.
                GameLib.GameMgr.GetInstance().GetFooterManager().GetNowFooter().gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// ユーザー申請結果表示
        /// </summary>
        /// <param name="a_message"></param>
        private void OpenConfirmResult( string a_message )
        {
            // The close button and message text are looked up, and the close action bound, only on
            // the first call. Later calls just set the message.
            _confirm_result.SetActive( true );

            // ボタン初期化
            if (_confirm_button_result_close == null)
            {
                GameObject obj;
                obj = Common.GetFindGameObj_formPath(_confirm_result, "Dialog/ButtonClose");
                _confirm_button_result_close = obj.GetComponent<ButtonAction>();
                _confirm_button_result_close.SetDecisionState(ButtonAction.State.NONE);
                _confirm_button_result_close.SetActionFunction(() =>
                {
                    _confirm_result.SetActive(false);
                });

                // エラーメッセージ
                obj = Common.GetFindGameObj_formPath(_confirm_result, "Dialog/text_confirm_disable_applicate");
                _confirm_text_result_message = obj.GetComponent<TextUnit>();
            }

            _confirm_text_result_message.SetText2(a_message, 0);
        }

        private void OpenConfirmApplicate(int a_user_id)
        {
            StdTreatment.InjuryUserData user_data = StdTreatment.getLogUserData(a_user_id);
            // Does nothing when no log user exists for the id.
            if( user_data == null)
            {
                return;
            }

            _confirm_applicate.SetActive(true);

            // _confirm_icon marks whether the child components are already cached; they are looked
            // up only on the first open.
            if( _confirm_icon == null )
            {
                GameObject obj;

                obj = Common.GetFindGameObj_formPath(_confirm_applicate, "Dialog/Set/Icon");
                _confirm_icon = obj.GetComponent<ObjectIcon>();

                // ボタン初期化
                obj = Common.GetFindGameObj_formPath(_confirm_applicate, "Dialog/button_applicate");
                _confirm_button = obj.GetComponent<ButtonAction>();
                _confirm_button.SetDecisionState(ButtonAction.State.NONE);

                obj = Common.GetFindGameObj_formPath(_confirm_applicate, "Dialog/ButtonClose");
                _confirm_button_close = obj.GetComponent<ButtonAction>();
                _confirm_button_close.SetDecisionState(ButtonAction.State.NONE);
                _confirm_button_close.SetActionFunction(() =>
                {
                    _confirm_applicate.SetActive(false);
                });

                // ユーザー情報
                obj = Common.GetFindGameObj_formPath(_confirm_applicate, "Dialog/Set/_dytext_challenge_name");
                _confirm_text_name = obj.GetComponent<TextUnit>();
                obj = Common.GetFindGameObj_formPath(_confirm_applicate, "Dialog/Set/_dytext_owner_lv");
                _confirm_text_lv = obj.GetComponent<TextUnit>();
                obj = Common.GetFindGameObj_formPath(_confirm_applicate, "Dialog/Set/_dytext_reague");
                _confirm_text_league_name = obj.GetComponent<TextUnit>();
                obj = Common.GetFindGameObj_formPath(_confirm_applicate, "Dialog/Set/_dytext_latest_login_time");
                _confirm_text_last_login = obj.GetComponent<TextUnit>();

            }

            _confirm_icon.SetIcon(ObjectIcon.TYPE.CHARA_ICON,
                                ObjectIcon.SIZE.SIZE_96,
                                user_data._rental_chara_id,
                                user_data._rental_chara_pose,
                                user_data._rental_chara_costume,
                                ObjectIcon.FRAME.NOT_TOUCH);
            _confirm_text_name.SetText(user_data._owner_name);
            _confirm_text_lv.SetText(user_data._owner_lv);
            _confirm_text_last_login.SetText(user_data._last_login);
            _confirm_text_league_name.SetText(user_data._deepest_division_name);

            // The apply action is bound again on every open, so that it captures this call's user
            // id.
            _confirm_button.SetActionFunction(() =>
            {
                StartCoroutine(FriendApplicateCoroutine(a_user_id));
            });

        }


        /// <summary>
        /// フレンドの治療申請
        /// </summary>
        /// <param name="a_user_id"></param>
        /// <returns></returns>
        IEnumerator FriendApplicateCoroutine(int a_user_id)
        {
            GameMgr.GetInstance().StartIndicatorPanel(0.5f);

            // This loader is a local variable, so the static _http_loader used by the other
            // requests is not touched.
            HttpLoader _http_loader = new HttpLoader();
            _http_loader.Startup();
            Dictionary<string, System.Object> query = new Dictionary<string, System.Object>();
            query["target_user_id"] = a_user_id;
            // The request sends the target user id and a scene value of 2.
            query["scene"] = 2;
            _http_loader.AddRequest("exe_friend",
                Common.GetWebServerURL("web/treatment/exe_friend_applicate.php"),
                query);
            _http_loader.StartRequest();

            while (!_http_loader.IsCmpAll())
            {
                yield return 0;
            }

            string message = string.Empty;
            // update_state stays -1, and message stays empty, when the response is null or lacks
            // those keys. int.Parse throws if "update_state" is not an integer string.
            int update_state = -1;

            Dictionary<string, object> ret_data = null;
            ret_data = _http_loader.GetResponceData("exe_friend");
            if (ret_data != null)
            {
                if (ret_data.ContainsKey("message"))
                {
                    message = ret_data["message"].ToString();
                }

                if (ret_data.ContainsKey("update_state"))
                {
                    update_state = int.Parse(ret_data["update_state"].ToString());
                }
            }


            if (update_state != -1)
            {
                // 行を更新
                StdTreatment.InjuryUserData user_data = StdTreatment.getLogUserData(a_user_id);
                // On a state update, the stored log user is rewritten and every row with that
                // owner id gets the new state, without rebuilding the list.
                user_data._friend_state = update_state;
                StdTreatment.setLogUserData(a_user_id, user_data);

                ScrollControlList scroll_ctrl_list = _treatment_log_injury_list.GetComponent<ScrollControlList>();

                List<GameObject> list = scroll_ctrl_list.GetObjectList();

                foreach( GameObject obj in list )
                {
                    TreatmentLogUnit unit = obj.GetComponent<TreatmentLogUnit>();
                    if (unit != null && unit.GetOwnerId() == a_user_id)
                    {
                        unit.SetState(update_state);
                    }
                }
            }

            // The result dialog opens whatever the outcome, possibly with an empty message. Then
            // the indicator ends and the applicant dialog closes.
            OpenConfirmResult(message);
            GameMgr.GetInstance().EndIndicatorPanel();
            _confirm_applicate.SetActive(false);
        }
    }
}
