/*
 * Sends one HTTP request through Unity's WWW class and reports the result through callbacks and
 * status flags. The caller sets the headers, timeout, callbacks and post fields, then calls
 * Request, which starts RequestCoroutine on the supplied MonoBehaviour. If any fields were added,
 * they are serialized to JSON, encrypted and posted as a single form field; otherwise a plain GET
 * is made. CheckTimeout waits for completion, a timeout or Dispose. After it returns, exactly one
 * of OnDone, OnTimeOut or OnFail runs. A static counter tracks how many requests are in flight
 * across all instances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using GameLib;

//Http接続スクリプト
public class HttpSimple
{
	//メンバ変数
	MonoBehaviour mMonoBehaviour;
	string mUrl;
	
	/// <summary>
	/// Null until RequestCoroutine creates it, so getWWW returns null before Request has started.
	/// </summary>
	WWW mWww;
	WWWForm mForm;
	Dictionary<string, string> mPostData;
	Dictionary<string, string> mHeaders;
	/// <summary>
	/// A value in seconds, compared against elapsed Time.time; the constructor's -1, or any value
	/// of zero or less, turns the timeout check off.
	/// </summary>
	float mTimeout;

	FinishedDelegate mOnDone;
	FinishedDelegate mOnFail;
	TimeOutDelegate mOnTimeOut;
	
	public delegate void FinishedDelegate( WWW www );
	public delegate void TimeOutDelegate();
	
	/// <summary>
	/// Set only by Dispose. CheckTimeout's loop and the result check both read it, so disposing
	/// mid-request sends the call down the failure path.
	/// </summary>
	bool mDisposed = false;
	bool isTimeOut;

    /// <summary>
    /// Shared by every instance; RequestCoroutine raises it at start and lowers it at end.
    /// </summary>
    static int s_now_request_cnt = 0;
    //プロパティ
	public Dictionary<string, string> Headers{
		get{ return mHeaders; }
		set{ mHeaders = value; }
	}

	public float Timeout
	{
		get{ return mTimeout; }
		set{ mTimeout = value; }
	}
	
	public FinishedDelegate OnDone
	{
		set{ mOnDone = value; }
	}
	public FinishedDelegate OnFail
	{
		set{ mOnFail = value; }
	}
	public TimeOutDelegate OnTimeOut
	{
		set { mOnTimeOut = value; }
	}
	//ローディングパネルを表示するか？
	bool			_loading_panel_set = false;
	/// <summary>
	/// Read once when the coroutine starts, so it must be set before Request to have any effect.
	/// </summary>
	bool			_loading_panel = true;
	public bool LoadingPanel
	{
		set { _loading_panel = value; }
	}

	//コンストラクタ
	public HttpSimple( MonoBehaviour monoBehaviour, string url )
	{
		mMonoBehaviour = monoBehaviour;
		mUrl = url;
		mHeaders = new Dictionary<string, string>();
		mPostData = new Dictionary<string, string>();
		mForm = new WWWForm();
		mTimeout = -1;
		mDisposed = false;
		isTimeOut = false;
	}

	//エラー状態か？
	protected bool			_is_error;
	public bool IsError()
	{
		return _is_error;
	}
	//更新完了しているか？
	protected bool _is_cmp;
	public bool IsCmp()
	{
		return _is_cmp;
	}

	//WWWクラスの取得
	public WWW getWWW()
	{
		return mWww;
	}

	//自由に使えるデータを設定
	private object _user_data = null;
	public void SetUserData(object data)
	{
		_user_data = data;
	}
	//設定データを取得
	public object GetUserData()
	{
		return _user_data;
	}

	//データを追加する
	public void AddData(string fieldName, string value)
	{
		// A repeated field name replaces the earlier value, and one added field is enough to turn
		// the request into a POST.
		mPostData[fieldName] = value;
	}

	//リクエスト
	public void Request()
	{
		// Returns at once; completion is seen later through the callbacks or IsCmp, and the
		// request stops if the MonoBehaviour stops its coroutines.
		mMonoBehaviour.StartCoroutine(RequestCoroutine());
	}

	//ディスポーザ
	public void Dispose()
	{
		// The flag makes repeated calls harmless, and calls made before Request do nothing.
		if((mWww != null) && (mDisposed == false))
		{
			mWww.Dispose();
			mDisposed = true;
		}
	}

	// アセットバンドルのディスポーザ
	public void AssetBundleDispose()
	{
	    if ((mWww != null) && (mWww.assetBundle != null))
	    {
	        mWww.assetBundle.Unload(true);
	    }
	}
	//ローディングパネルの表示開始
	private void StartLoadingPanel()
	{
		GameMgr mgr = GameMgr.GetInstance();
		// Shows the panel only when none is already open; _loading_panel_set marks that this
		// instance opened it, so EndLoadingPanel never closes a panel some other caller owns.
		if (_loading_panel && !mgr.IsLoadingPanel() && _loading_panel_set == false)
		{
			mgr.StartIndicatorPanel(0.5f);
			_loading_panel_set = true;
		}
	}
	//ローディングパネルの終了
	private void EndLoadingPanel()
	{
		GameMgr mgr = GameMgr.GetInstance();
		if (_loading_panel_set)
		{
			mgr.EndIndicatorPanel();
			_loading_panel_set = false;
		}
	}


	//リクエストコルーチン
	private IEnumerator RequestCoroutine()
	{
		Common.DebugTimeOut("httpSimple RequestCoroutine Start :" + mUrl);
        s_now_request_cnt++;
		//ローディングパネル開始
		StartLoadingPanel();
		//WWW生成
		if(mPostData.Count > 0)
		{
			//ヘッダ情報を追加
			foreach (System.Collections.Generic.KeyValuePair<string, string> entry in mForm.headers)
			{
				// Copies the form's own headers, such as the content type, so the raw form.data
				// body is described correctly; a caller header with the same key is overwritten.
				mHeaders[ System.Convert.ToString( entry.Key ) ] = System.Convert.ToString( entry.Value );
			}
			string jsonStr = Common.ConvertObjectToJsonStr( mPostData );
			// All fields travel together as one encrypted JSON string under req_data rather than
			// as separate form fields.
			string sendData = TextUtil.EncryptText( jsonStr,"YOUR_ENCRYPTION_KEY" );
			mForm.AddField( "req_data" , sendData );
			
			//URLの表示
			Common.Log2("HttpSimple::" + mUrl, Common.LogLv.BASIC);
			Common.Log2( "req_data[json]=>" + jsonStr ,Common.LogLv.BASIC );
			Common.Log2( "req_data[encript]=>" + sendData ,Common.LogLv.BASIC );
			mWww = new WWW(mUrl, mForm.data, mHeaders);
			Common.Log2("HttpSimple::WWW(mUrl, mForm.data", Common.LogLv.BASIC);
		}
		else
		{
			mWww = new WWW(mUrl);
		}
		Common.Log2("HttpSimple::1", Common.LogLv.BASIC);
		//ロードスレッドの優先度
		mWww.threadPriority = ThreadPriority.Low;
		Common.Log2("httpSimple WWW start ",Common.LogLv.BASIC);
		//完了待ち
		yield return mMonoBehaviour.StartCoroutine(CheckTimeout());
		//完了
		Common.Log2("httpSimple WWW end   ", Common.LogLv.BASIC);
		// Set before the callbacks run, so IsCmp already returns true inside them.
		_is_cmp = true;
		//データ通信成功か？
		if (!mDisposed && !isTimeOut && string.IsNullOrEmpty(mWww.error))
		{
			_is_error = false;
			if(mOnDone != null) mOnDone(mWww);
		}
		//通信失敗
		else
		{
			//完了
			if(!mDisposed && mWww.error != null)
			{
				Common.Log2("httpSimple:error" + mWww.error ,Common.LogLv.BASIC);
			}
			_is_error = true;

			// A timeout is reported only through OnTimeOut, never through OnFail as well.
			if(isTimeOut)
			{
				if(mOnTimeOut != null) mOnTimeOut();
			}
			else
			{
				if(mOnFail != null) mOnFail(mWww);
			}
		}

		// ローディングパネル停止
		EndLoadingPanel();
		Common.DebugTimeOut("httpSimple RequestCoroutine end   :" + mUrl);
        s_now_request_cnt--;
	}

	private IEnumerator CheckTimeout()
	{
		// Samples progress about once per second so that a stalled connection can be told apart
		// from a slow one.
		float startTime = Time.time;
		float prevTime = Time.time;
		float prevPercent = -1;
		float oneSecPrecent = -1;

		// 完了するまでループ
		while (!mDisposed && !mWww.isDone)
		{
			//================================
			// １秒ごとに前回からの進捗率を記憶
			//================================
			if (prevPercent < 0)
			{
				prevPercent = mWww.progress;
				prevTime = Time.time;
			}
			// ネットが切れた時の為、経過時間も調べる
			else if (Time.time - prevTime >= 1f)
			{
				float p = mWww.progress;
				// Example: progress 0.40 one second and 0.45 the next gives 0.05, which counts as
				// still moving.
				oneSecPrecent = p - prevPercent;
				prevPercent = p;
				prevTime = Time.time;
			}

			//=============
			// 、timeout関連の時間制限を使う場合
			//=============
			if (mTimeout > 0 && Time.time - startTime >= mTimeout)
			{
				// With mTimeout 10, the first frame at 10 s or later times out if the last
				// one-second sample moved by less than 0.01. If no sample has been taken yet, the
				// value is still -1 and the request times out. A download that keeps moving is
				// checked again every frame and can run past the limit.
				if(oneSecPrecent < 0.01f)
				{
					isTimeOut = true;
					break;
				}
				else
				{
					yield return null;
				}
			}
			//=============
			// timeout関連を使わない場合
			//=============
			else
			{
				yield return null;
			}
		}
		
		// Also leaves when Dispose is called mid-request, which is then reported through the
		// failure path.
		yield return null;
	}

	public static int GetNowDownloadCnt()
	{
		return s_now_request_cnt;
	}
}
