/*
 * Sends game API requests to the server as Unity coroutines and turns the replies into
 * dictionaries and error codes. A caller calls Startup, fills Url, Field and the callbacks, then
 * ConnectionWithRequest, which adds a Basic auth header and starts tmp_reqeust_main_proc. That
 * coroutine waits until no other request is running and fetches a token first when none is kept.
 * It then adds user, token and pending game state to the form, posts it, and reads the reply
 * through ParseResposData and GetErrorIDResposData. Static flags serialize requests across
 * instances, and a static next token passes from one reply to the next request; each request ends
 * by showing an error panel or by calling the success or fail callback.
 */
using LitJson;
using MsgPack;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using GameLib;
using System.Collections.Specialized;

/// <summary>
/// An instance keeps its Url and Field after a request, so ReConnectRequest sends the same form
/// again without refilling it.
/// </summary>
public class HttpRequest2
{
	/// <summary>
	/// Result codes read from res_code. GetErrorIDResposData and GetResponseCode cast the parsed
	/// integer straight to this enum, so the order matters; for example, 2 is MAINTE.
	/// </summary>
	public enum RESPONSE_CODE
	{
		OK = 0,
		ERROR,
		MAINTE,				// サーバーメンテナンス
		BIN_VERSION,		// バイナリのバージョンが違う
		SERVER_VERSION_DIFF,// サーバーのDBのバージョンが違う
		ALREADY_TAKEOVER,	// 引継ぎ済み
		INVALID_TOKEN,		// トークンが不正
		BAN_USER,			// BAN処置にあったユーザー
		ERROR_AUTH,			// Authチェックエラー
		ERROR_AUTH_SV,		// サーバー間通信ににエラーがあったとき
	};

	/// <summary>
	/// Internal error ids stored in _error_id. From 1001 they count up, so MAINTE is 1005 and
	/// HAVE_ERROR is 1013. A server-supplied error_id can also land in _error_id unchanged.
	/// </summary>
	protected enum ERROR_ID
	{
		NONE = 0,
		SERVER_ERROR = 1001,
		SERVER_TIMEOUT_ERROR,
		RESPONSE_ERROR,
		TOKEN_ERROR,
		MAINTE,				// サーバーメンテナンス
		BIN_VERSION,		// バイナリのバージョンが違う
		SERVER_VERSION_DIFF,// サーバーのDBのバージョンが違う
		ALREADY_TAKEOVER,	// 引継ぎ済み
		INVALID_TOKEN,		// トークンが不正
		BAN_USER,			// BAN処置にあったユーザー
		ERROR_AUTH,		// Authチェックエラー
		ERROR_AUTH_SV,		// サーバー間通信ににエラーがあったとき
		HAVE_ERROR,			//エラーイベント
	}

	/// <summary>
	/// With any bit set, the reply text is kept raw in _return_data_simple and is not parsed. Only
	/// the exact value DATA drops the OS, platform, version and date fields from the form, so WEB
	/// or WEB|DATA still send them.
	/// </summary>
	[System.Flags]
	public enum SIMPLE_MODE
	{
		NONE = 0x00,		//通常モード
		WEB = 0x01,			//HTML版と同じ
		DATA = 0x02,		//dataが戻ってくる
	}

	/// <summary>
	/// Path of the token endpoint, joined to the web server URL by tmp_get_token_reqeust_proc.
	/// </summary>
	private const string SignaturePath = "web/token/get_token.php";

	/// <summary>
	/// Form keys for the user id and UUID, sent with both the token request and the main request.
	/// </summary>
	public const string UserIdName = "ui";
	public const string TokenIdName = "uu";

	private const string paramName_sv = "sv";
	private const string paramName_iv = "iv";

	/// <summary>
	/// Key under which the token is read from the token reply and sent in the main form; the push
	/// settings JSON reuses it for the device token.
	/// </summary>
	private const string TokenParamName = "token";
	/// <summary>
	/// Reply key holding the token for the next request, stored in the static _next_token.
	/// </summary>
	private const string NextTokenParamName = "next_token";
	private const string BinVersionName = "binVer";
	private const string OSTypeKey = "OSType";
	private const string PlatformType = "platformType";	// 0は未設定22はiOS23はその他Android
	private const string ServerVersionName = "serverVer";
	private const string LastInformationDateName = "lastInfoDate";
	private const string requestDateName = "reqDate";

	// レスポンス情報
	public const string ResponceCodeName = "res_code";
	/// <summary>
	/// Read by GetErrorIDResposData into _server_msg for the maintenance panel; the next key does
	/// the same for the update panel.
	/// </summary>
	public const string ResponceMainteMsg = "mainte_msg";
	public const string ResponceBinVerMsg = "bin_ver_msg";
	/// <summary>
	/// When this key parses to 0, ParseResposData rebuilds the whole result with
	/// Common.JsonData2DictionaryEx instead of the shallow copy of top-level JSON entries.
	/// </summary>
	public const string ResponceDataMultiMode = "res_multi_mode";

	// レスポンスキャッシュ情報
	public const string ReqCacheValidTimeKey = "res_cache_valid_time";

	// Requestデータ情報
	public const string RequestOpeningStep = "req_openingStep";
	public const string ResponseNotificationKey = "res_notification";
	public const string RequestNotificationKey = "req_notification";

	// userInfo Get情報
	public const string UserInfoKey = "user_info";

	// ItemListUpdate情報
	public const string ReqUpdateItemKey = "req_update_item";

	// LocalFlagsUpdate情報
	public const string ReqLocalFlagsKey = "req_local_flags";


	// testflag更新
	public const string ReqFlagKey = "req_flag";
	public const string ResFlagKey = "res_flag";

	// 強制ダウンロード
	public const string ResResVerKey = "res_res_ver_key";

	// カード一覧情報
	public const string ResUpdateItemKey = "res_update_item";

	// カード一覧情報
	public const string ResUpdateCharaItemKey = "res_update_chara_item";

	// カード更新
	public const string ReqUpdateCharaKey = "req_update_chara";

	// チュートリアルフラグの更新
	public const string ReqUpdateTutorialKey = "req_update_tutorial";

	//URLSchema
	public const string ReqURLScheme = "req_us_response";

