/*
 * Parses one user's expedition state from a tab-separated string, then tracks the member list, the
 * end flag and the notification state as the game changes them.
 */
using System;
using UnityEngine;
using System.Collections.Generic ;
using LitJson;

namespace GameLib.ExpeditionData
{
	//遠征ユーザーデータ
	public class ExditionUserData
	{
		public int _expeditionLv ;
		public DateTime _endTime ;
		public List<int> _memberList ;
		public bool _isEndNow ;
		bool _isNotificationEnd ;
		bool _isNowExpedtion ;
		bool _isNeedLoad = true ;


		public ExditionUserData( object meta_obj )
		{
			string data = meta_obj.ToString();
			//デミリタ
			string[] temp = data.Split( '\t' );
			_expeditionLv = int.Parse( temp[0] ) ;
			int endTimeSec = int.Parse( temp[1] ) ;
			// A negative time means no expedition is running, and _endTime keeps its default
			// value.
			if( endTimeSec < 0 )
			{
				_isNowExpedtion= false ;

			}
			else
			{
				_isNowExpedtion = true ;
				_endTime= TimeManager.ConvToDatetimeFromEvelenSec( endTimeSec ) ;
			}

			string memberString = temp[2] ;
			_memberList = new List<int>(); ;
			if( !string.IsNullOrEmpty( memberString ) )
			{
				string[] temp2  = memberString.Split( ',' );
				for( int i = 0 ; i < temp2.Length; i ++ )
				{
					_memberList.Add( int.Parse( temp2[i] ) );
				}
			}

			int is_end_now = int.Parse( temp[3]  ) ;
			_isEndNow = false ;
			if( is_end_now > 0 )
			{
				_isEndNow = true ;
			}
			_isNeedLoad = false ;
			_isNotificationEnd = false ;
		}

		public void UpdateMember( List<int> memberList )
		{
			// Copies the list, so later changes made by the caller do not reach this object.
			_memberList = new List<int>( memberList ) ;
		}

		public void StartExpedition( DateTime endTime )
		{
			_endTime = endTime;
			_isNowExpedtion = true ;
		}

		public void ClearExpeditonEndFlag()
		{
			_isEndNow = false ;
		}

		public bool IsExpeditionMember( int chara_man_id )
		{
			if( _memberList.Contains( chara_man_id ) )
			{
				return true ;
			}
			return false ;
		}

		public void RemoveExpeditionMenber( int chara_man_id )
		{
			// The slot is overwritten with -1 instead of being removed, so the other members keep
			// their indexes.
			int index = _memberList.IndexOf( chara_man_id );
			_memberList[ index ] = -1 ;
			SetNeedLoadFlag();
		}

		public void SetNeedLoadFlag()
		{
			_isNeedLoad = true ;
		}

		public bool IsNotificationEnd()
		{
			return _isNotificationEnd ;
		}

		public void SetNotificationEndOn()
		{
			_isNotificationEnd = true ;
		}

		public bool IsNowExpedition()
		{
			return _isNowExpedtion ;
		}
	}

}
