/*
 * Holds a user's progress in one league division, filled from a meta object, along with the list
 * of play records added to it. Whether the division counts as in play depends on that list and on
 * a pre-play flag set separately. The match count is the length of the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class League2DivisionDataI
{
	public int _user_id;
	// LEAGUE_TYPE
	public int _league_type;//LeagueId.LEAGUE_TYPEと合わせる
	public int _league_id;
	public int _division_id;
	public int _now_division_cnt;
	public int _now_win_point;
	public int _best_win_point;
	public int _now_chain_win;
	public int _best_chain_win;
	public int _total_games;
	public int _total_win;
	public int _total_lose; 
	public int _total_draw;
	public int _championship_num;
	public int _clear_flg;
	public int _unlock_flg; // web独自

	private bool _is_pre_plaing; // お楽しみイベント用の判定です

	public override string ToString()
	{
		// Formats the value as type-league-division, e.g. 2-5-1.
		return string.Format("{0}-{1}-{2}", _league_type, _league_id, _division_id );
	}

	List<League2DivisionPlayDataI> _division_play_data_i_list = new List<League2DivisionPlayDataI>();

	// member
	private League2DivisionDataM _division_data_m;

	public void SetDivisionDataM( League2DivisionDataM data_m )
	{
		_division_data_m = data_m;
	}

	public League2DivisionDataM GetDivisionDataM()
	{
		return _division_data_m;
	}

	public void SetPrePlaying( bool enable )
	{
		_is_pre_plaing = enable;
	}

	public bool IsExhibition()
	{
		return ( _league_type ==  (int)LEAGUE_TYPE.EXHIBTION );
	}

	public void SetData_fromMetaObj( IDictionary<string, object> meta_obj )
	{
		// The empty array passes no field names, unlike the sibling classes, which name the fields
		// they set themselves.
		Common.SetMemberValue_fromMetaObj( this , meta_obj, new string[]{} );
	}


	/// <summary>
	/// ディビジョンのプレイデータを追加する
	/// </summary>
	public void AddDivisionPlayDataIList( League2DivisionPlayDataI data )
	{
		_division_play_data_i_list.Add( data );
	}
	
	/// <summary>
	/// ディビジョンのプレイデータリストを取得する
	/// </summary>
	public List<League2DivisionPlayDataI> GetDivisionPlayDataIList()
	{
		return _division_play_data_i_list;
	}
	
	/// <summary>
	/// ディビジョンのプレイデータリストをクリアする
	/// </summary>
	public void ClearDivisionPlayDataIList()
	{
		_division_play_data_i_list.Clear();
		// Also resets the stored division count to 0, so it stays in step with the now empty list.
		_now_division_cnt = 0;
	}

	public bool IsClear()
	{
		// Any positive flag counts; 0 and negative values do not.
		if ( _clear_flg > 0 )
		{
			return true;
		}
		return false;
	}

	public bool IsUnlock()
	{
		if ( _unlock_flg > 0 )
		{
			return true;
		}
		return false;
	}

	public bool IsPrePlaing()
	{
		return _is_pre_plaing;
	}

	public bool IsPlaying( bool is_pre_playing = true )
	{
		// The pre-play flag counts only when the caller allows it, so pass false to test for
		// recorded play data alone.
		if ( is_pre_playing && _is_pre_plaing ) 
		{
			return true;
		}

		if ( _division_play_data_i_list.Count > 0 ) 
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// ディビジョンの対戦回数を取得する
	/// </summary>
	public int GetDivisionCnt()
	{
		// Counted from the list, not read from _now_division_cnt.
		return _division_play_data_i_list.Count;
	}
}
