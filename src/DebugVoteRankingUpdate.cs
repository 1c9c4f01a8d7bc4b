/*
 * Debug row with a label and a go button that calls a server path for the current user. Pressing
 * go requests _url with the user's id added as a GET query. When that request is done, a second
 * request is sent to the bare _url with an empty query, and the first response is logged.
 */
using System.Collections.Generic;

using UnityEngine;
using GameLib;

public class DebugVoteRankingUpdate: DebugInputBase {
    [SerializeField] private DebugInputBase.DebugConstParam[] _constParam;

    private GuiScaler _gui_scaler;

    [SerializeField]
    private string _labelText = string.Empty;
    [SerializeField]
    private int _labelLabelWidth = 200;
    
    [SerializeField]
    private string _url = "web/test/user_del.php";


    void Start () {
        _gui_scaler = new GuiScaler(Common.WINDOW_STANDARD_WIDTH, Common.WINDOW_STANDARD_HEIGHT, false);
        
       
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
     
        // The label starts at the left edge instead of at _x, so only _y from the base class
        // positions this row.
        int label_x = 0;

        int label_y = _y;
        Rect label_rect = _gui_scaler.GetRect(label_x, label_y + 2 , _labelLabelWidth, 30);
        GUI.Label(label_rect, _labelText, label_style);

        label_x += _labelLabelWidth;

        //-----button---------------------------
        const int BUTTON_W = 120;
        Rect gacha_rect = _gui_scaler.GetRect(label_x + 30, label_y, BUTTON_W, 120);
      
        if (GUI.Button(gacha_rect, "go"))
        {
            if (!string.IsNullOrEmpty( _url )){

                var url = _url;

                // The user id goes only into this first request. The follow-up request in OnDone
                // uses _url without it.
                url = Common.AddURLGetQuery(url, "user_id=" + UserData.GetUserId() );
                
                new HttpSimple(this, Common.GetWebServerURL(url) ) {
                            Timeout = 200.0f ,
                            OnDone = www => {

                                HttpLoader httpLoader = new HttpLoader();
                                var query = new Dictionary<string, object>();
                                  httpLoader.Startup();
                                  httpLoader.AddRequest("php1", Common.GetWebServerURL( _url ), query, HttpRequest2.SIMPLE_MODE.NONE, true);
                                  httpLoader.StartRequest();
                                Common.Log(www);

                                                                                   
                            }  
                }.Request();
            }else{
                // With an empty _url nothing is requested and only a log line is written.
                Common.Log2("btn press" , 1);
            }
            
        }
    }
}
