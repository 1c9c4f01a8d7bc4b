/*
 * Wraps the Tapjoy Unity SDK in one lazily created object that subscribes to the SDK's connect,
 * placement, currency and video events, logs each one and forwards it to a scene delegate that can
 * be swapped. Initialize subscribes the handlers and OnDisable removes them. Both calls reset the
 * delegate to a shared default, so a scene must call SetSceneDelegate after Initialize to receive
 * callbacks. A connect success requests the APP_LAUNCH placement on its own. Scenes can also call
 * CreatePlacement to request content and ShowContents to display it once it is ready. The
 * remaining methods pass user attributes, purchases, events and cohort values straight to Tapjoy,
 * and one calls into an Android activity to toggle notifications.
 */
using System;
using UnityEngine;
using TapjoyUnity;

public class AdvertiseTapjoy
{
	/// <summary>
	/// Receives every forwarded SDK callback, and each handler calls it without a null check. It is
	/// null until Initialize or ClearDelegate runs, so it must hold a delegate object whenever the
	/// handlers are subscribed.
	/// </summary>
	private AdvertiseTapjoySceneDelegate _sceneDelegate;

	/// <summary>
	/// Replaced by each CreatePlacement call, and ShowContents acts only on this value. It is null
	/// until the first request, so ShowContents must not be called before a placement has been
	/// created.
	/// </summary>
	public TJPlacement _lastPlacement;
	public TJPlacement directPlayPlacement;
	public TJPlacement samplePlacement;
	public string samplePlacementName = "iap1";

	public string output = string.Empty;
	
	public bool shouldPreload;
	public bool contentIsReadyForPlacement;
	
	public static readonly string CATEGORY_SAKIPLAY = "sakipure";
	public static readonly string CATEGORY_VEV = "vev";

	/// <summary>
	/// CreatePlacement sends the member name itself as the Tapjoy placement name, so renaming a
	/// member changes which placement is requested. For example, OWNER_ROOM requests "OWNER_ROOM".
	/// </summary>
	public enum PLACEMENT_TYPE
	{
		APP_LAUNCH,
		APP_CLOSE,
		GAME_SUCCESS,
		GAME_FAILED,
		SHOP_CANCEL,
		TITLE,
		LOGIN,
		OWNER_ROOM,
	}

	/// <summary>
	/// SetCohortValue casts the value to int and uses it as the cohort variable index, so
	/// PUSH_NOTIFICATION writes cohort variable 1.
	/// </summary>
	public enum AppCohort
	{
		PUSH_NOTIFICATION = 1,
	}
	
	// インスタンス
	private static AdvertiseTapjoy _inst = null;
	/// <summary>
	/// One shared instance that all ClearDelegate calls reuse. Its callbacks do nothing except
	/// HandleEarnedCurrency, so the default earned-currency alert still appears when no scene
	/// delegate is set.
	/// </summary>
	private static AdvertiseTapjoySceneDelegate _defaultDelegate = new AdvertiseTapjoySceneDelegate();

	// アプリ初期化時にタップジョイからの通知のイベントハンドラをセット
	// ※使用時には忘れずに破棄処理（OnDisable）を呼ぶこと
	public void Initialize()
	{
		// OnConnectSuccessHandler
		Tapjoy.OnConnectSuccess += HandleOnConnectSuccess;
		// Calling Initialize a second time without OnDisable adds every handler again, so each
		// event would then be logged and forwarded twice.
		Tapjoy.OnConnectFailure += HandleOnConnectFailure;
		
		// OnRequestSuccessHandler, 	OnContentDelegate
		TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
		TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
		TJPlacement.OnContentReady += HandlePlacementContentReady;
		TJPlacement.OnContentShow += HandlePlacementContentShow;
		TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
		TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest; 	
		TJPlacement.OnRewardRequest += HandleOnRewardRequest; 	
		
		// TJCurrencyHandler
		Tapjoy.OnAwardCurrencyResponse += HandleAwardCurrencyResponse;
		Tapjoy.OnAwardCurrencyResponseFailure += HandleAwardCurrencyResponseFailure;

		Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;

		Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
		
		// 動画広告用ハンドラ
		Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;
		
		Tapjoy.OnVideoStart += HandleVideoStart;
		Tapjoy.OnVideoError += HandleVideoError;
		Tapjoy.OnVideoComplete += HandleVideoComplete;
		
		// Placed last, so any delegate set before Initialize is discarded.
		ClearDelegate();
	}

	#region // インスタンス

	/// <summary>
	/// Creates the object on first use but does not subscribe anything, so Initialize still has to
	/// be called separately.
	/// </summary>
	public static AdvertiseTapjoy GetInstance()
	{
		if (_inst == null) {
			_inst = new AdvertiseTapjoy();
		}
		return _inst;
	}

