/*
 * Groups a campaign's character rewards by character id and then by costume id, so a screen can
 * fetch every costume offered for one character. Add fills the two-level map,
 * GetMedalExchangeDataMDicByCharaId reads one inner map, and GetCharaMasterDataDic looks up each
 * stored character id through GameMgr.
 */
using GameLib;
using System.Collections.Generic;

namespace MedalExchange
{
	public class MedalExchangeCharaDataList {
		/// <summary>
		/// Outer key is _item_obj_data._id and inner key is _item_obj_data._chara_costume; an inner
		/// map is created the first time its character is added.
		/// </summary>
		private Dictionary<int, Dictionary<int, MedalExchangeItemDataM>> _data_m_chara_id_costume_id_dic = new Dictionary<int, Dictionary<int, MedalExchangeItemDataM>>();

		public MedalExchangeCharaDataList()
		{
		}

		public void Add(MedalExchangeItemDataM data_m )
		{
			int chara_id = data_m._item_obj_data._id;			// キャラID
			int chara_costume = data_m._item_obj_data._chara_costume;	// 衣装ID

			if( !_data_m_chara_id_costume_id_dic.ContainsKey( chara_id ) )
			{
				_data_m_chara_id_costume_id_dic.Add( chara_id, new Dictionary<int, MedalExchangeItemDataM>() );
			}

			// The first row for each character and costume pair wins. A later row with the same
			// pair is dropped without error.
			if( !_data_m_chara_id_costume_id_dic[chara_id].ContainsKey( chara_costume ) )
			{
				_data_m_chara_id_costume_id_dic[chara_id].Add( chara_costume, data_m );
			}
		}

		public Dictionary<int, MedalExchangeItemDataM> GetMedalExchangeDataMDicByCharaId(int chara_id)
		{
			if( !_data_m_chara_id_costume_id_dic.ContainsKey( chara_id ) )
			{
				return null;
			}

			return _data_m_chara_id_costume_id_dic[chara_id];
		}

		public Dictionary<int, CharaMasterData> GetCharaMasterDataDic()
		{
			// An empty list yields null, not an empty map, so callers must check for null.
			if(_data_m_chara_id_costume_id_dic.Count == 0)
			{
				return null;
			}

			Dictionary<int, CharaMasterData> chara_master_data = new Dictionary<int, CharaMasterData>();
			foreach(KeyValuePair<int, Dictionary<int, MedalExchangeItemDataM>> value in _data_m_chara_id_costume_id_dic)
			{
				int chara_id = value.Key;

				CharaMasterData masterData = GameMgr.GetInstance().GetCharaMasterData(chara_id);
				chara_master_data.Add(chara_id, masterData);

			}
			return chara_master_data;
		}
	}
}
