/*
 * Drives a vertical scroll bar that both shows and controls a ScrollControlList. The bar's
 * position is held as a rate, from 0 at the _obj_min marker to 1 at the _obj_max marker, and every
 * placement goes through that rate. GetGap shortens the travel range at both ends, and the gap
 * grows with _bar_scale so that a longer bar stays between the markers. SetScale() sizes the bar
 * from how much content the list holds and hides it when everything fits. Mouse drags turn pointer
 * movement into a rate that is applied to both the bar and the list.
 */
using UnityEngine;

public class ScrollControlListBar : ButtonAction
{
	//定数
	private const float MIN_RATE = 1.0f;

	/// <summary>
	/// Offset of the top and bottom cap pieces from the bar's centre, before any scale is added.
	/// </summary>
	private const float UNIT_BASE = 0.10f;
	/// <summary>
	/// Extra gap for each unit of _bar_scale above 1; a scale of 3 gives (3-1)*0.05 = 0.1.
	/// </summary>
	private const float UNIT_RATE = 0.05f;

	//インスペクタ
	[SerializeField]
	private ScrollControlList		_scroll_list;

	[SerializeField]
	private GameObject				_obj_top;

	[SerializeField]
	private GameObject				_obj_middle;

	[SerializeField]
	private GameObject				_obj_bottom;

	[SerializeField]
	private GameObject				_obj_min;

	[SerializeField]
	private GameObject				_obj_max;

	//変数
	private Vector3					_start_pos = Vector3.zero;

	private Vector3					_end_pos = Vector3.zero;

	private Vector3					_offset = Vector3.zero;

	/// <summary>
	/// Vertical scale of the middle piece, kept between 1 and the track-filling maximum that
	/// SetScale(float) computes. GetGap reads it in every position calculation.
	/// </summary>
	[SerializeField]
	private float					_bar_scale = 1.0f;

	//関数

	//--------------------------------------------------------------------------------------------
	///インスペクタ変更時
	private void OnValidate()
	{
		// Re-applies the serialized scale so that edits in the inspector move the caps and the bar
		// at once; SetScale(float) ignores values outside its allowed range.
		SetScale( _bar_scale );
	}

	//--------------------------------------------------------------------------------------------
	///初期化
	private void Awake()
	{
		base.Awake();

		// Starts the bar at the _obj_min end, rate 0.
		SetPos_fromRate( 0.0f );

		// サウンドセット
		SetPlaySe("se_0001");
	}

	//--------------------------------------------------------------------------------------------
	///開始
	private void Start()
	{
		base.Start();
	}

	//--------------------------------------------------------------------------------------------
	///更新
	private void Update()
	{
		base.Update();
	}

	//--------------------------------------------------------------------------------------------
	///クリック解除時に呼ばれる
	public void OnMouseUp()
	{
		base.OnMouseUp();

		DragRelease();
	}

	//--------------------------------------------------------------------------------------------
	///クリック時に呼ばれる
	public void OnMouseDown()
	{
		base.OnMouseDown();

		DragStart();
	}

	//--------------------------------------------------------------------------------------------
	///マウス範囲外に移動を検知する
	public void OnMouseExit()
	{
	}

	//--------------------------------------------------------------------------------------------
	///マウスカーソル範囲ない入ってきたとき
	public void OnMouseEnter()
	{
		base.OnMouseEnter();
	}

	//--------------------------------------------------------------------------------------------
	///マウスカーソル範囲ないにいるとき
	public void OnMouseOver()
	{
		base.OnMouseOver();
	}

	//--------------------------------------------------------------------------------------------
	///マウスカーソル範囲ない押下しながら移動を検知する
	public void OnMouseDrag()
	{
		base.OnMouseDrag();

		Drag();
	}

	//--------------------------------------------------------------------------------------------
	///座標設定
	public void SetPos( Vector2 a_pos )
	{
		// The comparisons treat _obj_min as the upper end and _obj_max as the lower one. A y below
		// the lower limit snaps to rate 1, a y above the upper limit snaps to rate 0, and anything
		// between is used as given, x included.
		if( a_pos.y < _obj_max.transform.localPosition.y + GetGap() )
		{
			SetPos_fromRate( MIN_RATE );
			return;
		}

		if( a_pos.y > _obj_min.transform.localPosition.y - GetGap() )
		{
			SetPos_fromRate( 0.0f );
			return;
		}

		gameObject.transform.localPosition = new Vector3( a_pos.x, a_pos.y, gameObject.transform.localPosition.z );
	}

