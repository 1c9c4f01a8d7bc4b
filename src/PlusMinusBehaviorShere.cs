/*
 * Several sphere gauges share one capped total. Each gauge clamps its value to its own min and
 * max, then sends only the change to a shared PlusMinusBehaviorShereData, which adds it to the
 * total, pins the total at the cap and returns the excess for the gauge to give back. Gauges join
 * through AddPlusMinusBehaviour, which links both sides, and every refresh asks the data object to
 * lock or unlock the plus buttons of all registered gauges.
 */
using UnityEngine;
using System.Collections.Generic;

// PlusMinusBehaviourを使って球体ゲージを表示、変更する
public class PlusMinusBehaviourShere : PlusMinusBehaviour
{	
	protected PlusMinusBehaviorShereData _shere_data;

	// 共有データを設定
	public void SetShereData( PlusMinusBehaviorShereData shere_data )
	{
		_shere_data = shere_data;
	}

	// プラスボタンの使用制限
	public void SetPlusInvalid( bool isEnable )
	{
		// 最大値の場合は無効
		if ( int.Parse( _valueText._text ) >= _maxVal )
		{
			isEnable = false;
		}
		_plusBtn._invalid_flg = !isEnable;
	}

	// 無効かどうか
	public bool IsInvalid()
	{
		return !( Val >= MaxVal );
	}

	// 値の更新
	public override void SetVal( int val )
	{
		int ben = _val;

		int update_val = val;
		if( val < _minVal )
		{
			update_val = _minVal;	
		}
		else
		if( val > _maxVal )
		{
			update_val = _maxVal;
		}

		// 通知がある場合は通知を行う
		if( _shere_data != null )
		{
			// Example: total 8 of max 10, and this gauge goes from 3 to 7. The delta of 4 makes
			// the total 12, so 2 comes back as over, the total stays at 10 and this gauge keeps 5.
			int change_val = update_val - ben;
			if( change_val != 0 )
			{
				int over = _shere_data.AddAndReturnOverVal( change_val );
				
				// 結果値の更新
				update_val -= over;
			}
		}

		// 結果を保存
		_val = update_val;
		onChgValueUpdate();

		for( int i=0; i<_cbList.Count; i++ )
		{
			_cbList[i].OnChgValue( ben, _val );
		}
	}

	// テキストを更新
	protected override void onChgValueUpdate()
	{
		if( _valueText != null )
		{
			_valueText.SetText( _val.ToString() );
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

		// 合計が最大値ならプラスになっているボタンをロックをかける
		if ( _shere_data != null )
		{
			// is_invalid is true while the shared total is below its max, and then gauges with
			// room get their plus button back. At the max, SetInvalid(false) locks every plus
			// button.
			bool is_invalid = !_shere_data.IsMax();
			
			_shere_data.SetInvalid( is_invalid );
		}
	}
}

// PlusMinusBehaviourShereのデータクラス
public class PlusMinusBehaviorShereData
{
	public int _total_val;
	public int _max;
	public bool _is_max;
	 
	// 最大値を超えたときの処理
	private DelegateFunc _max_call_back;

	// 最大値を超えていないときの処理
	private DelegateFunc _not_max_call_back;
	
	// リスト
	private  List< PlusMinusBehaviourShere > _list = new List< PlusMinusBehaviourShere >();

	public PlusMinusBehaviorShereData( int total_val, int max )
	{
		_total_val = total_val;
		_max = max;
		_is_max = false;
	}

	// 加算
	public int AddAndReturnOverVal( int add )
	{
		_total_val += add;

		int over = 0;
		// At or over the cap the excess is returned. The max and not-max callbacks fire only when
		// _is_max flips, so repeated changes on the same side don't call them again.
		if ( IsMax() ) 
		{
			over = _total_val - _max;
			_total_val = _max;

			// 最大を超えた時の処理(多重処理回避
			if ( !_is_max )
			{
				_is_max = true;
				_max_call_back();
			}
		}
		else
		{
			// 最大より少ない時の処理(多重処理回避
			if ( _is_max )
			{
				_is_max = false;
				_not_max_call_back();
			}
		}

		return over;
	}

	// プラスボタンの使用不可設定をする
	public void SetInvalid( bool is_invalid )
	{
		for ( int i = 0; i < _list.Count; i++ )
		{
			bool set_flg = is_invalid;
			if ( is_invalid )
			{
				if ( _list[i].IsInvalid() )
				{
				}
				else
				{
					set_flg = false;
				}
			}
			_list[i].SetPlusInvalid( set_flg );
		}
	}

	// 全体値が最大かどうか
	public bool IsMax()
	{
		return _total_val >= _max;
	}

	// 追加
	public void AddPlusMinusBehaviour( PlusMinusBehaviourShere add )
	{
		// 親の登録
		add.SetShereData( this );

		// 追加
		_list.Add( add );
	}


	// 全体値が最大値を超えたときのコールバック
	public delegate void DelegateFunc();

	// 最大値を超えたときの処理
	public void SetMaxCallBack( DelegateFunc func )
	{
		_max_call_back = func;
	}

	// 最大値を超えていないときの処理
	public void SetNotMaxCallBack( DelegateFunc func )
	{
		_not_max_call_back = func;
	}
}
