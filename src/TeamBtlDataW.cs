/*
 * Holds the live per-event results for two teams, namely member counts, point totals and point
 * rates, filled either from meta data or from a tab-separated response line. Each getter maps
 * TEAM_BTL_TEAM_ID to the TEAM1 or TEAM2 field and returns a neutral fallback for any other id.
 * Winner and loser are decided by comparing the two point totals.
 */
using System.Collections;
using System.Collections.Generic;
using System;

public class TeamBtlDataW
{
    //================================================================
    // メンバ変数.
    //================================================================
    private int     _exhibition_id;     // 展示№.
    private int     _team1_user_num;    // 参加人数.
    private int     _team2_user_num;    // 参加人数.
    private Int64   _team1_result_point;// チーム１獲得ポイント.
    private Int64   _team2_result_point;// チーム２獲得ポイント.
    private float   _team1_rate;        // チーム１ポイントレート.
    private float   _team2_rate;        // チーム２ポイントレート.

    //================================================================
    // public関数(GetterSetter).
    //================================================================
    // 展示会№取得.
    public int GetExhibitionId()
    {
        return _exhibition_id;
    }

    // チーム別参加人数取得.
    public int  GetTeamUserNum(TEAM_BTL_TEAM_ID team_id)
    {
        switch (team_id)
        {
        case TEAM_BTL_TEAM_ID.TEAM1:    return _team1_user_num;
        case TEAM_BTL_TEAM_ID.TEAM2:    return _team2_user_num;
        default:
            break;
        }

        // Any id other than TEAM1 or TEAM2 reports zero members.
        return 0;
    }

    // ポイントレート取得.
    public float    GetTeamPointRate(TEAM_BTL_TEAM_ID team_id)
    {
        switch (team_id)
        {
        case TEAM_BTL_TEAM_ID.TEAM1:    return _team1_rate;
        case TEAM_BTL_TEAM_ID.TEAM2:    return _team2_rate;
        default:
            break;
        }

        // An unknown team gets a rate of 1.0, which leaves points unchanged if the rate is used as
        // a multiplier.
        return 1.0f;
    }

    // 獲得ポイント数取得.
    public Int64    GetResultPoint(TEAM_BTL_TEAM_ID team_id)
    {
        switch (team_id)
        {
        case TEAM_BTL_TEAM_ID.TEAM1:    return _team1_result_point;
        case TEAM_BTL_TEAM_ID.TEAM2:    return _team2_result_point;
        default:
            break;
        }

        return 0;
    }

    // 勝利チームID取得.
    public TEAM_BTL_TEAM_ID  GetWinnerTeamId()
    {
        // A tie goes to TEAM1. GetLoserTeamId uses the same comparison, so the two methods never
        // return the same team.
        if (_team1_result_point >= _team2_result_point)
        {
            return TEAM_BTL_TEAM_ID.TEAM1;
        }

        return TEAM_BTL_TEAM_ID.TEAM2;
    }

    // 敗北チームID取得.
    public TEAM_BTL_TEAM_ID  GetLoserTeamId()
    {
        if (_team1_result_point >= _team2_result_point)
        {
            return TEAM_BTL_TEAM_ID.TEAM2;
        }

        return TEAM_BTL_TEAM_ID.TEAM1;
    }

    //================================================================
    // public関数(データアクセス).
    //================================================================
    // DBMETAデータから生成.
    public void SetData_fromMetaObj(IDictionary<string, object> meta_obj)
    {
        Common.SetMemberValue_fromMetaObj(this, meta_obj);
    }

    public void SetDataFromResponseStr(string resStr)
    {
        // 区切り文字は現在タブ.
        string[]    tmp_cols        = resStr.Split('\t');

                    // Column 0 is skipped and columns 1 to 7 are read in fixed order, so the line
                    // needs at least eight tab-separated columns. The points are parsed as int
                    // before being widened to Int64, and float.Parse uses the current culture.
                    _exhibition_id          = int.Parse(tmp_cols[1]);       // 展示会ＩＤ.

                    _team1_user_num         = int.Parse(tmp_cols[2]);       // チーム１参加人数.
                    _team2_user_num         = int.Parse(tmp_cols[3]);       // チーム２参加人数.

                    _team1_result_point     = int.Parse(tmp_cols[4]);       // チーム１結果ポイント.
                    _team2_result_point     = int.Parse(tmp_cols[5]);       // チーム２結果ポイント.
                                                    
                    _team1_rate    = float.Parse(tmp_cols[6]);                   // チーム１ポイント倍率.
                    _team2_rate    = float.Parse(tmp_cols[7]);                   // チーム２ポイント倍率.
    }
}
