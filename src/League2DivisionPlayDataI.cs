/*
 * Holds one played division match, filled from a meta object. Its league man id string is parsed
 * into a struct, and the league, division and count getters read from that struct. The result
 * checks group the RESULT values into win, lose, PK and none.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class League2DivisionPlayDataI
{
	public int _user_id;
	public string _league_man_id;

	/// <summary>
	/// Stays NONE until the fill sets it; DRAW counts as neither a win nor a loss.
	/// </summary>
	private League2ResultDataI.RESULT _result = League2ResultDataI.RESULT.NONE;
	private string  _result_score_str;
	public int _win_point_get;

	// member
	private League2DivisionDataI _division_data_i;
	private LeagueManIdStruct _league_man_id_st;


	public void SetDivisionUserData( League2DivisionDataI data )
	{
		_division_data_i = data;
	}

	public League2DivisionDataI GetDivisionUserData()
	{
		return _division_data_i;
	}
	
	public bool IsPKResult()
	{
		// A PK result also counts in IsWinResult or IsLoseResult.
		if ( _result == League2ResultDataI.RESULT.PK_WIN || _result == League2ResultDataI.RESULT.PK_LOSE )
		{
			return true;
		}
		return false;
	}

	public bool IsWinResult()
	{
		if ( _result == League2ResultDataI.RESULT.PK_WIN || _result == League2ResultDataI.RESULT.WIN )
		{
			return true;
		}
		return false;
	}

	public bool IsLoseResult()
	{
		if ( _result == League2ResultDataI.RESULT.LOSE || _result == League2ResultDataI.RESULT.PK_LOSE )
		{
			return true;
		}
		return false;
	}

	public bool IsNoneResult()
	{
		if ( _result == League2ResultDataI.RESULT.NONE )
		{
			return true;
		}
		return false;
	}

	public void SetData_fromMetaObj( IDictionary<string, object> meta_obj )
	{
		Common.SetMemberValue_fromMetaObj( this , meta_obj, new string[]{ "_division_data_i" , "_league_man_id_st" } );

		// Must follow the fill so that _league_man_id is loaded; the getters below give meaningful
		// values only after this runs.
		_league_man_id_st.SetData_fromLeagueManId( _league_man_id );
	}
	
	public LEAGUE_TYPE GetLeagueType()
	{
		return _league_man_id_st.leauge_type;
	}
	
	public int GetLeagueId()
	{
		return _league_man_id_st.leauge_id;
	}
	
	public int GetDivisionId()
	{
		return _league_man_id_st.division_id;
	}
	
	public int GetdivisionCnt()
	{
		return _league_man_id_st.division_cnt;
	}

}
