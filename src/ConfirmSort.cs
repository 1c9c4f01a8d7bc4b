/*
 * Runs the sort-and-filter dialog for three screens, showing only the button group that TYPE picks
 * and keeping the chosen sort and filter in _sort_now and _filter_now. Init lights the buttons
 * that match the incoming values, wires each sort button to SortBtnCallback and arms the decision
 * button. A sort press routes through SetSort, which relights the active group. The decision
 * button sorts _chara_data with the current values, hands the result to _action and hides the
 * dialog. The enable callback snapshots the current sort and filter, and the close button restores
 * that snapshot, so changes made before closing are undone.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfirmSort : ConfirmBase
{
	public enum TYPE
	{
		CHARA_LIST,
		MANAGE,
		TEAM_EDIT,
	}

	/// <summary>
	/// Receives the confirmed sort, the confirmed filter and the array that StdChara.SortCharaData
	/// returned for them.
	/// </summary>
	public delegate void DelegateFuncSort( StdChara.SORT a_sort ,StdChara.FILTER a_filter, int[] a_sort_resut );
	protected DelegateFuncSort _action;

	[SerializeField, Header("■キャラクタ一覧")]
	private GameObject _obj_type_chara_list;
	[SerializeField]
	private ConfirmSortButton[] _chara_sort_list;
	[SerializeField]
	private ConfirmFilterButton[] _chara_filter_list;
	[SerializeField]
	private ButtonAction _chara_button;

	[SerializeField, Header("■経営")]
	private GameObject _obj_type_manage;
	[SerializeField]
	private ConfirmSortButton[] _manage_sort_list;
	[SerializeField]
	private ConfirmFilterButton[] _manage_filter_list;
	[SerializeField]
	private ButtonAction _manage_button;

	[SerializeField, Header("■編成")]
	private GameObject _obj_type_team_edit;
	[SerializeField]
	private ConfirmSortButton[] _team_sort_list;
	[SerializeField]
	private ConfirmFilterButton[] _team_filter_list;
	[SerializeField]
	private ButtonAction _team_button;

	/// <summary>
	/// _type decides which group GetSortButtonList and GetFilterButtonList return; until Init runs
	/// it holds the default CHARA_LIST.
	/// </summary>
	private TYPE _type;
	private StdChara.SORT _sort_now;
	private StdChara.FILTER _filter_now;
	/// <summary>
	/// _sort_init and _filter_init hold the snapshot taken by the enable callback, and the close
	/// button reverts to them.
	/// </summary>
	private StdChara.SORT _sort_init;
	private StdChara.FILTER _filter_init;
	/// <summary>
	/// _house_now is -1 when Init was called through an overload without a house argument; only the
	/// character list decision button passes it on to SortCharaData.
	/// </summary>
	private int _house_now;

	/// <summary>
	/// The decision buttons read this field when pressed, not at Init, so SetCharaDataList after
	/// Init changes what gets sorted; it stays null when Init gets no dictionary.
	/// </summary>
	private Dictionary<int, StdChara.CharaDataEx> _chara_data;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init( StdChara.SORT a_sort, StdChara.FILTER a_filter, DelegateFuncSort a_action, Dictionary<int, StdChara.CharaDataEx> a_chara_data = null )
	{
		// Overloads without a TYPE use CHARA_LIST, and those without a house pass -1; all of them
		// end in the six-argument Init.
		Init( TYPE.CHARA_LIST, a_sort, a_filter, -1, a_action, a_chara_data );
	}
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init( StdChara.SORT a_sort, StdChara.FILTER a_filter, int a_house, DelegateFuncSort a_action, Dictionary<int, StdChara.CharaDataEx> a_chara_data = null )
	{
		Init( TYPE.CHARA_LIST, a_sort, a_filter, a_house, a_action, a_chara_data );
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init( TYPE a_type, StdChara.SORT a_sort, StdChara.FILTER a_filter, DelegateFuncSort a_action, Dictionary<int, StdChara.CharaDataEx> a_chara_data = null )
	{
		Init( a_type, a_sort, a_filter, -1, a_action, a_chara_data );
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init( TYPE a_type, StdChara.SORT a_sort, StdChara.FILTER a_filter, int a_house, DelegateFuncSort a_action, Dictionary<int, StdChara.CharaDataEx> a_chara_data = null )
	{
		_action = a_action;
		_chara_data = a_chara_data;
		_house_now = a_house;
		_type = a_type;

		// Only the group root matching _type stays active, so the other two groups are hidden.
		_obj_type_chara_list.SetActive( _type == TYPE.CHARA_LIST );
		_obj_type_manage.SetActive( _type == TYPE.MANAGE );
		_obj_type_team_edit.SetActive( _type == TYPE.TEAM_EDIT );

		// キャラクタ一覧
		if( _type == TYPE.CHARA_LIST )
		{
			// フィルター
			foreach( ConfirmFilterButton _btn in _chara_filter_list )
			{
				// The character list and team edit branches light the matching filter button and
				// record it in _filter_now, so GetFilter returns the filter given to Init.
				if( _btn.GetFilter() == a_filter )
				{
					_btn.Init( this, ConfirmFilterButton.FILTER_STATE.ON );
					_filter_now = a_filter;
				}
				else
				{
					_btn.Init( this, ConfirmFilterButton.FILTER_STATE.OFF );
				}
			}
			
			// ソート
			foreach( ConfirmSortButton _btn in _chara_sort_list )
			{
				_btn.SetActionFunction2( SortBtnCallback );
				_btn.SetDecisionState( ButtonAction.State.NONE );
				// Each sort button carries two IDs: a match on the ascending ID lights it with the
				// up mark, a match on the descending ID lights it with the down mark, and any
				// other button is switched OFF. If no button matches, _sort_now keeps whatever
				// value it held before.
				if( _btn.GetSortAsc() == ( int )a_sort )
				{
					_btn.SetSortState( ConfirmSortButton.SORT_STATE.ON, ConfirmSortButton.ORDER_STATE.ASC );
					_sort_now = a_sort;
				}
				else if( _btn.GetSortDesc() == ( int )a_sort )
				{
					_btn.SetSortState( ConfirmSortButton.SORT_STATE.ON, ConfirmSortButton.ORDER_STATE.DESC );
					_sort_now = a_sort;
				}
				else
				{
					_btn.SetSortState( ConfirmSortButton.SORT_STATE.OFF, ConfirmSortButton.ORDER_STATE.DESC );
				}
			}
			
			_chara_button.SetDecisionState( ButtonAction.State.NONE );
			// The action reads GetSort, GetFilter, GetHouse and _chara_data at press time, so
			// SetSort, SetFilter, SetHouse or SetCharaDataList called after Init change the
			// result; the dialog is hidden whether or not _action is set.
			_chara_button.SetActionFunction( () =>
			{
				if( _action != null )
				{
					int[] _sort_result = StdChara.SortCharaData(GetSort(), GetFilter(), GetHouse(), _chara_data);
					_action( GetSort(), GetFilter(), _sort_result );
				}
				base.Off();
			} );
		}
		// 経営
		else if( _type == TYPE.MANAGE )
		{
			// フィルター
			foreach( ConfirmFilterButton _btn in _manage_filter_list )
			{
				// This branch also records the incoming filter in _filter_now.
				if( _btn.GetFilter() == a_filter )
				{
					_btn.Init( this, ConfirmFilterButton.FILTER_STATE.ON );
					_filter_now = a_filter;
				}
				else
				{
					_btn.Init( this, ConfirmFilterButton.FILTER_STATE.OFF );
				}
			}
			
			// ソート
			foreach( ConfirmSortButton _btn in _manage_sort_list )
			{
				_btn.SetActionFunction2( SortBtnCallback );
				_btn.SetDecisionState( ButtonAction.State.NONE );
				if( _btn.GetSortAsc() == ( int )a_sort )
				{
					_btn.SetSortState( ConfirmSortButton.SORT_STATE.ON, ConfirmSortButton.ORDER_STATE.ASC );
					_sort_now = a_sort;
				}
				else if( _btn.GetSortDesc() == ( int )a_sort )
				{
					_btn.SetSortState( ConfirmSortButton.SORT_STATE.ON, ConfirmSortButton.ORDER_STATE.DESC );
					_sort_now = a_sort;
				}
				else
				{
					_btn.SetSortState( ConfirmSortButton.SORT_STATE.OFF, ConfirmSortButton.ORDER_STATE.DESC );
				}
			}
			
			_manage_button.SetDecisionState( ButtonAction.State.NONE );
			_manage_button.SetActionFunction( () =>
			{
				if( _action != null )
				{
					// Unlike the character list button, this call passes no house value to
					// SortCharaData.
					int[] _sort_result = StdChara.SortCharaData( GetSort(), GetFilter(), _chara_data );
					_action( GetSort(), GetFilter(), _sort_result );
				}
				base.Off();
			} );
		}
		// 編成
		else if( _type == TYPE.TEAM_EDIT )
		{
			// フィルター
			foreach( ConfirmFilterButton _btn in _team_filter_list )
			{
				if( _btn.GetFilter() == a_filter )
				{
					_btn.Init( this, ConfirmFilterButton.FILTER_STATE.ON );
					_filter_now = a_filter;
				}
				else
				{
					_btn.Init( this, ConfirmFilterButton.FILTER_STATE.OFF );
				}
			}
			
			// ソート
			foreach( ConfirmSortButton _btn in _team_sort_list )
			{
				_btn.SetActionFunction2( SortBtnCallback );
				_btn.SetDecisionState( ButtonAction.State.NONE );
				if( _btn.GetSortAsc() == ( int )a_sort )
				{
					_btn.SetSortState( ConfirmSortButton.SORT_STATE.ON, ConfirmSortButton.ORDER_STATE.ASC );
					_sort_now = a_sort;
				}
				else if( _btn.GetSortDesc() == ( int )a_sort )
				{
					_btn.SetSortState( ConfirmSortButton.SORT_STATE.ON, ConfirmSortButton.ORDER_STATE.DESC );
					_sort_now = a_sort;
				}
				else
				{
					_btn.SetSortState( ConfirmSortButton.SORT_STATE.OFF, ConfirmSortButton.ORDER_STATE.DESC );
				}
			}
			
			_team_button.SetDecisionState( ButtonAction.State.NONE );
			_team_button.SetActionFunction( () =>
			{
				if( _action != null )
				{
					int[] _sort_resut = StdChara.SortCharaData( GetSort(), GetFilter(), _chara_data );
					_action( GetSort(), GetFilter(), _sort_resut );
				}
				base.Off();
			} );
		}
		
		// Stores the values current at that moment as the snapshot that the close button restores.
		SetFunctionEnable( () =>
		{
			_sort_init = _sort_now;
			_filter_init = _filter_now;
		} );

		// Reverts through SetSort and SetFilter, so the button visuals are relit along with the
		// fields.
		SetFunctionCloseButton( () => {
			SetSort( _sort_init );
			SetFilter( _filter_init );
		} );

		// The dialog starts hidden once Init finishes.
		base.Off();
	}

	/// <summary>
	/// ソートボタンが押された際のコールバック
	/// </summary>
	private void SortBtnCallback( System.Object obj )
	{
		// The cast assumes every sender is a ConfirmSortButton. ConfirmSortButtonBase.Action flips
		// the order before base.Action, so when this runs from that press GetSort already gives
		// the new order's ID. For example, a button that was ON ascending with IDs 3 and 4 yields
		// 4.
		ConfirmSortButton _act_btn = ( ConfirmSortButton )obj;
		SetSort( ( StdChara.SORT )_act_btn.GetSort() );
	}
	
	/// <summary>
	/// ソートをセットする
	/// </summary>
	public void SetSort( StdChara.SORT a_sort )
	{
		_sort_now = a_sort;
		foreach( ConfirmSortButton _btn in GetSortButtonList())
		{
			// DISABLE buttons are skipped so that SetSort never re-enables them; every other
			// button ends ON with the matching arrow or OFF.
			if( _btn.SortState == ConfirmSortButton.SORT_STATE.DISABLE )
			{
				continue;
			}
			
			if( _sort_now == ( StdChara.SORT )_btn.GetSortAsc() )
			{
				_btn.SetSortState( ConfirmSortButton.SORT_STATE.ON, ConfirmSortButton.ORDER_STATE.ASC );
			}
			else if( _sort_now == ( StdChara.SORT )_btn.GetSortDesc() )
			{
				_btn.SetSortState( ConfirmSortButton.SORT_STATE.ON, ConfirmSortButton.ORDER_STATE.DESC );
			}
			else
			{
				_btn.SetSortState( ConfirmSortButton.SORT_STATE.OFF, ConfirmSortButton.ORDER_STATE.DESC );
			}
		}
	}
	
	/// <summary>
	/// フィルターをセットする
	/// </summary>
	public void SetFilter( StdChara.FILTER a_filter )
	{
		_filter_now = a_filter;
		foreach( ConfirmFilterButton _btn in GetFilterButtonList() )
		{
			// As with sorting, disabled filter buttons keep their state and the rest end ON for
			// the match or OFF.
			if( _btn.filter_state == ConfirmFilterButton.FILTER_STATE.DISABLE )
			{
				continue;
			}
			
			if( _filter_now == _btn.GetFilter())
			{
				_btn.SetFilterState( ConfirmFilterButton.FILTER_STATE.ON );
			}
			else
			{
				_btn.SetFilterState( ConfirmFilterButton.FILTER_STATE.OFF );
			}
		}
	}

	/// <summary>
	/// ソートを取得する
	/// </summary>
	public StdChara.SORT GetSort()
	{
		return _sort_now;
	}

	/// <summary>
	/// フィルターを取得する
	/// </summary>
	public StdChara.FILTER GetFilter()
	{
		return _filter_now;
	}

	/// <summary>
	/// 家を取得する
	/// </summary>
	public int GetHouse()
	{
		return _house_now;
	}

	/// <summary>
	/// 家をセットする
	/// </summary>
	public void SetHouse( int a_house )
	{
		_house_now = a_house;
	}

	/// <summary>
	/// ソートボタンリストを取得する
	/// </summary>
	private ConfirmSortButton[] GetSortButtonList()
	{
		// Returns the group for _type, or null only if _type holds a value outside the three
		// names.
		ConfirmSortButton[] _sort_button_list = null;
		if( _type == TYPE.CHARA_LIST )
		{
			_sort_button_list = _chara_sort_list;
		}
		else if( _type == TYPE.MANAGE )
		{
			_sort_button_list = _manage_sort_list;
		}
		else if( _type == TYPE.TEAM_EDIT )
		{ 
			_sort_button_list = _team_sort_list;
		}
		return _sort_button_list;
	}

	/// <summary>
	/// フィルターリストを取得する
	/// </summary>
	private ConfirmFilterButton[] GetFilterButtonList()
	{
		ConfirmFilterButton[] _filter_button_list = null;
		if( _type == TYPE.CHARA_LIST )
		{
			_filter_button_list = _chara_filter_list;
		}
		else if( _type == TYPE.MANAGE )
		{
			_filter_button_list = _manage_filter_list;
		}
		else if( _type == TYPE.TEAM_EDIT )
		{ 
			_filter_button_list = _team_filter_list;
		}
		return _filter_button_list;
	}

	/// <summary>
	/// ソートからソートボタンを取得する
	/// </summary>
	private ConfirmSortButton GetSortButton( StdChara.SORT a_sort )
	{
		ConfirmSortButton[] _button_list = GetSortButtonList();
		foreach( ConfirmSortButton _btn in _button_list )
		{
			// A button matches on its current, ascending or descending ID; the first match in
			// array order wins, and null means none matched.
			if( _btn.GetSort() == ( int )a_sort || _btn.GetSortAsc() == ( int )a_sort || _btn.GetSortDesc() == ( int )a_sort )
			{
				return _btn;
			}
		}
		return null;
	}
	
	/// <summary>
	/// フィルターからボタンを取得する
	/// </summary>
	private ConfirmFilterButton GetFilterButton( StdChara.FILTER a_filter )
	{
		ConfirmFilterButton[] _button_list = GetFilterButtonList();
		foreach( ConfirmFilterButton _btn in _button_list )
		{
			// The first button whose filter equals a_filter wins; null if none does.
			if( _btn.GetFilter() == a_filter )
			{
				return _btn;
			}
		}
		return null;
	}
	
	/// <summary>
	/// キャラクタデータをセットする
	/// </summary>
	public void SetCharaDataList( Dictionary<int, StdChara.CharaDataEx> a_chara_data )
	{
		_chara_data = a_chara_data;
	}

	/// <summary>
	/// Unity calls these message methods by name; each one only forwards to the ConfirmBase
	/// version.
	/// </summary>
	private void Awake () {
		base.Awake();
	}

	private void Start () {
		base.Start();
	}

	private void Update () {
		base.Update();
	}
}
