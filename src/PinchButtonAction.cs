/*
 * Puts a button on pinch and pan content: each mouse event goes to the base button and then to the
 * assigned Pinch, if there is one. A drag farther than 0.1 from its start sets the button's state
 * back to NONE. Action also calls OnMouseExit after the base action.
 */
using UnityEngine;
using System;

public class PinchButtonAction : ButtonAction
{
	protected Pinch _pinch;
	public void SetPinch(Pinch a_pinch)
	{
		_pinch = a_pinch;
	}

	public override void Action()
	{
		base.Action();

		this.OnMouseExit();
	}

	public override void OnMouseDown()
	{
		base.OnMouseDown();
		if( _pinch )
		{
			_pinch.TapStart();
		}
	}
	public override void OnMouseUp()
	{
		base.OnMouseUp();
		if( _pinch )
		{
			_pinch.TapRelease();
		}
	}


	public override void OnMouseDrag()
	{
		base.OnMouseDrag();
		if( _pinch )
		{
			// 移動量が大きければ、ボタンのクリックをキャンセルする
			if( this.GetState() != State.NONE )
			{
				if( _pinch.IsButtonOut( 0.1f ) )
				{
					this.SetState( State.NONE );
				}
			}

			_pinch.TapUpdate();
		}
	}


	void Awake()
	{
		base.Awake();
	}
	
	void Start()
	{
		base.Start();
	}
	
	void Update()
	{
		base.Update();
	}
}
