/*
 * Debug row with a title label and two labelled text fields laid out left to right. Pressing "go"
 * joins both values with a comma and sends them as dbg_param to _url through a fresh HttpLoader.
 * The typed values are written back into the _defaultInputText fields, which therefore hold the
 * live state, not just starting values.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugInputTwoParam : DebugInputBase
{

	[SerializeField]
	private DebugConstParam[] _constParam;

	private GuiScaler _gui_scaler;
	[SerializeField]
	private string _labelText = string.Empty;
	[SerializeField]
	private int _labelLabelWidth = 250;
	[SerializeField]
	private string _inputLabel1 = string.Empty;
	[SerializeField]
	private string _defaultInputText1 = string.Empty;
	[SerializeField]
	private int _inputWidth1 = 200;
	[SerializeField]
	private string _inputLabel2 = string.Empty;
	[SerializeField]
	private string _defaultInputText2 = string.Empty;
	[SerializeField]
	private int _inputWidth2 = 200;
	[SerializeField]
	private string _url = string.Empty;

	// Use this for initialization
	void Start ()
	{
		_gui_scaler = new GuiScaler(Common.WINDOW_STANDARD_WIDTH, Common.WINDOW_STANDARD_HEIGHT);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    private void OnGUI()
    {
    	GUIStyle style = new GUIStyle();
    	style.fontSize = (int)(40 * _gui_scaler.GetScaleRate());
    	
    	int x = _x;

		int y = _y;
    	
    	//ラベル短形

    	Rect rect1 = _gui_scaler.GetRect(x, y+2, _labelLabelWidth, 90);
    	InitLabel(_labelText, rect1);

    	Rect rect2 = _gui_scaler.GetRect(x, y+2 + 50, _labelLabelWidth, 90);
    	InitLabel(_inputLabel1, rect2);

		// Each input label reserves 30 units per character before its field, so a 4-character
		// label shifts the field by 120.
		x += _inputLabel1.Length * 30;
		{
			Rect inputrect =   _gui_scaler.GetRect(x, y+50, _inputWidth1, 60);
			_defaultInputText1 = InitParam(_defaultInputText1 , inputrect);
		}

		x += _inputWidth1;

    	Rect rect4 = _gui_scaler.GetRect(x, y+2 + 50, _labelLabelWidth, 90);
    	InitLabel(_inputLabel2, rect4);

		x += _inputLabel2.Length * 30;
		{
			Rect inputrect =   _gui_scaler.GetRect(x, y+50, _inputWidth2, 60);
			_defaultInputText2 = InitParam(_defaultInputText2 , inputrect);
		}
	
    	int buttonwidth = 120;

		// With the defaults, _x = 480 and labels "type" and "id": field one is at 600, label two
		// at 800, field two at 860, and the button at 1090.
		x += _inputWidth2;

    	Rect buttonrect = _gui_scaler.GetRect(x+30,  _y,buttonwidth,120);
    	if (GUI.Button(buttonrect, "go"))
    	{
			if (! string.IsNullOrEmpty(_url))
			{
                Common.Log2("btn press",1);

                HttpLoader _http_loader = new HttpLoader();
                Dictionary<string , object > dic = new Dictionary<string, object >();

				// Only _url is checked, so empty fields still send; "3" and "15" become "3,15",
				// while "3" and "" give "3,".
				dic["dbg_param"] = string.Join("," , new []{_defaultInputText1,_defaultInputText2});

                _http_loader.Startup();
				_http_loader.AddRequest("php1", Common.GetWebServerURL(_url), dic,HttpRequest2.SIMPLE_MODE.NONE, true);
				_http_loader.StartRequest();
			}
			else
			{
                Common.Log2("btn press",1);

			}
    	}
    }

    /// <summary>
    /// Draws the label with a new style per call, sized by the scale rate; the font defaults to 40.
    /// </summary>
    private void InitLabel(string labelText ,Rect rect , int font = 40)
    {
    	GUIStyle style = new GUIStyle();
    	style.fontSize = (int)(font * _gui_scaler.GetScaleRate());
	
    	GUI.Label(rect, labelText, style);
    }

    /// <summary>
    /// Returns the edited text, so the caller must assign it back or the edit is lost on the next
    /// frame.
    /// </summary>
    private string InitParam(string inputText , Rect rect , int length = 10 , int font = 40)
    {		
		GUIStyle style = new GUIStyle();
		style = GUI.skin.textField;
		style.fontSize = (int)(font * _gui_scaler.GetScaleRate());
	
	    return ObretiaGUIText.TextField (rect ,inputText, length , style);
    }

}
