/*
 * Shows a count badge: zero or less hides the object, 1 to 9 shows the low background, 10 and up
 * the high one, with the number as text.
 */
using UnityEngine;
// 変種だらけのナンバーチェック.
public class TabCheck : MonoBehaviour
{
	private int _num = -1;

	[SerializeField]
	private TextUnit _text_num;
	[SerializeField]
	private GameObject _obj_back_low;
	[SerializeField]
	private GameObject _obj_back_high;

	public void SetNum (int a_num = -1) {
		_num = a_num;
		if (_num <= 0) {
			// 何もしなくしていい.
			this.gameObject.SetActive (false);
			return;
		}
		this.gameObject.SetActive (true);
		_obj_back_low.SetActive (_num < 10);
		_obj_back_high.SetActive (_num >= 10);
		_text_num.SetText (_num.ToString (), 0, false);
	}
}
