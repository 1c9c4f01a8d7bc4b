/*
 * Keeps the exhibition flow's shared state in static fields: the current scene states, the parsed
 * exhibition list, opponent candidates, the chosen opponent, setup and bonus data, and the
 * player's current selections. The DB methods parse server dictionaries into these fields, using
 * LeagueExhibitionData and ExhibitionMatchingData for each entry. Scene code then reads them
 * through the getters. SetLeagueSceneState also keeps GameMgr's exhibition state in step with the
 * scene. GetTimeCheck decides from a count and a time whether an action may still run, and
 * RewardData is a plain reward record.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameLib;

namespace LeagueExhibition {
/// <summary>
/// 親善試合の共通データとシーン状態を管理するクラス
/// </summary>
public class StdLeagueExhibition : MonoBehaviour {

	#region enum
	//シーン全体のステートダグ
	public enum SCENE_STATE
	{
		NONE = -1,
		EXHIBITION_SELECT,//対戦相手選択フェーズに移行
		EXHIBITION_TOP,//親善試合トップ
		TEAM_CONFIRM,//チーム確認フェーズに移行
		GAME_CONFIRM,//試合内容確認フェーズに移行
		GAME_PLAY_MODE,//試合モード移行
		CAPTAIN_SELECT,//船長選択
		CAPTAIN_EFFECT,//船長スキル効果
	};
	//シーンのステートダグ２
	public enum SCENE_STATE2
	{
		NONE = -1,
		EXHIBITION_SELECT_PHASE1,//対戦相手選択フェーズに移行
		EXHIBITION_SELECT_PHASE2,//対戦相手選択フェーズに移行
	};
	#endregion

	#region 変数

	#region シーンの制御変数
	/// <summary>
	/// The same array instance is returned by GetSceneSeList, so a caller changing its elements
	/// changes it for everyone.
	/// </summary>
	static string[] _scene_se_list = { "se_0007", "se_0008" };	// リーグシーン SEリスト

	//シーン制御ステートダグ変数
	static SCENE_STATE _league_scene_state = SCENE_STATE.NONE;
	//シーン制御ステートダグ２変数
	static SCENE_STATE2 _league_scene_state2 = SCENE_STATE2.NONE;
	#endregion

	#region 各シーンで参照される変数
	//トップページ
	static List<LeagueExhibitionData> _league_exhibition_list = null;	// 親善試合リスト
	//対戦相手選択ページ
	static ExhibitionMatchingData _exhibition_matching_data = null;				// 親善試合対戦相手情報
	/// <summary>
	/// Public, so other code may replace it directly besides the DB methods below.
	/// </summary>
	public static ExhibitionMatchingData _exhibition_matching_target_data = null;	// 親善試合対戦相手情報（選択データ）
	static List<ExhibitionMatchingData> _exhibition_list;				// 親善試合対戦相手リスト
	//試合設定ページ
	static League.GameBonusData _game_bonus_data = null;	// ゲームボーナスデータ
	static League.GameSetupUserData _game_setup_user_data = null;								// ゲーム設定情報
	//イベントかイベント以外
	static bool _from_event_banner_flg = false;
	#endregion
	#region 各シーンで選択している変数
	//選択処理フラグ
	public static bool _select_target = false;
	/// <summary>
	/// Set by the banner tap together with the id and act cost below. The act cost can also be
	/// overwritten when matching data with "use_act" is parsed.
	/// </summary>
	public static bool _select_exhibition = false;
	public static int _select_exhibition_id = -1;	//選択したリーグを保持
	public static int _select_exhibition_use_act = -1;	//選択したリーグを保持
	public static int _select_exhibition_match_target = -1;	//対戦相手を保持
	#endregion

	#endregion

	#region public メソッド
	public static SCENE_STATE GetLeagueSceneState()
	{
		return _league_scene_state;
	}
	/// <summary>
	/// For the three pre-match states, a GameMgr state of 0–5 is left alone and any other value is
	/// forced to 7. For example, 6 becomes 7 and 3 stays 3. The four match-related states always
	/// set 0, and NONE leaves GameMgr untouched.
	/// </summary>
	public static void SetLeagueSceneState(SCENE_STATE a_scene_state)
	{
		_league_scene_state = a_scene_state;

		switch ( _league_scene_state )
		{
		case SCENE_STATE.EXHIBITION_SELECT:
		case SCENE_STATE.EXHIBITION_TOP:
		case SCENE_STATE.TEAM_CONFIRM:
			int state = GameMgr.GetInstance().GetExhibitionState();
			switch (state)
			{
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
				break;
			default:
				GameMgr.GetInstance().SetExhibitionState( 7 );
				break;
			}
			break;

		case SCENE_STATE.GAME_CONFIRM:
		case SCENE_STATE.GAME_PLAY_MODE:
		case SCENE_STATE.CAPTAIN_SELECT:
		case SCENE_STATE.CAPTAIN_EFFECT:
			GameMgr.GetInstance().SetExhibitionState( 0 );
			break;
		}
	}

	//シーン制御ステートダグ２変数のゲッター／セッター
	public static SCENE_STATE2 GetLeagueSceneState2()
	{
		return _league_scene_state2;
	}
	public static void SetLeagueSceneState2(SCENE_STATE2 a_scene_state2)
	{
		_league_scene_state2 = a_scene_state2;
	}

	public static string[] GetSceneSeList()
	{
		return _scene_se_list;
	}

	//トップページ
	public static List<LeagueExhibitionData> GetLeagueExhibitionDataList()
	{
		return _league_exhibition_list;
	}
	//対戦相手選択ページ
	public static ExhibitionMatchingData GetExhibitionMatchingData()
	{
		return _exhibition_matching_data;
	}
	public static ExhibitionMatchingData GetExhibitionMatchingTargetData()
	{
		return _exhibition_matching_target_data;
	}
	public static List<ExhibitionMatchingData> GetExhibitionMatchingDataList()
	{
		return _exhibition_list;
	}
	//試合設定ページ
	public static League.GameBonusData GetGameBonusData()
	{
		return _game_bonus_data;
	}
	public static League.GameSetupUserData GetGameSetupUserData()
	{
		return _game_setup_user_data;
	}
	//イベントバナー導線かイベント以外
	public static void SetFromEventBannerFlg( bool a_from_event_banner_flg )
	{
		_from_event_banner_flg = a_from_event_banner_flg;
	}
	public static bool GetFromEventBannerFlg()
	{
		return _from_event_banner_flg;
	}
	#endregion

	#region DB解凍関係コード
	// サーバーからもらったリーグデータの解凍処理
	public static void SetLeagueExhibitionDBData( Dictionary<string, object> a_league_exhibition_data )
	{
		// リーグデータ
		_league_exhibition_list = new List<LeagueExhibitionData>();
		// ルールデータ
		_game_setup_user_data = new League.GameSetupUserData();
		// ボーナスリストデータ
		_game_bonus_data = new League.GameBonusData();

		// The list, setup and bonus data are replaced by fresh objects on every call, even when
		// their keys are absent. A matching_success_flg other than 1 starts loading ownerroom, but
		// the loop still goes on parsing the remaining keys.
		foreach( string key in a_league_exhibition_data.Keys )
		{
			switch( key )
			{
				// ステータスフラグ
			case "matching_success_flg":
				// 0の時、試合は行われていない
				if( int.Parse( a_league_exhibition_data[key].ToString() ) != 1 )
				{
					// オーナールームへ
					SingletonMonoBehaviour2<FadeManager>.instance.LoadLevel( "ownerroom", 0.2f, -0.2f );
				}
				break;
				// カテゴリーdata
			case "exhibition_data":
				Dictionary<string, object> exhibition_data = (Dictionary<string, object>)a_league_exhibition_data[key];

				int count = 0;
				// Each child key is only logged, and its value is parsed into one
				// LeagueExhibitionData. List order follows the dictionary's enumeration.
				foreach( string exhibition_id in exhibition_data.Keys )
				{
					Common.Log( "SetLeagueDBData() league_id = " + exhibition_id );
					Dictionary<string, object> _match_result_data = (Dictionary<string, object>)exhibition_data[exhibition_id];

					LeagueExhibitionData _league_exhibition_data = new LeagueExhibitionData();
					// 親善試合リストデータの解凍
					_league_exhibition_data.SetLeagueExhibitionData( _match_result_data );
					_league_exhibition_list.Add( _league_exhibition_data );
					count++;
				}
				break;

			case "exhibition_game_data":
				// An empty dictionary leaves the previously chosen opponent in place, which may be
				// null.
				Dictionary<string, object> match_target_data = (Dictionary<string, object>)a_league_exhibition_data[key];

				// 中身が入っているとき
				if( match_target_data.Count > 0 )
				{
					// 親善試合リストデータの解凍
					_exhibition_matching_target_data = new ExhibitionMatchingData();
					_exhibition_matching_target_data.SetExhibitionMatchingData( match_target_data );
				}
				break;

				// ゲームセットアップデータ
			case "game_setup_user_data":
				_game_setup_user_data.SetGameSetupUserData( (Dictionary<string, object>)a_league_exhibition_data[key] );
				break;
				// ボーナスリストデータ
			case "game_bonus_list":
				_game_bonus_data.SetGameBonusData( (Dictionary<string, object>)a_league_exhibition_data[key] );
				break;

			case "virtual_currancy_data":
				// The raw value is passed on to GameMgr without being inspected here.
				GameMgr.GetInstance().SetVitrualCurrancyData( a_league_exhibition_data[key] );
				break;
			}
		}
	}

	// 親善試合中の対戦相手選択シーンのための解凍メソッド
	public static void SetLeagueExhibitionMatchingDBData( Dictionary<string, object> a_matching_result_data )
	{
		// Unlike SetLeagueExhibitionDBData, fields are not reset first, so anything whose key is
		// missing or empty keeps its earlier value.
		foreach( string key in a_matching_result_data.Keys )
		{
			switch( key )
			{
				// ステータスフラグ
			case "matching_success_flg":
				// 0の時、試合は行われていない
				if( int.Parse( a_matching_result_data[key].ToString() ) != 1 )
				{
					// オーナールームへ
					SingletonMonoBehaviour2<FadeManager>.instance.LoadLevel( "ownerroom", 0.2f, -0.2f );
				}
				break;

				// 対戦相手候補のリストデータ
			case "matching_list":
				// 対戦相手のリストデータ
				Dictionary<string, object> matching_list = (Dictionary<string, object>)a_matching_result_data[key];

				// An empty list leaves _exhibition_list as it was, which can still be null if no
				// list has been parsed yet.
				if( matching_list.Count > 0 )
				{
					// 対戦相手リスト
					_exhibition_list = new List<ExhibitionMatchingData>();

					// 対戦相手データの解凍
					foreach( string league_id in matching_list.Keys )
					{
						// This field is reassigned for each candidate, so afterwards it refers to
						// the last one added.
						_exhibition_matching_data = new ExhibitionMatchingData();

						// 親善試合リストデータの解凍
						_exhibition_matching_data.SetExhibitionMatchingData( (Dictionary<string, object>)matching_list[league_id] );
						Common.Log( "_target_name[" + league_id + "]" + _exhibition_matching_data._target_name );

						_exhibition_list.Add( _exhibition_matching_data );
					}
				}
				else
				{
					// 中身がなかった時の処理
				}

				break;
				// 対戦するデータ
			case "matching_data":
				// Both this key and exhibition_game_data replace the chosen opponent. If both
				// carry data, the one enumerated later wins.
				Dictionary<string, object> match_target_data = (Dictionary<string, object>)a_matching_result_data[key];
				// 中身が入っているとき
				if( match_target_data.Count > 0 )
				{
					// 親善試合リストデータの解凍
					_exhibition_matching_target_data = new ExhibitionMatchingData();
					_exhibition_matching_target_data.SetExhibitionMatchingData( match_target_data );
				}
				break;

				// 親善試合対戦データ
			case "exhibition_game_data":
				Dictionary<string, object> exhibition_game_data = (Dictionary<string, object>)a_matching_result_data[key];
				// 中身が入っているとき
				if( exhibition_game_data.Count > 0 )
				{
					// 親善試合リストデータの解凍
					_exhibition_matching_target_data = new ExhibitionMatchingData();
					_exhibition_matching_target_data.SetExhibitionMatchingData( exhibition_game_data );
				}
				break;

				// ゲームセットアップデータ
			case "game_setup_user_data":
				// Replaced only when this key arrives; otherwise the earlier setup data stays.
				_game_setup_user_data = new League.GameSetupUserData();
				_game_setup_user_data.SetGameSetupUserData( (Dictionary<string, object>)a_matching_result_data[key] );
				break;

				// スタートの掛け声リストデータ
			case "starting_serif_list":
				GameLib.GameMgr.GetInstance().SetSerifData( a_matching_result_data[key] );
				break;

			case "virtual_currancy_data":
				GameLib.GameMgr.GetInstance().SetVitrualCurrancyData( a_matching_result_data[key] );
				break;
			}
		}
	}

	/// <summary>
	/// ゲーム設定ページに飛ぶときの情報を解凍する
	/// </summary>
	/// <param name="a_game_config_data">A game config data.</param>
	public static void SetGameConfigDBData( Dictionary<string, object> a_game_config_data )
	{
		// Replaced even when the key is absent, leaving a default-constructed setup object.
		_game_setup_user_data = new League.GameSetupUserData();

		foreach( string key in a_game_config_data.Keys )
		{
			switch( key )
			{
			case "game_setup_user_data":
				_game_setup_user_data.SetGameSetupUserData( (Dictionary<string, object>)a_game_config_data[key] );
				break;
			}
		}
	}
	#endregion

	#region 表示、選択、制御メソッド

	/// <summary>
	/// 回数と時間から実行可能かを判定する
	/// </summary>
	/// <returns>The time check.</returns>
	/// <param name="a_now">A now.</param>
	/// <param name="a_max">A max.</param>
	/// <param name="a_time">A time.</param>
	/// <param name="a_interval_sec">A interval sec.</param>
	/// <param name="a_default">A default.</param>
	public static bool GetTimeCheck( int a_now, int a_max, string a_time, int a_interval_sec = 0, string a_default = "")
	{
		// Returns false straight away once the count is used up. Otherwise it adds the interval
		// for each remaining run to the time difference and returns true only when that total is
		// positive. a_default is not read.
		bool ret = true;
		// 回数制限
		if( a_now >= a_max )
		{
			ret = false;
			return ret;
		}
		//次の時間
		TimeSpan diff_t = (a_time == null) ? new TimeSpan(0) : TimeManager.DiffTime(a_time);

		//１度も実行していない場合は残り回数をそのまま使う
		int real_now = (a_time == null) ? a_max - a_now : (a_max - a_now) - 1;
		// Example: max 5, now 2, interval 60, with a null time. real_now is 3, so 180 seconds are
		// added and the result is true. With a non-null time, real_now is 2 and 120 is added. A
		// DiffTime of -150 s would then make -30, so the result is false.
		int add_sec =  real_now * a_interval_sec;
		if (add_sec > 0){
			diff_t = diff_t.Add(new TimeSpan(0,0,add_sec));
		}

		// With a null time and the default interval of 0, the total is 0, so the result is false
		// even when runs remain.
		int diff_sec = Mathf.FloorToInt((float)diff_t.TotalSeconds);
		if (diff_sec > 0) {
			ret = true;
		} else {
			ret = false;
		}

		return ret;
	}
	#endregion

	#region RewardDataリスト用クラス

	/// <summary>
	/// A plain reward record. The -1 defaults in the parameterless constructor mean "not set".
	/// </summary>
	public class RewardData
	{
		public int _type;
		public long _id;
		public long _num;
		public long _probability;

		public Dictionary<string, object> _extra;

		public RewardData()
		{
			_type = -1;
			_id = -1;
			_num = -1;
			_probability = -1;

			_extra = new Dictionary<string, object>();
		}

		public RewardData( int a_type, long a_id, long a_num, long a_probability )
		{
			_type = a_type;
			_id = a_id;
			_num = a_num;
			_probability = a_probability;

			_extra = new Dictionary<string, object>();
		}

		public RewardData( int a_type, long a_id, long a_num, long a_probability,
			Dictionary<string, object> a_extra )
		{
			_type = a_type;
			_id = a_id;
			_num = a_num;
			_probability = a_probability;

			// Stores the caller's dictionary reference, so later changes made through either side
			// are shared.
			_extra = a_extra;
		}
	}
	#endregion

}
}
