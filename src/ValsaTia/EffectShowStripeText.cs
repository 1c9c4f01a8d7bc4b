/*
 * Sets one or two text lines on a stripe effect; the second line is skipped when its text field is
 * not assigned.
 */
using UnityEngine;

using GameLib;
using UnityEngine.UI;


namespace ValsaTia {
	public class EffectShowStripeText : MonoBehaviour {

		[SerializeField]
		private TextUnit _dynamicText1;

		[SerializeField]
		private TextUnit _dynamicText2;


		public void SetTextLine1(string str) {
			this._dynamicText1.SetText(str);
		}

		public void SetTextLine2(string str) {
			if (this._dynamicText2 != null) {
				this._dynamicText2.SetText(str);
			}
		}
	}
}
