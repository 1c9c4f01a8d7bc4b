/*
 * Fills two blocks of record labels, normal league and exhibition. Each stat is shown twice:
 * element 0 of every TextUnit array gets the current month's value and element 1 the all-time
 * value. The StdRecord overload takes both periods from the loaded record for the current user and
 * also rescales the parent scroll list's bar. The JsonData overload fills only the league block,
 * straight from server JSON rows. Every array therefore needs at least two elements.
 */
using UnityEngine;
using LitJson;


namespace GameRecord
{
    public class GameRecordLeagueInfo : MonoBehaviour
    {
        /// <summary>
        /// Each array is paired by period: element 0 is the month and element 1 the total. The same
        /// layout holds for every field below.
        /// </summary>
        [SerializeField]
        private TextUnit[] _total_game;
        [SerializeField]
        private TextUnit[] _total_win;
        [SerializeField]
        private TextUnit[] _total_lose;
        [SerializeField]
        private TextUnit[] _total_get_point;
        [SerializeField]
        private TextUnit[] _total_lost_point;
        [SerializeField]
        private TextUnit[] _winning_rate;
        [SerializeField]
        private TextUnit[] _get_point_average;
        [SerializeField]
        private TextUnit[] _lost_point_average;
        /// <summary>
        /// The _ex_ fields mirror the league fields for the exhibition record, which is requested
        /// as type 1.
        /// </summary>
        [SerializeField]
        private TextUnit[] _ex_total_game;
        [SerializeField]
        private TextUnit[] _ex_total_win;
        [SerializeField]
        private TextUnit[] _ex_total_lose;
        [SerializeField]
        private TextUnit[] _ex_total_get_point;
        [SerializeField]
        private TextUnit[] _ex_total_lost_point;
        [SerializeField]
        private TextUnit[] _ex_winning_rate;
        [SerializeField]
        private TextUnit[] _ex_get_point_average;
        [SerializeField]
        private TextUnit[] _ex_lost_point_average;


        public void SetLeagueData(Data.StdRecord std_record)
        {
            { // ★スクロール値セット★
                // Looks for the ScrollControlList on the parent object. When the parent has none,
                // or the list has no bar, the rescale is skipped.
                ScrollControlList _list = gameObject.transform.parent.gameObject.GetComponent<ScrollControlList>();
                if (_list != null)
                {
                    ScrollControlListBar _bar = _list.GetBar();
                    if (_bar != null)
                        _bar.SetScale();
                }
            }


            //---------------------------------
            //リーグデータセット
            //------------------------------------
            Data.StdRecord.RecordData total = std_record.GetRecordData(UserData.GetUserId(), 0, -1);    //type:0 通常リーグ
            // The month is passed as a six-digit year-and-month integer built from the current
            // time. The line above passes -1 to request all-time figures.
            Data.StdRecord.RecordData total_month = std_record.GetRecordData(UserData.GetUserId(), 0, int.Parse(TimeManager.GetNowTime("yyyyMM")));

            //試合数
            _total_game[0].SetText(total_month._game.ToString("#,0"));
            // Counts use "#,0" for group separators, so 12345 games shows as "12,345". Rates and
            // averages below use default formatting.
            _total_game[1].SetText(total._game.ToString("#,0"));
            //勝利数
            _total_win[0].SetText(total_month._win.ToString("#,0"));
            _total_win[1].SetText(total._win.ToString("#,0"));
            //負け数
            _total_lose[0].SetText(total_month._lose.ToString("#,0"));
            _total_lose[1].SetText(total._lose.ToString("#,0"));
            //獲得点数
            _total_get_point[0].SetText(total_month._point.ToString("#,0"));
            _total_get_point[1].SetText(total._point.ToString("#,0"));
            //失点
            _total_lost_point[0].SetText(total_month._lost.ToString("#,0"));
            _total_lost_point[1].SetText(total._lost.ToString("#,0"));
            //勝率
            _winning_rate[0].SetText(total_month._winning_ave + "%");
            _winning_rate[1].SetText(total._winning_ave + "%");
            //平均得点
            _get_point_average[0].SetText(total_month._point_ave.ToString());
            _get_point_average[1].SetText(total._point_ave.ToString());
            //平均失点
            _lost_point_average[0].SetText(total_month._lost_ave.ToString());
            _lost_point_average[1].SetText(total._lost_ave.ToString());

            //---------------------------------
            //エキシビジョンデータセット
            //------------------------------------
            Data.StdRecord.RecordData ex_total = std_record.GetRecordData(UserData.GetUserId(), 1, -1);
            // Same month and total pairing as the league block, with type 1 selecting the
            // exhibition record.
            Data.StdRecord.RecordData ex_total_month = std_record.GetRecordData(UserData.GetUserId(), 1, int.Parse(TimeManager.GetNowTime("yyyyMM")));

            //試合数
            _ex_total_game[0].SetText(ex_total_month._game.ToString("#,0"));
            _ex_total_game[1].SetText(ex_total._game.ToString("#,0"));
            //勝利数
            _ex_total_win[0].SetText(ex_total_month._win.ToString("#,0"));
            _ex_total_win[1].SetText(ex_total._win.ToString("#,0"));
            //負け数
            _ex_total_lose[0].SetText(ex_total_month._lose.ToString("#,0"));
            _ex_total_lose[1].SetText(ex_total._lose.ToString("#,0"));
            //獲得点数
            _ex_total_get_point[0].SetText(ex_total_month._point.ToString("#,0"));
            _ex_total_get_point[1].SetText(ex_total._point.ToString("#,0"));
            //失点
            _ex_total_lost_point[0].SetText(ex_total_month._lost.ToString("#,0"));
            _ex_total_lost_point[1].SetText(ex_total._lost.ToString("#,0"));
            //勝率
            _ex_winning_rate[0].SetText(ex_total_month._winning_ave + "%");
            _ex_winning_rate[1].SetText(ex_total._winning_ave + "%");
            //平均得点
            _ex_get_point_average[0].SetText(ex_total_month._point_ave.ToString());
            _ex_get_point_average[1].SetText(ex_total._point_ave.ToString());
            //平均失点
            _ex_lost_point_average[0].SetText(ex_total_month._lost_ave.ToString());
            _ex_lost_point_average[1].SetText(ex_total._lost_ave.ToString());
        }

