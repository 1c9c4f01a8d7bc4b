/*
 * Holds the state of one league match in play, filled from a meta object, with checks for the
 * second half and for the skip play mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class League2GameData
{
	public enum LEAGUE_STATE
	{
		NONE = 0,
		START = 1,
		HALF_TIME = 2,
		SECOND_HALF = 3,
		/// <summary>
		/// No member holds 4 or 6, so code that steps through states by number must allow for the
		/// gaps.
		/// </summary>
		RESULT = 5,
		END = 7
	}
	
	public int _user_id;
	public string _league_man_id; // leaguekey_idからleague_man_idに変わった
	public int _league_key_id;
	public int _target_type;
	public int _target_id;
	public UNIFORM_COLOR_TYPE _target_uniform_color_type;
	public LEAGUE_STATE _state;
	public int _league_ai_lv;
	public int _league_ai_skill_use_per;
	public string _reward_join;
	public string _reward_win;
	public string _reward_championship;
	public string _reward_event_join;
	public string _reward_event_win;
	public string _reward_event_championship;
	public string _reward_manual;
	public string _reward_semi_auto;
	public int _boost_team_flg;
	public int _bonus_game_play_mode_manual;
	public int _bonus_game_first_win;
	public int _before_act;
	public int _event_flg;
	public int _event_id;
	public string _matching_time;

	public int _log_id;
	public string _play_data_str;
	public int _select_deck_id;
	public int _select_formation_id;
	public int _select_target_formation_id;
	public LEAGUE_PLAY_MODE _play_mode;
	public string _target_team_name;

	public void SetData_fromMetaObj( IDictionary<string, object> meta_obj )
	{
		// Set before the fill, so the field keeps TYPE_6 unless the fill overwrites it.
		_target_uniform_color_type = UNIFORM_COLOR_TYPE.TYPE_6;
		Common.SetMemberValue_fromMetaObj( this , meta_obj );
	}

	public bool IsSecondHalf()
	{
		// Only SECOND_HALF itself counts; RESULT and END return false.
		if ( _state == LEAGUE_STATE.SECOND_HALF )
		{
			return true;
		}
		return false;
	}
		
	public bool IsSkipGamePlayMode()
	{
		// True only for SKIP; every other play mode returns false.
		if ( _play_mode == LEAGUE_PLAY_MODE.SKIP )
		{
			return true;
		}
		return false;
	}

}