	/// <summary>
	/// Keys for the user and password given to SetBasicArgs; SetBasic needs both to build the
	/// Authorization header.
	/// </summary>
	public enum BASIC_KEY
	{
		USER,// = "userID",
		PASS,//  = "userPass",
	}

	/// <summary>
	/// Static counter shared by all instances. CreateReqID hands out 0, 1, 2 and so on, and the
	/// value goes into the ri query of both requests.
	/// </summary>
	protected static int s_req_id = 0;
	/// <summary>
	/// Holds an ERROR_ID value, or a raw error_id from the server, for the request in progress;
	/// NONE means success.
	/// </summary>
	protected int _error_id = 0;
	protected int _req_id = 0;

	//二重リクエスト防止とエラー処理
	private static bool s_is_exec = false;
	/// <summary>
	/// s_is_exec is true while one request coroutine owns the connection, and it makes all others
	/// wait. This flag is set by onErrorEnd and makes every queued request drop itself until
	/// SystemSyncFlagReset or ReConnectRequest clears it.
	/// </summary>
	private static bool s_is_error = false;

	/// <summary>
	/// Host object created by Startup or ReConnectRequest. Its CoroutineHost runs all the
	/// coroutines, and tmp_delete_sys_obj destroys it when a request ends.
	/// </summary>
	private GameObject _game_obj = null;
	private MonoBehaviour _mono_behaviour = null;
	
	private string _url;
	private Dictionary<string, object> _field = null;
	private Dictionary<string, string> _header = null;

	private string _token = string.Empty;
	/// <summary>
	/// Static, so a token received by any instance is used by the next request of any instance; it
	/// is set back to null once used.
	/// </summary>
	private static string _next_token = null;
	private Dictionary<BASIC_KEY, string> _base_args = null;

	private Action<HttpRequest2> _connection_success_method = null;
    private Action<HttpRequest2> _connection_fail_method = null;

	/// <summary>
	/// When false, no token, user fields or pending game state are added to the form, and no token
	/// request is made.
	/// </summary>
	private bool _chk_token_flg = true;// トークンのチェックの有無

	private bool _isItemUpdateFlag = false;

	//ユーザ指定用パラメーター
	private object _user_param = null;

	// HTTPクラス関係
	protected WWW _www;
	/// <summary>
	/// Seconds given to HttpSimple as the timeout for both the token request and the main request.
	/// </summary>
	private float _timeOut = 20.0f;

	private bool _loading_panel_flag = true;

	private bool _loading_error_panel_flag = true;
	private bool _loading_error_retry_flag = true;
	/// <summary>
	/// 0 while an error panel waits, 1 after retry, 2 after cancel; the two button handlers set it.
	/// </summary>
	private int _error_panel_result = 0;

	private SIMPLE_MODE _simple_mode = SIMPLE_MODE.NONE;

	// データ類
	private Dictionary<string, object> _return_data = null;

	/// <summary>
	/// Raw reply text when simple mode is not NONE; _return_data is not filled in that case.
	/// </summary>
	private string _return_data_simple = null;

	/// <summary>
	/// Message for the maintenance or update panel, set by GetErrorIDResposData.
	/// </summary>
	protected String _server_msg = String.Empty;
    /// <summary>
    /// Last URL scheme id and param recorded by SetLastURLSchemeParam, compared so the same pair is
    /// not sent again.
    /// </summary>
    private static string lastURLSchemeId = String.Empty;
    private static string lastURLSchemeParam = String.Empty;

	public float TimeOutSecond
	{
		get
		{
			return _timeOut;
		}
		set
		{
			_timeOut = value;
		}
	}

	/// <summary>
	/// When set, each main request asks for an item update with req_update_item=1; nothing here
	/// clears it after sending.
	/// </summary>
	public bool IsItemUpdateFlag
	{
		set
		{
			_isItemUpdateFlag = value;
		}
	}

	/// <summary>
	/// Sent as serverVer in both requests. ToString is called on it there, so it must be set before
	/// any request runs.
	/// </summary>
	public static string ServerVersion
	{
		get;
		set;
	}

	/// <summary>
	/// シンプルモードをセットします
	/// </summary>
	public void SetSimpleMode( SIMPLE_MODE mode )
	{
		_simple_mode = mode;
	}

	/// <summary>
	/// システム同期フラグをリセットします
	/// </summary>
	public static void SystemSyncFlagReset()
	{
		// Clearing both lets queued requests go ahead after an error ended with onErrorEnd, which
		// leaves s_is_error true.
		s_is_exec = false;
		s_is_error = false;
	}

	/// <summary>
	/// リクエストIDを作成する
	/// </summary>
	protected int	CreateReqID()
	{
		int		result;
		// Returns the current value and then advances it, so the first request gets 0.
		result = s_req_id;
		s_req_id++;
		return result;
	}

	/// <summary>
	/// WWWインスタンスが取得出来なければ null が返る
	/// 内容が空でも HTML ページデータが設定されていればそれは ERROR ではない
	/// 主に HTML ページが帰ってくる WEB 版との比較に使う
	/// </summary>
	public WWW GetWWW()
	{
		// Set in OnDone and OnFail but not on timeout, so after a timeout this still holds an
		// earlier response or null.
		return _www;
	}

	/// <summary>
	/// リクエストを立ち上げる前に最初に呼び出す
	/// </summary>
	public void Startup()
	{
		// Must run before ConnectionWithRequest, because the coroutine needs the CoroutineHost
		// added here. Clear at the end drops any earlier URL, form, header, basic args and
		// callbacks.
		GameMgr game_mgr = GameMgr.GetInstance();
		_game_obj = game_mgr.CreateSysObj("sys:" + GetType().Name);
		_mono_behaviour = _game_obj.AddComponent<CoroutineHost>();
		_req_id = CreateReqID();
		_error_panel_result = 0;
		Clear();
	}

	protected void tmp_delete_sys_obj()
	{
		// Returns early when the host is already gone, so a second end call does nothing here.
		if( _game_obj == null ) return;

		GameMgr game_mgr = GameMgr.GetInstance();
		game_mgr.DeleteSysObj( _game_obj );
		// Nulling both lets ReConnectRequest see that a new host must be created.
		_game_obj = null;
		_mono_behaviour = null;
	}

