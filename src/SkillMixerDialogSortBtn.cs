/*
 * A toggle button in the sort dialog that holds one ascending and one descending sort. Each press
 * moves it from off to on-descending, or flips it between descending and ascending. It then
 * updates its markers and hands the resulting sort to the parent dialog, which switches off the
 * previously active button.
 */
using System;
using SkillMixer;
using UnityEngine;

public class SkillMixerDialogSortBtn : ButtonAction
{
	public enum SORT_STATE
	{
		DISABLE,
		OFF,
		ON
	}

	public enum ORDER_STATE
	{
		ASC,
		DESC
	}

	[SerializeField]
	private SkillMixerDialogSort _parent_confirm;

	[SerializeField]
	private GameObject[] _obj_state;

	[SerializeField]
	private GameObject[] _obj_order;

	[SerializeField]
	private SkillMixerSort.SORT _sort_asc = SkillMixerSort.SORT.NONE;

	[SerializeField]
	private SkillMixerSort.SORT _sort_desc = SkillMixerSort.SORT.NONE;

	private SORT_STATE _sort_state;

	/// <summary>
	/// Starts as DESC, so GetSort returns the descending sort until the button is toggled.
	/// </summary>
	private ORDER_STATE _order_state = ORDER_STATE.DESC;

	public void SetSort(SkillMixerSort.SORT a_sort_asc, SkillMixerSort.SORT a_sort_desc)
	{
		_sort_asc = a_sort_asc;
		_sort_desc = a_sort_desc;
	}

	public SkillMixerSort.SORT GetSort()
	{
		// Any order other than ASC yields the descending sort.
		return (_order_state != ORDER_STATE.ASC) ? _sort_desc : _sort_asc;
	}

	public SkillMixerSort.SORT GetSortAsc()
	{
		return _sort_asc;
	}

	public SkillMixerSort.SORT GetSortDesc()
	{
		return _sort_desc;
	}

	public SORT_STATE GetSortState()
	{
		return _sort_state;
	}

	public ORDER_STATE GetOrderState()
	{
		return _order_state;
	}

	/// <summary>
	/// Disabled buttons ignore presses, and the first press of an off button always starts at
	/// descending.
	/// </summary>
	public void UpdateSortState()
	{
		if (_sort_state != SORT_STATE.DISABLE)
		{
			if (_sort_state == SORT_STATE.ON)
			{
				ORDER_STATE order_state = ((_order_state != ORDER_STATE.ASC) ? ORDER_STATE.ASC : ORDER_STATE.DESC);
				SetSortState(SORT_STATE.ON, order_state);
			}
			else
			{
				SetSortState(SORT_STATE.ON, ORDER_STATE.DESC);
			}
		}
	}

	public void SetSortState(SORT_STATE a_sort_state, ORDER_STATE a_order_state = ORDER_STATE.DESC)
	{
		// _obj_state is indexed by SORT_STATE and _obj_order by ORDER_STATE. Order markers show
		// only while the button is ON, and the default argument resets the order to DESC whenever
		// a button is turned off.
		_sort_state = a_sort_state;
		_order_state = a_order_state;
		if (_sort_state != SORT_STATE.DISABLE)
		{
			_invalid_flg = false;
			_obj_state[0].SetActive(false);
			_obj_state[1].SetActive(_sort_state == SORT_STATE.OFF);
			_obj_state[2].SetActive(_sort_state == SORT_STATE.ON);
			if (_sort_state == SORT_STATE.ON)
			{
				_obj_order[0].SetActive(_order_state == ORDER_STATE.ASC);
				_obj_order[1].SetActive(_order_state == ORDER_STATE.DESC);
			}
			else
			{
				_obj_order[0].SetActive(false);
				_obj_order[1].SetActive(false);
			}
		}
		else
		{
			// A disabled button is marked invalid and shows only its disabled visual.
			_invalid_flg = true;
			_obj_state[0].SetActive(true);
			_obj_state[1].SetActive(false);
			_obj_state[2].SetActive(false);
			_obj_order[0].SetActive(false);
			_obj_order[1].SetActive(false);
		}
	}

	public override void Action()
	{
		base.Action();
		UpdateSortState();
		// The sort is read after the toggle so the parent receives the new direction.
		_parent_confirm.SetSort(GetSort());
	}

	private void Awake()
	{
		base.Awake();
	}

	private void Start()
	{
		base.Start();
	}

	private void Update()
	{
		base.Update();
	}
}
