// Stand-in for the game's server: the paths of the league screens league2_select and league2_result.
// The user's divisions are kept in User["league2"]: one row a division of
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
		// The owners of the rental players on offer: LeagueRentalId and the ids after it.
		const int LeagueRentalId = 9002, LeagueRentalOwners = 2;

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
			// The user's items with it: the skip dialog counts its tickets; and the events (EventLeague.cs).
			return AddLeagueEvents(WithItems(new JsonObject
			{
				["active_league_data_id_ary"] = active,
				["active_exhibition_data_m_id_ary"] = new JsonObject(),
				["my_member_injury_man_id_ary"] = new JsonObject(),
				["is_view_demote_point"] = 1,
				["league_division_data_i_ary"] = reached,
				["league_division_play_data_i_ary"] = league2["plays"] is JsonObject ? league2["plays"].DeepClone() : new JsonObject(),
				["adv_data_ary"] = new JsonObject(),
				["game_first_win_flg"] = 0,
			}));
		}

		// Main_League2Select.tmp_DivisionChangeMsg: another division of the league is challenged, so the league's run
		// ends: its plays go, and its divisions' count and points start again (a clear stays).
		[Web("web/league2/exe_reset_league.php")]
		JsonObject ExeResetLeague(Dictionary<string, string> req)
		{
			JsonObject league2 = League2();
			string league = string.Format("{0:D4}", int.Parse(req["reset_league_id"]));
			JsonObject plays = new JsonObject();
			if (league2["plays"] is JsonObject)
			{
				foreach (KeyValuePair<string, JsonNode> p in league2["plays"].AsObject())
				{
					if (((string)p.Value["league_man_id"]).Substring(2, 4) != league) plays[plays.Count.ToString()] = p.Value.DeepClone();
				}
			}
			league2["plays"] = plays;
			foreach (KeyValuePair<string, JsonNode> d in league2["divisions"].AsObject())
			{
				if ((int)d.Value["league_id"] != int.Parse(league)) continue;
				d.Value["now_division_cnt"] = 0;
				d.Value["now_win_point"] = 0;
			}
			return new JsonObject();
		}

		// SubWnd_RentalSelect: the rental players on offer, one from each owner who lends.
		[Web("web/league2/get_rental_data.php")]
		JsonObject GetRentalData(Dictionary<string, string> req)
		{
			JsonObject owners = new JsonObject(), charas = new JsonObject();
			for (int i = 0; i < LeagueRentalOwners; i++)
			{
				owners[i.ToString()] = RentalOwner(LeagueRentalId + i);
				charas[i.ToString()] = RentalChara(LeagueRentalId + i);
			}
			return new JsonObject
			{
				["friend_user_id_ary"] = new JsonObject(),
				["rental_user_data_ary"] = owners,
				["rental_user_id_deepest_division_id_map"] = new JsonObject(),
				["rental_chara_data_ary"] = charas,
			};
		}

		// The rental player an owner lends: the user's n-th player from the n-th owner (the first from LeagueRentalId).
		JsonObject RentalChara(int owner_id)
		{
			JsonObject chara = null;
			int n = owner_id - LeagueRentalId;
			foreach (KeyValuePair<string, JsonNode> c in User["boot"]["chara_data"].AsObject())
			{
				if (n-- == 0) chara = c.Value.DeepClone().AsObject();
			}
			chara["user_id"] = owner_id;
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

		JsonObject RentalOwner(int owner_id)
		{
			JsonObject owner = League2UserInfo(false);
			owner["owner_user_id"] = owner_id;
			owner["owner_name"] = owner_id == LeagueRentalId ? "Rental" : "Rental " + (owner_id - LeagueRentalId + 1);
			owner["owner_team_name"] = owner["owner_name"].DeepClone();
			return owner;
		}

		// The owner whose player the match's line-up borrowed (League2DeckNode.OWNER_ID_TYPE.RENTAL_USER), else the first.
		int RentalOwnerId()
		{
			JsonObject start = User["league2"]["start"] as JsonObject;
			if (start != null && start["node_list"] is JsonArray)
			{
				foreach (JsonNode n in start["node_list"].AsArray())
				{
					if ((int)n["owner_id_type"] == 1 && (int)n["chara_man_id"] > 0) return (int)n["owner_user_id"];
				}
			}
			return LeagueRentalId;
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
			// An exhibition's match (league_type 1) takes its use_act from the exhibition's master row (UseAct).
			bool exhibition = req["league_type"] == "1";
			JsonObject div_m = exhibition ? ExhibitionRow(int.Parse(req["exhibition_id"]))
				: MasterRow("db/league2_division_data_m.json", int.Parse(req["league_id"]), int.Parse(req["division_id"]));
			int use_act = !exhibition && (int)league2["divisions"][(int)div_m["league_id"] + "-" + (int)div_m["division_id"]]["now_division_cnt"] >= (int)div_m["max_games"] - 1 ? 0 : UseAct(div_m);
			if (req.ContainsKey("is_double_try") && req["is_double_try"] == "1")
			{
				use_act *= 2;
			}
			int motivation = Motivation();
			if (motivation < use_act)
			{
				return new JsonObject { ["res_code"] = ERROR, ["err_message"] = "not enough stamina" };
			}
			// A skipped match (play mode 2, League2GameSkipConfirm) takes a skip ticket.
			bool skip = int.Parse(req["play_mode"]) == PlayModeSkip;
			if (skip && ItemNum(SkipTicketId) < 1)
			{
				return new JsonObject { ["res_code"] = ERROR, ["err_message"] = "no skip ticket" };
			}
			// A cheer (cheer_flag 1, SubWnd_GameStarting's dialog) takes its price in hearts (item 1, the const
			// USE_TOKEN_BOOST_TYPE_TEAM the boot's const_data sends) and makes the team tire less (StartLeagueReply).
			bool cheer = req.ContainsKey("cheer_flag") && req["cheer_flag"] == "1";
			int cheer_price = int.Parse((string)User["boot"]["const_data"]["USE_TOKEN_BOOST_TYPE_TEAM"]);
			if (cheer && ItemNum("1") < cheer_price)
			{
				return new JsonObject { ["res_code"] = ERROR, ["err_message"] = "not enough hearts" };
			}
			if (cheer) SetItemNum("1", ItemNum("1") - cheer_price);
			if (skip) SetItemNum(SkipTicketId, ItemNum(SkipTicketId) - 1);
			User["user"]["motivation"] = motivation - use_act;
			if (User["user"]["motivation_time"] == null && motivation - use_act < (int)User["user"]["motivation_max"])
			{
				User["user"]["motivation_time"] = DateTime.Now.AddSeconds(RecActInterval).ToString("yyyy-MM-dd HH:mm:ss");
			}
			if (!exhibition)
			{
				league2["league_id"] = (int)div_m["league_id"];
				league2["division_id"] = (int)div_m["division_id"];
			}
			league2["exhibition_id"] = exhibition ? int.Parse(req["exhibition_id"]) : (int?)null;
			league2["target_id"] = req.ContainsKey("target_id") ? int.Parse(req["target_id"]) : LeagueNpcId;
			league2["counted"] = false;
			JsonObject start = new JsonObject { ["play_mode"] = int.Parse(req["play_mode"]), ["cheer"] = cheer ? 1 : 0 };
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
			return WithItems(reply);
		}

		// LEAGUE_PLAY_MODE.SKIP; the skip ticket's item id (League2GameSkipConfirm).
		const int PlayModeSkip = 2;
		const string SkipTicketId = "6";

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

		// MotivationManager.ExeCure (the owner room's and league select's refill): the stamina missing, COST_ACT_CURE
		// hearts (item 1) a point (the boot's const_data); hearts short of the whole cure buy the points they can.
		// The new stamina (user_data2) and hearts go back.
		[Web("web/common/exe_cure.php")]
		JsonObject ExeCure(Dictionary<string, string> req)
		{
			JsonObject user = User["user"].AsObject();
			int cost = int.Parse((string)User["boot"]["const_data"]["COST_ACT_CURE"]);
			int points = Math.Min((int)user["motivation_max"] - Motivation(), ItemNum("1") / cost);
			SetItemNum("1", ItemNum("1") - points * cost);
			user["motivation"] = (int)user["motivation"] + points;
			if ((int)user["motivation"] >= (int)user["motivation_max"]) user["motivation_time"] = null;
			return WithItems(new JsonObject { ["user_data2"] = UserDataStr() });
		}

		// League2ResultDataI.RESULT
		const int ResultLose = 0, ResultWin = 1, ResultDraw = 2, ResultPkLose = 3, ResultPkWin = 4;

		// The rental points a match played with a rental player brings (SubWnd4's gauge).
		const int RentalPointPerMatch = 10;

		// Main_League2Result.tmp_pre_startup: the last match's result, counted into its division once: win points
		// from the division master (a shoot-out win the draw's, as SubWnd1 shows it; a division is cleared at
		// promote_point), the match added to the division's count and plays, gold from the reward base (doubled on a
		// full win), the owner's and the players' exp (reward_owner_exp_base, reward_chara_exp_base, levels from
		// the grow masters), the MVP (most goals, then fans), rental points when a rental player played; rewards from
		// the reward master (join always, win on a win, the play mode's); a team battle's or an event's parts
		// (EventLeague.cs).
		[Web("web/league2/get_league_result_data.php")]
		JsonObject GetLeagueResultData(Dictionary<string, string> req)
		{
			JsonObject league2 = League2();
			JsonObject match = LeagueMatch();
			int league_id = (int)league2["league_id"];
			int division_id = (int)league2["division_id"];
			// An exhibition's result: points, gold, exp and rewards from the exhibition's master rows, counted into
			// the user's row of that exhibition (Exhibition.cs).
			int exhibition_id = league2["exhibition_id"] == null ? 0 : (int)league2["exhibition_id"];
			bool exhibition = exhibition_id != 0;
			JsonObject div_m = exhibition ? ExhibitionRow(exhibition_id) : MasterRow("db/league2_division_data_m.json", league_id, division_id);
			JsonObject reward_m = exhibition ? MasterRowOf("db/exhibition_reward_data_m.json", "exhibition_id", exhibition_id) : MasterRow("db/league2_reward_data_m.json", league_id, division_id);
			JsonObject row = exhibition ? ExhibitionDivision(exhibition_id) : league2["divisions"][league_id + "-" + division_id].AsObject();
			string man_id = exhibition ? string.Format("01{0:D4}0000", exhibition_id) : null;
			int target_id = league2["target_id"] == null ? LeagueNpcId : (int)league2["target_id"];
			JsonObject target = exhibition ? ExhibitionOpponent(exhibition_id, target_id) : League2UserInfo(true);
			JsonObject start = league2["start"] as JsonObject;
			int play_mode = start == null ? 1 : (int)start["play_mode"];

			int result = match.ContainsKey("result") ? int.Parse((string)match["result"]) : ResultLose;
			string score = match.ContainsKey("score") ? (string)match["score"] : (int)match["score_1p"] + "-" + (int)match["score_2p"];
			bool win = result == ResultWin || result == ResultPkWin;
			int point = (int)div_m[result == ResultWin ? "point_win" : result == ResultDraw || result == ResultPkWin ? "point_draw" : "point_lose"];
			int gold = (int)div_m["reward_g_base"] * (result == ResultWin ? 2 : 1);
			int gold_before = (int)User["user"]["gold"];
			if (!(bool)league2["counted"])
			{
				league2["counted"] = true;
				row["now_win_point"] = (int)row["now_win_point"] + point;
				row["best_win_point"] = Math.Max((int)row["best_win_point"], (int)row["now_win_point"]);
				row["total_games"] = (int)row["total_games"] + 1;
				string total = win ? "total_win" : result == ResultDraw ? "total_draw" : "total_lose";
				row[total] = (int)row[total] + 1;
				row["now_division_cnt"] = (int)row["now_division_cnt"] + 1;
				// The user's matches as the records count them (RoomMenu.cs, gamerecord): month, result, goals for and against, time.
				string record = exhibition ? "exhibition_record" : "league_record";
				if (!(User[record] is JsonArray)) User[record] = new JsonArray();
				string[] goals = score.Split('-');
				User[record].AsArray().Add(new JsonObject
				{
					["date"] = int.Parse(DateTime.Now.ToString("yyyyMM")), ["result"] = total.Substring(6),
					["point"] = int.Parse(goals[0]), ["lost"] = int.Parse(goals[1]), ["time"] = DateTime.Now.ToString("yyyyMMddHHmmss"),
				});
				if (!exhibition)
				{
					if ((int)row["now_win_point"] >= (int)div_m["promote_point"])
					{
						row["clear_flg"] = 1;
					}
					if (!(league2["plays"] is JsonObject)) league2["plays"] = new JsonObject();
					JsonObject plays = league2["plays"].AsObject();
					plays[plays.Count.ToString()] = new JsonObject
					{
						["user_id"] = (int)User["user"]["user_id"],
						["league_man_id"] = League2ManId(league_id, division_id, (int)row["now_division_cnt"]),
						["result"] = result,
						["result_score_str"] = score,
						["win_point_get"] = point,
					};
				}
				User["user"]["gold"] = gold_before + gold;
				league2["last_result"] = CountResultExp(match, div_m);
				if (exhibition_id == FriendMatchId) FriendMatchCount(target, score, PkScore(match));
				if (IsDragonLeague(exhibition_id)) DragonLeagueCount(point);
				CountLeagueEvent(exhibition_id, league_id, result, point, start);
			}
			else
			{
				gold_before -= gold;
			}
			JsonObject last = league2["last_result"].AsObject();
			JsonObject result_data = new JsonObject
			{
				// League2ResultDataI; reward strings are "type,id,num" joined by '|' (RewardNode).
				["user_id"] = (int)User["user"]["user_id"],
				["league_man_id"] = man_id ?? League2ManId(league_id, division_id, (int)row["now_division_cnt"]),
				["target_id"] = (int)target["owner_user_id"],
				["target_type"] = 1,
				["target_name"] = (string)target["owner_name"],
				["target_lv"] = (int)target["owner_lv"],
				["result"] = result,
				["score"] = score,
				["pk_score"] = PkScore(match),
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
				["reward_play_mode"] = play_mode == 0 ? (string)reward_m["reward_manual"] : play_mode == 1 ? (string)reward_m["reward_semi_auto"] : "",
				["boost_team_flg"] = start == null || !start.ContainsKey("cheer") ? 0 : (int)start["cheer"],
				["user_gold_str"] = gold_before + "," + (gold_before + gold),
				["day_first_win_flg"] = 0,
				["select_formation_id"] = start == null || !start.ContainsKey("formation_id") ? 1 : (int)start["formation_id"],
				["select_deck_id"] = 1,
				["select_target_formation_id"] = 1,
				["play_mode"] = play_mode,
				["result_chara_info_str"] = last["chara_info_str"].DeepClone(),
				["result_etc_data_json_str"] = last["etc_str"].DeepClone(),
			};
			JsonObject rental_point = RentalPoints();
			JsonObject reply = new JsonObject
			{
				["league_result_data"] = result_data,
				["my_user_info_data"] = League2UserInfo(false),
				["target_user_info_data"] = target,
				["division_data_i"] = row.DeepClone(),
				// The rental player's owner (get_rental_data), the user's rental points and their reward chain,
				// the friend counts and whether that owner is a friend (SubWnd4, RentalPointItem).
				["rental_owner_data"] = RentalOwner(RentalOwnerId()),
				["rental_point_data"] = new JsonObject
				{
					["user_id"] = (int)User["user"]["user_id"],
					["rental_point"] = (int)rental_point["after"],
					["before_rental_point"] = (int)last["rental_before"],
					["after_rental_point"] = (int)last["rental_after"],
					["reward_last_id"] = 1,
					["reward_last_time"] = "2015-01-01 00:00:00",
					["reward_get_flg"] = 0,
					["multi_get_flg"] = 0,
				},
				["rental_reward_data_ary"] = new JsonObject
				{
					["0"] = new JsonObject { ["reward_id"] = 1, ["reward_next_id"] = 1, ["reward_list"] = "2,13,1", ["max_rental_point"] = 100 },
				},
				["friend_data"] = new JsonObject { ["friend_num"] = (int)User["friend_num"], ["friend_max"] = FriendMax, ["is_friend"] = FriendState(RentalOwnerId()) == 1 ? 1 : 0 },
				["user_data2"] = UserDataStr(),
			};
			if (exhibition) reply["exhibition_data"] = div_m.DeepClone();
			if (IsDragonLeague(exhibition_id)) reply["dragon_league_result_data"] = DragonLeagueResult();
			AddLeagueEventResult(reply);
			return reply;
		}

		// The user's rental points, kept in league2["rental_point"].
		JsonObject RentalPoints()
		{
			if (!(User["league2"]["rental_point"] is JsonObject)) User["league2"]["rental_point"] = new JsonObject { ["after"] = 0 };
			return User["league2"]["rental_point"].AsObject();
		}

		// PKManager.GetResultStr: "|is_enemy,kicker,keeper,is_goal|" a kick; the goals of each side, "ours-theirs".
		static string PkScore(JsonObject match)
		{
			if (!match.ContainsKey("pk_result") || string.IsNullOrEmpty((string)match["pk_result"])) return "";
			int[] goals = new int[2];
			foreach (string kick in ((string)match["pk_result"]).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] f = kick.Split(',');
				if (f[3] == "1") goals[f[0] == "1" ? 1 : 0]++;
			}
			return goals[0] + "-" + goals[1];
		}

		// The players' and the owner's exp of the match the client reported (its play data's player_ary: who played,
		// goals, fans), added to the user's state; League2ResultCharaInfoData's and League2ResultEtcData's strings.
		JsonObject CountResultExp(JsonObject match, JsonObject div_m)
		{
			List<JsonObject> played = new List<JsonObject>();
			string play_data_str = match.ContainsKey("play_data_str") ? (string)match["play_data_str"] : "";
			if (!string.IsNullOrEmpty(play_data_str))
			{
				foreach (JsonNode p in JsonNode.Parse(play_data_str)["player_ary"].AsArray())
				{
					if (p != null && int.Parse(p["is_play_game"].ToString()) != 0) played.Add(p.AsObject());
				}
			}
			JsonObject mvp = null;
			foreach (JsonObject p in played)
			{
				if (mvp == null || MvpOrder(p) > MvpOrder(mvp)) mvp = p;
			}
			JsonObject nodes = new JsonObject();
			bool rental_played = false;
			foreach (JsonObject p in played)
			{
				bool rental = int.Parse(p["is_rental"].ToString()) != 0;
				rental_played |= rental;
				JsonObject chara = rental ? RentalChara(int.Parse(((string)p["global_man_id"]).Split('-')[0])) : User["boot"]["chara_data"][p["man_id"].ToString()].AsObject();
				int before = (int)chara["exp"];
				int after = rental ? before : before + (int)div_m["reward_chara_exp_base"];
				if (!rental)
				{
					chara["exp"] = after;
					chara["lv"] = Math.Min((int)chara["max_lv"], GrowLv("db/chara_grow_data_m.json", after));
				}
				nodes[nodes.Count.ToString()] = string.Join(",", (string)p["global_man_id"], (int)chara["chara_id"], (int)chara["pose"], (int)chara["costume"],
					(int)chara["max_lv"], rental ? 1 : 0, p == mvp ? 1 : 0, 0, before, after, int.Parse(p["fan"].ToString()));
			}
			JsonObject user = User["user"].AsObject();
			int exp_before = (int)user["exp"], lv_before = (int)user["owner_lv"];
			user["exp"] = exp_before + (int)div_m["reward_owner_exp_base"];
			user["owner_lv"] = GrowLv("db/user_grow_data_m.json", (int)user["exp"]);
			JsonObject etc = new JsonObject
			{
				["ver"] = 1, ["before_lv"] = lv_before, ["after_lv"] = (int)user["owner_lv"],
				["before_friend"] = (int)User["friend_num"], ["after_friend"] = (int)User["friend_num"],
				["before_exp"] = exp_before, ["after_exp"] = (int)user["exp"],
			};
			JsonObject points = RentalPoints();
			int rental_before = (int)points["after"];
			points["after"] = rental_before + (rental_played ? RentalPointPerMatch : 0);
			return new JsonObject
			{
				["chara_info_str"] = new JsonObject { ["n"] = nodes }.ToJsonString(),
				["etc_str"] = etc.ToJsonString(),
				["rental_before"] = rental_before,
				["rental_after"] = (int)points["after"],
			};
		}

		static long MvpOrder(JsonObject p)
		{
			return int.Parse(p["shoot_success_cnt"].ToString()) * 100000L + int.Parse(p["fan"].ToString());
		}

		// The level an exp total reaches in a grow master (rows of lv and the exp it starts at).
		int GrowLv(string path, int exp)
		{
			int lv = 1;
			foreach (JsonObject m in MasterRows(path))
			{
				if ((int)m["exp"] <= exp) lv = Math.Max(lv, (int)m["lv"]);
			}
			return lv;
		}

		// Main_League2Result.tmp_end_scene: the result has been seen; the league is free again.
		[Web("web/league2/exe_result_end_league_game.php")]
		JsonObject ExeResultEndLeagueGame(Dictionary<string, string> req)
		{
			User.Remove("league2_match");
			User["league_state"] = -1;
			return new JsonObject { ["is_go_review"] = 0 };
		}

		// LeagueSettingDialog: the uniform colours (UNIFORM_COLOR_TYPE 0-6: the first two open, one more for each
		// division cleared) and the user's pick, kept in User["league_setting"]; LeagueUserSettingDataI's string is
		// "user_id<TAB>colour".
		[Web("web/league2/get_league_setting.php")]
		JsonObject GetLeagueSetting(Dictionary<string, string> req)
		{
			int open = 2;
			foreach (KeyValuePair<string, JsonNode> d in League2()["divisions"].AsObject())
			{
				open += (int)d.Value["clear_flg"];
			}
			JsonObject colours = new JsonObject();
			for (int i = 0; i < 7; i++)
			{
				colours[i.ToString()] = new JsonObject { ["is_unlock"] = i < open ? 1 : 0, ["uniform_color_type"] = i, ["msg"] = i < open ? "" : "Clear a division" };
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