	/// <summary>
	/// 必要なデータを消去します。
	/// </summary>
	public void Clear()
	{
		// User param, simple mode, panel flags, timeout and the item update flag are not reset
		// here.
		_url = String.Empty;
		_connection_success_method = null;
		_connection_fail_method = null;
		_field = new Dictionary<string, object>();
		_header = new Dictionary<string, string>();
		_base_args = new Dictionary<BASIC_KEY, string>();
		_token = String.Empty;
		_chk_token_flg = true;
		_error_msg = String.Empty;
	}

	/// <summary>
	/// 連想配列の追加データを取得します
	/// </summary>
	public object GetUserParam()
	{
		return _user_param;
	}

	/// <summary>
	/// 連想配列に追加したいデータを入れます
	/// </summary>
	public void SetUserParam( object param )
	{
		_user_param = param;
	}

	/// <summary>
	/// 【URL】を設定/取得します
	/// </summary>
	public String Url
	{
		get { return _url; }
		set { _url = value; }
	}

	/// <summary>
	/// 【フィールドデータ】を設定/取得します
	/// </summary>
	public Dictionary<string, object> Field
	{
		get { return _field; }
		set { _field = value; }
	}

	/// <summary>
	/// 【ヘッダ】を設定/取得します
	/// </summary>
	public Dictionary<string, string> Header
	{
		get { return _header; }
		set { _header = value; }
	}

	/// <summary>
	/// チェックトークンフラグの設定を取得/設定します
	/// </summary>
	public bool ChkTokenFlg
	{
		get { return _chk_token_flg; }
		set { _chk_token_flg = value; }
	}

	/// <summary>
	/// ロード中パネルの表示フラグを設定します
	/// </summary>
	/// <param name="enable"></param>
	public void SetLodingPanel( bool enable , bool enable_error_panel, bool enable_error_retry_btn  )
	{
		_loading_panel_flag = enable;
		SetErrorPanel( enable_error_panel , enable_error_retry_btn );
	}

	/// <summary>
	/// エラー時にパネルを表示するフラグを設定します
	/// </summary>
	public void SetErrorPanel( bool enable_error_panel ,bool enable_error_retry_btn )
	{
		_loading_error_panel_flag = enable_error_panel;
		_loading_error_retry_flag = enable_error_retry_btn;
	}

	public void SetErrorPanelRetry( bool isEnableRetry )
	{
		_loading_error_retry_flag = isEnableRetry;
	}

	/// <summary>
	/// リクエストを再開始します( error_page 状態 /failed イベントから呼び出される状態を想定しています )
	/// </summary>
	public void ReConnectRequest()
	{
		// The old token is dropped. A fresh one is fetched only if _next_token is still null when
		// the coroutine runs.
		_token = string.Empty;
		_error_id = (int)ERROR_ID.NONE;
		// The shared busy and error flags are cleared so the new coroutine neither waits on nor is
		// discarded because of the request that failed. The kept next_token is left as it is.
		s_is_exec = false;
		s_is_error = false;

		// The host is normally gone after one of the end handlers, so it is recreated before the
		// request restarts with the Url and Field it still holds.
		if( _game_obj == null )
		{
			_game_obj = GameMgr.GetInstance().CreateSysObj("sys:" + GetType().Name);
			_mono_behaviour = _game_obj.AddComponent<CoroutineHost>();
		}

		ConnectionWithRequest();
	}

	/// <summary>
	/// コールバ登録用関数群
	///  a_fool_method：リクエストが失敗していた場合に起動する
	/// a_success_method：リクエストが成功していた場合に起動する
	/// </summary>
	public void SetCallBack( Action<HttpRequest2> a_fail_method = null , Action<HttpRequest2> a_success_method = null )
	{
		// Either may be null; the end handlers check before calling.
		_connection_fail_method = a_fail_method;
		_connection_success_method = a_success_method;
	}

	/// <summary>
	/// Takes effect when ConnectionWithRequest calls SetBasic. Call it after Startup, since Clear
	/// replaces the dictionary.
	/// </summary>
	public void SetBasicArgs( string a_user , string a_pass )
	{
		_base_args[BASIC_KEY.USER] = a_user;
		_base_args[BASIC_KEY.PASS] = a_pass;
	}

	public Dictionary<BASIC_KEY, string> GetBasicArgs()
	{
		return _base_args;
	}

	public string GetBasicArgs( BASIC_KEY a_key )
	{
		// The dictionary indexer throws KeyNotFoundException when the key was never set.
		return _base_args[a_key];
	}


	/// <summary>
	/// Shows the retry/cancel panel when retries are allowed; otherwise it shows the go-to-top
	/// panel with only the cancel handler. It then waits one frame at a time until a handler sets
	/// _error_panel_result. With error panels off it ends at once and the result stays 0.
	/// </summary>
	protected IEnumerator StartError_Panel(int errorId)
	{
		GameMgr game_mgr = GameMgr.GetInstance();
		bool is_panel = false;
		_error_panel_result = 0;

		if( _loading_error_panel_flag )
		{
			if( _loading_error_retry_flag )
			{
				is_panel = true;
				Singleton<ErrorPanelCtrl>.GetInstance().StartErrorPanel(_onClickRetryBtn , _onClickCancelBtn);
			}
			else
			{
				is_panel = true;
				Singleton<ErrorPanelCtrl>.GetInstance().StartErrorPanel_gotoTop(errorId, _onClickCancelBtn);
			}
		}

		//パネルが動いていたら停止
		if( is_panel )
		{
			while( _error_panel_result == 0 )
			{
				yield return null;
			}
		}
        Common.Log2("aa",1);
	}

    /// <summary>
    /// Like StartError_Panel, but it always uses the custom go-to-top panel with the server's
    /// message and only the cancel handler.
    /// </summary>
    protected IEnumerator StartError_PanelCustom(int errorId,string errorMessage)
    {
        GameMgr game_mgr = GameMgr.GetInstance();
        bool is_panel = false;
        _error_panel_result = 0;
        
        if( _loading_error_panel_flag )
        {
            is_panel = true;
            Singleton<ErrorPanelCtrl>.GetInstance().StartCustomErrorPanel_gotoTop(errorId , _onClickCancelBtn , errorMessage );
        }
        
        //パネルが動いていたら停止
        if( is_panel )
        {
            while( _error_panel_result == 0 )
            {
                yield return null;
            }
        }
        Common.Log2("aa2",1);
    }

