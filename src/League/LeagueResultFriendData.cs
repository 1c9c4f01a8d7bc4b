/*
 * Holds the friend-request details of one user shown after a league game.
 * setInitLeagueResultFriendData resets the fields to -1, empty text or 0.
 * SetLeagueResultFriendData then reads a dictionary whose keys are the decimal indices "0", "1", …
 * and whose values are per-user dictionaries. Every entry writes into the same single set of
 * fields, so with several entries the last entry that carries a given key wins.
 */
using UnityEngine;
using GameLib;
using System.Collections.Generic;

namespace League
{
	public class LeagueResultFriendData
	{
		public int _friend_user_id;
		public int _friend_user_lv;
		public string _friend_user_name;
		public string _friend_user_league_name;
		public int _friend_captain_chara_id;
		public int _friend_captain_pose;
		public int _friend_captain_costume;
		public string _friend_update_time;
		public int _friend_num;
		public int _friend_max_num;
		public int _friend_apply_num;
		public int _friend_apply_max_num;
		public int _friend_application_flg;
		public int _friend_request_num;

		/// <summary>
		/// The constructor sets nothing, so setInitLeagueResultFriendData is called first, as
		/// StdLeagueResult does before filling.
		/// </summary>
		public LeagueResultFriendData()
		{

		}

		// 初期化処理
		public void setInitLeagueResultFriendData()
		{
			this._friend_user_id = -1;
			this._friend_user_lv = -1;
			this._friend_user_name = string.Empty;
			this._friend_user_league_name = string.Empty;
			this._friend_captain_chara_id = -1;
			this._friend_captain_pose = -1;
			this._friend_captain_costume = -1;
			this._friend_update_time = string.Empty;
			this._friend_num = 0;
			this._friend_max_num = 0;
			this._friend_apply_num = 0;
			this._friend_apply_max_num = 0;
			this._friend_application_flg = 0;
		}

		public void SetLeagueResultFriendData( Dictionary<string, object> a_league_result_friend_data )
		{
			// Looks up the keys "0" to Count-1 in order. The outer keys must be exactly these,
			// because a missing one makes the indexer throw KeyNotFoundException, and every value
			// must cast to a string-keyed dictionary.
			for( int ci = 0 ; ci < a_league_result_friend_data.Count; ci++ )
			{
				// リストから個々の対象を引き取る
				string id = System.Convert.ToString( ci );
				Dictionary<string, object> dict = (Dictionary<string, object>)a_league_result_friend_data[id];
				// An empty entry is skipped and changes nothing.
				if( 0 < dict.Count )
				{
					if( dict.ContainsKey( "user_id" )){
						// A present but null value maps to -1 for ids, levels, poses and costumes;
						// any other value must be a boxed int.
						this._friend_user_id = dict["user_id"] != null? (int)dict[ "user_id" ] : -1;
					}
					if( dict.ContainsKey( "lv" )){
						this._friend_user_lv = dict["lv"] != null? (int)dict[ "lv" ] : -1;
					}
					if( dict.ContainsKey( "user_name" )){
						this._friend_user_name = dict["user_name"] != null? dict[ "user_name" ].ToString() : string.Empty;
					}
					if( dict.ContainsKey( "league" )){
						this._friend_user_league_name = dict["league"] != null? dict[ "league" ].ToString() : string.Empty;
					}
					if( dict.ContainsKey( "captain_chara_id" )){
						this._friend_captain_chara_id = dict["captain_chara_id"] != null? (int)dict[ "captain_chara_id" ] : -1;
					}
					if( dict.ContainsKey( "pose" )){
						this._friend_captain_pose = dict["pose"] != null? (int)dict[ "pose" ] : -1;
					}
					if( dict.ContainsKey( "costume" )){
						this._friend_captain_costume = dict["costume"] != null? (int)dict[ "costume" ] : -1;
					}
					if( dict.ContainsKey( "update_time" )){
						this._friend_update_time = dict["update_time"] != null? dict[ "update_time" ].ToString() : string.Empty;
					}
					// The counts and the application flag fall back to 0 on null instead of -1.
					if( dict.ContainsKey( "user_friend_num" ) ){
						this._friend_num = dict[ "user_friend_num" ] != null ? ( int )dict[ "user_friend_num" ] : 0;
					}
					if( dict.ContainsKey( "user_friend_max" ) ){
						this._friend_max_num = dict[ "user_friend_max" ] != null ? ( int )dict[ "user_friend_max" ] : 0;
					}
					if( dict.ContainsKey( "user_friend_apply_num" ) ){
						this._friend_apply_num = dict[ "user_friend_apply_num" ] != null ? ( int )dict[ "user_friend_apply_num" ] : 0;
					}
					if( dict.ContainsKey( "user_friend_apply_max" ) ){
						this._friend_apply_max_num = dict[ "user_friend_apply_max" ] != null ? ( int )dict[ "user_friend_apply_max" ] : 0;
					}
					if( dict.ContainsKey( "user_friend_application_flg" ) ){
						this._friend_application_flg = dict[ "user_friend_application_flg" ] != null ? ( int )dict[ "user_friend_application_flg" ] : 0;
					}
					if( dict.ContainsKey( "user_friend_request_num" ) ){
						this._friend_request_num = dict[ "user_friend_request_num" ] != null ? ( int )dict[ "user_friend_request_num" ] : 0;
					}
				}
			}
		}
	}
}
