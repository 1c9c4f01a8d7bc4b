/*
 * Debug row that sends a ranking update request built from a date-like text field. The field
 * starts at today's date in yyyyMMdd form, and Update replaces it whenever that date string
 * changes, so a manual edit lasts only until the day rolls over. Pressing go sends the fixed
 * _constParam pairs plus the field text under _inputParamKey to the configured path.
 */
using System.Collections.Generic;

using UnityEngine;
using GameLib;

public class DebugUpdateRanking : DebugInputBase {
    [SerializeField] protected DebugInputBase.DebugConstParam[] _constParam;
    private string _inputText;
    
    /// <summary>
    /// Holds the last date string Update saw. Comparing against this value instead of _inputText
    /// lets a user's edit stand for the rest of the same day.
    /// </summary>
    private string _oldTimeText;

    private GuiScaler _gui_scaler;

    [SerializeField]
    private string _labelText = string.Empty;
    [SerializeField]
    private int _labelLabelWidth = 250;

    [SerializeField]
    private int _inputWidth = 200;

    [SerializeField]
    private string _inputParamKey = "key";

    [SerializeField]
    private string _url = string.Empty;


    void Start () {
        _gui_scaler = new GuiScaler(Common.WINDOW_STANDARD_WIDTH, Common.WINDOW_STANDARD_HEIGHT, false);
        _inputText = TimeManager.GetNowTime( "yyyyMMdd" );
        _oldTimeText = _inputText;
    }

    // Update is called once per frame
    void Update () {
        string timeString = TimeManager.GetNowTime( "yyyyMMdd" );
        if (timeString != _oldTimeText){
            _inputText = timeString ;
            _oldTimeText = timeString;
       }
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
        // The returned text is written back every frame, which is how edits typed into the field
        // are kept.
        _inputText = ObretiaGUIText.TextField(input_rect, _inputText, 10, label_style);
        
        //-----button---------------------------
        label_x = _x + _labelLabelWidth;

        const int BUTTON_W = 120;
        Rect gacha_rect = _gui_scaler.GetRect(label_x + 30, _y, BUTTON_W, 120);
    
        if (GUI.Button(gacha_rect, "go"))
        {
            // Empty text sends nothing and only writes a log message.
            if (!string.IsNullOrEmpty(_inputText))
            {
                Common.Log2("btn press" , 1);
                HttpLoader http = new HttpLoader();

                var query = new Dictionary<string, object>();

                
                foreach (var param in _constParam){
                    query[param.key] = param.param;
                }

                // This is written after the constant pairs, so a _constParam entry with the same
                // key is replaced by the typed text.
                query[_inputParamKey] = _inputText;
                http.Startup();
                http.AddRequest("php1", Common.GetWebServerURL( _url ), query, HttpRequest2.SIMPLE_MODE.NONE, true);
                http.StartRequest();
                
            }else{
                Common.Log2("need to input text!!!!"  , 1);
            }
            
        }
    }
}
