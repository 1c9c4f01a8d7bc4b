/*
 * Turns a press-and-hold into a value from 0 to 1 passed to a callback. The component stays
 * disabled except during a hold, so Update only counts frames while the pointer is down. mainFunc
 * divides the frame count by _maxFrame, runs the result through the ease function, and calls the
 * callback with isEnd false each frame. It calls it once more with isEnd true on release, on exit,
 * or on a deferred invalidation.
 */
using System;
using UnityEngine;

public class LongTouchCbVal : MonoBehaviour {
	#region public.

	public delegate void CallbackValueFunc(float val, bool isEnd);

	//拡大速度の設定
	[SerializeField]
	private int		_maxFrame	= 100;
	public int maxFrame{
		set{
			_maxFrame = value;
		}
		get{
			return _maxFrame;
		}
	}


	// 初期化してから使ってください.
	public virtual void	SetFirst() {
		_cnt			= 0;
		_isStart		= false;
		_isValid		= true;
		_reserveInvalid	= false;
	}

	/// <summary>
	/// Sends the final value with isEnd true, then disables the component so Update stops counting.
	/// </summary>
	public virtual void	OnMouseUp() {
		if( !IsValid() ) return;
		mainFunc(true);
		this.enabled = false;
		_isStart = false;
	}

	/// <summary>
	/// Resets the count and enables Update without checking validity; Update and mainFunc do that
	/// check.
	/// </summary>
	public virtual void	OnMouseDown() {
		_cnt			= 0;
		_isStart		= true;
		this.enabled	= true;
	}

	// OnMouseDown -> OnMouseExit となるとOnMouseUpする機会がなくなるため.
	public virtual void	OnMouseExit() {
		mainFunc(true);
		this.enabled = false;
		_isStart = false;
	}


	public bool				Valid {
		set{
			// _reserveInvalidがtrueの場合は処理が終わるまでは無効にしない.
			if( !value && _isStart ) {
				_reserveInvalid = true;
			}
			_isValid			= value;
		}
	}


	// 補正方法を指定.
	public EaseFuncCls		EaseFunc {
		set{ _easeFunc = value; }
	}

	// コールバック.
	public CallbackValueFunc	CallbackFunc {
		set{ _func = value; }
	}

	#endregion

	#region private & protected.

	[SerializeField]
	private EaseFuncCls.Type	_easeType	= EaseFuncCls.Type.QuarticIn;
	private EaseFuncCls			_easeFunc;

	//コールバック用
	private CallbackValueFunc	_func		= null;

	private int					_cnt;
	private bool				_isValid	= true;

	//チャージ速度の上限を無視するか
	[SerializeField]
	private bool				_isOverCharge;
	private bool				_isStart;
	private bool				_reserveInvalid;

	public void SetEaseType(EaseFuncCls.Type ease_type)
	{
		_easeType	= ease_type;
		// Builds the ease function right away; Start only builds one if none exists yet.
		this._easeFunc		= EaseFuncCls.GetEaseFuncCls( _easeType );
	}

	// Use this for initialization
	private void Start() {
		this.enabled= false;
		_cnt		= 0;
		_isStart	= false;
		if( _easeFunc == null ) {
			_easeFunc	= EaseFuncCls.GetEaseFuncCls( _easeType );
		}
	}

	// Update is called once per frame
	private void Update() {
		if( !IsValid() ) return;
		++_cnt;
		// Without overcharge the count stops at _maxFrame. With _maxFrame 100, 150 held frames
		// give val 1.0; with overcharge val becomes 1.5 and the eased result is not clamped.
		if( !_isOverCharge && _cnt >= _maxFrame ) {
			_cnt = _maxFrame;
		}
		if( _reserveInvalid ) {
			mainFunc(true);
			_reserveInvalid	= false;
			_isValid		= false;
			_isStart		= false;
			this.enabled	= false;
		}
		else {
			mainFunc(false);
		}
	}

	private void mainFunc(bool isEnd) {
		if( !IsValid() ) return;
		if( !_isStart ) return;
		float val = (_cnt/((float)_maxFrame));
		float result = _easeFunc.func( val, 0.0f, 1.0f );
		if( !_isOverCharge && result > 1.0f ) {
			result = 1.0f;
		}

		if( _func != null ) {
			_func( result, isEnd );
		}
	}

	private bool IsValid() {
		// A reserved invalidation still counts as valid, so the final callback is not skipped.
		if( _isValid || _reserveInvalid ) {
			return true;
		}
		return false;
	}


	#endregion
}
