using System;
using UnityEngine;

public class URLSchemeReader
{
	static AndroidJavaObject _clsObj = null;
	
	/// <summary>
	/// URLSchemeを取得する為のインスタンスを生成.（Android版のみ）
	/// </summary>
	public static void Init()
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaClass cls = new AndroidJavaClass("jp.co.amazing.obretia1406jar.obretia1406Activity");
		_clsObj = cls.CallStatic<AndroidJavaObject>("GetInstance");
#endif
	}

	/// <summary>
	/// URLSchemeの取得.
	/// </summary>
	/// <returns>true:あり, false: なし</returns>
	public static bool ExistURLSchemeData()
	{
		bool iRetn = false;

#if UNITY_ANDROID && !UNITY_EDITOR
		iRetn = _clsObj.Call<bool>("existURLSchemeData");
#elif (UNITY_IPHONE || UNITY_EDITOR) && !USE_FACEBOOK_SDK
        iRetn = ObretiaFacebookAndroidReciever.ExistURLSchemeData();
#endif
		return iRetn;
	}
	
	/// <summary>
	/// URLSchemeによって引き継がれたデータの取得.
	/// </summary>
	/// <param name="key">パラメータで指定したkey.（ex:key=xxxという文字列で渡した時はxxxがkeyの値となる）</param>
	/// <returns></returns>
	public static String GetURLSchemeParam(string key)
	{
		string iRetn = null;
		
#if UNITY_ANDROID && !UNITY_EDITOR
		iRetn = _clsObj.Call<string>("getURLSchemeParam", new object[]{key});
#elif (UNITY_IPHONE || UNITY_EDITOR) && !USE_FACEBOOK_SDK
        iRetn = ObretiaFacebookAndroidReciever.GetURLSchemeParam(key);
#endif
		return iRetn;
	}
	
	/// <summary>
	/// URLSchemeで取得したデータを削除.
	/// </summary>
	public static void DeleteURLSchemeData()
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		_clsObj.Call("deleteURLSchemeData");
#elif (UNITY_IPHONE || UNITY_EDITOR) && !USE_FACEBOOK_SDK
        ObretiaFacebookAndroidReciever.DeleteURLSchemeData();
#endif
	}
}
