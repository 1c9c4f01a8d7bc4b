/*
 * Pages through a list of GameObjects by moving this object's TransUnit2D, and with it this
 * object's Camera, from the selected page to a neighbouring page, then snapping back. Buttons,
 * flicks and mouse drags set _dir and call UpdateObject, which shows only the selected page and at
 * most one neighbour laid out from _position_base. They then call ListMove, which updates
 * _list_index and tweens through Move. MoveComplete restores buttons, interface objects and list
 * cameras, updates the position icons and tab, fires the scroll-end callback, and calls Refresh to
 * zero the scroll position and re-lay the pages. Init must run after pages are added, because it
 * fills the per-page lists that Refresh, SetInterfaceActive and SetListCameraActive index.
 * ScrollControlButton jumps a ScrollControl to a fixed index and marks itself as the disabled
 * member of its button group.
 */
#undef UNITY_EDITOR

//////////////////////////////////////////////////
/**
	@file	ScrollControl.cs.
	@brief	スクロール処理.
	@date	2013/09/02
**/
//////////////////////////////////////////////////
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

//////////////////////////////////////////////////
/**
    @class  ScrollControl
    @brief  スクロールセットのクラスです
*/
//////////////////////////////////////////////////
public class ScrollControl : Flick
{
    /// <summary>
    /// Callback type with no arguments and no result, used for the scroll-end handler.
    /// </summary>
    public delegate void DelegateFunc();

    //////////////////////////
    // private メンバ変数 //
    //////////////////////////

    //=====================================================
    // システム
    //-----------------------------------------------------
    private bool            _drag       = false ;      //!< ドラッグフラグ
    /// <summary>
    /// Index of the selected page in _list. Init and ListMove write it; button visibility,
    /// interface objects, list cameras, position icons and the tab all follow it.
    /// </summary>
    private int             _list_index = 0 ;          //!< リストインデックス

    //=====================================================
    // システム
    //-----------------------------------------------------
    [SerializeField] private ScrollControlListCamera _list_camera     = null;        //!< リスト座標補正
    /// <summary>
    /// Init binds this camera and _list_list_fix to each other once, and that pairing does not
    /// change with the selected page.
    /// </summary>
    [SerializeField] private ScrollControlListCamera _list_camera_fix = null;        //!< リスト座標補正固定
    [SerializeField] private ScrollControlList       _list_list_fix   = null;        //!< リスト固定
    [SerializeField] private TabControl _tab_list                     = null;        //!< リストタブ

	/// <summary>
	/// Step direction: -1 toward the previous page, 1 toward the next, 0 while dragging so
	/// UpdateObject picks a side from the drag offset, and -2 from Refresh so UpdateObject shows
	/// only the selected page.
	/// </summary>
	private int     _dir             = 0 ;      //!< 移動方向
    /// <summary>
    /// Invoked after each completed move and at the end of a timed ScrollIn, but only when
    /// _scroll_end_flg is set.
    /// </summary>
    public  DelegateFunc _scroll_end = null;    //!< スクロールエンドの処理
    /// <summary>
    /// Set by AddActionFunction and cleared by ResetActionFunction; it guards the calls because
    /// _scroll_end starts out null.
    /// </summary>
    private bool _scroll_end_flg     = false;   //!< スクロールエンドの処理フラグ


    //=====================================================
    // トランスフォーム
    //-----------------------------------------------------
    [SerializeField] private TransUnit2D _trans_interface   = null;      //!< インターフェイストランスフォーム
    /// <summary>
    /// Pages added with a_add_parent are parented here, and ScrollIn slides it by the same offset
    /// as the interface.
    /// </summary>
    [SerializeField] private TransUnit2D _trans_scroll      = null;      //!< スクロールトランスフォーム

    //=====================================================
    // 座標まわり
    //-----------------------------------------------------
    [SerializeField] private GameObject _pos_parent = null;      //!< 座標アイコン格納用
    /// <summary>
    /// World point under the pointer at drag start, taken through this object's Camera.
    /// </summary>
    private Vector3 _base_pos  = Vector3.zero;      //!< 移動元
    /// <summary>
    /// Scroll position at drag start; DragRelease compares it with _end_pos to measure the drag,
    /// and UpdateObject uses it to pick a side.
    /// </summary>
    private Vector3 _start_pos = Vector3.zero ; //!< 始点座標
    /// <summary>
    /// Last dragged target, expressed with _position_base added, unlike _trans positions.
    /// </summary>
    private Vector3 _end_pos   = Vector3.zero ; //!< 終点座標

    //=====================================================
    // リスト
    //-----------------------------------------------------
    [SerializeField] private List<GameObject>        _list            = new List<GameObject>();               //!< リスト
             /// <summary>
             /// Per-page ScrollControlInterface found by Init, kept index-aligned with _list;
             /// entries can be null.
             /// </summary>
             private List<ScrollControlInterface> _list_interface  = new List<ScrollControlInterface>() ;  //!< インターフェイスリスト
             /// <summary>
             /// Per-page ScrollControlList, index-aligned with _list; entries stay null when a page
             /// has none or Init skipped list setup.
             /// </summary>
             private List<ScrollControlList>      _list_list       = new List<ScrollControlList>();        //!< リストリスト
    /// <summary>
    /// Per-page camera, used by SetListCameraActive only when no shared _list_camera is set.
    /// </summary>
    public   List<ScrollControlListCamera>       _list_list_camera= new List<ScrollControlListCamera>();        //!< リストリスト
    /// <summary>
    /// When true, next and back indices wrap around the ends; otherwise they stop at the ends.
    /// </summary>
    [SerializeField] private bool                    _list_loop       = true;                                 //!< リストループ

    //=====================================================
    // 座標
    //-----------------------------------------------------
    [SerializeField] private Vector2 _interval = new Vector2(9.6f,0.0f) ;    //!< リスト間隔
             /// <summary>
             /// World point where the selected page is placed; Move subtracts it from page
             /// positions to get _trans targets.
             /// </summary>
             private Vector3 _position_base = new Vector3(0.0f,0.0f,0.0f);   //!< 座標オフセット
    /// <summary>
    /// Page index frozen at DragStart so every Drag frame lays pages out around the same base page.
    /// </summary>
    private int     _select_index   = -1;    //!< 選択インデックス

    //=====================================================
    // スクロール
    //-----------------------------------------------------
             private bool         _scroll_active = true;   //!< スクロール動作状態
    /// <summary>
    /// One indicator per page, created in Init and reused on later calls; entries are never removed
    /// here.
    /// </summary>
    private List<GameObject>      _pos_list      = new List<GameObject>();   //!< 座標アイコン
    /// <summary>
    /// Horizontal spacing between position icons.
    /// </summary>
    [SerializeField] private float  _pos_width     = 0.3f ;                    //!< 座標アイコンの感覚

