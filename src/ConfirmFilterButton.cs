/*
 * Three-state toggle button for one character filter inside a ConfirmSort window. SetFilterState
 * shows the matching child object and marks the button invalid when disabled. Action flips between
 * ON and OFF and tells the parent to filter by this button's filter when ON, or by ALL when OFF.
 */
using UnityEngine;

public class ConfirmFilterButton : ButtonAction
{
	public enum FILTER_STATE
	{
		DISABLE,
		OFF,
		ON,
	}

	// 配置している状態変更用オブジェクト.上から DISABLE,OFF,ON を配置
	[SerializeField] private GameObject[] _obj_state = null;

	// 親オブジェクト
	ConfirmSort _parent_confirm = null;

	// フィルター項目
	[SerializeField] private StdChara.FILTER _filter = StdChara.FILTER.NONE;

	// フィルターの状態
	private ConfirmFilterButton.FILTER_STATE _filter_state = FILTER_STATE.OFF;

	//================================================================//
	// アクセス関数
	//================================================================//
	public ConfirmFilterButton.FILTER_STATE filter_state { get { return _filter_state; } }

	/// <summary>
	/// Must run before the button is tapped, since Action calls the parent directly.
	/// </summary>
	public void Init(ConfirmSort a_parent, FILTER_STATE a_state = FILTER_STATE.OFF)
	{
		_parent_confirm = a_parent;
		SetFilterState(a_state);
	}

	public void SetFilter(StdChara.FILTER a_filter) { _filter = a_filter; }

	public StdChara.FILTER GetFilter() { return _filter; }

	//================================================================//
	// 機能関数
	//================================================================//
	public bool UpdateFilterState()
	{
		if(_filter_state == FILTER_STATE.ON)
		{
			SetFilterState(FILTER_STATE.OFF);
			return true;
		}else
		if(_filter_state == FILTER_STATE.OFF)
		{
			SetFilterState(FILTER_STATE.ON);
			return true;
		}

		return false;
	}

	public void SetFilterState(ConfirmFilterButton.FILTER_STATE a_filter_state)
	{
		_filter_state = a_filter_state;
		_obj_state[0].SetActive(_filter_state == FILTER_STATE.DISABLE);
		_obj_state[1].SetActive(_filter_state == FILTER_STATE.OFF);
		_obj_state[2].SetActive(_filter_state == FILTER_STATE.ON);
		base._invalid_flg = _filter_state == FILTER_STATE.DISABLE;
	}

	public override void Action()
	{
		base.Action();
		if (UpdateFilterState() == true)
		{
			// For example, tapping an OFF button makes it ON and the parent filters by _filter.
			// Tapping it again makes it OFF and the parent gets ALL. A DISABLE button does not
			// change state, and the parent is not told.
			_parent_confirm.SetFilter(_filter_state == ConfirmFilterButton.FILTER_STATE.ON ? GetFilter() : StdChara.FILTER.ALL);
		}
	}


	void Awake() { base.Awake(); }
	void Start() { base.Start(); }
	void Update() { base.Update(); }
}
