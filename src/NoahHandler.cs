/*
 * Opens a session with the Noah SDK on start, suspends it and reconnects around app pauses, and
 * closes it when the object is destroyed. Results from the SDK arrive as JSON strings in the On*
 * callbacks. Each callback decodes the string to a Hashtable, reads its numeric "result" field and
 * maps it to Noah.ResultState. Only the commit, connect and GUID callbacks act on that state.
 * Commit failures are retried through the shared static retryCnt. A successful connect that
 * follows a pause sends the user ID through SetGUID, which pause_flg tracks.
 */
using UnityEngine;
using System.Collections;
using NoahUnity;

public class NoahHandler : MonoBehaviour, NoahHandlerInterface {
	/// <summary>
	/// Counts FAILURE results seen by OnCommit; being static, the count is shared by every handler
	/// instance and survives scene loads, and nothing in this class resets it.
	/// </summary>
	public static int retryCnt;
	/// <summary>
	/// Set when the app is paused and cleared by the first successful connect after that, so
	/// SetGUID runs once per resume and not on the first connect made from Start.
	/// </summary>
	private bool pause_flg = false;

	// アプリケーション名を指定してください(アプリケーション登録画面とあわせる)
	public static string app_name = string.Empty;

	// コンシューマキーを指定してください(広告主様ごと)
	public static string consumer_key = string.Empty;

	// シークレットキーを指定してください(広告主様ごと)
	public static string secret_key = string.Empty;

	// アクションIDを定してください
	public static string action_id = string.Empty;

	// noahのデバックモードを指定
	public static bool noahDebug = true;

	/// <summary>
	/// Unity calls Awake before Start, so the keys assigned here are in place when Start connects;
	/// DontDestroyOnLoad keeps this object, and with it the SDK callbacks, alive when a new scene
	/// loads.
	/// </summary>
	public void Awake() {
		// Nextシーンに引き継ぐ場合にする場合の処理
		DontDestroyOnLoad(transform.gameObject);

		// These overwrite the static fields on every Awake, so values put in them beforehand do
		// not survive.
		consumer_key 	= "YOUR_CONSUMER_KEY";
		secret_key 		= "YOUR_SECRET_KEY";
		action_id		= "YOUR_ACTION_ID";
	}

	// Use this for initialization
	public void Start () {
		Common.Log2("Noah Start Connect", Common.LogLevel.IMPORTANT);
		Common.Log2("app_id=" + consumer_key + " action_id=" + action_id, Common.LogLevel.IMPORTANT);
		Noah.Instance.Connect(consumer_key, secret_key, action_id, null, null);
	}

	/// <summary>
	/// Unity passes true when the app goes to the background and false when it returns. On pause
	/// the banner is closed before the SDK is suspended. On return the SDK is resumed and the
	/// session is opened again with the same keys, which is the connect that OnConnect sees with
	/// pause_flg set.
	/// </summary>
	public void OnApplicationPause(bool flag) {
		if(flag){
			pause_flg = true;
			Common.Log2("Noah Suspend Connect", Common.LogLevel.IMPORTANT);
			Noah.Instance.CloseBanner();			
			Noah.Instance.Suspend();
		}else{
			Common.Log2("Noah Resume Connect", Common.LogLevel.IMPORTANT);
			Noah.Instance.Resume();
			Noah.Instance.Connect(consumer_key, secret_key, action_id, null, null);
		}
	}

	/// <summary>
	/// Suspends the SDK before closing it, the same order used on pause.
	/// </summary>
	public void OnDestroy() {
		Noah.Instance.Suspend();
		Noah.Instance.Close();
	}

	/// <summary>
	///15minutes
	/// </summary>
	public void On15minutes(){
	}

