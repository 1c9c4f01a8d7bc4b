/*
 * Holds one matched game: the opponent's profile, both sides' deck characters, scenario ids for
 * each game moment, and the game's league, type, side and state. SetMatchingData reads
 * play_data_str first, then walks every key, skipping null values so those fields keep constructor
 * defaults. Some keys also push values into StdLeague as a side effect. Deck character entries are
 * turned into StdChara objects, and rental characters without appearance data get one looked up
 * from GameMgr.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

namespace League
{
	public class LeagueMatchingData
	{
		public int _target_id;
		public StdLeague.TARGET_TYPE _target_type;
		public int _target_captain_id;
		public int _target_captain_pose;
		public int _target_captain_costume;
		public string _target_name;
		public int _target_lv;
		public string _target_team_name;
		public Dictionary<string, object> _target_head_coach_data;
		public List<object> _myself_deck_chara_list;
		public List<object> _target_deck_chara_list;
		/// <summary>
		/// Maps each game moment to its scenario id text, filled by position from the '|'-separated
		/// adv_id value.
		/// </summary>
		public Dictionary<StdLeague.ADV_TYPE, string> _adv_id;
		public int _league_id;
		public int _division_id;
		public int _exhibition_id;
		public StdLeague.GAME_TYPE _game_type;
		public StdLeague.GAME_SIDE _game_side;
		public StdLeague.GAME_STATE _game_state;
		public int _adjustment_rate;
		public Dictionary<string, int> _boost_chara_flg;
		public int _boost_team_flg;
		public int _before_act;
		public bool _event_flg;
		public int _event_id;
		public string _matching_time;
		public string _cancel_time;
		/// <summary>
		/// Not set in the constructor, so it stays null unless play_data_str is present and
		/// non-null.
		/// </summary>
		public string _play_data_str;
		
		public LeagueMatchingData (){
			_target_id = -1;
			_target_type = StdLeague.TARGET_TYPE.NONE;
			_target_captain_id = -1;
			_target_captain_pose = 0;
			_target_captain_costume = 0;
			_target_name = string.Empty;
			_target_lv = -1;
			_target_team_name = string.Empty;
			_target_head_coach_data = new Dictionary<string, object>();
			_myself_deck_chara_list = new List<object>();
			_target_deck_chara_list = new List<object>();
			_adv_id = new Dictionary<StdLeague.ADV_TYPE, string>();
			_league_id = -1;
			_division_id = -1;
			_exhibition_id = -1;
			_game_type = StdLeague.GAME_TYPE.NONE;
			_game_side = StdLeague.GAME_SIDE.NONE;
			_game_state = StdLeague.GAME_STATE.NONE;
			_adjustment_rate = 0;
			_boost_chara_flg = new Dictionary<string, int>();
			_boost_team_flg = 0;
			_before_act = 0;
			_event_flg = false;
			_event_id = -1;
			_matching_time = string.Empty;
			_cancel_time = string.Empty;
		}
		
		public void SetMatchingData (Dictionary<string, object> a_matching_data)
		{
			// This key is handled before the loop; the switch below has no case for it.
			if (a_matching_data.ContainsKey ("play_data_str") && a_matching_data ["play_data_str"] != null) {
				_play_data_str = a_matching_data ["play_data_str"].ToString ();
			}
			foreach (string _key in a_matching_data.Keys) {
				if (a_matching_data [_key] == null) {
					continue;
				}
				switch (_key) {
				case "target_id":
					_target_id = (int)a_matching_data [_key];
					// Besides storing the id, this hands it to StdLeague.SetUserIdTarget, so
					// loading matching data changes that shared state.
					StdLeague.SetUserIdTarget (_target_id);
					break;
				case "target_type":
					// A boxed int is cast straight to the enum; C# keeps values outside the enum's
					// named members as they are, without error.
					_target_type = (StdLeague.TARGET_TYPE)(int)a_matching_data [_key];
					break;
				case "target_captain_id":
					_target_captain_id = (int)a_matching_data [_key];
					break;
				case "target_captain_pose":
					if (a_matching_data [_key] != null) {
						_target_captain_pose = (int)a_matching_data [_key];
					}
					break;
				case "target_captain_costume":
					if (a_matching_data [_key] != null) {
						_target_captain_costume = (int)a_matching_data [_key];
					}
					break;
				case "target_name":
					_target_name = a_matching_data [_key].ToString ();
					break;
				case "target_lv":
					if (a_matching_data [_key] != null) {
						_target_lv = (int)a_matching_data [_key];
					}
					break;
				case "target_team_name":
					_target_team_name = a_matching_data [_key].ToString ();
					break;
				case "adv_id":
					// Position decides the type: 0 GAME_START, 1 GAME_WIN, 2 GAME_DRAW, 3
					// GAME_LOSE, 4 GAME_PROMOTE, 5 GAME_DEMOTE, 6 GAME_NORMAL. For example, a
					// value with three parts fills only the start, win and draw entries.
					List<string> _split_adv_id = Common.SplitText (a_matching_data [_key].ToString (), "|");
					for (int _i = 0; _i < _split_adv_id.Count; _i++) {
						StdLeague.ADV_TYPE _ADV_TYPE = StdLeague.ADV_TYPE.NONE;
						switch (_i) {
						case 0:
							_ADV_TYPE = StdLeague.ADV_TYPE.GAME_START;
							break;
						case 1:
							_ADV_TYPE = StdLeague.ADV_TYPE.GAME_WIN;
							break;
						case 2:
							_ADV_TYPE = StdLeague.ADV_TYPE.GAME_DRAW;
							break;
						case 3:
							_ADV_TYPE = StdLeague.ADV_TYPE.GAME_LOSE;
							break;
						case 4:
							_ADV_TYPE = StdLeague.ADV_TYPE.GAME_PROMOTE;
							break;
						case 5:
							_ADV_TYPE = StdLeague.ADV_TYPE.GAME_DEMOTE;
							break;
						case 6:
							_ADV_TYPE = StdLeague.ADV_TYPE.GAME_NORMAL;
							break;
						default:
							break;
						}
						_adv_id.Add (_ADV_TYPE, _split_adv_id [_i]);
					}
					break;
				case "league_id":
					_league_id = (int)a_matching_data [_key];
					break;
				case "division_id":
					_division_id = (int)a_matching_data [_key];
					break;
				case "exhibition_id":
					_exhibition_id = (int)a_matching_data [_key];
					break;
				case "game_type":
					_game_type = (StdLeague.GAME_TYPE)(int)a_matching_data [_key];
					break;
				case "game_side":
					_game_side = (StdLeague.GAME_SIDE)(int)a_matching_data [_key];
					break;
				// The input key is "state", not "game_state".
				case "state":
					_game_state = (StdLeague.GAME_STATE)(int)a_matching_data [_key];
					break;
				case "adjustment_rate":
					_adjustment_rate = (int)a_matching_data [_key];
					break;
				case "boost_chara_flg":
					_boost_chara_flg.Add ("man_id", -1);
					_boost_chara_flg.Add ("boost_flg", -1);
					StdLeague.SetBoostCharaFlg (_boost_chara_flg ["man_id"].ToString () + "," + _boost_chara_flg ["boost_flg"].ToString ());
					break;
				case "before_act":
					if (a_matching_data [_key] != null) {
						// These three are parsed from text rather than unboxed, so numeric strings
						// and other numeric types are accepted; event_flg is true only for 1.
						_before_act = int.Parse (a_matching_data [_key].ToString ());
					}
					break;
				case "event_flg":
					if (a_matching_data [_key] != null) {
						_event_flg = (int.Parse (a_matching_data [_key].ToString ()) == 1) ? true : false;
					}
					break;
				case "event_id":
					if (a_matching_data [_key] != null) {
						_event_id = int.Parse (a_matching_data [_key].ToString ());
					}
					break;
				case "matching_time":
					_matching_time = a_matching_data [_key].ToString ();
					break;
				case "cancel_time":
					_cancel_time = a_matching_data [_key].ToString ();
					break;
				case "myself_deck_chara_list":
					if (a_matching_data [_key] != null) {
						// The inner dictionary's keys are ignored, and characters are appended in
						// the order its Values enumerate.
						Dictionary<string, object> _temp_chara_list = (Dictionary<string, object>)a_matching_data [_key];
						foreach(Dictionary<string, object> _each_chara_data in _temp_chara_list.Values){
							object _chara_data = null;
							// ARBEIT characters become CharaBaseData; all others become
							// CharaDataEx, which may have its appearance replaced below.
							if(StdChara.GetCharaType(int.Parse(_each_chara_data["chara_id"].ToString())) == StdChara.CHARA_TYPE.ARBEIT){
								StdChara.CharaBaseData _temp_chara_data = new StdChara.CharaBaseData(_each_chara_data);
								_chara_data = _temp_chara_data;
							}else{
								StdChara.CharaDataEx _temp_chara_data = new StdChara.CharaDataEx(_each_chara_data, true);
								if(_temp_chara_data.IsRental){
									// appearance_data is read with the indexer, so every
									// non-ARBEIT rental entry must carry that key, even with a
									// null value; a missing key throws KeyNotFoundException.
									if (_each_chara_data ["appearance_data"] == null) {
										// The appearance is looked up by the character's id, pose
										// and costume. If appearance_skill_id is given, it
										// overrides the looked-up skill id, and its skill data is
										// fetched before ChangeAppearance applies it. A null
										// lookup leaves the character unchanged.
										StdChara.AppearanceData _appearance_data = GameMgr.GetInstance ().GetAppearanceData (_temp_chara_data._chara_id, _temp_chara_data._pose, _temp_chara_data._costume);
										if (_appearance_data != null) {
											if (_each_chara_data.ContainsKey ("appearance_skill_id")) {
												_appearance_data._skill_id = int.Parse (_each_chara_data ["appearance_skill_id"].ToString ());
												_appearance_data._skill_data = GameMgr.GetInstance ().GetSkillData (_appearance_data._skill_id);
											}
											_temp_chara_data.ChangeAppearance (_appearance_data);
										}
									}
								}
								_chara_data = _temp_chara_data;
							}
							_myself_deck_chara_list.Add(_chara_data);
						}
					}
					break;
				case "target_deck_chara_list":
					if (a_matching_data [_key] != null) {
						Dictionary<string, object> _temp_chara_list = (Dictionary<string, object>)a_matching_data [_key];
						// Same conversion as for myself_deck_chara_list, applied to the opponent's
						// characters and stored in _target_deck_chara_list.
						foreach (Dictionary<string, object> _each_chara_data in _temp_chara_list.Values) {
							object _chara_data = null;
							if (StdChara.GetCharaType (int.Parse (_each_chara_data ["chara_id"].ToString ())) == StdChara.CHARA_TYPE.ARBEIT) {
								StdChara.CharaBaseData _temp_chara_data = new StdChara.CharaBaseData (_each_chara_data);
								_chara_data = _temp_chara_data;
							} else {
								StdChara.CharaDataEx _temp_chara_data = new StdChara.CharaDataEx (_each_chara_data, true);
								if (_temp_chara_data.IsRental) {
									if (_each_chara_data ["appearance_data"] == null) {
										StdChara.AppearanceData _appearance_data = GameMgr.GetInstance ().GetAppearanceData (_temp_chara_data._chara_id, _temp_chara_data._pose, _temp_chara_data._costume);
										if (_appearance_data != null) {
											if (_each_chara_data.ContainsKey ("appearance_skill_id")) {
												_appearance_data._skill_id = int.Parse (_each_chara_data ["appearance_skill_id"].ToString ());
												_appearance_data._skill_data = GameMgr.GetInstance ().GetSkillData (_appearance_data._skill_id);
											}
											_temp_chara_data.ChangeAppearance (_appearance_data);
										}
									}
								}
								_chara_data = _temp_chara_data;
							}
							_target_deck_chara_list.Add (_chara_data);
						}
					}
					break;
				default:
					break;
				}
			}
		}
	}
}
