/*
 * Shows a confirmation for using a special item. SetData fills in the item name, explanation, gold
 * cost and the gold held before and after. It then picks which of three states is visible:
 * unusable, short of gold, or the use button. Init must run first, because SetData reads the cost
 * from the manager and the button's handler sends the item id that SetData stored last, always
 * with a count of one.
 */
using UnityEngine;

using GameLib;

namespace ValsaTia{
	public class ConfirmSpecialItemUse : ConfirmBase {
		[SerializeField]
		private TextUnit _itemName;
		[SerializeField]
		private TextUnit _itemNameExplain;
		[SerializeField]
		private TextUnit _cost;
		[SerializeField]
		private TextUnit _goldBefore;
		[SerializeField]
		private TextUnit _goldAfter;
		[SerializeField]
		private ButtonAction _useItemBtn;
		[SerializeField]
		private GameObject _lackGoldObj;
		[SerializeField]
		private GameObject _canNotUseObj;

		private ValsaTiaManager _manager;

		private int _itemId = 0;

		//************************************************
		// 初期化
		//************************************************
		public void Init(ValsaTiaManager manager) {
			
			this._manager = manager;

			// The handler reads _itemId when clicked, not when registered, so it uses whichever
			// item the latest SetData call stored.
			this._useItemBtn.SetActionFunction2((aBtn) => {
				this._manager.ExeUseCharaItem(this._itemId, 1);
			});
		}

		//************************************************
		// SetData
		//************************************************
		public void SetData(int itemId) {
		
			ItemManager.ItemData itemData = ItemManager.GetItemData(itemId);

			this._itemName.SetText(itemData._item_name);
			this._itemNameExplain.SetText(itemData._item_text,18);

			// 消費ゴールド
			long cost = this._manager.GetSVenusCost();
			// The "#,0" format adds group separators and still prints 0 for zero, e.g. a cost of
			// 12500 shows as "12,500Ｇ".
			string costStr = string.Format("{0:#,0}Ｇ",cost);
			this._cost.SetText(costStr);

			// A negative cost means the item cannot be used here, so both gold fields show the
			// current gold unchanged.
			if (cost < 0) {
				this._canNotUseObj.SetActive(true);
				this._lackGoldObj.SetActive(false);
				this._useItemBtn.gameObject.SetActive(false);

				long holdGold = UserData.GetGold(false);
				string holdGoldStr = string.Format("{0:#,0}",holdGold);
				this._goldBefore.SetText(holdGoldStr.ToString());
				this._goldAfter.SetText(holdGoldStr);


			} else {

				// 所持ゴールド
				long gold = UserData.GetGold(false);

				string goldStr = string.Format("{0:#,0}",gold);
				this._goldBefore.SetText(goldStr.ToString());


				// 使用後所持ゴールド
				string afterGoldStr = string.Format("{0:#,0}",(gold - cost));
				// E.g. holding 10,000 with a cost of 3,000 shows 7,000; if the cost exceeds the
				// gold this goes negative, and the branch below hides the button.
				this._goldAfter.SetText(afterGoldStr);

				// 必要額より所持額が少ない
				if (gold < cost) {
					this._canNotUseObj.SetActive(false);
					this._lackGoldObj.SetActive(true);
					this._useItemBtn.gameObject.SetActive(false);
				}

				// OKです
				else {
					this._canNotUseObj.SetActive(false);
					this._lackGoldObj.SetActive(false);
					this._useItemBtn.gameObject.SetActive(true);
				}
			}

			this._itemId = itemId;
		}
	}
}
