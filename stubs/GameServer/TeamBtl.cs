// Stand-in for the game's server: the team battles among league2_select's exhibitions (ids 6001-6999, as
// Exhibition2DataM.IsTeamBtl and League2Util.IsTeamBtlId take them), one a row of db/team_btl_data_m: the client
// makes their exhibitions from those rows (its phases run from start_time by entry_day and btl_day), and a team
// battle's match is an exhibition's (Exhibition.cs, League.cs, League2Match.cs) played from that row. The user's team
// and points in each are kept in User["team_btl"][exhibition id] (select_team_id, team_btl_point).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		static bool IsTeamBtlId(int exhibition_id)
		{
			return 6001 <= exhibition_id && exhibition_id <= 6999;
		}

		// An exhibition's master row: a team battle's team_btl_data_m row, any other's exhibition_data_m row.
		JsonObject ExhibitionRow(int exhibition_id)
		{
			return MasterRowOf(IsTeamBtlId(exhibition_id) ? "db/team_btl_data_m.json" : "db/exhibition_data_m.json", "exhibition_id", exhibition_id);
		}

		// The stamina a match takes: the row's use_act, a team battle's the entry of its use_act_list_str at the user's
		// rank (TeamBtlDataM.GetUseAct), RANK_D, the first: no rank above it is kept here.
		static int UseAct(JsonObject row)
		{
			return row["use_act_list_str"] == null ? (int)row["use_act"] : int.Parse(((string)row["use_act_list_str"]).Split(',')[0]);
		}

		JsonObject TeamBtlUser(int exhibition_id)
		{
			if (!(User["team_btl"] is JsonObject)) User["team_btl"] = new JsonObject();
			if (User["team_btl"][exhibition_id.ToString()] == null)
			{
				User["team_btl"][exhibition_id.ToString()] = new JsonObject { ["select_team_id"] = 0, ["team_btl_point"] = 0 };
			}
			return User["team_btl"][exhibition_id.ToString()].AsObject();
		}

		// TeamBtlDataI: the user's team (0: none yet) and points.
		JsonObject TeamBtlDataI(int exhibition_id)
		{
			JsonObject user = TeamBtlUser(exhibition_id);
			return new JsonObject
			{
				["exhibition_id"] = exhibition_id, ["select_team_id"] = user["select_team_id"].DeepClone(), ["team_btl_point"] = user["team_btl_point"].DeepClone(),
			};
		}

		// get_exhibition_data: the team battles open with the other exhibitions, the user's row in each
		// (team_btl_data_i_ary) and the two teams' (team_btl_data_w_ary: members and points, the user's the only ones
		// counted here; rate 1, the points as the bonuses give them).
		void AddTeamBtls(JsonObject reply)
		{
			JsonObject active = reply["active_exhibition_data_m_id_ary"].AsObject();
			JsonObject i_ary = new JsonObject(), w_ary = new JsonObject();
			foreach (JsonObject m in MasterRows("db/team_btl_data_m.json"))
			{
				int id = (int)m["exhibition_id"];
				active[active.Count.ToString()] = id.ToString();
				JsonObject user = TeamBtlUser(id);
				int team = (int)user["select_team_id"];
				i_ary[i_ary.Count.ToString()] = TeamBtlDataI(id);
				w_ary[w_ary.Count.ToString()] = new JsonObject
				{
					["exhibition_id"] = id, ["team1_user_num"] = team == 1 ? 1 : 0, ["team2_user_num"] = team == 2 ? 1 : 0,
					["team1_result_point"] = team == 1 ? user["team_btl_point"].DeepClone() : 0, ["team2_result_point"] = team == 2 ? user["team_btl_point"].DeepClone() : 0,
					["team1_rate"] = 1, ["team2_rate"] = 1,
				};
			}
			reply["team_btl_data_i_ary"] = i_ary;
			reply["team_btl_data_w_ary"] = w_ary;
		}

		// SubWnd_TeamBtlTeamSelect: the team picked in the entry phase; a user already in a team keeps it.
		[Web("web/league2/exe_team_btl_select_team.php")]
		JsonObject ExeTeamBtlSelectTeam(Dictionary<string, string> req)
		{
			int exhibition_id = int.Parse(req["exhibition_id"]);
			JsonObject user = TeamBtlUser(exhibition_id);
			if ((int)user["select_team_id"] == 0) user["select_team_id"] = int.Parse(req["select_team_id"]);
			return new JsonObject { ["team_btl_data_i"] = TeamBtlDataI(exhibition_id) };
		}

		// Main_League2Select.Coroutine_LeaugeSubmit for a team battle: exe_start_league's match, its stamina from the
		// row's use_act_list_str (UseAct).
		[Web("web/league2/exe_start_league_exhibition_team_btl.php")]
		JsonObject ExeStartLeagueExhibitionTeamBtl(Dictionary<string, string> req)
		{
			return ExeStartLeague(req);
		}

		// A team battle's match counted: its points, the row's for the result (base) and the deck's bonus, the
		// team_btl_chara_sp_data_m bonus of each of the eleven starters sent who is one of the team's (rate 1), go to the
		// user and their team; TeamBtlInfoData of the result.
		JsonObject CountTeamBtl(int exhibition_id, int base_point, JsonObject start)
		{
			JsonObject user = TeamBtlUser(exhibition_id);
			int team = (int)user["select_team_id"];
			int bonus = 0;
			foreach (JsonNode n in start != null && start["node_list"] is JsonArray nodes ? nodes : new JsonArray())
			{
				int man_id = (int)n["chara_man_id"];
				if ((int)n["deck_index"] > 10 || man_id <= 0) continue;
				JsonObject chara = (int)n["owner_id_type"] == 1 ? RentalChara((int)n["owner_user_id"]) : User["boot"]["chara_data"][man_id.ToString()].AsObject();
				string pose_costume = ((int)chara["pose"]).ToString("D2") + ((int)chara["costume"]).ToString("D2");
				foreach (JsonObject sp in MasterRows("db/team_btl_chara_sp_data_m.json"))
				{
					if ((int)sp["exhibition_id"] != exhibition_id || (int)sp["team_id"] != team || (int)sp["chara_id"] != (int)chara["chara_id"]) continue;
					if ((string)sp["pose_costume_id"] != "-1" && (string)sp["pose_costume_id"] != pose_costume) continue;
					bonus += SpBonus((string)sp["effect_val1"], (int)chara["rarity"]);
				}
			}
			user["team_btl_point"] = (int)user["team_btl_point"] + base_point + bonus;
			return new JsonObject { ["team_id"] = team, ["base_point"] = base_point, ["deck_bonus"] = bonus };
		}

		// TeamBtlCharaSpDataM.GetBonusVal: "rarity,value|..."; the rarity's value, or the nearest lower one's, trying as
		// many rarities as there are values.
		static int SpBonus(string effect_val1, int rarity)
		{
			Dictionary<int, int> values = new Dictionary<int, int>();
			foreach (string pair in effect_val1.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
			{
				values[int.Parse(pair.Split(',')[0])] = int.Parse(pair.Split(',')[1]);
			}
			for (int i = 0; i < values.Count; i++, rarity--)
			{
				if (values.ContainsKey(rarity)) return values[rarity];
			}
			return 0;
		}
	}
}