	//--------------------------------------------------------------------------------------------
	///座標設定(割合から)
	public void SetPos_fromRate( float a_rate )
	{
		// Y is interpolated across the gap-shortened range, while x and z run between the markers
		// themselves; Lerp clamps the rate to 0..1. Example: min.y 0.5, max.y -0.5 and scale 1
		// give gap 0, so rate 0.25 gives y 0.25.
		float t_pos_y = Mathf.Lerp( _obj_min.transform.localPosition.y - GetGap(), _obj_max.transform.localPosition.y + GetGap(), a_rate );
		Vector3 t_pos_xz = Vector3.Lerp( _obj_min.transform.localPosition, _obj_max.transform.localPosition, a_rate );
		gameObject.transform.localPosition = new Vector3( t_pos_xz.x, t_pos_y, t_pos_xz.z );
	}

	//--------------------------------------------------------------------------------------------
	///現在位置から割合を求める
	public float GetRate()
	{
		float t_min_y = _obj_min.transform.localPosition.y - GetGap();
		float t_max_y = _obj_max.transform.localPosition.y + GetGap();
		float t_pos_y = gameObject.transform.localPosition.y;

		// InverseLerp clamps, so positions beyond either end still report 0 or 1.
		return Mathf.InverseLerp( t_min_y, t_max_y, t_pos_y );
	}

	//--------------------------------------------------------------------------------------------
	///座標の割合を求める
	public Vector2 GetRate( Vector3 a_pos )
	{
		Vector2 t_rate = new Vector2();
		t_rate.x = Mathf.InverseLerp( _obj_min.transform.localPosition.x, _obj_max.transform.localPosition.x, a_pos.x );
		// Both ends here read the local position, so the rate lines up with GetRate().
		t_rate.y = Mathf.InverseLerp( _obj_min.transform.localPosition.y - GetGap(), _obj_max.transform.localPosition.y + GetGap(), a_pos.y );

		return t_rate;
	}
		
	//--------------------------------------------------------------------------------------------
	///座標を取得
	public Vector2 GetPos()
	{
		Vector2 t_pos = Vector2.zero;
		t_pos.x = gameObject.transform.localPosition.x;
		t_pos.y = gameObject.transform.localPosition.y;
		return t_pos;
	}

	//--------------------------------------------------------------------------------------------
	///バー表示非表示に
	public void SetBarActive( bool a_active )
	{
		// Hides the parent object, so the bar's track and caps are hidden with it.
		gameObject.transform.parent.gameObject.SetActive( a_active );
	}

	//--------------------------------------------------------------------------------------------
	///スケール設定
	public void SetScale()
	{
		// Both branches first compute the scale at which the bar fills the whole track, then
		// shrink it by how far the content exceeds one view. If the result equals that maximum,
		// nothing needs scrolling and the bar is hidden; otherwise the bar is shown and resized.
		if( _scroll_list.new_scroll_flg)
		{
			//新しいスクロール
			float limit_y = _scroll_list.GetScrollLimit().y;
			float height_y = _scroll_list.GetScrollCamearaHight();
			// A track length of 1.0 gives 11, and GetGap then returns (11-1)*0.05 = 0.5, half the
			// track, so both ends of the travel range meet in the middle.
			float max_scale = Mathf.Abs( _obj_max.transform.localPosition.y - _obj_min.transform.localPosition.y) * 10.0f + 1.0f;
			// Dividing by (limit+height)/height scales the maximum by the visible fraction: limit
			// 2 and camera height 1 give 11/3, about 3.67. A zero limit keeps the maximum, and the
			// result never drops below 1.
			float tmp_scale = ( limit_y == 0.0f ) ? max_scale : Mathf.Max( 1.0f, max_scale / ( ( limit_y + height_y ) / height_y) );
			
			SetBarActive( tmp_scale != max_scale );

			if( tmp_scale != max_scale )
			{
				SetScale( tmp_scale );
			}
		}
		else
		{
			//以前のバージョン
			
			int tmp_page = _scroll_list.GetCols() * _scroll_list.GetRows();
			int tmp_num = _scroll_list.GetNum();
			float max_scale = Mathf.Abs( _obj_max.transform.localPosition.y - _obj_min.transform.localPosition.y) * 10.0f + 1.0f;
			
			// Total items against items per page: 30 items on a 5x4 page give 1.5, so the scale is
			// 11/1.5, about 7.33. A ratio of 1 or less ends at the maximum and hides the bar.
			float tmp_div = tmp_num / (float)tmp_page;
			float tmp_scale = ( tmp_div < 1.0f ) ? max_scale : Mathf.Max( 1.0f, max_scale / tmp_div );

			SetBarActive( tmp_scale != max_scale );
			
			if( tmp_scale != max_scale )
			{
				SetScale( tmp_scale );
			}
		}
	}

