// Stand-in for the game's server: the actions of the management, treatment, expedition, skill mixer and board
// screens (upgrading a facility and placing its staff, curing an injured player, sending players on an expedition
// and collecting its reward, mixing skills, charging a board's points), on the user's state ("manage",
// "treatment", "expedition" and the items, seeded from user.json).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

		//------------------------------------------------------------------ management
		// User["manage"]: "build" a row a facility (type, lv, staff_num, release_lv, and while a level is being built
		// its start and end time), "deck" the staff places (type, man_id of the place, chara_man_id or -1).
		// The master: three levels a facility, level n costs 2000 x n G and takes 600 x n s to build.
		const int ManageMaxLv = 3;

		static int ManageNeedGold(int lv) { return 2000 * lv; }
		static int ManageBuildTime(int lv) { return 600 * lv; }
		static int ManageSpeedUseNum(int lv) { return lv; }

		// A level whose build time has passed is done: the facility goes up to it.
		JsonObject ManageBuild()
		{
			JsonObject build = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> row in User["manage"]["build"].AsObject())
			{
				JsonNode end = row.Value["build_end_time"];
				int rest = 0;
				if (end != null)
				{
					rest = (int)Math.Ceiling((DateTime.Parse(end.ToString()) - DateTime.Now).TotalSeconds);
					if (rest <= 0)
					{
						row.Value["lv"] = (int)row.Value["lv"] + 1;
						row.Value["build_start_time"] = null;
						row.Value["build_end_time"] = null;
						rest = 0;
					}
				}
				build[row.Key] = new JsonObject
				{
					["type"] = row.Value["type"].DeepClone(), ["lv"] = row.Value["lv"].DeepClone(),
					["staff_num"] = row.Value["staff_num"].DeepClone(), ["release_lv"] = row.Value["release_lv"].DeepClone(),
					["build_start_time"] = row.Value["build_start_time"]?.DeepClone(),
					["update_time"] = rest > 0 ? DateTime.Now.ToString(TimeFormat) : null, ["rest_time"] = rest,
				};
			}
			return build;
		}

		JsonObject ManageCharas()
		{
			JsonObject charas = new JsonObject();
			int i = 0;
			foreach (KeyValuePair<string, JsonNode> chara in User["boot"]["chara_data"].AsObject())
			{
				charas[(i++).ToString()] = new JsonObject { ["man_id"] = chara.Value["man_id"].DeepClone() };
			}
			return charas;
		}

		// ManageManager.CheakUpdateManageData: {update_type, type, lv}; the facilities now, and the staff's log lines
		// (none kept).
		[Web("web/manage/exe_chk_manage_data.php")]
		JsonObject ExeChkManageData(Dictionary<string, string> req)
		{
			return new JsonObject { ["manage_build_user_data"] = ManageBuild(), ["log_user_data"] = new JsonObject() };
		}

		// The last exe_manage_extend that the server refused (for the tests).
		public string ManageRefused;

		// ManageManager.UpdateManageExtendData: {update_type (0 upgrade, 1 finish now), type, use_item_num, deck lists}.
		// An upgrade takes the next level's gold and starts its build; finishing now takes the next level's hearts
		// (item 1) and ends the build. Too little gold or hearts, a build already running, or the top level: refused,
		// the facility stays as it is.
		[Web("web/manage/exe_manage_extend.php")]
		JsonObject ExeManageExtend(Dictionary<string, string> req)
		{
			ManageRefused = null;
			JsonNode row = User["manage"]["build"][req["type"]];
			int next = (int)row["lv"] + 1;
			bool building = row["build_end_time"] != null;
			if (req["update_type"] == "0")
			{
				long gold = long.Parse(User["user"]["gold"].ToString());
				if (building || next > ManageMaxLv || gold < ManageNeedGold(next))
				{
					ManageRefused = "extend";
				}
				else
				{
					User["user"]["gold"] = (int)(gold - ManageNeedGold(next));
					row["build_start_time"] = DateTime.Now.ToString(TimeFormat);
					row["build_end_time"] = DateTime.Now.AddSeconds(ManageBuildTime(next)).ToString(TimeFormat);
				}
			}
			else
			{
				if (!building || ItemNum("1") < ManageSpeedUseNum(next))
				{
					ManageRefused = "short";
				}
				else
				{
					SetItemNum("1", ItemNum("1") - ManageSpeedUseNum(next));
					row["build_end_time"] = DateTime.Now.AddSeconds(-1).ToString(TimeFormat);
				}
			}
			JsonObject reply = WithItems(new JsonObject
			{
				["manage_build_user_data"] = ManageBuild(),
				["manage_deck_data"] = User["manage"]["deck"].DeepClone(),
			});
			reply["user_data2"] = UserDataStr();
			return reply;
		}

		// ManageManager.UpdateChangeStaffData: {type, deck_man_id, chara_man_id}, comma lists a place each; a character
		// that is no owned one leaves the place empty (-1).
		[Web("web/manage/exe_change_staff.php")]
		JsonObject ExeChangeStaff(Dictionary<string, string> req)
		{
			string[] types = req["type"].Split(',');
			string[] places = req["deck_man_id"].Split(',');
			string[] charas = req["chara_man_id"].Split(',');
			JsonObject deck = new JsonObject();
			for (int i = 0; i < places.Length; i++)
			{
				int chara = int.Parse(charas[i]);
				if (User["boot"]["chara_data"][chara.ToString()] == null)
				{
					chara = -1;
				}
				deck[i.ToString()] = new JsonObject { ["type"] = int.Parse(types[i]), ["man_id"] = int.Parse(places[i]), ["chara_man_id"] = chara };
			}
			User["manage"]["deck"] = deck;
			return new JsonObject { ["manage_deck_data"] = deck.DeepClone(), ["user_chara_data"] = ManageCharas() };
		}

		//------------------------------------------------------------------ treatment
		// An injured character ("injury" above 0) heals at its injury_time; one seeded without a time was hurt just
		// before the server started and heals "injury" hours later (StdChara.GetInjuryTimeSec: an hour a step).
		// Curing it now costs a heart (item 1) an hour left or part of one (TREATMENT_TOKEN_BASE_TIME, 3600 s).
		JsonObject InjuredCharas()
		{
			JsonObject list = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> entry in User["boot"]["chara_data"].AsObject())
			{
				JsonNode chara = entry.Value;
				if ((int)chara["injury"] == 0)
				{
					continue;
				}
				if (chara["injury_time"] == null)
				{
					chara["injury_time"] = DateTime.Now.AddHours((int)chara["injury"]).ToString(TimeFormat);
				}
				if (CureCost(chara) == 0)
				{
					chara["injury"] = 0;
					chara["injury_time"] = null;
					continue;
				}
				JsonObject row = new JsonObject { ["use_account_num"] = CureCost(chara), ["owner_name"] = User["user"]["owner_name"].DeepClone() };
				foreach (string key in new[] { "man_id", "chara_id", "pose", "costume", "lv", "max_lv", "exp", "rarity", "rank", "injury", "injury_time", "rank_exp", "rank_exp_start" })
				{
					row[key] = chara[key].DeepClone();
				}
				list[list.Count.ToString()] = row;
			}
			return list;
		}

		static int CureCost(JsonNode chara)
		{
			double rest = (DateTime.Parse(chara["injury_time"].ToString()) - DateTime.Now).TotalSeconds;
			return rest <= 0 ? 0 : (int)Math.Ceiling(Math.Floor(rest) / 3600);
		}

		// StdTreatment.setTreatmentDBData: the hearts held, the user's injured characters; no friend is listed and an
		// empty treatment_data is skipped.
		JsonObject TreatmentData(int exe_result)
		{
			JsonObject reply = new JsonObject
			{
				["user_injury_list"] = InjuredCharas(),
				["account_item_num"] = ItemNum("1"),
				["exe_result"] = exe_result,
				["fellow_injury_list"] = new JsonObject(),
				["treatment_data"] = new JsonObject(),
			};
			if (exe_result == 1)
			{
				reply["reward_item_num"] = 0;
				reply["reward_item_data"] = "";
			}
			return WithItems(reply);
		}

		// TreatmentManager.ExeTreatment: {user_id, man_id, use_item_num}; the server takes its own price of the cure from
		// the hearts and the character is healed (exe_result 1); an unknown or fit character, or too few hearts: refused
		// (exe_result 0), nothing taken.
		[Web("web/treatment/exe_treatment.php")]
		JsonObject ExeTreatment(Dictionary<string, string> req)
		{
			InjuredCharas();
			JsonNode chara = User["boot"]["chara_data"][req["man_id"]];
			if (chara == null || (int)chara["injury"] == 0 || ItemNum("1") < CureCost(chara))
			{
				return TreatmentData(0);
			}
			SetItemNum("1", ItemNum("1") - CureCost(chara));
			chara["injury"] = 0;
			chara["injury_time"] = null;
			return TreatmentData(1);
		}

		//------------------------------------------------------------------ expedition
		// The user's expedition is the boot's expedition_data (ExditionUserData): "lv \t end time in unix seconds (-1: none
		// running) \t member man ids (-1 an empty place) \t ended now".
		string[] Expedition()
		{
			return User["boot"]["expedition_data"].ToString().Split('\t');
		}

		void SetExpedition(string lv, long end, string members)
		{
			User["boot"]["expedition_data"] = lv + "\t" + end + "\t" + members + "\t0";
		}

		JsonObject ExpeditionMaster(int lv)
		{
			foreach (JsonObject m in MasterRows("db/expedition_data_m.json"))
			{
				if ((int)m["expedition_lv"] == lv)
				{
					return m;
				}
			}
			return null;
		}

		// The last expedition request the server refused (for the tests).
		public string ExpeditionRefused;

		// ExpeditionManager.UpdateChangeMemberData / StartExpedition: {deck_man_id (places 1, 2, ...), chara_man_id (-1
		// an empty place)}. A member must be the user's, fit and in no deck; while one is running the members stay.
		// Refused: the expedition as it was.
		bool SetExpeditionMembers(Dictionary<string, string> req, bool start)
		{
			ExpeditionRefused = null;
			string[] exp = Expedition();
			int count = 0;
			foreach (string man_id in req["chara_man_id"].Split(','))
			{
				if (man_id == "-1")
				{
					continue;
				}
				JsonNode chara = User["boot"]["chara_data"][man_id];
				if (chara == null || (int)chara["injury"] != 0 || InDeck(int.Parse(man_id)))
				{
					ExpeditionRefused = man_id;
				}
				count++;
			}
			if (long.Parse(exp[1]) >= 0 || start && count == 0)
			{
				ExpeditionRefused = "running or empty";
			}
			if (ExpeditionRefused != null)
			{
				return false;
			}
			long end = start ? DateTimeOffset.Now.ToUnixTimeSeconds() + (int)ExpeditionMaster(int.Parse(exp[0]))["need_time"] : -1;
			SetExpedition(exp[0], end, req["chara_man_id"]);
			return true;
		}

		bool InDeck(int man_id)
		{
			foreach (KeyValuePair<string, JsonNode> deck in User["boot"]["deck_data"].AsObject())
			{
				foreach (string list in new[] { "member_list", "bench_list" })
				{
					foreach (KeyValuePair<string, JsonNode> place in deck.Value[list].AsObject())
					{
						if ((int)place.Value == man_id)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		[Web("web/expedition/exe_change_member.php")]
		JsonObject ExeChangeMember(Dictionary<string, string> req)
		{
			SetExpeditionMembers(req, false);
			return new JsonObject { ["expedition_data"] = User["boot"]["expedition_data"].ToString() };
		}

		[Web("web/expedition/exe_start_expedition.php")]
		JsonObject ExeStartExpedition(Dictionary<string, string> req)
		{
			SetExpeditionMembers(req, true);
			return new JsonObject { ["expedition_data"] = User["boot"]["expedition_data"].ToString() };
		}
	}
}
