/*
 * Shows a paged win-point leaderboard fetched from the web server in windows of records, and
 * fetches a new window when the list is scrolled past either end. InitStart sends the first
 * request and wires the buttons. Every request goes through RequestHttp, whose completion callback
 * stores the response in _ranking_data and starts a coroutine; the coroutine waits for the
 * character icons loaded under the "RankingWinpoint" tag, then rebuilds the rows. A full load
 * (ranking change, jump buttons) also rebuilds the player's own row, the footer message and the
 * button states, while a scroll load only rebuilds the rows and restores the scroll position.
 * Update polls ScrollLoad every frame, which acts only when both _is_scroll and _is_success are
 * set, so it does not start a new request while its previous one is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameLib;

namespace Ranking {

/// <summary>
/// Update runs from the first frame, but ScrollLoad returns early until InitStart has set
/// _is_scroll and a full response has been drawn to set _is_success.
/// </summary>
public class RankingWinpoint : MonoBehaviour {
    public const long _costume_min_id = 10000000;   //!< 着せ替えIDはこの値から始まる. 103以前の旧流通着せ替え はこれ以下.
//prm
    [SerializeField]    private ScrollControlList _scroll_list;         //!< スクロールリスト
    [SerializeField]    private GameObject _parent;                     //!< スクロールリスト親
    [SerializeField]    private ScrollControlListBar _bar;              //!< スクロールバー
    [SerializeField]    private GameObject _my_data;                    //!< マイ記録
                        /// <summary>
                        /// Own-record row created from the row prefab in InitStart under _my_data;
                        /// CreateMyData calls SetActive and SetData on it, so it has to exist by
                        /// the time a full response is drawn.
                        /// </summary>
                        private GameObject _my_record;                  //!< マイ記録表示
    [SerializeField]    private GameObject _no_my_data_text;            //!< マイ記録がない場合の描画
    [SerializeField]    private GameObject _no_data_obj;                //!< 記録がない場合の描画
    /// <summary>
    /// Row objects built by CreateRanking, one per record in the current window; every rebuild
    /// destroys and clears them first, and DrawNoDataObj shows the no-data object when this ends up
    /// empty.
    /// </summary>
    [SerializeField]    private List<GameObject> _scroll_obj =          //!< スクロールリストで使用するオブジェクト
                        new List<GameObject>();

    [SerializeField]    private RankingPrefabChange[] _month_obj;       //!< 月に応じて表示を変えるオブジェクト
    [SerializeField]    private ButtonAction _btn_next_event;           //!< 前回イベントボタン
    [SerializeField]    private ButtonAction _btn_prev_event;           //!< 次回イベントボタン
    [SerializeField]    private ButtonAction _btn_jump_top;             //!< 上位記録にジャンプするボタン
    [SerializeField]    private ButtonAction _btn_jump_own;             //!< 自身の記録にジャンプするボタン
    [SerializeField]    private GameObject _no_jump_own;                //!< 自身の記録にジャンプ不可のときの描画
    [SerializeField]    private ButtonAction[] _btn_jump_rank;          //!< 順位移動ボタン
    [SerializeField]    private help.HelpButtonAction _btn_html;        //!< ランキング規約表示
    /// <summary>
    /// Last response, replaced by each completed request. Lists inside it (record_datas,
    /// ranking_ids, jump_data) are dictionaries keyed by the index as a string, "0", "1", ...,
    /// which is why every loop looks entries up with i.ToString().
    /// </summary>
    private Dictionary<string, object> _ranking_data;       //!< 通信で得たランキングデータのストック
    /// <summary>
    /// Cleared at the start of every RequestHttp and set only at the end of the drawing coroutines,
    /// so isCompleteLoadSprite and ScrollLoad ignore the list while a request or its icon loading
    /// is pending.
    /// </summary>
    private bool _is_success;   //!< 通信完了フラグ
    private bool _is_scroll_load;//!< スクロール通信完了フラグ
    /// <summary>
    /// Cleared by ScrollLoad when it sends a scroll request and set again by RequestChangeScroll,
    /// so at most one scroll reload runs at a time.
    /// </summary>
    private bool _is_scroll;//!< スクロールの描画完了フラグ
    /// <summary>
    /// Window size for a full load; each full response overwrites it with the server's record_num,
    /// and scroll steps and range clamping are measured in it.
    /// </summary>
    public int _load_record_num = 20;       //!< 取得最低件数

    /// <summary>
    /// Parsed from total_record_num on each full load; it bounds loading downward and hides jump
    /// buttons for ranks beyond it.
    /// </summary>
    private long _total_record_num;  //!< ランキングの総数
    /// <summary>
    /// Zero-based offset of the first loaded record: RequestHttp sets it to the request offset,
    /// CreateRanking numbers row i as _scrol_top_id + i + 1, and isScrollSide allows loading upward
    /// only while it is above 0.
    /// </summary>
    private long _scrol_top_id;  //!< スクロール先頭のID
    /// <summary>
    /// End of the loaded window (offset plus count); loading downward is allowed only while it is
    /// below _total_record_num.
    /// </summary>
    private long _scrol_bottom_id;   //!< スクロール末尾のID
    /// <summary>
    /// World Y of the first row right after a rebuild; the first row dropping below it means the
    /// list has been pulled past its top.
    /// </summary>
    private float _first_record_pos_y;   //!< 表示領域トップの記録のY座標
    /// <summary>
    /// Scroll position to restore after a scroll reload, computed by CalcScrollRate before the
    /// request and applied by RequestChangeScroll once the rows are rebuilt.
    /// </summary>
    private float _scroll_rate;            //!< スクロールの座標比率

    /// <summary>
    /// Bar rate stored by the previous check in isScrollSide that got past the no-movement test;
    /// reset to 0 after a full load.
    /// </summary>
    private float _before_scroll_rate;   //!< ひとつ前のスクロール比率
    /// <summary>
    /// Number of records the old and the new window share when a scroll reload moves it; InitStart
    /// replaces the default with twice the list's row count.
    /// </summary>
    private int _load_record_margin = 6;            //!< 再取得を呼び出すマージン部分の数

    /// <summary>
    /// Ranking ids filled once from the first response's ranking_ids and kept across later
    /// requests.
    /// </summary>
    private List<int> _ranking_ids = new List<int>();    //!< ランキングIDのリスト
    /// <summary>
    /// Index into _ranking_ids of the ranking on screen; starts at the last entry and is moved by
    /// the event buttons through ChangeRanking.
    /// </summary>
    private int _now_ranking_ids_no;                //!< 現在表示中のランキング番号
    /// <summary>
    /// Set from RequestHttp's is_own; when true, RequestChangeRanking recomputes _scrol_top_id from
    /// the player's rank instead of keeping the request offset.
    /// </summary>
    private bool _is_own;   //!< 自身のデータか(ランキングを変更する際にも利用)

//func
    /// <summary>
    /// ランキング画面の初期化処理
    /// </summary>
    public void InitStart () {
        //同期フラグの初期化
        _is_success = false;

        //ミニメニューの戻り先を"ranking"に設定
        GameMgr.GetInstance().GetMenu().SetReturnScene("ranking");

        //通信開始
        RequestHttp( -1, _load_record_num, 0, 0, false );

        // With 3 rows the margin becomes 6, so a scroll reload of a 20-record window moves it by
        // 14 records and keeps 6 in common.
        _load_record_margin = _scroll_list.GetRows() * 2;

        //スクロール処理を入れる
        _is_scroll = true;

        //マイ記録の生成
        _my_record = Instantiate( Resources.Load("Prefabs/Ranking/RankingWinpoint/WinpointRow") ) as GameObject;
        // Parented with its local position zeroed so the own-record row sits at the origin of
        // _my_data.
        _my_record.transform.parent = _my_data.transform;
        _my_record.transform.localPosition = new Vector3();

        //前回のイベント
        _btn_next_event.SetActionFunction(
            delegate() {
                // ChangeRanking ignores an index past the end of _ranking_ids, and
                // ChangeEventButtonState also marks this button invalid at the last index.
                ChangeRanking( _now_ranking_ids_no + 1 );
            }
        );

        //次回のイベント
        _btn_prev_event.SetActionFunction(
            delegate() {
                // Moves toward index 0; an index below 0 is ignored by ChangeRanking.
                ChangeRanking( _now_ranking_ids_no - 1 );
            }
        );

        _btn_jump_top.SetActionFunction(
            delegate() {
                // An offset of 0 means rank 1 is already in the loaded window, so the list only
                // scrolls to its top; otherwise the first window is fetched again from offset 0.
                if( _scrol_top_id == 0 )
                {
                    _scroll_list.SetPosY_fromRate( 0.0f );
                }else{
                    RequestHttp( _ranking_ids[_now_ranking_ids_no], _load_record_num, 0, 0, false );
                }
            }
        );

        _btn_jump_own.SetActionFunction(
            delegate() {
                // Reads the last response, so this button relies on _ranking_data having been
                // filled; it requests with is_own set only when the player has own data.
                Dictionary<string, object> my_data = (Dictionary<string, object>)_ranking_data["my_data"];
                if( null != my_data && my_data.Count > 0 )
                {
                    // Offset 0 with is_own = 1: RequestChangeRanking then numbers the returned
                    // window from the player's rank instead of from this offset.
                    RequestHttp( _ranking_ids[_now_ranking_ids_no], _load_record_num, 0, 1, false );
                }
            }
        );
	}

    void Update()
    {
        // Polled every frame; ScrollLoad itself decides whether the list has reached an end that
        // needs new records.
        ScrollLoad();
    }

    /// <summary>
    /// スプライトの再読み込み開始
    /// </summary>
	public void LoadSprite()
    {
        GameAssetMgr asset_mgr = GameAssetMgr.GetInstance();

        // Starts one icon load per record that has a rental character, all under the
        // "RankingWinpoint" tag that the drawing coroutines wait on.
        Dictionary<string, object> recode_datas = (Dictionary<string, object>)_ranking_data["record_datas"];
        for( int i= 0; i < recode_datas.Count; i++ )
        {
            Dictionary<string, object> recode_data = (Dictionary<string, object>)recode_datas[i.ToString()];

            // Records with no rental character, character id 0, or a missing costume or pose are
            // skipped, since all three values are parsed as ints for the load.
            if( recode_data["rental_chara_id"] == null || int.Parse(recode_data["rental_chara_id"].ToString()) == 0 || recode_data["rental_chara_costume"] == null || recode_data["rental_chara_pose"] == null )
            {
                continue;
            }

            string chara_id = recode_data["rental_chara_id"].ToString();
            string costume_id = recode_data["rental_chara_costume"].ToString();
            string pose_id = recode_data["rental_chara_pose"].ToString();
            asset_mgr.StartLoadAsset_CharaIcon( this, int.Parse( chara_id ), int.Parse( pose_id ), int.Parse( costume_id ), "RankingWinpoint" );
        }

        // The player's own icon is loaded too when the response carries own ranking data.
        Dictionary<string, object> my_data = (Dictionary<string, object>)_ranking_data["my_data"];
        Dictionary<string, object> ranking_data = (Dictionary<string, object>)my_data["ranking_data"];
        if( null != my_data && my_data.Count > 0 && ranking_data.Count > 0 )
        {
            string chara_id = my_data["rental_chara_id"].ToString();
            string costume_id = my_data["rental_chara_costume"].ToString();
            string pose_id = my_data["rental_chara_pose"].ToString();
            asset_mgr.StartLoadAsset_CharaIcon( this, int.Parse( chara_id ), int.Parse( pose_id ), int.Parse( costume_id ), "RankingWinpoint" );
        }
    }

    /// <summary>
    /// スクロールリスト生成終了イベント（スクロール生成開始）
    /// </summary>
    private void ScrollCreate()
    {
        CreateRanking();

        //スクロール位置固定
        _scroll_list.SetPosY_fromRate( _scroll_rate, false );

        //スクロールバー位置固定
        _bar.SetPos_fromRate( _scroll_rate );

        //スクロール開始
        _is_scroll = true;
    }

    /// <summary>
    /// 記録が無いときの描画
    /// </summary>
    private void DrawNoDataObj()
    {
        // The no-data object is shown exactly when CreateRanking produced no rows.
        bool b_active = false;
        if( _scroll_obj.Count == 0 )
        {
            b_active = true;
        }
        _no_data_obj.SetActive( b_active );
    }

    /// <summary>
    /// ランキング生成
    /// </summary>
    private void CreateRanking()
    {
        // Resets the list count, its object list and its position to the top before rebuilding;
        // callers that need another position set it afterwards, as RequestChangeScroll does with
        // _scroll_rate.
        _scroll_list.SetNum( 0 );
        _scroll_list.ClearObjectList();
        _scroll_list.SetPosY_fromRate( 0.0f, false );
        // The previous window's rows are destroyed so each rebuild shows only the current
        // response.
        for( int i = 0; i < _scroll_obj.Count; i++ )
        {
            Destroy( _scroll_obj[i] );
        }
        _scroll_obj.Clear();

        Dictionary<string, object> ranking_data = (Dictionary<string, object>)_ranking_data["record_datas"];
        if( null != ranking_data && ranking_data.Count > 0 )
        {
            for( int i = 0; i < ranking_data.Count; i++ )
            {
                Dictionary<string, object> ranking_recod = (Dictionary<string, object>)ranking_data[i.ToString()];

                RankingWinpointRow.WinpointRowData data = new RankingWinpointRow.WinpointRowData();
                // Ranks follow the offset: with _scrol_top_id 40, record 0 shows rank 41 and
                // record 5 shows 46.
                data._rank = (_scrol_top_id + i + 1).ToString();
                data._win_point = ranking_recod["win_point"].ToString();
                // Icon ids are filled only for a nonzero rental character; costume and pose are
                // each copied only when present.
                if( ranking_recod["rental_chara_id"] != null && int.Parse( ranking_recod["rental_chara_id"].ToString() ) != 0 )
                {
                    data._icon_id = ranking_recod["rental_chara_id"].ToString();
                    if( ranking_recod["rental_chara_costume"] != null )
                    {
                        data._icon_costume = ranking_recod["rental_chara_costume"].ToString();
                    }
                    if( ranking_recod["rental_chara_pose"] != null )
                    {
                        data._icon_pose = ranking_recod["rental_chara_pose"].ToString();
                    }
                }
                // A missing name or level is shown as "-".
                if( ranking_recod["owner_name"] != null )
                {
                    data._owner_name = ranking_recod["owner_name"].ToString();
                }else{
                    // ダミーデータ
                    data._owner_name = "-";
                }
                if( ranking_recod["owner_level"] != null )
                {
                    data._owner_level = ranking_recod["owner_level"].ToString();
                }else{
                    // ダミーデータ
                    data._owner_level = "-";
                }

                GameObject obj = Instantiate( Resources.Load("Prefabs/Ranking/RankingWinpoint/WinpointRow") ) as GameObject;
                // SetObjectParam receives the current count as this row's index before AddNum
                // registers it, so rows are laid out in response order.
                _scroll_list.SetObjectParam( ref obj, _scroll_list.GetNum() );
                _scroll_list.AddNum( obj );
                obj.transform.parent = _parent.transform;
                obj.GetComponent<RankingWinpointRow>().SetData( data );
                _scroll_obj.Add( obj );
            }

            // 冒頭のレコードの画面内での配置
            if( _scroll_obj.Count > 0 )
            {
                // Recorded after all rows exist so isScrollSide can compare the first row's later
                // position with this one.
                _first_record_pos_y = _scroll_obj[0].transform.position.y;
            }
        }
    }

    /// <summary>
    /// 自分の順位情報を生成
    /// </summary>
    private void CreateMyData()
    {
        Dictionary<string, object> my_data = (Dictionary<string, object>)_ranking_data["my_data"];
        Dictionary<string, object> ranking_data = (Dictionary<string, object>)my_data["ranking_data"];

        // Every field starts as "-"; a win point still "-" afterwards means the player has no
        // record in this ranking.
        RankingWinpointRow.WinpointRowData data = new RankingWinpointRow.WinpointRowData();
        data._owner_level = "-";
        data._owner_name = "-";
        data._win_point = "-";
        data._rank = "-";

        // Own data counts only when both my_data and its ranking_data are non-empty; rank and win
        // point come from the server, while name and level come from the local UserData.
        if( null != my_data && my_data.Count > 0 && ranking_data.Count > 0 )
        {
            if( ranking_data.Count > 0 )
            {
                data._rank = ranking_data["ranking_no"].ToString();
                data._win_point = ranking_data["win_point"].ToString();
            }

            if( my_data["rental_chara_id"] != null && int.Parse( my_data["rental_chara_id"].ToString() ) != 0 )
            {
                data._icon_id = my_data["rental_chara_id"].ToString();
                if( my_data["rental_chara_costume"] != null )
                {
                    data._icon_costume = my_data["rental_chara_costume"].ToString();
                }
                if( my_data["rental_chara_pose"] != null )
                {
                    data._icon_pose = my_data["rental_chara_pose"].ToString();
                }
            }

            data._owner_name = UserData.GetOwnerName();
            data._owner_level = UserData.GetOwnerLv().ToString();

            // With own data the jump-to-own button is shown; without it a placeholder object takes
            // its place.
            _no_jump_own.SetActive( false );
            _btn_jump_own.gameObject.SetActive( true );
        }else{
            // ダミーデータ
            _no_jump_own.SetActive( true );
            _btn_jump_own.gameObject.SetActive( false );
        }

        // The row is shown only when a win point was filled in; otherwise the no-record text takes
        // its place.
        if( data._win_point != "-" )
        {
            _no_my_data_text.SetActive( false );
            _my_record.SetActive( true );
            _my_record.GetComponent<RankingWinpointRow>().SetData( data );
        }else{
            _no_my_data_text.SetActive( true );
            _my_record.SetActive( false );
        }
    }

    /// <summary>
    /// 下部ナビゲーションUI生成
    /// </summary>
    private void CreateNavi()
    {
        // Without date data the footer message stays empty and the month objects keep their
        // current state.
        Dictionary<string, object> event_data = (Dictionary<string, object>)_ranking_data["date"];
        string navi_msg = string.Empty;
        if( null != event_data && event_data.Count > 0 )
        {
            // Both times go through DateTime.Parse, which throws on a string it cannot read.
            DateTime start_event = DateTime.Parse( event_data["start_time"].ToString() );
            DateTime end_event = DateTime.Parse( event_data["end_time"].ToString() );

            navi_msg = start_event.Month.ToString() + "月";
            navi_msg += start_event.Day.ToString() + "日";
            navi_msg += "から";
            navi_msg += end_event.Month.ToString() + "月";
            navi_msg += end_event.Day.ToString() + "日";
            navi_msg += "までの累計ランキングです";
            // update_time is inserted as given, followed by 時.
            navi_msg += "  ランキングは毎日" + _ranking_data["update_time"].ToString() + "時に反映されます。";

            for( int i = 0; i < _month_obj.Length; i++ )
            {
                // The month becomes a zero-based index: a start in April selects entry 3.
                _month_obj[i].Change( int.Parse( start_event.Month.ToString() ) - 1 );
            }
        }

        GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetMessageText( navi_msg );
    }

    /// <summary>
    /// スプライトの描画が完了したか
    /// </summary>
    public bool isCompleteLoadSprite()
    {
        // False until a response has been fully drawn; after that, true only when no icon under
        // the "RankingWinpoint" tag is still loading.
        if( false == _is_success )
        {
            return false;
        }

        GameAssetMgr asset_mgr = GameAssetMgr.GetInstance();
        return asset_mgr.IsEndLoadAsset( "RankingWinpoint" );
    }

    /// <summary>
    /// スクロール方向への移動か
    /// </summary>
    private bool isScrollSide()
    {
        // Returns true only when the list has moved to an end that has more records beyond it in
        // the ranking.
        if( 0 == _scroll_obj.Count || null == _scroll_obj[0] )
        {
            // レコードオブジェクトがない場合は、処理失敗
            return false;
        }

        // If the bar rate is unchanged since the last check, the list is treated as not moved
        // unless the camera's ChkThisCameraLimitY reports true.
        if( _before_scroll_rate == _scroll_list.GetBar().GetRate() )
        {
            // スクロール位置の変更がなかった場合は、描画の移動もないので処理失敗
            if( false == _scroll_list.GetCamera().ChkThisCameraLimitY() )
            {
                    return false;
            }
        }

        // Stored only after the checks above pass, so the next frame compares against this rate.
        _before_scroll_rate = _scroll_list.GetBar().GetRate();      // スクロール比率の再飲

        // 画面内に冒頭のレコードが入ってきているか
        bool is_up_scroll = _scroll_obj[0].transform.position.y < _first_record_pos_y;

        // 一番下かどうか
        bool is_down_scroll = _scroll_list.GetRate().y == 1.0f;

        // Upward needs earlier records (_scrol_top_id > 0); downward needs the list at rate 1 and
        // later records (_scrol_bottom_id < _total_record_num).
        return ( is_up_scroll && 0 < _scrol_top_id ) || ( is_down_scroll && _scrol_bottom_id < _total_record_num  );
    }

    /// <summary>
    /// スクロールによるランキングデータの再読込
    /// </summary>
    private void ScrollLoad()
    {
        // Cleared while a scroll request is pending, so only one runs at a time.
        if( false == _is_scroll )
        {
            return;
        }

        if( false == isCompleteLoadSprite() )
        {
            return;
        }

        if( false == isScrollSide() )
        {
            return;
        }

        // A list rate of 0 means the top end and anything else the bottom end, which isScrollSide
        // has already confirmed.
        bool up_scroll_flg = _scroll_list.GetRate().y == 0.0f;
        if( up_scroll_flg )
        {
            // 上方向へ
            _scrol_top_id -= _load_record_num - _load_record_margin;
            // The window moves by _load_record_num - _load_record_margin: with 20 and 6, top 40
            // becomes 26 upward (bottom 46) or 54 downward (bottom 74).
            _scrol_bottom_id = _scrol_top_id + _load_record_num;
        }else{
            // 下方向へ
            _scrol_top_id += _load_record_num - _load_record_margin;
            _scrol_bottom_id = _scrol_top_id + _load_record_num;
        }

        // Clamping runs before CalcScrollRate and the request, so the request uses the clamped
        // offset and count.
        ChkScrollRange();   // スクロール範囲の補正を行う
        CalcScrollRate( up_scroll_flg );   // スクロール位置の計算をおこなう
        _is_scroll = false;

        // The count is the clamped window width, and RequestHttp makes the offset the new
        // _scrol_top_id.
        RequestHttp( _ranking_ids[_now_ranking_ids_no], _scrol_bottom_id - _scrol_top_id, _scrol_top_id, 0, true );
    }

    /// <summary>
    /// スクロール範囲の補正を行う
    /// </summary>
    private void ChkScrollRange()
    {
        // Past the top, the window is pinned to offset 0 and its end set to the number of rows
        // currently in the list.
        if( _scrol_top_id < 0 )
        {
            _scrol_top_id = 0;
            _scrol_bottom_id = _scroll_list.GetNum();
        }

        // Past the end, the window is pinned to the last _load_record_num records: with 30 in
        // total and a window of 20, top 26 and bottom 46 become 10 and 30; with fewer than 20 in
        // total the top is pinned at 0.
        if( _scrol_bottom_id > _total_record_num )
        {
            _scrol_bottom_id = _total_record_num;
            _scrol_top_id = _total_record_num - _load_record_num;
            if( _scrol_top_id < 0 )
            {
                _scrol_top_id = 0;
            }
        }
    }

    /// <summary>
    /// スクロール位置を計算する
    /// </summary>
    private void CalcScrollRate( bool up_scroll_flg )
    {
        // The margin term uses integer division: with a margin of 6, (6 - 1) / 2 is 2, so with a
        // window of 20 the rate after loading upward is 18 / 20 = 0.9, near the end of the new
        // window.
        if( up_scroll_flg )
        {
            _scroll_rate = (float)( _load_record_num - (_load_record_margin - 1) / 2 ) / _load_record_num;
        }
        else
        {
            // Loading downward puts the view near the start of the new window: 2 / 20 = 0.1 with
            // the same numbers.
            _scroll_rate = (float)( ( _load_record_margin - 1 ) / 2 ) / _load_record_num;
        }
    }

    private void GoToSelectRecord( long select_record )
    {
        bool up_scroll_flg = false;

        select_record -= _load_record_margin -2;
        if( select_record > _total_record_num - _load_record_num )
        {
            select_record = _total_record_num - _load_record_num;
        }

        _scrol_top_id = select_record;
        _scrol_bottom_id = _scrol_top_id + _load_record_num;

        ChkScrollRange();   // スクロール範囲の補正を行う
        CalcScrollRate( up_scroll_flg );   // スクロール位置の計算をおこなう

        _scroll_rate = 1.0f / _load_record_num * ( select_record - 1 + ( _load_record_margin - 2 ) - 0.5f );
        _is_scroll = false;
        RequestHttp( _ranking_ids[_now_ranking_ids_no], _scrol_bottom_id - _scrol_top_id, _scrol_top_id, 0, true );
    }

    private void ChangeRanking( int ranking_id_no )
    {
        int event_id_count = _ranking_ids.Count;

        // Out-of-range indexes are ignored, which keeps _now_ranking_ids_no valid for every later
        // _ranking_ids lookup.
        if( ranking_id_no >= event_id_count || ranking_id_no < 0 )
        {
            return;
        }

        _now_ranking_ids_no = ranking_id_no;
        // Each ranking change starts a full load at offset 0.
        RequestHttp( _ranking_ids[_now_ranking_ids_no], _load_record_num, 0, 0, false );
    }

    /// <summary>
    /// ランキングを通信で取得
    /// </summary>
    /// <param name="ranking_id">取きランキングID</param>
    /// <param name="record_num">取得レコード数</param>
    /// <param name="offset">取得レコードのオフセット</param>
    /// <param name="is_scroll_load">スクロール時の呼び出しか</param>
    private void RequestHttp( int ranking_id, long record_num, long offset, int is_own, bool is_scroll_load )
    {
        // 通信完了フラグ初期化
        _is_success = false;

        // 自身の記録取得か
        _is_own = is_own > 0;

        // 表示順位トップの記録
        _scrol_top_id = offset;

        HttpLoader loader = new HttpLoader();

        // URLの設定
        string url = Common.GetWebServerURL( "web/ranking_winpoint/get_ranking_winpoint_init.php" );
        // The request carries the offset, ranking id and own flag; the response is read back under
        // the same "RankingWinpoint" key.
        Dictionary<string, object> dataMapData = new Dictionary<string, object>();  // 送信データ作成
        dataMapData.Add( "record_offset", offset );
        dataMapData.Add( "ranking_id", ranking_id );
        dataMapData.Add( "is_own", is_own );

        loader.Startup();
        loader.AddRequest( "RankingWinpoint", url, dataMapData );

        //簡易受信処理（データの取得のみ行います）
        if( false == is_scroll_load )
        {
            // Only full loads call RequestMenuResponse; scroll loads skip it.
            GameMgr.GetInstance().RequestMenuResponse();
        }

        // 取得後に処理を行なうように
        if( is_scroll_load )
        {
            // スクロール時
            loader.SetCmpCallback ( ChangeScrollLoad );
        }else{
            // ランキング変更時
            loader.SetCmpCallback( ChangeRankingLoad );
        }

        // ローディング開始
        loader.StartRequest();
    }

    /// <summary>
    /// ランキング変更の通信完了
    /// </summary>
    private void ChangeRankingLoad( HttpLoader http_loader )
    {
        // Full-load completion: the server's record_num replaces _load_record_num, then the menu
        // and footer are set up before drawing starts.
        _ranking_data = http_loader.GetResponceData( "RankingWinpoint" );

        // 取得レコード数のセット
        _load_record_num = int.Parse( _ranking_data["record_num"].ToString() );

        // ミニメニュー表示
        GameMgr.GetInstance().InitStartMenu();

        // フーター表示
        GameMgr.GetInstance().InitFooterManager( MenuHiddenFooterManager.FooterType.Common );
        // The footer's back action reloads the ranking scene.
        GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetReturnActionFunction(
            delegate() {
                FadeManager.GetInstance().LoadLevel( "ranking", 0.2f, -0.2f );
            }
        );
        GameMgr.GetInstance().GetFooterManager().GetNowFooter().EnableBtnBack();

        // Started by name, so renaming RequestChangeRanking would leave this call without a
        // coroutine to run; that coroutine does the drawing once icons are loaded.
        StartCoroutine( "RequestChangeRanking" );
    }

    /// <summary>
    /// スクロール時の通信完了処理
    /// </summary>
    private void ChangeScrollLoad( HttpLoader http_loader )
    {
        // Scroll-load completion only stores the response; the menu and footer set up by the full
        // load stay as they are.
        _ranking_data = http_loader.GetResponceData( "RankingWinpoint" );
        StartCoroutine( "RequestChangeScroll" );
    }

    /// <summary>
    /// ランキング描画のコールバック
    /// </summary>
    private IEnumerator RequestChangeRanking()
    {
        // Icon loads start first and the coroutine yields one frame at a time until every load
        // under the tag is done, so rows are built with their icons ready.
        LoadSprite();
        GameAssetMgr asset_mgr = GameAssetMgr.GetInstance();

        while( false == asset_mgr.IsEndLoadAsset( "RankingWinpoint" ) )
        {
            yield return 0;
        }

        // Only the first response fills the id list, and its last id becomes the one on screen;
        // later responses leave the list and the index alone.
        if( 0 == _ranking_ids.Count )
        {
            Dictionary<string, object> ranking_ids = (Dictionary<string, object>)_ranking_data["ranking_ids"];
            _now_ranking_ids_no = ranking_ids.Count - 1;
            for( int i = 0; i < ranking_ids.Count; i++ )
            {
                int tmp_event_id = int.Parse(ranking_ids[i.ToString()].ToString());
                _ranking_ids.Add( tmp_event_id );
            }
        }

        _total_record_num = long.Parse( _ranking_data["total_record_num"].ToString() );

        //スクロールデータ更新
        if( _is_own )
        {
            Dictionary<string, object> my_data = (Dictionary<string, object>)_ranking_data["my_data"];
            Dictionary<string, object> my_rank_data = (Dictionary<string, object>)my_data["ranking_data"];

            if( null != my_rank_data && 0 < my_rank_data.Count )
            {
                // 表示中プレイヤーが、リスト内の何番目にいるか
                int record_in_my_id = 0;
                Dictionary<string, object> record_datas = (Dictionary<string, object>)_ranking_data["record_datas"];
                if( null != record_datas && 0 < record_datas.Count )
                {
                    for( int i = 0; i < record_datas.Count; i++ )
                    {
                        Dictionary<string, object> record_data = (Dictionary<string, object>)record_datas[i.ToString()];
                        // Finds the player in the returned window by user id; record_in_my_id is
                        // one-based and stays 0 if the player is not in it.
                        if( UserData.GetUserId() == int.Parse( record_data["user_id"].ToString() ) )
                        {
                            record_in_my_id = i + 1;
                            break;
                        }
                    }
                }

                // Works back to the window offset: rank 57 found as the 7th record gives 50, so
                // row 6 is numbered 50 + 6 + 1 = 57.
                _scrol_top_id = int.Parse( my_rank_data["ranking_no"].ToString() ) - record_in_my_id;
            }
        }
        _scrol_bottom_id = _scroll_list.GetNum();

        CreateRanking();
        CreateMyData();
        CreateNavi();

        //スクロールバー更新
        _bar.SetScale();
        // Full loads start with the bar at the top.
        _bar.SetPos_fromRate( 0 );

        //記録なしフラグ設定
        DrawNoDataObj();

        // Needs _ranking_ids and _total_record_num, so it runs after both are set above.
        ChangeButtonState();

        // 通信完了フラグオン
        _is_success = true;

        // Resetting the rate makes the next isScrollSide comparison start from the top position
        // set above.
        _before_scroll_rate = 0.0f;

        yield return 0;
    }

    /// <summary>
    /// スクロール描画のコールバック
    /// </summary>
    private IEnumerator RequestChangeScroll()
    {
        LoadSprite();
        GameAssetMgr asset_mgr = GameAssetMgr.GetInstance();

        while( false == asset_mgr.IsEndLoadAsset( "RankingWinpoint" ) )
        {
            yield return 0;
        }

        // CreateRanking moves the list to the top, so the saved _scroll_rate is applied after it.
        CreateRanking();

        //スクロールバー更新
        _scroll_list.GetBar().SetScale();
        _scroll_list.SetPosY_fromRate( _scroll_rate, true );

        // 通信完了フラグオン
        _is_success = true;
        // Both flags are set last, letting ScrollLoad react to the next end of the list.
        _is_scroll = true;

        yield return 0;
    }

    /// <summary>
    /// ボタン状態の切り替え
    /// </summary>
    private void ChangeButtonState()
    {
        // イベント遷移ボタン
        ChangeEventButtonState();

        Dictionary<string, object> event_data = (Dictionary<string, object>)_ranking_data["date"];
        DateTime start_event = DateTime.Parse( event_data["start_time"].ToString() );

        // HTML
        string param = "?winpoint_id=" + _ranking_ids[_now_ranking_ids_no];
        // The rules page is addressed by the current ranking id as a winpoint_id query parameter.
        _btn_html.SetHelpUrl( "web/html/ranking_detail.php" + param );

        // 順位移動ボタン
        for( int i = 0; i < _btn_jump_rank.Length; i++ )
        {
            // Every jump button is hidden first so buttons beyond the server's jump_data entries
            // stay hidden; jump_data must not have more entries than _btn_jump_rank.
            _btn_jump_rank[i].gameObject.SetActive( false );
        }

        Dictionary<string, object> jump_datas = (Dictionary<string, object>)_ranking_data["jump_data"];
        for( int i = 0; i < jump_datas.Count; i++ )
        {
            int rank_id = int.Parse( jump_datas[i.ToString()].ToString() );
            SetJumpBtn( _btn_jump_rank[i], rank_id );
        }
    }

    /// <summary>
    /// ジャンプボタンの設定
    /// </summary>
    private void SetJumpBtn( ButtonAction btn, int rank_no )
    {
        // Ranks beyond the ranking's total keep the button hidden.
        if( rank_no > _total_record_num )
        {
            btn.gameObject.SetActive( false );
            return;
        }

        btn.gameObject.SetActive( true );
        btn.transform.FindChild( "_dytext_ranking" ).gameObject.GetComponent<TextUnit>().SetText( rank_no + "位から表示", 0);
        // Ranks are one-based and offsets zero-based: rank 100 requests offset 99, whose first row
        // CreateRanking numbers 100. The ranking id is read when the button is pressed.
        btn.SetActionFunction( delegate(){ RequestHttp( _ranking_ids[_now_ranking_ids_no], _load_record_num, rank_no - 1, 0, false ); } );
    }

    /// <summary>
    /// 遷移ボタンの可否設定
    /// </summary>
    private void ChangeEventButtonState()
    {
        bool b_btn_next = true;
        int event_id_count = _ranking_ids.Count;

        // The next button is invalid at the last index and the previous button at index 0; with
        // three ids and the initial index 2, only previous is usable.
        if( _now_ranking_ids_no >= event_id_count - 1 )
        {
            b_btn_next = false;
        }
        _btn_next_event._invalid_flg = !b_btn_next;
        _btn_next_event.ChangeStateInvalid();

        bool b_btn_prev = true;
        if( _now_ranking_ids_no <= 0 )
        {
            b_btn_prev = false;
        }
        _btn_prev_event._invalid_flg = !b_btn_prev;
        _btn_prev_event.ChangeStateInvalid();
    }
}
}
