/*
 * Switches a tab between its on and off objects and passes a check count to its TabCheck; the
 * tab's button is the ScrollControlButton on the off object.
 */
using UnityEngine;

public class TabUnit : MonoBehaviour
{
	[SerializeField]
	GameObject _obj_on;
	[SerializeField]
	GameObject _obj_off;
	[SerializeField]
	TabCheck _check;
	[SerializeField]
	int _check_num = -1;
	private void OnValidate()
	{
		if (_check != null)
		{
			_check.SetNum(_check_num);

		}
	}

	/// <summary>
	/// タブが選択されているときタブを表示する。
	/// </summary>
	public void TabOn () {
		_obj_on.SetActive (true);
		_obj_off.SetActive(false);
	}
	/// <summary>
	/// タブがが選択されていないときタブを表示する。
	/// </summary>
	public void TabOff () {
		_obj_on.SetActive(false);
		_obj_off.SetActive(true);
	}

	public ScrollControlButton GetButton () {
		return _obj_off.GetComponent<ScrollControlButton>();
	}

    /// <summary>
    /// チェック番号をセットする.
    /// </summary>
    /// <param name="num"></param>
	public void SetCheckNum(int num)
	{
		// Without a TabCheck the number is not stored either.
		if (_check != null)
		{
			_check_num = num;
			_check.SetNum(_check_num);
		}
	}
}
