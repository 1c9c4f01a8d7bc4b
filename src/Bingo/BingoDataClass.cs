/*
 * Builds the bingo screen's data model from a server response and local master files.
 * OpenResponseData takes one of two paths. If the response carries the older full layout, it is
 * parsed directly. Otherwise the master tables are loaded from local files, cross-linked by id,
 * filtered to periods that are open now, and merged with the user's per-period progress. The
 * result is a tree of periods, bingos, lines and units, each holding a RewardData that decodes its
 * reward string. A flat list of every bingo, with a start offset stored per period, lets callers
 * address a bingo by one index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

using GameLib;
using Bingo;

namespace Bingo
{	/// <summary>
	/// ビンゴデータ
	/// </summary>
	public class BingoUnitTypeDataM
	{
		public int			_unit_type_id;
		public string		_message;
		public string		_detail_message;

		/// <summary>
		/// SetData_fromMetaObj
		/// </summary>
		public void SetData_fromMetaObj( IDictionary<string, object> meta_obj )
		{
			Common.SetMemberValue_fromMetaObj( this, meta_obj );
		}

		/// <summary>
		/// LoadGetBingoUnitTypeDataMList_fromFile
		/// </summary>
		public static List<BingoUnitTypeDataM> LoadGetBingoUnitTypeDataMList_fromFile()
		{
			// Returns an empty list when the file is missing or fails to load. When an exception
			// is thrown, the rows already added stay in the returned list.
			List<BingoUnitTypeDataM> ret_list = new List<BingoUnitTypeDataM>();
			int ret_err = 0;

			try
			{
				///////////////////////////////////////
				//// 実データ取得

				// ファイルパス
				string file_path = Common.GetLocalInstallFilePath( "db/bingo_unit_type_data_m.dat" );
				if ( !File.Exists( file_path ) )
				{
					return ret_list;
				}

				// ret_err is set by the loader. Any non-zero value is treated as a failed read,
				// and the method returns an empty list rather than partial data.
				Dictionary<string, object> l_ary = ObretiaFile.LoadLocalDBFile_toDicionary( file_path, "YOUR_DATA_FILE_CRYPTO_KEY", out ret_err );

				if ( ret_err != 0 )
				{
					return ret_list;
				}

				// Each top-level value is one record. The keys themselves are not used. A value
				// that is not a dictionary reaches SetData_fromMetaObj as null, because of the
				// "as" cast.
				foreach ( KeyValuePair<string, object> pair in l_ary )
				{
					IDictionary<string, object> obj = pair.Value as IDictionary<string, object>;

					BingoUnitTypeDataM add_obj = new BingoUnitTypeDataM();
					add_obj.SetData_fromMetaObj( obj );

					ret_list.Add( add_obj );
				}
			}
			catch ( Exception e )
			{
				// The file name is logged before the exception type and stack are reported, so the
				// report can be tied to this table.
				CrashReport.AddTyousaMsg( "bingo_unit_type_data_m.dat" );
				CrashReport.ReportLocalLogicalError( e.GetType().ToString(), e.StackTrace );
			}

			return ret_list;
		}
	}

	/// <summary>
	/// ビンゴ開始レスポンスデータ
	/// </summary>
	public class OpenResponseData
	{
		/// <summary>
		/// Only InitOld fills this list. For responses in the newer format it stays empty, so
		/// LoadSe and UnloadSe do nothing.
		/// </summary>
		public List<string>		_load_se_ary = new List<string>();							// シーン毎に必要なseを読み込む
		public string			_user_create_time = string.Empty;
		/// <summary>
		/// Keyed by _period_id. Dictionary.Add throws if two periods share an id.
		/// </summary>
		public Dictionary<int, BingoPeriodData>	_bingo_period_data_dic = new Dictionary<int, BingoPeriodData>();	// 開催期間ごとの情報
		/// <summary>
		/// Concatenation of every period's _bingo_data_list, in the order periods were added. A
		/// period's _bingo_data_index is its first position here.
		/// </summary>
		public List<BingoData>	_bingo_data_list = new List<BingoData>();						// 参照用

		/// <summary>
		/// ビンゴレスポンス
		/// </summary>
		public OpenResponseData( Dictionary<string, object> data )
		{
			// The presence of this key alone selects the older parser. None of the master files
			// are read on that path.
			if ( data.ContainsKey( "bingo_response_data_ary" ) )
			{
				//// アプリ更新したけど旧型式のデータの場合
				InitOld( data );
				return;
			}
			// ユーザービンゴデータしか取得できない

			_user_create_time = data["user_create_time"].ToString();

			//// マスタデータ読み込み
			List<BingoPeriodDataM>	_bingo_period_data_m_list = BingoPeriodDataM.LoadGetBingoPeriodDataMList_fromFile();
			// Each constructor call loads the master tables again, so the links made below are
			// built on these loaded objects.
			List<BingoDataM>		_bingo_data_m_list = BingoDataM.LoadGetBingoDataMList_fromFile();
			List<BingoLineDataM>	_bingo_line_data_m_list = BingoLineDataM.LoadGetBingoLineDataMList_fromFile();
			List<BingoUnitDataM>	_bingo_unit_data_m_list = BingoUnitDataM.LoadGetBingoUnitDataMList_fromFile();
			List<BingoUnitTypeDataM>	_bingo_unit_type_data_m_list = BingoUnitTypeDataM.LoadGetBingoUnitTypeDataMList_fromFile();

			//// 関連づけ

			// unit_data_m と unit_type_data_m を関連づける
			foreach ( BingoUnitDataM unit_data_m in _bingo_unit_data_m_list )
			{
				// Every type row is scanned without breaking out of the loop. If several rows
				// share a _unit_type_id, the last one wins.
				foreach ( BingoUnitTypeDataM unit_type_data_m in _bingo_unit_type_data_m_list )
				{
					if ( unit_data_m._unit_type_id != unit_type_data_m._unit_type_id )
					{
						continue;
					}
					unit_data_m._bingo_unit_type_data_m = unit_type_data_m;
				}
			}

			// bingo_data_m に line_data_m、unit_data_m を関連づける
			foreach ( BingoDataM bingo_data_m in _bingo_data_m_list )
			{
				foreach ( BingoLineDataM line_data_m in _bingo_line_data_m_list )
				{
					if ( bingo_data_m._period_id != line_data_m._period_id
						|| bingo_data_m._bingo_id != line_data_m._bingo_id )
					{
						continue;
					}
					// A bingo is matched on both _period_id and _bingo_id. Line ids must be unique
					// within that pair, or Dictionary.Add throws and the whole constructor fails.
					bingo_data_m._bingo_line_data_m_dic.Add( line_data_m._line_id, line_data_m );
				}
				foreach ( BingoUnitDataM unit_data_m in _bingo_unit_data_m_list )
				{
					if ( bingo_data_m._period_id != unit_data_m._period_id
						|| bingo_data_m._bingo_id != unit_data_m._bingo_id )
					{
						continue;
					}
					// Same rule as for lines: _unit_id must be unique per period and bingo.
					bingo_data_m._bingo_unit_data_m_dic.Add( unit_data_m._unit_id, unit_data_m );
				}
			}
				

			////////////////////
			//// パラメータ設定
			Dictionary<string, object> _user_bingo_data_dic = (Dictionary<string, object>)data["user_bingo_data_dic"];
			// Only periods whose window contains the current time produce a BingoPeriodData. The
			// rest are skipped before any bingo is attached to them.
			foreach ( BingoPeriodDataM bingo_period_data_m in _bingo_period_data_m_list )
			{
				// 期間内かチェック
				DateTime dt_st = TimeManager.String2DateTime2( bingo_period_data_m._start_date );
				DateTime dt_ed = TimeManager.String2DateTime2( bingo_period_data_m._end_date );
				DateTime dt_now = TimeManager.GetNowDateTime();

				// 初心者向け週間の場合は、特殊計算
				if ( bingo_period_data_m._beginner_flg == 1 )
				{
					// Beginner periods must first fall inside the master start and end. The
					// personal deadline computed next is checked again below.
					if ( !IsInPeriod( dt_st, dt_ed, dt_now ) )
					{
						continue;
					}

					// 終了時間を毎回更新する
					// 初心者向け週間の場合は、初期登録始めた日 + 7日間が有効
					// 終了日は、変更には使用しないのでそのままで良い → 任務画面で使用している
					string minits = bingo_period_data_m._end_date.Substring( 8 );
					// The day part comes from the user's creation time plus _beginner_date days.
					// The time of day is taken from the master end string (characters from index 8
					// on). For example, a master end ending in 235959 with _beginner_date 7 gives
					// creation day + 7 at 23:59:59. The in-period check below, however, uses
					// dt_ed, which keeps the creation time of day.
					dt_ed = TimeManager.String2DateTime2( _user_create_time ).AddDays( bingo_period_data_m._beginner_date );
					bingo_period_data_m._end_date = TimeManager.DateTime2String( dt_ed, "yyyyMMddHHmmss" );
					bingo_period_data_m._end_date = bingo_period_data_m._end_date.Substring( 0, 8 ) + minits;

				}

				// For beginner periods, dt_ed is now the personal deadline, so a user past
				// creation + _beginner_date days is excluded even while the master window is open.
				if ( !IsInPeriod( dt_st, dt_ed, dt_now ) )
				{
					continue;
				}

				// bingo_data毎に見て、該当する場合は追加する
				foreach ( BingoDataM bingo_data_m in _bingo_data_m_list )
				{
					if ( bingo_period_data_m._period_id != bingo_data_m._period_id )
					{
						continue;
					}
					// Master bingos are attached only to active periods. This dictionary is what
					// the BingoPeriodData constructor iterates to build its bingos.
					bingo_period_data_m._bingo_data_m_dic.Add( bingo_data_m._bingo_id, bingo_data_m );
				}

				Dictionary<string, object> _period_bingo_data = null;
				// User progress is keyed by the period id as a string. If there is no entry, null
				// is passed, which yields bingos with no progress.
				if ( _user_bingo_data_dic.ContainsKey( bingo_period_data_m._period_id.ToString() ) )
				{
					// あれば
					_period_bingo_data = (Dictionary<string, object>)_user_bingo_data_dic[ bingo_period_data_m._period_id.ToString() ];
				}
				BingoPeriodData _bingo_period_data = new BingoPeriodData( bingo_period_data_m, _period_bingo_data );
				_bingo_period_data_dic.Add( _bingo_period_data._period_id, _bingo_period_data );

				// Must be read before this period's bingos are appended. Example: periods with 3
				// and then 2 bingos get indexes 0 and 3, and the flat list ends with 5 entries.
				_bingo_period_data._bingo_data_index = _bingo_data_list.Count;

				foreach ( BingoData bingo_data in _bingo_period_data._bingo_data_list )
				{
					_bingo_data_list.Add( bingo_data );
				}
			}
		}

		/// <summary>
		/// ビンゴレスポンス
		/// </summary>
		public void InitOld( Dictionary<string, object> data )
		{
			// Sound names are the values of a dictionary. Its keys are ignored.
			if ( data.ContainsKey( "load_se_ary" ) )
			{
				foreach ( KeyValuePair<string, object> pair in (Dictionary<string, object>)data["load_se_ary"] )
				{
					_load_se_ary.Add( pair.Value.ToString() );
				}
			}

			Dictionary<string, object> bingo_response_data_ary = (Dictionary<string, object>)data["bingo_response_data_ary"];
			foreach ( KeyValuePair<string, object> pair in bingo_response_data_ary )
			{
				// Each value is one period in the older full layout, parsed recursively by the
				// dictionary constructors.
				BingoPeriodData bingo_period_data = new BingoPeriodData( (Dictionary<string, object>)pair.Value );
				_bingo_period_data_dic.Add( bingo_period_data._period_id, bingo_period_data );

				bingo_period_data._bingo_data_index = _bingo_data_list.Count;

				foreach ( BingoData bingo_data in bingo_period_data._bingo_data_list )
				{
					_bingo_data_list.Add( bingo_data );
				}
			}
		}

		/// <summary>
		/// 期間内判定
		/// </summary>
		public bool IsInPeriod( System.DateTime start_date, System.DateTime end_date, System.DateTime time )
		{
			// Both bounds are inclusive. A time exactly equal to start_date or end_date counts as
			// inside.
			if ( start_date.CompareTo( time ) > 0 ) return false;
			if ( end_date.CompareTo( time ) < 0 ) return false;
			return true;
		}

		/// <summary>
		/// GetRewardObjDataList
		/// </summary>
		public List<GameLib.ObjectData> GetRewardObjDataList( int bingo_index )
		{
			List<GameLib.ObjectData>	obj_data_list = new List<GameLib.ObjectData>();
			// Only indexes at or past the end are turned into null.
			if ( bingo_index >= _bingo_data_list.Count )
			{
				return null;
			}

			// The result is ordered as the complete reward, then each line reward, then each unit
			// reward. An entry is null where that reward string was empty.
			obj_data_list.Add( _bingo_data_list[bingo_index]._reward_data_cls._obj_data );
			foreach ( BingoLineData bingo_line_data in _bingo_data_list[bingo_index]._line_data_list )
			{
				obj_data_list.Add( bingo_line_data._reward_data_cls._obj_data );
			}
			foreach ( BingoUnitData bingo_unit_data in _bingo_data_list[bingo_index]._unit_data_list )
			{
				obj_data_list.Add( bingo_unit_data._reward_data_cls._obj_data );
			}
			return obj_data_list;
		}

		/// <summary>
		/// LoadSe
		/// </summary>
		public void LoadSe()
		{
			foreach ( string se in _load_se_ary )
			{
				// Empty names are skipped, so the server can send blank slots.
				if ( se == string.Empty )
				{
					continue;
				}
				AudioManager.LoadSe( se );
			}
		}

		/// <summary>
		/// UnloadSe
		/// </summary>
		public void UnloadSe()
		{
			foreach ( string se in _load_se_ary )
			{
				if ( se == string.Empty )
				{
					continue;
				}
				AudioManager.UnloadSe( se );
			}
		}
	}

	/// <summary>
	/// PeriodData
	/// </summary>
	public class BingoPeriodData
	{
		public int		_period_id;			// 期間ID_ビンゴマスター
		public string	_name;				// 表示名_ビンゴマスター
		public string	_icon_img_path;		// ビンゴアイコン画像のパス
		public string	_icon_select_img_path;	// ビンゴアイコン押下時画像のパス
		public string	_end_date;			// 終了時間

		/// <summary>
		/// Offset of this period's first bingo in OpenResponseData._bingo_data_list, set after
		/// construction.
		/// </summary>
		public int		_bingo_data_index;
		public List<BingoData>	_bingo_data_list = new List<BingoData>();

		/// <summary>
		/// PeriodData
		/// </summary>
		public BingoPeriodData( Dictionary<string, object> data )
		{
			// The two named members are filled by this class and its owner, not from data: the
			// list by the loop below, the index by OpenResponseData.
			Common.SetMemberValue_fromMetaObj( this, data, new string[]{
				"_bingo_data_index", "_bingo_data_list"}
			);
			foreach ( KeyValuePair<string, object> pair in (Dictionary<string, object>)data["bingo_data_ary"] )
			{
				BingoData bingo_data = new BingoData( (Dictionary<string, object>)pair.Value, this );
				_bingo_data_list.Add( bingo_data );
			}
		}
		/// <summary>
		/// PeriodData
		/// </summary>
		public BingoPeriodData( BingoPeriodDataM data_m, Dictionary<string, object> user_data )
		{
			_period_id = data_m._period_id;
			_name = data_m._name;
			_icon_img_path = data_m._icon_img_path;
			_icon_select_img_path = data_m._icon_select_img_path;
			_end_date = data_m._end_date;
			// 高速化のため、ここでやる
			if ( data_m._reset_period_type == 1 )
			{
				// 週間だったら、翌週の開始時刻(3時)の直前まで
				System.DateTime end_dt = GetWeeklyEndTime( TimeManager.GetNowDateTime() ).AddDays(7);
				// 1秒引く
				end_dt = end_dt.AddSeconds( -1 );

				// Example: if now is 10 days after the anchor, GetWeeklyEndTime returns anchor + 7
				// days. Adding 7 days and subtracting one second gives the last second before
				// anchor + 14 days, the end of the current week.
				_end_date = TimeManager.DateTime2String( end_dt, "yyyy-MM-dd HH:mm:ss" );
			}
			else
			{
				// For non-weekly periods, the master end string is passed through
				// TimeManager.Long2String instead.
				_end_date = TimeManager.Long2String( _end_date );
			}


			foreach ( KeyValuePair<int, BingoDataM> pair in data_m._bingo_data_m_dic )
			{
				Dictionary<string, object> _bingo_data = null;
				// Entries are looked up by bingo id as a string. user_data is null when the user
				// has no record for this period.
				if ( user_data != null && user_data.ContainsKey( pair.Value._bingo_id.ToString() ) )
					_bingo_data = (Dictionary<string, object>)user_data[ pair.Value._bingo_id.ToString() ];
				BingoData bingo_data = new BingoData( pair.Value, this, _bingo_data );
				_bingo_data_list.Add( bingo_data );
			}
		}

		// 週間ビンゴ時間取得
		private System.DateTime GetWeeklyEndTime( System.DateTime date )
		{
			// Fixed reference instant at 03:00. Weeks are counted in whole 604800-second blocks (7
			// × 24 × 3600) from here.
			System.DateTime sdt = new System.DateTime( 2015, 11, 16, 3, 0, 0 );
			int start_unixtime = (int)TimeManager.convDateTimeToUnixTime ( sdt );
			int unixtime       = (int)TimeManager.convDateTimeToUnixTime ( date );
			
			int diff           = unixtime - start_unixtime;
			// Integer division drops the partial week. Example: diff 864000 s (10 days) gives 1,
			// so the result is anchor + 604800 s, the start of the week containing date.
			int amari          = diff / 604800;
			
			int end_unixtime   = start_unixtime + amari * 604800;
			
			return TimeManager.convUnixTimeToDateTime( end_unixtime );
		}
	}

	/// <summary>
	/// ビンゴデータ
	/// </summary>
	public class BingoData
	{
		public int		_period_id;			// 期間ID_ビンゴマスター
		public int		_bingo_id;			// ビンゴID_ビンゴマスター

		/// <summary>
		/// Only the user-data constructor derives this from unit states. The dictionary constructor
		/// takes it from data.
		/// </summary>
		public int		_clear_state;			// 達成状態:0=未達成,1=新規,2=閲覧済
		public string	_reward_data;
		public RewardData	_reward_data_cls;

		public List<BingoLinePosData>	_line_pos_data_list = new List<BingoLinePosData>();
		public List<BingoLineData>	_line_data_list = new List<BingoLineData>();
		public List<BingoUnitData>	_unit_data_list = new List<BingoUnitData>();

		/// <summary>
		/// Back-reference to the owning period, assigned last in both constructors.
		/// </summary>
		public BingoPeriodData		_parent_period_data;

		/// <summary>
		/// BingoData
		/// </summary>
		public BingoData( Dictionary<string, object> data, BingoPeriodData parent_period_data )
		{
			// The named members are built from their own keys and references, not copied from
			// data.
			Common.SetMemberValue_fromMetaObj( this, data, new string[]{
				"_line_pos_data_list",
				"_line_data_list",
				"_unit_data_list",
				"_reward_data_cls",
				"_parent_period_data"
			} );

			foreach ( KeyValuePair<string, object> pair in (Dictionary<string, object>)data["line_pos_data_ary"] )
			{
				BingoLinePosData bingo_line_pos_data = new BingoLinePosData( (Dictionary<string, object>)pair.Value );
				_line_pos_data_list.Add( bingo_line_pos_data );
			}
			foreach ( KeyValuePair<string, object> pair in (Dictionary<string, object>)data["line_data_ary"] )
			{
				BingoLineData bingo_line_data = new BingoLineData( (Dictionary<string, object>)pair.Value );
				_line_data_list.Add( bingo_line_data );
			}
			foreach ( KeyValuePair<string, object> pair in (Dictionary<string, object>)data["unit_data_ary"] )
			{
				BingoUnitData bingo_unit_data = new BingoUnitData( (Dictionary<string, object>)pair.Value );
				_unit_data_list.Add( bingo_unit_data );
			}

			// Created after the member copy so that _reward_data and _clear_state hold the
			// response values.
			_reward_data_cls = new RewardData( _reward_data, _clear_state, "コンプリート報酬" );
			_parent_period_data = parent_period_data;
		}
		/// <summary>
		/// BingoData
		/// </summary>
		public BingoData( BingoDataM data_m, BingoPeriodData parent_period_data, Dictionary<string, object> user_bingo_data )
		{
			_period_id			= data_m._period_id;
			_bingo_id			= data_m._bingo_id;
			_reward_data		= data_m._reward_data;

			// With no user record, the line and unit lists stay empty even when the master defines
			// lines and units, and _clear_state stays 0.
			if ( user_bingo_data != null )
			{
				Dictionary<string, object> line_pos_data_ary = null;
				if ( user_bingo_data.ContainsKey("line_pos_data_ary") )
				{
					line_pos_data_ary = (Dictionary<string, object>)user_bingo_data["line_pos_data_ary"];
					foreach ( KeyValuePair<string, object> pair in line_pos_data_ary )
					{
						BingoLinePosData bingo_line_pos_data = new BingoLinePosData( (Dictionary<string, object>)pair.Value );
						_line_pos_data_list.Add( bingo_line_pos_data );
					}
				}
				Dictionary<string, object> line_data_ary = null;
				if ( user_bingo_data.ContainsKey("line_data_ary") )
				{
					line_data_ary = (Dictionary<string, object>)user_bingo_data["line_data_ary"];
					// Lines are built from the master only when the user data has this key. A
					// master line with no user entry gets clear state 0.
					foreach( KeyValuePair<int, BingoLineDataM> pair in data_m._bingo_line_data_m_dic )
					{
						Dictionary<string, object> _bingo_line_data = null;
						if ( line_data_ary.ContainsKey( pair.Value._line_id.ToString() ) )
						{
							_bingo_line_data = (Dictionary<string, object>)line_data_ary[ pair.Value._line_id.ToString() ];
						}

						BingoLineData bingo_line_data = new BingoLineData( pair.Value, _bingo_line_data );
						_line_data_list.Add( bingo_line_data );
					}
				}

				// Counts units with any non-zero state. Example: nine units at state 2 give a sum
				// of 9 and _clear_state 2. If one of them is 1, the result is 1. Eight cleared
				// units leave _clear_state at 0.
				int clear_state_sum = 0;
				bool is_new = false;
				Dictionary<string, object> unit_data_ary = null;
				if ( user_bingo_data.ContainsKey("unit_data_ary") )
				{
					unit_data_ary = (Dictionary<string, object>)user_bingo_data["unit_data_ary"];
					foreach( KeyValuePair<int, BingoUnitDataM> pair in data_m._bingo_unit_data_m_dic )
					{

						Dictionary<string, object> _bingo_unit_data = null;
						if ( unit_data_ary.ContainsKey( pair.Value._unit_id.ToString() ) )
						{
							_bingo_unit_data = (Dictionary<string, object>)unit_data_ary[ pair.Value._unit_id.ToString() ];
						}

						BingoUnitData bingo_unit_data = new BingoUnitData( pair.Value, _bingo_unit_data );
						_unit_data_list.Add( bingo_unit_data );

						// 集計 1=NEW,2=clear,3=new+clear
						if ( bingo_unit_data._clear_state > 0 )
						{
							clear_state_sum++;
							// Only state 1 marks the bingo as new. A unit at state 3 counts toward
							// the sum but not as new.
							if ( bingo_unit_data._clear_state == 1 ) is_new = true;
						}
					}
				}

				// UNITのうち9個が0より大きかったらビンゴコンプリート
				if ( clear_state_sum >= 9 )
				{
					// コンプリート
					_clear_state = 1;
					if ( !is_new )
					{
						// NEWでなかったら、閲覧済
						_clear_state = 2;
					}
				}
			}

			// Built after the tally so the complete reward carries the derived state.
			_reward_data_cls = new RewardData( _reward_data, _clear_state, "コンプリート報酬" );
			_parent_period_data = parent_period_data;

		}

		/// <summary>
		/// IsNew
		/// </summary>
		public bool IsNew()
		{
			return _reward_data_cls.IsNew();
		}
			
		/// <summary>
		/// IsClear
		/// </summary>
		public bool IsClear()
		{
			return _reward_data_cls.IsClear();
		}

		/// <summary>
		/// GetRewardObjDataList
		/// </summary>
		public List<GameLib.ObjectData> GetRewardObjDataList()
		{
			List<GameLib.ObjectData>	obj_data_list = new List<GameLib.ObjectData>();
			obj_data_list.Add( _reward_data_cls._obj_data );
			foreach ( BingoLineData bingo_line_data in _line_data_list )
			{
				obj_data_list.Add( bingo_line_data._reward_data_cls._obj_data );
			}
			foreach ( BingoUnitData bingo_unit_data in _unit_data_list )
			{
				obj_data_list.Add( bingo_unit_data._reward_data_cls._obj_data );
			}
			return obj_data_list;
		}

		/// <summary>
		/// GetUnitData
		/// </summary>
		public List<BingoUnitData> GetUnitData( List<int> unit_id_list )
		{
			// A null id list yields an empty result. Results follow _unit_data_list order, not the
			// order of unit_id_list.
			List<BingoUnitData>	unit_data_list_ret = new List<BingoUnitData>();
			foreach ( BingoUnitData bingo_unit_data in _unit_data_list )
			{
				if ( unit_id_list != null && unit_id_list.Contains( bingo_unit_data._unit_id ) )
				{
					unit_data_list_ret.Add( bingo_unit_data );
				}
			}
			return unit_data_list_ret;
		}

		/// <summary>
		/// IsNew_Line
		/// </summary>
		public bool IsNewClearLine()
		{
			// True as soon as any line's reward is in state 1.
			foreach ( BingoLineData bingo_line_data in _line_data_list )
			{
				if ( bingo_line_data.IsNew() )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// IsNew_Unit
		/// </summary>
		public bool IsNewClearUnit()
		{
			// True as soon as any unit's reward is in state 1.
			foreach ( BingoUnitData bingo_unit_data in _unit_data_list )
			{
				if ( bingo_unit_data.IsNew() )
				{
					return true;
				}
			}
			return false;
		}
	}
	

	/// <summary>
	/// ビンゴラインデータ
	/// </summary>
	public class BingoLinePosData
	{
		public int		_line_pos_id;
		public int		_clear_state;
		/// <summary>
		/// Filled only from unit_id_ary by the constructor below.
		/// </summary>
		public List<int>		_unit_id_list = new List<int>();	// データなしだったら、空配列となっている

		/// <summary>
		/// ビンゴラインデータ
		/// </summary>
		public BingoLinePosData( Dictionary<string, object> data )
		{
			// With null data, the object keeps its defaults: _line_pos_id 0, _clear_state 0 and an
			// empty id list.
			if ( data == null )
			{	// サーバーデータが１つもないときに入ってきます
				return;
			}
			Common.SetMemberValue_fromMetaObj( this, data, new string[]{
				"_unit_id_ary",
			} );
			foreach ( KeyValuePair<string, object> pair in (Dictionary<string, object>)data["unit_id_ary"] )
			{
				// The unboxing cast requires each value to be a boxed int. Another numeric type
				// would throw here.
				_unit_id_list.Add( (int)pair.Value );
			}
		}

		/// <summary>
		/// IsNew
		/// </summary>
		public bool IsNew()
		{
			// Only state 1 counts as new. Any state of 1 or more counts as cleared.
			return _clear_state == 1;
		}
		/// <summary>
		/// IsClear
		/// </summary>
		public bool IsClear()
		{
			return _clear_state >= 1;
		}
	}
	
	/// <summary>
	/// ビンゴラインデータ
	/// </summary>
	public class BingoLineData
	{
		public int		_line_id;
		public string	_reward_data;
		public int		_clear_state;
		public RewardData	_reward_data_cls;

		/// <summary>
		/// ビンゴラインデータ
		/// </summary>
		public BingoLineData( Dictionary<string, object> data )
		{
			Common.SetMemberValue_fromMetaObj( this, data, new string[]{
				"_reward_data_cls",
			} );

			string reward_mes	= _line_id.ToString() + "ライン達成";
			_reward_data_cls = new RewardData( _reward_data, _clear_state, reward_mes );
		}

		/// <summary>
		/// BingoLineData
		/// </summary>
		public BingoLineData( BingoLineDataM data_m, Dictionary<string, object> user_data )
		{
			_line_id	= data_m._line_id;
			_reward_data	= data_m._reward_data;

			string reward_mes	= _line_id.ToString() + "ライン達成";

			if ( user_data != null )
			{
				// The cast requires a boxed int under "clear_state" whenever user_data is present.
				_clear_state = (int)user_data["clear_state"];
			}
			else
			{
				_clear_state = 0;
			}

			_reward_data_cls = new RewardData( _reward_data, _clear_state, reward_mes );
		}

		/// <summary>
		/// IsNew
		/// </summary>
		public bool IsNew()
		{
			return _reward_data_cls.IsNew();
		}
		/// <summary>
		/// IsClear
		/// </summary>
		public bool IsClear()
		{
			return _reward_data_cls.IsClear();
		}
	}

	/// <summary>
	/// ビンゴユニットデータ
	/// </summary>
	public class BingoUnitData
	{
		public int		_unit_id;
		public string	_reward_data;
		public int		_clear_state;		// 達成状態:0=未達成,1=new,2=clear,3=new+clear
		public int		_unit_value;		// 獲得カウント、ユーザーが累積して報酬をもらうときはこの数値を使う
		public int		_clear_value;		// 報酬獲得条件の達成数
		public string	_message;			// 依頼文
		public string	_detail_message;	// 依頼文詳細
		public RewardData	_reward_data_cls;

		/// <summary>
		/// ビンゴユニットデータ
		/// </summary>
		public BingoUnitData( Dictionary<string, object> data )
		{
			// _reward_data_cls is excluded from the member copy and built from the copied fields.
			Common.SetMemberValue_fromMetaObj( this, data, new string[]{
				"_reward_data_cls",
			} );
			_reward_data_cls = new RewardData( _reward_data, _clear_state, _message );
		}

		/// <summary>
		/// BingoUnitData
		/// </summary>
		public BingoUnitData( BingoUnitDataM data_m, Dictionary<string, object> user_data )
		{
			_unit_id	= data_m._unit_id;
			_reward_data	= data_m._reward_data;

			if ( user_data != null )
			{
				// Both keys must be present as boxed ints whenever user_data is non-null.
				_clear_state = (int)user_data["clear_state"];
				_unit_value = (int)user_data["unit_value"];
			}
			else
			{
				_clear_state = 0;
				_unit_value = 0;
			}
			// Must be set before the two Replace calls, which put it in place of every "○".
			// Example: "○回" with _clear_value 5 becomes "5回". Those calls also need the unit-type
			// link made in OpenResponseData.
			_clear_value = data_m._clear_value;

			// テキストに値を入れ込み
			_message		= data_m._bingo_unit_type_data_m._message.Replace( "○", _clear_value.ToString() );
			_detail_message	= data_m._bingo_unit_type_data_m._detail_message.Replace( "○", _clear_value.ToString() );

			_reward_data_cls = new RewardData( _reward_data, _clear_state, _message );

		}
		/// <summary>
		/// IsNew
		/// </summary>
		public bool IsNew()
		{
			return _reward_data_cls.IsNew();
		}
		/// <summary>
		/// IsClear
		/// </summary>
		public bool IsClear()
		{
			return _reward_data_cls.IsClear();
		}
	}

	/// <summary>
	/// 報酬データ
	/// </summary>
	public class RewardData
	{
		public GameLib.ObjectData	_obj_data;
		public int					_clear_state;	// 達成状態:0=未達成,1=新規,2=閲覧済
		public string				_message;		// 報酬メッセージ

		/// <summary>
		/// 報酬データ
		/// </summary>
		public RewardData( string reward_data_str, int clear_state, string message )
		{

            // For a null or empty string, _obj_data stays null, but state and message are still
            // stored.
            if (reward_data_str != null && reward_data_str != string.Empty)
            {
                List<ObjectManager.ObjectData> obj_data_list = ObjectManager.DecodeObject(reward_data_str);

                // Only the first decoded object is used. Any further objects in the string are
                // ignored.
                ObjectManager.ObjectData o_data = obj_data_list[0];

                if (o_data._type == (int)ObjectManager.OBJ_TYPE.CHARA)
                {
                    // A character id is split into chara id, costume and pose by
                    // StdChara.CharaFormat. Only chara_id becomes the object id.
                    Dictionary<string, int> fmt_data = StdChara.CharaFormat((int)(o_data._id));
                    _obj_data = new GameLib.ObjectData( o_data._type, fmt_data["chara_id"], null );
                    _obj_data._chara_costume = fmt_data["costume"];
                    _obj_data._chara_pose = fmt_data["pose"];
                }
                else if (o_data._type == (int)ObjectManager.OBJ_TYPE.ITEM)
                {
                    _obj_data = new GameLib.ObjectData(o_data._type, (int)o_data._id, null);
                }
                else if (o_data._type == (int)ObjectManager.OBJ_TYPE.G)
                {
                    // Gold always uses item id 4 (GP) regardless of the decoded id.
                    _obj_data = new GameLib.ObjectData(o_data._type, 4, null);
                }
                else
                {
                    _obj_data = new GameLib.ObjectData(o_data._type, (int)o_data._id, null);
                }
                // Every type has _obj_data set by this point.
                _obj_data._num = o_data._num;
            }

			// Stored as given. IsNew and IsClear read only this value.
			_clear_state = clear_state;
			_message = message;
		}

		/// <summary>
		/// アイコン画像用スプライトを得る
		/// </summary>
		public Sprite GetIconSprite()
		{
			// Characters use pose and costume for their icon. Every other type uses the item icon
			// for its id. _obj_data must be non-null, so the reward string must not have been
			// empty.
			if ( _obj_data._type == (int)ObjectManager.OBJ_TYPE.CHARA )
			{
				return SpriteManager.SetSprite_CharaIcon( _obj_data._id, _obj_data._chara_pose, _obj_data._chara_costume );
			}
			return SpriteManager.SetSprite( Resource.GetPath( Resource.Type.Item, Resource.Kind.Icon, _obj_data._id ), 0 );
		}

		/// <summary>
		/// IsNew
		/// </summary>
		public bool IsNew()
		{
			return _clear_state == 1;
		}
		/// <summary>
		/// IsClear
		/// </summary>
		public bool IsClear()
		{
			return _clear_state >= 1;
		}
	}
}
