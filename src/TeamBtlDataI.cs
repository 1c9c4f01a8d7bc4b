/*
 * Holds a user's standing in one team battle: the chosen team, rank, points, a tweet request flag
 * and a world work index. It is filled either from a dictionary or from one tab-separated response
 * record, and TeamBtlData stores the instances keyed by exhibition id.
 */
using System;
using System.Collections.Generic;
using GameLib;

// チームバトル戦績/現在行えるチームバトルの状態
public class TeamBtlDataI
{
    /// <summary>ユーザーID</summary>
    private int _user_id;
    /// <summary>イベントID</summary>
    private int _exhibition_id;
    /// <summary>選択しているチーム(0=所属なし)</summary>
    private TEAM_BTL_TEAM_ID _select_team_id;
    /// <summary>順位</summary>
    private TEAM_BTL_RANK _match_rank;
    /// <summary>チームバトルポイント</summary>
    private int _team_btl_point;
    /// <summary>ツイートの要求が来たかのフラグ</summary>
    private bool _is_tweet;
    /// <summary>自分がワールド戦の時の配置されていたインデックス(0〜) -1=ワールド戦出場なし</summary>
    private WORK_INDEX _world_work_index;

    public void SetData_fromMetaObj(IDictionary<string, object> meta_obj)
    {
        Common.SetMemberValue_fromMetaObj(this, meta_obj);
    }

    public void SetDataFromResponseStr(string resStr)
    {
        // Fields 1 to 6 are exhibition id, team, rank, points, tweet flag and world index. Field 0
        // is not read, so _user_id keeps its default. Any nonzero tweet value counts as true, and
        // at least seven fields are required.
        var datas = resStr.Split('\t');
        _exhibition_id = int.Parse(datas[1]);
        _select_team_id = (TEAM_BTL_TEAM_ID)int.Parse(datas[2]);
        _match_rank = (TEAM_BTL_RANK)int.Parse(datas[3]);
        _team_btl_point = int.Parse(datas[4]);
        _is_tweet = int.Parse(datas[5]) == 0 ? false : true;
        _world_work_index = (WORK_INDEX)int.Parse(datas[6]);
    }

    public int GetExhibitionId() { return _exhibition_id; }
    public int GetUserId() { return _user_id; }
    public TEAM_BTL_TEAM_ID GetSelectTeamId() { return _select_team_id; }
    /// <summary>
    /// GetRank and GetUseActRank return this same value.
    /// </summary>
    public TEAM_BTL_RANK GetMatchRank() { return _match_rank; }
    public TEAM_BTL_RANK GetRank() { return _match_rank; }
    public TEAM_BTL_RANK GetUseActRank() { return _match_rank; }
    public WORK_INDEX GetWorldWorkIndex() { return _world_work_index; }

    /// <summary>
    /// 選択しているチーム名称を元データから取得
    /// </summary>
    /// <param name="team_data_m"></param>
    /// <returns></returns>
    public string GetSelectTeamName(TeamBtlDataM team_data_m)
    {
        // The name comes from the master data passed in; this record holds only the team id.
        return team_data_m.GetTeamName(_select_team_id);
    }

    /// <summary>
    /// 現在のチームバトルのpt
    /// </summary>
    /// <returns></returns>
    public int GetTeamBtlPoint()
    {
        return _team_btl_point;
    }

    /// <summary>
    /// チームに所属しているか 0=所属なし
    /// 所属はしないと試合できない
    /// </summary>
    /// <returns></returns>
    public bool IsEntry()
    {
        if (_select_team_id == TEAM_BTL_TEAM_ID.NONE) return false;
        return true;
    }

    /// <summary>
    /// ツイートするかどうかの判定
    /// </summary>
    /// <returns></returns>
    public bool IsTweet()
    {
        return _is_tweet;
    }
}
