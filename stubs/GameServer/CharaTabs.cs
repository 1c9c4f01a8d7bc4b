// Stand-in for the game's server: the tabs of a player's screen (chara): the training menus the user holds
// (User["training"]: capacity and menus by man id), used on a player or sold, from the training master
// (db/training_menu_data_m); the looks a player holds (its appearance_list), worn and given favour, from the looks'
// master (db/chara_appearance_data_m); skill items sold for gold. Reply keys are the ones the client's callers read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		static readonly string[] TrainingParams = { "shoot", "dribble", "pass", "technic" };
		const int CostTrainingNotFailure = 300;	// Def COST_TRAINING_NOT_FAILURE

		// CharaTraining.GetDataCoroutine: training_data (TrainingUserData: "\t" capacity "\t" "man_id,menu,get_time"
		// joined by "|"), campaign_data (UserCampaignData: "\t" then the user's campaigns, none here).
		[Web("web/chara/get_chara_training.php")]
		JsonObject GetCharaTraining(Dictionary<string, string> req)
		{
			IEnumerable<string> menus = User["training"]["menu"].AsObject().Select(m => m.Key + "," + m.Value["menu"] + "," + m.Value["get_time"]);
			return new JsonObject
			{
				["training_data"] = "0\t" + User["training"]["extend"] + "\t" + string.Join("|", menus),
				["campaign_data"] = "0\t",
			};
		}

		// ConfirmCharaTraining.ExeTrainingCoroutine: man_id, training (the menus' man ids), token_flg (1: with hearts, the
		// training that does not fail, its cost taken), campaign_id. The held menus are used: the player's training params
		// rise by the menus' sums up to the player's max_param. training_result (TrainingResult): "\t" result (1: success)
		// "\t" token_flg "\t" staff chara id (-1: none) "\t" the four params before (base and training) "\t" their rises.
		[Web("web/chara/exe_chara_training.php")]
		JsonObject ExeCharaTraining(Dictionary<string, string> req)
		{
			JsonObject chara = User["boot"]["chara_data"][req["man_id"]].AsObject();
			JsonObject held = User["training"]["menu"].AsObject();
			int[] before = TrainingParams.Select(k => (int)chara["base_" + k] + (int)chara["training_" + k]).ToArray();
			int[] up = new int[TrainingParams.Length];
			int cost = req["token_flg"] == "1" ? CostTrainingNotFailure : 0;
			if (ItemNum("1") >= cost)
			{
				SetItemNum("1", ItemNum("1") - cost);
				foreach (string id in req["training"].Split(',').Where(held.ContainsKey))
				{
					JsonObject menu = MasterRowOf("db/training_menu_data_m.json", "menu", (int)held[id]["menu"]);
					for (int i = 0; i < up.Length; i++) up[i] += (int)menu[TrainingParams[i]];
					held.Remove(id);
				}
				for (int i = 0; i < up.Length; i++)
				{
					up[i] = Math.Max(0, Math.Min(up[i], (int)chara["max_param"] - before[i]));
					chara["training_" + TrainingParams[i]] = (int)chara["training_" + TrainingParams[i]] + up[i];
					chara[TrainingParams[i]] = (int)chara[TrainingParams[i]] + up[i];
				}
			}
			return WithCharas(new JsonObject
			{
				["training_result"] = "0\t1\t" + req["token_flg"] + "\t-1\t" + string.Join(",", before) + "\t" + string.Join(",", up),
			});
		}

		// ConfirmCharaTrainingBuy.ExeBuyCoroutine: training (the menus' man ids). The held menus are sold, each for its
		// master's sale_price in gold; user_data2 gives the gold.
		[Web("web/chara/exe_chara_training_buy.php")]
		JsonObject ExeCharaTrainingBuy(Dictionary<string, string> req)
		{
			JsonObject held = User["training"]["menu"].AsObject();
			foreach (string id in req["training"].Split(',').Where(held.ContainsKey))
			{
				JsonObject menu = MasterRowOf("db/training_menu_data_m.json", "menu", (int)held[id]["menu"]);
				User["user"]["gold"] = int.Parse(User["user"]["gold"].ToString()) + (int)menu["sale_price"];
				held.Remove(id);
			}
			return new JsonObject { ["user_data2"] = UserDataStr() };
		}

		// ConfirmCharaSkillBuy (the skill list's sale mode, "converts the skills picked to gold"): item_id, num. The items
		// held are sold, each for its master's g_ball in gold; more than are held: refused (error, error_messsage).
		[Web("web/chara/exe_chara_skill_buy.php")]
		JsonObject ExeCharaSkillBuy(Dictionary<string, string> req)
		{
			int num = int.Parse(req["num"]);
			if (num < 1 || num > ItemNum(req["item_id"]))
			{
				return WithItems(new JsonObject { ["error"] = 1, ["error_messsage"] = "Not enough of this skill to sell." });
			}
			SetItemNum(req["item_id"], ItemNum(req["item_id"]) - num);
			User["user"]["gold"] = int.Parse(User["user"]["gold"].ToString()) + num * (int)MasterRowOf("db/item_data_m.json", "item_id", int.Parse(req["item_id"]))["g_ball"];
			return WithItems(new JsonObject { ["error"] = 0, ["user_data2"] = UserDataStr() });
		}

		static readonly string[] AppearanceParams = { "shoot", "dribble", "pass", "technic", "stamina", "recovery", "company", "stadium", "clubhouse" };

		// CharaAppearance.ExeAppearanceEquipCoroutine: man_id, appearance (StdChara.CharaFormat: pose, costume). A look the
		// player holds unlocked is worn: its pose and costume, its master's params as the player's appearance params.
		[Web("web/chara/exe_chara_appearance.php")]
		JsonObject ExeCharaAppearance(Dictionary<string, string> req)
		{
			JsonObject chara = User["boot"]["chara_data"][req["man_id"]].AsObject();
			JsonObject look = HeldLook(chara, req["appearance"]);
			if (look != null && (int)look["lock"] == 0)
			{
				chara["pose"] = (int)look["pose"];
				chara["costume"] = (int)look["costume"];
				JsonObject m = LookMaster(look);
				foreach (string k in AppearanceParams)
				{
					chara[k] = (int)chara[k] + (int)m[k] - (int)chara["appearance_" + k];
					chara["appearance_" + k] = (int)m[k];
				}
			}
			return WithCharas(new JsonObject());
		}

		// ConfirmCharaFavor: man_id, appearance, and transfer (favour moved from the player's base look "0000", down to
		// that look's stage top) or item_id and num (favour items held, their effect each). The look takes it up to its
		// stage top (its master's stage_data: "favour,story|..."). result: the stories of the stages reached (-1: none).
		[Web("web/chara/exe_chara_favor.php")]
		JsonObject ExeCharaFavor(Dictionary<string, string> req)
		{
			JsonObject chara = User["boot"]["chara_data"][req["man_id"]].AsObject();
			JsonObject to = HeldLook(chara, req["appearance"]), from = HeldLook(chara, "0000");
			int before = (int)to["favor"], room = Stages(to).Select(s => s.Item1).DefaultIfEmpty(0).Max() - before, amount;
			if (req.ContainsKey("transfer"))
			{
				int floor = Stages(from).Select(s => s.Item1).DefaultIfEmpty(0).Max();
				amount = Math.Max(0, Math.Min(int.Parse(req["transfer"]), Math.Min(room, (int)from["favor"] - floor)));
				from["favor"] = (int)from["favor"] - amount;
			}
			else
			{
				int num = Math.Min(int.Parse(req["num"]), ItemNum(req["item_id"]));
				SetItemNum(req["item_id"], ItemNum(req["item_id"]) - num);
				amount = Math.Max(0, Math.Min(room, num * (int)MasterRowOf("db/item_data_m.json", "item_id", int.Parse(req["item_id"]))["effect"]));
			}
			to["favor"] = before + amount;
			int opened = Stages(to).Count(s => s.Item1 > before && s.Item1 <= before + amount && s.Item2 != "-1");
			return WithCharas(new JsonObject { ["result"] = opened });
		}

		// The player's look of that key ("ppcc") in its appearance_list (null: not held).
		static JsonObject HeldLook(JsonObject chara, string appearance)
		{
			foreach (KeyValuePair<string, JsonNode> l in chara["appearance_list"] as JsonObject ?? new JsonObject())
			{
				if (((int)l.Value["pose"]).ToString("D2") + ((int)l.Value["costume"]).ToString("D2") == appearance) return l.Value.AsObject();
			}
			return null;
		}

		JsonObject LookMaster(JsonObject look)
		{
			return MasterRows("db/chara_appearance_data_m.json").First(m => (int)m["chara_id"] == (int)look["chara_id"]
				&& (int)m["pose"] == (int)look["pose"] && (int)m["costume"] == (int)look["costume"]);
		}

		// A look's stages: the favour each needs and its story.
		IEnumerable<Tuple<int, string>> Stages(JsonObject look)
		{
			string stages = (string)LookMaster(look)["stage_data"] ?? "";
			return stages.Split('|', StringSplitOptions.RemoveEmptyEntries).Select(s => Tuple.Create(int.Parse(s.Split(',')[0]), s.Split(',')[1]));
		}
	}
}
