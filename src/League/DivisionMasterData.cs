/*
 * Holds one division's master record, filled from a string-keyed dictionary. The constructor sets
 * every integer to -1 and both texts to empty. SetDivisionMasterData then overwrites only the
 * fields whose keys are present, so a missing key keeps the earlier value.
 */
using UnityEngine;
using GameLib;
using System.Collections.Generic;

namespace League
{
	public class DivisionMasterData
	{
		public int _league_id;
		public int _division_id;
		public int _now_games;
		public string _popup_promote_title;
		public string _popup_promote_detail;
		public int _championship_num;
		
		public DivisionMasterData()
		{
			_league_id = -1;
			_division_id = -1;
			_now_games = -1;
			_popup_promote_title = string.Empty;
			_popup_promote_detail = string.Empty;
			_championship_num = -1;
		}
		
		public void SetDivisionMasterData(Dictionary<string, System.Object> a_division_data)
		{
			if(a_division_data.ContainsKey("league_id"))
			{
				// Integer entries are unboxed with a direct cast, so each stored object must be a
				// boxed int; a long or a string throws InvalidCastException.
				this._league_id = (int)a_division_data["league_id"];
			}
			if(a_division_data.ContainsKey("division_id"))
			{
				this._division_id = (int)a_division_data["division_id"];
			}
			if(a_division_data.ContainsKey("now_games"))
			{
				this._now_games = (int)a_division_data["now_games"];
			}
			if(a_division_data.ContainsKey("popup_promote_title"))
			{
				// A text entry that is present but null becomes empty rather than keeping the
				// earlier text.
				this._popup_promote_title = string.Empty;
				if(a_division_data["popup_promote_title"] != null)
				{
					this._popup_promote_title = a_division_data["popup_promote_title"].ToString();
				}
			}
			if(a_division_data.ContainsKey("popup_promote_detail"))
			{
				this._popup_promote_detail = string.Empty;
				if(a_division_data["popup_promote_detail"] != null)
				{
					this._popup_promote_detail = a_division_data["popup_promote_detail"].ToString();
				}
			}
			if(a_division_data.ContainsKey("championship_num"))
			{
				this._championship_num = (int)a_division_data["championship_num"];
			}
		}
	}
}
