/*
 * Runs the owner room scene through the CommonManager overrides. InitScene takes the
 * get_onwer_room_first.php response from DataCache, or fetches it in sceneInitCoroutine, and
 * onGetPHPResponse then starts the character, icon, banner, item, background, SE and serif loads
 * before setting _isLoadEnd. IsStartSceneOK stays false until those loaders and _isLoadEnd all
 * report done. StartScene then goes to the login bonus scene, plays a queued release adventure, or
 * shows the information view. DestoryScene releases everything loaded under ASSET_LOAD_KEY, plus
 * the character, serif data and SEs. When Tapjoy content is dismissed, OwnerRoomTapjoyDelegate
 * calls EndTapjoyContents, which sends an item-refresh request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameLib;
using static StdChara;

namespace OwnerRoom
{
    public class OwnerRoomManager : CommonManager
    {
        /// <summary>
        /// Every asset this scene loads is grouped under this key. IsEndLoadAsset can then poll
        /// them together, and DestoryScene frees them with one ReleaseAsset call.
        /// </summary>
        private const string ASSET_LOAD_KEY = "OwnerRoom";

        [SerializeField] private RingScroll _ring_scroll;
        [SerializeField] private ButtonAction[] _debug_button;
        [SerializeField] private OwnerRoomOverConfirm[] _confirm;

        /// <summary>
        /// onGetPHPResponse loads these SE ids and DestoryScene unloads them. Both loops walk this
        /// same array, so each load has a matching unload.
        /// </summary>
        private readonly string[] _load_se = new string[]
        {
            "se_0112"
        };

        private HttpLoader  _http_loader            = new HttpLoader();
        /// <summary>
        /// InitScene sets this when the next login bonus date has already passed. StartScene then
        /// loads login_bonus instead of building the room.
        /// </summary>
        private bool        _isGotoLoginBonus       = false;

        [SerializeField]
        private OwnerRoomBehaviour _onwerRoomBh = null;	// 部屋画面ビヘイビア
        [SerializeField]
        private GameObject _notice_info_obj = null; //お知らせオブジェクト格納用

        /// <summary>
        /// Holds the entries of "banner_data", each with end_time parsed to a DateTime.
        /// onEndLoadImg adds an "img" Texture to an entry once its download succeeds. Preparation
        /// hands the list to _onwerRoomBh.StartScene.
        /// </summary>
        [SerializeField]
        private List<IDictionary> _bannerDataList = new List<IDictionary>();
        /// <summary>
        /// Holds event banner entries. After onGetPHPResponse it has at least one entry, because a
        /// placeholder is added when no event banner qualifies.
        /// </summary>
        [SerializeField]
        private List<IDictionary> _bannerEventDataList = new List<IDictionary>();

        /// <summary>
        /// Set at the end of onGetPHPResponse, or early on the login bonus path. IsStartSceneOK
        /// waits on it.
        /// </summary>
        bool _isLoadEnd = false;



        /// <summary>
        /// Makes UpdateAfter create the present box confirm at most once per scene.
        /// </summary>
        private bool _is_chk_warning_present = false;//プレゼントボックスは満室ですチェック用

        Dictionary<string, object> _ev_banner_data_list = new Dictionary<string, object> { };
        //-------------------------------------------------------------
        // PRIVATE
        //-------------------------------------------------------------
        /**
        * 初期化
        */
        private IEnumerator Initialize()
        {
            setupBtn();

            FadeManager.Instance.ResetBack();

            yield break;
        }

        /**
         * ボタン関連
         */
        private void setupBtn()
        {
        }


        /**
         * オーナールームモードボタン
         */
        private void setModeOnwerRoom()
        {

        }

        /**
         * クラブハウスモードボタン
         */
        private void setModeClubHouse()
        {

        }
        //-------------------------------------------------------------
        // PUBLIC
        //-------------------------------------------------------------
        // Scene Methods
        /**
        * シーン呼び出し 初期化前
        */
        public override void InitScene()
        {
            // Expired entries are cleared before the getData lookup below, which reads the same
            // cache.
            Singleton<DataCache>.GetInstance().clearExpiredCache();

            AdvertiseTapjoy tapjoy = AdvertiseTapjoy.GetInstance();
            // Registers the owner room placement and a delegate bound to this manager, so that
            // dismissing Tapjoy content calls back into EndTapjoyContents.
            AdvertiseTapjoy.GetInstance().CreatePlacement(AdvertiseTapjoy.PLACEMENT_TYPE.OWNER_ROOM);
            OwnerRoomTapjoyDelegate tapjoy_delegate = new OwnerRoomTapjoyDelegate();
            tapjoy_delegate.Init(this);
            tapjoy.SetSceneDelegate(tapjoy_delegate);

            // Cache key. sceneInitCoroutine stores the response under this exact string, so the
            // two must match even though the request itself is built with GetWebServerURL.
            string phpUrl = Common.RequestDomain+"web/ownerroom/get_onwer_room_first.php";
            Dictionary<string, object> ret_data = (Dictionary<string, object>) Singleton<DataCache>.GetInstance().getData(phpUrl);
            bool cacheUpdate = false;
            //
            // ログインボーナス日跨ぎチェック（2015/10/05）
            //
            DateTime nowDate = TimeManager.GetNowDateTime();
            // Checked before any loading. On this path nothing is requested, and _isLoadEnd is set
            // so that IsStartSceneOK does not wait for a response that never comes.
            if (UserData.GetNextLoginBonusDate() < nowDate)
            {
                _isGotoLoginBonus = true;
                _isLoadEnd = true;
                return;
            }
            //
            // 更に　キャッシュが有効期限内か　日跨ぎイベントが近いかをチェック
            //
            DateTime eventNear = EventDataMgr.GetInstance().GetEventNearTime();
            // When the nearest event time is already past, a fresh request is forced even if a
            // cached response exists.
            if (eventNear < nowDate)
            {
                cacheUpdate = true;
            }

            // Nothing cached, so the data has to be requested.
            if (null == ret_data)
            {
                cacheUpdate = true;
            }
            else
            {

            }
            ///
            // キャッシュが存在しないなら通信処理
            //
            if (cacheUpdate)
            {
                // Started by its string name, so renaming sceneInitCoroutine also requires
                // changing this string. The fetched path and the cached path both end in
                // onGetPHPResponse.
                StartCoroutine("sceneInitCoroutine");
            }
            else
            {
                // Cached path: the response is processed synchronously inside InitScene.
                onGetPHPResponse(ret_data);
            }
        }


        private IEnumerator sceneInitCoroutine()
        {
            Dictionary<string, object> query1 = new Dictionary<string, object>();

            // Startup resets the loader, then one request is queued under the key "php1" and
            // started.
            _http_loader.Startup();
            _http_loader.AddRequest("php1", Common.GetWebServerURL("web/ownerroom/get_onwer_room_first.php"), query1, HttpRequest2.SIMPLE_MODE.NONE, true);
            _http_loader.StartRequest();

            // Polls once per frame until every queued request has completed.
            while (!_http_loader.IsCmpAll())
            {
                yield return 0;
            }

            yield return 0;

            Dictionary<string, object> ret_data = _http_loader.GetResponceData("php1");

            // The response is processed before it is cached. If onGetPHPResponse throws, addData
            // is never reached and nothing is cached.
            onGetPHPResponse(ret_data);

            string phpUrl = Common.RequestDomain+"web/ownerroom/get_onwer_room_first.php";
            Singleton<DataCache>.GetInstance().addData(phpUrl, ret_data);
        }


        /**
         * PHPのレスポンス
         */
        private void onGetPHPResponse(Dictionary<string, object> ret_data)
        {
            GameMgr info_mgr = GameMgr.GetInstance();
            GameAssetMgr asset_mgr = Singleton<GameAssetMgr>.GetInstance();

            // メインキャラロード
            CharaDataEx main_info = GameMgr.GetInstance().GetCharaData_fromFavoriteDesc();
            // The favourite character loads under the scene key. main_info is also used at the end
            // of this method for navi_chara_data and the serif load.
            asset_mgr.StartLoadAsset_Chara(this, main_info._chara_id, main_info._pose, main_info._costume, ASSET_LOAD_KEY);

            // ナビキャラロード
            CharaDataEx navi_info = info_mgr.GetCharaData_fromRental();
            asset_mgr.StartLoadAsset_CharaIcon(this, navi_info._chara_id, navi_info._pose, navi_info._costume, ASSET_LOAD_KEY);

            // The Dictionary indexer throws KeyNotFoundException if "banner_data" is missing. A
            // present but null value just skips the loop.
            var bannerList = (IDictionary) ret_data["banner_data"];
            // Cleared first so that processing a response again does not duplicate entries.
            _bannerDataList.Clear();
            if (null != bannerList)
            {
                foreach (DictionaryEntry entry in bannerList)
                {
                    var data = (IDictionary) entry.Value;

                    // end_time is replaced in place with a parsed DateTime. A string
                    // DateTime.Parse cannot read throws FormatException.
                    data["end_time"] = DateTime.Parse(data["end_time"].ToString());
                    _bannerDataList.Add(data);

                    // For an integer img_id of 7, this gives "banner/452x106/0007.png", because d4
                    // pads to four digits.
                    var pathBanner = string.Format("banner/452x106/{0:d4}.png", data["img_id"]);
                    var urlBanner = Common.GetDataServerURL(pathBanner, "cmn/");
                    // The entry dictionary itself is the callback parameter, so onEndLoadImg
                    // writes the texture into the same object held in _bannerDataList.
                    Singleton<DataLoaderMgr>.GetInstance().requestLoad(1, urlBanner, data, onEndLoadImg);
                }
            }


            // Same missing-key rule as "banner_data": a missing key throws, and a null value skips
            // the loop.
            var bannerEvent = (IDictionary)ret_data["event_banner_data"];
            _bannerEventDataList.Clear();
            if (null != bannerEvent)
            {
                foreach (DictionaryEntry entry in bannerEvent)
                {
                    // Each entry must implement both IDictionary<string,object> and the
                    // non-generic IDictionary, as Dictionary<string,object> does, because it is
                    // added to the list below as IDictionary.
                    var data = (IDictionary<string,object>) entry.Value;

                    string path = string.Empty;
                    // The first non-null, non-empty path wins, in the order teaser, open, result.
                    // For example, an empty teaser with open "x.png" uses "x.png". An entry with
                    // none of the three is skipped entirely: it gets no list entry and no
                    // download.
                    if (null != data["banner_teaser"] && !string.IsNullOrEmpty(data["banner_teaser"].ToString()))
                    {
                        path = data["banner_teaser"].ToString();
                    }
                    else if (null != data["banner_open"] && !string.IsNullOrEmpty(data["banner_open"].ToString()))
                    {
                        path = data["banner_open"].ToString();
                    }
                    else if (null != data["banner_result"] && !string.IsNullOrEmpty(data["banner_result"].ToString()))
                    {
                        path = data["banner_result"].ToString();
                    }
                    else
                    {
                        //全部nullはここにくる
                        continue;
                    }

                    // Only entries that have a banner path get their end_time parsed.
                    data["end_time"] = DateTime.Parse(data["end_time"].ToString());

                    var str_unloke = "banner_unlock_lv";

                    // Normalises banner_unlock_lv to an int. "15" becomes 15. Text that does not
                    // parse becomes 0, because TryParse outputs 0 on failure. A missing key is
                    // also set to 0.
                    if (data.ContainsKey(str_unloke))
                    {
                        int lv_user = 0;
                        int.TryParse(data[str_unloke].ToString(), out lv_user);
                        data[str_unloke] = lv_user;
                    }
                    else
                    {
                        data[str_unloke] = 0;
                    }

                    _bannerEventDataList.Add((IDictionary)data);

                    // Unlike banner_data, where the path is built from img_id, the server path is
                    // used as given.
                    var urlBanner = Common.GetDataServerURL(path, "cmn/");
                    Singleton<DataLoaderMgr>.GetInstance().requestLoad(1, urlBanner, data, onEndLoadImg);
                }
            }

            // Placeholder used when no event banner survived. It has event_id -1, loads
            // banner_default, and its end_time is null rather than a DateTime.
            if (_bannerEventDataList.Count <= 0)
            {
                var data = new Dictionary<string, object>();
                data.Add("event_id", -1);
                data.Add("event_type", -1);
                data.Add("transition_teaser", null);
                data.Add("transition_open", null);
                data.Add("transition_result", null);
                data.Add("banner_teaser", string.Empty);
                data.Add("banner_open", string.Empty);
                data.Add("banner_result", string.Empty);
                data.Add("banner_default", "banner/320x160/9999.png");
                data.Add("end_time", null);
                data.Add("banner_unlock_lv", 0);
                _bannerEventDataList.Add(data);

                var urlBanner = Common.GetDataServerURL(data["banner_default"].ToString(), "cmn/");
                Singleton<DataLoaderMgr>.GetInstance().requestLoad(1, urlBanner, data, onEndLoadImg);
            }

            List<int> guerilla_data_list = new List<int>();
            Dictionary<string, object> exhibition_data = (Dictionary<string, object>)ret_data["exhibition_data"];

            // Keys are read as the strings "0" to Count-1. With Count 3 it reads "0", "1" and "2",
            // so the keys must be consecutive from "0" or the indexer throws.
            for (int exhibition_id = 0; exhibition_data.Count > exhibition_id; exhibition_id++)
            {
                string exhibition_data_str = exhibition_id.ToString();
                int bg_no = int.Parse(exhibition_data[exhibition_data_str].ToString());
                guerilla_data_list.Add(bg_no);
                Common.Log2("@@@@@chk exhi val:" + bg_no, 1);
            }

            _onwerRoomBh.setGuerrillaDataList(guerilla_data_list);

            //各イベント用データをマネージャーにセット
            if (ret_data.ContainsKey("event_data"))
            {
                Dictionary<string, object> full_data = (Dictionary<string, object>)ret_data["event_data"];
                // Event data is nested two levels deep, under event_data and then event.
                EventDataMgr.GetInstance().SetData((Dictionary<string, object>)full_data["event"]);
            }

            //オーナールームのレンタル景品のアイコン画像を、アセットマネージャからロードする
            int rewrd_img_no = _onwerRoomBh.getRentalRewardImg();
            if (0 < rewrd_img_no)
            {
                Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Item(this,rewrd_img_no,ASSET_LOAD_KEY);
            }

            //背景の情報上書き
            if (ret_data.ContainsKey("bg") && null != ret_data["bg"])
            {
                // The server's "bg" overrides the file id of the first _bgAry entry. This is set
                // before LoadBGAsset is called below.
                int no = int.Parse(ret_data["bg"].ToString());
                _bgAry[0]._fileId = no;
            }

            // BGロード
            LoadBGAsset(ASSET_LOAD_KEY);

            //おしゃべりレート修正データのセット
            if (ret_data.ContainsKey("npc_rate_data"))
            {
                Dictionary<string, object> npc_rate_data = (Dictionary<string, object>)ret_data["npc_rate_data"];
                foreach (Dictionary<string, object> one_data in npc_rate_data.Values)
                {
                    _onwerRoomBh.AddNpcRateData(new NpcRateData(one_data));
                }
            }

            //固定SEロード
            foreach (string id in _load_se)
            {
                AudioManager.LoadSe(id);
            }
            
            _onwerRoomBh.navi_chara_data = main_info;
            // The serif list holds -1 followed by the main character's id.
            NaviChara.LoadSerifData(this, new List<int>(new int[] { -1, main_info._chara_id }), 101);
            // Set last, after every load above has been requested.
            _isLoadEnd = true;
        }

        /// <summary>
        /// On success, the texture is stored under "img" in the entry dictionary passed as cbParam.
        /// A failed load leaves that entry without an "img" key.
        /// </summary>
        private void onEndLoadImg(bool isSuccess, int type, string url, System.Object loadingData, System.Object cbParam)
        {
            if (isSuccess)
            {
                IDictionary data = cbParam as IDictionary;

                Texture tex = loadingData as Texture;
                data["img"] = tex;
            }
        }


        /**
         * シーン開始に必要なリソースがロードされているか
         */
        private bool IsAllResourceLoaded()
        {
            // サウンドは基本的にゲーム開始時にロードしている前提なので、ロード完了しているか初期チェックのみ行う
            if (!SingletonMonoBehaviour2<AudioManager>.GetInstance().IsLoadingEnd())
            {
                return false;
            }

            GameMgr info_mgr = GameMgr.GetInstance();
            if (info_mgr.IsLoading_Chara())
            {
                return false;
            }

            GameAssetMgr asset_mgr = Singleton<GameAssetMgr>.GetInstance();
            return asset_mgr.IsEndLoadAsset(ASSET_LOAD_KEY);
        }

        /**
        * シーン開始
        */
        public override void StartScene()
        {


            // Leaves before SetupBG, since the login bonus path loaded no room data.
            if (_isGotoLoginBonus)
            {
                FadeManager.Instance.LoadLevel("login_bonus", 0.2f, -0.2f);
                return;
            }
            SetupBG();
            setupBtn();

            bool isLoadScoutTutorial = false;
            Dictionary<string, Dictionary<string, object>> scenelist = Singleton<SceneTutorialManager>.GetInstance().GetSceneList();
            // If the tutorial scene list has "scout" but the scout scene count is below 1,
            // tutorial updates are turned off. StartScene then returns before handling adventures
            // or information.
            if (scenelist.ContainsKey("scout"))
            {
                //スカウトのシーン数を取得
                GameMgr info_mgr = GameMgr.GetInstance();
                int scout_scene_num = info_mgr.GetTutorialSceneNum("scout");
                if (scout_scene_num < 1)
                {
                    // スカウト要素が見つからないならシーンの更新はしない
                    Singleton<SceneTutorialManager>.GetInstance().SetUpdateFlg(false);
                    return;
                }
                else
                {
                    isLoadScoutTutorial = true;
                }
            }


            //チュートリアル後の広告を挟む流れ
            UserInfo user_info = UserInfo.GetInstance();
            // Takes the first queued adventure name and removes it before loading, so each one
            // plays once. The adventure returns to "ownerroom". Information is shown only when no
            // adventure is pending and the scout tutorial applies.
            if (null != user_info.ReleaseAdv && user_info.ReleaseAdv.Count > 0)
            {
                //リリースした報酬広告リストの先頭から順番に起動。（見た広告は同時に削除）

                string next_adv_name             = user_info.ReleaseAdv[0];
                user_info.ReleaseAdv.RemoveAt(0);

                Adv.StdAdv.LoadLevel(next_adv_name, "ownerroom", 0.2f, -0.2f);
            }
            else
            {
                if (isLoadScoutTutorial)
                {
                    _onwerRoomBh.ShowInformation();
                }
            }
        }


        /**
         * シーンを開始して問題ないか
         */
        public override bool IsStartSceneOK()
        {
            // Serif loading is checked first. Then the data loader, _isLoadEnd, all resources and
            // the scene-key assets must all be done.
            if (NaviChara.IsLoadingSerifData()) return false;

            DataLoaderMgr     data_loader = Singleton<DataLoaderMgr>.GetInstance();
            GameAssetMgr      asset_mgr   = Singleton<GameAssetMgr>.GetInstance();
            bool              is_end      = asset_mgr.IsEndLoadAsset(ASSET_LOAD_KEY);

            if (data_loader.isLoadingEnd() && _isLoadEnd && IsAllResourceLoaded() && is_end)
            {
                return true;
            }

            return false;
        }

        /**
         * シーン削除
         */
        public override void DestoryScene()
        {
            // オーナールーム開放 
            // BG解放は忘れない
            base.DestoryScene();
            // Runs after base.DestoryScene and frees the scene-key assets, the character, the
            // serif data and the fixed SEs.
            GameAssetMgr asset_mgr = Singleton<GameAssetMgr>.GetInstance();
            asset_mgr.ReleaseAsset(ASSET_LOAD_KEY);
            GameMgr.GetInstance().ReleaseChara();
            NaviChara.ReleaseAssetSerifData();//おしゃべりデータの削除

            // 固定SE解放
            foreach (string id in _load_se)
            {
                AudioManager.UnloadSe(id);
            }
        }

        /**
         * 起動直後
         */
        public override void AwakeBefore()
        {
            // Started by its string name, so renaming Initialize also requires changing this
            // string.
            StartCoroutine("Initialize");
        }

        /**
         * 前準備
         */
        public override void Preparation()
        {
            base.Preparation();

            // Passes the banner lists filled in onGetPHPResponse, including any "img" textures
            // already attached.
            _onwerRoomBh.StartScene(_bannerDataList, _bannerEventDataList);
        }

        /**
        * 起動直前
        */
        override public void UpdateAfter()
        {
            // Each call first advances the notice animation. Once that animation and the
            // information list view are both off, the present box full confirm is created, once
            // only.
            _onwerRoomBh.fncNoticeAnimeStartFlg();

            //お知らせが終わったら、プレゼントボックスは満室ですの表示
            if (!_onwerRoomBh.GetAnimeFlg() && !OwnerRoomInfoListData.getViewFlg() && !_is_chk_warning_present)
            {
                _is_chk_warning_present = true;
                PresentBoxOverConfirm.Create(Singleton<UserInfo>.GetInstance().PresentGeneralNum, null);
				
			}

			
			_onwerRoomBh.fncNoticeAnimeView();
		}
		public override void UpdateTapJoy()
		{
			// Shows the Tapjoy content registered in InitScene.
			AdvertiseTapjoy.GetInstance().ShowContents();
		}

        public override void StartEndScene()
        {

        }

        public override bool IsEndSceneOK()
        {
            // Scene end never waits on anything.
            return true;
        }


        public void EndTapjoyContents()
        {
            // Dismissing Tapjoy content starts a refresh of the user's items.
            StartCoroutine(updateItemWhenEndTapjoy());
        }

        IEnumerator updateItemWhenEndTapjoy()
        {
            //アイテムを確実に更新するため、なにもしないでアイテムだけが返ってくるAPIリクエストを発行
            bool isEnd = false;
            HttpRequest2 http = new HttpRequest2();
            http.Startup();
            // do_nothing.php is requested with IsItemUpdateFlag set, so that the response carries
            // the updated items.
            http.Url = Common.RequestDomain + "web/common/do_nothing.php";
            http.ChkTokenFlg = true;
            http.IsItemUpdateFlag = true;
            // Both the success and the failure callbacks set isEnd, so the coroutine always
            // finishes once either one fires.
            http.SetCallBack(
            (HttpRequest2 HttpRequest2) =>//success
            {
                isEnd = true;
            },
            (HttpRequest2 HttpRequest2) =>//Fail
            {
                isEnd = true;
            }//Fail
            );
            http.ConnectionWithRequest();
            yield return 0;
            while (!isEnd)
            {
                yield return 0;
            }
        }
    }
}
