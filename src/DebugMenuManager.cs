using UnityEngine;

/// <summary>
/// Shows a debug menu panel behind a toggle button and switches to the "debug" scene from a second
/// button. Awake hides the panel and wires both actions. Start and Update only forward to the
/// ButtonAction versions.
/// </summary>
public class DebugMenuManager : ButtonAction 
{
	[SerializeField]
	private GameObject			_obj_back;
	
	[SerializeField]
	private ButtonAction		_button_debug;

	void Awake()
	{
		base.Awake();
		this._obj_back.SetActive( false );
		this.SetDecisionState( ButtonAction.State.NONE );
		this.SetActionFunction(
			delegate() {
				// While the debug scene is loaded, pressing the toggle does nothing.
				if( Application.loadedLevelName != "debug" )
				{
					this.ChangeActive(  !this._obj_back.activeSelf );
				}
			}
		);
		
		this._button_debug.SetDecisionState( ButtonAction.State.NONE );
		this._button_debug.SetActionFunction(
			delegate() {
			
				// The panel is hidden before the fade starts, so it does not stay open over the
				// next scene.
				this.ChangeActive(  false );
				FadeManager.GetInstance().LoadLevel("debug", 0.2f, -0.2f );
			}
		);
	}
	
	void ChangeActive( bool a_active )
	{
		this._obj_back.SetActive( a_active );	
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
