/*
 * Pans and zooms content by touch: the parent object is scaled to zoom and the child object is
 * moved to pan, within a rectangle. Mouse events, called directly or forwarded by
 * PinchButtonAction, drive TapStart, TapUpdate and TapRelease, which run a small state machine.
 * One touch starts a drag that follows the pointer, and two touches start a pinch that scales
 * relative to the scale at pinch start. After release, Update keeps moving the child by the last
 * drag step and fades that step to zero over _move_count_max frames.
 */
using UnityEngine;

/// <summary>
/// ピンチで拡大機能
/// </summary> 
public class Pinch : MonoBehaviour
{
	[SerializeField]protected GameObject _obj_parent;
	[SerializeField]protected GameObject _obj_child;
	[SerializeField]protected Camera _camera;

	/// <summary>
	/// Finger distance in screen pixels at pinch start; the current distance divided by it gives
	/// the zoom factor.
	/// </summary>
	private float _pinch_length;
	private Vector3 _drag_point;
	private Vector3 _drag_position;
	private Vector3 _point_now;
	/// <summary>
	/// Parent scale recorded at pinch start; a pinch multiplies its x, and SetPinchRate keeps its
	/// z.
	/// </summary>
	private Vector3 _pinch_scale = Vector3.one;
	/// <summary>
	/// Allowed range for the child's local position, stored mirrored by SetChildRect.
	/// </summary>
	private Rect _rect = new Rect(-1000,-1000,2000,2000);
	/// <summary>
	/// Starts at 1 until SetPinchRate runs, and drag divides by it.
	/// </summary>
	private float _pinch_rate = 1f;
	private float _pinch_rate_min = 0.5f;
	private float _pinch_rate_max = 5f;
	
	private int _touch_count = 0;

	//移動慣性
	private Vector3 _move = Vector3.zero;
	private float _move_count = 0;
	private float _move_count_max = 15;//0で慣性なし
	private bool _inertia_flag = true;//falseで慣性なし

	private INPUT_STATUS _input_status = INPUT_STATUS.NONE;
	/// <summary>
	/// Holds a pending state change set by StartDrag, StartPinch or a drop to zero touches, applied
	/// once in TapUpdate after the first switch.
	/// </summary>
	private INPUT_STATUS _input_status_next = INPUT_STATUS.NONE;
	public bool InertiaFlag
	{
		get{return _inertia_flag;}
		set{_inertia_flag = value;}
	}
	enum INPUT_STATUS
	{
		NONE = -1,
		START = 0,
		DRAG,
		PINCH,
	}
	
