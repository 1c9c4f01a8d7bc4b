/*
 * A list-row button that holds an adventure id and shows a name, both set through Init. Pressing
 * it stores the id and _db_scenario in StdAdv, then fades into the adv_scenario scene. Mouse down,
 * drag and up are forwarded to the optional list camera so the list can be dragged.
 */
using UnityEngine;
using Adv;
using GameLib;

public class DebugScenarioContent : ButtonAction
{
	[SerializeField]
	private TextUnit _text;

	private ScrollControlListCamera _camera;
	private string _adv_id = string.Empty;

	
	public void Init(string a_id, string a_name, ScrollControlListCamera a_camera)
	{
		_adv_id = a_id;
		_text.SetText(a_name, 0, false);
		_camera = a_camera;
	}

	
	// ボタン押下
	public override void Action()
	{
		base.Action();

		if (!string.IsNullOrEmpty(_adv_id))
		{
			StdAdv._adv_id = _adv_id;

			StdAdv._next_scene = "_db_scenario";
			FadeManager.Instance.LoadLevel("adv_scenario", 0.2f, -0.2f);
		}
	}

	
	// スクロールさせるために押された瞬間を検知
	public override void OnMouseDown ()
	{
		base.OnMouseDown ();
		if (_camera)	_camera.DragStart();
	}
	
	public override void OnMouseUp ()
	{
		base.OnMouseUp ();
		if (_camera)	_camera.DragRelease();
	}
	
	public override void OnMouseDrag ()
	{
		base.OnMouseDrag ();
		if (_camera)
		{
			if(GetState() != ButtonAction.State.NONE && _camera.IsButtonOutY(0.1f))
			{
				// カーソルが重なっていても、ドラッグでボタンの外に出たらボタンの状態を[NONE]にする
				SetState(ButtonAction.State.NONE, false);
			}			
			_camera.Drag();
		}
	}


	void Awake()
	{
		base.Awake ();
	}
	// Use this for initialization
	void Start ()
	{
		base.Start();
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		base.Update();
	}
}
