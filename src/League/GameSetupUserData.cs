/*
 * Keeps the user's game setup: play mode, boost conditions and first-win state. It loads them from
 * a dictionary in which each key is optional, and missing keys leave the constructor defaults. The
 * team boost flag is also forwarded to StdLeague whenever its key is present.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

namespace League
{
	public class GameSetupUserData
	{
		public int _game_play_mode;
		public int _game_play_mode_before;
		public int _game_play_mode_manual_condition;
		public int _boost_condition_league;
		public int _boost_condition_exhibition;
		public string _game_first_win_time;
		public bool _game_first_win_flg;
		public int _boost_team_flg;
		
		public GameSetupUserData (){
			// Both modes start from the GAME_PLAY_MODE_NONE constant in Def, parsed as an int, so
			// that constant must be numeric text.
			_game_play_mode = int.Parse (Def.GetConstData (Def.GAME_PLAY_MODE_NONE));
			_game_play_mode_before = int.Parse (Def.GetConstData (Def.GAME_PLAY_MODE_NONE));
			_game_play_mode_manual_condition = -1;
			_boost_condition_league = 0;
			_boost_condition_exhibition = 0;
			_game_first_win_time = null;
			_game_first_win_flg = false;
			_boost_team_flg = 0;
		}
		
		public void SetGameSetupUserData (Dictionary<string, object> a_game_setup_user_data)
		{
			if (a_game_setup_user_data.ContainsKey ("game_play_mode")) {
				_game_play_mode = int.Parse (a_game_setup_user_data ["game_play_mode"].ToString ());
				// The previous mode is set to the same loaded value, so right after loading
				// _game_play_mode and _game_play_mode_before are equal.
				_game_play_mode_before = int.Parse (a_game_setup_user_data ["game_play_mode"].ToString ());
			}
			if (a_game_setup_user_data.ContainsKey ("game_play_mode_manual_condition")) {
				_game_play_mode_manual_condition = int.Parse (a_game_setup_user_data ["game_play_mode_manual_condition"].ToString ());
			}
			if (a_game_setup_user_data.ContainsKey ("boost_condition_league")) {
				_boost_condition_league = int.Parse (a_game_setup_user_data ["boost_condition_league"].ToString ());
			}
			if (a_game_setup_user_data.ContainsKey ("boost_condition_exhibition")) {
				_boost_condition_exhibition = int.Parse (a_game_setup_user_data ["boost_condition_exhibition"].ToString ());
			}
			if (a_game_setup_user_data.ContainsKey ("game_first_win_time")
				&& a_game_setup_user_data ["game_first_win_time"] != null) {
				_game_first_win_time = a_game_setup_user_data ["game_first_win_time"].ToString ();
			}
			if (a_game_setup_user_data.ContainsKey ("game_first_win_flg")) {
				_game_first_win_flg = (int.Parse (a_game_setup_user_data ["game_first_win_flg"].ToString ()) == 1) ? true : false;
			}
			if(a_game_setup_user_data.ContainsKey("boost_team_flg")){
				// Reset before parsing so that a null or empty value yields 0 instead of keeping
				// an earlier value.
				_boost_team_flg = 0;
				if(a_game_setup_user_data["boost_team_flg"] != null && a_game_setup_user_data["boost_team_flg"].ToString() != string.Empty){
					// Parsed from its text form, like the int.Parse fields above, so a numeric string
					// or a boxed long is accepted.
					_boost_team_flg = int.Parse(a_game_setup_user_data["boost_team_flg"].ToString());
				}
				// Pushed as text whenever the key exists, including the reset value "0".
				StdLeague.SetBoostTeamFlg(_boost_team_flg.ToString());
			}	
		}
	}
}
