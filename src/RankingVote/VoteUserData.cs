/*
 * Holds the user's vote state: fan points, today's vote count and last vote time as public fields,
 * plus a private count of held tickets per ticket id.
 */
using System.Collections.Generic;

namespace RankingVote
{
	//!< ユーザーの投票関連情報
	internal class VoteUserData
	{
//prm
		private Dictionary<int, int> ticket_data;	//!< ユーザーが所持しているチケット情報。IDごとの所持数。

		public int fan_point;						//!< ファンポイントの所持数
		public int today_vote_num;					//!< 今日の投票回数
		public string last_vote_time;				//!< 最後に投票した時刻

//func
		// -------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public VoteUserData( int in_fan = 0, int in_today_vote_num = 0, string in_last_vote_time = "" )
		{
			//初期化
			ticket_data			= new Dictionary<int, int>();
			fan_point			= in_fan;
			today_vote_num		= in_today_vote_num;
			last_vote_time		= in_last_vote_time;
		}

		// -------------------------------------------------
		/// <summary>
		/// チケットの所持数を返す
		/// </summary>
		public int GetTicketNum( int id )
		{
			// An id that was never set counts as 0 tickets.
			if( ticket_data.ContainsKey( id ) == true )
			{
				return ticket_data[id];
			}

			return 0;
		}

		// -------------------------------------------------
		/// <summary>
		/// チケットの所持数を設定する
		/// </summary>
		public void SetTicket( int id, int num )
		{
			//チケットの項目がまだ無ければ、新規に作成する
			if( ticket_data.ContainsKey( id ) == true )
			{
				// An existing count is overwritten, not added to.
				ticket_data[id] = num;
			}else{
				ticket_data.Add( id, num );
			}
		}
	}
}
