/*
 * A confirmation window whose On(a_func, param) binds the button so that pressing it calls a_func
 * with param, then shows itself through the base On().
 */
using System;
using GameLib;
using UnityEngine;

namespace Gacha
{
	/// <summary>
    /// ガチャリセット用確認ウィンドウ
	/// </summary>
	public class ConfirmBoxReset : ConfirmBase
	{
		[SerializeField]
		private ButtonAction _button;
		
		/// <summary>
		/// 表示
		/// </summary>
		public void On( Action<object> a_func, object param )
		{
			// YesAction
			_button.SetActionFunction( () => a_func( param ) );
			On();
		}

	}
}
