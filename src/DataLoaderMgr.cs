/*
 * Queues url downloads of images or text, runs at most two at a time through HttpSimple, and
 * answers repeated urls from DataCache. requestLoad appends to _reqList and calls loadNext, which
 * either moves the oldest request into _nowLoadingList or answers it from the cache. Each success
 * calls onDoneOne, which caches the result and pulls the next request. setup must run first,
 * because each DataLoaderOne takes _belong for its request and retry coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLib;

public class DataLoaderMgr : Singleton<DataLoaderMgr>
{
    public enum DataType
    {
        IMG  = 1,
        TEXT = 2,
    }

    const int MAX_LOAD_NUM = 2;

    private MonoBehaviour _belong;

    private List<DataLoaderOne>     _reqList = new List<DataLoaderOne> ();
    private List<DataLoaderOne> _nowLoadingList = new List<DataLoaderOne> ();

    internal class DataLoaderOne
    {
        public int       _dataType;
        public string    _url;
        public object    _data;
        public onEndCb   _onEndCb;
        public DataLoaderMgr _holder;
        public MonoBehaviour _belong;
        int               _retryNum = 0;

        public DataLoaderOne(DataLoaderMgr holder, MonoBehaviour belong)
        {
            _holder = holder;
            _belong = belong;
        }

        public void setup(int dataType, string url, object data, onEndCb onEndCbFunc)
        {
            _dataType = dataType;
            _url      = url;
            _data     = data;
            _onEndCb  = onEndCbFunc;
        }

        /// <summary>
        /// ロード開始
        /// </summary>
        public void StartLoad()
        {
            var req = new HttpSimple(_belong, _url);
            req.Timeout = Common.DataDownloadTimeOut;
            req.OnDone = this.onDone;
            req.OnFail = this.OnFail;
            req.OnTimeOut = this.OnTimeOut;
            req.Request();
        }

        void onDone(WWW www)
        {
            object loadingData = null;
            // Any other data type yields null, which is still reported as a success.
            if (_dataType == (int)DataType.IMG) {
                loadingData = www.texture;
            } else if (_dataType == (int)DataType.TEXT) {
                loadingData = www.text;
            }

            // The caller's callback runs before the holder frees the slot and caches the result.
            _onEndCb(true, _dataType, _url, loadingData, _data);
            _holder.onDoneOne(this, loadingData);
        }

        void OnFail(WWW www)
        {
            OnError();
        }

        void OnTimeOut() {
            OnError();
        }

        void OnError() {
            if (_retryNum < 0) {
                _retryNum++;
                _belong.StartCoroutine(Retry());
            } else {
                // On failure the callback receives null data, then an error panel appears whose
                // retry button restarts this same request. onFailedOne only logs, so the request
                // stays in _nowLoadingList; it holds a slot and keeps isLoadingEnd false until a
                // retry succeeds.
                _onEndCb(false, _dataType, _url, null, _data);
                _holder.onFailedOne(this);
                GameMgr game = GameMgr.GetInstance();

                // エラー表示
                GameLib.ErrorPanelCtrl.GetInstance().StartErrorPanel(_onClickRetryBtn, null);
            }
        }

        IEnumerator Retry() {
            yield return new WaitForSeconds(1.0f);
            StartLoad();
        }

        public void _onClickRetryBtn() {
            Common.Log2("DataLoadMgr.DataLoaderOne._onClickRetryBtn");
            _retryNum = 0;
            StartLoad();
        }

    }
    
    // マネージャー初期化.
    public void setup(MonoBehaviour belong)
    {
        _belong = belong;
    }

    // ロード要求.
    public void requestLoad(int dataType, string path, object data, onEndCb onEndCbFunc)
    {
        DataLoaderOne dataOne = new DataLoaderOne(this, _belong);
        dataOne.setup(dataType, path, data, onEndCbFunc);
        _reqList.Add(dataOne);
        loadNext();
    }

    // ロードがすべて終了したか.
    public bool isLoadingEnd()
    {
        if (_nowLoadingList.Count == 0 && _reqList.Count == 0) return true;
        return false;
    }

    public bool isNowLoading()
    {
        if (_nowLoadingList.Count != 0) return true;
        return false;
    }

    /// <summary>
    /// データキャッシュから既に持ってるデータを取得
    /// </summary>
    /// <returns>The our data.</returns>
    /// <param name="url">URL.</param>
    public object GetHoldData(string url) {
        return DataCache.GetInstance().getData(url);
    }

    // ======= private.

    private void loadNext()
    {
        if (_reqList.Count == 0) return;
        // With both slots busy the request waits in _reqList, and onDoneOne calls loadNext again
        // once a slot frees.
        if (_nowLoadingList.Count >= MAX_LOAD_NUM) return;

        // 最も古い要求をひとつ取り出し
        DataLoaderOne dataOne = _reqList[0];
        _reqList.Remove(dataOne);

        // すでにキャッシュに持っているかチェック
        object cacheData = DataCache.GetInstance().getData(dataOne._url);

        // まだキャッシュに持ってない場合はロード開始
        if (cacheData == null) {
            _nowLoadingList.Add(dataOne);
            dataOne.StartLoad();
        } else {
            // A cached result is delivered synchronously. onDoneOne then recurses into loadNext,
            // so a run of cached requests is answered within this one call.
            dataOne._onEndCb(true, dataOne._dataType, dataOne._url, cacheData, dataOne._data);
            onDoneOne(dataOne, cacheData);
        }
    }

    internal void onDoneOne(DataLoaderOne oneData, object loadingData)
    {
        Common.Log2("DataLoader Success:" + oneData._url);
        _nowLoadingList.Remove(oneData);
        // addData ignores a url that is already cached, so a cache hit is not stored twice.
        DataCache.GetInstance().addData(oneData._url, loadingData);
        loadNext();
    }

    void onFailedOne(DataLoaderOne oneData)
    {
        Common.Log2("DataLoader Failed:" + oneData._url);
    }

    /// <summary>
    /// cbParam is the data object given to requestLoad, passed back unchanged; type is the DataType
    /// value as an int.
    /// </summary>
    public delegate void onEndCb(bool isSuccess, int type, string url, object loadingData, object cbParam);
}
