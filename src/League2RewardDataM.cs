/*
 * Holds the master reward definitions for one league division: ten raw reward strings, each parsed
 * into a matching public RewardNode list. Championship and event championship rewards are each
 * split into first and since variants. SetData_fromMetaObj runs the generic fill and then rebuilds
 * every list. The linked division data is attached separately through its setter and is only
 * stored and returned here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class League2RewardDataM
{
	// db
	public int _league_id;
	public int _division_id;
	private string _reward_join; // String
	private string _reward_win; // String
	private string _reward_championship_first; // String
	private string _reward_championship_since; // String
	private string _reward_event_join; // String
	private string _reward_event_win; // String
	private string _reward_event_championship_first; // String
	private string _reward_event_championship_since; // String
	private string _reward_manual; // String
	private string _reward_semi_auto; // String

	
	/// <summary>
	/// Each public list is parsed from the private string with the same base name, e.g.
	/// _reward_win_list from _reward_win.
	/// </summary>
	public List<RewardNode> _reward_join_list;
	public List<RewardNode> _reward_win_list;
	public List<RewardNode> _reward_championship_first_list;
	public List<RewardNode> _reward_championship_since_list;
	public List<RewardNode> _reward_event_join_list;
	public List<RewardNode> _reward_event_win_list;
	public List<RewardNode> _reward_event_championship_first_list;
	public List<RewardNode> _reward_event_championship_since_list;
	public List<RewardNode> _reward_manual_list;
	public List<RewardNode> _reward_semi_auto_list;

	// member
	private League2DivisionDataM _league_division_data_m;

	// ========================================================================================
	//  メソッド
	// ========================================================================================

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public League2RewardDataM()
	{
	}

	public void SetLeagueDivisionDataM( League2DivisionDataM data )
	{
		_league_division_data_m = data;
	}
	
	public League2DivisionDataM GetLeagueDivisionDataM()
	{
		return _league_division_data_m;
	}

	public void SetData_fromMetaObj( IDictionary<string, object> meta_obj )
	{
		// The listed names cover all ten parsed lists and the division link, each of which this
		// class assigns itself.
		Common.SetMemberValue_fromMetaObj( this , meta_obj, 
			new string[]{ "_league_division_data_m" , 
				"_reward_join_list" , 
				"_reward_win_list" , 
				"_reward_championship_first_list" , 
				"_reward_championship_since_list" , 
				"_reward_event_join_list" , 
				"_reward_event_win_list" , 
				"_reward_event_championship_first_list" , 
				"_reward_event_championship_since_list" , 
				"_reward_manual_list" , 
				"_reward_semi_auto_list" 
			} );

		// Must follow the fill, which loads the raw strings; each call reassigns all ten lists.
		_reward_join_list = RewardNode.CreateRewardNodeList_fromStr( _reward_join ); 	
		_reward_win_list = RewardNode.CreateRewardNodeList_fromStr( _reward_win ); 	
		_reward_championship_first_list = RewardNode.CreateRewardNodeList_fromStr( _reward_championship_first ); 	
		_reward_championship_since_list = RewardNode.CreateRewardNodeList_fromStr( _reward_championship_since ); 	
		_reward_event_join_list = RewardNode.CreateRewardNodeList_fromStr( _reward_event_join ); 	
		_reward_event_win_list = RewardNode.CreateRewardNodeList_fromStr( _reward_event_win ); 	
		_reward_event_championship_first_list = RewardNode.CreateRewardNodeList_fromStr( _reward_event_championship_first ); 	
		_reward_event_championship_since_list = RewardNode.CreateRewardNodeList_fromStr( _reward_event_championship_since ); 	
		_reward_manual_list = RewardNode.CreateRewardNodeList_fromStr( _reward_manual ); 	
		_reward_semi_auto_list = RewardNode.CreateRewardNodeList_fromStr( _reward_semi_auto ); 	
	}
}
