// Stand-in for the game's server: the owner room, story player, scenario list, records and ranking paths.
// Reply keys are the ones the client's callers read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// AdvInfoData reads db/adv_info_data.dat: int32 block count (names + data blocks), int32 sizes, the block
		// names (an adv id's first 4 characters) joined by " \r\n", then each block as encrypted JSON rows.
		const string AdvInfoKey = "YOUR_JSON_DECRYPTION_KEY";

		// The stories: 00200001 asks a choice whose answers lead to 00200002 or 00200003 (each opened by the answer);
		// 00300001 is a character's story; 90010004 is the players' screen's introduction (StdChara), played before its
		// first visit and not listed (HIDE). adv id -> type (StdAdv.TYPE: 0 team, 2 character, 127 hidden), chara_id,
		// head_title, title, premise_adv_id.
		static readonly object[][] Advs =
		{
			new object[] { "00200001", 0, 3101, "第1話", "鳴りやまない電話", null },
			new object[] { "00200002", 0, 3101, "第2話", "折り返しの電話", "00200001" },
			new object[] { "00200003", 0, 3101, "第2話", "静かなオーナー室", "00200001" },
			new object[] { "00300001", 2, 3102, "Beni", "はじめての練習", null },
			new object[] { "90010004", 127, 3101, "", "はじまり", null },
		};

		// The main stories sit in category (1, -1), the sub category ScenarioSelectTab2 asks for.
		static JsonObject AdvInfo(object[] adv)
		{
			return new JsonObject
			{
				["adv_id"] = (string)adv[0], ["type"] = (int)adv[1], ["category_main"] = 1, ["category_sub"] = -1,
				["chara_id"] = (int)adv[2], ["pose"] = 0, ["costume"] = 0, ["head_title"] = (string)adv[3], ["title"] = (string)adv[4],
				["reward"] = null, ["reward_skill"] = -1, ["condition0"] = null, ["condition1"] = null, ["condition2"] = null,
				["premise_adv_id"] = (string)adv[5], ["best_adv_id"] = null, ["skill_up_flg"] = 0,
			};
		}

		partial void AddDataFiles(Dictionary<string, byte[]> files)
		{
			Dictionary<string, JsonObject> blocks = new Dictionary<string, JsonObject>();
			foreach (object[] adv in Advs)
			{
				string name = ((string)adv[0]).Substring(0, 4);
				if (!blocks.ContainsKey(name)) blocks[name] = new JsonObject();
				blocks[name][blocks[name].Count.ToString()] = AdvInfo(adv);
			}
			List<byte[]> parts = new List<byte[]>();
			parts.Add(Encoding.UTF8.GetBytes(string.Join(" \r\n", blocks.Keys) + " \r\n"));
			foreach (JsonObject rows in blocks.Values)
			{
				parts.Add(Encoding.UTF8.GetBytes(Crypt.EncryptText(rows.ToJsonString(), AdvInfoKey)));
			}
			MemoryStream s = new MemoryStream();
			s.Write(BitConverter.GetBytes(parts.Count));
			foreach (byte[] p in parts) s.Write(BitConverter.GetBytes(p.Length));
			foreach (byte[] p in parts) s.Write(p);
			files["db/adv_info_data.dat"] = s.ToArray();
			// MenuMatchDataM reads db/menu_match_data_m.dat with a key of its own: the menu's match window shows the
			// local league (no event) in its top-left slot.
			JsonObject match = new JsonObject
			{
				["0"] = new JsonObject
				{
					["id"] = 1, ["position_id"] = 1, ["event_id"] = -1, ["img_path"] = "menu/match/1_league.png",
					["text_title"] = "リーグ戦", ["text_detail"] = "", ["start_time"] = "20000101000000", ["end_time"] = "20991231235959",
				},
			};
			files["db/menu_match_data_m.dat"] = Encoding.UTF8.GetBytes(Crypt.EncryptText(match.ToJsonString(), "YOUR_DB_PASSWORD"));
		}

		// The user's stories (boot's scenario_user, seeded from user.json): a row each story opened, read_flg once read.
		JsonObject ScenarioUser()
		{
			return User["boot"]["scenario_user"].AsObject();
		}

		// OwnerRoomManager.onGetPHPResponse: banner_data rows (end_time, img_id, transition), event_banner_data rows
		// (event_id, event_type, banner_*, transition_*, end_time, banner_unlock_lv), exhibition_data "0".."n", bg.
		[Web("web/ownerroom/get_onwer_room_first.php")]
		JsonObject GetOwnerRoomFirst(Dictionary<string, string> req)
		{
			string end = DateTime.Now.AddDays(7).ToString("yyyy-MM-dd HH:mm:ss");
			return new JsonObject
			{
				["banner_data"] = new JsonObject
				{
					["0"] = new JsonObject { ["img_id"] = 1, ["end_time"] = end, ["transition"] = "scene://scout,3" },
					["1"] = new JsonObject { ["img_id"] = 2, ["end_time"] = end, ["transition"] = "scene://vote" },
				},
				["event_banner_data"] = new JsonObject
				{
					["0"] = new JsonObject
					{
						["event_id"] = 1, ["event_type"] = 1, ["banner_teaser"] = "", ["banner_open"] = "banner/320x160/0001.png",
						["banner_result"] = "", ["transition_teaser"] = null, ["transition_open"] = "scene://ranking",
						["transition_result"] = null, ["end_time"] = end, ["banner_unlock_lv"] = 0,
					},
				},
				["exhibition_data"] = new JsonObject(),
				["bg"] = 1,
			};
		}

		// AdvManager.LoadDataCoroutine: scenario_user, reward, replace_word_map. A story opened counts as read (the
		// players' screen plays its introduction before the first visit only).
		[Web("web/adv/get_scenario.php")]
		JsonObject GetScenario(Dictionary<string, string> req)
		{
			JsonObject user = ScenarioUser();
			string adv_id = req["adv_id"];
			if (user[adv_id] == null) user[adv_id] = new JsonObject { ["adv_id"] = adv_id, ["select_state"] = 0 };
			user[adv_id]["read_flg"] = 1;
			return new JsonObject { ["scenario_user"] = user.DeepClone(), ["reward"] = 0 };
		}

		// AdvManager.LoadLevelCoroutine, on a choice's answer: the story is read and the answer marked in its
		// select_state; the story the answer leads to is opened. get_object: none here.
		[Web("web/adv/exe_comp.php")]
		JsonObject ExeComp(Dictionary<string, string> req)
		{
			JsonObject user = ScenarioUser();
			string adv_id = req["adv_id"];
			if (user[adv_id] is JsonObject row)
			{
				row["read_flg"] = 1;
				row["select_state"] = (int)row["select_state"] | (1 << int.Parse(req["select_index"]));
			}
			string next = req.ContainsKey("next_adv_id") ? req["next_adv_id"] : "";
			if (next != "" && !user.ContainsKey(next))
			{
				user[next] = new JsonObject { ["adv_id"] = next, ["select_state"] = 0, ["read_flg"] = 0 };
			}
			return new JsonObject();
		}

		// ScenarioSelectManager.GetDataCoroutine: scenario_user.
		[Web("web/scenario/get_data.php")]
		JsonObject GetScenarioData(Dictionary<string, string> req)
		{
			return new JsonObject { ["scenario_user"] = ScenarioUser().DeepClone() };
		}

		// StdRecord.LoadRecordDataCoroutine: user_record_data, record_data (type 0 the league, 1 the exhibition; date -1
		// the total, yyyyMM a month), pos_item_data, pos_skill_data. The rows count the user's league and exhibition
		// matches, as League.cs records them (league_record, exhibition_record).
		[Web("web/gamerecord/get_data.php")]
		JsonObject GetGameRecord(Dictionary<string, string> req)
		{
			int user_id = (int)User["user"]["user_id"];
			int month = int.Parse(DateTime.Now.ToString("yyyyMM"));
			JsonArray matches = User["league_record"] as JsonArray ?? new JsonArray();
			JsonArray exhibitions = User["exhibition_record"] as JsonArray ?? new JsonArray();
			return new JsonObject
			{
				["user_record_data"] = new JsonObject { ["begin_time"] = "2026-01-01 00:00:00", ["now_friend"] = 0, ["next_exp"] = 100 },
				["record_data"] = new JsonObject
				{
					["0"] = Record(user_id, 0, -1, matches),
					["1"] = Record(user_id, 0, month, matches),
					["2"] = Record(user_id, 1, -1, exhibitions),
					["3"] = Record(user_id, 1, month, exhibitions),
				},
				["pos_item_data"] = new JsonObject(),
				["pos_skill_data"] = new JsonObject(),
			};
		}

		// One row of the records: the matches of that month (or all, date -1) counted.
		static JsonObject Record(int user_id, int type, int date, JsonArray matches)
		{
			int game = 0, win = 0, lose = 0, draw = 0, point = 0, lost = 0;
			foreach (JsonNode m in matches)
			{
				if (date != -1 && (int)m["date"] != date) continue;
				game++;
				string result = (string)m["result"];
				if (result == "win") win++;
				else if (result == "lose") lose++;
				else draw++;
				point += (int)m["point"];
				lost += (int)m["lost"];
			}
			return new JsonObject
			{
				["user_id"] = user_id, ["type"] = type, ["date"] = date, ["game"] = game, ["win"] = win, ["lose"] = lose,
				["draw"] = draw, ["point"] = point, ["lost"] = lost,
			};
		}

		// RankingSelectManager.SuccessRecieveAll: event_banner_data{open,result,teaser}, this_month, is_announce_vote,
		// vote_ranking_data, event_type, is_open_team_btl. A team battle runs; the vote round is announced (its interim
		// ranking shown in place of the character ranking) once it has votes.
		[Web("web/ranking_event/chk_ranking_event.php")]
		JsonObject ChkRankingEvent(Dictionary<string, string> req)
		{
			bool announce = VoteUser()["votes"].AsObject().Count > 0;
			return new JsonObject
			{
				["event_banner_data"] = new JsonObject
				{
					["open"] = new JsonObject { ["banner_img"] = "0001.png" },
					["result"] = new JsonObject(),
					["teaser"] = new JsonObject(),
				},
				["this_month"] = DateTime.Now.Month,
				["is_announce_vote"] = announce ? 1 : 0,
				["vote_ranking_data"] = announce
					? new JsonObject { ["ranking_id"] = VoteRankingId, ["is_main"] = 0, ["is_result"] = 0 } : new JsonObject(),
				["event_type"] = 1,
				["is_open_team_btl"] = true,
			};
		}

		// The characters' fans: each character of the master (mine: each the user holds) with the fans of the user's
		// copies, most first. The previous month's counts the characters the user had before this month.
		List<JsonObject> CharaFans(bool mine, bool prev)
		{
			DateTime month_start = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
			Dictionary<int, int> fans = new Dictionary<int, int>();
			foreach (KeyValuePair<string, JsonNode> c in User["boot"]["chara_data"].AsObject())
			{
				if (prev && DateTime.Parse((string)c.Value["get_time"]) >= month_start) continue;
				int id = (int)c.Value["chara_id"];
				fans[id] = (fans.ContainsKey(id) ? fans[id] : 0) + (int)c.Value["fan"];
			}
			List<JsonObject> rows = new List<JsonObject>();
			foreach (JsonObject m in MasterRows("db/chara_data_m.json"))
			{
				int id = (int)m["chara_id"];
				if (mine && !fans.ContainsKey(id)) continue;
				rows.Add(new JsonObject
				{
					["chara_id"] = id, ["name"] = (string)m["name"], ["fan_point"] = fans.ContainsKey(id) ? fans[id] : 0,
					["user_ranking_no"] = fans.ContainsKey(id) && fans[id] > 0 ? 1 : 0,
				});
			}
			rows.Sort((a, b) => (int)b["fan_point"] != (int)a["fan_point"]
				? (int)b["fan_point"] - (int)a["fan_point"] : (int)a["chara_id"] - (int)b["chara_id"]);
			for (int i = 0; i < rows.Count; i++)
			{
				rows[i]["ranking_no"] = i + 1;
				rows[i]["ranking_no_yesterday"] = i + 1;
			}
			return rows;
		}

		JsonObject CharaRanking(bool mine, bool prev)
		{
			JsonObject rows = new JsonObject();
			foreach (JsonObject row in CharaFans(mine, prev)) rows[rows.Count.ToString()] = row;
			DateTime start = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(prev ? -1 : 0);
			return new JsonObject
			{
				["chara_ranking_data"] = rows, ["reward_data"] = new JsonObject(),
				["date"] = new JsonObject
				{
					["start_time"] = start.ToString("yyyy-MM-dd HH:mm:ss"),
					["end_time"] = start.AddMonths(1).AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss"),
				},
			};
		}

		// RankingMonth.SuccessLoad / InitRanking: get_ranking's four lists (this month's and the previous month's, of all
		// users and the user's own; a row opens its owners' ranking), this_month, last_update_date, update_time.
		[Web("web/ranking/get_ranking_data.php")]
		JsonObject GetRankingData(Dictionary<string, string> req)
		{
			return new JsonObject
			{
				["get_ranking"] = new JsonObject
				{
					["get_chara_ranking"] = CharaRanking(false, false), ["get_chara_ranking_prev"] = CharaRanking(false, true),
					["get_my_chara_ranking"] = CharaRanking(true, false), ["get_my_chara_ranking_prev"] = CharaRanking(true, true),
				},
				["this_month"] = DateTime.Now.Month,
				["last_update_date"] = new JsonObject { ["month"] = DateTime.Now.Month, ["day"] = DateTime.Now.Day },
				["update_time"] = 5,
			};
		}

		// RankingMonthlyUser.SuccessLoad / InitUI: user_ranking_data rows (the owners of the character: the user, if
		// it holds it), chara_data (its row of the characters' ranking), my_data, reward_data, date, update_time.
		[Web("web/ranking/get_user_ranking.php")]
		JsonObject GetUserRanking(Dictionary<string, string> req)
		{
			return UserRanking(req, false);
		}

		JsonObject UserRanking(Dictionary<string, string> req, bool prev)
		{
			JsonObject user = User["user"].AsObject();
			int chara_id = int.Parse(req["chara_id"]);
			JsonObject chara = CharaFans(false, prev).Find(r => (int)r["chara_id"] == chara_id);
			bool held = (int)chara["user_ranking_no"] == 1;
			JsonObject owners = new JsonObject();
			if (held)
			{
				owners["0"] = new JsonObject
				{
					["ranking_no"] = 1, ["owner_name"] = user["owner_name"].DeepClone(), ["fan_point"] = chara["fan_point"].DeepClone(),
				};
			}
			return new JsonObject
			{
				["user_ranking_data"] = owners,
				["chara_data"] = chara,
				["my_data"] = new JsonObject
				{
					["owner_name"] = user["owner_name"].DeepClone(), ["fan_point"] = chara["fan_point"].DeepClone(), ["ranking_no"] = held ? 1 : 0,
				},
				["reward_data"] = new JsonObject(),
				["date"] = new JsonObject(),
				["update_time"] = 5,
			};
		}

		[Web("web/ranking/get_user_ranking_prev.php")]
		JsonObject GetUserRankingPrev(Dictionary<string, string> req)
		{
			return UserRanking(req, true);
		}

		// The leaderboards' requests (record_num, record_offset, is_own, is_init...), newest last.
		public readonly List<Dictionary<string, string>> RankingRequests = new List<Dictionary<string, string>>();

		// One page of a leaderboard: the other owners' rows (120, from 1,000 points down) and, when the user has a record
		// (own, null when none), the user's row ranked among them by its points (after the others with as many); rows
		// from record_offset + 1, record_num of them, or with is_own the page that holds the user's row.
		static JsonObject RankingRows(Dictionary<string, string> req, string point_key, JsonObject own)
		{
			int offset = req.ContainsKey("record_offset") ? int.Parse(req["record_offset"]) : 0;
			int num = req.ContainsKey("record_num") ? int.Parse(req["record_num"]) : 20;
			int own_rank = RankingOwnRank(own, point_key);
			if (own_rank > 0 && req.ContainsKey("is_own") && req["is_own"] == "1") offset = (own_rank - 1) / num * num;
			JsonObject rows = new JsonObject();
			for (int i = 0; i < num && offset + i < RankingTotal(own); i++)
			{
				int rank = offset + i + 1;
				int k = own_rank > 0 && rank > own_rank ? rank - 2 : rank - 1;
				JsonObject row = rank == own_rank ? own.DeepClone().AsObject() : new JsonObject
				{
					["user_id"] = 2000 + k, [point_key] = 1000 - k,
					["owner_name"] = "Owner" + (k + 1), ["owner_level"] = 10, ["rental_chara_id"] = 0,
					["rental_chara_pose"] = null, ["rental_chara_costume"] = null,
				};
				row["ranking_no"] = rank;
				rows[i.ToString()] = row;
			}
			return rows;
		}

		static int RankingOwnRank(JsonObject own, string point_key)
		{
			return own == null ? 0 : 1 + Math.Max(0, Math.Min(120, 1001 - (int)own[point_key]));
		}

		static int RankingTotal(JsonObject own)
		{
			return own == null ? 120 : 121;
		}

		// The user's row on the win-point board, once it has played a league match: its win points (the divisions'
		// now_win_point, League.cs) and the player it lends out (its first with rental 1).
		JsonObject OwnWinpointRow()
		{
			int point = 0, games = 0;
			foreach (KeyValuePair<string, JsonNode> d in League2()["divisions"].AsObject())
			{
				point += (int)d.Value["now_win_point"];
				games += (int)d.Value["total_games"];
			}
			if (games == 0) return null;
			JsonObject user = User["user"].AsObject();
			JsonObject row = new JsonObject
			{
				["user_id"] = user["user_id"].DeepClone(), ["win_point"] = point, ["owner_name"] = user["owner_name"].DeepClone(),
				["owner_level"] = user["owner_lv"].DeepClone(), ["rental_chara_id"] = 0, ["rental_chara_pose"] = null, ["rental_chara_costume"] = null,
			};
			foreach (KeyValuePair<string, JsonNode> c in User["boot"]["chara_data"].AsObject())
			{
				if ((int)c.Value["rental"] != 1) continue;
				row["rental_chara_id"] = c.Value["chara_id"].DeepClone();
				row["rental_chara_pose"] = c.Value["pose"].DeepClone();
				row["rental_chara_costume"] = c.Value["costume"].DeepClone();
				break;
			}
			return row;
		}

		static JsonObject Period()
		{
			return new JsonObject
			{
				["start_time"] = DateTime.Now.AddDays(-3).ToString("yyyy-MM-dd HH:mm:ss"),
				["end_time"] = DateTime.Now.AddDays(4).ToString("yyyy-MM-dd HH:mm:ss"),
			};
		}

		// RankingEvent.InitLoad / InitCreate: record_num, event_ids, now_event_ids_no, record_datas, my_data,
		// total_record_num, event_banner_data, date, jump_data, event_name. The events of event_data_m, the one asked
		// (event_id) or the first; the user's row by its event points (EventLeague.cs).
		[Web("web/ranking_event/get_ranking_event_init.php")]
		JsonObject GetRankingEventInit(Dictionary<string, string> req)
		{
			RankingRequests.Add(req);
			JsonObject ids = new JsonObject();
			foreach (JsonObject m in MasterRows("db/event_data_m.json")) ids[ids.Count.ToString()] = m["event_id"].DeepClone();
			int event_id = req.ContainsKey("event_id") ? int.Parse(req["event_id"]) : (int)ids["0"];
			JsonObject own = OwnEventRow(event_id);
			JsonObject my_data = own == null ? new JsonObject() : own.DeepClone().AsObject();
			if (own != null) my_data["ranking_no"] = RankingOwnRank(own, "point");
			return new JsonObject
			{
				["record_num"] = 20,
				["event_ids"] = ids,
				["now_event_ids_no"] = 0,
				["record_datas"] = RankingRows(req, "point", own),
				["my_data"] = my_data,
				["total_record_num"] = RankingTotal(own),
				["event_banner_data"] = new JsonObject
				{
					["open"] = new JsonObject { ["banner_img"] = "0001.png" }, ["result"] = new JsonObject(), ["teaser"] = new JsonObject(),
				},
				["date"] = Period(),
				["jump_data"] = new JsonObject(),
				["event_name"] = (string)MasterRowOf("db/event_data_m.json", "event_id", event_id)["name"],
			};
		}

		// The vote round: its ids, the day's limit of votes and the one ticket, bought with fans, a vote each.
		const int VoteRankingId = 1, VoteRoundId = 1, VoteDateMax = 10, VoteTicketId = 1, VoteTicketFan = 100;

		// The user's votes (User["vote"]): tickets held, votes cast today, the last vote's time, votes by character.
		JsonObject VoteUser()
		{
			if (!(User["vote"] is JsonObject))
			{
				User["vote"] = new JsonObject { ["tickets"] = 0, ["today_vote_num"] = 0, ["last_vote_time"] = "", ["votes"] = new JsonObject() };
			}
			return User["vote"].AsObject();
		}

		int FanPoint()
		{
			return int.Parse(User["user"]["fan_point"].ToString());
		}

		JsonObject UserTickets()
		{
			return new JsonObject { ["0"] = new JsonObject { ["0"] = VoteTicketId, ["1"] = (int)VoteUser()["tickets"] } };
		}

		static JsonObject VoteRow(int chara_id, int vote_num)
		{
			return new JsonObject { ["chara_id"] = chara_id, ["vote_num"] = vote_num };
		}

		// VoteManager.GetDataCoroutine: an open round (ranking_id, round_id, end_time, date_vote_max), its candidates (the
		// master's player characters, from StdChara's PLAYER_ID_START 3001: those the user voted for and the others, with
		// their votes), the user's fans, votes today and tickets, ticket 1, no past winners, the qualifying round.
		[Web("web/ranking_vote/get_ranking_vote.php")]
		JsonObject GetRankingVote(Dictionary<string, string> req)
		{
			JsonObject vote = VoteUser();
			JsonObject votes = vote["votes"].AsObject();
			JsonObject voted = new JsonObject(), others = new JsonObject();
			foreach (JsonObject m in MasterRows("db/chara_data_m.json"))
			{
				int id = (int)m["chara_id"];
				if (id < 3001) continue;
				if (votes.ContainsKey(id.ToString())) voted[voted.Count.ToString()] = VoteRow(id, (int)votes[id.ToString()]);
				else others[others.Count.ToString()] = VoteRow(id, 0);
			}
			return new JsonObject
			{
				["ranking_id"] = VoteRankingId, ["round_id"] = VoteRoundId, ["end_time"] = Period()["end_time"].DeepClone(),
				["date_vote_max"] = VoteDateMax,
				["disp_chara_data"] = new JsonObject { ["user_vote_chara"] = voted, ["other_chara"] = others },
				["user_vote_data"] = new JsonObject
				{
					["fan_point"] = FanPoint(), ["today_vote_num"] = vote["today_vote_num"].DeepClone(),
					["last_vote_time"] = vote["last_vote_time"].DeepClone(), ["ticket_data"] = UserTickets(),
				},
				["ticket_data"] = new JsonObject
				{
					["0"] = new JsonObject { ["ticket_id"] = VoteTicketId, ["use_fan"] = VoteTicketFan, ["vote_num"] = 1 },
				},
				["top_chara_data"] = new JsonObject(), ["is_main"] = 0,
				["announce_data"] = new JsonObject(),
			};
		}

		// VoteManager.WebVote: vote_chara_data_list "|chara_id,ticket_id,ticket_num|..." for the round; each ticket is a
		// vote. Refused (is_success false, error_message) past the tickets held or the day's limit.
		[Web("web/ranking_vote/exe_ranking_vote.php")]
		JsonObject ExeRankingVote(Dictionary<string, string> req)
		{
			JsonObject vote = VoteUser();
			List<int[]> list = new List<int[]>();
			int used = 0;
			foreach (string one in req["vote_chara_data_list"].Split('|', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] f = one.Split(',');
				list.Add(new[] { int.Parse(f[0]), int.Parse(f[2]) });
				used += int.Parse(f[2]);
			}
			if (used <= 0 || used > (int)vote["tickets"] || (int)vote["today_vote_num"] + used > VoteDateMax)
			{
				return new JsonObject
				{
					["is_success"] = false,
					["error_message"] = new JsonObject
					{
						["title"] = "投票できません", ["message"] = "投票券が足りないか、本日の投票上限を超えています。",
					},
				};
			}
			JsonObject votes = vote["votes"].AsObject();
			JsonObject counted = new JsonObject();
			foreach (int[] v in list)
			{
				string id = v[0].ToString();
				votes[id] = (votes.ContainsKey(id) ? (int)votes[id] : 0) + v[1];
				counted[counted.Count.ToString()] = VoteRow(v[0], (int)votes[id]);
			}
			vote["tickets"] = (int)vote["tickets"] - used;
			vote["today_vote_num"] = (int)vote["today_vote_num"] + used;
			vote["last_vote_time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			return new JsonObject
			{
				["is_success"] = true,
				["user_base_data"] = new JsonObject
				{
					["today_vote_num"] = vote["today_vote_num"].DeepClone(), ["last_vote_time"] = vote["last_vote_time"].DeepClone(),
					["ticket_data"] = UserTickets(),
				},
				["vote_chara_data"] = counted,
			};
		}

		// VoteManager.WebBuyTicket: ticket_data "|ticket_id,num|": tickets bought with the user's fans; more than the fans
		// pay for buys none. fan_point, user_ticket_data.
		[Web("web/ranking_vote/exe_buy_vote_ticket.php")]
		JsonObject ExeBuyVoteTicket(Dictionary<string, string> req)
		{
			JsonObject vote = VoteUser();
			int num = 0;
			foreach (string one in req["ticket_data"].Split('|', StringSplitOptions.RemoveEmptyEntries))
			{
				num += int.Parse(one.Split(',')[1]);
			}
			if (num > 0 && num * VoteTicketFan <= FanPoint())
			{
				User["user"]["fan_point"] = (FanPoint() - num * VoteTicketFan).ToString();
				vote["tickets"] = (int)vote["tickets"] + num;
			}
			return new JsonObject { ["fan_point"] = FanPoint(), ["user_ticket_data"] = UserTickets() };
		}

		// HelpDetailManager through StdHelp: no sub-categories or details here.
		[Web("web/help/get_help_subcategory.php")]
		JsonObject GetHelpSubcategory(Dictionary<string, string> req)
		{
			return new JsonObject();
		}

		[Web("web/help/get_help_detail.php")]
		JsonObject GetHelpDetail(Dictionary<string, string> req)
		{
			return new JsonObject();
		}

		// InformationDetailManeger: info_detail_data rows (id, detail, img, color, transition, outside_flg).
		[Web("web/information/get_info_detail.php")]
		JsonObject GetInfoDetail(Dictionary<string, string> req)
		{
			return new JsonObject
			{
				["info_detail_data"] = new JsonObject
				{
					["0"] = new JsonObject
					{
						["id"] = 1, ["detail"] = "メンテナンスのお知らせ", ["img"] = "", ["color"] = "", ["transition"] = "",
						["outside_flg"] = 0,
					},
				},
			};
		}
		// RankingWinpoint.ChangeRankingLoad / RequestChangeRanking: record_num, ranking_ids, record_datas, my_data
		// (ranking_data and the rental chara keys are read even when the user has no rank), total_record_num, date,
		// jump_data (the ranks its jump buttons show from), update_time.
		[Web("web/ranking_winpoint/get_ranking_winpoint_init.php")]
		JsonObject GetRankingWinpointInit(Dictionary<string, string> req)
		{
			RankingRequests.Add(req);
			JsonObject own = OwnWinpointRow();
			JsonObject my_data = new JsonObject
			{
				["ranking_data"] = new JsonObject(), ["rental_chara_id"] = 0, ["rental_chara_pose"] = null, ["rental_chara_costume"] = null,
			};
			if (own != null)
			{
				my_data = own.DeepClone().AsObject();
				my_data["ranking_data"] = new JsonObject { ["ranking_no"] = RankingOwnRank(own, "win_point"), ["win_point"] = own["win_point"].DeepClone() };
			}
			return new JsonObject
			{
				["record_num"] = 20,
				["ranking_ids"] = new JsonObject { ["0"] = 1 },
				["record_datas"] = RankingRows(req, "win_point", own),
				["my_data"] = my_data,
				["total_record_num"] = RankingTotal(own),
				["date"] = Period(),
				["jump_data"] = new JsonObject { ["0"] = 50, ["1"] = 100 },
				["update_time"] = 5,
			};
		}

		// RankingTeamBtl: record_num, exhibition_ids, now_exhibition_ids_no, record_datas, my_data, total_record_num,
		// date, jump_data, team_data (the two teams' names; no point or is_win while the battle runs).
		[Web("web/ranking_team_btl/get_ranking_team_btl.php")]
		JsonObject GetRankingTeamBtl(Dictionary<string, string> req)
		{
			RankingRequests.Add(req);
			// The team battles of team_btl_data_m, the one asked (exhibition_id) or the first; the user's row by its
			// points there (TeamBtl.cs).
			JsonObject ids = new JsonObject();
			foreach (JsonObject m in MasterRows("db/team_btl_data_m.json")) ids[ids.Count.ToString()] = m["exhibition_id"].DeepClone();
			JsonObject team_btl_m = ExhibitionRow(req.ContainsKey("exhibition_id") ? int.Parse(req["exhibition_id"]) : (int)ids["0"]);
			int point = (int)TeamBtlUser((int)team_btl_m["exhibition_id"])["team_btl_point"];
			JsonObject own = point == 0 ? null : new JsonObject
			{
				["user_id"] = User["user"]["user_id"].DeepClone(), ["point"] = point, ["owner_name"] = User["user"]["owner_name"].DeepClone(),
				["rental_chara_id"] = 0, ["rental_chara_pose"] = null, ["rental_chara_costume"] = null, ["rank"] = null, ["team_name"] = null,
			};
			// A row's owner rank and team are given once the battle has a result: none yet.
			JsonObject rows = RankingRows(req, "point", own);
			foreach (KeyValuePair<string, JsonNode> row in rows)
			{
				row.Value["rank"] = null;
				row.Value["team_name"] = null;
			}
			return new JsonObject
			{
				["record_num"] = 20,
				["exhibition_ids"] = ids,
				["now_exhibition_ids_no"] = 0,
				["record_datas"] = rows,
				["my_data"] = own ?? new JsonObject(),
				["my_ranking_no"] = RankingOwnRank(own, "point"),
				["total_record_num"] = RankingTotal(own),
				["date"] = Period(),
				["jump_data"] = new JsonObject(),
				["team_data"] = new JsonObject
				{
					["team1"] = new JsonObject { ["team_name"] = team_btl_m["team1_name"].DeepClone() }, ["team2"] = new JsonObject { ["team_name"] = team_btl_m["team2_name"].DeepClone() },
				},
			};
		}

		// VoteAnnounceManager: announce_chara_data (the round's votes counted, most first), ranking_id, start_time, end_time,
		// is_main, is_draw (whether there are votes to rank), is_result (0: interim), ranking_ids, jump_html (the detail
		// button's page).
		[Web("web/ranking_vote/get_top_chara_ranking.php")]
		JsonObject GetTopCharaRanking(Dictionary<string, string> req)
		{
			List<KeyValuePair<string, JsonNode>> votes = new List<KeyValuePair<string, JsonNode>>(VoteUser()["votes"].AsObject());
			votes.Sort((a, b) => (int)b.Value - (int)a.Value);
			JsonObject rows = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> v in votes)
			{
				rows[rows.Count.ToString()] = new JsonObject { ["chara_id"] = int.Parse(v.Key), ["rank"] = rows.Count + 1, ["vote_num"] = (int)v.Value };
			}
			JsonObject reply = Period();
			reply["announce_chara_data"] = rows;
			reply["ranking_id"] = VoteRankingId;
			reply["is_main"] = 0;
			reply["is_draw"] = rows.Count > 0 ? 1 : 0;
			reply["is_result"] = 0;
			reply["ranking_ids"] = new JsonObject { ["0"] = VoteRankingId };
			reply["jump_html"] = "web/html/ranking_vote_detail.php";
			return reply;
		}
		// ConditionManager (condition and chara_list) through StdCondition.setConditionCharaDBData: account_item_num (the
		// hearts held, item 1), token_base_time (the seconds one heart stands for), cara_data_list (the user's characters
		// by man id, their injury times set as the treatment's list sets them), and the user's items.
		[Web("web/treatment/get_condition_data.php")]
		JsonObject GetConditionData(Dictionary<string, string> req)
		{
			InjuredCharas();
			foreach (KeyValuePair<string, JsonNode> c in User["boot"]["chara_data"].AsObject())
			{
				// A condition under the time max recovers a point an interval (StdChara.UpdateCondition); one seeded
				// without a time gets its next point's time when the server first meets it.
				if ((int)c.Value["condition"] < MaxConditionTime && c.Value["condition_time"] == null)
				{
					c.Value["condition_time"] = DateTime.Now.AddSeconds(ConditionInterval).ToString(TimeFormat);
				}
			}
			return WithItems(new JsonObject
			{
				["account_item_num"] = ItemNum("1"), ["token_base_time"] = ConditionTokenTime,
				["cara_data_list"] = User["boot"]["chara_data"].DeepClone(),
			});
		}

		// Def's MAX_CHARA_CONDITION_TIME and REC_CHARA_CONDITION_INTERVAL (seconds), the seconds a heart stands for.
		const int MaxConditionTime = 65, ConditionInterval = 60, ConditionTokenTime = 1800;

		// ConditionManager.CureConditionData: man_id, use_item_num. The server takes its own price, as
		// StdCondition.getUseAccountItemNum works it out: the seconds until the condition reaches the time max (its next
		// point's time and an interval a point after it) over token_base_time, rounded up, in hearts; the condition is
		// set to that max and its time cleared. Too few hearts: refused, nothing taken. The reply is get_condition_data's.
		[Web("web/treatment/exe_condition.php")]
		JsonObject ExeCondition(Dictionary<string, string> req)
		{
			GetConditionData(req);
			JsonNode chara = User["boot"]["chara_data"][req["man_id"]];
			if (chara != null && (int)chara["condition"] < MaxConditionTime)
			{
				DateTime end = DateTime.Parse(chara["condition_time"].ToString()).AddSeconds((MaxConditionTime - (int)chara["condition"] - 1) * ConditionInterval);
				int price = (int)Math.Ceiling(Math.Max(0, Math.Floor((end - DateTime.Now).TotalSeconds)) / ConditionTokenTime);
				if (ItemNum("1") >= price)
				{
					SetItemNum("1", ItemNum("1") - price);
					chara["condition"] = MaxConditionTime;
					chara["condition_time"] = null;
				}
			}
			return GetConditionData(req);
		}

		// ConditionManager.StartEndScene: favorite_id / favorite_val and house_id / house_val, comma lists of the players
		// whose favourite mark or house changed in the list, and their new values (StdChara's "house"), are kept.
		[Web("web/chara/exe_chara_data.php")]
		JsonObject ExeCharaData(Dictionary<string, string> req)
		{
			foreach (string[] key in new[] { new[] { "favorite_id", "favorite_val", "favorite" }, new[] { "house_id", "house_val", "house" } })
			{
				if (!req.ContainsKey(key[0])) continue;
				string[] ids = req[key[0]].Split(','), vals = req[key[1]].Split(',');
				for (int i = 0; i < ids.Length; i++)
				{
					JsonNode chara = User["boot"]["chara_data"][ids[i]];
					if (chara != null) chara[key[2]] = int.Parse(vals[i]);
				}
			}
			return new JsonObject();
		}

		// PlayersbookManager.GetDataCoroutine: chara_list (the ids of the characters the user has met: those held, and those
		// met but not held, user.json's chara_met; the book lists only ids from StdChara's PLAYER_ID_START, 3001), bg_list (none).
		[Web("web/chara/get_chara_list.php")]
		JsonObject GetCharaList(Dictionary<string, string> req)
		{
			JsonObject ids = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> c in User["boot"]["chara_data"].AsObject())
			{
				ids[ids.Count.ToString()] = c.Value["chara_id"].DeepClone();
			}
			foreach (JsonNode met in User["chara_met"].AsArray())
			{
				ids[ids.Count.ToString()] = met.DeepClone();
			}
			return new JsonObject { ["chara_list"] = ids, ["bg_list"] = new JsonObject() };
		}

		// NaviChara.LoadSerifData (the navigator of the owner room and the screens): serif_data by chara id, for each id
		// asked its lines (blank) of place 18, the captain's word before a match (SubWnd_GameStarting), of place 7,
		// the player's reaction to an item given on the players' screen (ConfirmCharaResult), of place 11, the MVP's
		// word after a match (League2Result.SubWnd2), of place 20, her word on reaching the top rarity by her board's
		// special item (LeagueCharaEffect, S_VENUS_UP), and of place 6, the player's word after a training that succeeded
		// (ConfirmCharaTrainingResult).
		[Web("web/chara/get_serif_data.php")]
		JsonObject GetSerifData(Dictionary<string, string> req)
		{
			JsonObject serif = new JsonObject();
			foreach (string id in req["chara_id"].Split(','))
				serif[id] = new JsonObject
				{
					["0"] = new JsonObject { ["serif_id"] = 1, ["chara_id"] = int.Parse(id), ["place"] = 18, ["rate"] = 1, ["serif"] = "" },
					["1"] = new JsonObject { ["serif_id"] = 2, ["chara_id"] = int.Parse(id), ["place"] = 7, ["rate"] = 1, ["serif"] = "" },
					["2"] = new JsonObject { ["serif_id"] = 3, ["chara_id"] = int.Parse(id), ["place"] = 11, ["rate"] = 1, ["serif"] = "" },
					["3"] = new JsonObject { ["serif_id"] = 4, ["chara_id"] = int.Parse(id), ["place"] = 20, ["rate"] = 1, ["serif"] = "" },
					["4"] = new JsonObject { ["serif_id"] = 5, ["chara_id"] = int.Parse(id), ["place"] = 6, ["rate"] = 1, ["serif"] = "" },
				};
			return new JsonObject { ["serif_data"] = serif };
		}
	}
}