    //=====================================================
    // ボタン
    //-----------------------------------------------------
    [SerializeField] private ButtonAction[]  _button ;               //!< 左右移動ボタン
    /// <summary>
    /// Tween time for moves started by the left and right buttons.
    /// </summary>
    [SerializeField] private float  _button_speed   = 0.5f ;        //!< ボタン移動時間


    //=====================================================
    // ドラッグ
    //-----------------------------------------------------
    [SerializeField] private bool _drag_flg     = true;     //!< ドラッグフラグ
                     /// <summary>
                     /// Bounding box of page positions from Init: x and y hold the minima and width
                     /// and height hold the maxima, not sizes.
                     /// </summary>
                     private Rect _limit        = new Rect();        //!< リミット値
    /// <summary>
    /// Fraction of the distance between pages a drag must exceed before release moves to another
    /// page.
    /// </summary>
    [SerializeField] private float  _drag_focus_rate= 0.1f ;    //!< ドラッグ時に移動する割合
    /// <summary>
    /// Base tween time after a drag; DragRelease scales it by how far the drag went.
    /// </summary>
    [SerializeField] private float  _drag_focus_speed = 0.5f ;  //!< ドラッグ終了時の移動速度

    //=====================================================
    // フリック
    //-----------------------------------------------------
    [SerializeField] private bool   _flick_flg      = true ;   //!< フリックフラグ
    /// <summary>
    /// Tween time for flick moves.
    /// </summary>
    [SerializeField] private float  _flick_speed    = 0.5f ;   //!< フリック時の移動時間

    //=====================================================
    // トランスフォーム
    //-----------------------------------------------------
    private TransUnit2D _trans ; //!< トランスフォーム


    //////////////////////////
    // public メンバ関数 //
    //////////////////////////
    // ステート ------------
    // GET -=-=-=-=-=-=-=-=-
    // SET -=-=-=-=-=-=-=-=-
    // 計算 -=-=-=-=-=-=-=-=
    // メニュー -----------
    // 初期化処理 ---------
	void Awake()
    {
        // Runs the Flick base setup before this class adds its own.
        base.Awake() ;
        // Makes sure a TransUnit2D exists, because every move and drag goes through _trans.
        _trans = gameObject.GetComponent<TransUnit2D>() ;
        if( _trans == null ){
            gameObject.AddComponent( typeof( TransUnit2D ) ) ;
            _trans = gameObject.GetComponent<TransUnit2D>() ;
        }
        // Seeds _trans with the current transform so later GetPos calls start from where the
        // object already is.
        _trans.SetPos( gameObject );
        _trans.SetScale( gameObject );
        _trans.SetRotate( gameObject );
    }

	// 初期化
	void Start()
    {
        // Wires the buttons the same way RegButton does, for buttons assigned in the inspector.
        if( _button != null ){

            // 左ボタン
            if( _button.Length > 0 ){
                // Clears any decision state left on the button before it gets its action.
                _button[ 0 ].SetDecisionState( ButtonAction.State.NONE ) ;

                // Setting _dir before UpdateObject activates the previous page at -_interval, so
                // the view has something to move onto before ListMove steps back by one.
                _button[ 0 ].SetActionFunction( ()=>{
                    _dir = -1 ;
                    UpdateObject( GetSelectListIndex() ) ;
				    ListMove( _dir , _button_speed ) ;
                } );

                // Assigns a default sound effect name only when the button has none.
                if( _button[ 0 ].GetPlaySe() == string.Empty ){
                    _button[ 0 ].SetPlaySe("se_0001");
                }
            }

            // 右ボタン
            if( _button.Length > 1 ){
                _button[ 1 ].SetDecisionState( ButtonAction.State.NONE ) ;

                _button[ 1 ].SetActionFunction( ()=>{
                    _dir = 1 ;
                    UpdateObject( GetSelectListIndex() ) ;
				    ListMove( _dir , _button_speed ) ;
                } );

                if( _button[ 1 ].GetPlaySe() == string.Empty ){
                    _button[ 1 ].SetPlaySe("se_0001");
                }
            }
        }
	}

    // 更新
    void LateUpdate () {
        // Copies _trans into the transform only while a tween or drag runs; at rest the transform
        // is changed directly by Refresh and Move.
        if( _trans.IsMove() || _drag ){
            gameObject.transform.position = _trans.GetPos( gameObject );
        }
    }

    // スクロールStart
    public void ScrollIn( float time = 0 ){

        // A zero or negative time restores buttons, interface objects and cameras at once, with no
        // slide-in.
        if( time <= 0 ){

            // ボタン表示状態切り替え
            SetButtonActive( _scroll_active );
            SetInterfaceActive( true );
            SetListCameraActive( true );

        }else{

            // ボタン表示状態切り替え
            SetButtonActive( false );
            // Hides the UI during the slide-in; the completion callback below restores it.
            SetInterfaceActive( false );
            SetListCameraActive( false );

            // ポーズ開始
            Pauser.Pause( "ScrollInterface" , true , false ) ;

            // インターフェイス移動
            _trans_interface.MoveOffsetFrom(_trans_interface.gameObject, new Vector2(12.0f, 0f), time, iTween.EaseType.easeOutSine, iTween.LoopType.none, -1);
            // When the interface tween ends, this resumes the "ScrollInterface" pause group,
            // restores the UI and fires the scroll-end callback.
            _trans_interface.AddMoveOffsetOnCompleteFunction(()=>{

                // ポーズ終了
                Pauser.Resume( "ScrollInterface" ) ;

                // ボタン表示状態切り替え
                SetButtonActive( _scroll_active );
                SetInterfaceActive( true );
                SetListCameraActive( true );
                if( _scroll_end_flg ){
                    _scroll_end();
                }
            });

            // スクロールエフェクト移動
            if(_trans_scroll != null)
            {
                // Slides the scroll effect by the same offset and time; its completion resumes the
                // "ScrollList" pause group.
                _trans_scroll.MoveOffsetFrom(_trans_scroll.gameObject, new Vector2(12.0f, 0f), time, iTween.EaseType.easeOutSine, iTween.LoopType.none, -1);
                _trans_scroll.AddMoveOffsetOnCompleteFunction(()=>{

                    // ポーズ終了
                    Pauser.Resume( "ScrollList" ) ;
                });
            }


        }

        // 各ページ更新
        Refresh();
    }

    // スクロールPause
    public void ScrollPause(){
        // Pauses the "Scroll" group; ScrollResume resumes it.
        Pauser.Pause( "Scroll" , true , false ) ;
    }

    // スクロールResume
    public void ScrollResume(){
        Pauser.Resume( "Scroll" ) ;
    }

