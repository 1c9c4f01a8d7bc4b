using UnityEngine;

namespace Setting
{
	/// <summary>
	/// 設定：OFF側表示を反転切り替えする
	/// </summary>
	public class SettingSwitchButtonOff : ButtonAction
	{
		/// <summary>
		/// + public methods of class SettingSwitchButtonOff
		/// </summary>
		public override void Action()
		{
			base.Action();
			// Shows the paired ON-side object and hides this one, so the switch flips its display;
			// no setting is written here.
			_setting_sw1.SetActive(true);
			gameObject.SetActive(false);
		}
		
		/// <summary>
		/// - private variants of class SettingSwitchButtonOff
		/// </summary>
		[SerializeField]
		private GameObject _setting_sw1;
	}
}
