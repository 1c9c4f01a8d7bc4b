using UnityEngine;

namespace Setting
{
	/// <summary>
	/// 設定：タブ切り替え
	/// </summary>
	public class SettingSoundConfigTab : ButtonAction
	{
		/// <summary>
		/// + public methods of class SettingSoundConfigTab
		/// </summary>
		public override void Action()
		{
			// Shows the sound page and hides the notice page, mirroring SettingNoticeConfigTab.
			base.Action();

			_tab_sound_page.SetActive(true);
			_tab_notice_page.SetActive(false);
		}
		
		/// <summary>
		/// - private variants of class SettingSoundConfigTab
		/// </summary>
		[SerializeField]
		private GameObject _tab_sound_page;
		[SerializeField]
		private GameObject _tab_notice_page;
	};
}
