/*
 * Wraps a PlusMinusBehaviour2 counter used to pick a present count, and calls a single callback
 * after every value change. Init sets the bounds, registers this object for the counter's events
 * and sets the start value, so it must run before the counter is used.
 */
using UnityEngine;

public class CharaPresentPlusMuinus : MonoBehaviour, PlusMinusBehaviour2.IEventCallback {
	[SerializeField]
	private PlusMinusBehaviour2	_plus_minus;

	// 最小値.
	private int	_min;
	// 最大値.
	private int	_max;


	// 渡す数値が0より大きければtrueを返す.
	public bool IsConvert{
		get{
			// True only for a count above zero.
			return (_plus_minus.Val > 0);
		}
	}

	// プレゼ数のPlus_Minusに使用.
	public int GetConvert{
		get{
			return _plus_minus.Val;
		}
	}

	// プレゼントちゃんのプレゼントモーダルを開いたときにアイテムを選択していないときに使用しない
	public void	SetConvert( int a_val ){
		this._plus_minus.Val	=	a_val;
	}

    private System.Action   _callback;

	// Use this for initialization.
	public void	Init( int a_num , int a_min , int a_max , System.Action a_callback ){
        this._min	= a_min;
        this._max = a_max;
        this._callback = a_callback;
        this._plus_minus.MinVal = this._min;
        this._plus_minus.MaxVal = this._max;
		this._plus_minus.AddCallbackInterface( this );
		this._plus_minus.SetVal( a_num );
		this._plus_minus.CalcMaxFrame();
		// When min is at or above max, a_num is written straight to Val after SetVal.
		if( this._min >= this._max ){
			this._plus_minus.Val	=	a_num;
		}
        // Calls the callback once, so the caller shows the start value.
        this.UpdateText();
	}

    public void UpdateText()
    {
        if (this._callback != null)
        {
            this._callback();
        }

    }
	//-----------------------------------------
	// PlusMinusBehaviour2.IEventCallbackの実装.
	//-----------------------------------------
	public void	OnSetValue( int before , int after ){
		this.UpdateText();
	}
	public void	OnChgValue( int after , int before , bool isEnd ){
		this.UpdateText();
	}
	//-----------------------------------------
}
