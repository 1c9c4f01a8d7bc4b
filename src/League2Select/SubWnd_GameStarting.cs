/*
 * Runs the screen shown just before a league match. On it the player picks semi-auto or manual
 * play, taps one of their own players to make them captain, can spend hearts on a team cheer, can
 * view the enemy lineup, and then submits. Startup binds the button handlers. InitWnd stores both
 * decks and shows the auto/manual panel. StartupWnd starts a coroutine that loads icons, league SD
 * data and uniforms, then sets _is_setup, which IsOKStartWnd reports. StartWnd then builds one
 * WorkCharaObj per player slot and fills in the bonus and enemy displays. The game-start button,
 * or the end of the cheer animation, runs the captain comment coroutine, which finishes in
 * SetSelectOK and the root's submit coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameLib;
using static StdChara;
using LeagueGame2;
using Adv;

/////////////////////////////////////////////////
namespace League2Select{
public class SubWnd_GameStarting : SubWnd
{
	/// <summary>
	/// Groups the icon loads requested here. The loading coroutine waits on this key, and
	/// DestoryWnd releases everything loaded under it.
	/// </summary>
	private const string		ASSET_CTRL_KEY = "SubWnd_GameStarting";
	/// <summary>
	/// The deck slot at this index gets the keeper uniform variant (true as GetUniformId3's second
	/// argument). The bonus loops stop after it, so only nodes 0 to 10 (eleven nodes) count toward
	/// the event and team-battle sums.
	/// </summary>
	private const int				GK_INDEX = 10;
	/// <summary>
	/// False from InitWnd until tmp_startup_loading has finished all three waits; IsOKStartWnd
	/// returns it.
	/// </summary>
	private bool				_is_setup = false;

	//-------------------------------------
	//キャラ表示.
	#region [キャラ表示]
	private class WorkCharaObj : MonoBehaviour
	{
		/// <summary>
		/// Component added to each "player_oneN" slot object. It keeps the back-reference so it can
		/// fetch uniform textures and SSP templates and report captain taps to the window.
		/// </summary>
		private SubWnd_GameStarting				_parent_wnd = null;
		/// <summary>
		/// Both the face sprite and the uniform list must be non-null, or tmp_CreateSSPAnim returns
		/// after deleting the old animation and the slot shows no character.
		/// </summary>
		private Sprite						_face_sprite = null;
		private List<Texture2D>				_uniform_tex_list = null;

		private GameObject					_captain_obj = null;
		private GameObject					_rental_obj = null;
		private GameObject					_condition_obj = null;		// 状態
		private League2DeckNode				_deck_chara_node = null;
		/// <summary>
		/// One SSP unit is reused for the whole life of the slot and rebuilt on every captain
		/// change and after the cheer.
		/// </summary>
		private	SSPUnit						_chara_ssp = new SSPUnit();

	
		//-----
		public void Setup(
			SubWnd_GameStarting parent_wnd,
			GameLib.GameAssetMgr		asset_mgr,
			League2DeckNode				deck_chara_node
			)
		{
			// Setup must run before any other member, because every query here reads
			// _deck_chara_node.
			_parent_wnd = parent_wnd;
			_deck_chara_node = deck_chara_node;

			int chara_id = this.GetCharaId();

			StdChara.CharaDataEx	chara_data_ex = _deck_chara_node.GetCharaDataEx();
			GameLib.GameMgr			game_mgr = GameLib.GameMgr.GetInstance();

			int		pose = chara_data_ex._pose;
			int		costume = chara_data_ex._costume;

			CharaDataM	data_m = game_mgr.GetCharaDataM(chara_id);
			
			string	uniform_id = data_m.GetUniformId3(UserData.GetLeagueSelectUnifromColorType(), false);
			// The uniform is chosen by deck position, so the node at index 10 gets the keeper
			// variant and every other index gets the field variant.
			if(_deck_chara_node.GetDeckIndex() == GK_INDEX){
				uniform_id = data_m.GetUniformId3(UserData.GetLeagueSelectUnifromColorType(), true);
			} else {
				uniform_id = data_m.GetUniformId3(UserData.GetLeagueSelectUnifromColorType(), false);
			}
			// This relies on the window's uniform manager having finished loading, which is why
			// Setup is only reached from StartWnd, after the loading coroutine.
			_uniform_tex_list = _parent_wnd.GetUniformTexList(uniform_id);

            _face_sprite = asset_mgr.Load2_chara_league_face<Sprite>(chara_id, "sd_face_00");

			// All three lookups search for children by path under this slot object. The prefab
			// must contain them, because UpdataParam calls SetActive on them without a null check.
			_captain_obj = Common.GetFindGameObj_formPath(this.gameObject, "captain_mark");
			_rental_obj = Common.GetFindGameObj_formPath(this.gameObject, "rentaledMark");
			_condition_obj = Common.GetFindGameObj_formPath(this.gameObject, "Condition");
			// The condition component has to be found and set up here, before UpdataParam calls
			// SetCondition on it.
			PresetCondition	pre_condition = Common.Add_OR_GetComponent<PresetCondition>(_condition_obj);
			pre_condition.SetupFindConditionObj();

			ButtonAction	bt_act = Common.Add_OR_GetComponent<ButtonAction>(this.gameObject);
			
			// Rental players can never be captain (see CanCaptain), so their button is disabled.
			// For the others, a tap goes to the window's SetCaptainChara, which demotes the
			// previous captain and promotes this one.
			if(this.IsRental() == false){
				bt_act._invalid_flg = false;
				bt_act.SetActionFunction(delegate(){
					_parent_wnd.SetCaptainChara(this);
				});
			} else {
				bt_act._invalid_flg = true;
			}

			// Called last, because it needs the marks, the condition object and the textures
			// gathered above.
			UpdataParam();
		}

		// キャラ(番号)取得
		public int GetCharaId()
		{
			int		chara_id = _deck_chara_node.GetCharaId();
			
			return	chara_id;
		}

		// キャラのSSPアニメ作成
		// [parent_obj]
		//   キャラを配置するオブジェクトをアタッチしているオブジェクト
		private void tmp_CreateSSPAnim(GameObject parent_obj, GameObject ssp_obj)
		{
			// Deleting first means that a repeated call replaces the previous animation instead of
			// adding another one.
			_chara_ssp.Delete();

			if(_face_sprite == null){
				return;
			}
			if(_uniform_tex_list == null){
				return;
			}
			//設定

			_chara_ssp.LoadFile_fromResourceObj(ssp_obj);

			// The transform is reset before parenting. SetParent is called with worldPositionStays
			// false, so these local values are the ones kept under the "resize" object.
			_chara_ssp._obj.transform.position = Vector3.zero;
			_chara_ssp._obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			_chara_ssp._obj_ssp.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			//----
			//テクスチャ用意.

			string	tex_name;

			//ユニフォーム
			for(int i = 0;i < _uniform_tex_list.Count;i ++){
				// Each uniform texture goes into a numbered slot of the SSP data; for example, i =
				// 1 gives "player_uf_00_01". With the two textures per uniform, the slots used are
				// _00 and _01.
				tex_name = string.Format("player_uf_{0:D2}_{1:D2}", 0, i);
				_chara_ssp.SetTexture(tex_name, _uniform_tex_list[i]);
			}

			//顔
			tex_name = string.Format("player_{0:D2}_00", 0);
			// The face sprite's whole texture is bound to the single face slot "player_00_00".
			_chara_ssp.SetTexture(tex_name, _face_sprite.texture);

			//----
			//再生
			_chara_ssp.AnimationPlay(0, 0, -1, 0.0f);

			//親付け.
			_chara_ssp._obj.transform.SetParent(parent_obj.transform, false);
		}

		// キャラのSSPアニメ作成.
		public void CreateSSPAnim(string ssp_obj_name)
		{
			// The animation hangs under the slot's "resize" child. The SSP template comes from the
			// root object by name.
			GameObject	parent_obj = Common.GetFindGameObj_formPath(this.gameObject, "resize");

			tmp_CreateSSPAnim(parent_obj, _parent_wnd.GetRootObj().GetCharaSSPObj(ssp_obj_name));
		}

		//パラメーター更新.
		public void UpdataParam()
		{
			_rental_obj.SetActive(this.IsRental());
			// IsCaptain is false for rentals, so the captain mark never shows on a rental even if
			// its data flag is set.
			_captain_obj.SetActive(this.IsCaptain());

			//コンディション.
			PresetCondition	pre_condition = Common.Add_OR_GetComponent<PresetCondition>(_condition_obj);
			pre_condition.SetCondition(this.GetCharaDataEx());

			//SSPアニメ作成.
			if(this.IsCaptain() == true){
				this.CreateSSPAnim("player_jump2");
			} else {
				this.CreateSSPAnim("player_jump1");
			}
		}
		//----
		public StdChara.CharaDataEx	GetCharaDataEx()
		{
			return _deck_chara_node.GetCharaDataEx();
		}

		//主将設定.
		public void SetCaptain(bool captain, bool is_update = true)
		{
			// The flag is written into the deck node's character data, not onto this component, so
			// the choice stays in the deck data the window was given.
			StdChara.CharaDataEx	data = this.GetCharaDataEx();

			if(data == null){
				return;
			}

			// Stored as 1 or 0; IsCaptain treats any value above 0 as captain.
			if(captain == true){
				data._captain = 1;
			} else {
				data._captain = 0;
			}
			
			// Passing false lets a caller change several flags and refresh once; every call in
			// this file passes true.
			if(is_update == true){
				this.UpdataParam();
			}
		}
		//主将なら[true]
		public bool	IsCaptain()
		{
			// The rental check comes first, so a rental reports false whatever its _captain value
			// is.
			if(CanCaptain() == false){
				return	false;
			}

			StdChara.CharaDataEx	data = this.GetCharaDataEx();
			
			if(data == null){
				return	false;
			}
			
			// A null CharaDataEx (empty slot) was handled above and reports false.
			return (data._captain > 0);
		}
		//----
		//主将選択可能か？.
		public bool CanCaptain()
		{
			//借りキャラは主将にできない.
			if(_deck_chara_node.IsRental() == true){
				return	false;
			}

			return	true;
		}
		//----
		// 借りキャラなら[true]
		public bool IsRental()
		{
			return	 _deck_chara_node.IsRental();
		}

		// 状態を[active]に.
		public void SetActiveCondition(bool a_active)
		{
			// Guarded because the cheer coroutine calls this on every slot in the list.
			if(_condition_obj != null){
				_condition_obj.SetActive(a_active);
			}
		}
	}
	#endregion
	
	//-------------------------------------
	//敵メンバー詳細ダイアログ.
	#region [敵メンバー詳細ダイアログ]
	public class DialogEnemyMember : MonoBehaviour, TeamEditTeam_IconActInterface
	{
		private Main_League2Select			_root = null;
		private League2DeckData				_deck = null;
		/// <summary>
		/// The node currently highlighted in the enemy list; SetSelect un-highlights it before
		/// moving the highlight.
		/// </summary>
		private TeamEditNode				_select_node = null; 

		//----
		public void Startup(Main_League2Select root, League2DeckData deck)
		{
			_root = root;
			_deck = deck;

			//----
		
			//閉じる
			ButtonAction	bt_act = Common.GetFindGameObj_formPath(this.gameObject, "Dialog/ButtonClose").GetComponent<ButtonAction>();
			// Close only hides the dialog. The selection and panels are kept, so reopening shows
			// the last player viewed.
			bt_act.SetActionFunction(delegate(){
				this.gameObject.SetActive(false);
			});

			//リストボード
			GameObject	board_obj = Common.GetFindGameObj_formPath(this.gameObject, "Dialog/left");
			TeamEditTeam	team_ctrl = Common.Add_OR_GetComponent<TeamEditTeam>(board_obj);
			team_ctrl.Startup(0, null, false);
			// The enemy view hides bench members and condition icons, so only the main lineup and
			// no condition state appear.
			team_ctrl.SetEnableBenchMember(false);
			team_ctrl.SetEnableIconCondition(false);
			
			// Registering this object routes icon taps to OnClick below. Long presses reach
			// OnClickPressed, which does nothing.
			team_ctrl.SetIconAction(this);
			
			// Fills the board from the enemy deck; the node list read next exists only after this
			// call.
			team_ctrl.StartWnd(_deck);

			List<TeamEditNode>	temp_list = team_ctrl.GetTeamEditNodeList();
			// The first node is preselected so the detail panel is filled on open. An empty list
			// leaves the panel as it was.
			if(temp_list.Count > 0){
				SetSelect(temp_list[0]);
			}
		}
		//----
		// キャラデータ反映.
		// 左上アイコン・名前・パラメーター・スキルカラー
		private void SetCharaInfo(StdChara.CharaDataEx chara_data_ex)
		{
			//----
			//スキル.
			GameObject	skill_cloth_obj;
			// Four preset panels (skills and cloth, name, status, face icon) are each filled from
			// the same CharaDataEx.
			skill_cloth_obj = Common.GetFindGameObj_formPath(this.gameObject, "Dialog/right/Player/SkillListAndCloth");
			
			PresetSkillListAndCloth	skill_cloth = Common.Add_OR_GetComponent<PresetSkillListAndCloth>(skill_cloth_obj);
			skill_cloth.SetParam(chara_data_ex);
			
			//名前.
			GameObject	chara_name_set_obj;
			chara_name_set_obj = Common.GetFindGameObj_formPath(this.gameObject, "Dialog/right/Player/base_info/chara_name_set");
			
			PresetName	chara_name = Common.Add_OR_GetComponent<PresetName>(chara_name_set_obj);
			chara_name.SetParam(chara_data_ex);
			
			//ステータス.
			GameObject	status_obj;
			status_obj = Common.GetFindGameObj_formPath(this.gameObject, "Dialog/right/Player/base_info/status");
			
			PresetParam	status = Common.Add_OR_GetComponent<PresetParam>(status_obj);
			status.SetParam(chara_data_ex, true, true, -1);
			
			//----
			//アイコン
			GameObject	icon_obj;
			icon_obj = Common.GetFindGameObj_formPath(this.gameObject, "Dialog/right/Player/base_info/Icon");
			
			ObjectIcon	icon = Common.Add_OR_GetComponent<ObjectIcon>(icon_obj);
			// NOT_TOUCH makes this a display-only icon inside the dialog.
			icon.SetIcon(chara_data_ex, ObjectIcon.SIZE.SIZE_96, ObjectIcon.FRAME.NOT_TOUCH, true/*face icon*/);
		}
		//----
		// 選択
		public void SetSelect(TeamEditNode edit_node)
		{
			// Null on the first call from Startup, so there is nothing to clear then.
			if(_select_node != null){
				_select_node.SetSelect(false);  //未選択に
			}
			
			edit_node.SetSelect(true);//(選択中にする)
			
			_select_node = edit_node;//選択しているキャラ.
			
			// The detail panels always follow the current selection through its deck node.
			SetCharaInfo(_select_node.GetDeckNode().GetCharaDataEx());
		}
		//----
		// OnClickMethod from TeamEditTeam_IconActInterface
		public void OnClick(ButtonAction btn_act, TeamEditNode edit_node)
		{
			// A tap and the initial selection share one path, so both highlight and fill the
			// panels the same way.
			this.SetSelect(edit_node);
		}
		// OnClickPressedMethod from TeamEditTeam_IconActInterface
		public void OnClickPressed(ButtonAction btn_act, TeamEditNode edit_node)
		{
			//動かない.
		}
	}
	#endregion


	//----
	//----
	//----

	private Main_League2Select			_root = null;

	/// <summary>
	/// These three are replaced by each InitWnd and read by the loading coroutine and StartWnd, so
	/// InitWnd must come before StartupWnd.
	/// </summary>
	private League2DeckData				_my_deck_data = null;
	private League2DeckData				_enemy_deck_data = null;
	private League2UserInfoData			_enemy_user_data = null;

	private GameObject					_btn_team_cheer = null;
	private GameObject					_game_start_submit = null;
	/// <summary>
	/// Root of the enemy member dialog. StartWnd adds DialogEnemyMember to it, and two buttons only
	/// toggle its active state.
	/// </summary>
	private GameObject					_dialog_enemy_member = null;

	//----
	//主将演出.
	private League.LeagueCharaEffect	_captain_effect = null;

	/// <summary>
	/// Full-screen blocker: when active it stops taps on the players and buttons underneath.
	/// SetEnableClick toggles it.
	/// </summary>
	GameObject							_canceller_mask = null;
	
	//----
	//オートマニュアル.
	bool				_isDispAutoManualObj = false;
	/// <summary>
	/// Panel for choosing semi-auto or manual. It covers the captain screen until a choice is made,
	/// and MovePrevWnd shows it again.
	/// </summary>
	GameObject			_autoManualObj;
	/// <summary>
	/// Marker inside the auto/manual panel, shown only when the root's first-win flag is set.
	/// </summary>
	GameObject			_initialGameObj;

	// 主将設定.
	private WorkCharaObj				_captain_chara_obj = null;
	/// <summary>
	/// Owns the uniform textures. Startup is called in the loading coroutine, lookups happen in
	/// GetUniformTexList, and ReleaseAll is called in EndWnd.
	/// </summary>
	private LeagueGame2.CharaUniform3Mgr			_chara_uniform_mgr = new LeagueGame2.CharaUniform3Mgr();
	/// <summary>
	/// Rebuilt by each tmp_Setup_LeagueChara, in reverse deck order, with only the nodes whose slot
	/// object exists.
	/// </summary>
	private List<WorkCharaObj>			_chara_obj_list = new List<WorkCharaObj>();
	/// <summary>
	/// Keyed by uniform id. The first list registered for an id is kept, and later registrations of
	/// the same id are ignored.
	/// </summary>
	private Dictionary<string, List<Texture2D>>		_uniform_tex_list_map = new Dictionary<string, List<Texture2D>>();
	//----
	public SubWnd_GameStarting()
	{
	}
	//----
	public Main_League2Select GetRootObj()
	{
		return _root;
	} 
	//----
	public League2UserInfoData	GetEnemyUserData()
	{
		return _enemy_user_data;
	}
	public League2DeckData	GetEnemyDeckData()
	{
		return _enemy_deck_data;
	}
	//-------------------------------------
	// ウインドウ初期化.
	public void		Startup(Main_League2Select root)
	{
		
		// The handlers bound here read _root, _autoManualObj and the other fields when they fire,
		// not when they are bound.
		_root = root;

		//----
		//dialog.
		_dialog_enemy_member = Common.GetFindGameObj_formPath(this.gameObject, "DialogEnemyMember");
		_canceller_mask = Common.GetFindGameObj_formPath(this.gameObject, "Mask");

		//----
		//オートマニュアル.
		_autoManualObj = Common.GetFindGameObj_formPath(this.gameObject, "Auto_or_Manual");
		
		//----
		//オート.
		{
			ButtonAction	bt_act;
			bt_act = Common.GetFindGameObj_formPath(_autoManualObj, "btn_semiauto").GetComponent<ButtonAction>();
			bt_act.SetActionFunction(delegate(){
				// Both mode buttons record the mode on the root and then hide the panel. That
				// uncovers the captain screen without reloading it.
				SetManualOrAuto(false);
				_autoManualObj.SetActive(false);
				_isDispAutoManualObj = false;
			});
		}
		
		//----
		//マニュアル.
		{
			ButtonAction	bt_act;
			bt_act = Common.GetFindGameObj_formPath(_autoManualObj, "btn_manual").GetComponent<ButtonAction>();
			bt_act.SetActionFunction(delegate(){
				SetManualOrAuto(true);
				_autoManualObj.SetActive(false);
				_isDispAutoManualObj = false;
			});
		}
		
		//----
		//戻る.
		{
			ButtonAction	bt_act;
			bt_act = Common.GetFindGameObj_formPath(_autoManualObj, "ButtonReturn").GetComponent<ButtonAction>();
			bt_act.SetActionFunction(delegate(){
				// Return leaves this screen for team editing with a quick move. InitWnd(false) is
				// called on that window first.
				SubWnd_TeamEdit		chara_set_wnd = _root.GetSubWndClass<SubWnd_TeamEdit>();
				
				chara_set_wnd.InitWnd(false);

				_root.SetMoveWnd_Quick(chara_set_wnd);
			});
		}
		//----
		//初回勝利フラグ.
		_initialGameObj = Common.GetFindGameObj_formPath(_autoManualObj, "_if_initial_game");
		
		//----
		//演出関連.
		{
			//キャプテンを選択するのはmineのみの為、1個で.
			GameObject		captain_effect = Common.GetFindGameObj_formPath(this.gameObject, "LeagueCharaEffect");
			// The effect object is optional. When it is present, its disable callback is
			// SetSelectOK, so closing the older captain effect goes straight to submission.
			if(captain_effect != null){
				_captain_effect = captain_effect.GetComponent<League.LeagueCharaEffect>();
				if(_captain_effect != null){
					_captain_effect.Init();
					_captain_effect.SetFunctionDisable(delegate(){
						SetSelectOK();
					});
				}
			}
		}
		//----
		//選べるように.
		SetEnableClick(true);
	}
	//-------------------------------------
	// ウインドウ初期化.
	public void InitWnd(League2DeckData my_deck_data, League2DeckData enemy_deck_data, League2UserInfoData enemy_user_data)
	{
		// Cleared so that the next SetCaptainChara does not demote a component from an earlier run
		// of this screen.
		_captain_chara_obj = null;
		_is_setup = false;
	
		_my_deck_data = my_deck_data;
		_enemy_deck_data = enemy_deck_data;
		_enemy_user_data = enemy_user_data;

		//選手を団結にする演出は行わない状態にする
		_root.SetSelectCheerFlag(false);

		//----
		//オートマニュアル.
		//初回勝利かどうか.これは初回かそうでないか.
		if(_initialGameObj != null){
			// Only shown when the root reports a first-win flag; a missing marker object is
			// tolerated.
			_initialGameObj.SetActive(_root.GetGameFirstWinFlg());
		}
		_autoManualObj.SetActive(true);
		_isDispAutoManualObj = true;
	}
	//-------------------------------------
	// ウインドウ開始.
	public override void		StartupWnd()
	{
		// The loading runs on the root's MonoBehaviour. The window becomes ready only when the
		// coroutine sets _is_setup.
		_root.StartCoroutine(tmp_startup_loading());
	}
	//----
	public override bool		IsOKStartWnd()
	{
		return	_is_setup;
	}
	//----
	public override void			StartupMenu()
	{
		//共通ボタン
		//戻るのみ設定
		_root.SetCustomFooterMenu(delegate(){
			// The footer's back action goes to MovePrevWnd, which reopens the auto/manual panel
			// instead of leaving the screen.
			MovePrevWnd();
		}, "キャプテンにしたい選手をタップしてください");
	}
	//----
	// ウインドウ開始.
	public override void		StartWnd()
	{
		//----
		//選手.
		tmp_Setup_LeagueChara(_my_deck_data);

		//自分の情報.
		tmp_StartWnd_my_info();

		//鼓舞関連.
		tmp_StartWnd_btn_team_cheer();
		
		//----
		//相手の監督さん部分.
		//初期化処理内でセットアップはおこなっておく
		DialogEnemyMember		enemy_member = Common.Add_OR_GetComponent<DialogEnemyMember>(_dialog_enemy_member);
		// The enemy dialog is fully built here, while hidden, so the detail and icon buttons only
		// need to activate it.
		enemy_member.Startup(_root, _enemy_deck_data);

		//詳細.
		{
			GameObject				btn_obj;
			ButtonAction			bt_act;

			btn_obj = Common.GetFindGameObj_formPath(this.gameObject, "gameStartSubmit/btn_enemy_detail");
			bt_act = btn_obj.GetComponent<ButtonAction>();

			bt_act.SetActionFunction(delegate(){

				_dialog_enemy_member.SetActive(true);
			});
		}
		//----
		//対戦.
		{
			ButtonAction		bt_act;

			// Starting the match from this button goes straight to the captain comment, without
			// the cheer animation.
			bt_act = Common.GetFindGameObj_formPath(this.gameObject, "gameStartSubmit/btn_gamestart").GetComponent<ButtonAction>();
			bt_act.SetActionFunction(delegate(){
				this.StartCoroutine(this.tmp_captain_coroutine());
			});
		}

		tmp_setupTeamBtlBonusPoint();

		// イベントポイントアップpt.
		GameObject				objAddedEventPointPt = Common.GetFindGameObj_formPath(this.gameObject, "my_info/event_point");
		// Tri-state: with -1 (no league or exhibition master data found), the event object keeps
		// whatever active state it already had.
		int bEvent = -1;	// -1:非表示 0:表示 1:表示(強制)

		if(_root.IsExhibitionMode()){
			int exhibition_id = _root.GetSelectExhibitionId();
			Exhibition2DataM data_m = _root.GetExhibitionDataM(exhibition_id);
			if(data_m != null){
				if(data_m.IsEvent() == true){
					bEvent = 1;
				}else{
					bEvent = 0;
				}
			}
		} 
		else
		{
			int league_id = _root.GetSelectLeagueId();
			League2DataM data_m = _root.GetLeagueDataM(league_id);
			if(data_m != null){
				if(data_m.IsEvent() == true){
					bEvent = 1;
				} else {
					bEvent = 0;
				}
			}
		}
		if( bEvent == 1 ){
			objAddedEventPointPt.SetActive(true);
		} else if( bEvent == 0 ){
			objAddedEventPointPt.SetActive(false);
		}

		// The sum is only computed when the object ends up active, which also covers an object
		// left active in the -1 case.
		if(objAddedEventPointPt.activeSelf){
			int calc_val = 0;
			List<League2DeckNode>	nodeList = _my_deck_data.GetNodeList();
			// The break after GK_INDEX limits the sum to nodes 0 to 10. For example, a 14-node
			// deck adds up only its first 11 nodes, and empty slots add nothing.
			for(int i = 0;i < nodeList.Count;i ++){
				if(i > GK_INDEX){
					break;
				}
				
				StdChara.CharaDataEx	chara_data_ex = nodeList[i].GetCharaDataEx();
				if(chara_data_ex != null){
					calc_val += chara_data_ex.GetCalcCharaSpVal(0/*特効No.0*/,
						_root.GetSelectLeagueType(),
						_root.GetSelectLeagueId_OR_ExhibitionId(),
						_root.GetSelectDivisionId());
				}
			}

			TextUnit	text_unit;

			text_unit = Common.GetFindGameObj_formPath(objAddedEventPointPt, "_dytext_eventPointUp").GetComponent<TextUnit>();
			// The summed values are shown as a percentage, so 25 becomes "+25%".
			text_unit.SetText2("+" + calc_val.ToString() + "%", 0);
		}


		//----
		//選手情報.
		Common.SetFindTextVal2(this.gameObject, "gameStartSubmit/_dytext_team_name", _enemy_user_data.GetOwnerTeamName(), 0);
		Common.SetFindTextVal2(this.gameObject, "gameStartSubmit/_dytext_owner_name", _enemy_user_data.GetOwnerName(), 0);
		Common.SetFindTextVal2(this.gameObject, "gameStartSubmit/_dytext_owner_lv", _enemy_user_data.GetOwnerLvStr(), 0);
		// The enemy captain's id, pose and costume select the same icon that the loading coroutine
		// requested under ASSET_CTRL_KEY.
		int								captain_chara_id = _enemy_user_data.GetCaptainCharaId();
		int								pose = _enemy_user_data.GetCaptainCharaPose();
		int								costume = _enemy_user_data.GetCaptainCharaCostume();

		GameObject						icon_ctrl_obj;
		icon_ctrl_obj = Common.GetFindGameObj_formPath(this.gameObject, "gameStartSubmit/btn_enemy_icon");

		ObjectIcon						icon_ctrl;
		icon_ctrl = Common.GetFindGameObj_formPath(icon_ctrl_obj, "Icon").GetComponent<ObjectIcon>();
		icon_ctrl.SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_96, captain_chara_id, pose, costume, ObjectIcon.FRAME.TOUCH);
		icon_ctrl.InitLayer();
		ButtonAction					icon_bt_act;
		icon_bt_act = icon_ctrl_obj.GetComponent<ButtonAction>();
		// Tapping the enemy captain icon opens the same enemy dialog as the detail button.
		icon_bt_act.SetActionFunction(delegate(){
			_dialog_enemy_member.SetActive(true);
		});

		//----
		//演出関連.
		SetActiveCheerMode(false);
		// Resets the cheer visuals: the cheer button is shown, the cheered message is hidden and
		// each slot's cheer effect is off.
		SetActive_AllCharaCheerEffect(false);

		Animator					anim;
		GameObject					anim_obj;
		anim_obj = Common.GetFindGameObj_formPath(this.gameObject, "players");
		anim = anim_obj.GetComponent<Animator>();
		// The players animator stays off until the cheer coroutine turns it on to play
		// "players_effect".
		anim.enabled = false;

		this.gameObject.SetActive(true);
	}
	//----
	private void	tmp_setupTeamBtlBonusPoint()
	{
		// The point text is written every time, but the object is shown only in exhibition mode
		// with a team-battle exhibition id; otherwise it is hidden.
		GameObject				objAddedTeamBtlPointPt = Common.GetFindGameObj_formPath(this.gameObject, "my_info/teambtl_point");

		//ゲームスタートボタン左にポイントアップ数値のみ表示
		int calc_point = this.GetCalcTeamBtlTotalPoint();
		bool	disp_flg = false;
		
		// A total of 120, for example, is shown as "+120Pt".
		string	string_pt = string.Format("+{0}Pt",calc_point);
		Common.SetFindTextVal2(objAddedTeamBtlPointPt, "_dytext_eventPointUp", string_pt,0);
		
		if(_root.IsExhibitionMode()){
			int exhibition_id = _root.GetSelectExhibitionId();
			if(League2Util.IsTeamBtlId(exhibition_id)){
				disp_flg = true;
			}
		}
		
		objAddedTeamBtlPointPt.SetActive(disp_flg);
	}

	//自身の合計ポイント取得.
	private int 	GetCalcTeamBtlTotalPoint()
	{
		// Both records are looked up by the selected exhibition id; the method returns 0 when the
		// id record is missing.
		TeamBtlDataI	exh_info = _root.GetTeamBtlDataI(_root.GetSelectExhibitionId());
		TeamBtlDataW	season_info = _root.GetTeamBtlDataW(_root.GetSelectExhibitionId());
		
		if(exh_info == null){
			return	0;
		}
		
		GameLib.GameMgr		game_mgr = GameLib.GameMgr.GetInstance();
		
		int						exh_id = exh_info.GetExhibitionId();
		TEAM_BTL_TEAM_ID		my_exh_team_id = exh_info.GetSelectTeamId();
		
		// The team's rate is read once and passed to every player's bonus calculation.
		float		ratio_point = season_info.GetTeamPointRate(my_exh_team_id);
		int			sum_point = 0;
		
		//チーム団結対象外.
		if(League2Util.IsTeamBtlId(exh_id) == false){
			return	0;
		}

		List<League2DeckNode>	temp_list = _my_deck_data.GetNodeList();
		// The same cutoff as the event sum: only nodes 0 to 10 are counted. A player adds to the
		// total only when team-battle special data exists for that player.
		for(int i = 0;i < temp_list.Count;i ++){
			if(i > GK_INDEX){
				break;
			}
			StdChara.CharaDataEx	chara_data = temp_list[i].GetCharaDataEx();
			TeamBtlCharaSpDataM	team_btl_sp_data = game_mgr.GetTeamBtlCharaSpDataM(exh_id, my_exh_team_id, chara_data);
			if(team_btl_sp_data != null){
				//特効ポイント取得.
				sum_point += team_btl_sp_data.GetBonusVal(chara_data._rarity, ratio_point);
			}
		}
		
		return	sum_point;
	}
	//----
	// ウインドウ終了.
	public override void EndWnd(bool is_back)
	{
		// Uniform textures are released when the window ends. The next entry reloads them through
		// the loading coroutine.
		base.EndWnd(is_back);

		//ユニフォーム解放.
		_chara_uniform_mgr.ReleaseAll();
	}
	//----
	// ウインドウ破棄.
	public override void DestoryWnd()
	{
		base.DestoryWnd();

		GameLib.GameAssetMgr		asset_mgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
		// Releases every icon loaded under this window's key and the navi character's line data
		// loaded by the captain coroutine.
		asset_mgr.ReleaseAsset(ASSET_CTRL_KEY, false);

		NaviChara.ReleaseAssetSerifData();
	}

	//-------------------------------------
	//ウインドウ開始用のローディング.
	private IEnumerator		tmp_startup_loading()
	{
		GameLib.GameMgr			game_mgr = GameLib.GameMgr.GetInstance();
		GameLib.GameAssetMgr	asset_mgr = Singleton<GameLib.GameAssetMgr>.GetInstance();

		// The manager is started before any request is added to it.
		_chara_uniform_mgr.Startup();
		
		//----
		//自キャラ.
		tmp_StartLoadRequest_Chara(_my_deck_data.GetNodeList(), true);
		
		//敵キャラ.
		tmp_StartLoadRequest_Chara(_enemy_deck_data.GetNodeList(), false);
	
		// The enemy captain's icon joins the same key, so the second wait below also covers it.
		asset_mgr.StartLoadAsset_CharaIcon(_root, _enemy_user_data.GetCaptainCharaId(),
													_enemy_user_data.GetCaptainCharaPose(),
													_enemy_user_data.GetCaptainCharaCostume(),
													ASSET_CTRL_KEY);


		//----
		while(true){
			// Three sequential per-frame polls. All loads were requested above, so the coroutine
			// ends once league SD data, keyed assets and uniforms have all finished, whatever
			// order they finish in.
			if(game_mgr.IsLoading_CharaLeague() == false){
				break;
			}
			yield return	null;
		}
		while(true){
			if(asset_mgr.IsEndLoadAsset(ASSET_CTRL_KEY) == true){
				break;
			}
			yield return	null;
		}

		while(true){
			if(_chara_uniform_mgr.IsLoadEndCharaUniform() == true){
				break;
			}
			yield return	null;
		}

		//タブメニュー.
		_root.SetActiveMenu_Token(true);
		
		// Setting this flag marks the window as ready; StartWnd's lookups assume all of the loads
		// above are done.
		_is_setup = true;
		yield return	null;
	}
	//-------------------------------------
	//ユニフォームテクスチャ配列取得.
	public List<Texture2D>		GetUniformTexList(string uniform_id)
	{
		// An unknown id falls back to the uniform registered under a fixed placeholder id, so a
		// slot still gets a texture list.
		LeagueGame2.CharaUniform3	chara_unifom = _chara_uniform_mgr.GetCharaUniform(uniform_id);
		
		if(chara_unifom == null){
			//ダミーを取得する.
			chara_unifom = _chara_uniform_mgr.GetCharaUniform("00_000_00000");
		}

		return	chara_unifom.GetTexList();
	}
	//----
	//ユニフォームテクスチャ配列設定.
	private void SetUniformTexList(string uniform_id, List<Texture2D>	uniform_tex_List)
	{
		// The first registration wins: a uniform id shared by several players is stored only once.
		if(_uniform_tex_list_map.ContainsKey(uniform_id) == true){
			return;	//すでに登録されている.
		}
		
		_uniform_tex_list_map.Add(uniform_id, uniform_tex_List);
	}
	//ユニフォームと数字テクスチャ2点を、ユニフォームテクスチャ配列に登録.
	//読み込み確認はおこなっておく.
	private void LoadSetUniformTexList(GameLib.GameAssetMgr asset_mgr, string uniform_id)
	{
		List<Texture2D>	temp_list = new List<Texture2D>();

		// Exactly two textures are stored per uniform, at indices 0 and 1, the same count that
		// fills the SSP uniform slots.
		temp_list.Add(asset_mgr.Load2_chara_uniform3<Texture2D>(uniform_id, "uniform_00"));
		temp_list.Add(asset_mgr.Load2_chara_uniform3<Texture2D>(uniform_id, "uniform_01"));

		SetUniformTexList(uniform_id, temp_list);
	}

	//-------------------------------------
	//キャラデータをアセット管理に登録.
	private void	tmp_StartLoadRequest_Chara(List<League2DeckNode> deck_node_list, bool is_load_unifrom)
	{
		GameLib.GameMgr			game_mgr = GameLib.GameMgr.GetInstance();
		GameLib.GameAssetMgr	asset_mgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
	
		for(int i = 0;i < deck_node_list.Count;i ++){
			League2DeckNode		deck_node = deck_node_list[i];

			StdChara.CharaDataEx	chara_data_ex = deck_node.GetCharaDataEx();
			
			// Empty deck slots are skipped, so they request no icon, SD data or uniform.
			if(chara_data_ex == null){
				//キャラがセットされていない.
				continue;
			}
			
			int			chara_id = chara_data_ex._chara_id;
			int			pose = chara_data_ex._pose;
			int			costume = chara_data_ex._costume;
		
			CharaDataM	data_m = game_mgr.GetCharaDataM(chara_id);

			// The same keeper-or-field choice as in WorkCharaObj.Setup, so the uniform that gets
			// loaded is the one Setup later asks for.
			string	uniform_id = data_m.GetUniformId3(UserData.GetLeagueSelectUnifromColorType(), false);
			
			if(deck_node.GetDeckIndex() == GK_INDEX){
				uniform_id = data_m.GetUniformId3(UserData.GetLeagueSelectUnifromColorType(), true);
			} else {
				uniform_id = data_m.GetUniformId3(UserData.GetLeagueSelectUnifromColorType(), false);
			}
		
			// Only the player's own deck requests uniforms, because only those players get SSP
			// bodies here. Enemy players load only icons and league SD data.
			if(is_load_unifrom == true){
				//読み込みリクエスト追加.
				_chara_uniform_mgr.AddLoadRequestCharaUniform(uniform_id);
			}

			//アイコン.
			asset_mgr.StartLoadAsset_CharaIcon(_root, chara_id, pose, costume, ASSET_CTRL_KEY);

			//LEAGUE SD立ち絵.
			game_mgr.StartLoad_CharaLeague(chara_id);
		}

		// Requests are collected for the whole deck and sent in one batch after the loop.
		if(is_load_unifrom == true){
			//読み込みリクエスト送信.
			_chara_uniform_mgr.StartLoadReqCharaUniformCoroutine(_root);
		}
	}

	//----
	//キャラセットアップ.
	private void	tmp_Setup_LeagueChara(League2DeckData deck_data)
	{
		List<League2DeckNode>	deck_node_list = deck_data.GetNodeList();
		
		GameLib.GameMgr			game_mgr = GameLib.GameMgr.GetInstance();
		GameLib.GameAssetMgr	asset_mgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
		GameLib.LocalData		local_data = game_mgr.Loacl_data;
		//----

		GameObject				ssp_view_obj;
		// Parent of the "player_oneN" slot objects that receive WorkCharaObj components.
		ssp_view_obj = Common.GetFindGameObj_formPath(this.gameObject, "players/ssp_view");

		//主将はいないようであれば決める.
		League2DeckNode			captain_deck_node = deck_data.GetCaptainNode();
		// A deck whose captain node is missing, or reports IsBench, gets a captain from
		// CreateRandomCaptain before the slot components read the IsCaptain flags.
		if(captain_deck_node == null || captain_deck_node.IsBench()){
			//主将なし.
			captain_deck_node = deck_data.CreateRandomCaptain();
		}
		
		//チームにセットされた選手のSDテクスチャ読み込み.
		for(int i = 0;i < deck_node_list.Count;i ++){
			League2DeckNode		deck_node = deck_node_list[i];

			StdChara.CharaDataEx	chara_data_ex = deck_node.GetCharaDataEx();
			if(chara_data_ex == null){
				//キャラがセットされていない.
				continue;
			}

			// This pre-registration always asks for the field uniform variant, including at
			// GK_INDEX.
			CharaDataM	data_m = game_mgr.GetCharaDataM(chara_data_ex._chara_id);
			string	uniform_id = data_m.GetUniformId3(UserData.GetLeagueSelectUnifromColorType(), false);

			LoadSetUniformTexList(asset_mgr, uniform_id);
		}
		
		//情報更新	
		_chara_obj_list.Clear();
		// Walks the deck backwards and names slots from one. For example, node 0 maps to
		// "player_one1", and with 12 nodes the loop starts at "player_one12". A missing slot
		// object skips that node.
		for(int i = deck_node_list.Count -1;i >= 0;i --){
			League2DeckNode		deck_node = deck_node_list[i];
			
			string	name = string.Format("player_one{0}", i+1);
			GameObject		ctrl_obj;
			ctrl_obj = Common.GetFindGameObj_formPath(ssp_view_obj.gameObject, name);
			
			if(ctrl_obj == null){
				continue;
			}
			
			WorkCharaObj	chara_data;
			chara_data = Common.Add_OR_GetComponent<WorkCharaObj>(ctrl_obj);

			// Setup builds the initial animation, and SetCaptainChara then rebuilds it with the
			// captain pose.
			chara_data.Setup(this, asset_mgr, deck_node);

			if(deck_node.IsCaptain() == true){
				// If more than one node reports captain, each call demotes the previous one, so
				// the last one visited (the lowest index, since the loop runs backwards) keeps the
				// role.
				this.SetCaptainChara(chara_data);
			}
			
			_chara_obj_list.Add(chara_data);
		}
	}
	//----
	//主将にさせたいキャラを参照する.
	private void SetCaptainChara(WorkCharaObj chara_data)
	{
		// Swapping captain: if A is captain and B is tapped, A's flag becomes 0 and it animates
		// "player_jump1", while B's becomes 1 and it animates "player_jump2". Passing null only
		// demotes.
		if(_captain_chara_obj != null){
			_captain_chara_obj.SetCaptain(false, true);
		}
		if(chara_data != null){
			chara_data.SetCaptain(true, true);
		}
		
		_captain_chara_obj = chara_data;
	}
	
	//-------------------------------------
	//自分の情報セットアップ.
	private void	tmp_StartWnd_my_info()
	{
		// Fills the player's own name, team name and owner level from UserData into the "my_info"
		// panel.
		string	owner_name = UserData.GetOwnerName();
		string	team_name = UserData.GetTeamName();
		int		lv = UserData.GetOwnerLv();

		GameObject				p;
		p = Common.GetFindGameObj_formPath(this.gameObject, "my_info");

		Common.SetFindTextVal2(p, "_dytext_owner_name", owner_name, 0);
		Common.SetFindTextVal2(p, "_dytext_team_name", team_name, 0);
		Common.SetFindTextVal2(p, "_dytext_ownerlv", lv.ToString(), 0);
	}


	//-------------------------------------
	//鼓舞ボタン.
	private void	tmp_StartWnd_btn_team_cheer()
	{
		//ハート使用数取得.
		string		need_hearts = GameLib.Def.GetConstData(GameLib.Def.USE_TOKEN_BOOST_TYPE_TEAM);
		
		GameObject				p;
		p = Common.GetFindGameObj_formPath(this.gameObject, "btn_team_cheer");
		
		// The required heart count is shown exactly as the constant-data string reads.
		Common.SetFindTextVal2(p, "_dytext_need_hearts", need_hearts, 0);
		
		ButtonAction	bt_act;
		bt_act = p.GetComponent<ButtonAction>();
		// The cheer button only opens the confirmation dialog; the animation starts only when the
		// dialog is confirmed.
		bt_act.SetActionFunction(delegate(){
			StartCheeringDialog();
		});
	}

	//----
	//ボタン有効無効
	public void SetEnableClick(bool enable)
	{
		// Enabling clicks hides the blocker, and disabling shows it.
		if(enable == true){
			_canceller_mask.SetActive(false);
		} else {
			_canceller_mask.SetActive(true);
		}
	}

	//----
	//鼓舞ダイアログ.
	private void	StartCheeringDialog()
	{
		GameObject			dlg_obj = Common.GetFindGameObj_formPath(this.gameObject, "DialogCheering");
		GameObject			jsk_btn = Common.GetFindGameObj_formPath(dlg_obj, "Dialog/ButtonClose");
		
		int			heat_bef = Singleton<UserItemHolder>.GetInstance().GetItemNum("1");
		// int.Parse throws a FormatException if the constant-data string is not an integer.
		int			use_heart = int.Parse(GameLib.Def.GetConstData(GameLib.Def.USE_TOKEN_BOOST_TYPE_TEAM));
		
		int			heat_aft = heat_bef;
		// The result may be negative: holding 5 with 10 needed gives -5, which shows the lack
		// panel and binds no confirm action.
		int			result = heat_bef - use_heart;
		
		Common.SetFindTextVal2(dlg_obj, "Dialog/heart/_dytext_heart_before", Common.GetValueCommaStr(heat_bef), 0);
		Common.SetFindTextVal2(dlg_obj, "Dialog/heart/_dytext_heart_after", Common.GetValueCommaStr(result), 0);
		Common.SetFindTextVal2(dlg_obj, "Dialog/_case_enough_hearts/btn_reselect/_dytext_need_harts", use_heart.ToString(), 0);
		
		GameObject			enough_obj = Common.GetFindGameObj_formPath(dlg_obj, "Dialog/_case_enough_hearts");
		GameObject			lack_obj = Common.GetFindGameObj_formPath(dlg_obj, "Dialog/_case_lack_hearts");
		
		
		//ハート足りるか？.
		//足りないなら表示に.
		//足りてるなら表示して反映に.
		if(result >= 0){
			// Exactly one of the two panels is active, depending on whether the hearts cover the
			// cost.
			enough_obj.SetActive(true);
			lack_obj.SetActive(false);
			
			GameObject			btn_reselect_obj = Common.GetFindGameObj_formPath(enough_obj, "btn_reselect");
			// Confirming hides the token menu, starts the cheer animation coroutine and closes
			// this dialog.
			btn_reselect_obj.GetComponent<ButtonAction>().SetActionFunction(delegate(){
				_root.SetActiveMenu_Token(false);
		
				//SSPアニメさせる.
				this.StartCoroutine(tmp_cheer_anim_coroutine());
		
				//ダイアログを閉じる.
				dlg_obj.SetActive(false);
			});
		}else{
			enough_obj.SetActive(false);
			lack_obj.SetActive(true);
		}

		//閉じる.
		jsk_btn.GetComponent<ButtonAction>().SetActionFunction(delegate(){
			// Close only hides the dialog, so it can be reopened from the cheer button.
			dlg_obj.SetActive(false);
		});
		
		//このタイミングで表示する.
		dlg_obj.SetActive(true);
	}
	//-------------------------------------
	//共通のアニメーション.
	//レギュ鼓舞エフェクトを各ssp選手にアタッチ済み.
	private void SetActive_AllCharaCheerEffect(bool enable)
	{
		// Every slot in _chara_obj_list must have a "cheer_effect" child, because SetActive is
		// called on it directly.
		for(int i = 0; i < _chara_obj_list.Count; ++i){
			GameObject				ctrl_obj;
			ctrl_obj = _chara_obj_list[i].gameObject;

			GameObject				obj;
			obj = Common.GetFindGameObj_formPath(ctrl_obj, "cheer_effect");
			obj.SetActive(enable);
		}
	}
	//-------------------------------------
	//レギュ鼓舞エフェクト　鼓舞済み.
	private void SetActiveCheerMode(bool enable)
	{
		GameObject				cheered_message_obj;
		GameObject				btn_team_cheer_obj;
		cheered_message_obj = Common.GetFindGameObj_formPath(this.gameObject, "cheered_message");
		btn_team_cheer_obj = Common.GetFindGameObj_formPath(this.gameObject, "btn_team_cheer");

		// The cheer button and the cheered message are always set to opposite states.
		if(enable == true){
			btn_team_cheer_obj.SetActive(false);
			cheered_message_obj.SetActive(true);
		} else {
			btn_team_cheer_obj.SetActive(true);
			cheered_message_obj.SetActive(false);
		}
	}
	//----
	//鼓舞エフェクトを再生.
	private IEnumerator tmp_cheer_anim_coroutine()
	{
		//団結再生中にキャラボタンを押せないように.
		SetEnableClick(false);

		//鼓舞済みになったので、鼓舞ボタンは非表示にする
		GameObject		btn_obj = Common.GetFindGameObj_formPath(this.gameObject, "btn_team_cheer");
		// The cheer button is replaced by the cheered message, so the cheer cannot be started
		// twice from this screen.
		btn_obj.SetActive(false);

		GameObject				msg_obj;
		msg_obj = Common.GetFindGameObj_formPath(this.gameObject, "cheered_message");
		msg_obj.SetActive(true);
		
		SetActive_AllCharaCheerEffect(true);

		//レギュ鼓舞エフェクト　再生中.
		GameObject				anim_obj;
		Animator				anim;
		anim_obj = Common.GetFindGameObj_formPath(this.gameObject, "players");
		anim = anim_obj.GetComponent<Animator>();
		// The animator is turned on and the clip starts from 0. Yielding one frame lets the state
		// info report "players_effect" rather than the previous state.
		anim.enabled = true;
		anim.Play("players_effect", 0, 0.0f);
		yield return	null;
		
		AnimatorStateInfo	animInfo = anim.GetCurrentAnimatorStateInfo(0);
		// Waits until normalizedTime reaches 1.0, which is one full pass of the clip.
		while(animInfo.normalizedTime < 1.0f){
			animInfo = anim.GetCurrentAnimatorStateInfo(0);
			yield return	null;
		}

		//レギュ鼓舞エフェクト直後のssp選手アニメ.
		for(int i = 0; i < _chara_obj_list.Count; i ++){
			// After the cheer, every player switches to "player_run1" and its condition display is
			// hidden.
			_chara_obj_list[i].CreateSSPAnim("player_run1");
			_chara_obj_list[i].SetActiveCondition(false);	//状態を非表示
		}

		// Tells the root the cheer has been done.
		_root.SetSelectCheerFlag(true);
		
		//レギュ：選手を鼓舞する演出後、自動的に次へ進む.
		yield return new WaitForSeconds(1.0f);
		// The click blocker stays up, and the flow goes on to the captain comment and submission
		// without a further tap.
		yield return this.StartCoroutine(tmp_captain_coroutine());
	}
	//----
	//団結演出後の主将演出.
	private IEnumerator tmp_captain_coroutine()
	{
		GameLib.GameMgr			game_mgr = GameLib.GameMgr.GetInstance();

		//選択状態にならないように
		game_mgr.StartIndicatorPanel(0.5f);
		
		// A captain must already be set. tmp_Setup_LeagueChara ensures one through
		// CreateRandomCaptain and SetCaptainChara.
		StdChara.CharaDataEx	captain_chara_data_ex = _captain_chara_obj.GetCharaDataEx(); 
		int						captain_chara_id = captain_chara_data_ex._chara_id; 
		
		GameObject		obj;
		GameObject		navi_chara_obj;
		GameObject		navi_chara_msg_obj;
		NaviChara		navi_chara;
		AdvMessage		navi_chara_msg;
		GameObject		btn_obj;
		ButtonAction	btn_act;
		
		obj = Common.GetFindGameObj_formPath(this.gameObject, "CaptainComment");
		navi_chara_obj = Common.GetFindGameObj_formPath(obj, "Dialog/Captain/NaviChara");
		navi_chara_msg_obj = Common.GetFindGameObj_formPath(obj, "Dialog/Captain/Message");
		navi_chara = navi_chara_obj.GetComponent<NaviChara>();
		navi_chara_msg = navi_chara_msg_obj.GetComponent<AdvMessage>();

		btn_obj = Common.GetFindGameObj_formPath(obj, "Dialog/Button");
		btn_act = btn_obj.GetComponent<ButtonAction>();
		
		// The old text is cleared before the new line is loaded, so the previous comment does not
		// flash.
		navi_chara._msg.SetMessage(string.Empty, true);
		
		
		//ナビキャラコメント.
		List<int>				chara_id_list = new List<int>();
		chara_id_list.Add(captain_chara_id);
		// Line data for the captain is loaded, then a random line is drawn from the loaded list.
		// The line's _face value picks the balloon expression.
		NaviChara.LoadSerifData(this, chara_id_list, 18, false);
		
		while(NaviChara.IsLoadingSerifData() == true){
			yield return	null;
		}
		
		SerifData[]				serif_list;
		serif_list = game_mgr.GetSerifData(captain_chara_id, 18, true);
		
		SerifData				serif_data;
		serif_data = NaviChara.LotSerifData(serif_list);

		navi_chara.SetChara(captain_chara_data_ex, StdChara.FACE.BASIC, false);
		navi_chara.SetComment(serif_data, false/*戦術画面から表示*/, true);
		
		navi_chara_msg.SetBalloon(Adv.StdAdv.BALLOON_TYPE.NORMAL, (StdChara.FACE)serif_data._face, 2);

		//読み込み完了から.
		game_mgr.EndIndicatorPanel();
		
		//主将演出起動.
		obj.SetActive(true);
	
		//----
		//主将演出終了待ち
		bool			is_end = false;
		// The dialog button sets the local is_end flag, and the loop checks it once per frame.
		btn_act.SetActionFunction(delegate(){
			is_end = true;
		});
		while(true){
			if(is_end == true){
				break;
			}
			yield return	null;
		}

		// The captain's voice is stopped before submitting, so it does not carry over.
		navi_chara.StopNaviVoice();

		//SelectOKフローへ
		this.SetSelectOK();
	}
	//----
	//演出なしだった場合の主将演出.
	private IEnumerator tmp_captain_coroutine_old()
	{
		//選択状態にならないように.
		SetEnableClick(false);

		//----
		//演出しない設定の場合に、主将演出を行うため.
		int				captain_chara_id = _captain_chara_obj.GetCharaId();

		// With the captain effect present, submission happens through its disable callback (see
		// Startup); without it, submission happens directly.
		if(_captain_effect != null){
			GameLib.GameMgr.GetInstance().StartIndicatorPanel(0.5f);
			
			//キャラ情報の読み込み待ち.
			List<int>				chara_id_list = new List<int>();
			chara_id_list.Add(captain_chara_id);
			NaviChara.LoadSerifData(this, chara_id_list, 18, false);
			
			while(NaviChara.IsLoadingSerifData() == true){
				yield return	null;
			}
			
			GameLib.GameMgr.GetInstance().EndIndicatorPanel();
			
			// Opens the captain effect for this character. The effect's disable callback then
			// calls SetSelectOK.
			_captain_effect.Open(League.LeagueCharaEffect.TYPE.CAPTAIN, captain_chara_id);
			
			//演出終了関数に、'SetSelectOK'をしてある.
			
		} else {
			//上記が存在しない場合はそのまま.
			this.SetSelectOK();
		}
	}
	//----
	//選択完了.
	public void SetSelectOK()
	{
		// Submission runs on this window's coroutine host through the root's submit coroutine.
		this.StartCoroutine(_root.Coroutine_LeaugeSubmit());
	}

	//-------------------------------------
	//次へ.
	public override void MoveNextWnd(int param_val = 0, params object[] param_obj_ary)
	{
	}
	// 戻る.
	public override void MovePrevWnd(int param_val = 0, params object[] param_obj_ary)
	{
		// Going back from the captain screen reopens the auto/manual panel and keeps the deck and
		// captain as they are.
		_autoManualObj.SetActive(true);
		_isDispAutoManualObj = true;
	}
	//-------------------------------------
	//レギュ設定：自動/手動選択でマニュアルの場合はisManualで渡されてきます
	//手動ならtrue,自動ならfalse
	private void SetManualOrAuto(bool isManual)
	{
		// true maps to MANUAL and false to SEMIAUTO on the root.
		if(isManual){
			_root.SetManualOrAuto(LEAGUE_PLAY_MODE.MANUAL);
		}
		else
		{
			_root.SetManualOrAuto(LEAGUE_PLAY_MODE.SEMIAUTO);
		}
	}
}
}
