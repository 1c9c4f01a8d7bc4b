// Stand-in for the game's server: the user_info that every reply carries (GameMgr.UpdateSystemRespons fills the client's
// UserInfo from it, field by field): the open flags of the skill mixer, bingo and the vote from the user's state
// (user.json "open"), and the badges counted from what the server keeps: presents waiting (all, general, the
// administrators'), challenges whose stage is reached, stories not yet read, bingo marks not yet seen.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		JsonObject UserInfo()
		{
			int general = 0, administration = 0;
			foreach (KeyValuePair<string, JsonNode> p in ShopState()["present"].AsObject())
			{
				if ((int)p.Value["present_type"] == 1) administration++;
				else general++;
			}
			int challenges = 0;
			foreach (KeyValuePair<string, JsonNode> p in ChallengeUser())
			{
				if (ChallengeReached(p.Key, p.Value) != null) challenges++;
			}
			int unread = 0;
			foreach (KeyValuePair<string, JsonNode> p in ScenarioUser())
			{
				if ((int)p.Value["read_flg"] == 0) unread++;
			}
			JsonNode open = User["open"];
			return new JsonObject
			{
				["PresentNum"] = general + administration,
				["PresentGeneralNum"] = general,
				["PresentAdministrationNum"] = administration,
				["challengeNum"] = challenges,
				["notYetReadScenarioNum"] = unread,
				["BingoNum"] = NewMarks(GetBingoData(null)["user_bingo_data_dic"]),
				["OpenSkillMixerFlg"] = (int)open["skill_mixer"],
				["OpenBingoFlg"] = (int)open["bingo"],
				["VoteStartFlg"] = (int)open["vote"],
			};
		}

		// The bingo squares and lines cleared and not yet seen (clear_state 1); a line's position (line_pos_data_ary)
		// repeats its line and is not counted again.
		static int NewMarks(JsonNode node)
		{
			int n = 0;
			if (node is JsonObject o)
			{
				foreach (KeyValuePair<string, JsonNode> p in o)
				{
					if (p.Key == "clear_state" && (int)p.Value == 1) n++;
					else if (p.Key != "line_pos_data_ary") n += NewMarks(p.Value);
				}
			}
			return n;
		}
	}
}
