/*
 * Fills up to four bench slots. Init gathers child objects named member1 to member4 into
 * _bench_member, and SetBenchMember, SetMemberDetail and SetSelectCursor then address those slots
 * by list index, so Init must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

namespace Team
{
	public class BenchMember : MonoBehaviour 
	{
		public const int BENCH_MAX = 4;

		[SerializeField]
		private List<GameObject> _bench_member = null;

		public void Init()
		{
			for (int count = 0; count < BENCH_MAX; count++) 
			{
				// A missing child is skipped with no placeholder, so later slots move down: if
				// member2 is absent, member3 becomes index 1. Each call to Init appends again.
				Transform target_child = transform.FindChild("member" + (count + 1));

				if(target_child == null) { continue; }

				GameObject chipObj = target_child.gameObject;
				_bench_member.Add(chipObj);
			}
		}

		public void SetBenchMember(List<int> deck_data)
		{
			// Only the first BENCH_MAX entries are used, and an entry of -1 or less leaves its
			// slot as it was rather than clearing it.
			for (int count = 0; count < deck_data.Count; count++) { 

				if(count >= BENCH_MAX)
				{
					break;
				}

				//何もセットされてない場合はスキップ
				if(deck_data[count] <= -1)continue;

				TeamCharaUnit unit = _bench_member[count].GetComponent<TeamCharaUnit>();

				//instance_idを取得する
				int instance_id = deck_data[count];
				StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData( instance_id );
				// When no character data exists for the instance id, -1 is passed as the type id.
				int type_id = chara_data != null ? chara_data._chara_id : -1;


				unit.Init( type_id, "Default", "front", 50, count, true, -1, -1 );
			}
		}

		public void SetMemberDetail(StdChara.CharaDataEx chara_data, int deck_num)
		{
			// deck_num indexes _bench_member directly, with no range check.
			GameObject member = _bench_member [deck_num];	
			TeamCharaUnit a_unit = member.GetComponent<TeamCharaUnit>();
			a_unit.UpdateIcon(chara_data, true);
		}

		public void SetSelectCursor(int select_num = -1, bool is_bench = true, int mode = 0)
		{
			int comMax = BENCH_MAX;

			// The default select_num of -1 matches no slot and so clears every cursor; the loop
			// stops early if Init found fewer than four slots.
			for (int count = 0; count < comMax; count++) { 
				
				if(count >= BENCH_MAX)
				{
					break;
				}

				//要素が悪さ(due to the lack of elements)を起こすので抜け
				if(_bench_member.Count <= count)
				{
					break;
				}

				TeamCharaUnit unit = _bench_member[count].GetComponent<TeamCharaUnit>();

				//選択されたキャラの処理
				if(select_num == count)
				{
					unit.SetCursor(true, false);
				}
				else
				{
					unit.SetCursor(false, false);
				}

			}
		}

		// Use this for initialization
		void Start () 
		{
		
		}
	
		// Update is called once per frame
		void Update () 
		{
		
		}
	}
}
