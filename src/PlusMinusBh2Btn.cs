/*
 * This is one side of a plus/minus control. It swaps between active and inactive visuals, turns
 * the long-press callback and the button on or off together, and forwards the touch callback,
 * frame count and easing to the long-press component.
 */
using UnityEngine;

//------------------------------
// プラスマイナスボタン2
// contents 
//	＊ボタン
//	(アクティブ、非アクティブ)
//	＊Valid、InValidの切り替え
//------------------------------
public class PlusMinusBh2Btn : MonoBehaviour 
{
	// --------------------------------------------------------------
	// inspector settings
	// --------------------------------------------------------------
	[SerializeField]
	private LongTouchCbVal				_longTouchCb;		// 長押しコールバックボタン
	[SerializeField]
	private ButtonAction				_btn;				// ボタン

	// プラスマイナスボタン
	[SerializeField]
	private GameObject					_active;
	[SerializeField]
	private GameObject					_inactive;



	// ------------------------------
	// 有効設定
	//------------------------------
	public void SetValid( bool isValid )
	{
		// 無効
		if( isValid == false )
		{
			// The two visual objects are optional, but _longTouchCb and _btn are used without
			// checks, so both must be assigned.
			if( _active != null ) 	{  _active.SetActive( false );		}
			if( _inactive != null )	{  _inactive.SetActive( true );		}
			_longTouchCb.Valid 	= false;
			_btn._invalid_flg = true;
		} 
		else
		{
			if( _active != null ) 	{  _active.SetActive( true );		}
			if( _inactive != null )	{  _inactive.SetActive( false );	}
			_longTouchCb.Valid 	= true;
			_btn._invalid_flg = false;
		}
	}

	// ------------------------------
	// コールバック関数登録
	// ------------------------------
	public void SetTouchCallBack( LongTouchCbVal.CallbackValueFunc func )
	{
		// This assigns rather than adds, so a later call replaces the earlier handler.
		_longTouchCb.CallbackFunc = func;
	}

	// ------------------------------
	// ボタン増減フレーム設定
	// ------------------------------
	public void SetMaxFrame( int a_max_frame )
	{
		_longTouchCb.maxFrame = a_max_frame;
	}
	public int GetMaxFrame()
	{
		return _longTouchCb.maxFrame;
	}

	// ------------------------------
	// イージングタイプ設定
	// ------------------------------
	public void SetEaseType( EaseFuncCls.Type ease_type )
	{
		_longTouchCb.SetEaseType( ease_type );
	}
}
