//----------------------------------------------------------
// <summary>
// 購入リスト：単品
// </summary>
//----------------------------------------------------------
using UnityEngine;

namespace Shop {
	/// <summary>
	/// One row of the exchange list, created from the ExchangeUnit prefab by ExchangeList.SetData
	/// and filled by Init.
	/// </summary>
	public class ExchangeListUnit : MonoBehaviour
	{
		[SerializeField]
		private ObjectIcon _icon;			//!< アイコン

		[SerializeField]
		private TextUnit _text_name;		//!< 名前

		[SerializeField]
		private TextUnit _text_num;			//!< 数

		[SerializeField]
		private TextUnit _text_price;		//!< 値段

		[SerializeField]
		private ButtonAction _button_buy;	//!< 購入ボタン

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init(ShopManager mananger, ShopManager.ExchangeDataInfo exchangeInfo)
		{
			// テキストの設定
			_text_name.SetText(exchangeInfo.Title, 0, true);
			// The name and reward count come straight from the exchange entry.
			_text_num.SetText(exchangeInfo.RewardNum.ToString(), 0, true);

			// ボタンの設定
			if (_button_buy != null)
			{
				// Only wired when a button is assigned on the prefab, because rows without one are
				// skipped.
				_button_buy.SetActionFunction(() =>
				{
				});
			}
		}
	}
}
