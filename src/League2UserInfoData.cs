/*
 * Holds the owner profile of a league team, either a user or an NPC, filled from a meta object. It
 * includes the captain character's id, pose, costume and man id, and a map of event points per
 * event id. A captain id of 0 marks the record as empty and is logged on load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class League2UserInfoData
{
	public enum OWNER_TYPE
	{
		USER = 0,
		NPC = 1
	}
	private int _owner_user_id;
	private OWNER_TYPE _owner_type;
	private int _owner_lv;
	private string _owner_name;
	private string _owner_team_name;
	private string _owner_login_time; // Stringで帰ってくる
	private int _captain_chara_id;
	private int _captain_chara_pose;
	private int _captain_chara_costume;
	private int _captain_chara_man_id;
	private Dictionary<int, int> _event_point_map = new Dictionary<int, int>(); // [event_idを指定してイベントポイントの値を引き出すインターフェースを設定しました]  event_id -> event_point


	public void SetData_fromMetaObj( IDictionary<string, object> meta_obj )
	{
		Common.SetMemberValue_fromMetaObj( this , meta_obj, new string[]{ "_event_point_map" } );

		// Logs the problem but keeps the data; callers test for this state through IsEmpty.
		if ( _captain_chara_id == 0 )
		{
			Common.Log( "Error:_owner_user_id=" + _owner_user_id + ":chara_id:_captain_chara_id" );
		}
	}

	// [ お楽しみイベントの終了分の報酬に対応しました] event_idを指定してイベントポイントの値を引き出すインターフェースを設定しました
	// User側のMapからうまく引き出せなかったのでこういう形に
	public int GetEventPoint( int event_id )
	{
		// An event id with no entry returns 0, the same as a stored 0.
		if ( _event_point_map.ContainsKey( event_id ) )
		{
			return _event_point_map[ event_id ];
		}

		return 0;
	}
	
	public bool isNpc()
	{
		if ( _owner_type == OWNER_TYPE.NPC )
		{
			return true;
		}
		return false;
	}
	
	public OWNER_TYPE GetOwnerType()
	{
		return _owner_type;
	}
	
	public string GetOwnerName()
	{
		return _owner_name;
	}

	public string GetOwnerTeamName()
	{
		return _owner_team_name;
	}

	public string GetOwnerLoginTimeStr()
	{
		return _owner_login_time;
	}
	
	public string GetOwnerLvStr()
	{
		// Any negative level shows as "??", e.g. -1; 0 and above print as numbers.
		if ( _owner_lv < 0 )
		{
			return "??";
		}
		return _owner_lv.ToString();
	}

	public int GetOwnerUserId()
	{
		return _owner_user_id; // AdvancedTrainingのタッチしたユーザーが何をやっているか見れるようにする一時対応。
	}
	
	public bool IsEmpty()
	{
		// Uses the same zero-captain test that SetData_fromMetaObj logs.
		if ( _captain_chara_id == 0 )
		{
			return true;
		}
		return false;
	}

	
	public int GetCaptainCharaId()
	{
		return _captain_chara_id ;
	}

	public int GetCaptainCharaPose()
	{
		return _captain_chara_pose ;
	}

	public int GetCaptainCharaCostume()
	{
		return _captain_chara_costume ;
	}

	public int GetCaptainCharaManId()
	{
		return _captain_chara_man_id ;
	}
}