	/// <summary>
	/// This panel and the next two open whatever _loading_error_panel_flag says, then wait for
	/// _error_panel_result to become nonzero.
	/// </summary>
	protected IEnumerator StartErrorPanelMainte( String msg )
	{//メンテナンスエラーパネルを起動した場合戻ってくるか確認してません(メンテナンスの時点で起動停止)
		Singleton<ErrorPanelCtrl>.GetInstance().StartErrorPanel_Mainte( _onClickCancelBtn , msg );
		
		while( _error_panel_result == 0 )
		{
			yield return null;
		}
	}
	
	protected IEnumerator StartErrorPanelUpdate( String msg )
	{//バージョンエラーパネルをを起動した場合戻ってくるか確認してません(バージョンの時点で起動停止)
	Singleton<ErrorPanelCtrl>.GetInstance().StartErrorPanel_Update( msg );
		
		while( _error_panel_result == 0 )
		{
			yield return null;
		}
	}
	
	protected IEnumerator StartErrorPanelBan( String a_message = "不正な操作が確認されたため\nこのユーザーIDは凍結されました。" )
	{
		Singleton<ErrorPanelCtrl>.GetInstance().StartErrorPanel_Ban( a_message );
		while( _error_panel_result == 0 )
		{
			yield return null;
		}
		
	}

