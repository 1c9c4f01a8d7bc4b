/*
 * Sets up and starts the league result screen: a Unity manager holding the inspector references
 * for the result, skip-result, character confirm, reward, friend request and owner level-up
 * presentations, plus the counters and flags that drive their count-ups. Init returns the
 * animation, skip and request flags to their start values. InitScene and InitScene_Step2 each
 * clear _start_scene_chk before starting a coroutine, the first for result data and the second for
 * assets, and both IsStartSceneOK and IsStartSceneOK_Step2 report that one flag. StartScene may
 * hand off to the league result ADV for non-AUTO play and return early; otherwise it prepares
 * values and starts the rotating background. StartScene_Step2 builds the state view and then
 * raises _chk_scene_flg.
 */
#region Preamble
using System.Collections.Generic;
using MarchingBytes;
using UnityEngine;
using DeviceKit;
using UnitResource;
using legacy;
using master;

#endregion
#region LeagueResultManager
namespace League
{
    public partial class LeagueResultManager : CommonManager
    {
        #region [define]
        /// <summary>
        /// Four distinct key strings, one for each asset group named in the constant (character,
        /// background, reward, SSP); being const they are the same for every instance.
        /// </summary>
        private const string ASSET_CTRL_KEY_CHARA = "LeagueResultManagerChara";
        private const string ASSET_CTRL_KEY_BG = "LeagueResultManagerBg";
        private const string ASSET_CTRL_KEY_REWARD = "LeagueResultManagerReward";
        private const string ASSET_CTRL_KEY_SSP = "LeagueResultManagerSSP";
        #endregion

        #region [Editor Setting]

        /// <summary>
        /// SerializeField exposes these private fields to the Unity inspector; the null
        /// initializers are replaced by whatever references the scene assigns when the object is
        /// deserialized.
        /// </summary>
        [SerializeField]
        private GameObject _rotation_bg = null;                                 // BG親オブジェクト

        [SerializeField]
        private Footer _footer_bar = null;                                      // フッターオブジェクト

        [SerializeField]
        private GameObject _chara_detail = null;                                // キャラ経験値増加オブジェクト

        [SerializeField]
        private GameObject _reward_detail = null;                               // 報酬詳細オブジェクト

        [SerializeField]
        private GameObject _sd_parent = null;                                   // SD親

        [SerializeField]
        private GameObject _sd_hina = null;                                     // 雛祭SD

        [SerializeField]
        private GameObject _sd_hina_lose = null;                                // 雛祭(敗北)SD

        [SerializeField]
        private GameObject _sd_tsugumi = null;                                  // 雪継SD

        [SerializeField]
        private GameObject _sd_mask = null;                                     // 雪継SDマスク

        [SerializeField]
        private GameObject _sd_fukidashi_tutorial = null;                       // 吹き出し（チュートリアル中）

        [SerializeField]
        private GameObject _sd_fukidashi_reward_confirm = null;                 // 吹き出し（報酬確認）

        [SerializeField]
        private GameObject _sd_fukidashi_friend_request = null;                 // 吹き出し（フレンド申請）





        /// <summary>
        /// The result panels come in groups: the overall end set, then fan, sale and experience
        /// sets, each broken down below into a per-game value, a facility level and its bonus, the
        /// staff bonus and a total.
        /// </summary>
        [SerializeField]
        private GameObject _game_end_set = null;                                // ゲーム終了セットオブジェクト
        [SerializeField]
        private GameObject _game_end_board_set = null;                          // ゲーム終了組数表示
        [SerializeField]
        private GameObject _game_end_fan_set = null;                            // ゲーム終了ファン
        [SerializeField]
        private GameObject _game_end_sale_set = null;                           // ゲーム終了売上
        [SerializeField]
        private GameObject _game_end_exp_set = null;                            // ゲーム終了経験値

        [SerializeField]
        private GameObject _game_end_header = null;                             // ゲーム終了ヘッダオブジェクト

        [SerializeField]
        private TextUnit _game_end_fan_game_add_value = null;                   // ゲーム終了ファン 試合数結果値

        [SerializeField]
        private TextUnit _game_end_fan_stadium_lv = null;                       // ゲーム終了ファン スタジアムLv

