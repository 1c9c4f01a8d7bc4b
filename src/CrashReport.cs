/*
 * Sends at most one error report to the game server when Unity logs an exception or the runtime
 * raises an unhandled exception, until ClearSendFlag allows another. The report gathers build,
 * platform, user, device, request and scene details, plus an optional note from AddTyousaMsg, into
 * a dictionary. It serializes that to JSON, encrypts it with TextUtil.EncryptText and posts it as
 * one form field. Init must run first: it hooks both handlers, reads Android device info once and
 * sets the process-wide HTTPS certificate check.
 */
using System.Collections.Generic;

/// <summary>
/// Crash報告クラス
/// </summary>
public class CrashReport{

	/// <summary>
	/// なかなか送信されないので、1回だけ送る
	/// </summary>
	private static bool _isSend = false;
	private static bool _isSendServerResponse = false;
	/// <summary>
	/// 端末のスペックを保存
	/// </summary>
	private static string _deviceInfo;
 /// <summary>
 /// 調査用のメッセージ記入フィールド
 /// </summary>
    private static string _msg = string.Empty;

	/// <summary>
	/// delegate初期化関数
	/// </summary>
	public static void Init(){
		// Both handlers funnel into ReportLocalError, and calling Init again adds each handler a
		// second time.
		UnityEngine.Application.logMessageReceived += HandleLog;
		System.AppDomain currentDomain = System.AppDomain.CurrentDomain;
		currentDomain.UnhandledException += new System.UnhandledExceptionEventHandler( MyHandler );
		_deviceInfo = string.Empty;
		if( UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android ) {
			_deviceInfo = GetDeviceInfo();
		}
		// httpsの証明書を検証する
		System.Net.ServicePointManager.ServerCertificateValidationCallback =
			( sendr, cert, cinfo, sslPolicyErrors ) =>
			{
				// This replaces the global ServicePointManager callback, so it applies to every
				// WebClient or HttpWebRequest in the process: a certificate is accepted only when
				// there are no SSL policy errors.
				return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
			};
	}
	/// <summary>
	/// tyousaMsgフィールドにメッセージを入力
	/// </summary>
	/// <param name="msg">Message.</param>
    public static void AddTyousaMsg( string msg )
    {
        // Replaces any earlier note instead of appending; ReportLocalError sends it once and then
        // empties it.
        _msg = msg;
    }
    
    /// <summary>
    /// サーバからの応答を送信するかどうか
    /// </summary>
    /// <param name="isSend">If set to <c>true</c> is send.</param>
	public static void SetIsSendServerResponse(bool isSend){
		_isSendServerResponse = isSend;
	}
	
	/// <summary>
	/// それ以外のエラーをレポートする
	/// 例：UnityError，OneShotError
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="stackTrace">Stack trace.</param>
	public static void ReportLocalLogicalError(string title,string stackTrace) {
		ReportLocalError(title,stackTrace);
	}
	/// <summary>
	/// 送信フラグをクリアする
	/// </summary>
    public static void ClearSendFlag()
	{
		_isSend = false;
	}

	/// <summary>
	/// UnityLogをハンドルする
	/// </summary>
	/// <param name="condition">Condition.</param>
	/// <param name="stackTrace">Stack trace.</param>
	/// <param name="logType">Log type.</param>
	private static void HandleLog( string condition, string stackTrace, UnityEngine.LogType logType )
	{
		// Only LogType.Exception triggers a report; errors, asserts, warnings and plain logs are
		// ignored.
		if( logType == UnityEngine.LogType.Exception )
		{
			ReportLocalError(condition,stackTrace);
		}
	}

	/// <summary>
	/// CLRExceptionをハンドルする
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="args">Arguments.</param>
	private static void MyHandler(object sender, System.UnhandledExceptionEventArgs args) {
		System.Exception exceptionObject = ( System.Exception )args.ExceptionObject;

		// The title is the exception type name and its message joined by a colon, such as
		// System.NullReferenceException:Object reference not set to an instance of an object.
		ReportLocalError( exceptionObject.GetType().ToString() + ":" + exceptionObject.Message, exceptionObject.StackTrace );
	}