    // 設置関数
    public virtual void SetActionFunction( DelegateFunc func ){
        // Replaces every registered scroll-end callback with this single one.
        ResetActionFunction() ;
        AddActionFunction( func ) ;
    }

    // 追加関数
    public virtual void AddActionFunction( DelegateFunc func ){
        // Delegate += combines callbacks, so each one added runs in the order it was added.
        _scroll_end += func ;
        _scroll_end_flg = true ;
    }

    // 削除関数
    public virtual void ResetActionFunction(){
        // An empty lambda rather than null keeps += and invocation working after a reset.
        _scroll_end = ()=>{};
        _scroll_end_flg = false ;
    }

    // 初期化
    public void Init( int _init = 0 , bool a_list_init = true ){
        // _init is not range-checked: _list must be non-empty and _init below _list.Count, or the
        // SetPos call below throws.
        _list_index = _init ;

		// 限界値の計算
        for( int i = 0 ; i < _list.Count  ; i++ ){
            // The first page seeds all four limits. For pages at x 0, 9.6 and 19.2, _limit.x ends
            // at 0 and _limit.width at 19.2.
            if( i == 0 || _limit.x > _list[ i ].transform.position.x ){
                    _limit.x = _list[ i ].transform.position.x ;
            }
            if( i == 0 || _limit.width < _list[ i ].transform.position.x ){
                    _limit.width = _list[ i ].transform.position.x ;
            }
            if( i == 0 || _limit.y > _list[ i ].transform.position.y ){
                    _limit.y = _list[ i ].transform.position.y ;
            }
            if( i == 0 || _limit.height < _list[ i ].transform.position.y ){
                    _limit.height = _list[ i ].transform.position.y ;
            }
        }

        // Snaps the scroll position to the selected page's position.
        _trans.SetPos( _list[ _list_index ] );

        // Position icons are built only when there are two or more pages.
        if( _pos_parent != null && _list.Count > 1 ){
            for( int i = 0 ; i < _list.Count ; i++ ){
                if( _pos_list.Count <= i ){
                    // リスト追加
                    _pos_list.Add( new GameObject( "PosIcon" ) );
                    _pos_list[ i ].AddComponent<SpriteRenderer>();
                }
                _pos_list[ i ].transform.parent         = _pos_parent.transform ;
                // Centres the icon row on the parent: with 3 pages and _pos_width 0.3, the icons
                // sit at x -0.3, 0 and 0.3.
                _pos_list[ i ].transform.localPosition  = new Vector3( -( _pos_width / 2.0f ) * ( _list.Count - 1 ) + _pos_width * i , 0f , 0f ) ;
                _pos_list[ i ].layer                    = _pos_parent.layer;
                _pos_list[ i ].GetComponent<Renderer>().sortingLayerName = "middle";
                _pos_list[ i ].GetComponent<Renderer>().sortingOrder = 0;
                (_pos_list[ i ].GetComponent<Renderer>() as SpriteRenderer).sprite = SpriteManager.SetSprite( "Texture/Parts/maru" , 0 );
            }
        }

        // Highlights the icon of the starting page.
        UpdatePosIcon( _list_index );

		// リストの読み込み
        for( int i = 0 ; i < _list.Count  ; i++ ){
            // Grows the list only as needed, so repeated Init calls reuse existing slots and stay
            // index-aligned with _list.
            if( _list_interface.Count <= i ){
                // リスト追加
                _list_interface.Add(null);
            }
            _list_interface[ i ] = _list[ i ].GetComponentInChildren<ScrollControlInterface>();
        }

        // リストの読み込み
        for( int i = 0 ; i < _list.Count  ; i++ ){
            // Both per-page lists grow together so they share _list's indices.
            if( _list_list.Count <= i ){
                _list_list.Add(null);
                _list_list_camera.Add(null);
            }

            // リスト初期化をしていない場合は処理しない
            if( a_list_init == false ){
                continue;
            }

            _list_list[ i ] = _list[ i ].GetComponentInChildren<ScrollControlList>();
            _list_list_camera[ i ] = _list[ i ].GetComponentInChildren<ScrollControlListCamera>();

            if( _list_list[ i ] != null ){

                // カメラセットを設置する
                if( _list_camera != null  ){
                    // A shared list camera, when set, is attached to every page's list.
                    _list_list[ i ].SetCamera( _list_camera );
                }

                // カメラセットをリセットする
                if( _list_list[ i ].GetScrollVertical() == true )   { _list_list[ i ].ResetDefaultPosY(); }
                if( _list_list[ i ].GetScrollHorizontal() == true ) { _list_list[ i ].ResetDefaultPosX(); }
            }
        }

        // カメラ補正固定リストが設置されている場合
        if( _list_camera_fix != null && _list_list_fix != null ){
            // Binds the fixed list and its camera to each other, independent of the selected page.
            _list_camera_fix.SetTarget( _list_list_fix ) ;
            _list_list_fix.SetCamera( _list_camera_fix ) ;

            // カメラセットをリセットする
            if( _list_list_fix.GetScrollVertical() == true )   { _list_list_fix.ResetDefaultPosY(); }
            if( _list_list_fix.GetScrollHorizontal() == true ) { _list_list_fix.ResetDefaultPosX(); }
        }
    }

    // 座標指定
    public void SetBasePosition( Vector3 pos ){
        // Affects only later layouts and moves; nothing is moved now.
        _position_base = pos ;
    }

    // リスト更新
    public void UpdateObject( int base_index ){
        // Pages to show: the base page first, then at most one neighbour on the side given by
        // _dir.
        List<GameObject> list_array = new List<GameObject>();

        int     num     = base_index ;

        list_array.Add( _list[ num ] );

        // 方向の判定
        if( _dir == 0 && ( _position_base + (_start_pos-_end_pos) ).x < 0 ){
            _dir = 1;

        }else if( _dir == 0 && ( _position_base + (_start_pos-_end_pos) ).x > 0 ){
            _dir = -1;
        }

        // 右方向の場合
        if( _dir == 1 ){
            // The trailing break limits this loop to one neighbour. The guards stop it at a
            // non-looping end and keep it from adding the base page twice.
            while( GetNextListIndex( num ) != num ){
                num = GetNextListIndex( num );
                if( base_index == num ){
                    break;
                }
                list_array.Add( _list[ num ] );
                break;
            };

        // 左方向の場合
        }else if( _dir == -1 ){
            while( GetBackListIndex( num ) != num ){
                num = GetBackListIndex( num );
                if( base_index == num ){
                    break;
                }
                list_array.Add( _list[ num ] );
                break;
            };
        }

        // 全て非有効にする
        foreach( GameObject obj in _list ) {
            // Deactivates every page first, so only the pages collected above remain active.
            obj.SetActive( false ) ;
        }

        // リスト配列を有効にしてインターフェイスの種類をインスタンス化する
        for( int i = 0 ; i < list_array.Count ; i++ ){
            list_array[ i ].SetActive( true );
            // The base page (i 0) sits at _position_base and the neighbour one _interval away on
            // the _dir side. With _interval (9.6, 0) and _dir -1, the neighbour lands 9.6 to the
            // left.
            list_array[ i ].transform.position = _position_base + new Vector3( _interval.x * ( i * _dir ) , _interval.y * ( i * _dir ) , list_array[ i ].transform.position.z ) ;
        }
    }

