/*
 * This control turns long presses on its plus and minus buttons into a step offset from the
 * committed value, scaling the float each button reports by the range. While a press is held, the
 * offset sits in _charge and is shown but not committed. When the press ends, the clamped result
 * becomes _val. Each change refreshes the text and button states through UpdateVal and notifies
 * the IEventCallback listeners. SetVal sets a value directly and does not clamp it.
 */
using UnityEngine;
using System.Collections.Generic;

//------------------------------
// PlusMinusボタンのビヘイビア
//------------------------------
public class PlusMinusBehaviour2 : MonoBehaviour
{
	public interface IEventCallback
	{
		void OnSetValue(int before, int after);

		void OnChgValue(int before, int after, bool isEnd);
	}

	[SerializeField] protected PlusMinusBh2Btn				_plus;
	[SerializeField] protected PlusMinusBh2Btn				_minus;
	[SerializeField] protected TextUnit						_valueText;
	protected int											_val;
	protected int											_charge;
	protected int											_minVal;
	protected int											_maxVal = 100;
	[SerializeField] protected bool							_isUseOffset1 = true;
	protected List<IEventCallback>							_cbList = new List<IEventCallback>();

	//セッター,ゲッター
	public int MaxVal { get { return _maxVal; } set { _maxVal = value; } }
	public int MinVal { get { return _minVal; } set { _minVal = value; } }
	public int Val    
	{
		// This includes any offset from a held button, and that offset is the raw charge before
		// clamping.
		get	{ return _val + _charge; }
		set	{ SetVal(value); }
	}

	// 無効化
	public void SetInvalid( bool isEnable )
	{
		_plus.SetValid( isEnable );
		_minus.SetValid( isEnable );
	}

	//------------------------------
	private void Start()
	{
		_plus.SetTouchCallBack( this.plusCallback );
		_minus.SetTouchCallBack( this.minusCallback );
		// Runs the serialized start value through SetVal so the text and buttons match it before
		// the first touch.
		SetVal( _val );
	}

	//------------------------------
	// 値が変化したときのコールバックを登録
	//------------------------------
	public void AddCallbackInterface( IEventCallback cb )
	{
		_cbList.Add( cb );
	}
	public void RemoveAllCallbackInterface()
	{
		_cbList.Clear();
	}


	//------------------------------
	// 値を直接指定する（そのときだけ変化させる）
	//------------------------------
	public void SetVal( int val )
	{
		int beforeVal = _val;

		_val = val;
		UpdateVal( val );

		for( int i=0; i<_cbList.Count; i++ )
		{
			_cbList[i].OnSetValue( beforeVal, _val );
		}
	}

	//表記変更
	protected void UpdateVal( int val )
	{
		if( _valueText != null )
		{
			_valueText.SetText( val.ToString() );
		}

		if( val >= _maxVal )
		{
			_plus.SetValid( false );
		}
		else
		{
			_plus.SetValid( true );
		}

		if( val <= _minVal )
		{
			_minus.SetValid( false );
		}
		else
		{
			_minus.SetValid( true );
		}

		// The second argument is the pending offset. It is 0 after SetVal or a finished press, and
		// the clamped distance from _val while a button is held.
		onChgValueUpdateSub( val, val - _val );
	}

	//タッチして値が変わったときの処理を拡張する
	protected virtual void onChgValueUpdateSub( int total, int charge )
	{
	}

	// ボタンが押されたときのコールバック
	protected virtual void onTouchCallback( int charge, bool isEnd )
	{
		int val = _val;
		val += charge;

		if( val > MaxVal )
		{
			val = MaxVal;
		}
		else if( val < MinVal )
		{
			val = MinVal;
		}

		_charge = charge;
		// Only the final call commits. On that call _val already equals val, so listeners receive
		// the same number twice.
		if( isEnd == true )
		{
			_val    = val;
			_charge = 0;
		}

		Debug.Log( "onTouchCallback " + val + " isEnd:" + isEnd.ToString() );
		UpdateVal( val );
		for( int i = 0; i < _cbList.Count; i++ )
		{
			_cbList[i].OnChgValue( _val, val, isEnd );
		}
	}

	//	plusボタン押されたときのイベント
	private void plusCallback( float val, bool isEnd )
	{
		int target;
		int gap = MaxVal - MinVal;

		if( _isUseOffset1 == true ) {
			// With the offset on, even 0 moves one step. Example: min 0, max 10 gives gap 10, and
			// 0 maps to 1, 0.5 to 5 and 1 to 10. With the offset off, 0 maps to 0.
			target = (int)( val * (gap-1) ) + 1;
		} else {
			target = (int)( val * gap );
		}

		onTouchCallback( target, isEnd );
	}

	//	minusボタン押されたときのイベント
	private void minusCallback( float val, bool isEnd )
	{
		int target;
		int gap = MaxVal - MinVal;

		if( _isUseOffset1 == true ) {
			target = - ( (int)(val * (gap-1)) + 1 );
		} else {
			target = - (int)( val * gap );
		}

		onTouchCallback( target, isEnd );
	}

	// ボタンフレーム増減
	public void SetMaxFrame( int a_max_frame )
	{
		_plus.SetMaxFrame( a_max_frame );
		_minus.SetMaxFrame( a_max_frame );
	}
	public int GetMaxFrame_Plus()
	{
		return _plus.GetMaxFrame();
	}
	public int GetMaxFrame_Minus()
	{
		return _minus.GetMaxFrame();
	}

	// イージングタイプの変更
	public void SetEaseType( EaseFuncCls.Type ease_type )
	{
		_plus.SetEaseType( ease_type );
		_minus.SetEaseType( ease_type );
	}

	// ボタンフレームを段階数に合わせてセット
	public void CalcMaxFrame()
	{
		int one_frame = 10;
		int max_frame = 100;

		int cnt = _maxVal - _minVal;
		if( cnt <= 0 ){ return; }

		// Ten frames per step, capped at 100: a range of 4 gives 40 frames and a range of 20 gives
		// 100. A range of zero or less leaves the frames unchanged.
		int frame = one_frame * cnt;
		if( frame > max_frame ){ frame = max_frame; }

		_plus.SetMaxFrame( frame );
		_minus.SetMaxFrame( frame );
	}
}