	/// <summary>
	/// Method OnCommit
	/// </summary>
	/// <param name="arg">Arg.</param>
	public void OnCommit(string arg){
		// Text that does not decode to a JSON object, such as an array or malformed input, gives
		// null, and the callback ends without logging.
		Hashtable hashtable = NewJSON.JsonDecode(arg) as Hashtable;
		if(hashtable == null) {
			return;
		}
		// A missing result key makes ToString throw, and a non-numeric value makes int.Parse
		// throw, so every callback here needs a numeric result code.
		string result = hashtable["result"].ToString();
		// States without a case here leave the switch with nothing done.
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.UNCONNECTED:
			Common.Log2("noah_unconnected=" + result, Common.LogLevel.IMPORTANT);
			break;
		case Noah.ResultState.FAILURE:
			Common.Log2("noah_failure=" + result, Common.LogLevel.IMPORTANT);
			// The check runs before the increment. With retryCnt at 0, 1 and 2 a new commit is
			// sent; from 3 upward failures are only logged and counted. Starting from 0, at most
			// three retries are sent.
			if (retryCnt < 3) {
				Noah.Instance.Commit(action_id, null);
			}
			retryCnt++;
			break;
		case Noah.ResultState.SUCCESS:
			Common.Log2("noah_success=" + result, Common.LogLevel.IMPORTANT);
			break;
		case Noah.ResultState.OVER:
			Common.Log2("noah_commitover=" + result, Common.LogLevel.IMPORTANT);
			break;
		}
	}

	/// <summary>
	/// Method OnConnect
	/// </summary>
	/// <param name="arg">Arg.</param>
	public void OnConnect(string arg){
		Hashtable hashtable = NewJSON.JsonDecode(arg) as Hashtable;
		if(hashtable == null) {
			return;
		}
		
		string result = hashtable["result"].ToString();
		
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.UNCONNECTED:
			Common.Log2("noah_unconnected=" + result, Common.LogLevel.IMPORTANT);
			break;
		case Noah.ResultState.FAILURE:
			Common.Log2("noah_failure=" + result, Common.LogLevel.IMPORTANT);
			break;
		case Noah.ResultState.SUCCESS:
			Common.Log2("noah_success=" + result, Common.LogLevel.IMPORTANT);
			// Clearing the flag before SetGUID means a later successful connect without another
			// pause skips this step.
			if (pause_flg){
				Common.Log2("noah_setguid", Common.LogLevel.IMPORTANT);
				pause_flg = false;
				Noah.Instance.SetGUID(UserData.GetUserId().ToString(),null);
			}
			break;
		}
	}

	/// <summary>
	/// Method OnDelete
	/// </summary>
	/// <param name="arg">Arg.</param>
	public void OnDelete(string arg){
		// Decodes and classifies the result like OnCommit but takes no action for any state; a
		// malformed result still throws here.
		Hashtable hashtable = NewJSON.JsonDecode(arg) as Hashtable;
		if(hashtable == null) {
			return;
		}

		string result = hashtable["result"].ToString();
		
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.UNCONNECTED:
			break;
		case Noah.ResultState.FAILURE:
			break;
		case Noah.ResultState.SUCCESS:
			break;
		}
	}

	/// <summary>
	/// Method OnGetPoint
	/// </summary>
	/// <param name="arg">Arg.</param>
	public void OnGetPoint(string arg){
		Hashtable hashtable = NewJSON.JsonDecode(arg) as Hashtable;
		if(hashtable == null) {
			return;
		}
		
		string result = hashtable["result"].ToString();
		
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.UNCONNECTED:
			break;
		case Noah.ResultState.FAILURE:
			break;
		case Noah.ResultState.SUCCESS:
			break;
		}
	}

	/// <summary>
	/// Method OnGUID
	/// </summary>
	/// <param name="arg">Arg.</param>
	public void OnGUID(string arg){
		Hashtable hashtable = NewJSON.JsonDecode(arg) as Hashtable;
		if(hashtable == null) {
			return;
		}
		
		string result = hashtable["result"].ToString();
		
		// Logs go through Debug.Log here rather than Common.Log2, so they do not carry a
		// Common.LogLevel.
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.UNCONNECTED:
			Debug.Log("OnGUID Unconnected");
			break;
		case Noah.ResultState.FAILURE:
			Debug.Log("OnGUID Failure");
			break;
		case Noah.ResultState.SUCCESS:
			Debug.Log("OnGUID Success");
			break;
		}
	}

	/// <summary>
	/// Method OnPurchased
	/// </summary>
	/// <param name="arg">Arg.</param>
	public void OnPurchased(string arg){
		Hashtable hashtable = NewJSON.JsonDecode(arg) as Hashtable;
		if(hashtable == null) {
			return;
		}
		
		string result = hashtable["result"].ToString();
		
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.UNCONNECTED:
			break;
		case Noah.ResultState.FAILURE:
			break;
		case Noah.ResultState.SUCCESS:
			break;
		}
	}

	/// <summary>
	/// Method OnUsedPoint
	/// </summary>
	/// <param name="arg">Arg.</param>
	public void OnUsedPoint(string arg){
		Hashtable hashtable = NewJSON.JsonDecode(arg) as Hashtable;
		if(hashtable == null) {
			return;
		}
		
		string result = hashtable["result"].ToString();
		
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.UNCONNECTED:
			break;
		case Noah.ResultState.FAILURE:
			break;
		case Noah.ResultState.SUCCESS:
			break;
		// SHORTAGE and USED are matched only in this callback; like the other cases here, they
		// take no action.
		case Noah.ResultState.SHORTAGE:
			break;
		case Noah.ResultState.USED:
			break;
		}
	}

	/// <summary>
	/// Method OnBannerView
	/// </summary>
	/// <param name="arg">Arg.</param>
	public void OnBannerView(string arg){
		Hashtable hashtable = NewJSON.JsonDecode(arg) as Hashtable;
		if(hashtable == null) {
			return;
		}
		
		string result = hashtable["result"].ToString();
		
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.UNCONNECTED:
			break;
		case Noah.ResultState.FAILURE:
			break;
		case Noah.ResultState.SUCCESS:
			break;
		// SHOW, CLICK and CLOSE are matched here in addition to the three common states, each with
		// no action.
		case Noah.ResultState.SHOW:
			break;
		case Noah.ResultState.CLICK:
			break;
		case Noah.ResultState.CLOSE:
			break;
		}
	}

	/// <summary>
	/// Method OnReview
	/// </summary>
	/// <param name="arg">Arg.</param>
	public void OnReview(string arg){
		Hashtable hashtable = NewJSON.JsonDecode(arg) as Hashtable;
		if(hashtable == null) {
			return;
		}
		
		string result = hashtable["result"].ToString();
		
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.UNCONNECTED:
			break;
		case Noah.ResultState.FAILURE:
			break;
		case Noah.ResultState.SUCCESS:
			break;
		case Noah.ResultState.SHOW:
			break;
		case Noah.ResultState.CLOSE:
			break;
		}
	}

	/// <summary>
	/// Method OnRewardView
	/// </summary>
	/// <param name="arg">Arg.</param>
	public void OnRewardView(string arg){
		Hashtable hashtable = NewJSON.JsonDecode(arg) as Hashtable;
		if(hashtable == null) {
			return;
		}
		
		string result = hashtable["result"].ToString();
		
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.UNCONNECTED:
			break;
		case Noah.ResultState.FAILURE:
			break;
		case Noah.ResultState.SUCCESS:
			break;
		}
	}

	/// <summary>
	/// Method OnOffer
	/// </summary>
	/// <param name="arg">Arg.</param>
	public void OnOffer(string arg){
		Hashtable hashtable = NewJSON.JsonDecode(arg) as Hashtable;
		if(hashtable == null) {
			return;
		}
		
		string result = hashtable["result"].ToString();
		
		// Only SUCCESS and CLOSE are matched, so UNCONNECTED and FAILURE leave the switch
		// unmatched.
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.SUCCESS:
			break;
		case Noah.ResultState.CLOSE:
			break;
		}
	}

	/// <summary>
	/// Method OnShop
	/// </summary>
	/// <param name="arg">Arg.</param>
	public void OnShop(string arg){
		Hashtable hashtable = NewJSON.JsonDecode(arg) as Hashtable;
		if(hashtable == null) {
			return;
		}
		
		string result = hashtable["result"].ToString();
		
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.SUCCESS:
			break;
		case Noah.ResultState.CLOSE:
			break;
		}
	}

	//Android Not supported
	public void NoahBannerWallViewControllerDidFnish(string arg){
	}
	
	//Android Not supported
	public void NoahOfferViewControllerDidDisappear(string arg){
	}

	//Android Not supported
	public void OnBannerClickOfferUnity (string arg) {
	}
	
	//Android Not supported
	public void OnWidgetOpenUnity (string arg) {
	}

	//Android Not supported
	public void OnWidget (string arg) {
	}

}