    // リスト更新
    public void Refresh(){
        // Zeroes the scroll position and applies it to the transform right away, since LateUpdate
        // copies it only during a move or drag.
        _trans.SetPos( Vector2.zero );
        gameObject.transform.position = _trans.GetPos( gameObject );
        // With _dir -2, UpdateObject takes neither branch and places only the selected page, at
        // _position_base.
        _dir = -2 ;
        UpdateObject( GetSelectListIndex() ) ;

        // カメラの補正位置をリセットする
        for( int i = 0 ; i < _list.Count  ; i++ ){
            // Reads _list_list by _list's indices, so Init must already have grown it to
            // _list.Count. These resets cover the axes a list does not scroll on, plus Z.
            if( _list_list[ i ] != null ){
                if( _list_list[ i ].GetScrollVertical() == true ){
                    _list_list[ i ].ResetDefaultPosX() ;
                    _list_list[ i ].ResetDefaultPosZ() ;

                }
                if( _list_list[ i ].GetScrollHorizontal() == true ){
                    _list_list[ i ].ResetDefaultPosY() ;
                    _list_list[ i ].ResetDefaultPosZ() ;

                }
            }
        }

        // 補正固定リストのカメラの補正位置をリセットする
        if( _list_list_fix != null ){
            // The fixed list gets the same cross-axis and Z reset.
            if( _list_list_fix.GetScrollVertical() == true ){
                _list_list_fix.ResetDefaultPosX() ;
                _list_list_fix.ResetDefaultPosZ() ;

            }
            if( _list_list_fix.GetScrollHorizontal() == true ){
                _list_list_fix.ResetDefaultPosY() ;
                _list_list_fix.ResetDefaultPosZ() ;

            }
        }
    }


    //リスト追加
    public void Add( GameObject a_obj , bool a_add_parent = false , bool a_init = true ){
        // With a_init, Init runs with defaults, which resets the selection to page 0 and rebuilds
        // limits and icons.
        _list.Add( a_obj );

        // 子設定
        if( a_add_parent == true ){
            // Parents the page under the scroll transform and assigns it a layer through
            // Common.SetLayer.
            a_obj.transform.parent = _trans_scroll.gameObject.transform ;
            Common.SetLayer( a_obj , _trans_scroll.gameObject , "List") ;
        }

        // 初期化
        if( a_init == true ){
            Init();
        }
    }

    //リスト追加
    public void AddWithPosition( GameObject a_obj , bool a_add_parent = false , bool a_init = true , bool a_list_init = true ){
        // Same as Add, but also places the page at the next slot along _interval.
        _list.Add( a_obj );

        // 子設定
        if( a_add_parent == true ){
            a_obj.transform.parent = _trans_scroll.gameObject.transform ;
            // The new page goes at _interval times its index; with _interval (9.6, 0), the third
            // page lands at local (19.2, 0, 0).
            a_obj.transform.localPosition = new Vector3( _interval.x * ( _list.Count - 1 ) , _interval.y * ( _list.Count - 1 ) , 0 ) ;
            Common.SetLayer( a_obj , _trans_scroll.gameObject , "List") ;
        }

        // 初期化
        if( a_init == true ){
            // Passes a_list_init through so callers can skip per-page list and camera setup.
            Init( 0 , a_list_init );
        }
    }

    //リスト追加
    public void ResetList(){
        // Replaces only the page list; the per-page lists and position icons are left as they are.
        _list = new List<GameObject>() ;
    }

    // リストの移動
    public void ListMove( int a_move , float a_speed ){
        // Adding Count before the modulo lets negative steps wrap. With 4 pages, index 0 and
        // a_move -1 gives 3 % 4 = 3; index 3 and +1 gives 8 % 4 = 0. An empty list makes the
        // modulo divide by zero.
        _list_index += a_move + _list.Count;
        _list_index %= _list.Count;

        if( _list_index < 0 ){
            _list_index = _list_loop ? _list.Count - 1 : 0 ;

        }else if( _list_index > _list.Count - 1 ){
            _list_index = _list_loop ? 0 : _list.Count - 1 ;

        }
        // Moves toward the page now selected; a step of 0 re-centres the current page.
        Move( _list[ _list_index ] , a_speed );
    }

    // 指定リストへ移動
    public void ListMoveIndex( int a_move_index , float a_speed = 0 ){
        // Works out the step count in each direction and takes the shorter one.
        int     move_right  = 0;
        int     move_left   = 0;
        if( _list_index != a_move_index ){
            if( _list_loop == true ){
                // With looping and 5 pages, from 1 to 4: right 3 and left 1 + (5 - 4) = 2, so it
                // steps -2. From 4 to 1: right 2 and left 3, so it steps +2.
                move_right  = Mathf.Abs( (_list_index < a_move_index) ? a_move_index - _list_index : a_move_index + ( _list.Count - _list_index ) ) ;
                move_left   = Mathf.Abs( (_list_index < a_move_index) ? _list_index + ( _list.Count - a_move_index ) : a_move_index - _list_index ) ;
            }else{
                // Without looping, 9999 rules out the direction that would cross an end.
                if( a_move_index >= _list_index ){
                    move_right  = Mathf.Abs( a_move_index - _list_index );
                    move_left   = 9999 ;
                }else{
                    move_right  = 9999 ;
                    move_left   = Mathf.Abs( _list_index - a_move_index );
                }
            }
        }

        // Ties, including a_move_index already selected (both 0), go right; ListMove(0) then
        // re-centres the current page.
        if( move_right <= move_left ){
            ListMove( move_right , a_speed );
        }else{
            ListMove( -move_left , a_speed );
        }
    }

    //リスト下部制御
    public void SetInterfaceActive( bool active ){

        // 一旦全てをリフレッシュさせる
        if( active == false ){
            // Hiding applies to every page's interface object.
            for( int i = 0 ; i < _list_interface.Count ; i++ ){
                if( _list_interface[ i ] != null ) { _list_interface[ i ].gameObject.SetActive( active ); }
            }
        }else{
            // Showing applies only to the selected page's interface object; the others keep
            // whatever state they had.
            for( int i = 0 ; i < _list_interface.Count ; i++ ){
                // 現在タブのみ切替
                if( i == _list_index && _list_interface[ i ] != null) { _list_interface[ i ].gameObject.SetActive( active ); }
            }
        }
    }

