/*
 * Same one-field row as DebugInputOneParam, but it builds a GET URL instead of a form dictionary.
 * user_id, each fixed key/param pair and the typed value are appended as query values. The URL is
 * sent with HttpSimple and the response is logged.
 */
using UnityEngine;

public class DebugInputOneParam2 : DebugInputBase {

	//URLに投げるパラメータが一つだけの時

	[SerializeField]
	protected DebugConstParam[] _constParam;

	[SerializeField]
	private string _labelText = string.Empty;
	[SerializeField]
	private int _labelLabelWidth = 250;
	[SerializeField]
	private string _defaultInputText = string.Empty;
	[SerializeField]
	private int _inputWidth = 200;
	[SerializeField]
	private string _inputParamKey = "key";
	private string _inputText;
	[SerializeField]
	private string _url = string.Empty;

	/// <summary>
	/// Created at field initialisation so it is ready before the first OnGUI call.
	/// </summary>
	private GuiScaler _gui_scaler = new GuiScaler(Common.WINDOW_STANDARD_WIDTH, Common.WINDOW_STANDARD_HEIGHT);
	
	// Use this for initialization
	void Start ()
	{
		// Seeds the text field once from the inspector default; later edits live only in
		// _inputText.
		_inputText = _defaultInputText;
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

		int y = _y;
    	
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
				string send_url = _url;
				send_url = Common.GetWebServerURL(send_url);
			    send_url = Common.AddURLGetQuery(send_url, "user_id=" + UserData.GetUserId());
				// Pairs are appended in inspector order after user_id, and the typed value always
				// comes last.
				foreach (var ob in _constParam)
				{
					send_url = Common.AddURLGetQuery(send_url, ob.key + "=" + ob.param);
				}
				// The typed text is concatenated as is; for example, key "id" with input "42" adds
				// id=42.
				send_url = Common.AddURLGetQuery(send_url, _inputParamKey + "=" + _inputText);

				new HttpSimple(this, send_url)
				{
					Timeout = 200.0F,
					OnDone = (www) => 
					{
						Common.Log(www);
					}
				}.Request();
			}
			else
			{
                Common.Log2("need to input text!!!!",1);

			}
    	}
    }

}
