// Stand-in for the game's server: the owner room, story player, scenario list, records and ranking paths
// (08-ranking-room-menu-misc.md). Reply keys are the ones the client's callers read.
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

		// The stories: 00200001 asks a choice whose answers lead to 00200002 or 00200003.
		static readonly string[] AdvIds = { "00200001", "00200002", "00200003" };

		static JsonObject AdvInfo(string adv_id)
		{
			return new JsonObject
			{
				["adv_id"] = adv_id, ["type"] = 0, ["category_main"] = 1, ["category_sub"] = 1,
				["chara_id"] = 1001, ["pose"] = 1, ["costume"] = 1, ["head_title"] = "第1話", ["title"] = "はじまり",
				["reward"] = null, ["reward_skill"] = -1, ["condition0"] = null, ["condition1"] = null, ["condition2"] = null,
				["premise_adv_id"] = null, ["best_adv_id"] = null, ["skill_up_flg"] = 0,
			};
		}

		partial void AddDataFiles(Dictionary<string, byte[]> files)
		{
			Dictionary<string, JsonObject> blocks = new Dictionary<string, JsonObject>();
			foreach (string adv_id in AdvIds)
			{
				string name = adv_id.Substring(0, 4);
				if (!blocks.ContainsKey(name)) blocks[name] = new JsonObject();
				blocks[name][blocks[name].Count.ToString()] = AdvInfo(adv_id);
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

		JsonObject ScenarioUser()
		{
			JsonObject user = new JsonObject();
			foreach (string adv_id in AdvIds)
			{
				user[adv_id] = new JsonObject { ["adv_id"] = adv_id, ["select_state"] = 0, ["read_flg"] = 0 };
			}
			return user;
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

		// AdvManager.LoadDataCoroutine: scenario_user, reward, replace_word_map.
		[Web("web/adv/get_scenario.php")]
		JsonObject GetScenario(Dictionary<string, string> req)
		{
			return new JsonObject { ["scenario_user"] = ScenarioUser(), ["reward"] = 0 };
		}

		// AdvManager.LoadLevelCoroutine: get_object (none here).
		[Web("web/adv/exe_comp.php")]
		JsonObject ExeComp(Dictionary<string, string> req)
		{
			return new JsonObject();
		}

		// ScenarioSelectManager.GetDataCoroutine: scenario_user.
		[Web("web/scenario/get_data.php")]
		JsonObject GetScenarioData(Dictionary<string, string> req)
		{
			return new JsonObject { ["scenario_user"] = ScenarioUser() };
		}

		// StdRecord.LoadRecordDataCoroutine: user_record_data, record_data, pos_item_data, pos_skill_data.
		[Web("web/gamerecord/get_data.php")]
		JsonObject GetGameRecord(Dictionary<string, string> req)
		{
			int user_id = (int)User["user"]["user_id"];
			int month = int.Parse(DateTime.Now.ToString("yyyyMM"));
			return new JsonObject
			{
				["user_record_data"] = new JsonObject { ["begin_time"] = "2026-01-01 00:00:00", ["now_friend"] = 0, ["next_exp"] = 100 },
				["record_data"] = new JsonObject
				{
					["0"] = Record(user_id, 0, -1, 10, 6, 3, 1, 21, 12),
					["1"] = Record(user_id, 0, month, 4, 2, 1, 1, 8, 5),
					["2"] = Record(user_id, 1, -1, 2, 1, 1, 0, 4, 3),
					["3"] = Record(user_id, 1, month, 1, 1, 0, 0, 2, 1),
				},
				["pos_item_data"] = new JsonObject(),
				["pos_skill_data"] = new JsonObject(),
			};
		}

		static JsonObject Record(int user_id, int type, int date, int game, int win, int lose, int draw, int point, int lost)
		{
			return new JsonObject
			{
				["user_id"] = user_id, ["type"] = type, ["date"] = date, ["game"] = game, ["win"] = win, ["lose"] = lose,
				["draw"] = draw, ["point"] = point, ["lost"] = lost,
			};
		}

		// RankingSelectManager.SuccessRecieveAll: event_banner_data{open,result,teaser}, this_month, is_announce_vote,
		// vote_ranking_data, event_type, is_open_team_btl.
		[Web("web/ranking_event/chk_ranking_event.php")]
		JsonObject ChkRankingEvent(Dictionary<string, string> req)
		{
			return new JsonObject
			{
				["event_banner_data"] = new JsonObject
				{
					["open"] = new JsonObject { ["banner_img"] = "0001.png" },
					["result"] = new JsonObject(),
					["teaser"] = new JsonObject(),
				},
				["this_month"] = DateTime.Now.Month,
				["is_announce_vote"] = 0,
				["vote_ranking_data"] = new JsonObject(),
				["event_type"] = 1,
				["is_open_team_btl"] = false,
			};
		}
		// RankingMonth.SuccessLoad / InitRanking: get_ranking's four lists (this month's of all users: one character, whose
		// row opens its owners' ranking; the others empty), this_month, last_update_date, update_time.
		[Web("web/ranking/get_ranking_data.php")]
		JsonObject GetRankingData(Dictionary<string, string> req)
		{
			return new JsonObject
			{
				["get_ranking"] = new JsonObject
				{
					["get_chara_ranking"] = new JsonObject
					{
						["chara_ranking_data"] = new JsonObject
						{
							["0"] = new JsonObject
							{
								["chara_id"] = 1001, ["name"] = "キャラ", ["fan_point"] = 120, ["ranking_no"] = 1,
								["ranking_no_yesterday"] = 0, ["user_ranking_no"] = 0,
							},
						},
						["reward_data"] = new JsonObject(), ["date"] = Period(),
					},
					["get_chara_ranking_prev"] = new JsonObject(),
					["get_my_chara_ranking"] = new JsonObject(), ["get_my_chara_ranking_prev"] = new JsonObject(),
				},
				["this_month"] = DateTime.Now.Month,
				["last_update_date"] = new JsonObject { ["month"] = DateTime.Now.Month, ["day"] = DateTime.Now.Day },
				["update_time"] = 5,
			};
		}

		// RankingMonthlyUser.SuccessLoad / InitUI: user_ranking_data rows, chara_data, my_data, reward_data, date,
		// update_time.
		[Web("web/ranking/get_user_ranking.php")]
		JsonObject GetUserRanking(Dictionary<string, string> req)
		{
			JsonObject user = User["user"].AsObject();
			return new JsonObject
			{
				["user_ranking_data"] = new JsonObject
				{
					["0"] = new JsonObject { ["ranking_no"] = 1, ["owner_name"] = user["owner_name"].DeepClone(), ["fan_point"] = 120 },
				},
				["chara_data"] = new JsonObject
				{
					["chara_id"] = req.ContainsKey("chara_id") ? req["chara_id"] : "1001", ["name"] = "キャラ",
					["fan_point"] = 120, ["ranking_no"] = 3, ["ranking_no_yesterday"] = 4,
				},
				["my_data"] = new JsonObject { ["owner_name"] = user["owner_name"].DeepClone(), ["fan_point"] = 120, ["ranking_no"] = 1 },
				["reward_data"] = new JsonObject(),
				["date"] = new JsonObject(),
				["update_time"] = 5,
			};
		}

		[Web("web/ranking/get_user_ranking_prev.php")]
		JsonObject GetUserRankingPrev(Dictionary<string, string> req)
		{
			return GetUserRanking(req);
		}

		// The leaderboards' requests (record_num, record_offset, is_own, is_init...), newest last.
		public readonly List<Dictionary<string, string>> RankingRequests = new List<Dictionary<string, string>>();

		// One page of a leaderboard: rows ranked from record_offset + 1, record_num of them, out of 120.
		static JsonObject RankingRows(Dictionary<string, string> req, string point_key)
		{
			int offset = req.ContainsKey("record_offset") ? int.Parse(req["record_offset"]) : 0;
			int num = req.ContainsKey("record_num") ? int.Parse(req["record_num"]) : 20;
			JsonObject rows = new JsonObject();
			for (int i = 0; i < num && offset + i < 120; i++)
			{
				rows[i.ToString()] = new JsonObject
				{
					["user_id"] = 2000 + offset + i, ["ranking_no"] = offset + i + 1, [point_key] = 1000 - offset - i,
					["owner_name"] = "Owner" + (offset + i + 1), ["owner_level"] = 10, ["rental_chara_id"] = 0,
					["rental_chara_pose"] = null, ["rental_chara_costume"] = null,
				};
			}
			return rows;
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
		// total_record_num, event_banner_data, date, jump_data, event_name.
		[Web("web/ranking_event/get_ranking_event_init.php")]
		JsonObject GetRankingEventInit(Dictionary<string, string> req)
		{
			RankingRequests.Add(req);
			return new JsonObject
			{
				["record_num"] = 20,
				["event_ids"] = new JsonObject { ["0"] = 1 },
				["now_event_ids_no"] = 0,
				["record_datas"] = RankingRows(req, "point"),
				["my_data"] = new JsonObject(),
				["total_record_num"] = 120,
				["event_banner_data"] = new JsonObject
				{
					["open"] = new JsonObject { ["banner_img"] = "0001.png" }, ["result"] = new JsonObject(), ["teaser"] = new JsonObject(),
				},
				["date"] = Period(),
				["jump_data"] = new JsonObject(),
				["event_name"] = "イベント",
			};
		}

		// RankingVote: voting closed (ranking_id 0), no tickets, no announcement.
		[Web("web/ranking_vote/get_ranking_vote.php")]
		JsonObject GetRankingVote(Dictionary<string, string> req)
		{
			return new JsonObject
			{
				["ranking_id"] = 0, ["round_id"] = 0, ["end_time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
				["user_vote_data"] = new JsonObject
				{
					["fan_point"] = 0, ["today_vote_num"] = 0, ["last_vote_time"] = "", ["ticket_data"] = new JsonObject(),
				},
				["ticket_data"] = new JsonObject(), ["top_chara_data"] = new JsonObject(), ["is_main"] = 0,
				["announce_data"] = new JsonObject(),
			};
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
			return new JsonObject
			{
				["record_num"] = 20,
				["ranking_ids"] = new JsonObject { ["0"] = 1 },
				["record_datas"] = RankingRows(req, "win_point"),
				["my_data"] = new JsonObject
				{
					["ranking_data"] = new JsonObject(), ["rental_chara_id"] = 0, ["rental_chara_pose"] = null, ["rental_chara_costume"] = null,
				},
				["total_record_num"] = 120,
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
			// A row's owner rank and team are given once the battle has a result: none yet.
			JsonObject rows = RankingRows(req, "point");
			foreach (KeyValuePair<string, JsonNode> row in rows)
			{
				row.Value["rank"] = null;
				row.Value["team_name"] = null;
			}
			return new JsonObject
			{
				["record_num"] = 20,
				["exhibition_ids"] = new JsonObject { ["0"] = 1 },
				["now_exhibition_ids_no"] = 0,
				["record_datas"] = rows,
				["my_data"] = new JsonObject(),
				["total_record_num"] = 120,
				["date"] = Period(),
				["jump_data"] = new JsonObject(),
				["team_data"] = new JsonObject
				{
					["team1"] = new JsonObject { ["team_name"] = "赤組" }, ["team2"] = new JsonObject { ["team_name"] = "白組" },
				},
			};
		}

		// VoteAnnounceManager: announce_chara_data, ranking_id, start_time, end_time, is_main, is_draw, is_result,
		// ranking_ids, jump_html (the detail button's page).
		[Web("web/ranking_vote/get_top_chara_ranking.php")]
		JsonObject GetTopCharaRanking(Dictionary<string, string> req)
		{
			JsonObject reply = Period();
			reply["announce_chara_data"] = new JsonObject();
			reply["ranking_id"] = 1;
			reply["is_main"] = 0;
			reply["is_draw"] = 0;
			reply["is_result"] = 0;
			reply["ranking_ids"] = new JsonObject { ["0"] = 1 };
			reply["jump_html"] = "web/html/ranking_vote_detail.php";
			return reply;
		}
		// ConditionManager (condition and chara_list) through StdCondition.setConditionCharaDBData: account_item_num,
		// token_base_time (the seconds one cure item stands for), cara_data_list (the user's characters by man id).
		[Web("web/treatment/get_condition_data.php")]
		JsonObject GetConditionData(Dictionary<string, string> req)
		{
			return new JsonObject
			{
				["account_item_num"] = 3, ["token_base_time"] = 1800, ["cara_data_list"] = User["boot"]["chara_data"].DeepClone(),
			};
		}

		// PlayersbookManager.GetDataCoroutine: chara_list (the ids of the characters the user has met: the seed's and player 3001,
		// whom the user does not hold; the book lists only ids from StdChara's PLAYER_ID_START, 3001), bg_list (none).
		[Web("web/chara/get_chara_list.php")]
		JsonObject GetCharaList(Dictionary<string, string> req)
		{
			JsonObject ids = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> c in User["boot"]["chara_data"].AsObject())
			{
				ids[ids.Count.ToString()] = c.Value["chara_id"].DeepClone();
			}
			ids[ids.Count.ToString()] = 3001;
			return new JsonObject { ["chara_list"] = ids, ["bg_list"] = new JsonObject() };
		}

		// NaviChara.LoadSerifData (the navigator of the owner room and the screens): serif_data by chara id, for each id
		// asked its one line (blank) of place 18, the captain's word before a match (SubWnd_GameStarting), and of place 11,
		// the MVP's word after it (League2Result.SubWnd2).
		[Web("web/chara/get_serif_data.php")]
		JsonObject GetSerifData(Dictionary<string, string> req)
		{
			JsonObject serif = new JsonObject();
			foreach (string id in req["chara_id"].Split(','))
				serif[id] = new JsonObject
				{
					["0"] = new JsonObject { ["serif_id"] = 1, ["chara_id"] = int.Parse(id), ["place"] = 18, ["rate"] = 1, ["serif"] = "" },
					["1"] = new JsonObject { ["serif_id"] = 2, ["chara_id"] = int.Parse(id), ["place"] = 11, ["rate"] = 1, ["serif"] = "" },
				};
			return new JsonObject { ["serif_data"] = serif };
		}
	}
}
