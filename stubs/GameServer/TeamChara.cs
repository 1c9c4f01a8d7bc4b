// Stand-in for the game's server: the first steps of the team edit, character, management, treatment,
// expedition, skill mixer, board and board list screens. Reply keys are the ones the
// client's callers read.
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// The last deck_data_list / remove_other_member that exe_update_deck received (for the tests).
		public Dictionary<string, string> LastDeckUpdate;

		// TeamSelectManager.onGetPHPResponse: "team_edit_res" is tab-separated, field 1 the released
		// formation ids ("1,4,7"): those of the release master whose owner level the user has reached;
		// "team_btl_data" (TeamBtlData: "i" the user's, "w" the world's rows, '|'-separated)
		// is read on the way in (sent empty: the team battles' rows go with the exhibitions, TeamBtl.cs).
		[Web("web/deck/get_deck_data.php")]
		JsonObject GetDeckData(Dictionary<string, string> req)
		{
			List<string> released = new List<string>();
			foreach (JsonObject m in MasterRows("db/formation_release_data_m.json"))
			{
				if ((int)m["owner_lv"] <= (int)User["user"]["owner_lv"])
				{
					released.Add(m["formation_id"].ToString());
				}
			}
			return new JsonObject
			{
				["team_edit_res"] = "0\t" + string.Join(",", released),
				["team_btl_data"] = new JsonObject { ["i"] = "", ["w"] = "" },
			};
		}

		// TeamSelectManager.MakeEndSceneQueryParam: deck_data_list is a JSON map index -> { deck_id,
		// formation_id, deck_man_id_ary, bench_man_id_ary } (comma lists); the reply's "deck_data" is
		// the decks in the boot form (GameMgr.SetDeckData).
		[Web("web/deck/exe_update_deck.php")]
		JsonObject ExeUpdateDeck(Dictionary<string, string> req)
		{
			LastDeckUpdate = req;
			JsonObject decks = User["boot"]["deck_data"].AsObject();
			foreach (KeyValuePair<string, JsonNode> entry in JsonNode.Parse(req["deck_data_list"]).AsObject())
			{
				string deck_id = entry.Value["deck_id"].ToString();
				decks[deck_id] = new JsonObject
				{
					["deck_id"] = int.Parse(deck_id),
					["member_list"] = IdList(entry.Value["deck_man_id_ary"].ToString()),
					["bench_list"] = IdList(entry.Value["bench_man_id_ary"].ToString()),
					["formation_id"] = int.Parse(entry.Value["formation_id"].ToString()),
					["open_flg"] = 1,
				};
			}
			return new JsonObject { ["deck_data"] = decks.DeepClone() };
		}

		static JsonObject IdList(string ids)
		{
			JsonObject list = new JsonObject();
			string[] parts = ids.Split(',');
			for (int i = 0; i < parts.Length; i++)
			{
				list[i.ToString()] = int.Parse(parts[i]);
			}
			return list;
		}

		// HarfTimeEditManager.onGetPHPResponse: play_data_str is the match's JSON (score, player_ary of
		// member_index / man_id / owner, substitution order, stamina now and max); chara_data_ary is the line-up by deck
		// slot, a starter's slot mirrored (10 - slot), and member_index is where the player ended the first half (a
		// substituted starter's is a bench place), from which the screen takes the substitutions (CreateLeagueDeckData).
		// Built from the match: the line-up it is played with (League2Match.cs), the score the server keeps, and each
		// player's stamina and substitutions as the client saved them at the end of the first half.
		[Web("web/deck/get_leage_harftime_data.php")]
		JsonObject GetLeageHarftimeData(Dictionary<string, string> req)
		{
			JsonObject match = LeagueMatch();
			JsonObject start = User["league2"] == null ? null : User["league2"]["start"] as JsonObject;
			JsonObject line_up = start == null || !start.ContainsKey("node_list") ? LeagueDeck((int)User["user"]["user_id"], 0) : LineUp(start);
			Dictionary<string, JsonObject> saved = new Dictionary<string, JsonObject>();
			string play_data_str = (string)match["play_data_str"];
			if (!string.IsNullOrEmpty(play_data_str))
			{
				foreach (JsonNode p in JsonNode.Parse(play_data_str)["player_ary"].AsArray())
				{
					if (p != null) saved[(string)p["global_man_id"]] = p.AsObject();
				}
			}
			SortedDictionary<int, JsonObject> by_index = new SortedDictionary<int, JsonObject>();
			JsonObject charas = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> c in line_up)
			{
				int slot = int.Parse(c.Key);
				int member_index = slot <= 10 ? 10 - slot : slot;
				JsonObject chara = c.Value.AsObject();
				int owner = (int)chara["user_id"];
				int man_id = (int)chara["man_id"];
				JsonObject s;
				saved.TryGetValue(owner + "-" + man_id, out s);
				member_index = SavedInt(s, "member_index", member_index);
				by_index[member_index] = new JsonObject
				{
					["member_index"] = member_index, ["man_id"] = man_id, ["owner_user_id"] = owner,
					["exchange_order"] = SavedInt(s, "exchange_order", -1), ["exchange_field"] = SavedInt(s, "exchange_field", -1),
					["exchange_bench"] = SavedInt(s, "exchange_bench", -1),
					["exchange_chara_man_id"] = s == null ? "" : (string)s["exchange_chara_man_id"],
					["stamina"] = SavedInt(s, "stamina", (int)chara["stamina"]), ["stamina_max"] = SavedInt(s, "stamina_max", (int)chara["stamina"]),
				};
				charas[c.Key] = chara.DeepClone();
			}
			// player_ary in member_index order, as the client saves it.
			JsonObject players = new JsonObject();
			foreach (KeyValuePair<int, JsonObject> p in by_index)
			{
				players[players.Count.ToString()] = p.Value;
			}
			JsonObject play_data = new JsonObject { ["score_1p"] = (int)match["score_1p"], ["score_2p"] = (int)match["score_2p"], ["player_ary"] = players };
			return new JsonObject
			{
				["league_game_data"] = new JsonObject
				{
					["user_id"] = (int)User["user"]["user_id"],
					["league_man_id"] = MatchManId(),
					["select_deck_id"] = 1,
					["select_formation_id"] = start == null || !start.ContainsKey("formation_id") ? 1 : (int)start["formation_id"],
					["play_data_str"] = play_data.ToJsonString(),
				},
				["chara_data_ary"] = charas,
				["rental_data"] = new JsonObject(),
			};
		}

		// The client saves numbers as it holds them (stamina as text).
		static int SavedInt(JsonObject saved, string key, int none)
		{
			return saved == null || saved[key] == null ? none : int.Parse(saved[key].ToString());
		}

		// StdManage.setManageDBData: the three facilities (type 0 company, 1 stadium, 2 clubhouse) and their staff places
		// as the user has them (Facilities.cs), the characters that can be placed, and, as no local master file is
		// installed, the build levels and the log lines in the reply.
		[Web("web/manage/get_manage_data.php")]
		JsonObject GetManageData(Dictionary<string, string> req)
		{
			JsonObject base_data = new JsonObject();
			for (int type = 0; type < 3; type++)
			{
				for (int lv = 1; lv <= ManageMaxLv; lv++)
				{
					base_data[(type * ManageMaxLv + lv - 1).ToString()] = new JsonObject
					{
						["type"] = type, ["lv"] = lv, ["need_gold"] = ManageNeedGold(lv), ["img"] = "manage_" + type + "_" + lv,
						["base_val"] = lv, ["extend_flg"] = lv == 1 ? 1 : 0, ["build_time"] = ManageBuildTime(lv), ["speed_use_num"] = ManageSpeedUseNum(lv),
					};
				}
			}
			return new JsonObject
			{
				["manage_build_user_data"] = ManageBuild(),
				["manage_deck_data"] = User["manage"]["deck"].DeepClone(),
				["user_chara_data"] = ManageCharas(),
				["manage_build_base_data"] = base_data,
				["log_act_base_data"] = new JsonObject(),
			};
		}

		// CharaManager: "extend_data" and "is_use_rarity_fragment" are both optional. A rarity fragment (item 14) may be
		// given to the player asked for (man_id) while its rarity is below the top (7); the user's items (the present and
		// skill lists read them).
		[Web("web/chara/get_chara.php")]
		JsonObject GetChara(Dictionary<string, string> req)
		{
			JsonNode chara = User["boot"]["chara_data"][req["man_id"]];
			return WithItems(new JsonObject { ["is_use_rarity_fragment"] = chara != null && (int)chara["rarity"] < 7 ? 1 : 0 });
		}

		// StdTreatment.setTreatmentDBData: the hearts and the injured characters the user has, the friends' and the log
		// (Facilities.cs).
		[Web("web/treatment/get_treatment_data.php")]
		JsonObject GetTreatmentData(Dictionary<string, string> req)
		{
			JsonObject reply = TreatmentData(0);
			reply["treatment_log_data"] = TreatmentLog();
			reply["treatment_user_data"] = TreatmentLogUsers();
			return reply;
		}

		// ExpeditionManager.getExpeditionData: the expedition as it stands; one whose time (the master's need_time)
		// has passed is collected now: each member gains the master's reward_exp (what it was kept as back_param), the
		// user its reward_item rows
		// ("type,id,num": type 3 gold, 2 an item), and the reply says it ended now (the screen shows the result)
		// with the members' new data.
		[Web("web/expedition/get_expedition.php")]
		JsonObject GetExpedition(Dictionary<string, string> req)
		{
			string[] exp = Expedition();
			long end = long.Parse(exp[1]);
			if (end < 0 || DateTimeOffset.FromUnixTimeSeconds(end) > DateTimeOffset.Now)
			{
				return new JsonObject { ["expedition_data"] = User["boot"]["expedition_data"].ToString() };
			}
			JsonObject master = ExpeditionMaster(int.Parse(exp[0]));
			JsonObject charas = new JsonObject();
			foreach (string man_id in exp[2].Split(','))
			{
				JsonNode chara = User["boot"]["chara_data"][man_id];
				if (chara != null)
				{
					// StdChara.BackParam: the character before the reward, which the result's gauges start from.
					List<string> back = new List<string>();
					foreach (string key in new[] { "lv", "exp", "rarity", "rank", "rank_exp", "type", "shoot", "dribble", "pass", "technic", "stamina", "recovery", "company", "stadium", "clubhouse", "fan" })
					{
						back.Add(chara[key].ToString());
					}
					chara["back_param"] = string.Join("|", back);
					chara["exp"] = (int)chara["exp"] + (int)master["reward_exp"];
					charas[man_id] = chara.DeepClone();
				}
			}
			foreach (string reward in master["reward_item"].ToString().Split('|'))
			{
				string[] r = reward.Split(',');
				if (r[0] == "3")
				{
					User["user"]["gold"] = int.Parse(User["user"]["gold"].ToString()) + int.Parse(r[2]);
				}
				else if (r[0] == "2")
				{
					SetItemNum(r[1], ItemNum(r[1]) + int.Parse(r[2]));
				}
			}
			SetExpedition(exp[0], -1, exp[2]);
			JsonObject reply = WithItems(new JsonObject
			{
				["expedition_data"] = exp[0] + "\t" + end + "\t" + exp[2] + "\t1",
				["req_update_chara"] = 1,
				["user_chara"] = charas,
			});
			reply["user_data2"] = UserDataStr();
			return reply;
		}

		// SkillMixerManager: the flat form (free mixes left today, success_rate_base, hearts a level of the materials),
		// the rate table by the result's level (the chance is base x total level x 100 / rate), and the user's items
		// (the skills held as items).
		public int SkillMixerFreeNum = 1;

		[Web("web/skill_mixer/get_skill_mixer_data.php")]
		JsonObject GetSkillMixerData(Dictionary<string, string> req)
		{
			JsonObject rates = new JsonObject();
			for (int lv = 2; lv <= 6; lv++)
			{
				rates[(lv - 2).ToString()] = new JsonObject { ["target_lv"] = lv, ["rate"] = 20 * (lv - 1) };
			}
			return WithItems(new JsonObject
			{
				["free_num"] = SkillMixerFreeNum,
				["success_rate_base"] = 2,
				["use_heart_num"] = 10,
				["success_rate_data_ary"] = rates,
			});
		}

		// ValsaTiaListManager: a board of the local master is listed when the server sends its header (node_num
		// nodes, node_now released: the flags set in the user's board); "board_user_data" is optional.
		[Web("web/valsatia/get_board_list.php")]
		JsonObject GetBoardList(Dictionary<string, string> req)
		{
			AddBoardFiles();
			int released = 0;
			foreach (char digit in (string)User["board"]["chara_node_flags"])
			{
				released += BitOperations.PopCount((uint)Convert.ToInt32(digit.ToString(), 16));
			}
			return new JsonObject
			{
				["board_header_data"] = new JsonObject
				{
					["0"] = new JsonObject
					{
						["chara_id"] = 3101, ["board_number"] = 1, ["item_num"] = 0, ["node_num"] = 2, ["node_now"] = released,
						["scenario_ids"] = "", ["chara_ids"] = "31010000",	// its icon: chara 3101, pose 0, costume 0
					},
				},
			};
		}

		// The board's files on the data server (cmn/valsatia/), encrypted with the key ValsaTiaManager and CharaGraph
		// read them with, registered when the board list asks for its boards:
		// - position.dat: the number of distances and of directions, then a "nodeX,nodeY,pathX,pathY" line each;
		// - 3101_1.graphdat: a node a line, "id:root:need points,hearts:reward:children (index,direction,distance, "||"
		//   between them):unlock conditions[:root position]": node 1 is the open root, node 2 below it needs 3 points
		//   and gives 500 G, node 3 beside it needs 10 points and gives 1,000 G (BoardNodeNeed);
		// - condition_data.dat: an "id,text" line per unlock condition.
		void AddBoardFiles()
		{
			_files["cmn/valsatia/position.dat"] = Encoding.UTF8.GetBytes(Crypt.EncryptText("1\n2\n0,-1,0,-0.5\n1,0,0.5,0", BoardKey));
			_files["cmn/valsatia/3101_1.graphdat"] = Encoding.UTF8.GetBytes(Crypt.EncryptText(BoardGraph, BoardKey));
			_files["cmn/valsatia/condition_data.dat"] = Encoding.UTF8.GetBytes(Crypt.EncryptText("1,-", BoardKey));
		}

		const string BoardKey = "YOUR_LOCAL_DB_KEY";	// Common.ENCRYPT_KEY
		const string BoardGraph = "1:1:::1,0,0||2,1,0::0,0\n2:0:3,0:3,0,500::\n3:0:10,0:3,0,1000::";

		// ValsaTiaManager.onGetPHPResponse: the charges the client sends (charge_info) are taken (Facilities.cs); the
		// board's released nodes (Flag: node n is bit n % 4 of hex digit 31 - n / 4 of string n / 128), the points
		// charged into its nodes, the user's vivid points (point 1, the board's), the characters' own items (the board's
		// special item).
		[Web("web/valsatia/get_chara_data.php")]
		JsonObject GetValsaTiaCharaData(Dictionary<string, string> req)
		{
			ChargeNodes(req["charge_info"]);
			return BoardData();
		}

		// The last exe_node_release that the board received (for the tests).
		public Dictionary<string, string> LastNodeRelease;

		// ValsaTiaManager.StartExeReleaseNodeCoroutine: the other nodes' charges are taken (Facilities.cs), then the node is
		// released (node 2: bit 2 of the last digit, kept in the user's board) for what its cost still lacks after its
		// charge, from the user's vivid points; too few points: refused, nothing taken. The node's reward (its graph
		// line's fourth field, "type,id,num") is given at once: the reply is the board's data, not expired, the reward
		// not sent to the present box, and the user's data.
		[Web("web/valsatia/exe_node_release.php")]
		JsonObject ExeNodeRelease(Dictionary<string, string> req)
		{
			LastNodeRelease = req;
			int node = int.Parse(req["node_id"]);
			ChargeNodes(req["charge_info"]);
			int charged = (int?)BoardCharge()[node.ToString()] ?? 0;
			if (!BoardNodeNeed.ContainsKey(node) || VividPoints() < BoardNodeNeed[node] - charged)
			{
				JsonObject refused = BoardData();
				refused["is_expired"] = 0;
				refused["is_send_present"] = 0;
				return refused;
			}
			SetVividPoints(VividPoints() - (BoardNodeNeed[node] - charged));
			BoardCharge().Remove(node.ToString());
			char[] digits = ((string)User["board"]["chara_node_flags"]).ToCharArray();
			digits[31 - node / 4] = (Convert.ToInt32(digits[31 - node / 4].ToString(), 16) | 1 << node % 4).ToString("x")[0];
			User["board"]["chara_node_flags"] = new string(digits);
			foreach (string line in BoardGraph.Split('\n'))
			{
				string[] cols = line.Split(':');
				if (cols[0] == node.ToString()) GiveObject(cols[3]);
			}
			JsonObject reply = BoardData();
			reply["is_expired"] = 0;
			reply["is_send_present"] = 0;
			reply["user_data2"] = UserDataStr();
			return reply;
		}

		JsonObject BoardData()
		{
			return new JsonObject
			{
				["chara_node_flags"] = new JsonObject { ["0"] = User["board"]["chara_node_flags"].DeepClone() },
				["node_charge_data"] = BoardCharges(),
				["user_adv_info"] = new JsonObject(),
				["vvb_user_data"] = new JsonObject { ["item_num"] = 0 },
				["header"] = new JsonObject { ["scenario_ids"] = "", ["chara_ids"] = "", ["item_num"] = 0, ["node_num"] = 2 },
				["bgid"] = 2,
				["condition_flags"] = new JsonObject(),
				["vvvpt_dic"] = new JsonObject { ["1"] = VividPoints() },
				["res_update_chara_item"] = 1,
				["chara_item"] = CharaItems(),
			};
		}
	}
}
