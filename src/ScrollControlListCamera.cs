/*
 * Turns pointer drags on a camera into scrolling of its target ScrollControlList, with overscroll,
 * inertial sliding and a return to the edges. A drag records the press point and the list's offset
 * from its default position, then moves the list by the pointer delta after CheckLimitY and
 * CheckLimitX have clamped it, and keeps the list's bar in step. On release, the last pointer
 * movement becomes a slide speed, unless the drag ended past an edge; in that case focus mode
 * moves the list back to the edge stored in _focus_target. Update advances focus first, otherwise
 * the slide, and starts focus when a slide stops past an edge.
 */
using UnityEngine;

public class ScrollControlListCamera : MonoBehaviour
{

	[SerializeField]
	private ScrollControlList	_scroll_list;

	/// <summary>
	/// True between DragStart and DragRelease; Drag does nothing without it.
	/// </summary>
	private	bool				_drag = false;

	private	bool				_slide_flg = false;

	private	bool				_focus_flg = false;

	/// <summary>
	/// Pointer position at the press; drag offsets are measured from it.
	/// </summary>
	private	Vector3				_base_pos = Vector3.zero;

	/// <summary>
	/// Latest pointer position seen by Drag; the release speed is the pointer movement since this
	/// sample.
	/// </summary>
	private	Vector3				_move_pos = Vector3.zero;

	/// <summary>
	/// List offset from its default position at the press, so the drag starts from wherever the
	/// list already was.
	/// </summary>
	private Vector3				_start_pos = Vector3.zero;

	private Vector3				_end_pos = Vector3.zero;

    private Vector2				_slide_speed = new Vector2( 0.0f, 0.0f );

    [SerializeField]
	private float				_slide_deceleration = 0.95f;

    [SerializeField]
	private float				_slide_allowance = 0.005f;

    /// <summary>
    /// Edge the list returns to in focus mode; set by the limit checks and by Update when a slide
    /// ends.
    /// </summary>
    private Vector2				_focus_target = new Vector2( 0.0f, 0.0f );

    [SerializeField]
	private Vector2				_focus_speed = new Vector2( 0.0f, 0.0f );
	
    /// <summary>
    /// How far past each edge a drag may go before it is clamped; also passed to the slide update.
    /// </summary>
    [SerializeField]
	private Vector2				_focus_margin = new Vector2( 0.0f, 0.0f );
	
	private Rect				_camera_rect;


	//--------------------------------------------------------
	///初期化
	private void Awake()
	{
		_camera_rect = GetComponent<Camera>().rect;
	}

	//--------------------------------------------------------
	///初期化
	private void Start()
	{
	}

	//--------------------------------------------------------
	///更新
	private void Update()
	{
		if( _scroll_list == null )
		{
			return;
		}

		if( _focus_flg == true )
		{
			// Focus wins over sliding. The list reports whether it is still moving to the target,
			// that result is written back into the list, and slide state is cleared so the two
			// never run together.
			_focus_flg = _scroll_list.UpdatePosFocus( _focus_target, _focus_speed );
			_scroll_list.SetFocusFlg( _focus_flg );
			ResetSlideParam();
		}
		else
		if( _slide_flg == true )
		{
			// The speed is copied before the call because UpdatePosSlide changes it through ref;
			// its sign tells which edge was hit.
			Vector2 t_slide = _slide_speed;
            _slide_flg = _scroll_list.UpdatePosSlide( ref _slide_speed, _focus_margin, _slide_deceleration, _slide_allowance ); 
            if( _slide_flg == false && _scroll_list.GetFocusFlg() == true )
            {
                // A slide that stopped past an edge picks the edge from its direction. A y speed
                // of 0 or less aims at 0, otherwise at the lower limit; an x speed of 0 or more
                // aims at 0, otherwise at minus the horizontal limit. These match the targets
                // CheckLimitY and CheckLimitX use.
                _focus_target.y = ( t_slide.y <= 0.0f )? 0.0f : _scroll_list.GetScrollLimit().y - _scroll_list.GetParentOffset().y;
                _focus_target.x = ( t_slide.x >= 0.0f )? 0.0f : -_scroll_list.GetScrollLimit().x;
                _focus_flg = _scroll_list.GetFocusFlg();
            }
		}
	}

	//--------------------------------------------------------
	///リストセット
	public void SetTarget( ScrollControlList a_scroll_target )
	{
		_scroll_list = a_scroll_target;
	}

	//--------------------------------------------------------
	///リスト取得
	public ScrollControlList GetTarget()
	{
		return _scroll_list;
	}

	//--------------------------------------------------------
	///カメラ設定リセット
	public void ResetCameraRect()
	{
		// Sets the rect back to the value saved at startup.
		GetComponent<Camera>().rect = _camera_rect;
	}
	
	//--------------------------------------------------------
	///カメラ設定変更
	public void SetCameraRect( Rect a_rect )
	{
		GetComponent<Camera>().rect = a_rect;
	}

