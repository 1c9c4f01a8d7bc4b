/// <summary>
/// Holds exhibition id constants and league id helpers, with ids 6001 to 6999 inclusive counted as
/// team battles. PauseLeagueManId reads a fixed-width digit string as a 2-digit type, 4-digit
/// league id, 2-digit division and 2-digit count, so "0100120302" gives type 1, id 12, division 3
/// and count 2. GetLeagueId_fromLeagueManId keeps only the id.
/// </summary>
public static class League2Util
{
		public const int EXHIBITION_ID_FRIEND_MATCH = 5001; //フレンド対戦

		public const int EXHIBITION_ID_TEAM_BTL = 6001;
		public const int EXHIBITION_ID_TEAM_BTL_END = 6999;

		public static bool IsTeamBtlId (int exhibition_id)
		{
				if (EXHIBITION_ID_TEAM_BTL <= exhibition_id && exhibition_id <= EXHIBITION_ID_TEAM_BTL_END) {
						return true;
				}
				return false;
		}


		//----------------------------------
		public static int GetLeagueId_fromLeagueManId (string league_man_id)
		{
				LEAGUE_TYPE w_type;
				int w_id;
				int w_dv;
				int w_dc;
				PauseLeagueManId (out w_type, out w_id, out w_dv, out w_dc, league_man_id);
	
				return w_id;
		}

		public static void PauseLeagueManId (out LEAGUE_TYPE league_type,
				out int league_id,
				out int division_id,
				out int division_cnt,
				string league_man_id)
		{
				league_type = (LEAGUE_TYPE)int.Parse (league_man_id.Substring (0, 2));
				league_id = int.Parse (league_man_id.Substring (2, 4));
				division_id = int.Parse (league_man_id.Substring (6, 2));
				division_cnt = int.Parse (league_man_id.Substring (8, 2));
		}
};