        [SerializeField]
        private TextUnit _game_end_fan_stadium_add_value = null;                // ゲーム終了ファン スタジアムボーナス

        [SerializeField]
        private TextUnit _game_end_fan_staff_add_value = null;                  // ゲーム終了ファン スタッフ指示ボーナス

        [SerializeField]
        private TextUnit _game_end_fan_amount_add_value = null;                 // ゲーム終了ファン 合計値

        [SerializeField]
        private TextUnit _game_end_sale_game_add_value = null;                  // ゲーム終了売り上げ 試合数結果値

        [SerializeField]
        private TextUnit _game_end_sale_company_lv = null;                      // ゲーム終了売り上げ 会社Lv

        [SerializeField]
        private TextUnit _game_end_sale_company_add_value = null;               // ゲーム終了売り上げ 会社ボーナス

        [SerializeField]
        private TextUnit _game_end_sale_staff_add_value = null;                 // ゲーム終了売り上げ スタッフ指示ボーナス

        [SerializeField]
        private TextUnit _game_end_sale_amount_add_value = null;                // ゲーム終了売り上げ 合計値

        [SerializeField]
        private GameObject _game_end_sale_amount_set = null;                    // ゲーム終了売り上げ 合計値セットオブジェクト

        [SerializeField]
        private GameObject _game_end_sale_amount_trigger = null;                // ゲーム終了売り上げ 合計値トリガー

        [SerializeField]
        private TextUnit _game_end_sale_amount_value = null;                    // ゲーム終了売り上げ 最終値

        [SerializeField]
        private TextUnit _game_end_exp_game_add_value = null;                   // ゲーム終了経験値 試合数結果値

        [SerializeField]
        private TextUnit _game_end_exp_clubhouse_lv = null;                     // ゲーム終了経験値 クラブハウスLv

        [SerializeField]
        private TextUnit _game_end_exp_clubhouse_add_value = null;              // ゲーム終了経験値 クラブハウスボーナス

        [SerializeField]
        private TextUnit _game_end_exp_staff_add_value = null;                  // ゲーム終了経験値 スタッフ指示ボーナス

        [SerializeField]
        private TextUnit _game_end_exp_amount_add_value = null;                 // ゲーム終了経験値 合計値

        [SerializeField]
        private GameObject _game_end_first_win_bonus_effect = null;             // ファンタワー初勝利ボーナスエフェクト

        /// <summary>
        /// These two are ButtonAction components rather than GameObjects, so callers get the
        /// handler directly; GetGameEndNextButton hands out the second one.
        /// </summary>
        [SerializeField]
        private ButtonAction _game_end_touch_screen_button = null;              // 連続タップ防止

        [SerializeField]
        private ButtonAction _game_end_next_button = null;                      // 次の値を表示するボタンを押してください。








        [SerializeField]
        private GameObject _game_skip_end_set = null;                           // 簡易ゲーム終了セットオブジェクト

        [SerializeField]
        private GameObject _game_skip_end_effect_set = null;                    // 簡易ゲーム終了エフェクトセット

        [SerializeField]
        private GameObject _game_skip_end_effect_ssp_parent_obj = null;         // 簡易ゲーム終了エフェクト用SSP親オブジェクト

        [SerializeField]
        private GameObject _game_skip_end_item_set = null;                      // 簡易ゲーム終了エフェクト SSP用

        [SerializeField]
        private GameObject _game_skip_end_win_point_set = null;                 // 簡易ゲーム終了エフェクト勝ち点

        [SerializeField]
        private GameObject _game_skip_end_reward_set = null;                    // 簡易ゲーム終了エフェクト報酬







        [SerializeField]
        private GameObject _chara_confirm_set = null;                           // キャラの確定演出 (テレサ確定)

        [SerializeField]
        private GameObject _chara_confirm_icon_is_play_parent = null;           // プレイアブル数確認用アイコンオブジェクトの親

        /// <summary>
        /// Inspector-filled array, kept separate from the runtime _chara_confirm_icon_obj_list
        /// further down, which starts out null.
        /// </summary>
        [SerializeField]
        private GameObject[] _chara_confirm_icon_is_play_list = null;           // プレイアブル数確認用アイコンオブジェクト
        [SerializeField]
        private ButtonAction _chara_confirm_touch_screen_button = null;         // 連続タップ防止


