/*
 * A single house slot button: Init sets its locked or open look and wires the remove button.
 * SetNum shows "(count/max)" and disables the slot once it is full. SetHouse toggles the selection
 * mark.
 */
using UnityEngine;
using GameLib;

public class ConditionHouseButton : ButtonAction {

	[SerializeField] private GameObject _obj_released;
	[SerializeField] private GameObject _obj_lock;
	[SerializeField] private GameObject _obj_select;
	[SerializeField] private TextUnit _text_num = null;
	[SerializeField] private GameObject _obj_full = null;
	[SerializeField] private ButtonAction _button_remove = null;

	public void Init(int a_num, ButtonAction.DelegateFunc a_remove, bool a_released=true) {
		_obj_released.SetActive(a_released);
		_obj_lock.SetActive(!a_released);
		_obj_full.SetActive(false);
		SetHouse(false);
		SetNum(a_num);
		_button_remove.SetDecisionState(ButtonAction.State.NONE);
		_button_remove.SetActionFunction(a_remove);
	}

	/// <summary>
	/// Locked slots show no count and stay invalid. Example: with HOUSE_MAX 5, a count of 4 shows
	/// "(4/5)" and stays selectable, while a count of 5 shows the full mark and becomes invalid.
	/// </summary>
	public void SetNum(int a_num) {
		if(_obj_lock.activeSelf == true) {
			// ロック中は表示無し
			_invalid_flg = true;
		} else {
			// HOUSE_MAX is parsed from a constant string on each call, and int.Parse throws if it
			// is not numeric.
			int max = int.Parse(GameLib.Def.GetConstData(GameLib.Def.HOUSE_MAX));
			if(_text_num != null) {
				_text_num.SetText("(" + a_num + "/" + max + ")");
			}
			_invalid_flg = (a_num >= max);
			_obj_full.SetActive(a_num >= max);
		}
	}

	public void SetHouse(bool a_select) {
		_obj_select.SetActive(a_select);
	}

	// =========================================================================
	// MonoBehaviour
	// =========================================================================
	void Awake() {
		base.Awake();
	}

	// Use this for initialization
	void Start () {
		base.Start();
	}

	// Update is called once per frame
	void Update () {
		base.Update();
	}
}
