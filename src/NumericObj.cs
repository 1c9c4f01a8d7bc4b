using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows a number with one digit sprite per slot. The slots are the child sprites of this object;
/// slot 0 holds the ones digit, slot 1 the tens, and so on, so 405 lights three slots. Slots above
/// the number's length are hidden.
/// </summary>
public class NumericObj : MonoBehaviour
{
	//!< 桁のスプライト(0が一の位)
	[SerializeField]
	private SpriteRenderer[] _digit = null;

	//!< 0～9の数字スプライト
	[SerializeField]
	private Sprite[] _num_sprite = null;

	//!< 左詰め
	[SerializeField]
	private bool _left_packing = false;

	private Vector3[] _slot_pos = null;

	/// <summary>
	/// Collects the slots when the inspector gave none: the child sprites from right to left.
	/// </summary>
	public void Startup()
	{
		if (_digit == null || _digit.Length == 0)
		{
			List<SpriteRenderer> list = new List<SpriteRenderer>();
			foreach (Transform child in this.transform)
			{
				SpriteRenderer spr = child.GetComponent<SpriteRenderer>();
				if (spr != null)
				{
					list.Add(spr);
				}
			}
			list.Sort((a, b) => b.transform.localPosition.x.CompareTo(a.transform.localPosition.x));
			_digit = list.ToArray();
		}

		_slot_pos = new Vector3[_digit.Length];
		for (int i = 0; i < _digit.Length; i++)
		{
			_slot_pos[i] = _digit[i].transform.localPosition;
		}
	}

	public void SetLeftPacking(bool a_flg)
	{
		_left_packing = a_flg;
	}

	/// <summary>
	/// a_sign (a "+" or "×" object, may be null) is moved to the slot just above the highest digit
	/// when there is one. Digits that do not fit in the slots are dropped.
	/// </summary>
	public void SetNum(long a_num, GameObject a_sign = null)
	{
		if (_slot_pos == null)
		{
			Startup();
		}

		string num = a_num.ToString();
		int len = num.Length;
		// Left packing starts the highest digit in the leftmost slot.
		int shift = (_left_packing && len < _digit.Length) ? _digit.Length - len : 0;

		for (int i = 0; i < _digit.Length; i++)
		{
			if (i >= len)
			{
				_digit[i].gameObject.SetActive(false);
				continue;
			}
			int n = num[len - 1 - i] - '0';
			_digit[i].gameObject.SetActive(true);
			if (_num_sprite != null && 0 <= n && n < _num_sprite.Length)
			{
				_digit[i].sprite = _num_sprite[n];
			}
			_digit[i].transform.localPosition = _slot_pos[i + shift];
		}

		if (a_sign != null && len + shift < _slot_pos.Length)
		{
			a_sign.transform.localPosition = _slot_pos[len + shift];
		}
	}

	/// <summary>
	/// The slot object of the given digit position (0 = ones), or null past the last slot.
	/// </summary>
	public GameObject GetNumObjcet(int a_index)
	{
		if (_slot_pos == null)
		{
			Startup();
		}
		if (a_index < 0 || a_index >= _digit.Length)
		{
			return null;
		}
		return _digit[a_index].gameObject;
	}

	public void SetActive(bool a_active)
	{
		this.gameObject.SetActive(a_active);
	}
}
