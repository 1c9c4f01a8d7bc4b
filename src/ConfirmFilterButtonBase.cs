/*
 * A toggle button with three visual states. SetFilterState turns on only the child object whose
 * index equals the state's numeric value and marks the button invalid when the state is DISABLE.
 * Action flips between ON and OFF before running the base button action, so the state is already
 * updated when base.Action runs. Subclasses only supply the filter ID through GetFilter.
 */
using UnityEngine;

/// <summary>
///フィルター ( ラベルの前が ON / OFF ) ボタン
/// </summary>
public abstract class ConfirmFilterButtonBase : ButtonAction
{
	/// <summary>フィルター状態</summary>
	public enum FILTER_STATE
	{
		DISABLE = 0,
		OFF		= 1,
		ON		= 2,
	}
	/// <summary>
	/// Needs at least three entries, indexed 0, 1 and 2 by DISABLE, OFF and ON.
	/// </summary>
	[SerializeField] private GameObject[] _obj_state = null;
	///<summary>使用しているボタンのフィルター状態</summary>
	private FILTER_STATE	_filter_state = FILTER_STATE.OFF;

	/// <summary>フィルター状態のプロパティ</summary>
	public FILTER_STATE		FilterState {
		get{ return _filter_state; }
	}

	/// <summary>初期化</summary>
	public void Init(FILTER_STATE a_state = FILTER_STATE.OFF)
	{
		SetFilterState(a_state);
	}

	/// <summary>フィルター状態を更新、フィルター状態が切り替わったらtrueを返却</summary>
	public bool UpdateFilterState()
	{
		if(_filter_state == FILTER_STATE.ON){
			SetFilterState(FILTER_STATE.OFF);
			return true;
		}

		if(_filter_state == FILTER_STATE.OFF){
			SetFilterState(FILTER_STATE.ON);
			return true;
		}

		// A DISABLE button stays unchanged and reports no switch.
		return false;
	}

	/// <summary>フィルター状態を設定</summary>
	public void SetFilterState(FILTER_STATE a_filter_state)
	{
		_filter_state = a_filter_state;

		_obj_state[(int)FILTER_STATE.DISABLE].SetActive(_filter_state == FILTER_STATE.DISABLE);
		_obj_state[(int)FILTER_STATE.OFF].SetActive(_filter_state == FILTER_STATE.OFF);
		_obj_state[(int)FILTER_STATE.ON].SetActive(_filter_state == FILTER_STATE.ON);
		_invalid_flg = _filter_state == FILTER_STATE.DISABLE;
	}

	public override void Action()
	{
		// フィルター状態を更新
		UpdateFilterState();
		base.Action();
	}

	/// <summary>フィルター情報のIDを返します</summary>
	public abstract int GetFilter();
}
