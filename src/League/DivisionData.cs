/*
 * Holds one league division's settings and the player's standing in it, filled from a string-keyed
 * dictionary. The constructor sets every number to -1, strings to empty and flags to false, and
 * SetDivisionData overwrites only the keys it finds, so -1 survives for anything missing. Along
 * the way it parses the packed result history string into a list of result/point entries and
 * converts each known reward category through GameMgr. It marks the division as new when no games
 * have been played. Two nested enums give named values for a division's challenge status and a
 * fixed point scale per result.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

namespace League
{
	public class DivisionData
	{
		public int _league_id;
		public int _division_id;
		public string _name;
		public int _use_act;
		public int _use_condition;
		public int _point_win;
		public int _point_draw;
		public int _point_lose;
		public int _promote_point;
		public bool _promote_flg;
		public int _demote_point;
		public bool _demote_flg;
		public int _max_games;
		public int _adjustment_rate;
		public int _reward_g_base;
		public int _reward_fan_base;
		public int _reward_owner_exp_base;
		public int _reward_chara_exp_base;
		public int _reward_favor_base;
		public string _popup_promote_title;
		public string _popup_promote_detail;
		public int _now_point;
		public int _best_point;
		public int _now_chain_win;
		public int _best_chain_win;
		public int _now_games;
		public int _total_games;
		public int _total_win;
		public int _total_lose;
		public int _total_draw;
		public int _championship_num;
		/// <summary>
		/// One entry per past game, each a dictionary with a "result" key holding a
		/// StdLeagueResult.GAME_RESULT and a "point" key holding an int; SetDivisionData is the
		/// only code here that adds to it.
		/// </summary>
		public List<Dictionary<string, object>> _result_shift_log;
		public bool _now_flg;
		public bool _progress_flg;
		public bool _new_flg;
		/// <summary>
		/// Maps a reward category name to its converted reward objects; a category whose input
		/// value was null is stored with a null list rather than left out.
		/// </summary>
		public Dictionary<string, List<GameLib.ObjectData>> _reward_list;


		/// <summary>
		/// Every numeric field starts at -1 and keeps it when its key is absent from the input; the
		/// two collections start empty so SetDivisionData can append to them.
		/// </summary>
		public DivisionData (){
			_league_id = -1;
			_division_id = -1;
			_name = string.Empty;
			_use_act = -1;
			_use_condition = -1;
			_point_win = -1;
			_point_draw = -1;
			_point_lose = -1;
			_promote_point = -1;
			_promote_flg = false;
			_demote_point = -1;
			_demote_flg = false;
			_max_games = -1;
			_adjustment_rate = -1;
			_reward_g_base = -1;
			_reward_fan_base = -1;
			_reward_owner_exp_base = -1;
			_reward_chara_exp_base = -1;
			_reward_favor_base = -1;
			_popup_promote_title = string.Empty;
			_popup_promote_detail = string.Empty;
			_now_point = -1;
			_best_point = -1;
			_now_chain_win = -1;
			_best_chain_win = -1;
			_now_games = -1;
			_total_games = -1;
			_total_win = -1;
			_total_lose = -1;
			_total_draw = -1;
			_championship_num = -1;
			_result_shift_log = new List<Dictionary<string, object>>();
			_now_flg = false;
			_progress_flg = false;
			_new_flg = false;
			_reward_list = new Dictionary<string, List<GameLib.ObjectData>>();
		}
		
		/// <summary>
		/// Walks the input keys once and copies each recognised one into its field; unknown keys
		/// fall to default and are ignored. Numeric entries are unboxed with (int), so they must
		/// hold exactly a boxed int, and each flag becomes true only for the value 1.
		/// </summary>
		public void SetDivisionData (Dictionary<string, object> a_division_data)
		{
			foreach (string _key in a_division_data.Keys) {
				switch (_key) {
				case "league_id":
					_league_id = (int)a_division_data [_key];
					break;
				case "division_id":
					_division_id = (int)a_division_data [_key];
					break;
				case "name":
					_name = a_division_data [_key].ToString ();
					break;
				case "use_act":
					_use_act = (int)a_division_data [_key];
					break;
				case "use_condition":
					_use_condition = (int)a_division_data [_key];
					break;
				case "point_win":
					_point_win = (int)a_division_data [_key];
					break;
				case "point_draw":
					_point_draw = (int)a_division_data [_key];
					break;
				case "point_lose":
					_point_lose = (int)a_division_data [_key];
					break;
				case "promote_point":
					_promote_point = (int)a_division_data [_key];
					break;
				case "promote_flg":
					_promote_flg = ((int)a_division_data [_key] == 1) ? true : false;
					break;
				case "demote_point":
					_demote_point = (int)a_division_data [_key];
					break;
				case "demote_flg":
					_demote_flg = ((int)a_division_data [_key] == 1) ? true : false;
					break;
				case "max_games":
					_max_games = (int)a_division_data [_key];
					break;
				case "adjustment_rate":
					_adjustment_rate = (int)a_division_data [_key];
					break;
				case "reward_g_base":
					_reward_g_base = (int)a_division_data [_key];
					break;
				case "reward_fan_base":
					_reward_fan_base = (int)a_division_data [_key];
					break;
				case "reward_owner_exp_base":
					_reward_owner_exp_base = (int)a_division_data [_key];
					break;
				case "reward_chara_exp_base":
					_reward_chara_exp_base = (int)a_division_data [_key];
					break;
				case "reward_favor_base":
					_reward_favor_base = (int)a_division_data [_key];
					break;
				case "popup_promote_title":
					// Unlike name, these two accept a null value and store an empty string
					// instead.
					_popup_promote_title = (a_division_data [_key] != null) ? a_division_data [_key].ToString() : string.Empty;
					break;
				case "popup_promote_detail":
					_popup_promote_detail = (a_division_data [_key] != null) ? a_division_data [_key].ToString() : string.Empty;
					break;
				case "now_point":
					_now_point = (int)a_division_data [_key];
					break;
				case "best_point":
					_best_point = (int)a_division_data [_key];
					break;
				case "now_chain_win":
					_now_chain_win = (int)a_division_data [_key];
					break;
				case "best_chain_win":
					_best_chain_win = (int)a_division_data [_key];
					break;
				case "now_games":
					_now_games = (int)a_division_data [_key];
					break;
				case "total_games":
					_total_games = (int)a_division_data [_key];
					break;
				case "total_win":
					_total_win = (int)a_division_data [_key];
					break;
				case "total_lose":
					_total_lose = (int)a_division_data [_key];
					break;
				case "total_draw":
					_total_draw = (int)a_division_data [_key];
					break;
				case "championship_num":
					_championship_num = (int)a_division_data [_key];
					break;
				case "result_shift_log":
					if(a_division_data [_key] != null){
						Common.Log("result_shift_log = " + a_division_data[_key].ToString());
						// The history arrives as one string: entries are separated by '|' and each
						// entry has the form 'result,point'.
						List<string> _split_result_shift_log = Common.SplitText (a_division_data [_key].ToString(), "|");
						Common.Log("split_result_shift_log.Count = " + _split_result_shift_log.Count);
						foreach (string _each_result_shift_log in _split_result_shift_log) {
							List<string> _split_each_result_shift_log = Common.SplitText(_each_result_shift_log, ",");
							StdLeagueResult.GAME_RESULT _result = StdLeagueResult.GAME_RESULT.NONE;
							int _point = 0;
							// An entry that does not split into exactly two parts is still added,
							// as NONE with point 0, so the list keeps one element per '|' piece.
							if(_split_each_result_shift_log.Count == 2){
								// The first part is parsed and cast; only LOSE, WIN and DRAW are
								// kept, and any other number leaves the result at NONE while the
								// point is still read from the second part. Non-numeric text makes
								// int.Parse throw.
								switch((StdLeagueResult.GAME_RESULT)(int.Parse(_split_each_result_shift_log[0]))){
								case StdLeagueResult.GAME_RESULT.LOSE:
								case StdLeagueResult.GAME_RESULT.WIN:
								case StdLeagueResult.GAME_RESULT.DRAW:
									_result = (StdLeagueResult.GAME_RESULT)(int.Parse(_split_each_result_shift_log[0]));
									break;
								}
								_point = int.Parse(_split_each_result_shift_log[1]);
							}
							Dictionary<string, object> _temp_result_shift_log_data = new Dictionary<string, object>{{"result", _result}, {"point", _point}};
							_result_shift_log.Add(_temp_result_shift_log_data);
						}
					}			
					break;
				case "now_flg":
					_now_flg = ((int)a_division_data [_key] == 1) ? true : false;
					break;
				case "progress_flg":
					_progress_flg = ((int)a_division_data [_key] == 1) ? true : false;
					break;
				case "reward_list":
					// The value must be a nested dictionary; only the six listed categories are
					// read, and other keys inside it are ignored.
					Dictionary<string, object> _temp_reward_list = (Dictionary<string, object>)a_division_data [_key];
					foreach(string _reward_key in _temp_reward_list.Keys){
						switch(_reward_key){
						case "reward_join":
						case "reward_win":
						case "reward_championship_first":
						case "reward_championship_since":
						case "reward_manual":
						case "reward_semi_auto":
							if(_temp_reward_list[_reward_key] != null){
								Common.Log("reward_list[" + _reward_key + "] = " + _temp_reward_list[_reward_key]);
								_reward_list.Add(_reward_key, GameMgr.GetInstance().ConvertObjectDataList(_temp_reward_list[_reward_key].ToString(), true));
							}else{
								_reward_list.Add(_reward_key, null);
							}
							break;
						}
					}
					break;
				default:
					break;
				}
			}
			// Runs after every key has been read, so it sees the final _total_games; a missing
			// total_games leaves -1, which also counts as new. The flag is only ever raised here,
			// never cleared.
			if (_total_games <= 0) {
				_new_flg = true;
			}
		}
		
		/// <summary>
		/// Named outcomes for whether the division can be entered; NONE (-1) sits outside the 0..3
		/// range of the other cases.
		/// </summary>
		public enum DIVISION_CASE
		{
			NONE				= -1,
			CHALLENGE			= 0,
			RETRY				= 1,
			CANNOT_CHALLENGE	= 2,
			SHORT_MAX_ACT		= 3
		};
		
		/// <summary>
		/// Fixed points per result, separate from the per-division _point_win, _point_draw and
		/// _point_lose loaded from data; at this scale 2 wins, 1 draw and 1 loss give 3+3+1+0 = 7.
		/// </summary>
		public enum RANK_POINT
		{
			WIN		= 3,
			DRAW	= 1,
			LOSE	= 0
		};
	}
}
