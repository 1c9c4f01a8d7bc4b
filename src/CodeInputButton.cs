/*
 * Scroll-list button that shows an event name and, when pressed, closes the confirm dialog it was
 * given and opens a web page for its stored URL. Mouse press, drag and release are also passed to
 * an optional list camera so the list can be dragged through the button.
 */
using UnityEngine;
using System;

using InformationList;

public class CodeInputButton : ButtonAction
{
	[SerializeField] private TextUnit				_text_name;
	private string									_name;
	private string									_url;
	private ConfirmBase								_base;

	private ScrollControlListCamera					_list_camera;

	#region PROPATY
	public ScrollControlListCamera list_camera
	{
		set {
				_list_camera = value;
		}
	}
	#endregion

	public void Init(string a_name, string a_url, ConfirmBase a_base = null)
	{
		_name		= a_name;
		_url		= a_url;
		_base		= a_base;

		// The label shows the event name, while the URL is kept only for Action to use.
		_text_name.SetText2(a_name, 0, false);
	}

	public override void Action()
	{
		base.Action();

		// The dialog passed to Init is closed before the browser page is opened.
		_base.Off();

		Application.OpenURL(Common.GetWebPageServerURL(_url));
	}

	private void Awake()
	{
		base.Awake();
	}

	private void Start()
	{
		base.Start();
	}

	private void Update()
	{
		base.Update();
	}

	public override void OnMouseDown()
	{
		base.OnMouseDown();
		if (_list_camera)
			_list_camera.DragStart();
	}

	public override void OnMouseUp()
	{
		base.OnMouseUp();
		if (_list_camera)
			_list_camera.DragRelease();
	}

	public override void OnMouseDrag()
	{
		base.OnMouseDrag();
		if (_list_camera)
		{
			if(GetState() != State.NONE)
			{
				// While the button is pressed, a drag that the camera reports as out by 0.1 resets
				// it to State.NONE; the camera still gets Drag either way.
				if (_list_camera.IsButtonOutY(0.1f) == true)
				{
					SetState(State.NONE, false);
				}
			}
			_list_camera.Drag();
		}
	}
}
