/*
 * Runs the scout page. InitScene hides the confirm dialog and calls GetScout, which reuses the
 * response cached under GET_DATA_URL or else fetches get_scout.php. onGetPHPResonse then picks the
 * first-time or usual panel, queues an image load per scout entry and per banner file, caches the
 * response and loads the background. IsStartSceneOK waits for those loads, after which StartScene
 * fills the chosen panel and the banner. Scout buttons call pressScoutBtn; ExeScout stores the run
 * parameters in GameMgr, clears the cache and loads the result scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


//
//内容		：ScoutManager
//細部		：スカウトページ　ロジック
//

namespace Scout
{
    public class ScoutManager : CommonManager
    {
        [SerializeField]
        private ScrollControl _scroll;
        [SerializeField]
        private Banner _banner;
        [SerializeField]
        private ConfirmScout _confirmDialog;
        [SerializeField]
        private Footer _myFooter;

        [SerializeField]
        private ScoutDispFirstTime _scoutFirstTimeObj;
        [SerializeField]
        private ScoutDispUsual _scoutUsualObj;

        /// <summary>
        /// Used only as the DataCache key; the request itself builds its URL through
        /// Common.GetWebServerURL.
        /// </summary>
        public string GET_DATA_URL = Common.RequestDomain + "web/scout/get_scout.php";

        /// <summary>
        /// _isFirst comes from the response's is_first and selects the panel; _flg turns true only
        /// at the end of onGetPHPResonse.
        /// </summary>
        bool _isFirst;
        bool _flg;
        List<object> _scoutDataList;
        List<object> _banner_data_list;

        /// <summary>
        /// Next free scout time parsed from the response and exposed as FreeData for
        /// ScoutDispUsual.
        /// </summary>
        System.DateTime _freeDate;

        const string ASSET_LOAD_KEY = "ScoutManager";

        /// <summary>
        /// A cache hit runs onGetPHPResonse inside this call, while a miss defers it to the
        /// coroutine, so callers cannot assume the data is set on return.
        /// </summary>
        public void GetScout()
        {
            string url = GET_DATA_URL;

            Dictionary<string, object> dic = (Dictionary<string, object>)Singleton<DataCache>.GetInstance().getData(url);
            bool isRequestCache = false;
            if (dic == null)
            {
                isRequestCache = true;
            }
            if (isRequestCache)
            {
                // Starting the coroutine by name means the method must keep exactly the name
                // sceneInitCoroutine.
                StartCoroutine("sceneInitCoroutine");
            }
            else
            {
                onGetPHPResonse(dic);
            }
        }

        private IEnumerator sceneInitCoroutine()
        {
            Dictionary<string, object> query1 = new Dictionary<string, object>();
            query1["test_val"] = 1;

            HttpLoader _http_loader = new HttpLoader();
            _http_loader.Startup();
            _http_loader.AddRequest("php1", Common.GetWebServerURL("web/scout/get_scout.php"), query1);
            _http_loader.StartRequest();
            while (!_http_loader.IsCmpAll())
            {
                yield return 0;
            }

            Dictionary<string, object> ret_data = _http_loader.GetResponceData("php1");
            onGetPHPResonse(ret_data);
        }

        public System.DateTime FreeData
        {
            get
            {
                return _freeDate;
            }
        }

        /// <summary>
        /// is_first goes through ToString and bool.Parse, so text of True or False in any case
        /// parses, and anything else throws.
        /// </summary>
        private void onGetPHPResonse(Dictionary<string, object> ret_data)
        {
            _isFirst = bool.Parse(ret_data["is_first"].ToString());
            if (_isFirst)
            {
                _scoutUsualObj.gameObject.SetActive(false);
                _scoutFirstTimeObj.gameObject.SetActive(true);
            }
            else
            {
                _scoutUsualObj.gameObject.SetActive(true);
                _scoutFirstTimeObj.gameObject.SetActive(false);
            }

            int cnt = 0;

            _scoutDataList = new List<object>();
            System.Collections.IDictionary scoutDataDict = (System.Collections.IDictionary)ret_data["scout_data"];
            // scoutData is passed as the load's callback parameter, and onEndLoadImg stores the
            // texture into the dictionary it receives back; this is how entries in _scoutDataList
            // gain their img.
            foreach (System.Collections.DictionaryEntry scKVP in scoutDataDict)
            {
                System.Collections.IDictionary scoutData = (System.Collections.IDictionary)scKVP.Value;
                _scoutDataList.Add(scoutData);

                // img_id is zero-padded to four digits, so an integer 7 gives scout/scout0007.png.
                string fileName = string.Format("scout/scout{0:d4}.png", scoutData["img_id"]);
                string path = Common.GetDataServerURL(fileName, "cmn/");

                Singleton<DataLoaderMgr>.GetInstance().requestLoad(1, path, scoutData, onEndLoadImg);

                cnt++;
            }

            //次回の無料ガシャ実行日時
            _freeDate = TimeManager.String2DateTime(ret_data["next_free_scout_time"].ToString());

            _banner_data_list = new List<object>();
            // Each banner entry's banner field may list several files separated by '|'. Empty
            // pieces are skipped, so "a.png||b.png|" queues two loads. Each load gets a fresh
            // dictionary, added to _banner_data_list, which receives img on success.
            System.Collections.IDictionary baKvp = (System.Collections.IDictionary)ret_data["banner"];
            foreach (System.Collections.DictionaryEntry scKVP in baKvp)
            {
                System.Collections.IDictionary baData = (System.Collections.IDictionary)scKVP.Value;
                string[] info_img = baData["banner"].ToString().Split('|');
                for (int i = 0; i < info_img.Length; i++)
                {
                    if (string.IsNullOrEmpty(info_img[i]))
                    {
                        continue;
                    }
                    Dictionary<string, object> data = new Dictionary<string, object>();
                    string url = Common.GetDataServerURL("scout/" + info_img[i], "cmn/");
                    Singleton<DataLoaderMgr>.GetInstance().requestLoad(1, url, data, onEndLoadImg);
                    _banner_data_list.Add(data);
                }
            }

            // This same response object is what a later cache hit hands back to this method.
            Singleton<DataCache>.GetInstance().addData(GET_DATA_URL, ret_data);

            LoadBGAsset(ASSET_LOAD_KEY);

            _flg = true;
        }

        private void onEndLoadImg(
            bool isSuccess,
            int type, string url,
            object loadingData,
            object cbParam)
        {
            // On failure, nothing is stored, so the entry has no "img" and StartScene leaves that
            // banner out.
            if (isSuccess)
            {
                System.Collections.IDictionary scoutData = cbParam as System.Collections.IDictionary;
                Texture tex = loadingData as Texture;
                scoutData["img"] = tex;
            }
        }

        /// <summary>
        /// Requires the response to have been handled (_flg), the image loader to report its loads
        /// ended, and the background asset under ASSET_LOAD_KEY to be loaded. StartScene reads img
        /// from the entries, so it must not run before all three hold.
        /// </summary>
        public override bool IsStartSceneOK()
        {
            DataLoaderMgr loader = Singleton<DataLoaderMgr>.GetInstance();
            GameLib.GameAssetMgr asset_loader = Singleton<GameLib.GameAssetMgr>.GetInstance();

            bool asset_loaded = ((GameLib.GameAssetMgr)asset_loader).IsEndLoadAsset(ASSET_LOAD_KEY);

            if (loader.isLoadingEnd() && _flg && asset_loaded)
            {
                return true;
            }
            return false;
        }

        public override void DestoryScene()
        {
            GameLib.GameAssetMgr asset_loader = Singleton<GameLib.GameAssetMgr>.GetInstance();
            ((GameLib.GameAssetMgr)asset_loader).ReleaseAsset(ASSET_LOAD_KEY);
        }


        public override void StartScene()
        {
            SetupBG();

            SetInformationText("スカウトでは新しい選手やスキルが入手できます");
            _myFooter.SetReturnScene("ownerroom");

            // Only the panel activated in onGetPHPResonse is filled.
            if (_isFirst)
            {
                _scoutFirstTimeObj.prepareScoutList(this, _scoutDataList);
            }
            else
            {
                _scoutUsualObj.prepareScoutList(this, _scoutDataList);
            }

            foreach (Dictionary<string, object> dic in _banner_data_list)
            {
                object img;
                if (!dic.TryGetValue("img", out img) || !(img is Texture2D))
                {
                    continue;
                }
                GameObject obj = new GameObject("banner");
                Texture2D tex = img as Texture2D;
                Rect rect = new Rect(0, 0, tex.width, tex.height);
                Sprite sprite = Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f));
                obj.AddComponent<SpriteRenderer>().sprite = sprite;
                _banner.Add(obj);
            }

            _banner.Init(0);
            _banner.StartAutoScroll(5);
        }

        /// <summary>
        /// Latches on the first ExeScout call; this class never resets it, so every later call on
        /// this instance returns at once.
        /// </summary>
        bool _isPressBtn;
        /// <summary>
        /// Free scouts run immediately without confirmation; paid ones hand all parameters to the
        /// confirm dialog and show it.
        /// </summary>
        public void pressScoutBtn(System.Collections.IDictionary scoutData, int tryNum, int scountNum, int needItemId, int needNum, bool isFree, bool isFirst)
        {
            int scout_id = (int)scoutData["scout_id"];
            Common.Log2("scout_id:" + scoutData["scout_id"] + " num:" + tryNum,Common.LOG_LEVEL.TERMINAL);
            if (isFree)
            {
                ExeScout(scout_id, tryNum, scountNum, needItemId, needNum, isFree, isFirst);
            }
            else
            {
                _confirmDialog.Init(scoutData, tryNum, scountNum, needItemId, needNum, isFree, isFirst);
                _confirmDialog.On();
            }
        }

        public void ExeScout(int scout_id, int tryNum, int scoutNum, int needItemId, int needNum, bool isFree, bool isFirst)
        {
            if (_isPressBtn)
            {
                return;
            }
            _isPressBtn = true;

            //	実行パラメータを保存
            GameLib.ScoutPlayData data = new GameLib.ScoutPlayData();
            data._isFree = isFree;
            data._tryNum = tryNum;
            data._scoutNum = scoutNum;
            data._scout_id = scout_id;
            data._useItemId = needItemId;

            ((GameLib.GameMgr)Singleton<GameLib.GameMgr>.GetInstance()).ScoutPlayData = data;

            //	cacheを消しとくw
            string url = GET_DATA_URL;
            // With the cached response removed, the next GetScout misses the cache and fetches
            // again instead of reusing the response from before this scout.
            Singleton<DataCache>.GetInstance().removeCache(url);

            // isFirst selects scout_first instead of scout_production; both scenes are loaded with
            // the same fade timings.
            if (isFirst)
            {
                SingletonMonoBehaviour2<FadeManager>.Instance.LoadLevel("scout_first", 0.2f, -0.2f);
            }
            else
            {
                SingletonMonoBehaviour2<FadeManager>.Instance.LoadLevel("scout_production", 0.2f, -0.2f);
            }
        }

        private void SetInformationText(string a_information_text)
        {
            _myFooter.SetMessageText(a_information_text);
        }
        
        public override void InitScene()
        {
			_confirmDialog.Off();
            GetScout();            
        }

        public override void Preparation() { }

        public override void PreparationLast(){ }

        /// <summary>
        /// Resets the scroll control to position 0 only when it exists and is active.
        /// </summary>
        public override void StartBefore()
        {
            if (_scroll != null && _scroll.gameObject.activeSelf)
            {
                _scroll.Init(0);
                _scroll.ScrollIn(0.0f);
            }          
        }
    }
}
