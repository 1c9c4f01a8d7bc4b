/*
 * Holds one event point reward tier, filled from a meta object, and turns its item string into a
 * list of RewardNode entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventPointRewardData 
{
	public int _event_id;
	public int _reward_id;		// boost_schedule_event_point_rewardid
	public int _point;		

	// item_list
	public List<RewardNode> _item_data_list = new List<RewardNode>();
	private string _item_data;

	public void SetData_fromMetaObj( IDictionary<string , object> meta_obj )
	{
		Common.SetMemberValue_fromMetaObj( this , meta_obj , new string[]{ "_item_data_list" } );
		// Must run after the generic fill, which may set _item_data.
		_item_data_list = RewardNode.CreateRewardNodeList_fromStr( _item_data );
	}
}
