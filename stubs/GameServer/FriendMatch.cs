// Stand-in for the game's server: the friend match (exhibition 5001) of league2_select's exhibition mode: the list of
// owners added by their ID (SubWnd_FriendMatchRegist), the friends' list (SubWnd_FriendMatchFriend), today's matches
// (SubWnd_FriendMatchResult) and the list's changes sent on leaving (Main_League2Select.StartEndScene).
// The owners an ID names are the user's friends (the treatment's owners marked friend, Facilities.cs) and the other
// owners the rankings list (RoomMenu.cs, RankingRows: user id 2000 + k, "Owner" k + 1, level 10, 120 of them). The
// user's list is kept in
// User["friendmatch"]["regist"] (ids, in the order added), the matches played in User["friendmatch"]["results"].
// Each request sends the list's changes made since the last one (update_id: "add" or "del", id, unix time; joined by
// '|'), applied first.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		const int FriendMatchId = 5001;
		// The rankings' other owners (RoomMenu.cs).
		const int RankingOwnerId = 2000, RankingOwners = 120, RankingOwnerLv = 10;

		JsonObject FriendMatch(Dictionary<string, string> req)
		{
			if (!(User["friendmatch"] is JsonObject)) User["friendmatch"] = new JsonObject { ["regist"] = new JsonArray(), ["results"] = new JsonArray() };
			JsonArray regist = User["friendmatch"]["regist"].AsArray();
			string update = req.ContainsKey("update_id") ? req["update_id"] : "";
			foreach (string change in update.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] f = change.Split(',');
				int id = int.Parse(f[1]);
				int at = -1;
				for (int i = 0; i < regist.Count; i++) if ((int)regist[i] == id) at = i;
				if (f[0] == "add" && at < 0 && FriendMatchOwner(id) != null) regist.Add(id);
				if (f[0] == "del" && at >= 0) regist.RemoveAt(at);
			}
			return User["friendmatch"].AsObject();
		}

		// League2UserInfoData of the owner of that ID (null when no owner has it): a friend (the treatment's owners,
		// Facilities.cs) or a ranking's owner; the user's captain leads its team.
		JsonObject FriendMatchOwner(int id)
		{
			int k = id - RankingOwnerId;
			JsonNode friend = FriendState(id) == 1 ? User["treatment"]["owners"][id.ToString()] : null;
			if (friend == null && (k < 0 || k >= RankingOwners)) return null;
			JsonObject owner = League2UserInfo(false);
			owner["owner_user_id"] = id;
			owner["owner_lv"] = friend != null ? int.Parse((string)friend["owner_lv"]) : RankingOwnerLv;
			owner["owner_name"] = friend != null ? (string)friend["owner_name"] : "Owner" + (k + 1);
			owner["owner_team_name"] = friend != null ? (string)friend["team_name"] : "Owner" + (k + 1);
			if (friend != null) owner["owner_login_time"] = (string)friend["last_login"];
			return owner;
		}

		// An exhibition's opponent by its id: the friend match's owner, else the exhibition's n-th NPC (Exhibition.cs).
		JsonObject ExhibitionOpponent(int exhibition_id, int id)
		{
			return exhibition_id == FriendMatchId ? FriendMatchOwner(id) : ExhibitionTarget(exhibition_id, id % 10);
		}

		JsonObject FriendMatchOwners(IEnumerable<int> ids)
		{
			JsonObject owners = new JsonObject();
			foreach (int id in ids) owners[owners.Count.ToString()] = FriendMatchOwner(id);
			return owners;
		}

		// SubWnd_FriendMatchRegist's list: the owners added.
		[Web("web/league2/get_friendmatch_regist_data.php")]
		JsonObject GetFriendmatchRegistData(Dictionary<string, string> req)
		{
			List<int> ids = new List<int>();
			foreach (JsonNode id in FriendMatch(req)["regist"].AsArray()) ids.Add((int)id);
			return new JsonObject { ["friendmatch_user_data"] = FriendMatchOwners(ids) };
		}

		// The ID typed: its owner (add_user_data), or result 1 and the message shown when no owner has it.
		[Web("web/league2/get_friendmatch_data.php")]
		JsonObject GetFriendmatchData(Dictionary<string, string> req)
		{
			FriendMatch(req);
			int id = int.Parse(req["id"]);
			if (FriendMatchOwner(id) == null) return new JsonObject { ["result"] = 1, ["msg"] = "No owner has the ID " + id + "." };
			return new JsonObject { ["result"] = 0, ["add_user_data"] = FriendMatchOwners(new[] { id }) };
		}

		// SubWnd_FriendMatchFriend's list: the user's friends.
		[Web("web/league2/get_friendmatch_friend_data.php")]
		JsonObject GetFriendmatchFriendData(Dictionary<string, string> req)
		{
			FriendMatch(req);
			List<int> ids = new List<int>();
			foreach (KeyValuePair<string, JsonNode> owner in User["treatment"]["owners"].AsObject())
			{
				if (FriendState(int.Parse(owner.Key)) == 1) ids.Add(int.Parse(owner.Key));
			}
			return new JsonObject { ["friendmatch_user_data"] = FriendMatchOwners(ids) };
		}

		// SubWnd_FriendMatchResult: today's matches, newest first (FriendMatchResultData), and their owners; no other
		// owner plays the user here (defense_result_data).
		[Web("web/league2/get_friendmatch_result_data.php")]
		JsonObject GetFriendmatchResultData(Dictionary<string, string> req)
		{
			JsonObject attack = new JsonObject();
			List<int> ids = new List<int>();
			string today = DateTime.Now.ToString("yyyy-MM-dd");
			JsonArray results = FriendMatch(req)["results"].AsArray();
			for (int i = results.Count - 1; i >= 0; i--)
			{
				if ((string)results[i]["match_date"] != today) continue;
				attack[attack.Count.ToString()] = results[i].DeepClone();
				if (!ids.Contains((int)results[i]["target_id"])) ids.Add((int)results[i]["target_id"]);
			}
			return new JsonObject { ["attack_result_data"] = attack, ["defense_result_data"] = new JsonObject(), ["user_info_data"] = FriendMatchOwners(ids) };
		}

		// Main_League2Select.StartEndScene: the list's changes on leaving.
		[Web("web/league2/exe_friendmatch_data.php")]
		JsonObject ExeFriendmatchData(Dictionary<string, string> req)
		{
			FriendMatch(req);
			return new JsonObject();
		}

		// A friend match counted (League.cs's result): kept for the history, its goals "ours-theirs" (a shoot-out's
		// "0-0" when none).
		void FriendMatchCount(JsonObject target, string score, string pk_score)
		{
			FriendMatch(new Dictionary<string, string>())["results"].AsArray().Add(new JsonObject
			{
				["user_id"] = (int)User["user"]["user_id"], ["target_id"] = (int)target["owner_user_id"], ["target_lv"] = (int)target["owner_lv"],
				["score"] = score, ["pk_score"] = pk_score == "" ? "0-0" : pk_score,
				["match_date"] = DateTime.Now.ToString("yyyy-MM-dd"), ["match_time"] = DateTime.Now.ToString("HH:mm:ss"),
			});
		}
	}
}