	#endregion
	
	/// <summary>
	/// The class is not a MonoBehaviour, so Unity never calls this method itself; the owner must
	/// call it explicitly.
	/// </summary>
	public void OnDisable()
	{
		// OnRequestSuccessHandler
		TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
		TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
		
		// OnContentDelegate
		TJPlacement.OnContentReady -= HandlePlacementContentReady;
		TJPlacement.OnContentShow -= HandlePlacementContentShow;
		TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
		
		// item購入アクション
		TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
		TJPlacement.OnRewardRequest -= HandleOnRewardRequest;
		
		// TJCurrencyHandler
		Tapjoy.OnAwardCurrencyResponse -= HandleAwardCurrencyResponse;
		Tapjoy.OnAwardCurrencyResponseFailure -= HandleAwardCurrencyResponseFailure;
		
		Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;

		Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
		
		// 動画広告用ハンドラ
		Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;
		
		Tapjoy.OnVideoStart -= HandleVideoStart;
		Tapjoy.OnVideoError -= HandleVideoError;
		Tapjoy.OnVideoComplete -= HandleVideoComplete;

		ClearDelegate();
	}

	/// <summary>
	/// Scenes subclass this and override only the callbacks they need. Every method not overridden
	/// falls back to these defaults.
	/// </summary>
	public class AdvertiseTapjoySceneDelegate
	{
		public virtual void HandleShowOffers() { } 	

		public virtual void HandleShowOffersFailure(string error) { }

		public virtual void HandlePlacementRequestSuccess(TJPlacement placement) { }

		// TJPlacement placement.IsContentAvailable() == false
		public virtual void HandlePlacementRequestFailure(TJPlacement placement, string error) { }

		public virtual void HandlePlacementContentReady(TJPlacement placement) { }

		public virtual void HandlePlacementContentShow(TJPlacement placement) { }

		public virtual void HandlePlacementContentDismiss(TJPlacement placement) { }

		public virtual void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId) { }