	/// <summary>
	/// メインとなるリクエストコルーチン
	/// </summary>
	protected IEnumerator tmp_reqeust_main_proc()
	{
		//フラグが落ちるまでまつ
		while( s_is_exec )
		{
			// Waits one frame per pass until the running request clears s_is_exec. Coroutines
			// resume one at a time, so the first waiter to resume sets it again below and the
			// others keep waiting.
			yield return null;
		}

		//エラーになっていたら破棄
		if( s_is_error )
		{
			// A request that meets s_is_error ends here. Neither callback is called and its host
			// object is left in place.
			Common.Log2("despose request:" + _url);
			yield break;
		}

		Common.Log2( "exe request:" + _url );

		// Every exit path below ends in onCmpEnd, onErrorEnd or onErrorEnd_notErrorPanel, and each
		// of these clears this flag.
		s_is_exec = true;

		// A token is fetched only when the previous reply passed none on. The loop repeats the
		// fetch after the user picks retry on the panel.
		if( _chk_token_flg && _next_token == null )
		{
			bool token_loop = true;
			while( token_loop )
			{
				yield return _mono_behaviour.StartCoroutine(tmp_get_token_reqeust_proc());

				// With panels off, any token failure ends at once through the fail callback,
				// without setting s_is_error.
				if( !_loading_error_panel_flag && _error_id != (int)ERROR_ID.NONE )
				{
					onErrorEnd_notErrorPanel();
					yield break;
				}

				switch( _error_id )
				{
				case (int)ERROR_ID.NONE:
					token_loop = false;
					break;
				case (int)ERROR_ID.BIN_VERSION:
					yield return _mono_behaviour.StartCoroutine( StartErrorPanelUpdate( _server_msg ) );
					onErrorEnd();
					yield break;
				case (int)ERROR_ID.MAINTE:
					yield return _mono_behaviour.StartCoroutine( StartErrorPanelMainte( _server_msg ) );
					onErrorEnd();
					yield break;
				default:
					// Token failures arrive here as TOKEN_ERROR or a server error id. After a
					// network failure the token proc turned retry on, so the retry/cancel panel
					// shows; a server-side error left it off, so the go-to-top panel shows. Result
					// 2 ends the request, and result 1 fetches again.
					yield return _mono_behaviour.StartCoroutine(StartError_Panel(_error_id));

					if( _error_panel_result == 2 )
					{
						onErrorEnd();
						yield break;
					}
					break;
				}
			}
		}

		if( _chk_token_flg )
		{
			if( _next_token != null )
			{
				// A kept next token is encrypted and used once here; when it was null, the token
				// proc has already set _token.
				_token = Common.Encrypt( _next_token );
				_next_token = null;
			}

			// Token, user id, UUID and the two UserData values go into every token-checked
			// request.
			Field[TokenParamName] = _token;
			Field[UserIdName] =  UserData.GetUserId().ToString();
			Field[TokenIdName] =  UserData.GetUUId();
			Field[paramName_sv] = UserData.GetSv();
			Field[paramName_iv] = UserData.GetIv();


			// 起動ステップを送る
			if( UserData.IsOpeningStepUpdate )
			{
				Field[RequestOpeningStep] = UserData.GetOpeningStep();
				// The flag is cleared as soon as the step is queued, so later requests do not send
				// it unless it is set again.
				UserData.IsOpeningStepUpdate = false;
			}

			//プッシュ設定
			PushNotificationManager pnm = Singleton<PushNotificationManager>.GetInstance();
			// Push settings go only with a device token while notifications are on, or with isOn 0
			// while they are off. With notifications on and no device token, nothing is sent.
			if( pnm.IsTimingSendNotification )
			{
				Dictionary<string,object> pnfnSetting = new Dictionary<string, object>();

				bool isSend = false;
				// 通知が有効になっている
				if( pnm.UserNotificationSetting )
				{
					string notificationToken = pnm.GetDeviceToken();
					if( !string.IsNullOrEmpty( notificationToken ) )
					{
						pnfnSetting[TokenParamName] = notificationToken;
						pnfnSetting["isOn"] = "1";
						isSend = true;
					}
				}
				else
				{
					pnfnSetting["isOn"] = "0";
					isSend = true;
				}

				if( isSend )
				{
					// 0: ANDRIOD GCM CLOSED
					// 1: ANDRIOD GCM OPEN
					pnfnSetting["req_use_gcm"] = 0;
					if( pnm.IsUseGCM() )
					{
						pnfnSetting["req_use_gcm"] = 1;
					}

					// The settings dictionary goes as one JSON string under req_notification.
					string pnfnSettingStr = Common.ConvertObjectToJsonStr( pnfnSetting );

					Field[RequestNotificationKey] = pnfnSettingStr;
				}
			}

			// チュートリアル
			SceneTutorialManager sceneTutorialManager = Singleton<SceneTutorialManager>.GetInstance();

			// Pending tutorial scene data is sent as JSON under scene_data only when it is
			// non-empty; the flag is cleared either way.
			bool update_flg = GameMgr.GetInstance().IsUpdateTutorialFlag();

			// フラグがたっていたら更新
			if( update_flg )
			{
				GameMgr game_mgr = GameMgr.GetInstance();
				Dictionary<int,int> tutorial_scene = game_mgr.GetTutorialSceneData();
				Dictionary<string,object> updateTutorialStr = new Dictionary<string, object>();
				updateTutorialStr["scene_data"] = tutorial_scene;

				if( tutorial_scene.Count > 0 )
				{
					Field[ReqUpdateTutorialKey] = Common.ConvertObjectToJsonStr(updateTutorialStr);

				}
				game_mgr.ClearTutorialFlag();
			}

			// 今度チュートリアルを書き変えるのはチュートリアルが進んだとき
			sceneTutorialManager.SetUpdateFlg( true );
			
			// A URL scheme id/param pair is sent only when both exist and differ from the pair
			// recorded by SetLastURLSchemeParam; otherwise the stored data is deleted. When the
			// pair is sent, the data is left in place here.
			if( URLSchemeReader.ExistURLSchemeData() )
			{

				
				string code_id = URLSchemeReader.GetURLSchemeParam("id");
				string code_param = URLSchemeReader.GetURLSchemeParam("param");
				
				if( code_id == null || code_param == null )
				{
					//書式が正しくないので何もせずデータを削除
					URLSchemeReader.DeleteURLSchemeData();
				}
				else if( lastURLSchemeId == code_id && lastURLSchemeParam == code_param )
				{
					//同じものを送ってしまうので何もせずデータを削除
					URLSchemeReader.DeleteURLSchemeData();
				}
				else
				{
					Field["us_code_id"] = code_id;
					Field["us_code_param"] = code_param;	
				}
			}

			
			//リクエストプールをフラグ化して送る
			if( GameLib.DataRequestPool.IsExistRequest() )
			{
				// Pending data requests go as one flag string under udreq. The pool is then reset
				// whether anything was pending or not.
				string requestDataFlag = GameLib.DataRequestPool.GetRequestFlag();
				Field["udreq"] = requestDataFlag;
			}

			//カード更新用処理
			GameLib.DataRequestPool.Reset();

			if( _isItemUpdateFlag )
			{
				Field[ReqUpdateItemKey] = 1;
			}

			// Local flags go only when marked changed; test flag updates go when FlagManager
			// returns non-null.
			if( LocalFlags.IsDusty() )
			{
				string FlagStr = LocalFlags.GetFlagStr();
				Field[ReqLocalFlagsKey] = FlagStr;
			}

			string update_flag = FlagManager.GetUpdateData_toRequest();
			if( update_flag != null )
			{
				Field[ReqFlagKey] = update_flag;
			}

		}

		// The request date is taken once before the loop, so a retry sends the same reqDate.
		DateTime now = TimeManager.GetNowDateTime();
		String nowString = TimeManager.DateTime2String( now , "yyyy-MM-dd HH:mm:ss" );

		// With RetryCount 0, retryNum < RetryCount is never true. A network failure or timeout
		// therefore goes straight to the error panel, without the one-second wait.
		const int RetryCount = 0;
		int retryNum = 0;
		
		while( true )
		{
			bool isRetry = false;
			bool is_cmp = false;
			// The request id is appended as the ri query parameter.
			_url = Common.AddURLGetQuery( _url ,  "ri=" + _req_id  );
			HttpSimple http = new HttpSimple( _mono_behaviour , _url );
			// Header is copied for each attempt, so later changes to Header do not reach a request
			// already built.
			http.Headers = new Dictionary<string, string>( Header );
			http.LoadingPanel = _loading_panel_flag;
			http.Timeout = TimeOutSecond;

			foreach( string key in Field.Keys )
			{
				// ToString is called on every Field value, so no value may be null.
				http.AddData( key , Field[key].ToString() );
			}

			// シンプルモードの場合はフローティングしてるので
			if( _simple_mode != SIMPLE_MODE.DATA )
			{
				// Client info is added on each attempt. lastInfoDate is the last-seen information
				// time, formatted and then turned into a long by TimeManager.String2Long.
				http.AddData( OSTypeKey , ( (int)Common.GetOSType() ).ToString() );
				http.AddData( PlatformType , ( (int)Common.GetPlatformType() ).ToString() );
				http.AddData( ServerVersionName, ServerVersion.ToString() );
				http.AddData( BinVersionName, Common.GetBinVersion().ToString() );
				http.AddData( LastInformationDateName ,TimeManager.String2Long( TimeManager.DateTime2String( Singleton<UserInfo>.GetInstance().LastSawInformationTime , "yyyy-MM-dd HH:mm:ss" ) ).ToString() );
				http.AddData( requestDateName , nowString );
			}

			http.OnDone = ( WWW www ) =>
			{
				
				Common.DebugTimeOut("HttpRequest2 http.Done Start ");
				if( _simple_mode != SIMPLE_MODE.NONE )
				{
					_return_data_simple = www.text;
					_error_id = (int)ERROR_ID.NONE;
				}
				else
				{
					_return_data = ParseResposData( www );
					_error_id = GetErrorIDResposData( _return_data );

					// 不正ステータスコードが帰ってきた時点で、ネクストトークンが送られてくる可能性があって
					// しまうため、エラーコードをチェックした後でネクストトークンをセットしてやる
					// 次通信から発行されたトークンを使うから
					if( _return_data.ContainsKey( NextTokenParamName ) )
					{
						string next_token = _return_data[NextTokenParamName].ToString();
						if( next_token != null )
						{
							_next_token = next_token;
						}
					}
				}
				
				// Setting is_cmp ends the frame-by-frame wait below.
				is_cmp = true;
				_www = www;
				_last_receive_url = www.url;

				Common.DebugTimeOut("HttpRequest2 http.Done End ");
			};

			// A transport failure and a timeout both mark the attempt for retry, which the panel
			// logic below turns into a retry/cancel prompt.
			http.OnFail = (WWW www) =>
			{
				log_respons_error_log( www.url , www.error );
				_error_id = (int)ERROR_ID.SERVER_ERROR;
				is_cmp = true;
				isRetry = true;
				_www = www;
			};

			http.OnTimeOut = () =>
			{
				Common.Log( "TIMEOUT:" + _url );
				_error_id = (int)ERROR_ID.SERVER_TIMEOUT_ERROR;
				is_cmp = true;
				isRetry = true;
			};


			//POST送信
			_last_access_url = _url;
			http.Request();

			while( !is_cmp )
			{
				yield return null;
			}

			//エラーパネルを起動する場合はここで判定を作る
			if( _loading_error_panel_flag )
			{
				// isRetry is reset on each pass. A retry choice resends the same form, and cancel
				// ends the request with onErrorEnd.
				if( isRetry )
				{
					if( retryNum < RetryCount )
					{
						retryNum++;
						yield return new WaitForSeconds( 1.0f );
					}
					else
					{
						SetErrorPanelRetry(true);
						yield return _mono_behaviour.StartCoroutine(StartError_Panel(0));
						if( _error_panel_result == 2 )
						{
							onErrorEnd();
							yield break;
						}
						retryNum = 0;
					}
					is_cmp = false;
					continue;
				}

				// A reply that arrived is handled by its error id. Success calls the success
				// callback, update and maintenance show their panels, and BAN shows ban_message
				// when present. Any other id shows err_message or the generic panel, with retry
				// off.
				switch( _error_id )
				{
					case (int)ERROR_ID.NONE:
						onCmpEnd();
						break;
					case (int)ERROR_ID.BIN_VERSION:
						yield return _mono_behaviour.StartCoroutine( StartErrorPanelUpdate( _server_msg ) );
						onErrorEnd();
						yield break;
					case (int)ERROR_ID.MAINTE:
						yield return _mono_behaviour.StartCoroutine( StartErrorPanelMainte( _server_msg ) );
						onErrorEnd();
						break;
					case (int)ERROR_ID.BAN_USER:
					{
						string message = null;
						if( _return_data.ContainsKey( "ban_message" ) )
						{
							message = _return_data["ban_message"].ToString();
						}
						yield return _mono_behaviour.StartCoroutine( StartErrorPanelBan(message) );
						onErrorEnd();
					}
						break;

	    			default:
	    				// The custom panel is used only when err_message is present and non-null.
	    				if( _return_data.ContainsKey("err_message") && _return_data["err_message"] != null )
	    				{
	    				    string err_message = _return_data["err_message"].ToString();
	    				    SetErrorPanelRetry(false);
	                        yield return _mono_behaviour.StartCoroutine(StartError_PanelCustom(_error_id,err_message));
	    				}else{
	    					SetErrorPanelRetry(false);
	                        yield return _mono_behaviour.StartCoroutine(StartError_Panel(_error_id));
	    				}
	    				onErrorEnd();
	    				yield break;
				}
			}
			else
			{
				// Without an error panel, success goes to the success callback and every other
				// outcome goes to the fail callback and clears s_is_error.
				if( _error_id == (int)ERROR_ID.NONE )
				{
					onCmpEnd();
				}
				else
				{
					onErrorEnd_notErrorPanel();
				}
			}
			break;
		}
	}

