using UnityEngine;

namespace Setting
{
	/// <summary>
	/// 設定：タブ切り替え
	/// </summary>
	public class SettingNoticeConfigTab : ButtonAction
	{
		/// <summary>
		/// + public methods of class SettingNoticeConfigTab
		/// </summary>
		public override void Action()
		{
			// Shows the notice page and hides the sound page; SettingSoundConfigTab does the
			// reverse, so exactly one page is visible.
			base.Action();

			_tab_notice_page.SetActive(true);
			_tab_sound_page.SetActive(false);
		}
		
		/// <summary>
		/// - private variants of class SettingNoticeConfigTab
		/// </summary>
		[SerializeField]
		private GameObject _tab_notice_page;
		[SerializeField]
		private GameObject _tab_sound_page;
	};
}
