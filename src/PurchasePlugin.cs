/*
 * In-app purchases run through a PurchaseAndroidBehaviour on a generated GameObject, with all
 * state held in static fields. SetupPaymentPlugin must run first. StartPurchaseUnity then asks the
 * app server to open a purchase, passes the returned developerPayload to the store and writes a
 * marker file. The store's success callback saves the receipt and sends it encrypted to the
 * server. After that it consumes the item, deletes the marker and reports success to the stored
 * callback. ResumePurchase and CallBackResumeFromAndroid resend the receipts the store returns on
 * resume and consume them the same way. CheckSuspendedPuchase reports a marker left by any flow
 * that doesn't reach DeleteMark.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PurchasePlugin
{
	private const string	PURCHASE_START_FILE = "purchasing";
	
	// 処理モード
	private enum ProcessingMode {
		IOS_BOOT,	// iOSは起動時から情報を受け取れるようにコールバック先行してもらっている
		NORMAL,
	}
	private static ProcessingMode	_mode = ProcessingMode.NORMAL;

	// エラーコード
	public enum PurchaseErrorCode {
		NONE,
		INVALID_ITEM_ID,
		USER_CANCELED,
		CONNECTION_ERROR,
		CONNECTION_APPSERVER_ERROR,
		OUT_PERIOD_ERROR,
		PURCHASE_FAILED,
	}
	// 通信後のコールバック
	public delegate void PaymentProcessCallback( bool isSuccess, PurchaseErrorCode ErrorCode );

	// 参照する書き込み
	private static MonoBehaviour				_callerObj;				// 呼び出し元のMonoBehavior
	private static PaymentProcessCallback		_paymentCallBack;		// 通信後のコールバック(動作未定)
	private static GameLib.PurchaseData			_pd;
	private static GameObject					_androidCallbackObj = null;
	private static PurchaseAndroidBehaviour		_androidBehaviour = null;

	// 書き込みのみ
	private static MonoBehaviour				_resumeCaller;			// 支払い再開時の呼びもと
	private static bool							_isNowResume = false;

	//----------------------------------------------------------------------
	// ストア連携実装
	//----------------------------------------------------------------------

	// アプリ起動時に呼び出される。
	// インアプリプラグイン使用する場合は起動時に初期化処理を入れて、支払い再開時に
	// コールバック関数を呼び出して、いつでも決済の情報を完了できるようにしておく
	public static void SetupAfterBoot()
	{
	}

	// 支払い処理準備
	public static void SetupPaymentPlugin( MonoBehaviour callerObj, PaymentProcessCallback callback = null )
	{
		_callerObj = callerObj;
		_paymentCallBack = callback;

		// Destroys any earlier callback object, so repeated setup doesn't leave an older
		// PurchaseGameObject behind.
		if( _androidCallbackObj != null	){
			GameObject.Destroy( _androidCallbackObj );
			_androidCallbackObj = null;
		}

		_androidCallbackObj = new GameObject( "PurchaseGameObject" );
		_androidBehaviour = _androidCallbackObj.AddComponent< PurchaseAndroidBehaviour >();
		_androidBehaviour.SetupInAppBilling();
	}
	public static bool IsSetupEnd()
	{
		// _androidBehaviour is null before SetupPaymentPlugin and after EndPaymentPlugin, so this
		// works only between those calls.
		return ( _androidBehaviour.IsSetupEnd() );
	}

	public static bool IsSetupError()
	{
		return ( _androidBehaviour.IsErrorInAppBilling() );
	}

	// 支払い工程終了
	public static void EndPaymentPlugin()
	{
		_callerObj = null;
		_paymentCallBack = null;
		_pd = null;

		// Billing is disposed before its object is destroyed, and the references are cleared so
		// the next setup starts fresh.
		if( _androidCallbackObj != null )
		{
			_androidBehaviour.DisposeInAppBilling();
			_androidBehaviour = null;
			GameObject.Destroy( _androidCallbackObj );
			_androidCallbackObj = null;
		}
	}
	// 支払い開始
	public static void StartPurchaseUnity( string StoreItemId )
	{
		_mode = ProcessingMode.NORMAL;
		_pd = new GameLib.PurchaseData();
		// Loads the saved receipts so that SuccessCallBackB adds to and saves this same data.
		_pd.Load();

		if( IsAllowPurchase() )	{ Common.Log2("こうにゅうきょか　されている"); }
		else					{ Common.Log2("購入許可されていない"); }


		// Runs on the caller given to SetupPaymentPlugin, so that call must come first.
		_callerObj.StartCoroutine( StartPurchaseAndroid( StoreItemId ) );
	}
	private static IEnumerator StartPurchaseAndroid( string StoreItemId )
	{
		HttpLoader http_loader = new HttpLoader();
		http_loader.Startup();

		string url = Common.GetWebServerURL( "web/shop/start_purchase.php" );
		Dictionary<string,object> query = new Dictionary<string,object>();

		query.Add ( "store_item_id", StoreItemId );

		http_loader.AddRequest( "StartPurchaseAndroid", url, query, HttpRequest2.SIMPLE_MODE.NONE, true );
		http_loader.StartRequest();

		while( http_loader.IsCmpAll() == false )
		{
			// Checks every half second until all queued requests are complete.
			yield return new WaitForSeconds( 0.5f );
		}

		Dictionary<string,object> retData = http_loader.GetResponceData( "StartPurchaseAndroid" );
		string developerPayload = retData[ "developerPayload" ].ToString();
		
		if( http_loader.IsError() == true )
		{
			Common.Log2("StartPurchaseAndroid: false" );

			_paymentCallBack( false, PurchaseErrorCode.CONNECTION_APPSERVER_ERROR );
		}
		else if( int.Parse( retData[ "isOutPeriod" ].ToString() ) == 1 )
		{
			_paymentCallBack( false, PurchaseErrorCode.OUT_PERIOD_ERROR );
		}
		else
		{
			Common.Log2("StartPurchaseAndroid +++++++++++++++");			
			_androidBehaviour.StartPurchase( StoreItemId, developerPayload );
		}

		// The marker is written whichever branch ran above.
		CreateMarkStartPurchase();
	}
	public static bool IsAllowPurchase()
	{
		return true;
	}

	//--------- Android 実装  成功時/失敗時コールバック -------------
	public static void SuccessCallBackB( Dictionary<string, object >dic )
	{
		Common.Log2("SuccessCallBackB  dic[data]:" + dic[ "data" ].ToString() );

		// JSON文字列化
		string data_string = Common.ConvertObjectToJsonStr( dic );
		// The plain JSON is stored locally, and only the encrypted copy goes to the server.
		string encrypted_data_string = TextUtil.EncryptText( data_string, "RECEIPT_ENCRYPTION_KEY_PLACEHOLDER");

		// レシートを保存
		_pd.AddReceipt( data_string );
		_pd.Save();
		
		// ノーマル処理
		Dictionary<string, object >query = new Dictionary<string, object >();
		query[ "receipt" ] = encrypted_data_string;
		query[ "platform" ] = ((int)Common.GetPlatformType()).ToString();
		// Relies on _callerObj from SetupPaymentPlugin and _pd from StartPurchaseUnity.
		_callerObj.StartCoroutine( paymentCoroutine( query ));

		Common.Log2("SuccessCallBackB +++++++++++++++ end");
	}
	public static void ErrorCallBackB( int a )
	{
		Common.Log2("ErrorCallBackB +++++++++++++++ ");

		// With no stored callback, the error is ignored and the marker file stays.
		if( _paymentCallBack != null )
		{
			DeleteMark();

			// Code -1005 maps to USER_CANCELED, and every other code becomes CONNECTION_ERROR.
			if( a == -1005 ) {
				_paymentCallBack( false, PurchaseErrorCode.USER_CANCELED );
			} else {
				_paymentCallBack( false, PurchaseErrorCode.CONNECTION_ERROR );
			}
		}
	}

	//-----------------------------------
	// 飛んできた決定コードをサーバーと通信してから、アカウントのモジュールを返す
	//-----------------------------------
	private static IEnumerator paymentCoroutine( Dictionary<string, object>query  )
	{
		DebugStatus.SetDebugString( "paymentCoroutine 1" );
		HttpLoader http_loader = new HttpLoader();

		http_loader.Startup();
		// Gives the server up to 60 seconds.
		http_loader.TimeOutSecond = 60.0f;

		http_loader.AddRequest( "php1", Common.GetWebServerURL( "web/shop/exe_shop.php" ), query, HttpRequest2.SIMPLE_MODE.NONE, true );
		http_loader.StartRequest();
	
		Common.Log2("paymentCoroutine   1:");
		while( http_loader.IsCmpAll() == false )
		{
			yield return new WaitForSeconds( 0.5f );
		}

		DebugStatus.SetDebugString( "paymentCoroutine 2" );
		// On a server error, only a debug string is set. No callback runs and the marker stays, so
		// CheckSuspendedPuchase still returns true.
		if( http_loader.IsError() == true )
		{
			DebugStatus.SetDebugString( "paymentCoroutine 3" );
		}
		else
		{
			DebugStatus.SetDebugString( "paymentCoroutine 4" );
	
			Common.Log2("paymentCoroutine   2:");
			yield return 0;
			// サーバーの処理が完了したレシートはとりのける
			_pd.SetEndFlag( (string)query[ "receipt" ] );
			_pd.Save();


			Common.Log2("paymentCoroutine   3:");
			yield return 0;
			DebugStatus.SetDebugString( "paymentCoroutine 5" );

			//------------ 消費処理 ---------------
			_androidBehaviour.StartConsume();
			yield return 0;
			while( _androidBehaviour.IsConsumeEnd() == false )
			{
				yield return 0;
			}

			// マーク削除
			DeleteMark();

			DebugStatus.SetDebugString( "paymentCoroutine 6" );

			_paymentCallBack( true, PurchaseErrorCode.NONE );
		}
	}
	//-------------------------------------------
	// 復帰時起動
	//-------------------------------------------
	public static void ResumePurchase( MonoBehaviour caller )
	{
		DebugStatus.SetDebugString( "ResumePurchase " );
		_pd = new GameLib.PurchaseData();
		_pd.Load();
		// check() only decides whether a debug string is set; the resume goes ahead either way.
		if( _androidBehaviour.check() )
		{
			DebugStatus.SetDebugString( "error ResumePurchase " );
		}
		_resumeCaller = caller;
		// _resumeCaller must stay set until CallBackResumeFromAndroid starts the coroutine on it.
		_isNowResume = true;
		_androidBehaviour.StartResume();
	}
	public static void CallBackResumeFromAndroid( Dictionary<string, object >dic )
	{
		// JSON文字列化	
		foreach( string key in dic.Keys ){
			// Every value in dic must be a Dictionary<string, object>, or the cast throws
			// InvalidCastException. Each value is stored as its own receipt, while the whole
			// dictionary is sent as one encrypted string.
			Dictionary<string, object >onereceipt = (Dictionary<string, object >)dic[ key ] ;
			string data_string = Common.ConvertObjectToJsonStr( onereceipt );
			// レシートを保存
			_pd.AddReceipt( data_string );
		}

		_pd.Save();
		DebugStatus.SetDebugString( "CallBackResumeFromAndroid " );

		string receipts = Common.ConvertObjectToJsonStr( dic );
		string encrypted_data_string = TextUtil.EncryptText( receipts, "RECEIPT_ENCRYPTION_KEY_PLACEHOLDER");
		if( _androidBehaviour.check() )
		{
			DebugStatus.SetDebugString( "error ResumePurchase " );
		}
		_resumeCaller.StartCoroutine( ResumePurchaseCoroutine( encrypted_data_string ) );
	}
	public static bool isResumeEnd(){
		bool result = _androidBehaviour.IsResumeEnd();
		return result;
	}

	public static void SetResumeEnd(){
		_isNowResume =false;
	}
	
	//------------------
	// コールバックで受け取った情報を送信して復帰コルーチン処理を開始
	//------------------
	private static IEnumerator ResumePurchaseCoroutine( string dataString )
	{
		yield return 0;
		Common.Log2("~~~~~~~~ResumePurchaseCoroutine~~~~~~~~~~~~~~");

		HttpLoader http_loader = new HttpLoader();
		
		// クエリ作成
		Dictionary<string, object >query = new Dictionary<string, object >();
		query[ "platform" ] = ((int)Common.GetPlatformType( )).ToString();
		query[ "data" ] = dataString;

		Common.Log2( query[ "data" ] );
		// 送信
		http_loader.Startup();
		http_loader.AddRequest( "php1", Common.GetWebServerURL( "web/shop/exe_resume_shop.php" ), query, HttpRequest2.SIMPLE_MODE.NONE, true );
		http_loader.TimeOutSecond = 9999.0f;	// 復帰なので長めに
		http_loader.StartRequest();
	
		// 戻り値受信
		Common.Log2("ResumePurchaseCoroutine 2");
		while( http_loader.IsCmpAll() == false )
		{
			yield return new WaitForSeconds( 0.5f );
		}

		// 通信終わったら
		if( http_loader.IsError() == true )
		{
		}
		else
		{
			yield return 0;

			Common.Log2("ResumePurchaseCoroutine 3");

			// 消費処理開始
			_androidBehaviour.StartConsume();
			while( _androidBehaviour.IsConsumeEnd() == false )
			{
				yield return 0;
			}

			Common.Log2("ResumePurchaseCoroutine 4");

			// マーク削除
			DeleteMark();
		}

		// Reached on both paths, so the flag and caller are cleared even after a failed request.
		_isNowResume = false;
		_resumeCaller = null;
	}


	//------------------------------------------------------------
	//-------------------------------------------
	//-------------------------------------------

	// マーク作成
	private static void CreateMarkStartPurchase()
	{
		Common.Log2("-------- CreateMarkStartPurchase ---------");
		string path = Common.GetLocalFilePath( PURCHASE_START_FILE );
		// File.Create overwrites any existing marker. The stream is closed at once because only
		// the file's existence is checked.
		System.IO.FileStream fs = System.IO.File.Create( path ) ;
		fs.Close();
	}

	// 支払取消をチェック
	public static bool CheckSuspendedPuchase()
	{
		string path = Common.GetLocalFilePath( PURCHASE_START_FILE );
		if( System.IO.File.Exists( path ) == true )
		{
			return true;
		}
		return false;
	}

	// マーク削除
	private static void DeleteMark()
	{
		Common.Log2("-------- DeleteMark ---------");
		string path = Common.GetLocalFilePath( PURCHASE_START_FILE );
		if( System.IO.File.Exists( path ) == true )
		{
			System.IO.File.Delete( path );
		}
	}
}
