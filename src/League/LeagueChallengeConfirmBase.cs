/*
 * A confirm dialog for league challenges whose Off simply defers to the ConfirmBase behavior.
 */
using UnityEngine;

namespace League {
	public class LeagueChallengeConfirmBase : ConfirmBase {
		//--------------------------------
		// コンストラクタ.
		//--------------------------------
		public LeagueChallengeConfirmBase() {
		}
		//----------------
		
		public override void Off () {
			base.Off();
		}
	}
}
