// Stand-in for the game's server: the actions of a player's screen (chara): an item given to a player (an exp item
// levels the player up by the level master) and a skill item equipped in a skill slot. Reply keys are the ones the
// client's callers read; the changed players come back as GameMgr.UpdateSystemRespons reads them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		const int CategoryCharaExp = 13;	// ItemManager.CATEGORY.CHARA_EXP

		// CharaPresent.ExePresentCoroutine: man_id, item_id, num. The item is used only when the user holds num of
		// them; an exp item adds its effect x num to the player's exp (up to the top level of its max_lv), the level
		// is the highest of the level master the exp reaches, and each level gained adds that level's params.
		// back_param keeps the player as it was (ConfirmCharaResult shows the change). "result" marks a story
		// released (none here).
		[Web("web/chara/exe_chara_item.php")]
		JsonObject ExeCharaItem(Dictionary<string, string> req)
		{
			JsonObject chara = User["boot"]["chara_data"][req["man_id"]].AsObject();
			int num = int.Parse(req["num"]);
			JsonObject item = MasterRowOf("db/item_data_m.json", "item_id", int.Parse(req["item_id"]));
			if (num > 0 && ItemNum(req["item_id"]) >= num && (int)item["item_category"] == CategoryCharaExp)
			{
				SetItemNum(req["item_id"], ItemNum(req["item_id"]) - num);
				chara["back_param"] = string.Join("|", new[] { "lv", "exp", "rarity", "rank", "rank_exp", "type", "shoot", "dribble", "pass",
					"technic", "stamina", "recovery", "company", "stadium", "clubhouse", "fan" }.Select(k => chara[k].ToString()));
				int top = 0;
				foreach (JsonObject grow in MasterRows("db/chara_grow_data_m.json"))
				{
					if ((int)grow["lv"] == (int)chara["max_lv"]) top = (int)grow["exp"];
				}
				chara["exp"] = Math.Min(top, (int)chara["exp"] + (int)item["effect"] * num);
				foreach (JsonObject grow in MasterRows("db/chara_grow_data_m.json"))
				{
					if ((int)grow["lv"] <= (int)chara["lv"] || (int)grow["exp"] > (int)chara["exp"]) continue;
					chara["lv"] = (int)grow["lv"];
					foreach (string param in new[] { "shoot", "dribble", "pass", "technic", "stamina" })
					{
						chara[param] = (int)chara[param] + (int)grow["add_" + param];
						chara["base_" + param] = (int)chara["base_" + param] + (int)grow["add_" + param];
					}
				}
			}
			return WithCharas(new JsonObject { ["scenario_user"] = ScenarioUser().DeepClone(), ["result"] = 0 });
		}

		// ConfirmCharaSkillEquip: chara_id, skill_man_id (the slot), item_id. The slot of that player takes the item's
		// skill (the item's effect) and the item is used; without the item nothing changes. The player's skill params
		// (StdChara's skill_*) are the sums of its equipped passive skills' params, and its params hold them.
		[Web("web/chara/exe_chara_skill_equip.php")]
		JsonObject ExeCharaSkillEquip(Dictionary<string, string> req)
		{
			foreach (KeyValuePair<string, JsonNode> c in User["boot"]["chara_data"].AsObject())
			{
				if (c.Value["chara_id"].ToString() != req["chara_id"] || c.Value["lern_skill"] == null) continue;
				foreach (KeyValuePair<string, JsonNode> slot in c.Value["lern_skill"].AsObject())
				{
					if (slot.Value["man_id"].ToString() == req["skill_man_id"] && ItemNum(req["item_id"]) > 0)
					{
						SetItemNum(req["item_id"], ItemNum(req["item_id"]) - 1);
						slot.Value["skill_id"] = (int)MasterRowOf("db/item_data_m.json", "item_id", int.Parse(req["item_id"]))["effect"];
					}
				}
				foreach (string param in new[] { "shoot", "dribble", "pass", "technic" })
				{
					int sum = 0;
					foreach (KeyValuePair<string, JsonNode> slot in c.Value["lern_skill"].AsObject())
					{
						JsonObject skill = MasterRowOf("db/skill_passive_data_m.json", "skill_id", (int)slot.Value["skill_id"]);
						if (skill != null) sum += (int)skill["param_" + param];
					}
					c.Value[param] = (int)c.Value[param] + sum - (int)c.Value["skill_" + param];
					c.Value["skill_" + param] = sum;
				}
			}
			return WithCharas(new JsonObject());
		}

		// CharaStatus.StartEndScene: man_id, favorite (the mark the status screen was left with) is kept.
		[Web("web/chara/exe_chara_favorite.php")]
		JsonObject ExeCharaFavorite(Dictionary<string, string> req)
		{
			JsonNode chara = User["boot"]["chara_data"][req["man_id"]];
			if (chara != null) chara["favorite"] = int.Parse(req["favorite"]);
			return WithCharas(new JsonObject());
		}

		// CharaStatus.ExeRental: man_id becomes the player the user lends out (rental 1), the others none
		// (GameMgr.GetCharaData_fromRental takes one).
		[Web("web/chara/exe_chara_rental.php")]
		JsonObject ExeCharaRental(Dictionary<string, string> req)
		{
			if (User["boot"]["chara_data"][req["man_id"]] != null)
			{
				foreach (KeyValuePair<string, JsonNode> c in User["boot"]["chara_data"].AsObject())
				{
					c.Value["rental"] = c.Key == req["man_id"] ? 1 : 0;
				}
			}
			return WithCharas(new JsonObject());
		}

		// GameMgr.UpdateSystemRespons: "req_update_chara" with user_chara (the players by man id) replaces them; the
		// user's items with them.
		JsonObject WithCharas(JsonObject reply)
		{
			reply["req_update_chara"] = 1;
			reply["user_chara"] = User["boot"]["chara_data"].DeepClone();
			return WithItems(reply);
		}
	}
}
