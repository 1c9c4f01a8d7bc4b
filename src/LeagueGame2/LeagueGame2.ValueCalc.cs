/*
 * Runs the per-frame match update and a set of match helpers on this part of LeagueGame2. Ball
 * possession moves only through SetBallChara, which clears every holder, rebuilds the skill panel
 * for the new holder, and then parents the ball to that character. Goal and side checks all turn
 * on whether the character is an enemy and on _is_atk_right. Score and turn changes are written to
 * both a field and _value_checker under the same key that UpdateValueCheck later passes back, and
 * any error found is held in _cheat_result. A debug coroutine loops through every demo in the demo
 * data list and is driven by keys or tool buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LeagueGame2{

public partial class LeagueGame2 : CommonManager {

#region "移植メソッド"	//BtoF分	（ValueCalcManager）
	/// <summary>
	/// Returns false when no character holds the ball; otherwise it is true only when the holder
	/// has the same team id as the given character.
	/// </summary>
	public bool IsTeamBall(Chara chara){		//そのキャラのチームがボールを保持しているかどうか
		Chara ball_chara = GetBallChara();
		if( ball_chara == null){ return false; }				//ボール保持キャラ有無チェック
		if( ball_chara.GetTeamId() == chara.GetTeamId()){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Player and enemy use opposite rules. With _is_atk_right set, an enemy gets true for x at or
	/// below 525 and a player gets true for x above 525. Both results flip when _is_atk_right is
	/// false. For example, a player at x=600 attacking right gets true, and an enemy at the same
	/// spot gets false.
	/// </summary>
	public bool IsBallTargetField_Pos(Chara chara, Vector2 pos){		//その位置にいるキャラが、ボールの方向に走ってもいいか
		if( chara.IsEnemy()){										//敵の場合
			if( _is_atk_right){ if( pos.x > 525f){ return false; } else { return true; }	}					//攻撃方向は右で、すでに反対側に行こうとしている
			else			  { if( pos.x > 525f){ return true;  } else { return false; }	}					//攻撃方向は左で、すでに反対側に行こうとしている
		} else {
			/*味方*/if( _is_atk_right){ if( pos.x > 525f){ return true;  } else { return false; }	}			//攻撃方向は左で、すでに反対側に行こうとしている
			else			  { if( pos.x > 525f){ return false; } else { return true; }	}					//攻撃方向は右で、すでに反対側に行こうとしている
		}
	}

	///<summary>ゴールポジションの取得</summary>
	public Vector2 GetGoalPos(Chara chara){
		// Goal index 0 goes to an enemy when attacking right and to a player when attacking left;
		// index 1 goes to the other two cases. The goal a side aims at therefore swaps whenever
		// _is_atk_right changes.
		if( chara.IsEnemy()){
			if( _is_atk_right ){ return GOAL_POS[ 0 ]; } else { return GOAL_POS[ 1 ]; }
		} else {
			if( _is_atk_right ){ return GOAL_POS[ 1 ]; } else { return GOAL_POS[ 0 ]; }
		}
	}
	///<summary>ゴールの向きを取得</summary>
	public float GetGoalDir_X( Chara chara, float scale ){
		// Returns the sign of the goal direction times scale, with the same side rules as
		// GetGoalPos. For example, scale 3 gives 3 for a player attacking right and -3 for an
		// enemy in the same half.
		if( chara.IsEnemy()){
			if( _is_atk_right ){ return -1.0f * scale; } else { return 1.0f * scale; }
		} else {
			if( _is_atk_right ){ return 1.0f * scale; } else { return -1.0f * scale; }
		}
	}


	public void ResetStopCntCharaAll(){		//全員のStopCntをリセット
		foreach ( Chara chara in _player_ary ){ chara.SetStopCnt(0);						}
		foreach ( Chara chara in _enemy_ary  ){ chara.SetStopCnt(0);						}
	}


	/// <summary>
	/// False both when no one holds the ball and when a player holds it. Callers cannot tell those
	/// two cases apart from this result.
	/// </summary>
	public bool IsBallTeamEnemy(){
		Chara chara = GetBallChara();
		if( chara == null){ return false; }					//ボール保持キャラ有無チェック
		if( chara.IsEnemy()){
			return true;
		}
		return false;
	}

	
	/// <summary>
	/// Clears the ball from every player and enemy and detaches it. SetBallChara relies on this
	/// step so that at most one character ends up holding the ball.
	/// </summary>
	public void SetBallLostCharaAll(){		//全員を「ボール所持なし」に

		for ( int i = 0; i < _player_ary.Length; i++){		_player_ary[i].SetBall(null);	}
		for ( int i = 0; i < _enemy_ary.Length;  i++){		_enemy_ary[i].SetBall(null);	}
		_ball.SetParent( null );
	}
	/*========================================================================================*/
	///<summary>
	///	ボールのConsoleを行ったキャラの設定
	///</summary>
	public void SetBallChara(Chara chara){

		// Clearing comes first so that a character missing from both arrays leaves the ball held
		// by nobody.
		SetBallLostCharaAll();				//いったん全員からボール所持を解除

		// chara must not be null, because the panel rebuild calls chara.IsEnemy before any search.
		// The panel is rebuilt on every possession change, and an enemy holder leaves it empty.
		tmp_RecreateSkillPanel( chara );

		// Players are searched before enemies, and the method returns on the first reference
		// match, so only one character gets the ball.
		for ( int i = 0; i < _player_ary.Length; i++){
			if(_player_ary[i] == chara ){
				_player_ary[i].SetBall( _ball );
				_ball.SetParent( _player_ary[i]);
				return;
			}
		}
		for ( int i = 0; i < _enemy_ary.Length; i++){
			if(_enemy_ary[i] == chara ){
				_enemy_ary[i].SetBall( _ball );
				_ball.SetParent( _enemy_ary[i]);
				return;
			}
		}
	}


	/// <summary>
	/// スキルパネルを再生成.スキル変更時に呼び出す予定
	/// </summary>
	/// <param name="chara"></param>
	protected void tmp_RecreateSkillPanel(Chara chara){
		// "SkillOne" is a template object that is kept hidden and cloned once per skill. The
		// clones are parented under "work".
		GameObject skill_base_obj = Common.GetFindGameObj_formPath(_skill_list_panel, "SkillOne");		//生成用
		GameObject workarea = Common.GetFindGameObj_formPath(_skill_list_panel, "work");		//生成用
		skill_base_obj.SetActive(false);

		// Removing the old clones and clearing _skill_list on each call keeps repeated rebuilds
		// from stacking rows or leaving stale entries for UpdateSkillPanel.
		Common.DeleteChildAll(workarea);			//まずワークエリアを全削除

		if(_skill_list == null ){ _skill_list = new List<Dictionary<string,object>>(); }
		else { _skill_list.Clear(); }

		// For an enemy the work area and _skill_list are both left empty, so UpdateSkillPanel
		// changes nothing until a player holds the ball.
		if(chara.IsEnemy()){							//相手キャラなら作らない
			return;
		}

		List<SkillDataActive> skill_list = chara.GetActiveTypeSkillList();
		int num = 0;
		foreach(SkillDataActive skill in skill_list ){
			GameObject obj = Instantiate( skill_base_obj );
			obj.transform.SetParent( workarea.transform );
			// Each row is shifted up by 0.43 from the template per index. For example, the third
			// skill (num 2) sits 0.86 above the template.
			obj.transform.localPosition = new Vector2( skill_base_obj.transform.localPosition.x, skill_base_obj.transform.localPosition.y + num*0.43f );
			obj.SetActive(true);
			Common.SetFindTextVal( obj, "text_time", skill._skill_name );

			//コスト
			for(int j = 0; j < 9; j++ ){
				// Icons 0 to 8 are checked and only the one whose index equals _cost is shown.
				// Children that do not exist are skipped, and a cost outside 0 to 8 leaves every
				// cost icon hidden.
				GameObject icon_obj = Common.GetFindGameObj_formPath( obj, "SkillCost/" + j);
				if( icon_obj == null ){ continue; }
				if( j == skill._cost ){	icon_obj.SetActive(true);	}
				else { icon_obj.SetActive(false); }
			}
			//スキルタイプ
			for(int j = 0; j < 10; j++ ){
				// The same rule applies to skill type icons 0 to 9, matched against GetSkillType.
				GameObject icon_obj = Common.GetFindGameObj_formPath( obj, "SkillType/" + j);
				if( icon_obj == null ){ continue; }
				if( j == skill.GetSkillType() ){	icon_obj.SetActive(true);	}
				else { icon_obj.SetActive(false); }
			}


			GameObject mask_obj = Common.GetFindGameObj( obj, "skillMask" );
			if( mask_obj != null ){
				// The mask shows only when the SP cost is strictly greater than the current SP.
				// For example, cost 5 with SP 4 is masked, while cost 4 with SP 4 is not.
				mask_obj.SetActive( ( skill.GetLeagueSPCost() > GetSPPoint( false ) ) );
			}

			Dictionary<string,object> tmp = new Dictionary<string,object>() {
					                          {"skill", skill},
					                          {"obj", obj}
				                          };
			// Each entry pairs the skill with its row object, so that UpdateSkillPanel can recheck
			// the mask without rebuilding the rows.
			_skill_list.Add(tmp);
			num++;
		}
	}

	/// <summary>
	/// スキルパネルの更新
	/// </summary>
	public void UpdateSkillPanel(){
		// Does the same mask check as the rebuild, for every stored row. It needs calling after SP
		// changes, because the rows are not rebuilt then.
		if(_skill_list != null ){
			foreach(Dictionary<string,object> param in _skill_list ){
				SkillDataActive skill = (SkillDataActive)param["skill"];
				GameObject obj = (GameObject)param["obj"];

				GameObject mask_obj = Common.GetFindGameObj( obj, "skillMask" );
				if( mask_obj != null ){
					mask_obj.SetActive( ( skill.GetLeagueSPCost() > GetSPPoint( false ) ) );
				}
			}
		}
	}


	/// <summary>
	/// These four converters scale linearly with no offset. For example, x=1000 gives 2.247619 on
	/// the map, and y=100 gives -0.1764706 because Y is negated. The list panel versions work the
	/// same way with their own factors.
	/// </summary>
	public static float GetMapX(float x){
		float scale = 0.002247619f;
		return x * scale;
	}
	public static float GetMapY(float y){
		float scale = 0.001764706f;
		return (-(y * scale));
	}
	public static float GetListPanelX(float x){
		float scale = 0.009333334f;
		return x * scale;
	}
	public static float GetListPanelY(float y){
		float scale = 49f / 13600f;
		return (-(y * scale));
	}
	/// <summary>
	/// ボールを所持しているプレイヤーが変更した際のイベント
	/// </summary>
	/// <param name="chara"></param>
	public void OnChangeBallChara(Chara chara){
		// Strategy is cleared first, so an enemy holder, or a team not using side attack, is left
		// with no character strategy. Only a player holder during side attack gets strategy
		// rebuilt from _team_strategy.
		ClearCharaStrategy();
		if(chara.IsEnemy()){
			return;
		}
		if(IsSideAttack()){
			tmp_CreateCharaStrategy_SideAttack(_team_strategy);
		} else {
			ClearCharaStrategy();
		}
	}

	///**
	/// ボール外範囲かどうか
	///*/
	public bool IsBallOutArea(Vector2 pos){
		// True as soon as pos lies in any one of the BALL_SIDE_OUT_AREA rectangles; an empty table
		// gives false.
		for(int i = 0; i < Def.BALL_SIDE_OUT_AREA.Length; i++ ){
			if(Common.IsHitRect2Point(Def.BALL_SIDE_OUT_AREA[i],pos) ){	return true;		}
		}
		return false;
	}



	/// <summary>
	/// 指定座標間のエリア位置(brock)チェック
	/// </summary>
	/// <param name="pos1"></param>
	/// <param name="pos2"></param>
	/// <returns></returns>
	public List<IntVec2> GetCalcArea_fromPT(Vector2 pos1,Vector2 pos2){


		// Walks from pos1 toward pos2 in steps of 5 units and records each 100-unit grid cell it
		// enters. For example, from (0,0) to (250,0) the x steps reach 250 and stop at 255, and
		// cells (1,0) and (2,0) are appended as x crosses 100 and 200.
		List<IntVec2> ret = new List<IntVec2>();

		Vector2 dif_pos = pos2 - pos1;
		float rot = Mathf.Atan2(dif_pos.y,dif_pos.x);
		float len = (dif_pos).SqrMagnitude();

		IntVec2 workp = new IntVec2();
		IntVec2 workn = new IntVec2();
		Vector2 next_pos = new Vector2();
		next_pos = pos1;

		// At most 1000 steps are taken, so only the first 5000 units of a longer segment are
		// traced.
		for(int i = 0; i < 1000; i++ ){	//検索上限

			next_pos.x += Mathf.Cos(rot) * 5;
			next_pos.y += Mathf.Sin(rot) * 5;

			// Squared lengths are compared, so no square root is needed. A step that lands exactly
			// on pos2 is still included.
			if ((next_pos - pos1).SqrMagnitude() > len){	break; }

			// The cast truncates toward zero, so -50 and 50 both map to cell 0.
			workp.x = (int)(next_pos.x/100f);
			workp.y = (int)(next_pos.y/100f);

			// A cell is appended only when it differs from the last one recorded, so consecutive
			// steps in the same cell add nothing.
			if( workp.x != workn.x || workp.y != workn.y ){
				ret.Add( workp );
				workn = workp;
			}
		}
		return ret;
	}

	protected void Update_CharaArea() {
	}

	override public void Update(){

		// The demo cleanup and the detail map update run every frame, even before _is_setup is
		// true. Everything after this runs only once setup is done.
		DeleteDemo_funeral();

		if(_detail_map != null){	_detail_map.Update();	}		//チェック
		if( _is_setup == false ){ return; }


		// Integrity checks run before any game state changes this frame.
		UpdateValueCheck();
		UpdateCheatResult();


		if(_is_enable_sp_action){
			_enable_sp_act_btn.SetText("スペシャル技:ON");
		} else {
			_enable_sp_act_btn.SetText("スペシャル技:OFF");
		}

		if( _team_strategy == TEAM_STRATEGY.CENTER_BREAK ){
			_enable_side_attack.SetText("作戦:中央突破");
		}
		else if( _team_strategy == TEAM_STRATEGY.SIDE_ATTACK_UPPER ){
			_enable_side_attack.SetText("作戦:サイドアタック(上)");
		}
		else if( _team_strategy == TEAM_STRATEGY.SIDE_ATTACK_LOWER ){
			_enable_side_attack.SetText("作戦:サイドアタック(下)");
		}

		Update_CharaArea();

//ステータスの反映
		UpdateStatus();
		_ball.Update();

		// PreUpdate runs for all characters before Update runs for any of them, so no Update sees
		// a character that has not yet had PreUpdate.
		for ( int i = 0; i < _chara_list.Count; i++){		_chara_list[i].PreUpdate();					}	//実体はなし
		for ( int i = 0; i < _chara_list.Count; i++){		_chara_list[i].Update();					}

		UpdateCommentary();
	}


	public GameObject GetMapBaseObj(){
		return _field_map_base;
	}

	public GameObject GetDebugTextObj(){
		return Common.GetFindGameObj_formPath(_ui_item, "debug_text");
	}

	public void SetUIMode_formDemoType( LeagueDemoPlayer.DATA.DEMO_TYPE demo_type ){

		// During a penalty kick every UI is turned off, whatever the demo type.
		if(IsPlayPK()){			//PK戦の場合は全部OFF
			this.SetActive_MainUI(false);
			_battle_ui.SetActive(false);
			_skill_ui.SetActive(false);

		} else {
			switch(demo_type){
			case LeagueDemoPlayer.DATA.DEMO_TYPE.NORMAL:
				this.SetActive_MainUI(true);
				_battle_ui.SetActive(false);
				_skill_ui.SetActive(false);
				break;
			case LeagueDemoPlayer.DATA.DEMO_TYPE.BATTLE:
				this.SetActive_MainUI(false);
				_battle_ui.SetActive(false);
				// Entering a battle demo resets the battle UI while it stays hidden.
				GetBattleUIClass().Reset();
				_skill_ui.SetActive(false);
				break;
			case LeagueDemoPlayer.DATA.DEMO_TYPE.SKILL:
				this.SetActive_MainUI(false);
				_battle_ui.SetActive(false);
				_skill_ui.SetActive(true);
				break;
			}
		}
	}

	public void SetScore(bool enable){

		GameObject obj = GetScoreObj();
		if(enable == false){
			obj.SetActive(false);
			return;
		}
		obj.SetActive(true);

		int left_score = 0;
		int right_score = 0;

		// Scores are placed by screen side rather than by team. When attacking right, the left
		// number shows GetScore(false); otherwise the left number shows GetScore(true).
		if(IsAtkRight()){
			left_score  = GetScore(false);
			right_score = GetScore(true);
		} else {
			left_score  = GetScore(true);
			right_score = GetScore(false);
		}

		NumericObj num_l  = Common.GetFindGameObj_formPath( obj, "left" ).GetComponent<NumericObj>();
		NumericObj num_r  = Common.GetFindGameObj_formPath( obj, "right" ).GetComponent<NumericObj>();
		NumericObj num_l10  = Common.GetFindGameObj_formPath( obj, "left10" ).GetComponent<NumericObj>();
		NumericObj num_r10  = Common.GetFindGameObj_formPath( obj, "right10" ).GetComponent<NumericObj>();

		// Scores of 10 or more switch to the "left10"/"right10" number object. For example, 12
		// hides "left" and shows 12 on "left10".
		if(left_score >= 10){
			num_l.SetActive(false);
			num_l10.SetActive(true);
			num_l10.SetNum(left_score);
		} else {
			num_l.SetActive(true);
			num_l10.SetActive(false);
			num_l.SetNum(left_score);
		}

		if(right_score >= 10){
			num_r.SetActive(false);
			num_r10.SetActive(true);
			num_r10.SetNum(right_score);
		} else {
			num_r.SetActive(true);
			num_r10.SetActive(false);
			num_r.SetNum(right_score);
		}

	}
	public void PositionChangeProc(bool a_is_enemy, int a_target_index, int a_field_index ){

		if(a_is_enemy == false){
			// Both field slots are mapped through their global man id to _all_player_ary before
			// their formation data is compared.
			int order = GetAllPlayerAryIndex(_player_ary[a_field_index].GetGlobalManId());		//プレイヤーのみ

			FormationData form1 = _all_player_ary[order]._formation_data;

			int target_index = GetAllPlayerAryIndex(_player_ary[a_target_index].GetGlobalManId());		//プレイヤーのみ
			FormationData form2 = _all_player_ary[target_index]._formation_data;

			// The swap happens only when both formations give the same standard position. In that
			// case member_index and formation data are exchanged between the two and positions are
			// rebuilt; otherwise nothing changes.
			if( form1.ToStdCharaPosition() == form2.ToStdCharaPosition() ){			//ポジションが一緒なら入れ替え
				_all_player_ary[order].member_index = a_target_index;
				_all_player_ary[order].SetFormationPosData( form2 );

				_all_player_ary[target_index].member_index = a_field_index;
				_all_player_ary[target_index].SetFormationPosData( form1 );
	
				RecreateCharaPosition();
			}
		} else {

		}
	}

	public List<MemberChange.ChangeData> GetMemberChangeDataList(){
		return _member_change_reserve;
	}
	public bool IsMemberChangeData(){
		if( _member_change_reserve.Count <= 0 ){ return false; }
		foreach(MemberChange.ChangeData data in _member_change_reserve ){
			if( data._state == MemberChange.STATE.RESERVE ){				//予約がある！
				return true;
			}
		}
		return false;
	}
	public void MemberChangeProc(bool a_is_enemy){

		if(a_is_enemy == false){
			foreach(MemberChange.ChangeData data in _member_change_reserve ){

				// Only RESERVE entries are carried out, and each is then marked EXCHANGE so it is
				// not carried out again. ExeReset runs afterwards, even when no entry was
				// reserved.
				if( data._state == MemberChange.STATE.RESERVE ){				//予約がある場合のみ、入れ替えを敢行
					Chara obj1 = GetPlayerBenchToField(data);
					Chara obj2 = GetPlayerFieldToBench(data );
					ExeMemberChange(a_is_enemy, data._field_index, data._index );
					data._state = MemberChange.STATE.EXCHANGE;
				}
			}
			_member_change.ExeReset();
		} else {

		}
	}
	protected void ExeMemberChange(bool a_is_enemy, int a_field_index, int a_bench_index, int a_order = -1){

		// The play-game flag records whether the substitute enters in the first or the second
		// half.
		Chara.PLAY_GAME_FLAG play_game_flag = (_is_second_half == false) ? Chara.PLAY_GAME_FLAG.FIRST : Chara.PLAY_GAME_FLAG.SECOND;
		if(a_is_enemy == false){
			int change_order = GetAllPlayerAryIndex(_player_ary[a_field_index].GetGlobalManId());		//プレイヤーのみ
			// Bench members start at index 11 of _all_player_ary. For example, bench index 2 maps
			// to 13. The substitute takes the field slot and the outgoing formation, and the
			// outgoing player takes the bench index.
			int order = 11 + a_bench_index;			//11は控えの開始Index
			_all_player_ary[order].member_index = a_field_index;
			_all_player_ary[order].SetPlayGame( play_game_flag );
			_all_player_ary[order].Startup( this, _all_player_ary[change_order]._formation_data );
			_all_player_ary[change_order].member_index = order;
			_all_player_ary[change_order].GetMapDotGameObj().SetActive(false);

			int log_order = a_order;
			// With the default -1, the next order is taken from _member_change.order and the
			// counter is advanced. Passing an explicit order leaves the counter unchanged.
			if(log_order == -1 ){
				log_order = _member_change.order;
				_member_change.order = log_order + 1;
			}
			_all_player_ary[change_order].SetExchange(log_order, a_field_index, a_bench_index, _all_player_ary[order].GetCharaData(), string.Empty);
			RecreateCharaPosition();
		} else {


		}
	}
	public bool IsPlayPK(){
		if(_pk_manager != null ){ return true; }
		return false;
	}

	private IEnumerator tmp_PKEventProc_Coroutine(){

		while(true){
			EventNode event_node = PopEvent();
			if( event_node == null ){ break; }
			// Events are popped and each one is run to completion in turn. The loop stops when the
			// queue is empty or when skip_flg is set, so any events left after a skip stay queued.
			if( _pk_manager.skip_flg ){
				break;
			}

			yield return StartCoroutine( tmp_Update_GameProc_Event( event_node ) );
		}
	}
	/// <summary>
	/// Leagueデータの取得
	/// </summary>
	public LeagueUnionData_Base GetLeagueData(){
		return _league_data;
	}
	/// <summary>
	/// 現在進行中のイベントIDを取得.データがない場合は-1が返る
	/// </summary>
	public int GetLeagueEventId(){
		if(_league_data != null ){
			return _league_data.GetEventId();
		}
		return -1;
	}
	public LEAGUE_GAME_MODE GetLeagueGameMode(){
		return _league_game_mode;
	}
	public bool IsLeagueGameModeMira(){
		if(_league_game_mode == LEAGUE_GAME_MODE.MIRA ){ return true; }
		return false;
	}