        /// <summary>
        /// Reads only the first row ([0]) of each JSON array and updates the league labels, not the
        /// exhibition ones. Each value is parsed with long.Parse from its string form. A fractional
        /// value such as an average, a missing key or an empty array therefore throws, and any
        /// labels after it stay unset. Values go through _text rather than SetText.
        /// </summary>
        public void SetLeagueData(JsonData league_monthly_data_json, JsonData league_total_data_json)
        {
            //試合数
            _total_game[0]._text = Common.GetValueCommaStr(long.Parse(league_monthly_data_json[0]["total_game"].ToString()));
            _total_game[1]._text = Common.GetValueCommaStr(long.Parse(league_total_data_json[0]["total_game"].ToString()));
            //勝利数
            _total_win[0]._text = Common.GetValueCommaStr(long.Parse(league_monthly_data_json[0]["total_win"].ToString()));
            _total_win[1]._text = Common.GetValueCommaStr(long.Parse(league_total_data_json[0]["total_win"].ToString()));
            //負け数
            _total_lose[0]._text = Common.GetValueCommaStr(long.Parse(league_monthly_data_json[0]["total_lose"].ToString()));
            _total_lose[1]._text = Common.GetValueCommaStr(long.Parse(league_total_data_json[0]["total_lose"].ToString()));
            //勝率
            _winning_rate[0]._text = Common.GetValueCommaStr(long.Parse(league_monthly_data_json[0]["winning_rate"].ToString()));
            _winning_rate[1]._text = Common.GetValueCommaStr(long.Parse(league_total_data_json[0]["winning_rate"].ToString()));
            //獲得点数
            _total_get_point[0]._text = Common.GetValueCommaStr(long.Parse(league_monthly_data_json[0]["total_get_point"].ToString()));
            _total_get_point[1]._text = Common.GetValueCommaStr(long.Parse(league_total_data_json[0]["total_get_point"].ToString()));
            //失点
            _total_lost_point[0]._text = Common.GetValueCommaStr(long.Parse(league_monthly_data_json[0]["total_lost_point"].ToString()));
            _total_lost_point[1]._text = Common.GetValueCommaStr(long.Parse(league_total_data_json[0]["total_lost_point"].ToString()));
            //平均得点
            _get_point_average[0]._text = Common.GetValueCommaStr(long.Parse(league_monthly_data_json[0]["get_point_average"].ToString()));
            _get_point_average[1]._text = Common.GetValueCommaStr(long.Parse(league_total_data_json[0]["get_point_average"].ToString()));
            //平均失点
            _lost_point_average[0]._text = Common.GetValueCommaStr(long.Parse(league_monthly_data_json[0]["lost_point_average"].ToString()));
            _lost_point_average[1]._text = Common.GetValueCommaStr(long.Parse(league_total_data_json[0]["lost_point_average"].ToString()));
        }
    }
}
