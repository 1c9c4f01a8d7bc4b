/*
 * Debug row with one text field. On "go", it sends the inspector's fixed key/param pairs plus the
 * typed text under _inputParamKey to _url. It uses a fresh HttpLoader each time and registers no
 * completion callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugInputOneParam : DebugInputBase {

	//URLに投げるパラメータが一つだけの時

	[SerializeField]
	protected DebugConstParam[] _constParam;

	[SerializeField]
	private string _labelText = string.Empty;
	[SerializeField]
	private int _labelLabelWidth = 250;
	[SerializeField]
	private string  _defaultInputText = string.Empty;
	[SerializeField]
	private int _inputWidth = 200;
	[SerializeField]
	private string _inputParamKey = "key";

	private string _inputText;

	[SerializeField]
	private string _url = string.Empty;

	/// <summary>
	/// Built at field initialisation rather than in Start, so OnGUI can use it from the first
	/// frame.
	/// </summary>
	private GuiScaler _gui_scaler = new GuiScaler(Common.WINDOW_STANDARD_WIDTH, Common.WINDOW_STANDARD_HEIGHT);

	void Start ()
	{
		// The field starts from the inspector default; with an empty default, "go" sends nothing
		// until text is typed.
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
                Common.Log2("btn press",1);

                HttpLoader _http_loader = new HttpLoader();
                Dictionary<string , object > dic = new Dictionary<string, object >();

				// Fixed pairs go in first, so a constant whose key equals _inputParamKey is
				// overwritten by the typed text.
				foreach (var ob in _constParam)
				{
					dic[ob.key] = ob.param;
				}
                dic[_inputParamKey] = _inputText;

                _http_loader.Startup();
				// The request name "php1" identifies this request within the loader; the response
				// is not read here.
				_http_loader.AddRequest("php1", Common.GetWebServerURL(_url), dic,HttpRequest2.SIMPLE_MODE.NONE, true);
				_http_loader.StartRequest();
			}
			else
			{
                Common.Log2("need to input text!!!!",1);

			}
    	}
    }

}
