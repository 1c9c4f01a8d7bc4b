// Stand-in for the game's server: the events of the league screens. An event is a row of db/event_data_m; a league of
// db/league2_data_m with event_flg plays for its event_id. Its score attack (event types 3-5, EventMasterData) counts
// each match's battle points, the division's points for the result, by stage (division): best and sum, and their
// total; db/event_point_cnv_data_m turns a match's battle points into event points (Item_Mira2EvPt's list), and
// db/event_point_reward_data_m gives a reward once the user's event points reach its point. After a win in a type-5
// event the result offers a pick of five panels (Item_Event_Type5_Effect2): the one picked multiplies the match's
// battle points. The user's counts are kept in User["event"][event id]: point (event points), battle_point, stages,
// got (the rewards given, by reward_id); the last match's in league2["last_result"]["event"]; a team battle's points in
// league2["last_result"]["team_btl"] (TeamBtl.cs).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// The type-5 pick's panels: the multiplier of each.
		static readonly int[] Type5Values = { 1, 2, 1, 3, 2 };

		// EventDataMgr.EVENT_TYPE_SCORE_ATTACK3: the type whose result offers the pick.
		const int EventTypeArche = 5;

		JsonObject EventUser(int event_id)
		{
			if (!(User["event"] is JsonObject)) User["event"] = new JsonObject();
			if (User["event"][event_id.ToString()] == null)
			{
				User["event"][event_id.ToString()] = new JsonObject { ["point"] = 0, ["battle_point"] = 0, ["stages"] = new JsonObject(), ["got"] = new JsonObject() };
			}
			return User["event"][event_id.ToString()].AsObject();
		}

		// The event a league plays for (its event_data_m row), or null.
		JsonObject LeagueEvent(int league_id)
		{
			JsonObject league_m = MasterRowOf("db/league2_data_m.json", "league_id", league_id);
			return league_m == null || (int)league_m["event_flg"] == 0 ? null : MasterRowOf("db/event_data_m.json", "event_id", (int)league_m["event_id"]);
		}

		static bool IsScoreAttack(JsonObject event_m)
		{
			return (int)event_m["event_type"] >= 3 && (int)event_m["event_type"] <= 5;
		}

		// The user's row on an event's board, once they have event points.
		JsonObject OwnEventRow(int event_id)
		{
			int point = (int)EventUser(event_id)["point"];
			if (point == 0) return null;
			JsonObject user = User["user"].AsObject();
			return new JsonObject
			{
				["user_id"] = user["user_id"].DeepClone(), ["point"] = point, ["owner_name"] = user["owner_name"].DeepClone(),
				["owner_level"] = user["owner_lv"].DeepClone(), ["rental_chara_id"] = 0, ["rental_chara_pose"] = null, ["rental_chara_costume"] = null,
			};
		}

		// get_league_data (and get_exhibition_data): the events (EventDataMgr: event_data.event, the user's event points
		// and rank on the board), and the score attack's counts (ScoreAttackUserDataICls, on the select under the key
		// the select reads) of the league that plays one.
		JsonObject AddLeagueEvents(JsonObject reply)
		{
			JsonObject events = new JsonObject();
			foreach (JsonObject m in MasterRows("db/event_data_m.json"))
			{
				int event_id = (int)m["event_id"];
				JsonObject own = OwnEventRow(event_id);
				events[events.Count.ToString()] = new JsonObject
				{
					["event_id"] = event_id,
					["data_i"] = new JsonObject { ["event_point"] = (int)EventUser(event_id)["point"], ["rank"] = RankingOwnRank(own, "point") },
				};
			}
			reply["event_data"] = new JsonObject { ["event"] = events };
			foreach (JsonObject m in MasterRows("db/league2_data_m.json"))
			{
				JsonObject event_m = LeagueEvent((int)m["league_id"]);
				if (event_m != null && IsScoreAttack(event_m)) reply["score_attak_user_data_i_cls"] = ScoreAttackCls((int)m["league_id"], (int)event_m["event_id"]);
			}
			return reply;
		}

		// ScoreAttackUserDataICls: the event's battle points, and a record each stage (division) of the league.
		JsonObject ScoreAttackCls(int league_id, int event_id)
		{
			JsonObject ev = EventUser(event_id);
			JsonObject stages = new JsonObject();
			foreach (JsonObject m in MasterRows("db/league2_division_data_m.json"))
			{
				if ((int)m["league_id"] != league_id) continue;
				int stage = (int)m["division_id"];
				JsonNode kept = ev["stages"][stage.ToString()];
				stages[stages.Count.ToString()] = new JsonObject
				{
					["stage"] = stage, ["max_point"] = kept == null ? 0 : (int)kept["max_point"], ["total_point"] = kept == null ? 0 : (int)kept["total_point"],
					["best_record_flg"] = kept == null ? 0 : (int)kept["best_record_flg"],
				};
			}
			return new JsonObject { ["total_point"] = ev["battle_point"].DeepClone(), ["score_attack_user_data_i_ary"] = stages };
		}

		// The event points a match's battle points bring (event_point_cnv_data_m: the row whose min..max, max -1 open,
		// holds them).
		int CnvEventPoint(int event_id, int battle_point)
		{
			foreach (JsonObject m in MasterRows("db/event_point_cnv_data_m.json"))
			{
				if ((int)m["event_id"] == event_id && (int)m["min"] <= battle_point && ((int)m["max"] < 0 || battle_point <= (int)m["max"])) return (int)m["point"];
			}
			return 0;
		}

		// Adds event points to the user's, and gives the rewards of event_point_reward_data_m they reach, each once;
		// the match's rewards are listed in its last["reward_ids"].
		void AddEventPoint(JsonObject ev, JsonObject last, int add)
		{
			ev["point"] = (int)ev["point"] + add;
			foreach (JsonObject m in MasterRows("db/event_point_reward_data_m.json"))
			{
				string id = m["reward_id"].ToString();
				if ((int)m["event_id"] != (int)last["event_id"] || (int)m["point"] > (int)ev["point"] || ev["got"][id] != null) continue;
				ev["got"][id] = 1;
				last["reward_ids"][id] = 1;
				GiveObject((string)m["item_data"]);
			}
		}

		// A match's battle points (or those a pick adds) counted into its stage (the match's division) and the event's
		// total; the stage's best is the match's if higher.
		void CountBattlePoint(JsonObject ev, int add, int point)
		{
			string stage = User["league2"]["division_id"].ToString();
			JsonObject kept = ev["stages"][stage] as JsonObject ?? new JsonObject { ["max_point"] = 0, ["total_point"] = 0 };
			kept["best_record_flg"] = point > (int)kept["max_point"] ? 1 : 0;
			kept["max_point"] = Math.Max(point, (int)kept["max_point"]);
			kept["total_point"] = (int)kept["total_point"] + add;
			ev["stages"][stage] = kept;
			ev["battle_point"] = (int)ev["battle_point"] + add;
		}

		// get_league_result_data, once a match: a team battle's points (TeamBtl.cs), or the score attack's counts of an
		// event league's match: its battle points (the result's points), the stage's best and sum, the event points
		// they bring; after a win in a type-5 event, the pick is offered (select_index -1 until picked).
		void CountLeagueEvent(int exhibition_id, int league_id, int result, int point, JsonObject start)
		{
			JsonObject last = User["league2"]["last_result"].AsObject();
			if (IsTeamBtlId(exhibition_id)) last["team_btl"] = CountTeamBtl(exhibition_id, point, start);
			JsonObject event_m = exhibition_id != 0 ? null : LeagueEvent(league_id);
			if (event_m == null || !IsScoreAttack(event_m)) return;
			int event_id = (int)event_m["event_id"];
			JsonObject ev = EventUser(event_id);
			CountBattlePoint(ev, point, point);
			int base_point = CnvEventPoint(event_id, point);
			bool pick = (int)event_m["event_type"] == EventTypeArche && (result == ResultWin || result == ResultPkWin);
			last["event"] = new JsonObject
			{
				["event_id"] = event_id, ["event_type"] = event_m["event_type"].DeepClone(), ["battle_point"] = point, ["after_point"] = point,
				["base_event_point"] = base_point, ["event_point"] = base_point, ["select_index"] = pick ? (JsonNode)(-1) : null, ["reward_ids"] = new JsonObject(),
			};
			AddEventPoint(ev, last["event"].AsObject(), base_point);
		}

		// The result's event parts: a team battle's points (result_etc_data's team_btl_info_data); an event league's
		// score attack counts, its event points (reward_event_special, a point node: EventSpecialNode's version 3,
		// TYPE_POINT 1, battle points, event points before and after the pick, the pick's % up), the pick (result_etc_data's event_type5_data), the conversion table and
		// the rewards the match reached.
		void AddLeagueEventResult(JsonObject reply)
		{
			JsonObject last = User["league2"]["last_result"].AsObject();
			JsonObject result_data = reply["league_result_data"].AsObject();
			JsonObject etc = JsonNode.Parse((string)result_data["result_etc_data_json_str"]).AsObject();
			if (last["team_btl"] is JsonObject team_btl) etc["team_btl_info_data"] = team_btl.ToJsonString();
			JsonObject ev = last["event"] as JsonObject;
			if (ev != null)
			{
				int event_id = (int)ev["event_id"];
				int select = ev["select_index"] == null ? -1 : (int)ev["select_index"];
				reply["score_attack_user_data_i_cls"] = ScoreAttackCls((int)User["league2"]["league_id"], event_id);
				result_data["reward_event_special"] = string.Join(",", 3, event_id, (int)ev["event_type"], 1, (int)ev["battle_point"], (int)ev["base_event_point"],
					(int)ev["event_point"], select < 0 ? 0 : (Type5Values[select] - 1) * 100);
				if (ev["select_index"] != null)
				{
					etc["event_type5_data"] = new JsonObject
					{
						["value_ary"] = string.Join(",", Type5Values), ["select_index"] = select, ["before_point"] = (int)ev["battle_point"], ["after_point"] = (int)ev["after_point"],
					}.ToJsonString();
				}
				JsonObject cnv = new JsonObject(), rewards = new JsonObject();
				foreach (JsonObject m in MasterRows("db/event_point_cnv_data_m.json"))
				{
					if ((int)m["event_id"] == event_id) cnv[cnv.Count.ToString()] = m.DeepClone();
				}
				foreach (JsonObject m in MasterRows("db/event_point_reward_data_m.json"))
				{
					if ((int)m["event_id"] == event_id && ev["reward_ids"][m["reward_id"].ToString()] != null) rewards[rewards.Count.ToString()] = m.DeepClone();
				}
				reply["event_point_cnv_data_m_ary"] = cnv;
				reply["event_point_reward_data_ary"] = rewards;
			}
			result_data["result_etc_data_json_str"] = etc.ToJsonString();
		}

		// Item_Event_Type5_Effect2: the panel picked after a type-5 win; its multiplier on the match's battle points
		// gives its battle points and the event points they bring (conversion table) in place of those counted before the
		// pick. A match picked once keeps its pick. Its result again (result_data_i) and the rewards the match reached.
		[Web("web/league2/exe_result_event_type5_select.php")]
		JsonObject ExeResultEventType5Select(Dictionary<string, string> req)
		{
			JsonObject ev = User["league2"]["last_result"]["event"] as JsonObject;
			JsonObject result = GetLeagueResultData(req);
			if (ev != null && ev["select_index"] != null && (int)ev["select_index"] < 0 && (string)result["league_result_data"]["league_man_id"] == req["league_man_id"])
			{
				int select = Math.Min(Math.Max(int.Parse(req["select_index"]), 0), Type5Values.Length - 1);
				int after = (int)ev["battle_point"] * Type5Values[select];
				int event_point = CnvEventPoint((int)ev["event_id"], after);
				ev["select_index"] = select;
				ev["after_point"] = after;
				CountBattlePoint(EventUser((int)ev["event_id"]), after - (int)ev["battle_point"], after);
				AddEventPoint(EventUser((int)ev["event_id"]), ev, event_point - (int)ev["event_point"]);
				ev["event_point"] = event_point;
				result = GetLeagueResultData(req);
			}
			return new JsonObject
			{
				["result_data_i"] = result["league_result_data"].DeepClone(), ["event_point_reward_data_ary"] = result["event_point_reward_data_ary"]?.DeepClone() ?? new JsonObject(),
			};
		}
	}
}
