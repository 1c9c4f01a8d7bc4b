// Stand-in for the game's server: the paths of the league screens league2_select and league2_result
// (05-league.md, "Current endpoints"). The user's divisions are kept in User["league2"]: one row a division of
// the master data (League2DivisionDataI's fields), the league and division picked for the match, and whether
// the last match's result has been counted. The match itself is the match scene's (League2Match.cs).
// Reply keys are the ones Main_League2Select, SubWnd_RentalSelect, SubWnd_TeamEdit and Main_League2Result read.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// The NPC the league matches are played against (League2UserInfoData.OWNER_TYPE.NPC).
		const int LeagueNpcId = 9001;
		// The owner of the rental player on offer.
		const int LeagueRentalId = 9002;

		// DIVISION_UNLOCK_TYPE
		const int UnlockAlwaysOpen = 1, UnlockDivisionClear = 3;

		JsonObject League2()
		{
			if (!(User["league2"] is JsonObject))
			{
				JsonObject divisions = new JsonObject();
				foreach (JsonObject m in MasterRows("db/league2_division_data_m.json"))
				{
					divisions[(int)m["league_id"] + "-" + (int)m["division_id"]] = new JsonObject
					{
						["user_id"] = (int)User["user"]["user_id"],
						["league_type"] = 0,
						["league_id"] = (int)m["league_id"],
						["division_id"] = (int)m["division_id"],
						["now_division_cnt"] = 0,
						["now_win_point"] = 0,
						["best_win_point"] = 0,
						["total_games"] = 0,
						["total_win"] = 0,
						["total_lose"] = 0,
						["total_draw"] = 0,
						["clear_flg"] = 0,
						["unlock_flg"] = 0,
					};
				}
				User["league2"] = new JsonObject { ["divisions"] = divisions, ["league_id"] = 1, ["division_id"] = 1, ["counted"] = true };
			}
			JsonObject league2 = User["league2"].AsObject();
			// unlock_flg: always open, or the division named by unlock_val (same league) is cleared.
			foreach (JsonObject m in MasterRows("db/league2_division_data_m.json"))
			{
				JsonObject row = league2["divisions"][(int)m["league_id"] + "-" + (int)m["division_id"]].AsObject();
				JsonNode need = league2["divisions"][(int)m["league_id"] + "-" + (int)m["unlock_val"]];
				bool open = (int)m["unlock_type"] == UnlockAlwaysOpen
					|| ((int)m["unlock_type"] == UnlockDivisionClear && need != null && (int)need["clear_flg"] == 1);
				row["unlock_flg"] = open ? 1 : 0;
			}
			return league2;
		}

		IEnumerable<JsonObject> MasterRows(string path)
		{
			foreach (KeyValuePair<string, JsonNode> r in JsonNode.Parse(ReadResource("data/" + path)).AsObject())
			{
				yield return r.Value.AsObject();
			}
		}

		JsonObject MasterRow(string path, int league_id, int division_id)
		{
			foreach (JsonObject m in MasterRows(path))
			{
				if ((int)m["league_id"] == league_id && (int)m["division_id"] == division_id)
				{
					return m;
				}
			}
			return null;
		}

		// League2DivisionPlayDataI._league_man_id: type(2) league(4) division(2) count(2).
		static string League2ManId(int league_id, int division_id, int division_cnt)
		{
			return string.Format("00{0:D4}{1:D2}{2:D2}", league_id, division_id, division_cnt);
		}

		// Main_League2Select.tmp_SetupData.
		[Web("web/league2/get_league_data.php")]
		JsonObject GetLeagueData(Dictionary<string, string> req)
		{
			JsonObject league2 = League2();
			JsonObject active = new JsonObject();
			foreach (JsonObject m in MasterRows("db/league2_data_m.json"))
			{
				active[active.Count.ToString()] = ((int)m["league_id"]).ToString();
			}
			// The user's rows are those of the divisions open to them (the deepest is the one in play).
			JsonObject reached = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> d in league2["divisions"].AsObject())
			{
				if ((int)d.Value["unlock_flg"] == 1)
				{
					reached[d.Key] = d.Value.DeepClone();
				}
			}
			return new JsonObject
			{
				["active_league_data_id_ary"] = active,
				["active_exhibition_data_m_id_ary"] = new JsonObject(),
				["my_member_injury_man_id_ary"] = new JsonObject(),
				["is_view_demote_point"] = 1,
				["league_division_data_i_ary"] = reached,
				["league_division_play_data_i_ary"] = new JsonObject(),
				["adv_data_ary"] = new JsonObject(),
				["game_first_win_flg"] = 0,
			};
		}

		// SubWnd_RentalSelect: one rental player on offer, the user's first player lent by another owner.
		[Web("web/league2/get_rental_data.php")]
		JsonObject GetRentalData(Dictionary<string, string> req)
		{
			JsonObject owner = RentalOwner();
			return new JsonObject
			{
				["friend_user_id_ary"] = new JsonObject(),
				["rental_user_data_ary"] = new JsonObject { ["0"] = owner },
				["rental_user_id_deepest_division_id_map"] = new JsonObject(),
				["rental_chara_data_ary"] = new JsonObject { ["0"] = RentalChara() },
			};
		}

		// The rental player on offer: the user's first player, lent by LeagueRentalId.
		JsonObject RentalChara()
		{
			JsonObject chara = null;
			foreach (KeyValuePair<string, JsonNode> c in User["boot"]["chara_data"].AsObject())
			{
				chara = chara ?? c.Value.DeepClone().AsObject();
			}
			chara["user_id"] = LeagueRentalId;
			chara["captain"] = 0;
			chara["rental"] = 1;
			chara["proper"] = LeagueProper();
			return chara;
		}

		// League2UserInfoData of the user (captain from the boot data) or of the NPC.
		JsonObject League2UserInfo(bool npc)
		{
			JsonObject captain = null;
			foreach (KeyValuePair<string, JsonNode> c in User["boot"]["chara_data"].AsObject())
			{
				if (captain == null || (int)c.Value["captain"] == 1)
				{
					captain = c.Value.AsObject();
				}
			}
			return new JsonObject
			{
				["owner_user_id"] = npc ? LeagueNpcId : (int)User["user"]["user_id"],
				["owner_type"] = npc ? 1 : 0,
				["owner_lv"] = npc ? 1 : (int)User["user"]["owner_lv"],
				["owner_name"] = npc ? "CPU" : (string)User["user"]["owner_name"],
				["owner_team_name"] = npc ? "CPU" : (string)User["user"]["team_name"],
				["owner_login_time"] = "2015-01-01 00:00:00",
				["captain_chara_id"] = (int)captain["chara_id"],
				["captain_chara_pose"] = (int)captain["pose"],
				["captain_chara_costume"] = (int)captain["costume"],
				["captain_chara_man_id"] = (int)captain["man_id"],
			};
		}

		// StdChara.CharaDataEx's position aptitudes ("proper"."total".position1..10) of another owner's player.
		static JsonObject LeagueProper()
		{
			JsonObject total = new JsonObject();
			for (int i = 1; i <= 10; i++)
			{
				total["position" + i] = 3;
			}
			return new JsonObject { ["total"] = total };
		}

		JsonObject RentalOwner()
		{
			JsonObject owner = League2UserInfo(false);
			owner["owner_user_id"] = LeagueRentalId;
			owner["owner_name"] = "Rental";
			owner["owner_team_name"] = "Rental";
			return owner;
		}

		// SubWnd_TeamEdit.ReceiveEnemyData: the NPC's players (the user's, under the NPC's id) and deck.
		[Web("web/league2/exe_matching_league_game.php")]
		JsonObject ExeMatchingLeagueGame(Dictionary<string, string> req)
		{
			List<JsonNode> players = new List<JsonNode>();
			foreach (KeyValuePair<string, JsonNode> c in User["boot"]["chara_data"].AsObject())
			{
				players.Add(c.Value);
			}
			// A full team: 11 starters and 7 on the bench (Deck2.DeckData), the user's players repeated.
			JsonObject charas = new JsonObject();
			JsonObject nodes = new JsonObject();
			for (int i = 0; i < 18; i++)
			{
				JsonObject row = players[i % players.Count].DeepClone().AsObject();
				row["user_id"] = LeagueNpcId;
				row["man_id"] = i + 1;
				row["captain"] = i == 0 ? 1 : 0;
				row["proper"] = LeagueProper();
				charas[i.ToString()] = row;
				nodes[i.ToString()] = new JsonObject
				{
					["deck_index"] = i,
					["user_id"] = LeagueNpcId,
					["chara_man_id"] = i + 1,
					["owner_user_id"] = LeagueNpcId,
					["owner_id_type"] = 2,
				};
			}
			return new JsonObject
			{
				["enemy_chara_data"] = charas,
				["enemy_deck_data"] = new JsonObject { ["formation_id"] = 1, ["node_list"] = nodes },
				["enemy_user_data"] = League2UserInfo(true),
			};
		}

		// Main_League2Select.Coroutine_LeaugeSubmit: a new match in the picked division, started as the
		// match scene's reply (League2Match.cs) that LeagueGame2 reads.
		// The line-up sent (deck_data_json's nodes, captain, play mode, formation) is kept in league2["start"] for
		// the match's replies; the division's use_act (none for its last game, twice for a double try) is taken from
		// the user's stamina (motivation), and the new stamina sent back (user_data2).
		[Web("web/league2/exe_start_league.php")]
		JsonObject ExeStartLeague(Dictionary<string, string> req)
		{
			JsonObject league2 = League2();
			int league_id = int.Parse(req["league_id"]);
			int division_id = int.Parse(req["division_id"]);
			JsonObject div_m = MasterRow("db/league2_division_data_m.json", league_id, division_id);
			JsonObject row = league2["divisions"][league_id + "-" + division_id].AsObject();
			int use_act = (int)row["now_division_cnt"] >= (int)div_m["max_games"] - 1 ? 0 : (int)div_m["use_act"];
			if (req.ContainsKey("is_double_try") && req["is_double_try"] == "1")
			{
				use_act *= 2;
			}
			int motivation = Motivation();
			if (motivation < use_act)
			{
				return new JsonObject { ["res_code"] = ERROR, ["err_message"] = "not enough stamina" };
			}
			User["user"]["motivation"] = motivation - use_act;
			if (User["user"]["motivation_time"] == null && motivation - use_act < (int)User["user"]["motivation_max"])
			{
				User["user"]["motivation_time"] = DateTime.Now.AddSeconds(RecActInterval).ToString("yyyy-MM-dd HH:mm:ss");
			}
			league2["league_id"] = league_id;
			league2["division_id"] = division_id;
			league2["counted"] = false;
			JsonObject start = new JsonObject { ["play_mode"] = int.Parse(req["play_mode"]) };
			if (req.ContainsKey("deck_data_json"))
			{
				start["node_list"] = JsonNode.Parse(req["deck_data_json"])["node_list"].DeepClone();
				start["captain_man_id"] = int.Parse(req["captain_man_id"]);
				start["formation_id"] = int.Parse(req["formation_id"]);
			}
			league2["start"] = start;
			User.Remove("league2_match");
			User["league_state"] = 1;
			JsonObject reply = StartLeagueReply();
			reply["user_data2"] = UserDataStr();
			return reply;
		}

		// Def.REC_ACT_TIME_INTERVAL: the seconds a point of stamina takes to come back.
		const int RecActInterval = 300;

		// The user's stamina now: a point back each RecActInterval from motivation_time (the next point's time),
		// as UserData.UpdateMotivation counts it.
		int Motivation()
		{
			JsonObject user = User["user"].AsObject();
			int now = (int)user["motivation"];
			while (user["motivation_time"] != null && now < (int)user["motivation_max"])
			{
				DateTime next = DateTime.Parse((string)user["motivation_time"]);
				if (next > DateTime.Now) break;
				now++;
				user["motivation_time"] = now < (int)user["motivation_max"] ? next.AddSeconds(RecActInterval).ToString("yyyy-MM-dd HH:mm:ss") : null;
			}
			user["motivation"] = now;
			return now;
		}

		// Main_League2Result.tmp_pre_startup: the last match's result, counted into its division once:
		// win points from the division master (a division is cleared at promote_point), rewards from the
		// reward master (join always, win on a win), gold added to the user.
		[Web("web/league2/get_league_result_data.php")]
		JsonObject GetLeagueResultData(Dictionary<string, string> req)
		{
			JsonObject league2 = League2();
			JsonObject match = LeagueMatch();
			int league_id = (int)league2["league_id"];
			int division_id = (int)league2["division_id"];
			JsonObject div_m = MasterRow("db/league2_division_data_m.json", league_id, division_id);
			JsonObject reward_m = MasterRow("db/league2_reward_data_m.json", league_id, division_id);
			JsonObject row = league2["divisions"][league_id + "-" + division_id].AsObject();

			int result = match.ContainsKey("result") ? int.Parse((string)match["result"]) : 0;
			string score = match.ContainsKey("score") ? (string)match["score"] : (int)match["score_1p"] + "-" + (int)match["score_2p"];
			bool win = result == 1 || result == 4;
			bool draw = result == 2;
			int gold = (int)div_m["reward_g_base"] * (win ? 2 : 1);
			long gold_before = (long)User["user"]["gold"];
			if (!(bool)league2["counted"])
			{
				league2["counted"] = true;
				row["now_win_point"] = (int)row["now_win_point"] + (int)div_m[win ? "point_win" : draw ? "point_draw" : "point_lose"];
				row["best_win_point"] = Math.Max((int)row["best_win_point"], (int)row["now_win_point"]);
				row["total_games"] = (int)row["total_games"] + 1;
				string total = win ? "total_win" : draw ? "total_draw" : "total_lose";
				row[total] = (int)row[total] + 1;
				if ((int)row["now_win_point"] >= (int)div_m["promote_point"])
				{
					row["clear_flg"] = 1;
				}
				User["user"]["gold"] = gold_before + gold;
			}
			else
			{
				gold_before -= gold;
			}
			return new JsonObject
			{
				// League2ResultDataI; reward strings are "type,id,num" joined by '|' (RewardNode).
				["league_result_data"] = new JsonObject
				{
					["user_id"] = (int)User["user"]["user_id"],
					["league_man_id"] = League2ManId(league_id, division_id, (int)row["total_games"]),
					["target_id"] = LeagueNpcId,
					["target_type"] = 1,
					["target_name"] = "CPU",
					["target_lv"] = 1,
					["result"] = result,
					["score"] = score,
					["pk_score"] = "",
					["skill"] = "",
					["reward_gold"] = gold + ",0,0",
					["reward_fan"] = (int)div_m["reward_fan_base"] + ",0,0",
					["reward_chara_exp"] = (int)div_m["reward_chara_exp_base"] + ",0,0",
					["reward_favor"] = "",
					["reward_join"] = (string)reward_m["reward_join"],
					["reward_win"] = win ? (string)reward_m["reward_win"] : "",
					["reward_championship"] = "",
					["reward_event_join"] = "",
					["reward_event_win"] = "",
					["reward_event_championship"] = "",
					["reward_event_special"] = "",
					["reward_play_mode"] = "",
					["boost_team_flg"] = 0,
					["user_gold_str"] = gold_before + "," + (gold_before + gold),
					["day_first_win_flg"] = 0,
					["select_formation_id"] = 1,
					["select_deck_id"] = 1,
					["select_target_formation_id"] = 1,
					["play_mode"] = 1,
				},
				["my_user_info_data"] = League2UserInfo(false),
				["target_user_info_data"] = League2UserInfo(true),
				["division_data_i"] = row.DeepClone(),
				// The rental player's owner (get_rental_data), the user's rental points and their reward chain,
				// and the friend counts (SubWnd4, SubWnd6).
				["rental_owner_data"] = RentalOwner(),
				["rental_point_data"] = new JsonObject
				{
					["user_id"] = (int)User["user"]["user_id"],
					["rental_point"] = 10,
					["before_rental_point"] = 0,
					["after_rental_point"] = 10,
					["reward_last_id"] = 1,
					["reward_last_time"] = "2015-01-01 00:00:00",
					["reward_get_flg"] = 0,
					["multi_get_flg"] = 0,
				},
				["rental_reward_data_ary"] = new JsonObject
				{
					["0"] = new JsonObject { ["reward_id"] = 1, ["reward_next_id"] = 1, ["reward_list"] = "2,13,1", ["max_rental_point"] = 100 },
				},
				["friend_data"] = new JsonObject { ["friend_num"] = (int)User["friend_num"], ["friend_max"] = 50, ["is_friend"] = 0 },
			};
		}

		// Main_League2Result.tmp_end_scene: the result has been seen; the league is free again.
		[Web("web/league2/exe_result_end_league_game.php")]
		JsonObject ExeResultEndLeagueGame(Dictionary<string, string> req)
		{
			User.Remove("league2_match");
			User["league_state"] = -1;
			return new JsonObject { ["is_go_review"] = 0 };
		}

		// LeagueSettingDialog: the uniform colours (UNIFORM_COLOR_TYPE 0-6, all open here) and the user's pick,
		// kept in User["league_setting"]; LeagueUserSettingDataI's string is "user_id<TAB>colour".
		[Web("web/league2/get_league_setting.php")]
		JsonObject GetLeagueSetting(Dictionary<string, string> req)
		{
			JsonObject colours = new JsonObject();
			for (int i = 0; i < 7; i++)
			{
				colours[i.ToString()] = new JsonObject { ["is_unlock"] = 1, ["uniform_color_type"] = i, ["msg"] = "" };
			}
			return new JsonObject
			{
				["uniform_unlock_data_ary"] = colours,
				["league_user_setting_data_i"] = LeagueUserSetting(),
				["enable_uniform_select"] = 1,
			};
		}

		[Web("web/league2/exe_set_league_setting.php")]
		JsonObject ExeSetLeagueSetting(Dictionary<string, string> req)
		{
			User["league_setting"] = new JsonObject { ["uniform_color_type"] = int.Parse(req["select_league_uniform_color_type"]) };
			return new JsonObject { ["league_user_setting_data_i"] = LeagueUserSetting() };
		}

		string LeagueUserSetting()
		{
			int colour = User["league_setting"] == null ? 0 : (int)User["league_setting"]["uniform_color_type"];
			return (int)User["user"]["user_id"] + "\t" + colour;
		}
	}
}
