/*
 * Builds the settings window. Its buttons under the prefab's "window" child lead to name changes,
 * league settings, account takeover, a notification dialog, a volume scene and a
 * lightweight-display dialog. Both name buttons store a change type (0 team, 1 owner) in
 * StdNameChange before loading the shared "namechange" scene, which reads it back in
 * NameChangeManager.StartScene. Dialogs opened over the window are placed at the z captured in
 * FindObj minus 1, so FindObj must run before any button can be pressed.
 */
using UnityEngine;
using System;

public class MenuWindowSetting : MenuWindowBase
{
	public const string resourcesPath = "Prefabs/MenuVer5/MenuWindow/MenuWindowSetting";

	private ButtonAction2 _btnTeamName;
	private ButtonAction2 _btnOwnerName;
	private ButtonAction2 _btnLeagueSetting;
	private ButtonAction2 _btnTakeOver;
	private ButtonAction2 _btnTwitter;
	private ButtonAction2 _btnNotification;
	private ButtonAction2 _btnVolume;
	private ButtonAction2 _btnLightWeight;
	private ButtonAction2 _btnReturn;

	/// <summary>
	/// World z of the team-name button, read in FindObj. Each dialog handler writes this value
	/// minus 1 into the dialog's local z.
	/// </summary>
	private float _btnPosZ;
	
	
	private void FindObj()
	{
		GameObject window = Common.GetFindGameObj_formPath(gameObject, "window");
		_btnTeamName		= Common.GetFindGameObj(window, "button_teamName").GetComponent<ButtonAction2>();
		_btnOwnerName		= Common.GetFindGameObj(window, "button_ownerName").GetComponent<ButtonAction2>();
		_btnLeagueSetting	= Common.GetFindGameObj(window, "button_leagueSetting").GetComponent<ButtonAction2>();
		_btnTakeOver 		= Common.GetFindGameObj(window, "button_takeover").GetComponent<ButtonAction2>();
		_btnTwitter 		= Common.GetFindGameObj(window, "button_twitter").GetComponent<ButtonAction2>();
		_btnNotification	= Common.GetFindGameObj(window, "button_notification").GetComponent<ButtonAction2>();
		_btnVolume			= Common.GetFindGameObj(window, "button_volume").GetComponent<ButtonAction2>();
		_btnLightWeight		= Common.GetFindGameObj(window, "button_lightweight").GetComponent<ButtonAction2>();
		_btnReturn			= Common.GetFindGameObj(gameObject, "return").GetComponent<ButtonAction2>();
		_btnPosZ			= _btnTeamName.gameObject.transform.position.z;
	}
	protected override void Init ()
	{
		gameObject.SetActive(true);
		FindObj ();
		
		InitBtnChildrenImage(_btnTeamName);
		_btnTeamName.SetActionFunction ( 
    		delegate() 
    		{
				// Type 0 makes the namechange scene edit the team name. NameChangeManager and
				// NameChangeChangeButton both branch on this value.
				NameChange.StdNameChange.setChangeType(0);
				FadeManager.instance.LoadLevel( "namechange", 0.2f, -0.2f );
		    }
    	);

		InitBtnChildrenImage(_btnOwnerName);
		_btnOwnerName.SetActionFunction ( 
    		delegate() 
    		{
				// Type 1 makes the same scene edit the owner name and use the owner confirm
				// dialogs.
				NameChange.StdNameChange.setChangeType(1);
				FadeManager.instance.LoadLevel( "namechange", 0.2f, -0.2f );
		    }
    	);
		
		InitBtnChildrenImage(_btnLeagueSetting);
		_btnLeagueSetting.SetActionFunction( 
    		delegate()
    		{
				// The dialog is reparented to this window while keeping its world position. Only
				// its local z is then changed, and StartDlg runs after that.
				LeagueSettingDialog dialog = LeagueSettingDialog.Create(null, null, true);
				dialog.gameObject.transform.SetParent(gameObject.transform, true);
				Vector3 tmpPos = dialog.gameObject.transform.localPosition;
				tmpPos.z = _btnPosZ - 1f;
				dialog.gameObject.transform.localPosition = tmpPos;
				dialog.StartDlg();
			}
		);
		
		InitBtnChildrenImage(_btnTakeOver);
		_btnTakeOver.SetActionFunction ( 
    		delegate() 
    		{
	    		// The takeover prefab is instantiated without a parent, so its local position
	    		// equals its world position when z is adjusted. Init runs after the move.
	    		GameObject go = UnityEngine.Object.Instantiate (Resources.Load("Prefabs/Other/Takeover")) as GameObject;
	    		TakeOverManager ctrl = go.GetComponent<TakeOverManager>();
	    		Vector3 tmpPos = go.gameObject.transform.localPosition;
 			    tmpPos.z = _btnPosZ - 1f;
			    go.gameObject.transform.localPosition = tmpPos;
	    		ctrl.Init();
    		}
    	);
		
		InitBtnChildrenImage(_btnTwitter);
		_btnTwitter.SetActionFunction(
			delegate()
			{
				StartCoroutine( TwitterMenuDlg.CreateTwitterMenuDlg_Coroutine( this, gameObject ) );
			}
		);
		// The button is hidden when GameLib.InstallMgr.IsWeb_Ver500 returns false. Its handler is
		// attached before the check either way.
		if (!GameLib.InstallMgr.IsWeb_Ver500())
		{//バージョン用
			_btnTwitter.gameObject.SetActive(false);
		}

		InitBtnChildrenImage(_btnNotification);
		_btnNotification.SetActionFunction(
			delegate()
			{
				GameObject dlg = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Common/push_info")) as GameObject;
				SettingPushInfo pus = dlg.GetComponent<SettingPushInfo>();
				pus.Init(gameObject);
				
				// This window is passed both as the dialog's Init argument and as the layer
				// reference for Common.SetLayer.
				Common.SetLayer(dlg, gameObject);
			}
		);

		InitBtnChildrenImage(_btnVolume);
		_btnVolume.SetActionFunction ( 
    		delegate()
    		{
    			// Volume leaves the menu for the separate "setting" scene instead of opening a
    			// dialog.
    			FadeManager.instance.LoadLevel( "setting", 0.2f, -0.2f );
		    }
    	);
		
		InitBtnChildrenImage(_btnLightWeight);
		_btnLightWeight.SetActionFunction(
			delegate()
			{
	    		GameObject go = UnityEngine.Object.Instantiate (Resources.Load("Prefabs/Other/DialogLightSetting")) as GameObject;
				LightSettingManager ctrl = go.GetComponent<LightSettingManager>();
				// Here Init runs before the z adjustment, the reverse of the takeover handler's
				// order.
				ctrl.Init( false );
				Vector3 tmpPos = go.gameObject.transform.localPosition;
 			    tmpPos.z = _btnPosZ - 1f;
			    go.gameObject.transform.localPosition = tmpPos;
			}
		);
		
		_btnReturn.SetActionFunction ( 
    		delegate() 
    		{
    			Close();
   		    }
    	);
	}
	
	/// <summary>
	/// Opener callbacks are attached to the return button, so the window that opened this one
	/// reacts when settings is left that way.
	/// </summary>
	public override void AddCloseBtnFunc( ButtonAction2.DelegateFunc func )
	{
		_btnReturn.AddActionFunction( func );
	}
}
