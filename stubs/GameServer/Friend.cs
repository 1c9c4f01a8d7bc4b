// Stand-in for the game's server: the friend requests (web/friend/...). The owners the user has asked to be friends are
// kept in User["friend_request"], a list of their user ids; the user's friends are counted (User["friend_num"]), those
// the screens show are the treatment's owners marked friend (Facilities.cs).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// The friends a user may have (ResultFrindData's friend_max).
		const int FriendMax = 50;

		// League2Result.SubWnd4.UpdateApplicateFriend {target_user_id, scene}: a request to the rental player's owner;
		// exe_result 0 once kept, 1 when refused.
		[Web("web/friend/exe_friend_applicate.php")]
		JsonObject ExeFriendApplicate(Dictionary<string, string> req)
		{
			return new JsonObject { ["exe_result"] = FriendApplicate(int.Parse(req["target_user_id"])) ? 0 : 1 };
		}

		// Keeps a request to the owner; refused (false) when the user's friends are full or the owner was asked before.
		bool FriendApplicate(int owner_id)
		{
			if (!(User["friend_request"] is JsonArray)) User["friend_request"] = new JsonArray();
			JsonArray requests = User["friend_request"].AsArray();
			foreach (JsonNode r in requests)
			{
				if ((int)r == owner_id) return false;
			}
			if ((int)User["friend_num"] >= FriendMax) return false;
			requests.Add(owner_id);
			return true;
		}
	}
}
