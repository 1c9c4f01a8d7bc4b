/*
 * Holds one league entry from a server response, filling its fields from a string-keyed dictionary
 * whose values are boxed ints, strings or nested dictionaries. SetLeagueData reads a full league
 * entry and builds its DivisionData list. It then derives the NEW and CLEAR flags from those
 * divisions and passes the current division to StdLeague. SetLeagueEventData refreshes only the id
 * and event fields. Any key that is absent keeps the value set by the constructor.
 */
using UnityEngine;
using System.Collections.Generic;

namespace League
{
	public class LeagueData
	{
		public int _league_id;	// リーグID
		public int _before_id;	// 前回リーグID

		public string _name;	// リーグ名
		public string _image;	// リーグイメージ
		public string _adv_id_prologue;	// リーグプロローグのADV ADVは挑戦権がないと見れない
		public bool _adv_flg_prologue;	// プロローグのADVが見れるかどうか 見れないときはTrue
		public int _event_flg;			// イベントフラグ
		public int _event_id;			// リーグイベントID イベント開催してる間だけ0以上
		public long _event_pt;			// 獲得ポイント イベント開催してる間だけ使います
		public int _event_rank;			// 順位 イベント開催してる間だけ使います
		public string _start_time;		// リーグ開始時間
		public string _end_time;		// リーグ終了時間 暫定
		public string _end_time_str;		// リーグ終了時間 整形済み
		public bool _new_flg;			// NEWが表示できるべきかどうか
		public bool _clear_flg;			// CLEARが表示できるべきかどうか

		public List<DivisionData> _division_list; // ディビジョンリスト

		/// <summary>
		/// Starts with -1 ids and event values, empty strings and an empty division list;
		/// _adv_flg_prologue starts as true, and a response without that key keeps it true.
		/// </summary>
		public LeagueData()
		{
			_league_id = -1;
			_before_id = -1;

			_name = "";
			_image = "";
			_adv_id_prologue = "";
			_adv_flg_prologue = true;
			_event_flg = -1;
			_event_id = -1;			// リーグイベントID
			_event_pt = 0;			// 獲得ポイント
			_event_rank = 0;		// 順位
			_start_time = "";
			_end_time = "";
			_end_time_str = "";
			_new_flg = false;
			_clear_flg = false;

			_division_list = new List<DivisionData>();
		}

		// レスポンスデータLeaguelistをセット
		public void SetLeagueData( int a_leauge_id, Dictionary<string, object> a_league_data )
		{
			foreach(string key in a_league_data.Keys)
			{
				switch(key)
				{
				case  "league_id":	_league_id = (int)a_league_data[ key ];	break;
				case  "before_id":	_before_id = (int)a_league_data[ key ];	break;
				case "name": _name = a_league_data[key].ToString(); break;
				case "image": _image = a_league_data[key].ToString(); break;
				case "adv_id_prologue": _adv_id_prologue = a_league_data[key].ToString(); break;
				// A null value keeps the default. A value of 1 maps to true and any other int maps
				// to false.
				case "adv_flg_prologue": if(a_league_data[key] != null){_adv_flg_prologue = ((int)a_league_data[key])==1?true:false; } break;
				case "event_flg": _event_flg = (int)a_league_data[key]; break;
				case "event_id": if(a_league_data[key] != null){ _event_id = (int)a_league_data[key]; } break;
				// The boxed value is unboxed as int and then widened to long, so the response must
				// carry an int for this key.
				case "event_pt": if(a_league_data[key] != null){ _event_pt = (int)a_league_data[key]; } break;
				case "event_rank": if(a_league_data[key] != null){ _event_rank = (int)a_league_data[key]; } break;
				case "start_time": _start_time = a_league_data[key].ToString(); break;
				case "end_time": _end_time = a_league_data[key].ToString(); break;
				case "end_time_str": _end_time_str = a_league_data[key].ToString(); break;
				// Each division is appended and then addressed by its parsed key, so keys must
				// arrive in order as "0", "1", "2" and so on; for example, key "1" needs exactly
				// one entry appended before it.
				case "division_list":
					Dictionary<string, object> division_list = (Dictionary<string, object>)a_league_data[key];
					foreach(string division_id in division_list.Keys)
					{
						int wk0 = int.Parse( division_id );
						Dictionary<string, object> wk1 = (Dictionary<string, object>)division_list[division_id];
						 _division_list.Add( new DivisionData() );
						_division_list[wk0].SetDivisionData( wk1 );
					}
					break;
				}

				// The flags are recomputed after every key, so they reflect the whole division
				// list once all keys are read. NEW stays true only if no division has played a
				// game, and CLEAR only if every division has at least one championship; an empty
				// list leaves both true.
				bool new_flg = true;	// NEWが表示できるべきかどうか
				bool clear_flg = true;	// CLEARが表示できるべきかどうか
				foreach( DivisionData division_data in _division_list ) {
					if( division_data._total_games >= 1 ) {
						new_flg = false;
					}

					if( division_data._championship_num <= 0 ) {
						clear_flg = false;
					}

					// The division flagged as current is passed to StdLeague under the caller's
					// league id, and this repeats for each key processed.
					if( division_data._now_flg == true )
					{
						StdLeague.SetNowDivisionData( a_leauge_id, division_data );
					}
				}

				_new_flg = new_flg;
				_clear_flg = clear_flg;
			}
		}

		public void SetLeagueEventData( int a_leauge_id, Dictionary<string, object> a_league_data )
		{
			foreach(string key in a_league_data.Keys)
			{
				// Null values are skipped so the fields keep their earlier values; unlike
				// SetLeagueData, keys such as name or division_list are ignored.
				if( a_league_data[key] == null ) { continue; }
				switch( key )
				{
				case "league_id":	_league_id = (int)a_league_data[ key ];		break;
				case "event_flg":	_event_flg = (int)a_league_data[ key ];		break;
				case "event_id":	_event_id = (int)a_league_data[ key ];		break;
				case "event_pt":	_event_pt = (int)a_league_data[ key ];		break;
				case "event_rank":	_event_rank = (int)a_league_data[ key ];	break;
				}
			}
		}		
	}
}