#endregion


#region "デモ再生"
	private void tmp_startupDemoFatePlayer(){
		FateDemoPlayerWork player = gameObject.AddComponent<FateDemoPlayerWork>();
		player.Startup(this);
	}


	private IEnumerator Update_GameProc_DemoFatePlayer(){
		tmp_startupDemoFatePlayer();
		yield return null;
	}

	private IEnumerator Update_GameProc_DemoPlayer(){
		// The button callbacks only set flags; the input loop below reads the flags and clears
		// them every frame.
		GameObject demo_tool_obj = GameObject.Find("DemoToolObj");
		GameObject left_btn = Common.GetFindGameObj_formPath( demo_tool_obj, "left_btn" );
		left_btn.GetComponent<ButtonAction>().AddActionFunction(()=>{ _demo_tool_left = true; });
		GameObject right_btn = Common.GetFindGameObj_formPath( demo_tool_obj, "right_btn" );
		right_btn.GetComponent<ButtonAction>().AddActionFunction(()=>{ _demo_tool_right = true; });
		GameObject rev_btn = Common.GetFindGameObj_formPath( demo_tool_obj, "rev_btn" );
		rev_btn.GetComponent<ButtonAction>().AddActionFunction(()=>{ _demo_tool_rev = true; });

		int index = 0;
		bool rev = false;

		GameLib.GameAssetMgr asset_mgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
		Texture2D[] t = asset_mgr.LoadAll_league_ssp_texutre();

		string pk_key = "Demo_player_PK";
		asset_mgr.StartLoadAsset_LeaguePKSSPAll( this, pk_key );
		// The PK assets must finish loading before the PK dialog is created. The dialog is kept
		// inactive and waited on until init_flg is set.
		while ( asset_mgr.IsEndLoadAsset( pk_key ) == false ){
			yield return null;
		}
		GameObject obj_pk = (GameObject)Instantiate( Resources.Load("League/DialogPK2"));
		obj_pk.transform.localPosition = Vector3.zero;
		_pk_manager = obj_pk.GetComponent <PKManager>();
		_pk_manager.Init(this,true);
		obj_pk.SetActive(false);
		while( _pk_manager.init_flg == false ){ yield return null; }



		//キャラは定義
		Chara chara_1p = _player_ary[10];
		// Index 10 of each array is the fixed demo pair, and their demo resources are loaded once,
		// before the loop starts.
		Chara chara_2p = _enemy_ary[10];
		chara_1p.LoadStartDemoResource();
		chara_2p.LoadStartDemoResource();
		while(chara_1p.IsCmpLoadDemoResource() == false){ yield return null; }
		while(chara_2p.IsCmpLoadDemoResource() == false){ yield return null; }
		chara_1p.SetupDemoResource();
		chara_2p.SetupDemoResource();

		Chara[] target_1p_ary = _player_ary;
		Chara[] target_2p_ary = _enemy_ary;

		while(true){

			int add_index = 0;

			// A Space press is applied only here, so swapping sides takes effect on the next demo.
			if(_demo_tool_player_rev){
				target_1p_ary = _enemy_ary;
				target_2p_ary = _player_ary;
			} else {
				target_1p_ary = _player_ary;
				target_2p_ary = _enemy_ary;
			}

			LeagueDemoPlayer demo = new LeagueDemoPlayer();

			List<LeagueDemoPlayer.DATA> data_list = _demo_data_mgr.GetAllDemoDataList();
			LeagueDemoPlayer.DATA demo_data = data_list[index];

			string printstr = string.Empty;
			string skill_ctrl_key = string.Empty;
			// Demo ids that start with "sp_" are split on '_'; the second part names the skill and
			// the third is parsed as an int. An id of that form without a numeric third part makes
			// int.Parse throw. The load is keyed by the full id, which is released after the demo
			// ends.
			if(demo_data.demo_id.IndexOf("sp_") == 0 ){				//StartIndex
				string[] name_parts = demo_data.demo_id.Split('_');
				skill_ctrl_key = demo_data.demo_id;
				asset_mgr.StartLoadAsset_LeagueSkillSSP(this, name_parts[1],int.Parse( name_parts[2]),skill_ctrl_key );
				while(asset_mgr.IsEndLoadAsset(skill_ctrl_key) == false){ yield return null; }
			}


			// Stamina is filled to maximum and then reduced by 100 before each play, so every demo
			// starts from the same stamina.
			chara_1p.AddStamina(chara_1p.GetStaminaMax());
			chara_2p.AddStamina(chara_2p.GetStaminaMax());

			List<SkillDataActive> chara_1p_skill = chara_1p.GetActiveTypeSkillList();		//とりあえず1pのみ
			GetBattleUIClass().SetDamage(0,100);		//とりあえず1pのみ
			GetBattleUIClass().SetDamage(1,100);		//とりあえず1pのみ


			demo.Startup(this, _debug_panel_obj);
			demo.Setup_debug( demo_data.demo_id, rev, "middle", 20, this.gameObject.layer );
			demo.SetCoreTexture(t);

			int num_1p = demo.GetCharaTextureNum_1P();
			int num_2p = demo.GetCharaTextureNum_2P();

			printstr += "No." + index + " " + demo_data.demo_id + "  (" + demo_data.name + ")\n";
			printstr += demo_data.main_id + "\n";
			printstr += demo_data.bg_id + "\n";
			printstr += demo_data.text_id + "\n";
			printstr += demo_data.effect1_id + "\n";
			printstr += demo_data.effect2_id + "\n";
			printstr += "PlayerNum " + num_1p + ":" + num_2p + "\n";
			printstr += demo_data.effect2_id + "\n";
			demo.SetDebugStr(printstr);

			if( num_1p > 0 ){
				Chara[] chara_1p_ary = new Chara[num_1p];
				// Demo characters are taken from index 10 downward. For example, num_1p of 3 uses
				// indices 10, 9 and 8, so a count above 11 would run past the start of the array.
				for(int i = 0; i < num_1p; i++ ){
					chara_1p_ary[i] = target_1p_ary[10-i];
				}
				demo.SetDemo_1P(chara_1p_ary);
			}
			if( num_2p > 0 ){
				Chara[] chara_2p_ary = new Chara[num_2p];
				for(int i = 0; i < num_2p; i++ ){
					chara_2p_ary[i] = target_2p_ary[10-i];
				}
				demo.SetDemo_2P(chara_2p_ary);
			}
			if(chara_1p_skill.Count > 0){
				demo.SetSkill(chara_1p,null,100);
			}
			chara_1p.AddStamina( -100 );
			chara_2p.AddStamina( -100 );
			demo.SetFateChara( new Chara[]{chara_1p,chara_2p} );
			demo.PlayDemo();
			demo.SetMainLoop(false);

			bool is_next = false;
			int val = 0;
			do{
				yield return null;
				int add_index_val = 1;
				// Holding Control makes left and right jump 10 demos instead of 1.
				if(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)){
					add_index_val = 10;
				}
				// Up or Down flips rev and replays the same demo, because add_index stays 0.
				if(Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.UpArrow) ||  _demo_tool_rev ){ rev = !rev; is_next = true;	}
				if(Input.GetKeyUp(KeyCode.RightArrow)|| _demo_tool_right ){ add_index = add_index_val; is_next = true;	}
				if(Input.GetKeyUp(KeyCode.LeftArrow) || _demo_tool_left ){ add_index = -add_index_val; is_next = true;	}
				if(Input.GetKeyUp(KeyCode.Space)){ _demo_tool_player_rev = !_demo_tool_player_rev; }
				if(Input.GetKeyUp(KeyCode.Z)){
					_demo_tool_disp_mode++;
					if(_demo_tool_disp_mode > 1){ _demo_tool_disp_mode = 0; }
				}
				// The loop also ends when the demo finishes, and then the same index plays again.
				if(demo.IsEnd()){ is_next = true; }
				val++;
				_demo_tool_left = false;
				_demo_tool_right = false;
				_demo_tool_rev = false;
			} while(is_next == false);

			index += add_index;
			// Wrapping is not modular. For example, with 25 demos, index 20 plus 10 goes to 0, and
			// -1 goes to 24.
			if( index >= data_list.Count ){ index = 0; }
			if( index < 0 ){ index = data_list.Count-1; }
			demo.Clear();

			HideCharaComment();
			AudioManager.GetInstance().StopSoundSeGroup(null);
			// Only an "sp_" demo set a key, so only that asset is released.
			if(string.IsNullOrEmpty(skill_ctrl_key ) == false){
				asset_mgr.ReleaseAsset(skill_ctrl_key);
			}
		}
	}

