/*
 * Parses one league match result from a meta object into typed values and reward lists.
 * SetData_fromMetaObj runs the generic fill, then loads up to three optional sub-objects from
 * keyed strings, then calls ParseVals. ParseVals turns comma lists into number arrays, "a-b"
 * scores into pairs, reward strings into RewardNode lists and "|"-separated special records into
 * EventSpecialNode entries. The combined item list is rebuilt from the per-kind lists. Event point
 * rewards arrive later through AddEventRewardToRewardAllList or SetEventPointRewardList. Most
 * getters hand back the internal arrays and lists, so callers share them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class League2ResultDataI
{
	public enum RESULT
	{
		/// <summary>
		/// NONE is -1, so LOSE starts at 0 and the rest follow: WIN 1, DRAW 2, PK_LOSE 3, PK_WIN 4.
		/// </summary>
		NONE = -1,
		LOSE,
		WIN,
		DRAW,
		PK_LOSE,
		PK_WIN,
	}
	private int _user_id;
	private string _league_man_id;
	private int _target_id;
	private int _target_type;
	private string _target_name;
	private int _target_lv;
	private RESULT _result;
	private string _score;
	private string _pk_score;
	private string _skill;
	private string _reward_gold;
	private string _reward_fan;
	private string _reward_chara_exp;
	private string _reward_favor;
	private string _reward_join;
	private string _reward_win;
	private string _reward_championship;
	private string _reward_event_join;
	private string _reward_event_win;
	private string _reward_event_championship;
	private string _reward_event_special;
	private string _reward_event_point;
	private string _reward_play_mode; // String
	private int _boost_team_flg;
	private string _user_gold_str; 
	private int _day_first_win_flg;
	private int _select_formation_id;
	private int _select_deck_id;
	private int _select_target_formation_id;
	private string _event_league_info_json;
	private LEAGUE_PLAY_MODE _play_mode;

	// parse用
	private int[] _reward_gold_val_ary;
	private int[] _reward_fan_val_ary;
	private int[] _reward_chara_exp_ary;
	private long[] _user_gold_val_ary; // [0] :before [1] :after
	/// <summary>
	/// Allocated up front so GetScoreValAry and GetPKScoreValAry return [0,0] when no score was
	/// parsed; ParseVals writes into these same arrays.
	/// </summary>
	private int [] _score_val_ary = new int[2];
	private int [] _pk_score_val_ary = new int[2];
	private List<int[]> _reward_event_special_val_list;
	private List<EventSpecialNode> _reward_event_special_list;

	// member
	private List<RewardNode> _reward_win_list;
	private List<RewardNode> _reward_join_list;
	private List<RewardNode> _reward_championship_list;
	private List<RewardNode> _reward_event_join_list;
	private List<RewardNode> _reward_event_win_list;
	private List<RewardNode> _reward_event_championship_list;
	/// <summary>
	/// Created here and never rebuilt by ParseVals, so event point rewards added earlier survive a
	/// reparse.
	/// </summary>
	private List<RewardNode> _reward_event_point_list = new List<RewardNode>();
	private List<RewardNode> _reward_play_mode_list;
	private List<RewardNode> _reward_item_all_list = new List<RewardNode>();
	
	private League2ResultEtcData _result_etc_data = new League2ResultEtcData();
	private League2ResultCharaInfoData _result_chara_info_data = new League2ResultCharaInfoData();

	private League2EventLeagueInfoData _event_league_info_data = new League2EventLeagueInfoData();


	public void SetData_fromMetaObj( IDictionary<string, object> meta_obj )
	{
		// Every listed field is one this class assigns or loads itself after the fill, either in
		// ParseVals or from the keyed strings below.
		Common.SetMemberValue_fromMetaObj( this , meta_obj, new string[]{ 
			"_reward_gold_val_ary" ,
			"_reward_fan_val_ary" ,
			"_reward_chara_exp_ary" ,
			"_result_chara_info_data" ,
			"_user_gold_val_ary" ,
			"_event_league_info_data",
		} );

		// prop
		if ( meta_obj.ContainsKey( "result_chara_info_str" ) )
		{
			// Each sub-object loads only when its key is present; otherwise it keeps the empty
			// instance created with its field.
			_result_chara_info_data.fromValueString( meta_obj[ "result_chara_info_str" ].ToString() );
		}

		// prop
		if ( meta_obj.ContainsKey( "result_etc_data_json_str" ) )
		{
			_result_etc_data.fromValueString( meta_obj[ "result_etc_data_json_str" ].ToString() );
		}

		// アイテムお楽しみイベント用
		if ( meta_obj.ContainsKey( "event_league_info_json" ) )
		{
			_event_league_info_data.SetData_fromJsonStr( meta_obj[ "event_league_info_json" ].ToString() );
		}

		// Must come last, since it reads the strings the fill has just set.
		ParseVals();
	}

	/// <summary>
	/// An entry that fails to parse becomes 0 instead of throwing, e.g. "100,,x" gives [100,0,0];
	/// an empty input string splits to one empty entry and gives [0].
	/// </summary>
	private int[] tmp_ConvertStrAryToIntAry( string[] str_ary )
	{
		int[] dst_ary = new int[ str_ary.Length ];
		for ( int i = 0 ; i < str_ary.Length ; i++ )
		{
			int cnv_val = 0;
			int.TryParse( str_ary[ i ] , out cnv_val );
			dst_ary[ i ] = cnv_val; 
		}
		return dst_ary;
	}

	/// <summary>
	/// Works like the int version but yields long values, which the before and after gold totals
	/// use.
	/// </summary>
	private long[] tmp_ConvertStrAryToLongAry( string[] str_ary )
	{
		long[] dst_ary = new long[ str_ary.Length ];
		for ( int i = 0 ; i < str_ary.Length ; i++ )
		{
			long cnv_val = 0;
			long.TryParse( str_ary[ i ] , out cnv_val );
			dst_ary[ i ] = cnv_val; 
		}
		return dst_ary;
	}

	public void ParseVals()
	{
		// _reward_gold, _reward_fan, _reward_chara_exp and _user_gold_str must be non-null here,
		// since Split is called on them directly.
		string[] str_tmp_ary = _reward_gold.Split( new char[]{','} );
		_reward_gold_val_ary = tmp_ConvertStrAryToIntAry( str_tmp_ary );

		
		str_tmp_ary = _reward_fan.Split( new char[]{','} );
		_reward_fan_val_ary = tmp_ConvertStrAryToIntAry( str_tmp_ary );

		
		str_tmp_ary = _reward_chara_exp.Split( new char[]{','} );
		_reward_chara_exp_ary = tmp_ConvertStrAryToIntAry( str_tmp_ary );

		str_tmp_ary = _user_gold_str.Split( new char[]{','} );
		_user_gold_val_ary = tmp_ConvertStrAryToLongAry( str_tmp_ary );

		_reward_event_special_list = CreateEventSpecialList( _reward_event_special );

		if ( !string.IsNullOrEmpty( _score ) )
		{
			// A score such as "3-1" gives [3,1]. Fewer than two parts leave the previous values,
			// and a non-numeric part throws from int.Parse.
			str_tmp_ary = _score.Split( new char[]{'-'} );
			if ( str_tmp_ary.Length >= 2 ) 
			{
				_score_val_ary[0] = int.Parse( str_tmp_ary[0] ); 
				_score_val_ary[1] = int.Parse( str_tmp_ary[1] ); 
			}
		}

		if ( !string.IsNullOrEmpty( _pk_score ) )
		{
			str_tmp_ary = _pk_score.Split( new char[]{'-'} );
			if ( str_tmp_ary.Length >= 2 ) 
			{
				_pk_score_val_ary[0] = int.Parse( str_tmp_ary[0] ); 
				_pk_score_val_ary[1] = int.Parse( str_tmp_ary[1] ); 
			}
		}
		// Each reward field is replaced with the list built from its string.
		_reward_join_list = RewardNode.CreateRewardNodeList_fromStr( _reward_join );
		_reward_win_list = RewardNode.CreateRewardNodeList_fromStr( _reward_win );
		_reward_championship_list = RewardNode.CreateRewardNodeList_fromStr( _reward_championship );
		_reward_event_join_list = RewardNode.CreateRewardNodeList_fromStr( _reward_event_join );
		_reward_event_win_list = RewardNode.CreateRewardNodeList_fromStr( _reward_event_win );
		_reward_event_championship_list = RewardNode.CreateRewardNodeList_fromStr( _reward_event_championship );
		_reward_play_mode_list = RewardNode.CreateRewardNodeList_fromStr( _reward_play_mode );

		// ここまでできたら、全アイテムの報酬リストを更新する
		UpdateRewardItemAllList();
	}

	// アイテム等報酬全部、クエリで日時久寸プだとKeyが異なるので転記ではなく更新にしておく
	private void UpdateRewardItemAllList()
	{
		// Cleared first so that repeated rebuilds don't duplicate entries.
		_reward_item_all_list.Clear();

		_reward_item_all_list.AddRange( _reward_join_list );
		_reward_item_all_list.AddRange( _reward_win_list );
		_reward_item_all_list.AddRange( _reward_championship_list );
		_reward_item_all_list.AddRange( _reward_event_join_list );
		_reward_item_all_list.AddRange( _reward_event_win_list );
		_reward_item_all_list.AddRange( _reward_event_championship_list );
		// Event point entries come from the separate list, not from ParseVals, so they reappear
		// after every rebuild.
		_reward_item_all_list.AddRange( _reward_event_point_list );
		_reward_item_all_list.AddRange( _reward_play_mode_list );
	}

	public bool IsExhibition()
	{
		// Reads the first two characters as a number; e.g. "01..." gives 1 and counts as an
		// exhibition. An id shorter than two characters, or with non-digits there, throws.
		if ( int.Parse( _league_man_id.Substring( 0 , 2 ) ) == 1 ) 
		{
			return true;
		}
		return false;
	}

	public string GetLeagueManId()
	{
		return _league_man_id;
	}

	public List<RewardNode> GetRewardJoinList()
	{
		return _reward_join_list;
	}

	public List<RewardNode> GetRewardWinList()
	{
		return _reward_win_list;
	}

	public List<RewardNode> GetRewardChampionshipList()
	{
		return _reward_championship_list;
	}

	public List<RewardNode> GetRewardEventJoinList()
	{
		return _reward_event_join_list;
	}
	
	public List<RewardNode> GetRewardEventWinList()
	{
		return _reward_event_win_list;
	}
	
	public List<RewardNode> GetRewardEventChampionshipList()
	{
		return _reward_event_championship_list;
	}

	public List<RewardNode> GetRewardEventPointList()
	{
		return _reward_event_point_list;
	}
	
	public List<RewardNode> GetRewardPlayModeList()
	{
		return _reward_play_mode_list;
	}

	// allだぜ
	public List<RewardNode> GetRewardItemAllList()
	{
		return _reward_item_all_list;
	}

	public List<RewardNode> CreateRewardItemJoinAllList()
	{
		// Builds a new list on each call, holding the join rewards followed by the event join
		// rewards.
		List<RewardNode> all = new List<RewardNode>();
		all.AddRange( _reward_join_list );
		all.AddRange( _reward_event_join_list );
		return all;
	}

	public League2EventLeagueInfoData GetEventLeagueInfoData()
	{
		return _event_league_info_data;
	}

	public void AddEventRewardToRewardAllList( List<RewardNode> reward_event_point_node_list )
	{
		// Appends to both lists without a rebuild. Passing the same nodes twice adds them twice,
		// and a later rebuild keeps them because the event point list persists.
		_reward_event_point_list.AddRange( reward_event_point_node_list );

		// ここまでできたら、全アイテムの報酬リストを更新する
		_reward_item_all_list.AddRange( reward_event_point_node_list );
	}

	// fromサーバから直接きた値をセットする場合
	public void SetEventPointRewardList( List<RewardNode> reward_event_point_node_list )
	{
		// Stores the caller's list itself, so later changes to it show here. It then rebuilds the
		// combined list, which drops the earlier event point entries.
		_reward_event_point_list = reward_event_point_node_list;

		// ここまでできたら、全アイテムの報酬リストを更新する
		UpdateRewardItemAllList();
	}

	public List<RewardNode> GetEventPointRewardList()
	{
		return _reward_event_point_list;
	}
	
	public int[] GetRewardGoldAry(){
		return _reward_gold_val_ary;
	}
	
	public int[] GetRewardFanAry(){
		return _reward_fan_val_ary;
	}

	public int[] GetRewardCharaExpAry(){
		return _reward_chara_exp_ary;
	}

	/// <summary>
	/// イベントイベントをイベントIDから、ブーストスケジュールによるイベントがあるか取得する
	/// </summary>
	public EventSpecialNode GetEventSpecialNode_fromEventId( EVENT_SPECIAL_TYPE chara_special_type , int event_id , int param_type = 0 )
	{
		// Returns the first node that matches all three fields, or null. Nodes from
		// CreateEventSpecialList always carry _param_type 0, so the default matches them.
		// ParseVals must have built the list first.
		for ( int i = 0 ; i < _reward_event_special_list.Count ; i++ ){
			if ( _reward_event_special_list[ i ]._event_special_type == chara_special_type
			    && _reward_event_special_list[ i ]._event_id == event_id && _reward_event_special_list[ i ]._param_type == param_type )
			{
				return _reward_event_special_list[ i ];
			}
		}
		return null; 
	}

	/// <summary>
	/// イベントイベントをイベントIDから、ブーストスケジュールによるイベントがあるか取得する
	/// </summary>
	public List<EventSpecialNode> GetEventSpecialNodeList_fromEventId( EVENT_SPECIAL_TYPE chara_special_type , int event_id , int param_type = 0 )
	{
		// Uses the same match as above but returns every hit in list order, or an empty list when
		// none match.
		List<EventSpecialNode> list = new List<EventSpecialNode>();

		for ( int i = 0 ; i < _reward_event_special_list.Count ; i++ ){
			if ( _reward_event_special_list[ i ]._event_special_type == chara_special_type
			    && _reward_event_special_list[ i ]._event_id == event_id && _reward_event_special_list[ i ]._param_type == param_type )
			{
				list.Add( _reward_event_special_list[ i ] );
			}
		}
		return list; 
	}
	
	/// <summary>
	/// イベントイベントをスペシャルタイプから取得する
	/// </summary>
	public EventSpecialNode GetEventSpecialNode_fromSpecialType( EVENT_SPECIAL_TYPE chara_special_type , int idx = 0 )
	{
        // id counts only nodes of the requested type, so idx picks the idx-th such node counting
        // from zero. For example, types [A,B,A] with idx 1 return the third node. Returns null
        // when fewer such nodes exist.
        int id = 0;
        for ( int i = 0 ; i < _reward_event_special_list.Count ; i++ ){
            EventSpecialNode node = _reward_event_special_list[ i ];
            if ( node._event_special_type == chara_special_type )
            {
                if ( id == idx )
                {
                    return _reward_event_special_list[ i ];
                }
                id++;
            }
		}
		return null; 
	}
	
	private List<EventSpecialNode> CreateEventSpecialList( string reward_event_special )
	{
		List<EventSpecialNode> list = new List<EventSpecialNode>();

		// Records that fail the version check in EventSpecialNode.SetData_fromStr are dropped;
		// malformed records throw from its int.Parse calls.
		List<string> node_str_list = Common.SplitText( reward_event_special , "|" );
		for ( int i = 0 ; i < node_str_list.Count ; i++ )
		{
			EventSpecialNode node = new EventSpecialNode();
			if ( node.SetData_fromStr( node_str_list[ i ] ) )
			{
				list.Add( node );
			}
		}
		return list;
	}
	
	public long[] GetUserGoldAry(){
		return _user_gold_val_ary;
	}

	public int[] GetScoreValAry(){
		return _score_val_ary;
	}

	public int[] GetPKScoreValAry(){
		return _pk_score_val_ary;
	}

	public bool IsPKResult()
	{
		if ( _result == RESULT.PK_WIN || _result == RESULT.PK_LOSE )
		{
			return true;
		}
		return false;
	}

	public bool IsWinResult()
	{
		// DRAW and NONE are neither a win nor a loss; PK outcomes count in both the PK check and
		// the win or lose checks.
		if ( _result == RESULT.PK_WIN || _result == RESULT.WIN )
		{
			return true;
		}
		return false;
	}

	public bool IsLoseResult()
	{
		if ( _result == RESULT.LOSE || _result == RESULT.PK_LOSE )
		{
			return true;
		}
		return false;
	}

	public bool IsNoneResult()
	{
		if ( _result == RESULT.NONE )
		{
			return true;
		}
		return false;
	}

	public bool IsUseGameSkipTicket()
	{
		if ( _play_mode == LEAGUE_PLAY_MODE.SKIP )
		{
			return true;
		}
		return false;
	}

	// 席を立たないモード
	public bool IsSemiauto()
	{
		if ( _play_mode == LEAGUE_PLAY_MODE.SEMIAUTO )
		{
			return true;
		}
		return false;
	}

	public bool IsDayFirstWin()
	{
		// Any nonzero flag counts.
		if ( _day_first_win_flg != 0 )
		{
			return true;
		}
		return false;
	}

	public bool IsChampionShip()
	{
		// Tests the raw championship reward string, not the parsed list, so any non-empty string
		// counts.
		if ( !string.IsNullOrEmpty( _reward_championship ) )
		{
			return true;
		}
		return false;
	}

	public bool IsWinChampionShip()
	{
		// Needs both a championship reward and a WIN or PK_WIN result.
		if ( IsChampionShip() && IsWinResult() )
		{
			return true;
		}
		return false;
	}


	public League2ResultCharaInfoData GetResultCharaInfoData()
	{
		return _result_chara_info_data;
	}

	public League2ResultEtcData GetResultEtcData()
	{
		return _result_etc_data;
	}

	/// <summary>
	/// アイテム報酬があるかを返す
	/// </summary>
	public bool IsItemReward()
	{
		// Counts every kind in the combined list, including event point rewards added after
		// parsing.
		if ( _reward_item_all_list.Count > 0 )
		{
			return true;
		}

		return false;
	}

}
