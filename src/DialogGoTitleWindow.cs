/*
 * Confirmation dialog for going back to the title. Init wires OK to save the parent manager's
 * local settings, reset the install manager, fade to "_common" and release the manager. Cancel
 * reopens the settings confirm.
 */
using UnityEngine;

public class DialogGoTitleWindow : ConfirmBase
{
	[SerializeField] private ButtonAction	_btnOk;
	[SerializeField] private ButtonAction	_btnChancel;

	LightSettingManager	_parentMgr;

	public DialogGoTitleWindow(){}

	/// <summary>初期化</summary>
	public void Init(LightSettingManager mgr)
	{
		_parentMgr	= mgr;
		_btnOk.SetActionFunction(()=>{
			_parentMgr.SaveLocalSettingData();
			var install_mgr	= GameLib.InstallMgr.GetInstance();
			install_mgr.onLoadReset();
			FadeManager.GetInstance().LoadLevel("_common", 0.2f, -0.2f);
			_parentMgr.Release();
		});
		_btnChancel.SetActionFunction(()=>{
			_parentMgr.OpenConfirm(LightSettingManager.CONFIRM_TYPE.SETTING);
		});
	}

	/// <summary>必ず実行される初期化</summary>
	protected void Awake()
	{
		base.Awake();
		if(_button_close != null) {
			_button_close.SetActionFunction(()=>{
				Off();
				if(_close != null) {
					_close();
				}
				// The close button relies on Init having set _parentMgr before it is pressed.
				_parentMgr.Release();
			});
		}
	}

	void Start()
	{
		base.Start();
	}

	void Update()
	{
		base.Update();
	}
}