	//--------------------------------------------------------------------------------------------
	///スケール設定
	private void SetScale( float a_scale )
	{
		float t_offset = Mathf.Abs( _obj_max.transform.localPosition.y - _obj_min.transform.localPosition.y ) * 10.0f + 1.0f;
		// A scale outside 1 to the track-filling maximum is ignored and leaves the bar unchanged.
		if( a_scale >= 1.0f && a_scale <= t_offset )
		{
			// Must be stored before the caps are placed, since GetGap reads it.
			_bar_scale = a_scale;

			if( _obj_top != null )
			{
				// The caps sit at plus and minus GetGap(UNIT_BASE) around the centre, so scale 3
				// puts them at 0.2 and -0.2 while the middle piece is stretched to 3.
				_obj_top.transform.localPosition = new Vector3( _obj_top.transform.localPosition.x, GetGap( UNIT_BASE ), _obj_top.transform.localPosition.z );
			}

			if( _obj_middle != null )
			{
				_obj_middle.transform.localScale = new Vector3( 1.0f, _bar_scale, 1.0f );
			}

			if( _obj_bottom != null )
			{
				_obj_bottom.transform.localPosition = new Vector3( _obj_bottom.transform.localPosition.x, -GetGap( UNIT_BASE ), _obj_bottom.transform.localPosition.z );
			}

			// The travel range has just changed, so the current position is turned into a rate
			// under the new gap and placed again, which pulls it back inside the range.
			SetPos_fromRate( GetRate( gameObject.transform.localPosition ).y );
		}
	}

	//--------------------------------------------------------------------------------------------
	///ドラッグ開始
	public void DragStart()
	{
		base.OnMouseDown();
		
		_start_pos = Common.GetMousePosition();
		_end_pos = _start_pos;

		// Equals (0.5 - rate) * length, the current rate written as a y in a range centred on 0;
		// Drag adds the pointer movement to it. Example: length 1 and rate 0.25 give 0.25.
		_offset.y = GetRate( gameObject.transform.localPosition ).y * -GetLength() - -GetLength() / 2f;
	}
	
	//--------------------------------------------------------------------------------------------
	///ドラッグ
	public void Drag()
	{
		base.OnMouseDrag();

		// Moves only while the button state is SELECT, which DragRelease clears.
		if( base.GetState() == State.SELECT )
		{
			_end_pos = Common.GetMousePosition();

			// The same rate drives both the bar and the list, so they stay in step.
			float tmp_rate = GetRate( new Vector3( 0f, _end_pos.y - _start_pos.y + _offset.y, 0f ) ).y;
			SetPos_fromRate( tmp_rate );
			_scroll_list.SetPosY_fromRate ( tmp_rate );
		}
	}
	
	//--------------------------------------------------------------------------------------------
	///ドラッグ解除
	public void DragRelease()
	{
		base.SetState( State.NONE, false );
	}

	//--------------------------------------------------------------------------------------------
	///隙間取得
	private float GetGap( float a_base = 0.0f )
	{
		// Example: scale 1 with no base gives 0; scale 5 with UNIT_BASE gives 0.1 + 4*0.05 = 0.3.
		return a_base + ( _bar_scale - 1.0f ) * UNIT_RATE;
	}
	
	//--------------------------------------------------------------------------------------------
	///有効範囲取得
	private float GetLength()
	{
		// Length of the gap-shortened travel range, measured from the markers' world positions.
		float t_offset_y = Mathf.Abs( _obj_max.transform.position.y + GetGap() - ( _obj_min.transform.position.y - GetGap() ) );
		return t_offset_y;
	}
}
