/*
 * Builds the list of campaigns active at a given time and serves them by index. Init loads
 * campaign rows and reward rows separately, each filtered by its own date range. It groups the
 * rewards by period id and attaches each group to the campaign with that id. Construct the
 * manager, call Init, then read; before Init the list is empty.
 */
using GameLib;
using System;
using System.Collections.Generic;
using MedalExchange;

namespace MedalExchange
{
	public class MedalExchangeDataManager {
		// マスターデータ
		private List<MedalExchangeDataM> _medal_exchange_data_m_list;
		private List<MedalExchangeItemDataM> _medal_exchange_item_data_m_list;

		private List<MedalExchangeData> _medal_exchange_data_list;

		public MedalExchangeDataManager()
		{
			_medal_exchange_data_list = new List<MedalExchangeData>();
		}

		public void Init(DateTime time)
		{
			// Init appends without clearing, so a second call adds a second copy of every
			// campaign.
			_medal_exchange_data_m_list = MedalExchangeDataM.GetDataMList( time );
			_medal_exchange_item_data_m_list = MedalExchangeItemDataM.GetDataMList( time );

			Dictionary<int, List<MedalExchangeItemDataM>> medal_exchange_item_data_m_dic = new Dictionary<int, List<MedalExchangeItemDataM>>();

			foreach(MedalExchangeItemDataM data in _medal_exchange_item_data_m_list)
			{
				int period_id = data._period_id;

				if( !medal_exchange_item_data_m_dic.ContainsKey( period_id ) )
				{
					medal_exchange_item_data_m_dic.Add(period_id, new List<MedalExchangeItemDataM>());
				}
				medal_exchange_item_data_m_dic[period_id].Add( data );
			}

			// Campaigns keep the file's iteration order. A campaign with no matching rewards gets
			// a null list, and rewards whose period id matches no loaded campaign are dropped.
			foreach(MedalExchangeDataM data_m in _medal_exchange_data_m_list)
			{
				int period_id = data_m._period_id;
				List<MedalExchangeItemDataM> medal_exchange_item_data_m_list = null;

				if( medal_exchange_item_data_m_dic.ContainsKey( period_id ) )
				{
					medal_exchange_item_data_m_list = medal_exchange_item_data_m_dic[period_id];
				}

				MedalExchangeData data = new MedalExchangeData( data_m, medal_exchange_item_data_m_list );
				_medal_exchange_data_list.Add( data );
			}
		}

		public MedalExchangeData GetMedalExchangeData( int index )
		{
			// An index at or past Count returns null; the index must not be negative.
			if( _medal_exchange_data_list.Count <= index )
			{
				return null;
			}

			return _medal_exchange_data_list [ index ];
		}

		public int GetMedalExchangeDataCount()
		{
			return _medal_exchange_data_list.Count;
		}
		public	int	GetMedalExchangeDataCount_ByHaveItemData()
		{
			int count = 0;
			
			foreach( MedalExchangeData data in _medal_exchange_data_list )
			{
				var item_data = data.GetMedalExchangeItemDataMList();
				if( item_data != null && item_data.Count > 0 )
				{
					count ++;
				}
			}
			
			return count;
			
			
		}
	}
}