    //リストカメラ設置
    public void SetListCamera( ScrollControlListCamera a_list_camera ){
        _list_camera = a_list_camera;
    }

    //リスト座標カメラ制御
    public void SetListCameraActive( bool active ){
		// When disabled, the shared camera loses its target and its focus is suspended while pages
		// move.
		if( active == false ){ 
            if( _list_camera != null ){
                _list_camera.SetTarget( null );
                _list_camera.ScrollStart();
                _list_camera.SuspendFocus(); 
            }
        }else{
            if( _list_camera != null ){
                // This loop only finds _list_index; the shared camera is re-targeted to that
                // page's list.
                for( int i = 0 ; i < _list_list.Count ; i++ ){
                    if( i == _list_index ){
                        if( _list_list[ i ] != null ){ _list_camera.SetTarget( _list_list[ i ] ); }
                        _list_camera.ScrollEnd();
                        _list_camera.ResumeFocus(); 
                    }
                }
            }else{
                // Without a shared camera, the selected page's list is bound to its own camera.
                if( _list_list_camera[ _list_index ] != null ){
                    _list_list[ _list_index ].SetCamera( _list_list_camera[ _list_index ] );
                }
            }
        }
    }

    //リスト下部制御
    public void SetScrollActive( bool active ){
        // Stored so later button restores respect it; flicks and drags are ignored while it is
        // false.
        _scroll_active = active ;
        SetButtonActive( active ) ;
    }

    // リストの現在インデックスの取得
    public int GetSelectListIndex() {
        return _list_index;
    }

    // リストの次のインデックスの取得
    public int GetNextListIndex( int index ) {
        // With 3 pages, next of 2 is 0 when looping and stays 2 otherwise.
        return ( index >= _list.Count - 1 ) ? ( _list_loop ? 0 : index ) : index + 1;
    }

    // リストの前のインデックスの取得
    public int GetBackListIndex( int index ) {
        // With 3 pages, back of 0 is 2 when looping and stays 0 otherwise.
        return ( index <= 0 ) ? ( _list_loop ? _list.Count - 1 : index ) : index - 1;
    }

    // リストの現在の取得
    public GameObject GetSelectList() {
        return _list[ _list_index ] ;
    }
    // リストの次の取得
    public GameObject GetSelectNextList() {
        return GetNextList( _list_index ) ;
    }
    // リストの前の取得
    public GameObject GetSelectBackList() {
        return GetBackList( _list_index ) ;
    }
    // リストの任意の次の取得
    public GameObject GetNextList( int index ) {
        // Returns null past the last page when not looping; DragRelease uses that to tell whether
        // a neighbour exists.
        return ( index >= _list.Count - 1 ) ? ( _list_loop ? _list[ 0 ] : null ) : _list[ index + 1 ] ;
    }
    // リストの任意の前の取得
    public GameObject GetBackList( int index ) {
        return ( index <= 0 ) ? ( _list_loop ? _list[ _list.Count - 1 ] : null ) : _list[ index - 1 ] ;
    }

    // リストの取得
    public List<GameObject> GetList(){
        // Returns the live list, so callers' changes show up here without Init running again.
        return _list ;
    }

    // カメラリスト取得
    public ScrollControlListCamera GetScrollListCamera(){
        return _list_camera ;
    }

    // カメラ補正固定リスト取得
    public ScrollControlListCamera GetScrollListCameraFix(){
        return _list_camera_fix ;
    }

    // ボタンの登録
    public void RegButton( ButtonAction[] a_button_list = null){
        // Replaces the button array and wires it like Start does; null leaves no buttons.
        _button = a_button_list;
        if( _button != null ){

            // 左ボタン
            if( _button.Length > 0 ){
                _button[ 0 ].SetDecisionState( ButtonAction.State.NONE ) ;

                _button[ 0 ].SetActionFunction( ()=>{
                    _dir = -1 ;
                    UpdateObject( GetSelectListIndex() ) ;
				    ListMove( _dir , _button_speed ) ;
                } );

                if( _button[ 0 ].GetPlaySe() == string.Empty ){
                    _button[ 0 ].SetPlaySe("se_0001");
                }
            }

            // 右ボタン
            if( _button.Length > 1 ){
                _button[ 1 ].SetDecisionState( ButtonAction.State.NONE ) ;

                _button[ 1 ].SetActionFunction( ()=>{
                    _dir = 1 ;
                    UpdateObject( GetSelectListIndex() ) ;
				    ListMove( _dir , _button_speed ) ;
                } );

                if( _button[ 1 ].GetPlaySe() == string.Empty ){
                    _button[ 1 ].SetPlaySe("se_0001");
                }
            }
        }
    }

    // ボタンの表示状態設定
    public void SetButtonActive( bool active ) {
        if( _button != null ){

            // With zero or one page, the buttons are always hidden.
            active = ( _list.Count <= 1 ) ? false : active ; 

            for( int i = 0 ; i < _button.Length ; i++ ){
                if( _button[ i ] != null ){
                    _button[ i ].gameObject.SetActive( active );
                }
            }
            // Without looping, hides the left button on the first page and the right button on the
            // last.
            if( active == true && _list_loop == false ){
                if( _list_index == 0 && _button.Length > 0 && _button[ 0 ] != null ){
                    _button[ 0 ].gameObject.SetActive( false );
                }
                if( _list_index == _list.Count - 1 && _button.Length > 1 && _button[ 1 ] != null ){
                    _button[ 1 ].gameObject.SetActive( false );
                }
            }
        }
    }

    // 位置アイコンの更新
    public void UpdatePosIcon( int active ){
        // Sprite frame 1 marks the icon at index active and frame 0 marks the rest.
        if( _pos_parent != null ){
            for( int i = 0 ; i < _pos_list.Count ; i++ ){
                (_pos_list[ i ].GetComponent<Renderer>() as SpriteRenderer).sprite = SpriteManager.SetSprite( Resource.GetPath( Resource.Type.Parts , Resource.Kind.None ) + "maru" , ( i == active ) ? 1 : 0 );
            }
        }
    }



