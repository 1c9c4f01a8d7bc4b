/*
 * Drives the league settings dialog: it loads local preferences and a button sprite, fetches
 * league settings from the web server, builds the uniform color buttons with lock state and tips,
 * and fills the half-time window check box and minutes field. Create builds or wraps the prefab,
 * StartDlg binds the dialog objects and starts tmp_MainCoroutine, and that coroutine waits until
 * the dialog object becomes inactive before tmp_EndFunc stops it and, if requested, destroys the
 * object. OK runs tmp_Action_Ok_coroutine, which saves the local values and posts the selected
 * uniform color. Callers poll IsEndDlg to know when it has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameLib;

public class LeagueSettingDialog : MonoBehaviour
{
	///////////////////////////////////////////////////////////////////
	public class UniformUnlockData
	{
		/// <summary>
		/// Any nonzero _is_unlock counts as unlocked; it stays 0, meaning locked, unless the
		/// metadata fills it.
		/// </summary>
		private	int						_is_unlock = 0;
		public	UNIFORM_COLOR_TYPE		_uniform_color_type;
		public	string					_msg;

		public UniformUnlockData()
		{
		}
		public	void				SetData_fromMetaObj( Dictionary<string,object> meta_obj )
		{
			Common.SetMemberValue_fromMetaObj( this , meta_obj );
		}
		public	bool				IsUnlock( )
		{
			return 0 != _is_unlock;
		}
	}

	ConfirmBase						_dlg_obj = null;
	GameObject						_window_top_obj = null;
	GameObject						_mask_top_obj = null;
	GameObject						_view_half_time_wnd_check_obj = null;
	InputTextField					_view_half_time_wnd_input_obj = null;
	Coroutine 						_coroutine;
	bool							_is_auto_destroy;

	bool							_is_enable_uniform_select;
	UNIFORM_COLOR_TYPE				_select_uniform_color_type;
	List< UniformUnlockData >		_uniform_unlock_data_list = new List<UniformUnlockData>();

	/// <summary>
	/// With no src_obj the prefab is loaded from Resources and instantiated; an existing object
	/// gets the component added or reused. SetParent with false keeps local transform values, so
	/// the dialog keeps its prefab layout under the new parent.
	/// </summary>
	public static LeagueSettingDialog	Create( GameObject parent_obj = null , GameObject src_obj = null ,bool is_auto_destroy = true )
	{
		if( src_obj == null )
		{
			src_obj = GameObject.Instantiate(Resources.Load ("Prefabs/Other/LeagueSettingDialog")) as GameObject;
		}

		LeagueSettingDialog		dlg_obj = Common.Add_OR_GetComponent< LeagueSettingDialog >( src_obj );
		dlg_obj._is_auto_destroy = is_auto_destroy;

		if( parent_obj != null )
		{
			dlg_obj.gameObject.transform.SetParent( parent_obj.transform , false );
		}
		return	dlg_obj;
	}

	/// <summary>
	/// Starts true so IsEndDlg reports finished before StartDlg has run; StartDlg clears it and
	/// tmp_EndFunc sets it again.
	/// </summary>
	bool	_is_end = true;
	public void		StartDlg()
	{
		_is_end = false;

		GameMgr			game_mgr = GameMgr.GetInstance();
		_window_top_obj = Common.GetFindGameObj_formPath(gameObject, "Window");
		_dlg_obj = Common.GetFindGameObj_formPath(gameObject, "Window/Dialog_setting/Dialog0").GetComponent< ConfirmBase >();
		// The close button ends the dialog through the same tmp_EndFunc as the normal end of the
		// coroutine.
		_dlg_obj.SetFunctionCloseButton(tmp_EndFunc);
		_mask_top_obj = Common.GetFindGameObj_formPath(_dlg_obj.gameObject, "Mask_top");
		// Mask_top starts hidden and is shown only while a locked uniform's tip is open; tapping
		// it hides both.
		_mask_top_obj.SetActive( false );

		_coroutine = StartCoroutine(tmp_MainCoroutine());
	}

	/// <summary>
	/// Linear search returning the first entry for the color type, or null when the server sent
	/// none for it.
	/// </summary>
	UniformUnlockData		GetUniformUnlockData( UNIFORM_COLOR_TYPE uniform_color_type )
	{
		for( int i = 0 ; i < _uniform_unlock_data_list.Count ; i++ )
		{
			UniformUnlockData		now_data = _uniform_unlock_data_list[i];
			if( now_data._uniform_color_type == uniform_color_type )
			{
				return	now_data;
			}
		}
		return	null;
	}

	List< GameObject >		_uniform_obj_list = new List< GameObject >();
	void	SetSelectUniformIconObj_fromUniformColorType(UNIFORM_COLOR_TYPE uniform_color_type)
	{
		// Indexes the button list by the enum's numeric value.
		SetSelectUniformIconObj( _uniform_obj_list[ (int)uniform_color_type ] );
	}

	/// <summary>
	/// Clears the selection on every button, then selects the one matching the given object and
	/// records its list position, cast to UNIFORM_COLOR_TYPE, as the chosen color. If the object is
	/// not in the list, all buttons end up unselected and the previous choice is kept.
	/// </summary>
	void	SetSelectUniformIconObj(  GameObject uniform_icon_obj )
	{
		int		select_idx = -1;

		for( int i = 0 ; i < _uniform_obj_list.Count ; i++ )
		{
			if( uniform_icon_obj == _uniform_obj_list[i] )
			{
				select_idx = i;
			}
			tmp_SetSelectUniformIcon( _uniform_obj_list[i] , false );
		}
		if( 0 <= select_idx )
		{
			tmp_SetSelectUniformIcon( uniform_icon_obj , true );
			_select_uniform_color_type = (UNIFORM_COLOR_TYPE)select_idx;
		}
	}

	void	tmp_SetSelectUniformIcon( GameObject uniform_icon_obj , bool enable )
	{
		GameObject		unselect_obj = Common.GetFindGameObj_formPath(uniform_icon_obj, "unselect");
		GameObject		select_obj = Common.GetFindGameObj_formPath(uniform_icon_obj, "select");
		// The selected icon's collider is turned off so it cannot be tapped again; unselected
		// icons stay tappable.
		BoxCollider2D	col = uniform_icon_obj.GetComponent< BoxCollider2D >();
		if( enable )
		{
			unselect_obj.SetActive(false);
			select_obj.SetActive(true);
			col.enabled = false;
		}
		else
		{
			unselect_obj.SetActive(true);
			select_obj.SetActive(false);
			col.enabled = true;
		}
	}

	IEnumerator tmp_MainCoroutine()
	{
		GameMgr			game_mgr = GameMgr.GetInstance();
		game_mgr.StartIndicatorPanel( 0.5f );

		//!< ローカルデータをロードする。
		LocalData			local_data = game_mgr.Loacl_data;
		local_data.Load();

		//!< ボタン画像をロードする。
		string	engine_path = "common/buttonUniform.png";
		DelaySprite.RequestLoadImg( engine_path );
		// Waits frame by frame until DelaySprite reports no loading in progress before the buttons
		// are built.
		while( DelaySprite.isNowLoading() )
		{
		    yield return null;
		}

		_uniform_unlock_data_list.Clear();
		HttpLoader		http_loader = new HttpLoader();
		var				query2 = new Dictionary<string,object>();

		http_loader.Startup();
		http_loader.AddRequest( "LeagueSettingDialog" , Common.GetWebServerURL("web/league2/get_league_setting.php") , query2 , HttpRequest2.SIMPLE_MODE.NONE , true );
		http_loader.StartRequest();

		// Polls each frame until every queued request completes.
		while( ! http_loader.IsCmpAll() )
		{
		    yield return null;
		}

		Dictionary<string,object>	res_data = http_loader.GetResponceData("LeagueSettingDialog");

		//!< ユニフォーム解除データのセットアップ
		if( res_data.ContainsKey("uniform_unlock_data_ary") )
		{
			// The unlock data arrives as a dictionary whose values are per-color dictionaries; the
			// keys are ignored and list order follows the dictionary's values.
			foreach( object obj in (res_data["uniform_unlock_data_ary"] as Dictionary<string,object>).Values )
			{
				UniformUnlockData	data = new UniformUnlockData();
				data.SetData_fromMetaObj( (Dictionary<string,object>)obj );
				_uniform_unlock_data_list.Add( data );
			}
		}
		//!< ユーザーのユニフォーム選択をセットアップ
		if( res_data.ContainsKey("league_user_setting_data_i") )
		{
			LeagueUserSettingDataI	league_user_setting_data_i = UserData.GetLeagueUserSettingDataI();
			league_user_setting_data_i.SetData_fromString( (string)res_data["league_user_setting_data_i"] );
			UserData.SetLeagueUserSettingDataI( league_user_setting_data_i );
		}

		if( res_data.ContainsKey("enable_uniform_select") )
		{
			// Any nonzero number enables the uniform section; if the key is absent the flag keeps
			// its current value, which is false for a fresh component.
			if( int.Parse( res_data["enable_uniform_select"].ToString() ) != 0 )
			{
				_is_enable_uniform_select = true;
			}
			else
			{
				_is_enable_uniform_select = false;
			}
		}

		_uniform_obj_list.Clear();
		// Each color from 0 up to TYPE_NUM except TYPE_6 gets a button found at a path built from
		// its number, for example 3 gives uniform_03.
		for(int i = 0; i < (int)UNIFORM_COLOR_TYPE.TYPE_NUM; i++ )
		{
			UNIFORM_COLOR_TYPE	uniform_color_type = (UNIFORM_COLOR_TYPE)i;

			// 6番目の色は消す。
			if( uniform_color_type == UNIFORM_COLOR_TYPE.TYPE_6 )
			{
				continue;
			}

			string			tmp_obj_path = string.Format( "Dialog/setting_uniform/buttons/uniform_{0:D2}" , i );
			GameObject		obj = Common.GetFindGameObj_formPath( _dlg_obj.gameObject , tmp_obj_path );
			GameObject		lock_fillter_obj = Common.GetFindGameObj_formPath(obj, "lock_fillter");
			GameObject		lock_tips_obj = Common.GetFindGameObj_formPath(obj, "lock_tips");
			lock_tips_obj.SetActive( false );
			ButtonAction	btn_act = obj.GetComponent< ButtonAction >();

			bool			is_unlock = false;
			string			msg = string.Empty;
			UniformUnlockData	uniform_unlock_data = GetUniformUnlockData( uniform_color_type );
			// With no server data for a color the button shows as locked with an empty tip
			// message.
			if( uniform_unlock_data != null )
			{
				is_unlock = uniform_unlock_data.IsUnlock();
				msg = uniform_unlock_data._msg;
			}

			Common.SetFindTextVal2( lock_tips_obj , "text" , msg , 0 );
			if( is_unlock )
			{
				lock_fillter_obj.SetActive(false);
				btn_act._scale_flg = true;
			}
			else
			{
				lock_fillter_obj.SetActive(true);
				btn_act._scale_flg = false;
			}

			// Locked buttons stay tappable. When no server data exists the stored parameter is
			// null, and the tap handler treats that as locked.
			btn_act.SetUserParamObj(uniform_unlock_data);
			btn_act.SetActionFunction2( delegate( ButtonAction tmp_btn_act)
			{
				UniformUnlockData	tmp_uniform_unlock_data = (UniformUnlockData)tmp_btn_act.GetUserParamObj();
				if( tmp_uniform_unlock_data != null && tmp_uniform_unlock_data.IsUnlock() )
				{
					this.SetSelectUniformIconObj( tmp_btn_act.gameObject);
				}
				else
				{
					GameObject		tmp_tips_obj = Common.GetFindGameObj_formPath(tmp_btn_act.gameObject, "lock_tips");
					tmp_tips_obj.SetActive( true );

					// The mask's handler is reassigned on each locked tap, so tapping the mask
					// hides the tip that was opened most recently.
					_mask_top_obj.SetActive( true );
					_mask_top_obj.GetComponent< ButtonAction >().SetActionFunction(
						delegate()
						{
							_mask_top_obj.SetActive( false );
							tmp_tips_obj.SetActive( false );
						});
				}

			});
			_uniform_obj_list.Add( obj );
		}
		// Selection is set after all buttons are listed, from the user's stored color type.
		SetSelectUniformIconObj_fromUniformColorType( UserData.GetLeagueSelectUnifromColorType() );

		GameObject		setting_uniform_obj = Common.GetFindGameObj_formPath(_dlg_obj.gameObject, "Dialog/setting_uniform");
		if( _is_enable_uniform_select )
		{
			setting_uniform_obj.SetActive( true );
		}
		else
		{
			setting_uniform_obj.SetActive( false );
		}

		ButtonAction	ok_act = Common.GetFindGameObj_formPath(_dlg_obj.gameObject, "Dialog/btn_submit" ).GetComponent<ButtonAction>();

		ok_act.SetActionFunction(delegate(){
			StartCoroutine( tmp_Action_Ok_coroutine() );
			});

		GameObject	setting_obj = Common.GetFindGameObj_formPath(_dlg_obj.gameObject, "Dialog/setting");

		//!< 前半終了モーダル
		tmp_SetupSetting1( setting_obj , local_data );

		tmp_SetupSetting2( setting_obj , local_data );

		_window_top_obj.SetActive(true);
		game_mgr.EndIndicatorPanel();

		// Holds the coroutine open until the dialog object becomes inactive, then ends the dialog.
		while( _dlg_obj.gameObject.activeSelf )
		{
		    yield return null;
		}
		tmp_EndFunc();
		yield return null;
	}

	/// <summary>
	/// Runs both from the close button and at the end of tmp_MainCoroutine; in the latter case it
	/// stops the very coroutine that called it. With auto destroy off the object stays and only the
	/// end flag changes.
	/// </summary>
	void	tmp_EndFunc()
	{
		_is_end = true;
		if( _coroutine != null )
		{
			StopCoroutine( _coroutine );
			_coroutine = null;
		}
		if( _is_auto_destroy )
		{
			Destroy(gameObject);
		}
	}

	void	tmp_SetupSetting1( GameObject setting_obj , LocalData local_data )
	{
		GameObject				setting1_obj = Common.GetFindGameObj_formPath(setting_obj, "setting1/check_obj");
		_view_half_time_wnd_check_obj = Common.GetFindGameObj_formPath(setting1_obj, "val_obj/on");
		setting1_obj.GetComponent< ButtonAction >().SetActionFunction(
			delegate(){
				// The check state is kept only as whether the on object is active;
				// tmp_Action_Ok_coroutine reads activeSelf back as the setting.
				_view_half_time_wnd_check_obj.SetActive( ! _view_half_time_wnd_check_obj.activeSelf );
			});
		_view_half_time_wnd_check_obj.SetActive( local_data._league_is_half_time_wnd );
	}
	void	tmp_SetupSetting2( GameObject setting_obj , LocalData local_data )
	{
		GameObject			setting2_obj = Common.GetFindGameObj_formPath(setting_obj, "setting2/input");
		_view_half_time_wnd_input_obj = setting2_obj.GetComponent< InputTextField >();
		_view_half_time_wnd_input_obj.SetText( local_data._league_half_time_wnd_time.ToString() );
	}

	void	tmp_Action_Ok()
	{
		GameMgr			game_mgr = GameMgr.GetInstance();
		_dlg_obj.Off();

		LocalData		local_data = game_mgr.Loacl_data;

		//!< 前半終了モーダル
		if( _view_half_time_wnd_check_obj.activeSelf )
		{
			local_data._league_is_half_time_wnd = true;
		}
		else
		{
			local_data._league_is_half_time_wnd = false;
		}

		string	val_str = _view_half_time_wnd_input_obj.GetText();
		int		val = local_data._league_half_time_wnd_time;
		if( int.TryParse( val_str , out val ) )
		{
			Common.Clamp( ref val , 0 , 99 );
			local_data._league_half_time_wnd_time = val;
		}

		local_data.Save();
	}

	IEnumerator tmp_Action_Ok_coroutine()
	{
		GameMgr			game_mgr = GameMgr.GetInstance();
		game_mgr.StartIndicatorPanel( 0.5f );

		LocalData		local_data = game_mgr.Loacl_data;

		//!< 前半終了モーダル
		if( _view_half_time_wnd_check_obj.activeSelf )
		{
			local_data._league_is_half_time_wnd = true;
		}
		else
		{
			local_data._league_is_half_time_wnd = false;
		}

		string	val_str = _view_half_time_wnd_input_obj.GetText();
		int		val = local_data._league_half_time_wnd_time;
		// Text that fails to parse leaves the stored minutes unchanged; a parsed value is clamped
		// to 0..99, so "150" saves 99 and "-3" saves 0.
		if( int.TryParse( val_str , out val ) )
		{
			Common.Clamp( ref val , 0 , 99 );
			local_data._league_half_time_wnd_time = val;
		}

		local_data.Save();

		//!< ユーザーデータのユニフォーム選択をセットアップ
		HttpLoader		http_loader = new HttpLoader();
		var				query2 = new Dictionary<string,object>();

		// Only the selected uniform color is posted; the half-time values are kept locally through
		// Save above.
		query2.Add( "select_league_uniform_color_type" , (int)_select_uniform_color_type );
		http_loader.Startup();
		http_loader.AddRequest( "LeagueSettingDialog" , Common.GetWebServerURL("web/league2/exe_set_league_setting.php") , query2 , HttpRequest2.SIMPLE_MODE.NONE , true );
		http_loader.StartRequest();

		while( ! http_loader.IsCmpAll() )
		{
		    yield return null;
		}

		Dictionary<string,object>	res_data = http_loader.GetResponceData("LeagueSettingDialog");

		//!< ユーザーのユニフォーム選択をセットアップ
		_dlg_obj.Off();
		// Server user settings are applied only when the loader reports no error, while the dialog
		// is closed and the indicator ended in both cases.
		if( !http_loader.IsError() )
		{
			if( res_data.ContainsKey("league_user_setting_data_i") )
			{
				LeagueUserSettingDataI	league_user_setting_data_i = UserData.GetLeagueUserSettingDataI();
				league_user_setting_data_i.SetData_fromString( (string)res_data["league_user_setting_data_i"] );
				UserData.SetLeagueUserSettingDataI( league_user_setting_data_i );
			}
		}
		game_mgr.EndIndicatorPanel();
		yield return null;
	}

	public bool		IsEndDlg()
	{
		return	_is_end;
	}
}
