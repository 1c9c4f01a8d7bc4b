/*
 * Debug row that replaces the local user data with another user's data fetched from the server.
 * OnGUI takes a user id as text, starting at "1", and on go launches a coroutine only if the text
 * parses as an int. The coroutine sends the id to a debug endpoint and polls each frame until all
 * requests complete. It then passes the response's user_data entry to UserData when that entry is
 * present.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using GameLib;

public class DebugUserOverRide : DebugInputBase {
    [SerializeField] protected DebugInputBase.DebugConstParam[] _constParam;

    private GuiScaler _gui_scaler;

    [SerializeField]
    private string _labelText = string.Empty;
    [SerializeField]
    private int _labelLabelWidth = 250;

    [SerializeField]
    private int _inputWidth = 200;

    private string _inputText = string.Empty;

    private HttpLoader _http_loader = new HttpLoader();

	void Start () {
        _gui_scaler = new GuiScaler(Common.WINDOW_STANDARD_WIDTH, Common.WINDOW_STANDARD_HEIGHT, false);
        _inputText = "1";
    }

    // Update is called once per frame
    void Update () {
    }

    void OnGUI()
    {
        //-----label---------------------------
        GUIStyle label_style = new GUIStyle();
        label_style.fontSize = (int)(40 * _gui_scaler.GetScaleRate());
        label_style.normal.textColor = Color.white;
     
        int label_x = _x;
        int label_y = _y;
        Rect label_rect = _gui_scaler.GetRect(label_x, label_y + 2 , _labelLabelWidth, 90);
        GUI.Label(label_rect, _labelText, label_style);
        //-----input---------------------------
        const int INPUT_H = 60;

        label_x = _x + 50;
        label_y = _y + 50;
        Rect input_rect = _gui_scaler.GetRect(label_x, label_y, _inputWidth, INPUT_H);
        label_style = GUI.skin.textField;
        label_style.fontSize = (int)(32 * _gui_scaler.GetScaleRate());
        _inputText = ObretiaGUIText.TextField(input_rect, _inputText, 20, label_style);
        
        //-----button---------------------------
        label_x = _x + _labelLabelWidth;

        const int BUTTON_W = 120;
        Rect gacha_rect = _gui_scaler.GetRect(label_x + 30, _y, BUTTON_W, 120);
      
        if (GUI.Button(gacha_rect, "go"))
        {
            if (!string.IsNullOrEmpty(_inputText))
            {
                int target_user_id = 0;
                // Non-numeric text such as "abc" is ignored without a log message, unlike empty
                // text, which logs one.
                if (Int32.TryParse(_inputText, out target_user_id)) {
                    StartCoroutine( ExeUserOverRide(target_user_id));
                }
            }else{
                Common.Log2("need to input text!!!!"  , 1);
            }
            
        }
    }

    private IEnumerator ExeUserOverRide(int target_user_id)
    {
        // Waits one frame, so the request starts after the OnGUI call that launched the coroutine
        // has returned.
        yield return null;

        HttpLoader http = new HttpLoader();

        http.Startup();

        var query = new Dictionary<string, object>();
        query["target_user_id"] = target_user_id;

        http.AddRequest("debug_get_user_data", Common.GetWebServerURL("web/test/debug_get_user_data.php"), query, HttpRequest2.SIMPLE_MODE.NONE , false);
        http.StartRequest();

        // Polls once per frame with no timeout, so the coroutine keeps waiting for as long as the
        // request stays incomplete.
        while (!http.IsCmpAll())
        {
            yield return null;
        }

        var res_data = http.GetResponceData("debug_get_user_data");

        // If the response has no user_data key, it is dropped and the local data stays as it was.
        if (res_data.ContainsKey("user_data"))
        {
            // キー情報を再設定して終了.
            GameMgr game_mgr = GameMgr.GetInstance();
            UserData.SetUserData_fromMetaData(res_data["user_data"]);
        }
    }
}