	/// <summary>
	/// 各種エラーをサーバーに送信する
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="stackTrace">Stack trace.</param>
	private static void ReportLocalError(string exception ,string stackTrace){
		if( _isSend ) {
			return;
		}
		// The flag is raised before the domain check, so a report dropped because no domain is set
		// still uses up the single send until ClearSendFlag.
		_isSend = true;

		if( !Common.isSetDomain ) {
			return;
		}
		
		int userId = UserData.GetUserId();
		string sendUrl = Common.GetWebServerURL( "web/common/local_exception.php" );
		// Local time as fourteen digits: four for the year, then two each for month, day, hour,
		// minute and second.
		string localDate = System.DateTime.Now.ToString("yyyyMMddHHmmss");
		string sendException = InitSendString( exception );
		string sendStackTrace = InitSendString( stackTrace );
		string sendLastAccessUrl = InitSendString( HttpRequest2.last_access_url );
		string sendLastReceiveUrl = InitSendString( HttpRequest2.last_receive_url );
		string sendSceneName = InitSendString( FadeManager.GetInstance().getSceneNext() );
		string sendLastReceiveResponse = string.Empty;
		if(_isSendServerResponse && HttpRequest2.last_receive_response != null){
			sendLastReceiveResponse = System.Convert.ToBase64String( HttpRequest2.last_receive_response );
		}

		Dictionary<string, object> sendDic = new Dictionary<string, object>();
		sendDic.Add( "bin_ver"				,Common.GetBinVersion().ToString() );
		sendDic.Add( "os_type"				,((int)Common.GetOSType()).ToString() );
		sendDic.Add( "platform"				,((int)Common.GetPlatformType()).ToString() );
		sendDic.Add( "server_version"		,HttpRequest2.ServerVersion.ToString() );
		sendDic.Add( "user_id"				,UserData.GetUserId().ToString() );
		sendDic.Add( "device_info"			,_deviceInfo );
		sendDic.Add( "local_date"			,localDate );
		sendDic.Add( "exception"			,sendException );
		sendDic.Add( "last_access_url"		,sendLastAccessUrl );
		sendDic.Add( "last_receive_url"		,sendLastReceiveUrl );
		sendDic.Add( "last_receive_response" , string.Empty );
		sendDic.Add( "scene_name"			, sendSceneName );
		sendDic.Add( "stackTrace"			,sendStackTrace );

        sendDic.Add("TyousaMsg", _msg);
        _msg = string.Empty;
		
		string sendJsonMsg = Common.ConvertObjectToJsonStr( sendDic );
		
		string reqData = TextUtil.EncryptText( sendJsonMsg , "ENCRYPTION_KEY_PLACEHOLDER" );

		System.Net.WebClient webClient = new System.Net.WebClient();
		System.Collections.Specialized.NameValueCollection postData = new System.Collections.Specialized.NameValueCollection();
		postData.Add("req_data", reqData);
		
		// UploadValues blocks the thread that raised the log or exception until the server
		// replies.
		byte[] bytes = webClient.UploadValues(sendUrl, postData);;
		webClient.Dispose();
	}

	/// <summary>
	/// 送信用の文字列を初期化する
	/// </summary>
	/// <returns>The send string.</returns>
	/// <param name="sendStr">Send string.</param>
	private static string InitSendString(string sendStr)
	{
		if (sendStr == null) {
			return string.Empty;
		}

		// Backslashes are doubled and each CR or LF becomes '#', so a trace a\b, CRLF, c is sent
		// on one line as a\\b##c.
		string str = sendStr.Replace("\\","\\\\");
		str = str.Replace("\n", "#"); // except 改行
		str = str.Replace("\r", "#"); // except 復帰
		return str;
	}

	/// <summary>
	/// 端末スペック文字列を生成する
	/// </summary>
	/// <returns>The device info.</returns>
	private static string GetDeviceInfo(){
		// Called only on Android; it gets the activity instance through the static GetInstance and
		// asks it for the system info string.
		UnityEngine.AndroidJavaClass jcu = new UnityEngine.AndroidJavaClass("jp.co.amazing.quadavojar.quadavoActivity");
		UnityEngine.AndroidJavaObject joInstance = jcu.CallStatic<UnityEngine.AndroidJavaObject>("GetInstance");
		return joInstance.Call<string>("GetSystemInfoStr");
	}
}
