/*
 * Wraps a PlusMinusBehaviour2 so a count can be picked within bounds, and runs a supplied action
 * whenever the value is set or changes. Init sets the bounds and the starting value and registers
 * this object as the control's listener.
 */
using System;
using UnityEngine;

public class CharaSkillPlusMuinus : MonoBehaviour, PlusMinusBehaviour2.IEventCallback
{
	[SerializeField]
	private PlusMinusBehaviour2 _plus_minus;

	private int _min;

	private int _max;

	private Action _callback;

	/// <summary>
	/// True when the chosen count is above zero.
	/// </summary>
	public bool IsConvert
	{
		get
		{
			return _plus_minus.Val > 0;
		}
	}

	public int GetConvert
	{
		get
		{
			return _plus_minus.Val;
		}
	}

	public void SetConvert(int a_val)
	{
		_plus_minus.Val = a_val;
	}

	public void Init(int a_num, int a_min, int a_max, Action a_callback)
	{
		_min = a_min;
		_max = a_max;
		_callback = a_callback;
		_plus_minus.MinVal = _min;
		_plus_minus.MaxVal = _max;
		_plus_minus.AddCallbackInterface(this);
		_plus_minus.SetVal(a_num);
		_plus_minus.CalcMaxFrame();
		// When min is not below max, a_num is written again through the Val setter after SetVal
		// and CalcMaxFrame.
		if (_min >= _max)
		{
			_plus_minus.Val = a_num;
		}
		// Runs the callback once so the display matches the starting value.
		UpdateText();
	}

	public void UpdateText()
	{
		if (_callback != null)
		{
			_callback();
		}
	}

	/// <summary>
	/// Both events ignore their values and only rerun the callback.
	/// </summary>
	public void OnSetValue(int before, int after)
	{
		UpdateText();
	}

	public void OnChgValue(int after, int before, bool isEnd)
	{
		UpdateText();
	}
}
