/*
 * Keeps an index of character data files downloaded to local storage, queues download requests
 * with at most five running at once, and saves the index as a text header file. A request goes
 * into _reqList, moves to _nowSaveList when its DataLoaderOne starts, and leaves when that loader
 * reports through onDoneOne. Once both lists are empty, a coroutine saves the header and deletes
 * the folders of evicted characters. CharaFileCache holds the index in most-recently-used order
 * and caps it at 500 characters. setup must supply the MonoBehaviour that runs every coroutine
 * before ReadCacheHeader, StartCacheUpdate or requestLoad is called, and new loads wait while the
 * header save coroutine runs.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System.Text;

namespace GameLib
{
    /// <summary>
    /// ローカルで管理するファイルのキャッシュを管理する
    /// </summary>
    public partial class CacheMgr : Singleton<CacheMgr>
    {
        /// <summary>
        /// Maximum number of loaders kept in _nowSaveList at once. loadNext and loadNextWait start
        /// nothing more once it is reached, and the next load starts when onDoneOne frees a slot.
        /// </summary>
        private const int WORK_FILE_LIMIT = 5;

        /// <summary>
        /// ローカルファイルの種類
        /// </summary>
        protected enum FILE_TYPE
        {
            // キャラクターデータ
            CHARA = 0,
        }

        /// <summary>
        /// ロード状態
        /// </summary>
        private enum LoadState
        {
            None = 0,
            LOADING,
            CMP,
        }

        /// <summary>
        /// キャッシュ状態
        /// </summary>
        protected enum STATE
        {
            NONE = 0,
            CACHE,          // キャッシュにあるか調査中
            CACHE_CMP,      // キャッシュにあるので読み込み完了
        }

        /// <summary>
        /// Static, so the deletion error report in SaveCacheHeaderCoroutine is sent at most once
        /// per process, even across reset.
        /// </summary>
        private static bool _isFirstError = true;

        // リクエストリスト
        // 上に積まれたものを読んでいく
        private List<DataLoaderOne> _reqList = new List<DataLoaderOne>();
        /// <summary>
        /// Holds loaders that have started. A loader leaves only through onDoneOne, so one that
        /// failed stays here and keeps IsLoadEnd false until a retry succeeds.
        /// </summary>
        private List<DataLoaderOne> _nowSaveList = new List<DataLoaderOne>();      // 現在ファイル保存処理中(キャッシュにない場合)のリスト。書き込み終わったら消す

        /// <summary>
        /// Host object for every coroutine started here, also passed to each DataLoaderOne; it is
        /// null until setup runs.
        /// </summary>
        private MonoBehaviour _belong;

        private CharaFileCache _charaCache = new CharaFileCache();

        /// <summary>
        /// Set when a file is added to the index and cleared when SaveCacheHeader schedules a save,
        /// so IsLoadEnd stays false until the header save has been requested.
        /// </summary>
        private bool _isCacheChg;
        /// <summary>
        /// True from the moment a header save coroutine is started until it finishes; loadNext
        /// holds back new downloads while it is set.
        /// </summary>
        private bool _isSaveCoroutineAlive;
        /// <summary>
        /// Asks the running save coroutine for another pass. SaveCacheHeader sets it even when the
        /// coroutine is already alive, so changes made during a save are written by a later loop
        /// iteration rather than by a second coroutine.
        /// </summary>
        private bool _isSaveCoroutineExecute;
        /// <summary>
        /// True while CacheUpdateCoroutine runs; read through IsEndUpdateCache.
        /// </summary>
        private bool _isCacheUpdate;

        private string GetCacheHeaderPath()
        {
            return Common.GetDataCacheDirPath() + "cacheheader";
        }
        
        /// <summary>
        /// Creating the cache directory up front gives the header file and the character folders a
        /// parent directory to be written into.
        /// </summary>
        public CacheMgr() {
            Directory.CreateDirectory(Common.GetDataCacheDirPath());
        }

        private void LogAddFile(string text) {
            Debug.Log(text);
        }

        private void LogLoadEnd() {
        }

        public void setup(MonoBehaviour belong)
        {
            _belong = belong;
        }

        /// <summary>
        /// Replaces the queues and the index without stopping coroutines or loaders already
        /// running; a loader finishing later calls onDoneOne, whose Remove finds nothing in the new
        /// list. The new index is empty, so ReadCacheHeader is needed to fill it from disk again.
        /// </summary>
        public void reset()
        {
            _reqList = new List<DataLoaderOne>();
            _nowSaveList = new List<DataLoaderOne>();
            _charaCache = null;
            _charaCache = new CharaFileCache();
        }

        /// <summary>
        /// Every URL is classified as CHARA, so all requests go through the character index.
        /// </summary>
        private FILE_TYPE GetFileType(string path)
        {
            return FILE_TYPE.CHARA;
        }

        /// <summary>
        /// キャッシュにファイルがあるか
        /// </summary>
        protected bool Exist(string loadFilePath, FILE_TYPE fileType, string fileName)
        {
            // Only CHARA files are indexed. The character id is taken from the server path, and a
            // hit also moves that character to the most-recently-used position.
            if (fileType == FILE_TYPE.CHARA)
            {
                string charaId = GameAssetMgr.GetCharaIdFromServerPath(loadFilePath);
                if (_charaCache.Exist(charaId, fileName))
                {
                    LogAddFile("Cache Hit : " + charaId + "   " + fileName);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ファイルのロード開始時にキャッシュ情報へ追加する
        /// </summary>
        protected void OnStartFileLoad(string loadFilePath, FILE_TYPE fileType, string fileName)
        {
            // Marked before the type check, so any started download makes the header count as
            // changed.
            _isCacheChg = true;
            if (fileType == FILE_TYPE.CHARA)
            {
                LogAddFile("OnStartFileLoad add : " + fileName);
                string charaId = GameAssetMgr.GetCharaIdFromServerPath(loadFilePath);
                _charaCache.AddData(charaId, fileName);
                // Adding can push the count to 501, which evicts the least recently used
                // character; its folder is deleted later by the save coroutine, not here.
                if (_charaCache.IsCacheMaxOver())
                {
                    string delCharaId = _charaCache.DeleteOneChara();
                    LogAddFile("OnStartFileLoad del: " + delCharaId);
                }
            }
        }

        /// <summary>
        /// ファイルの保存終了時
        /// </summary>
        protected void OnEndFileSave(string loadFilePath, FILE_TYPE fileType, string fileName)
        {
            if (fileType == FILE_TYPE.CHARA)
            {
                string charaId = GameAssetMgr.GetCharaIdFromServerPath(loadFilePath);
                _charaCache.OnEndFileSave(charaId, fileName);
            }
        }

        //セーブヘッダの。
        private void SaveCacheHeader() {
            // Nothing is written unless the index changed since the last scheduled save.
            if (_isCacheChg)
            {
                _isSaveCoroutineExecute = true;
                _isCacheChg = false;
                // A coroutine is started only when none is running; a running one sees
                // _isSaveCoroutineExecute and loops again.
                if (!_isSaveCoroutineAlive)
                {
                    _isSaveCoroutineAlive = true;
                    _belong.StartCoroutine(SaveCacheHeaderCoroutine());
                }
            }
        }

        /// <summary>
        /// キャッシュヘッダーの保存と、削除対象キャラのデータ削除
        /// </summary>
        private IEnumerator SaveCacheHeaderCoroutine()
        {
            LogAddFile("cache header save");
            LogLoadEnd();

            // Each pass writes a snapshot of the index and deletes the folders queued by then. If
            // SaveCacheHeader sets the flag again while a pass yields, one more pass runs.
            while (_isSaveCoroutineExecute)
            {
                _isSaveCoroutineExecute = false;

                string saveData = _charaCache.GetDataForSave();
                // Copied before ClearDeleteList because GetDeleteCharaList returns the live list,
                // which the clear would empty.
                List<string> delList = new List<string>(_charaCache.GetDeleteCharaList());
                _charaCache.ClearDeleteList();
                // The header is written before any folder is deleted, so if the process stops
                // mid-deletion the header already omits those characters.
                File.WriteAllText(GetCacheHeaderPath(), saveData);
                yield return null;

                if (delList.Count >= 0)
                {
                    bool isError = false;
                    string errorCharaIds = string.Empty;
                    string stackCall = string.Empty;
                    string exception = string.Empty;

                    for (int i = 0; i < delList.Count; i++)
                    {
                        string delCharaId = delList[i];
                        try
                        {
                            // Can throw for an id that is not numeric or a folder that cannot be
                            // removed. The catch keeps only the last exception's text and trace,
                            // but it collects every failing id.
                            DeleteOneCharaData(delCharaId);
                        }
                        catch (Exception e)
                        {
                            exception = e.GetType().ToString() + ":" + e.Message;
                            stackCall = e.StackTrace;
                            // A delete that failed counts as a reportable error, whether or not
                            // the folder is still there; the loop goes on with the next chara.
                            isError = true;
                            errorCharaIds = errorCharaIds + delCharaId + ":";
                        }

                        // Yields after the deletions at even indexes, that is after the first,
                        // third, fifth and so on, which spreads folder removal over frames.
                        if (i % 2 == 0)
                        {
                            yield return null;
                        }
                    }

                    // Only the first failing pass in the process is reported, with the whole
                    // deletion list and the failed ids attached.
                    if (isError && _isFirstError)
                    {
                        string delListStr = string.Empty;
                        for (int i = 0; i < delList.Count; i++)
                        {
                            delListStr = delListStr + delList[i] + ";";
                        }
                        string msg = "delList:" + delListStr + " errorCharaIds:" + errorCharaIds;
                        CrashReport.AddTyousaMsg(msg);
                        CrashReport.ReportLocalLogicalError(exception, stackCall);
                        _isFirstError = false;
                    }
                    yield return null;
                }
            }

            LogAddFile("cache header end");
            _isSaveCoroutineAlive = false;
        }

        #region キャッシュヘッダのロード
        /// <summary>
        /// True from ReadCacheHeader until the read coroutine finishes, whether it succeeds or not.
        /// </summary>
        private bool _isNowCacheRead = false;

        //利用開始
        public void ReadCacheHeader()
        {
            _isNowCacheRead = true;
            _belong.StartCoroutine(ReadCacheHeaderCoroutine());
        }     

        /// <summary>
        /// キャッシュヘッダーのセーブデータの読み込み
        /// </summary>
        /// <returns></returns>
        private IEnumerator ReadCacheHeaderCoroutine()
        {
            LogAddFile("read Cache Header");
            yield return null;

            string readStr = null;
            string filePath = GetCacheHeaderPath();
            // The loop runs three times and each read overwrites readStr, so the value used is
            // that of the third read; a one-second wait follows any empty read.
            if (File.Exists(filePath))
            {
                int cnt = 0;
                while (cnt < 3)
                {
                    cnt++;
                    readStr = TextUtil.LoadTextFile(filePath);
                    if (string.IsNullOrEmpty(readStr))
                    {
                        yield return new WaitForSeconds(1f);
                    }
                }
            }
            yield return null;

            //見つからなかったら_isNowCacheReadフラグだけ落とす。
            if (string.IsNullOrEmpty(readStr))
            {
                // A missing or empty header leaves the index as it is and only ends the read.
                Common.Log("Cache Read Error:" + filePath);
                _isNowCacheRead = false;
                yield break;
            }

            // Entries are appended after any already in the index; characters whose folder is gone
            // are dropped there.
            _charaCache.ReadSaveData(readStr);
            yield return null;

            _isNowCacheRead = false;
        }

        public bool IsEndReadCache()
        {
            return !_isNowCacheRead;
        }
        #endregion

        #region サーバー情報によるキャッシュ更新
        public void StartCacheUpdate(string serverCacheFile)
        {
            _isCacheUpdate = true;
            _belong.StartCoroutine(CacheUpdateCoroutine(serverCacheFile));
        }

        /// <summary>
        /// サーバーのキャラ更新日時より古いキャッシュを削除する
        /// </summary>
        private IEnumerator CacheUpdateCoroutine(string serverCacheFile)
        {
            LogAddFile("StartCacheUpdate start ");
            yield return null;

            List<string> delCharaList = new List<string>();
            List<string> charaIdList = _charaCache.GetCharaIdList();

            // With no server list, every cached character is treated as outdated.
            if (string.IsNullOrEmpty(serverCacheFile))
            {
                // Copies are taken because GetCharaIdList returns the live list, which DeleteChara
                // shrinks while delCharaList is walked.
                delCharaList = new List<string>(charaIdList);
            }
            else
            {
                Dictionary<string, string> charaTimeDict = new Dictionary<string, string>();
                try
                {
                    string[] lineSp = new string[] { "\n" };
                    // Each line is "id,time". A line without a comma throws on str[1] and ends
                    // parsing, keeping the entries read before it, and a repeated id keeps its
                    // last time.
                    string[] lines = serverCacheFile.Split(lineSp, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < lines.Length; i++)
                    {
                        string[] str = lines[i].Split(',');
                        charaTimeDict[str[0]] = str[1];
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("CacheUpdateCoroutine error:" + e.Message);
                }
                yield return null;

                // If nothing could be parsed, the whole cache is dropped, as with an empty server
                // list.
                if (charaTimeDict.Count == 0)
                {
                    delCharaList = new List<string>(charaIdList);
                }
                else
                {
                    string reportId = string.Empty;
                    try
                    {
                        for (int i = 0; i < charaIdList.Count; i++)
                        {
                            string charaId = charaIdList[i];
                            reportId = charaId;
                            // Both stamps are parsed as numbers. Cache dates are written as
                            // yyyyMMddHHmmss, whose digits run from year down to second, so a
                            // larger number is a later time. A character absent from the server
                            // list makes the lookup throw, which ends the scan; ids collected
                            // before it are still deleted.
                            long serverDate = long.Parse(charaTimeDict[charaId]);
                            long cacheDate = long.Parse(_charaCache.GetCharaCacheDate(charaId));
                            // Equal stamps keep the character; only a strictly newer server stamp
                            // deletes it.
                            if (serverDate > cacheDate)
                            {
                                delCharaList.Add(charaId);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        CrashReport.AddTyousaMsg("catched charaId:" + reportId);
                        CrashReport.ReportLocalLogicalError(e.GetType().ToString(), e.StackTrace);
                    }
                }
                yield return null;
            }

            if (delCharaList.Count != 0)
            {
                for (int i = 0; i < delCharaList.Count; i++)
                {
                    _charaCache.DeleteChara(delCharaList[i]);
                }

                // Flags are set here directly instead of through SaveCacheHeader, which does
                // nothing unless _isCacheChg is set. The coroutine both writes the header and
                // deletes the folders queued by DeleteChara.
                _isSaveCoroutineAlive = true;
                _isSaveCoroutineExecute = true;
                _belong.StartCoroutine(SaveCacheHeaderCoroutine());
                // Waits for the save to finish, so IsEndUpdateCache turns true only after the
                // folders have been handled.
                while (_isSaveCoroutineAlive)
                {
                    yield return null;
                }
            }

            _isCacheUpdate = false;
            _charaCache.selfCheck();
        }

        public bool IsEndUpdateCache()
        {
            return !_isCacheUpdate;
        }
        #endregion

        /// <summary>
        /// キャラ1体分のキャッシュフォルダを削除する
        /// </summary>
        private void DeleteOneCharaData(string delCharaId)
        {
            // A non-numeric id throws here. Characters that GameAssetMgr reports as installed keep
            // their folder even though they have left the index.
            int charaId = int.Parse(delCharaId);
            if (GameAssetMgr.IsCharaInstalled(charaId))
            {
                return;
            }
            string cacheDir = Common.GetDataCacheDirPath();
            string charaDir = GameAssetMgr.GetCharaCacheForder(delCharaId);
            string path = cacheDir + charaDir;
            Directory.Delete(path, true);
            LogAddFile("DeleteOneCharaData  : " + delCharaId);
        }

        /// <summary>
        /// キャラ1体分のキャッシュフォルダがあるか
        /// </summary>
        private static bool checkOneCharaDataExist(string charaIdStr)
        {
            int charaId = int.Parse(charaIdStr);
            string cacheDir = Common.GetDataCacheDirPath();
            string charaDir = GameAssetMgr.GetCharaCacheForder(charaIdStr);
            string path = cacheDir + charaDir;
            // ReadSaveData uses this to drop header entries whose folder is gone; a non-numeric id
            // throws from int.Parse above.
            return Directory.Exists(path);
        }

        /// <summary>
        /// @ret true:ロード完了 false:未完了
        /// </summary>
        /// <returns><c>true</c>, if load end was ised, <c>false</c> otherwise.</returns>
        public bool IsLoadEnd()
        {
            // Loading counts as finished only when nothing is queued, nothing is in progress and
            // no index change is waiting for a header save.
            if (_reqList.Count == 0 && _nowSaveList.Count == 0 && !_isCacheChg)
            {
                return true;
            }
            return false;
        }

        public int GetLoadingFileNum()
        {
            // Includes loaders that failed and wait for a retry, since they stay in _nowSaveList.
            return _reqList.Count + _nowSaveList.Count;
        }
        
        ///------------------------------------------------------------------
        /// リクエスト
        ///------------------------------------------------------------------
        public delegate void onEndCb( bool isSuccess, string url, object cbParam );

        /// <summary>
        /// ファイルのロードをリクエストする
        /// </summary>
        public void requestLoad(string path, ResFileWriterOne writer, object data, onEndCb onEndCbFunc)
        {
            LogAddFile("requestLoad:" + path);
            DataLoaderOne dataOne = new DataLoaderOne(this, _belong);
            dataOne.setup( path, writer, data, onEndCbFunc );

            _reqList.Add(dataOne);
            
            // Each request tries to start one load right away; if five are running, it waits for a
            // slot that onDoneOne frees.
            loadNext();
        }
        
        //ロード
        private void loadNext()
        {
            // With no save coroutine running, an empty queue with no running loads is the point
            // where the header save is scheduled.
            if (!_isSaveCoroutineAlive)
            {

                if (_reqList.Count == 0)
                {   
                    //ロードする待ちがない。
                    
                    if (_nowSaveList.Count == 0)
                    {   
                    //ロード中がなければ、キャッシュのセーブをする。
                        SaveCacheHeader();
                    }
                    else
                    {
                        //他の人のロードが完了するのを待つ。
                    }
                    return;
                }
            }
            else
            {
                if(_reqList.Count == 0)
                {
                    LogAddFile("reached here. is it correct?");
                    return;
                }
                else
                {
                    //コルーチンがキャッシュヘッダーの保存中だったので待つ。
                    LogAddFile("header save coroutine is working now. wait loading");
                    // A separate waiting coroutine is started for each request made during a save;
                    // each one starts at most one load when the save ends.
                    _belong.StartCoroutine(loadNextWait());
                    return;
                }                
            }

            //ロード中の数が一定で制限してるならこれ以上ロードしない
            if (_nowSaveList.Count >= WORK_FILE_LIMIT)
            {
                return;
            }

            loadNextOne();
        }

        private IEnumerator loadNextWait()
        {
            // Waits across frames until the header save ends.
            while( _isSaveCoroutineAlive == true )
            {
                yield return null;
            }

            //ロード中の数が一定で制限してるならこれ以上ロードしない
            if (_nowSaveList.Count >= WORK_FILE_LIMIT)
            {
                yield break;
            }

            loadNextOne();         
        }

        //ロードする待ちファイルの中から１個処理を分離して、ロードをはじめる。
        private void loadNextOne()
        {
            if (_reqList.Count > 0)
            {   //リクエストの最初の１つを引き抜く
                // The loader is moved to _nowSaveList before StartLoad because a cache hit calls
                // onDoneOne synchronously inside StartLoad and must find it there to remove it.
                // That call then runs loadNext, so a run of cache hits is handled recursively
                // within one call.
                DataLoaderOne oneData = _reqList[0];
                _reqList.Remove(oneData);

                //ロード中リストに追加する
                _nowSaveList.Add(oneData);

                //ロード開始
                oneData.StartLoad();
            }
        }

        //ロードが終わった
        internal void onDoneOne( DataLoaderOne oneData )
        {
            Common.Log2("CacheMgr load Success:" + oneData._url, 1);

            // Freeing the slot before loadNext lets the next queued request start; when both lists
            // are empty, loadNext schedules the header save.
            _nowSaveList.Remove(oneData);

            loadNext();
        }

        private void onFailedOne( DataLoaderOne oneData )
        {
            // Only logs; the loader stays in _nowSaveList until a retry completes through
            // onDoneOne.
            Common.Log2("CacheMgr load Failed:" + oneData._url, 1);
        }

        /// <summary>
        /// キャラ単位のキャッシュ情報（最近使った順に管理する）
        /// </summary>
        internal class CharaFileCache
        {
            /// <summary>
            /// When more than this many characters are indexed, OnStartFileLoad evicts the least
            /// recently used one, so after each add the count returns to at most 500.
            /// </summary>
            private const int MAX_CACHE_NUM = 500;

            /// <summary>
            /// Character ids ordered from most to least recently used. Each
            /// CharaCacheInfo._recentUseListIndex must equal its id's position here, which
            /// InsertChara, MoveCharaToHead and DeleteChara keep in step.
            /// </summary>
            private List<string> _recentUseList = new List<string>();
            private Dictionary<string, CharaCacheInfo> _charaCacheDict = new Dictionary<string, CharaCacheInfo>();
            /// <summary>
            /// Characters removed from the index whose folders the next header save will delete; an
            /// id re-added by AddData is taken back out.
            /// </summary>
            private List<string> _delCharaList = new List<string>();

            public CharaFileCache()
            {
            }

            internal void selfCheck()
            {
            }

            internal bool Exist(string charaId, string fileName)
            {
                if (!_charaCacheDict.ContainsKey(charaId))
                {
                    return false;
                }
                // A character present in the index becomes most recently used even if the file
                // then turns out to be missing.
                MoveCharaToHead(charaId);
                selfCheck();

                CharaCacheInfo info = _charaCacheDict[charaId];
                if (!info._fileList.ContainsKey(fileName))
                {
                    return false;
                }

                // ヘッダーから読み込んだものは実ファイルを確認する
                if (info._fileList[fileName] == 1)
                {
                    // Value 1 marks an entry read from the header file, so the file on disk is
                    // checked once and the entry set to 0; entries added this session are 0 and
                    // answered without a disk check.
                    if (!CharaFileExist(charaId, fileName))
                    {
                        Common.Log2("cache header error : file not exist " + fileName, 1);
                        return false;
                    }
                    info._fileList[fileName] = 0;
                }
                return true;
            }

            internal void AddData(string charaId, string fileName)
            {
                CharaCacheInfo info;
                if (!_charaCacheDict.ContainsKey(charaId))
                {
                    info = new CharaCacheInfo();
                    _charaCacheDict[charaId] = info;
                    info._fileList = new Dictionary<string, int>();
                    // The cache date is stamped only when the character is first added. Later
                    // files for the same character keep that date, which CacheUpdateCoroutine
                    // compares against the server time.
                    info._cacheDate = TimeManager.GetNowTime("yyyyMMddHHmmss");
                    InsertChara(charaId, info);
                }
                else
                {
                    info = _charaCacheDict[charaId];
                }
                // Value 0 means Exist needs no disk check; a file name already present is reset to
                // 0.
                info._fileList[fileName] = 0;

                // Cancels a pending folder deletion for a character that is being cached again.
                if (_delCharaList.Contains(charaId))
                {
                    _delCharaList.Remove(charaId);
                }
                selfCheck();
            }

            internal void OnEndFileSave(string charaId, string fileName)
            {
            }

            internal bool IsCacheMaxOver()
            {
                return _recentUseList.Count > MAX_CACHE_NUM;
            }

            /// <summary>
            /// 一番使われていないキャラを削除する
            /// </summary>
            internal string DeleteOneChara()
            {
                // The tail is the least recently used character. Removing the last element leaves
                // every other index unchanged, so no renumbering is needed; an empty list would
                // make the index -1 and throw.
                int lastIndex = _recentUseList.Count - 1;
                string charaId = _recentUseList[lastIndex];
                _recentUseList.RemoveAt(lastIndex);
                _charaCacheDict.Remove(charaId);
                _delCharaList.Add(charaId);
                selfCheck();
                return charaId;
            }

            internal List<string> GetDeleteCharaList()
            {
                return _delCharaList;
            }

            internal void ClearDeleteList()
            {
                _delCharaList.Clear();
            }

            private void InsertChara(string charaId, CharaCacheInfo info)
            {
                try
                {
                    // Every entry after position 0 shifts down by one, so all of them are
                    // renumbered. Each id in the list must have a dictionary entry, or the lookup
                    // throws and the state is logged before rethrowing.
                    info._recentUseListIndex = 0;
                    _recentUseList.Insert(0, charaId);
                    for (int i = 1; i < _recentUseList.Count; i++)
                    {
                        string id = _recentUseList[i];
                        _charaCacheDict[id]._recentUseListIndex = i;
                    }
                }
                catch (Exception)
                {
                    Debug.LogError(" InsertChara  Error ");
                    string recentStr = string.Empty;
                    for (int i = 0; i < _recentUseList.Count; i++)
                    {
                        recentStr = recentStr + _recentUseList[i] + ",";
                    }
                    string dictStr = string.Empty;
                    foreach (string key in _charaCacheDict.Keys)
                    {
                        dictStr = dictStr + key + ",";
                    }
                    Common.Log2(" _recentUseList : " + recentStr, 1);
                    Common.Log2(" _charaCacheDict : " + dictStr, 1);
                    throw;
                }
            }

            private void MoveCharaToHead(string charaId)
            {
                CharaCacheInfo info = _charaCacheDict[charaId];
                // For [A,B,C,D] with C at index 2: removal gives [A,B,D], insertion gives
                // [C,A,B,D], and only positions 1 to 2 (A and B) are renumbered, since D keeps
                // index 3.
                int oldIndex = info._recentUseListIndex;
                _recentUseList.RemoveAt(oldIndex);
                info._recentUseListIndex = 0;
                _recentUseList.Insert(0, charaId);
                for (int i = 1; i <= oldIndex; i++)
                {
                    string id = _recentUseList[i];
                    _charaCacheDict[id]._recentUseListIndex = i;
                }
            }

            internal void DeleteChara(string charaId)
            {
                if (_charaCacheDict.ContainsKey(charaId))
                {
                    // Entries after the removed one shift up by one, so only indexes from the
                    // removed position onward are renumbered.
                    int index = _charaCacheDict[charaId]._recentUseListIndex;
                    _recentUseList.RemoveAt(index);
                    _charaCacheDict.Remove(charaId);
                    for (int i = index; i < _recentUseList.Count; i++)
                    {
                        string id = _recentUseList[i];
                        _charaCacheDict[id]._recentUseListIndex = i;
                    }
                    _delCharaList.Add(charaId);
                }
            }

            internal List<string> GetCharaIdList()
            {
                // Returns the live list, not a copy; callers that delete while iterating copy it
                // first.
                return _recentUseList;
            }

            internal string GetCharaCacheDate(string charaId)
            {
                // The dictionary indexer throws KeyNotFoundException for an id that is not in the
                // index.
                return _charaCacheDict[charaId]._cacheDate;
            }

            /// <summary>
            /// 保存用の文字列を作る（キャラID、日付、ファイル名を改行区切り、キャラ毎に"*"区切り）
            /// </summary>
            internal string GetDataForSave()
            {
                // For character 12 with date stamp D and files a and b, the block is
                // "12\nD\na\nb\n*". One such block is written per character, in most-recently-used
                // order.
                StringBuilder sb = new StringBuilder();
                Dictionary<string, int> addedDict = new Dictionary<string, int>();
                for (int i = 0; i < _recentUseList.Count; i++)
                {
                    string charaId = _recentUseList[i];
                    // Skips an id listed twice, so each character is written once.
                    if (addedDict.ContainsKey(charaId))
                    {
                        continue;
                    }
                    addedDict.Add(charaId, 0);

                    CharaCacheInfo info = _charaCacheDict[charaId];
                    string cacheDate = info._cacheDate;
                    sb.Append(charaId);
                    sb.Append("\n");
                    sb.Append(cacheDate);
                    sb.Append("\n");
                    foreach (string fileName in info._fileList.Keys)
                    {
                        sb.Append(fileName);
                        sb.Append("\n");
                    }
                    sb.Append("*");
                }
                return sb.ToString();
            }

            internal void ReadSaveData(string saveData)
            {
                string[] charaSp = new string[] { "*" };
                string[] lineSp = new string[] { "\n" };
                // Empty entries are dropped, so a trailing "*" or blank lines add no block. Each
                // block needs at least an id line and a date line, or the index lookup throws.
                string[] charaBlocks = saveData.Split(charaSp, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < charaBlocks.Length; i++)
                {
                    string[] lines = charaBlocks[i].Split(lineSp, StringSplitOptions.RemoveEmptyEntries);
                    string charaId = lines[0];
                    string cacheDate = lines[1];

                    // Characters whose folder no longer exists are left out, and an id already in
                    // the index keeps its current entry.
                    if (!checkOneCharaDataExist(charaId))
                    {
                        continue;
                    }
                    if (_charaCacheDict.ContainsKey(charaId))
                    {
                        continue;
                    }

                    CharaCacheInfo info = new CharaCacheInfo();
                    // Blocks are appended in file order, which GetDataForSave wrote most recent
                    // first, so the saved order is restored and the index equals the position at
                    // append.
                    info._recentUseListIndex = _recentUseList.Count;
                    info._cacheDate = cacheDate;
                    info._fileList = new Dictionary<string, int>();
                    for (int j = 2; j < lines.Length; j++)
                    {
                        // Marked 1 so that Exist checks the real file on first use.
                        info._fileList[lines[j]] = 1;
                    }
                    _recentUseList.Add(charaId);
                    _charaCacheDict[charaId] = info;
                }
            }

            internal static bool CharaFileExist(string charaId, string fileName)
            {
                string name = fileName;
                // Names containing chara_voice1 are checked without their last underscore suffix:
                // chara_voice1_2 is looked for as chara_voice1.
                if (name.IndexOf("chara_voice1") != -1)
                {
                    int index = name.LastIndexOf("_");
                    name = name.Substring(0, index);
                }
                string path = Common.GetDataCacheDirPath() + "chara/" + charaId + "/" + name;
                if (!File.Exists(path))
                {
                    return false;
                }
                return true;
            }

            private class CharaCacheInfo
            {
                public int _recentUseListIndex;
                public string _cacheDate;
                /// <summary>
                /// Maps each file name to its check state: 1 means read from the header and not yet
                /// verified on disk, 0 means added this session or already verified.
                /// </summary>
                public Dictionary<string, int> _fileList;

                public CharaCacheInfo()
                {
                }
            }
        }
    }
}
