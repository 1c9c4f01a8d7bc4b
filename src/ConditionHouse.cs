/*
 * Shows the house slots for one character and lets the player assign or remove its house. Init
 * decides, from the number of a held item, how many slots are open; slots past that count are
 * locked and invalid. SetChara then refreshes the selection mark and the occupant count for each
 * slot. Assign and remove write the character data back only when the house id actually changes,
 * then refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

public class ConditionHouse : MonoBehaviour {

	[SerializeField] private List<ConditionHouseButton> _button = new List<ConditionHouseButton>();

	private int _man_id = -1;

	public void Init() {
		// Example: a count of 3 with five buttons opens slots 0 to 2, while 3 and 4 are locked and
		// invalid.
		int key_num = Singleton<UserItemHolder>.GetInstance().GetItemNum(12.ToString());
		for(int i=0; i<_button.Count; i++) {
			if(i < key_num)	{
				_button[i].Init(0, SetRemove, true);
			}
			else {
				_button[i].Init(0, SetRemove, false);
			}
			_button[i].SetDecisionState(ButtonAction.State.NONE);
			_button[i].SetUserParamObj(i);
			_button[i].SetActionFunction2((ButtonAction a_self)=>{
				SetHouse((int)a_self.GetUserParamObj());
			});
			// This overrides whatever SetNum set during Init; UpdateData later sets it again from
			// the real counts.
			_button[i]._invalid_flg = (i >= key_num);
		}
	}

	public void SetChara(int a_man_id) {
		_man_id = a_man_id;
		UpdateData();
	}

	public void UpdateData() {
		StdChara.CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData(_man_id);
		if(chara_data != null) {
			for( int i=0; i < _button.Count; i++ ) {
				// The returned value is shown as slot i's count against HOUSE_MAX.
				int model_man_id = GameMgr.GetInstance().GetHouseCharaNum(i);
				_button[i].SetHouse(chara_data._house_id == i);
				_button[i].SetNum(model_man_id);
			}
		}
	}

	public void SetRemove() {
		StdChara.CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData(_man_id);
		// -1 means no house, so removing from a character with no house writes nothing.
		if(chara_data._house_id != -1) {
			chara_data._house_id = -1;
			GameMgr.GetInstance().UpdateCharaData(chara_data);
			UpdateData();
		}
	}

	public void SetHouse(int a_id) {
		StdChara.CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData(_man_id);
		if(chara_data._house_id != a_id) {
			chara_data._house_id = a_id;
			GameMgr.GetInstance().UpdateCharaData(chara_data);
			UpdateData();
		}
	}
}
