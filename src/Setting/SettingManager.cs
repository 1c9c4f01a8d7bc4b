/*
 * Runs the settings scene's lifecycle. InitScene starts loading the background asset under
 * ASSET_LOAD_KEY and sets up the start menu and the common footer. IsStartSceneOK holds back
 * StartScene until the menu has finished initializing and that asset has loaded. StartScene builds
 * the background and initializes each sound control icon. StartEndScene copies the current audio
 * volumes and mute flags into local data and saves it.
 */
using UnityEngine;

namespace Setting
{
	/// <summary>
	/// 設定マネージャ
	/// </summary>
	public class SettingManager: CommonManager
	{
		/// <summary>
		/// + public methods of class SettingManager
		/// </summary>
		public override void Init()
		{
			base.Init();
		}

		public override void InitScene()
		{
			// 読み込み
			LoadBGAsset(ASSET_LOAD_KEY);
			
			// メニュー初期化
			GameLib.GameMgr.GetInstance().InitStartMenu();
			
			// フッターマネージャ
			GameLib.GameMgr.GetInstance().InitFooterManager(MenuHiddenFooterManager.FooterType.Common);
		}

		public override bool IsStartSceneOK()
		{
			if (!GameLib.GameMgr.GetInstance().IsFinishInitMenu())
			{
				return false;
			}

			// Checks the same key that InitScene passed to LoadBGAsset, so the two must stay in
			// step or the scene waits forever.
			if (!Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_LOAD_KEY))
			{
				// 待機
				return false;
			}

			// 初期化OK
			return true;
		}

		public override void StartScene()
		{
			base.StartScene();
			// 背景
			SetupBG();

			// 音ボタンの初期化を行う
			foreach (SettingControlIcon iControl in _control_icon_list)
			{
				iControl.Init();
			}
		}

		public override void StartEndScene()
		{
			// ローカル情報退避
			GameLib.LocalData local_data = GameLib.GameMgr.GetInstance().Loacl_data;
			// Reads the live AudioManager state at scene exit, so whatever the icons changed
			// during the scene is what gets stored; Save runs only after all six fields are
			// written.
			local_data._volume_bgm = AudioManager.GetBGM_Volume();
			local_data._volume_se = AudioManager.GetSE_Volume();
			local_data._volume_voice = AudioManager.GetVOICE_Volume();
			local_data._mute_bgm = AudioManager.GetBGM_Mute();
			local_data._mute_se = AudioManager.GetSE_Mute();
			local_data._mute_voice = AudioManager.GetVOICE_Mute();
			local_data.Save();
		}
		
		/// <summary>
		/// - private members of class SettingManager
		/// </summary>
		private const string ASSET_LOAD_KEY = "SettingManager";

		/// <summary>
		/// - private variants of class SettingManager
		/// </summary>

		[SerializeField]
		private SettingControlIcon[] _control_icon_list;
	};
}