#endregion

	private IEnumerator Update_GameProc_test(){

		CmdPanelMgr panel_mgr = new CmdPanelMgr();
		panel_mgr.Startup(this);
		yield return null;
	}



#region "文字列操作"
	private string get_chara_str(Chara chara){
		string str = string.Empty;
		if( chara.IsEnemy() ){
			str += "EMY:";
		} else {
			str += "PLY:";
		}
		str += chara.GetLgManId() + ":" + chara.GetName();

		// SVAL shows -1 when the character has no active skills; otherwise it shows the first
		// skill's value.
		int skil_val = -1;
		List<SkillDataActive> skill_list = chara.GetActiveTypeSkillList();
		if( skill_list.Count > 0 ){
			skil_val = skill_list[0].GetSkillVal();
		}

		// Stats are added only in display mode 1, which the Z key toggles.
		if(_demo_tool_disp_mode == 1 ){
			str += string.Format("  ST:{0} DR:{1} PS:{2} DF:{3} SVAL:{4}", chara.GetShoot(), chara.GetDribble(), chara.GetPass(),chara.GetTec(),skil_val);
		}

		return str;
	}


	public void onDemoFrameCallback_debug( int frame, int world_frame, LeagueDemoPlayer demo_player ){

		GameObject demo_info_obj = GameObject.Find("demo_info");
		// Does nothing when no "demo_info" object exists in the scene.
		if( demo_info_obj == null ){ return; }

		string str = string.Empty;
		str += string.Format("frame:{0}:{1}\r\n",frame,world_frame );
		str += string.Format("PlyRev:{0} DemoRev:{1}\r\n", _demo_tool_player_rev, _demo_tool_rev );

		Chara[] ary = demo_player.Get1P_Ary();
		for(int i = 0; i < ary.Length; i++ ){
			Chara chara = ary[i];
			str += "1P["+i+"]:" + get_chara_str( chara ) + "\r\n"; 
		}
		ary = demo_player.Get2P_Ary();
		for(int i = 0; i < ary.Length; i++ ){
			Chara chara = ary[i];
			str += "2P["+i+"]:" + get_chara_str( chara ) + "\r\n"; 
		}

		PanelMono panel_mono = demo_info_obj.GetComponent<PanelMono>();
		panel_mono.SetText(str);
	}