        [SerializeField]
        private GameObject _reward_play_mode_effect = null;                     // 報酬演出　プレイモード強化ボタン

        [SerializeField]
        private GameObject _reward_confirm_set = null;                          // 報酬演出　リワード獲得

        [SerializeField]
        private GameObject _reward_event_league_effect = null;                  // 報酬演出　イベントリーグの簡易エフェクト

        [SerializeField]
        private GameObject _reward_event_exhibition_effect = null;              // 報酬演出　イベント交流戦の簡易エフェクト





        [SerializeField]
        private GameObject _friend_request_set = null;                          // フレンド申請報酬セット

        [SerializeField]
        private GameObject _friend_rental_point_set = null;                     // レンタルポイントバー

        [SerializeField]
        private ButtonAction _friend_request_ownerroom_button = null;           // リーグ結果演出 オーナールームへ戻る

        [SerializeField]
        private ButtonAction _friend_request_touch_screen_button = null;        // リーグ結果演出 連打防止ボタン

        [SerializeField]
        private ButtonAction _friend_request_next_button = null;                // リーグ結果演出 次へボタン

        [SerializeField]
        private GameObject _owner_lvup_effect = null;                           // オーナーレベルアップ演出

        [SerializeField]
        private GameObject _owner_lvup_add_friend_effect = null;                // オーナーレベルアップ演出　フレンド数アップ

        [SerializeField]
        private GameObject _owner_lvup_release_formation_effect = null;         // オーナーレベルアップ演出　オーダーチェンジ開放





        [SerializeField]
        private LeaguePopUpWindow _popup_league = null;                         // ポップアップ

        [SerializeField]
        private GameObject _paper_effect_obj = null;                            // 紙吹雪エフェクト

        #endregion

        #region [Member Variables]

        /// <summary>
        /// Static, so one loader is shared by every instance of this manager and outlives any
        /// single instance.
        /// </summary>
        private static HttpLoader       scene_loader = null;                    // ロード処理用

        /// <summary>
        /// Unlike the ASSET_CTRL keys this is a mutable instance field, so it can be reassigned per
        /// instance.
        /// </summary>
        private string _g_count_se_group_name = "g_count_se_group1";            // 加算アニメーション対応の効果音グループ名

        // 加算演出用
        private List<int> _now_lv_list      = new List<int>();
        /// <summary>
        /// These lists and the gauge lists below are allocated once with the object and are not
        /// touched by Init or InitScene, so their contents carry over to a re-initialised screen
        /// unless cleared elsewhere.
        /// </summary>
        private List<int> _max_lv_list      = new List<int>();
        private List<int> _up_lv_list       = new List<int>();
        private List<int> _old_next_exp_list= new List<int>();
        private List<int> _now_exp_list     = new List<int>();

        // ゲージ加算用
        private List<int> _bar_val_list     = new List<int>();
        private List<int> _bar_count_list   = new List<int>();

        // 加算開始用
        private bool _start_scene_chk   = false;
        private bool _adv_fade_flg      = false;
        private bool _chk_scene_flg     = false;
        private bool _chk_view_update_flg= false;
        private bool _end_scene_chk     = false;

        // キャラ確認演出用
        private GameObject[] _chara_confirm_icon_obj_list = null;               // 所持フラグオブジェクトのリスト

        // チーム経験値用
        private int _mvp_chara_id           = 0;                // MVPチームのキャラクターID
        private int _get_fan_count_max      = 0;
        private int _get_fan_count_total    = 0;
        private int _exp_mvp_value          = 0;                // 取得予定のキャラMVP経験値
        private int _exp_normal_value       = 0;                // 取得予定のキャラ経験値
        private int _get_exp_count_total    = 0;                // 取得予定のキャラ経験値合計
        private bool _injury_existence      = false;

        // 報酬確認用
        private List<UnityEngine.GameObject> _reward_confirm_icon_obj_list = new List<GameObject>();
        private bool _go_reward_confirm     = false;

        // 選手詳細へをすぐに表示する
        private bool _view_chara_detail     = false;

        // 終了SSP
        private GameObject _league_game_skip_ssp_view_obj = null;
        private SSPUnit _league_game_skip_ssp = new SSPUnit();
        private string _league_game_skip_ssp_name = "";

