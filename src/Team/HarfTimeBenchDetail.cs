/*
 * Fills up to four bench member slots on the half-time screen, each through its BenchMemberDetail
 * component. Slots can be filled together or one at a time, shown or hidden by index, and updated
 * with the position index that the half-time edit manager gives for a chosen character.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

namespace Team
{
	//! ハーフタイムシーンベンチメンバー詳細
	public class HarfTimeBenchDetail : MonoBehaviour 
	{
		/// <summary>
		/// _bench_member needs at least this many entries, because SetBenchMember indexes every
		/// slot up to it.
		/// </summary>
		public const int BENCH_MAX = 4;
		[SerializeField] List<GameObject> _bench_member;

		int _memberNum = 0;
		/// <summary>
		/// ベンチメンバーの詳細をセットする
		/// </summary>
		public void SetBenchMember(List<StdChara.CharaDataEx> deck_data)
		{
			// With 2 members, slots 0 and 1 are filled and slots 2 and 3 are hidden. Members
			// beyond the fourth are ignored. Filled slots are not activated here; ShowMemberDetail
			// does that.
			_memberNum = deck_data.Count;

			//ベンチメンバー外を非表示にする
			for( int i = 0; i < BENCH_MAX; i++)
			{
				if(_memberNum <= i)
				{
					_bench_member[i].SetActive(false);
					continue;
				}
				
				StdChara.CharaDataEx chara_data = deck_data[i];

				// ベンチメンバーの情報をセット
				BenchMemberDetail deck_num = _bench_member[i].GetComponent<BenchMemberDetail>();

				deck_num.SetCharaDetail(chara_data,i);

			}
		}


		public void SetBenchMemberOne(StdChara.CharaDataEx chara_data, int deck_num)
		{
			// ベンチメンバーの情報をセット
			BenchMemberDetail member = _bench_member[deck_num].GetComponent<BenchMemberDetail>();
			// deck_num is used both as the slot index and as the number passed to the slot.
			member.SetCharaDetail(chara_data,deck_num);
		}
		// ベンチメンバーを表示
		public void ShowMemberDetail(int deck_num)
		{
			_bench_member[deck_num].SetActive(true);
		}
		// ベンチメンバーを非表示
		public void HideMemberDetail(int deck_num)
		{
			_bench_member[deck_num].SetActive(false);
		}

		public void SetPositionMaching( StdChara.CharaDataEx chara_data )
		{
			// Stays -1 when the character is null or the half-time edit manager is not active;
			// every slot receives the same value.
			int affi_pos = -1;
			CommonManager cmn_mgr = GameMgr.GetInstance().GetActiveCommonMgr();
			if( chara_data != null && cmn_mgr.GetType() == typeof(HarfTimeEditManager) )
			{
				affi_pos = ((HarfTimeEditManager)cmn_mgr).GetAffiliationPositionIndex( chara_data.GetGlobalManId() );
			}
			for( int i = 0; i < _bench_member.Count; i++ )
			{
				BenchMemberDetail member = _bench_member[i].GetComponent<BenchMemberDetail>();
				member.SetPositionMaching( affi_pos );
			}
		}

		void Start()
		{
		}

		void Update()
		{
		}
	}
}
