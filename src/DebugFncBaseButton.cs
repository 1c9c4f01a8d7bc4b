/*
 * Debug row whose "go" button calls a server script, by default web/test/user_param_change.php. It
 * passes user_id plus the inspector-set _dbg_type and _dbg_param as GET query values, then logs
 * the response.
 */
using UnityEngine;

public class DebugFncBaseButton : DebugInputBase {

	/// <summary>
	/// Integer selectors set per instance in the inspector; they are sent unchanged as dbg_type and
	/// dbg_param.
	/// </summary>
	[SerializeField]
	private int _dbg_type;
	[SerializeField]
	private int _dbg_param;
	[SerializeField]
	private DebugConstParam[] _constParam;

	private GuiScaler _gui_scaler;

	[SerializeField]
	private string _labelText = string.Empty;
	[SerializeField]
	private int _labelLabelWidth = 350;
	[SerializeField]
	private string _url = "web/test/user_param_change.php";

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
		style.normal.textColor = Color.white;

		int x = _x;

		//ラベル短形
		int y = _y;
		Rect rect = _gui_scaler.GetRect(x, y + 2, _labelLabelWidth, 30);
		GUI.Label(rect, _labelText, style);
		x += _labelLabelWidth;

		int buttonwidth = 120;

		Rect buttonrect = _gui_scaler.GetRect(x+30, _y, buttonwidth,120);
		if (GUI.Button(buttonrect, "go"))
		{
			if (! string.IsNullOrEmpty(_url))
			{
				string send_url = _url;
				// The server base URL is resolved first, then query values are appended in order.
				// For example, user 5 with type 2 and param 100 adds user_id=5, dbg_type=2 and
				// dbg_param=100.
				send_url = Common.GetWebServerURL(send_url);
				send_url = Common.AddURLGetQuery(send_url, "user_id=" + UserData.GetUserId());
				send_url = Common.AddURLGetQuery(send_url, "dbg_type=" + _dbg_type.ToString());
				send_url = Common.AddURLGetQuery(send_url, "dbg_param=" + _dbg_param.ToString());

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
				Common.Log2("btn press",1);
			}
		}
	}

}
