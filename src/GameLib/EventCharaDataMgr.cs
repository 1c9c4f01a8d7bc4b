/*
 * Stores per-event character parameters received as dictionaries and answers lookups by character,
 * pose, costume, event and type. Only entries whose event EventDataMgr reports active at
 * TimeManager's current time are returned. The lookups write _param_adj_value on the stored
 * objects they match, setting 100, or 50 for a pose or costume mismatch allowed by the possession
 * flag. GetParam uses that value to scale the part of a parameter above 100. The manager is a
 * lazily created singleton that FreeInstance drops.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameLib
{
    //イベントキャラのデータ管理
	public class EventCharaDataMgr
	{
		//======================================================
		// static
		//======================================================

		protected static EventCharaDataMgr s_instance;

		//======================================================
		// mem
		//======================================================
        private List<EventCharaData> _event_chara_data_ary = new List<EventCharaData>();//イベントキャラのデータ


		//======================================================
		// Method
		//======================================================
		// Singleton
		//----------
		public static EventCharaDataMgr GetInstance()
		{
			if( s_instance == null )
			{
				// Created on first access; FreeInstance discards the stored data with it, so the
				// next GetInstance starts empty.
				s_instance = new EventCharaDataMgr();
				s_instance.Startup();
			}
			return s_instance;
		}

		//----------
		public static void FreeInstance()
		{
			s_instance = null;
		}

		//----------
		public static bool IsCreated()
		{
			if( s_instance == null ) return false;
			return true;
		}

		protected void Startup()
		{
		}

        /// <summary>
        /// イベントキャラのデータ群をセット
        /// </summary>
        public void SetEventCharaData( object a_src )
        {
            if( a_src == null ) return;
    
            // The outer keys are not read; each entry's own "event_id" value is used. Entries are
            // appended with no duplicate check, unlike the overload below.
            Dictionary<string, object> event_list = a_src as Dictionary<string, object>;
            foreach( string event_id in event_list.Keys )
            {
                Dictionary<string, object> event_data = event_list[event_id] as Dictionary<string, object>;        
                EventCharaData event_chara_data = new EventCharaData( event_data );
                this._event_chara_data_ary.Add( event_chara_data );
            }
        }

        /// <summary>
        /// イベントキャラのデータをセット
        /// </summary>
        public void SetEventCharaData( EventCharaData a_data )
        {
            // An existing entry with the same keys is replaced whether or not it is inside its
            // active period.
            EventCharaData target_data = this._event_chara_data_ary.Find( d => d._chara_id == a_data._chara_id && d._event_id == a_data._event_id && d._type == a_data._type && d._pose == a_data._pose && d._costume == a_data._costume );
            if( target_data != null )
            {//すでにある場合
                //一度削除
                this._event_chara_data_ary.Remove( target_data );
            }
            this._event_chara_data_ary.Add( a_data );
        }

        /// <summary>
        /// イベントキャラのデータを取得
        /// </summary>
        public EventCharaData GetEventCharaData( int a_chara_id, int a_event_id, int a_type, int a_pose = 0, int a_costume = 0 )
        {
            // Returns the first active match in insertion order, or null if none is in its period.
            foreach( EventCharaData data in this._event_chara_data_ary )
            {
                if( data._chara_id != a_chara_id ) continue;
                if( data._pose != a_pose ) continue;
                if( data._costume != a_costume ) continue;
                if( data._event_id != a_event_id ) continue;
                if( data._type != a_type ) continue;
                if( data.IsPeriod() == false ) continue;
                // The reset writes to the stored object, undoing a 50 left by an earlier
                // GetEventCharaDataAry call.
                data._param_adj_value = 100;//パラ調整値初期化
                return data;
            }
            return null;
        }

        /// <summary>
        /// イベントキャラのデータ配列を取得
        /// イベントID=>(TYPE => EventCharaData)
        /// </summary>
        public Dictionary<int, Dictionary<int,EventCharaData>> GetEventCharaDataAry( int a_chara_id, int a_pose = 0, int a_costume = 0, bool a_possession_check_flg = false )
        {
            Dictionary<int, Dictionary<int,EventCharaData>> event_data_ary = new Dictionary<int, Dictionary<int, EventCharaData>>();
            foreach( EventCharaData data in this._event_chara_data_ary )
            {
                if( data._chara_id != a_chara_id ) continue;
                // Set before any filter, so entries later skipped as out of period still have
                // their value changed.
                data._param_adj_value = 100;//パラ調整値初期化
                if( data._pose != a_pose )
                {
                    // With the flag, a pose or costume mismatch is kept at half value; a different
                    // pose alone gives 50, and a different pose and costume also give 50, not 25.
                    if( a_possession_check_flg )
                    {
                        data._param_adj_value = (100/2);
                    }
                    else
                    {
                        continue;
                    }
                }
                if( data._costume != a_costume )
                {
                    if( a_possession_check_flg )
                    {
                        data._param_adj_value = (100/2);
                    }
                    else
                    {
                        continue;
                    }
                }
                if( data.IsPeriod() == false ) continue;
                if( event_data_ary.ContainsKey( data._event_id ) == false )
                {
                    event_data_ary.Add( data._event_id, new Dictionary<int,EventCharaData>() );
                }
                // Keyed by event id, then type; when two active entries share both, the later one
                // in the list wins.
                event_data_ary[data._event_id][data._type] = data;
            }
            return event_data_ary;
        }
	}

    /// <summary>
    /// イベントキャラのデータ
    /// </summary>
    public class EventCharaData
    {
        public int _chara_id;//キャラID
        public int _pose;//ポーズ
        public int _costume;//コスチューム
        public int _event_id;//イベントID
        public int _type;//レアリティによる置き換えが起きるタイプ
        public int _param;//パラメータ
        /// <summary>
        /// Percentage GetParam applies to the part of the parameter above 100; lookups set it to
        /// 100 or 50.
        /// </summary>
        public float _param_adj_value = 100;//パラ調整値
        /// <summary>
        /// Extra amount added to _param for one rarity.
        /// </summary>
        public Dictionary<StdChara.RARITY, int> _param_rarity;//パラメータ要素の追記用

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EventCharaData( Dictionary<string, object> a_data )
        {
            if( a_data == null )
            {
                a_data = new Dictionary<string, object>();
            }
	        // The raw id is expanded by StdChara.CharaFormat into chara_id, pose and costume; a
	        // missing or negative raw id, or a key absent from the result, leaves that field at
	        // -1. int.Parse throws on values that are not integers.
	        int tmp_chara_id                    = a_data.ContainsKey("chara_id")? int.Parse( a_data["chara_id"].ToString() ) : -1;
            Dictionary<string, int> chara_data  = new Dictionary<string, int>();
	        if( tmp_chara_id >= 0 )
            {
                chara_data = StdChara.CharaFormat( tmp_chara_id );
            }
            this._chara_id                      = chara_data.ContainsKey("chara_id")? chara_data["chara_id"] : -1;
            this._pose                          = chara_data.ContainsKey("pose")? chara_data["pose"] : -1;
            this._costume                       = chara_data.ContainsKey("costume")? chara_data["costume"] : -1;
            this._event_id                      = a_data.ContainsKey("event_id")? int.Parse( a_data["event_id"].ToString() ) : -1;
            this._type                          = a_data.ContainsKey("type")? int.Parse( a_data["type"].ToString() ) : -1;
            this._param                         = a_data.ContainsKey("param")? int.Parse( a_data["param"].ToString() ) : -1;
            this._param_adj_value               = 100;//パラ調整値初期化
            this._param_rarity                  = new Dictionary<StdChara.RARITY, int>();
            if( a_data.ContainsKey("param_rarity") && a_data["param_rarity"] != null )
            {
                // The value is "rarity,value" pairs joined by "|", e.g. "1,10|2,20" maps rarity 1
                // to 10 and rarity 2 to 20. Pieces without exactly two parts are skipped; a
                // repeated rarity makes Add throw.
                List<string> param_rarity_list = Common.SplitText( a_data["param_rarity"].ToString(), "|" );
                foreach( string param_rarity_ary in param_rarity_list )
                {
                    List<string> param_rarity_array = Common.SplitText( param_rarity_ary, "," );
                    if( param_rarity_array.Count == 2 )
                    {
                        this._param_rarity.Add( (StdChara.RARITY)int.Parse( param_rarity_array[0] ), int.Parse( param_rarity_array[1] ) );
                    }
                }
            }
        }

        /// <summary>
        /// 指定の日付範囲かどうか
        /// </summary>
        public bool IsPeriod()
        {
            // An event id unknown to EventDataMgr counts as out of period.
            EventDataMgr.OneEventData event_data = EventDataMgr.GetInstance().GetEventData( this._event_id );
            if( event_data != null )
            {
                return event_data.IsActiveEvent( TimeManager.GetNowDateTime() );
            }
            return false;
        }

        /// <summary>
        /// レアリティを指定してパラメータを取得する
        /// </summary>
        /// <param name="a_rarity"></param>
        /// <returns></returns>
        public int GetParam( StdChara.RARITY a_rarity = StdChara.RARITY.NONE )
        {
            int rtn = this._param;
            // RARITY.NONE is looked up like any other rarity, so an entry for it adds to the
            // default call.
            if( this._param_rarity.ContainsKey( a_rarity ) )
            {
                rtn += this._param_rarity[a_rarity];
            }

            // パラ調整値が100%でない場合は計算する(100を超える場合のみ)
            if( 100 < rtn && this._param_adj_value != 100 ) {
                // Only the excess over 100 is scaled: _param 120 plus a rarity bonus of 10 gives
                // 130, and at 50 this becomes 100 + floor(30 * 50 / 100) = 115; totals of 100 or
                // less are returned unchanged.
                rtn = 100 + Mathf.FloorToInt( ( rtn - 100 ) * this._param_adj_value / 100 );
            }

            return rtn;
        }
    }
}
