/*
 * Holds rental reward master records and a user's rental point result, both filled from a meta
 * dictionary through Common.SetMemberValue_fromMetaObj. RentalRewardDataM also parses its reward
 * string into a node list. RentalPointData returns its integer flags as booleans.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;


[System.Serializable]
public class RentalRewardDataM
{
    private int _reward_id;
    private int _reward_next_id;
    /// <summary>
    /// Raw reward string; SetData_fromMetaObj parses it into _reward_node_list.
    /// </summary>
    private string _reward_list;

    private int _max_rental_point;

    /// <summary>
    /// Starts as an empty list, so it is not null before SetData_fromMetaObj runs.
    /// </summary>
    private List<RewardNode>  _reward_node_list = new List<RewardNode>();


	public 	RentalRewardDataM()	{
    }

    public void	SetData_fromMetaObj(IDictionary<string, object> meta_obj)
    {
        // _reward_node_list is named in the array argument, and the list is then rebuilt from
        // _reward_list. The order matters because the parse needs _reward_list to be filled first.
        Common.SetMemberValue_fromMetaObj( this, meta_obj, new string[]{ "_reward_node_list" });
        _reward_node_list = RewardNode.CreateRewardNodeList_fromStr( _reward_list );
    }


    public int GetRewardId()
    {
        return _reward_id;
    }

    public int GetRewardNextId()
    {
        return _reward_next_id;
    }

    public string GetRewardList()
    {
        return _reward_list;
    }

    public int GetMaxRentalPoint()
    {
        return _max_rental_point;
    }

}



[System.Serializable]
public class RentalPointData
{

    /// <summary>
    /// サーバーから受け取るデータ
    /// </summary>
    private int _user_id;
    private int _rental_point;
    private int _before_rental_point;
    private int _after_rental_point;
    private int	_reward_last_id;		// 最後に報酬を受け取った報酬ID
    private string	_reward_last_time;	// 最後に報酬を受け取った日時 ※ 再計算が必要
    private int _reward_get_flg;		// 今回報酬を取得しした場合に 1 else 0
    private int _multi_get_flg;			// 複数報酬を取得した場合に 1 それ以外 0
    
    public RentalPointData()
    {
    }
    
    public void	SetData_fromMetaObj(IDictionary<string, object> meta_obj)
    {
        Common.SetMemberValue_fromMetaObj( this, meta_obj, new string[0] );
    }


    public int GetUserId()
    {
        return _user_id;
    }

    public int GetRentalPoint()
    {
        return _rental_point;
    }

    public int GetBeforeRentalPoint()
    {
        return _before_rental_point;
    }

    public int GetAfterRentalPoint()
    {
        return _after_rental_point;
    }

    public int GetRewardLastId()
    {
        return _reward_last_id;
    }

    public string GetRewardLastTime()
    {
        return _reward_last_time;
    }

    /// <summary>
    /// Any non-zero value counts as true, not just 1.
    /// </summary>
    public bool GetRewardGetFlg()
    {
        return !(_reward_get_flg == 0);
    }

    public bool GetMultiGetFlg()
    {
        // Uses the same non-zero rule as GetRewardGetFlg.
        return !(_multi_get_flg == 0);
    }
}
