/*
 * Holds vote master data: a single RankingData, ticket offers keyed by ticket id, and final
 * top-ranked characters keyed by character id. The nested data classes have protected setters, so
 * outside code only fills them through their constructors. The dictionary setters ignore a key
 * that is already present, so the first value stored for an id is kept. Lookups return null for
 * unknown ids, and GetRankingData returns null until SetRankingData has been called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RankingVote
{
	public class VoteMasterData
	{
//prm
		private RankingData _ranking_data;								//!< 投票情報
		private Dictionary<int, TicketData> _ticket_data;				//!< チケット投票情報
		private Dictionary<int, TopRankCharaData> _top_rank_chara_data;	//!< 総合順位投票情報

//func
		public VoteMasterData()
		{
			_ticket_data			= new Dictionary<int, TicketData>();
			_top_rank_chara_data	= new Dictionary<int, TopRankCharaData>();
		}

//get,set
		/// <summary>
		/// ランキング関連のデータをセットする
		/// </summary>
		public void SetRankingData( int in_ranking_id, int in_round_id, int in_date_vote_max, string in_end_date )
		{
			// Each call replaces the whole RankingData object rather than updating its fields.
			_ranking_data = new RankingData( in_ranking_id, in_round_id, in_date_vote_max, in_end_date );
		}

		/// <summary>
		/// 投票関連のデータを返す
		/// </summary>
		public RankingData GetRankingData()
		{
			return _ranking_data;
		}

		/// <summary>
		/// 購入可能なチケットの情報をセットする
		/// </summary>
		public void SetTicketData( int in_id, int in_use_fan, int in_vote_num )
		{
			if( _ticket_data.ContainsKey( in_id ) == false ){
				// A repeated id is ignored: SetTicketData(1, 100, 1) followed by SetTicketData(1,
				// 200, 5) keeps 100 and 1.
				_ticket_data.Add( in_id, new TicketData( in_use_fan, in_vote_num ) );
			}
		}

		/// <summary>
		/// 購入可能なチケット情報を返す
		/// </summary>
		public TicketData GetTicketData( int in_id )
		{
			if( _ticket_data.ContainsKey( in_id ) == false ){
				return null;
			}

			return _ticket_data[in_id];
		}

		/// <summary>
		/// 最終順位のキャラ情報をセットする
		/// </summary>
		public void SetTopRankCharaData( int in_ranking_id, int in_chara_id, int in_rank )
		{
			if( _top_rank_chara_data.ContainsKey( in_chara_id ) == false ){
				// Keyed by character id, so the same character sent again for another rank or
				// ranking keeps only its first entry.
				_top_rank_chara_data.Add( in_chara_id, new TopRankCharaData( in_ranking_id, in_chara_id, in_rank ) );
			}
		}

		/// <summary>
		/// 最終順位のキャラ情報を返す( 上位3キャラ )
		/// </summary>
		public Dictionary<int, TopRankCharaData> GetTopRankCharaData()
		{
			// Returns the stored dictionary itself, so changes made by the caller change this
			// data.
			return _top_rank_chara_data;
		}

		/// <summary>
		/// 最終順位のキャラ情報を返す( 単体 )
		/// </summary>
		public TopRankCharaData GetTopRankCharaData( int chara_id )
		{
			if( _top_rank_chara_data.ContainsKey( chara_id ) == false ){
				return null;
			}

			return _top_rank_chara_data[chara_id];
		}

//child
		//!< ランキング関連のデータ
		public class RankingData
		{
			/// <summary>
			/// Left-out arguments give 0 and an empty end date.
			/// </summary>
			public RankingData( int in_ranking_id = 0, int in_round_id = 0, int in_date_vote_max = 0, string in_end_date = "" )
			{
				ranking_id		= in_ranking_id;
				round_id		= in_round_id;
				date_vote_max	= in_date_vote_max;
				end_date		= in_end_date;
			}

//prm
			public int ranking_id		{ get; protected set; }		//!< 投票対象のランキング
			public int	round_id		{ get; protected set; }		//!< 何回目のランキングか
			public int date_vote_max	{ get; protected set; }		//!< ランキングごとの最大投票可能数
			public string end_date		{ get; protected set; }		//!< 投票ランキング終了日
		}

		//!< チケット情報
		public class TicketData
		{
			public TicketData( int in_use_fan = 0, int in_vote_num = 0 )
			{
				use_fan		= in_use_fan;
				vote_num	= in_vote_num;
			}

//prm
			public int use_fan	{ get; protected set; }		//!< 購入に必要なファンポイント
			public int vote_num	{ get; protected set; }		//!< チケット1個で投票できる数
		}

		//!< 総合上位のキャラ情報
		public class TopRankCharaData
		{
			public TopRankCharaData( int in_ranking_id = 0, int in_chara_id = 0, int in_rank = 0 )
			{
				ranking_id	= in_ranking_id;
				chara_id	= in_chara_id;
				rank		= in_rank;
			}

//prm
			public int ranking_id	{ get; protected set; }		//!< ランキングの開催番号
			public int chara_id		{ get; protected set; }		//!< キャラのID
			public int rank			{ get; protected set; }		//!< キャラの順位(1~3位)
		}
	}
}
