// Stand-in for the game's server: the exhibition's paths of league2_select (its exhibition mode, league2_select%1).
// The exhibitions open are the rows of db/exhibition_data_m (the client reads them and their rewards,
// db/exhibition_reward_data_m, itself), then the team battles of db/team_btl_data_m (TeamBtl.cs); each offers NPC opponents made from the master's AI level and the user's
// players. The exhibition picked for a match is kept in User["league2"]["exhibition_id"] (the match and its result
// are League.cs's and League2Match.cs's, read from the exhibition's master row), and the user's counts per
// exhibition in User["league2"]["exhibitions"] (League2DivisionDataI's fields, league_type 1).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// The NPC opponents an exhibition offers.
		const int ExhibitionOpponents = 2;

		// Main_League2Select.tmp_SetupData in exhibition mode: the league reply with the open exhibitions.
		[Web("web/league2/get_exhibition_data.php")]
		JsonObject GetExhibitionData(Dictionary<string, string> req)
		{
			JsonObject reply = GetLeagueData(req);
			JsonObject active = new JsonObject();
			foreach (JsonObject m in MasterRows("db/exhibition_data_m.json"))
			{
				active[active.Count.ToString()] = ((int)m["exhibition_id"]).ToString();
				if (IsDragonLeague((int)m["exhibition_id"])) reply["dragon_league_data"] = DragonLeagueData(m);
			}
			reply["active_exhibition_data_m_id_ary"] = active;
			AddTeamBtls(reply);
			return reply;
		}

		// SubWnd_ExhibitionTop (and the team battle's and dragon league's matching): the exhibition's NPC opponents
		// (League2UserInfoData); their deepest division is the master's first ("league:division").
		[Web("web/league2/exe_matching_exhibition_game.php")]
		JsonObject ExeMatchingExhibitionGame(Dictionary<string, string> req)
		{
			int exhibition_id = int.Parse(req["exhibition_id"]);
			JsonObject targets = new JsonObject();
			JsonObject deepest = new JsonObject();
			JsonObject first_division = null;
			foreach (JsonObject m in MasterRows("db/league2_division_data_m.json")) first_division = first_division ?? m;
			for (int i = 0; i < ExhibitionOpponents; i++)
			{
				JsonObject target = ExhibitionTarget(exhibition_id, i + 1);
				targets[i.ToString()] = target;
				deepest[((int)target["owner_user_id"]).ToString()] = (int)first_division["league_id"] + ":" + (int)first_division["division_id"];
			}
			return new JsonObject
			{
				["target_user_data_ary"] = targets,
				["target_user_id_deepest_division_id_map"] = deepest,
			};
		}

		// The n-th NPC of an exhibition: id exhibition_id * 10 + n, named after the exhibition, of level the master's
		// AI level + n - 1, led by the user's n-th player.
		JsonObject ExhibitionTarget(int exhibition_id, int n)
		{
			JsonObject ex_m = ExhibitionRow(exhibition_id);
			List<JsonObject> charas = new List<JsonObject>();
			foreach (KeyValuePair<string, JsonNode> c in User["boot"]["chara_data"].AsObject())
			{
				charas.Add(c.Value.AsObject());
			}
			JsonObject captain = charas[(n - 1) % charas.Count];
			JsonObject target = League2UserInfo(true);
			target["owner_user_id"] = exhibition_id * 10 + n;
			target["owner_lv"] = (int)ex_m["league_ai_lv"] + n - 1;
			target["owner_name"] = (string)ex_m["name"] + " CPU " + n;
			target["owner_team_name"] = target["owner_name"].DeepClone();
			target["captain_chara_id"] = (int)captain["chara_id"];
			target["captain_chara_pose"] = (int)captain["pose"];
			target["captain_chara_costume"] = (int)captain["costume"];
			target["captain_chara_man_id"] = (int)captain["man_id"];
			return target;
		}

		// SubWnd_TeamEdit.tmp_end_send_data_exhibition: the opponent picked (encount_id) with its players and deck,
		// as the league's matching sends them.
		[Web("web/league2/get_exhibition_target_data.php")]
		JsonObject GetExhibitionTargetData(Dictionary<string, string> req)
		{
			int encount_id = int.Parse(req["encount_id"]);
			JsonObject reply = ExeMatchingLeagueGame(req);
			JsonObject target = ExhibitionOpponent(int.Parse(req["exhibition_id"]), encount_id);
			foreach (KeyValuePair<string, JsonNode> c in reply["enemy_chara_data"].AsObject())
			{
				c.Value["user_id"] = encount_id;
			}
			foreach (KeyValuePair<string, JsonNode> n in reply["enemy_deck_data"]["node_list"].AsObject())
			{
				n.Value["user_id"] = encount_id;
				n.Value["owner_user_id"] = encount_id;
			}
			reply["enemy_user_data"] = target;
			return reply;
		}

		// The user's counts in an exhibition (League2DivisionDataI, league_type 1, league_id the exhibition).
		JsonObject ExhibitionDivision(int exhibition_id)
		{
			JsonObject league2 = League2();
			if (!(league2["exhibitions"] is JsonObject)) league2["exhibitions"] = new JsonObject();
			if (league2["exhibitions"][exhibition_id.ToString()] == null)
			{
				league2["exhibitions"][exhibition_id.ToString()] = new JsonObject
				{
					["user_id"] = (int)User["user"]["user_id"], ["league_type"] = 1, ["league_id"] = exhibition_id, ["division_id"] = 0,
					["now_division_cnt"] = 0, ["now_win_point"] = 0, ["best_win_point"] = 0, ["total_games"] = 0,
					["total_win"] = 0, ["total_lose"] = 0, ["total_draw"] = 0, ["clear_flg"] = 0, ["unlock_flg"] = 1,
				};
			}
			return league2["exhibitions"][exhibition_id.ToString()].AsObject();
		}
	}
}
