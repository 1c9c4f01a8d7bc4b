/*
 * Provides the training menu's sort and filter dialog, with button subclasses that expose
 * SortFilter enum values as integer IDs. SetSortFilter stores a starting sort and filter. Each On
 * copies that start back into the current values and relights both groups, so picks that were not
 * confirmed are dropped on the next open. Presses update the current values through SetSort and
 * SetFilter, and the decision button passes them to _action and hides the dialog. Confirming does
 * not change the stored start, which stays what the last SetSortFilter gave.
 */
using UnityEngine;
using SortFilter = GameLib.TrainingData.SortFilter;

public class ConfirmTrainingMenuSortButton : ConfirmSortButtonBase
{
	/// <summary>
	/// 昇順のソート
	/// </summary>
	[SerializeField]
	private SortFilter.SORT	_sort_asc;

	/// <summary>
	/// 降順のソート
	/// </summary>
	[SerializeField]
	private SortFilter.SORT	_sort_desc;
	
	public override int GetSortAsc(){
		return  (int)_sort_asc;
	}
	
	public override int GetSortDesc(){
		return (int)_sort_desc;
	}
}

public class ConfirmTrainingMenuFilterButton : ConfirmFilterButtonBase
{
	/// <summary>
	/// フィルター
	/// </summary>
	[SerializeField]
	private SortFilter.FILTER	_filter;
		
	public override int GetFilter(){
		return  (int)_filter;
	}
}

public class ConfirmTrainingSort : ConfirmBase
{
	public delegate void DelegateFuncSort( SortFilter.SORT a_sort, SortFilter.FILTER a_filter );
	protected DelegateFuncSort _action;
	
	[SerializeField]
	private ConfirmTrainingMenuSortButton[] _sort_list;
	[SerializeField]
	private ConfirmTrainingMenuFilterButton[] _filter_list;
	[SerializeField]
	private ButtonAction _button;
	
	private SortFilter.SORT _sort_now;
	private SortFilter.FILTER _filter_now;
	
	private SortFilter.SORT _sort_init;
	private SortFilter.FILTER _filter_init;
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init( DelegateFuncSort a_action )
	{
		_action = a_action;
		
		foreach( ConfirmTrainingMenuFilterButton _btn in _filter_list )
		{
			_btn.SetActionFunction2( OnFilterButtonCallback );
		}
		
		foreach( ConfirmTrainingMenuSortButton _btn in _sort_list )
		{
			_btn.SetActionFunction2( SortButtonCallback );
		}
		
		_button.SetDecisionState( ButtonAction.State.NONE );
		_button.SetActionFunction( () =>
		{
			_action( _sort_now, _filter_now );
			base.Off();
		} );
		
		SetFunctionEnable( () =>
		{
		} );

		SetFunctionCloseButton( () => {
			base.Off();
		} );

		base.Off();
	}
	
	/// <summary>
	/// 前回の状態を設定
	/// </summary>
	public void SetSortFilter( SortFilter.SORT a_sort, SortFilter.FILTER a_filter )
	{
		_sort_init = a_sort;
		_filter_init = a_filter;
		
		_sort_now = a_sort;
		_filter_now = a_filter;
	}
	
	/// <summary>
	/// ConfirmTrainingSortを表示
	/// </summary>
	public override void On(){
		_sort_now = _sort_init;
		_filter_now = _filter_init;
		UpdateFilterBtn();
		UpdateSortBtn();
		base.On();
	}

	/// <summary>
	/// ソートボタンが押された際のコールバック
	/// </summary>
	private void SortButtonCallback( System.Object obj )
	{
		ConfirmSortButtonBase _act_btn = ( ConfirmSortButtonBase )obj;
		// The pressed button's GetSort gives the ID for its current order.
		SetSort( ( SortFilter.SORT )_act_btn.GetSort() );
	}
	
	/// <summary>
	/// ソートをセットする
	/// </summary>
	public void SetSort( SortFilter.SORT a_sort )
	{
		// Returns early when the value is unchanged, leaving the buttons as they are.
		if( _sort_now == a_sort )
		{
			return;
		}

		_sort_now = a_sort;

		UpdateSortBtn();
	}

	/// <summary>
	/// ソートボタンの更新
	/// </summary>
	private void UpdateSortBtn()
	{
		// Unlike ConfirmSort.SetSort, this pass skips no DISABLE buttons, so every button ends ON
		// or OFF with its decision state reset.
		foreach( ConfirmTrainingMenuSortButton _btn in _sort_list )
		{
			_btn.SetDecisionState( ButtonAction.State.NONE );
			if( _btn.GetSortAsc() == ( int )_sort_now )
			{
				_btn.SetSortState( ConfirmSortButtonBase.SORT_STATE.ON, ConfirmSortButtonBase.ORDER_STATE.ASC );
			}
			else if( _btn.GetSortDesc() == ( int )_sort_now )
			{
				_btn.SetSortState( ConfirmSortButtonBase.SORT_STATE.ON, ConfirmSortButtonBase.ORDER_STATE.DESC );
			}
			else
			{
				_btn.SetSortState( ConfirmSortButtonBase.SORT_STATE.OFF, ConfirmSortButtonBase.ORDER_STATE.DESC );
			}
		}
	}

	/// <summary>
	/// フィルターボタンが押された際のコールバック
	/// </summary>
	private void OnFilterButtonCallback( ButtonAction btn )
	{
		SortFilter.FILTER _filter = SortFilter.FILTER.NONE;
		ConfirmTrainingMenuFilterButton _act_btn = ( ConfirmTrainingMenuFilterButton )btn;
		// A pressed button that reads OFF when this runs clears the filter to NONE; any other
		// state selects that button's filter.
		if( _act_btn.FilterState != ConfirmFilterButtonBase.FILTER_STATE.OFF )
		{
			_filter = ( SortFilter.FILTER )_act_btn.GetFilter();
		}
		SetFilter( _filter );
	}

	/// <summary>
	/// フィルターをセットする
	/// </summary>
	public void SetFilter( SortFilter.FILTER a_filter )
	{
		if( _filter_now == a_filter )
		{
			return;
		}
		
		_filter_now = a_filter;
		
		UpdateFilterBtn();
	}
	
	private void UpdateFilterBtn()
	{
		foreach( ConfirmTrainingMenuFilterButton _btn in _filter_list )
		{
			// The button whose filter ID equals _filter_now is lit ON and every other one is set
			// OFF.
			if( _btn.GetFilter() == ( int )_filter_now )
			{
				_btn.Init( ConfirmFilterButtonBase.FILTER_STATE.ON );
			}
			else
			{
				_btn.Init( ConfirmFilterButtonBase.FILTER_STATE.OFF );
			}
		}
	}
}
