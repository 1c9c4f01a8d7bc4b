/*
 * Drives the scout selection screen. It fetches scout state from the server and merges it with
 * local scout definitions into one list keyed by set id. It then creates a unit prefab and a
 * thumbnail for each entry, and lets the player slide between entries, buy, or reset box and mira
 * scouts. Setup runs in two phases that share the _loaded flag: GetDataCoroutine fills _gacha_list
 * and sets the flag, then InitScene_Step2 clears it and LoadResourceCoroutine sets it again once
 * the prefabs exist. ParamInit needs both phases done, because it indexes _gacha_data,
 * _gacha_thumb_data and _img_data_list by every entry of _gacha_list. _now_set_id names the entry
 * on screen and is the key used by purchase, the update timer and the slide logic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gacha
{
    public class GachaManager : CommonManager
    {
        public enum DIR
        {
            RIGHT = 1,
            LEFT = -1,
        }

        private const string ASSET_KEY = "GachaManager";
        private const string ICON_IMAGE_FILE_NAME = "scout/scout_icon_Delay.png";

        [SerializeField]
        private ScrollControl _scroll;
        [SerializeField]
        private GameObject _obj_parent;
        [SerializeField]
        private GameObject _obj_thumb_parent;
        [SerializeField]
        private GameObject _obj_cursor;
        [SerializeField]
        private ButtonAction _button_next;
        [SerializeField]
        private ButtonAction _button_back;
        [SerializeField]
        private NumberDisp _num_token;
        [SerializeField]
        private ConfirmGacha _confirm_gacha;
        [SerializeField]
        private TransUnit2D _trans_unit;
        [SerializeField]
        private TextUnit _text_point;
        /// <summary>
        /// True only while SlideScoutCoroutine waits for the incoming unit to finish Reserve;
        /// UpdateData skips the thumbnail and time-limit refresh while it is set.
        /// </summary>
        private bool _is_slide = false;

        /// <summary>
        /// Every scout shown on the screen, in display order. InitGachaList merges entries that
        /// share a set id, so each _set_id appears once, which the Dictionary.Add calls in
        /// LoadResourceCoroutine rely on.
        /// </summary>
        private List<GachaData> _gacha_list = new List<GachaData>();

        /// <summary>
        /// Instantiated unit per set id, built in LoadResourceCoroutine; after a slide only the
        /// current one is left active.
        /// </summary>
        private Dictionary<int, GachaUnit> _gacha_data = new Dictionary<int, GachaUnit>();
        
        /// <summary>
        /// Thumbnail per set id; a thumbnail whose SetId is still -1 has not yet received its
        /// textures through SetScout.
        /// </summary>
        private Dictionary<int, GachaThumbnail> _gacha_thumb_data = new Dictionary<int, GachaThumbnail>();   
        /// <summary>
        /// Effective thumbnails in reversed list order, as last computed by UpdateThumb; a
        /// thumbnail's position in this list is the index passed to it.
        /// </summary>
        private List<GachaThumbnail> _gacha_thumb_list = new List<GachaThumbnail>();    
        
        /// <summary>
        /// Keyed by thumbnail image path. Each value is the map handed to the loader, and
        /// onEndLoadImg adds an "img" entry to it once the download succeeds.
        /// </summary>
        protected Dictionary<string, object> _img_data_list = new Dictionary<string, object>();

        //初期のid
        private int _init_set_id = -1;
        //現在のid
        private int _now_set_id = -1;

        /// <summary>
        /// Set by the first ExeScout call that gets past the check; nothing in this class clears
        /// it, so later calls on the same instance return at once.
        /// </summary>
        private bool _isPressBtn = false;

        private HttpLoader _http_loader = new HttpLoader();

        /// <summary>
        /// Shared ready flag for both setup phases, polled by IsStartSceneOK and
        /// IsStartSceneOK_Step2.
        /// </summary>
        private bool _loaded = false;

        /// <summary>
        /// Sound effects loaded at the end of GetDataCoroutine and unloaded in DestoryScene; keep
        /// the two in step.
        /// </summary>
        private readonly string[] _load_se = new string[]
        {
            "se_0107",
        };

        /// <summary>
        /// Filled from the server response in GetDataCoroutine and read in ParamInit to pick the
        /// opening animation; when both are true, only the step-up one plays.
        /// </summary>
        private bool _is_reset_anim = false;
        private bool _is_step_up_anim = false;

        private int _now_step = -1;

        [SerializeField]
        private iTween.EaseType _slide_ease_type = iTween.EaseType.easeOutExpo;
        [SerializeField]
        private float _slide_time = 0.3f;

        //キャンペーンガチャ用のtoken
        private string _gacha_token = string.Empty;
        /// <summary>
        /// Parsed server response kept for the whole scene, so ResetMiraCoroutine can look up and
        /// edit box data after a reset.
        /// </summary>
        private GachaResponseData _gacha_response_data = null;

        //メダル交換ボタン
        [SerializeField]
        private ButtonAction _btnToMedalExchange = null;

        //ティケット
        [SerializeField]
        private GameObject _ticketItemObj;
        [SerializeField]
        private SpriteRenderer _tiketItemSp;

        //animRoot
        [SerializeField]
        private GameObject _animationObjRoot;

        /// <summary>
        /// Found by name in ParamInit. It is active during a slide to block input, and SlideEnd or
        /// the early exit in SlideScoutCoroutine hides it again.
        /// </summary>
        private GameObject _touch_mask;

        /// <summary>
        /// Read from the scout pass in InitScene, before the data coroutine starts, so
        /// InitGachaList can mark ticket-priced scouts as free for one single pull.
        /// </summary>
        private bool _is_free_scout;

        public int now_set_id
        {
            get { return _now_set_id; }
        }

        /// <summary>
        /// Builds the on-screen state once both loading phases are done. It wires the arrow
        /// buttons, shows the point count, picks the opening scout, hands each thumbnail its
        /// textures, plays any pending mira animation and starts the update timer.
        /// </summary>
        public void ParamInit()
        {
            _button_next.SetDecisionState(ButtonAction.State.NONE);
            _button_next.SetActionFunction(() =>
            {
                SlideScout(DIR.RIGHT);
            });

            _button_back.SetDecisionState(ButtonAction.State.NONE);
            _button_back.SetActionFunction(() =>
            {
                SlideScout(DIR.LEFT);
            });

            _num_token.updateDisp();

            //所持ポイントを更新(ツバサを更新)
            UserItemHolder userItemHolder = Singleton<UserItemHolder>.GetInstance();
            {
                //ツバサ=ポイント
                int itemId = (int)Consts.ItemID.Tubasa;

                int itemNum = userItemHolder.GetItemNum(itemId.ToString());
                _text_point.SetText(itemNum.ToString());
            }

            _confirm_gacha.Init(ExeScout);
            // A pending id from SceneManager is taken once and reset to -1, so it cannot steer the
            // next visit.
            int initSetId = Singleton<SceneManager>.GetInstance()._scout_init_id;
            Singleton<SceneManager>.GetInstance()._scout_init_id = -1;

            // Pick order: the SceneManager id wins and stops the search; otherwise the last entry
            // matching _init_set_id; otherwise index 0. Example: set ids [5, 8, 9], pending id -1
            // and _init_set_id 9 give topIdx 2.
            int topIdx = 0;
            for (int i = 0; i < _gacha_list.Count; ++i)
            {
                if (_gacha_list[i]._set_id == initSetId)
                {
                    topIdx = i;
                    break;
                }

                if (_gacha_list[i]._set_id == _init_set_id)
                {
                    topIdx = i;
                }
            }

            for (int i = 0; i < _gacha_list.Count; ++i)
            {
                bool Flag = false;
                if (topIdx == i)
                {
                    Flag = true;
                }

                // Only the chosen entry is activated and reserved with its object string. This
                // branch also sets _now_set_id, which UpdateData later uses as a dictionary key.
                if (Flag)
                {
                    _gacha_data[_gacha_list[i]._set_id].gameObject.SetActive(true);
                    _gacha_data[_gacha_list[i]._set_id].Reserve(true, _gacha_list[i]._object_str);

                    _now_set_id = _gacha_list[i]._set_id;

                    SetTicketItem(_gacha_list[i]);
                }
                else
                {
                    _gacha_data[_gacha_list[i]._set_id].gameObject.SetActive(false);
                }

                // Both paths are already keys of _img_data_list because LoadThumbnail ran in
                // InitScene_Step2. If a download failed there is no "img" entry, and the
                // non-generic IDictionary indexer of Dictionary then yields null, so the texture
                // is null.
                Texture2D none_tex = (_img_data_list[_gacha_list[i]._img_thumb_path] as IDictionary)["img"] as Texture2D;
                Texture2D select_tex = (_img_data_list[_gacha_list[i]._img_thumb_select_path] as IDictionary)["img"] as Texture2D;
                _gacha_thumb_data[_gacha_list[i]._set_id].SetScout(_gacha_list[i]._set_id, _gacha_list[i]._new_flag, none_tex, select_tex);
            }
            UpdateThumb(true);

            _touch_mask = Common.GetFindGameObj(base.gameObject, "TouchMask");
            _touch_mask.SetActive(false);

            // The box reset window's finish callback is wired here, so a box reset that ends
            // before ParamInit has run would not reach EndBoxResetAnimation.
            GameObject confirm_mira = Common.GetFindGameObj_formPath(_animationObjRoot, "confirm_result_window");
            AnimationCallback confirm_mira_anim_callback = confirm_mira.GetComponent<AnimationCallback>();
            confirm_mira_anim_callback.SetCallbackAnimationFinish(EndBoxResetAnimation);

            //アニメーションさせるかどうか
            if (_is_step_up_anim)
            {
                // The auto animation hides itself through its finish callback; InitGachaList may
                // already have filled its name text.
                GameObject mira_step_up_anim_obj = Common.GetFindGameObj_formPath(_animationObjRoot, "confirm_miraUpdate_auto");

                AnimationCallback mira_step_up_anim_callback = mira_step_up_anim_obj.GetComponent<AnimationCallback>();

                mira_step_up_anim_obj.SetActive(true);
                mira_step_up_anim_callback.SetCallbackAnimationFinish(() =>
                {
                    mira_step_up_anim_obj.SetActive(false);
                });

                AudioManager.PlaySe("se_0107");
            }
            else if (_is_reset_anim)
            {
                GameObject mira_reset_anim_obj = Common.GetFindGameObj_formPath(_animationObjRoot, "confirm_miraReset_auto");

                AnimationCallback mira_reset_anim_callback = mira_reset_anim_obj.GetComponent<AnimationCallback>();

                mira_reset_anim_obj.SetActive(true);
                mira_reset_anim_callback.SetCallbackAnimationFinish(() =>
                {
                    mira_reset_anim_obj.SetActive(false);
                });

                AudioManager.PlaySe("se_0107");
            }

            // The timer calls UpdateData, which reads _gacha_data[_now_set_id]; that key is valid
            // only because the loop above set _now_set_id.
            TimeCounter.StartTimer(
                "gacha_update", // 名前
                1, // 秒数
                UpdateData,
                false // 非常駐
            );
        }

        /// <summary>
        /// First setup phase. It starts the scout data request, waits for the icon sheet and then
        /// for the request, and rebuilds the menu footer with the scout button hidden. It then
        /// reads the response into _gacha_list and the animation and medal flags before setting
        /// _loaded.
        /// </summary>
        IEnumerator GetDataCoroutine()
        {
            GameLib.GameMgr gameMgr = GameLib.GameMgr.GetInstance();

            gameMgr.RequestMenuResponse();

            // One request keyed "get_data" with an empty body; the same key reads the response
            // below.
            _http_loader.Startup();

            _http_loader.AddRequest(
                "get_data",
                Common.GetWebServerURL("web/scout/get_gacha.php"),
                new Dictionary<string, object>()
            );

            _http_loader.StartRequest();


            //ガチャリストの初期化
            LoadDilaySprite();

            // The sprite sheet wait comes first, but the request is already running, so both load
            // in parallel.
            while (DelaySprite.isNowLoading())
            {
                yield return 0;
            }

            //通信待ち
            while (!_http_loader.IsCmpAll())
            {
                yield return 0;
            }


            //メニューやヘッダーの更新
            gameMgr.InitStartMenu();
            {
                gameMgr.InitFooterManager(MenuHiddenFooterManager.FooterType.Scout);

                MenuHiddenFooterManager footerMgr = gameMgr.GetFooterManager();
                {
                    MenuHiddenFooter_Scout icon_info = footerMgr.GetCreateFooter_Scout();

                    icon_info.SetActive_ScoutBtn(false);
                }
            }

            // A null response leaves _gacha_list empty, hides the medal button and keeps both
            // animation flags false; _loaded is still set.
            var ret_data = _http_loader.GetResponceData("get_data");
            if (ret_data != null)
            {
                // The token is read before InitGachaList, so every entry it builds can carry it.
                if (ret_data.ContainsKey("gacha_token"))
                {
                    _gacha_token = ret_data["gacha_token"].ToString();
                }

                // 召喚情報の処理             
                if (ret_data.ContainsKey("gacha_response_data"))
                {
                    int back_scout_id = -1; //召喚画面から戻った時のスカウトID
                    if (ret_data.ContainsKey("back_scout_id"))
                    {
                        // The (int) and (bool) casts unbox directly, so the response must hold
                        // exactly an int and a bool here; any other boxed type throws
                        // InvalidCastException.
                        back_scout_id = ((int)ret_data["back_scout_id"]);
                    }

                    bool is_first = false;//初回召喚可能かどうか
                    if(ret_data.ContainsKey("is_first"))
                    {
                        //初回召喚可能フラグオン
                        is_first = ((bool)ret_data["is_first"]);
                    }

                    // 召喚の取得処理
                    InitGachaList(((Dictionary<string, object>)ret_data["gacha_response_data"]), is_first, back_scout_id);
                }
            }

            //メダル交換ボタンの設定
            if (ret_data != null && ret_data.ContainsKey("open_medal"))
            {
                _btnToMedalExchange.gameObject.SetActive(true);

                _btnToMedalExchange.SetActionFunction(() =>
                {
                    //メダル交換画面へ
                    FadeManager.Instance.LoadLevel("exchange_medal", 0.2f, -0.2f);
                });
            }
            else
            {
                _btnToMedalExchange.gameObject.SetActive(false);
            }

            //ミラーガチャのリセットアニメーション
            if(ret_data != null && ret_data.ContainsKey("is_reset_anim"))
            {
                _is_reset_anim = (bool)ret_data["is_reset_anim"];
            }

            //ミラーガチャのステップアップアニメーション
            if (ret_data != null && ret_data.ContainsKey("is_step_up_anim"))
            {
                _is_step_up_anim = (bool)ret_data["is_step_up_anim"];
            }

            foreach (string loadSe in _load_se)
            {
                AudioManager.LoadSe(loadSe);
            }

            // Set only after the list is built and the sound effects are requested; IsStartSceneOK
            // waits on it.
            _loaded = true;
            yield return 0;
        }

        /// <summary>
        /// Turns the local scout definitions valid now, plus their server data, into GachaData
        /// entries in three passes: normal, Shiratori and box. It also chooses _init_set_id, the
        /// entry to open on. Entries sharing a set id are merged into the first one, so _gacha_list
        /// keeps one entry per set id.
        /// </summary>
        public void InitGachaList(Dictionary<string, object> data, bool is_first, int back_scout_id)
        {
            DateTime now_date_time = TimeManager.GetNowDateTime();

            //レスポンスの分解
            _gacha_response_data = new GachaResponseData(data);

            //res0509などの~~scoutExchangeに設定するid
            int targetId = GetParamInt(Common.PARAM.Type.SCOUT_ID, -1);

            _init_set_id = -1;

            List<ScoutDataM> scoutDataMList = ScoutDataM.GetScoutDataMList(now_date_time);
            // With is_first, only the beginner scout is kept and the Shiratori and box passes are
            // skipped; otherwise the beginner scout is dropped.
            foreach(ScoutDataM scoutDataM in scoutDataMList)
            {
                if(is_first)
                {
                    if(scoutDataM._scout_id != ((int)Consts.ScoutType.BEGINNER))
                    {
                        continue;
                    }
                }
                else
                {
                    if (scoutDataM._scout_id == ((int)Consts.ScoutType.BEGINNER))
                    {
                        continue;
                    }
                }
                //▽通常召喚
                //レスポンス情報の取得
                NormalScoutResponseData data_tmp = _gacha_response_data.GetNormalScoutDataBySetId(scoutDataM._set_id);
                GachaData scout_data = (scoutDataM.ConvertToGachaData(data_tmp));

                //召喚があった場合は初回召喚無料
                if(scout_data._need_item_id == ((int)Consts.ItemID.Tokken0))
                {
                    scout_data._is_free_single = _is_free_scout;
                }

                //スカウトパス
                if (_gacha_token != string.Empty)
                {
                    scout_data._token = _gacha_token;
                }

                // The whole list is scanned, so a set id built from both a single and a multi
                // definition ends up as one entry holding both.
                bool no_exist_scout_data = true;
                //複数回使われるガチャのとき
                foreach (GachaData gacha_data in _gacha_list)
                {
                    if (gacha_data._set_id == scout_data._set_id)
                    {
                        no_exist_scout_data = false;
                        gacha_data.AddSingleOrMultiData(scout_data);
                    }
                }

                if (no_exist_scout_data)
                {
                    //世界観で追加
                    _gacha_list.Add(scout_data);
                }

                //スロット指定の時(複数回使われる召喚が対象にならないようにする
                if (scoutDataM.IsInPeriod(now_date_time))
                {
                    if (_init_set_id == -1 || (back_scout_id != -1 && (scout_data._single_scout_id == back_scout_id || scout_data._multi_scout_id == back_scout_id)))
                    {
                        _init_set_id = scout_data._set_id;
                    }
                }
            }

            //初回じゃなければ
            if(is_first == false)
            {
                //▽白鳥コラボガチャ
                List<ShiratoriDataM> shiratoriDataMList = ShiratoriDataM.GetScoutDataMList(now_date_time);
                foreach (ShiratoriDataM shiratoriDataM in shiratoriDataMList)
                {
                    //レスポンス情報の取得
                    ShiratoriResponseData data_tmp = _gacha_response_data.GetShiratoriScoutDataBySetId(shiratoriDataM._set_id);
                    GachaData scout_data = (shiratoriDataM.ConvertToGachaData(data_tmp));

                    //スカウトパス
                    if (_gacha_token != string.Empty)
                    {
                        scout_data._token = _gacha_token;
                    }

                    bool no_exist_scout_data = true;
                    //複数回使われるガチャのとき
                    foreach (GachaData gacha_data in _gacha_list)
                    {
                        if (gacha_data._set_id == scout_data._set_id)
                        {
                            no_exist_scout_data = false;
                            gacha_data.AddSingleOrMultiData(scout_data);
                        }
                    }

                    if (no_exist_scout_data)
                    {
                        //世界観で追加
                        _gacha_list.Add(scout_data);
                    }

                    //スロット指定の時(複数回使われる召喚が対象にならないようにする
                    if (shiratoriDataM.IsInPeriod(now_date_time))
                    {
                        if (_init_set_id == -1 || (back_scout_id != -1 && (scout_data._single_scout_id == back_scout_id || scout_data._multi_scout_id == back_scout_id)))
                        {
                            _init_set_id = scout_data._set_id;
                        }
                    }
                }

                //▽ボックスガチャ
                List<BoxDataM> boxDataMList = BoxDataM.GetScoutDataMList(now_date_time);
                foreach (BoxDataM boxDataM in boxDataMList)
                {
                    //レスポンス情報の取得
                    BoxResponseData data_tmp = _gacha_response_data.GetBoxScoutDataBySetId(boxDataM._set_id);
                    GachaData scout_data = (boxDataM.ConvertToGachaData(data_tmp));

                    //召喚があった場合は初回召喚無料
                    if (scout_data._need_item_id == ((int)Consts.ItemID.Tokken0))
                    {
                        // Mira box scouts are left out of the free single.
                        if(scout_data._extra_type != GachaData.EXTRA_TYPE.MIRA)
                        {
                            scout_data._is_free_single = _is_free_scout;
                        }
                    }

                     //スカウトパス
                    if (_gacha_token != string.Empty)
                    {
                        scout_data._token = _gacha_token;
                    }

                    bool no_exist_scout_data = true;
                    //複数回使われるガチャのとき
                    foreach (GachaData gacha_data in _gacha_list)
                    {
                        if (gacha_data._set_id == scout_data._set_id)
                        {
                            no_exist_scout_data = false;
                            gacha_data.AddSingleOrMultiData(scout_data);
                        }
                    }

                    if (no_exist_scout_data)
                    {
                        //世界観で追加
                        _gacha_list.Add(scout_data);
                    }

                    // Box entries use IsEffective instead of IsInPeriod when choosing the opening
                    // entry.
                    if (scout_data.IsEffective)
                    {
                        if (_init_set_id == -1 || (back_scout_id != -1 && (scout_data._single_scout_id == back_scout_id || scout_data._multi_scout_id == back_scout_id)))
                        {
                            _init_set_id = scout_data._set_id;
                        }
                    }
                    else if( targetId == scout_data._set_id)
                    {
                        targetId = scout_data._box_next_set_id;
                    }

                    //演出の必要があれば
                    if(scout_data.IsEffective && !string.IsNullOrEmpty(scout_data._name) && scout_data._name != " ")
                    {
                        GameObject confirm_mira = Common.GetFindGameObj_formPath(_animationObjRoot, "confirm_miraUpdate_auto");
                        GameObject info_mira = Common.GetFindGameObj_formPath(confirm_mira, "info_miraFoutain_reset/animation_base/_dytext_info_miraFoutain");
                        //ステップの文字列を置き換える
                        TextUnit info_mira_text = info_mira.GetComponent<TextUnit>();
                        info_mira_text.SetText(info_mira_text._text.Replace("#NAME#", scout_data._name));
                    }
                    
                }
            }

            //クエリ指定があれば上書きする
            if (targetId != -1)
            {
                _init_set_id = targetId;
            }
        }

        /// <summary>
        /// Requests the item icon sheet that GetNeedItemSp reads from; GetDataCoroutine waits on
        /// DelaySprite.isNowLoading until it has loaded.
        /// </summary>
        private void LoadDilaySprite()
        {
            DelaySprite.RequestLoadImg(ICON_IMAGE_FILE_NAME);
        }

        /// <summary>
        /// Starts the first phase. The free scout flag is read before the coroutine because
        /// InitGachaList uses it. The coroutine runs on the system MonoBehaviour rather than on
        /// this component.
        /// </summary>
        public override void InitScene()
        {
            _is_free_scout = Singleton<UserInfo>.GetInstance().ScoutPassInst.CanScout;

            GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(GetDataCoroutine());
        }

        /// <summary>
        /// Ready only when the menu init and GetDataCoroutine have both finished.
        /// </summary>
        public override bool IsStartSceneOK()
        {
            //メニューの処理が終わってるか
            if (!GameLib.GameMgr.GetInstance().IsFinishInitMenu())
            {
                return false;
            }

            //召喚情報の取得DLやリソースの読み込み完了状態もチェック
            if (_loaded)
            {
                return true;
            }

            return false;
        }

        public override void StartScene()
        {
            //チュートリアルの誘導をさせない
            Singleton<SceneTutorialManager>.GetInstance().SetUpdateFlg(false);
        }

        /// <summary>
        /// Second phase: clears _loaded so the check below waits for LoadResourceCoroutine, and
        /// starts the background asset and thumbnail image loads alongside it.
        /// </summary>
        public override void InitScene_Step2()
        {
            _loaded = false;

            LoadBGAsset(ASSET_KEY);

            LoadThumbnail();

            //ガチャ詳細のデータ取得
            GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(LoadResourceCoroutine());
        }

        /// <summary>
        /// All three must be complete because StartScene_Step2 uses them at once: prefabs
        /// instantiated, thumbnail images downloaded and background asset loaded.
        /// </summary>
        public override bool IsStartSceneOK_Step2()
        {
            // 全データ取得の完了をチェック
            if (_loaded == false)
            {
                return false;
            }

            //ガチャの画像すべて読み込み完了
            if (Singleton<DataLoaderMgr>.GetInstance().isLoadingEnd() == false)
            {
                return false;
            }

            //Assetローディング完了した
            return Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_KEY);
        }

        /// <summary>
        /// SetupBG runs first, then ParamInit builds the scout view on top of it.
        /// </summary>
        public override void StartScene_Step2()
        {
            SetupBG();

            ParamInit();
        }

        /// <summary>
        /// Frees the sound effects and the background asset. If a scout other than the beginner one
        /// was played, it also sets both result-screen tutorial counters to 1 while the first is
        /// still below 1.
        /// </summary>
        public override void DestoryScene()
        {
            foreach (string loadSe in _load_se)
            {
                AudioManager.UnloadSe(loadSe);
            }

            Singleton<GameLib.GameAssetMgr>.GetInstance().ReleaseAsset(ASSET_KEY, false);

            //▽scout完了フラグ
            GameLib.GameMgr gameMgr = GameLib.GameMgr.GetInstance();

            GameLib.ScoutPlayData scoutPlayData = gameMgr.ScoutPlayData;
            if (scoutPlayData != null)
            {
                //初回召喚以外
                if (scoutPlayData._scout_id != ((int)Consts.ScoutType.BEGINNER))
                {
                    //チュートリアル
                    //0505

                    GameLib.GameMgr cntMgr = GameLib.GameMgr.GetInstance();

                    int cnt = cntMgr.GetTutorialSceneNum("scout_result_0505");

                    if (cnt < 1)
                    {
                        cntMgr.SetTutorialSceneNum("scout_result_0505", 1);
                        cntMgr.SetTutorialSceneNum("scout_result_0505_v5", 1);
                    }
                }
            }
        }

        /// <summary>
        /// Loads one unit prefab and one thumbnail prefab per entry of _gacha_list, waits until
        /// every request is done, then instantiates them and registers each under its entry's set
        /// id. Index i of both request lists matches _gacha_list[i], so the list must not change
        /// while this runs.
        /// </summary>
        private IEnumerator LoadResourceCoroutine()
        {
            Dictionary<string, List<ResourceRequest>> request_list = new Dictionary<string, List<ResourceRequest>>()
            {
                {"unit", new List<ResourceRequest>()},
                {"thumb", new List<ResourceRequest>()},
            };

            for (int i = 0; i < _gacha_list.Count; ++i)
            {
                request_list["unit"].Add(Resources.LoadAsync(GachaData.GetPrefabPath(_gacha_list[i]._prefab_type)));
                request_list["thumb"].Add(Resources.LoadAsync("Prefabs/Gacha/GachaThumbnail"));
            }

            yield return 0;

            // Polls once per frame; the inner breaks stop at the first request not yet done.
            while (true)
            {
                bool Loaded = true;

                foreach (string key in request_list.Keys)
                {
                    foreach (var request in request_list[key])
                    {
                        if (request.isDone == false)
                        {
                            Loaded = false;
                            break;
                        }
                    }

                    if (Loaded == false)
                    {
                        break;
                    }
                }

                if (Loaded)
                {
                    break;
                }

                yield return 0;
            }

            yield return 0;

            //オブジェクト配置
            for (int i = 0; i < request_list["unit"].Count; ++i)
            {
                // The unit prefab path depends on the entry's _prefab_type. Init receives the
                // entry and this manager so the unit can call back into it.
                GameObject obj = UnityEngine.Object.Instantiate(request_list["unit"][i].asset) as GameObject;
                obj.transform.parent = _obj_parent.transform;
                obj.transform.localPosition = Vector3.zero;

                GachaUnit unit = obj.GetComponent<GachaUnit>();
                unit.Init(_gacha_list[i], this);
                _gacha_data.Add(_gacha_list[i]._set_id, unit);
            }

            yield return 0;

            for (int i = 0; i < request_list["thumb"].Count; ++i)
            {
                GameObject obj = UnityEngine.Object.Instantiate(request_list["thumb"][i].asset) as GameObject;
                obj.transform.parent = _obj_thumb_parent.transform;
                obj.transform.localPosition = Vector3.zero;

                GachaThumbnail thumb = obj.GetComponent<GachaThumbnail>();
                thumb.Init(this);
                // Add throws on a repeated set id; the merge in InitGachaList keeps the ids
                // unique.
                _gacha_thumb_data.Add(_gacha_list[i]._set_id, thumb);
            }

            yield return 0;

            _loaded = true;
        }

        /// <summary>
        /// Opens the confirmation dialog for the scout on screen. A single or multi price below
        /// zero means that option cannot be bought, and nothing opens.
        /// </summary>
        public void ExeBuy(bool is_item1, bool a_multi)
        {
            GachaData scout_data = null;
            for (int i = 0; i < _gacha_list.Count; ++i)
            {
                if (_gacha_list[i]._set_id == _now_set_id)
                {
                    scout_data = _gacha_list[i];
                    break;
                }
            }

            if (scout_data == null)
            {
                return;
            }

            //白鳥の場合カウント設定
            if(scout_data._extra_type == GachaData.EXTRA_TYPE.SHIRATORI)
            {
                Singleton<SceneManager>.GetInstance()._shiratori_scout_data = scout_data;
                Singleton<SceneManager>.GetInstance()._shiratori_scout_count = scout_data._single_count;
            }
            
            int need_price = scout_data._single_price;
            if (a_multi)
            {
                need_price = scout_data._multi_price;
            }

            if (need_price < 0)
            {
                return;
            }

            _confirm_gacha.Open(this, scout_data, is_item1, a_multi);
        }

        /// <summary>
        /// Passed to the confirm dialog in ParamInit. It stores the pull parameters on GameMgr for
        /// the next scene, then picks that scene by checking isHina first and then extraType.
        /// </summary>
        public void ExeScout(int scout_id, int tryNum, int scoutNum, int needItemId, int needNum, bool isFree, bool isHina, int extraType)
        {
            //押下抑制
            if (_isPressBtn)
            {
                return;
            }
            _isPressBtn = true;

            GameLib.ScoutPlayData scoutPlayData = new GameLib.ScoutPlayData();
            scoutPlayData._isFree = isFree;

            scoutPlayData._tryNum = tryNum;
            scoutPlayData._scoutNum = scoutNum;
            scoutPlayData._scout_id = scout_id;

            scoutPlayData._useItemId = needItemId;

            GameLib.GameMgr gameMgr = GameLib.GameMgr.GetInstance();
            gameMgr.ScoutPlayData = scoutPlayData;

            if (isHina)
            {
                FadeManager.Instance.LoadLevel("scout_first", 0.2f, -0.2f);
            }
            else
            {
                if (extraType == (int)GachaData.EXTRA_TYPE.SHIRATORI)
                {
                    FadeManager.Instance.LoadLevel("scout_shiratori", 0.2f, -0.2f);
                }
                else if (extraType == (int)GachaData.EXTRA_TYPE.VIVID_TOWN)
                {
                    FadeManager.Instance.LoadLevel("scout_vividTown", 0.2f, -0.2f);
                }
                else if (extraType == (int)GachaData.EXTRA_TYPE.MIRA)
                {
                    FadeManager.Instance.LoadLevel("scout_mira", 0.2f, -0.2f);
                }
                else
                {
                    FadeManager.Instance.LoadLevel("scout_production", 0.2f, -0.2f);
                }
            }
        }

        /// <summary>
        /// Runs from the "gacha_update" timer. The dialog always refreshes; the thumbnails and the
        /// free scout time limit refresh only when no slide is in progress.
        /// </summary>
        private void UpdateData()
        {
            _confirm_gacha.UpdateData();

            if (_is_slide == false)
            {
                UpdateThumb();

                DateTime pass_end_time = Singleton<UserInfo>.GetInstance().ScoutPassInst.ScoutPassEndTime;
                DateTime now_date_time = TimeManager.GetNowDateTime();
                //フリー召喚所持中
                 _gacha_data[_now_set_id].SetFreeScoutTimeLimit(now_date_time, pass_end_time);

                if (_confirm_gacha.gameObject.activeSelf)
                {
                    _confirm_gacha.UpdateScoutPassTimeLimit(now_date_time, pass_end_time);
                }
            }
        }

        /// <summary>
        /// Rebuilds the thumbnail order from the entries that are effective now, reversed, so the
        /// last effective entry gets index 0. Example: effective set ids [5, 8, 9] give thumbnails
        /// for 9, 8 and 5 at indices 0, 1 and 2. Thumbnails without textures (SetId -1) or not in
        /// the order are hidden.
        /// </summary>
        public void UpdateThumb(bool a_init = false)
        {
            //召喚が有効なものだけ取り出す
            List<GachaThumbnail> thumb_list = new List<GachaThumbnail>();
            for (int i = 0; i < _gacha_list.Count; ++i)
            {
                if (_gacha_list[i].IsEffective)
                {
                    thumb_list.Add(_gacha_thumb_data[_gacha_list[i]._set_id]);
                }
            }

            //サムネイルを反転
            thumb_list.Reverse();
            
            if (_gacha_thumb_list != thumb_list)
            {
                _gacha_thumb_list = thumb_list;
                foreach (int key in _gacha_thumb_data.Keys)
                {
                    if (_gacha_thumb_data[key].SetId == -1)
                    {
                        //初期化されてない場合は非表示
                        _gacha_thumb_data[key].gameObject.SetActive(false);
                    }
                    else
                    {
                        int index = Array.IndexOf<GachaThumbnail>(_gacha_thumb_list.ToArray(), _gacha_thumb_data[key]);

                        if (index != -1)
                        {
                            _gacha_thumb_data[key].gameObject.SetActive(true);
                            _gacha_thumb_data[key].UpdateData(index, a_init);
                        }
                        else
                        {
                            _gacha_thumb_data[key].gameObject.SetActive(false);
                        }
                    }
                }

                // The cursor shows only when there are two or more effective thumbnails.
                _obj_cursor.SetActive(_gacha_thumb_list.Count >= 2);
            }
        }

        /// <summary>
        /// Moves to the next or previous effective entry; passing -1 lets the coroutine choose it.
        /// </summary>
        public void SlideScout(DIR a_dir)
        {
            GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(SlideScoutCoroutine(a_dir, -1));
        }

        /// <summary>
        /// Direction follows list order: if the target set id comes before the current one the
        /// slide goes LEFT, otherwise RIGHT. Example: ids [2, 4, 6] with current 4: target 2 slides
        /// LEFT, target 6 slides RIGHT, and a target not in the list slides RIGHT.
        /// </summary>
        public void SlideScout(int a_scout_id)
        {
            DIR _dir = DIR.RIGHT;
            foreach (var data in _gacha_list)
            {
                if (data._set_id == a_scout_id)
                {
                    _dir = DIR.LEFT;
                    break;
                }
                else if (data._set_id == now_set_id)
                {
                    break;
                }
            }

            GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(SlideScoutCoroutine(_dir, a_scout_id));
        }

        /// <summary>
        /// Blocks touches, resolves the target id, loads and applies any missing thumbnail images,
        /// and reserves the target unit. It then places that unit off screen and tweens the holder
        /// transform by 12 units. SlideEnd finishes the view when the tween completes.
        /// </summary>
        private IEnumerator SlideScoutCoroutine(DIR a_dir, int a_next_id, bool is_play_se = true)
        {
            _touch_mask.SetActive(true);

            GameLib.GameMgr.GetInstance().StartIndicatorPanel(0.5f);

            if (a_next_id == -1)
            {
                a_next_id = a_dir == DIR.RIGHT ? GetNextScoutId() : GetBackScoutId();
            }

            // LoadThumbnail returns true only when it queued new downloads. In that case this
            // waits for them, then gives textures to any effective thumbnail that has none yet.
            if (LoadThumbnail() == true)
            {
                //ガチャの画像すべて読み込み完了
                while (Singleton<DataLoaderMgr>.GetInstance().isLoadingEnd() == false)
                {
                    yield return 0;
                }

                //初期化
                for (int i = 0; i < _gacha_list.Count; ++i)
                {
                    //サムネの設定がまだ行われていなかったら画像DLしているはずなので設定を行う
                    if (_gacha_thumb_data[_gacha_list[i]._set_id].SetId == -1 &&
                        _gacha_list[i].IsEffective)
                    {
                        Texture2D none_tex = (_img_data_list[_gacha_list[i]._img_thumb_path] as IDictionary)["img"] as Texture2D;
                        Texture2D select_tex = (_img_data_list[_gacha_list[i]._img_thumb_select_path] as IDictionary)["img"] as Texture2D;
                        _gacha_thumb_data[_gacha_list[i]._set_id].SetScout(_gacha_list[i]._set_id, _gacha_list[i]._new_flag, none_tex, select_tex);
                    }
                }
            }

            //同じインデックスならスキップ
            if (_now_set_id == a_next_id)
            {
                GameLib.GameMgr.GetInstance().EndIndicatorPanel();
                _touch_mask.SetActive(false);
                yield break;
            }

            _is_slide = true;

            //準備
            string object_str = string.Empty;
            for (int i = 0; i < _gacha_list.Count; ++i)
            {
                if (_gacha_list[i]._set_id == a_next_id)
                {
                    object_str = _gacha_list[i]._object_str;
                    break;
                }
            }

            // Nothing moves until the target's Reserve with its object string reports done.
            _gacha_data[a_next_id].Reserve(false, object_str);
            while (_gacha_data[a_next_id].IsReserved() == false)
            {
                yield return 0;
            }
            if (is_play_se)
            {
                AudioManager.PlaySe("se_0050");
            }

            GameLib.GameMgr.GetInstance().EndIndicatorPanel();

            _gacha_data[now_set_id].gameObject.transform.localPosition = Vector3.zero;
            // With DIR.RIGHT the incoming unit starts at x = 12 and the holder moves to x = -12;
            // LEFT mirrors both signs.
            Vector2 set_from = a_dir == DIR.RIGHT ? new Vector2(12f, 0f) : new Vector2(-12f, 0f);
            _gacha_data[a_next_id].gameObject.transform.localPosition = new Vector3(set_from.x, set_from.y, 0f);
            _gacha_data[a_next_id].gameObject.SetActive(true);

            Vector2 now_to = a_dir == DIR.RIGHT ? new Vector2(-12f, 0f) : new Vector2(12f, 0f);

            _trans_unit.SetPos(Vector2.zero);
            _trans_unit.SetMoveOnCompleteFunction(() =>
            {
                SlideEnd();
            });
            _trans_unit.MoveTo(
                _trans_unit.gameObject,
                now_to,
                _slide_time,
                _slide_ease_type
            );

            // _now_set_id and _is_slide change right after the tween starts, not when it ends.
            _now_set_id = a_next_id;

            _is_slide = false;
        }

        /// <summary>
        /// Tween completion callback: leaves only the current unit active, refreshes the thumbnails
        /// and the ticket display, and lifts the touch mask set in SlideScoutCoroutine.
        /// </summary>
        private void SlideEnd()
        {
            foreach (int key in _gacha_data.Keys)
            {
                _gacha_data[key].gameObject.SetActive(now_set_id == key);
            }

            UpdateThumb();

            //ティケット関連の表示
            for (int i = 0; i < _gacha_list.Count; ++i)
            {
                if (_gacha_list[i]._set_id == now_set_id)
                {
                    SetTicketItem(_gacha_list[i]);
                    break;
                }
            }

            _touch_mask.SetActive(false);
        }

        /// <summary>
        /// Finds the current entry and walks forward, wrapping around, to the first effective
        /// entry. Example: with 4 entries and the current one at index 2, the indices tried are 3,
        /// 0, 1, 2, so the current entry is reached last. Returns -1 for an empty list, and
        /// _now_set_id when the current id is not in the list or no entry is effective.
        /// </summary>
        private int GetNextScoutId()
        {
            if (_gacha_list.Count <= 0)
            {
                return -1;
            }

            for (int i = 0; i < _gacha_list.Count; ++i)
            {
                if (_gacha_list[i]._set_id == _now_set_id)
                {
                    for (int j = 0; j < _gacha_list.Count; ++j)
                    {
                        int idx = (j + i + 1) % _gacha_list.Count;

                        //召喚が有効でなければ飛ばす
                        if (!_gacha_list[idx].IsEffective)
                        {
                            continue;
                        }

                        return _gacha_list[idx]._set_id;
                    }
                    break;
                }
            }

            return _now_set_id;
        }

        /// <summary>
        /// Same walk over a reversed copy, so it moves backward with wrap-around; _gacha_list
        /// itself is not reordered.
        /// </summary>
        private int GetBackScoutId()
        {
            if (_gacha_list.Count <= 0)
            {
                return -1;
            }

            List<GachaData> _inv_gacha_list = new List<GachaData>(_gacha_list);
            _inv_gacha_list.Reverse();

            for (int i = 0; i < _inv_gacha_list.Count; ++i)
            {
                if (_inv_gacha_list[i]._set_id == _now_set_id)
                {
                    for (int j = 0; j < _inv_gacha_list.Count; ++j)
                    {
                        int idx = (j + i + 1) % _inv_gacha_list.Count;

                        //召喚が有効でなければ飛ばす
                        if (!_inv_gacha_list[idx].IsEffective)
                        {
                            continue;
                        }

                        return _inv_gacha_list[idx]._set_id;
                    }
                    break;
                }
            }

            return _now_set_id;
        }

        /// <summary>
        /// Loader callback. cbParam is the map registered in LoadThumbnail, so the texture lands
        /// under "img" in _img_data_list; on failure nothing is written.
        /// </summary>
        protected void onEndLoadImg(bool isSuccess, int type, string url, object loadingData, object cbParam)
        {
            if (isSuccess)
            {
                IDictionary map = cbParam as IDictionary;
                Texture img = loadingData as Texture;

                map["img"] = img;
            }
        }

        /// <summary>
        /// Queues a download for each normal and selected thumbnail path not yet in _img_data_list.
        /// Keying by path makes shared paths load once. The map is stored at once, so a path counts
        /// as requested before it finishes. Returns whether anything new was queued.
        /// </summary>
        protected bool LoadThumbnail()
        {
            bool IsLoaded = false;

            foreach (GachaData data in _gacha_list)
            {
                if (!_img_data_list.ContainsKey(data._img_thumb_path))
                {
                    Dictionary<string, object> map = new Dictionary<string, object>();
                    Singleton<DataLoaderMgr>.GetInstance().requestLoad((int)DataLoaderMgr.DataType.IMG, Common.GetDataServerURL(data._img_thumb_path, "cmn/"), map, new DataLoaderMgr.onEndCb(onEndLoadImg));
                    _img_data_list.Add(data._img_thumb_path, map);

                    IsLoaded = true;
                }

                if (!_img_data_list.ContainsKey(data._img_thumb_select_path))
                {
                    Dictionary<string, object> map = new Dictionary<string, object>();
                    Singleton<DataLoaderMgr>.GetInstance().requestLoad((int)DataLoaderMgr.DataType.IMG, Common.GetDataServerURL(data._img_thumb_select_path, "cmn/"), map, new DataLoaderMgr.onEndCb(onEndLoadImg));
                    _img_data_list.Add(data._img_thumb_select_path, map);

                    IsLoaded = true;
                }
            }

            return IsLoaded;
        }

        /// <summary>
        /// Looks up the item's image id and takes the sprite of that name from the icon sheet
        /// loaded in GetDataCoroutine.
        /// </summary>
        public Sprite GetNeedItemSp(int itemId)
        {
            Sprite itemSprite = null;

            ItemManager.ItemData itemData = ItemManager.GetItemData(itemId);
            itemSprite = DelaySprite.GetSprite(ICON_IMAGE_FILE_NAME, itemData._image_id.ToString());

            return itemSprite;
        }

        /// <summary>
        /// Chooses which owned item count to show next to the current scout. Tokken0 scouts show
        /// their second item when _need_item2_id is set and hide the panel otherwise. Tubasa scouts
        /// show Tubasa, and any other item is shown as is. _text_point also holds the Tubasa count
        /// set in ParamInit, so this overwrites it.
        /// </summary>
        private void SetTicketItem(GachaData gachaData)
        {
            Sprite needItemSprite = null;
            bool visible = false;
            int itemId = 0;
            int itemNum = 0;
            bool isSetItem = false;

            if (gachaData._need_item_id == ((int)Consts.ItemID.Tokken0))
            {
                if (gachaData._need_item2_id != -1)
                {
                    isSetItem = true;
                    itemId = gachaData._need_item2_id;
                }
            }
            else
            if (gachaData._need_item_id == ((int)Consts.ItemID.Tubasa))
            {
                itemId = ((int)Consts.ItemID.Tubasa);

                itemNum = Singleton<UserItemHolder>.GetInstance().GetItemNum(itemId.ToString());

                //必要ポイント
                needItemSprite = GetNeedItemSp(itemId);

                //アイテム表示
                visible = true;
            }
            else
            {
                isSetItem = true;
                itemId = gachaData._need_item_id;
            }

            if (isSetItem)
            {
                //アイテム表示
                visible = true;

                itemNum = Singleton<UserItemHolder>.GetInstance().GetItemNum(itemId.ToString());

                //必要ポイント
                needItemSprite = GetNeedItemSp(itemId);
            }

            //チケット
            if (visible)
            {
                //ツバサを更新
                _ticketItemObj.SetActive(true);
                _text_point.SetText(itemNum.ToString());

                _tiketItemSp.sprite = needItemSprite;
            }
            else
            {
                //表示しない
                _ticketItemObj.SetActive(false);
            }
        }

        /*ボックスガチャボタン*/
        public void ResetBox(GachaUnit boxGachaUnit, GachaData gachaData)
        {
            Dictionary<string, object> obj = new Dictionary<string, object>()
            {
                {"gachaUnit", boxGachaUnit},
                {"gachaData", gachaData}
            };
        }

        /// <summary>
        /// The argument must be a dictionary with "gachaUnit" and "gachaData" entries of those
        /// types, or the lookups and casts throw. The coroutine runs on this component, unlike the
        /// slide coroutines, so it stops if this object is disabled or destroyed.
        /// </summary>
        public void ResetBox2(object obj)
        {
            Dictionary<string, object> dict = (Dictionary<string, object>)obj;
            GachaUnit boxGachaUnit = (GachaUnit)dict["gachaUnit"];
            GachaData gachaData = (GachaData)dict["gachaData"];

            StartCoroutine(ResetBoxCoroutine(boxGachaUnit, gachaData));
        }

        /// <summary>
        /// Sends the box reset for the set id, sets the entry's limit to the returned
        /// single_limit_count with zero used, turns off further resets and updates the unit. It
        /// then plays the reset window, and EndBoxResetAnimation re-initializes the unit when that
        /// window's animation ends.
        /// </summary>
        private IEnumerator ResetBoxCoroutine(GachaUnit boxGachaUnit, GachaData gachaData)
        {
            GameLib.GameMgr.GetInstance().StartIndicatorPanel(0.5f);

            HttpLoader httpLoader = new HttpLoader();
            Dictionary<string, object> query1 = new Dictionary<string, object>();
            query1["set_id"] = gachaData._set_id;
            httpLoader.Startup();
            httpLoader.AddRequest(
                "reset",
                Common.GetWebServerURL("web/scout/exe_boxgatya_reset.php"),
                query1
            );
            httpLoader.StartRequest();

            while (!httpLoader.IsCmpAll())
            {
                yield return 0;
            }

            // リセット処理の実行後
            Dictionary<string, object> ret_data = httpLoader.GetResponceData("reset");


            // リロードした処理をとってくる
            int singleLimitCnt = int.Parse(ret_data["single_limit_count"].ToString());
            int singleCnt = 0;

            //ボックスガチャの情報更新
            gachaData.SetBoxGachaLimit(singleLimitCnt, singleCnt, gachaData._single_price);
            gachaData._isEnableReset = false;

            boxGachaUnit.UpdateAfterBoxReset(gachaData);

            GameLib.GameMgr.GetInstance().EndIndicatorPanel();

            //リセットのアニメ演出
            _resetGachaUnit = boxGachaUnit;
            _resetGachaData = gachaData;

            StartBoxResetAnimation();
        }

        GachaUnit _resetGachaUnit = null;
        GachaData _resetGachaData = null;

        private void StartBoxResetAnimation()
        {
            AudioManager.PlaySe("se_0107");

            GameObject confirm_box = Common.GetFindGameObj_formPath(_animationObjRoot, "confirm_result_window");
            confirm_box.SetActive(true);
        }

        /// <summary>
        /// Runs from the confirm_result_window finish callback. It expects ResetBoxCoroutine to
        /// have filled the two fields, and clears them afterwards.
        /// </summary>
        private void EndBoxResetAnimation()
        {
            //ガチャ画像を更新する
            _resetGachaUnit.Init(_resetGachaData, this);

            GameObject confirm_box = Common.GetFindGameObj_formPath(_animationObjRoot, "confirm_result_window");
            confirm_box.SetActive(false);

            _resetGachaUnit = null;
            _resetGachaData = null;
        }

        /*ミラーガチャボタン*/
        private ConfirmMiraReset _dialog_mira = null;

        /// <summary>
        /// Opens the reset dialog and registers a finish callback that hides the confirm_miraReset
        /// animation. ResetMiraCoroutine waits for exactly that hide, so this must run before
        /// ResetMira.
        /// </summary>
        public void OpenDialogResetMira(GachaUnit gacha_unit, GachaData gacha_data)
        {
            _dialog_mira = ConfirmMiraReset.Create(null, true);
            _dialog_mira.Open(this, gacha_unit, gacha_data, ConfirmMiraReset.ACTION_TYPE.RESET);

            //次に飛ばすとき用に先にAnimationオブジェクトを確保しておく
            GameObject anim_obj = Common.GetFindGameObj_formPath(_animationObjRoot, "confirm_miraReset");

            AnimationCallback anim_callback = anim_obj.GetComponent<AnimationCallback>();

            anim_callback.SetCallbackAnimationFinish(() =>
            {
                anim_obj.SetActive(false);
            });
        }

        public void ResetMira(GachaUnit gacha_unit, GachaData gacha_data)
        {
            StartCoroutine(ResetMiraCoroutine(gacha_unit, gacha_data, ConfirmMiraReset.ACTION_TYPE.RESET));
        }

        /// <summary>
        /// Same as the reset dialog but for a step-up; the callback hides confirm_miraUpdate when
        /// its animation ends, which StepUpMira's wait relies on.
        /// </summary>
        public void OpenDialogStepUpMira(GachaUnit gacha_unit, GachaData gacha_data)
        {
            _dialog_mira = ConfirmMiraReset.Create(null, true);
            _dialog_mira.Open(this, gacha_unit, gacha_data, ConfirmMiraReset.ACTION_TYPE.STEP_UP);

            GameObject anim_obj = Common.GetFindGameObj_formPath(_animationObjRoot, "confirm_miraUpdate");

            AnimationCallback anim_callback = anim_obj.GetComponent<AnimationCallback>();

            anim_callback.SetCallbackAnimationFinish(() =>
            {
                anim_obj.SetActive(false);
            });
        }

        public void StepUpMira(GachaUnit gacha_unit, GachaData gacha_data)
        {
            StartCoroutine(ResetMiraCoroutine(gacha_unit, gacha_data, ConfirmMiraReset.ACTION_TYPE.STEP_UP));
        }

        /// <summary>
        /// Calls the same endpoint as the box reset. If the returned set id matches, the box is
        /// reset in place. Otherwise the mira has stepped to another set: that set is found in
        /// _gacha_list and updated, the old entry is closed, and the screen slides to the new one
        /// without a sound. Then the animation for the action type plays until its callback hides
        /// it.
        /// </summary>
        private IEnumerator ResetMiraCoroutine(GachaUnit gacha_unit, GachaData gacha_data, ConfirmMiraReset.ACTION_TYPE action_type)
        {
            HttpLoader httpLoader = new HttpLoader();
            Dictionary<string, object> query1 = new Dictionary<string, object>();
            query1["set_id"] = gacha_data._set_id;
            httpLoader.Startup();
            httpLoader.AddRequest(
                "reset",
                Common.GetWebServerURL("web/scout/exe_boxgatya_reset.php"),
                query1
            );
            httpLoader.StartRequest();

            while (!httpLoader.IsCmpAll())
            {
                yield return 0;
            }

            //同じかどうかを見る
            Dictionary<string, object> ret_data = httpLoader.GetResponceData("reset");
            int ret_set_id = int.Parse(ret_data["set_id"].ToString());

            //ミラーガチャのリセット後の情報
            BoxResponseData box_response_data = _gacha_response_data.GetBoxScoutDataBySetId(ret_set_id);
            GachaData response_gacha_data = null;

            //リセット
            if (gacha_data._set_id == ret_set_id)
            {
                // In-place reset: total and left are both set to single_limit_count, and the used
                // count to 0. Example: single_limit_count 10 gives 10 of 10 left.
                response_gacha_data = gacha_data;

                //ミラーガチャの残り回数
                box_response_data._total_num = int.Parse(ret_data["single_limit_count"].ToString());
                box_response_data._left_num = box_response_data._total_num;

                //リセット回数
                box_response_data._reset_num = int.Parse(ret_data["reset_num"].ToString());

                //残り回数の読み込み
                response_gacha_data.SetBoxGachaLimit(box_response_data._total_num, 0, response_gacha_data._single_price);
                response_gacha_data._box_reset_num = box_response_data._reset_num;
                response_gacha_data._isEnableReset = false;
            }
            //別のガチャ
            else
            {
                //ステップアップ情報をミラーガチャの情報に追加
                foreach (GachaData temp_gacha_data in _gacha_list)
                {
                    if (temp_gacha_data._set_id == ret_set_id)
                    {
                        response_gacha_data = temp_gacha_data;
                        break;
                    }
                }

                //ステップがすすんだ結果これになる
                box_response_data._step = int.Parse(ret_data["now_step"].ToString());

                _now_step = (box_response_data._step + 1);

                //表示はOpenにしておく
                box_response_data._is_open = 1;

                //残り回数の読み込み
                response_gacha_data.SetBoxGachaLimit(box_response_data._total_num, box_response_data._total_num - box_response_data._left_num, response_gacha_data._single_price);
                response_gacha_data._box_now_step = box_response_data._step;
            }

            //世界観はClose
            gacha_data._is_open = 0;
            //このガチャはオープン
            response_gacha_data._is_open = 1;

            response_gacha_data.AddSingleOrMultiData(response_gacha_data);

            // リロードした処理をとってくる
            gacha_unit.UpdateAfterBoxReset(response_gacha_data);

            //前に戻って入れ替える
            if (gacha_data._set_id != ret_set_id)
            {
                UpdateThumb();

                gacha_unit.ResetImage();

                // Waits for the slide to finish; is_play_se is false, so only se_0107 below is
                // heard.
                yield return GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(SlideScoutCoroutine(DIR.RIGHT, ret_set_id, false));
            }

            //リセットのアニメ演出
            AudioManager.PlaySe("se_0107");

            GameObject anim_obj = null;
            if (action_type == ConfirmMiraReset.ACTION_TYPE.RESET)
            {
                anim_obj = Common.GetFindGameObj_formPath(_animationObjRoot, "confirm_miraReset");
            }
            else if (action_type == ConfirmMiraReset.ACTION_TYPE.STEP_UP)
            {
                anim_obj = Common.GetFindGameObj_formPath(_animationObjRoot, "confirm_miraUpdate");

                GameObject anim_text_obj = Common.GetFindGameObj_formPath(anim_obj, "info_miraFoutain_reset/animation_base/_dytext_info_miraFoutain");
                //ステップの文字列を置き換える
                TextUnit text_unit = anim_text_obj.GetComponent<TextUnit>();
                // Replaces #NAME# in the step-up animation text with the new step's name.
                text_unit.SetText(text_unit._text.Replace("#NAME#", response_gacha_data._name));
            }

            if(_dialog_mira != null)
            {
                _dialog_mira.Close();
            }

            anim_obj.SetActive(true);

            // Waits one frame at a time until the finish callback registered in
            // OpenDialogResetMira or OpenDialogStepUpMira deactivates the object.
            while (anim_obj.activeSelf)
            {
                yield return 0;
            }
        }
    }
}
