/*
 * Holds two game bonus rates, converted from percentages to fractions; each stays 0 unless its key
 * is present in the dictionary passed to SetGameBonusData.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

namespace League
{
	public class GameBonusData
	{
		public float _bonus_game_play_mode_manual;
		public float _bonus_game_first_win;
		
		public GameBonusData (){
			_bonus_game_play_mode_manual = 0.0f;
			_bonus_game_first_win = 0.0f;
		}
		
		public void SetGameBonusData (Dictionary<string, object> a_game_bonus_data)
		{
			if (a_game_bonus_data.ContainsKey ("bonus_game_play_mode_manual")) {
				// The value is read through ToString, so any numeric type or numeric string
				// parses; a value of 25 becomes 0.25.
				_bonus_game_play_mode_manual = float.Parse (a_game_bonus_data ["bonus_game_play_mode_manual"].ToString ()) / 100f;
			}
			if (a_game_bonus_data.ContainsKey ("bonus_game_first_win")) {
				_bonus_game_first_win = float.Parse (a_game_bonus_data ["bonus_game_first_win"].ToString ()) / 100f;
			}
		}
	}
}