        // レンタルポイント
        private int _now_rental_point = 0;

        // アニメーションに関する設定
        private float _count_g_time = 0f;                   // Gのアニメーションカウント用
        /// <summary>
        /// Both start at -1; being long, they can hold counts beyond the int range the other
        /// counters use.
        /// </summary>
        private long _before_g = -1;                        // B座標
        private long _after_g = -1;                         // A座標
        private float _count_g_se_interval_time = 0.084f;   // 立ち上がり時間が短すぎるのでSEの鳴る間隔は狭めておく
        /// <summary>
        /// This and the three _gauge_comp_frame values set the length of each count-up; the rental
        /// point gauge uses 30 against 60 for the others.
        /// </summary>
        private float _count_comp_frame_g = 60f;            // 総数カウントアップの時間
        private float _add_g = 2f;                          // g座標のスキップ用の変数
        /// <summary>
        /// An int state rather than a bool; Init returns it to -1 while _chk_owner_lvup_anime_flg
        /// returns to 0, so each flag has its own start value.
        /// </summary>
        private int _chk_rental_point_anime_flg = -1;       // レンタルポイントアニメーション開始用
        private int _chk_owner_lvup_anime_flg = 0;          // オーナーレベルアップアニメーション開始用

        private bool _chk_rental_reward_anime_flg = false;  // 報酬アニメーション開始用
        private bool _chk_request_anime_flg = false;// レンタルポイントアニメーション開始用

        private bool _chk_fan_gauge_skip_flg = false;       // ファンゲージスキップ用
        private float _gauge_comp_frame_fan = 60f;          // ファン総数ゲージアップの時間
        private float _add_fan = 2f;                        // ファン総数のスキップ用の変数
        private bool _chk_exp_gauge_skip_flg = false;       // 経験値ゲージスキップ用
        private float _gauge_comp_frame_exp = 60f;          // 経験値総数ゲージアップの時間
        private float _add_exp = 2f;                        // 経験値総数のスキップ用の変数
        private bool _chk_rental_point_gauge_skip_flg = false;// ルンタルポイント加算スキップ用
        private float _gauge_comp_frame_rental = 30f;       // レンタルポイント総数ゲージアップの時間
        private float _add_rental = 2f;                     // レンタルポイント総数のスキップ用の変数

        /// <summary>
        /// -1 at construction and after Init; FormationReleaseOwnerLv reads and writes this field.
        /// </summary>
        private int _chk_formation_release_owner_lv = -1;   // チェンジオーダー解放時のオーナーレベルアップ

        private bool _friend_application_flg = false;       // フレンド申請数

        private bool _chk_request_flg = false;

        /// <summary>
        /// Two separate scene states; only _scene_state2 has a public getter and setter, which the
        /// opening tutorial code uses.
        /// </summary>
        private StdLeagueResult.SCENE_STATE _scene_state;
        private StdLeagueResult.SCENE_STATE2 _scene_state2;
        /// <summary>
        /// Init sets this to NONE only while the opening tutorial is running; otherwise it keeps
        /// its earlier value.
        /// </summary>
        private OPENING_TUTORIAL_PROGRESS _opening_tutorial_progress;
        private GameObject _tutorialMainObj = null;
        private TutorialMain _tutorialMain = null;
        private GameObject _friendMaxDialogObj = null;
        private ButtonAction _end_scene_button = null;







        #endregion

        #region [Properties]
        /// <summary>
        /// Plain accessors that return the inspector references as they are, so they give null for
        /// any slot the scene left unassigned.
        /// </summary>
        public UnityEngine.GameObject GetGameEndSaleAmountSet()
        {
            return _game_end_sale_amount_set;
        }

        public ButtonAction GetGameEndNextButton()
        {
            return _game_end_next_button;
        }

        public UnityEngine.GameObject GetGameSkipEndRewardSet()
        {
            return _game_skip_end_reward_set;
        }

        /// <summary>
        /// Returns the live list, not a copy, so a caller that adds or removes icons changes what
        /// this manager holds.
        /// </summary>
        public List<UnityEngine.GameObject> GetRewardConfirmIconObjList()
        {
            return _reward_confirm_icon_obj_list;
        }

        public UnityEngine.GameObject GetSdMask()
        {
            return _sd_mask;
        }

