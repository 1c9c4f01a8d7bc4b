using UnityEngine;

namespace Setting
{
	/// <summary>
	/// 設定：ON側表示を反転切り替えする
	/// </summary>
	public class SettingSwitchButtonOn : ButtonAction
	{
		/// <summary>
		/// + public methods of class SettingSwitchButtonOn
		/// </summary>
		public override void Action()
		{
			base.Action();
			// Shows the paired OFF-side object and hides this one, flipping the switch display
			// only.
			_setting_sw0.SetActive(true);
			gameObject.SetActive(false);
		}
		
		/// <summary>
		/// - private variants of class SettingSwitchButtonOn
		/// </summary>
		[SerializeField]
		private GameObject _setting_sw0;
	}
}
