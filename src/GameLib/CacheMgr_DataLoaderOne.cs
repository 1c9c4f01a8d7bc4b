/*
 * Downloads one file for CacheMgr and reports back. StartLoad first asks the manager's index
 * whether the file is already cached; on a hit it calls the callback with success and hands the
 * loader back through onDoneOne at once. On a miss it records the file in the index before the
 * download starts, then sends an HttpSimple request. The success path writes the bytes through the
 * ResFileWriterOne and, once writing completes, notifies the manager and the callback. On failure
 * or timeout the callback gets false and an error panel offers a retry, which repeats only the
 * download.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLib;

namespace GameLib
{
    public partial class CacheMgr : Singleton<CacheMgr>
    {
        /// <summary>
        /// 1つのロード（外部のファイルをダウンロードしてローカルに保存する）
        /// ロード終了時にハンドラを呼ぶ
        /// </summary>
        internal class DataLoaderOne
        {
            public CacheMgr _holder;
            public MonoBehaviour _belong;

            public string _url;
            public ResFileWriterOne _writer;
            public object _data;
            public onEndCb  _onEndCb;
            private int _retryNum;

            public DataLoaderOne(CacheMgr holder, MonoBehaviour belong)
            {
                _holder = holder;
                _belong = belong;
            }

            public void setup(string url, ResFileWriterOne writer, object data, onEndCb onEndCbFunc)
            {
                _url = url;
                _writer = writer;
                _data = data;
                _onEndCb = onEndCbFunc;
            }

            //----------------------------------
            /// <summary>
            /// ダウンロードを開始する
            /// </summary>
            public void StartLoad(bool a_retry = false)
            {
                // The file name is the last "/" segment of the URL; together with the character id
                // taken from the same URL, it is the key used in the cache index.
                string[] strs = _url.Split('/');
                string fileName = strs[strs.Length - 1];
                FILE_TYPE fileType = _holder.GetFileType(_url);

                // A retry skips the cache check and the index entry, both of which were done on
                // the first attempt.
                if (!a_retry)
                {
                    //キャッシュにあったらこれで終わり
                    if (_holder.Exist(_url, fileType, fileName))
                    {   //キャッシュにあった

                        //callback
                        if (_onEndCb != null)
                        {
                            _onEndCb(true, _url, _data);
                        }

                        //終わったことを教える
                        _holder.onDoneOne(this);
                        return;
                    }

                    _holder.OnStartFileLoad(_url, fileType, fileName);
                }

                var loader = new HttpSimple(_belong, Common.GetTargetDataServerURL(_url, null));
                loader.LoadingPanel = false;                                                                    // ロード画面を出さない
                loader.Timeout = Common.DataDownloadTimeOut;                                                    // タイムアウト時間
                loader.OnDone = new HttpSimple.FinishedDelegate(onDone);                                        // 呼び出す関数
                loader.OnFail= new HttpSimple.FinishedDelegate(this.OnFail);                                    // サーバアクセスに失敗した時の処理
                loader.OnTimeOut = new HttpSimple.TimeOutDelegate(OnTimeOut);                                   // タイムアウトになった場合の処理
                loader.Request();
            }

            //ロード完了
            private void onDone(WWW www)
            {
                _retryNum = 0;
                
                string[] strs = _url.Split('/');
                string fileName = strs[strs.Length - 1];
                FILE_TYPE fileType = _holder.GetFileType(_url);

                // The manager is told only in the write completion callback, so the loader keeps
                // its slot in _nowSaveList until the file is written. The asset bundle is unloaded
                // and the WWW disposed there, after the bytes have been used.
                _writer.Write(www.bytes,
                    () =>
                    {
                        if (www.assetBundle != null)
                        {
                            www.assetBundle.Unload(true);
                        }
                        www.Dispose();

                        _holder.OnEndFileSave(_url, fileType, fileName);

                        //呼ぶ
                        if (_onEndCb != null)
                        {
                            _onEndCb(true, _url, _data);
                        }

                        _holder.onDoneOne(this);
                    });
            }

            //ロード完了かつ保存
            protected void SaveFile(WWW www)
            {
                string[] strs = _url.Split('/');
                string fileName = strs[strs.Length - 1];
                FILE_TYPE fileType = _holder.GetFileType(_url);

                // Works like onDone except that onDoneOne is not called, so the loader stays in
                // the in-progress list.
                _writer.Write(www.bytes,
                    () =>
                    {
                        if (www.assetBundle != null)
                        {
                            www.assetBundle.Unload(true);
                        }
                        www.Dispose();

                        _holder.OnEndFileSave(_url, fileType, fileName);

                        //呼ぶ
                        if (_onEndCb != null)
                        {
                            _onEndCb(true, _url, _data);
                        }

                    });
            }

            //保存済みチェック
            //@retval true 保存済み false:新規
            protected bool CheckExistAndValid()
            {
                if(_writer.Exist())
                { 
                //ファイルがあった
                    return true;
                }
                return false;
            }

            private void OnFail(WWW www)
            {
                OnError();
            }

            private void OnTimeOut()
            {
                OnError();
            }

            private void OnError()
            {
                // The callback can be called with false here and later with true when a retry
                // succeeds, so callers must handle both outcomes for the same request.
                if (_onEndCb != null)
                {
                    _onEndCb(false, _url, _data);
                }

                // onFailedOne only logs, so the loader still counts toward the five-load limit
                // while the error panel is shown.
                _holder.onFailedOne(this);

                ErrorPanelCtrl.GetInstance().StartErrorPanel(_onClickRetryBtn, null);
            }

            private IEnumerator Retry()
            {
                yield return new WaitForSeconds(1); /* サーバー負荷軽減のために待ち時間を追加 */

                StartLoad(true);
            }


            public void _onClickRetryBtn()
            {
                Common.Log2("CacheMgr.DataLoaderOne._onClickRetryBtn", 1);

                //リトライ回数を0に戻す。
                _retryNum = 0;
                
                // Restarts the download with retry set, going straight to the request.
                StartLoad(true);
            }
        }
    }
}
