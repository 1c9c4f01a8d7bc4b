using UnityEngine;

namespace Setting
{
	/// <summary>
	/// 設定：音OFFボタン
	/// </summary>
	public class SettingSoundIconOff : ButtonAction
	{
		/// <summary>
		/// + public methods of class SettingSoundIconOff
		/// </summary>
		public override void Action()
		{
			base.Action();

			// Re-enables audio volume, then swaps this OFF icon for its ON counterpart.
			_control_icon.EnableAudioVolume();
			_setting_s1.SetActive(true);
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Shows this OFF icon and hides its counterpart, without touching audio.
		/// </summary>
		public void Active()
		{
			gameObject.SetActive(true);
			_setting_s1.SetActive(false);
		}
		
		/// <summary>
		/// - private variants of class SettingSoundIconOff
		/// </summary>
		[SerializeField]
		private GameObject _setting_s1;
		[SerializeField]
		private SettingControlIcon _control_icon;
	};
}