#endregion




#region "取得"
	/// <summary>
	/// 戦闘前データを取得
	/// </summary>
	/// <returns></returns>
	public TeamBtlDataI GetTeamBtlDataI(){
		return _team_btl_data_i;
	}
	/// <summary>
	/// 戦闘後データを取得
	/// </summary>
	public TeamBtlDataW GetTeamBtlDataW(){
		return _team_btl_data_w;
	}
#endregion

#region　"値変更処理"
	///<summary>ターンの値を設定</summary>
	public void SetTurnCnt(int val){
		// Each turn change goes to _value_checker under "_turn_cnt", the same key that
		// UpdateValueCheck passes to UpdateCheck.
		_turn_cnt = val;
		_value_checker.SetValue("_turn_cnt",_turn_cnt);
	}
	public void AddTurnCnt(int val){
		_turn_cnt += val;
		_value_checker.SetValue("_turn_cnt",_turn_cnt);
	}

	public int GetTurnCnt() { return _turn_cnt; }
	/// <summary>
	/// Turn count divided by 14; for example, turn 7 gives 0.5.
	/// </summary>
	public float GetTurnCntNormalize(){ return _turn_cnt/ 14.0f; }

	public void UpdateActionComboResetCheck(Chara ball_chara = null){
		// The action point and combo methods below only forward to _action_point_obj.
		_action_point_obj.UpdateActionComboResetCheck(ball_chara);
	}
	public void AddActionComboCntCheck(Chara ball_chara, int val){
		_action_point_obj.AddActionComboCntCheck(ball_chara,val);
	}

	public void SetActionComboCnt(int val){
		_action_point_obj.SetActionComboCnt(val);
	}

	public void SetActionComboTeamId_force(int team_id){
		_action_point_obj.SetActionComboTeamId_force(team_id);
	}

	public void ResetActionComboCnt(bool is_force = false){
		_action_point_obj.ResetActionComboCnt(is_force);
	}
	
	public void AddActionPoint(int val, bool is_combo_calc = true){
		_action_point_obj.AddActionPoint(val,is_combo_calc);
	}
	
	private void SetActionPoint(int val,bool is_update_ui){
		_action_point_obj.SetActionPoint(val,is_update_ui);
	}
	

