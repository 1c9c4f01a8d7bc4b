//----------------------------------------------------------
// <summary>
// 交換リスト
// </summary>
//----------------------------------------------------------
using UnityEngine;
using System.Collections.Generic;

namespace Shop {
	/// <summary>
	/// Builds the scrollable exchange list, one ExchangeListUnit per entry.
	/// </summary>
	public class ExchangeList : MonoBehaviour
	{
		[SerializeField]
		private ScrollControlList _list;

		[SerializeField]
		private ScrollControlListCamera _list_camera;

		/// <summary>
		/// private variables
		/// </summary>

		private List<GameObject> _listObjList = new List<GameObject>();		//!< カウントアップ用・リストアイテム

		/// <summary>
		/// Resets the scroll count to zero and rebuilds every row from saleItemList; an empty list
		/// leaves the scroll area with no rows.
		/// </summary>
		public void SetData(ShopManager manager, List<ShopManager.ExchangeDataInfo> saleItemList)
		{
			// スクロールコントロールのスタートはすでに終了している
			_list.SetNum(0);
			_list_camera.SetTarget(_list);	//!< スクロール有効化
				
			// リストアイテムの作成
			{
				// 直下のリストアイテムオブジェクト破棄
				// NOTE: ScrollControlListでは、内部で保持しているオブジェクトであり
				// 遷移しても破棄されない。
				// 元の座標を計算しているので、残すと次に遷移してもレイアウトが拡大するため
				// 破棄。
				foreach(GameObject listObj in _listObjList)
				{	
					// Detaching first takes the object out of the parent's children straight away,
					// since Destroy only takes effect later in the frame.
					listObj.transform.parent = null;
					Destroy(listObj);
				}
				_listObjList.Clear();
					
				// 交換アイテム一覧			
				foreach(ShopManager.ExchangeDataInfo info in saleItemList)
				{
					// リストアイテムの作成
					GameObject go = Instantiate(Resources.Load("Prefabs/Shop/ExchangeUnit")) as GameObject;

					// リストアイテムの格納
					_listObjList.Add(go);
					// The current count is used as the new row's index before AddNum raises it.
					_list.SetObjectParam(ref go, _list.GetNum());	//!< 座標群はこれから計算
					
					// リストアイテムの追加
					ExchangeListUnit unit = go.GetComponent<ExchangeListUnit>();
					
					// 内容の作成
					unit.Init(manager, info);
					
					// リストアイテムの追加
					_list.AddNum(unit.gameObject, -1f, -1f);						//!< 座標の計算を実施
				}
				// The bar is rescaled once after all rows exist, because its size depends on the
				// final length of the list.
				ScrollControlListBar bar = _list.GetBar();
				if (bar != null)
				{
					bar.SetScale();
				}
			}
		}
	}
}