    /// <summary>
    /// Records the current URL scheme pair so the main request stops sending it; either value may
    /// be null if the reader returns null.
    /// </summary>
    public static void SetLastURLSchemeParam()
    {
        string id = URLSchemeReader.GetURLSchemeParam("id");
        string param = URLSchemeReader.GetURLSchemeParam("param");
        
        lastURLSchemeId = id;
        lastURLSchemeParam = param;
    }

	public static string last_access_url
	{
		get
		{
			return _last_access_url;
		}
	}

	/// <summary>
	/// Used when panels are off. The fail callback runs, but s_is_error stays false, so queued
	/// requests go on.
	/// </summary>
	protected void onErrorEnd_notErrorPanel()
	{
		s_is_exec = false;
		s_is_error = false;
		tmp_delete_sys_obj();

		if( _connection_fail_method != null ) _connection_fail_method(this);
	}

	/// <summary>
	/// Sets s_is_error, so every request waiting in tmp_reqeust_main_proc is dropped until the
	/// flags are reset.
	/// </summary>
	protected void onErrorEnd()
	{
		s_is_exec = false;
		s_is_error = true;
		tmp_delete_sys_obj();

		if( _connection_fail_method != null ) _connection_fail_method(this);
	}

	/// <summary>
	/// Leaves s_is_error as it is. The host object is removed before the success callback runs.
	/// </summary>
	protected void onCmpEnd()
	{
		s_is_exec = false;
		tmp_delete_sys_obj();

		if( _connection_success_method != null ) _connection_success_method(this);
	}

	public void log_respons_error_log( string url , string error )
	{
		string log = String.Empty;
		log += url + "\n";
		log += " ERROR:" + error + " ";

		Common.Log2( log,1 );
	}

	public void log_respons_success_log( string url , string text )
	{
		string log = String.Empty;
		log += url + "\n";
		log += " CMP:" + text + " ";

		Common.Log2( log,1 );
	}

