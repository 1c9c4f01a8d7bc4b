/*
 * Caches team battle state from a server response. User records are keyed by exhibition id, with
 * their arrival order kept in a parallel list, and world ranking records are also keyed by id. The
 * load time, rounded down to the hour, decides freshness through IsValid. SetTeamBtlDataI patches
 * single user records between full loads.
 */
using System;
using System.Collections.Generic;
using GameLib;
using LitJson;

public class TeamBtlData
{
    // 各モードのユーザー情報
    private DateTime _setDataDate;
    /// <summary>
    /// Keeps ids in insertion order so GetTeamBtlDataIWithIndex can address records by position.
    /// </summary>
    private List<int> _userDataIndexList;
    public Dictionary<int, TeamBtlDataI> _userDataList;

    //世界ランキング情報
    public Dictionary<int, TeamBtlDataW> _worldDataList;

    public void SetResponseData(Dictionary<string, object> resDict)
    {
        var strI = resDict["i"].ToString();
        _userDataList = new Dictionary<int, TeamBtlDataI>();
        _userDataIndexList = new List<int>();

        // Each '|'-separated record is parsed by TeamBtlDataI; a repeated exhibition id makes
        // Dictionary.Add throw.
        if (!string.IsNullOrEmpty(strI))
        {
            var arrI = strI.Split('|');

            for (var i = 0; i < arrI.Length; i++)
            {
                var tbD = new TeamBtlDataI();
                tbD.SetDataFromResponseStr(arrI[i]);
                _userDataList.Add(tbD.GetExhibitionId(), tbD);
                _userDataIndexList.Add(tbD.GetExhibitionId());
            }
        }

        // 世界
        var strW = resDict["w"].ToString();
        _worldDataList = new Dictionary<int, TeamBtlDataW>();
        if (!string.IsNullOrEmpty(strW))
        {
            var arrW = strW.Split('|');

            for (var i = 0; i < arrW.Length; i++)
            {
                var tbD = new TeamBtlDataW();
                tbD.SetDataFromResponseStr(arrW[i]);
                _worldDataList.Add(tbD.GetExhibitionId(), tbD);
            }
        }

        strW = resDict["w"].ToString();
        _setDataDate = TimeManager.GetNowDateTime();
        // Seconds and minutes are removed, so a load at 14:37 is stored as 14:00 and stays valid
        // by IsValid until 15:00.
        _setDataDate = _setDataDate.AddSeconds(-_setDataDate.Second);
        _setDataDate = _setDataDate.AddMinutes(-_setDataDate.Minute);
    }

    public void SetTeamBtlDataI(TeamBtlDataI data_i)
    {
        // Resets the timestamp to a fixed constant, so IsValid reports false whenever the current
        // time is an hour or more past it.
        _setDataDate = TimeManager.String2DateTime2("20160101000000");
        if (_userDataList == null)
        {
            _userDataList = new Dictionary<int, TeamBtlDataI>();
            _userDataIndexList = new List<int>();
        }

        var exhibition_id = data_i.GetExhibitionId();
        if (!_userDataList.ContainsKey(data_i.GetExhibitionId()))
        {
            _userDataList.Add(exhibition_id, data_i);
            _userDataIndexList.Add(exhibition_id);
        }
        else
        {
            // Replacing a record keeps the id's original position in the index list.
            _userDataList[exhibition_id] = data_i;
        }
    }

    public bool IsValid()
    {
        var nowDateTime = TimeManager.GetNowDateTime();
        var span = nowDateTime - _setDataDate;
        // Truncating TotalHours means any span under one whole hour counts as fresh.
        if ((int)span.TotalHours == 0)
        {
            return true;
        }

        return false;
    }

    public TeamBtlDataI GetTeamBtlDataIWithIndex(int index)
    {
        // An index at or past the end returns null.
        if (index >= _userDataIndexList.Count)
        {
            return null;
        }

        var exhibition_id = _userDataIndexList[index];
        return GetTeamBtlDataI(exhibition_id);
    }

    public TeamBtlDataI GetTeamBtlDataI(int exhibition_id)
    {
        if (!_userDataList.ContainsKey(exhibition_id))
        {
            return null;
        }

        return _userDataList[exhibition_id];
    }

    public TeamBtlDataW GetTeamBtlDataW(int exhibition_id)
    {
        if (!_worldDataList.ContainsKey(exhibition_id))
        {
            return null;
        }

        return _worldDataList[exhibition_id];
    }
}
