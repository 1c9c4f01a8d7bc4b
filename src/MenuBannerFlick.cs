/*
 * Detects taps and flicks on a banner object and hands them to registered callbacks. OnMouseDown
 * records the start position and time and arms _isTouch. Each Update then does one of two things:
 * if no mouse button or touch is down it treats the press as released and may fire the click
 * callback; otherwise it checks whether the pointer has moved far enough along the configured axis
 * to fire the flick callbacks for that direction. A flick disarms _isTouch, so a single press
 * yields either a flick or a click, never both.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/**
메뉴내에 배너(이하 bannner)를 처리하는 클래스
*/
internal class MenuBannerFlick : MonoBehaviour
{

	public delegate void Callback();

	public enum FlickDirectionType
	{
		UpAndDown,
		LeftAndRight,
	}


	private float _touchTime = 0;
	private bool _isTouch = false;
	private bool _isFlick = false;
	private Vector3 _touchPosition;
	public Callback _clickCallback;
	public Callback _touchStartCallback;
	public Callback _touchReleaseCallback;
	/// <summary>
	/// Minimum travel along the active axis, in Input.mousePosition units, that counts as a flick;
	/// the comparison is strict, so a move of exactly 50 does not flick.
	/// </summary>
	[SerializeField] private float _validityFlickOverDistance = 50.0f;
	[SerializeField] private FlickDirectionType _flickDirectionType = FlickDirectionType.LeftAndRight;
	public System.Collections.Generic.Dictionary<FlickCallback.Direction, FlickCallback> _flickCallbackDic = new System.Collections.Generic.Dictionary<FlickCallback.Direction, FlickCallback>();

	/// <summary>
	/// A release counts as a click only if it comes within 0.5 seconds of the press and within 20
	/// units of the start point; both limits are inclusive.
	/// </summary>
	private float _validityTouchTime = 0.5f;
	private float _validityTouchDistance = 20.0f;


	public class FlickCallback
	{
		public enum Direction
		{
			Plus,
			Minus
		}

		public List<Callback> _callbackList = new List<Callback>();
	}


	void Awake()
	{

	}
	
	void Update()
	{
		if( IsTouchUp() )
		{
			TouchUpAction();
		}
		else
		{
			TouchHoldAction();
		}
	}

	public void SetDirectionType( FlickDirectionType flickDirectionType )
	{
		_flickDirectionType = flickDirectionType;
	}

	public virtual void OnMouseDown()
	{
		TouchDownAction();
		if( _touchStartCallback != null )
		{
			_touchStartCallback();
		}
	}

	public virtual void OnMouseUp()
	{
		if( _touchReleaseCallback != null )
		{
			_touchReleaseCallback();
		}
	}


	private void TouchDownAction()
	{
		_touchPosition = Input.mousePosition;
		_touchTime = Time.time;
		_isTouch = true;
		_isFlick = false;
	}

	private void TouchHoldAction()
	{
		if( !_isTouch )
		{
			return;
		}

		if( !IsFlick() )
		{
			return;
		}

		Vector3 tmpTouchPosition = Input.mousePosition;
		float distance = Vector3.Distance( _touchPosition, tmpTouchPosition );

		// Plus is the default, and only a pointer now below (UpAndDown) or left of (LeftAndRight)
		// the start point gives Minus. Example: start x=300, now x=240 passes IsFlick (60 > 50)
		// and gives Minus.
		FlickCallback.Direction flickDir = FlickCallback.Direction.Plus;

		if( _flickDirectionType == FlickDirectionType.UpAndDown )
		{
			if( tmpTouchPosition.y < _touchPosition.y )
			{
				flickDir = FlickCallback.Direction.Minus;
			}
		}
		else
		{
			if( tmpTouchPosition.x < _touchPosition.x )
			{
				flickDir = FlickCallback.Direction.Minus;
			}
		}

		// If no callbacks are registered for this direction the loop finds nothing and _isTouch
		// stays set, so the check repeats next frame and a later move the other way can still
		// flick.
		foreach( KeyValuePair<FlickCallback.Direction, FlickCallback> kv in _flickCallbackDic )
		{
			if( kv.Key == flickDir )
			{
				foreach( Callback flickCallback in kv.Value._callbackList )
				{
					flickCallback();
				}
				// Disarming the touch stops the flick repeating on later frames and keeps
				// TouchUpAction from also reporting a click.
				_isFlick = true;
				_isTouch = false;
				break;
			}
		}
	}

	public bool IsFlick()
	{
		Vector3 tmpTouchPosition = Input.mousePosition;
		float overDistance = 0.0f;

		if( _flickDirectionType == FlickDirectionType.UpAndDown )
		{
			overDistance = Math.Abs( tmpTouchPosition.y - _touchPosition.y );
		}
		else
		{
			overDistance = Math.Abs( tmpTouchPosition.x - _touchPosition.x );
		}

		return (_validityFlickOverDistance < overDistance);
	}

	private void TouchUpAction()
	{
		if( !_isTouch )
		{
			return;
		}

		Vector3 tmpTouchPosition = Input.mousePosition;
		float touchTime = Time.time - _touchTime;
		float distance = Vector3.Distance( _touchPosition, tmpTouchPosition );

		// Example: a release after 0.3 s and 12 units from the start fires the click, while 0.6 s
		// or 25 units does not; the distance here covers both axes, not just the flick axis.
		if( _clickCallback != null && ValidateTouch( touchTime, distance ) )
		{
			_clickCallback();
		}

		_isTouch = false;
	}

	private bool IsTouchUp()
	{
		bool result = _isTouch;

		if( !result )
		{
			return false;
		}

		//　マウスが押されていなくて、タッチもされていない状態か
		result = !Input.GetMouseButton( 0 ) && !(0 < Input.touchCount);

		return result;
	}

	public void AddFlickCallback( Callback callback, FlickCallback.Direction moveType )
	{
		if( _flickCallbackDic.ContainsKey( moveType ) )
		{
			_flickCallbackDic[moveType]._callbackList.Add( callback );
		}
		else
		{
			FlickCallback flickCallback = new FlickCallback();
			flickCallback._callbackList.Add( callback );
			_flickCallbackDic.Add(	moveType, flickCallback );
		}
	}

	public void ClearFlickCallback()
	{
		if( _flickCallbackDic == null )	return;

		_flickCallbackDic.Clear();
	}
	

	public void SetClickCallback( Callback callback )
	{
		_clickCallback = callback;
	}
	
	private bool ValidateTouch( float deltaTime, float distance )
	{
		if( _validityTouchTime < deltaTime )
		{
			return false;
		}
		if( _validityTouchDistance < distance )
		{
			return false;
		}
		return true;
		
	}

	public bool IsTouch()
	{
		return _isTouch;
	}

	public void SetTouchStartCallBack( Callback callback )
	{
		_touchStartCallback = callback;
	}

	public void SetTouchReleaseCallBack( Callback callback )
	{
		_touchReleaseCallback = callback;
	}
	
}