	/// <summary>
	/// トークン取得用のコルーチン
	/// </summary>
	protected IEnumerator tmp_get_token_reqeust_proc()
	{
		// The token request goes to the token endpoint with this instance's request id as ri, and
		// it sends the user and client info.
		string url = Common.GetWebServerURL( SignaturePath );

		const int RetryCount =0;
		int retryNum = 0;
		bool isRetry = false;

		// Retry is turned off at the start, so a server-side token error leads the caller to the
		// go-to-top panel; only a network failure or timeout turns it back on.
		SetErrorPanelRetry(false);
		
		while( true )
		{
			bool is_cmp = false;
			_error_id = (int)ERROR_ID.NONE;
			url = Common.AddURLGetQuery( url , "ri=" + _req_id );
			HttpSimple http = new HttpSimple( _mono_behaviour , url );
			http.Headers = new Dictionary<string, string>( Header );
			http.LoadingPanel = _loading_panel_flag;
			http.AddData( BinVersionName, Common.GetBinVersion().ToString() );
			http.Timeout = TimeOutSecond;
			http.AddData( UserIdName , UserData.GetUserId().ToString() );
			http.AddData( TokenIdName , UserData.GetUUId() );
			http.AddData( OSTypeKey , ((int)Common.GetOSType()).ToString() );
			http.AddData( PlatformType , ((int)Common.GetPlatformType()).ToString() );
			http.AddData( ServerVersionName, ServerVersion.ToString() );
			http.AddData( BinVersionName, Common.GetBinVersion().ToString() );
			http.AddData( LastInformationDateName ,TimeManager.String2Long( TimeManager.DateTime2String( Singleton<UserInfo>.GetInstance().LastSawInformationTime , "yyyy-MM-dd HH:mm:ss" ) ).ToString() );

			// An error reply ends with its error id, and a reply without a token gives
			// TOKEN_ERROR. Otherwise the token is encrypted into _token and written to Field along
			// with the UUID.
			http.OnDone = ( WWW www ) =>
			{
				string token = null;
				Dictionary<string, object> data = ParseResposData( www );
				_error_id = GetErrorIDResposData( data );
				
				if( _error_id != (int)ERROR_ID.NONE )
				{
					is_cmp = true;
					return;
				}
				
				if( data.ContainsKey( TokenParamName ) )
				{
					token = data[TokenParamName].ToString();
				}
				
				if( token == null )
				{
					Log( "TOKEN RESPONSE ERROR　(TOKEN NOT FOUND)!!! main_url:" + _url + "  " );
					_error_id = (int)ERROR_ID.TOKEN_ERROR;
				}
				else if( token != null )
				{
					_token = Common.Encrypt( token );

					Field[TokenParamName] = _token;
					Field[TokenIdName] =  UserData.GetUUId();
					this._error_id = GetErrorIDResposData( data );
				}
				
				is_cmp = true;
			};

			http.OnFail = ( WWW www ) =>
			{
				log_respons_error_log( www.url , www.error );
				Log( "TOKEN RESPONSE ERROR!!!" );
				_error_id = (int )ERROR_ID.TOKEN_ERROR;
				is_cmp = true;
				isRetry = true;
			};

			http.OnTimeOut = () =>
			{
				Log( "TOKEN RESPONSE TIMEOUT ERROR!!!" + url );
				_error_id = (int)ERROR_ID.TOKEN_ERROR;
				is_cmp = true;
				isRetry = true;
			};

			//GETとPOSTの送信データを取得
			_last_access_url = url;
			http.Request();

			while( !is_cmp )
			{
				yield return null;
			}

			// This proc shows no panel itself. After a network failure it returns with TOKEN_ERROR
			// and retry enabled, and tmp_reqeust_main_proc decides what happens next. With panels
			// off it returns after one attempt.
			if( _loading_error_panel_flag )
			{
				if( isRetry )
				{
					if( retryNum < RetryCount )
					{
						retryNum++;
						yield return new WaitForSeconds( 1.0f );
					}
					else
					{
						SetErrorPanelRetry(true);
						yield break;
					}
					continue;
				}
			}
			break;
		}
	}

	private static string _last_access_url = string.Empty;
	private static string _last_receive_url = string.Empty;
	public static string last_receive_url
	{
		get
		{
			return _last_receive_url;
		}
	}

	/// <summary>
	/// RESPONSEからIDを取得します
	/// </summary>
	/// <returns>The error.</returns>
	protected int GetErrorIDResposData( Dictionary<string, object> res_data )
	{
		// A reply without res_code gives RESPONSE_ERROR; a non-numeric code makes int.Parse throw.
		if( !res_data.ContainsKey( ResponceCodeName ) )
		{
			return (int)ERROR_ID.RESPONSE_ERROR;
		}

		RESPONSE_CODE code;
		code = (RESPONSE_CODE)int.Parse( res_data[ResponceCodeName].ToString() ) ;

		// Example: res_code 2 is MAINTE; it copies mainte_msg into _server_msg and returns 1005. A
		// code below 0 or above 9 matches no case and returns HAVE_ERROR.
		switch( code )
		{
		case RESPONSE_CODE.OK:
			return (int)ERROR_ID.NONE;

		case RESPONSE_CODE.MAINTE:
			if( res_data.ContainsKey( ResponceMainteMsg ) ) _server_msg = res_data[ResponceMainteMsg].ToString();
			return (int)ERROR_ID.MAINTE;

		case RESPONSE_CODE.BIN_VERSION:
			if( res_data.ContainsKey( ResponceBinVerMsg ) ) _server_msg = res_data[ResponceBinVerMsg].ToString();
			return (int)ERROR_ID.BIN_VERSION;

		case RESPONSE_CODE.SERVER_VERSION_DIFF:
			return (int)ERROR_ID.SERVER_VERSION_DIFF;

		case RESPONSE_CODE.ALREADY_TAKEOVER:
			return (int)ERROR_ID.ALREADY_TAKEOVER;

		case RESPONSE_CODE.INVALID_TOKEN:
			return (int)ERROR_ID.INVALID_TOKEN;

		case RESPONSE_CODE.BAN_USER:
			return (int)ERROR_ID.BAN_USER;

		case RESPONSE_CODE.ERROR_AUTH:
			return (int)ERROR_ID.ERROR_AUTH;

		case RESPONSE_CODE.ERROR_AUTH_SV:
			return (int)ERROR_ID.ERROR_AUTH_SV;
			
		// For ERROR, the server's error_id is returned unchanged when present and may be any
		// integer; error_msg is kept for GetErrorMsg.
		case RESPONSE_CODE.ERROR:
			if( res_data.ContainsKey( "error_msg" ) )_error_msg = res_data["error_msg"].ToString();
			if( res_data.ContainsKey( "error_id" ) )return int.Parse(res_data["error_id"].ToString());
		    return (int)ERROR_ID.RESPONSE_ERROR;
		    
		}
		
		//↑以外のエラー
		return (int)ERROR_ID.HAVE_ERROR;
			
	}

