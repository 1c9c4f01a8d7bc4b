/*
 * Keeps the runtime list of the current user's events, each joined by event_id to its master row
 * in EventMasterDataHolder. SetData rebuilds the list and stamps the load time. The queries then
 * filter the list by the current time from TimeManager, by event type or by id, or find the
 * nearest start after the load. EventMasterDataHolder must be filled first, because each entry's
 * times and type are read from the master row it holds.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

namespace GameLib
{
	//MonoBehaviour前提の作りでなくするためシングルトンにしておく。インスペクターで登録する方式も利用しないので問題ないはず。
	public class EventDataMgr : Singleton<EventDataMgr>
	{

		/// <summary>
		/// One user event. The optional data_m part carries item and chara ids, the optional data_i
		/// part carries the user's points and rank, and everything else is read through the master
		/// row.
		/// </summary>
		public class OneEventData
		{
			public readonly int _eventId ;
			public readonly int _eventType ;

			private int _event_point  ;
			private int _rank ;
			public readonly EventMasterDataHolder.EventMasterData _masterData ;
			/// <summary>
			/// Stays -1 when data_m or this key is absent, so -1 means the event has no point item.
			/// </summary>
			public readonly int _event_pt_item_id  = -1  ;
			public readonly int _event_valsatia_chara_id  = -1  ;

			public OneEventData( Dictionary<string,object> meta_data , EventMasterDataHolder.EventMasterData masterData )
			{

				// Both sections are optional. Once data_i is present it must hold event_point and
				// rank, or the indexer throws KeyNotFoundException; without data_i the point and
				// rank stay 0.
				if( meta_data.ContainsKey( "data_m" ) )
				{
					Dictionary<string,object> data_m  = ( Dictionary<string,object> ) meta_data["data_m"] ;
					if( data_m.ContainsKey( "event_pt_item_id" ) )
					{
						_event_pt_item_id = int.Parse( data_m["event_pt_item_id"].ToString()  ) ;
					}
					if( data_m.ContainsKey( "event_valsatia_chara_id" ) )
					{
						_event_valsatia_chara_id = int.Parse( data_m["event_valsatia_chara_id"].ToString()  ) ;
					}
				}

				if( meta_data.ContainsKey( "data_i" ) )
				{
					Dictionary<string,object> data_i  = ( Dictionary<string,object> ) meta_data["data_i"] ;
					_event_point = int.Parse( data_i[ "event_point" ].ToString() ) ;
					_rank =int.Parse(  data_i[ "rank" ].ToString() );
				}
			
				// masterData must be non-null here, because its fields are read directly.
				_eventId = masterData._eventId ;
				_eventType = masterData._eventType;
				_masterData = masterData ;
			}

			public int GetEventPoint()
			{
				return _event_point ;
			}

			public int GetEventPtItemId()
			{
				return _event_pt_item_id ;
			}

			public int GetRank()
			{
				return _rank ;
			}

			public bool IsActiveEvent( System.DateTime now )
			{
				// The window is half-open, with the start included and the end excluded: with
				// start 10:00 and end 12:00, a call at 12:00 already returns false.
				if( now >= _masterData._startDate && now < _masterData._endDate )
				{
					return true ;
				}
				return false ;
			}

			public bool IsScoreAttackEvent()
			{
				return _masterData.IsScoreAttackEvent() ;
			}

			public bool IsArcheEvent()
			{
				return _masterData.IsArcheEvent() ;
			}

			public bool IsMiraEvent()
			{
				return _masterData.IsMiraEvent();
			}

			public bool IsEventType_TeamEditCharaSpPoint()
			{
				return true ;
			}
		}

		//共通の定義

		public const int EVENT_TYPE_LEAGUE = 1 ;
		public const int EVENT_TYPE_EXHIBITION = 2 ;
		public const int EVENT_TYPE_SCORE_ATTACK = 3 ;
		public const int EVENT_TYPE_SCORE_ATTACK2 = 4 ;
		public const int EVENT_TYPE_SCORE_ATTACK3 = 5 ;
	
		
		


		System.DateTime _setDate ;
		List<OneEventData> _list = new List<OneEventData>() ;
		
		public EventDataMgr ()
		{
		}
	
		public void SetData( Dictionary<string,object> meta_data )
		{
			// GetEventNearTime compares start dates against this load time, not against the time
			// it is called.
			_setDate = TimeManager.GetNowDateTime() ;

			_list.Clear() ;
			foreach( string key in meta_data.Keys  )
			{
				Dictionary<string,object> meta_one = (Dictionary<string,object>)meta_data[ key ] ;
				//meta_oneのdata_mが設定されているはず。

				int eventId = int.Parse( meta_one[ "event_id" ].ToString() );
				EventMasterDataHolder.EventMasterData masterData = EventMasterDataHolder.GetInstance().GetData( eventId );
				OneEventData data = new OneEventData( meta_one ,masterData  ) ;
				_list.Add( data );
			}

		}


		//設定時間より未来で、一番近い日付を帰す
		public System.DateTime GetEventNearTime()
		{
			// This far-future date is returned unchanged when no event starts after the load time.
			string temp = "2999-01-01 00:00:00";
			System.DateTime nearDate = TimeManager.String2DateTime( temp ) ;
			for( int i = 0 ; i < _list.Count ; i ++ )
			{
				System.DateTime eventDate = _list[i]._masterData._startDate  ;
				// The start must be strictly after the load time. With a load at 9:00 and starts
				// at 8:00, 10:00 and 11:00, the result is 10:00.
				if( _setDate < eventDate && eventDate < nearDate )
				{
					nearDate = eventDate ;
				}
			}
			return nearDate ;
		}

		/// <summary>
		/// Returns the first event in list order that is active now and of type 3, 4 or 5, or null
		/// when there is none.
		/// </summary>
		public OneEventData GetActiveEventDataOne_formEventTypeScoreAttack()
		{
			System.DateTime now = TimeManager.GetNowDateTime() ;
			for( int i = 0 ; i < _list.Count ; i ++ )
			{
				OneEventData data = _list[i] ;
				if( data.IsActiveEvent( now ) )
				{
					if( data.IsScoreAttackEvent() )
					{
						return data ;
					}
				}
			}
			return null ;
		}

		public bool IsScoreAttackEvent( int event_id )
		{
			for( int i = 0 ; i < _list.Count ; i ++ )
			{
				OneEventData data = _list[i] ;
				if( data._masterData._eventId == event_id )
				{
					if( data.IsScoreAttackEvent() )
					{
						return true ;
					}
				}
			}
			return false  ;
		}
		public OneEventData GetEventData_fromLeagueId( LEAGUE_TYPE league_type , int league_id  )
		{

			int event_id = -1 ;
			GameMgr game_mgr = GameMgr.GetInstance() ;
			// Exhibitions are looked up in their own master table; every other league type goes to
			// the league table. If the row is not an event, event_id stays -1 and the method
			// returns null.
			if( league_type ==  LEAGUE_TYPE.EXHIBTION )
			{
				Exhibition2DataM data =	game_mgr.GetExhibitionDataM( league_id ) ;
				if( data.IsEvent() )
				{
					event_id = data._event_id ;
				}

			}
			else
			{
				League2DataM data =	game_mgr.GetLeagueDataM( league_id ) ;
				if( data.IsEvent() )
				{
					event_id = data._event_id ;
				}

			}

			if( event_id != -1 )
			{
				return GetEventData( event_id ) ;
			}
			return null ;
		}

		public OneEventData GetEventData( int eventId )
		{
			for( int i = 0 ; i < _list.Count ; i++ )
			{
				if( _list[i]._masterData._eventId == eventId )
				{
					return _list[i];
				}
			}
			return null ;
		}

		public List<OneEventData> GetEventActiveList()
		{
			List<OneEventData> result = new List<OneEventData>() ;
			System.DateTime now = TimeManager.GetNowDateTime() ;
			for( int i = 0 ; i < _list.Count ; i ++ )
			{
				if( _list[i].IsActiveEvent( now ) )
				{
					result.Add( _list[i] ) ;
				}
			}
			return result ;
		}

		public List<int> GetEventActiveIds()
		{
			List<int> result = new List<int>();
			System.DateTime now = TimeManager.GetNowDateTime() ;
			for( int i = 0 ; i < _list.Count ; i ++ )
			{
				if( _list[i].IsActiveEvent( now ) )
				{
					result.Add( _list[i]._masterData._eventId );
				}
			}
			return result ;
		}
	}


}
