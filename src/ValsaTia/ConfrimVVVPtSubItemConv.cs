/*
 * Lets the player trade a held favor item for VVVPt. Setup records the item, the held count and
 * the current points, shows the item's icon and its name with the per-item bonus, and bounds a
 * plus-minus control from zero to the held count. Every change from that control calls
 * updateChargeValue, which redraws the remaining count and the point total and disables the
 * execute button at zero. Other buttons switch the parent to the favor panel or the item list.
 */
using GameLib;
using UnityEngine;

namespace ValsaTia {
	public class ConfrimVVVPtSubItemConv : MonoBehaviour , PlusMinusBehaviour2.IEventCallback {
		ValsaTiaManager _manager;

		[SerializeField]
		private PlusMinusBehaviour2 _plusMinusBh;

		[SerializeField]
		private TextUnit _beforeFavor;
		[SerializeField]
		private TextUnit _afterFavor;
		[SerializeField]
		private TextUnit _beforeVVVpt;
		[SerializeField]
		private TextUnit _afterVVVpt;

		[SerializeField]
		private ButtonAction _exeBtn;
		[SerializeField]
		private ButtonAction _toFavorBtn;
		[SerializeField]
		private ButtonAction _toList;

		[SerializeField]
		private ObjectIcon _icon;
		[SerializeField]
		private TextUnit _itemNameText;
		[SerializeField]
		private TextUnit _itemNumText;


		//親密度交換するアイテム
		private int _itemId;

		//所持数
		private int _holdNum;

		//現在の交換Pt
		private long _nowVVVpt;




		//初期化
		public void Init(
			ValsaTiaManager manager
			, ConfirmVVVPt confirmVVVPt
		) {
			this._manager = manager;


			this._exeBtn.AddActionFunction2((btnAction) => {
				// Both the item id and the count are read at click time, so they follow the latest
				// Setup and the control's current value.
				_manager.ExeConvVVVPtFromItem(_itemId ,_plusMinusBh.Val);
			});

			// 親密度モードに移行
			this._toFavorBtn.AddActionFunction2((btnAction) => {
				confirmVVVPt.SetupFavorToVVVPtWindow();			
			});

			this._toList.AddActionFunction2((btnAction)=> {
				confirmVVVPt.SetupItemListWindow();
			});

			this._plusMinusBh.AddCallbackInterface(this);
		}

		public void Setup(int itemId) {

			//　アイテムID
			_itemId = itemId;

			//所持数
			_holdNum = _manager.GetItemNum(itemId);

			//現在の交換Pt
			_nowVVVpt = _manager.GetVVVPt();

			// アイテムデータ
			ItemManager.ItemData itemData = ItemManager.GetItemData(itemId);

			// アイコン
			this._icon.SetIcon(
				itemData,
				ObjectIcon.SIZE.SIZE_120,
				ObjectIcon.FRAME.NOT_TOUCH
			);


			// 名前
			string itemName = string.Format(
				"{0}<color=yellow>(びびびP+{1})</color>",
				itemData._item_name,
				itemData._effect
			);

			this._itemNameText.SetText(itemName);


			// +-Behaviorをセット
			this._plusMinusBh.MaxVal = _holdNum;
			// Bounding by the held count keeps the remaining count shown by updateChargeValue from
			// going below zero.
			this._plusMinusBh.MinVal = 0;
			this._plusMinusBh.Val    = 0;

			this._plusMinusBh.CalcMaxFrame();

			updateChargeValue();

		}

		//************************************************
		// 加減ボタンイベント
		//************************************************
		public void OnSetValue(int before, int after) {
			updateChargeValue();
		}

		public void OnChgValue(int after, int before , bool isEnd) {
			updateChargeValue();
		}

		private void updateChargeValue() {
			// The item data is looked up again on each change to get its per-item point bonus.
			ItemManager.ItemData itemData = ItemManager.GetItemData(_itemId);

			int holdNum = _holdNum;
			int useNum = _plusMinusBh.Val;

			// アイテム個数更新
			int afterHoldNum = holdNum - useNum;

			// VVVPT 更新
			long beforeVVVpt = _nowVVVpt;
			this._beforeVVVpt.SetText(beforeVVVpt.ToString());

			// Points grow by count times the item's effect, e.g. trading 3 items worth 50 each
			// with 200 points shows 350.
			long afterVVVpt = beforeVVVpt + (_plusMinusBh.Val * itemData._effect);
			this._afterVVVpt.SetText(afterVVVpt.ToString());

			// アイテム数表示
			string holdNumText = string.Format(
				"(残:{0}→<color=yellow>{1}</color>)",
				holdNum,
				afterHoldNum
			);

			this._itemNumText.SetText(holdNumText);


			if (_plusMinusBh.Val == 0) {
				this._exeBtn._invalid_flg = true;
			}else {
				this._exeBtn._invalid_flg = false;
			}

		}







	}


}
