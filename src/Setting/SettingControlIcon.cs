/*
 * Drives one volume slider icon for the BGM, SE or voice channel, chosen by the name of _myparent.
 * Init maps that name to AudioManager mute and volume calls, converts the _min and _max markers to
 * screen x, splits that span into ten equal steps and places the icon at the current volume.
 * Dragging moves the icon with the mouse, clamped to the span, and updates mute, level, text and
 * bar as it goes; releasing snaps the icon onto the nearest step. Init must run before any drag or
 * SetVolumeLevel, since the step table and offset are set there.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Setting{
public class SettingControlIcon : MonoBehaviour
{

	//--------------------
	// 変数
	//--------------------
	private delegate float GetAudioVolume();
	private delegate void  SetAudioMute(bool flag);
	private delegate void  SetAudioVolume(float volume_level);

	//adjustで利用
	private Vector3 _default_control_screen_point; //!< コントロールしたいアイコンのスクリーンポイント
	private Vector3 _offset;						    //!< マウス座標とコントロールしたいアイコンの差(offset)
	private float   _halfOffset;					    //!< マウス座標とコントロールしたいアイコンの差(offset)を1/2にしたもの

	private float _Control_Screen_Position_X_Min;    //!< うごかすことができるactionlistのボリュームバーなどの範囲のコントロールしたいアイコンのスクリーンポイント.x Min
	private float _Control_Screen_Position_X_Max;    //!< うごかすことができるactionlistのボリュームバーなどの範囲のコントロールしたいアイコンのスクリーンポイント.x Max
	/// <summary>
	/// Offsets from the min x for levels 0 to 10, so the index equals the volume level.
	/// </summary>
	private float [] _control_screen_position_x_array = new float[11]; //!< うごかすことができるactionlistのボリュームバーなどの範囲のコントロールしたいアイコンのスクリーンポイント.x 平均分割

	private Dictionary<string, SetAudioMute> SetAudioMute_dic = new Dictionary<string, SetAudioMute>();
	private Dictionary<string, GetAudioVolume> GetAudioVolume_dic = new Dictionary<string, GetAudioVolume>();
	private Dictionary<string, SetAudioVolume> SetAudioVolume_dic = new Dictionary<string, SetAudioVolume>();
	[SerializeField] private GameObject _parent;
	[SerializeField] private TextUnit   _volume_level_text;
	
	[SerializeField] private SettingSoundIconOff _sound_icon_off;
	[SerializeField] private SettingSoundIconOn  _sound_icon_on;
	int                   _tmp_volume_level;

	[SerializeField]
	private GameObject			_myparent;

	[SerializeField]
	private GameObject			_min;

	[SerializeField]
	private GameObject			_max;

	[SerializeField]
	private SpriteUtil.BarSpriteRenderer _barSprite;
	//----------------
	// 初期化
	//----------------
	public void Init()
	{
		SetAudioMute_dic["Bgm"]     = AudioManager.SetBGM_Mute;
		GetAudioVolume_dic["Bgm"]   = AudioManager.GetBGM_Volume;
		SetAudioVolume_dic["Bgm"]   = AudioManager.SetBGM_Volume;
		SetAudioMute_dic["Se"]      = AudioManager.SetSE_Mute;
		GetAudioVolume_dic["Se"]    = AudioManager.GetSE_Volume;
		SetAudioVolume_dic["Se"]    = AudioManager.SetSE_Volume;
		SetAudioMute_dic["Voice"]   = AudioManager.SetVOICE_Mute;
		GetAudioVolume_dic["Voice"] = AudioManager.GetVOICE_Volume;
		SetAudioVolume_dic["Voice"] = AudioManager.SetVOICE_Volume;

		_Control_Screen_Position_X_Min = Camera.main.WorldToScreenPoint(new Vector3(_min.transform.position.x,0,0)).x;
		_Control_Screen_Position_X_Max = Camera.main.WorldToScreenPoint(new Vector3(_max.transform.position.x,0,0)).x;

		float total_x = (_Control_Screen_Position_X_Max - _Control_Screen_Position_X_Min);

		// Ten equal steps: a 200-pixel span gives steps of 20, so the table holds 0, 20, ..., 200
		// and _halfOffset is 10.
		float move_x  = total_x/10.0f;
		for(int i=0; i < _control_screen_position_x_array.Length ; i++)
		{
			_control_screen_position_x_array[i] = i * move_x;
		}

		_halfOffset = move_x/2.0f;

		_barSprite.MaxVal = 10;
		_barSprite.MinVal = 0;
		_barSprite.UpdateSprite();

		InitControlPositionX();
		
		bool is_mute = false;
		switch(this._myparent.name){
			case "Bgm":
				is_mute = AudioManager.GetBGM_Mute();
				break;
			case "Se":
				is_mute = AudioManager.GetSE_Mute();
				break;
			case "Voice":
				is_mute = AudioManager.GetVOICE_Mute();
				break;
			default:
				break;
		}

		// Volume from 0.0 to 1.0 is scaled to a level from 0 to 10 and truncated, so 0.57 gives 5;
		// a parent name other than Bgm, Se or Voice makes this dictionary lookup throw.
		int volume_level     = (int)(GetAudioVolume_dic[_myparent.name]() * 10.0f);
		if(is_mute)
		{
			volume_level     = 0;
			_sound_icon_on.Disable();
		}

		SetVolumeLevel(volume_level);

		if( 1 <= volume_level )
		{
			_sound_icon_on.Active();
		}

		_tmp_volume_level = volume_level;
	}
	
	//----------------------
	// 更新
	//----------------------
	private void Update()
	{
	}

	private void InitControlPositionX()
	{
		//---adjust で利用
		_default_control_screen_point = Camera.main.WorldToScreenPoint(transform.position);
		float mouse_screen_position_x = Camera.main.WorldToScreenPoint(new Vector3(transform.position.x, _default_control_screen_point.y, _default_control_screen_point.z)).x;
		Vector3 mouse_offset = Camera.main.ScreenToWorldPoint(new Vector3(mouse_screen_position_x, _default_control_screen_point.y, _default_control_screen_point.z));
		// _offset is the world position minus the world point rebuilt from a computed screen x at
		// the icon's screen y and depth; MoveControlPositionX adds it back after converting a
		// screen x to world space.
		_offset = transform.position - mouse_offset;
	}

	//////----------------------------
	////// マウスドラッグした時のiconの位置設定
	//////----------------------------
	private void OnMouseDrag ()
	{
		MovePosision(false,true);
	}

	private void MovePosision ( bool isAdjust, bool isHalfOffset)
	{
		float current_mouse_screen_position_x = Input.mousePosition.x;

		//----
		// jogerの外にいったとき
		//----
		if (current_mouse_screen_position_x <= _Control_Screen_Position_X_Min) {
			current_mouse_screen_position_x = _Control_Screen_Position_X_Min;
		}
		if (_Control_Screen_Position_X_Max <= current_mouse_screen_position_x) {
			current_mouse_screen_position_x = _Control_Screen_Position_X_Max;
		}

		//----
		// jogerの中にいたとき
		//----
		float gapbar_current_screen_position_x = current_mouse_screen_position_x - _Control_Screen_Position_X_Min;
		// Anything less than one step from the min end mutes the channel; from one step on it is
		// unmuted.
		if (_control_screen_position_x_array[1] > gapbar_current_screen_position_x) {
			_sound_icon_off.Active();
			SetAudioMute_dic[_myparent.name](true);
		} else {
			_sound_icon_on.Active();
			SetAudioMute_dic[_myparent.name](false);
		}

		//----
		// 現在のマウス位置 + _offset
		//----
		for(int i=0; i < _control_screen_position_x_array.Length ; i++)
		{
			int vlevel = i;
			float diff = _control_screen_position_x_array[i]-gapbar_current_screen_position_x;
			// Adding _halfOffset rounds to the nearest step: the loop keeps the highest level
			// whose offset is not past the shifted position, so with steps of 20 a position of 35
			// becomes 45 and picks level 2.
			if(isHalfOffset)
				diff = _control_screen_position_x_array[i]-(gapbar_current_screen_position_x+_halfOffset);
			if (diff < 0.001f)
			{
				_tmp_volume_level = vlevel;
				_volume_level_text._text = vlevel.ToString();
				SetAudioVolume_dic[_myparent.name](vlevel/10.0f);
			}
		}	
		//----
		// adjust
		//----
		if (isAdjust) {
			// On release the icon is moved to the exact screen x of the chosen level instead of
			// the raw mouse x.
			current_mouse_screen_position_x = _control_screen_position_x_array[_tmp_volume_level] + _Control_Screen_Position_X_Min;
		}

		//-----
		// spriteの制御
		//-----
		_barSprite.Val =_tmp_volume_level;
		_barSprite.UpdateSprite();
		
		MoveControlPositionX(current_mouse_screen_position_x);
	}

	//---------------------------
	// マウスから手を離した時のiconの位置設定
	//---------------------------
	private void OnMouseUp ()
	{
		MovePosision(true,true);
	}

	/***** プログレスアイコンの位置調整 ****/
	private void MoveControlPositionX(float current_mouse_screen_position_x)
	{
		Vector3 current_screen_point	= new Vector3(current_mouse_screen_position_x, _default_control_screen_point.y, _default_control_screen_point.z);
		Vector3 current_world_position	= Camera.main.ScreenToWorldPoint(current_screen_point) + _offset;
		transform.position              = current_world_position;
	}

	//-----------------------------
	public void SetVolumeLevel(int volume_level)
	{
		// volume_level must be 0..10 to index the step table. Only the icon, bar and text change
		// here; audio volume and mute are not touched.
		float current_mouse_screen_position_x = _control_screen_position_x_array[volume_level] + _Control_Screen_Position_X_Min;

		MoveControlPositionX ( current_mouse_screen_position_x );
		_barSprite.Val = volume_level;
		_barSprite.UpdateSprite();

		_volume_level_text._text  = volume_level.ToString();
		_tmp_volume_level = volume_level;
	}
	
	//-----------------------------
	public void DesableAudioVolume()
	{
		// Shows zero and mutes, but the channel's stored volume value is left as it was.
		SetVolumeLevel(0);
		_sound_icon_off.Active();
		SetAudioMute_dic[_myparent.name](true);
	}

	//-----------------------------
	public void EnableAudioVolume()
	{
		// Re-enabling always restores level 5, which sets volume 0.5 and unmutes.
		_tmp_volume_level = 5;
		SetVolumeLevel(_tmp_volume_level);

		if(0 < _tmp_volume_level){
			_sound_icon_on.Active();
			SetAudioMute_dic[_myparent.name](false);
			SetAudioVolume_dic[_myparent.name](_tmp_volume_level/10.0f);
		}
	}
}
}
