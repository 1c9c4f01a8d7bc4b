/*
 * Debug row whose "go" button opens the Twitter menu dialog by starting TwitterMenuDlg's creation
 * coroutine on this component. It draws only a label and a button.
 */
using UnityEngine;

public class DebugInputOneParam_twitter_menu : DebugInputBase {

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

	private GuiScaler _gui_scaler = new GuiScaler(Common.WINDOW_STANDARD_WIDTH, Common.WINDOW_STANDARD_HEIGHT);

	void Start ()
	{
		_inputText = _defaultInputText;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    private void OnGUI()
    {
    	GUIStyle style = new GUIStyle();
    	// Font size scales with the GuiScaler rate, for example 40 at a rate of 1.0 and 20 at 0.5.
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
		}

		x += _labelLabelWidth;
	
    	int buttonwidth = 120;

    	// The button sits 30 units right of the label column: with _x = 480 and the default width
    	// of 250, it lands at X = 760.
    	Rect buttonrect = _gui_scaler.GetRect(x+30,  _y,buttonwidth,120);
    	if (GUI.Button(buttonrect, "go"))
    	{
			
				// There is no check here, so every press starts a new creation coroutine.
				StartCoroutine(TwitterMenuDlg.CreateTwitterMenuDlg_Coroutine(this,null));

    	}
    }

}
