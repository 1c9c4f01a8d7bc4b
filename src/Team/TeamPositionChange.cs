/*
 * Drives a position-swap panel that shows two character details side by side: the selected
 * character and the one it would trade places with. Each side has "_case_not_empty" and
 * "_case_empty" children, toggled opposite to each other. SetDetailPositionChange looks those
 * children up, so it must run before SetDetailChara or SetDetailChangeChara. Each frame, Update
 * shows the change button only while both characters are held. Pressing it asks TeamSelectManager
 * to swap using its current deck selection, and cancel clears both sides and the manager's
 * selection.
 */
using UnityEngine;
using Uniject;

namespace Team
{
	public class TeamPositionChange : MonoBehaviour {
		[SerializeField, Header("■選択キャラ詳細")]
		private GameObject _selectedPlayer;
		[SerializeField, Header("■ポジションを入れ替えるキャラ詳細")]
		private GameObject _positionChangedPlayer;
		[Header("■選びなおすボタン"),SerializeField]
		private ButtonAction _btnCancel;
		[SerializeField, Header("■ポジション交代ボタン")]
		private ButtonAction _btnChange;

		private GameObject _btnChangeObj;

		private GameObject _charaDetailObj;
		private GameObject _charaEmptyObj;
		private GameObject _changeCharaDetailObj;
		private GameObject _changeCharaEmptyObj;
		private StdChara.CharaDataEx _charaData;
		private StdChara.CharaDataEx _changeCharaData;

		private void Init()
		{
			// Update calls SetActive on this object every frame; Unity runs Start, and so Init,
			// before the first Update, so it is found in time.
			_btnChangeObj = Common.GetFindGameObj_formPath(this.gameObject, "_case_changeable");

			if (_btnChange) {
				_btnChange.SetActionFunction ((() => {
					// The deck slot and bench flag come from the manager at press time, not from
					// the characters shown on this panel.
					TeamSelectManager my_manager = (TeamSelectManager)CommonManager.Instance;
					int is_deck_num = my_manager.GetSelectDeckNum();
					bool is_bench = my_manager.GetSelectIsBench();

					my_manager.SwapDeckChara(is_deck_num, is_bench, true);
				}));
			}
			if (_btnCancel) {
				_btnCancel.SetActionFunction ((() => {

					SetEmptyCharaDetail();

				}));
			}
			_btnChangeObj.SetActive(false);
		}

		public void SetDetailPositionChange(StdChara.CharaDataEx chara_data = null, StdChara.CharaDataEx change_chara_data = null)
		{
			// ポジション交代画面を更新

			_charaDetailObj = Common.GetFindGameObj_formPath(_selectedPlayer, "_case_not_empty");
			_charaEmptyObj = Common.GetFindGameObj_formPath(_selectedPlayer, "_case_empty");
			_changeCharaDetailObj = Common.GetFindGameObj_formPath(_positionChangedPlayer, "_case_not_empty");
			_changeCharaEmptyObj = Common.GetFindGameObj_formPath(_positionChangedPlayer, "_case_empty");

			// A null argument only switches that side to its empty view; _charaData and
			// _changeCharaData keep their earlier values, and only SetEmptyCharaDetail resets
			// them.
			if (chara_data == null) {
				_charaDetailObj.SetActive (false);
				_charaEmptyObj.SetActive (true);
			} else {
				_charaDetailObj.SetActive (true);
				_charaEmptyObj.SetActive (false);

				SetDetailChara(chara_data);
			}

			if (change_chara_data == null) {
				_changeCharaDetailObj.SetActive (false);
				_changeCharaEmptyObj.SetActive (true);
			} else {
				_changeCharaDetailObj.SetActive (true);
				_changeCharaEmptyObj.SetActive (false);

				SetDetailChangeChara(change_chara_data);
			}
		}

		public void SetEmptyCharaDetail()
		{
			_charaData = null;
			_changeCharaData = null;

			TeamSelectManager my_manager = (TeamSelectManager)CommonManager.Instance;
			// -1 is passed to each setter as the no-selection index before the panel is redrawn
			// empty.
			my_manager.SetSelectDeckNum (-1, false);
			my_manager.SetChangeCharaDeckNum (-1);
			my_manager.SetChangeCharaIsBench (false);
			my_manager.SetSelectDeckCursor (-1, false, -1); // 大元の選択(青枠)している部分

			SetDetailPositionChange(null, null);
		}
		
		// 選択しているキャラの更新
		public void SetDetailChara(StdChara.CharaDataEx chara_data)
		{
			_charaData = chara_data;
			
			_charaDetailObj.SetActive (true);
			_charaEmptyObj.SetActive (false);
			
			TeamCharaDetail my_manager = _selectedPlayer.GetComponent<Team.TeamCharaDetail>();
			
			// The position shown comes from the manager, looked up by _man_id, rather than from
			// the character data itself.
			int position = ((TeamSelectManager)CommonManager.Instance).GetAffiliationPosition(chara_data._man_id);

			my_manager.SetCharaDetail(chara_data, position, false, false);
		}

		// 交代するキャラの更新
		public void SetDetailChangeChara(StdChara.CharaDataEx change_chara_data)
		{
			_changeCharaData = change_chara_data;
			
			_changeCharaDetailObj.SetActive (true);
			_changeCharaEmptyObj.SetActive (false);
			
			TeamCharaDetail my_manager = _positionChangedPlayer.GetComponent<Team.TeamCharaDetail>();
			
			int position = ((TeamSelectManager)CommonManager.Instance).GetAffiliationPosition(change_chara_data._man_id);
			
			my_manager.SetCharaDetail(change_chara_data, position, false, false);
		}

		void Start()
		{
			Init();
		}

		void Update()
		{
			if (_charaData != null && _changeCharaData != null) {
				// 選択しているキャラ/交代するキャラが存在する
				_btnChangeObj.SetActive (true);
			} else {
				_btnChangeObj.SetActive (false);
			}
		}
	}
}
