/*
 * Drives the scenario list scene. It fetches scenario master data, the user's scenario state and
 * category names from the web server, hands the first two to GameMgr and keeps the names locally.
 * It then preloads the navigation character's lines and one icon per distinct character form
 * before the tabs are built. IsStartSceneOK turns true once GetDataCoroutine has stored the data,
 * and InitScene_Step2 reads that stored data, so it depends on the fetch having finished. The
 * three Get*Scenario methods filter GameMgr's data by type, ownership, read flag and prerequisite,
 * and cache their lists on first use; ScenarioTab1 and ScenarioTab2 read them through the shared
 * instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using GameLib;
using Adv;

namespace Scenario
{
    public class ScenarioManager : CommonManager
    {
        [SerializeField]
        private ScrollControl _scroll;
        [SerializeField]
        private TabControl _tab_control;
        [SerializeField]
        private NaviChara _navi_chara;

        [SerializeField]
        private ScenarioTab1 _tab1;
        [SerializeField]
        private ScenarioTab2 _tab2;

        /// <summary>
        /// Filtered lists built lazily by the matching getters. Null means not yet built; once
        /// built, nothing in this class rebuilds them for the life of the object.
        /// </summary>
        private List<StdAdv.ScenarioInfo> _chara_scenario;
        private List<StdAdv.ScenarioInfo> _main_scenario_new;
        private List<StdAdv.ScenarioInfo> _main_scenario;

        /// <summary>
        /// Category names keyed by main category id, then by sub category id, filled from the
        /// scenario_category response. ScenarioTab2 asks for sub id -1 to get a main category's own
        /// name.
        /// </summary>
        private Dictionary<int,Dictionary<int,string>> _category_data = new Dictionary<int, Dictionary<int, string>>();

        private HttpLoader _http_loader = new HttpLoader();
        /// <summary>
        /// Set only as the last step of GetDataCoroutine and reported by IsStartSceneOK, so any
        /// exception earlier in the coroutine leaves the scene waiting.
        /// </summary>
        private bool _loaded;

        public ScenarioManager()
        {

        }

        /// <summary>
        /// Prepares the visible state once assets are ready. It sets the navigation character's
        /// lines, builds both tab lists (which call back into the scenario getters) and opens the
        /// tab stored in StdAdv._scenario_tab.
        /// </summary>
        public void ParamInit()
        {
            _navi_chara.SetSerifForList(NaviChara.PLACE_ID.SCENARIO);
            _navi_chara.UpdateComment();

            _tab1.Init();
            _tab2.Init();
            _tab_control.SetTab(StdAdv._scenario_tab);
            // The requested tab is consumed here, so a later visit opens tab 0 unless something
            // sets the value again.
            StdAdv._scenario_tab = 0;
            UserInfo user_info = (UserInfo)Singleton<UserInfo>.GetInstance();
            user_info.ReleaseScenarioNum = 0;
        }

        /// <summary>
        /// Sends one request to get_data.php with no parameters, then yields one frame at a time
        /// until the loader reports every request complete.
        /// </summary>
        IEnumerator GetDataCoroutine()
        {
            _http_loader.Startup();
            _http_loader.AddRequest("get_data", Common.GetWebServerURL("web/scenario/get_data.php"), new Dictionary<string, object>());
            _http_loader.StartRequest();
            while (!_http_loader.IsCmpAll())
            {
                yield return 0;
            }
            Dictionary<string, object> ret_data = _http_loader.GetResponceData("exe_chara_skill_equip");

            ret_data = _http_loader.GetResponceData("get_data");

            // scenario_info and scenario_user are required keys; the Dictionary indexer throws if
            // either is missing, which ends the coroutine with _loaded still false.
            GameMgr.GetInstance().SetScenarioInfoData(ret_data["scenario_info"]);
            GameMgr.GetInstance().SetScenarioUserInfoData(ret_data["scenario_user"]);

            // Category names are optional. The expected shape is main id string, then sub id
            // string, then an object with category_name; e.g. {"3":{"-1":{"category_name":"A"}}}
            // gives _category_data[3][-1] = "A". Every key must parse as an integer or int.Parse
            // throws.
            if (ret_data.ContainsKey("scenario_category"))
            {
                Dictionary<string, object> main_data = (Dictionary<string, object>)ret_data["scenario_category"];

                foreach (string main_key in main_data.Keys)
                {
                    _category_data.Add(int.Parse(main_key), new Dictionary<int, string>());
                    Dictionary<string, object> sub_data = main_data[main_key] as Dictionary<string, object>;

                    foreach (string sub_key in sub_data.Keys)
                    {
                        Dictionary<string, object> data = sub_data[sub_key] as Dictionary<string, object>;
                        _category_data[int.Parse(main_key)].Add(int.Parse(sub_key), (string)data["category_name"]);
                    }
                }
            }
            _loaded = true;
        }

        /// <summary>
        /// Starts the fetch without waiting for it; readiness is reported through IsStartSceneOK.
        /// The scroll control is reset to position 0 only when it exists and is active.
        /// </summary>
        public override void InitScene()
        {
            StartCoroutine(GetDataCoroutine());

            if (_scroll != null && _scroll.gameObject.activeSelf)
            {
                _scroll.Init(0);
                _scroll.ScrollIn(0.0f);
            }
        }
        
        public override bool IsStartSceneOK()
        {            
            if (_loaded)
            {
                return true;
            }
            return false;
        }
        
        public override void StartScene()
        {

        }

        /// <summary>
        /// Queues the loads that IsStartSceneOK_Step2 waits on. Asset loads go under the key
        /// ScenarioManager, so DestoryScene can release them together.
        /// </summary>
        public override void InitScene_Step2()
        {
            LoadBGAsset("ScenarioManager");

            {
                List<int> id_array = new List<int>();
                id_array.Add(-1);
                NaviChara.LoadSerifData(this,id_array, 104);
            }

            List<int> chara_id_array = new List<int>();
            chara_id_array.Add(1); //   とりあえずマスターはロード

            //   選手の画像
            {
                Dictionary<string, StdAdv.ScenarioInfo> scenario_info_array = GameMgr.GetInstance().GetScenarioInfoDataArray();
                foreach (StdAdv.ScenarioInfo info in scenario_info_array.Values)
                {
                    // CharaFormat packs chara id, pose and costume into one numeric string. The
                    // Contains check keeps each combination once, so scenarios sharing a character
                    // form cause a single icon load.
                    int chara_id = int.Parse(StdChara.CharaFormat(info._chara_id,info._pose,info._costume));
                    if (!chara_id_array.Contains(chara_id))
                    {
                        chara_id_array.Add(chara_id);
                    }
                }
            }

            foreach (int ch in chara_id_array)
            {
                // The overload taking an int unpacks the combined value back into its three parts
                // for the icon loader.
                Dictionary<string, int> data = StdChara.CharaFormat(ch);
                ((GameAssetMgr)Singleton<GameAssetMgr>.GetInstance()).StartLoadAsset_CharaIcon(this, data["chara_id"], data["pose"], data["costume"], "ScenarioManager");
            }
        }

        /// <summary>
        /// Ready only when GameMgr reports no character icon still loading, the line data has
        /// finished loading, and every asset under the ScenarioManager key has loaded.
        /// </summary>
        public override bool IsStartSceneOK_Step2()
        {
            if (GameMgr.GetInstance().IsLoading_CharaIcon())
            {
                return false;
            }

            if(NaviChara.IsLoadingSerifData())
            {
                return false;
            }
            return ((GameAssetMgr)Singleton<GameAssetMgr>.GetInstance()).IsEndLoadAsset("ScenarioManager");
        }

        /// <summary>
        /// Sets up the background first, then runs ParamInit, which builds the tab lists from the
        /// data loaded earlier.
        /// </summary>
        public override void StartScene_Step2()
        {
            SetupBG();
            ParamInit();
        }

        /// <summary>
        /// Releases both kinds of load queued in InitScene_Step2.
        /// </summary>
        public override void DestoryScene()
        {
            ((GameAssetMgr)Singleton<GameAssetMgr>.GetInstance()).ReleaseAsset("ScenarioManager");

            NaviChara.ReleaseAssetSerifData();
        }


        /// <summary>
        /// Returns string.Empty, never null, when either the main id or the sub id is unknown.
        /// </summary>
        public string GetCategoryName(int a_main, int a_sub)
        {
            if (_category_data.ContainsKey(a_main) && _category_data[a_main].ContainsKey(a_sub))
            {
                return _category_data[a_main][a_sub];
            }
            return string.Empty;
        }

        /// <summary>
        /// On the first call, builds the list of character scenarios the user owns but has not read
        /// (_read_flg not 1). A scenario with a prerequisite is kept only if that prerequisite is
        /// owned and read (_read_flg not 0). Example: entry "12" with premise "11" is listed when
        /// the user data has "12" at flag 0 and "11" at flag 1; if "11" is missing or at flag 0, it
        /// is left out. Order follows the dictionary's enumeration.
        /// </summary>
        public List<StdAdv.ScenarioInfo> GetCharaScenario()
        {
            if (_chara_scenario == null)
            {
                _chara_scenario = new List<StdAdv.ScenarioInfo>();

                Dictionary<string, StdAdv.ScenarioInfo> scenario_info = GameMgr.GetInstance().GetScenarioInfoDataArray();
                Dictionary<string, StdAdv.ScenarioUserInfo> scenario_user_info = GameMgr.GetInstance().GetScenarioUserInfoDataArray();

                foreach (string key in scenario_info.Keys)
                {
                    //   キャラ会話で無いとき
                    if (scenario_info[key]._type != StdAdv.TYPE.CHARA)
                    {
                        continue;
                    }

                    //   ユーザーが持ってないシナリオの場合
                    if (!scenario_user_info.ContainsKey(key))
                    {
                        continue;
                    }

                    //   既読ならスキップ
                    if (scenario_user_info[key]._read_flg == 1)
                    {
                        continue;
                    }

                    //   前提条件
                    if (!string.IsNullOrEmpty(scenario_info[key]._premise_adv_id))
                    {
                        string premise_id = scenario_info[key]._premise_adv_id.ToString();

                        //   ユーザーが持ってないシナリオの場合
                        if (!scenario_user_info.ContainsKey(premise_id))
                        {
                            continue;
                        }

                        //   読んでいないシナリオだったらスキップ
                        if (scenario_user_info[premise_id]._read_flg == 0)
                        {
                            continue;
                        }
                    }

                    _chara_scenario.Add(scenario_info[key]);
                }
            }
            return _chara_scenario;
        }


        /// <summary>
        /// Same filter as GetCharaScenario, but for MAIN, EVENT and EVENT_G types: the scenario
        /// must be owned and unread, and its prerequisite, when set, must be owned and read. The
        /// list is cached on the first call.
        /// </summary>
        public List<StdAdv.ScenarioInfo> GetMainScenarioNew()
        {
            if (_main_scenario_new == null)
            {
                _main_scenario_new = new List<StdAdv.ScenarioInfo>();

                Dictionary<string, StdAdv.ScenarioInfo> scenario_info = GameMgr.GetInstance().GetScenarioInfoDataArray();
                Dictionary<string, StdAdv.ScenarioUserInfo> scenario_user_info = GameMgr.GetInstance().GetScenarioUserInfoDataArray();

                foreach (string key in scenario_info.Keys)
                {
                    //   メインイベントストーリーで無いとき
                    if (scenario_info[key]._type != StdAdv.TYPE.MAIN && scenario_info[key]._type != StdAdv.TYPE.EVENT && scenario_info[key]._type != StdAdv.TYPE.EVENT_G)
                    {
                        continue;
                    }

                    //   ユーザーが持ってないシナリオの場合
                    if (!scenario_user_info.ContainsKey(key))
                    {
                        continue;
                    }

                    //   既読ならスキップ
                    if (scenario_user_info[key]._read_flg == 1)
                    {
                        continue;
                    }

                    //   前提条件
                    if (!string.IsNullOrEmpty(scenario_info[key]._premise_adv_id))
                    {
                        string premise_id = scenario_info[key]._premise_adv_id.ToString();

                        //   ユーザーが持ってないシナリオの場合
                        if (!scenario_user_info.ContainsKey(premise_id))
                        {
                            continue;
                        }

                        //   読んでいないシナリオだったらスキップ
                        if (scenario_user_info[premise_id]._read_flg == 0)
                        {
                            continue;
                        }
                    }

                    _main_scenario_new.Add(scenario_info[key]);
                }
            }
            return _main_scenario_new;
        }

        /// <summary>
        /// With a_skip_new true, lists owned MAIN/EVENT/EVENT_G scenarios whose flag is not 0 and
        /// ignores prerequisites. With false, lists owned ones whatever their flag, but drops any
        /// whose prerequisite is missing or unread. The list is cached on the first call, so that
        /// call's argument decides what every later call returns.
        /// </summary>
        public List<StdAdv.ScenarioInfo> GetMainScenario(bool a_skip_new = true)
        {
            if (_main_scenario == null)
            {
                _main_scenario = new List<StdAdv.ScenarioInfo>();

                Dictionary<string, StdAdv.ScenarioInfo> scenario_info = GameMgr.GetInstance().GetScenarioInfoDataArray();
                Dictionary<string, StdAdv.ScenarioUserInfo> scenario_user_info = GameMgr.GetInstance().GetScenarioUserInfoDataArray();

                foreach (string key in scenario_info.Keys)
                {
                    //   メインイベントストーリーで無いとき
                    if (scenario_info[key]._type != StdAdv.TYPE.MAIN && scenario_info[key]._type != StdAdv.TYPE.EVENT && scenario_info[key]._type != StdAdv.TYPE.EVENT_G)
                    {
                        continue;
                    }

                    //   ユーザーが持ってないシナリオの場合
                    if (!scenario_user_info.ContainsKey(key))
                    {
                        continue;
                    }

                    //   未読ならスキップ
                    if (scenario_user_info[key]._read_flg == 0 && a_skip_new)
                    {
                        continue;
                    }

                    if (!a_skip_new)
                    {
                        //   前提条件
                        if (!string.IsNullOrEmpty(scenario_info[key]._premise_adv_id))
                        {
                            string premise_id = scenario_info[key]._premise_adv_id.ToString();

                            //   ユーザーが持ってないシナリオの場合
                            if (!scenario_user_info.ContainsKey(premise_id))
                            {
                                continue;
                            }

                            //   読んでいないシナリオだったらスキップ
                            if (scenario_user_info[premise_id]._read_flg == 0)
                            {
                                continue;
                            }
                        }
                    }
                    _main_scenario.Add(scenario_info[key]);
                }
            }
            return _main_scenario;
        }
    }
}
