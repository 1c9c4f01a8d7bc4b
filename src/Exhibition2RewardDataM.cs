/*
 * Holds the reward tables of one exhibition. SetData_fromMetaObj loads the raw reward strings,
 * turns each into a RewardNode list through RewardNode.CreateRewardNodeList_fromStr, and joins all
 * six lists into one combined list. The owning Exhibition2DataM is linked separately with
 * SetExhibitionDataM. A static helper also builds a minimal Exhibition2DataM from team battle
 * master data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Exhibition2RewardDataM
{
		public int _exhibition_id;
		string _reward_join;
		string _reward_win;
		string _reward_event_join;
		string _reward_event_win;
		string _reward_manual;
		string _reward_semi_auto;

		public List<RewardNode> _reward_join_list = null;
		public List<RewardNode> _reward_win_list = null;
		public List<RewardNode> _reward_event_join_list = null;
		public List<RewardNode> _reward_event_win_list = null;
		public List<RewardNode> _reward_manual_list = null;
		public List<RewardNode> _reward_semi_auto_list = null;

		public List<RewardNode> _reward_all_list = null;
			
		Exhibition2DataM _exhibition_data_m = null;

		public void SetExhibitionDataM (Exhibition2DataM data)
		{
				this._exhibition_data_m = data;
		}

		public Exhibition2DataM GetExhibitionDataM ()
		{
				return this._exhibition_data_m;
		}

		//---------------

		public static Exhibition2DataM CreateDummyData_fromTeamBtlDataM (TeamBtlDataM team_btl_data_m)
		{
				// Copies only the id, image, name and comment, and every other field keeps its
				// default of 0 or null. So IsEvent is false, and IsTeamBtl depends on the copied
				// id alone.
				Exhibition2DataM ret = new Exhibition2DataM ();
				ret._exhibition_id = team_btl_data_m.GetExhibitionId ();
				ret._image = team_btl_data_m.GetImageUrl ();
				ret._name = team_btl_data_m.GetName ();
				ret._comment = team_btl_data_m.GetComment ();
				return ret;
		}
			
		public void SetData_fromMetaObj (IDictionary<string, object> meta_obj)
		{
				// Names of the linked record and the six derived lists, passed to the loader. The
				// lists are built below from the raw strings, and the link comes only from
				// SetExhibitionDataM.
				string[] ary = {
						"_exhibition_data_m",
						"_reward_join_list",
						"_reward_win_list",	
						"_reward_event_join_list",
						"_reward_event_win_list",
						"_reward_manual_list",
						"_reward_semi_auto_list"
				};
				Common.SetMemberValue_fromMetaObj (this, meta_obj, ary);	
				//リストを作る。・
				this._reward_join_list = RewardNode.CreateRewardNodeList_fromStr (this._reward_join);
				this._reward_win_list = RewardNode.CreateRewardNodeList_fromStr (this._reward_win);
				this._reward_event_join_list = RewardNode.CreateRewardNodeList_fromStr (this._reward_event_join);
				this._reward_event_win_list = RewardNode.CreateRewardNodeList_fromStr (this._reward_event_win);
				this._reward_manual_list = RewardNode.CreateRewardNodeList_fromStr (this._reward_manual);
				this._reward_semi_auto_list = RewardNode.CreateRewardNodeList_fromStr (this._reward_semi_auto);

				// A fresh combined list is built on every load, in a fixed order: join, win, event
				// join, event win, manual, semi auto.
				this._reward_all_list = new List<RewardNode> ();
				this._reward_all_list.AddRange (this._reward_join_list);
				this._reward_all_list.AddRange (this._reward_win_list);
				this._reward_all_list.AddRange (this._reward_event_join_list);
				this._reward_all_list.AddRange (this._reward_event_win_list);
				this._reward_all_list.AddRange (this._reward_manual_list);
				this._reward_all_list.AddRange (this._reward_semi_auto_list);
		}
}
