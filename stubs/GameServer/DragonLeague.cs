// Stand-in for the game's server: the dragon league (exhibitions 4001-4999, DragonLeague2Data) of league2_select's
// exhibition mode: its symbol and window (SubWnd_DragonLeagueTop) read dragon_league_data of the exhibition reply, the
// result's window (Main_League2Result.StartDragonLeagueWnd) dragon_league_result_data. Its matches are the exhibition's
// (Exhibition.cs); a match scores the exhibition's win points for its result, as the result counts them (League.cs).
// The league counts the user's last DragonLeagueGames matches ("now", oldest first) and the best such run ("max"),
// kept in User["dragon_league"]. It has one stage and one player: the user, ranked once played (rank 1 of 1), with
// no promotion or demotion band (up 100 %, down 0 %).
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// DragonLeague2Data: its exhibition ids; the matches a score counts (SCORE_COUNT_GAME_NUM).
		const int DragonLeagueFirstId = 4001, DragonLeagueLastId = 4999, DragonLeagueGames = 5;

		static bool IsDragonLeague(int exhibition_id)
		{
			return exhibition_id >= DragonLeagueFirstId && exhibition_id <= DragonLeagueLastId;
		}

		JsonObject DragonLeague()
		{
			if (!(User["dragon_league"] is JsonObject)) User["dragon_league"] = new JsonObject { ["now"] = new JsonArray(), ["max"] = new JsonArray(), ["best"] = 0 };
			return User["dragon_league"].AsObject();
		}

		static int DragonLeagueSum(JsonArray points)
		{
			int sum = 0;
			foreach (JsonNode p in points) sum += (int)p;
			return sum;
		}

		// The points as the client reads them: {"i": {"0": point}} (key 1, the single player's score, is not kept).
		static JsonObject DragonLeaguePoints(JsonArray points)
		{
			JsonObject ary = new JsonObject();
			foreach (JsonNode p in points) ary[ary.Count.ToString()] = new JsonObject { ["0"] = (int)p };
			return ary;
		}

		// A dragon league match counted: its points join the last matches; a run at least as good as the best is the best.
		void DragonLeagueCount(int point)
		{
			JsonObject league = DragonLeague();
			JsonArray now = league["now"].AsArray();
			now.Add(point);
			if (now.Count > DragonLeagueGames) now.RemoveAt(0);
			bool best = DragonLeagueSum(now) >= DragonLeagueSum(league["max"].AsArray());
			if (best) league["max"] = now.DeepClone();
			league["best"] = best ? 1 : 0;
		}

		// dragon_league_data of the exhibition select (the league's master row names its stage).
		JsonObject DragonLeagueData(JsonObject ex_m)
		{
			JsonObject league = DragonLeague();
			bool played = league["now"].AsArray().Count > 0;
			return new JsonObject
			{
				["now_stage"] = 0, ["now_stage_name"] = (string)ex_m["name"],
				["now_point"] = DragonLeagueSum(league["now"].AsArray()), ["rank"] = played ? 1 : 0, ["join_num"] = 1,
				["now_data_ary"] = DragonLeaguePoints(league["now"].AsArray()), ["max_data_ary"] = DragonLeaguePoints(league["max"].AsArray()),
				["up_per"] = 100, ["down_per"] = 0,
			};
		}

		// dragon_league_result_data of the result (DragonLeague2ResultData).
		JsonObject DragonLeagueResult()
		{
			JsonObject league = DragonLeague();
			return new JsonObject
			{
				["now"] = DragonLeaguePoints(league["now"].AsArray()), ["max"] = DragonLeaguePoints(league["max"].AsArray()),
				["is_best_record"] = (int)league["best"],
			};
		}
	}
}
