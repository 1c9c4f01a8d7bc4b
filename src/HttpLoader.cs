/*
 * Runs a batch of HTTP requests one after another, each identified by a control key. Startup
 * creates a system GameObject carrying a CoroutineHost to run the coroutines, and clears any
 * earlier requests and callbacks. After Startup, callers set callbacks, queue requests with
 * AddRequest, then call StartRequest. The batch stops at the first failed request and calls the
 * error callback. The completion callback runs afterwards in every case, then the host object is
 * deleted and IsCmpAll becomes true. Responses are read by key afterwards, and only from requests
 * that finished without error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using GameLib;

public class HttpLoader
{
    /// <summary>
    /// NONE until a request is sent, LOAD while it is in flight, and CMP once either the success or
    /// the error callback has run.
    /// </summary>
    protected enum DATA_STATUS {
        NONE,
        LOAD,
        CMP,
    }


    /// <summary>
    /// Holds the HttpRequest2 after sending so responses can be read by key later.
    /// </summary>
    protected class DATA
    {
        public string                                   _url;
        public DATA_STATUS                              _status;
        public HttpRequest2                             _http_req;
        public bool                                     _error;
        public string                                   _ctrl_key;
        public HttpRequest2.SIMPLE_MODE                 _simple_mode;
        public bool                                     _is_check_token;
        public Dictionary<string, object>               _query = new Dictionary<string,object>();
    }

    protected MonoBehaviour                             _mono_behaviour;
    protected GameObject                                _game_obj;
    protected List<DATA>                                _data_list = new List<DATA>();
    /// <summary>
    /// Starts true, so IsCmpAll is true before Startup. It is false from Startup until the batch
    /// finishes.
    /// </summary>
    protected bool                                      _is_cmp = true;
    protected bool                                      _is_error;
    protected Action<HttpLoader>                        _cmp_callback;
    protected Action<HttpRequest2, string>          _error_callback;

    //通信はここでタイムアウト処理する
    private float _timeOut = 20f;
    /// <summary>
    /// タイムアウトまでの秒
    /// </summary>
    public float TimeOutSecond
    {
        get { return _timeOut; }
        set { _timeOut = value; }
    }

    /// <summary>
    /// After this runs, _mono_behaviour is null, so sending another batch needs a fresh Startup.
    /// </summary>
    protected void tmp_delete_sys_obj()
    {
        if (_game_obj == null)
        {
            return;
        }

        GameMgr game_mgr = GameMgr.GetInstance();
        game_mgr.DeleteSysObj(_game_obj);
        _game_obj = null;
        _mono_behaviour = null;
    }

    public void SetCmpCallback(Action<HttpLoader>  cmp_callback)
    {
        _cmp_callback = cmp_callback;
    }

    public void SetErrorCallback(Action<HttpRequest2, string> error_callback)
    {
        _error_callback = error_callback;
    }


    public bool IsError()
    {
        return _is_error;
    }


    /// <summary>
    /// True only when the batch failed and this key's request finished with an error. Requests
    /// skipped after the failure stay NONE and return false.
    /// </summary>
    public bool IsError_forKey(string ctrl_key)
    {
        if (!_is_error)
        {
            return false;
        }

        DATA tmp_data = GetData(ctrl_key);
        if (tmp_data == null)   { return false; }
        if (tmp_data._status != DATA_STATUS.CMP)    { return false; }
        if (tmp_data._error == true)    { return true; }
        return false;
    }

    public void Startup()
    {
        GameMgr game_mgr = GameMgr.GetInstance();
        _game_obj = game_mgr.CreateSysObj("sys:" + this.GetType().Name);
        _mono_behaviour = _game_obj.AddComponent<CoroutineHost>();
        _is_cmp = false;
        _data_list.Clear();
        // Callbacks set before Startup are wiped here, so SetCmpCallback and SetErrorCallback must
        // be called after it.
        _error_callback = null;
        _cmp_callback = null;
    }

    public void AddRequest(string ctrl_key, string url, Dictionary<string, object> query_data = null, HttpRequest2.SIMPLE_MODE simple_mode = HttpRequest2.SIMPLE_MODE.NONE, bool is_check_token = true)
    {
        if(query_data == null)
        {
            query_data = new Dictionary<string, object>();
        }

        DATA tmp_data = new DATA();
        tmp_data._ctrl_key = ctrl_key;
        tmp_data._url = url;
        tmp_data._query = query_data;
        tmp_data._simple_mode = simple_mode;
        tmp_data._is_check_token = is_check_token;
        // Duplicate keys are accepted, but GetData returns the first match, so later duplicates
        // cannot be read by key.
        _data_list.Add(tmp_data);


    }

    /// <summary>
    /// 通信開始
    /// </summary>
    public void StartRequest()
    {
        _mono_behaviour.StartCoroutine(tmp_request_proc());
    }


    public IEnumerator tmp_request_proc()
    {


        _is_error = false;
        foreach( DATA tmp_data in _data_list)
        {
            // Yielding the inner coroutine waits for it to finish, which makes the requests
            // strictly sequential.
            yield return _mono_behaviour.StartCoroutine( tmp_request_one_node(tmp_data ) );
            if(tmp_data._error == true)
            {
                _is_error = true;

                if(_error_callback != null)
                {
                    _error_callback(tmp_data._http_req , tmp_data._ctrl_key);
                }
                // The remaining requests are never sent.
                break;
            }
        }


        // Runs after an error too, so the callback should check IsError.
        if (_cmp_callback != null)
        {
            _cmp_callback(this);
        }

        tmp_delete_sys_obj();
        // Set after the completion callback, so IsCmpAll still returns false inside that callback.
        _is_cmp = true;
        yield return null;
    }

    protected IEnumerator tmp_request_one_node(DATA data)
    {
        data._status = DATA_STATUS.LOAD;
        HttpRequest2 http = new HttpRequest2();
        http.Startup();
        http.TimeOutSecond = _timeOut;
        http.Url = data._url;
        http.Field = data._query;
        http.ChkTokenFlg = data._is_check_token;
        // The callbacks receive only the HttpRequest2, so the DATA entry travels as its user
        // parameter.
        http.SetUserParam(data);
        http.SetSimpleMode(data._simple_mode);

        // Both callbacks set CMP, so the wait loop below ends on either outcome.
        http.SetCallBack(
            (HttpRequest2 a_http) =>
            {
                //エラー発生
                DATA tmp_data = (DATA)a_http.GetUserParam();
                tmp_data._status = DATA_STATUS.CMP;
                tmp_data._error = true;
                return;
            }

            ,
            (HttpRequest2 a_http) =>
            {
                //通信成功
                DATA tmp_data = (DATA)a_http.GetUserParam();
                tmp_data._status = DATA_STATUS.CMP;
                tmp_data._error = false;
                return;
            }
        );
               

        data._http_req = http;
        data._http_req.ConnectionWithRequest();
        // Polls once per frame and ends only when a callback marks the entry CMP.
        while (data._status != DATA_STATUS.CMP)
        {
            yield return null;
        }
        Common.Log2("END:tmp_request_one_node"  , 1);
        yield return null;

    }

    protected DATA GetData(string ctrl_key)
    {
        foreach( DATA tmp_data in _data_list)
        {
            if(tmp_data._ctrl_key == ctrl_key)
            {
                return tmp_data;
            }
        }
        return null;
        
    }

    public bool IsCmpAll()
    {
        return _is_cmp;
    }

    public Dictionary<string , object> GetResponceData(string ctrl_key)
    {
        DATA data = GetData(ctrl_key);
        // Returns null for an unknown key, an unfinished request or a failed one.
        if(data != null && data._status == DATA_STATUS.CMP && data._error == false)
        {
            return data._http_req.GetReturnData();
        }

        return null;
    }

    public string GetResponceData_SimpleMode(string ctrl_key)
    {
        DATA data = GetData(ctrl_key);
        if(data != null && data._status == DATA_STATUS.CMP && data._error == false)
        {
            // Returns the simple-mode data only for a request that completed without error.
            return data._http_req.GetReturnData_SimpleMode();
        }

        // Returns string.Empty rather than null when no usable response exists.
        return string.Empty;
    }

    public HttpRequest2 GetHttpReqest(string ctrl_key)
    {
        DATA data = GetData(ctrl_key);
        // There is no null check here, so the key must have been added.
        return data._http_req;
    }

}
