//----------------------------------------------------------
// <summary>
// 確認：交換関連
// </summary>
//----------------------------------------------------------
using UnityEngine;

namespace Shop {
	/// <summary>
	/// Adds no members; all of its behavior comes from ConfirmBase.
	/// </summary>
	public class ConfirmExchange : ConfirmBase
	{
	}
}
