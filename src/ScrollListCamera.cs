/*
 * Scrolls a camera vertically over a paged grid of items in steps of _length, tracked by
 * _list_index. Pointer handlers move the camera position held in a TransUnit2D, allowing up to 0.8
 * of overscroll. Update copies that position to the transform and, after release, carries on with
 * decaying inertia before tweening to the nearest index. _state orders these phases so that
 * presses are ignored while a move is under way, and a ScrollListBar, if set, is kept at the
 * matching rate.
 */
using UnityEngine;

public class ScrollListCamera : MonoBehaviour
{
	public	ScrollListBar	_bar;

	public float _length = 0;

	public int _rows = 0;

	public int _cols = 0;
	
	public	int		_num = 0;

	public float _size;

	public Rect _viewport;

	public TransUnit2D _trans;

	public bool _free_move_flg;

	public System.Collections.ArrayList _list;

	public Camera _main_camera;

	public int _list_index = 0;
	
	private bool _scroll_flg = false;

	private int _state = 0;		//0:停止中,1:押下,2:スライド中,3:移動中

	private Vector2 _click_pos;

	private Vector2 _slide_pos;

	/// <summary>
	/// Camera position at the press; drags are applied relative to it.
	/// </summary>
	private Vector2 _camare_base_pos;

	/// <summary>
	/// Pointer movement in the last drag frame; after release its y drives inertia in Update.
	/// </summary>
	private Vector2 _speed = Vector2.zero;

	private bool _speed_scroll_flg = false;

	/// <summary>
	/// Frames since the inertia began; it sets how strongly the speed decays.
	/// </summary>
	private float _speed_count = 0f;

	[SerializeField]
	private bool _base_flg = false;
	
	private Vector3 _base_pos;

	public bool _lock_flg = false;
	
	//--------------------------------------------------------
	///初期化
	private void Awake()
	{
		// World position at Awake; added to the TransUnit2D position when _base_flg is set.
		_base_pos = gameObject.transform.position;
		
		//transアサイン
		gameObject.AddComponent<TransUnit2D>();
		_trans = gameObject.GetComponent<TransUnit2D>();
		_trans.SetPos( Vector2.zero );
		_trans.SetScale( Vector2.one );
		_trans.SetRotate( Vector3.zero );
		_trans.SetColor( Color.white );
		
		//リストアサイン
		_list = new System.Collections.ArrayList();
	
		//カメラサイズ控え
		_size = GetComponent<Camera>().orthographicSize;
		
		//カメラビューポート控え
		_viewport = GetComponent<Camera>().rect;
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
		//ロック中は移動できない
		if( _lock_flg == true )
		{
			return;
		}
		
		//移動
		if( _free_move_flg == false )
		{
			// Unless free movement is on, the transform follows the TransUnit2D position on every
			// frame, offset by the Awake position when _base_flg is set.
			Vector3 		pos = _trans.GetPos( gameObject );
			
			if( _base_flg == true )
			{
				pos.x += _base_pos.x;
				pos.y += _base_pos.y;
			}
			
			transform.position = pos;
		}
		
		//固定中(横原点補正あり)
		if( _state != 2 )
		{
			//速度あり
			if( _speed.y != 0 )
			{
				// Runs whenever no drag is in progress. The speed is lerped toward 0 with t =
				// frames/60, so at frame 30 half of it goes each frame, and from frame 60 on it is
				// 0.
				_speed.y = Mathf.Lerp( _speed.y, 0f, _speed_count / 60f );
				// Subtracted to match the drag rule, where moving the pointer up moves the camera
				// down.
				float t_pos_y = _trans.GetPos( gameObject ).y - _speed.y;
				_list_index = SetListIndex( _list_index, t_pos_y, _speed.y, 0, GetMaxIndex() );

				// Leaving the range stops inertia at once; with _speed_scroll_flg true, the next
				// frame takes the branch below and tweens back to the index.
				_speed_scroll_flg = CheckPosY( ref t_pos_y, 0.8f );
				
				if( _speed_scroll_flg == true )
				{
					_state = 3;
					_speed = Vector2.zero;
					_speed_count = 0f;
				}
				else
				{
					_speed_count++;
					// Once the speed reaches 0, the snap branch below runs on the next frame.
					_speed_scroll_flg = ( _speed.y == 0f );
				}
				
				_trans.SetPos( _trans.GetPos(gameObject).x, t_pos_y );
			
				if( _bar != null )
				{
					_bar.SetPos( GetRateY() );
				}
			}
			//速度がなけりゃリスト目指して動く
			else if( _speed_scroll_flg == true )
			{
				// Tweens to the index position over 0.4 s; MoveComp returns _state to 0 when the
				// tween ends.
				_trans.MoveTo( gameObject, new Vector2( _trans.GetPos(gameObject).x, _list_index * _length ), 0.4f, iTween.EaseType.easeOutSine );
				_trans.AddMoveOnCompleteFunction( MoveComp );
				_state = 3;
				_speed_scroll_flg = false;
			}
		}
	}

