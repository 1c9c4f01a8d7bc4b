/*
 * Shows one row in the favor item list: the item name with the held count, its VVVPt bonus and its
 * icon. A click opens the item trade panel for this item.
 */
using UnityEngine;

using GameLib;

namespace ValsaTia {
	public class VVBoardFavorItemBehaviour : MonoBehaviour {
		[SerializeField]
		private TextUnit _itemName;

		[SerializeField]
		private TextUnit _charaFavorText;
	
		[SerializeField]
		private ObjectIcon _icon;

		[SerializeField]
		private ButtonAction _btn;

		/// <summary>
		/// 親密度変更フォームページ
		/// </summary>
		private ConfirmVVVPt _confirmVVVPt;

		private ItemManager.ItemData _itemData;

		public void SetData(
		
			ConfirmVVVPt confirmVVVPt,
			ItemManager.ItemData itemData
		){

			this._btn.AddActionFunction2((aBtn)=>{
				// _itemData is read at click time; it is assigned at the end of SetData, before
				// any click can happen.
				confirmVVVPt.SetupItemToVVVPtWindow(_itemData._item_id);
			});

			var itemNum = Singleton<UserItemHolder>.GetInstance().GetItemNum(itemData._item_id.ToString());
			this._itemName.SetText(itemData._item_name + "×" + itemNum);

			this._charaFavorText.SetText("(びびびP+" + itemData._effect + ")");

			this._icon.SetIcon(
				itemData,
				ObjectIcon.SIZE.SIZE_96,
				ObjectIcon.FRAME.NOT_TOUCH
			);


			this._confirmVVVPt = confirmVVVPt;
			this._itemData = itemData;

		}
	}
}