		public virtual void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity) { }

		public virtual void HandleAwardCurrencyResponse(string currencyName, int balance) { }

		public virtual void HandleAwardCurrencyResponseFailure(string error) { }

		public virtual void HandleGetCurrencyBalanceResponse(string currencyName, int balance) { }

		public virtual void HandleGetCurrencyBalanceResponseFailure(string error) { }

		public virtual void HandleSpendCurrencyResponse(string currencyName, int balance) { }

		public virtual void HandleSpendCurrencyResponseFailure(string error) { }

		/// <summary>
		/// An override that does not call the base method suppresses the default alert.
		/// </summary>
		public virtual void HandleEarnedCurrency(string currencyName, int amount)
		{
			// 通貨獲得時のデフォルトアラートを表示
			Tapjoy.ShowDefaultEarnedCurrencyAlert();
		}

		public virtual void HandleVideoStart() { }

		public virtual void HandleVideoError(string status) { }

		public virtual void HandleVideoComplete() { }

	}

	#region  // デリゲート

	// 表示シーン側から呼んで、デリゲート（イベントハンドラ）を登録する
	public void SetSceneDelegate(AdvertiseTapjoySceneDelegate delegateObj)
	{
		// Only one delegate receives callbacks at a time, so setting a new one silently replaces
		// the previous scene's delegate.
		_sceneDelegate = delegateObj;
	}

	// デリゲートを無処理のデフォルトにする
	public void ClearDelegate()
	{
		_sceneDelegate = _defaultDelegate;
	}

	#endregion

	public void SetAPPDataVersion()
	{
		Tapjoy.SetAppDataVersion (Common.GetBinVersion ());
	}

	public void SetUserID(string userId)
	{
		Tapjoy.SetUserID(userId);
	}
	public void SetUserDataLv(int lv)
	{
		Tapjoy.SetUserLevel (lv);
	}
	public void SetUserFriendCount(int cnt)
	{
		Tapjoy.SetUserFriendCount (cnt);
	}

	public void CreatePlacement(PLACEMENT_TYPE placementType)
	{
		// Enum ToString gives the member name, so TITLE becomes "TITLE".
		string nameWithType = placementType.ToString();
		Common.Log2 (" +*+*+*+*+ CreatePlacement +*+*+*+  :" + nameWithType, 1);

		_lastPlacement = TJPlacement.CreatePlacement(nameWithType);
		// The request completes asynchronously. Its outcome arrives through the
		// OnRequestSuccess/Failure and OnContentReady events handled below, which pass it on to
		// the scene delegate.
		_lastPlacement.RequestContent();
	}

	/// <summary>
	/// Returns false without showing anything when the content is not available or not yet ready.
	/// It returns true only after ShowContent is called, so the best time to call it is after the
	/// delegate's HandlePlacementContentReady.
	/// </summary>
	public bool ShowContents()
	{
		Common.Log2 (" +*+*+*+*+ ShowContents +*+*+*+", 1);
		if (_lastPlacement.IsContentAvailable()) { 
			Common.Log2 (" +*+*+*+*+ IsContentAvailable +*+*+*+", 1);
		} else {
			return false;
		}
		if (_lastPlacement.IsContentReady()) { 
			Common.Log2 (" +*+*+*+*+ IsContentReady +*+*+*+", 1);
		} else {
			return false;
		}
		_lastPlacement.ShowContent ();
	    return true;
	}

	public void TrackPurchase(string ProductID, int price)
	{
		// The currency is fixed to JPY and the int price is passed unchanged, so a price of 120 is
		// reported as 120 JPY.
		Tapjoy.TrackPurchase(ProductID, "JPY", price, null);
	}


	/// <summary>
	/// When value is omitted it is 1, so each call counts as a single occurrence unless the caller
	/// passes another amount.
	/// </summary>
	public void TrackEvent(string category, string name, int value = 1)
	{
		Common.Log2 (
			" +*+**+**+**+*+*+*+*+* " + Environment.NewLine +
			"TrackEvent" + Environment.NewLine +
			"+*+*+*+*+*+*+**+*+*+*+*+*+", 1
		);
		Tapjoy.TrackEvent (category, name, value);
	}

	public void SetCohortValue(AppCohort cohortNumber, string value)
	{
		Common.Log2 (
			" +*+*+*+*+*+*+**+*+*+*+*+*+ " + Environment.NewLine +
				"  SetUserCohortVariable  " + value + Environment.NewLine +
			" +*+*+*+*+*+*+**+*+*+*+*+*+ ", 1
		);
		Tapjoy.SetUserCohortVariable ((int)cohortNumber, value);
	}

	/// <summary>
	/// Works only on an Android device. The int is passed unchanged to the activity's instance,
	/// which is fetched through its static GetInstance.
	/// </summary>
	public void SetPushNotificationEnable(int isEnable)
	{
		Common.Log2(
			" +*+*+*+*+*+*+*+*+*+*+*+*+*+ " + Environment.NewLine + 
			"  SetPushNotificationEnable  " + isEnable + Environment.NewLine + 
			" +*+*+*+*+*+*+*+*+*+*+*+*+*+ ", 1
			);
		
		AndroidJavaClass jc = new AndroidJavaClass("jp.co.amazing.obretia1406jar.obretia1406Activity");
		AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance");
		jo.Call("SetTapjoyNotificationEnable", isEnable);
	}

	/*
	 * 
	 * 
	 * ハンドラ
	 * 
	 * 
	 */
	private void HandleOnConnectSuccess()
	{
		Common.Log2 (
			" +*+**+**+**+*+*+*+*+* " + Environment.NewLine + 
			"HandleOnConnectSuccess" + Environment.NewLine +
			"+*+*+*+*+*+*+**+*+*+*+*+*+", 1
		);

		// Every connect success replaces _lastPlacement with a new APP_LAUNCH request, discarding
		// any placement created before it.
		CreatePlacement (PLACEMENT_TYPE.APP_LAUNCH);
	}

	private void HandleOnConnectFailure()
	{
		Common.Log2 (
			" +*+**+**+**+*+*+*+*+* " + Environment.NewLine + 
			"HandleOnConnectFailure" + Environment.NewLine +
			"+*+*+*+*+*+*+**+*+*+*+*+*+", 1
		);
	}
	
	/// <summary>
	/// TJPlacement events are static and fire for every placement, not only _lastPlacement, so a
	/// delegate must check placement.GetName() to tell them apart.
	/// </summary>
	public void HandlePlacementRequestSuccess(TJPlacement placement)
	{
		Common.Log2("Tapjoy : HandlePlacementRequestSuccess : " + placement.GetName(), 1);
		_sceneDelegate.HandlePlacementRequestSuccess(placement);
	}

	// TJPlacement placement.IsContentAvailable() == false
	public void HandlePlacementRequestFailure(TJPlacement placement, string error)
	{
		// Per the matching delegate comment, this path covers requests where no content is
		// available; ShowContents on such a placement returns false.
		Common.Log2("Tapjoy : HandlePlacementRequestFailure : " + placement.GetName() + " : " + error, 1);
		_sceneDelegate.HandlePlacementRequestFailure(placement, error);

	}

	public void HandlePlacementContentReady(TJPlacement placement)
	{
		Common.Log2("Tapjoy : HandlePlacementContentReady : " + placement.GetName(), 1);
		_sceneDelegate.HandlePlacementContentReady(placement);

	}

	public void HandlePlacementContentShow(TJPlacement placement)
	{
		Common.Log2("Tapjoy : HandlePlacementContentShow : " + placement.GetName(), 1);
		_sceneDelegate.HandlePlacementContentShow(placement);
	}

	public void HandlePlacementContentDismiss(TJPlacement placement)
	{
		Common.Log2("Tapjoy : HandlePlacementContentDismiss : " + placement.GetName(), 1);
		_sceneDelegate.HandlePlacementContentDismiss(placement);
	}

	/// <summary>
	/// Completed runs after the delegate returns, whatever the delegate did, so any handling the
	/// scene needs must happen synchronously inside its override.
	/// </summary>
	private void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
	{
		Common.Log2("Tapjoy : HandleOnPurchaseRequest : " + placement.GetName() + " : " + productId, 1);
		_sceneDelegate.HandleOnPurchaseRequest(placement, request, productId);
		
		// Give feedback to show that the action has been handled.
		request.Completed();
	}
	
	private void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
	{
		Common.Log2("Tapjoy : HandleOnPurchaseRequest : " + placement.GetName() + "  itemId: " + itemId + " quantity:" + quantity, 1);		
		// The same rule applies here: the reward request is marked completed as soon as the
		// delegate's call returns.
		_sceneDelegate.HandleOnRewardRequest(placement, request, itemId, quantity);
		
		// Give feedback to show that the action has been handled.
		request.Completed();
	}

	// Tapjoy : Tap Pointの成功時ハンドラ
	public void HandleAwardCurrencyResponse(string currencyName, int balance)
	{
		// The award, spend and balance handlers all log the currency name and balance and forward
		// them unchanged. Their failure counterparts carry only the SDK's error string.
		Common.Log2 ("Tapjoy: HandleAwardCurrencySucceeded: currencyName: " + currencyName + ", balance: " + balance, 1);
		_sceneDelegate.HandleAwardCurrencyResponse (currencyName, balance);
	}
	
	public void HandleAwardCurrencyResponseFailure(string error)
	{
		Common.Log2 ("Tapjoy: HandleAwardCurrencyResponseFailure: " + error, 1);
		_sceneDelegate.HandleAwardCurrencyResponseFailure (error);
	}

	public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
	{
		Common.Log2 ("Tapjoy: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance, 1);
		_sceneDelegate.HandleGetCurrencyBalanceResponse (currencyName, balance);
	}
	
	public void HandleGetCurrencyBalanceResponseFailure(string error)
	{
		Common.Log2 ("Tapjoy: HandleGetCurrencyBalanceResponseFailure: " + error, 1);
		_sceneDelegate.HandleGetCurrencyBalanceResponseFailure (error);
	}

	public void HandleSpendCurrencyResponse(string currencyName, int balance)
	{
		Common.Log2 ("Tapjoy: HandleSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + balance, 1);
		_sceneDelegate.HandleSpendCurrencyResponse (currencyName, balance);
	}
	
	public void HandleSpendCurrencyResponseFailure(string error)
	{
		Common.Log2 ("Tapjoy: HandleSpendCurrencyResponseFailure: " + error, 1);
		_sceneDelegate.HandleSpendCurrencyResponseFailure (error);
	}

	/* 通貨獲得時 */
	public void HandleEarnedCurrency(string currencyName, int amount)
	{
		Common.Log2 ("Tapjoy: HandleEarnedCurrency: currencyName: " + currencyName + ", amount: " + amount, 1);
		// When the default delegate is in place, this ends in Tapjoy's default earned-currency
		// alert.
		_sceneDelegate.HandleEarnedCurrency (currencyName, amount);
	}

	public void HandleVideoStart()
	{
		Common.Log2 ("Tapjoy: HandleVideoStarted", 1);
		// The video start, error and complete events are forwarded with no state kept here, so any
		// pausing or resuming around a video belongs in the scene delegate.
		_sceneDelegate.HandleVideoStart ();
	}
	
	public void HandleVideoError(string status)
	{
		Common.Log2 ("Tapjoy: HandleVideoError, status: " + status, 1);
		_sceneDelegate.HandleVideoError(status);
	}
	
	public void HandleVideoComplete()
	{
		Common.Log2 ("Tapjoy: HandleVideoComplete", 1);
		_sceneDelegate.HandleVideoComplete ();
	}

}
