/*
 * Presents the light-mode settings dialog: two on/off button pairs for draw mode and sound mode,
 * seeded from the stored local data, with choices held on the owning LightSettingManager until OK
 * is pressed. Init must be called with the manager before any button is used, since every handler
 * goes through _parentMgr. OK saves and opens the changed notice only in the "title" scene;
 * elsewhere it opens the go-to-title prompt without saving here.
 */
using UnityEngine;
using GameLib;

public class DialogLightSettingWindow : ConfirmBase
{
	[ SerializeField ]
	private ButtonAction			_btnOk;
	[ SerializeField ]
	private ButtonAction			_drowBtnOn;
	[ SerializeField ]
	private ButtonAction			_drowBtnOff;
	[ SerializeField ]
	private ButtonAction			_soundBtnOn;
	[ SerializeField ]
	private ButtonAction			_soundBtnOff;

	LightSettingManager				_parentMgr;

	// Use this for initialization
	public	void	Init( LightSettingManager mgr )
	{
		_parentMgr = mgr;
		bool	is_drow;
		bool	is_sound;
		is_drow = GameLib.GameMgr.GetInstance().Loacl_data._league_light_draw_mode;
		is_sound = GameLib.GameMgr.GetInstance().Loacl_data._league_light_sound_mode;
		// Copies the stored values into the manager first, so pressing OK without touching a
		// button saves the same values back.
		_parentMgr.SetDrawMode( is_drow );
		_parentMgr.SetSoundMode(  is_sound );
		SetBtnState( _drowBtnOn.gameObject , _drowBtnOff.gameObject , is_drow );
		_drowBtnOn.SetActionFunction( delegate(){
					_parentMgr.SetDrawMode( true );
					SetBtnState( _drowBtnOn.gameObject , _drowBtnOff.gameObject , true );
				});
		_drowBtnOff.SetActionFunction( delegate(){
					_parentMgr.SetDrawMode( false );
					SetBtnState( _drowBtnOn.gameObject , _drowBtnOff.gameObject , false );
				});
		SetBtnState( _soundBtnOn.gameObject , _soundBtnOff.gameObject , is_sound );
		_soundBtnOn.SetActionFunction( delegate(){
					_parentMgr.SetSoundMode( true );
					SetBtnState( _soundBtnOn.gameObject , _soundBtnOff.gameObject , true );
				});
		_soundBtnOff.SetActionFunction( delegate(){
					_parentMgr.SetSoundMode( false );
					SetBtnState( _soundBtnOn.gameObject , _soundBtnOff.gameObject , false );
				});

		_btnOk.SetActionFunction( delegate(){
					if(Application.loadedLevelName == "title"){
						_parentMgr.SaveLocalSettingData();
						_parentMgr.OpenConfirm( LightSettingManager.CONFIRM_TYPE.CHANGED);
					}else{
						_parentMgr.OpenConfirm( LightSettingManager.CONFIRM_TYPE.GOTITLE);
					}

				});
	}

	/// <summary>
	/// Radio-style display: one of the pair shows its "selected" child and the other hides it; true
	/// marks the on button, false the off button.
	/// </summary>
	public void SetBtnState( GameObject btn_on_obj , GameObject btn_off_obj , bool light_draw_flg )
	{
		if( light_draw_flg )
		{
			GameObject tmp_select = Common.GetFindGameObj_formPath(btn_on_obj,"selected");
			tmp_select.SetActive( true );
			GameObject tmp_select2 = Common.GetFindGameObj_formPath(btn_off_obj,"selected");
			tmp_select2.SetActive( false );
		}
		else
		{
			GameObject tmp_select = Common.GetFindGameObj_formPath(btn_on_obj,"selected");
			tmp_select.SetActive( false );
			GameObject tmp_select2 = Common.GetFindGameObj_formPath(btn_off_obj,"selected");
			tmp_select2.SetActive( true );
		}
	}

	void	Awake()
	{
		base.Awake();
		if( _button_close != null )
			_button_close.SetActionFunction( delegate(){
						Off ();
						if( _close != null )
							_close();
						// Closing destroys the whole manager object after the close callback,
						// taking this window with it.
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
