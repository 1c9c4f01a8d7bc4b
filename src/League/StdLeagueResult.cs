/*
 * Keeps the static state of the league result scene: the parsed game result, the friend-request
 * data, the end_adv_id text, two scene state values and the sound effect names the scene uses.
 * SetLeagueResultDBData takes the server reply as a string-keyed dictionary. It starts loading the
 * owner room scene when result_success_flg is present and not 1. It then builds a new
 * LeagueResultData from league_game_result_data and a new LeagueResultFriendData from friend_data,
 * and finally resets and then sets the end_adv_id value.
 */
using System.Collections.Generic;
using UnityEngine;
using GameLib;

namespace League
{
	// 試合結果の定義
	public class StdLeagueResult
	{
		// 試合結果
		public enum GAME_RESULT
		{
			/// <summary>
			/// The server sends these integer values, and LeagueResultData casts them straight to
			/// this enum.
			/// </summary>
			NONE = -1,
			LOSE = 0,
			WIN,
			DRAW,
		}
		
		// 試合結果 項目
		public enum GAME_SCORE
		{
			POINT = 0,	// 得点
			ASSIST, 	// アシスト
		}
		
		/// <summary>
		/// Each SCENE_STATE stage has matching PHASE values in SCENE_STATE2.
		/// </summary>
		public enum SCENE_STATE
		{
			NONE = -1,			// 状態なし

			GAME_END_SET,		// 試合終了演出セット
			GAME_SKIP_END_SET,	// 試合スキップ終了演出セット
			CHARA_CONFIRM_SET,	// キャラ確認演出セット
			REWARD_CONFIRM_SET,	// 報酬確認演出セット
			FRIEND_REQUEST_SET,	// フレンド申請演出セット
		}
		
		public enum SCENE_STATE2
		{
			NONE = -1,				// 状態なし
			GAME_END_PHASE1,		// 試合終了演出
			GAME_END_PHASE2,
			GAME_END_PHASE3,
			GAME_SKIP_END_PHASE1,	// 試合スキップ終了演出
			GAME_SKIP_END_PHASE2,
			CHARA_CONFIRM_PHASE1,	// キャラ確認演出
			CHARA_CONFIRM_PHASE2,
			CHARA_CONFIRM_PHASE3,
			CHARA_CONFIRM_PHASE4_1,
			CHARA_CONFIRM_PHASE4_2,
			CHARA_CONFIRM_PHASE5_1,
			CHARA_CONFIRM_PHASE5_2,
			REWARD_CONFIRM_PHASE1,	// 報酬確認演出
			REWARD_CONFIRM_PHASE2,
			REWARD_CONFIRM_PHASE3_1,
			REWARD_CONFIRM_PHASE3_2,
			REWARD_CONFIRM_PHASE3_3,
			REWARD_CONFIRM_PHASE3_4,
			FRIEND_REQUEST_PHASE1,	// フレンド申請演出
			FRIEND_REQUEST_PHASE2,
			FRIEND_REQUEST_PHASE3,
			FRIEND_REQUEST_PHASE4,
		}
		
		// シーン内で使うSE
		private static string[] _scene_se_list = {
			"se_0005",
			"se_0044",
			"se_0065",
			"se_0066",
			"se_0067",
			"se_0069", 
			"se_0080",
			"se_0101",
			"se_0102",
			"se_0104",
			"se_0106", 
			"se_0107",
			"se_0115",
			"se_0008",
		};
		
		/// <summary>
		/// Null until InitLeagueResultDBData runs or a reply carries league_game_result_data;
		/// GetLeagueResultData returns it as is, so a caller can get null.
		/// </summary>
		private static LeagueResultData _league_result_data = null;
		/// <summary>
		/// Replaced by a new object for each reply that carries friend_data; any other reply leaves
		/// the previous object in place.
		/// </summary>
		private static LeagueResultFriendData _league_result_friend_data = null;

		private static string _league_end_adv_id = null;

		/// <summary>
		/// Both scene states start at NONE.
		/// </summary>
		private static StdLeagueResult.SCENE_STATE _league_result_scene_state = StdLeagueResult.SCENE_STATE.NONE;
		private static StdLeagueResult.SCENE_STATE2 _league_result_scene_state2 = StdLeagueResult.SCENE_STATE2.NONE;

		private static int _select_chara_man_id = -1;

		/// <summary>
		/// Returns the shared array itself, so a change made by one caller is seen by every later
		/// caller.
		/// </summary>
		public static string[] GetSceneSeList()
		{
			return _scene_se_list;
		}

		// リーグ試合結果データを返す
		public static LeagueResultData GetLeagueResultData()
		{
			return _league_result_data;
		}

		// リーグ試合終了演出を返す
		public static string GetLeagueEndAdvId()
		{
			return _league_end_adv_id;
		}

		// リーグ試合結果DBデータ初期化
		public static void InitLeagueResultDBData()
		{
			// Replaces any earlier result with one that holds only the constructor defaults.
			StdLeagueResult._league_result_data = new LeagueResultData();
		}

		// リーグ試合結果データセット
		public static void SetLeagueResultDBData(Dictionary<string, System.Object> a_league_result_data)
		{
			Common.Log("SetLeagueResultDBData() ------------------------------------------------------");

			// 成功しなかった場合オーナールームに戻す
			if( a_league_result_data.ContainsKey("result_success_flg") )
			{
				// The value must be a boxed int. Only the scene load is started here; the rest of
				// the reply is still parsed below.
				if( (int)a_league_result_data[ "result_success_flg" ] != 1 )
				{
					FadeManager.instance.LoadLevel("ownerroom", 0.2f, -0.2f);
				}
			}

			//リーグ組合せデータ
			if(a_league_result_data.ContainsKey("league_game_data"))
			{
			}

			//リーグ試合結果データ
			if(a_league_result_data.ContainsKey("league_game_result_data"))
			{
				// A reply without this key leaves the previous result data in place.
				_league_result_data = new LeagueResultData();
				_league_result_data.SetLeagueResultData((Dictionary<string, System.Object>)a_league_result_data["league_game_result_data"]);
			}
			
			//ＰｖＰ試合結果データ
			if(a_league_result_data.ContainsKey("pvp_result_data"))
			{
			}
			
			//スコアアタック試合結果データ
			if(a_league_result_data.ContainsKey("score_attack_result_data"))
			{
			}
			
			//チーム名
			if(a_league_result_data.ContainsKey("team_name"))
			{
			}
			
			//組んだデッキ
			if(a_league_result_data.ContainsKey("deck_data"))
			{
			}
			
			//フレンド申請情報
			if(a_league_result_data.ContainsKey("friend_data"))
			{
				//DB連携
				_league_result_friend_data = new LeagueResultFriendData();
				// Init runs first because the constructor sets no fields.
				_league_result_friend_data.setInitLeagueResultFriendData();
				_league_result_friend_data.SetLeagueResultFriendData( (Dictionary<string, System.Object>)a_league_result_data[ "friend_data" ] );
			}
			
			//時刻情報
			if(a_league_result_data.ContainsKey("time"))
			{
			}
			
			// リーグ試合終了演出設定
			_league_end_adv_id = null;
			// The id is reset to null first, so a reply without end_adv_id, or with a null value,
			// clears the id left by the previous game.
			if( a_league_result_data.ContainsKey( "end_adv_id" ) && a_league_result_data[ "end_adv_id" ] != null )
			{
				_league_end_adv_id = a_league_result_data[ "end_adv_id" ].ToString();
			}
		}
	}
}
