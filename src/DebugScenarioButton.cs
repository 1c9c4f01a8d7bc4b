/*
 * Draws a text field for an adventure id and a go button. With non-empty text, the button stores
 * the id in the static _play_adv_id so the next instance's Start pre-fills the field. It then sets
 * the debug page index and StdAdv's debug flag, and loads the scenario through StdAdv.LoadLevel.
 * Empty text only logs a message.
 */
using UnityEngine;
using Adv;

// デバッグ用シナリオ再生押下クラス
public class DebugScenarioButton : DebugInputBase
{
	private string _inputText;
	
	
	
	private GuiScaler _gui_scaler;
	[SerializeField]
	private string _labelText = string.Empty;
	[SerializeField]
	private int _labelLabelWidth = 400;
	
	[SerializeField]
	private int _inputWidth = 200;

	/// <summary>
	/// Being static, the value survives the scene load and is read back in Start.
	/// </summary>
	public static string _play_adv_id = string.Empty;


	private void Start()
	{
		_gui_scaler = new GuiScaler(Common.WINDOW_STANDARD_WIDTH, Common.WINDOW_STANDARD_HEIGHT, false);
		_inputText = _play_adv_id;
	}
	
	private void Update()
	{
	}
	
	private void OnGUI()
	{
		GUIStyle gs = new GUIStyle();
		gs.fontSize = (int)(40 * _gui_scaler.GetScaleRate());
		gs.normal.textColor = Color.white;
		
		
		int internal_x = _x;
		int internal_y = _y;

		// ラベル
		Rect rect = _gui_scaler.GetRect(internal_x, internal_y + 2, _labelLabelWidth, 90);
		GUI.Label(rect, _labelText, gs);
		
		// テキストボックス
		Rect text_rect = _gui_scaler.GetRect(internal_x + 50, internal_y + 50, _inputWidth, 60);
		gs = GUI.skin.textField;
		gs.fontSize = (int)(32 * _gui_scaler.GetScaleRate());
		_inputText = ObretiaGUIText.TextField(text_rect, _inputText, 10, gs);
		
		// The go button is placed to the right of the label's width.
		internal_x += _labelLabelWidth;
		
		
		// 進めるボタン
		int button_width = 120;
		Rect button = _gui_scaler.GetRect(internal_x + 30, _y, button_width, 120);
		if(GUI.Button(button, "go"))
		{
			if(!string.IsNullOrEmpty(_inputText))
			{
				DebugCom.DebugCommandManager._now_page_index = 1;
				_play_adv_id = _inputText;
				StdAdv._isDebug = 1;
				StdAdv.LoadLevel(_inputText, "debug", 0.2f, -0.2f);
			}
			else
			{
				Common.Log2("need to input text!!!!", 1);
			}
		}
		
		
	}
}
