/*
 * Wires two debug buttons to a Pinch target. One resets the pinch and its child's rotation; the
 * other flips the child between 0 and 90 degrees around Z.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugPinchInterface : MonoBehaviour 
{
	[SerializeField]
	private ButtonAction			_button_reset;

	[SerializeField]
	private ButtonAction			_button_rotate;
	
	[SerializeField]
	private Pinch			_pinch;

	/// <summary>
	/// True while the child is turned 90 degrees. Reset clears it so that the next rotate press
	/// turns the child again.
	/// </summary>
	private bool			_rotate_flg;

	void Awake()
	{
		this._button_reset.SetDecisionState( ButtonAction.State.NONE );
		this._button_reset.SetActionFunction(
			delegate()
			{
				this._pinch.Reset();
				this._pinch.GetChild().transform.eulerAngles = Vector3.zero;
				this._rotate_flg = false;
			}
		);
		
		this._button_rotate.SetDecisionState( ButtonAction.State.NONE );
		this._button_rotate.SetActionFunction(
			delegate()
			{
				if( this._rotate_flg == true )
				{
					this._pinch.GetChild().transform.eulerAngles = Vector3.zero;
				}
				else
				{
					this._pinch.GetChild().transform.eulerAngles = new Vector3( 0.0f, 0.0f, 90.0f );
				}
				this._rotate_flg = !this._rotate_flg;
			}
		);
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