	/// <summary>
	/// responceのパラメータを取得します
	/// </summary>
	/// <returns>The resopons data.</returns>
	protected Dictionary<string, object> ParseResposData( WWW www )
	{
		// The raw bytes are stored for last_receive_response before any check.
		_last_receive_response = www.bytes;

		string txt = www.text;
		log_respons_success_log( www.url , www.text );

		Dictionary<string, object> res_data = new Dictionary<string, object>();
		int key_color = 0;
		Common.DebugTimeOut("ParseResposData Before DecryptText");
		byte[] datagrambytes = www.bytes;


		//メタデータ検索
		if( datagrambytes == null || datagrambytes.Length < 4 )
		{
			// A result holding only res_code ERROR maps to RESPONSE_ERROR, so short replies and
			// failed MsgPack or JSON parses become error ids rather than exceptions for the
			// caller.
			res_data[ResponceCodeName] = (int)RESPONSE_CODE.ERROR;
			return res_data;
		}
		string data_head = System.Text.Encoding.UTF8.GetString( datagrambytes ,0 , 4 );
		if( data_head == "MPRF" )
		{
			try
			{
				// Payloads that start with the four bytes "MPRF" are decrypted from byte 4 onward
				// and unpacked as MsgPack; anything else is taken as encrypted text after the same
				// 4-byte header. A reply shorter than 4 bytes has already been turned into an
				// ERROR result above.
				byte[] response = TextUtil.DecryptServerRes( datagrambytes, 4, datagrambytes.Length - 4, "YOUR_RESPONSE_KEY", out key_color);
				MsgPacker packer = new MsgPacker();
				object data = packer.Unpack(response, 0, response.Length);
				// The cast needs the unpacked root to be a map with string keys; any other shape
				// throws and is caught below as ERROR.
				res_data = (Dictionary<string, object>)(data);
			}
			catch( System.Exception )
			{
			    res_data[ResponceCodeName] = (int)RESPONSE_CODE.ERROR;
				return res_data;
			}
		}
		else
		{
			string temp = System.Text.Encoding.UTF8.GetString( datagrambytes ,4 , datagrambytes.Length - 4);
			string text = TextUtil.DecryptText (temp, "YOUR_RESPONSE_KEY", out key_color);
			log_respons_success_log( www.url , text );

			//login error
			JsonData json;
			try
			{
				json = JsonMapper.ToObject (text);
			}
			catch( System.Exception )
			{
			    res_data[ResponceCodeName] = (int)RESPONSE_CODE.ERROR;
				return res_data;
			}

			// Top-level entries are copied as the JSON dictionary view gives them, not converted;
			// entries with a null key are skipped.
			foreach( DictionaryEntry item in json as IOrderedDictionary )
			{
				if( item.Key == null )
				{
					continue;
				}
				else if( item.Value == null )
				{
					res_data[item.Key.ToString()] = null;
				}
				else
				{
					res_data[item.Key.ToString()] = item.Value;
				}
			}

			if( res_data.ContainsKey( ResponceDataMultiMode ) 
				&& int.Parse( res_data[ResponceDataMultiMode].ToString()) == 0 )
			{
				res_data = Common.JsonData2DictionaryEx(json);
			}
		}
		Common.DebugTimeOut("ParseResposData After DecryptText");

		// シナジーデータ更新
		if( GameMgr.IsCreated() )
		{
			// Every reply that reaches this point, error or not, is also passed to GameMgr when it
			// exists.
			GameMgr.GetInstance().UpdateSystemRespons( res_data );
		}

		return res_data;
	}

	private static byte[] _last_receive_response = null;
	public static byte[] last_receive_response
	{
		get
		{
			return _last_receive_response;
		}
	}

	/// <summary>
	/// リクエストのスタート
	/// </summary>
	public void ConnectionWithRequest()
	{
		// The Authorization header is set before the coroutine starts, so both the token request
		// and the main request copy it. _mono_behaviour must exist, which Startup or
		// ReConnectRequest provide.
		SetBasic();
		_mono_behaviour.StartCoroutine( tmp_reqeust_main_proc() );
	}

	/// <summary>
	/// BASIC認証
	/// </summary>
	private void SetBasic()
	{
		//base64の認証
		if( _base_args.Count > 0 )
		{
			// Both USER and PASS must have been set through SetBasicArgs, or the lookup throws.
			// The header is built, for example, as "Basic " + base64("u:p"), and sent with the request
			// and its token request.
			string auth = _base_args[BASIC_KEY.USER] + ":" + _base_args[BASIC_KEY.PASS];
			Header["Authorization"] = "Basic " + System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(auth));
		}
	}

	/// <summary>
	/// responDataを外部から取得する
	/// </summary>
	public Dictionary<string, object> GetReturnData()
	{
		return _return_data;
	}

	public string GetReturnData_SimpleMode()
	{
		return _return_data_simple;
	}

	//===============
	// 便利処理
	//===============
	/// <summary>
	/// debug.log用の関数
	/// </summary>
	public void Log( String a_log )
	{
		Common.Log(a_log);
	}

	//===============
	// ネットワーク
	//===============

	/// <summary>
	/// responDataをから取得するエラーメッセージを取得する
	/// </summary>
	private String _error_msg;
	public String GetErrorMsg()
	{
		return _error_msg;
	}

	/// <summary>
	/// Reads _return_data, which is filled only when simple mode is NONE; a missing res_code gives
	/// ERROR.
	/// </summary>
	public RESPONSE_CODE GetResponseCode()
	{
		if(!_return_data.ContainsKey(ResponceCodeName))
		{
			return RESPONSE_CODE.ERROR;
		}

		return (RESPONSE_CODE)int.Parse(_return_data[ResponceCodeName].ToString());
	}

	protected void _onClickRetryBtn()
	{
		Common.Log2( "_onClickRetryBtn" );

		GameMgr game_mgr = GameMgr.GetInstance();
		// Value 1 means retry; the waiting panel coroutine resumes on its next frame.
		_error_panel_result = 1;
	}

	protected void _onClickCancelBtn()
	{
		Common.Log2( "_onClickCancelBtn" );
		// Value 2 means cancel, which makes the waiting callers end the request with onErrorEnd.
		_error_panel_result = 2;
	}


}
