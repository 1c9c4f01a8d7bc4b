/*
 * Holds one exhibition-match definition from the server list: its name, act cost, point and
 * base-reward values, event data, schedule text and reward lists. StdLeagueExhibition creates one
 * per entry and fills it through SetLeagueExhibitionData, which maps each known key onto a field.
 * Fields whose keys are missing keep the constructor defaults. Reward entries are turned into
 * GameLib.ObjectData lists by GameMgr.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

namespace LeagueExhibition {
/// <summary>
/// 親善試合IDごとのデータ
/// </summary>
public class LeagueExhibitionData
{
	//　リーグID
	public int			_exhibition_id;
	//リーグ名
	public string _exhibition_name;
	// 解説文
	public string _exhibition_comment;
	// サムネイル画像
	public string _exhibition_img;
	// actコスト
	public int _use_act;
	// 必要POW
	public int _use_condition;
	// 勝ち加算Point
	public int _point_win;
	// ドロー加算Point
	public int _point_draw;
	// 負け加算Point
	public int _point_lose;
	// ゲーム補正値
	public int _adjustment_rate;
	// 基礎報酬G
	public int _reward_g_base;
	// 基礎報酬FanMedals
	public int _reward_fan_base;
	// 基礎報酬オーナー経験値
	public int _reward_owner_exp_base;
	// 基礎報酬キャラ経験値
	public int _reward_chara_exp_base;
	// 基礎報酬なつき度
	public int _reward_favor_base;
	// イベントフラグ
	public int _event_flg;
	// イベントID
	public int _event_id;
	// 到達ポイント
	public long _event_pt;
	// 報酬ランク
	public int _event_rank;
	// 開催曜日
	public string _interval_week;
	// 開催日付
	public string _interval_date;
	// 開始時刻
	public string _start_time;
	// 終了時刻
	public string _end_time;
	// 終了時刻のデータ
	public string _end_time_str;
	// 期間限定フラグ
	public int _guerrilla_flg;
	// 報酬リスト
	public Dictionary<string, List<GameLib.ObjectData>> _reward_list;

	/// <summary>
	/// _event_flg and _event_id default to -1 while the other numbers default to 0, so "no event
	/// data received" stays separate from a received 0.
	/// </summary>
	public LeagueExhibitionData()
	{
		_exhibition_id = 0;
		_exhibition_name = string.Empty;
		_exhibition_comment = string.Empty;
		_exhibition_img = string.Empty;
		_use_act = 0;
		_use_condition = 0;
		_point_win = 0;
		_point_draw = 0;
		_point_lose = 0;
		_adjustment_rate = 0;
		_reward_g_base = 0;
		_reward_fan_base = 0;
		_reward_owner_exp_base = 0;
		_reward_chara_exp_base = 0;
		_reward_favor_base = 0;
		_event_flg = -1;
		_event_id = -1;
		_event_pt = 0;
		_event_rank = 0;
		_interval_week = string.Empty;
		_interval_date = string.Empty;
		_start_time = string.Empty;
		_end_time = string.Empty;
		_end_time_str = string.Empty;
		_guerrilla_flg = 0;
		_reward_list = new Dictionary<string, List<GameLib.ObjectData>>();

	}

/// <summary>
/// 親善試合データの解凍
/// </summary>
/// <param name="a_league_exhibition_data">A exhibition data.</param>
	public void SetLeagueExhibitionData( Dictionary<string, object> a_league_exhibition_data)
	{
			// Keys outside the switch are ignored. Keys handled without a null check need a
			// non-null value, because ToString is called on it directly. Numeric ones must also
			// have integer text.
			foreach (string key in a_league_exhibition_data.Keys) {
				switch (key) {

				case "exhibition_id":			_exhibition_id = int.Parse(a_league_exhibition_data[key].ToString ()); 
					break;

				case "name":					_exhibition_name = a_league_exhibition_data [key].ToString ();
					break;

				// Only some keys tolerate null. For them a null value keeps the default empty
				// string or -1/0.
				case "comment":
					if (a_league_exhibition_data [key] != null)
					{						
						_exhibition_comment = a_league_exhibition_data [key].ToString ();
					}

					break;

				case "image":					_exhibition_img = a_league_exhibition_data[key].ToString();
					break;

				case "use_act":					_use_act = int.Parse(a_league_exhibition_data [key].ToString ());
					break;

				case "use_condition":			_use_condition = int.Parse(a_league_exhibition_data [key].ToString ());
					break;

				case "point_win":				_point_win = int.Parse(a_league_exhibition_data [key].ToString ());
					break;

				case "point_draw":				_point_draw = int.Parse(a_league_exhibition_data [key].ToString ());
					break;

				case "point_lose":				_point_lose = int.Parse(a_league_exhibition_data [key].ToString ());
					break;

				case "adjustment_rate":			_adjustment_rate = int.Parse(a_league_exhibition_data [key].ToString ());
					break;

				case "reward_g_base":			_reward_g_base = int.Parse(a_league_exhibition_data [key].ToString ());
					break;

				case "reward_fan_base":
					_reward_fan_base = int.Parse(a_league_exhibition_data [key].ToString ());
					break;

				case "reward_owner_exp_base":
					_reward_owner_exp_base = int.Parse(a_league_exhibition_data [key].ToString ());
					break;

				case "reward_chara_exp_base":	_reward_chara_exp_base = int.Parse(a_league_exhibition_data [key].ToString ());
					break;

				case "reward_favor_base":		_reward_favor_base = int.Parse(a_league_exhibition_data [key].ToString ());
					break;

				case "event_flg":				_event_flg = int.Parse(a_league_exhibition_data [key].ToString ());
					break;

				case "event_id":				

					if (a_league_exhibition_data [key] != null)
					{
						_event_id = int.Parse(a_league_exhibition_data [key].ToString ());
					}

					break;

				case "event_pt":
					if(a_league_exhibition_data[key] != null)
					{
						// The value must be a boxed int for this unboxing cast. It is then widened
						// into the long field, so a boxed long here throws rather than fitting.
						_event_pt = (int)a_league_exhibition_data[key];
					}
					break;

				case "event_rank":
					if( a_league_exhibition_data[key] != null )
					{
						_event_rank = (int)a_league_exhibition_data[key];
					}
					break;

				case "interval_week":	
					if( a_league_exhibition_data[key] != null )
					{
						_interval_week = a_league_exhibition_data [key].ToString ();
					}
					break;

				case "interval_date":	
					if( a_league_exhibition_data[key] != null )
					{
						_interval_date = a_league_exhibition_data [key].ToString ();
					}
					break;

				// Start, end and end-string times are stored as text without parsing or
				// validation.
				case "start_time":				_start_time = a_league_exhibition_data [key].ToString ();
					break;

				case "end_time":				_end_time = a_league_exhibition_data [key].ToString ();
					break;

				case "end_time_str":			_end_time_str = a_league_exhibition_data [key].ToString ();
					break;

				case "guerrilla_flg":
					_guerrilla_flg = int.Parse(a_league_exhibition_data [key].ToString ());
					break;

				case "reward_list":


					// The value must itself be a dictionary. Only the four reward kinds below are
					// stored, and any other sub-key is skipped.
					Dictionary<string, object> data = (Dictionary<string, object>)a_league_exhibition_data [key];
					foreach (string data_key in data.Keys) {
						switch (data_key) {

						case "reward_join":			//＝＞試合に参加すると報酬がもらえる
						case "reward_win":
						case "reward_manual":
						case "reward_semi_auto":
							// A null reward is still added under its key with a null list, so
							// readers find the key but must null-check the list. Dictionary.Add
							// throws if the same key is already present in _reward_list.
							if (data [data_key] != null) {
								Common.Log("reward_list[" + data_key + "] = " + data[data_key]);
								_reward_list.Add (data_key, GameMgr.GetInstance ().ConvertObjectDataList (data [data_key].ToString (), true));
							} else {
								_reward_list.Add (data_key, null );
							}
							break;
						}
					}
					break;
				}
			}
	}

}
}
