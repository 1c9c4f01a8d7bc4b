/*
 * Keeps a sort button's state (disabled, off or on) and its order (ascending or descending) and
 * mirrors both onto child objects. Subclasses supply an ascending and a descending sort ID, and
 * GetSort returns the one for the current order. Each press first advances the state through
 * UpdateSortState and then runs the base ButtonAction behaviour.
 */
using UnityEngine;

public abstract class ConfirmSortButtonBase : ButtonAction
{
	/// <summary>
	/// ボタンの状態
	/// </summary>
	public enum SORT_STATE
	{
		DISABLE,
		OFF,
		ON,
	}

	/// <summary>
	/// ボタンの状態
	/// </summary>
	public enum ORDER_STATE
	{
		ASC,
		DESC,
	}

	[SerializeField]
	private ConfirmSort _parent_confirm;

	/// <summary>
	/// SetSortState indexes this as 0 disabled, 1 off and 2 on, so it needs at least three entries;
	/// _obj_order needs two.
	/// </summary>
	[SerializeField]
	private GameObject[] _obj_state;

	[SerializeField]
	private GameObject[] _obj_order; // 0:↑ 1:↓

	private SORT_STATE _sort_state;
	public SORT_STATE	SortState { get { return this._sort_state; } }
	// ソートID
	public abstract int GetSortAsc();
	// ソートID
	public abstract int GetSortDesc();

	/// <summary>
	///  sort表示の状態
	/// </summary>
	private ORDER_STATE _order_state = ORDER_STATE.DESC;
	public ORDER_STATE	OrderState { get { return this._order_state; } }

	/// <summary>
	/// ソートを取得する
	/// </summary>
	public int GetSort()
	{
		return _order_state == ( int )ORDER_STATE.ASC ? GetSortAsc() : GetSortDesc();
	}

	/// <summary>
	/// on状態で押した際に状態を変更する
	/// </summary>
	public void UpdateSortState()
	{
		if( _sort_state == SORT_STATE.DISABLE )
		{
			return;
		}

		if( _sort_state == SORT_STATE.ON )
		{
			// An ON button flips its order, and an OFF one turns ON descending. For example,
			// pressing an OFF button twice gives ON descending, then ON ascending.
			SetSortState( SORT_STATE.ON, _order_state == ORDER_STATE.ASC ? ORDER_STATE.DESC : ORDER_STATE.ASC );
		}
		else
		{
			SetSortState( SORT_STATE.ON, ORDER_STATE.DESC );
		}
	}
	
	/// <summary>
	/// ソート状態をセットする
	/// </summary>
	public void SetSortState( SORT_STATE a_sort_state, ORDER_STATE a_order_state = ORDER_STATE.DESC )
	{
		_sort_state = a_sort_state;
		_order_state = a_order_state;
		
		if( _sort_state != SORT_STATE.DISABLE )
		{
			// 項目表示を切り替え
			_invalid_flg = false;
			_obj_state[ 0 ].SetActive( false );
			_obj_state[ 1 ].SetActive( _sort_state == SORT_STATE.OFF );
			_obj_state[ 2 ].SetActive( _sort_state == SORT_STATE.ON );
			
			// 昇降順を切り替え
			if( _sort_state == SORT_STATE.ON )
			{
				_obj_order[ 0 ].SetActive( _order_state == ORDER_STATE.ASC );
				_obj_order[ 1 ].SetActive( _order_state == ORDER_STATE.DESC );
			}
			// 昇降順を非表示に
			else
			{
				_obj_order[ 0 ].SetActive( false );
				_obj_order[ 1 ].SetActive( false );
			}
		}
		else
		{
			// 項目表示を無効に
			_invalid_flg = true;
			_obj_state[ 0 ].SetActive( true );
			_obj_state[ 1 ].SetActive( false );
			_obj_state[ 2 ].SetActive( false );
			
			// 昇降順を非表示に
			_obj_order[ 0 ].SetActive( false );
			_obj_order[ 1 ].SetActive( false );
		}
	}

	public override void Action()
	{
		UpdateSortState();
		base.Action();
	}
}
