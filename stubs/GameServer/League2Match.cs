// Stand-in for the game's server: the paths of the match scene league_game2.
// The user's match is kept in User["league2_match"]: state (League2GameData.LEAGUE_STATE), score, seed and the
// last play data the client saved. Reply keys are the ones LeagueGame2.PreStartup.cs / .Scene.cs / .Sound.cs read.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// League2GameData.LEAGUE_STATE
		const int LeagueStart = 1, LeagueHalfTime = 2, LeagueSecondHalf = 3, LeagueResult = 5;

		// The seed of the next match's ObretiaRandom (tests may set it).
		public int LeagueRandSeed = 12345;

		JsonObject LeagueMatch()
		{
			if (!(User["league2_match"] is JsonObject))
			{
				User["league2_match"] = new JsonObject
				{
					["state"] = LeagueStart,
					["score_1p"] = 0,
					["score_2p"] = 0,
					["rand_seed"] = LeagueRandSeed,
					["play_data_str"] = "",
				};
			}
			return User["league2_match"].AsObject();
		}

		// The tutorial's match starts afresh each time.
		[Web("web/league2/exe_start_league_tutorial.php")]
		JsonObject ExeStartLeagueTutorial(Dictionary<string, string> req)
		{
			User.Remove("league2_match");
			return StartLeagueReply();
		}

		// A match in progress (first half, or second half after the half-time scene).
		[Web("web/league2/exe_start_league_continue.php")]
		JsonObject ExeStartLeagueContinue(Dictionary<string, string> req)
		{
			return StartLeagueReply();
		}

		JsonObject StartLeagueReply()
		{
			JsonObject match = LeagueMatch();
			int state = (int)match["state"];
			if (state == LeagueHalfTime)
			{
				state = LeagueSecondHalf;
				match["state"] = state;
			}
			// The line-up exe_start_league kept (the tutorial's match has none: the user's players).
			JsonObject start = User["league2"] == null ? null : User["league2"]["start"] as JsonObject;
			int play_mode = start == null ? 1 : (int)start["play_mode"];
			int formation_id = start == null || !start.ContainsKey("formation_id") ? 1 : (int)start["formation_id"];
			JsonObject my_deck = start == null || !start.ContainsKey("node_list") ? LeagueDeck((int)User["user"]["user_id"], 0) : LineUp(start);
			// An exhibition's match: its AI, stamina rates, commentators and ground from its master row.
			JsonObject ex_m = User["league2"] == null || User["league2"]["exhibition_id"] == null ? null
				: ExhibitionRow((int)User["league2"]["exhibition_id"]);
			string man_id = MatchManId();
			// Its opponent: the NPC, or the exhibition's opponent exe_start_league kept (target_id), as the result names it.
			JsonObject target = ex_m == null ? League2UserInfo(true) : ExhibitionOpponent((int)ex_m["exhibition_id"], (int)User["league2"]["target_id"]);
			// A cheered team (exe_start_league's cheer_flag) spends CheerStaminaRate % of the stamina it would.
			int stamina_rate_1p = ex_m == null ? 100 : (int)ex_m["stamina_rate_1p"];
			if (start != null && start.ContainsKey("cheer") && (int)start["cheer"] == 1) stamina_rate_1p = stamina_rate_1p * CheerStaminaRate / 100;
			return new JsonObject
			{
				// League2GameData fields (Common.SetMemberValue_fromMetaObj); play_mode 1 = SEMIAUTO.
				["league_game_data"] = new JsonObject
				{
					["user_id"] = (int)User["user"]["user_id"],
					["league_man_id"] = man_id,
					["league_key_id"] = 1,
					["state"] = state,
					["play_mode"] = play_mode,
					["select_deck_id"] = 1,
					["select_formation_id"] = formation_id,
					["select_target_formation_id"] = 1,
					["target_uniform_color_type"] = 2,
					["target_team_name"] = (string)target["owner_team_name"],
					["play_data_str"] = (string)match["play_data_str"],
				},
				["my_formation_data"] = LeagueFormation(formation_id),
				["target_formation_data"] = LeagueFormation(1),
				["my_deck_chara_data_ex_meta_ary"] = my_deck,
				["tgt_deck_chara_data_ex_meta_ary"] = LeagueDeck(0, 1000),
				["league_info_data"] = new JsonObject
				{
					["cmt_left_chara_id"] = ex_m == null ? 3101 : (int)ex_m["cmt_left_chara_id"],
					["cmt_right_chara_id"] = ex_m == null ? 3102 : (int)ex_m["cmt_right_chara_id"],
					["cmt_type"] = ex_m == null ? 1 : (int)ex_m["cmt_type"],
					["league_bg_id"] = ex_m == null ? 1 : (int)ex_m["bg_id"],
				},
				["league_man_id"] = man_id,
				["team_name"] = (string)User["user"]["team_name"],	// LeagueGame2.GetMyTeamName: the scoreboard's own team, as the name change kept it
				["game_play_mode"] = play_mode,	// LeagueGame2.LEAGUE_PLAY_MODE: 0 manual, 1 semi-auto (the AI picks every command)
				["league_ai_lv"] = (int)target["owner_lv"],
				["league_ai_skill_use_per"] = ex_m == null ? 10 : (int)ex_m["league_ai_skill_use_per"],
				["stamina_rate_1p"] = stamina_rate_1p,
				["stamina_rate_2p"] = ex_m == null ? 100 : (int)ex_m["stamina_rate_2p"],
				["league_key_id"] = 1,
				["league_rand_seed"] = (int)match["rand_seed"],
				["league_game_mode"] = 0,
				["is_action_point"] = 0,
				["enable_arche_mira_ai"] = 0,
				["game_comment_data"] = new JsonObject(),
			};
		}

		// LeagueGame2.GetFormationPosAry_Test: the eleven places of the formation (formation_data_m's lposN, posN_x,
		// posN_y), "lpos1" the keeper.
		JsonObject LeagueFormation(int formation_id)
		{
			JsonObject formation = new JsonObject { ["formation_id"] = formation_id };
			foreach (JsonObject m in MasterRows("db/formation_data_m.json"))
			{
				if ((int)m["formation_id"] != formation_id) continue;
				for (int i = 0; i < 11; i++)
				{
					formation["lpos" + (i + 1)] = new JsonObject
					{
						["postion"] = (string)m["lpos" + (i + 1)], ["x"] = (int)m["pos" + (i + 1) + "_x"], ["y"] = (int)m["pos" + (i + 1) + "_y"], ["position_index"] = i,
					};
				}
			}
			return formation;
		}

		// The match's players from the nodes sent, by deck place (the match puts the k-th starter at lpos(k + 1)),
		// the bench after them; empty places (man id -1) left out. The user's
		// own players from the boot data, the rental player (owner_id_type 1) under its owner's id; the captain
		// is the one sent.
		JsonObject LineUp(JsonObject start)
		{
			List<JsonNode> nodes = new List<JsonNode>(start["node_list"].AsArray());
			nodes.Sort((a, b) => (int)a["deck_index"] - (int)b["deck_index"]);
			JsonObject deck = new JsonObject();
			foreach (JsonNode n in nodes)
			{
				int man_id = (int)n["chara_man_id"];
				if (man_id <= 0) continue;
				JsonObject row;
				if ((int)n["owner_id_type"] == 1)
				{
					row = RentalChara((int)n["owner_user_id"]);
					row["user_id"] = (int)n["owner_user_id"];
				}
				else
				{
					row = User["boot"]["chara_data"][man_id.ToString()].DeepClone().AsObject();
					row["captain"] = man_id == (int)start["captain_man_id"] ? 1 : 0;
					row["proper"] = new JsonObject { ["total"] = Proper() };
				}
				row["man_id"] = man_id;
				deck[deck.Count.ToString()] = row;
			}
			return deck;
		}

		// The cheered team's stamina spent, in % of the uncheered.
		const int CheerStaminaRate = 80;

		// LeagueUtil.CreateLeagueManId: league type 00 (NORMAL), league 0001, division 01, count 01 (the tutorial's match).
		const string LeagueManId = "0000010101";

		// The man id of the match in play, as its result names it: an exhibition's (type 01, its id), else the league
		// and division picked and the division's count of this match (the next, until its result counts it).
		string MatchManId()
		{
			JsonObject league2 = User["league2"] as JsonObject;
			if (league2 == null) return LeagueManId;
			if (league2["exhibition_id"] != null) return string.Format("01{0:D4}0000", (int)league2["exhibition_id"]);
			int league_id = (int)league2["league_id"], division_id = (int)league2["division_id"];
			int count = (int)league2["divisions"][league_id + "-" + division_id]["now_division_cnt"];
			return League2ManId(league_id, division_id, (bool)league2["counted"] ? count : count + 1);
		}

		// Eleven players and five on the bench: the user's characters repeated, each with its own man id.
		JsonObject LeagueDeck(int user_id, int man_id_base)
		{
			List<JsonNode> charas = new List<JsonNode>();
			foreach (KeyValuePair<string, JsonNode> c in User["boot"]["chara_data"].AsObject())
			{
				charas.Add(c.Value);
			}
			JsonObject deck = new JsonObject();
			for (int i = 0; i < 16; i++)
			{
				JsonObject row = charas[i % charas.Count].DeepClone().AsObject();
				row["user_id"] = user_id;
				row["man_id"] = man_id_base + i + 1;
				row["captain"] = i == 0 ? 1 : 0;
				row["proper"] = new JsonObject { ["total"] = Proper() };
				deck[i.ToString()] = row;
			}
			return deck;
		}

		// StdChara.CharaDataEx "proper": each position's aptitude level (StdChara.GetPositionProperLv), 1 everywhere.
		static JsonObject Proper()
		{
			JsonObject total = new JsonObject();
			for (int i = 1; i <= 10; i++) total["position" + i] = 1;
			return total;
		}

		// HarfTimeEditManager.UpdateDeckData: the line-up for the second half as global man ids ("owner-man"), the
		// starters by deck place, then the bench; the kept line-up's places are set from it.
		[Web("web/deck/exe_update_deck_harftime.php")]
		JsonObject ExeUpdateDeckHarftime(Dictionary<string, string> req)
		{
			JsonObject start = User["league2"]["start"].AsObject();
			List<string> starters = new List<string>(req["deck_man_id_ary"].Split(','));
			List<string> bench = new List<string>(req["bench_man_id_ary"].Split(','));
			int empty = starters.Count + bench.Count;
			foreach (JsonNode n in start["node_list"].AsArray())
			{
				string id = (int)n["owner_user_id"] + "-" + (int)n["chara_man_id"];
				if ((int)n["chara_man_id"] <= 0) n["deck_index"] = empty++;
				else if (starters.Contains(id)) n["deck_index"] = starters.IndexOf(id);
				else if (bench.Contains(id)) n["deck_index"] = 11 + bench.IndexOf(id);
			}
			// The deck sent holds the first half's substitutions (the screen applied them): the saved change log
			// is no longer replayed on it (Load_SaveData replays exchange_order 0 and up).
			JsonObject match = LeagueMatch();
			if (string.IsNullOrEmpty((string)match["play_data_str"])) return new JsonObject();
			JsonNode play_data = JsonNode.Parse((string)match["play_data_str"]);
			foreach (JsonNode p in play_data["player_ary"].AsArray())
			{
				if (p != null) p["exchange_order"] = -1;
			}
			match["play_data_str"] = play_data.ToJsonString();
			return new JsonObject();
		}

		// StaminaConfirmWindow.NEED_HEART: the hearts (item 1) the half-time recovery takes.
		const int HarftimeStaminaHearts = 30;

		// StaminaConfirmWindow.ExeStaminaRecoveryCoroutine: the players' staminas after the recovery
		// ("|owner-man,stamina|" a player), bought with hearts (short hearts are refused); they are kept in the saved
		// match, whose play data the second half starts from. The hearts go back (virtual_currancy_data).
		[Web("web/deck/exe_harftime_stamina_recovery.php")]
		JsonObject ExeHarftimeStaminaRecovery(Dictionary<string, string> req)
		{
			if (ItemNum("1") < HarftimeStaminaHearts)
			{
				return new JsonObject { ["res_code"] = ERROR, ["err_message"] = "not enough hearts" };
			}
			SetItemNum("1", ItemNum("1") - HarftimeStaminaHearts);
			Dictionary<string, string> staminas = new Dictionary<string, string>();
			foreach (string player in req["man_id_stamina_list"].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] f = player.Split(',');
				staminas[f[0]] = f[1];
			}
			JsonObject match = LeagueMatch();
			if (!string.IsNullOrEmpty((string)match["play_data_str"]))
			{
				JsonNode play_data = JsonNode.Parse((string)match["play_data_str"]);
				foreach (JsonNode p in play_data["player_ary"].AsArray())
				{
					string stamina;
					if (p != null && staminas.TryGetValue((string)p["global_man_id"], out stamina)) p["stamina"] = stamina;
				}
				match["play_data_str"] = play_data.ToJsonString();
			}
			return WithItems(new JsonObject());
		}

		// Fire-and-forget save of the match state (LeagueGame2.SendSaveData_forMetaObj).
		[Web("web/league2/exe_save_league.php")]
		JsonObject ExeSaveLeague(Dictionary<string, string> req)
		{
			LeagueMatch()["play_data_str"] = req["play_data_str"];
			return new JsonObject();
		}

		// A goal: the server's score replaces the client's (LeagueGame2.SendGoalScore_forMetaObj).
		[Web("web/league2/exe_goal_score.php")]
		JsonObject ExeGoalScore(Dictionary<string, string> req)
		{
			JsonObject match = LeagueMatch();
			match["score_1p"] = int.Parse(req["score_1p"]);
			match["score_2p"] = int.Parse(req["score_2p"]);
			match["play_data_str"] = req["play_data_str"];
			return new JsonObject { ["score_1p"] = (int)match["score_1p"], ["score_2p"] = (int)match["score_2p"] };
		}

		[Web("web/league2/exe_end_first_half.php")]
		JsonObject ExeEndFirstHalf(Dictionary<string, string> req)
		{
			JsonObject match = LeagueMatch();
			match["state"] = LeagueHalfTime;
			match["play_data_str"] = req["play_data_str"];
			return new JsonObject();
		}

		// The end of the match: the result ("a-b" score, Def.RESULT_VAL_*, the shoot-out's kicks) is kept, the match is over.
		// A skipped match (SubWnd_DivisionConfirm.ExeSkipSub) sends nothing: its goals are drawn from the match's
		// seed, 0 to 3 a side, and a level score is a draw.
		[Web("web/league2/exe_result_league_game.php")]
		JsonObject ExeResultLeagueGame(Dictionary<string, string> req)
		{
			JsonObject match = LeagueMatch();
			// A match already at its result (a returning player's replay of it) has been counted: it stays as it is.
			if ((int)match["state"] == LeagueResult) return new JsonObject { ["result_success_flg"] = 1 };
			match["state"] = LeagueResult;
			// The match's result is to be counted (get_league_result_data), also for a match not started here (the
			// start's league_game2).
			League2()["counted"] = false;
			if (!req.ContainsKey("result"))
			{
				Random rand = new Random((int)match["rand_seed"] + (int)User["league2"]["divisions"][User["league2"]["league_id"] + "-" + User["league2"]["division_id"]]["total_games"]);
				int ours = rand.Next(4), theirs = rand.Next(4);
				match["result"] = (ours > theirs ? 1 : ours == theirs ? 2 : 0).ToString();
				match["score"] = ours + "-" + theirs;
			}
			if (req.ContainsKey("result")) match["result"] = req["result"];
			if (req.ContainsKey("score")) match["score"] = req["score"];
			if (req.ContainsKey("pk_result")) match["pk_result"] = req["pk_result"];
			if (req.ContainsKey("play_data_str")) match["play_data_str"] = req["play_data_str"];
			return new JsonObject { ["result_success_flg"] = 1 };
		}
	}
}
