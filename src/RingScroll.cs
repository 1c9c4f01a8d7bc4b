/*
 * Lays out a list of objects on an ellipse and turns them as a ring under mouse or touch drags.
 * The mouse callbacks feed DragStart, Drag and DragRelease, which set the rotation held by the
 * TransUnit2D component. Update copies that rotation to the transform each frame and places item i
 * at i times the spacing plus the current z rotation. Releasing after a fast drag starts 60 frames
 * of slowing spin, while a slow release tweens to the nearest step on a grid offset by 76.5
 * degrees.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// リングスクロールクラス.
/// </summary>
public class RingScroll : MonoBehaviour 
{
	protected TransUnit2D 	_trans;
	Vector2			_touch_pos 		= Vector2.zero;
	Vector2			_move_pos 		= Vector2.zero;
	/// <summary>
	/// Euler angles at drag start. Drag adds the total swept angle to this snapshot instead of
	/// adding up per-sample steps.
	/// </summary>
	Vector3			_touch_rotation;
	/// <summary>
	/// Spin per frame, applied by Update after a release; it shrinks by _move_angle_stop each
	/// frame.
	/// </summary>
	float			_move_angle;
	/// <summary>
	/// Largest per-sample angle change in the current drag direction, reset when the direction
	/// reverses, and used as the release speed.
	/// </summary>
	float			_move_angle_max;
	float			_move_angle_stop;
	/// <summary>
	/// Frames of spin left; zero means no spin is running.
	/// </summary>
	int				_move_angle_stop_couter;

	[SerializeField]
	float			_rotate 		= 22.5f;
	[SerializeField]
	Vector2			_radius 		= new Vector2( 5.0f, 3.0f );
	[SerializeField]
	List<GameObject> _list			= new List<GameObject>();

	//=========================================================================
	/// <summary>
	/// 生成時初期化.
	/// </summary>
	public void Awake()
	{
		_trans = GetComponent<TransUnit2D>();

		// 回転物を現在の回転状態を設定する.
		_trans.SetRotate( gameObject );
	}

	//=========================================================================
	/// <summary>
	/// 初期化一回目.
	/// </summary>
	public void Start () 
	{
		
	}

	//=========================================================================
	/// <summary>
	/// 毎フレーム更新.
	/// </summary>
	public void Update () 
	{
		// While a TransUnit2D rotation tween is running, the spin step is not applied.
		if( _trans.IsRotate() == true )
		{
		}
		else if( _move_angle_stop_couter != 0 )
		{
			// 回転.
			_trans.SetRotate( _trans.GetRotate( gameObject ) + new Vector3( 0.0f, 0.0f, _move_angle ) );
			_move_angle_stop_couter--;
			//減速
			if( _move_angle_stop_couter <= 0 )
			{
				_move_angle				= 0.0f;
				_move_angle_stop		= 0.0f;
				_move_angle_stop_couter	= 0;
			}
			else
			{
				// Slowing is linear. Starting at 4 degrees with a step of 4/60, the 60 frames turn
				// the ring by 240 − (4/60)·1770 ≈ 122 degrees in total.
				_move_angle				-= _move_angle_stop;
			}
		}
		
		// 回転さ.
		transform.eulerAngles	= _trans.GetRotate( gameObject );
		
		for( int i = 0; i < _list.Count; i++ )
		{
			Vector3 vec;
			// Example: item 2 with spacing 22.5 and z rotation 0 sits at 45 degrees, so x = 5·cos
			// 45 ≈ 3.54 and y = 3·sin 45 ≈ 2.12. Each item keeps its own z.
			vec.x	= Mathf.Cos( ( i * _rotate + transform.localEulerAngles.z ) * Mathf.Deg2Rad ) * _radius.x;
			vec.y	= Mathf.Sin( ( i * _rotate + transform.localEulerAngles.z ) * Mathf.Deg2Rad ) * _radius.y;
			vec.z	= _list[ i ].transform.localPosition.z;
			_list[ i ].transform.localPosition	= vec;
		}
	}
	
	//=========================================================================
	/// <summary>
	/// 追加.
	/// </summary>
	/// <param name="obj">Object.</param>
	public void Add( GameObject obj )
	{
		
	}

	//=========================================================================
	/// <summary>
	/// タッチ終了.
	/// </summary>
	public void OnMouseUp() 
	{
		DragRelease();
	}

	//=========================================================================
	/// <summary>
	/// タッチ開始.
	/// </summary>
	public void OnMouseDown() 
	{
		DragStart();
	}
	
	//=========================================================================
	/// <summary>
	/// マウスが離れる.
	/// </summary>
	public void OnMouseExit() 
	{
		
	}
	
	//=========================================================================
	/// <summary>
	/// マウスが入る.
	/// </summary>
	public void OnMouseEnter() 
	{
		
	}
	
	//=========================================================================
	/// <summary>
	/// タッチしている間.
	/// </summary>
	public void OnMouseOver() 
	{
		
	}

	//=========================================================================
	/// <summary>
	/// マウスドラッグ.
	/// </summary>
	public void OnMouseDrag() 
	{
		Drag();
	}

	//=========================================================================
	/// <summary>
	/// ドラッグ開始.
	/// </summary>
	public void DragStart()
	{
		// 回転停止.
		_trans.RotateStop( gameObject, false );
		
		// 初期化.
		_touch_pos		= Common.GetMousePosition( null );
		// Drag rotates relative to this snapshot, so small per-frame errors do not add up.
		_touch_rotation	= gameObject.transform.eulerAngles;
		_move_pos		= _touch_pos;
		// Resetting to zero lets the first Drag sample set the direction either way.
		_move_angle_max	= 0.0f;
	}
	
	//=========================================================================
	/// <summary>
	/// ドラッグ.
	/// </summary>
	public void Drag()
	{	
		_move_angle					= 0.0f;
		Vector2 rmouse				= Common.GetMousePosition( null );
		// Angles are measured around the ring's world position. angle is the total sweep since
		// DragStart, and diff_angle is the sweep since the previous sample.
		float BaseAngle				= Mathf.Atan2( _touch_pos.y - gameObject.transform.position.y, _touch_pos.x - gameObject.transform.position.x ) * Mathf.Rad2Deg;
		float CurrentAngle			= Mathf.Atan2( rmouse.y - gameObject.transform.position.y, rmouse.x - gameObject.transform.position.x ) * Mathf.Rad2Deg;
		float angle					= CurrentAngle - BaseAngle;
		
		// 差分を取る.
		float OldAngle				= Mathf.Atan2( _move_pos.y - gameObject.transform.position.y, _move_pos.x - gameObject.transform.position.x ) * Mathf.Rad2Deg;
		float diff_angle			= CurrentAngle - OldAngle;
		
		// A sign change against the stored maximum restarts it, so the release speed reflects only
		// the last swipe direction.
		if( ( _move_angle_max >= 0.0f && diff_angle < 0.0f ) ||
			( _move_angle_max <= 0.0f && diff_angle > 0.0f ) )
		{
			//スワイプ方向が反転した
			_move_angle_max	= diff_angle;
		}
		else if( Mathf.Abs( diff_angle ) > Mathf.Abs( _move_angle_max ) )
		{
			_move_angle_max	= diff_angle;
		}
		
		// Sweeps within 2 degrees of the start are ignored, so a tap does not nudge the ring.
		if( angle > 2.0f || angle < -2.0f )
		{
			// 回転処理.
			_trans.SetRotate( _touch_rotation + new Vector3( 0.0f, 0.0f, angle ) );
		}
		
		_move_pos = rmouse;
	}
	
	//=========================================================================
	/// <summary>
	/// ドラッグ終了.
	/// </summary>
	public void DragRelease()
	{
		Vector3 CurMouse			= Common.GetMousePosition( null );
		float OldAngle				= Mathf.Atan2( _move_pos.y - gameObject.transform.position.y, _move_pos.x - gameObject.transform.position.x ) * Mathf.Rad2Deg;
		float CurrentAngle			= Mathf.Atan2( CurMouse.y - gameObject.transform.position.y, CurMouse.x - gameObject.transform.position.x ) * Mathf.Rad2Deg;
		_move_angle					= CurrentAngle - OldAngle;
		
		// The ring spins only when the final pointer step exceeds 0.5 degrees; otherwise it snaps
		// to the grid.
		if( Mathf.Abs( _move_angle ) > 0.5f )
		{
			// The speed is the largest step seen rather than the last one, clamped to ±4 degrees
			// per frame, so a maximum of 6 becomes 4.
			_move_angle				= _move_angle_max;
			float limit_angle		= 4.0f;
			if( limit_angle < Mathf.Abs( _move_angle ) )
			{
				if( _move_angle > 0 )
				{
					_move_angle		= limit_angle;
				}
				else
				{
					_move_angle		= -limit_angle;
				}
			}
			// This step removes the whole speed over the 60 frames set on the next line.
			_move_angle_stop		= _move_angle / 60;
			_move_angle_stop_couter	= 60;
		}
		else
		{
			// Adding 360 before % maps z into 0–360 for any z above −360, e.g. −30 becomes 330.
			float angle				= ( _trans.GetRotate(gameObject).z + 360 ) % 360;
			float snapAngle 		= SnapAngle( angle, _rotate, 76.5f );
			// Example with spacing 22.5: an angle of 100 snaps to 99, and the tween gets |99 −
			// 100| / 100 = 0.01, so larger corrections get proportionally larger values.
			float distance			= Mathf.Abs( snapAngle - angle ) / 100;
			
			_trans.Rotate( gameObject, new Vector3( 0.0f, 0.0f, angle ), new Vector3( 0.0f, 0.0f, snapAngle ), distance, iTween.EaseType.easeOutSine, iTween.LoopType.none );
		}
	}

	//=========================================================================
	/// <summary>
	/// 回転角取得.
	/// </summary>
	/// <returns>The move rotate.</returns>
	public float GetMoveRotate()
	{
		// BaseAngleの算出.
		float BaseAngle			= Mathf.Atan2( _touch_pos.y - gameObject.transform.position.y, _touch_pos.x - gameObject.transform.position.x ) * Mathf.Rad2Deg;

		// CurrentAngleの算出.
		float CurrentAngle		= Mathf.Atan2( _move_pos.y - gameObject.transform.position.y, _move_pos.x - gameObject.transform.position.x ) * Mathf.Rad2Deg;

		// BaseAngleとCurrentAngleの差を取ることで回転角を算出する.
		return CurrentAngle - BaseAngle;
	}
	
	//=========================================================================
	/// <summary>
	/// Snaps the angle.
	/// </summary>
	/// <returns>The angle.</returns>
	/// <param name="angle">Angle.</param>
	float SnapAngle( float angle, float snap_angle, float offset )
	{
		float target	= angle;
		float nowleft	= target;
		
		// Shifting by offset puts the grid steps at offset + k·snap_angle, and wrapping below zero
		// keeps % positive. For example, 70 − 76.5 = −6.5 becomes 353.5.
		angle	-= offset;
		if( angle < 0 )
		{
			angle +=	360;
		}
		
		// A remainder above half rounds up and one below half rounds down; a zero remainder leaves
		// the angle unchanged, since it is already on the grid. Example: 100 − 76.5 = 23.5, and
		// 23.5 % 22.5 = 1 is below 11.25, so the floor gives 22.5 + 76.5 = 99.
		if( angle % snap_angle > ( snap_angle / 2 ) )
		{
			nowleft	= Mathf.CeilToInt( angle / snap_angle ) * snap_angle + offset;
		}
		else if( angle % snap_angle < ( snap_angle / 2 ) )
		{
			nowleft	= Mathf.FloorToInt( angle / snap_angle ) * snap_angle + offset;
		}
		
		// Rounding up can pass 360, so the result wraps: angle 70 rounds up to 16·22.5 + 76.5 =
		// 436.5, which is returned as 76.5.
		return nowleft % 360;
	}
}
