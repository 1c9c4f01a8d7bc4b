/*
 * Holds a player's team battle info, parsed from a JSON string: their team, base point and deck
 * bonus, with the total being the sum of the two points.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class TeamBtlInfoData
{
    //================================================================
    // メンバ変数.
    //================================================================
    private int _ver            = 0;    // バージョン.
    private int _base_point     = 0;	// 基礎点.
    private int _deck_bonus     = 0;	// デッキボーナス.
    
    private TEAM_BTL_TEAM_ID    _team_id;   // 所属しているチームID.

    //================================================================
    // public関数(GetterSetter).
    //================================================================
    public void fromValueString(string val_str)
    {
        // A null or empty string leaves all fields as they are, including the zero defaults.
        if (string.IsNullOrEmpty(val_str))
        {
            return;
        }

        JsonData rootNode = JsonMapper.ToObject(val_str);
        Dictionary<string, object> root_dict = Common.JsonData2DictionaryEx(rootNode);

        Common.SetMemberValue_fromMetaObj(this, root_dict);
    }

    //----------------
    // 各ステータス.
    //----------------
    public  TEAM_BTL_TEAM_ID GetTeamId()
    {
        return _team_id;
    }

    public  int GetBasePoint()
    {
        return _base_point;
    }

    public  int GetDeckBonus()
    {
        return _deck_bonus;
    }

    public  int GetTotalPoint()
    {
        // For example, a base of 120 plus a deck bonus of 30 gives 150.
        return _base_point + _deck_bonus;
    }

}
