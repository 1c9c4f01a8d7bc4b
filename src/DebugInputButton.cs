/*
 * Clickable debug button that draws its label with IMGUI. Clicks go to a callback installed
 * through SetAction, which receives this button so shared handlers can tell buttons apart.
 */
using System;
using UnityEngine;

public class DebugInputButton : DebugInputBase
{
	[SerializeField]
	private DebugConstParam[] _constParam;

	private Action<DebugInputBase> _btn_action = null;
	public void SetAction(Action<DebugInputBase> action)

	{
		_btn_action = action;
	}
	
	[SerializeField]
	protected string _labelText = string.Empty;

	private GuiScaler _gui_scaler;

	public override int getHeight()
	{
		return 80;
	}

	void Start ()
	{
		_gui_scaler = new GuiScaler(Common.WINDOW_STANDARD_WIDTH, Common.WINDOW_STANDARD_HEIGHT);

	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	protected void InitGUI()
	{

	}

	private void OnGUI()
	{
		// Width grows with label length: a two-character label like "01" gets 96 units.
		int buttonwidth = _labelText.Length * 48;
		
		Rect rect = _gui_scaler.GetRect(_x+10,  _y,buttonwidth,96);
		if (GUI.Button(rect, _labelText))
		{

			// Clicks before SetAction is called do nothing.
			if (_btn_action!=null)
			{
				_btn_action(this);
			}

		}
	}

	public void SetLabel(string labeltext)
	{
		_labelText = labeltext;
	}

}
