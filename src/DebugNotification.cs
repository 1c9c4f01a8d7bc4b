/*
 * Draws a debug row that shows the current push-notification setting and a button that flips it.
 * The label appends the setting's value to _labelText on every OnGUI call, so it reflects a change
 * on the next repaint.
 */
using UnityEngine;

public class DebugNotification : DebugInputBase {
	
	
	[SerializeField]
	private string _labelText = string.Empty;
	
	[SerializeField]
	private int	_labelLabelWidth = 350;
	
#region ResourceData読み込み
	GuiScaler _gui_scaler;
#endregion
	
	// Use this for initialization
	void Start () {
		this._gui_scaler = new GuiScaler (Common.WINDOW_STANDARD_WIDTH, Common.WINDOW_STANDARD_HEIGHT, false);

		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnGUI()
	{
		GUIStyle	uTxt	= new GUIStyle();
		uTxt.fontSize	= (int)(40.0f*this._gui_scaler.GetScaleRate());
		uTxt.normal.textColor	= Color.white;

		int x = this._x;
		int y = this._y;
		Rect		rect;
		int			width;
		int			height;

		rect	= this._gui_scaler.GetRect( x, y+2, this._labelLabelWidth, 30 );
		GUI.Label(rect,  this._labelText + PushNotificationManager.GetInstance().UserNotificationSetting.ToString() , uTxt );
		x	+=	this._labelLabelWidth;


		width	= 120;
		height	= 120;
		rect	= this._gui_scaler.GetRect ( x+30, _y, width, height );
		if( GUI.Button(rect, "go") )
		{
			PushNotificationManager.GetInstance().UserNotificationSetting = !PushNotificationManager.GetInstance().UserNotificationSetting;
			// Only turning the setting on starts push notification here. Turning it off just
			// stores the new value.
			if(PushNotificationManager.GetInstance().UserNotificationSetting == true)
			{
				PushNotificationManager.GetInstance().StartPushNotification();
			}
		}
	}
	
}
