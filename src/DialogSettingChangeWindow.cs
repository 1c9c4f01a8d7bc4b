/*
 * Final notice after the light settings change: OK either fades to the "downloading" scene when
 * _downLoadFlg is set in the inspector or hides the manager, and both OK and close then destroy
 * the manager's object through Release.
 */
using UnityEngine;
using GameLib;


public class DialogSettingChangeWindow : ConfirmBase
{
	[ SerializeField ]
	private ButtonAction			_btnOk;
	[ SerializeField ]
	private bool					_downLoadFlg;
	LightSettingManager				_parentMgr;

	// Use this for initialization
	public	void	Init( LightSettingManager mgr )
	{
		_parentMgr = mgr;

		_btnOk.SetActionFunction( delegate(){
					if(_downLoadFlg==true)
						FadeManager.Instance.LoadLevel( "downloading", 0.2f, -0.2f );
					else
						_parentMgr.gameObject.SetActive(false);
					_parentMgr.Release ();
				});
	}

	void	Awake()
	{
		base.Awake();
		if( _button_close != null )
			_button_close.SetActionFunction( delegate(){
						Off ();
						if( _close != null )
							_close();
					_parentMgr.Release ();
					});
	}

	void	Start()
	{
		base.Start();
	}

	void	Update()
	{
		base.Update();
	}
}