	//--------------------------------------------------------
	///カメラ幅の変更
	public void SetCameraWidth( float a_x, float a_width )
	{
		SetCameraRect( new Rect( a_x, GetComponent<Camera>().rect.y, a_width, GetComponent<Camera>().rect.height ) );
	}
		
	//--------------------------------------------------------
	///カメラ幅の変更
	public void SetCameraWidth()
	{
		// Takes x and width from the main camera while keeping this camera's y and height.
		GetComponent<Camera>().rect = new Rect( Camera.main.rect.x, GetComponent<Camera>().rect.y, Camera.main.rect.width, GetComponent<Camera>().rect.height );
	}

	//--------------------------------------------------------
	///スライド中かを取得
	public bool GetSlideState()
	{
		return _slide_flg;;
	}

	//--------------------------------------------------------
	///スクロールチェック開始
	public void ScrollStart()
	{
		// Widens the viewport to the main camera's horizontal extent and clears any slide;
		// ScrollEnd undoes the rect change.
		SetCameraWidth();
		ResetSlideParam();
	}
	
	//--------------------------------------------------------
	///スクロールチェック終了
	public void ScrollEnd()
	{
		ResetCameraRect();
	}

    //--------------------------------------------------------
    ///フォーカスの中断
    public void SuspendFocus()
    {
        _focus_flg = false;
    }

    //--------------------------------------------------------
    ///フォーカスの再開
    public void ResumeFocus()
    {
        if( _scroll_list == null )
        {
            return;
        }
        // Focus resumes only if the list still reports that it needs it.
        if ( _scroll_list.GetFocusFlg() == true )
        {
            _focus_flg = true;
        }
    }

	//--------------------------------------------------------
	///スライドリセット
	public void ResetSlideParam()
	{
		_slide_flg = false;
		_slide_speed = Vector3.zero;
		_drag = false;
	}

	//--------------------------------------------------------
	///スクロールリスト制御用
	
	//--------------------------------------------------------
	///マウスクリック
	public void OnMouseDown()
	{
		DragStart();
	}
	
	//--------------------------------------------------------
	///マウスクリック解除
	public void OnMouseUp()
	{
		DragRelease();
	}
	
	//--------------------------------------------------------
	///マウスカーソルが範囲外に移動を検知する
	public void OnMouseExit()
	{
	}
	
	//--------------------------------------------------------
	///マウスカーソルが範囲内に来た
	public void OnMouseEnter()
	{
	}
	
	//--------------------------------------------------------
	///マウスカーソルが範囲内に入っている
	public void OnMouseOver()
	{
	}
	
	//--------------------------------------------------------
	///マウスカーソルが範囲内にありドラッグしている
	public void OnMouseDrag()
	{
		Drag();	
	}

	//--------------------------------------------------------
	///ドラッグ開始
	public void DragStart()
	{
		if( _scroll_list == null )
		{
			return;
		}
		
		_base_pos = Common.GetMousePosition();
		_start_pos = _scroll_list.GetScrollPos() - _scroll_list.GetDefaultPos();
		_end_pos = _start_pos;
		_move_pos = Common.GetMousePosition();
		
		// A new press stops any slide or focus and clears the list's focus flag; the limit checks
		// set the flag again if this drag leaves the range.
		ResetSlideParam();
		_scroll_list.SetFocusFlg( false );
		_focus_flg = false;
		
		_drag = true;
	}
	
	//--------------------------------------------------------
	///ドラッグ
	public void Drag()
	{
		if( _scroll_list == null )
		{
			return;
		}
		
		if( _drag == true )
		{
			_scroll_list.UpdateObject();

			_move_pos = Common.GetMousePosition();
			// Total pointer movement since the press, added to the list's starting offset.
			Vector3 t_pos = _move_pos - _base_pos;
			_end_pos = _start_pos + t_pos;

			///x,yの制限チェック
			CheckLimitY( ref _end_pos.y, _focus_margin );
			CheckLimitX( ref _end_pos.x, _focus_margin );

			// Axes that don't scroll keep the default position, so only the enabled directions
			// move.
			Vector3 t_end_pos = _scroll_list.GetDefaultPos();

			//縦スクロールか横スクロールだけに更新する
			if( _scroll_list.GetScrollVertical() == true )
			{
				t_end_pos.y = _end_pos.y + _scroll_list.GetDefaultPos().y;
			}

			if( _scroll_list.GetScrollHorizontal() == true )
			{
				t_end_pos.x = _end_pos.x + _scroll_list.GetDefaultPos().x;
			}

			_scroll_list.SetScrollPos( t_end_pos );
			
			ScrollControlListBar tmp_bar = _scroll_list.GetBar();
			
			if( tmp_bar != null )
			{
				// The bar follows the vertical rate of the clamped offset.
				tmp_bar.SetPos_fromRate( _scroll_list.GetRate( _end_pos ).y );
			}
		}
	}

