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

		// ManageManager.UpdateManageExtendData: {update_type (0 upgrade, 1 finish now), type, use_item_num, deck lists}.
		// An upgrade takes the next level's gold and starts its build; finishing now takes the next level's hearts
		// (item 1) and ends the build. Too little gold or hearts, a build already running, or the top level: refused,
		// the facility stays as it is.
		[Web("web/manage/exe_manage_extend.php")]
		JsonObject ExeManageExtend(Dictionary<string, string> req)
		{
			JsonNode row = User["manage"]["build"][req["type"]];
			int next = (int)row["lv"] + 1;
			bool building = row["build_end_time"] != null;
			if (req["update_type"] == "0")
			{
				long gold = long.Parse(User["user"]["gold"].ToString());
				if (!building && next <= ManageMaxLv && gold >= ManageNeedGold(next))
				{
					User["user"]["gold"] = (int)(gold - ManageNeedGold(next));
					row["build_start_time"] = DateTime.Now.ToString(TimeFormat);
					row["build_end_time"] = DateTime.Now.AddSeconds(ManageBuildTime(next)).ToString(TimeFormat);
				}
			}
			else
			{
				if (building && ItemNum("1") >= ManageSpeedUseNum(next))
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
		// Injured: whether it still is (its time set, or its injury ended, as the server meets it).
		bool Injured(JsonNode chara)
		{
			if ((int)chara["injury"] == 0)
			{
				return false;
			}
			if (chara["injury_time"] == null)
			{
				chara["injury_time"] = DateTime.Now.AddHours((int)chara["injury"]).ToString(TimeFormat);
			}
			if (CureCost(chara) == 0)
			{
				chara["injury"] = 0;
				chara["injury_time"] = null;
				return false;
			}
			return true;
		}

		// The user's injured players as the treatment lists them.
		JsonObject InjuredCharas()
		{
			JsonObject list = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> entry in User["boot"]["chara_data"].AsObject())
			{
				JsonNode chara = entry.Value;
				if (!Injured(chara))
				{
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

		static int CureCost(JsonNode chara, int step = 3600)
		{
			double rest = (DateTime.Parse(chara["injury_time"].ToString()) - DateTime.Now).TotalSeconds;
			return rest <= 0 ? 0 : (int)Math.Ceiling(Math.Floor(rest) / step);
		}

		// The other users of the treatment screen (User["treatment"], seeded from user.json): "owners" by user id (name,
		// level, team, the player they lend, their deepest division, whether a friend), "injured" their injured players,
		// who heal as the user's do, and "log" a row each time one of them cured a player of the user's. A friend's
		// injured player is cured for the user's stamina (motivation): a point a half hour left or part of one
		// (TREATMENT_TOKEN_BASE_POWER, 1800 s).
		JsonObject FellowInjured()
		{
			JsonObject list = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> entry in User["treatment"]["injured"].AsObject())
			{
				JsonNode chara = entry.Value;
				JsonNode owner = User["treatment"]["owners"][chara["user_id"].ToString()];
				if ((int)owner["friend"] != 1 || !Injured(chara))
				{
					continue;
				}
				JsonObject row = chara.DeepClone().AsObject();
				row["use_account_num"] = CureCost(chara, 1800);
				row["user_name"] = owner["owner_name"].DeepClone();
				list[list.Count.ToString()] = row;
			}
			return list;
		}

		// The friend state of another user as the log shows it: 1 a friend, 2 asked by the user (User["friend_request"],
		// their ids), else 0.
		int FriendState(int user_id)
		{
			JsonNode owner = User["treatment"]["owners"][user_id.ToString()];
			if (owner != null && (int)owner["friend"] == 1)
			{
				return 1;
			}
			foreach (JsonNode asked in User["friend_request"] as JsonArray ?? new JsonArray())
			{
				if ((int)asked == user_id) return 2;
			}
			return 0;
		}

		// The log's rows (the user's player each cured, treatment_chara_id) and their users (treatment_user_data).
		JsonObject TreatmentLogUsers()
		{
			JsonObject users = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> log in User["treatment"]["log"].AsObject())
			{
				int user_id = (int)log.Value["user_id"];
				JsonObject user = User["treatment"]["owners"][user_id.ToString()].DeepClone().AsObject();
				user["user_id"] = user_id;
				user["friend_state"] = FriendState(user_id);
				users[log.Key] = user;
			}
			return users;
		}

		JsonObject TreatmentLog()
		{
			JsonObject rows = User["treatment"]["log"].DeepClone().AsObject();
			foreach (KeyValuePair<string, JsonNode> row in rows)
			{
				row.Value["treatment_user_id"] = User["user"]["user_id"].DeepClone();
			}
			return rows;
		}

		// StdTreatment.setTreatmentDBData: the hearts held, the user's injured characters and the friends'; an empty
		// treatment_data is skipped. (The log, which it adds to what it holds, comes with the screen's first data only.)
		JsonObject TreatmentData(int exe_result)
		{
			JsonObject reply = new JsonObject
			{
				["user_injury_list"] = InjuredCharas(),
				["account_item_num"] = ItemNum("1"),
				["exe_result"] = exe_result,
				["fellow_injury_list"] = FellowInjured(),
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
		// (exe_result 0), nothing taken. A friend's player (user_id the friend's) is cured for the stamina (user_data2).
		[Web("web/treatment/exe_treatment.php")]
		JsonObject ExeTreatment(Dictionary<string, string> req)
		{
			if (req["user_id"] != User["user"]["user_id"].ToString())
			{
				FellowInjured();
				JsonNode fellow = null;
				foreach (KeyValuePair<string, JsonNode> entry in User["treatment"]["injured"].AsObject())
				{
					if (entry.Value["user_id"].ToString() == req["user_id"] && entry.Value["man_id"].ToString() == req["man_id"]) fellow = entry.Value;
				}
				int motivation = Motivation();
				if (fellow == null || (int)fellow["injury"] == 0 || FriendState((int)fellow["user_id"]) != 1 || motivation < CureCost(fellow, 1800))
				{
					return TreatmentData(0);
				}
				User["user"]["motivation"] = motivation - CureCost(fellow, 1800);
				if (User["user"]["motivation_time"] == null)
				{
					User["user"]["motivation_time"] = DateTime.Now.AddSeconds(RecActInterval).ToString(TimeFormat);
				}
				fellow["injury"] = 0;
				fellow["injury_time"] = null;
				JsonObject cured = TreatmentData(1);
				cured["user_data2"] = UserDataStr();
				return cured;
			}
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

		// TreatmentManager.FriendApplicateCoroutine (a log row's friend button, then its dialog's apply): {target_user_id,
		// scene}. The request is kept as the result page's (Friend.cs, FriendApplicate); to a friend, or an owner asked
		// before, or with the user's friends full, it is refused. message, and update_state the row's state now.
		[Web("web/treatment/exe_friend_applicate.php")]
		JsonObject ExeTreatmentFriendApplicate(Dictionary<string, string> req)
		{
			int user_id = int.Parse(req["target_user_id"]);
			int state = FriendState(user_id);
			bool kept = state == 0 && FriendApplicate(user_id);
			string message = kept ? "Friend request sent." : state == 1 ? "You are friends already." : state == 2 ? "You asked this owner before." : "Your friends are full.";
			return new JsonObject { ["message"] = message, ["update_state"] = FriendState(user_id) };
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

		//------------------------------------------------------------------ skill mixer
		// The mix's roll: seeded, so that a run gives the same mixes each time (the tests may set another).
		public Random MixRandom = new Random(1);

		// SkillMixerManager.GetMixResultDataCoroutine: {item_list "|201,201,202,...|"}, five skills held as items. As the
		// client works it out (ExeMixData): the result is one level above the highest material, with the materials'
		// strongest param (and the second strongest) of their sum; its chance is base (2) x the materials' total level
		// x 100 / the rate of the result's level (20 a level above 1). The materials are used either way, today's free
		// mix or else 10 hearts a level; on success the result's item is given (result_type 1), else none (0). Not five
		// held materials, no such result or too few hearts: refused, nothing used (no result_type).
		[Web("web/skill_mixer/exe_skill_mixer.php")]
		JsonObject ExeSkillMixer(Dictionary<string, string> req)
		{
			string[] items = req["item_list"].Trim('|').Split(',');
			Dictionary<string, int> use = new Dictionary<string, int>();
			int[] param = new int[4];
			int lv = 0, total = 0;
			foreach (string item in items)
			{
				use[item] = (use.ContainsKey(item) ? use[item] : 0) + 1;
				JsonObject skill = PassiveSkill(m => m["skill_item_id"].ToString() == item);
				if (skill == null)
				{
					return WithItems(new JsonObject { ["free_num"] = SkillMixerFreeNum });
				}
				int skill_lv = (int)skill["skill_lv"];
				total += skill_lv;
				lv = Math.Max(lv, skill_lv + 1);
				string[] names = { "param_shoot", "param_dribble", "param_pass", "param_technic" };
				for (int i = 0; i < 4; i++)
				{
					param[i] += (int)skill[names[i]];
				}
			}
			JsonObject result = PassiveSkill(m => (int)m["skill_lv"] == lv && SameParams(m, Strongest(param)));
			int hearts = SkillMixerFreeNum > 0 ? 0 : 10 * total;
			bool held = items.Length == 5 && ItemNum("1") >= hearts;
			foreach (KeyValuePair<string, int> u in use)
			{
				held &= ItemNum(u.Key) >= u.Value;
			}
			if (!held || result == null)
			{
				return WithItems(new JsonObject { ["free_num"] = SkillMixerFreeNum });
			}
			foreach (KeyValuePair<string, int> u in use)
			{
				SetItemNum(u.Key, ItemNum(u.Key) - u.Value);
			}
			SetItemNum("1", ItemNum("1") - hearts);
			if (SkillMixerFreeNum > 0)
			{
				SkillMixerFreeNum--;
			}
			bool success = MixRandom.Next(100) < 2 * total * 100 / (20 * (lv - 1));
			string result_item = result["skill_item_id"].ToString();
			if (success)
			{
				SetItemNum(result_item, ItemNum(result_item) + 1);
			}
			return WithItems(new JsonObject
			{
				["result_type"] = success ? 1 : 0,
				["result_skill_item_id"] = success ? int.Parse(result_item) : 0,
				["free_num"] = SkillMixerFreeNum,
			});
		}

		JsonObject PassiveSkill(Func<JsonObject, bool> match)
		{
			foreach (JsonObject m in MasterRows("db/skill_passive_data_m.json"))
			{
				if (match(m))
				{
					return m;
				}
			}
			return null;
		}

		// The params a mix keeps: the strongest, with the second strongest unless the strongest is shared.
		static bool[] Strongest(int[] param)
		{
			int first = 0, second = 0;
			foreach (int p in param)
			{
				if (p > first) { second = first; first = p; }
				else if (p > second) { second = p; }
			}
			int firsts = 0;
			foreach (int p in param)
			{
				if (p == first) firsts++;
			}
			bool[] keep = new bool[4];
			for (int i = 0; i < 4; i++)
			{
				keep[i] = first != 0 && param[i] == first || firsts == 1 && second != 0 && param[i] == second;
			}
			return keep;
		}

		static bool SameParams(JsonObject skill, bool[] keep)
		{
			string[] names = { "param_shoot", "param_dribble", "param_pass", "param_technic" };
			for (int i = 0; i < 4; i++)
			{
				if ((int)skill[names[i]] > 0 != keep[i])
				{
					return false;
				}
			}
			return true;
		}

		//------------------------------------------------------------------ boards
		// The points each of the board's nodes needs (3101_1.graphdat), and the points charged into them so far (the
		// user's "board": node id -> points).
		static readonly Dictionary<int, int> BoardNodeNeed = new Dictionary<int, int> { { 2, 3 }, { 3, 10 } };

		JsonObject BoardCharge()
		{
			return User["board"]["node_charge_data"].AsObject();
		}

		// The user's vivid points (UserData's vvv_pt).
		long VividPoints()
		{
			return long.Parse(User["user"]["vvv_pt"].ToString());
		}

		void SetVividPoints(long points)
		{
			User["user"]["vvv_pt"] = points;
		}

		JsonObject BoardCharges()
		{
			return BoardCharge().DeepClone().AsObject();
		}

		// charge_info "|chara,board,node:points,node:points|...": each charge is taken from the vivid points into its
		// node while the points last (an unknown node or one that would pass its cost takes none).
		void ChargeNodes(string info)
		{
			foreach (string row in info.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] cols = row.Split(',');
				for (int i = 2; i < cols.Length; i++)
				{
					string[] charge = cols[i].Split(':');
					int node = int.Parse(charge[0]), points = int.Parse(charge[1]);
					int charged = (int?)BoardCharge()[node.ToString()] ?? 0;
					if (BoardNodeNeed.ContainsKey(node) && charged + points <= BoardNodeNeed[node] && points <= VividPoints())
					{
						SetVividPoints(VividPoints() - points);
						BoardCharge()[node.ToString()] = charged + points;
					}
				}
			}
		}

		// ValsaTiaManager.ExeConvVVVPtFromFavor and the board's end: {chara_id, board_number, charge_info, and for a
		// conversion is_chara_favor 1 with chara_favor_str "|chara,amount|"}. The charges are taken; the character's
		// favour (base_appearance_favor) becomes as many vivid points, as far as it goes (more than it has: none). The
		// items' conversion (is_chara_favor 0) converts nothing here. The reply: the points now and gained, the
		// character's new data.
		[Web("web/valsatia/exe_add_vividpoint.php")]
		JsonObject ExeAddVividpoint(Dictionary<string, string> req)
		{
			ChargeNodes(req["charge_info"]);
			int got = 0;
			JsonObject charas = new JsonObject();
			if (req.ContainsKey("is_chara_favor") && req["is_chara_favor"] == "1")
			{
				string[] favor = req["chara_favor_str"].Trim('|').Split(',');
				foreach (KeyValuePair<string, JsonNode> entry in User["boot"]["chara_data"].AsObject())
				{
					JsonNode chara = entry.Value;
					int has = chara["base_appearance_favor"] == null ? 0 : (int)chara["base_appearance_favor"];
					int amount = int.Parse(favor[1]);
					if (chara["chara_id"].ToString() == favor[0] && amount > 0 && amount <= has)
					{
						chara["base_appearance_favor"] = has - amount;
						SetVividPoints(VividPoints() + amount);
						got = amount;
						charas[entry.Key] = chara.DeepClone();
						break;
					}
				}
			}
			JsonObject reply = new JsonObject
			{
				["is_expired"] = 0,
				["vvvpt"] = VividPoints(),
				["get_vvvpt"] = got,
				["req_update_chara"] = 1,
				["user_chara"] = charas,
			};
			reply["user_data2"] = UserDataStr();
			return reply;
		}

		// The characters' own items (the user's "chara_item": chara id -> item id -> count), as GameMgr.UpdateSystemRespons
		// takes them into CharaItemHolder: rows "chara:item:count:" (no expiry).
		JsonObject CharaItems()
		{
			JsonObject rows = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> chara in User["chara_item"].AsObject())
			{
				foreach (KeyValuePair<string, JsonNode> item in chara.Value.AsObject())
				{
					rows[rows.Count.ToString()] = chara.Key + ":" + item.Key + ":" + (int)item.Value + ":";
				}
			}
			return rows;
		}

		int CharaItemNum(string chara_id, string item_id)
		{
			return (int?)User["chara_item"][chara_id]?[item_id] ?? 0;
		}

		// A board's special item's reply: the character, its items and the user's (the items held, gold: user_data2).
		JsonObject SpecialItemReply(string man_id)
		{
			JsonObject reply = WithItems(new JsonObject
			{
				["req_update_chara"] = 1,
				["user_chara"] = new JsonObject { [man_id] = User["boot"]["chara_data"][man_id].DeepClone() },
				["res_update_chara_item"] = 1,
				["chara_item"] = CharaItems(),
			});
			reply["user_data2"] = UserDataStr();
			return reply;
		}

		// ValsaTiaManager.ExeUseCharaItemCoroutine (VVBoardItemInfo's use button, ConfirmSpecialItemUse): {chara_id,
		// board_number, charge_info, item_id, man_id, num}. The charges are taken; each of the num items held raises the
		// character's rarity a step for the gold db/svenus_cost_data_m asks at her rarity. Too few items, a rarity with no
		// cost (below 7, the top) or too little gold: refused, nothing taken.
		[Web("web/valsatia/exe_use_special_item.php")]
		JsonObject ExeUseSpecialItem(Dictionary<string, string> req)
		{
			ChargeNodes(req["charge_info"]);
			JsonNode chara = User["boot"]["chara_data"][req["man_id"]];
			int num = int.Parse(req["num"]), rarity = (int)chara["rarity"];
			bool usable = CharaItemNum(req["chara_id"], req["item_id"]) >= num;
			long cost = 0;
			for (int i = 0; i < num; i++)
			{
				JsonObject row = MasterRowOf("db/svenus_cost_data_m.json", "rarity", rarity + i);
				usable &= row != null;
				cost += row == null ? 0 : (long)row["cost"];
			}
			long gold = long.Parse(User["user"]["gold"].ToString());
			if (!usable || gold < cost)
			{
				return new JsonObject { ["res_code"] = ERROR, ["err_message"] = "This special item can not be used now." };
			}
			User["chara_item"][req["chara_id"]][req["item_id"]] = CharaItemNum(req["chara_id"], req["item_id"]) - num;
			User["user"]["gold"] = (int)(gold - cost);
			chara["rarity"] = rarity + num;
			return SpecialItemReply(req["man_id"]);
		}

		// ValsaTiaManager.ExeCnvCharaItemCoroutine (the convert button of a character at the top rarity,
		// ConfirmSpecialItemCnv): {chara_id, board_number, charge_info, item_id, man_id, num}. The charges are taken; all the
		// character holds of the item becomes as many of the board's special_item_id_2 (db/vvboard_data_m), a user item (num,
		// the count the dialog shows, is not read: this state is). None held: refused.
		[Web("web/valsatia/exe_cnv_special_item.php")]
		JsonObject ExeCnvSpecialItem(Dictionary<string, string> req)
		{
			ChargeNodes(req["charge_info"]);
			int held = CharaItemNum(req["chara_id"], req["item_id"]);
			JsonObject board = null;
			foreach (JsonObject m in MasterRows("db/vvboard_data_m.json"))
			{
				if (m["chara_id"].ToString() == req["chara_id"] && m["board_number"].ToString() == req["board_number"]) board = m;
			}
			if (held == 0 || board == null)
			{
				return new JsonObject { ["res_code"] = ERROR, ["err_message"] = "There is nothing to convert." };
			}
			User["chara_item"][req["chara_id"]][req["item_id"]] = 0;
			string to = board["special_item_id_2"].ToString();
			SetItemNum(to, ItemNum(to) + held);
			return SpecialItemReply(req["man_id"]);
		}
	}
}