	//--------------------------------------------------------
	///マウスクリック
	void OnMouseDown()
	{
		UpdateDown();
	}

	//--------------------------------------------------------
	///マウスクリック解除
	void OnMouseUp()
	{
		UpdateUp();
	}

	//--------------------------------------------------------
	///マウスカーソルが範囲外に移動を検知する
	void OnMouseExit()
	{
	}

	//--------------------------------------------------------
	///マウスカーソルが範囲内に来た
	void OnMouseEnter()
	{
	}

	//--------------------------------------------------------
	///マウスカーソルが範囲内に入っている
	void OnMouseOver()
	{
	}

	//--------------------------------------------------------
	///マウスカーソルが範囲内にありドラッグしている
	void OnMouseDrag()
	{
		UpdateDrag();	
	}

	//--------------------------------------------------------
	///移動完了
	public void MoveComp()
	{
		_scroll_flg = false;
		_state = 0;
	}

	//--------------------------------------------------------
	///クリック情報更新
	public void UpdateDown()
	{
		//移動中は操作無効
		if( _trans.IsMove() == true )
			return;

		//状態
		if( _state != 0 )
			return;

		//位置更新
		Vector3 pos = _main_camera.ScreenToWorldPoint( Input.mousePosition );
		// Click and slide positions start equal, so the first drag delta is measured from the
		// press.
		_click_pos = new Vector2( pos.x, pos.y );
		_slide_pos = new Vector2( pos.x, pos.y );
		_speed = Vector2.zero;
		_speed_count = 0f;
		
		_camare_base_pos = _trans.GetPos( gameObject );
		
		_state = 1;
	}
	
	//--------------------------------------------------------
	///クリック解除情報更新
	public void UpdateUp()
	{
		_free_move_flg = false;

		// A drag that ended out of range snaps to the index in 0.1 s. Otherwise _state 0 leaves
		// the last drag speed for Update's inertia.
		if( _scroll_flg == true )
		{
			_trans.MoveTo( gameObject, new Vector2( _trans.GetPos( gameObject ).x, _list_index * _length ), 0.1f, iTween.EaseType.easeOutSine );
			_trans.AddMoveOnCompleteFunction( MoveComp );
			_state = 3;
		}
		else
		{
			_state = 0;
		}
	}

	//--------------------------------------------------------
	///ドラック情報更新
	public void UpdateDrag()
	{
		//移動中は操作無効
		if( _trans.IsMove() == true )
			return;

		if( _state != 1 && _state != 2 )
			return;

		//移動量取得
		Vector3 pos = _main_camera.ScreenToWorldPoint( Input.mousePosition );
		
		//スライド位置更新
		_speed = new Vector2( pos.x - _slide_pos.x, pos.y - _slide_pos.y );
		// The speed set above is this frame's pointer movement.
		_slide_pos = new Vector2( pos.x, pos.y );
		
		//カメラ座標位置制限
		float t_pos_y = _camare_base_pos.y + -( ( _slide_pos.y - _click_pos.y ) / 1f );
		_scroll_flg = CheckPosY( ref t_pos_y, 0.8f );

		//範囲外を越えたら慣性は無しにする
		if( _scroll_flg == true )
		{
			_speed = Vector2.zero;
		}
		
		// The direction of the total pointer movement decides which way the index rounds.
		_list_index = SetListIndex( _list_index, t_pos_y, _slide_pos.y - _click_pos.y, 0, GetMaxIndex() );
		
		//カメラ座標位置更新
		_trans.SetPos( _trans.GetPos( gameObject ).x, t_pos_y );
		
		if( _bar != null )
		{
			_bar.SetPos( GetRateY() );
		}
		
		_state = 2;
	}

