/*
 * Holds one exhibition-match record, either an opponent candidate or the match being played,
 * filled from a server dictionary whose keys each map to one field. The constructor sets sentinel
 * defaults, then SetExhibitionMatchingData overwrites only the fields whose keys are present with
 * a non-null value. A few keys also write shared state elsewhere: the target user id and boost
 * text go to League.StdLeague, and the act cost goes to StdLeagueExhibition's static selection.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LeagueExhibition {
/// <summary>
/// 親善試合マッチデータクラス
/// </summary>
public class ExhibitionMatchingData
{
	// 対戦相手 UserID 
	public int						_target_id;
	// 対戦相手 ユーザータイプ（自分/他人） 
	public League.StdLeague.TARGET_TYPE	_target_type;
	// 対戦相手の船長キャラID 
	public int						_target_captain_id;
	// 対戦相手の船長キャラポーズ 
	public int						_target_captain_pose;
	// 対戦相手の船長キャラ衣装 
	public int						_target_captain_costume;
	// 対戦相手の名前 
	public string					_target_name;
	// 対戦相手のチーム名 
	public string					_target_team_name;
	// 対戦相手のLv 
	public int						_target_lv;
	// 対戦相手の所属リーグ
	public string					_accession_league;
	// 自分のデッキに入ったキャラデータ
	public List<object>				_myself_deck_chara_list;
	// 現在の試合のadv_id辞書 ※ビギナー用のみ使用 
	public Dictionary<League.StdLeague.ADV_TYPE, string> _adv_id;
	// 親善試合ID
	public int						_exhibition_id;
	// ゲームのタイプ 『MANUAL：マニュアル 、AUTO：オート、SEMIAUTO：セミオート』
	public League.StdLeague.GAME_TYPE	_game_type;
	// ゲームサイド
	public League.StdLeague.GAME_SIDE	_game_side;
	// ゲームの状態
	public League.StdLeague.GAME_STATE	_game_state;
	// ゲーム補正値
	public int						_adjustment_rate;
	// ボーナス適用フラグ
	public Dictionary<string, int>	_boost_chara_flg;
	public int						_boost_team_flg;

	public int						_before_act;							// 試合前のアクト値
	/// <summary>
	/// Becomes true only when the incoming value parses to exactly 1; any other integer leaves it
	/// false.
	/// </summary>
	public bool						_event_flg;
	public int						_event_id;								// 親善試合一覧データ用
	public int						_event_pt;								// 親善試合一覧データ用
	/// <summary>
	/// Kept as the server's text; nothing here parses it into a time.
	/// </summary>
	public string					_matching_time;
	public string					_cancel_time;

	/// <summary>
	/// Ids, level and event values start at -1 and text at empty, so a key missing from the server
	/// data can be told apart from a real value. Collections are allocated here, so they are never
	/// null after construction.
	/// </summary>
	public ExhibitionMatchingData()
	{
		_target_id = -1;
		_target_type = League.StdLeague.TARGET_TYPE.NONE;
		_target_captain_id = -1;
		_target_captain_pose = 0;
		_target_captain_costume = 0;
		_target_name = string.Empty;
		_target_team_name = string.Empty;
		_target_lv = -1;
		_accession_league = string.Empty;
		_myself_deck_chara_list = new List<object>();
		_adv_id = new Dictionary<League.StdLeague.ADV_TYPE, string>();
		_exhibition_id = -1;
		_game_type = League.StdLeague.GAME_TYPE.NONE;
		_game_side = League.StdLeague.GAME_SIDE.NONE;
		_game_state = League.StdLeague.GAME_STATE.NONE;
		_adjustment_rate = 0;
		_boost_chara_flg = new Dictionary<string, int>();
		_boost_team_flg = 0;
		_before_act = 0;
		_event_flg = false;
		_event_id = -1;
		_event_pt = -1;
		_matching_time = string.Empty;
		_cancel_time = string.Empty;
	}

	/// <summary>
	/// Keys absent from the switch are ignored. A null value skips its key before the switch, so
	/// that field keeps its constructor default.
	/// </summary>
	public void SetExhibitionMatchingData( Dictionary<string, object> a_matching_data )
	{
		foreach( string key in a_matching_data.Keys )
		{
			// 値がないものは飛ばす
			if( a_matching_data[key] == null ) continue;

			switch( key )
			{
			case "target_id":
				// int.Parse(ToString()) accepts a boxed int, a long or a numeric string, as long
				// as the text is an integer.
				_target_id = int.Parse( a_matching_data[key].ToString() );
				// Each parsed record pushes its id into League.StdLeague. When a list of
				// candidates is parsed, the last one parsed is the one left there.
				League.StdLeague.SetUserIdTarget( _target_id );
				break;
			case "target_type":
				// A direct (int) cast only unboxes a boxed int. A boxed long or a string here
				// throws InvalidCastException, unlike the int.Parse paths.
				_target_type = (League.StdLeague.TARGET_TYPE)(int)a_matching_data[key];
				break;
			case "target_captain_id":
				_target_captain_id = int.Parse( a_matching_data[key].ToString() );
				break;
			case "target_captain_pose":
				if( a_matching_data[key] != null )
				{
					_target_captain_pose = (int)a_matching_data[key];
				}
				break;
			case "target_captain_costume":
				if( a_matching_data[key] != null )
				{
					_target_captain_costume = (int)a_matching_data[key];
				}
				break;
			case "target_name":
				_target_name = a_matching_data[key].ToString();
				Common.Log( "_target_name" + _target_name );
				break;
			case "target_team_name":
				_target_team_name = a_matching_data[key].ToString();
				break;
			case "target_lv":
				if( a_matching_data[key] != null )
				{
					_target_lv = (int)a_matching_data[key];
				}
				break;
			case "accession_league":
				if( a_matching_data[key] != null )
				{
					_accession_league = a_matching_data[key].ToString();
				}
				break;

			case "event_pt":
				if(a_matching_data [key] != null)
				{
					_event_pt = int.Parse(a_matching_data[key].ToString());
				}
				break;

			case "myself_deck_chara_list":
				if( a_matching_data[key] != null )
				{
					// 自分のデッキに入ったキャラデータ
					// 汎用的な拡張はバラしてつめなおし
					Dictionary<string, object> chara_dic = (Dictionary<string, object>)a_matching_data[key];
					// The nested dictionary's keys are ignored; each value is one character entry
					// and must contain "chara_id". Entries are appended, so calling this twice on
					// one instance adds them again.
					foreach( Dictionary<string, object> e in chara_dic.Values )
					{
						object o = null;

						// ARBEITならBaseData
						if( StdChara.GetCharaType( int.Parse( e["chara_id"].ToString() ) ) == StdChara.CHARA_TYPE.ARBEIT )
						{
							// The chara type decides the class, so the list holds mixed types as
							// object and readers must check the type of each item.
							o = new StdChara.CharaBaseData( e );
						}
						else
						{
							o = new StdChara.CharaDataEx( e, true );
						}
						_myself_deck_chara_list.Add( o );
					}
				}
				break;

			case "adv_id":
				// ビギナー用のみ使用

				// 現在の試合のadv_id文字列
				List<string> adv_id_list = Common.SplitText( a_matching_data[key].ToString(), "|" );

				// ADVのタイプ
				for( int i = 0; i < adv_id_list.Count; ++i )
				{
					// The split pieces are positional: index 0 is start, 1 win, 2 draw, 3 lose.
					// Any later index keeps the NONE key.
					League.StdLeague.ADV_TYPE type = League.StdLeague.ADV_TYPE.NONE;
					switch( i )
					{
						// ゲーム開始時
					case 0:	type = League.StdLeague.ADV_TYPE.GAME_START;	break;
						// 勝ち
					case 1:	type = League.StdLeague.ADV_TYPE.GAME_WIN;		break;
						// 引き分け
					case 2:	type = League.StdLeague.ADV_TYPE.GAME_DRAW;		break;
						// 負け
					case 3:	type = League.StdLeague.ADV_TYPE.GAME_LOSE;		break;
					}

					// adv_id == step_id
					_adv_id.Add( type, adv_id_list[i] );
					Common.Log( "adv_id_list[" + type + "] = " + _adv_id[type] );
				}
				break;

			case "exhibition_id":
				// Same boxed-int rule as target_type applies to this and the next four keys.
				_exhibition_id = (int)a_matching_data[key];
				break;
			case "game_type":
				_game_type = (League.StdLeague.GAME_TYPE)(int)a_matching_data[key];
				break;
			case "game_side":
				_game_side = (League.StdLeague.GAME_SIDE)(int)a_matching_data[key];
				break;
			case "state":
				_game_state = (League.StdLeague.GAME_STATE)(int)a_matching_data[key];
				break;
			case "adjustment_rate":
				_adjustment_rate = (int)a_matching_data[key];
				break;
			case "boost_chara_flg":
				// The incoming value is not read. Two fixed -1 entries are added, so
				// SetBoostCharaFlg receives the text "-1,-1".
				_boost_chara_flg.Add("man_id", -1);
				_boost_chara_flg.Add("boost_flg", -1);
				int userId = _boost_chara_flg["man_id"];
				League.StdLeague.SetBoostCharaFlg( userId + "," + _boost_chara_flg["boost_flg"].ToString() );
				break;

				//試合前のアクト値を扱うParam：before_act
			case "before_act" :
				if( a_matching_data[key] != null)
				{
					_before_act = int.Parse(a_matching_data[key].ToString());
				}
				break;

			case "event_flg" :
				if( a_matching_data[key] != null)
				{
					_event_flg = ( int.Parse(a_matching_data[key].ToString()) == 1 ) ? true : false;
				}
				break;

			case "event_id" :
				if( a_matching_data[key] != null)
				{
					_event_id = int.Parse(a_matching_data[key].ToString());
				}
				break;

			case "matching_time":
				_matching_time = a_matching_data[key].ToString();
				break;
			case "cancel_time":
				_cancel_time = a_matching_data[key].ToString();
				break;

			case "use_act":
				// Writes the shared static act cost directly, overriding any value set when a
				// banner was tapped.
				StdLeagueExhibition._select_exhibition_use_act = int.Parse(a_matching_data[key].ToString());
				break;
			}
		}
	}
}
}
