/*
 * Stores one friend match result loaded from a dictionary and works out a win or a loss from its
 * score strings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendMatchResultData
{
		private int _user_id;
		private int _target_id;
		private string _match_date;
		private string _score;
		private string _pk_score;
		private string _match_time;
		private int _target_lv;
		
		public void SetData_fromMetaObj (IDictionary<string, object> meta_obj)
		{
				Common.SetMemberValue_fromMetaObj (this, meta_obj);
		}

		public int GetUserId ()
		{
				return _user_id;
		}

		public int GetTargetId ()
		{
				return _target_id;
		}

		public string GetScore ()
		{
				return _score;
		}

		public string GetPKScore ()
		{
				return _pk_score;
		}

		//0は勝ち、1は負け
		public int GetResult ()
		{
				// Scores are two integers joined by '-', and a larger first number returns 0. So
				// "3-1" returns 0 and "1-2" returns 1. A tie such as "2-2" falls through to the
				// penalty score, where "4-3" returns 0 and a tie or a lower first number returns
				// 1.
				List<string> score_list = Common.SplitText (_score, "-");
				if (int.Parse (score_list [0]) > int.Parse (score_list [1])) {
						return 0;
				} else if (int.Parse (score_list [0]) < int.Parse (score_list [1])) {
						return 1;
				}
				List<string> pkscore_list = Common.SplitText (_pk_score, "-");
				if (int.Parse (pkscore_list [0]) > int.Parse (pkscore_list [1])) {
						return 0;
				} 
				return 1;
		}
}