    // 移動
    public void Move( GameObject obj , float time = 0.5f ){

        // 1個以下の物は移動しない
        if( ( _list.Count > 1 ) && ( _trans.GetPos( gameObject ).x != obj.transform.position.x || _trans.GetPos( gameObject ).y != obj.transform.position.y ) ){

            // ポーズ開始
            Pauser.Pause( "ScrollList" , false , false ) ;

            // ボタン表示状態切り替え
            SetButtonActive( false );
            // The buttons, interface objects and shared camera stay off until MoveComplete
            // restores them.
            SetInterfaceActive( false );
            SetListCameraActive( false );
            // Converts the page's world position into _trans's frame, which Refresh zeroes while
            // the selected page sits at _position_base. A neighbour at 9.6 with base 0 gives a
            // target x of 9.6.
            Vector3 obj_pos = ( obj.transform.position - _position_base );
            // A zero or negative time jumps and completes synchronously, inside this call.
            if(time <= 0.0f)
            {
                _trans.SetPos(obj_pos.x, obj_pos.y);
                MoveComplete();
            }
            else
            {
                // Tweens this object, and with it its Camera, onto the page; MoveComplete runs
                // when the tween ends.
                _trans.MoveTo( gameObject , obj_pos , time , iTween.EaseType.easeOutSine , iTween.LoopType.none ) ;
                _trans.AddMoveOnCompleteFunction( MoveComplete ) ;
            }

        }else{
            // Taken with one page or none, or when already at the target. No pause is started
            // here, but MoveComplete still resumes the pause group and re-attaches the camera.
            SetListCameraActive( false );
            MoveComplete() ;
        }
    }

    // 移動終了関数
    public void MoveComplete(){

        // ポーズ終了
        Pauser.Resume( "ScrollList" ) ;

        // ボタン表示状態切り替え
        SetButtonActive( _scroll_active );
        // Only the selected page's interface object comes back.
        SetInterfaceActive( true );
        SetListCameraActive( true );
        // Icons, tab and callback all read _list_index, which ListMove set before calling Move.
        UpdatePosIcon( _list_index );

        if(_tab_list != null)
        {
            _tab_list.ChangeTab(_list_index);
        }

        // スクロール終了時のみの処理
        if( _scroll_end_flg ){
            // The scroll-end callback runs before Refresh, so it sees the page still offset from
            // _position_base.
            _scroll_end();
        }

        // 各ページ更新
        Refresh();
    }

    // フリック処理
    public void FlickRight(){

        // スクロールが有効出ない場合は処理しない
        if( _scroll_active == false ){ return ; }

        // 画面遷移中は処理しない
        if( FadeManager.isFade() ){ 
          	return; 
    	}

        // フリック動作が無効の場合は処理しない
        if( _flick_flg == false ){ 
            return ; 
        }

        // 移動中は処理しない
        if( _trans.IsMove() ){
            return;
        }
        // Each flick is ignored while scrolling is off, a fade runs, flicks are disabled or a move
        // is in progress. A right flick steps back to the previous page.
        _dir = -1 ;
        UpdateObject( GetSelectListIndex() ) ;
		ListMove( _dir , _flick_speed ) ;
    }

    // フリック処理
    public void FlickLeft(){

        // スクロールが有効出ない場合は処理しない
        if( _scroll_active == false ){ return ; }

        // 画面遷移中は処理しない
        if( FadeManager.isFade() ){ 
          	return; 
    	}

        // フリック動作が無効の場合は処理しない
        if( _flick_flg == false ){ 
            return ; 
        }

        // 移動中は処理しない
        if( _trans.IsMove() ){
            return;
        }
        // A left flick steps forward to the next page.
        _dir = 1 ;
        UpdateObject( GetSelectListIndex() ) ;
		ListMove( _dir , _flick_speed ) ;
    }

    // フリック処理
    public void FlickUp(){
        // スクロールが有効出ない場合は処理しない
        if( _scroll_active == false ){ return ; }

        // 画面遷移中は処理しない
        if( FadeManager.isFade() ){ 
          	return; 
    	}

        // フリック動作が無効の場合は処理しない
        if( _flick_flg == false ){ 
            return ; 
        }

        // 移動中は処理しない
        if( _trans.IsMove() ){
            return;
        }
        // An upward flick steps forward, like a left flick.
        _dir = 1 ;
        UpdateObject( GetSelectListIndex() ) ;
        ListMove( _dir , _flick_speed ) ;
    }

    // フリック処理
    public void FlickDown(){
        // スクロールが有効出ない場合は処理しない
        if( _scroll_active == false ){ return ; }

        // 画面遷移中は処理しない
        if( FadeManager.isFade() ){ 
          	return; 
    	}

        // フリック動作が無効の場合は処理しない
        if( _flick_flg == false ){ 
            return ; 
        }

        // 移動中は処理しない
        if( _trans.IsMove() ){
            return;
        }
        // A downward flick steps back, like a right flick.
        _dir = -1 ;
        UpdateObject( GetSelectListIndex() ) ;
        ListMove( _dir , _flick_speed ) ;
    }

    /////////////////////////////////////////////////
	/** 
        @brief      ドラッグ開始判定
    */
	/////////////////////////////////////////////////
    public override void OnMouseDown (){
        // The base handler runs first, then the drag state is captured.
        base.OnMouseDown() ;

        DragStart();
    }

    /////////////////////////////////////////////////
	/** 
        @brief      ドラッグ終了判定
    */
	/////////////////////////////////////////////////
    public override void OnMouseUp(){
        base.OnMouseUp() ;

        // The base handler runs first so IsFlick can be checked in DragRelease.
        DragRelease();
    }

    public void OnMouseExit(){
    }

    public void OnMouseEnter(){
    }

    public void OnMouseOver(){
    }

    /////////////////////////////////////////////////
	/** 
        @brief      ドラッグ中判定
    */
	/////////////////////////////////////////////////
    public void OnMouseDrag(){
        // Called each frame while the mouse stays held.
        Drag() ;
    }

    /////////////////////////////////////////////////
	/** 
        @brief      ドラッグ前計算
    */
	/////////////////////////////////////////////////
    public void DragStart(){
        // スクロールが有効出ない場合は処理しない
        if( _scroll_active == false ){ return ; }

        // リストのドラッグ処理が無効の場合は処理しない
        if( _drag_flg == false ){ 
            return ; 
        }

        // 移動中は処理しない
        if( _trans.IsMove() ){
            return;
        }

        // 一覧が1個以下は処理しない
        if( _list.Count <= 1 ){
            return;
        }
        // Requires a Camera on this object; the pointer's world point is the reference for the
        // drag.
        _base_pos   = this.GetComponent<Camera>().ScreenToWorldPoint( Input.mousePosition )  ;
        _start_pos  = _trans.GetPos( gameObject ) ;    // 始点座標
        // Setting this makes LateUpdate copy _trans into the transform while dragging.
        _drag       = true ;
        // Freezes the base page so Drag lays out around it even though UpdateObject may change
        // _dir.
        _select_index = GetSelectListIndex();

        // ボタン表示状態切り替え
        SetButtonActive( false );
        // The UI stays hidden until MoveComplete restores it after release.
        SetInterfaceActive( false );
        SetListCameraActive( false );

        // 各ページ更新
        Refresh();
    }

