/*
 * Writes a before integer and an after integer as text into two TextUnit labels.
 */
using UnityEngine;

namespace Chara.BottomDetail
{
	public class StatusBeforeAfter : MonoBehaviour {
		[SerializeField] private TextUnit _before;
		[SerializeField] private TextUnit _after;

		public void SetVal(int before, int after)
		{
			_before.SetText(before.ToString());
			_after.SetText(after.ToString());
		}
	}
}
