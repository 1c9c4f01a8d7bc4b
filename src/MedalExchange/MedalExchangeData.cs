/*
 * Wraps one campaign row with its rewards and the filter and sort choices a screen keeps for it.
 * The constructor sorts each reward by object type: character rewards go into a
 * MedalExchangeCharaDataList and plain item rewards into a separate list, while the full list is
 * kept as given. Rewards of any other type appear only in the full list. The filter and sort
 * fields hold their enum defaults until a setter is called.
 */
using System.Collections.Generic;

namespace MedalExchange
{
	public class MedalExchangeData
	{
		private MedalExchangeDataM _medal_exchange_data_m;
		private List<MedalExchangeItemDataM> _medal_exchange_item_data_m_list;

		private MedalExchangeCharaDataList _medal_exchange_chara_data_dic;
		private List<MedalExchangeItemDataM> _medal_exchange_item_data_m_list_only_item;

		// 変数
		private MedalExchangeSortDialog.FILTER_BTN _filter;
		private MedalExchangeSortDialog.SORT_BTN _sort;

		private MedalExchangeItemSortDialog.FILTER_BTN _filter_item;


		public MedalExchangeData(MedalExchangeDataM medal_exchange_data_m, List<MedalExchangeItemDataM> medal_exchange_item_data_m_list )
		{
			_medal_exchange_data_m = medal_exchange_data_m;
			_medal_exchange_item_data_m_list = medal_exchange_item_data_m_list;

			_medal_exchange_chara_data_dic = new MedalExchangeCharaDataList();
			_medal_exchange_item_data_m_list_only_item = new List<MedalExchangeItemDataM>();

			// The list is null when the manager found no rewards for this campaign's period id,
			// and both derived collections then stay empty. Each entry needs a non-null
			// _item_obj_data, which MedalExchangeItemDataM.GetDataMList ensures for the rows it
			// returns.
			if( _medal_exchange_item_data_m_list != null ) {
				foreach(MedalExchangeItemDataM value in _medal_exchange_item_data_m_list)
				{
					if(value._item_obj_data._type == ObjectManager.OBJECT_TYPE_CHARA)
					{
						_medal_exchange_chara_data_dic.Add(value);
					}
					else if(value._item_obj_data._type == ObjectManager.OBJECT_TYPE_ITEM)
					{
						_medal_exchange_item_data_m_list_only_item.Add(value);
					}
				}
			}
		}

		public MedalExchangeDataM GetMedalExchangeDataM()
		{
			return _medal_exchange_data_m;
		}
		public MedalExchangeCharaDataList GetMedalExchangeCharaDataList()
		{
			return _medal_exchange_chara_data_dic;
		}

		public List<MedalExchangeItemDataM> GetMedalExchangeItemDataMListOnlyItem()
		{
			return _medal_exchange_item_data_m_list_only_item;
		}
		public List<MedalExchangeItemDataM> GetMedalExchangeItemDataMList()
		{
			// May be null, unlike the two derived collections.
			return _medal_exchange_item_data_m_list;
		}

		public MedalExchangeSortDialog.FILTER_BTN GetFilter()
		{
			return _filter;
		}
		public void SetFilter( MedalExchangeSortDialog.FILTER_BTN filter )
		{
			_filter = filter;
		}

		public MedalExchangeSortDialog.SORT_BTN GetSort()
		{
			return _sort;
		}
		public void SetSort( MedalExchangeSortDialog.SORT_BTN sort )
		{
			_sort = sort;
		}

		public MedalExchangeItemSortDialog.FILTER_BTN GetFilterItem()
		{
			return _filter_item;
		}
		public void SetFilterItem( MedalExchangeItemSortDialog.FILTER_BTN filter )
		{
			_filter_item = filter;
		}


		public	bool	IsOnlyItem()
		{
			// A campaign with no rewards (list null) counts as an empty list. True only when every reward is
			// type 2; one character or type 3 reward makes it false.
			int count = ( _medal_exchange_item_data_m_list != null ) ? _medal_exchange_item_data_m_list.Count : 0;
			return count == _medal_exchange_item_data_m_list_only_item.Count; 
		}
	}
}