    /////////////////////////////////////////////////
	/** 
        @brief      ドラッグ計算
    */
	/////////////////////////////////////////////////
    public void Drag(){
        // スクロールが有効出ない場合は処理しない
        if( _scroll_active == false ){ return ; }

        // リストのドラッグ処理が無効の場合は処理しない
        if( _drag_flg == false ){ 
            return ; 
        }

        if( _drag ){
            // Target equals base plus the current scroll position plus the pointer's world
            // movement reversed. With the pointer at world x 5 at start and 3 now, and _trans at
            // 0, end x is base x + 2, so the view moves against the pointer.
            _end_pos = _position_base + _trans.GetPos( gameObject ) + ( _base_pos - this.GetComponent<Camera>().ScreenToWorldPoint( Input.mousePosition ) ) ;     // 終点座標

            // Clamping applies only on an axis with no page spacing, keeping the cross axis inside
            // the page bounds from Init.
            if( _interval.x == 0.0f ){
                 _end_pos.x = ( _end_pos.x < _limit.x ) ? _limit.x : ( _end_pos.x > _limit.width ) ? _limit.width : _end_pos.x ;  // X軸
            }
            if( _interval.y == 0.0f ){
                 _end_pos.y = ( _end_pos.y < _limit.y ) ? _limit.y : ( _end_pos.y > _limit.height ) ? _limit.height : _end_pos.y ;  // Y軸
            }

            // Removes _position_base again so _trans stays in its own frame.
            _trans.SetPos( (Vector2)( _end_pos - _position_base ) ) ;

            // Direction 0 makes UpdateObject pick the neighbour from the current drag offset.
            _dir = 0 ;
            UpdateObject( _select_index ) ;
        }
    }

    /////////////////////////////////////////////////
	/** 
        @brief      ドラッグ終了計算
    */
	/////////////////////////////////////////////////
    public void DragRelease() {
        // スクロールが有効出ない場合は処理しない
        if( _scroll_active == false ){ return ; }

        // リストのドラッグ処理が無効の場合は処理しない
        if( _drag_flg == false ){ 
            return ; 
        }

        // ドラッグ状態でない場合は処理しない
        if( _drag == false ){ 
            return ; 
        }
        // Cleared before the flick check, so the drag ends even when the release is left to flick
        // handling.
        _drag = false;

        // フリック処理が有効かつ現在フリック中は処理しない
        if( _flick_flg && IsFlick() ){
            return ;
        }

        if( _drag_flg ){
            // Negative x means the drag moved toward the next page along x; positive y means
            // toward the next page along y.
            Vector3     move_pos    = _start_pos - _end_pos ;   // 移動量

            // 移動分の計算
            int     move_num    = 0;            // 移動記入位置
            float   move_speed  = _drag_focus_speed;   // 移動速度

            // Only the first matching case applies: next along x, next along y, back along x, then
            // back along y. A missing neighbour (null at a non-looping end) skips that case.
            if( _interval.x != 0.0f && move_pos.x < 0 && GetSelectNextList() != null ){

                // Drag distance as a fraction of the page spacing. With a spacing of 9.6 and a
                // drag of 3, the rate is 0.3125; that beats 0.1, so move_num is 1 times _dir and
                // the speed is 0.5 * 0.6875 = 0.34375.
                float     drag_rate   = Mathf.Abs( move_pos.x ) / Mathf.Abs( GetSelectNextList().transform.position.x - GetSelectList().transform.position.x ) ; // ドラッグ率

                // 現在位置から一定割合以上ドラッグされている場合は次のリストを表示する
                if( drag_rate > _drag_focus_rate ){
                    move_num =   Mathf.CeilToInt( drag_rate ) * _dir ;  // 移動記入位置
                    // The remaining-distance factor (1 - rate) shortens the time for longer drags;
                    // the whole-page term adds time per full page dragged.
                    move_speed = _drag_focus_speed * ( 1.0f - drag_rate ) + _drag_focus_speed * Mathf.FloorToInt( drag_rate ) ; // 移動速度
                }else{
                    // Below the threshold, move_num stays 0, so the view eases back to the current
                    // page over a time proportional to the drag.
                    move_speed = _drag_focus_speed * drag_rate ; // 移動速度
                }

            }else if( _interval.y != 0.0f && move_pos.y > 0 && GetSelectNextList() != null  ){

                float     drag_rate   = Mathf.Abs( move_pos.y ) / Mathf.Abs( GetSelectNextList().transform.position.y - GetSelectList().transform.position.y ) ; // ドラッグ率

                // 現在位置から一定割合以上ドラッグされている場合は次のリストを表示する
                if( drag_rate > _drag_focus_rate ){
                    move_num =   Mathf.CeilToInt( drag_rate ) * _dir ;  // 移動記入位置
                    move_speed = _drag_focus_speed * ( 1.0f - drag_rate ) + _drag_focus_speed * Mathf.FloorToInt( drag_rate ) ; // 移動速度
                }else{
                    move_speed = _drag_focus_speed * drag_rate ; // 移動速度
                }

            }else if( _interval.x != 0.0f && move_pos.x > 0 && GetSelectBackList() != null ){

                float     drag_rate   = Mathf.Abs( move_pos.x ) / Mathf.Abs( GetSelectBackList().transform.position.x - GetSelectList().transform.position.x ) ; // ドラッグ率

                // 現在位置から一定割合以上ドラッグされている場合は次のリストを表示する
                if( drag_rate > _drag_focus_rate ){
                    move_num =   Mathf.CeilToInt( drag_rate ) * _dir ;  // 移動記入位置
                    move_speed = _drag_focus_speed * ( 1.0f - drag_rate ) + _drag_focus_speed * Mathf.FloorToInt( drag_rate ) ; // 移動速度
                }else{
                    move_speed = _drag_focus_speed * drag_rate ; // 移動速度
                }

            }else if( _interval.y != 0.0f && move_pos.y < 0 && GetSelectBackList() != null ){

                float     drag_rate   = Mathf.Abs( move_pos.y ) / Mathf.Abs( GetSelectBackList().transform.position.y - GetSelectList().transform.position.y ) ; // ドラッグ率

                // 現在位置から一定割合以上ドラッグされている場合は次のリストを表示する
                if( drag_rate > _drag_focus_rate ){
                    move_num =   Mathf.CeilToInt( drag_rate ) * _dir ;  // 移動記入位置
                    move_speed = _drag_focus_speed * ( 1.0f - drag_rate ) + _drag_focus_speed * Mathf.FloorToInt( drag_rate ) ; // 移動速度
                }else{
                    move_speed = _drag_focus_speed * drag_rate ; // 移動速度
                }
            }

            // Whatever was chosen, the move goes through ListMove, so index wrapping and
            // MoveComplete apply as for buttons.
            ListMove( move_num , move_speed ) ;
        }
    }

};

