/*
 * Draws a debug row with a label and a "go" button, and pressing the button sends a request to the
 * configured web server path. Unless _resetFlg is set, the request carries every scene id as a
 * comma-joined list, paired with a value of 100 for each id. With _resetFlg set, the query is sent
 * empty.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using GameLib;

public class DebugSceneTutorial : DebugInputBase {
    [SerializeField] private bool _resetFlg = false;

    private GuiScaler _gui_scaler;

    [SerializeField]
    private string _labelText = string.Empty;
    private int _labelLabelWidth = 400;


    [SerializeField]
    private string _url = string.Empty;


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
        // Font size follows the GUI scale. With a scale rate of 0.5, the base size of 40 becomes
        // 20, and the int cast truncates any fraction.
        label_style.fontSize = (int)(40 * _gui_scaler.GetScaleRate());
        label_style.normal.textColor = Color.white;

        int label_x = _x;
        int label_y = _y;
        Rect label_rect = _gui_scaler.GetRect(label_x, label_y + 2, _labelLabelWidth, 90);
        GUI.Label(label_rect, _labelText, label_style);
        //-----input---------------------------
        const int BUTTON_W = 120;

        Rect petbreeding_rect = _gui_scaler.GetRect(_x + 380, _y, BUTTON_W, 120);
        if (GUI.Button(petbreeding_rect, "go"))
        {
            // When _url is empty, nothing is sent and the click has no effect.
            if (!string.IsNullOrEmpty( _url )){
                HttpLoader http = new HttpLoader();

                var query = new Dictionary<string, object>();

                if (!_resetFlg)
                {
                    var sceneNameList = GameLib.SceneID.GetSceneIdList();
                    var sceneIdListString = new List<string>();
                    var scoreNumListString = new List<string>();
                    int score = 100;

                    // Both lists grow in the same loop, so position n in num_ary always pairs with
                    // position n in scene_id_ary. For example, ids 1, 2 and 3 give "1,2,3" and
                    // "100,100,100".
                    foreach (var sceneId in sceneNameList.Values)
                    {
                        string id = sceneId.ToString();
                        sceneIdListString.Add(id);
                        scoreNumListString.Add(score.ToString());
                    }

                    query["scene_id_ary"] = string.Join(",", sceneIdListString.ToArray());
                    query["num_ary"] = string.Join(",", scoreNumListString.ToArray());

                }
                http.Startup();
                http.AddRequest("php1", Common.GetWebServerURL(_url), query, HttpRequest2.SIMPLE_MODE.NONE, true);
                http.StartRequest();
                
            }
        }
    }
}