        public UnityEngine.GameObject GetSdParent()
        {
            return _sd_parent;
        }

        public UnityEngine.GameObject GetSdTsugumi()
        {
            return _sd_tsugumi;
        }

        public UnityEngine.GameObject GetSdFukidashiTutorial()
        {
            return _sd_fukidashi_tutorial;
        }

        //オープニングチュートリアル
        public StdLeagueResult.SCENE_STATE2 GetSceneState2()
        {
            return _scene_state2;
        }

        //オープニングチュートリアル
        public void SetSceneState2( StdLeagueResult.SCENE_STATE2 a_scene_state2 )
        {
            // Stores the state with no checks or side effects; the next GetSceneState2 returns
            // exactly this value.
            _scene_state2 = a_scene_state2;
        }

        //オープニングチュートリアル
        public OPENING_TUTORIAL_PROGRESS GetOpeningTutorialProgress()
        {
            return _opening_tutorial_progress;
        }

        public GameObject GetOwnerLvUpObj()
        {
            return _owner_lvup_effect;
        }

        public GameObject GetFriendAddObj()
        {
            return _owner_lvup_add_friend_effect;
        }

        public GameObject GetFormationReleaseObj()
        {
            return _owner_lvup_release_formation_effect;
        }

        /// <summary>
        /// Each animator getter searches the effect object for a child named animation_base and
        /// takes its Animator on every call, so the effect must contain that child and repeated
        /// calls repeat the search.
        /// </summary>
        public Animator GetOwnerLvUpAnimator()
        {
            return Common.GetFindGameObj(_owner_lvup_effect, "animation_base").GetComponent<Animator>();
        }

        public Animator GetFriendAddAnimator()
        {
            return Common.GetFindGameObj(_owner_lvup_add_friend_effect, "animation_base").GetComponent<Animator>();
        }

        public Animator GetFormationReleaseAnimator()
        {
            return Common.GetFindGameObj(_owner_lvup_release_formation_effect, "animation_base").GetComponent<Animator>();
        }

        /// <summary>
        /// Int state behind the owner level-up animation; the setter stores any value as given, and
        /// Init resets it to 0.
        /// </summary>
        public int OwnerLvUpAnimationFlg
        {
            set {
                _chk_owner_lvup_anime_flg = value;
            }
            get {
                return _chk_owner_lvup_anime_flg;
            }
        }

        /// <summary>
        /// Owner level tied to the order change release; -1 after Init, and written and read only
        /// through this property here.
        /// </summary>
        public int FormationReleaseOwnerLv
        {
            set
            {
                _chk_formation_release_owner_lv = value;
            }
            get
            {
                return _chk_formation_release_owner_lv;
            }
        }

        #endregion

        #region [Init]