/**
    @file    ScrollControlButton.cs
    @brief   スクロールコントロールボタン
    @date    2013/09/19
**/
public class ScrollControlButton : ButtonAction {

    //////////////////////////
    // private メンバ変数 //
    //////////////////////////

    //==============================
    // 設置物
    //------------------------------
    [SerializeField] private ScrollControl                      _scroll             = null ;                //!< 移動するスクロールコントロール
    /// <summary>
    /// Page index that Action asks _scroll to move to.
    /// </summary>
    [SerializeField] private int                                _move_list_index    = 0 ;                   //!< 移動先リストインデックス
    /// <summary>
    /// 0 makes Move jump with no tween.
    /// </summary>
    [SerializeField] private float                              _move_speed         = 0.0f ;                //!< 移動スピード
    /// <summary>
    /// Sprite shown while this button is the one just used.
    /// </summary>
    [SerializeField] private Sprite                             _sprite_disable     = null ;                //!< 非フォーカス時のスプライト
                     /// <summary>
                     /// Captured in Awake from the renderer's starting sprite and restored by
                     /// SetEnable.
                     /// </summary>
                     private Sprite                             _sprite_enable      = null ;       //!< フォーカス時のスプライト
                     /// <summary>
                     /// Runs last in Action, after the move and the group state update.
                     /// </summary>
                     private System.Action                      _callback_action    = null ;       //!< 関数        ※ScrollControlButtonクラスの場合のみ。特殊処理のみに使用のこと。
    /// <summary>
    /// Buttons in the same group: after an Action, this one is disabled and the others are enabled.
    /// </summary>
    [SerializeField] private List<ScrollControlButton>          _button             = new List<ScrollControlButton>(); //!< 操作可能ボタンリスト





    //////////////////////////
    // public メンバ関数 //
    //////////////////////////

    /////////////////////////////////////////////////
	/** 
        @brief      ボタンアクション
    */
	/////////////////////////////////////////////////
    public override void Action(){
        // Clears the decision state before the base action runs.
        SetDecisionState( State.NONE );

        base.Action() ;
        // The move starts before the group is updated; with _move_speed 0 it completes inside this
        // call.
        _scroll.ListMoveIndex( _move_list_index , _move_speed );

        foreach( ScrollControlButton button in _button ){
            // Null entries are skipped.
            if( button == null ){ 
            }else if( button == this ){
                button.SetDisable();
            }else{
                button.SetEnable();
            }
        }

        if( _callback_action != null ){
            _callback_action();
        }
    }

    /////////////////////////////////////////////////
	/** 
        @brief      アクティブ化
    */
	/////////////////////////////////////////////////
    public virtual void SetEnable(){
        // Clears _invalid_flg, then swaps in the enable sprite only if it differs from the current
        // one.
        _invalid_flg = false ;

        // スプライトの設定
        if( _sprite_enable != null && _sprite_enable != ( GetComponent<Renderer>().GetComponent<Renderer>() as SpriteRenderer ).sprite ){
            ( GetComponent<Renderer>() as SpriteRenderer ).sprite = _sprite_enable ;
        }
    }

    /////////////////////////////////////////////////
	/** 
        @brief      非アクティブ化
    */
	/////////////////////////////////////////////////
    public virtual void SetDisable(){
        // Sets _invalid_flg, then swaps in the disable sprite only if one is assigned and it
        // differs.
        _invalid_flg = true ;
        // スプライトの設定
        if( _sprite_disable != null && _sprite_disable != ( GetComponent<Renderer>().GetComponent<Renderer>() as SpriteRenderer ).sprite ){
            ( GetComponent<Renderer>() as SpriteRenderer ).sprite = _sprite_disable ;
        }
    }

    /////////////////////////////////////////////////
	/** 
        @brief      指定リストインデックスの設置
    */
	/////////////////////////////////////////////////
    public void SetMoveListIndex( int a_index ){
        _move_list_index = a_index ;
    }

    /////////////////////////////////////////////////
	/** 
        @brief      指定リストインデックスの取得
    */
	/////////////////////////////////////////////////
    public int GetMoveListIndex() {
        return _move_list_index ;
    }

    /////////////////////////////////////////////////
	/** 
        @brief      スピードの設置
    */
	/////////////////////////////////////////////////
    public void SetMoveSpeed( float a_speed ){
        _move_speed = a_speed ;
    }

    /////////////////////////////////////////////////
	/** 
        @brief      スピードの取得
    */
	/////////////////////////////////////////////////
    public float GetMoveSpeed() {
        return _move_speed ;
    }

    /////////////////////////////////////////////////
	/** 
        @brief      ボタンリストの初期化
    */
	/////////////////////////////////////////////////
    public void InitButtonList(){
        // Empties the group; AddButtonList refills it.
        _button.Clear();
    }

    /////////////////////////////////////////////////
	/** 
        @brief      ボタンリストの追加
    */
	/////////////////////////////////////////////////
    public void AddButtonList( ScrollControlButton a_button ){
        _button.Add( a_button ) ;
    }

    /////////////////////////////////////////////////
	/** 
        @brief      関数の登録
    */
	/////////////////////////////////////////////////
    public void SetCallback( System.Action a_func ){
        // Replaces any earlier callback; null means none runs.
        _callback_action = a_func ;
    }



    // 初期化処理 -----------------
    //	起動時に実行
	void Awake(){
		base.Awake() ;

        // Starts with no decision state so the first Action is not blocked by leftover state.
        SetDecisionState( State.NONE );

        // Requires a SpriteRenderer; its starting sprite becomes the enabled look.
        _sprite_enable = ( GetComponent<Renderer>() as SpriteRenderer ).sprite ;
    }

    // 初期化処理
	void Start (){
		base.Start() ;
    }

    //-=-=-=-=-=-=-=-=-=-
	// Updateはフレーム毎に呼ばれる -=-=-=-=-=-=-=-=-=-
	void Update () {
        base.Update();
    }

};


/**
    @file    ScrollControlInterface.cs
    @brief   スクロールコントロールインターフェイス
    @date    2013/09/20
**/
public class ScrollControlInterface : MonoBehaviour
{
    // 初期化処理 -----------------
    //	起動時に実行
	void Awake(){

    }

    // 初期化処理
	void Start (){
    }

    //-=-=-=-=-=-=-=-=-=-
	// Updateはフレーム毎に呼ばれる -=-=-=-=-=-=-=-=-=-
	void Update () {
    }

};