	//--------------------------------------------------------
	///ドラッグ解除
	public void DragRelease()
	{
		if( _scroll_list == null )
		{
			return;
		}
		
		if( _drag == true )
		{
			// A drag that ended past an edge returns through focus instead of sliding.
			if( _scroll_list.GetFocusFlg() == true )
			{
				_focus_flg = true;
				ResetSlideParam();
			}
			else
			{
				// The slide speed is the pointer movement since the last Drag call.
				Slide( Common.GetMousePosition() - _move_pos );
			}
			_drag = false;
		}
	}
	
	//--------------------------------------------------------
	///スライド(移動を徐々に止める)
	public void Slide( Vector2 a_speed )
	{
		_slide_flg = true;
		_slide_speed = a_speed;
	}

	//--------------------------------------------------------
	///移動量
	public Vector2 GetSlide()
	{
		// Offset from the press to the latest drag position, clamped values included.
		return new Vector2( _end_pos.x - _start_pos.x, _end_pos.y - _start_pos.y );
	}

	//--------------------------------------------------------
	/// マージンを含めて限界チェック（Y）
	public bool CheckLimitY( ref float a_y, Vector2 a_margin )
	{
		if( _scroll_list == null )
		{
			return false;
		}

		if( _scroll_list.GetScrollVertical() == false )
		{
			return false;
		}

		// Valid y runs from 0 to limit.y minus the parent offset. Past either end the focus flag
		// and target are set, but the value is clamped only beyond the margin, and true is
		// returned only when it was clamped. Example with limit 5 and margin 0.3: 5.2 sets focus
		// to 5 and returns false, while 5.5 becomes 5.3 and returns true.
		if( a_y < 0.0f )
		{
			_scroll_list.SetFocusFlg( true );
			_focus_target.y = 0.0f;
			if( a_y < 0.0f - a_margin.y )
			{
				a_y = 0.0f - a_margin.y;
				return true;
			}
		}
		else
		{
			float t_y = _scroll_list.GetScrollLimit().y - _scroll_list.GetParentOffset().y;
			// Content shorter than the view leaves nothing to scroll, so y is pinned to 0 without
			// touching the focus flag.
			if( t_y < 0.0f )
			{
				a_y = 0.0f;
				return true;
			}

			if( a_y > t_y )
			{
				_scroll_list.SetFocusFlg( true );
				_focus_target.y = t_y;
				if( a_y > t_y + a_margin.y )
				{
					a_y = t_y + a_margin.y;
					return true;
				}
			}
			else
			{
				// Inside the range the focus flag is cleared.
				_scroll_list.SetFocusFlg( false );
				return false;
			}
		}
		return false;
	}

	//--------------------------------------------------------
	/// マージンを含めて限界チェック（X）
	public bool CheckLimitX( ref float a_x, Vector2 a_margin )
	{
		if( _scroll_list == null )
		{
			return false;
		}

		if( _scroll_list.GetScrollHorizontal() == false )
		{
			return false;
		}

		// Horizontal offsets run the other way, from 0 down to minus limit.x; otherwise this
		// mirrors CheckLimitY, without the short-content case. Example with limit 4 and margin
		// 0.3: -4.5 becomes -4.3.
		if( a_x > 0.0f )
		{
			_scroll_list.SetFocusFlg( true );
			_focus_target.x = 0.0f;
			if( a_x > 0.0f + a_margin.x )
			{
				a_x = 0.0f + a_margin.x;
				return true;
			}
		}
		else
		{
            float t_x = -_scroll_list.GetScrollLimit().x;
			if( a_x < t_x )
			{
				_scroll_list.SetFocusFlg( true );
				_focus_target.x = t_x;
				if( a_x < t_x - a_margin.x )
				{
					a_x = t_x - a_margin.x;
					return true;
				}
			}
			else
			{
				_scroll_list.SetFocusFlg( false );
				return false;
			}
		}
		return false;
	}

	//--------------------------------------------------------
	/// スクロールの限界接触チェック（Y）
	public bool IsButtonOutY( float range = 0.1f )
	{
		// True once the total drag offset exceeds range, 0.1 by default.
		return ( Mathf.Abs( GetSlide().y ) > range ? true : false );
	}

	//--------------------------------------------------------
	/// スクロールの限界接触チェック（X）
	public bool IsButtonOutX( float range = 0.1f )
	{
		return ( Mathf.Abs( GetSlide().x ) > range ? true : false );
	}

	//--------------------------------------------------------
	/// ドラッグ終了時に、限界に触れたかのチェック（Y方向のみ）
	public bool ChkThisCameraLimitY()
	{
		// Rebuilds the end offset from the last recorded pointer position. The check runs on a
		// copy, so _end_pos stays unclamped and only the focus flag and target can change.
		Vector3 t_pos = _move_pos - _base_pos;
		_end_pos = _start_pos + t_pos;

		Vector3 t_end_pos = _start_pos + t_pos;
		return CheckLimitY( ref t_end_pos.y, _focus_margin );
	}
}
