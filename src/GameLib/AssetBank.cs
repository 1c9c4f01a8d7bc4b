/*
 * Keeps a registry of loaded AssetBundles as named, reference-counted Node entries that can also
 * be grouped under category names. Each request method first looks the name up with GetNode: a hit
 * only adds the category and bumps ref_cnt, while a miss registers a Node and loads it, either at
 * once or in a coroutine that later sets the node to CMP. Remote loads pass through a two-level
 * priority queue that LoadReqCoroutine drains with at most MAX_DATA_NUM downloads running, and
 * failing downloads share one error panel whose retry button resumes every waiting coroutine.
 * Deletion decrements ref_cnt and unloads at zero; a node still loading finishes its delete when
 * its coroutine completes. Setup must finish before StartReq_LocalWithManifest, which reads the
 * manifest it stores.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace GameLib
{
    /// <summary>
    /// AB置き場
    /// </summary>
    class AssetBank
    {
        //ここからシステム系
        public enum NODE_STATUS
        {
            NONE,
            /// <summary>
            /// LOADING is set when a node is registered but its coroutine has not finished; CMP
            /// means the load step ended, even if the bundle it produced is null.
            /// </summary>
            LOADING,
            CMP
        };
        /// <summary>
        /// Keys _manifestDict; SetupSub fills the SSP entry.
        /// </summary>
        public enum ManifestCategory
        {
            SSP = 0,
        }


        /// <summary>
        /// One registry entry per asset name, shared by every caller that requested that name.
        /// </summary>
        public class Node
        {
            /// <summary>
            /// Null until the load completes; read through tmp_GetAsset, which returns null unless
            /// status is CMP.
            /// </summary>
            public UnityEngine.AssetBundle asset;
            public NODE_STATUS status;
            public string name;
            /// <summary>
            /// Request object kept by the download paths so the bundle can be read from it after
            /// the coroutine's wait loop.
            /// </summary>
            public WWW www;
            /// <summary>
            /// Number of outstanding requests; each StartReq call adds one, each tmp_DeleteAsset
            /// removes one, and the node is unloaded at zero or below.
            /// </summary>
            public int ref_cnt;
            /// <summary>
            /// Categories this node belongs to, kept free of duplicates by AddCategoryName; the
            /// empty string is a valid category and is what the default arguments use.
            /// </summary>
            public List<string> category_name_list = new List<string>();
            public bool IsCmp()
            {
                if (status == NODE_STATUS.CMP) return true;

                return false;
            }
            /// <summary>
            /// Linear scan with ordinal string equality, so category lookups cost O(number of
            /// categories on the node).
            /// </summary>
            public bool IsExistCategory(string category_name)
            {
                for (int i = 0; i < category_name_list.Count; i++)
                {
                    if (category_name_list[i] == category_name)
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Adds only if absent, so requesting the same asset twice under one category still
            /// lists that category once.
            /// </summary>
            public void AddCategoryName(string category_name)
            {
                if (IsExistCategory(category_name) == false)
                {
                    category_name_list.Add(category_name);
                }
            }
            /// <summary>
            /// Removes the single occurrence that AddCategoryName allowed; unknown names are
            /// ignored.
            /// </summary>
            public void SubCategoryName(string category_name)
            {
                if (IsExistCategory(category_name))
                {
                    category_name_list.Remove(category_name);
                }
            }
        }
        /// <summary>
        /// Flat list searched linearly by name, category or bundle; names are expected to be
        /// unique, since GetNode returns the first match.
        /// </summary>
        protected List<Node> _node_list = new List<Node>();
        /// <summary>
        /// Filled by SetupSub and read by StartReq_LocalWithManifest; a missing key there throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<ManifestCategory, AssetBundleManifest> _manifestDict = new Dictionary<ManifestCategory, AssetBundleManifest>();
        /// <summary>
        /// Shared by all download coroutines of this instance, so only one error panel is open at a
        /// time even when several loads fail.
        /// </summary>
        bool _isErrorDisp = false;
        /// <summary>
        /// Every failing coroutine spins on this flag; _onClickRetryBtn clears it and all of them
        /// retry together.
        /// </summary>
        bool _isErrorWait = false;
        /// <summary>
        /// Static, so the boot copy and shader load run once per process no matter how many
        /// AssetBank instances exist.
        /// </summary>
        private static bool _isBootInit = false;
        private static bool _isBootEnd = false;
        /// <summary>
        /// Compares elapsed seconds on the offset-free clock with Common.DataDownloadTimeOut; for
        /// example, with a limit of 30, a load started 31 seconds ago times out.
        /// </summary>
        private static bool IsTimeOut(DateTime baseTime)
        {
            DateTime now_time = TimeManager.GetNowDateTimeNoTimeOffs();
            if ((now_time - baseTime).TotalSeconds > Common.DataDownloadTimeOut)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Queued remote load keyed by asset_name; data_ver becomes the cache version for
        /// LoadFromCacheOrDownload, and prio 0 selects the high-priority queue.
        /// </summary>
        public void StartReq_DL(MonoBehaviour mono_behaviour, string url, int data_ver, string asset_name, string category_name, int prio)
        {


            // With no explicit name, the URL itself becomes the registry key.
            if (asset_name == string.Empty)
            {
                asset_name = url;
            }
                Common.Log("LoadAsset[Load]Ver:"+data_ver+" :" + asset_name);
            //キャッシュがすきゃん
            Node node = GetNode(asset_name);
            // Already registered, whether loaded or still loading: only count the new reference
            // and record the category, and start no second download.
            if (node != null)
            {
                if (node.IsExistCategory(category_name) == false)
                {
                    node.AddCategoryName(category_name);
                }
                node.ref_cnt++;
                Common.Log("LoadAsset[Ref]Ver:" + data_ver + " :" + asset_name+ " ref:" + node.ref_cnt);
                return;
            }
            //登録
            node = new Node();
            node.name = asset_name;
            // Registered as LOADING before the download starts, so later requests for the same
            // name hit the branch above instead of queuing again.
            node.status = NODE_STATUS.LOADING;
            node.asset = null;
            node.ref_cnt = 1;
            node.AddCategoryName(category_name);
            _node_list.Add(node);


            //ダウンロード開始

            TmpReqObj reqObj = new TmpReqObj();
            reqObj._mono_behaviour = mono_behaviour;
            reqObj._url = url;
            reqObj._node = node;
            reqObj._data_ver = data_ver;

            // The node is in the list now, but the download may wait in the queue until a slot
            // below MAX_DATA_NUM frees.
            AddLoadQueue(reqObj, prio);

            return;
        }
        /// <summary>
        /// Starts the download coroutine on the caller's MonoBehaviour, so it stops if that object
        /// is destroyed or deactivated.
        /// </summary>
        public void tmp_StartReq_DL1(MonoBehaviour mono_behaviour, Node node, string url, int data_ver)
        {


            mono_behaviour.StartCoroutine(tmp_StartReq_DL2(node, url, data_ver));
        }
        /// <summary>
        /// Retries until a download succeeds: the inner loop makes one attempt with a timeout, and
        /// the outer loop handles failure by bumping the version, clearing the cache after repeated
        /// errors and waiting for the retry button.
        /// </summary>
        protected IEnumerator tmp_StartReq_DL2(Node node, string url, int ver)
        {
            Common.DebugTimeOut("AssetBank tmp_StartReq_DL start:" + url);
            int error_cnt = 0;
            WWW tmp_www = null;
            string errStr = null;
            while (true)
            {
                int retryNum = 0;
                bool isSuceess = false;
                while (true)
                {
                    // LoadFromCacheOrDownload needs the cache enabled and ready, so the attempt
                    // waits frame by frame until both hold.
                    while (Caching.enabled == false)
                    {
                        Common.Log2("tmp_StartReq_DL Caching.enabled false", 1);
                        yield return null;
                    }
                    while (Caching.ready == false)//キャッシュの準備がまだできていないとき
                    {
                        Common.Log2("tmp_StartReq_DL Caching.ready false", 1);
                        yield return null;//ゲームを中止し、次のフレームへ
                    }
                    // Disposes the previous failed attempt's request, and unloads any bundle it
                    // produced, before a new request is made.
                    if (tmp_www != null)
                    {
                        if (string.IsNullOrEmpty(tmp_www.error) && tmp_www.assetBundle != null)
                        {
                            tmp_www.assetBundle.Unload(true);
                        }
                        tmp_www.Dispose();
                        tmp_www = null;
                    }

                    bool isTimeOut = false;
                    DateTime connectStart = TimeManager.GetNowDateTimeNoTimeOffs(); //開始時間


                    // The version picks the cache entry; a different ver than the cached one
                    // forces a fresh download.
                    tmp_www = WWW.LoadFromCacheOrDownload(url, ver);//データをダウンロードする
                    tmp_www.threadPriority = ThreadPriority.BelowNormal;
                    // Polls once per frame; on timeout the request is abandoned without being
                    // disposed here, and the disposal at the top of the next attempt frees it.
                    while (tmp_www.isDone == false)//ダウンロードが完了していない時
                    {
                        if (IsTimeOut(connectStart))
                        {
                            Common.Log2("tmp_StartReq_DL www.isDone Timeout", 1);
                            isTimeOut = true;
                            errStr = tmp_www.error;
                            break;
                        }

                        yield return 0;//0で次のフレームまで待つ
                    }

                    // Success needs both an empty error and no timeout; a request that timed out
                    // is treated as failed even if it carries no error text.
                    if (string.IsNullOrEmpty(tmp_www.error) && isTimeOut == false)
                    {
                        isSuceess = true;
                        break;
                    }

                    if (retryNum < 0)
                    {
                        retryNum++;
                        yield return new WaitForSeconds(1);//とりあえず１．０f秒待つ
                        continue;
                    }

                    // Leaves the inner loop as a failure; the outer loop decides what happens
                    // next.
                    errStr = tmp_www.error;
                    break;
                }
                // Keeps the finished request on the node; the bundle is read from it after the
                // outer loop.
                if (isSuceess)
                {
                    node.www = tmp_www;
                    break;
                }

                // Each failure retries with the next version, so ver 5 fails and then retries as 6
                // and 7, downloading again instead of reusing a bad cache entry.
                ver++;
                error_cnt++;

                // From the fourth failure on, the whole Unity cache is cleared before each further
                // retry.
                if (error_cnt > 3)
                {
                    Common.Log2("tmp_StartReq_DL:CleanCache", 1);
                    Caching.CleanCache();
                }

                // Only the first failing coroutine opens the panel; others that fail while it is
                // open skip this and just wait below.
                if (_isErrorDisp == false)
                {
                    Common.Log2("url :" + url, 1);
                    if (tmp_www.error != null)
                    {
                        Common.Log2("error :" + tmp_www.error, 1);
                    }
                    Common.Log2("ver:" + ver, 1);

                    Singleton<ErrorPanelCtrl>.GetInstance().StartErrorPanel(_onClickRetryBtn, null);
                    _isErrorDisp = true;
                    _isErrorWait = true;
                }

                // Holds this coroutine until the retry button clears _isErrorWait, after which the
                // outer loop makes another attempt.
                while (_isErrorWait)//押されるまで来ない
                {
                    Common.Log2("tmp_StartReq_DL _isErrorWait false", 1);
                    yield return null;
                    continue;
                }

                continue;
            }
            Common.DebugTimeOut("AssetBank tmp_StartReq_DL www end " + url);
            WWW www = node.www;
            Common.Log(www);
            // Status becomes CMP before the null check, so waiters such as LoadReqCoroutineSub
            // stop waiting even when the bundle is null; such a node stays in the list with a null
            // asset.
            node.status = NODE_STATUS.CMP;
            if (www.assetBundle == null)
            {
                Debug.LogError("AssetBundle多重ロード" + node.name);
                yield break;
            }
            node.asset = www.assetBundle;

            // Uses the final ver, which matches the version that succeeded after any increments.
            Caching.MarkAsUsed(url, ver);

            //生成している間に「Delete」が呼ばれていたら
            if (node.ref_cnt <= 0)
            {
                // A delete that arrived while loading brought ref_cnt to zero but could not
                // unload; the unload happens here now that the node is CMP.
                DeleteNode(node);
            }
            Common.DebugTimeOut("AssetBank tmp_StartReq_DL     end " + url);
            yield break;
        }
        /// <summary>
        /// Clears both flags so the panel can open again on the next failure and every waiting
        /// coroutine resumes.
        /// </summary>
        protected void _onClickRetryBtn()
        {
            Common.Log2("AssetBank error panel retry", 1);
            _isErrorDisp = false;
            _isErrorWait = false;
        }



        public void StartReq_Local(MonoBehaviour mono_behaviour, string path, string asset_name = "", string category_name = "")
        {
            string url = string.Empty;
            url = "file://" + path;

            Common.Log2("StartReq_Local:path" + path, 1);
            Common.Log2("StartReq_Local:url" + url, 1);

            if (asset_name == string.Empty)
            {
                asset_name = path;
            }
            Common.Log("LoadAsset[LocalLoad] :" + asset_name+":"+category_name);
            //キャッシュがすきゃん
            Node node = GetNode(asset_name);
            if (node != null)
            {
                Common.Log("1_LoadAsset[Ref] :" + asset_name + " ref:" + node.ref_cnt);

                //みてる
                if (node.IsExistCategory(category_name) == false)
                {
                    node.AddCategoryName(category_name);
                }
                node.ref_cnt++;
                Common.Log("2_LoadAsset[Ref] :" + asset_name + " ref:" + node.ref_cnt);
                return;
            }
            //登録
            node = new Node();
            node.name = asset_name;
            node.status = NODE_STATUS.LOADING;
            node.asset = null;
            node.ref_cnt = 1;
            node.AddCategoryName(category_name);
            _node_list.Add(node);



            // Runs on the caller's MonoBehaviour, so the load ends if that object stops running
            // coroutines.
            mono_behaviour.StartCoroutine(StartReq_LocalSub(node, category_name, mono_behaviour, url));


            return;
        }

        /// <summary>
        /// Retries without limit and without an error panel until HttpSimple reports success, then
        /// marks the node CMP.
        /// </summary>
        public IEnumerator StartReq_LocalSub(Node node, string category_name, MonoBehaviour mono_behaviour, string url)
        {
            bool isSuccess = false;
            AssetBundle tmpAsset = null;
            string errStr = null;

            while (isSuccess == false)
            {
                Common.Log2("StartReq_LocalSub:Try" + url, 1);

                bool isResponse = false;
                // A new HttpSimple is built for each attempt, so callbacks and user data from a
                // failed try do not carry over.
                HttpSimple http = new HttpSimple(mono_behaviour, url);
                http.LoadingPanel = false;

                http.SetUserData(node);
                http.Timeout = Common.DataDownloadTimeOut;

                // レスポンス受け取り
                http.OnDone = (WWW www) =>
                {
                    // The callbacks only set flags; the wait loop below turns them into control
                    // flow, since they run outside this coroutine.
                    isResponse = true;
                    isSuccess = true;
                    tmpAsset = www.assetBundle;
                    Common.Log2("AssetBank StartReq_LocalSub:Success:"+url, 1);
                };

                http.OnFail = (WWW www) =>
                {
                    isResponse = true;
                    Common.Log2("AssetBank でエラーがありました:" + url+":"+www.error, 1);
                    errStr = www.error;
                };
                http.OnTimeOut = () =>
                {
                    isResponse = true;
                    Common.Log2("AssetBank でエラーがありました TimeOut:" + url, 1);
                    errStr = "timeOut";
                };

                // ロード開始
                http.Request();

                // Waits for any of the three callbacks; OnTimeOut covers a request that never
                // answers.
                while (isResponse == false)
                {
                    Common.Log2("StartReq_LocalSub wait response" + url, 1);
                    yield return 0;
                }
                // On failure the bundle held by the request is disposed and memory collected
                // before the next try; on success only the request is disposed, since tmpAsset
                // still holds the bundle.
                if (isSuccess == false)
                {
                    http.AssetBundleDispose();
                    http.Dispose();
                    GC.Collect();
                }
                else
                {
                    http.Dispose();
                }
                continue;
            }
            // The bundle is stored only after the loop, so callers see CMP and a non-null asset at
            // the same time.
            node.status = NODE_STATUS.CMP;
            node.asset = tmpAsset;

            Common.Log("LoadAsset[CMP] :" + node.name + ":" + category_name);

            //生成している間に「Delete」が呼ばれていたら
            if (node.ref_cnt <= 0)
            {
                // Finishes a delete requested during the load, as in the download path.
                DeleteNode(node);
            }
            yield break;
        }

        /// <summary>
        /// Synchronous load from disk: the node is CMP from the start and is added only after the
        /// bundle is created.
        /// </summary>
        public void StartReq_Wait(MonoBehaviour mono_behaviour, string path, string asset_name = "", string category_name = "")
        {
            if (asset_name == string.Empty)
            {
                asset_name = path;
            }
            //キャッシュがすきゃん
            Node node = GetNode(asset_name);
            if (node != null)
            {
                //みてる
                if (node.IsExistCategory(category_name) == false)
                {
                    node.AddCategoryName(category_name);
                }
                node.ref_cnt++;
                return;
            }
            //登録
            node = new Node();
            node.name = asset_name;
            // Status is CMP before the bundle exists, but the node is not visible to others until
            // the Add below.
            node.status = NODE_STATUS.CMP;
            node.asset = null;
            node.ref_cnt = 1;
            node.AddCategoryName(category_name);

            // If reading the file throws, the node is never registered, so a later request can try
            // again.
            byte[] bytes = System.IO.File.ReadAllBytes(path);

            //ロード
            node.asset = AssetBundle.CreateFromMemoryImmediate(bytes);
            _node_list.Add(node);

            return;
        }

        /// <summary>
        /// The name must already be registered; GetNode returns null for unknown names and this
        /// dereferences it.
        /// </summary>
        public bool IsCmp(string asset_name)
        {
            return GetNode(asset_name).IsCmp();
        }
        /// <summary>
        /// True when no node has this category, so an unknown or emptied category reads as
        /// complete.
        /// </summary>
        public bool IsCmp_forCategory(string category_name)
        {
            foreach (Node node in _node_list)
            {
                if (node.IsExistCategory(category_name) == false) continue;
                if (node.IsCmp() == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns null both for unknown names and for nodes still loading; tmp_GetAsset logs which
        /// case it was.
        /// </summary>
        public UnityEngine.AssetBundle GetAsset(string asset_name)
        {

            Node node = GetNode(asset_name);
            return tmp_GetAsset(node);
        }

        /// <summary>
        /// The array matches the category's nodes one to one and may hold null entries for nodes
        /// that are not CMP yet.
        /// </summary>
        public AssetBundle[] GetAsset_forCategory(string category_name)
        {
            List<AssetBundle> ret = new List<AssetBundle>();

            Node[] nodes = GetNode_forCategory(category_name);
            for (int i = 0; i < nodes.Length; i++)
            {
                ret.Add(tmp_GetAsset(nodes[i]));
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Shared guard for both GetAsset forms: null node or unfinished load gives null instead of
        /// a half-loaded bundle.
        /// </summary>
        protected AssetBundle tmp_GetAsset(Node node)
        {
            if (node == null)
            {
                Common.Log2("[ERROR]node is null.", 1);
                return null;
            }
            if (node.IsCmp() == false)
            {
                Common.Log2("[ERROR]node is not comp.", 1);
                return null;
            }

            return node.asset;
        }
        /// <summary>
        /// Unloads every finished bundle, including loaded objects, then drops all nodes regardless
        /// of ref_cnt.
        /// </summary>
        public void DeleteAll()
        {
            for (int i = 0; i < _node_list.Count; i++)
            {
                if (_node_list[i].IsCmp() && _node_list[i].asset != null)
                {
                    Common.Log("AssetBank:DeleteAll:Unload:" + _node_list[i].name);
                    _node_list[i].asset.Unload(true);
                }
            }
            // A new list replaces the old one; coroutines still loading keep their own Node
            // references and update those detached nodes.
            _node_list = new List<Node>();
        }

        /// <summary>
        /// Drops one reference; an unknown name is ignored by tmp_DeleteAsset.
        /// </summary>
        public void DeleteAsset(string asset_name)
        {
            Node node = GetNode(asset_name);
            tmp_DeleteAsset(node);
        }
        /// <summary>
        /// Releases one reference per node in the category, or all of them with is_force, then
        /// removes the category from each node.
        /// </summary>
        public void DeleteAsset_forCategory(string category_name, bool is_force = false)
        {
            Node[] nodes = GetNode_forCategory(category_name);
            for (int i = 0; i < nodes.Length; i++)
            {
                tmp_DeleteAsset(nodes[i], is_force);
                // Runs even when the node was just removed from _node_list, which matters only for
                // a node whose load is still running.
                nodes[i].SubCategoryName(category_name);
            }
        }

        /// <summary>
        /// Decrement first and then force to zero, so is_force deletes regardless of the count;
        /// repeated deletes can push ref_cnt below zero.
        /// </summary>
        protected void tmp_DeleteAsset(Node node, bool is_force = false)
        {
            if (node == null) return;
            // Example: two requests give ref_cnt 2, the first delete leaves 1 and keeps the
            // bundle, the second reaches 0 and calls DeleteNode.
            node.ref_cnt--;
            if (is_force)
            {
                node.ref_cnt = 0;
            }

            Common.Log("DeleteAsset: "+node.name+" ref:"+node.ref_cnt);
            //参照数が０になったら
            if (node.ref_cnt <= 0)
            {
                DeleteNode(node);
            }
        }
        /// <summary>
        /// Unloads only finished nodes; a loading node is just removed from the list and its
        /// coroutine unloads it later when it sees ref_cnt at or below zero.
        /// </summary>
        protected void DeleteNode(Node node)
        {
            // Once a loading node is removed, a new request for the same name registers a fresh
            // node and starts another load.
            if (node.IsCmp())
            {
                //生成してたら
                if (node.asset == null)
                {
                    Common.Log("koko!!!!!!!!!!!!!!!!!!!!!!!!!!!! " + node.name);
                }
                if (node.asset != null)
                {
                    node.asset.Unload(true);
                }
            }
            // List.Remove is a no-op for a node already removed, so a second DeleteNode on the
            // same node is harmless.
            _node_list.Remove(node);
        }

        /// <summary>
        /// Reverse lookup by reference equality on the bundle; nodes with a null asset match a null
        /// argument.
        /// </summary>
        protected Node GetNode_forAsset(AssetBundle asset)
        {
            foreach (Node node in _node_list)
            {
                if (node.asset == asset)
                {
                    return node;
                }
            }
            return null;
        }
        /// <summary>
        /// Linear search returning the first node with this exact name, or null.
        /// </summary>
        public Node GetNode(string asset_name)
        {
            foreach (Node node in _node_list)
            {
                if (node.name == asset_name)
                {
                    return node;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns a copied array, so callers such as DeleteAsset_forCategory can call DeleteNode,
        /// which edits _node_list, while looping over it.
        /// </summary>
        public Node[] GetNode_forCategory(string cagetory_name)
        {
            List<Node> ret = new List<Node>();
            foreach (Node node in _node_list)
            {
                if (node.IsExistCategory(cagetory_name))
                {
                    ret.Add(node);
                }
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Loads synchronously with AssetBundle.CreateFromFile and returns the bundle at once; a
        /// hit returns the existing asset, which is still null if that node is loading.
        /// </summary>
        public AssetBundle LoadAsyncLocal(string path, string asset_name = "", string category_name = "")
        {
            string url = path;
            if (asset_name == string.Empty)
            {
                asset_name = path;
            }

            //キャッシュがすきゃん
            Node node = GetNode(asset_name);
            if (node != null)
            {
                //みてる
                if (node.IsExistCategory(category_name) == false)
                {
                    node.AddCategoryName(category_name);
                }
                node.ref_cnt++;
                return node.asset;
            }
            //登録
            node = new Node();
            node.name = asset_name;
            node.status = NODE_STATUS.LOADING;
            node.asset = null;
            node.ref_cnt = 1;
            node.AddCategoryName(category_name);

            // The LOADING state is replaced before the node is listed, so no other caller ever
            // sees it.
            node.status = NODE_STATUS.CMP;
            node.asset = AssetBundle.CreateFromFile(url);
            _node_list.Add(node);


            return node.asset;
        }

        /// <summary>
        /// The static flag ensures the boot coroutine starts once; IsBootInitEnd reports when it
        /// has finished.
        /// </summary>
        public static void BootInit(MonoBehaviour mono_behaviour)
        {
            if (_isBootInit)
            {
                return;
            }
            _isBootInit = true;
            mono_behaviour.StartCoroutine(BootInitSub(mono_behaviour));
            return;
        }



        public static bool IsBootInit()
        {
            return _isBootInit;
        }
        public static bool IsBootInitEnd()
        {
            return _isBootEnd;
        }

        /// <summary>
        /// Makes sure the listed shader data files exist in local storage, copying them from the
        /// streaming folder if any is missing, then loads ssp_shader.dat as a bundle and loads all
        /// its assets.
        /// </summary>
        public static IEnumerator BootInitSub(MonoBehaviour mono_behaviour)
        {
            //起動時にシェーダーdatを一時フォルダへコピー
            List<string> includePathList = new List<string>();
            includePathList.Add("android/ssp_shader.dat");

            string includeFilePath = Common.getStreamFolderFilePath();

            // One missing file is enough to recopy the whole list.
            bool isExist = true;
            {
                for (int i = 0; i < includePathList.Count; i++)
                {
                    string filename = System.IO.Path.GetFileName(includePathList[i]);
                    string outPath = Common.GetLocalFilePath(filename);
                    if (System.IO.File.Exists(outPath) == false)
                    {
                        Common.Log2("AssetBank SetupSub: file did not copied:" + includePathList[i], 1);
                        isExist = false;
                        break;
                    }
                }
            }
            // Gives up one frame between the existence check and the copy.
            yield return 0;

            if( isExist == false){
                for (int i = 0; i < includePathList.Count; i++)
                {
                    string scrFilePath = includeFilePath + includePathList[i];
                    string filename = System.IO.Path.GetFileName(includePathList[i]);

                    string outPath = Common.GetLocalFilePath(filename);


                    Common.Log2("AssetBank SetupSub:copy : "+ scrFilePath, 1);
                    {
                        WWW www = new WWW(scrFilePath);
                        while (www.isDone == false)
                        {
                            yield return 0;
                        }
                        if (string.IsNullOrEmpty(www.error) == false)
                        {
                            Common.Log2("load Error " + www.error + System.Environment.NewLine + www.url, 1);
                            // A failed read skips this file and moves on; the shader load below
                            // then reports its own error.
                            continue;
                        }
                        // Creates the target directory first, since WriteAllBytes fails when the
                        // directory does not exist.
                        System.IO.Directory.CreateDirectory(Path.GetDirectoryName(outPath));
                        System.IO.File.WriteAllBytes(outPath, www.bytes);
                        Common.Log2("copy done : " + outPath, 1);
                        www.Dispose();
                        Common.Log2("copy done : " + outPath, 1);
                    }
                }
            }
            {
                // The file name here is the one produced by GetFileName on the first include path,
                // so both must stay in step.
                string path = Common.GetLocalFilePath("ssp_shader.dat");
                string url = "file://" + path;

                WWW www = new WWW(url);
                while (www.isDone == false)
                {
                    yield return 0;
                }
                if (string.IsNullOrEmpty(www.error) == false)
                {
                    Debug.Log("ssp_shader load error :" + www.error);
                }
                else if (www.assetBundle != null)
                {
                    // The bundle is not stored or unloaded, so it stays loaded for the rest of the
                    // session.
                    www.assetBundle.LoadAllAssets();
                }
            }
            // Set even after a load error, so IsBootInitEnd means finished, not succeeded.
            _isBootEnd = true;
            yield break;
        }

        /// <summary>
        /// Starts manifest loading; poll IsSetupEnd before calling StartReq_LocalWithManifest.
        /// </summary>
        public void Setup(MonoBehaviour mono_behaviour)
        {
            mono_behaviour.StartCoroutine(SetupSub(mono_behaviour));
        }
        public bool IsSetupEnd() { return _isSetupEnd; }
        /// <summary>
        /// Loads the ssp5 manifest bundle through StartReq_Local under category AssetBank and
        /// stores its manifest in _manifestDict.
        /// </summary>
        public IEnumerator SetupSub(MonoBehaviour mono_behaviour)
        {
            string category = "AssetBank";
            string path = Common.GetLocalInstallFilePath("ssp5/ssp5");
            string assetBundleName = "ssp5";
            // Registers a reference that nothing here releases, so the manifest bundle stays
            // loaded until a delete of this name or category.
            StartReq_Local(mono_behaviour, path, assetBundleName, category);

            // IsCmp is safe here because StartReq_Local registered the name before returning.
            while (IsCmp(assetBundleName) == false)
            {
                yield return 0;
            }

            Node node = GetNode(assetBundleName);
            // Reads the AssetBundleManifest object that every bundle build includes in its
            // manifest bundle.
            AssetBundleManifest manifest = node.asset.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            _manifestDict[ManifestCategory.SSP] = manifest;


            _isSetupEnd = true;
        }

        /// <summary>
        /// Public and set only at the end of SetupSub.
        /// </summary>
        public bool _isSetupEnd = false;

        /// <summary>
        /// Like StartReq_Local, but the cache key is the manifest hash of the bundle, so a changed
        /// bundle hash loads a new copy while an unchanged one reuses the cache.
        /// </summary>
        public void StartReq_LocalWithManifest(MonoBehaviour mono_behaviour, ManifestCategory bundleCategory, string path, string asset_name = "", string category_name = "")
        {
            string url = string.Empty;
            url = "file://" + path;
            string fileName = System.IO.Path.GetFileName(asset_name);
            // Requires SetupSub to have stored this category's manifest; otherwise the dictionary
            // lookup throws.
            AssetBundleManifest manifest = _manifestDict[bundleCategory];
            // The hash is looked up by the file-name part of asset_name, so asset_name must match
            // a bundle name in the manifest.
            Hash128 hash = manifest.GetAssetBundleHash(fileName);

            Common.Log2("StartReq_Local:path" + path, 1);
            Common.Log2("StartReq_Local:url" + url, 1);

            if (asset_name == string.Empty)
            {
                asset_name = path;
            }
            Common.Log("LoadAsset[LocalLoad] :" + asset_name + ":" + category_name);
            //キャッシュがすきゃん
            Node node = GetNode(asset_name);
            if (node != null)
            {
                Common.Log("1_LoadAsset[Ref] :" + asset_name + " ref:" + node.ref_cnt);

                //みてる
                if (node.IsExistCategory(category_name) == false)
                {
                    node.AddCategoryName(category_name);
                }
                node.ref_cnt++;
                Common.Log("2_LoadAsset[Ref] :" + asset_name + " ref:" + node.ref_cnt);
                return;
            }
            //登録
            node = new Node();
            node.name = asset_name;
            node.status = NODE_STATUS.LOADING;
            node.asset = null;
            node.ref_cnt = 1;
            node.AddCategoryName(category_name);
            _node_list.Add(node);

            mono_behaviour.StartCoroutine(StartReq_LocalWithManifestSub(node, hash, category_name, url));


            return;
        }

        /// <summary>
        /// Retries until LoadFromCacheOrDownload succeeds within the timeout, showing the shared
        /// error panel after each failure and waiting for retry.
        /// </summary>
        public IEnumerator StartReq_LocalWithManifestSub(Node node, Hash128 hash, string category_name, string url)
        {
            string errStr = null;


            bool isSuccess = false;
            while (isSuccess == false)
            {
                Common.Log2("StartReq_LocalSub:Try" + url, 1);
                while (Caching.enabled == false)
                {
                    Common.Log2("StartReq_LocalWithManifestSub Caching.enabled false", 1);
                    yield return null;
                }
                while (Caching.ready == false)//キャッシュの準備がまだできていないとき
                {
                    Common.Log2("StartReq_LocalWithManifestSub Caching.ready false", 1);
                    yield return null;//ゲームを中止し、次のフレームへ
                }
                bool isTimeOut = false;
                DateTime connectStart = TimeManager.GetNowDateTimeNoTimeOffs(); //開始時間
                // Stored on the node directly, so a failed attempt must clear node.www before the
                // next try.
                node.www = WWW.LoadFromCacheOrDownload(url, hash);
                while (node.www.isDone == false)
                {
                    if (IsTimeOut(connectStart))
                    {
                        isTimeOut = true;
                        break;
                    }
                    Common.Log2("StartReq_LocalWithManifestSub node.www.isDone Timeout", 1);
                    yield return 0;//0で次のフレームまで待つ
                }
                // Timeout is treated as failure even when the request reports no error.
                if (string.IsNullOrEmpty(node.www.error) == false || isTimeOut)
                {
                    if (isTimeOut)
                    {
                        errStr = "timeout";
                    }
                    else
                    {
                        errStr = node.www.error;
                    }
                    
                    System.GC.Collect();
                    // Unloads a bundle that did arrive, for example after a timeout, so the retry
                    // can load the same bundle again.
                    if (string.IsNullOrEmpty(node.www.error) && node.www.assetBundle != null)
                    {
                        node.www.assetBundle.Unload(true);
                    }
                    node.www.Dispose();
                    node.www = null;

                    // エラーパネル
                    if (_isErrorDisp == false)
                    {
                        Singleton<ErrorPanelCtrl>.GetInstance().StartErrorPanel(_onClickRetryBtn, null);
                        _isErrorDisp = true;
                        _isErrorWait = true;
                    }

                    // Yields at least one frame before checking the panel flag, even when it is
                    // already clear.
                    yield return null;
                    while (_isErrorWait) yield return null;//押されるまで来ない
                    continue;
                }

                // Ending through the loop condition leaves node.www set for the lines below.
                isSuccess = true;
                continue;
            }

            node.status = NODE_STATUS.CMP;
            // Status and asset are set together after success, as in the other loaders.
            node.asset = node.www.assetBundle;

            Common.Log("LoadAsset[CMP] :" + node.name + ":" + category_name);

            //生成している間に「Delete」が呼ばれていたら
            if (node.ref_cnt <= 0)
            {
                DeleteNode(node);
            }

            yield break;
        }


        // 読み込み制限管理 ***********************************************
        int _loadingCount = 0;
        /// <summary>
        /// Upper bound on queued downloads running at once; StartReq_Local and the manifest loader
        /// do not count toward it.
        /// </summary>
        private const int MAX_DATA_NUM = 10;
        //リクエストオブジェクト
        private class TmpReqObj
        {
            /// <summary>
            /// Everything tmp_StartReq_DL1 needs, captured at request time so the download can
            /// start later from the queue.
            /// </summary>
            public MonoBehaviour _mono_behaviour;
            public string _url;
            public Node _node;
            public int _data_ver;
        }
        /// <summary>
        /// First-in first-out lists; Dequeue drains _reqQueue completely before taking anything
        /// from _reqQueueLowPrio.
        /// </summary>
        List<TmpReqObj> _reqQueue = new List<TmpReqObj>();
        List<TmpReqObj> _reqQueueLowPrio = new List<TmpReqObj>();
        /// <summary>
        /// True while LoadReqCoroutine runs, so AddLoadQueue starts at most one dispatcher.
        /// </summary>
        private bool _isCoroutineStart = false;
        //リクエストオブジェクト追加
        private void AddLoadQueue(TmpReqObj reqObj, int prio)
        {
            //そのままロードキュー追加
            Enqueue(reqObj, prio);


            //コルーチンが起動してなければ起動
            if (_isCoroutineStart == false)
            {
                // Set before StartCoroutine so requests added during this call do not start a
                // second dispatcher.
                _isCoroutineStart = true;
                MonoBehaviour mono = GameMgr.GetInstance().GetSystemMonobehaviour();
                mono.StartCoroutine(LoadReqCoroutine());
            }
        }
        //リクエストオブジェクト追加
        private void Enqueue(TmpReqObj reqObj, int prio)
        {
            // Only prio 0 is high priority; any other value, negative included, goes to the low
            // queue.
            if (prio == 0)
            {
                _reqQueue.Add(reqObj);
            }
            else
            {
                _reqQueueLowPrio.Add(reqObj);
            }
        }
        //リクエストオブジェクト取得
        private TmpReqObj Dequeue()
        {
            // Returns null when both queues are empty, which ends the fill loop.
            TmpReqObj ret = null;
            if (_reqQueue.Count > 0)
            {
                ret = _reqQueue[0];
                _reqQueue.Remove(ret);
            }
            else if (_reqQueueLowPrio.Count > 0)
            {
                ret = _reqQueueLowPrio[0];
                _reqQueueLowPrio.Remove(ret);
            }
            
           
            return ret;
        }
        
        //リクエスト数取得
        private int GetRequestNum()
        {
            // Counts only requests still waiting, not downloads already running.
            return _reqQueue.Count + _reqQueueLowPrio.Count;
        }

        /// <summary>
        /// Dispatcher: fills free slots from the queues, then waits a frame while loads run, and
        /// exits once nothing is waiting.
        /// </summary>
        private IEnumerator LoadReqCoroutine()
        {
            List<TmpReqObj> loadList = new List<TmpReqObj>();

            while (true)
            {
                int reqNum = GetRequestNum();
                // Exits as soon as the queues are empty, even with downloads still running; those
                // finish on their own, and a new request restarts the dispatcher.
                if (reqNum <= 0)
                {
                    break;
                }


                if (_loadingCount < MAX_DATA_NUM)
                {
                    // Example: 12 requests with none running start 10, leaving 2 queued until a
                    // LoadReqCoroutineSub finishes and lowers _loadingCount.
                    while (_loadingCount < MAX_DATA_NUM)
                    {
                        TmpReqObj tmpReq = Dequeue();
                        if (tmpReq == null)
                        {
                            break;
                        }
                        MonoBehaviour mono = GameMgr.GetInstance().GetSystemMonobehaviour();
                        _loadingCount++;
                        mono.StartCoroutine(LoadReqCoroutineSub(tmpReq));
                    }
                }

                // The inner loop runs once: it yields a single frame if downloads are running, and
                // the outer loop then checks again for free slots.
                int tmpLoadingCnt = _loadingCount;
                while (true)
                {
                    if (tmpLoadingCnt == _loadingCount && _loadingCount > 0)
                    {
                        yield return null;
                    }
                    break;
                }
            }
            // Cleared when the queues empty so the next AddLoadQueue starts a new dispatcher.
            _isCoroutineStart = false;
        }
        /// <summary>
        /// Holds one slot: starts the download and keeps _loadingCount raised until the node
        /// reaches CMP.
        /// </summary>
        private IEnumerator LoadReqCoroutineSub(TmpReqObj tmpReq)
        {

            Node node = tmpReq._node;

            tmp_StartReq_DL1(tmpReq._mono_behaviour, tmpReq._node, tmpReq._url, tmpReq._data_ver);

            if (node != null)
            {
                // A download waiting on the error panel keeps its slot, so failures can hold up
                // queued requests.
                while (node.IsCmp() == false)//ロードが終わるまで抜けない
                {
                    yield return null;
                }
            }

            // Frees the slot; the dispatcher sees the lower count on its next frame and starts the
            // next request.
            _loadingCount--;
        }

    }
}
