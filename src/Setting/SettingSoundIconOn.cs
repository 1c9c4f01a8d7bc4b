using UnityEngine;

namespace Setting
{
	/// <summary>
	/// 設定：音ONボタン
	/// </summary>
	public class SettingSoundIconOn : ButtonAction
	{
		/// <summary>
		/// + public methods of class SettingSoundIconOn
		/// </summary>
		public override void Action()
		{
			base.Action();

			// Disables audio volume, then swaps this ON icon for its OFF counterpart.
			_control_icon.DesableAudioVolume();
			_setting_s0.SetActive(true);
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Active and Disable only swap which icon is shown; neither changes the audio.
		/// </summary>
		public void Active()
		{
			gameObject.SetActive(true);
			_setting_s0.SetActive(false);
		}

		public void Disable()
		{
			_setting_s0.SetActive(true);
			gameObject.SetActive(false);
		}
		
		/// <summary>
		/// - private variants of class SettingSoundIconOn
		/// </summary>
		[SerializeField]
		private GameObject _setting_s0;
		[SerializeField]
		private SettingControlIcon _control_icon;
	};
}
