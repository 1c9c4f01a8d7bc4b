/*
 * Builds league records from a parsed key-value object. Create_fromMetaObj picks the subclass from
 * "legue_type" and then calls SetData_fromMetaObj, which fills the id, type and event id from
 * whichever keys are present. The two subclasses add no members, so only the runtime class tells a
 * normal league from an expedition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


//--------------------------------------------
namespace LeagueGame2
{
//--------------------------------------------
	//!< LeagueUnionData基底クラス
	public class LeagueUnionData_Base
	{
		private		enum		LEGUE_TYPE : int
		{
			NORMAL		= 0,			//!< 通常リーグ
			EXPEDITION		,			//!< 遠征型リーグ
		}
		private		int				_id						= 0;			//!< リーグまたは遠征ID
		private		int				_legue_type				= 0;			//!< タイプ
		private		string			_name					= null;			//!< 名前文字列
		private		int				_event_id				= -1;			//!< 対応イベントId(無い場合は-1か文字列として"null")

		//!< 作る
		public static LeagueUnionData_Base Create_fromMetaObj( IDictionary<string, object> meta_obj )
		{
			//	リーグデータがない！
			if( meta_obj.ContainsKey( "legue_type" ) == false ){
				// With no "legue_type" key nothing is built; a value that is not a number makes
				// int.Parse throw instead.
				return null;
			}

			//	リーグ（通常か遠征か）で大別する
			LeagueUnionData_Base	tmp		= null;
			int	legue_type		= int.Parse( meta_obj["legue_type"].ToString() );
			LEGUE_TYPE	type	= (LEGUE_TYPE)legue_type;
			switch( type ){
				case LEGUE_TYPE.NORMAL:
					tmp		= new LeagueUnionData_League();
					break;
				case LEGUE_TYPE.EXPEDITION:
				// default shares the expedition case, so any value other than 0 (for example 5)
				// creates an expedition.
				default:
					tmp		= new LeagueUnionData_Expedition();
					break;
			}
			tmp.SetData_fromMetaObj( meta_obj );

			return tmp;
		}

		//!< META情報からのデータ設定
		public void SetData_fromMetaObj( IDictionary<string, object> meta_obj )
		{
			// A missing key leaves its field at the default: 0 for the id and type, -1 for the
			// event id.
			if( meta_obj.ContainsKey( "id" ) == true ){
				_id						= int.Parse( meta_obj["id"].ToString() );
			}

			if( meta_obj.ContainsKey( "legue_type" ) == true ){
				_legue_type				= int.Parse( meta_obj["legue_type"].ToString() );
			}

			if( meta_obj.ContainsKey( "event_id" ) == true ){
				int val;
				//	-1 or null を入れる
				object tmp	= meta_obj["event_id"];
				// Reset to -1 first, so a null value or a string such as "null" gives -1, while
				// "12" gives 12.
				_event_id	= -1;
				if( tmp != null && int.TryParse( tmp.ToString(), out val ) ){
					_event_id	= val;
				}
			}
		}

		public int GetLeagueId_OR_ExpeditionId() { return _id; }
		public int GetEventId() { return _event_id; }
		public string GetName() { return _name; }
	}

//--------------------------------------------
	//!< LeagueUnionData通常リーグクラス
	public class LeagueUnionData_League : LeagueUnionData_Base
	{
	}

//--------------------------------------------
	//!< LeagueUnionData遠征クラス
	public class LeagueUnionData_Expedition : LeagueUnionData_Base
	{
	}

//--------------------------------------------
}