	private int GetTouchCount()
	{
		return Input.touchCount;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary> 
	public void Update()
	{
		if( _inertia_flag )
		{
			if(_input_status == INPUT_STATUS.NONE)
			{
				if(_move_count < _move_count_max)
				{
					// The step shrinks linearly: with _move_count_max 15, frame n moves by _move *
					// (1 - n/15), and movement stops after 15 frames. An axis blocked by the
					// rectangle has its step zeroed so it stops pushing.
					float move_x = Mathf.Lerp(_move.x,0,_move_count / _move_count_max);
					float move_y = Mathf.Lerp(_move.y,0,_move_count / _move_count_max);
					Vector3 pinch_pos = _obj_child.transform.localPosition + new Vector3(move_x,move_y,0);
					bool x_limit = false;
					bool y_limit = false;
					SetPinchPos(pinch_pos,ref x_limit,ref y_limit);
					if(x_limit)
					{
						_move.x = 0;
					}
					if(y_limit)
					{
						_move.y = 0;
					}
					_move_count++;
				}
			}
		}
	}
	
	public void TapStart()
	{
		_input_status = INPUT_STATUS.START;
		// Zeroing the step and the frame count cancels any inertia still running before the new
		// touch is read.
		_move = Vector3.zero;
		_move_count = 0;
		this.TapUpdate();
	}
	
	public void TapRelease()
	{
		_input_status = INPUT_STATUS.NONE;
	}
	public void TapUpdate()
	{
		if(_input_status == INPUT_STATUS.NONE)
		{
			return;
		}

		switch( _input_status )
		{
			case INPUT_STATUS.START:
				// Nothing starts unless exactly one or two touches exist, because drag and pinch
				// begin only from Input.touchCount.
				if( GetTouchCount() == 1 )
				{
					StartDrag();
				}
				else if( GetTouchCount() == 2) 
				{
					StartPinch();
				}
				break;
			case INPUT_STATUS.DRAG:
				// Dropping to zero touches returns to START, so the next TapUpdate with touches
				// begins a new drag or pinch from fresh anchors.
				if( GetTouchCount() == 0 )
				{
					_input_status_next = INPUT_STATUS.START;
				}
				else if( GetTouchCount() == 2)
				{
					StartPinch();
				}
				break;
			case INPUT_STATUS.PINCH:
				if( GetTouchCount() == 0 )
				{
					_input_status_next = INPUT_STATUS.START;
				}
				else if( GetTouchCount() == 1)
				{
					StartDrag();
				}
				break;
		}

		// ステータスが変化した
		while( _input_status_next != INPUT_STATUS.NONE )
		{
			_input_status = _input_status_next;
			_input_status_next = INPUT_STATUS.NONE;
		}


		switch( _input_status )
		{
			case INPUT_STATUS.DRAG:
				_point_now = Common.GetMousePosition( _camera);
				Vector3 diff_point = _point_now - _drag_point;
				// Dividing the pointer offset by the zoom rate puts it in the child's unscaled
				// units: at rate 2, a pointer offset of 1 moves the child by 0.5.
				diff_point.x /=  _pinch_rate;
				diff_point.y /=  _pinch_rate;
				Vector3 pinch_pos = _drag_position + diff_point;
				Vector3 pinch_pos_befor = _obj_child.transform.localPosition;
				bool x_limit = false;
				bool y_limit = false;
				this.SetPinchPos(pinch_pos,ref x_limit,ref y_limit);//位置制限

				//移動慣性用に計算
				_move = _obj_child.transform.localPosition - pinch_pos_befor;
				break;
			case INPUT_STATUS.PINCH:
				//指の始点間の距離と、現在の2点間の距離の比で、拡大率を調整する
				Touch t0 = Input.GetTouch(0);
				Touch t1 = Input.GetTouch(1);
				float pinch_length = Vector2.Distance(t0.position, t1.position);
				// Example: fingers 100 px apart at start and 150 px apart now, with a starting
				// scale of 2, give 1.5 * 2 = 3, which is then clamped to the rate limits.
				float set_rate = pinch_length / _pinch_length;
				set_rate = set_rate * _pinch_scale.x;
				this.SetPinchRate(set_rate);//拡大率制限
				break;
		}
	}
	
	 public virtual void OnMouseUp()
	{
		this.TapRelease();
	}
	
	public virtual void OnMouseDown()
	{
		this.TapStart();
	}
	
	 public virtual void OnMouseDrag()
	{
		this.TapUpdate();
	}

	public GameObject GetParent()
	{
		return( _obj_parent );
	}
	public GameObject GetChild()
	{
		return( _obj_child );
	}
	
	
	/// <summary>
	/// Adds a child.
	/// </summary> 
	public void AddChild(GameObject addObj)
	{
		addObj.transform.SetParent(_obj_child.transform);
		Vector3 pos = addObj.transform.localPosition;
		pos.z += -0.1f;//画面の内側にいるように調整
		addObj.transform.localPosition = pos;
	}

	public void SetPinchRateLimit(float a_min, float a_max)
	{
		_pinch_rate_min = a_min;
		_pinch_rate_max = a_max;
	}
	/// <summary>
	/// Stores the rectangle mirrored through the origin: rc from (-100,-50) to (300,200) is stored
	/// as (-300,-200) to (100,50), the same negation SetPos applies.
	/// </summary>
	public void SetChildRect(Rect rc)
	{
		_rect = rc;
		_rect.min = -rc.max;
		_rect.max = -rc.min;
		_rect.yMax = -rc.yMin;
		_rect.yMin = -rc.yMax;
	}
	public Vector3 SetChildRect(Vector3 worldPt)
	{
		// Changes no state; it only returns worldPt in _camera's viewport coordinates.
		Vector3 viewPos = _camera.WorldToViewportPoint(worldPt);//ビュー座標取得
		
		return viewPos;
	}
	
	public void SetPos(Vector3 v)
	{
		// Moves the child to -v, the same mirrored convention SetChildRect uses.
		_obj_child.transform.localPosition = v*(-1);
	}
	
	
	/// <summary>
	/// Sets the pinch position.
	/// </summary> 
	private void SetPinchPos(Vector3 a_pos, ref bool a_x_limit, ref bool a_y_limit )
	{
		// An out-of-range axis keeps its current value instead of being clamped to the edge, so a
		// large step can stop short of the border. The ref flags report which axis was blocked.
		if( _rect.xMin > a_pos.x || _rect.xMax < a_pos.x)
		{
			//移動制限がかかった場合
			a_pos.x = _obj_child.transform.localPosition.x;
			a_x_limit = true;
		}
		if( _rect.yMin > a_pos.y || _rect.yMax < a_pos.y)
		{
			//移動制限がかかった場合
			a_pos.y = _obj_child.transform.localPosition.y;
			a_y_limit = true;
		}
		
		_obj_child.transform.localPosition = a_pos;
	}
	
	public void SetPinchRate( float a_rate )
	{
		// Clamps to the configured limits, sets parent x and y to the result, and keeps the z
		// recorded at the last pinch start (1 before any pinch).
		if( a_rate < _pinch_rate_min )
		{
			a_rate = _pinch_rate_min;
		}
		else if( a_rate > _pinch_rate_max )
		{
			a_rate = _pinch_rate_max;
		}
		_pinch_rate = a_rate;
		_obj_parent.transform.localScale = new Vector3(_pinch_rate, _pinch_rate, _pinch_scale.z);
	}
	
	/// <summary>
	/// Reset this instance.
	/// </summary> 
	public void Reset()
	{
		// Restores the parent's scale and world position and the child's local position, but
		// leaves _pinch_rate as it was, so drag offsets are still divided by the old rate until
		// SetPinchRate runs.
		if( _obj_parent != null )
		{
			_obj_parent.transform.localScale = Vector3.one;
			_obj_parent.transform.position = Vector3.zero;
		}
		
		if( _obj_child != null )
		{
			_obj_child.transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// Starts the pinch.
	/// </summary> 
	private void StartPinch()
	{
		Touch t0 = Input.GetTouch(0);
		Touch t1 = Input.GetTouch(1);
		
		// Anchors the pinch to the current finger distance and parent scale; TapUpdate calls this
		// only when two touches exist, which Input.GetTouch(1) needs.
		_pinch_length = Vector2.Distance(t0.position, t1.position);
		_pinch_scale = _obj_parent.transform.localScale;
		_input_status_next = INPUT_STATUS.PINCH;
	}
	
	/// <summary>
	/// Starts the drag.
	/// </summary> 
	private void StartDrag()
	{
		// Anchors the drag to the current pointer and child positions. It also runs when switching
		// from pinch to drag, so the drag continues from where the child is.
		_drag_point = Common.GetMousePosition( _camera);
		_drag_position = _obj_child.transform.localPosition;
		_input_status_next = INPUT_STATUS.DRAG;
	}

	/// <summary>
	/// スクリーン座標をワールド座標に変換する
	/// </summary> 
	private Vector2 convertCenter( Vector2 po )
	{
		Vector3 world_pos = _camera.ScreenToWorldPoint(new Vector3(po.x,po.y,0));
		return( new Vector2( world_pos.x, world_pos.y ) );
	}

	/// <summary>
	/// 移動量が一定量以上ならtrue
	/// </summary>
	public bool IsButtonOutY( float a_range=0.1f )
	{
		// Measures the pointer offset from the drag start as of the last drag TapUpdate, and
		// outside DRAG it reports false.
		if( _input_status != INPUT_STATUS.DRAG )
		{
			return false;
		}

		return ( Mathf.Abs( _point_now.y - _drag_point.y ) > a_range );
	}
	/// <summary>
	/// 移動量が一定量以上ならtrue
	/// </summary>
	public bool IsButtonOutX( float a_range=0.1f )
	{
		if( _input_status != INPUT_STATUS.DRAG )
		{
			return false;
		}
		
		return ( Mathf.Abs( _point_now.x - _drag_point.x ) > a_range );
	}
	/// <summary>
	/// 移動量が一定量以上ならtrue
	/// </summary>
	public bool IsButtonOut( float a_range=0.1f )
	{
		if( _input_status != INPUT_STATUS.DRAG )
		{
			return false;
		}
		
		return ( Mathf.Abs( Vector3.Distance( _point_now, _drag_point ) ) > a_range );
	}
}