#endregion


	private int GetCalcCheatResult(out string last_error){
		last_error = string.Empty;
		// Returns at the first error found. Codes are 1 for the value checker, 2 for a player and
		// 3 for an enemy, and 0 when none is found. Only the first message is kept.
		if( _value_checker.IsValueError() ){ last_error += _value_checker.GetErrorMsg(); return 1; }
		for( int i = 0; i < _all_player_ary.Length; i++){
			string error_msg;
			if(_all_player_ary[i].GetValueError(out error_msg) ){ last_error += error_msg; return 2; }
		}
		for( int i = 0; i < _all_enemy_ary.Length; i++){
			string error_msg;
			if(_all_enemy_ary[i].GetValueError(out error_msg) ){ last_error += error_msg; return 3; }
		}
		return 0;
	}

	public void UpdateValueCheck(){
		_value_checker.UpdateCheck("_score_1p", _score_1p);
		_value_checker.UpdateCheck("_score_2p", _score_2p);
		_value_checker.UpdateCheck("_turn_cnt", _turn_cnt);
		_action_point_obj.UpdateValueCheck();
	}
	public void UpdateCheatResult(){
		// Once a nonzero result is stored it is never recalculated, so the first error found stays
		// in place.
		if( _cheat_result != 0 ){ return; }
		_cheat_result = GetCalcCheatResult( out _cheat_result_msg );
	}
	public int GetScore1P() { return _score_1p; }
	public int GetScore2P() { return _score_2p; }
	/// <summary>
	/// Score setters record into _value_checker under the same keys that UpdateValueCheck passes to
	/// UpdateCheck.
	/// </summary>
	public void SetScore1P( int val ) { _score_1p = val; _value_checker.SetValue("_score_1p",val); }
	public void SetScore2P( int val ) { _score_2p = val; _value_checker.SetValue("_score_2p",val); }


	/// <summary>
	/// Sorts ascending by sort_vals and moves each values entry along with its key. It uses a
	/// strict greater-than, so entries with equal keys are never swapped with each other.
	/// </summary>
	private static void SortList<T2>(ref List<float> sort_vals, ref List<T2> values){
		for( int i = 0; i < sort_vals.Count; i++ ){
			for( int j = i; j < sort_vals.Count; j++ ){
				if( sort_vals[i] > sort_vals[j] ){
					T2    tmp_val   = values[i];
					float tmp_float = sort_vals[i];
					sort_vals[i] = sort_vals[j];
					values[i]    = values[j];

					sort_vals[j] = tmp_float;
					values[j]    = tmp_val;
				}
			}
		}		//仮の早い実装
	}

	public Chara[] GetCreatePassCutCharaAry(Chara pass_start_chara, Chara pass_end_chara, bool is_all_chara, params Chara[] not_chara_list ){

		List<float> sort_vals = new List<float>();
		List<Chara> sort_charas = new List<Chara>();

		Chara[] chara_list;
		if( is_all_chara == true ){
			chara_list = _chara_list.ToArray();
		} else {
			// Unless all characters are requested, the candidates come from the list
			// GetTargetTeamAry returns for the passer.
			chara_list = GetTargetTeamAry(pass_start_chara);
		}

		for(int i = 0; i < chara_list.Length; i++ ){
			Chara chara = chara_list[i];
			// Characters that cannot act, keepers, the receiver and anyone in not_chara_list are
			// all left out.
			if(chara.IsAction() == false){ continue; }		//行動可能なキャラ
			if(chara.IsKeeper()){	continue;	}				//キーパーは入れない
			if(pass_end_chara == chara){ continue; }			//パス先のキャラ除外

			// is_ignore starts true and becomes false when the character is found in
			// not_chara_list, and such characters are skipped.
			bool is_ignore = true;
			for(int j = 0; j < not_chara_list.Length; j++ ){
				if(not_chara_list[j] == chara ){
					is_ignore = false;
					break;
				}
			}
			if(is_ignore == false ){ continue; }				//除外リストに存在すれば除外

			bool is_hit = LeagueUtil.IsHitPassCutCheck(chara, pass_start_chara._pos,pass_end_chara._pos );
			if( is_hit == true ){
				// Candidates on the pass line are keyed by their squared distance from the passer.
				float num = Common.GetCalcPointLengthSqr(pass_start_chara._pos,chara._pos);

				sort_charas.Add( chara );
				sort_vals.Add( num );
			}
		}

		// After sorting, the first element of the returned array is the candidate nearest the
		// passer, and an empty array means no one can cut the pass.
		SortList<Chara>(ref sort_vals, ref sort_charas);

		return sort_charas.ToArray();
	}


}
}
