/*
 * Models a league deck as fixed-size slot lists: 11 starting members, 3 bench slots and 1 friend
 * slot, each a dictionary with man_id, chara_id and chara_data. The constructor creates every slot
 * with -1 ids and null data. SetDeckData fills them from a flat key/value dictionary, skipping
 * null values so those slots keep their defaults. Character objects come from the nested
 * deck_chara_list, whose numeric keys give one overall slot index that is split across the three
 * lists.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

namespace League
{
	public class LeagueDeckData
	{
		public int _deck_id;
		public int _head_coach_man_id;
		/// <summary>
		/// Holds 11 entries after construction; index i is filled by the input keys member(i+1) and
		/// member_chara_id(i+1).
		/// </summary>
		public List<Dictionary<string, object>> _member_list;
		public List<Dictionary<string, object>> _bench_list;
		public List<Dictionary<string, object>> _friend_list;
		public bool _open_flg;
		public string _create_time;
		public string _update_time;
		public Dictionary<string, object> _head_coach_data;
		public Dictionary<string, object> _captain_data;
		
		public LeagueDeckData ()
		{
			_deck_id = -1;
			_head_coach_man_id = -1;
			_member_list = new List<Dictionary<string, object>> ();
			_bench_list = new List<Dictionary<string, object>> ();
			_friend_list = new List<Dictionary<string, object>> ();
			// Slots are created up front so SetDeckData can write by index without adding; each
			// starts with -1 ids and null chara_data.
			for (int _i = 0; _i < 11; _i++) {
				_member_list.Add(new Dictionary<string, object>());
				_member_list[_i]["man_id"] = -1;
				_member_list[_i]["chara_id"] = -1;
				_member_list[_i]["chara_data"] = null;
			}
			for (int _i = 0; _i < 3; _i++) {
				_bench_list.Add(new Dictionary<string, object>());
				_bench_list[_i]["man_id"] = -1;
				_bench_list[_i]["chara_id"] = -1;
				_bench_list[_i]["chara_data"] = null;
			}
			for (int _i = 0; _i < 1; _i++) {
				_friend_list.Add(new Dictionary<string, object>());
				_friend_list[_i]["man_id"] = -1;
				_friend_list[_i]["chara_id"] = -1;
				_friend_list[_i]["chara_data"] = null;
			}
			_open_flg = false;
			_create_time = string.Empty;
			_update_time = string.Empty;
			_head_coach_data = new Dictionary<string, object>();
			_captain_data = new Dictionary<string, object>();
		}
		
		/// <summary>
		/// Copies recognised keys into the pre-built slots. Numeric values are unboxed with (int)
		/// and must be boxed ints, and open_flg is true only for 1. Unknown keys are ignored.
		/// </summary>
		public void SetDeckData (Dictionary<string, object> a_deck_data)
		{
			foreach (string _key in a_deck_data.Keys) {
				if (a_deck_data [_key] == null) {
					continue;
				}
				switch (_key) {
				case "deck_id":
					_deck_id = (int)a_deck_data [_key];
					break;
				// memberN writes slot N-1, so member1 goes to _member_list[0]; the bench keys
				// follow the same pattern into _bench_list.
				case "member1":
					_member_list [0] ["man_id"] = (int)a_deck_data [_key];
					break;
				case "member2":
					_member_list [1] ["man_id"] = (int)a_deck_data [_key];
					break;
				case "member3":
					_member_list [2] ["man_id"] = (int)a_deck_data [_key];
					break;
				case "member4":
					_member_list [3] ["man_id"] = (int)a_deck_data [_key];
					break;
				case "member5":
					_member_list [4] ["man_id"] = (int)a_deck_data [_key];
					break;
				case "member6":
					_member_list [5] ["man_id"] = (int)a_deck_data [_key];
					break;
				case "member7":
					_member_list [6] ["man_id"] = (int)a_deck_data [_key];
					break;
				case "member8":
					_member_list [7] ["man_id"] = (int)a_deck_data [_key];
					break;
				case "member9":
					_member_list [8] ["man_id"] = (int)a_deck_data [_key];
					break;
				case "member10":
					_member_list [9] ["man_id"] = (int)a_deck_data [_key];
					break;
				case "member11":
					_member_list [10] ["man_id"] = (int)a_deck_data [_key];
					break;
				case "member_chara_id1":
					_member_list [0] ["chara_id"] = (int)a_deck_data [_key];
					break;
				case "member_chara_id2":
					_member_list [1] ["chara_id"] = (int)a_deck_data [_key];
					break;
				case "member_chara_id3":
					_member_list [2] ["chara_id"] = (int)a_deck_data [_key];
					break;
				case "member_chara_id4":
					_member_list [3] ["chara_id"] = (int)a_deck_data [_key];
					break;
				case "member_chara_id5":
					_member_list [4] ["chara_id"] = (int)a_deck_data [_key];
					break;
				case "member_chara_id6":
					_member_list [5] ["chara_id"] = (int)a_deck_data [_key];
					break;
				case "member_chara_id7":
					_member_list [6] ["chara_id"] = (int)a_deck_data [_key];
					break;
				case "member_chara_id8":
					_member_list [7] ["chara_id"] = (int)a_deck_data [_key];
					break;
				case "member_chara_id9":
					_member_list [8] ["chara_id"] = (int)a_deck_data [_key];
					break;
				case "member_chara_id10":
					_member_list [9] ["chara_id"] = (int)a_deck_data [_key];
					break;
				case "member_chara_id11":
					_member_list [10] ["chara_id"] = (int)a_deck_data [_key];
					break;
				case "bench1":
					_bench_list [0] ["man_id"] = (int)a_deck_data [_key];
					break;
				case "bench2":
					_bench_list [1] ["man_id"] = (int)a_deck_data [_key];
					break;
				case "bench3":
					_bench_list [2] ["man_id"] = (int)a_deck_data [_key];
					break;
				case "bench_chara_id1":
					_bench_list [0] ["chara_id"] = (int)a_deck_data [_key];
					break;
				case "bench_chara_id2":
					_bench_list [1] ["chara_id"] = (int)a_deck_data [_key];
					break;
				case "bench_chara_id3":
					_bench_list [2] ["chara_id"] = (int)a_deck_data [_key];
					break;
				case "open_flg":
					_open_flg = ((int)a_deck_data [_key] == 1) ? true : false;
					break;
				case "create_time":
					_create_time = a_deck_data [_key].ToString ();
					break;
				case "update_time":
					_update_time = a_deck_data [_key].ToString ();
					break;
				case "captain_data":
					// The input dictionary is stored by reference and replaces the empty one made
					// in the constructor.
					_captain_data = (Dictionary<string, object>)a_deck_data [_key];
					break;
				case "deck_chara_list":
					// This nested dictionary's keys are slot indices as text, and its values are
					// character dictionaries that must contain chara_id.
					Dictionary<string, object> _deck_chara_list_data = (Dictionary<string, object>)a_deck_data [_key];
					foreach (string _deck_idx in _deck_chara_list_data.Keys) {
						object _each_data = null;
						// ARBEIT characters are built as StdChara.CharaBaseData and all others as
						// StdChara.CharaDataEx, so a slot's chara_data, typed as object, can hold
						// either type.
						if (StdChara.GetCharaType (int.Parse (((Dictionary<string, object>)_deck_chara_list_data [_deck_idx])["chara_id"].ToString ())) == StdChara.CHARA_TYPE.ARBEIT) {
							StdChara.CharaBaseData _temp_chara_data = new StdChara.CharaBaseData ((Dictionary<string, object>)_deck_chara_list_data [_deck_idx]);
							_each_data = _temp_chara_data;
						} else {
							StdChara.CharaDataEx _temp_chara_data = new StdChara.CharaDataEx ((Dictionary<string, object>)_deck_chara_list_data [_deck_idx], true);
							_each_data = _temp_chara_data;
						}
						// Index ranges: 0..10 are starters; 11..13 are bench slots at index minus
						// 11, so 12 goes to _bench_list[1]; anything above 13 is the friend slot
						// at index minus 14, so 14 goes to _friend_list[0].
						if(int.Parse(_deck_idx) <= 10){
							// Starter and bench slots receive only chara_data here; their ids come
							// from the memberN and benchN keys of the outer dictionary.
							_member_list[int.Parse(_deck_idx)]["chara_data"] = _each_data;
							// The logged chara_id is whatever the slot holds at this moment, which
							// depends on whether the matching member_chara_id key was visited
							// earlier in the outer loop.
							Common.Log("starting_idx = " + int.Parse(_deck_idx) + ", starting_chara_id = " + _member_list[(int.Parse(_deck_idx))]["chara_id"]);
						}else if(int.Parse(_deck_idx) <= 13){
							_bench_list[(int.Parse(_deck_idx)) - 11]["chara_data"] = _each_data;
							Common.Log("reserve_idx = " + (int.Parse(_deck_idx) - 11) + ", reserve_chara_id = " + _bench_list[(int.Parse(_deck_idx)) - 11]["chara_id"]);
						}else{
							// The friend slot has no outer keys of its own, so its man_id and
							// chara_id are copied from the character entry itself.
							_friend_list[(int.Parse(_deck_idx)) - 11 - 3]["man_id"] = ((Dictionary<string, object>)_deck_chara_list_data [_deck_idx])["man_id"];
							_friend_list[(int.Parse(_deck_idx)) - 11 - 3]["chara_id"] = ((Dictionary<string, object>)_deck_chara_list_data [_deck_idx])["chara_id"];
							_friend_list[(int.Parse(_deck_idx)) - 11 - 3]["chara_data"] = _each_data;
							Common.Log("friend_idx = " + ((int.Parse(_deck_idx)) - 11 - 3) + ", friend_chara_id = " + _friend_list[(int.Parse(_deck_idx)) - 11 - 3]["chara_id"]);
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
