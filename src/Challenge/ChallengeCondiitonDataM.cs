/*
 * Loads challenge master records from local DB files and indexes them for lookup. Condition
 * records are built from each file entry and kept only when in their date range and not in the
 * excluded id list; type records with message and unit text are loaded the same way.
 * ChallengeCondiitonDataMManager.createData sorts the condition records by challenge id and splits
 * them by wide type into three ChallengeCondiitonDataMFactoryByType groups. Each group maps
 * challenge id to order number to record, so GetData(challenge_id, order_no) finds one step of one
 * challenge.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using GameLib;

namespace Challenge
{
// チャレンジを達成成功かどうか
public class ChallengeCondiitonDataM
{
	// チャレンジid
	public int _challenge_id;
	// 進行順号
	public int _order_no;
	// 条件値
	public int _condition_value;
	// 条件オブジェクト
	public int _obj_id;
	// チャレンジ上位種別
	public int _challenge_wide_type;
	// 報酬
	public string _reward;
	// 開始日
	public string _start_date;
  	// 終了
	public string _end_date;

	// 報酬の情報
	public GameLib.ObjectData _reward_obj_data;



	//ファイルに保存された情報からデータを取得
	public void SetData_fromMetaObj( IDictionary<String, System.Object> meta_obj )
	{
		// Fills the public fields from the entry by name, excluding _reward_obj_data, which is
		// built below from the _reward string.
		Common.SetMemberValue_fromMetaObj( this, meta_obj, new string[]{"_reward_obj_data"} );
    if ( _reward != null && _reward != string.Empty ) {
      // Only the first decoded object is used; the string must decode to at least one entry or
      // indexing it throws, and the loader's catch then stops reading further records.
      List<ObjectManager.ObjectData> object_list = ObjectManager.DecodeObject( _reward );
      ObjectManager.ObjectData obj = object_list[0];

      // Item and unrecognised types keep the decoded id, while the G type uses a fixed id of 4 in
      // its place.
      if ( obj._type == ObjectManager.OBJECT_TYPE_CHARA ) {
        // For a character the decoded id is split by StdChara.CharaFormat into character id,
        // costume and pose, and all three go into the reward data.
        Dictionary<string, int>ret = StdChara.CharaFormat( (int)obj._id );
        //パラメーターの設定
        _reward_obj_data = new GameLib.ObjectData( obj._type, ret["chara_id"], null );
        _reward_obj_data._chara_costume = ret["costume"];
        _reward_obj_data._chara_pose = ret["pose"];
      } else if ( obj._type == ObjectManager.OBJECT_TYPE_ITEM ) {
        //パラメーターの設定
        _reward_obj_data = new GameLib.ObjectData( obj._type, (int)obj._id, null );
      } else if ( obj._type == ObjectManager.OBJECT_TYPE_G ) {
        //パラメーターの設定
        _reward_obj_data = new GameLib.ObjectData( obj._type, 4, null );
      } else {
        _reward_obj_data = new GameLib.ObjectData( obj._type, (int)obj._id, null );
      }
			// Every type has _reward_obj_data set by this point.
			_reward_obj_data._num = obj._num;
    }
	}

	//時刻を指定して「開始日」以降 かつ 「終了日」以前の期間内かをチェック
	public bool IsInPeriod( DateTime time )
	{
		//サーバー情報と合わせるためにUTC時間で管理しておく。
		DateTime start_date = TimeManager.String2DateTime2( _start_date );
		// Both dates are parsed from the string fields again on every call.
		DateTime end_date = TimeManager.String2DateTime2( _end_date );

		// Both ends are inclusive: with start 10:00 and end 12:00, a time of exactly 12:00 is in
		// period and 12:01 is not.
		return ( start_date.CompareTo( time ) <= 0 ) && ( !( end_date.CompareTo( time ) < 0 ) );
	}

	// チャレンジ管理マスターの情報からオブジェクトの取得
	public static List<ChallengeCondiitonDataM> LoadGetChallengeCondiitonDataMList_fromFile( System.DateTime time, List<int> out_challenge_id_list )
	{
		// Every exit returns this list, possibly empty, so callers never get null.
		List<ChallengeCondiitonDataM> data_m_list = new List<ChallengeCondiitonDataM>();

		int status;
		try {
			string path = Common.GetLocalInstallFilePath("db/challenge_condition_data_m.dat");
			if ( !File.Exists( path ) ) {
				return data_m_list;
			}
		
			Dictionary<String, object> ret;
			// A non-zero status means the file could not be read as a dictionary, and the result
			// is an empty list.
			ret = ObretiaFile.LoadLocalDBFile_toDicionary( path, "YOUR_LOCAL_DB_KEY", out status );
			if(status != 0) {
				return data_m_list;
			}
			IDictionary<String, System.Object> meta_obj = ret;

			// Each top-level value is one record; an exception partway through keeps the records
			// added so far and drops the rest.
			foreach (KeyValuePair<string, System.Object> sub in meta_obj) {
				ChallengeCondiitonDataM data_m = new ChallengeCondiitonDataM();
				data_m.SetData_fromMetaObj( sub.Value as IDictionary<String, System.Object> );
				// Records outside their date range, or whose challenge id is already in
				// out_challenge_id_list, are skipped.
				if ( data_m.IsInPeriod( time ) ) {
					bool exist_chk = out_challenge_id_list.Contains( data_m._challenge_id );
					if ( !exist_chk ) {
						data_m_list.Add( data_m );
					}
				}
			}
		} catch( Exception ) {
			//null返却はしない
		}

		return data_m_list;
	}
}

public class ChallengeTypeDataM
{
	// チャレンジid
	public int _challenge_id;
	// チャレンジメッセージ
	public string _message;
	// 単位
	public string _unit;
	// タイプに応じて変更できる詳細文
	public string _detail_message;

	//ファイルに保存された情報からデータを取得
	public void SetData_fromMetaObj( IDictionary<String, System.Object> meta_obj )
	{
		Common.SetMemberValue_fromMetaObj( this, meta_obj );
	}

	// チャレンジ管理マスターの情報からオブジェクトの取得
	public static List<ChallengeTypeDataM> LoadGetChallengeTypeDataMList_fromFile()
	{
		List<ChallengeTypeDataM> data_m_list = new List<ChallengeTypeDataM>();

		int status;
		try {
			string path = Common.GetLocalInstallFilePath("db/challenge_type_data_m.dat");
			if ( !File.Exists( path ) ) {
				return data_m_list;
			}
		
			Dictionary<String, object> ret;
			ret = ObretiaFile.LoadLocalDBFile_toDicionary( path, "YOUR_LOCAL_DB_KEY", out status );
			if(status != 0) {
				return data_m_list;
			}
			IDictionary<String, System.Object> meta_obj = ret;

			foreach (KeyValuePair<string, System.Object> sub in meta_obj) {
				ChallengeTypeDataM data_m = new ChallengeTypeDataM();
				data_m.SetData_fromMetaObj( sub.Value as IDictionary<String, System.Object> );
				// Type records have no period check or id filter, so every entry is kept.
				data_m_list.Add( data_m );
			}
		} catch( Exception ) {
			//null返却はしない
		}

		return data_m_list;
	}
}

public class ChallengeCondiitonDataMManager
{
	// 現在、ゲーム内で動作中のレコードリスト
	public List<ChallengeCondiitonDataM> _data_m_list;
	
	//現在動作中のタイプ別に必要な情報のまとめ
	public ChallengeCondiitonDataMFactoryByType _daily_data_m_factory = new ChallengeCondiitonDataMFactoryByType();
	public ChallengeCondiitonDataMFactoryByType _total_data_m_factory = new ChallengeCondiitonDataMFactoryByType();
	public ChallengeCondiitonDataMFactoryByType _event_data_m_factory = new ChallengeCondiitonDataMFactoryByType();



	//データの作成
	static public ChallengeCondiitonDataMManager createData( List<ChallengeCondiitonDataM> data_m_list )
	{
		ChallengeCondiitonDataMManager challenge_condition_data_m_manager = new ChallengeCondiitonDataMManager ();
	                           
		//すでに取得したことがあるチェックをしやすくするためにid順に並び替える
		data_m_list.Sort( (a,b) => ( a._challenge_id - b._challenge_id ) );

		// The list stored here is the caller's own list, sorted in place and shared with it.
		challenge_condition_data_m_manager._data_m_list = data_m_list;
		//存在するデータを入れていく
		foreach ( ChallengeCondiitonDataM sub in data_m_list ) {
			// Wide types 0, 1 and 2 go to the daily, total and event groups; any other value is
			// kept only in _data_m_list.
			switch ( sub._challenge_wide_type ) {
			case 0:
				challenge_condition_data_m_manager._daily_data_m_factory.AddData( sub );
				break;
			case 1:
				challenge_condition_data_m_manager._total_data_m_factory.AddData( sub );
				break;
			case 2:
				challenge_condition_data_m_manager._event_data_m_factory.AddData( sub );
				break;
			}
		}
		
		return challenge_condition_data_m_manager;
	}
}


public class ChallengeCondiitonDataMFactoryByType
{
	// 現在、ゲーム内で動作中のレコードリスト
	public List<ChallengeCondiitonDataM> _data_m_list = new List<ChallengeCondiitonDataM>();
	//それぞれのタイプの	進行順番号
	public Dictionary<int, ChallengeCondiitonDataMDictoinaryByOrderNo> _data_dic_by_order_no_dic = new Dictionary<int, ChallengeCondiitonDataMDictoinaryByOrderNo>();
	

	//データ追加
	public void AddData( ChallengeCondiitonDataM data_m )
	{
		// Groups records by challenge id, creating the per-order dictionary the first time an id
		// appears; every record is also appended to _data_m_list, even one the inner dictionary
		// drops.
		if ( !_data_dic_by_order_no_dic.ContainsKey( data_m._challenge_id ) ) {
			_data_dic_by_order_no_dic.Add( data_m._challenge_id, new ChallengeCondiitonDataMDictoinaryByOrderNo() );
		}
		_data_dic_by_order_no_dic[data_m._challenge_id].AddData( data_m );
		_data_m_list.Add( data_m );
	}

	//取得
	public ChallengeCondiitonDataM GetData( int challenge_id, int order_no )
	{
		// Returns null when either the challenge id or the order number is missing.
		if ( !_data_dic_by_order_no_dic.ContainsKey( challenge_id ) ) {
			return null;
		}
		return _data_dic_by_order_no_dic[challenge_id].GetData( order_no );
	}
}

public class ChallengeCondiitonDataMDictoinaryByOrderNo
{
	//check_idの管理
	public Dictionary<int, ChallengeCondiitonDataM> _challenge_condiiton_data_m_dic = new Dictionary<int, ChallengeCondiitonDataM>();
	public void AddData( ChallengeCondiitonDataM data_m )
	{
		// On a duplicate order number the first record added stays and later ones are dropped
		// without notice.
		if ( !_challenge_condiiton_data_m_dic.ContainsKey( data_m._order_no ) ) {
			_challenge_condiiton_data_m_dic.Add( data_m._order_no, data_m );
		}
	}

	public ChallengeCondiitonDataM GetData( int order_no )
	{
		if ( !_challenge_condiiton_data_m_dic.ContainsKey( order_no ) ) {
			return null;
		}
		return _challenge_condiiton_data_m_dic[order_no];
	}
	


}

}
