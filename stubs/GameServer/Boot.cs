// Stand-in for the game's server: the paths of the boot sequence, the
// takeover, the name change, the login bonus, the debug screen's, and the common ones. Reply keys are the ones the
// client's callers read.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// Data files whose reader uses a key other than GameMgr's.
		static readonly Dictionary<string, string> DataKeys = new Dictionary<string, string>
		{
			{ "db/chara_grow_rarity_data_m.dat", "YOUR_DB_FILE_KEY" },      // CharaGrowRarityDataM
			{ "db/training_menu_data_m.dat", "YOUR_LOCAL_DB_KEY" },         // TrainingMenuParamHolder
			{ "db/deck_auto_edit_data_m.dat", "YOUR_DECK_AUTO_EDIT_DATA_KEY" },  // TeamSelectManager
			{ "db/vvboard_data_m.dat", "YOUR_LOCAL_DB_KEY" },               // ValsaTiaManager, CharaScenario, ValsaTiaListManager
			{ "db/svenus_cost_data_m.dat", "YOUR_LOCAL_DB_KEY" },           // ValsaTiaManager, CharaPresent
			{ "db/item_category_data_m.dat", "YOUR_LOCAL_DB_KEY" },         // ValsaTiaManager
			{ "db/expedition_data_m.dat", "YOUR_DB_FILE_KEY" },             // ExpeditionDataM
			{ "league_dat/league_demo_list_league.dat", "CMD_DATA_KEY_PLACEHOLDER" },   // LeagueGame2 (match demos)
			{ "league_dat/league_demo_list_skill.dat", "CMD_DATA_KEY_PLACEHOLDER" },
			{ "league_dat/league_demo_list_pk.dat", "CMD_DATA_KEY_PLACEHOLDER" },
			{ "league_dat/league_cmd_data_1_3101_3102_1.dat", "CMD_DATA_KEY_PLACEHOLDER" },
			{ "db/league2_se_data_m.dat", "YOUR_DB_FILE_KEY" },                 // LeagueGame2 (match sounds)
			{ "league_dat/league_cmd_data_2.dat", "CMD_DATA_KEY_PLACEHOLDER" },
			{ "league_dat/league_cmd_data_3.dat", "CMD_DATA_KEY_PLACEHOLDER" },
			{ "league_dat/league_cmd_data_4.dat", "CMD_DATA_KEY_PLACEHOLDER" },
			{ "league_dat/league_cmd_data_5.dat", "CMD_DATA_KEY_PLACEHOLDER" },
			{ "league_dat/league_cmd_data_6.dat", "CMD_DATA_KEY_PLACEHOLDER" },
			{ "league_dat/league_cmd_data_7.dat", "CMD_DATA_KEY_PLACEHOLDER" },
		};

		static string DataKey(string path)
		{
			return DataKeys.ContainsKey(path) ? DataKeys[path] : DbKey;
		}

		[Web("web/common/do_nothing.php")]
		JsonObject DoNothing(Dictionary<string, string> req)
		{
			return new JsonObject();
		}

		// HttpRequest2.tmp_get_token_reqeust_proc reads "token".
		[Web("web/token/get_token.php")]
		JsonObject GetToken(Dictionary<string, string> req)
		{
			return new JsonObject { ["token"] = NewToken() };
		}

		// UserData.SetUserData_fromResponseStr reads "user_data" as a JSON text of the user's fields
		// (UserData's keys: user_id, uuid, sv, iv, take_over_key, owner_name, team_name, owner_lv, exp, gold, ...).
		string UserDataStr()
		{
			return User["user"].ToJsonString();
		}

		// GameMgr.subfunc_login (create branch) then responseBootData.
		[Web("web/user/create_user.php")]
		JsonObject CreateUser(Dictionary<string, string> req)
		{
			JsonObject reply = BootData();
			reply["user_data"] = UserDataStr();
			return reply;
		}

		// GameMgr.subfunc_login (existing user) then responseBootData; the items held come back with it
		// (GameMgr.UpdateSystemRespons), as a returning player may see no login bonus that day.
		[Web("web/user/get_user_data.php")]
		JsonObject GetUserData(Dictionary<string, string> req)
		{
			JsonObject reply = WithItems(BootData());
			reply["user_data"] = UserDataStr();
			reply["friend_num"] = User["friend_num"].DeepClone();
			reply["minigameHeart"] = User["minigameHeart"].DeepClone();
			return reply;
		}

		// GameMgr.responseBootData: is_login_bonus, next_login_bonus_time, chara_data, deck_data, const_data,
		// league_state, event_data.event, tutorial_data, scenario_user, (add_house_data, special_user_data),
		// chk_invite, chk_tapjoy_view, (mng_msg).
		JsonObject BootData()
		{
			JsonObject reply = User["boot"].DeepClone().AsObject();
			reply["is_login_bonus"] = !(User["login_bonus"] is JsonObject taken && (string)taken["date"] == Today.ToString("yyyy-MM-dd"));
			reply["next_login_bonus_time"] = NextLoginBonusTime();
			reply["league_state"] = User["league_state"].DeepClone();
			return reply;
		}

		// The server's day; a test may move it on to a later day.
		public int DaysLater;
		DateTime Today { get { return DateTime.Now.Date.AddDays(DaysLater); } }

		string NextLoginBonusTime()
		{
			return Today.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");
		}

		// InstallMgr.tmp_load_func_step10.
		[Web("web/install/get_install_info_data.php")]
		JsonObject GetInstallInfoData(Dictionary<string, string> req)
		{
			return new JsonObject
			{
				["data_ver"] = 1,
				["cache_val"] = 1,
				["file_list_cache_val"] = 1,
				["install_val"] = 1,
				["adv_file_cache_val"] = 0,
				["is_web_ver500"] = 1,
				["chara_update_list_val"] = 1,
				["enable_report_response"] = 0,
				["force_file_list_update"] = 0,
				["inst_dl_timeout"] = 60,
				["data_dl_timeout"] = 30,
				["server_ver"] = 1,
			};
		}

		// Login.LoginManager reads login_bonus_data.{next_login_bonus_time, is_receive, login_data, all_reward_data,
		// received}; Login.LoginBonusManager reads login_bonus_data.reward_data_ary (keys "0".., each with end_date_flg
		// and reward_data.{reward_count, today_data, tomorrow_data, special_data}). The day's bonus of
		// db/login_bonus_data_m is given once a day: the user's count goes on a day each login day, and after the
		// last day starts again; the reward is credited to the user's items.
		[Web("web/login/exe_login_bonus.php")]
		JsonObject ExeLoginBonus(Dictionary<string, string> req)
		{
			List<JsonObject> rows = new List<JsonObject>(MasterRows("db/login_bonus_data_m.json"));
			rows.Sort((a, b) => (int)a["login_num_count"] - (int)b["login_num_count"]);
			JsonObject state = User["login_bonus"] as JsonObject;
			string today = Today.ToString("yyyy-MM-dd");
			JsonObject reply = new JsonObject
			{
				["next_login_bonus_time"] = NextLoginBonusTime(),
				["is_receive"] = false,
				["login_data"] = new JsonObject(),
				["all_reward_data"] = new JsonObject(),
				["received"] = new JsonObject(),
				["reward_data_ary"] = new JsonObject(),
			};
			if (rows.Count == 0 || (state != null && (string)state["date"] == today))
			{
				return WithItems(new JsonObject { ["login_bonus_data"] = reply });
			}
			int count = state == null ? 1 : (int)state["count"] % rows.Count + 1;
			User["login_bonus"] = new JsonObject { ["count"] = count, ["date"] = today };
			JsonObject row = rows[count - 1];
			string item = ((int)row["object_id"]).ToString();
			SetItemNum(item, ItemNum(item) + (int)row["object_num"]);

			int id = (int)row["login_bonus_id"];
			reply["is_receive"] = true;
			reply["login_data"][id.ToString()] = new JsonObject
			{
				["login_bonus_id"] = id, ["login_bonus_name"] = row["login_bonus_name"].DeepClone(),
				["start_date"] = "2015-01-01 00:00:00", ["end_date"] = "2037-12-31 23:59:59",
			};
			for (int i = 0; i < rows.Count; i++)
			{
				reply["all_reward_data"][i.ToString()] = rows[i].DeepClone();
			}
			reply["received"][id.ToString()] = count;
			reply["reward_data_ary"]["0"] = new JsonObject
			{
				["end_date_flg"] = false,
				["reward_data"] = new JsonObject
				{
					["reward_count"] = rows.Count,
					["today_data"] = LoginBonusReward(row, Today),
					["tomorrow_data"] = LoginBonusReward(rows[count % rows.Count], Today.AddDays(1)),
					["special_data"] = new JsonObject(),
				},
			};
			AddImages(string.Format("login_title/{0:d4}.png", id));
			return WithItems(new JsonObject { ["login_bonus_data"] = reply });
		}

		// A day's reward as the screen shows it: the master row, the item's name, the day it falls on.
		JsonObject LoginBonusReward(JsonObject row, DateTime day)
		{
			JsonObject reward = row.DeepClone().AsObject();
			foreach (JsonObject item in MasterRows("db/item_data_m.json"))
			{
				if ((int)item["item_id"] == (int)row["object_id"])
				{
					reward["object_name"] = item["item_name"].DeepClone();
				}
			}
			reward["object_pose"] = 0;
			reward["object_costume"] = 0;
			reward["img_id"] = null;
			reward["login_date"] = day.ToString("yyyy-MM-dd");
			return reward;
		}

		// Caution.CautionManager: the opening tutorial is skipped (OpeningTutorialStep.Skip).
		[Web("web/tutorial/exe_tutorial_skip.php")]
		JsonObject ExeTutorialSkip(Dictionary<string, string> req)
		{
			User["user"]["opening_step"] = 100;
			return new JsonObject();
		}

		// Caution.CautionManager: the interrupted league is dropped.
		[Web("web/league2/exe_cancel_league.php")]
		JsonObject ExeCancelLeague(Dictionary<string, string> req)
		{
			User["league_state"] = -1;
			return new JsonObject();
		}

		// Title.TitleManager2.TakeOverSearchSuccessAction: get_take_over_user_data + minigameHeart, or
		// takeover_error 1 (wrong ID or password).
		[Web("web/title/exe_title_takeover_check.php")]
		JsonObject ExeTitleTakeoverCheck(Dictionary<string, string> req)
		{
			JsonObject takeover = User["takeover"] as JsonObject;
			if (takeover == null || (string)takeover["id"] != req["set_id"] || (string)takeover["pass"] != req["set_pass"])
			{
				return new JsonObject { ["takeover_error"] = 1 };
			}
			return new JsonObject
			{
				["get_take_over_user_data"] = UserDataStr(),
				["minigameHeart"] = User["minigameHeart"].DeepClone(),
			};
		}

		// TakeOver.StdTakeOver.exeTakeOver / exeReTakeOver: TakeOverManager.TakeOverSuccess reads take_over_date.
		[Web("web/takeover/exe_takeover.php")]
		JsonObject ExeTakeover(Dictionary<string, string> req)
		{
			return SetTakeover(req, "");
		}

		[Web("web/takeover/exe_takeover_re.php")]
		JsonObject ExeTakeoverRe(Dictionary<string, string> req)
		{
			return SetTakeover(req, "re_");
		}

		JsonObject SetTakeover(Dictionary<string, string> req, string prefix)
		{
			DateTime limit = DateTime.Parse(req[prefix + "limit"]);
			string date = limit.ToString("yyyy/MM/dd HH:mm:ss");
			User["takeover"] = new JsonObject
			{
				["id"] = req[prefix + "set_id"],
				["pass"] = req[prefix + "set_pass"],
				["take_over_date"] = date,
			};
			return new JsonObject { ["take_over_date"] = date };
		}

		// TakeOverManager.TakeOverSearchSuccessAction: "setting" {id, take_over_date} once one is set.
		[Web("web/takeover/exe_takeover_search.php")]
		JsonObject ExeTakeoverSearch(Dictionary<string, string> req)
		{
			JsonObject takeover = User["takeover"] as JsonObject;
			if (takeover == null)
			{
				return new JsonObject();
			}
			return new JsonObject
			{
				["setting"] = new JsonObject { ["id"] = takeover["id"].DeepClone(), ["take_over_date"] = takeover["take_over_date"].DeepClone() },
			};
		}

		// NameChange.NameChangeChangeButton: team_name is Base64 of UTF-8, type 0 team / 1 owner; reads is_update.
		[Web("web/namechange/exe_name_change.php")]
		JsonObject ExeNameChange(Dictionary<string, string> req)
		{
			string name = Encoding.UTF8.GetString(Convert.FromBase64String(req["team_name"]));
			if (name.Length == 0)
			{
				return new JsonObject { ["is_update"] = 0 };
			}
			string key = req.ContainsKey("type") && req["type"] == "1" ? "owner_name" : "team_name";
			User["user"][key] = name;
			return new JsonObject { ["is_update"] = 1 };
		}

		// DebugFncBaseButton (a GET: user_id, dbg_type, dbg_param): the debug screen's change of the user; type 1 sets the
		// owner's level.
		[Web("web/test/user_param_change.php")]
		JsonObject UserParamChange(Dictionary<string, string> req)
		{
			if (req["dbg_type"] == "1")
			{
				User["user"]["owner_lv"] = int.Parse(req["dbg_param"]);
			}
			return new JsonObject();
		}

		// DebugInputFixedUserId: the user's data by id (target_id), saved as the device's; an id that is not the one
		// user's gives no data.
		[Web("web/test/get_user_core_data.php")]
		JsonObject GetUserCoreData(Dictionary<string, string> req)
		{
			bool found = req["target_id"] == User["user"]["user_id"].ToString();
			return new JsonObject { ["user_data"] = found ? User["user"].DeepClone() : new JsonObject() };
		}

		// CrashReport: the client's unhandled exception, shown on the console.
		[Web("web/common/local_exception.php")]
		JsonObject LocalException(Dictionary<string, string> req)
		{
			Console.Error.WriteLine("GameServer: client exception: " + req["exception"] + "\n" + req["stackTrace"]);
			return new JsonObject();
		}
	}
}
