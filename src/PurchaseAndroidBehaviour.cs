/*
 * Connects Unity to a Java activity singleton for in-app billing. Setup, purchase, consume and
 * resume requests go to that object, and setup and purchase are posted to the Android UI thread.
 * Public callback methods receive purchase JSON strings into _purchaseList, and SendPurchaseInfo
 * turns them into dictionaries for PurchasePlugin. StartConsume then hands each purchase's token
 * to Java, and callers poll IsConsumeEnd and IsResumeEnd until the Java side ends the flow.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using LitJson;

public class PurchaseAndroidBehaviour : MonoBehaviour {
    private AndroidJavaObject       _clsObj;
    /// <summary>
    /// _isConsumeEnd and _isResumeEnd start true, so polling reports idle before any consume or
    /// resume. Each is set false by its Start method and set true again by EndConsumeFromAndroid,
    /// or by FailedResume and an empty resume for _isResumeEnd.
    /// </summary>
    private bool                    _isConsumeEnd = true;
    /// <summary>
    /// Chooses how SendPurchaseInfo reports: true forwards one new purchase, false batches restored
    /// purchases. StartResume clears it, and EndConsumeFromAndroid sets it back to true.
    /// </summary>
    private bool                    _isModePurchase = true;
    private bool                    _isResumeEnd = true;
    /// <summary>
    /// These are held in fields because the runnable posted by StartPurchase takes no arguments.
    /// </summary>
    private string                  _storeItemId = string.Empty;
    private string                  _developerPayload = string.Empty;
    private List<string>            _purchaseList = new List<string>();

    public bool IsModePurchase {
        set {
            _isModePurchase = value;
        }
    }
#region AndroidInAppBilling

    public void SetupInAppBilling()
    {
        //エラーが稀にでるのでずらす
        const string gameObjectName = "androidTest";
        // The same name is handed to Java in RunOnUiThread_SetupInAppBilling, so the two constants
        // must stay equal.
        gameObject.name = gameObjectName;

        AndroidJavaClass  jc = new AndroidJavaClass( "jp.co.amazing.obretia1406jar.obretia1406Activity" );
        // This is the only place _clsObj is assigned. Every method that calls into Java needs it,
        // so this must run first, and DisposeInAppBilling nulls it again.
        _clsObj = jc.CallStatic<AndroidJavaObject>( "GetInstance" );


        _clsObj.Call( "runOnUiThread", new AndroidJavaRunnable( RunOnUiThread_SetupInAppBilling ) );
    }
    void RunOnUiThread_SetupInAppBilling()
    {
        Common.Log2(" RunOnUiThread_SetupInAppBilling " , (int)Common.DEBUG_LOG_LEVEL.HIGH);
        const string gameObjectName = "androidTest";
        _clsObj.Call( "SetupInAppBilling",gameObjectName);
        Common.Log2(" RunOnUiThread_SetupInAppBilling end" , (int)Common.DEBUG_LOG_LEVEL.HIGH);
    }

    public bool IsSetupEnd()
    {
        Common.Log2(" IsSetupEnd " , (int)Common.DEBUG_LOG_LEVEL.HIGH);
        // Setup is posted to the UI thread rather than run here, so callers poll this until the
        // Java side reports billing enabled.
        return _clsObj.Call<bool>( "IsEnabledPurchase" );
    }
    public void DisposeInAppBilling()
    {
        _clsObj.Call( "DisposeInAppBilling");
        _clsObj = null;
    }
    public bool IsErrorInAppBilling()
    {
        return false;
    }

    public void StartPurchase(string StoreItemId , string developerPayload)
    {
        _storeItemId = StoreItemId;
        _developerPayload = developerPayload;

        _clsObj.Call( "runOnUiThread", new AndroidJavaRunnable( RunOnUiThread_StartPurchase ) );
    }
    void RunOnUiThread_StartPurchase()
    {
        Common.Log2(" RunOnUiThread_StartPurchase " + _storeItemId + " " + _developerPayload, (int)Common.DEBUG_LOG_LEVEL.HIGH);
        DebugStatus.SetDebugString("StartPurchase " + _storeItemId);
        _clsObj.Call( "StartPurchase",_storeItemId,_developerPayload);
        Common.Log2(" RunOnUiThread_StartPurchase end" , (int)Common.DEBUG_LOG_LEVEL.HIGH);
    }

    public void AddPurchaseInfo(string purchaseStr)
    {
        // Each call replaces the whole list, so the list holds only the latest string.
        _purchaseList.Clear();
        _purchaseList.Add(purchaseStr);
    }

    //購入に成功して返ってきたら
    public void SendPurchaseInfo()
    {
        if(_clsObj == null)
        {
            DebugStatus.SetDebugString2("SendPurchaseInfo _clsObj is null");
        }

        //購入してそのままSendする場合
        if(_isModePurchase)
        {
            // In purchase mode, only a list of exactly one entry is reported. An empty list sends
            // nothing.
            if (_purchaseList.Count == 1) {
                JsonData jsonData = LitJson.JsonMapper.ToObject (_purchaseList [0]);
                Dictionary<string, object> purchaseDic = Common.JsonData2DictionaryEx (jsonData, null);
                PurchasePlugin.SuccessCallBackB (purchaseDic);
            }
        }
        //resumeの場合
        else
        {
            //引数が空だったらresume終了
            if (_purchaseList.Count == 0)
            {
                DebugStatus.SetDebugString2("Resume End");
                _isResumeEnd = true;
                return;
            }

            Dictionary<string, object> jsonDicts = new Dictionary<string, object>();
            int count = 0;
            foreach (string purchaseStr in _purchaseList)
            {
                //Androidでは一度Json形式になってから．Dictiionaryで保存している．
                JsonData jsonData = LitJson.JsonMapper.ToObject (purchaseStr);
                Dictionary<string, object> purchaseDic = Common.JsonData2DictionaryEx (jsonData, null);
                // Entries are keyed by position as strings; for example, two purchases become keys
                // "0" and "1".
                jsonDicts[count.ToString()] = purchaseDic;
                count++;
            }

            PurchasePlugin.CallBackResumeFromAndroid(jsonDicts);
        }
    }

    public void FailedPurchaseProcess(string a_response)
    {
        // a_response must be an integer string. The list is cleared only after the error callback
        // returns.
        PurchasePlugin.ErrorCallBackB(int.Parse(a_response));
        _purchaseList.Clear();
    }
    public void StartConsume()
    {
        // This is set false before any work, so IsConsumeEnd stays false until Java calls
        // EndConsumeFromAndroid.
        _isConsumeEnd = false;

        DebugStatus.SetDebugString("StartConsume 1");

        foreach (string purchaseStr in _purchaseList)
        {
            //base64でデコードしてトークンを取り出す。
            Dictionary<string, object> purchaseDic = PurchaseStrToDataDictionary(purchaseStr);
            //consume Tokenを取り出す
            string purchasetokenStr = purchaseDic["purchaseToken"].ToString ();
            string productIdStr = purchaseDic["productId"].ToString ();

            // Every token and product pair is queued on the Java side first, and the single
            // StartConsume call below then acts on them all.
            _clsObj.Call ("AddConsumeTokenAndProductId", purchasetokenStr, productIdStr);
        }

        //一応リストをクリアしておく。
        _purchaseList.Clear();

        DebugStatus.SetDebugString("StartConsume 2");

        _clsObj.Call ("StartConsume");

        DebugStatus.SetDebugString("StartConsume 3");
    }

    public void EndConsumeFromAndroid(string arg)
    {
        DebugStatus.SetDebugString("called EndConsumeFromAndroid");
        _isConsumeEnd = true;
        // Ending a consume also ends a resume and returns to purchase mode, so a resume that found
        // purchases finishes when their consumption ends.
        _isResumeEnd = true;

        IsModePurchase = true;
    }

    public bool IsConsumeEnd()
    {
        return _isConsumeEnd;
    }

    public void StartResume()
    {
        // Resume mode makes the next SendPurchaseInfo report restored purchases instead of a
        // single new one.
        _isResumeEnd = false;
        IsModePurchase = false;
        _clsObj.Call("StartResume");
    }

    public bool IsResumeEnd()
    {
        return _isResumeEnd;
    }

    public void FailedResume()
    {
        DebugStatus.SetDebugString2("FailedResume");
        _isResumeEnd = true;
    }

    //購入情報の"data"をBase64からデコードして辞書にするメソッド。
    private Dictionary<string, object> PurchaseStrToDataDictionary(string purchaseStr)
    {
        DebugStatus.SetDebugString("PurchaseStrToDataDictionary ");

        try
        {
            JsonData jsonData = LitJson.JsonMapper.ToObject (purchaseStr);
            Dictionary<string, object> purchaseDic = Common.JsonData2DictionaryEx (jsonData, null);

            string deserializeData = purchaseDic["data"].ToString();

            //Base64からデコードする。
            Byte[] decodetext = Convert.FromBase64String(deserializeData);
            string decodeJson = Encoding.UTF8.GetString(decodetext);

            JsonData dataDatas = LitJson.JsonMapper.ToObject (decodeJson);
            Dictionary<string, object> dataDic = Common.JsonData2DictionaryEx (dataDatas, null);

            return dataDic;

        }
        catch(Exception e)
        {
            DebugStatus.SetDebugString(e.Message);
        }


        return null;
    }
#endregion
    /// <summary>
    /// Returns true when setup has not run or DisposeInAppBilling has cleared the Java object.
    /// </summary>
    public bool check()
    {
        if(_clsObj == null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
