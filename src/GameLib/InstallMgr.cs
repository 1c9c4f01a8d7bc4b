/*
 * Brings the local game data up to date with the server's file list and records what is installed
 * in an encrypted "path,hash" list on disk. StartInstall runs tmp_load_func_step10. That coroutine
 * fetches the install settings, loads the previous list and, when needed, a fresh file_list.txt,
 * checks for missing files, and compares MD5 hashes of the two lists. If anything differs,
 * tmp_load_func_step20 dispatches the changed entries to plain HTTP downloads or GameAssetMgr
 * cache loaders, with at most WORK_FILE_LIMIT jobs running at once. Finished entries are appended
 * to _install_file and saved as progress, and the full new list replaces it at the end. The state
 * moves from NONE to INSTALL to INSTALL_CMP, and public counters and flags expose progress to the
 * UI.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;    
using System.Security.Cryptography;

namespace GameLib
{

    /// <summary>
    /// A MonoBehaviour singleton, so it can run the install coroutines itself and be handed to
    /// HttpSimple as the host object.
    /// </summary>
    class InstallMgr : SingletonMonoBehaviour2<InstallMgr>
    {
        /// <summary>
        /// NONE is the state before a run or after onLoadReset. INSTALL lasts while the coroutines
        /// run, and INSTALL_CMP is set only by onCmpLoad.
        /// </summary>
        protected enum STATE
        {
            NONE = 0,
            INSTALL,
            INSTALL_CMP,
        }

        /// <summary>
        /// StartInstall checks this to refuse a second run; it only proceeds from NONE.
        /// </summary>
        protected STATE _state;
        /// <summary>
        /// Stays -1 until StartInstall sets it to 0; GetCmpFileNum reports it.
        /// </summary>
        protected int _file_num = -1;
        protected int _file_max = -1;
        /// <summary>
        /// Number of plain HTTP downloads in flight, counted from RequestDownloadFile until the
        /// write finishes or the request fails. GetWorkingFileCount adds it to the cache managers'
        /// counts for throttling.
        /// </summary>
        protected int _working_file_cnt;
        /// <summary>
        /// Path-to-hash map parsed from the previously saved list. The existence check replaces the
        /// map with a copy in which missing files have an empty hash, so step20 sees them as
        /// changed.
        /// </summary>
        protected Dictionary<string, string> _old_file_list_data = new Dictionary<string, string>();

        /// <summary>
        /// Path-to-hash map of the list being installed, either the server's file_list.txt or the
        /// old list reused. Every UpdateFileList call in this class takes its hash from here.
        /// </summary>
        protected Dictionary<string, string> _file_list_data = new Dictionary<string, string>();

        const float TIMEOUT = 60.0f;
        /// <summary>
        /// With 0, the check retryNum &gt;= RETRY_NUM is true on the first failure (0 &gt;= 0), so
        /// every failed round shows the error panel instead of silently retrying.
        /// </summary>
        const int RETRY_NUM = 0;
        /// <summary>
        /// Groups this installer's GameAssetMgr loads, so the pending count and the completion can
        /// be queried for them alone.
        /// </summary>
        const string CACHE_LOAD_KEY = "CACHE_LOAD_KEY";
        /// <summary>
        /// When HTTP plus cache jobs reach 5, the dispatch loop pauses until the total drops below
        /// 5.
        /// </summary>
        const int WORK_FILE_LIMIT = 5;

        protected int _data_ver;
        protected string _data_cache_val;
        protected string _file_list_cache_val;
        /// <summary>
        /// Appended as the "insv" query value to each plain file download URL.
        /// </summary>
        string _install_val;
        string _adv_file_cache_val;
        const string INSTALL_CHECK_FILE_NAME = "install_check_file";
        const string INSTALL_FILE_NAME = "install_file_list";
        /// <summary>
        /// Accumulates "path,hash\n" lines for entries that are finished or unchanged. Step20 saves
        /// it as progress, so an interrupted run keeps the entries already done; step10 later
        /// overwrites it with the full list text.
        /// </summary>
        string _install_file = String.Empty;

        /// <summary>
        /// Number of entries step20 queued for fetching, counting both HTTP downloads and cache
        /// jobs.
        /// </summary>
        int _downLoadFileNum;
        /// <summary>
        /// Incremented only when a plain HTTP download has been written to disk.
        /// </summary>
        int _loadCmpFileNum;
        /// <summary>
        /// Failed or timed-out plain downloads in the current round; it is reset to 0 after each
        /// retry round.
        /// </summary>
        int _loadCmpErrorFileNum;
        /// <summary>
        /// True when the uniform directory for the current draw mode is missing, or a listed file
        /// in it is absent. Step20 then re-fetches uniform entries even when their hashes are
        /// unchanged.
        /// </summary>
        bool _drawLoadFlg;
        /// <summary>
        /// Cache jobs started by step20, each EC# or C# entry adding one.
        /// </summary>
        int _cacheLoadFileNum;

        public int GetDownloadFileNum { get { return _downLoadFileNum; } }
        public int GetEndDownLoadFileNum { get { return _loadCmpFileNum; } }
        /// <summary>
        /// Started cache jobs minus those still pending under CACHE_LOAD_KEY. For example, 10
        /// started with 3 left gives 7 finished.
        /// </summary>
        public int GetEndCacheFileNum { get { return _cacheLoadFileNum - GameAssetMgr.GetInstance().GetLeftCacheNum( CACHE_LOAD_KEY ); } }

        /// <summary>
        /// Set true by StartInstall and false once step20 has built its download list. FirstStepEnd
        /// becomes true just before downloading starts, or on completion; SecondStepEnd is set only
        /// by onCmpLoad.
        /// </summary>
        public bool IsInstallFirstStep { get; set; }
        public bool IsErrorUserWait { get; set; }
        public bool IsInstallFirstStepEnd { get; set; }
        public bool IsInstallSecondStepEnd { get; set; }

        public int GetDataVer()
        {
            return _data_ver;
        }

        public string GetCacheVal()
        {
            return _data_cache_val;
        }

        /// <summary>
        /// Static so IsWeb_Ver500 can be asked without the instance. It is set from the
        /// "is_web_ver500" reply field, and any value above 0 counts as true.
        /// </summary>
        static int _is_web_ver_500 = 0;

        public static bool IsWeb_Ver500()
        {
            if (_is_web_ver_500 > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Callable once per run: in INSTALL or INSTALL_CMP it returns at once, and only
        /// onLoadReset or onLoadErrorEnd return the state to NONE.
        /// </summary>
        public void StartInstall()
        {
            if (_state != STATE.NONE)
            {
                return;
            }

            // With both the install and the cache install switches off, the run is marked complete
            // without touching the network or disk.
            if (!Common.ENABLE_INSTALL && !Common.INSTALL_TYPE_CACHE)
            {
                onCmpLoad();
                return;
            }

            // The state and flags are set before the coroutine starts, so UI polling in the same
            // frame already sees the install as running.
            _state = STATE.INSTALL;

            _file_num = 0;

            IsErrorUserWait = false;
            IsInstallFirstStep = true;
            IsInstallFirstStepEnd = false;
            IsInstallSecondStepEnd = false;

            // The coroutine runs on this MonoBehaviour, so it stops if the object is destroyed or
            // disabled.
            StartCoroutine( tmp_load_func_step10() );
        }

        /// <summary>
        /// True both while installing and after completion; use IsEndInstall to tell the two apart.
        /// </summary>
        public bool IsInstallStart()
        {
            if (_state != STATE.NONE)
            {
                return true;
            }
            return false;
        }

        public bool IsEndInstall()
        {
            if (_state == STATE.INSTALL_CMP)
            {
                return true;
            }

            return false;
        }

        bool _isInstallError;
        public bool IsInstallError()
        {
            return _isInstallError;
        }

        public int GetFileMax()
        {
            return _file_max;
        }

        public int GetCmpFileNum()
        {
            return _file_num;
        }

        /// <summary>
        /// Parses text of "path,hash" lines into fileMap, overwriting any existing key, so a later
        /// duplicate wins. For example, "bgm/a,123\nse/b,456\n" adds two entries and skips the
        /// empty last line.
        /// </summary>
        protected static void PaseAddFileListData(Dictionary<string, string> fileMap, string data_str)
        {
            // Splits on '\n' only, so a line ending in "\r" keeps the '\r' as part of its hash
            // value.
            string[] lines = data_str.Split('\n');

            for (int i = 0; i < lines.Length; ++i)
            {
                string[] datas = lines[i].Split(',');

                // Lines with fewer than two comma fields, such as blank lines, are ignored; fields
                // after the second are dropped.
                if (datas.Length < 2)
                {
                    continue;
                }

                fileMap[datas[0]] = datas[1];
            }
        }

        
        private Dictionary<string, string> GetFileListData()
        {
            return _file_list_data;
        }
        
        //　インストールファイル、ダウンロード処理
        private IEnumerator tmp_load_func_step10()
        {
            // Marker file for an unfinished first install. It is created before downloading on a
            // first install and deleted after a successful run. If it still exists next time, the
            // run counts as a first install again, so C# entries are included.
            string installCheckFilePath = Common.GetLocalFilePath(INSTALL_CHECK_FILE_NAME);

            //ダウンロード・キャッシュ保存のタイムアウト
            int timeout_data = 30;
            //インストール・キャッシュ保存のタイムアウト
            int timeout_install = 60;

            //データバージョンを取得する
            bool is_http2_cmp = false;
            // Install settings request. Both callbacks set is_http2_cmp, so the wait loop below
            // also ends on failure. The fields then keep their earlier values, and the two
            // timeouts stay at 30 and 60.
            HttpRequest2 http2 = new HttpRequest2();
            http2.Startup();
            http2.Url = Common.GetWebServerURL( "web/install/get_install_info_data.php" );
            http2.Field["ui"] = UserData.GetUserId().ToString();
            http2.Field["uu"] = UserData.GetUUId();
            http2.ChkTokenFlg = false;

            // Outside the "downloading" scene, the request is allowed to show its own error panel.
            bool error_panel = ( Application.loadedLevelName == "downloading" ) ? false : true;
            http2.SetLodingPanel( error_panel, true, true );

            // Callbacks are attached after the connection call; both the done and the fail
            // callback only take effect through is_http2_cmp, which the loop below polls.
            http2.ConnectionWithRequest();
            http2.SetCallBack(
                    //OnFail
                    (HttpRequest2 h) =>
                    {
                        is_http2_cmp = true;
                    },
                    //OnDone
                    (HttpRequest2 h) =>
                    {
                        Dictionary<string, object> return_data = h.GetReturnData();

                        // Missing fields fall back to the string defaults. int.Parse throws if the
                        // server sends a non-numeric value, and then is_http2_cmp is never set
                        // from this callback.
                        _data_ver       = int.Parse( Common.GetDictionaryVal( return_data, "data_ver",       "1" ).ToString() );
                        _data_cache_val = Common.GetDictionaryVal( return_data, "cache_val",                 "1" ).ToString();
                        _file_list_cache_val = Common.GetDictionaryVal( return_data, "file_list_cache_val",  "1" ).ToString();
                        _install_val    = Common.GetDictionaryVal( return_data, "install_val",               "1" ).ToString();
                        _adv_file_cache_val = Common.GetDictionaryVal(return_data, "adv_file_cache_val", "0").ToString();
                        // Written to the static field, so IsWeb_Ver500 reflects the last reply for
                        // the whole process.
                        _is_web_ver_500 = int.Parse(Common.GetDictionaryVal(return_data, "is_web_ver500", "0").ToString());
                        int charaUpdateListVal = int.Parse(Common.GetDictionaryVal(return_data, "chara_update_list_val", "1").ToString());
                        // Any non-zero number becomes true; for example "2" turns on crash-report
                        // server responses.
                        bool enableReportResponse = int.Parse(Common.GetDictionaryVal(return_data, "enable_report_response", "0").ToString()) != 0 ? true : false;
                        bool forceFileListUpdate = int.Parse(Common.GetDictionaryVal(return_data, "force_file_list_update", "0").ToString()) != 0 ? true : false;
                        CrashReport.SetIsSendServerResponse(enableReportResponse);

                        //インストール・キャッシュ保存のタイムアウト
                        timeout_install = int.Parse( Common.GetDictionaryVal( return_data, "inst_dl_timeout", "-1" ).ToString() );
                        //ダウンロード・キャッシュ保存のタイムアウト
                        timeout_data    = int.Parse( Common.GetDictionaryVal( return_data, "data_dl_timeout", "-1" ).ToString() );
                        // Without a "data_dl_timeout" field this becomes -1, because the default
                        // here is "-1", not the local 30.
                        Common.DataDownloadTimeOut = timeout_data;
                        
                        // -1 means the reply had no control number, and the force-reinstall check
                        // is skipped.
                        int installCtrlNo = int.Parse(Common.GetDictionaryVal(return_data, "install_ctrl_no", "-1").ToString());

                        Common.DATA_CACHE_NO = _data_cache_val;
                        Common.ADV_FILE_CACHE_NO = _adv_file_cache_val;

                        FileListNoFile fileListNoFile = FileListNoFile.GetInstance();
                        if( installCtrlNo != -1 ){
                            fileListNoFile.SetInstallCtrlNo(installCtrlNo);
                            
                            // For a forced reinstall, the saved list is deleted. The later
                            // File.Exists check then fails, so the run is treated as a first
                            // install against an empty old list.
                            if (fileListNoFile.IsForceReinstall)
                            {
                                //強制インストールフラグが立っている場合はインストールファイルを削除し
                                //リストを強制的にさらう
                                string installFilePath = Common.GetLocalFilePath(INSTALL_FILE_NAME);
                                // File.Delete does nothing when the file is already absent, so
                                // this is harmless if no list was ever saved.
                                File.Delete(installFilePath);
                                fileListNoFile.SetForceFileUpdate();
                                fileListNoFile.Save();
                                FileListNoFile.Release();
                                // Save, Release and GetInstance replace the singleton with a new
                                // instance after the forced-update state is saved; the calls below
                                // act on that new instance.
                                fileListNoFile = FileListNoFile.GetInstance();
                            }
                        }
                        // Stamps the check time and the server's list numbers before step10 reads
                        // IsUpdateFileList and the related flags from the same singleton.
                        fileListNoFile.SetCheckDateInstallFile(TimeManager.GetNowDateTime());
                        fileListNoFile.SetFileListNo(int.Parse(_file_list_cache_val));
                        fileListNoFile.SetCharaCacheListNo(charaUpdateListVal);
                        fileListNoFile.CountBootNum();

                        // Stored on HttpRequest2 for later requests to use.
                        string serverVer = Common.GetDictionaryVal(return_data, "server_ver", "1" ).ToString();
                        HttpRequest2.ServerVersion = serverVer;

                        is_http2_cmp = true;
                    }
                );

            // Yields one frame per check until either callback has fired.
            while( is_http2_cmp != true )
            {
                yield return null;
            }

            // Makes sure the install root exists before any existence checks or file writers use
            // it.
            Directory.CreateDirectory(Common.GetInstallDirPath());

            // All three decisions come from the FileListNoFile state written by the callback
            // above.
            FileListNoFile fileListNoFile2 = FileListNoFile.GetInstance();
            bool isUpdateFileList = fileListNoFile2.IsUpdateFileList;
            bool isCheckInstallFileExist = fileListNoFile2.IsCheckInstallFileExist;
            bool isInstallNotEnd = fileListNoFile2.IsInstallNotEnd;

            //前回のインストール中に停止していたら0900チェックを無視して強制アップデート
            if (isInstallNotEnd)
            {
                // IsInstallNotEnd is saved as true before step20 and cleared after it. If it is
                // still true, the previous run stopped midway, so the list is fetched again
                // whatever the update check said.
                isUpdateFileList = true;
            }
            else
            {
                // Nothing new on the server and no existence check requested, so the install ends
                // here without reading the local list.
                if (isUpdateFileList == false && isCheckInstallFileExist == false)
                {
                    Common.Log2("fileListNoFile2.IsUpdateFileList:false  dont make file_list update");
                    fileListNoFile2.Save();
                    FileListNoFile.Release();
                    onCmpLoad();
                    yield break;
                }
            }

            // isFirstInstall decides in step20 whether C# entries are installed at all.
            bool isFirstInstall = false;
            string oldFileText = string.Empty;
            string fileHash1 = string.Empty;

            string filePath = Common.GetLocalFilePath(INSTALL_FILE_NAME);


            // A saved list exists. It is read up to 3 times, 1 second apart, because
            // ReadLocalInstallFile returns null on a load error. After three empty reads,
            // oldFileText and fileHash1 stay empty, and the hash comparison later differs.
            if (File.Exists(filePath) == true)
            {
                // The list exists, but the first-install marker shows the earlier first install
                // did not finish.
                if (File.Exists(installCheckFilePath))
                {
                    isFirstInstall = true;
                }
                int cnt = 0;
                while (cnt < 3)
                {
                    cnt++;
                    oldFileText = ReadLocalInstallFile();

                    if (string.IsNullOrEmpty(oldFileText))
                    {
                        yield return new WaitForSeconds(1.0f);
                        continue;
                    }
                    fileHash1 = create_hash_from_str(oldFileText);
                    break;
                }
            }
            else
            {
                // No saved list at all, as on a new device or after a forced reinstall, so every
                // C# entry is also installed.
                isFirstInstall = true;
            }

            // Counts quiet retries for the file-list download. With RETRY_NUM at 0, each failure
            // goes straight to the error panel.
            int retryNum = 0;
            string FileListText = string.Empty;
            // Loops until file_list.txt downloads. After an error panel is dismissed, the request
            // is simply sent again.
            if (isUpdateFileList)
            {
                while (true)
                {
                    // The cache query value changes with the server's list number, so a new number
                    // yields a different URL.
                    string url = Common.GetTargetDataServerURL("file_list.txt");
                    url = Common.AddURLGetQuery(url, "cache=" + _file_list_cache_val);
                    bool isError = false;
                    HttpSimple http = new HttpSimple(this, url);
                    http.LoadingPanel = false;
                    // Uses the server's inst_dl_timeout, or -1 when the reply lacked it, or 60
                    // when the settings request failed.
                    http.Timeout = timeout_install;
                    http.OnFail = (WWW www) =>
                    {
                        Common.Log2("InstallMgr1 エラーがありました:" + www.url + ":" + www.error);
                        isError = true;
                    };
                    http.OnTimeOut = () =>
                    {
                        Common.Log2("InstallMgr1 タイムアウトエラーがありました:");
                        isError = true;
                    };
                    http.Request();

                    while (http.IsCmp() == false)
                    {
                        yield return null;
                    }

                    if (isError)
                    {
                        // The error panel's close action clears isErrorWait; until then the
                        // coroutine yields every frame.
                        if (retryNum >= RETRY_NUM)
                        {
                            bool isErrorWait = true;

                            GameMgr game_mgr = GameMgr.GetInstance();
                            ErrorPanelCtrl.GetInstance().StartErrorPanel(new Action(() =>
                                {
                                    isErrorWait = false;
                                }),
                                null);

                            while (isErrorWait == true)
                            {
                                yield return null;
                            }
                            // Resetting after the panel means the next failure shows the panel
                            // again.
                            retryNum = 0;
                        }
                        else
                        {
                            retryNum++;
                            yield return new WaitForSeconds(1.0f);
                        }
                    }
                    else
                    {
                        // The response text is kept as the new list and hashed below.
                        FileListText = http.getWWW().text;
                        http.Dispose();
                        break;
                    }
                }
            }
            else
            {
                // The old list is reused as the new one, so the two hashes match. Only the
                // missing-file or uniform checks can then start an install.
                Common.Log2("fileListNoFile2.IsUpdateFileList:false  but check install files");
                //更新がなかったら前回のをそのまま使用(ファイルが足りない場合は全ファイルチェックへ)
                FileListText = oldFileText;
            }


            //ハッシュを見て、変化がないことをチェック
            string fileHash2 = create_hash_from_str(FileListText);

            // The old map stays empty when no readable old list exists, so every entry in the new
            // list looks new to step20.
            if (string.IsNullOrEmpty(oldFileText) == false)
            {
                PaseAddFileListData(_old_file_list_data, oldFileText);
            }

            // Set when any listed file is missing on disk; this forces step20 even when the list
            // hashes are equal.
            bool isForceInstall = false;
            // ファイルリストに入ったファイルがあるかをチェック
            if (isCheckInstallFileExist)
            {
                // Checks each old entry's file on disk. A missing file gets an empty hash, so its
                // real hash no longer matches in step20 and it is downloaded again.
                Common.Log2("-------- Install File Check ------------");
                int reInstallNum = 0;
                int cnt = 0;
                //_old_file_list_dataのすべてのKeyを取得
                Dictionary<string, string>.KeyCollection oldFileNameList = _old_file_list_data.Keys;
                // A separate dictionary is built so the one whose keys are being enumerated is not
                // modified during the loop.
                Dictionary<string, string> tmpFileListData = new Dictionary<string, string>();

                //取得したDictionaryKeyforeach
                foreach (string installFileName in oldFileNameList)
                {
                    //共通ファイルは存在確認不要
                    if (installFileName.IndexOf("C#") != -1)
                    {
                        // Any name containing "C#", which includes EC# entries, is kept without a
                        // disk check.
                        tmpFileListData[installFileName] = _old_file_list_data[installFileName];
                        continue;
                    }

                    //サーバ側からのクリア指示イベントは行わずこの時点で更新する
                    if (installFileName.IndexOf("EC#clear") != -1)
                    {
                        // Keeps the clear entry's hash; step20 compares it against the new list to
                        // decide whether the event cache is cleared.
                        tmpFileListData[installFileName] = _old_file_list_data[installFileName];
                        continue;
                    }

                    // ファイルパス取得
                    string checkFileName = GetInstalledFileName(installFileName);


                    // The list path is converted to its on-disk name first. Audio entries gain the
                    // platform extension, and voice entries map to their voice file path.
                    string installFilePath = Common.GetLocalInstallFilePath(checkFileName);

                    // Example: if "bgm/title" lacks its audio file, its hash becomes "", differs
                    // from the new hash, and the file is queued again.
                    if (!File.Exists(installFilePath))
                    {
                        isForceInstall = true;
                        tmpFileListData[installFileName] = string.Empty;
                        reInstallNum++;
                    }
                    else
                    {
                        tmpFileListData[installFileName] = _old_file_list_data[installFileName];
                    }

                    // Forループのたびに存在確認処理は行いフレームが重くなりイベントで遅延が発生してしまう
                    // ファイル処理はなるべく小分けにが原則なのでてこでも同じ
                    // ファイル数もfile_list内を覗くと正直多く無さそうなので20件ずつ処理させてみるかね

                    cnt++;
                    // Yields a frame after every 20 entries checked; C# entries are not counted.
                    // So 100 checked entries cost 5 extra frames.
                    if (cnt % 20 == 0)
                    {
                        yield return 0;
                    }
                }

                // From here on the old map reflects the disk, with missing files blanked.
                _old_file_list_data = tmpFileListData;
                Common.Log2("-------- Install File Check End ------------" + " reinstall:" + reInstallNum);
            }


            // Must run before the uniform check and step20, which both read _file_list_data.
            PaseAddFileListData(_file_list_data, FileListText);

            string drawDirName = string.Empty;
            // Uniform files live under data/uniform or data/uniform_light, not under the install
            // directory.
            string dataFilePath = Common.GetLocalFilePath("data");
            _drawLoadFlg = false;

            // The local light-draw setting chooses which uniform folder must be complete.
            bool light_draw_flg = GameMgr.GetInstance().Loacl_data._league_light_draw_mode;
            if (light_draw_flg == false)
            {
                drawDirName = "uniform";
            }
            else
            {
                drawDirName = "uniform_light";
            }

            // Only entries whose first segment is exactly the chosen folder are checked, using
            // their second path segment as the file name under that folder.
            string uniformPath = dataFilePath + "/" + drawDirName;
            if (Directory.Exists(uniformPath) == false)
            {
                _drawLoadFlg = true;
            }
            else
            {
                // Stops at the first listed uniform file that is absent on disk.
                foreach (string key in _file_list_data.Keys)
                {
                    string url = key;
                    string[] pathStrings = url.Split('/');
                    // Only the second path segment is checked. An entry with a single segment
                    // would make pathStrings[1] throw, but such an entry can only reach this point
                    // when its first segment equals the folder name.
                    if ((pathStrings[0] == drawDirName) && File.Exists(uniformPath + "/" + pathStrings[1]) == false)
                    {
                        _drawLoadFlg = true;
                        break;
                    }
                }
            }

            //前回と今回のファイルリストが同じだったら
            //ファイルが足りなかったら強制インストールファイルへ
            if ((isForceInstall == false) && (_drawLoadFlg == false) && (fileHash1 == fileHash2))
            {
                // Same list, no missing files and a complete uniform folder, so the install
                // finishes without downloading.
                fileListNoFile2.Save();
                FileListNoFile.Release();		// 管理終了
                onCmpLoad();
                yield break;
            }

            // Waits one frame before switching to the download phase.
            yield return null;

            // Downloads in step20 read Common.DataDownloadTimeOut, so they use the install timeout
            // until it is restored after the run.
            Common.DataDownloadTimeOut = timeout_install;
            // Lets the UI switch to download progress before step20 runs.
            IsInstallFirstStepEnd = true;

            // インストール状態のオーバーライトキャンセル用のフラグ
            if (isFirstInstall)
            {
                // The marker is written only on a first install; it makes a crash before
                // completion count as a first install again.
                if (File.Exists(installCheckFilePath) == false)
                {
                    TextUtil.SaveTextFile(installCheckFilePath, string.Empty);
                }
            }

            // インストール中断検出フラグを立てる
            fileListNoFile2.IsInstallNotEnd = true;
            // Saved before downloading, so a crash during step20 leaves the flag set for the next
            // launch.
            fileListNoFile2.Save();

            // Waits for every download round and every cache load under CACHE_LOAD_KEY to finish.
            yield return StartCoroutine( tmp_load_func_step20( isFirstInstall ) );


            // インストール中断検出フラグを降ろす
            fileListNoFile2.IsInstallNotEnd = false;
            // Reached only when step20 completes, which needs all plain downloads to succeed and
            // the cache loads to end.
            fileListNoFile2.Save();
            FileListNoFile.Release();		// 管理終了

            // Replaces the progress list from step20 with the full new list text, so the saved
            // list matches the server list exactly.
            SaveFileList(FileListText);

            //インストール完了　フラグを削除するよ
            if (File.Exists(installCheckFilePath))
            {
                // A successful run removes the first-install marker, so the next run is not
                // treated as a first install.
                File.Delete(installCheckFilePath);
            }

            yield return null;

            // Sets INSTALL_CMP and both step flags; IsEndInstall becomes true from here.
            onCmpLoad();

            Common.Log2("OK!!!!!!!!!!!!!!!!!!!!!!!!!!");
            // Restores the normal data timeout for downloads after the install.
            Common.DataDownloadTimeOut = timeout_data;

            yield return null;
        }


        //　インストールファイル、ダウンロード処理
        private IEnumerator tmp_load_func_step20( bool isFirstInstall )
        {
            // Builds the download list by comparing each new entry with the old map. Unchanged
            // entries, and uniform entries for the other draw mode, are recorded in _install_file
            // at once instead of being fetched.
            Dictionary<string, string> file_map = GetFileListData();
            List<string> download_file_list = new List<string>();

            // Becomes true once a changed EC#clear entry has been seen. From then on, unchanged
            // EC# entries enumerated later are fetched again, because the clear deletes the event
            // cache folder.
            bool event_cache_clear = false;

            bool light_draw_flg = GameMgr.GetInstance().Loacl_data._league_light_draw_mode;

            // Names need at least 2 characters for the C# test, and 3 when the EC# test runs, or
            // Substring throws.
            foreach (string key in file_map.Keys)
            {
                string file_name = key;
                string[] pathStrings = file_name.Split('/');

                string file_hash = file_map[key];

                // 最初のインストール
                if (isFirstInstall == false && file_name.Substring( 0, 2 ) == "C#" )
                {
                    // Without a first install, C# entries are skipped entirely and not written
                    // into _install_file either.
                    continue;
                }

                // Entries missing from the old map, or with a blank hash from the disk check, fall
                // through and are fetched.
                if (_old_file_list_data.ContainsKey(key))
                {
                    // Entries the disk check found missing have an empty hash here, so the
                    // equality test below fails.
                    string old_file_hash = _old_file_list_data[key];

                    // 同じファイルがあった場合、hashをチェックして同じなら無視
                    if (file_hash == old_file_hash)
                    {
                        // The event cache is being cleared, so this unchanged EC# file must be
                        // fetched again to refill it.
                        if( file_name.Substring( 0, 3 ) == "EC#" && event_cache_clear == true )
                        {
                            download_file_list.Add(file_name);
                            continue;
                        }

                        // A missing uniform file refetches both uniform folders' unchanged
                        // entries. The mode check below then records the other folder's entries
                        // without downloading them.
                        if (_drawLoadFlg && (pathStrings[0] == "uniform" || pathStrings[0] == "uniform_light")){
                            // 作ります。
                        }else{
                            // Unchanged: copy the line into the progress list so the saved list
                            // still names this file.
                            UpdateFileList(file_name, file_hash);
                            continue;
                        }
                    }

                    // ロードイベントフラグ
                    if (file_name == "EC#clear")
                    {
                        // Set only when EC#clear was already in the old list with a different
                        // hash; a clear entry that appears for the first time does not set it.
                        event_cache_clear = true;
                    }
                }

                // Only the uniform folder for the current draw mode is downloaded; the other
                // mode's entries are recorded as done without fetching.
                if (light_draw_flg)
                {
                    if (pathStrings[0] == "uniform")
                    {
                        UpdateFileList(file_name, file_hash);
                        continue;
                    }
                }
                else
                {
                    if (pathStrings[0] == "uniform_light")
                    {
                        UpdateFileList(file_name, file_hash);
                        continue;
                    }
                }

                // Reached by new entries, changed entries, C# entries on a first install, and
                // uniform entries forced by _drawLoadFlg.
                download_file_list.Add(file_name);
            }

            // ここでダウンロードファイル数
            _downLoadFileNum = download_file_list.Count;

            // The download list is final, so the UI leaves its first step.
            IsInstallFirstStep = false;

            // Counts quiet retries of failed rounds. With RETRY_NUM at 0, every failed round shows
            // the error panel.
            int retryNum = 0;

            // One pass per round: dispatch everything, wait for it, then retry only the failures.
            while (true)
            {

                //１ダウンロードできなかったファイルのリスト
                List<string> error_file_list = new List<string>();

                // ダウンロード
                //list内のファイルをがっつりダウンロードしていくループ
                //１ファイルがダウンロードし終わるたびにダウンロード数を減らしている
                List<string> loop_download_file_list = new List<string>(download_file_list);
                // Iterates a copy because RemoveFileList and the HTTP callbacks change
                // download_file_list during the loop.
                foreach (string target_file in loop_download_file_list)
                {
                    //イベント用キャッシュファイルなのでイベントマネージャに渡す
                    if (target_file.Substring(0, 3) == "EC#")
                    {
                        // Everything after "EC#" is split on '/', and the first piece picks the
                        // handler.
                        List<string> cache_path = Common.SplitText( target_file.Substring(3), "/");

                        // イベントキャッシュクリアファイル処理
                        if (cache_path[0] == "clear")
                        {
                            // Cache entries are removed from the list when started and never enter
                            // error_file_list, so a failed cache load is not retried by these
                            // rounds.
                            RemoveFileList(download_file_list, target_file);
                            _cacheLoadFileNum++;
                            // Resets the event cache manager and deletes the event cache folder,
                            // then records the clear entry as done.
                            EventCacheMgr.GetInstance().reset();
                            GameMgr.TargetDelete(Common.GetDataEventCacheDirPath(), false);
                            UpdateFileList(target_file, _file_list_data[target_file]);
                        }
                        else
                        // キャラ立ち絵キャッシュファイル
                        if( cache_path[0] == "chara" )
                        {
                            // Character image cache: started here, and recorded by its callback
                            // when GameAssetMgr reports the load finished.
                            RemoveFileList( download_file_list, target_file );
                            _cacheLoadFileNum++;

                            // The final true argument marks these loads as event cache; the C#
                            // branch omits it, so it defaults to false.
                            DownloadCacheTatie tmpCls = new DownloadCacheTatie();

                            // The file name's second '_' field is the character id. The third
                            // field's first two characters are the pose and the next two the
                            // costume; for example "x_1001_0203" gives 1001, 02 and 03.
                            string CHARA_NAME = cache_path[2];
                            List<string> chara_path = Common.SplitText( CHARA_NAME, "_" );
                            string chara_id = chara_path[1];
                            string pose = chara_path[2].Substring( 0, 2 );
                            string costume = chara_path[2].Substring( 2, 2 );

                            tmpCls.Download( target_file, chara_id, pose, costume, CACHE_LOAD_KEY, (string tmpFileName) => {
                                UpdateFileList(tmpFileName, _file_list_data[tmpFileName]);
                            },
                            true );
                        }
                        else
                        if( cache_path[0] == "chara_voice1" || cache_path[0] == "chara_voice3" || cache_path[0] == "chara_voice4" || cache_path[0] == "chara_voice5" )
                        {
                            RemoveFileList( download_file_list, target_file );
                            _cacheLoadFileNum++;

                            // Drops the first 13 characters of the file name and splits the rest
                            // on '_'. Piece 0 is the character id, and for voice3 and voice4 piece
                            // 1 is the costume; for example a 13-character prefix followed by
                            // "1001_02" gives "1001" and "02".
                            string CHARA_NAME = cache_path[1].Substring( 13 );
                            List<string> voice_path = Common.SplitText( CHARA_NAME, "_" );

                            // Each voice type has its own loader, all reporting completion through
                            // UpdateFileList with the entry's hash.
                            if (cache_path[0] == "chara_voice1")
                            {
                                DownloadCacheVoice1 tmpCls = new DownloadCacheVoice1();

                                tmpCls.Download(target_file, voice_path[0], CACHE_LOAD_KEY, (string tmpFileName) =>
                                {
                                    UpdateFileList(tmpFileName, _file_list_data[tmpFileName]);
                                },
                                true);
                            }
                            else if (cache_path[0] == "chara_voice3")
                            {
                                DownloadCacheVoice3 tmpCls = new DownloadCacheVoice3();

                                tmpCls.Download(target_file, voice_path[0], voice_path[1], CACHE_LOAD_KEY, (string tmpFileName) =>
                                {
                                    UpdateFileList(tmpFileName, _file_list_data[tmpFileName]);
                                },
                                true);
                            }
                            else if (cache_path[0] == "chara_voice4")
                            {
                                DownloadCacheVoice4 tmpCls = new DownloadCacheVoice4();

                                tmpCls.Download(target_file, voice_path[0], voice_path[1], CACHE_LOAD_KEY, (string tmpFileName) =>
                                {
                                    UpdateFileList(tmpFileName, _file_list_data[tmpFileName]);
                                },
                                true);
                            }
                            else if (cache_path[0] == "chara_voice5")
                            {
                                DownloadCacheVoice5 tmpCls = new DownloadCacheVoice5();

                                tmpCls.Download(target_file, voice_path[0], CACHE_LOAD_KEY, (string tmpFileName) =>
                                {
                                    UpdateFileList(tmpFileName, _file_list_data[tmpFileName]);
                                },
                                true);
                            }
                        }
                    }
                    else
                    //C#(共通データ)用キャッシュファイルなのでイベントマネージャに渡す
                    if( target_file.Substring( 0, 2 ) == "C#" )
                    {
                        List<string> cache_path = Common.SplitText( target_file.Substring(2), "/" );

                        // キャラ立ち絵キャッシュファイル
                        if( cache_path[0] == "chara" )
                        {
                            string tmpTargetFile = target_file;
                            RemoveFileList(download_file_list, tmpTargetFile);
                            _cacheLoadFileNum++;

                            // Names containing "cutin" use the cut-in loader with the character id
                            // taken from the folder segment. Other names take the id from the file
                            // name, as in the EC# branch.
                            if (cache_path[2].IndexOf("cutin") != -1)
                            {
                                DownloadCacheCutin tmpCls = new DownloadCacheCutin();
                                // Drops 17 characters, splits the rest on '_', and reads the pose
                                // and costume as the first two pairs of digits in piece 0.
                                List<string> cutin_path = Common.SplitText(cache_path[2].Substring(17), "_");

                                tmpCls.Download(tmpTargetFile, cache_path[1], cutin_path[0].Substring(0, 2), cutin_path[0].Substring(2, 2), CACHE_LOAD_KEY, (string tmpFileName) =>
                                {
                                    UpdateFileList(tmpFileName, _file_list_data[tmpFileName]);
                                });
                            }
                            else
                            {
                                // Unlike the EC# branch, the event cache flag is left at its
                                // default false.
                                DownloadCacheTatie tmpCls = new DownloadCacheTatie();
                                List<string> chara_path = Common.SplitText(cache_path[2], "_");
                                string chara_id = chara_path[1];
                                string pose = chara_path[2].Substring(0, 2);
                                string costume = chara_path[2].Substring(2, 2);

                                tmpCls.Download(tmpTargetFile, chara_id, pose, costume, CACHE_LOAD_KEY, (string tmpFileName) =>
                                {
                                    UpdateFileList(tmpFileName, _file_list_data[tmpFileName]);
                                });
                            }
                        }
                        else
                        if( cache_path[0] == "chara_voice1" )
                        {
                            // Same parsing as the EC# voice branch, but without the event cache
                            // flag.
                            RemoveFileList( download_file_list, target_file );
                            _cacheLoadFileNum++;

                            DownloadCacheVoice1 tmpCls = new DownloadCacheVoice1();
                            string CHARA_NAME = cache_path[1].Substring( 13 );
                            List<string> voice_path = Common.SplitText( CHARA_NAME, "_" );
                            tmpCls.Download( target_file, voice_path[0], CACHE_LOAD_KEY, (string tmpFileName) => {
                                UpdateFileList(tmpFileName, _file_list_data[tmpFileName]);
                            });
                        }
                        else
                        if( cache_path[0] == "chara_voice3" )
                        {
                            RemoveFileList( download_file_list, target_file );
                            _cacheLoadFileNum++;

                            DownloadCacheVoice3 tmpCls = new DownloadCacheVoice3();

                            string CHARA_NAME = cache_path[1].Substring( 13 );
                            List<string> voice_path = Common.SplitText( CHARA_NAME, "_" );
                            tmpCls.Download( target_file, voice_path[0], voice_path[1], CACHE_LOAD_KEY, (string tmpFileName) => {
                                UpdateFileList(tmpFileName, _file_list_data[tmpFileName]);
                            });
                        }
                        else
                        if( cache_path[0] == "chara_voice4" )
                        {
                            RemoveFileList( download_file_list, target_file );
                            _cacheLoadFileNum++;

                            DownloadCacheVoice4 tmpCls = new DownloadCacheVoice4();

                            string CHARA_NAME = cache_path[1].Substring( 13 );
                            List<string> voice_path = Common.SplitText( CHARA_NAME, "_" );
                            tmpCls.Download( target_file, voice_path[0], voice_path[1], CACHE_LOAD_KEY, (string tmpFileName) => {
                                UpdateFileList(tmpFileName, _file_list_data[tmpFileName]);
                            });
                        }
                        else
                        if( cache_path[0] == "chara_voice5" )
                        {
                            RemoveFileList( download_file_list, target_file );
                            _cacheLoadFileNum++;

                            DownloadCacheVoice5 tmpCls = new DownloadCacheVoice5();

                            string CHARA_NAME = cache_path[1].Substring( 13 );
                            List<string> voice_path = Common.SplitText( CHARA_NAME, "_" );
                            tmpCls.Download( target_file, voice_path[0], CACHE_LOAD_KEY, (string tmpFileName) => {
                                UpdateFileList(tmpFileName, _file_list_data[tmpFileName]);
                            });
                        }
                    }
                    else
                    {
                        // Any other entry is a plain file fetched over HTTP; failures land in
                        // error_file_list for the next round.
                        RequestDownloadFile(target_file, download_file_list, null, error_file_list );
                    }


                    // Checked after each dispatch, so at most one job beyond the limit can be
                    // started before the loop pauses.
                    int work_count;
                    work_count = GetWorkingFileCount();
                    // Example: 3 HTTP downloads plus 2 cache loads make 5, so dispatching waits
                    // until one finishes.
                    if( work_count >= WORK_FILE_LIMIT ){
                        // キャッシュも考慮しないと遅かった

                        Common.Log2 ("InstallMgr LoadWait  work :" + work_count );  
 

                        // Polls once per second until fewer than WORK_FILE_LIMIT jobs remain.
                        yield return StartCoroutine( tmp_wait_work_file_limit () );

                        // Each pause saves the progress list, so a crash still keeps the entries
                        // already recorded.
                        SaveFileList(_install_file);   

                        int work_count_after = GetWorkingFileCount () ;
                        Common.Log2 ("InstallMgr LoadWait End  work :" + work_count_after);
                    }
                }

                // Waits every frame for the round's last jobs, including cache loads counted by
                // the cache managers.
                while (GetWorkingFileCount() > 0)
                {
                    // キャッシュも考慮しないと遅かった

                    Common.Log2 ("InstallMgr Final Loading  work :" + GetWorkingFileCount());
                    yield return null;
                }

                // Saves progress again after the round, before handling any failures.
                SaveFileList(_install_file);


                // ダウンロードに失敗したファイルがあった場合、エラーを表示して一定間隔で再度ダウンロードを試みる
                if (error_file_list.Count > 0)
                {
                    // Only the failed plain downloads are retried next round; error_file_list is
                    // recreated at the top of each round.
                    download_file_list = error_file_list;

                    // The panel's close action clears is_error; the coroutine waits for it, then
                    // starts the next round.
                    if (retryNum >= RETRY_NUM)
                    {
                        bool is_error = true;

                        GameMgr game_mgr = GameMgr.GetInstance();
                        ErrorPanelCtrl.GetInstance().StartErrorPanel(new Action(() =>
                            {
                                is_error = false;
                            }),
                            null);

                        while (is_error == true)
                        {
                            yield return 0;
                        }
                        // Reset so the next failed round shows the panel again.
                        retryNum = 0;
                    }
                    else
                    {
                        retryNum++;
                        yield return new WaitForSeconds(1.0f);
                    }
                    // The error count is cleared for each new round.
                    _loadCmpErrorFileNum = 0;
                }
                else
                {
                    break;
                }
            }

            // Cache jobs were only started, not awaited, by the rounds, so step20 ends only after
            // GameAssetMgr reports them all done.
            while( GameAssetMgr.GetInstance().IsEndLoadAsset( CACHE_LOAD_KEY ) == false )
            {
                yield return 0;
            }

            yield break;
        }


        /// <summary>
        /// Polls once per second and returns as soon as the combined job count is below
        /// WORK_FILE_LIMIT.
        /// </summary>
        private IEnumerator tmp_wait_work_file_limit () {
            while (true){
                int work_count;

                work_count = GetWorkingFileCount ();
                if (work_count < WORK_FILE_LIMIT) {
                    yield break;
                }

                yield return new WaitForSeconds (1.0f);
            }
        }

        /// <summary>
        /// Sums in-flight HTTP downloads and pending loads in CacheMgr and EventCacheMgr; the total
        /// includes loads those managers were given by others.
        /// </summary>
        private int GetWorkingFileCount()
        {
            // Example: 2 HTTP plus 2 CacheMgr plus 1 EventCacheMgr gives 5, which equals
            // WORK_FILE_LIMIT.
            int ret = _working_file_cnt + CacheMgr.GetInstance().GetLoadingFileNum();
            ret += EventCacheMgr.GetInstance().GetLoadingFileNum();

            return ret;
        }


        /// <summary>
        /// Returns null when the list file is absent or the decrypting load reports a non-zero
        /// error code.
        /// </summary>
        private string ReadLocalInstallFile() {  
            string ret = null;
            string localPath = Common.GetLocalFilePath(INSTALL_FILE_NAME);

            if( File.Exists( localPath ) == true ){
                int e_code;
                // The key string must match the one used by SaveFileList and DeleteFileListText,
                // or the load fails.
                ret = TextUtil.LoadTextFile_Cryptography (localPath, "INSTALL_FILE_KEY_PLACEHOLDER", out e_code);

                if(e_code != 0){
                    return null;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the path field of each saved line, in file order.
        /// </summary>
        public List<string> GetInstallFileList()
        {
            List<string> ret = new List<string>();
            string installFileStr = ReadLocalInstallFile();

            // Callers need a readable saved list: ReadLocalInstallFile returns null otherwise, and
            // Split on null throws.
            string[] lines = installFileStr.Split('\n');

            for (int i = 0; i < lines.Length; ++i)
            {
                string[] datas = lines[i].Split(',');

                if (datas.Length < 2)
                {
                    continue;
                }

                ret.Add(datas[0]);
            }

            return ret;
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for a path that is not in the current list.
        /// </summary>
        protected string GetFileHash(string local_path)
        {
            return _file_list_data[local_path];
        }

        /// <summary>
        /// Returns the live map, not a copy, so changes made by a caller show up in later
        /// UpdateFileList lookups.
        /// </summary>
        public Dictionary<string, string> GetFileHashMap()
        {
            return _file_list_data;
        }

        /// <summary>
        /// Writes empty encrypted content instead of removing the file, so File.Exists stays true.
        /// Step10 then finds no readable old text and compares against an empty old list.
        /// </summary>
        public void DeleteFileListText()
        {
            //ファイルリストテキストの削除
            string listPath = Common.GetLocalFilePath(INSTALL_FILE_NAME);
            // Uses the same key string as the reader so the empty content loads without an error
            // code.
            TextUtil.SaveTextFile_Cryptography(listPath, string.Empty, "INSTALL_FILE_KEY_PLACEHOLDER");
        }

        public void DeleteFileListRemove()
        {

        }

        /// <summary>
        /// Lazily built cache of the saved list, keyed by path without extension. Once built, later
        /// calls return it without rereading the file.
        /// </summary>
        static protected Dictionary<string, string> _download_file;

        /// <summary>
        /// Stays null, so the next call tries again, when the file is missing or the decrypting
        /// load fails.
        /// </summary>
        public Dictionary<string, string> GetDownloadFile()
        {
            if (_download_file == null)
            {
                int e_code = 0;
                string filePath = Common.GetLocalFilePath(INSTALL_FILE_NAME);

                if (File.Exists(filePath))
                {

                    // Unlike PaseAddFileListData, this reader splits lines on "\r\n".
                    string fileStr = TextUtil.LoadTextFile_Cryptography(filePath, "INSTALL_FILE_KEY_PLACEHOLDER", out e_code);

                    if (e_code == 0)
                    {
                        string drawDirPath = Common.GetLocalFilePath("data");
                        string dirName = string.Empty;


                        // Created only after a successful load, so a failed load leaves the cache
                        // null.
                        _download_file = new Dictionary<string, string>();
                        // Each line needs a second comma field for ret[1].
                        List<string> lines = Common.SplitText(fileStr, "\r\n");

                        foreach (string _line in lines)
                        {
                            List<string> ret = Common.SplitText(_line, ",");
                            // The key is the path up to its first '.'; for example
                            // "ui/icon.png,abc" is stored under "ui/icon". Dictionary.Add throws
                            // if two lines share that key, such as "a/b.png" and "a/b.jpg".
                            List<string> _fileName = Common.SplitText(ret[0], ".");
                            string[] pathStrings = ret[0].Split('/');

                            // Uniform entries count as downloaded only if their folder and file
                            // exist under data; other entries are trusted from the list.
                            if (pathStrings[0] == "uniform" || pathStrings[0] == "uniform_light")
                            {
                                if (pathStrings[0] == "uniform")
                                {
                                    dirName = drawDirPath + "/uniform";
                                }
                                else
                                {
                                    dirName = drawDirPath + "/uniform_light";
                                }

                                // Only the second path segment is checked under the folder,
                                // matching the check in step10.
                                if (Directory.Exists(dirName) && File.Exists(dirName + "/" + pathStrings[1]))
                                {
                                    _download_file.Add(_fileName[0], ret[1]);
                                }
                            }
                            else
                            {
                                _download_file.Add(_fileName[0], ret[1]);
                            }
                        }
                    }

                }
            }
            return _download_file;
        }

        /// <summary>
        /// Expects the path without extension, since the keys are stored that way.
        /// </summary>
        public bool IsDownloadFile(string a_path)
        {
            // Called for its side effect of loading the cache on first use.
            GetDownloadFile();

            if (_download_file != null)
            {
                return _download_file.ContainsKey(a_path);
            }

            return false;
        }

        //ファイルダウンローダー
        private void RequestDownloadFile(string local_path, List<string> out_file_list, Dictionary<string, AssetBundle> out_asset_data, List<string> out_error_file_list)
        {
            // Starts one HTTP download. On success the bytes go through the writer for that path
            // type and the entry is recorded; on failure it is queued in out_error_file_list.
            // Either way it is removed from out_file_list.
            string local_path_s = local_path;

            // Counted before the request, so throttling includes requests not yet answered.
            _working_file_cnt++;

            ResFileWriterOne fileWriter = GetFileWriterOne(local_path_s);

            if (fileWriter == null)
            {
                return;
            }

            // The file URL gets the server's install value as "insv", so a new install value
            // changes every download URL.
            string url = Common.GetTargetDataServerURL(local_path_s) + "&insv=" + _install_val;

            HttpSimple http = new HttpSimple(this, url);
            http.LoadingPanel = false;
            // During install this is the install timeout set by step10.
            http.Timeout = Common.DataDownloadTimeOut;
            // Completion is counted only after the writer finishes, so the working count includes
            // pending disk writes.
            http.OnDone = (WWW www) =>
            {
                Common.Log2("●RequestDownloadFile[OnDone]:" + www.url);

                // The action runs after the write completes; the order inside records the file,
                // removes it from the list, then lowers the count.
                fileWriter.Write(www.bytes, new Action(() =>
                {
                    // When no map is given, as in step20, any loaded bundle is unloaded with its
                    // assets so only the file on disk remains.
                    if (out_asset_data != null)
                    {
                        out_asset_data.Add(local_path, www.assetBundle);
                    }
                    else
                    {
                        if (www.assetBundle != null)
                        {
                            www.assetBundle.Unload(true);
                        }
                    }

                    // Appends the path with the current list's hash.
                    UpdateFileList(local_path, _file_list_data[local_path]);
                    http.Dispose();

                    // Removing it lets the caller's list show what is still outstanding.
                    RemoveFileList(out_file_list, local_path);
                    // Decremented last, so the end-of-round wait cannot finish before this entry
                    // is recorded.
                    _working_file_cnt--;
                    _loadCmpFileNum++;
                }));
            };
            // Failure and timeout both move the file to the error list for the next round, without
            // recording it.
            http.OnFail = (WWW www) =>
            {
                Common.Log2("●RequestDownloadFile[OnFail](" + www.error + "):" + www.url);
                // The error list belongs to the current round, so the entry is retried once the
                // user dismisses the error panel.
                out_error_file_list.Add(local_path);
                RemoveFileList(out_file_list, local_path);
                _working_file_cnt--;
                _loadCmpErrorFileNum++;
            };
            // Same handling as a failure.
            http.OnTimeOut = () =>
            {
                Common.Log2("●RequestDownloadFile[OnTimeOut]:" + local_path);
                out_error_file_list.Add(local_path);
                RemoveFileList(out_file_list, local_path);
                _working_file_cnt--;
                _loadCmpErrorFileNum++;
            };
            http.Request();
        }

        //  リストから対象ファイルパスの要素を削除する
        private void RemoveFileList(List<string> target, string file )  {
            // Removes every occurrence of file.
            for( int i = 0; i < target.Count; ) {
                // After RemoveAt the next element moves into slot i, so i is advanced only when
                // nothing is removed.
                if( target[i] == file ) {
                    target.RemoveAt(i);
                }
                // 削除した場合はi++をするとだめ
                else {
                    // For example, with [a, x, x, b] and file x, i stays at 1 for two removals and
                    // the result is [a, b].
                    i++;
                }
            }
        }

        //カットインキャッシュ
        class DownloadCacheCutin
        {
            /// <summary>
            /// Stored so the completion callback can pass the list path back, and UpdateFileList
            /// can look up its hash.
            /// </summary>
            private string _fileName = String.Empty;

            /// <summary>
            /// Parses the id, pose and costume as ints, which throws on non-digit text. The loader
            /// is given CACHE_LOAD_KEY itself; every caller here passes that same key as CtrlKey.
            /// </summary>
            public void Download(string fileName, string charaId, string pose, string costume, string CtrlKey, DownloadCallback callback)
            {
                _fileName = fileName;

                // GameAssetMgr calls the lambda when the cut-in has been stored to disk.
                GameAssetMgr.GetInstance().StartLoadAsset_CharaCutin_ToDisk(
                    int.Parse(charaId), 
                    int.Parse(pose), 
                    int.Parse(costume), 
                    CACHE_LOAD_KEY, 
                    () =>{
                        callback.Invoke(_fileName);
                    });
            }

        }
                
        //キャラ立ち絵キャッシュ
        class DownloadCacheTatie
        {
            private string _fileName = String.Empty;

            /// <summary>
            /// Same pattern as the cut-in loader, with an event-cache flag that the EC# branch sets
            /// to true.
            /// </summary>
            public void Download(string fileName, string charaId, string pose, string costume, string CtrlKey, DownloadCallback callback , bool isEventCache = false )
            {
                _fileName = fileName;

                // Tracked under CACHE_LOAD_KEY, so step20's final wait and GetEndCacheFileNum
                // include this load.
                GameAssetMgr.GetInstance().StartLoadAsset_Chara_ToDisk(
                    int.Parse( charaId ), 
                    int.Parse( pose ), 
                    int.Parse( costume ), 
                    CACHE_LOAD_KEY, 
                    () => {
                        callback.Invoke( _fileName );
                    },
                    isEventCache );

            }
        }

        //キャラ音声1キャッシュ
        class DownloadCacheVoice1 {
            private string _fileName = String.Empty;

            /// <summary>
            /// This voice loader passes CtrlKey through, which equals CACHE_LOAD_KEY at every call
            /// in this class.
            /// </summary>
            public void Download( string fileName, string charaId, string CtrlKey, DownloadCallback callback , bool isEventCache = false )
            {
                _fileName = fileName;

                // The callback runs when the voice data has been stored to disk.
                GameAssetMgr.GetInstance().StartLoadAsset_CharaVoice_ToDisk(
                    int.Parse( charaId ), 
                    CtrlKey, 
                    () => {
                        callback.Invoke( _fileName );
                    },
                    isEventCache );

            }
        }

        //キャラ音声3キャッシュ
        class DownloadCacheVoice3 {
            private string _fileName = String.Empty;

            /// <summary>
            /// The costume is parsed as an int, so a value such as "02" becomes 2.
            /// </summary>
            public void Download( string fileName, string charaId, string  costume, string CtrlKey, DownloadCallback callback , bool isEventCache = false )
            {
                _fileName = fileName;

                GameAssetMgr.GetInstance().StartLoadAsset_CharaVoice3_ToDisk(
                    int.Parse( charaId ), 
                    int.Parse( costume ), 
                    CACHE_LOAD_KEY, 
                    () => {
                        callback.Invoke( _fileName );
                    },
                    isEventCache );

            }
        }

        //キャラ音声4キャッシュ
        class DownloadCacheVoice4 {
            private string _fileName = String.Empty;

            public void Download( string fileName, string charaId, string  costume, string CtrlKey, DownloadCallback callback , bool isEventCache = false )
            {
                _fileName = fileName;

                // Passes -1 as the third argument, the same value GetFileWriterOne and
                // GetInstalledFileName use for voice4 paths.
                GameAssetMgr.GetInstance().StartLoadAsset_CharaVoice4_ToDisk(
                    int.Parse( charaId ), 
                    int.Parse( costume ),
                    -1,
                    CACHE_LOAD_KEY, 
                    () => {
                        callback.Invoke( _fileName );
                    },
                    isEventCache );

            }
        }

        //キャラ音声5キャッシュ
        class DownloadCacheVoice5 {
            private string _fileName = String.Empty;

            public void Download( string fileName, string charaId, string CtrlKey, DownloadCallback callback , bool isEventCache = false )
            {
                _fileName = fileName;

                // Passes -1 as the second argument, matching the voice5 path helpers used
                // elsewhere in this class.
                GameAssetMgr.GetInstance().StartLoadAsset_CharaVoice5_ToDisk(
                    int.Parse( charaId ),
                    -1,
                    CACHE_LOAD_KEY, 
                    () => {
                        callback.Invoke( _fileName );
                    },
                    isEventCache );

            }
        }

        /// <summary>
        /// Used by every successful end: install switched off, nothing to update, list unchanged,
        /// and after downloading.
        /// </summary>
        private void onCmpLoad()
        {
            IsInstallFirstStepEnd = true;
            IsInstallSecondStepEnd = true;
            _state = STATE.INSTALL_CMP;
        }

        /// <summary>
        /// Flags the error and returns to NONE, so StartInstall can run again.
        /// </summary>
        private void onLoadErrorEnd()
        {
            _isInstallError = true;
            _state = STATE.NONE;
        }

        /// <summary>
        /// Returns to NONE so StartInstall can run again. Only the download total is cleared; the
        /// completed and cache counters keep their values.
        /// </summary>
        public void onLoadReset()
        {
            _downLoadFileNum = 0;
            _state = STATE.NONE;
        }

        /// <summary>
        /// Chooses the writer by the path's first segment, tried in order with the first match
        /// winning. IndexOf(...) == 0 means "starts with", so a segment such as "bgm_x" also counts
        /// as bgm.
        /// </summary>
        public static ResFileWriterOne GetFileWriterOne(string local_path )
        {
            string root_path = Common.GetInstallDirPath();
            ResFileWriterOne _fileWriter;

            // Voice paths need a second segment long enough for the Substring calls, and digits
            // where ids are read, or this throws.
            string[] pathStrings = local_path.Split('/');

            // Audio files are written with the platform audio extension appended to the list path.
            if(pathStrings[0].IndexOf("bgm") == 0){
                string _extension = AudioManager.GetAudioFileExtension();
                _fileWriter = new SoundFileWriter(){_rootDicrectory = root_path, _fileName = local_path+_extension, _outFolder = "bgm/"};
            }else if(pathStrings[0].IndexOf("se") == 0){
                string _extension = AudioManager.GetAudioFileExtension();     
                _fileWriter = new SoundFileWriter(){_rootDicrectory = root_path, _fileName = local_path+_extension, _outFolder = "se/"};
            }else if(pathStrings[0].IndexOf("chara_voice1") == 0){
                // The voice1 character id is the last 4 characters of the file name; for example
                // "v1001" gives 1001.
                string charaIdString = pathStrings[1].Substring(pathStrings[1].Length - 4, 4);;
                int charaId = int.Parse(charaIdString);        
                _fileWriter = new CharaSoundFileWriter(){_rootDicrectory = root_path,
                                                        _outFolder = GameAssetMgr.GetLocalVoice1Path(int.Parse(charaIdString)),
                                                        _fileName = GameAssetMgr.GetLocalVoice1ExistFilePath(int.Parse(charaIdString)),
                                                        _charaId = charaId
                                                        };
            }else if(pathStrings[0].IndexOf("chara_voice3") == 0){ 
                // The id is the 4 characters ending 3 before the end, and the costume is the last
                // 2. For example "v_1001_02" gives 1001 and 2.
                string charaIdString = pathStrings[1].Substring(pathStrings[1].Length - 4-3, 4);
                string costumeIdStrings = pathStrings[1].Substring(pathStrings[1].Length - 2, 2);
                int charaId = int.Parse(charaIdString);
                int costumeId = int.Parse(costumeIdStrings);
                _fileWriter = new CharaSoundFileWriter(){_rootDicrectory = root_path,
                                                        _outFolder = GameAssetMgr.GetLocalVoice3Path(charaId, costumeId),
                                                        _fileName = GameAssetMgr.GetLocalVoice3ExistFilePath(charaId, costumeId),
                                                        _charaId = charaId};
            }else if(pathStrings[0].IndexOf("chara_voice4") == 0){ 
                string charaIdString = pathStrings[1].Substring(pathStrings[1].Length - 4-3, 4);
                string costumeIdStrings = pathStrings[1].Substring(pathStrings[1].Length - 2, 2);
                int charaId = int.Parse(charaIdString);
                int costumeId = int.Parse(costumeIdStrings);
                _fileWriter = new CharaSoundFileWriter(){_rootDicrectory = root_path,
                                                        _outFolder = GameAssetMgr.GetLocalVoice4Path(charaId, costumeId, -1),
                                                        _fileName = GameAssetMgr.GetLocalVoice4ExistFilePath(charaId, costumeId, -1),
                                                        _charaId = charaId};
            }else if(pathStrings[0].IndexOf("chara_voice5") == 0){ 
                // Same id position as voice3, with no costume.
                string charaIdString = pathStrings[1].Substring(pathStrings[1].Length - 4-3, 4);
                int charaId = int.Parse(charaIdString);
                _fileWriter = new CharaSoundFileWriter(){_rootDicrectory = root_path,
                                                        _outFolder = GameAssetMgr.GetLocalVoice5Path(charaId, -1),
                                                        _fileName = GameAssetMgr.GetLocalVoice5ExistFilePath(charaId, -1),
                                                        _charaId = charaId};
            }else{
                // Other files are written under the install root with the list path as their file
                // name.
                _fileWriter = new ResFileWriterOne();
                _fileWriter._rootDicrectory = root_path;
                _fileWriter._fileName = local_path;
            }

            return _fileWriter;
            
        }

        /// <summary>
        /// Gives the on-disk name that GetFileWriterOne writes for a list path, used by the
        /// missing-file check. The two methods must stay in step, or existing files are reported
        /// missing and downloaded again.
        /// </summary>
        public static string GetInstalledFileName(string local_path)
        {
            string retStr = string.Empty;

            // The same prefix rules and Substring positions as GetFileWriterOne apply, with the
            // same exceptions on short names or non-digits.
            string[] pathStrings = local_path.Split('/');

            if (pathStrings[0].IndexOf("bgm") == 0)
            {
                string _extension = AudioManager.GetAudioFileExtension();
                retStr = local_path + _extension;
            }
            else if (pathStrings[0].IndexOf("se") == 0)
            {
                string _extension = AudioManager.GetAudioFileExtension();
                retStr = local_path + _extension;
            }
            else if (pathStrings[0].IndexOf("chara_voice1") == 0)
            {
                // Takes the last 4 characters as the id, as the voice1 writer does.
                string charaIdString = pathStrings[1].Substring(pathStrings[1].Length - 4, 4);;
                int charaId = int.Parse(charaIdString);
                retStr = GameAssetMgr.GetLocalVoice1ExistFilePath(int.Parse(charaIdString));
            }
            else if (pathStrings[0].IndexOf("chara_voice3") == 0)
            {
                // Takes the 4 characters ending 3 before the end as the id and the last 2 as the
                // costume.
                string charaIdString = pathStrings[1].Substring(pathStrings[1].Length - 4 - 3, 4);
                string costumeIdStrings = pathStrings[1].Substring(pathStrings[1].Length - 2, 2);
                int charaId = int.Parse(charaIdString);
                int costumeId = int.Parse(costumeIdStrings);
                retStr = GameAssetMgr.GetLocalVoice3ExistFilePath(charaId, costumeId);
            }
            else if (pathStrings[0].IndexOf("chara_voice4") == 0)
            {
                string charaIdString = pathStrings[1].Substring(pathStrings[1].Length - 4 - 3, 4);
                string costumeIdStrings = pathStrings[1].Substring(pathStrings[1].Length - 2, 2);
                int charaId = int.Parse(charaIdString);
                int costumeId = int.Parse(costumeIdStrings);
                retStr = GameAssetMgr.GetLocalVoice4ExistFilePath(charaId, costumeId, -1);
            }
            else if (pathStrings[0].IndexOf("chara_voice5") == 0)
            {
                string charaIdString = pathStrings[1].Substring(pathStrings[1].Length - 4 - 3, 4);
                int charaId = int.Parse(charaIdString);
                CharaSoundFileWriter tmpWriter = new CharaSoundFileWriter();
                retStr = GameAssetMgr.GetLocalVoice5ExistFilePath(charaId, -1);
            }
            else
            {
                // Plain files keep their list path.
                retStr = local_path;
            }

            return retStr;
        }

        /// <summary>
        /// Returns the MD5 digest of the text as 32 lowercase hex characters; step10 compares the
        /// old and new lists with it.
        /// </summary>
        protected static string create_hash_from_str(string str)
        {
            MD5CryptoServiceProvider csp = new MD5CryptoServiceProvider();
            // ASCII encoding turns each non-ASCII character into '?', so texts that differ only in
            // such characters get the same hash.
            byte[] byteData = Encoding.ASCII.GetBytes(str);
            byte[] hash = csp.ComputeHash(byteData);
            csp.Clear();
            // "x2" gives two lowercase digits per byte, so comparisons must use lowercase hashes.
            var sb = new StringBuilder();
            foreach (byte b in hash)
                sb.Append(b.ToString("x2"));    //ここが小文字
            return sb.ToString();
        }

        /// <summary>
        /// Appends without checking for duplicates; saving writes the whole accumulated text.
        /// </summary>
        void UpdateFileList(string a_file_path, string a_hash)
        {
            _install_file += a_file_path + "," + a_hash + "\n";
        }


        /// <summary>
        /// Writes the encrypted list that ReadLocalInstallFile and GetDownloadFile read back.
        /// </summary>
        void SaveFileList( string a_data = null )
        {
            string listPath = Common.GetLocalFilePath(INSTALL_FILE_NAME);
            // Replaces the whole file, so saving _install_file drops any earlier content not yet
            // re-recorded in this run.
            TextUtil.SaveTextFile_Cryptography(listPath, a_data, "INSTALL_FILE_KEY_PLACEHOLDER");
        }
    }
}
