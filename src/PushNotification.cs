/*
 * Handles Android push registration through the same Java activity singleton used for billing.
 * RegisterRemoteNotification posts validateGCM with the sender key to the UI thread. getToken is
 * polled and returns the cached token at once. While no token is cached, it posts at most one
 * fetch at a time, which stores the result for a later poll. Two static fields hold this shared
 * state: the cached token and the in-flight flag.
 */
using UnityEngine;

public static class PushNotification
{
	private const string PUSH_KEY = "YOUR_GCM_SENDER_ID";

	/// <summary>
	/// True while a fetch has been posted but has not finished. It stops getToken_Android from
	/// posting another.
	/// </summary>
	static private bool _isRunTokenThread = false;
    /// <summary>
    /// Cached token. It stays empty or null until registration succeeds, so early polls see
    /// nothing.
    /// </summary>
    static string _tokenVer6 = string.Empty;

	// ANDROID ONLY /////////////////////////////////////////////
	
	public static void RegisterRemoteNotification()
	{
		Common.Log2("RegisterRemoteNotification", (int)Common.DEBUG_LOG_LEVEL.HIGH);
		AndroidJavaClass  jc = new AndroidJavaClass( "jp.co.amazing.obretia1406jar.obretia1406Activity" );
		AndroidJavaObject cls_taltarenRac = jc.CallStatic<AndroidJavaObject>( "GetInstance" );
        cls_taltarenRac.Call( "runOnUiThread", new AndroidJavaRunnable( RunOnUiThreadValidateGCM ));
	}
    static void RunOnUiThreadValidateGCM()
    {
        Common.Log2(" RunOnUiThreadValidateGCM " , (int)Common.DEBUG_LOG_LEVEL.HIGH);
        AndroidJavaClass  jc = new AndroidJavaClass( "jp.co.amazing.obretia1406jar.obretia1406Activity" );
        AndroidJavaObject cls_taltarenRac = jc.CallStatic<AndroidJavaObject>( "GetInstance" );
        cls_taltarenRac.Call( "validateGCM" , PUSH_KEY);
        Common.Log2(" RunOnUiThreadValidateGCM end" , (int)Common.DEBUG_LOG_LEVEL.HIGH);
    }
	
	public static string getToken()
	{
		return getToken_Android();
	}
    public static string getToken_iOS()
    {
        return null;
    }

	public static string getToken_Android()
	{
        Common.Log2(" getToken_Android 1 ", (int)Common.DEBUG_LOG_LEVEL.HIGH);
        // Once a non-empty token is cached, no further Java calls are made.
        if(string.IsNullOrEmpty(_tokenVer6))
        {
            Common.Log2(" getToken_Android 3 " + _isRunTokenThread.ToString(), (int)Common.DEBUG_LOG_LEVEL.HIGH);
            if(!_isRunTokenThread)
            {
                Common.Log2(" getToken_Android 4 ", (int)Common.DEBUG_LOG_LEVEL.HIGH);
                _isRunTokenThread = true;
                AndroidJavaClass  jc = new AndroidJavaClass( "jp.co.amazing.obretia1406jar.obretia1406Activity" );
                AndroidJavaObject cls_taltarenRac = jc.CallStatic<AndroidJavaObject>( "GetInstance" );
                cls_taltarenRac.Call( "runOnUiThread", new AndroidJavaRunnable( RunOnUiThreadgetTokenSub_Android ));
            }
        }
        Common.Log2(" getToken_Android 5 " + _tokenVer6, (int)Common.DEBUG_LOG_LEVEL.HIGH);
        // This returns before the posted fetch runs, so the first call gives an empty string and a
        // later call sees the result.
        return _tokenVer6;
	}
    public static string getTokenSub_Android()
    {
        AndroidJavaClass  jc = new AndroidJavaClass( "jp.co.amazing.obretia1406jar.obretia1406Activity" );
        AndroidJavaObject cls_taltarenRac = jc.CallStatic<AndroidJavaObject>( "GetInstance" );
        // Both checks must pass. Null means registration is unfinished or failed, and the caller
        // simply polls again.
        bool isGCMRegistDone = cls_taltarenRac.Call<bool>( "IsGCMRegistDone" );
        if(!isGCMRegistDone)
        {
            return null;
        }
        bool useGCM = cls_taltarenRac.Call<bool>( "IsGCMRegistSuccess" );
        if(!useGCM)
        {
            return null;
        }
        return cls_taltarenRac.Call<string>( "getGCMToken" );

    }
    private static void RunOnUiThreadgetTokenSub_Android()
    {
        Common.Log2(" RunOnUiThreadgetTokenSub_Android " , (int)Common.DEBUG_LOG_LEVEL.HIGH);
        _tokenVer6 = getTokenSub_Android();
        // The flag is cleared after storing, so a null result lets the next poll post a new fetch.
        _isRunTokenThread = false;
        Common.Log2(" RunOnUiThreadgetTokenSub_Android end" , (int)Common.DEBUG_LOG_LEVEL.HIGH);
    }
	
	public static bool IsUseGCM()
	{
        Common.Log2(" IsUseADM " , (int)Common.DEBUG_LOG_LEVEL.HIGH);
		return true;
	}
	// ANDROID ONLY END /////////////////////////////////////////
}
