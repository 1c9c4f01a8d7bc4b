/*
 * Scrolls a row of banner items left and right one at a time by tweening this object so the
 * selected item lines up with a base offset. Flicks, the two arrow buttons and the auto-scroll
 * timer all end in ListMove, which updates _list_index and calls Move. Move pauses "BannerList"
 * and hides the buttons and per-item interfaces while the tween runs; MoveComplete restores them,
 * switches the position icons and resets the child scroll lists. Init must run once the list is
 * filled, because it caches each item's child components and builds the icons; Add calls it by
 * default. _list_loop decides whether indexes wrap at the ends or stop there.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

// バナー（フリックによる左右スクロール＆カードリストの表示連動）
public class Banner : Flick
{
	//-----------------------------------------------.
	// コールバック
	//-----------------------------------------------.	
	/// <summary>
	/// Delegates the func.
	/// </summary>
	public	delegate	void	DelegateFunc();
	/// <summary>
	/// Holds the delegates added through AddActionFunction; ResetActionFunction replaces it with an
	/// empty delegate, not null.
	/// </summary>
	public	DelegateFunc		_scroll_end	;

	//-----------------------------------------------.
	// メンバ
	//-----------------------------------------------.
	private	bool	_drag;
	/// <summary>
	/// Index into _list of the selected item; ListMove keeps it within 0..Count-1.
	/// </summary>
	private	int		_list_index;
	/// <summary>
	/// Direction of the pending step: 1 forward, -1 back, 0 lets UpdateObject derive it from the
	/// drag offset, and -2 (set by Refresh) matches none of UpdateObject's branches.
	/// </summary>
	private	int		_dir;

	[SerializeField]
	private	TransUnit2D	_trans_interface;
	[SerializeField]
	private	TransUnit2D	_trans_scroll;
	[SerializeField]
	private	GameObject	_pos_parent;
	[SerializeField]
	private	ButtonAction[]	_button;

	/// <summary>
	/// Tween helper on this object; while it moves, its position is copied onto the transform in
	/// LateUpdate.
	/// </summary>
	private	TransUnit2D	_trans;

	private	Vector3	_start_pos = Vector3.zero;
	private	Vector3	_end_pos = Vector3.zero;

	[SerializeField]
	private	List<GameObject>	_list = new List<GameObject>();
	/// <summary>
	/// Parallel to _list by index: each slot holds the item's first ScrollControlInterface in its
	/// children, or null, as cached by Init.
	/// </summary>
	private	List<ScrollControlInterface>	_list_interface = new List<ScrollControlInterface>();
	/// <summary>
	/// Parallel to _list by index, like _list_interface, holding each item's ScrollControlList or
	/// null.
	/// </summary>
	private	List<ScrollControlList>	_list_list = new List<ScrollControlList>();

	[SerializeField]
	private	bool	_list_loop = true;
	/// <summary>
	/// Spacing used by Add when it parents an item: the item at index n is placed at n times this
	/// in local space.
	/// </summary>
	[SerializeField]
	private	Vector2	_interval = new Vector2(9.6f, 0f);
	/// <summary>
	/// Subtracted from the target item's world position to give the tween destination in Move;
	/// UpdateObject also adds it to the drag offset when picking a direction.
	/// </summary>
	private	Vector3	_position_base = new Vector3(0f, 0f, 0f);
	private	bool	_scroll_active = true;

	private	List<ScoutPositionIcon>	_pos_list = new List<ScoutPositionIcon>();
	[SerializeField]
	private	float	_pos_width = 0.3f;
	[SerializeField]
	private	float	_button_speed = 0.5f;

	/// <summary>
	/// Filled by Init: x and y take the smallest item position on each axis and width and height
	/// the largest, so all four are coordinates rather than a size.
	/// </summary>
	private	Rect	_limit = new Rect();

	[SerializeField]
	private	bool	_flick_flg = true;
	[SerializeField]
	private	float	_flick_speed = 0.5f;

	//-----------------------------------------------.
	// Unity
	//-----------------------------------------------.
    private void Awake()
    {
        base.Awake();

        // Adds a TransUnit2D when one is missing so _trans is set afterwards, then seeds it with
        // this object's current position, scale and rotation.
        _trans = this.gameObject.GetComponent<TransUnit2D>();
        if (_trans == null)
        {
            this.gameObject.AddComponent<TransUnit2D>();
            _trans = this.gameObject.GetComponent<TransUnit2D>();
        }
        _trans.SetPos(this.gameObject);
        _trans.SetScale(this.gameObject);
        _trans.SetRotate(this.gameObject);
    }

    private void Start()
    {
        // Button 0 steps back one item and button 1 steps forward; _dir is set first so
        // UpdateObject skips its drag-based direction test.
        if (_button != null)
        {
            // 左
            if (_button.Length > 0)
            {
                _button[0].SetDecisionState(ButtonAction.State.NONE);
                _button[0].SetActionFunction(delegate()
                {
                    _dir = -1;
                    UpdateObject(GetSelectListIndex());
                    ListMove(_dir, _button_speed);
                });
                // A default sound is assigned only when the button has none configured.
                if (_button[0].GetPlaySe() == string.Empty)
                {
                    _button[0].SetPlaySe("se_0001");
                }
            }

            // 右
            if (_button.Length > 1)
            {
                _button[1].SetDecisionState(ButtonAction.State.NONE);
                _button[1].SetActionFunction(delegate()
                {
                    _dir = 1;
                    UpdateObject(GetSelectListIndex());
                    ListMove(_dir, _button_speed);
                });
                if (_button[1].GetPlaySe() == string.Empty)
                {
                    _button[1].SetPlaySe("se_0001");
                }
            }
        }
    }

    private void LateUpdate()
    {
        // The tween position is written to the transform only while the helper moves or _drag is
        // set; at other times this method leaves the transform alone.
        if (_trans.IsMove() || _drag)
        {
            this.gameObject.transform.position = _trans.GetPos(this.gameObject);
        }
    }

	//-----------------------------------------------.
	// インタフェース
	//-----------------------------------------------.	
	#region インタフェース

	// アクションファンクションの設定
	public	virtual	void	SetActionFunction( DelegateFunc	func )
	{
		// ファンクションのリセット
		this.ResetActionFunction() ;
		
		// 追加
		this.AddActionFunction( func ) ;
	}
	
	// アクションファンクションの追加
	public	virtual	void	AddActionFunction( DelegateFunc	func )
	{
		// Appends to the chain, so delegates added earlier are kept.
		this._scroll_end += func ;	
	}
	
	// アクションファンクションのリセット
	public	virtual	void	ResetActionFunction()
	{
		// An empty delegate keeps the field non-null, so it can be invoked or appended to after a
		// reset without a null check.
		this._scroll_end	= delegate(){} ;
	}
	
	#endregion//インタフェース

    // 初期化
    public void Init( int _init = 0 )
    {
		// The selection is set without a range check; reading _list[_list_index] below needs a
		// non-empty _list and _init within 0..Count-1.
		_list_index = _init ;
		// 範囲確認
		for( int i = 0 ; i < _list.Count ; i++)
		{
			// The i == 0 test seeds each bound from the first item, so values left from an earlier
			// call are discarded.
			if( i == 0 || _limit.x > _list[i].transform.position.x ){ _limit.x = _list[i].transform.position.x ;}
			if( i == 0 || _limit.width < _list[i].transform.position.x ){ _limit.width = _list[i].transform.position.x ;}
			
			if( i == 0 || _limit.y > _list[i].transform.position.y ){ _limit.y = _list[i].transform.position.y ;}
			if( i == 0 || _limit.height < _list[i].transform.position.y ){ _limit.height = _list[i].transform.position.y ;}
		}

        // 表示更新
        _trans.SetPos(_list[_list_index]);

        // バナー上セレクトアイコン表示
        if (_pos_parent != null)
        {
            // Icons are only created or placed for two or more items; with a single item none are
            // built here.
            if (_list.Count > 1) // 2つ以上あるとき
            {
                for (int i = 0; i < _list.Count; ++i)
                {
                    // 管理用オブジェクトがない場合は生成
                    if (i >= _pos_list.Count)
                    {
                        GameObject obj = Instantiate(Resources.Load("Prefabs/Scout/positionIcon")) as GameObject;
                        ScoutPositionIcon pos_obj = obj.GetComponent<ScoutPositionIcon>();
                        _pos_list.Add(pos_obj);
                    }

                    _pos_list[i].gameObject.transform.parent = _pos_parent.transform;
                    // Centres the row: with _pos_width 0.3 and 3 items the x positions are -0.3, 0
                    // and 0.3.
                    _pos_list[i].gameObject.transform.localPosition = new Vector3(-(_pos_width/2)*(_list.Count-1) + _pos_width*i , 0 , 0);
                    _pos_list[i].gameObject.layer = _pos_parent.layer;
                    _pos_list[i].SetSpriteLayer("middle",20);
                }
            }

            UpdatePosIcon(_list_index);
        }

        // 事前準備
        for (int i = 0; i < _list.Count; ++i)
        {
            // Grows the cache with null slots so it can be indexed in step with _list.
            if (i >= _list_interface.Count)
            {
                _list_interface.Add(null);
            }
            _list_interface[i] = _list[i].GetComponentInChildren<ScrollControlInterface>();

        }
        for (int i = 0; i < _list.Count; ++i)
        {
            if (i >= _list_list.Count)
            {
                _list_list.Add(null);
            }
            _list_list[i] = _list[i].GetComponentInChildren<ScrollControlList>();

            // Items without a ScrollControlList keep a null slot and are skipped here and in
            // Refresh.
            if (_list_list[i] != null)
            {
                // A vertical list gets its Y default reset and a horizontal one its X default; a
                // list scrolling both ways gets both.
                if (_list_list[i].GetScrollVertical())
                {
                    _list_list[i].ResetDefaultPosY();
                }
                if (_list_list[i].GetScrollHorizontal())
                {
                    _list_list[i].ResetDefaultPosX();
                }
            }

        }

    }
	
    // 基準位置の再設定
    public void SetBasePosition( Vector3 pos)
    {
        // Only stored; it takes effect on the next Move or UpdateObject call, nothing is moved
        // here.
        _position_base = pos;
    }
	
    // 更新
    public void UpdateObject( int base_index)
    {
        List<GameObject> _obj_list = new List<GameObject>();

        int index = base_index;

        _obj_list.Add(_list[index]);

        // 前後の判定
        if (_dir == 0)
        {
            // With no direction set, the x of the base offset plus the drag distance picks one:
            // negative means forward (1), positive means back (-1), and exactly zero leaves _dir
            // at 0 so no neighbour is looked at.
            if ((_position_base + (_start_pos - _end_pos)).x < 0)
            {
                _dir = 1; // 前へ
            }
        }
        if (_dir == 0)
        {
            if ((_position_base + (_start_pos - _end_pos)).x > 0)
            {
                _dir = -1; // 後へ
            }
        }

        if (_dir == 1)
        {
            // 前へ
            while (GetNextListIndex(index) != index)
            {
                index = GetNextListIndex(index);
                if (base_index == index)
                {
                    break;
                }
                _obj_list.Add(_list[index]);
                    break;
            }
        }
        else if (_dir == - 1)
        {
            // 後へ

            while (GetBackListIndex(index) != index)
            {
                index = GetBackListIndex(index);
                if (base_index == index)
                {
                    break;
                }
                _obj_list.Add(_list[index]);

                    break;
            }
        }
    }

    public void Refresh()
    { 
        // リスト更新
        _dir = -2;
        // With _dir at -2, UpdateObject neither derives a direction nor walks to a neighbour; _dir
        // stays -2 until a flick or button sets it.
        UpdateObject(GetSelectListIndex());

        for (int i = 0; i < _list_list.Count; ++i)
        {
            if (_list_list[i] != null)
            {
                // Unlike Init, which resets the default on the scroll axis, this resets the other
                // in-plane axis plus Z: X and Z for vertical lists, Y and Z for horizontal ones.
                if (_list_list[i].GetScrollVertical())
                {
                    _list_list[i].ResetDefaultPosX();
                    _list_list[i].ResetDefaultPosZ();
                }
                if (_list_list[i].GetScrollHorizontal())
                {
                    _list_list[i].ResetDefaultPosY();
                    _list_list[i].ResetDefaultPosZ();
                }
            }

        }
    }

    // 追加
    public void Add(GameObject a_obj, bool a_add_parent = false, bool a_init = true)
    {
        // The item is appended before positioning so _list.Count - 1 is its own index.
        _list.Add(a_obj);

        if (a_add_parent)
        {
			a_obj.transform.parent = _trans_scroll.gameObject.transform;
			// With the default interval (9.6, 0), the third item added this way is placed at local
			// x 19.2.
			a_obj.transform.localPosition = new Vector3(_interval.x * (_list.Count -1), _interval.y*(_list.Count -1), 0);
			
			Common.SetLayer (a_obj, _trans_scroll.gameObject, "List");
        }
      
        // Init() with its default argument resets the selection to item 0 and snaps the tween
        // position to it; with a_init false the caches and icons are not rebuilt until Init is
        // called.
        if (a_init)
        {
            Init();
        }
    }

    /// <summary>
    /// リスト回転
    /// </summary>
    /// <param name = "a_move">
    /// 回転数
    /// </param>
    /// <param name = "a_speed">
    /// 回転速度
    /// </param>
    public void ListMove(int a_move, float a_speed)
    {
        // When looping, adding Count before the modulo keeps small negative steps in range: Count
        // 5, index 0, move -1 gives (0 - 1 + 5) % 5 = 4. Without looping the raw sum is left for
        // the clamps below.
        _list_index = _list_loop ? (_list_index + a_move + _list.Count) % _list.Count : _list_index + a_move;

        // These clamps catch what the modulo can't: a looping step below -Count still goes
        // negative (index 0, move -7, Count 5 gives -2) and is sent to the last item; non-looping
        // overshoots stop at the nearer end.
        if (_list_index < 0)
        {
            _list_index = _list_loop ? _list.Count - 1 : 0;
        }
        else if (_list_index > _list.Count - 1)
        {
            _list_index = _list_loop ? 0 : _list.Count - 1;
        }

        // Move runs even when the index is unchanged, so a zero step still ends in MoveComplete,
        // directly or after a tween.
        Move(_list[_list_index], a_speed);
    }

    public void ListMoveIndex(int a_move_index, float a_speed)
    {
        // Step counts forward and back to the target; both stay 0 when already there, which gives
        // a zero-step ListMove.
        int spin_r = 0;
        int spin_l = 0;

		// 現在と目的地が違っていれば計算
        if (_list_index != a_move_index)
        {
            if (_list_loop)
            {
                // Looping example with Count 5: from 1 to 3, spin_r = 2 and spin_l = 1 + (5 - 3) =
                // 3, so it moves +2; from 3 to 1, spin_r = 1 + (5 - 3) = 3 and spin_l = 2, so it
                // moves -2.
                spin_r = Mathf.Abs(_list_index < a_move_index ? a_move_index - _list_index : a_move_index + (_list.Count - _list_index));
                spin_l = Mathf.Abs(_list_index < a_move_index ? _list_index + (_list.Count - a_move_index) : a_move_index - _list_index);
            }
            else
            {
                if (a_move_index >= _list_index )
                {
                    spin_r = Mathf.Abs(a_move_index - _list_index);
                    // Without looping, 9999 marks the direction away from the target so the
                    // comparison below picks the other side.
                    spin_l = 9999;
                }
                else
                {
                    spin_r = 9999;
                    spin_l = Mathf.Abs(_list_index- a_move_index);
                }
            }

        }

        // Ties go forward.
        if (spin_r <= spin_l)
        {
            ListMove(spin_r, a_speed);
        }
        else
        {
            ListMove(-spin_l, a_speed);
        }
    }

    //-----------------------------------------------.

    public void SetInterfaceActive(bool active)
    {
        for (int i = 0; i < _list_interface.Count; ++i)
        {

            // Hiding affects every cached interface; showing affects only the selected item's, so
            // the others stay as they were, hidden if Move ran before.
            if (!active)
            {
                if (_list_interface[i] != null)
                {
                    _list_interface[i].gameObject.SetActive(active);
                }
            }
            else
            {
                if (i == _list_index)
                {
                    if (_list_interface[i] != null)
                    {
                        _list_interface[i].gameObject.SetActive(active);
                    }
                }

            }

        }
    }

    //-----------------------------------------------.

    public void SetScrollActive(bool active)
    {
        // _scroll_active gates the flick handlers and is the state MoveComplete restores the
        // buttons to.
        _scroll_active = active;
        SetButtonActive(active);    	
    }
    
    //-----------------------------------------------.

    public int GetSelectListIndex()
    {
        return _list_index;
    }

    //-----------------------------------------------.

    public int GetNextListIndex(int index)
    {
        // At the last item a looping list wraps to 0 and a non-looping one returns the same index,
        // which UpdateObject uses to detect the end.
        if (index >= _list.Count - 1)
        {
            return !_list_loop ? index : 0;
        }
        else
        {
            return index + 1;
        }
    }

    //-----------------------------------------------.

    public int GetBackListIndex(int index)
    { 
        // At index 0 this wraps to the last item when looping, otherwise it returns 0 unchanged.
        if (index <= 0)
        {
            return !_list_loop ? index : _list.Count-1;
        }
        else
        {
            return index - 1; 
        }
    
    }

    //-----------------------------------------------.
    
    public GameObject GetSelectList()
    {
        return _list[_list_index]; 
    }

    //-----------------------------------------------.
    
    public GameObject GetSelectNextList()
    {
        return GetNextList(_list_index); 
    }

    //-----------------------------------------------.
    
    public GameObject GetSelectBackList()
    {
        return GetBackList(_list_index); 
    }

    //-----------------------------------------------.
    
    public GameObject GetNextList(int index)
    {
        if (index >= _list.Count - 1)
        {
            // Returns null instead of wrapping at the last item of a non-looping list.
            return !_list_loop ? null : _list[0];
        }
        else
        {
            return _list[index + 1];
        }
    }

    //-----------------------------------------------.
    
    public GameObject GetBackList(int index)
    { 
        if (index <= 0)
        {
            // Returns null instead of wrapping at the first item of a non-looping list.
            return !_list_loop ? null : _list[_list.Count-1];
        }
        else
        {
            return _list[index - 1]; 
        }
    
    }

    public List<GameObject> GetList() 
    { 
        // Returns the live list itself; changes made through it reach the caches and icons only
        // when Init runs again.
        return _list;
    }

    //-----------------------------------------------.
    // ボタン表示
    public void SetButtonActive( bool active )
    {
        if (_button != null)
        {
            // With fewer than two items the buttons are hidden whatever was requested.
            active = _list.Count > 1 ? active : false;
            for (int i = 0; i < _button.Length; ++i)
            {
                if (_button[i] != null)
                {
                    _button[i].gameObject.SetActive(active);
                }
            }

            // ループしない場合、一番端のボタン非表示
            if (active && !_list_loop)
            {
                // At the ends of a non-looping list the button pointing past the end is hidden:
                // button 0 at the first item, button 1 at the last.
                if (_list_index == 0 )
                {
                    // 左
                    if (_button.Length > 0)
                    {
                        if (_button[0] != null )
                        {
                            _button[0].gameObject.SetActive(false);
                        }
                    }
                }

                if (_list_index == _list.Count -1)
                {
                    // 右
                    if (_button.Length > 1)
                    {
                        if (_button[1] != null)
                        {
                            _button[1].gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    // 指定箇所のSelectIconの表示を変更
    public void UpdatePosIcon(int active)
    {
        if (_pos_parent != null)
        {
            for (int i = 0; i < _pos_list.Count; ++i)
            {
                // Exactly the icon whose index equals active is switched on; an out-of-range value
                // switches all of them off.
                _pos_list[i].SetSwitch(i == active);
            }
        }
    }


    // 移動
    public void Move(GameObject obj, float time = 0.5f)
    {
        // With fewer than two items there is nothing to scroll to, and MoveComplete runs at once.
        if (_list.Count > 1)
        {
            // Only x and y are compared, so a difference in z alone does not start a tween.
            if (_trans.GetPos(this.gameObject).x != obj.transform.position.x ||
                _trans.GetPos(this.gameObject).y != obj.transform.position.y)
            {
                // ポーズ
                Pauser.Pause("BannerList", false, false);
                // ボタン非表示
                SetButtonActive(false);
                // インタフェース非表示
                SetInterfaceActive(false);

                // The destination is the item's world position minus _position_base; the tween
                // moves this object, not the item.
                Vector3 pos = obj.transform.position - _position_base;
                _trans.MoveTo(this.gameObject, pos, time, iTween.EaseType.easeOutSine, iTween.LoopType.none);
                // MoveComplete is added to the tween's completion handlers and undoes the pause,
                // hidden buttons and hidden interfaces set above.
                _trans.AddMoveOnCompleteFunction(MoveComplete);
            }
            else
            {
                MoveComplete();
            }
        }
        else
        {
            MoveComplete();
        }
    }

    // 移動完了コールバック
    public void MoveComplete()
    {
        // ポーズ解除
        Pauser.Resume("BannerList");
        // ボタン表示
        SetButtonActive(_scroll_active);
        // インタフェース表示
        SetInterfaceActive(true);

        // カードアイコン
        UpdatePosIcon(_list_index);


        // リスト更新
        Refresh();
    }

    //===============
    /// <summary>
    /// アクション　右
    /// </summary>
    public void FlickRight()
    {
        // Does nothing while scrolling is disabled through SetScrollActive.
        if (!_scroll_active)
        {
            return;
        }

        // Ignoring flicks during a fade, while flicks are switched off, or while a tween runs
        // keeps a second move from starting before MoveComplete.
        if (FadeManager.isFade() || !_flick_flg || _trans.IsMove())
        {
            return;
        }

        // A rightward flick steps back one item; FlickLeft steps forward.
        _dir = -1;
        UpdateObject(GetSelectListIndex());
        ListMove(_dir, _flick_speed);
    }

    /// <summary>
    /// アクション　左
    /// </summary>
    public void FlickLeft()
    {
        if (!_scroll_active)
        {
            return;
        }

        if (FadeManager.isFade() || !_flick_flg || _trans.IsMove())
        {
            return;
        }

        _dir = 1;
        UpdateObject(GetSelectListIndex());
        ListMove(_dir, _flick_speed);
    }

    /// <summary>
    /// アクション　上
    /// </summary>
    public void FlickUp()
    {
        if (!_scroll_active)
        {
            return;
        }

        if (FadeManager.isFade() || !_flick_flg || _trans.IsMove())
        {
            return;
        }
        // Up steps forward like FlickLeft, and FlickDown steps back like FlickRight.
        _dir = 1;
        UpdateObject(GetSelectListIndex());
        ListMove(_dir, _flick_speed);
    }

    /// <summary>
    /// アクション　下
    /// </summary>
    public void FlickDown()
    {
        if (!_scroll_active)
        {
            return;
        }

        if (FadeManager.isFade() || !_flick_flg || _trans.IsMove())
        {
            return;
        }

        _dir = -1;
        UpdateObject(GetSelectListIndex());
        ListMove(_dir, _flick_speed);
    }

    /// <summary>
    /// 自動スクロールスタート(intervalはタイマーの間隔)
    /// </summary>
    public void StartAutoScroll(int a_interval_sec = 10)
    {
        // Uses the timer key "banner", which StopAutoScroll must match; the timer calls
        // UpdateAutoScroll.
        TimeCounter.StartTimer("banner", a_interval_sec, UpdateAutoScroll, false);
    }

    /// <summary>
    ///	自動スクロールストップ
    /// </summary>
    public void StopAutoScroll()
    {
        TimeCounter.StopTimer("banner");
    }

    /// <summary>
    /// バナー自動スクロール
    /// </summary>
    public void UpdateAutoScroll()
    {
        // Reuses FlickLeft, so auto scroll advances one item and obeys the same guards: nothing
        // happens while scrolling is disabled, during a fade, with flicks off, or mid-tween.
        FlickLeft();
    }
}
