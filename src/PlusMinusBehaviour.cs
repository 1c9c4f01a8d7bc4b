/*
 * Holds an integer between a minimum and a maximum that two buttons step by AddValSize. Start
 * wires the minus and plus buttons to SetVal, which clamps the value, refreshes the text, and
 * disables each button once the value reaches its limit. SetVal then calls every registered
 * callback with the old and new value. Subclasses can extend the display refresh through
 * onChgValueUpdateSub.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// パラメータ数字の足し引きをするボタン制御
/// </summary> 
public class PlusMinusBehaviour : MonoBehaviour
{
	/// <summary>
	/// コールバック
	/// </summary> 
	public interface IEventCallback
	{
		void OnChgValue(int before, int after);
	}

	[SerializeField]protected ButtonAction _plusBtn;
	[SerializeField]protected ButtonAction _minusBtn;
	[SerializeField]protected TextUnit _valueText;
	
	protected int _val;						// 現在の値
	protected int _minVal;						// パラメータの最小値
	protected int _addValSize = 1;				// パラメータの1回の増減数：デフォルト 1
	protected int _maxVal = 100;				// パラメータの最大値
	protected List<IEventCallback> _cbList =  new List<IEventCallback>();

	/// <summary>
	/// パラメータの1回の増減数
	/// </summary> 
	public int AddValSize
	{
		get{ return _addValSize; }
		set{ _addValSize = value; }
	}

	/// <summary>
	/// パラメータの最大値
	/// </summary> 
	public int MaxVal
	{
		get{ return _maxVal; }
		set{ _maxVal = value; }
	}

	/// <summary>
	/// パラメータの最小値
	/// </summary> 
	public int MinVal
	{
		get{ return _minVal; }
		set{ _minVal = value; }
	}

	/// <summary>
	/// 現在の値
	/// </summary> 
	public int Val
	{
		get{ return _val; }
		// Assigning Val goes through SetVal, so the value is clamped and the callbacks fire.
		set{ SetVal(value); }
	}
	
	//ボタンの効果をOFF
	public void fncButtonOff()
	{
		// The next onChgValueUpdate, which every SetVal runs, re-enables any button that is not at
		// its limit.
		_plusBtn._invalid_flg = true;
		_minusBtn._invalid_flg = true;
	}

	/// <summary>
	/// Start this instance.
	/// </summary> 
	void Start()
	{
		// The lambdas read _val and _addValSize at click time, so a later change to AddValSize
		// takes effect.
		_minusBtn.SetActionFunction(() => SetVal(_val - _addValSize));
		_plusBtn.SetActionFunction(() => SetVal(_val + _addValSize));

		// Shows the starting value and sets the button states before any click; limits changed
		// after Start take effect on the next SetVal.
		onChgValueUpdate();
	}


	/// <summary>
	/// 値を代入します
	/// </summary> 
	public virtual void SetVal( int val )
	{
		int old_val = _val;

		// プラスマイナスの制限チェック
		int set_val = val;

		if( val < _minVal ) 
		{
			set_val = _minVal;
		}
		else if( val > _maxVal ) 
		{
			set_val = _maxVal;
		}
		_val = set_val;

		// ボタンを押せなくしたりを表示更新
		onChgValueUpdate();

		// 終わったら値が変わっているので、コールバックを返す
		for(int i=0; i<_cbList.Count; ++i)
		{
			// Callbacks run even when clamping leaves the value unchanged: SetVal(150) with _val
			// already 100 and a max of 100 reports (100, 100).
			_cbList[i].OnChgValue( old_val, _val );
		}
	}
	
	public void AddCallbackInterface(IEventCallback cb)
	{
		_cbList.Add(cb);
	}
	public void RemoveAllCallbackInterface()
	{
		_cbList.Clear();
	}
	
	/// <summary>
	/// 値を変化した時、ボタンの表示に反映
	/// </summary> 
	protected virtual void onChgValueUpdate()
	{
		if( _valueText != null )
		{
			_valueText.SetText( _val.ToString() , 0 , false);
		}

		if( _val >= _maxVal )
		{
			_plusBtn._invalid_flg = true;
		}
		else
		{
			_plusBtn._invalid_flg = false;
		}
		
		if( _val <= _minVal )
		{
			
			_minusBtn._invalid_flg = true;
		}
		else
		{
			_minusBtn._invalid_flg = false;
		}
		
		onChgValueUpdateSub();
	}
	
	protected virtual void onChgValueUpdateSub()
	{
	}
}
