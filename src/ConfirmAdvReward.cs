/*
 * Fills a scrolling list with received items and lets the caller choose when to show it. Init sets
 * the optional head and bottom texts and empties the list. It then adds one entry per received
 * object, reusing GameObjects created by earlier calls and creating more from a prefab only when
 * needed. Unused ones are hidden and the scroll bar is resized. Init ends hidden; Open shows the
 * dialog. GetContentNum reports how many entries the list holds.
 */
using UnityEngine;
using System.Collections.Generic;
using Present;

public class ConfirmAdvReward : ConfirmBase {

  //-------------------------------
  // ScrollList
  //-------------------------------
  /// スクロールリストのカメラ
  [SerializeField]
  private ScrollControlListCamera _scroll_list_camera;

  //-------------------------------
  // テキスト
  //-------------------------------
  [SerializeField]
  private TextUnit _text_head;

  [SerializeField]
  private TextUnit _text_bottom;

  //-------------------------------
  // パラメータ
  //-------------------------------
  /// 生成リスト
  private List<GameObject> _create_list = new List<GameObject>();


  //-------------------------------
  // 処理
  //-------------------------------
  /// <summary>
  /// スクロールリストに受け取り物を追加して表示準備
  /// </summary>
  public void Init( List<GameLib.ObjectData> a_receive_data, string a_text_head = null, string a_text_bottom = null )
  {
    // テキスト
    if( _text_head != null && a_text_head != null )
    {
      // A null argument or an unassigned label leaves the existing text unchanged; the setters
      // below follow the same rule.
      _text_head.SetText( a_text_head );
    }
    
    // テキスト
    if( _text_bottom != null && a_text_bottom != null )
    {
      _text_bottom.SetText( a_text_bottom );
    }

    // リストのクリアを行う
    _scroll_list.SetNum( 0 );
    // The count is reset before adding, so each Init replaces the previous contents.
    _scroll_list_camera.SetTarget( _scroll_list );

    for( int i=0;i < a_receive_data.Count;i++ )
    {
      GameLib.ObjectData data = a_receive_data[ i ];

      // 生成済みのオブジェクトが足りない時は追加
      if( i >= _create_list.Count )
      {
        // プレハブから生成
        GameObject prefab = Resources.Load( "Prefabs/Present/SetReceived" ) as GameObject;
        // Pooled: a first call with 3 items creates 3 objects, and a later call with 2 reuses the
        // first two and hides the third.
        GameObject add_obj = Instantiate( prefab );
        _create_list.Add( add_obj );
      }
      
      GameObject obj = _create_list[ i ];
      obj.SetActive( true );

      // リストに要素追加
      _scroll_list.SetObjectParam(ref obj, _scroll_list.GetNum() );
      PresentReceived item_data = obj.GetComponent<PresentReceived>();
      item_data.Init( data, false );
      _scroll_list.AddNum( item_data.gameObject, -1f, -1f );
    }

    // 使わないオブジェクトは非アクティブ
    for( int i=a_receive_data.Count;i < _create_list.Count;i++ )
    {
      // Hidden objects stay in _create_list for reuse by later calls.
      _create_list[ i ].SetActive( false );

    }

    // バーの拡大率を変更する
    ScrollControlListBar bar = _scroll_list.GetBar();

    if( bar != null )
    {
      // Run after all items are added so the bar matches the final count.
      bar.SetScale();
    }

    // 表示は外部から
    base.Off();
  }

  /// <summary>
  /// 開く
  /// </summary>
  public void Open()
  {
    base.On();
  }


  /// <summary>
  /// コンテンツの数を取得する
  /// </summary>
  public int GetContentNum()
  {
    return _scroll_list.GetNum();
  }


  /// <summary>
  /// テキストのセット
  /// </summary>
  public void SetText( string a_text_head = null, string a_text_bottom = null )
  {
    SetTextHead( a_text_head );
    SetTextBottom( a_text_bottom );
  }

  /// <summary>
  /// テキストのセット
  /// </summary>
  public void SetTextHead( string a_text_head )
  {
    // テキスト
    if( a_text_head != null && _text_head != null )
    {
      _text_head.SetText( a_text_head );
    }
  }

  /// <summary>
  /// テキストのセット
  /// </summary>
  public void SetTextBottom( string a_text_bottom )
  {
    // テキスト
    if( a_text_bottom != null && _text_bottom != null )
    {
      _text_bottom.SetText( a_text_bottom );
    }
  }


  //---------------------------------
  // Prefixed method.
  //---------------------------------
  /// <summary>
  /// 生成時に1度呼ばれます
  /// </summary>
  void Awake()
  {
    base.Awake();
  }

  /// <summary>
  /// Initialize this instance.
  /// </summary>
  void Start()
  {
    base.Start();
  }

  /// <summary>
  /// 更新
  /// </summary>
  void Update()
  {
    base.Update();
  }
} // class ConfirmAdvReward
