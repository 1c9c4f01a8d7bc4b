/*
 * Fills a record screen where each statistic has two text slots: index 0 for the monthly figure
 * and index 1 for the total. One overload reads both rows from a Data.StdRecord for the current
 * user. The other reads them from element 0 of two JSON results. Every serialized array therefore
 * needs at least two TextUnit entries.
 */
using UnityEngine;
using LitJson;
using Data;

namespace GameRecord
{
    public class GameRecordExhibitionInfo : MonoBehaviour {

        [SerializeField]
        private TextUnit[] _total_game;
        [SerializeField]
        private TextUnit[] _win_point;
        [SerializeField]
        private TextUnit[] _total_win;
        [SerializeField]
        private TextUnit[] _total_lose;
        [SerializeField]
        private TextUnit[] _total_draw;
        [SerializeField]
        private TextUnit[] _winning_rate;
        [SerializeField]
        private TextUnit[] _total_get_point;
        [SerializeField]
        private TextUnit[] _total_lost_point;
        [SerializeField]
        private TextUnit[] _get_point_average;
        [SerializeField]
        private TextUnit[] _lost_point_average;

        /// <summary>
        /// 表示情報を外から取得
        /// </summary>
        public void SetExhibitionData(Data.StdRecord std_record)
        {
            // The total row is requested with -1 as the third argument. The monthly row is
            // requested with the int parsed from TimeManager's six-digit "yyyyMM" string. This
            // overload never writes _win_point.
            StdRecord.RecordData l_recoTotalData    = std_record.GetRecordData(UserData.GetUserId(), 1, -1);
            StdRecord.RecordData l_recoMonthlyData  = std_record.GetRecordData(UserData.GetUserId(), 1, int.Parse(TimeManager.GetNowTime("yyyyMM")));

            // "#,0" groups thousands and always prints at least one digit, so 12345 shows as
            // "12,345" and 0 shows as "0"; the separator follows the current culture.
            _total_game[0].SetText(          l_recoMonthlyData._game       .ToString("#,0")     , 0);
            _total_game[1].SetText(          l_recoTotalData._game         .ToString("#,0")     , 0);
            _total_win[0] .SetText(          l_recoMonthlyData._win        .ToString("#,0")     , 0);
            _total_win[1] .SetText(          l_recoTotalData._win          .ToString("#,0")     , 0);
            _total_lose[0].SetText(          l_recoMonthlyData._lose       .ToString("#,0")     , 0);
            _total_lose[1].SetText(          l_recoTotalData._lose         .ToString("#,0")     , 0);
            _total_draw[0].SetText(          l_recoMonthlyData._draw       .ToString("#,0")     , 0);
            _total_draw[1].SetText(          l_recoTotalData._draw         .ToString("#,0")     , 0);
            // The rate is joined to "%" using its default string form, so it gets no grouping.
            _winning_rate[0].SetText(        l_recoMonthlyData._winning_ave + "%"               , 0);
            _winning_rate[1].SetText(        l_recoTotalData._winning_ave + "%"                 , 0);
            _total_get_point[0].SetText(     l_recoMonthlyData._point      .ToString("#,0")     , 0);
            _total_get_point[1].SetText(     l_recoTotalData._point        .ToString("#,0")     , 0);
            _total_lost_point[0].SetText(    l_recoMonthlyData._lost       .ToString("#,0")     , 0);
            _total_lost_point[1].SetText(    l_recoTotalData._lost         .ToString("#,0")     , 0);
            // The averages use plain ToString with no grouping pattern.
            _get_point_average[0].SetText(   l_recoMonthlyData._point_ave  .ToString()          , 0);
            _get_point_average[1].SetText(   l_recoTotalData._point_ave    .ToString()          , 0);
            _lost_point_average[0].SetText(  l_recoMonthlyData._lost_ave   .ToString()          , 0);
            _lost_point_average[1].SetText(  l_recoTotalData._lost_ave     .ToString()          , 0);
        }

        /// <summary>
        /// Both arguments must be JSON arrays whose element 0 holds every key read below. Each
        /// value is stringified, parsed as a long and formatted by Common.GetValueCommaStr. Unlike
        /// the other overload, this one assigns _text directly instead of calling SetText, and it
        /// also fills _win_point.
        /// </summary>
        public void SetExhibitionData(JsonData monthly_data_json, JsonData total_data_json)
        {
            _total_game[0]._text = Common.GetValueCommaStr(long.Parse(monthly_data_json[0]["total_game"].ToString()));
            _total_game[1]._text = Common.GetValueCommaStr(long.Parse(total_data_json[0]["total_game"].ToString()));
            _win_point[0]._text = Common.GetValueCommaStr(long.Parse(monthly_data_json[0]["win_point"].ToString()));
            _win_point[1]._text = Common.GetValueCommaStr(long.Parse(total_data_json[0]["win_point"].ToString()));
            _total_win[0]._text = Common.GetValueCommaStr(long.Parse(monthly_data_json[0]["total_win"].ToString()));
            _total_win[1]._text = Common.GetValueCommaStr(long.Parse(total_data_json[0]["total_win"].ToString()));
            _total_lose[0]._text = Common.GetValueCommaStr(long.Parse(monthly_data_json[0]["total_lose"].ToString()));
            _total_lose[1]._text = Common.GetValueCommaStr(long.Parse(total_data_json[0]["total_lose"].ToString()));
            _total_draw[0]._text = Common.GetValueCommaStr(long.Parse(monthly_data_json[0]["total_draw"].ToString()));
            _total_draw[1]._text = Common.GetValueCommaStr(long.Parse(total_data_json[0]["total_draw"].ToString()));
            // Because the rate and both averages go through long.Parse, they must arrive as whole
            // numbers.
            _winning_rate[0]._text = Common.GetValueCommaStr(long.Parse(monthly_data_json[0]["winning_rate"].ToString()));
            _winning_rate[1]._text = Common.GetValueCommaStr(long.Parse(total_data_json[0]["winning_rate"].ToString()));
            _total_get_point[0]._text = Common.GetValueCommaStr(long.Parse(monthly_data_json[0]["total_get_point"].ToString()));
            _total_get_point[1]._text = Common.GetValueCommaStr(long.Parse(total_data_json[0]["total_get_point"].ToString()));
            _total_lost_point[0]._text = Common.GetValueCommaStr(long.Parse(monthly_data_json[0]["total_lost_point"].ToString()));
            _total_lost_point[1]._text = Common.GetValueCommaStr(long.Parse(total_data_json[0]["total_lost_point"].ToString()));
            _get_point_average[0]._text = Common.GetValueCommaStr(long.Parse(monthly_data_json[0]["get_point_average"].ToString()));
            _get_point_average[1]._text = Common.GetValueCommaStr(long.Parse(total_data_json[0]["get_point_average"].ToString()));
            _lost_point_average[0]._text = Common.GetValueCommaStr(long.Parse(monthly_data_json[0]["lost_point_average"].ToString()));
            _lost_point_average[1]._text = Common.GetValueCommaStr(long.Parse(total_data_json[0]["lost_point_average"].ToString()));
        }
    }
}
