/*
 * Collects up to TEAM_DEFENCE_NUM characters for defence in a fixed array and runs their attack AI
 * once per update. Characters are added with AddDefenceChara; when the array is full, the one
 * farthest from the ball holder is evicted first. Update runs each stored character's
 * Update_Attack and then empties every slot, so characters must be added again before each Update.
 * Startup allocates the array and must be called before any other method.
 */
using UnityEngine;

namespace LeagueGame2
{
	//----------------------------------
	// TeamAIクラス.
	//----------------------------------
	public class TeamAI
	{
		private LeagueGame2 _league = null;

		// DEFENCEキャラ.
		public static int TEAM_DEFENCE_NUM = 2;
		private Chara[] _defence_ary = null;

		//----------------------------------
		// [初期化]
		//----------------------------------
		public TeamAI()
		{
		}

		//----------------------------------
		// [起動]
		//----------------------------------
		public void Startup(LeagueGame2 league)
		{
			_league = league;

			// The length is fixed here; later changes to TEAM_DEFENCE_NUM do not resize it, and
			// the loops use Length.
			_defence_ary = new Chara[TEAM_DEFENCE_NUM];
		}

		//----------------------------------
		// [DEFENCEキャラの数を取得]
		//----------------------------------
		public int GetDefenceCharaNum()
		{
			int num = 0;
			for (int i = 0; i < _defence_ary.Length; i++)
			{
				if (_defence_ary[i] == null) continue;
				num++;
			}
			return num;
		}

		//----------------------------------
		// [DEFENCEキャラの空きインデックスを取得]
		//----------------------------------
		int GetFreeIndex()
		{
			for (int i = 0; i < _defence_ary.Length; i++)
			{
				if (_defence_ary[i] == null) return i;
			}
			// -1 means every slot is filled.
			return -1;
		}

		//----------------------------------
		// [DEFENCEキャラを追加]
		//----------------------------------
		public void AddDefenceChara(Chara chara)
		{
			// DEFENCEキャラの数を取得.
			int defence_num = GetDefenceCharaNum();
			// DEFENCEキャラ数がオーバー.
			if (defence_num >= TEAM_DEFENCE_NUM)
			{
				// 一番遠くのキャラ削除.
				RemoveDefenceChara_FarChara();
			}

			// DEFENCEキャラの空きインデックスを取得.
			int free_idx = GetFreeIndex();
			// The add is skipped only if no slot was found.
			if (free_idx >= 0)
			{
				// 入れる.
				_defence_ary[free_idx] = chara;
			}
		}

		//----------------------------------
		// [DEFENCEキャラを削除]
		//----------------------------------
		public void RemoveDefenceChara(Chara chara)
		{
			for (int i = 0; i < _defence_ary.Length; i++)
			{
				if (_defence_ary[i] == null) continue;

				// Every slot holding this character is cleared, since AddDefenceChara does not
				// reject duplicates.
				if (_defence_ary[i] == chara)
				{
					_defence_ary[i] = null;
				}
			}
		}

		//----------------------------------
		// [DEFENCEキャラを削除(インデックス指定)]
		//----------------------------------
		public void RemoveDefenceChara_Index(int index)
		{
			_defence_ary[index] = null;
		}

		//----------------------------------
		// [一番遠くのDEFENCEキャラを削除]
		//----------------------------------
		public void RemoveDefenceChara_FarChara()
		{
			// ボールへの距離.
			float dist = 0.0f;
			// 元のキャラ.
			Chara before_chara = _league.GetBallChara();
			// 遠くの人のインデックス.
			int far_index = 0;
			// Compares squared distances to the ball holder; ties go to the later slot because of
			// >=. Example: squared distances 9 and 4 remove slot 0.
			for (int i = 0; i < _defence_ary.Length; i++)
			{
				if (_defence_ary[i] == null) continue;

				// 現在の距離.
				// ルートしない距離.
				float now_dist = Common.GetCalcPointLengthSqr(before_chara._pos,
					_defence_ary[i]._pos);
				// 現在の距離が大きかったら、記憶.
				if (now_dist >= dist)
				{
					dist = now_dist;
					far_index = i;
				}
			}
			// If every slot is empty, far_index stays 0 and that empty slot is cleared again.
			RemoveDefenceChara_Index(far_index);
		}

		//----------------------------------
		// [DEFENCEキャラの一覧]
		//----------------------------------
		public Chara[] GetDefenceCharaAry()
		{
			// Returns the live array, including null slots, which Update later clears.
			return _defence_ary;
		}

		//----------------------------------
		// [攻撃]
		//----------------------------------
		public void Update()
		{
			// DEFENCEキャラの一覧
			for (int i = 0; i < _defence_ary.Length; i++)
			{
				if (_defence_ary[i] == null) continue;

				// ディフェンスAI.
				_defence_ary[i].GetCharaAI().Update_Attack();
			}

			// DEFENCEキャラをクリア.
			ClearDefenceAry();
		}

		//----------------------------------
		// [DEFENCEキャラをクリア]
		//----------------------------------
		void ClearDefenceAry()
		{
			for (int i = 0; i < _defence_ary.Length; i++)
			{
				_defence_ary[i] = null;
			}
		}
	}
}
