/*
 * Drives one board selection button. Init hooks the button's own ButtonAction to ask the manager
 * to change to the stored board. SetBoardData and SetSelect store their input and redraw through
 * updateState. That method swaps between the selected look, with the button disabled, and the
 * unselected look, with it enabled, and shows the board title in either.
 */
using UnityEngine;
using GameLib;

namespace ValsaTia.VVBoardChange {
	public class VVBoardChangeBtn : MonoBehaviour {

		ValsaTiaManager _manager;

		VVBMasterData _boardInfo;

		bool _isSelect;


		[SerializeField]
		private GameObject _selectObj;
		[SerializeField]
		private GameObject _noSelectObj;
		[SerializeField]
		private GameObject _limitObj;
		[SerializeField]
		private TextUnit _limitBoardText;
		[SerializeField]
		private TextUnit _limitPeriodText;

		[SerializeField]
		private GameObject _noLimitObj;
		[SerializeField]
		private TextUnit _boardText;



		[SerializeField]
		private GameObject _limitSelectedObj;
		[SerializeField]
		private TextUnit _limitSelectedBoardText;
		[SerializeField]
		private TextUnit _limitSelectedPeriodText;

		[SerializeField]
		private GameObject _noLimitSelectedObj;
		[SerializeField]
		private TextUnit _noLimitSelectedboardText;



		internal void Init(ValsaTiaManager manager) {
			_manager = manager;
			_isSelect = false;

			ButtonAction aBtn = this.gameObject.GetComponent<ButtonAction>();
			aBtn.AddActionFunction2((_aBtn) => {
				// Reads _boardInfo at click time, so SetBoardData must have run before the button
				// is pressed.
				this._manager.ChangeBoard(_boardInfo._boardNumber);
			});
		}

		//***********************************************************
		// 選択状態
		//***********************************************************
		internal void SetSelect(bool isSelect) {
			_isSelect = isSelect;
			this.updateState(this._boardInfo,this._isSelect);
		}


		internal void SetBoardData(VVBMasterData info) {

			this._boardInfo = info;
			this.updateState(this._boardInfo,this._isSelect);


		}

		void updateState(VVBMasterData info,bool isSelect) {
		
			// Before a board is assigned, a selection change only records the flag, and
			// SetBoardData later draws with it.
			if (info == null) {

				return;
			}


	
			// 選択してる場合
			ButtonAction aBtn = this.gameObject.GetComponent<ButtonAction>();
			if (isSelect) {
				// The current board's button is disabled, so the board already shown cannot be
				// picked again.
				aBtn._invalid_flg = true;
				aBtn.SetActive(false);
				this._selectObj.SetActive(true);
				this._noSelectObj.SetActive(false);
		
				this._limitSelectedObj.SetActive(false);
				this._noLimitSelectedObj.SetActive(true);
				this._noLimitSelectedboardText.SetText(info._title);
			}
			// 未選択
			else {
				aBtn._invalid_flg = false;
				aBtn.SetActive(true);
				this._selectObj.SetActive(false);
				this._noSelectObj.SetActive(true);

				this._limitObj.SetActive(false);
				this._noLimitObj.SetActive(true);
				this._boardText.SetText(info._title);
			}
		}
	}
}
