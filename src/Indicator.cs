/*
 * Manages a single shared loading indicator built from a prefab. GetIndicator creates it on first
 * use and returns the same component after that. StartIndicator marks it as appearing and starts a
 * coroutine that hides it after at most MaxAppearSecond. StopIndicator hides it and resets the
 * status. Type and SubType can only be changed while the indicator is hidden.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Indicator : MonoBehaviour {
    /// <summary>
    /// Static, so every caller shares one object; a destroyed object compares equal to null under
    /// Unity's rules, so GetIndicator builds a new one.
    /// </summary>
    private static GameObject _indicator_object = null; // インジケータゲームオブジェクト
    private static Indicator  _indicator = null;      // インジケータクラス

    private INDICATOR_TYPE    _type;       // インジケータタイプ
    private INDICATOR_SUBTYPE _sub_type;   // インジケータサブタイプ
    private string            _title;      // タイトル文字列
    private string            _message;    // 本文文字列
    /// <summary>
    /// Gates the Type and SubType setters and makes StopIndicator a no-op when it is already NONE.
    /// </summary>
    public INDICATOR_STATUS   _status;
    /// <summary>
    /// Counts 0.1-second ticks of DoCheck, not seconds.
    /// </summary>
    private int                 _time;
    // ------------------------------------------------------------
    // Android上でネイティブインジケータを使う場合の変数宣言
    // ------------------------------------------------------------
    AndroidJavaClass          _android_cls;
    AndroidJavaObject         _android_obj;

    /// <summary>
    /// In seconds; DoCheck turns it into a tick count.
    /// </summary>
    public const float        MaxAppearSecond = 180.0f;  // 最大表示時間３分

    // --------------------------------------------------
    // インジケータタイプ。デフォルトはNONEでアクセス不可
    // --------------------------------------------------
    public enum INDICATOR_TYPE
    {
        NONE = 0,         // タイプ指定なし
        TYPE1,            // タイトル指定（なくてもいいが）
        TYPE2,            // 本文指定（必須）
    }

    // --------------------------------------------------
    // インジケータ子タイプ。表示するテキストマークの指定
    // --------------------------------------------------
    public enum INDICATOR_SUBTYPE
    {
        HORIZON = 0,      // 横向き用テキスト準備中です
        SMALL,            // 小テキスト
        NORMAL,           // 中テキスト
        LARGE,            // 大テキスト
    }
	
    // --------------------------------------------------
    // インジケータ状態。
    // --------------------------------------------------
    public enum INDICATOR_STATUS
    {
        NONE = 0,         // 非表示
        APPEAR,           // 表示中
    }

    // --------------------------------------------------
    // インジケータを取得する
    // --------------------------------------------------
    public static Indicator GetIndicator()
    {
        if( _indicator == null )
        {
            // Loads the prefab from Resources and attaches this component at runtime, so the
            // prefab itself does not need to carry it.
            _indicator_object = Instantiate( Resources.Load( "Prefabs/Common/NowLoading" ) ) as GameObject;
            _indicator = _indicator_object.AddComponent<Indicator>();
            // Only a freshly created instance is reset; later calls keep the current type, title
            // and message.
            _indicator.ExeClear();
        }
		// Runs on every call, so simply fetching the indicator makes it visible even while its
		// status is NONE.
		_indicator_object.SetActive( true );
        return _indicator;
    }

    // --------------------------------------------------
    // インジケータの初期化
    // --------------------------------------------------
    public void ExeClear()
    {
        _type       = INDICATOR_TYPE.NONE;
        _sub_type   = INDICATOR_SUBTYPE.NORMAL;
        _title      = string.Empty;
        _message    = string.Empty;
    }

    #region プロパティ
    // --------------------------------------------------
    // インジケータタイプ指定
    // --------------------------------------------------
    public INDICATOR_TYPE Type
    {
        get { return _type; }
        // While the status is APPEAR, assignments are silently ignored.
        set { if( _status == INDICATOR_STATUS.NONE ) _type = value; }
    }

    // --------------------------------------------------
    // インジケータサブタイプ指定
    // --------------------------------------------------
    public INDICATOR_SUBTYPE SubType
    {
        get { return _sub_type; }
        // Also needs the type to already be TYPE2, so Type must be set first; otherwise the
        // default NORMAL stays.
        set { if( _status == INDICATOR_STATUS.NONE && _type == INDICATOR_TYPE.TYPE2 ) _sub_type = value; }
    }

    // --------------------------------------------------
    // インジケータタイトル文字列指定
    // --------------------------------------------------
    public string Title
    {
        get { return _title; }
        set { _title = value; }
    }

    // --------------------------------------------------
    // インジケータ本文文字列指定
    // --------------------------------------------------
    public string Message
    {
        get { return _message; }
        set { _message = value; }
    }
    #endregion

    // --------------------------------------------------
    // インジケータ設定を一括セット
    // a_type     : タイプ
    // a_title    : タイトル
    // a_message  : 本文
    // --------------------------------------------------
    public void SetIndicator( INDICATOR_TYPE a_type, string a_title = null, string a_message = null)
    {
        // Goes through the guarded property, so the type is left unchanged while the indicator is
        // showing.
        Type = a_type;

        // A null argument keeps the previous title rather than clearing it; pass an empty string
        // to clear it.
        if( a_title != null )
        {
            Title = a_title;
        }

        if( a_message != null )
        {
            Message = a_message;
        }

		// This shows the object without setting APPEAR or starting the time limit; only
		// StartIndicator does that.
		_indicator_object.SetActive( true );
    }

    // Use this for initialization
    void Start () {
    }
	
    // Update is called once per frame
    void Update () {
    }

    // ------------------------------------------
    // インジケータの表示開始
    // ------------------------------------------
    public void StartIndicator()
    {
        // ゲームオブジェクトを有効に設定
        _indicator_object.SetActive( true );

        // 状態設定と時間を０秒で初期化
        _status = INDICATOR_STATUS.APPEAR; _time = 0;

        // チェック処理を開始
        StartCoroutine( "DoCheck" );
    }

    // コルーチン チェック処理
    private IEnumerator DoCheck()
    {
        // 180 s times 10 ticks per second gives 1800 ticks.
        int time_out = (int)(Indicator.MaxAppearSecond*10);  // 最大表示100ms*10count time_out =180s*10
        while( true )
        {
            // 終了してるならStop
            if( _status == INDICATOR_STATUS.NONE )
            {
                // StopIndicator sets NONE, which ends this loop on its next pass.
                break;
            }
            // Counted before the wait, so the 1800th tick is reached about 180 s after the start.
            _time ++;

            // 0.1秒待機
            yield return new WaitForSeconds( 0.1f );

            // 最大表示時間を超えたら表示を終了する
            if( _time >= time_out )
            {
                // Goes through StopIndicator, so both the status and the object's active state are
                // reset.
                StopIndicator();
                Common.Log2( "TIME OUT INDICATOR" ,Common.LogLv.BASIC ) ;
                break;
            }
        }
    }

    // ------------------------------------------
    // インジケータの表示終了
    // ------------------------------------------
    public void StopIndicator()
    {
        // Makes repeated stops harmless.
        if( _status == INDICATOR_STATUS.NONE )
        {
            return;
        }

        // ゲームオブジェクトを無効に設定
        _indicator_object.SetActive( false );

        // 状態設定
        _status = INDICATOR_STATUS.NONE;
    }

    private IEnumerator Animation()
    {
        Handheld.StartActivityIndicator();
        yield return new WaitForSeconds( 0.0f );
    }
}
