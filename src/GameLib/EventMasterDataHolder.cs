/*
 * Holds the master definitions of events, parsed from a dictionary of rows, and answers lookups by
 * event id. SetData replaces the whole list and records a reference time. GetEventNearTime uses
 * that time to find the earliest start date after it, and EventDataMgr resolves each user event
 * through GetData.
 */
using UnityEngine;

using System.Collections.Generic ;
using System ;

namespace GameLib
{
	public class EventMasterDataHolder : Singleton<EventMasterDataHolder>
	{
		public class EventMasterData
		{
			public readonly int _eventId ;
			public readonly int _eventType ;
			public readonly string _name ;
			public readonly string _transition_teaser  ;
			public readonly string _transition_open ;
			public readonly string _transition_result ;
			public readonly string _banner_teaser ;
			public readonly string _banner_open ;
			public readonly string _banner_result ;
			public readonly string _banner_view_sort ;
			public readonly int _invervalWeek ;
			public readonly int _intervalDate ;
			public readonly System.DateTime _start_teaser_time;
			public readonly System.DateTime _startDate ;
			public readonly System.DateTime _endDate ;
			public readonly System.DateTime _end_result_time;
			public readonly int _banner_open_user_lv ;

			/// <summary>
			/// Most keys are required, and a missing one throws KeyNotFoundException. Only
			/// transition_teaser, banner_teaser and banner_open_user_lv are optional; they fall
			/// back to an empty string, an empty string and 0.
			/// </summary>
			public EventMasterData( Dictionary<string,object> meta_data )
			{
				_eventId = int.Parse( meta_data[ "event_id" ].ToString() ) ;
				_eventType = int.Parse(  meta_data[ "event_type" ].ToString() ) ;
				_name = meta_data[ "name" ].ToString() ;
				_transition_open =  meta_data[ "transition_open" ].ToString();
				_transition_result = meta_data[ "transition_result" ].ToString() ;
				_banner_open =  meta_data[ "banner_open" ].ToString() ;
				_banner_result = meta_data[ "banner_result" ].ToString() ;
				_banner_view_sort = meta_data[ "banner_view_sort" ].ToString() ;
				_invervalWeek = int.Parse(  meta_data[ "interval_week" ].ToString() ) ;
				_intervalDate = int.Parse(  meta_data[ "interval_date" ].ToString() ) ;
				object temp =  meta_data[ "start_teaser_time" ] ;
				_start_teaser_time =  TimeManager.String2DateTime2( meta_data[ "start_teaser_time" ].ToString() )  ;
				// IsActiveEvent uses start_time to end_time as the active window. The teaser and
				// result times are only stored here.
				_startDate = TimeManager.String2DateTime2( meta_data[ "start_time" ].ToString() )  ;
				_endDate =  TimeManager.String2DateTime2( meta_data[ "end_time" ].ToString() )  ;
				_end_result_time =   TimeManager.String2DateTime2( meta_data[ "end_result_time" ].ToString() )  ;
				//簡潔化のため、意味が大きくかわらないものは初期化しておく
				_transition_teaser  = string.Empty ;
				if( meta_data.ContainsKey( "transition_teaser" ))
				{
					_transition_teaser = meta_data[ "transition_teaser" ].ToString()  ;
				}
				_banner_teaser  = string.Empty ;
				if( meta_data.ContainsKey(  "banner_teaser" ) )
				{
					_banner_teaser = meta_data[ "banner_teaser" ].ToString() ;
				}
				_banner_open_user_lv  = 0 ;
				if( meta_data.ContainsKey(  "banner_open_user_lv" ) )
				{
					_banner_open_user_lv =  int.Parse( meta_data[ "banner_open_user_lv" ].ToString()  )  ;
				}
			}

			public bool IsActiveEvent( System.DateTime now )
			{
				return now >= _startDate && now < _endDate ;
			}


			/// <summary>
			/// Types 3, 4 and 5 count as score attack. Type 5 is split off as IsArcheEvent and
			/// types 3 and 4 as IsMiraEvent, so each score attack event falls in exactly one of the
			/// two.
			/// </summary>
			public bool IsScoreAttackEvent()
			{
				return _eventType == 3 || _eventType == 4 || _eventType == 5 ;
			}

			public bool IsArcheEvent()
			{
				return _eventType == 5 ;
			}

			public bool IsMiraEvent()
			{
				return _eventType == 3 || _eventType == 4 ;
			}
		}


		public const int EVENT_TYPE_LEAGUE = 1 ;
		public const int EVENT_TYPE_EXHIBITION = 2 ;
		public const int EVENT_TYPE_SCORE_ATTACK = 3 ;
		public const int EVENT_TYPE_SCORE_ATTACK2 = 4 ;



		System.DateTime _setDate ;
		List<EventMasterData> _list = new List<EventMasterData>() ;

		public EventMasterDataHolder ()
		{
		}

		public void SetData( Dictionary<string , object > meta_data )
		{
			// Uses the current time as the reference for GetEventNearTime.
			SetData( meta_data , TimeManager.GetNowDateTime() );
		}

		/// <summary>
		/// Passing an explicit setDate lets the nearest-start query be measured from a time other
		/// than now.
		/// </summary>
		public void SetData( Dictionary<string , object > meta_data , DateTime setDate  )
		{
			_setDate = setDate ;

			_list.Clear() ;
			// The outer keys are ignored. Each value must be a row dictionary, and rows are kept
			// in the dictionary's enumeration order.
			foreach( string key in meta_data.Keys )
			{
				Dictionary<string,object> dic = (Dictionary<string,object>)meta_data[key];
				EventMasterData temp = new EventMasterData( dic ) ;
				_list.Add( temp );
			}
		}

		/// <summary>
		/// A linear search that returns the first row with that id, or null when none matches.
		/// </summary>
		public EventMasterData GetData( int eventId )
		{
			for( int i = 0 ; i < _list.Count ; i ++ )
			{
				if( _list[i]._eventId == eventId )
				{
					return _list[i] ;
				}
			}
			return null ;
		}

		//設定時間より未来で、一番近い日付を帰す
		public System.DateTime GetEventNearTime()
		{
			// Returned when no start date lies after _setDate. A start equal to _setDate does not
			// count.
			string temp = "2999-01-01 00:00:00";
			System.DateTime nearDate = TimeManager.String2DateTime( temp ) ;
			for( int i = 0 ; i < _list.Count ; i ++ )
			{
				System.DateTime eventDate = _list[i]._startDate  ;
				if( _setDate < eventDate && eventDate < nearDate )
				{
					nearDate = eventDate ;
				}
			}
			return nearDate ;
		}

	}


}
