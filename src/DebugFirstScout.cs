/*
 * Draws one debug row with a label and a "go" button. Pressing it with a non-empty _url sends a
 * GET to that server path tagged with the current user_id. Once that completes, it sends a second
 * request to the same path through HttpLoader and logs the first response.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugFirstScout : DebugInputBase {

	private GuiScaler _gui_scaler;

	// Use this for initialization
	void Start ()
	{
		_gui_scaler = new GuiScaler(Common.WINDOW_STANDARD_WIDTH, Common.WINDOW_STANDARD_HEIGHT);

	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	[SerializeField]
	private string _labelText = string.Empty;
	[SerializeField]
	private int _labelLabelWidth = 400;
	[SerializeField]
	private string _url = string.Empty;

	private void OnGUI()
	{
		GUIStyle style = new GUIStyle();
		style.fontSize = (int)(40 * _gui_scaler.GetScaleRate());
		style.normal.textColor = Color.white;

		// The horizontal start is fixed at 0; only the vertical position comes from _y, set by the
		// owning page.
		int x = 0;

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
				
				send_url = Common.AddURLGetQuery(send_url, "user_id=" + UserData.GetUserId());
				
				
				new HttpSimple(this, Common.GetWebServerURL(send_url))
				{
					Timeout = 200.0F,
					OnDone = (www) => 
					{
						HttpLoader _http_loader = new HttpLoader();
						Dictionary<string , object > dic = new Dictionary<string, object >();
						_http_loader.Startup();
						// This follow-up request carries an empty parameter dictionary and the
						// bare _url, without the user_id query.
						_http_loader.AddRequest("php1", Common.GetWebServerURL(_url), dic,HttpRequest2.SIMPLE_MODE.NONE, true);
						_http_loader.StartRequest();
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
