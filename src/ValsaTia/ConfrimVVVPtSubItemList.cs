/*
 * Builds the scrolling list of favor items the player holds. The static LoadAndSetupItem scans
 * items of the CHARA_FAVOR category, starts an asset load for each one the user holds and caches
 * those items in a static list. Setup then instantiates one row prefab per cached item and hands
 * each row the parent panel. Setup does nothing unless the list is marked stale, and
 * LoadAndSetupItem has to run before the first Setup because Setup reads the cache.
 */
using System.Collections.Generic;
using UnityEngine;

using GameLib;

namespace ValsaTia {
	public class ConfrimVVVPtSubItemList : MonoBehaviour {
		ValsaTiaManager _manager;
		ConfirmVVVPt _confirmVVVPt;

		[SerializeField]
		private ButtonAction _toFavorBtn;

		// scroll
		[SerializeField]
		private ScrollControlList _scrollList;


		// キャッシュ用
		private static List<ItemManager.ItemData> _itemDataList;

		// 現在の親密度
		private int _nowFavor;
		// 現在のVVVpt
		private int _nowVVVpt;

		/// <summary>
		/// Starts true so the first Setup builds the rows; Setup clears it and SetDusty raises it
		/// again.
		/// </summary>
		private bool _isDusty = true;

		//*************************************************
		// Asset
		//*************************************************
		public static void LoadAndSetupItem(
			MonoBehaviour belong,
			string ctrlKey
		) {
			GameAssetMgr assetMgr = Singleton<GameAssetMgr>.GetInstance();

			var userItemHolder = Singleton<UserItemHolder>.GetInstance();

			// キャッシュ
			var allItemDatas = ItemManager.GetItemData_fromCategory(
				new ItemManager.CATEGORY[] { ItemManager.CATEGORY.CHARA_FAVOR }
			);

			// The cache is replaced on every call, and because it is static all instances share
			// the latest scan.
			_itemDataList = new List<ItemManager.ItemData>();

			for(int i=0 , iLen= allItemDatas.Count ; i < iLen ; i++) {
			
				var itemdata = allItemDatas[i];

				// ユーザーがアイテムを所持している
				var num = userItemHolder.GetItemNum(
					itemdata._item_id.ToString()
				);
				// Items with a held count of zero are left out of both the asset load and the
				// cache.
				if(num > 0) {
					assetMgr.StartLoadAsset_Item(
						belong, 
						itemdata._item_id,
						ctrlKey
					);
					// キャッシュ
					_itemDataList.Add(itemdata);
				}
			}

		}


		//*************************************************
		// Init
		//*************************************************
		public void Init(
			ValsaTiaManager manager
			, ConfirmVVVPt confirmVVVPt
		) {
			this._manager = manager;

			this._confirmVVVPt = confirmVVVPt;
			this._toFavorBtn.AddActionFunction2((btnAction) => {
				confirmVVVPt.SetupFavorToVVVPtWindow();
			});
		}



		//*************************************************
		// With Scroll InstantiatePrefub
		//*************************************************
		public void Setup(
		) {

			// Returning early when the list is current avoids destroying and recreating identical
			// rows each time the panel opens.
			if (this._isDusty == false) {
				return;
			}

	
			// Asset Load
			this._scrollList.RemoveObjectList();

			// プレハブ
			var item = Resources.Load("Prefabs/ValsaTia/changeItemUnit");
			// リスト数
			this._scrollList.SetNum(0);

			for (int i = 0, iLen = _itemDataList.Count; i < iLen; i++) {
				var itemData = _itemDataList[i];


				// 生成
				GameObject obj = Instantiate(item) as GameObject;

				VVBoardFavorItemBehaviour itemBehaviour = obj.GetComponent<VVBoardFavorItemBehaviour>();
				itemBehaviour.SetData(this._confirmVVVPt,itemData);

				// The current count serves as the row index before AddNum raises it, so rows
				// follow the cache order.
				this._scrollList.SetObjectParam(ref obj, this._scrollList.GetNum());
				this._scrollList.AddNum(obj);



			}

			// バーの大きさ調整
			var bar = this._scrollList.GetBar();
			if (bar != null) {

				bar.SetScale();
			}

			// アイテムデータ更新
			this._isDusty= false;
		}

		public void SetDusty() {
			this._isDusty = true;
		}

	}
}
