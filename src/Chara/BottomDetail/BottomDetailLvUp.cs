/*
 * Shows how three stats change between two character snapshots, using two StatusBeforeAfter
 * widgets per stat: one for a changed value and one for an unchanged value. SetData compares each
 * before/after pair, turns on exactly one widget of that pair and turns the other off, then writes
 * both numbers into the visible one.
 */
using UnityEngine;

namespace Chara.BottomDetail
{
	public class BottomDetailLvUp : MonoBehaviour {
		[SerializeField] private StatusBeforeAfter _chgOffense;
		[SerializeField] private StatusBeforeAfter _chgDefense;
		[SerializeField] private StatusBeforeAfter _chgTec;
		[SerializeField] private StatusBeforeAfter _noChgOffence;
		[SerializeField] private StatusBeforeAfter _noChgDefense;
		[SerializeField] private StatusBeforeAfter _noChgTec;

		public void SetData(StdChara.CharaDataEx beforeChara, StdChara.CharaDataEx afterChara)
		{
			// Equal values select the unchanged widget. For example, offense 120 before and 120
			// after hides _chgOffense and shows _noChgOffence with 120 and 120.
			if(beforeChara._offense == afterChara._offense)
			{
				_chgOffense.gameObject.SetActive(false);
				_noChgOffence.gameObject.SetActive(true);
				_noChgOffence.SetVal(beforeChara._offense, afterChara._offense);
			}
			else
			{
				_chgOffense.gameObject.SetActive(true);
				_noChgOffence.gameObject.SetActive(false);
				_chgOffense.SetVal(beforeChara._offense, afterChara._offense);
			}

			if(beforeChara._defense == afterChara._defense)
			{
				_chgDefense.gameObject.SetActive(false);
				_noChgDefense.gameObject.SetActive(true);
				_noChgDefense.SetVal(beforeChara._defense, afterChara._defense);
			}
			else
			{
				_chgDefense.gameObject.SetActive(true);
				_noChgDefense.gameObject.SetActive(false);
				_chgDefense.SetVal(beforeChara._defense, afterChara._defense);
			}

			// The third widget pair is fed from the _pass field.
			if(beforeChara._pass == afterChara._pass)
			{
				_chgTec.gameObject.SetActive(false);
				_noChgTec.gameObject.SetActive(true);
				_noChgTec.SetVal(beforeChara._pass, afterChara._pass);
			}
			else
			{
				_chgTec.gameObject.SetActive(true);
				_noChgTec.gameObject.SetActive(false);
				_chgTec.SetVal(beforeChara._pass, afterChara._pass);
			}
		}
	}
}
