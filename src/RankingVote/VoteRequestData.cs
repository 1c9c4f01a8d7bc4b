/*
 * Builds the ticket purchase payload for the web server: one entry per ticket id, each written as
 * |id,num| and joined into one string.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RankingVote
{
	//!< 購入に必要な情報
	internal class BuyTicketData
	{
		public int ticket_id;		//!< 購入するチケットのID
		public int ticket_num;		//!< 購入数

		public BuyTicketData()
		{
			ticket_id	= 0;
			ticket_num	= 0;
		}

		public string GetWebData()
		{
			// Ticket 4 bought 10 times gives "|4,10|".
			return "|" + ticket_id.ToString() + "," + ticket_num.ToString() + "|";
		}
	}

	//!< 複数のチケットを購入するための情報
	internal class MultiBuyTicketData
	{
//prm
		private Dictionary<int, BuyTicketData> buy_ticket_data_list;	//!< 各チケットごとの購入数


//func
		public MultiBuyTicketData()
		{
			buy_ticket_data_list = new Dictionary<int, BuyTicketData>();
		}

		//!< チケット情報セット
		public void Set( int in_id = 0, int in_num = 0 )
		{
			if( buy_ticket_data_list.ContainsKey(in_id) == false )
			{
				buy_ticket_data_list.Add( in_id, new BuyTicketData() );
			}

			// Setting an id again replaces its count rather than adding: Set(3, 2) then Set(3, 5)
			// leaves 5.
			buy_ticket_data_list[in_id].ticket_id  = in_id;
			buy_ticket_data_list[in_id].ticket_num = in_num;
		}

		//!< webデータ生成
		public string GetWebData()
		{
			string web_data = string.Empty;

			foreach( BuyTicketData data in buy_ticket_data_list.Values )
			{
				// Two entries give back-to-back pairs such as "|3,2||5,1|"; no entries give an
				// empty string.
				web_data += data.GetWebData();
			}

			return web_data;
		}

		//!< 購入記録を全消し
		public void Reset()
		{
			buy_ticket_data_list.Clear();
		}
	}
}