	//--------------------------------------------------------
	///スライド取得
	public Vector2 GetSlide()
	{
		return new Vector2( _slide_pos.x - _click_pos.x, _slide_pos.y - _click_pos.y );
	}

	//--------------------------------------------------------
	public bool CheckPosY( ref float y, float extra = 0f )
	{
		bool ans = false;
		int max = GetMaxIndex();
		float y_top = 0f + extra;
		// A y above 0 or below max*_length counts as outside, but it is clamped only once it is
		// more than extra past that end. Example with max 2, _length -1 and extra 0.8: y 1 becomes
		// 0.8 and y -3 becomes -2.8, and both return true.
		float y_bottom = max * _length - extra;

		if( y > 0 )
		{
			ans = true;
			//上
			if( y > y_top )
			{
				y = y_top;
			}
		}
		else if( y < max * _length )
		{
			ans = true;
			//下
			if( y < y_bottom )
			{
				y = y_bottom;
			}
		}
		
		// ans:画面範囲内に等号付きでおさまっているときはfalse、はみ出したらtrue
		return ans;
	}

	//--------------------------------------------------------
	///リストインデックス更新
	public int SetListIndex( int index, float pos, float dir, int min, int max )
	{
		// A positive direction rounds the index up, a negative one rounds it down, and zero keeps
		// the given index; the result is then clamped to min..max. Example: _length 2 and pos 3
		// give 2 going positive and 1 going negative.
		if( dir > 0f )
		{
			index = Mathf.CeilToInt( pos / _length );
		}
		else if( dir < 0f )
		{
			index = Mathf.FloorToInt( pos / _length );
		}
		
		if( index < min )
		{
			index = min;
		}
		else if( index > max )
		{
			index = max;
		}

		return index;
	}

	//--------------------------------------------------------
	///座標設定
	public void SetPos( float rate )
	{
		// Rate 0 is position 0 and rate 1 is GetMaxIndex() steps of _length; with no extra rows,
		// both ends are 0.
		float t_pos_y = Mathf.Lerp( 0f, _length * GetMaxIndex(), rate );
		_trans.SetPos( _trans.GetPos(gameObject).x, t_pos_y );
	}
	
	//--------------------------------------------------------
	///現在位置から割合を求める
	public float GetRateX()
	{
		return Mathf.InverseLerp( 0f, _length * GetMaxIndex(), _trans.GetPos( gameObject ).x );
	}

	//--------------------------------------------------------
	///現在位置から割合を求める
	public float GetRateY()
	{
		return Mathf.InverseLerp( 0f, _length * GetMaxIndex(), _trans.GetPos( gameObject ).y );
	}

	//--------------------------------------------------------
	///移動量取得
	public int GetMaxIndex()
	{
		int max = 0;
		
		//エリアより減数が大きい
		if( _num > _cols * _rows )
		{
			// Number of rows past the first page. With 30 items, 5 columns and 4 rows that is
			// ceil((30-20)/5), which is 2.
			max = Mathf.CeilToInt( (_num - ( _cols * _rows ) ) / (float)_cols);
		}
		
		return max;
	}

	//--------------------------------------------------------
	///スクロール出たかチェック
	public bool IsButtonOutY(float range = 0.1f)
	{
		// True once the pointer has moved more than range vertically since the press.
		return (Mathf.Abs(GetSlide().y) > range ? true : false);
	}
}
