/*
 * Holds one campaign row: its period id, date range, the item spent on exchanges, and a talk
 * message. GetDataMList reads the local DB file, fills each row through
 * Common.SetMemberValue_fromMetaObj, and keeps only rows whose date range contains the given time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using MedalExchange;

namespace MedalExchange {
	public class MedalExchangeDataM {
		public int _period_id;
		public string _start_date;
		public string _end_date;
		public int _use_item_id;
        public string _talk_message;

		//==============================
		public bool IsInPeriod(DateTime time) {
			DateTime start = TimeManager.String2DateTime2( _start_date );
			DateTime end = TimeManager.String2DateTime2( _end_date );
			// Both ends are inclusive. With start 10:00 and end 12:00, the times 10:00 and 12:00
			// pass and 12:01 does not.
			return (start.CompareTo( time ) <= 0 && !(end.CompareTo( time ) < 0)) ? true : false;
		}

		//==============================
		public void SetData_fromMetaObj( IDictionary<string, object> meta_obj ) {
            Common.SetMemberValue_fromMetaObj( this, meta_obj, new string[0] );
		}

		//==============================
		public static List<MedalExchangeDataM> GetDataMList( DateTime time ) {
			List<MedalExchangeDataM> datas = new List<MedalExchangeDataM>();

			int status;

			try{
                string path = Common.GetLocalInstallFilePath( "db/medal_exchange_data_m.dat" );
				if(!File.Exists(path)){
					return datas;
				}
				// A missing file or a nonzero load status returns an empty list. An exception
				// returns the rows added before it.
				Dictionary<string,object> file_data = ObretiaFile.LoadLocalDBFile_toDicionary( path, "YOUR_DB_FILE_KEY", out status );
				if(status!=0){
					return datas;
				}
				foreach(KeyValuePair<string,object> value in file_data){
					MedalExchangeDataM data = new MedalExchangeDataM();
					data.SetData_fromMetaObj( value.Value as IDictionary<string, object> );

					if(data.IsInPeriod( time ))
					{
						datas.Add( data );
					}
				}
			}catch(Exception){
			}

			return datas;
		}
	}
}
