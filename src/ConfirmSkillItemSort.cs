/*
 * A sort and filter dialog for skill items. Init wires the filter, sort and decision buttons,
 * marks the buttons matching the given sort and filter, and closes the dialog. When the dialog is
 * shown, the current sort and filter are saved, and pressing the close button restores them. The
 * decision button sorts the item IDs with the chosen sort and filter and passes the result to the
 * delegate. Filter changes also switch the stamina cost sort buttons, which are disabled for
 * passive and sub-passive filters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

///<summary>並び順ダイアログ</summary>
public class ConfirmSkillItemSort : ConfirmBase
{
	#region 型

	/// <summary>デリゲート関数</summary>
	public delegate void DelegateFuncSort(Chara.SkillItemSort.SORT a_sort, Chara.SkillItemSort.FILTER a_filter, int[] a_sort_resut);

	#endregion

	#region 変数・プロパティ

	///<summary>選択状態設定関数プロパティ</summary>
	protected DelegateFuncSort _action = null;

	/// <summary>並び順を設定するためのインスペクタ</summary>
	[SerializeField] private ConfirmSkillItemSortButton[]	_sort_list = null;

	/// <summary>フィルタを設定するためのインスペクタ</summary>
	[SerializeField] private ConfirmSkillItemFilterButton[]	_filter_list = null;

	/// <summary>決定ボタンを設定するためのインスペクタ</summary>
	[SerializeField] private ButtonAction					_button = null;

	/// <summary>並び順</summary>
	private Chara.SkillItemSort.SORT	_sort_now;

	/// <summary>フィルタ</summary>
	private Chara.SkillItemSort.FILTER	_filter_now;

	/// <summary>並び順決定時、選択されていた並び順のキー退避場所</summary>
	private Chara.SkillItemSort.SORT	_sort_init;

	/// <summary>フィルタ決定時、選択されていたフィルタのキー退避場所</summary>
	private Chara.SkillItemSort.FILTER	_filter_init;

	/// <summary>並び替え対象のリスト</summary>
	private List<int> _item_id_list;

	#endregion

	/// <summary>初期化</summary>
	public void Init(Chara.SkillItemSort.SORT a_sort, Chara.SkillItemSort.FILTER a_filter, DelegateFuncSort a_action, List<int> a_item_id_list)
	{
		// The list is kept by reference and sorted only when the decision button is pressed, so
		// later changes to it are included.
		_action = a_action;
		_item_id_list = a_item_id_list;
		_filter_now = a_filter;

		// フィルタボタンの設定。
		foreach (var a_filter_life in _filter_list) {
			a_filter_life.SetActionFunction2(OnFilterButtonCallback);
			if (a_filter_life.GetFilter() == (int)a_filter) {
				a_filter_life.Init(ConfirmFilterButtonBase.FILTER_STATE.ON);
			}
			else {
				a_filter_life.Init(ConfirmFilterButtonBase.FILTER_STATE.OFF);
			}
		}

		// 並び順ボタンの設定。
		foreach (var s_list in _sort_list) {
			s_list.SetActionFunction2(SortButtonCallback);
			s_list.SetDecisionState(ButtonAction.State.NONE);
			// Each sort button covers an ascending and a descending key; if no button matches
			// a_sort, _sort_now keeps its previous value.
			if (s_list.GetSortAsc() == (int)a_sort) {
				// 昇順は受け取ったまま
				s_list.SetSortState(ConfirmSortButtonBase.SORT_STATE.ON, ConfirmSortButtonBase.ORDER_STATE.ASC);
				_sort_now = a_sort;
			}
			else if (s_list.GetSortDesc() == (int)a_sort) {
				// 降順は受け取ったまま
				s_list.SetSortState(ConfirmSortButtonBase.SORT_STATE.ON, ConfirmSortButtonBase.ORDER_STATE.DESC);
				_sort_now = a_sort;
			}
			else {
				s_list.SetSortState(ConfirmSortButtonBase.SORT_STATE.OFF, ConfirmSortButtonBase.ORDER_STATE.DESC);
			}
		}

		// ダイアログ決定ボタン
		_button.SetDecisionState(ButtonAction.State.NONE);
		_button.SetActionFunction(() =>
		{
			// 決定ボタンを押下したとき、処理を改めて行う。
			if (_action != null) {
				// Sorting happens only here, so the delegate receives the final choice rather than
				// each intermediate press.
				int[] sorted_list = Chara.SkillItemSort.SortData(GetSort(), GetFilter(), _item_id_list);
				_action(GetSort(), GetFilter(), sorted_list);
			}
			Off();
		});

		// ダイアログ表示時の処理
		SetFunctionEnable(() =>
		{
			// 開いたとき、現在の並び順をバックアップ。
			_sort_init = _sort_now;

			// 開いたとき、現在のフィルタの並び順をバックアップ。
			_filter_init = _filter_now;
		});

		// ダイアログ非表示時の処理
		SetFunctionCloseButton(() =>
		{
			// 閉じたとき 現在選択中の並び替え順序を保存されていたものに戻す。
			SetSort(_sort_init);

			// 閉じたとき 現在選んでいるフィルタを保存されていたものに戻す。
			SetFilter(_filter_init);
		});

		// 閉じる
		Off();
	}

	/// <summary>ソートボタンが押下されたときのイベント</summary>
	/// <param name="obj">押下されたボタン</param>
	private void SortButtonCallback(object obj)
	{
		var sort_but = (ConfirmSortButtonBase)obj;
		SetSort((Chara.SkillItemSort.SORT)sort_but.GetSort());
	}

	/// <summary>引数で指定された並び替えキーをセットします。（OFFになったボタンはOFFにする）</summary>
	/// <param name="a_sort">セットする並び順キー</param>
	public void SetSort(Chara.SkillItemSort.SORT a_sort)
	{
		// 以前の並び順と同じだったら終了
		if (_sort_now == a_sort)
		{
			return;
		}
		
		// Only the button whose key equals the old sort is switched off; the button for the new
		// key is left as it is here.
		foreach (var sort_list in _sort_list)
		{
			// Disabled buttons keep their state.
			if (sort_list.SortState == ConfirmSortButtonBase.SORT_STATE.DISABLE)
			{
				continue;
			}

			if (_sort_now == (Chara.SkillItemSort.SORT)sort_list.GetSort())
			{
				sort_list.SetSortState(ConfirmSortButtonBase.SORT_STATE.OFF, ConfirmSortButtonBase.ORDER_STATE.DESC);
			}
		}

		_sort_now = a_sort;
	}

	/// <summary>フィルタボタンが押下されたときのイベント</summary>
	private void OnFilterButtonCallback(ButtonAction btn)
	{
		ConfirmSkillItemFilterButton filter_but = (ConfirmSkillItemFilterButton)btn;

		var filter = Chara.SkillItemSort.FILTER.NONE;
		// Action toggles the state before base.Action runs, so OFF here means the press cleared
		// the filter and NONE is set; ON uses the button's own filter ID.
		if (filter_but.FilterState != ConfirmFilterButtonBase.FILTER_STATE.OFF)
		{
			filter = (Chara.SkillItemSort.FILTER)filter_but.GetFilter();
		}

		SetFilter(filter);
	}

	/// <summary>引数で指定されたフィルタをセットします。</summary>
	/// <param name="a_filter">セットするフィルタ</param>
	public void SetFilter(Chara.SkillItemSort.FILTER a_filter)
	{
		// Even a repeated value refreshes every button below.
		_filter_now = a_filter;

		foreach (var filter_life in _filter_list)
		{
			if (filter_life.FilterState == ConfirmFilterButtonBase.FILTER_STATE.DISABLE)
			{
				continue;
			}

			// Only a button whose ID equals the new filter is turned ON; with NONE, every enabled
			// button goes OFF unless one carries the NONE ID.
			if (_filter_now == (Chara.SkillItemSort.FILTER)filter_life.GetFilter())
			{
				filter_life.SetFilterState(ConfirmFilterButtonBase.FILTER_STATE.ON);
			}
			else
			{
				filter_life.SetFilterState(ConfirmFilterButtonBase.FILTER_STATE.OFF);
			}
		}

		// スキルのフィルタになったら消費SPを更新する
		if (_filter_now == Chara.SkillItemSort.FILTER.ACTIVE || _filter_now == Chara.SkillItemSort.FILTER.NONE)
		{
			foreach (var sort_list in _sort_list)
			{
				// Only the first button carrying a stamina cost key is handled; it is re-enabled,
				// and it is ON only when the current sort is a stamina cost sort.
				if (sort_list.GetSort() == (int)Chara.SkillItemSort.SORT.COST_STAMINA_ASC
					|| sort_list.GetSort() == (int)Chara.SkillItemSort.SORT.COST_STAMINA_DESC)
				{
					if (_sort_now != Chara.SkillItemSort.SORT.COST_STAMINA_ASC
						&& _sort_now != Chara.SkillItemSort.SORT.COST_STAMINA_DESC)
					{
						sort_list.SetSortState(ConfirmSortButtonBase.SORT_STATE.OFF, ConfirmSortButtonBase.ORDER_STATE.DESC);
					}
					else
					{
						sort_list.SetSortState(ConfirmSortButtonBase.SORT_STATE.ON, sort_list.OrderState);
					}
					break;
				}
			}
		}
		// スキルのフィルタではない場合、消費SPを更新しないように
		else if (_filter_now == Chara.SkillItemSort.FILTER.PASSIVE
			|| _filter_now == Chara.SkillItemSort.FILTER.SUB_PASSIVE)
		{
			bool is_update = false;
			foreach (var sort_list in _sort_list)
			{
				if (sort_list.GetSort() == (int)Chara.SkillItemSort.SORT.COST_STAMINA_ASC
					|| sort_list.GetSort() == (int)Chara.SkillItemSort.SORT.COST_STAMINA_DESC)
				{
					// Passive filters have no stamina cost, so that sort button is disabled.
					sort_list.SetSortState(ConfirmSortButtonBase.SORT_STATE.DISABLE, ConfirmSortButtonBase.ORDER_STATE.DESC);
					if (_sort_now == Chara.SkillItemSort.SORT.COST_STAMINA_ASC
						|| _sort_now == Chara.SkillItemSort.SORT.COST_STAMINA_DESC)
					{
						is_update = true;
					}
					break;
				}
			}

			// If the current sort was a stamina cost sort, the acquisition time button's Action is
			// run as if it were pressed, moving the sort away from the disabled key.
			if (is_update)
			{
				foreach (var sort_list in _sort_list)
				{
					if (sort_list.GetSort() == (int)Chara.SkillItemSort.SORT.GET_TIME_ASC
						|| sort_list.GetSort() == (int)Chara.SkillItemSort.SORT.GET_TIME_DESC)
					{
						sort_list.Action();
						break;
					}
				}
			}
		}
	}

	/// <summary>現在の並び順キーを返します。</summary>
	public Chara.SkillItemSort.SORT GetSort()
	{
		return _sort_now;
	}

	/// <summary>フィルタを取得します。</summary>
	public Chara.SkillItemSort.FILTER GetFilter()
	{
		return _filter_now;
	}

	void Awake()
	{
		base.Awake();
	}

	void Start()
	{
		base.Start();
	}

	void Update()
	{
		base.Update();
	}
}
