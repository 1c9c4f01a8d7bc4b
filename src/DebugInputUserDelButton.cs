/*
 * Draws a debug row with a label and a "go" button that asks the web server to delete the current
 * user. When the request completes, it also removes the local save file and the user data. OnGUI
 * builds every rectangle through the GuiScaler that Start creates.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugInputUserDelButton : DebugInputBase {
	
	[SerializeField]
	private DebugInputBase.DebugConstParam[] _constParam;

	[SerializeField]
	private string _labelText = string.Empty;
	
	[SerializeField]
	private int	_labelLabelWidth = 200;
	
	[SerializeField]
	private string _url = "web/test/user_del.php";
	
#region ResourceData読み込み
	/// <summary>
	/// Maps coordinates laid out for the standard window size onto the actual screen. It is created
	/// in Start and read on every OnGUI call.
	/// </summary>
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

		int x = 0;
		int y = this._y;
		Rect		rect;
		int			width;
		int			height;

		rect	= this._gui_scaler.GetRect( x, y+2, this._labelLabelWidth, 30 );
		GUI.Label(rect,  this._labelText, uTxt );
		x	+=	this._labelLabelWidth;


		width	= 120;
		height	= 120;
		rect	= this._gui_scaler.GetRect ( x+30, _y, width, height );
		if( GUI.Button(rect, "go") )
		{
			if( !string.IsNullOrEmpty(  _url ) )
			{
				string url = _url;
				// The user id is appended as a GET query, so the request carries it in the URL
				// itself.
				url = Common.AddURLGetQuery(url, "user_id="+UserData.GetUserId() );
				HttpSimple httpsimple = new HttpSimple(
					this, 
					Common.GetWebServerURL(url))
				{
					Timeout = 200.0f, 
					OnDone = delegate(WWW www) {
						// The reply is logged first, then the local save file is deleted, and only
						// then is UserData cleared through DeleteUserData.
						Common.Log( www );

						System.IO.File.Delete(Common.GetLocalFilePath( "user_data.dat" ) );

						UserData.DeleteUserData();
					}
				};
				httpsimple.Request();
			}
			else
			{
				// With an empty URL the button only writes a log line and sends nothing.
				Common.Log2("btn press");

			}

		}
	}

}