        // ==========================================================================================
        // 初期化
        // ==========================================================================================
        public override void Init()
        {
            //オープニングチュートリアル
            if (Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
            {
                // During the opening tutorial its progress restarts from NONE each time this
                // manager is initialised.
                _opening_tutorial_progress = OPENING_TUTORIAL_PROGRESS.NONE;
            }

            // The animation, skip and request flags go back to their start values so a later run
            // of the screen does not begin mid-animation or with skips already taken;
            // _start_scene_chk is left alone here and cleared in InitScene instead.
            _adv_fade_flg = false;
            _chk_scene_flg = false;
            _chk_view_update_flg = false;
            _end_scene_chk = false;         // 終了用フラグを開始前に戻しておく
            _chk_rental_point_anime_flg = -1;
            _chk_rental_reward_anime_flg = false;
            _chk_request_anime_flg = false;
            _chk_owner_lvup_anime_flg = 0;
            _chk_fan_gauge_skip_flg = false;
            _chk_exp_gauge_skip_flg = false;
            _chk_rental_point_gauge_skip_flg = false;
            _chk_formation_release_owner_lv = -1;

            _chk_request_flg = false;
        }

        // ==========================================================================================
        // 初期化
        // ==========================================================================================
        public override void InitScene()
        {
            Common.Log("InitScene() ------------------------------------------------------------");

            // Marks the scene not ready before the data coroutine starts, so IsStartSceneOK
            // reports false until the flag is raised again.
            _start_scene_chk = false;

            //リーグとオーナールームのステップをデフォルトで1に進めておく
            if(!Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
            {
                // Outside the opening tutorial, when the scene list has an ownerroom entry, the
                // ownerroom and league steps are each raised to at least 1: a step of 0 becomes 1,
                // while a step of 3 stays 3. Only the ownerroom key is checked, for both steps.
                Dictionary<string, Dictionary<string, object>> scene_list = Singleton<SceneTutorialManager>.GetInstance().GetSceneList();

                if (scene_list.ContainsKey("ownerroom"))
                {
                    // The update flag is set whenever the ownerroom entry exists, whether or not
                    // either step changed.
                    GameLib.GameMgr gm = GameLib.GameMgr.GetInstance();
                    int num = gm.GetTutorialSceneNum("ownerroom");
                    if (num < 1)
                    {
                        gm.SetTutorialSceneNum("ownerroom", 1);
                    }
                    num = gm.GetTutorialSceneNum("league");
                    if (num < 1)
                    {
                        gm.SetTutorialSceneNum("league", 1);
                    }
                    // リーグマッチングからのデータでなかった場合、リクエスト結果に入れたのでもう一度更新
                    Singleton<SceneTutorialManager>.GetInstance().SetUpdateFlg(true);
                }
            }

            // StartCoroutine returns at once and the data load runs over later frames, which is
            // why readiness is polled through IsStartSceneOK.
            StartCoroutine(UpdateLeagueResultData());
        }

        public override void InitScene_Step2()
        {
            // Cleared again because the flag may still be true from step one, and
            // IsStartSceneOK_Step2 reads this same field.
            _start_scene_chk = false;

            // 現在のシーンステートによってViewのフラグをOFFにしておく
            InitSceneView();

            // InitSceneView has already run synchronously, so the view flags match the current
            // scene state before any asset loading begins.
            StartCoroutine(UpdateLeagueResultAsset());
        }

        public override bool IsStartSceneOK()
        {
            // Same field as IsStartSceneOK_Step2, so the two steps are told apart only by which
            // Init call last cleared it.
            return _start_scene_chk;
        }

        public override void StartScene()
        {
            Common.Log("StartScene() ------------------------------------------------------------");

            // Both come from StdLeagueResult static accessors and are passed together to the ADV
            // playback.
            LeagueMatchingData md   = StdLeagueResult.GetLeagueResultMatchingData();
            LeagueResultData   rd   = StdLeagueResult.GetLeagueResultData();

            // 演算結果がAUTOではない場合、表彰式を先に開始してからの処理にする
            if (rd._game_play_mode != int.Parse(GameLib.Def.GetConstData(GameLib.Def.GAME_PLAY_MODE_AUTO)) && SingletonMonoBehaviour2<FadeManager>.Instance._scene_now != "adv_scenario")
            {
                // Runs for any play mode other than AUTO unless the fade manager's current scene
                // is adv_scenario. Example: a non-AUTO result while the current scene is elsewhere
                // plays the ADV; the same result while the current scene is adv_scenario skips it.
                // The AUTO id is stored as text and parsed with int.Parse on each call, which
                // throws if it is not numeric.
                PlayLeagueResultAdv(md, rd);

                // If PlayLeagueResultAdv set _adv_fade_flg, StartScene stops here and leaves
                // InitSceneValue and the background setup undone; Init resets the flag for the
                // next entry.
                if (_adv_fade_flg)
                    return;
            }

            // Reached on the AUTO path, when the current scene is adv_scenario, and whenever the
            // ADV call leaves _adv_fade_flg false.
            InitSceneValue();

            // 背景を再生開始しておく
            _rotation_bg.SetActive(true);

            // The background object is activated first, then SetupBG configures it.
            SetupBG();
        }

        public override bool IsStartSceneOK_Step2()
        {
            return _start_scene_chk;
        }

        public override void StartScene_Step2()
        {
            Common.Log("StartScene_Step2() ------------------------------------------------------------");

            // The view for the current scene state is built first, with false passed in, so
            // _chk_scene_flg is raised only after that view exists.
            SetSceneStateView(false);

            _chk_scene_flg = true;
        }

        /// <summary>
        /// Empty override, so nothing runs through this hook for this manager.
        /// </summary>
        public override void UpdateBefore()
        {
        }

        #endregion
    }
}
#endregion
