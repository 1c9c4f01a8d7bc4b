// Stand-in for the game's server: the tabs of a player's screen (chara): the training menus the user holds
// (User["training"]: capacity and menus by man id), used on a player or sold, from the training master
// (db/training_menu_data_m). Reply keys are the ones the client's callers read.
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
				User["user"]["gold"] = (int)User["user"]["gold"] + (int)menu["sale_price"];
				held.Remove(id);
			}
			return new JsonObject { ["user_data2"] = UserDataStr() };
		}
	}
}
