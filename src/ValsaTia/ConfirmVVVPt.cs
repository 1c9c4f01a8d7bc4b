/*
 * Hosts three mutually exclusive sub-panels for gaining VVVPt: trading favor, picking an item from
 * a list, and trading a chosen item. Init wires each sub-panel with the manager and this object,
 * so their buttons can call back into the Setup methods here. Each Setup method fills its target
 * panel, activates only that panel and records the mode. Init must come before any Setup call.
 */
using UnityEngine;

using GameLib;

namespace ValsaTia{
	public class ConfirmVVVPt : ConfirmBase {

		[SerializeField]
		private ConfrimVVVPtSubFavor _FavorToVVVPtObj;

		[SerializeField]
		private ConfrimVVVPtSubItemList _itemListObj;

		[SerializeField]
		private ConfrimVVVPtSubItemConv _itemToVVVPtObj;

		private ValsaTiaManager _manager;

		/// <summary>
		/// Names the panel currently shown; each Setup method sets it after switching panels.
		/// </summary>
		public enum Mode {
			FAVOR_TO_VVVPT,
			ITEM_LIST,
			ITEM_TO_VVVPT,
		}
		private Mode _mode;

		//************************************************
		// 初期化
		//************************************************
		public void Init(ValsaTiaManager manager) {
			_manager = manager;
			_FavorToVVVPtObj.Init(manager , this);
			_itemListObj.Init(manager,this);
			_itemToVVVPtObj.Init(manager,this);

		}

		//************************************************
		// 親密度 → びびびPt交換ウィンドウを表示
		//************************************************
		public void SetupFavorToVVVPtWindow() {
			long vvvPt = _manager.GetVVVPt();
			int favor = _manager.GetCharaFavor();

			// The minimum passed is 0, so the favor panel starts from no trade and cannot go below
			// it.
			this._FavorToVVVPtObj.Setup(favor,0,vvvPt);
			this._FavorToVVVPtObj.gameObject.SetActive(true);
			this._itemListObj.gameObject.SetActive(false);
			this._itemToVVVPtObj.gameObject.SetActive(false);

			this._mode = Mode.FAVOR_TO_VVVPT;
		}

		//************************************************
		// アイテム一覧を表示
		//************************************************
		public void SetupItemListWindow() {
			this._itemListObj.Setup();
			this._FavorToVVVPtObj.gameObject.SetActive(false);
			this._itemListObj.gameObject.SetActive(true);
			this._itemToVVVPtObj.gameObject.SetActive(false);

			this._mode = Mode.ITEM_LIST;
		}

		//************************************************
		// アイテム → VVVP 交換ウィンドウを表示
		//************************************************
		public void SetupItemToVVVPtWindow(int itemId) {
			this._itemToVVVPtObj.Setup(itemId);

			this._FavorToVVVPtObj.gameObject.SetActive(false);
			this._itemListObj.gameObject.SetActive(false);
			this._itemToVVVPtObj.gameObject.SetActive(true);

			this._mode = Mode.ITEM_TO_VVVPT;
		}

		//************************************************
		// アイテム一覧更新フラグをたてる
		//************************************************
		public void ResetItemList() {
			// Only marks the list stale; the rebuild happens on the next SetupItemListWindow call,
			// which calls the list's Setup.
			this._itemListObj.SetDusty();
		}

	}
}
