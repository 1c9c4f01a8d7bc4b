/*
 * Debug row for entering a user id. Start seeds the text field from UserData.DebugGetAssingedId.
 * On "go", it either fetches that user's core data from the server and stores it into UserData,
 * or, when the current user id is -1, only calls FixUserId. The HttpLoader is reused across
 * presses, so Startup runs before each new request.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugInputFixedUserId : DebugInputBase
{
	[SerializeField]
	protected DebugConstParam[] _constParam;

	private GuiScaler _gui_scaler;
	[SerializeField]
	private string _labelText = string.Empty;
	[SerializeField]
	private int _labelLabelWidth = 250;
	[SerializeField]
	private int _inputWidth = 200;

	private string _inputText = string.Empty;

	private HttpLoader _http_loader = new HttpLoader();
	void Start ()
	{
		_gui_scaler = new GuiScaler(Common.WINDOW_STANDARD_WIDTH, Common.WINDOW_STANDARD_HEIGHT);
		// A null id becomes an empty string, so the text field and the empty check in OnGUI always
		// have a value.
		_inputText = UserData.DebugGetAssingedId();
		if(_inputText == null)
		{
			_inputText = string.Empty;
		}

	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    private void OnGUI()
    {
    	GUIStyle style = new GUIStyle();
    	style.fontSize = (int)(40 * _gui_scaler.GetScaleRate());
    	style.normal.textColor = Color.white;


		int x = _x;


		int y = _y ;
    	
    	//ラベル短形
    	Rect rect = _gui_scaler.GetRect(x, y+2, _labelLabelWidth, 90);
    	GUI.Label(rect, _labelText, style);

		{
			Rect inputrect =   _gui_scaler.GetRect(x+50, y+50, _inputWidth, 60);
			style = GUI.skin.textField;
			style.fontSize = (int)(32 * _gui_scaler.GetScaleRate());
			
			_inputText = ObretiaGUIText.TextField (inputrect ,_inputText, 10 , style);
		}

		x += _labelLabelWidth;
	
    	int buttonwidth = 120;

    	Rect buttonrect = _gui_scaler.GetRect(x+30,  _y,buttonwidth,120);
    	if (GUI.Button(buttonrect, "go"))
    	{
			if (! string.IsNullOrEmpty(_inputText))
			{
				// When GetUserId returns -1, the server call is skipped and the typed id is
				// applied directly.
				if(UserData.GetUserId()!=-1)
				{
					Common.Log2("btn press",1);
					
					// コールバックを使う場合

					Dictionary<string , object > dic = new Dictionary<string, object >();
					// The typed text is sent unparsed as target_id.
					dic["target_id"] = _inputText;
					this._http_loader.Startup();
					this._http_loader.AddRequest("get_user_core_data" , Common.GetWebServerURL("web/test/get_user_core_data.php"),dic,HttpRequest2.SIMPLE_MODE.NONE, true);
					this._http_loader.SetCmpCallback (
					(HttpLoader a_http_loader)
					=> {
						FixUserId(_inputText);
						// The response is read by the same "get_user_core_data" name that
						// AddRequest registered, and its "user_data" entry is handed to UserData.
						Dictionary<string , object > _dic = _http_loader.GetResponceData("get_user_core_data");
						
						//ユーザー情報を保存
						UserData.SetUserData_fromMetaData (_dic["user_data"]);
					}
					);
					this._http_loader.StartRequest ();	
				}
				else
				{
					FixUserId(_inputText);
				}
			}
			else
			{
                Common.Log2("need to input text!!!!",1);

			}
    	}
    }

	private void FixUserId(string inputId)
	{
	}


}
