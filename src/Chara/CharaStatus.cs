/*
 * Runs a character detail panel for one character, looked up by man id from the game manager, with
 * two screens: a status view and a rotated zoom view. Init wires the button actions and the pinch
 * control, then calls UpdateData. UpdateData refreshes the talk lines, both NaviChara views and
 * the button visibility, then re-applies the current screen through ChangeScreen. SetChara stores
 * an appearance override that later refreshes parse instead of the stored data. Rental and
 * favorite changes go to the web server through HttpLoader, and StartEndScene and IsEndSceneOK let
 * the caller send the favorite change and wait for it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Chara
{
	public class CharaStatus : MonoBehaviour 
	{
		/// <summary>
		/// Chosen in Init from the loaded scene name. SCOUT hides the set buttons and the zoom talk
		/// button, and passes false to the status info Init.
		/// </summary>
		public enum TYPE
		{
			CHARA = 0,
			OWNERROOM,
			SCOUT,
		}

		/// <summary>
		/// The current value is kept in _screen so that UpdateData can re-apply it. Its default of
		/// 0 means the panel starts on STATUS.
		/// </summary>
		public enum SCREEN
		{
			STATUS = 0,
			ZOOM,
		}

		[SerializeField] GameObject			_obj_back;

		[SerializeField] GameObject			_obj_status;
		[SerializeField] NaviChara			_navi_chara_status;
		[SerializeField] CharaStatusInfo	_status_info;
		[SerializeField] ButtonAction		_button_status_rotate;

		[SerializeField] GameObject			_obj_set_button;
		[SerializeField] CharaFavoriteButton	_button_status_favorite;
		[SerializeField] ButtonAction		_button_status_talk;
		[SerializeField] ButtonAction		_button_rental;
		[SerializeField] GameObject 		_obj_rental;

		[SerializeField] GameObject			_obj_zoom;
		[SerializeField] NaviChara			_navi_chara_zoom;
		[SerializeField] ButtonAction		_button_zoom_rotate;
		[SerializeField] ButtonAction		_button_zoom_appearance;
		[SerializeField] private PositionPanel _positionPanel;

		/// <summary>
		/// Remembered so that each UpdateData re-applies the visibility last given to
		/// SetVisiblePositionPanel.
		/// </summary>
		private bool _isPositionPanelActive;

		private SCREEN						_screen;

		private System.Action				_callback_status;
		private System.Action				_callback_zoom;

		/// <summary>
		/// -1 means Init has not run; StartEndScene and IsEndSceneOK then treat the panel as having
		/// nothing to send.
		/// </summary>
		private int							_man_id = -1;

		private TYPE						_menu_type = TYPE.OWNERROOM;

		/// <summary>
		/// Null until SetChara is called. After that it holds the string from CharaFormat(id, pose,
		/// costume), which the refresh code parses back with int.Parse, so it must stay numeric.
		/// </summary>
		private string						_set_chara;

		/// <summary>
		/// Shared by both talk buttons, so cycling on one screen continues on the other.
		/// </summary>
		private List<GameLib.SerifData>		_serif_list = new List<GameLib.SerifData>();
		private int							_serif_index = 0;

		/// <summary>
		/// Used only for rental; the favorite request uses the loader passed to StartEndScene.
		/// </summary>
		private HttpLoader					_http_loader = new HttpLoader();

		/// <summary>
		/// Assigned late in Init, but the button actions that call Reset only run when pressed,
		/// after Init has finished.
		/// </summary>
		private Pinch						_pinch;

		/// <summary>
		/// Found under _obj_zoom by the path "btn_talk" instead of being serialized.
		/// </summary>
		private ButtonAction				_button_zoom_talk;
        
		public void Init(int a_man_id, int a_index = 0)
		{
			this._man_id = a_man_id;

			StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(this._man_id);
			GameLib.CharaMasterData chara_master_data = GameLib.GameMgr.GetInstance().GetCharaMasterData(chara_data._chara_id);
            
            // Any scene other than "ownerroom" or "chara" falls back to SCOUT.
            this._menu_type = TYPE.SCOUT;
            if (Application.loadedLevelName == "ownerroom") this._menu_type = TYPE.OWNERROOM;
            else if (Application.loadedLevelName == "chara") this._menu_type = TYPE.CHARA;


			// Zooming is allowed only when the master rotate flag equals 1; otherwise the rotate
			// button is marked invalid.
			if(chara_master_data._rotate_flg == 1){
				this._button_status_rotate._invalid_flg = false;
				this._button_status_rotate.SetDecisionState(ButtonAction.State.NONE);
				this._button_status_rotate.SetActionFunction(delegate(){
					this._pinch.Reset();
					this.ChangeScreen(SCREEN.ZOOM);
				});
			} else {
				this._button_status_rotate._invalid_flg = true;
			}

			this._button_status_favorite.Init(chara_data._favorite);

			this._button_status_talk.SetDecisionState(ButtonAction.State.NONE);
			this._button_status_talk.SetActionFunction(delegate(){
				// The index advances before the line is read. With 3 lines it goes 0→1→2→0, and
				// with 1 line it stays at 0. With an empty list, 0 >= -1 resets it to 0 and the
				// guard below skips the reaction.
				this._serif_index = (this._serif_index >= this._serif_list.Count - 1) ? 0 : (this._serif_index + 1);
				if( this._serif_list.Count > 0 ){
					GameLib.SerifData serif_data = this._serif_list[this._serif_index];
					this._navi_chara_status.SetCommentReaction(serif_data);
				}
			});
            this._button_status_talk.SetPlaySe("-1");

			this._button_zoom_talk = Common.GetFindGameObj_formPath(this._obj_zoom, "btn_talk").GetComponent<ButtonAction>();
			this._button_zoom_talk.SetDecisionState(ButtonAction.State.NONE);
			this._button_zoom_talk.SetActionFunction(delegate(){
				this._serif_index = (this._serif_index >= this._serif_list.Count - 1) ? 0 : (this._serif_index + 1);
				if( this._serif_list.Count > 0 ){
					GameLib.SerifData serif_data = this._serif_list[this._serif_index];
					this._navi_chara_zoom.SetCommentReaction(serif_data);
				}
			});
            this._button_zoom_talk.SetPlaySe("-1");

			this._button_rental.SetDecisionState(ButtonAction.State.NONE);
			this._button_rental.SetActionFunction(delegate(){
				this.ExeRental(this._man_id);
			});

			this._button_zoom_rotate.SetDecisionState(ButtonAction.State.NONE);
			this._button_zoom_rotate.SetActionFunction(delegate(){
				this.ChangeScreen(SCREEN.STATUS);
			});

			if( this._button_zoom_appearance != null ){
				this._button_zoom_appearance.SetDecisionState(ButtonAction.State.NONE);
				this._button_zoom_appearance.SetActionFunction(delegate(){
					this._pinch.Reset();
					StartCoroutine( this.ChangeAppearanceCroutine() );
				});

				// Shown only with at least two appearances, because ChangeAppearanceCroutine
				// cycles among them.
				this._button_zoom_appearance.gameObject.SetActive( (chara_data._appearance_data.Count >= 2) );
			}

			// Clearing the flag makes the UpdateData call below rebuild the talk list.
			CharaManager._update_navi_serif = false;
			
			string appearance = StdChara.CharaFormat(chara_data._now_appearance_data._pose, chara_data._now_appearance_data._costume);
			if( this._menu_type == TYPE.SCOUT ){
				this._status_info.Init(chara_data._chara_id, appearance, false);
			}else{
                this._status_info.Init(chara_data._chara_id, appearance);
            }

			// The pinch limits zoom to 0.5–2.0 over a 10 by 5 rect centred on the origin, and
			// starts at the origin with rate 1.
			this._pinch = Common.GetFindGameObj_formPath(this.gameObject, "Zoom/Pinch").GetComponent<Pinch>();
			this._pinch.SetPinchRateLimit(0.5f, 2.0f);
			this._pinch.SetChildRect(new Rect(-5, -2.5f, 10, 5));
			this._pinch.SetPos(new Vector3(0, 0, 0));
			this._pinch.SetPinchRate(1.0f);

			this.UpdateData(a_index);
		}

		public void UpdateData(int a_index = 0)
		{
			StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(this._man_id);


			// The list is rebuilt only in the chara scene and only while the shared flag is
			// cleared; otherwise the previous list and index are kept.
			if( CharaManager._update_navi_serif == false && this._menu_type == TYPE.CHARA ){
				this._serif_list = new List<GameLib.SerifData>();
				this._serif_index = 0;
				GameLib.SerifData[] serif_data_array = GameLib.GameMgr.GetInstance().GetSerifData(chara_data._chara_id, -1, true);
				for(int i = 0;i < serif_data_array.Length;i++){
					GameLib.SerifData serif_data = serif_data_array[i];
					// A line is kept only if it has a voice, has a place below 100 and passes
					// NaviChara.IsSerifCondition; the append output is not used.
					if( string.IsNullOrEmpty(serif_data._voice) ){
						continue;
					}
					if( serif_data._place >= 100 ){
						continue;
					}

					bool append = false;
					if( NaviChara.IsSerifCondition(serif_data, chara_data, ref append) == false ){
						continue;
					}

					this._serif_list.Add(serif_data);
				}

				// Both talk buttons are marked invalid when no line survived the filter.
				this._button_status_talk._invalid_flg = (this._serif_list.Count <= 0);
				this._button_zoom_talk._invalid_flg = (this._serif_list.Count <= 0);

				CharaManager._update_navi_serif = true;
			}


			// An appearance set through SetChara takes priority over the stored character data.
			if( this._set_chara == null ){
				this._navi_chara_status.SetChara(chara_data, StdChara.FACE.BASIC, false);
			}else{
				Dictionary<string, int> characterInfo = StdChara.CharaFormat(int.Parse(this._set_chara));
				this._navi_chara_status.SetChara(characterInfo["chara_id"], characterInfo["pose"], characterInfo["costume"], StdChara.FACE.BASIC, false, false);
			}

			this._status_info.SetParam(chara_data, a_index);

			// Outside scout, either the rental button (when _rental is 0) or the rental marker is
			// shown, never both.
			if( this._menu_type != TYPE.SCOUT ){
				this._obj_set_button.SetActive(true);
				this._button_zoom_talk.gameObject.SetActive(true);

				this._button_rental.gameObject.SetActive((chara_data._rental == 0));
				this._obj_rental.SetActive((chara_data._rental != 0));
			}else{
				this._obj_set_button.SetActive(false);
				this._button_zoom_talk.gameObject.SetActive(false);
			}
			
			if( this._set_chara == null ){
				this._navi_chara_zoom.SetChara(chara_data, StdChara.FACE.BASIC, false);
			}else{
				Dictionary<string, int> characterInfo = StdChara.CharaFormat(int.Parse(this._set_chara));
				this._navi_chara_zoom.SetChara(characterInfo["chara_id"], characterInfo["pose"], characterInfo["costume"], StdChara.FACE.BASIC, false, false);
			}

			// Re-applying the screen stops the voice and reruns InitStatus or InitZoom, which
			// reset the background and fire the callback.
			ChangeScreen(this._screen);

			_positionPanel.gameObject.SetActive(_isPositionPanelActive);
			_positionPanel.SetProper(chara_data, chara_data._affiliation_position_index);
		}
		
		/// <summary>
		/// Stores the override and applies it at once to both views. Later, UpdateData and InitZoom
		/// reuse it.
		/// </summary>
		public void SetChara(int a_chara_id, int a_pose, int a_costume)
		{
			string appearance = StdChara.CharaFormat(a_chara_id, a_pose, a_costume);
			this._set_chara = appearance;

			this._navi_chara_status.SetChara(a_chara_id, a_pose, a_costume, StdChara.FACE.BASIC, false, false);
			this._navi_chara_zoom.SetChara(a_chara_id, a_pose, a_costume, StdChara.FACE.BASIC, false, false);
		}

		/// <summary>
		/// Moves the zoom view to the appearance key after the current one. If the current one is
		/// not found, IndexOf gives -1 and index 0 is chosen; the last key wraps to 0. The choice
		/// is applied only to the zoom view, and a later InitZoom re-applies the stored data or
		/// _set_chara.
		/// </summary>
		public IEnumerator ChangeAppearanceCroutine()
		{
			StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(this._man_id);

			List<string> appearance_list = new List<string>(chara_data._appearance_data.Keys);
			string now = StdChara.CharaFormat(this._navi_chara_zoom.GetPose(), this._navi_chara_zoom.GetCostume());
			int now_index = appearance_list.IndexOf(now);

			string change = appearance_list[(now_index + 1 < appearance_list.Count) ? (now_index + 1) : 0];
			Dictionary<string, int> appearance_data = StdChara.CharaAppearance(change);

			this._navi_chara_zoom.SetChara(chara_data._chara_id, appearance_data["pose"], appearance_data["costume"], StdChara.FACE.BASIC, false, false);
			
			this.SetCharaScale(SCREEN.ZOOM);

			GameLib.GameMgr.GetInstance().StartLoad_Chara_ToDisk_ToMemory(chara_data._chara_id, appearance_data["pose"], appearance_data["costume"], "ChangeAppearanceCroutine");

			MonoBehaviour mono_behaviour = GameLib.GameMgr.GetInstance().GetSystemMonobehaviour();
			List<int> chara_id_list = new List<int>();
			chara_id_list.Add(chara_data._chara_id);
			NaviChara.LoadSerifData(mono_behaviour, chara_id_list, -1, true);

			// The indicator stays up until both the line data and the character load report done,
			// each polled once per frame.
			GameLib.GameMgr.GetInstance().StartIndicatorPanel(0.5f);
			while(NaviChara.IsLoadingSerifData()){
				yield return 0;
			}
			while(GameLib.GameMgr.GetInstance().IsLoading_Chara()){
				yield return 0;
			}
			GameLib.GameMgr.GetInstance().EndIndicatorPanel();
		}

		/// <summary>
		/// Undoes the rotation and scaling that InitZoom applies to the background, then notifies
		/// the callback.
		/// </summary>
		public void InitStatus()
		{
			this._obj_back.transform.localEulerAngles = Vector3.zero;
			this._obj_back.transform.localScale = Vector3.one;
			if( this._callback_status != null ){
				this._callback_status();
			}
		}

		/// <summary>
		/// Re-applies the character to the zoom view, fits it, then rotates the background to match
		/// the 90° character.
		/// </summary>
		public void InitZoom()
		{
			StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(this._man_id);

			if( this._set_chara == null ){
				this._navi_chara_zoom.SetChara(chara_data, StdChara.FACE.BASIC, false);
			}else{
				Dictionary<string, int> characterInfo = StdChara.CharaFormat(int.Parse(this._set_chara));
				this._navi_chara_zoom.SetChara(characterInfo["chara_id"], characterInfo["pose"], characterInfo["costume"], StdChara.FACE.BASIC, false, false);
			}

			this.SetCharaScale(SCREEN.ZOOM);

			this._obj_back.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
			// Scales uniformly by 1138/640 (about 1.78), the same pair passed to GetScaleRate.
			float back_scale = 1138f / 640f;
			this._obj_back.transform.localScale = new Vector3(back_scale, back_scale, 1f);
			if( this._callback_zoom != null ){
				this._callback_zoom();
			}
		}

		/// <summary>
		/// Acts only for ZOOM. It resets the view and character transforms, rotates the view 90°,
		/// applies the scale rate capped at 1 (a rate of 1.3 becomes 1, so it never enlarges), then
		/// moves the view to the pivot offset.
		/// </summary>
		private void SetCharaScale(SCREEN a_screen)
		{
			if( a_screen == SCREEN.ZOOM ){
				this._navi_chara_zoom.gameObject.transform.localPosition = Vector3.zero;
				this._navi_chara_zoom.gameObject.transform.localScale = Vector3.one;
				this._navi_chara_zoom.gameObject.transform.localEulerAngles = Vector3.zero;

				this._navi_chara_zoom._chara._trans.gameObject.transform.localPosition = Vector3.zero;
				this._navi_chara_zoom._chara._trans.gameObject.transform.localScale = Vector3.one;

				this._navi_chara_zoom.gameObject.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
				float rate = this._navi_chara_zoom._chara.GetScaleRate(1138f, 640f);
				if( rate > 1f ){
					rate = 1f;
				}

				this._navi_chara_zoom.gameObject.transform.localScale = new Vector3(rate, rate, 1f);
				Vector2 pivot_pos = this._navi_chara_zoom._chara.GetPivotOffset();
				this._navi_chara_zoom.gameObject.transform.localPosition = new Vector3(pivot_pos.x, pivot_pos.y, 0f);
			}
		}

		/// <summary>
		/// The voice is stopped first so that a line does not keep playing across the switch. Only
		/// one of the two screen objects is active afterwards.
		/// </summary>
		public void ChangeScreen(SCREEN a_screen)
		{
			this.StopNaviVoice();

			this._screen = a_screen;
			if( a_screen == SCREEN.STATUS ){
				this._obj_status.SetActive(true);
				this._obj_zoom.SetActive(false);
				this.InitStatus();
			}else if( a_screen == SCREEN.ZOOM ){
				this._obj_status.SetActive(false);
				this._obj_zoom.SetActive(true);
				this.InitZoom();
			}
		}



		/// <summary>
		/// A request is sent only when the favorite button state differs from the stored data. The
		/// caller polls IsEndSceneOK with the same loader.
		/// </summary>
		public void StartEndScene(HttpLoader a_http_loader)
		{
			if( this._man_id == -1 ){
				return;
			}

            StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(this._man_id);
            if (chara_data._favorite != this._button_status_favorite.GetFavorite())
            {
                a_http_loader.Startup();
                a_http_loader.AddRequest("exe_chara_favorite", Common.GetWebServerURL("web/chara/exe_chara_favorite.php"), new Dictionary<string, object>(){
				    { "man_id", chara_data._man_id },
				    { "favorite", this._button_status_favorite.GetFavorite() }
			    });
                a_http_loader.StartRequest();
            }
		}

		/// <summary>
		/// Returns true at once for a panel that was never initialised; otherwise it waits on the
		/// loader's completion.
		/// </summary>
		public bool IsEndSceneOK(HttpLoader a_http_loader)
		{
			if( this._man_id == -1 ){
				return true;
			}

			if( a_http_loader.IsCmpAll() == true ){
				return true;
			}

			return false;
		}

		/// <summary>
		/// Looks the character up by chara id and picks its uniform from the user's selected league
		/// uniform colour type before loading the status info resources.
		/// </summary>
		public void LoadCharaStatusInfo(int a_chara_id, MonoBehaviour a_mono_behabiour, string a_strl_key)
		{
			GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();

			StdChara.CharaDataEx character_data = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(a_chara_id);
			CharaDataM character_data_m = game_mgr.GetCharaDataM(character_data._chara_id);
			string uniform_id = character_data_m.GetUniformId3(UserData.GetLeagueSelectUnifromColorType(), false);

			this._status_info.LoadResource(a_chara_id, uniform_id, a_mono_behabiour, a_strl_key);
		}

		public void ReleaseCharaStatusInfo()
		{
			this._status_info.ReleaseSSP();
		}

		/// <summary>
		/// The coroutine runs on the game manager's system MonoBehaviour, not on this component.
		/// The indicator opened here is closed by the coroutine.
		/// </summary>
		public void ExeRental(int a_man_id)
		{
			GameLib.GameMgr.GetInstance().StartIndicatorPanel(0.5f);
			GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine( this.ExeRentalCoroutine(a_man_id) );
		}        
		private IEnumerator ExeRentalCoroutine(int a_man_id)
		{
			this._http_loader.Startup();
			this._http_loader.AddRequest("exe_chara_rental", Common.GetWebServerURL("web/chara/exe_chara_rental.php"), new Dictionary<string, object>(){
				{ "man_id", a_man_id }
			});
			this._http_loader.StartRequest();
			// Polls each frame; UpdateData runs only after the request completes, so the rental
			// button and marker show the new state.
			while(this._http_loader.IsCmpAll() == false){
				yield return 0;
			}
			this.UpdateData();
			GameLib.GameMgr.GetInstance().EndIndicatorPanel();
		}

		/// <summary>
		/// Stops the voice on the status view only.
		/// </summary>
		public void StopNaviVoice()
		{
			this._navi_chara_status.StopNaviVoice();
		}

		public void SetCallbackStatus(System.Action a_action)
		{
			this._callback_status = a_action;
		}

		public void SetCallbackZoom(System.Action a_action)
		{
			this._callback_zoom = a_action;
		}

	    /// <summary>
	    /// Stored as well as applied so that UpdateData keeps this visibility.
	    /// </summary>
	    public void SetVisiblePositionPanel(bool isPositionPanelActive)
	    {
		    _isPositionPanelActive = isPositionPanelActive;
			_positionPanel.gameObject.SetActive(_isPositionPanelActive);
	    }
	}
}
