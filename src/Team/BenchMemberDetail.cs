/*
 * Fills the detail panel for one bench character and keeps it in _charaData and _deckNum, which
 * the change and detail buttons and SetPositionMaching read later. SetCharaDetail must come first;
 * with null data neither it nor SetPositionMaching changes anything. SetPositionMaching redraws
 * the parameters for a chosen position and shows that position's suitability through
 * SetProperRate.
 */
using UnityEngine;
using GameLib;
using System.Collections.Generic;

namespace Team
{
	public class BenchMemberDetail : MonoBehaviour 
	{
		[SerializeField]
		private ObjectIcon _icon = null;
		[SerializeField]
		private HarfTimeCharaUnit _chara_unit = null;
		[SerializeField]
		private GameObject _preset_name = null;
		[SerializeField]
		private TextUnit[] _text_param_total = null;
		[SerializeField]
		private GameObject[] _obj_max_total = null;
		[SerializeField]
		private PresetParam _presetParam = null;
		[SerializeField]
		private ButtonAction _btn_change = null;
		[SerializeField]
		private ButtonAction _btnDetail = null;
		[SerializeField]
		private GameObject _positionMaching = null;
		[SerializeField]
		private TextUnit[] _text_param_pos_match = null;
		[SerializeField]
		private GameObject[] _obj_param = null;
		[SerializeField]
		private PositionPanelProperRate[] _proper_rate = null;
		[SerializeField]
		private GameObject _favorObj = null;

		private StdChara.CharaDataEx _charaData = null;
		private int _deckNum = -1;

		public void SetCharaDetail(StdChara.CharaDataEx chara_data, int deck_num)
		{
			if (chara_data != null)
			{
				_charaData = chara_data;
				_deckNum = deck_num;

				bool isShow = false;
				// The favour object is shown, and isShow passed on as true, only for characters
				// that are not rentals.
				if(chara_data.IsRental == false)
				{
					_favorObj.SetActive(true);
					isShow = true;
				}
				else
				{
					_favorObj.SetActive(false);
				}

				_presetParam.SetParam(chara_data, false, isShow);

				PresetName preName = _preset_name.GetComponent<PresetName>();
				preName.SetParam(chara_data);

				// Values for parameter indexes 0 to 3 are copied into dictionaries keyed by index;
				// the loop below shows each _param total and turns on the max marker when
				// IsBaseParamLimit is true for that index.
				int[] idxList = {0,1,2,3};
				var paramList = new Dictionary<int, int>();
				var baseParamList= new Dictionary<int, int>();
				var skillParamList = new Dictionary<int, int>();
				var appearanceParamList= new Dictionary<int, int>();
				var paramMax = new Dictionary<int, int>();
				var baseParamMax = new Dictionary<int, bool>();

				foreach(int id in idxList)
				{
					paramList[id] = chara_data._param[id];
					baseParamList[id] = chara_data._base_param[id];
					skillParamList[id] = chara_data._skill_param[id];
					appearanceParamList[id] = chara_data._appearance_param[id];
					paramMax[id] = chara_data.GetParamMax(id);
					baseParamMax[id] = chara_data.IsBaseParamLimit(id);
				}

				//トータル数値、MAX判定
				for(int count = 0; count < idxList.Length; count++)
				{
					// The length checks let the prefab hold fewer than four texts or markers;
					// missing ones are skipped.
					if(_text_param_total != null && _text_param_total.Length > count)
					{
						_text_param_total[count].SetText(paramList[idxList[count]].ToString());
					}

					if(_obj_max_total != null && _obj_max_total.Length > count)
					{
						_obj_max_total[count].SetActive (baseParamMax[idxList[count]]);
					}
				}

				if (_btn_change != null)
				{
					// The delegates read the fields when clicked, so they act on the character
					// from the latest SetCharaDetail call.
					_btn_change.SetActionFunction(delegate 
					{
						HarfTimeEditManager harfManager = (HarfTimeEditManager)CommonManager.Instance;
						harfManager.ChangeDeck(_charaData, _deckNum);
					});
				}

				if (_btnDetail != null)
				{
					_btnDetail.SetActionFunction(delegate 
					{
						HarfTimeEditManager harfManager = (HarfTimeEditManager)CommonManager.Instance;
						harfManager.ShowCharaDetailWindow(_charaData);
					});
				}
			}
		}

		public void SetPositionMaching(int select_deck_num)
		{
			if (_charaData != null)
			{
				_presetParam.SetParam(_charaData, true, false, select_deck_num);
				//ポジションマッチング表示
				_positionMaching.SetActive (false);
				// One _obj_param entry is activated per pos-match text, so _obj_param must be at
				// least as long as _text_param_pos_match.
				for (int count = 0; count < _text_param_pos_match.Length; count++) 
				{
					_obj_param[count].SetActive (true);
				}

				// Only the pass equal to select_deck_num acts, reading key
				// position(select_deck_num + 1): selecting 3 reads position4. If select_deck_num
				// is not below _proper.Count, no rate panel changes and the match object stays
				// hidden.
				for(int proper_count = 0; proper_count < _charaData._proper.Count; proper_count++)
				{
					//選択している場所のみ表示
					if(proper_count == select_deck_num)
					{
						// The match object shows for a value of 1 or more.
						if(_charaData._proper["position"+(proper_count + 1)] >= 1)
						{
							_positionMaching.SetActive(true);
						}
						SetProperRate(select_deck_num, _charaData._proper["position"+(proper_count + 1)]);
					}
				}
			}
		}

		/// <summary>
		/// Hides all four rate panels, then for a positive value shows the one for the position's
		/// group: 0 to 2 use panel 0, 3 to 5 panel 1, 6 to 8 panel 2, 9 panel 3. The shown rate is
		/// proper_val times 5, so 3 gives 15; any other position leaves every panel hidden.
		/// </summary>
		private void SetProperRate(int a_position, int proper_val)
		{
			_proper_rate[0].gameObject.SetActive (false);
			_proper_rate[1].gameObject.SetActive (false);
			_proper_rate[2].gameObject.SetActive (false);
			_proper_rate[3].gameObject.SetActive (false);

			if(proper_val <= 0)
			{
				return;
			}

			switch(a_position)
			{
				case 0:
				case 1:
				case 2:
					_proper_rate[0].gameObject.SetActive (true);
					_proper_rate[0].SetProperRate(proper_val * 5);
					break;
				case 3:
				case 4:
				case 5:
					_proper_rate[1].gameObject.SetActive (true);
					_proper_rate[1].SetProperRate(proper_val * 5);
					break;
				case 6:
				case 7:
				case 8:
					_proper_rate[2].gameObject.SetActive (true);
					_proper_rate[2].SetProperRate(proper_val * 5);
					break;
				case 9:
					_proper_rate[3].gameObject.SetActive (true);
					_proper_rate[3].SetProperRate(proper_val * 5);
					break;
			}
		}

		// Use this for initialization
		void Start () {
	
		}
	
		// Update is called once per frame
		void Update () {
	
		}
	}
}
