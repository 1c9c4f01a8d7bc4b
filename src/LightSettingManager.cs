/*
 * Owns the light-setting flow: it keeps the pending draw and sound modes and shows one of three
 * dialogs at a time through OpenConfirm, initializing the chosen one with itself. The dialogs call
 * back into it to change modes, save, switch dialogs and Release, which destroys this object along
 * with them.
 */
using UnityEngine;
using GameLib;

public class LightSettingManager : MonoBehaviour {

	[ SerializeField ]
	private DialogLightSettingWindow	_confirmSetting;
	[ SerializeField ]
	private DialogGoTitleWindow			_confirmGoTitle;
	[ SerializeField ]
	private DialogSettingChangeWindow	_confirmChanged;

	private	static GameObject _objManager = null;

	private bool _LightDrawMode;
	private bool _LightSoundMode;

	public enum CONFIRM_TYPE
	{
		SETTING	,
		GOTITLE	,
		CHANGED	,
	};

	public void Init(bool a_load)
	{
		_confirmSetting.Off();
		_confirmGoTitle.Off();
		_confirmChanged.Off();

		// Only the false path activates the object and opens the setting dialog.
		if(a_load == true){
			GetData();
		}else{
			gameObject.SetActive(true);
			OpenConfirm( CONFIRM_TYPE.SETTING );
		}
	}

	public void GetData()
	{
	}

	public bool GetDrawMode()
	{
		return _LightDrawMode;
	}

	public void SetDrawMode(bool draw_dome)
	{
		_LightDrawMode = draw_dome;
	}

	public bool GetSoundMode()
	{
		return _LightSoundMode;
	}

	public void SetSoundMode(bool sound_mode)
	{
		_LightSoundMode = sound_mode;
	}

	public void SaveLocalSettingData()
	{
		// The pending modes reach local data only here; until then changes live in this manager's
		// fields.
		GameMgr.GetInstance().Loacl_data._league_light_draw_mode = _LightDrawMode;
		GameMgr.GetInstance().Loacl_data._league_light_sound_mode = _LightSoundMode;
		GameMgr.GetInstance().Loacl_data.Save();

		//	ファイルリストを必ず更新するように。
		FileListNoFile	the_file_list = FileListNoFile.GetInstance();
		the_file_list.SetForceFileUpdate();
	}

	public void OpenConfirm( CONFIRM_TYPE type)
	{
		// A value outside the three cases matches nothing and leaves every dialog as it was.
		switch(type)
		{
		case CONFIRM_TYPE.SETTING:
			_confirmSetting.Init(this);
			_confirmSetting.On();
			_confirmGoTitle.Off();
			_confirmChanged.Off();
			break;
		case CONFIRM_TYPE.GOTITLE:
			_confirmGoTitle.Init(this);
			_confirmSetting.Off();
			_confirmGoTitle.On();
			_confirmChanged.Off();
			break;
		case CONFIRM_TYPE.CHANGED:
			_confirmChanged.Init(this);
			_confirmSetting.Off();
			_confirmGoTitle.Off();
			_confirmChanged.On();
			break;
		}
	}

	public void Release()
	{
		Destroy(this.gameObject);
	}
	
}
