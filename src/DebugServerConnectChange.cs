/*
 * Debug row for switching the server connection number. Start reads the saved number and the web
 * folder built from it via DebugConnectionFolder. OnGUI shows that folder, an editable number
 * field and a "go" button. When go is pressed with non-empty text, a parsed number is stored and
 * saved and the shown folder is refreshed. Local user data, the cache and the install file list
 * are then cleared.
 */
using System;

using UnityEngine;
using GameLib;

public class DebugServerConnectChange : DebugInputBase
{
    [SerializeField] protected DebugInputBase.DebugConstParam[] _constParam;
    private string _inputText;

    private GuiScaler _gui_scaler;

    [SerializeField]
    private string _labelText = string.Empty;
    [SerializeField]
    private int _labelLabelWidth = 250;

    [SerializeField]
    private int _inputWidth = 200;

    private string _connect_server = string.Empty;


    // Use this for initialization
    void Start()
    {
        _gui_scaler = new GuiScaler(Common.WINDOW_STANDARD_WIDTH, Common.WINDOW_STANDARD_HEIGHT, false);
        var cf = DebugConnectionFolder.GetInstance();
        int setNo = cf.GetConnectionNo();
        // The field starts from the saved number, so pressing go without editing re-saves the same
        // connection and still clears the local data.
        _inputText = setNo.ToString();
        _connect_server = cf.CreateWebFolder();
        

        
    }

    // Update is called once per frame
    void Update()
    {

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
        Rect infoRect   = _gui_scaler.GetRect(_x + 150 + _labelLabelWidth, label_y, _inputWidth, INPUT_H);
        // The returned text is discarded, so this field only displays _connect_server and anything
        // typed into it is not kept.
        ObretiaGUIText.TextField(infoRect, _connect_server, 30, label_style);


        // label_style now refers to the skin's own text field style. The font size set next
        // therefore changes that shared style, not the label style used above.
        label_style = GUI.skin.textField;
        label_style.fontSize = (int)(32 * _gui_scaler.GetScaleRate());
        _inputText = ObretiaGUIText.TextField(input_rect, _inputText, 30, label_style);
        
        //-----button---------------------------
        label_x = _x + _labelLabelWidth;

        const int BUTTON_W = 120;
        Rect gacha_rect = _gui_scaler.GetRect(label_x + 30, _y, BUTTON_W, 120);
      
        if (GUI.Button(gacha_rect, "go"))
        {
            if (!string.IsNullOrEmpty(_inputText))
            {
                Common.Log2("btn press" , 1);
                var cf = DebugConnectionFolder.GetInstance();
                {
                    //set connection. 
                    int setNo;
                    // Text that does not parse leaves the connection number unchanged, but the
                    // deletions below still run.
                    if (Int32.TryParse(_inputText, out setNo)){
                        cf.SetConnectionNo(setNo);
                        cf.Save();
                        _connect_server = cf.CreateWebFolder();
                        
                    }
                    System.IO.File.Delete(Common.GetLocalFilePath("user_data.dat"));
                    UserData.DeleteUserData( );

                    GameMgr.GetInstance().exeDeleteCache();

                    InstallMgr inst = InstallMgr.GetInstance();
                    inst.DeleteFileListRemove();
				}

            }else{
                Common.Log2("need to input text!!!!"  , 1);
            }
            
        }
    }
}
