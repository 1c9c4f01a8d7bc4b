/*
 * Drives a draggable bar along a track between _obj_min and _obj_max, and moves a ScrollListCamera
 * by the same rate. OnMouseDown turns the bar's current rate into an offset centred on 0.
 * OnMouseDrag adds the pointer movement in world units, converts the sum back to a rate, and
 * applies that rate to both the bar and the camera.
 */
using UnityEngine;

public class ScrollListBar : ButtonAction
{
	public ScrollListCamera _camera;

	public float _length = 0f;
	
	public GameObject _obj_min;
	
	public GameObject _obj_max;

	private Vector2 _click_pos;

	private Vector2 _slide_pos;

	float _rate;

	private Vector2 _offset;

	//--------------------------------------------------------
	///初期化
	private void Awake()
	{
		base.Awake();
	}
	
	//--------------------------------------------------------
	///初期化
	private void Start()
	{
		base.Start();
		// Starts at the _obj_min end.
		SetPos( 0f );
	}
	
	//--------------------------------------------------------
	///更新
	private void Update()
	{
		base.Update();
	}

	//--------------------------------------------------------
	///座標設定
	public void SetPos( float rate )
	{
		// Lerp clamps the rate, so all three axes stay on the segment between the markers.
		gameObject.transform.localPosition = Vector3.Lerp( _obj_min.transform.localPosition, _obj_max.transform.localPosition, rate );
	}
	
	//--------------------------------------------------------
	///座標から割合を求める
	public float GetRateY( Vector3 pos )
	{
		return Mathf.InverseLerp( _obj_min.transform.localPosition.y, _obj_max.transform.localPosition.y, pos.y );
	}

	//--------------------------------------------------------
	///座標から割合を求める
	public float GetRateX( Vector3 pos )
	{
		return Mathf.InverseLerp( _obj_min.transform.localPosition.x, _obj_max.transform.localPosition.x, pos.x );
	}
	
	//--------------------------------------------------------
	///オブジェクトをクリックしたとき
	public override void OnMouseDown()
	{
		base.OnMouseDown();
		
		Vector3 tmp_pos = _camera._main_camera.ScreenToWorldPoint( Input.mousePosition );
		_click_pos = new Vector2( tmp_pos.x, tmp_pos.y );
		// Equals (0.5 - rate) * _length. With _length 1 and rate 0 it is 0.5, which GetRateY maps
		// back to rate 0 when the markers sit at +0.5 and -0.5.
		_offset.y = GetRateY( gameObject.transform.localPosition ) * -_length - -_length / 2f;
	}

	//--------------------------------------------------------
	///ドラッグ
	public override void OnMouseDrag()
	{
		base.OnMouseDrag();

		if( GetState() == State.SELECT )
		{
			Vector3 pos = _camera._main_camera.ScreenToWorldPoint( Input.mousePosition );
			_slide_pos = new Vector2( pos.x, pos.y );

			float rate = GetRateY( new Vector3( 0f, _slide_pos.y - _click_pos.y + _offset.y, 0f ) );
			SetPos( rate );
			_camera.SetPos( rate );
		}
	}
	
	//--------------------------------------------------------
	///マウスカーソルが範囲外に出たとき
	public override void OnMouseExit()
	{
	}
	
	//--------------------------------------------------------
	///オブジェクト上でポタンを離したとき
	public override void OnMouseUp()
	{
		// Clears the SELECT state so that later drag calls stop moving the bar; the base handler
		// is not called.
		SetState( State.NONE, false );
	}
}
