/*
 * Wraps a PlusMinusBehaviour2 counter that moves an amount from one total to another and shows
 * both bases and both results. Init stores the bases and bounds and registers this object for the
 * counter's callbacks. Each set or change of the value then runs UpdateText, which recomputes the
 * labels and invokes the optional callback.
 */
using UnityEngine;

public class CharaFavorPlusMinus : MonoBehaviour, PlusMinusBehaviour2.IEventCallback {
	[SerializeField] private PlusMinusBehaviour2 _plus_minus;
	[SerializeField] private TextUnit _text_favor_from_base;
	[SerializeField] private TextUnit _text_favor_from;
	[SerializeField] private TextUnit _text_favor_to_base;
	[SerializeField] private TextUnit _text_favor_to;

	private int _from_base;
	private int _to_base;
	private int _min;
	private int _max;
	private System.Action _callback;

	//変換するかどうか
	public bool IsConvert
	{
		// True only when the counter value is positive.
		get { return _plus_minus.Val > 0; }
	}

	//変換した数
	public int GetConvert
	{
		get { return _plus_minus.Val; }
	}

	public void SetConvert(int a_val)
	{
		_plus_minus.Val = 0;
		UpdateText();
	}

	public void Init(int a_from_base, int a_to_base, int a_min, int a_max, System.Action a_callback)
	{
		_from_base = a_from_base;
		_to_base = a_to_base;
		_min = a_min;
		_max = a_max;
		_callback = a_callback;

		_text_favor_from_base.SetText(_from_base.ToString(), 0, true);
		_text_favor_from.SetText(_from_base.ToString(), 0, true);
		_text_favor_to_base.SetText(_to_base.ToString(), 0, true);
		_text_favor_to.SetText(_to_base.ToString(), 0, true);

		_plus_minus.MinVal = _min;
		_plus_minus.MaxVal = _max;
		_plus_minus.AddCallbackInterface(this);
		_plus_minus.CalcMaxFrame();

		// When the bounds leave no range, the counter is forced to 0.
		if (_min >= _max)
		{
			_plus_minus.Val = 0;
		}

		UpdateText();
	}

	public void UpdateText()
	{
		// For example, bases 50 and 20 with the counter at 5 show 45 and 25.
		_text_favor_from.SetText((_from_base - _plus_minus.Val).ToString(), 0, true);
		_text_favor_to.SetText((_to_base + _plus_minus.Val).ToString(), 0, true);

		if (_callback != null)
		{
			_callback();
		}
	}

	/// <summary>
	/// 設定した時に呼ばれる
	/// </summary>
	public void OnSetValue(int before, int after)
	{
		UpdateText();
	}

	/// <summary>
	/// 変化させた時に呼ばれる
	/// </summary>
	public void OnChgValue(int after, int before, bool isEnd)
	{
		UpdateText();
	}
}
