/*
 * Runs the first league result window: fills the fan, gold and experience panels and the match
 * header, waits for the loading panel to close, plays the middle animation and counts up the sales
 * total. A full-screen TouchScreen button skips each stage and is then disarmed. Afterwards the
 * window either runs a tap-driven tutorial dialogue or arms btn_next, and both paths lead to
 * SubWnd2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace League2Result {
	public class SubWnd1 : SubWnd {
		public override void StartWnd() {
			// The coroutine runs on _root because tmp_startup is what activates this window's
			// GameObject, and later sub-coroutines also run on _root.
			_root.StartCoroutine( tmp_startup() );
		}

		private IEnumerator tmp_startup() {
			gameObject.SetActive( true );

			League2ResultDataI league_result_data = _root.GetLeagueResultData();
			League2UserInfoData my_user_data = _root.GetMyUserData();
			League2UserInfoData target_user_data = _root.GetTargetUserData();

			int[] fan_ary = league_result_data.GetRewardFanAry();
			int[] gold_ary = league_result_data.GetRewardGoldAry();

			// キャラクターの人数分経験値のボーナスを与える
			int[] temp_chara_exp_ary = league_result_data.GetRewardCharaExpAry();
			// Each base experience reward is multiplied by (my_chara_num + 1). With a base of 50
			// and 2 characters the result is 150, and with no character info the multiplier is 1.
			int[] chara_exp_ary = new int[temp_chara_exp_ary.Length];

			League2ResultCharaInfoData chara_info_data = _root.GetLeagueResultCahraInfoData();
			int my_chara_num = ( chara_info_data == null ? 0 : chara_info_data.GetMyCharaNum() );
			{
				for( int i = 0; i < temp_chara_exp_ary.Length; i++ ) {
					chara_exp_ary[i] = temp_chara_exp_ary[i] * ( my_chara_num + 1 );
				}
			}


			int fan_total = Common.GetCalcSum( fan_ary );
			int gold_total = Common.GetCalcSum( gold_ary );
			int chara_exp_total = Common.GetCalcSum( chara_exp_ary );

			GameObject middle_obj = Common.GetFindGameObj_formPath( gameObject, "Scene/middle" );

			GameObject fan_obj = null;
			GameObject gold_obj = null;
			GameObject exp_obj = null;
			GameObject total_obj = null;

			// Each child of middle fills the first still-empty slot, tried in the order fan, sale,
			// exp, total, whose path it contains. continue moves on to the next child once a slot
			// is filled, and a failed lookup falls through to the next slot on the same child.
			for( int i = 0; i < middle_obj.transform.childCount; i++ ) {
				GameObject middle_anim_obj = middle_obj.transform.GetChild( i ).gameObject;

				if( fan_obj == null ) {
					fan_obj = Common.GetFindGameObj_formPath( middle_anim_obj, "fan" );

					if( fan_obj != null ) {
						continue;
					}
				}

				if( gold_obj == null ) {
					gold_obj = Common.GetFindGameObj_formPath( middle_anim_obj, "sale" );

					if( gold_obj != null ) {
						continue;
					}
				}

				if( exp_obj == null ) {
					exp_obj = Common.GetFindGameObj_formPath( middle_anim_obj, "exp" );

					if( exp_obj != null ) {
						continue;
					}
				}

				if( total_obj == null ) {
					total_obj = Common.GetFindGameObj_formPath( middle_anim_obj, "sales_amount/_dytext_gold_amount" );

					if( total_obj != null ) {
						continue;
					}
				}
			}

			{
				// Indexes 0 to 2 require each reward array to hold at least three entries. The
				// panel's headline figure is the sum of all entries.
				Common.SetFindTextVal2( fan_obj, "animation_root/_dytext_amount", "+" + Common.GetValueCommaStr( fan_total ) );
				Common.SetFindTextVal2( fan_obj, "_amout_detail/animation_root1/_dytext_stadium_Lv", "+" + Common.GetValueCommaStr( fan_ary[ 0 ] ) );
				Common.SetFindTextVal2( fan_obj, "_amout_detail/animation_root2/_dytext_staff", "+" + Common.GetValueCommaStr( fan_ary[ 1 ] ) );
				Common.SetFindTextVal2( fan_obj, "_amout_detail/animation_root3/_dytext_staff", "+" + Common.GetValueCommaStr( fan_ary[ 2 ] ) );
			}

			{
				Common.SetFindTextVal2( gold_obj, "animation_root/_dytext_amount", "+" + Common.GetValueCommaStr( gold_total ) );
				Common.SetFindTextVal2( gold_obj, "_amout_detail/animation_root1/_dytext_company_Lv", "+" + Common.GetValueCommaStr( gold_ary[ 0 ] ) );
				Common.SetFindTextVal2( gold_obj, "_amout_detail/animation_root2/_dytext_staff", "+" + Common.GetValueCommaStr( gold_ary[ 1 ] ) );
				Common.SetFindTextVal2( gold_obj, "_amout_detail/animation_root3/_dytext_player_popularity", "+" + Common.GetValueCommaStr( gold_ary[ 2 ] ) );
			}

			{
				Common.SetFindTextVal2( exp_obj, "animation_root/_dytext_amount", "+" + Common.GetValueCommaStr( chara_exp_total ) );
				Common.SetFindTextVal2( exp_obj, "_amout_detail/animation_root1/_dytext_clubhouse_Lv", "+" + Common.GetValueCommaStr( chara_exp_ary[ 0 ] ) );
				Common.SetFindTextVal2( exp_obj, "_amout_detail/animation_root2/_dytext_staff", "+" + Common.GetValueCommaStr( chara_exp_ary[ 1 ] ) );
				Common.SetFindTextVal2( exp_obj, "_amout_detail/animation_root3/_dytext_staff", "+" + Common.GetValueCommaStr( chara_exp_ary[ 2 ] ) );
			}

			// 売上
			long[] user_gold_ary = league_result_data.GetUserGoldAry();

			// ヘッダー
			start_up_header( league_result_data, my_user_data, target_user_data );

			// 初勝利ボーナス
			if( league_result_data.IsDayFirstWin() ) {
				// Shown only on the day's first win. The label marks the bonus as doubled.
				GameObject init_win_bonus_obj = Common.GetFindGameObj_formPath( gameObject, "Scene/bottom/initial_bounus" );
				Common.SetFindTextVal2( init_win_bonus_obj, "motion_base/text_initial_win", "今日の初勝利ボーナス(×２)" );
				init_win_bonus_obj.SetActive( true );
			}

			// セミオート
			if( league_result_data.IsSemiauto() ) {
				Common.GetFindGameObj_formPath( fan_obj, "back_fan_result/_case_semiauto" ).SetActive( true );
				Common.GetFindGameObj_formPath( gold_obj, "back_sales_result/_case_semiauto" ).SetActive( true );
				Common.GetFindGameObj_formPath( exp_obj, "back_exp_result/_case_semiauto" ).SetActive( true );
			}

			// SDキャラ
			if( !_root.IsTutorial() ) {
				_root.StartUpSDCharaPos();
				Common.GetFindGameObj_formPath( _root.gameObject, "SDChara/SD" ).SetActive( true );

				if( league_result_data.IsWinResult() ) {
					Common.GetFindGameObj_formPath( _root.gameObject, "SDChara/animation_root" ).SetActive( true );
				}
				else {
					Common.GetFindGameObj_formPath( _root.gameObject, "SDChara/lose_hina(負けた時)" ).SetActive( true );
				}

				Common.GetFindGameObj_formPath( gameObject, "Scene/btn_next" ).gameObject.SetActive( false );
			}

			// 経営
			middle_obj.SetActive( false );

			while( GameLib.GameMgr.GetInstance().IsLoadingPanel() ) {
				yield return null;
			}

			middle_obj.SetActive( true );

			ButtonAction touch_act = Common.GetFindGameObj_formPath( gameObject, "Scene/TouchScreen" ).GetComponent<ButtonAction>();

			// 売上のアニメーションを行うオブジェクト
			AddAnimTextObj total_add_anim_obj = Common.Add_OR_GetComponent<AddAnimTextObj>( total_obj );
			// 60 frames with the sound on every third frame, starting from the shown value
			// user_gold_ary[0].
			total_add_anim_obj.Startup( user_gold_ary[ 0 ], user_gold_ary[ 1 ], 60, total_obj, "se_0066" );

			// 経営アニメーション
			Animator anim = middle_obj.GetComponent<Animator>();

			// 経営のアニメーション
			touch_act.gameObject.SetActive( true );
			// The first tap jumps the middle state on layer 0 to normalized time 1 (its end). It
			// resets the counter so it starts and ends at the final figure in one frame, then
			// swaps in a no-op handler and hides the touch screen so further taps do nothing.
			touch_act.SetActionFunction( delegate () {
				// アニメのスキップ
				anim.Play( "middle", 0, 1f );

				// 売上の値を変更
				total_add_anim_obj.Startup( user_gold_ary[ 1 ], user_gold_ary[ 1 ], 1, total_obj, "se_0066" );

				touch_act.SetActionFunction( delegate () {
					return;
				} );

				touch_act.gameObject.SetActive( false );
			} );

			// Waits until the layer 0 state reaches the end of its first pass, either by playing
			// or by the skip above.
			while( !( anim.GetCurrentAnimatorStateInfo( 0 ).normalizedTime >= 1f ) ) {
				yield return null;
			}

			// The count waits until the total text's parent is active, so it starts only once the
			// figure is on screen.
			while( !total_obj.transform.parent.gameObject.activeSelf ) {
				yield return null;
			}

			// 経営売上アニメーション
			total_add_anim_obj.StartAnim();

			// A tap during the count calls Startup with both ends at the final figure, which
			// writes that figure to the text, then disarms and hides the touch screen.
			touch_act.SetActionFunction( delegate () {
				// アニメのスキップ
				total_add_anim_obj.Startup( user_gold_ary[ 1 ], user_gold_ary[ 1 ], 1, total_obj, "se_0066" );

				touch_act.SetActionFunction( delegate () {
					return;
				} );

				touch_act.gameObject.SetActive( false );
			} );

			// IsFinish turns true only when the count coroutine reaches its end.
			while( !total_add_anim_obj.IsFinish() ) {
				yield return null;
			}

			// The touch screen is hidden and disarmed here as well, since it is still armed if no
			// tap came.
			touch_act.gameObject.SetActive( false );

			touch_act.SetActionFunction( delegate () {
				return;
			} );

			// The tutorial path blocks until its dialogue ends and arms btn_next there. The other
			// path arms btn_next to switch the SD character to the win pose and hide the lose pose
			// before moving to SubWnd2.
			if( _root.IsTutorial() ) {
				yield return _root.StartCoroutine( tmp_tutorial() );
			}
			else {
				ButtonAction btn_act = Common.GetFindGameObj_formPath( gameObject, "Scene/btn_next" ).GetComponent<ButtonAction>();
				btn_act.gameObject.SetActive( true );
				btn_act.SetActionFunction( delegate () {
					Common.GetFindGameObj_formPath( _root.gameObject, "SDChara/animation_root" ).SetActive( true );
					Common.GetFindGameObj_formPath( _root.gameObject, "SDChara/lose_hina(負けた時)" ).SetActive( false );

					_root.SetActiveSubWnd( _root.GetSubWnd<SubWnd2>() );
				} );
			}

			yield return null;
		}

		/// <summary>
		/// Fills the left panel with the player's name, team, level and captain icon, and the right
		/// panel with the opponent's. The centre shows the PK view when the result is a PK, marking
		/// winpoint 1 or 0. Otherwise it shows the normal view, marking winpoint 3 or 0, except in
		/// an exhibition, where the centre is left as it is. The goal counts go left and right, and
		/// the right one is left-packed.
		/// </summary>
		private void start_up_header( League2ResultDataI league_result_data, League2UserInfoData my_user_data, League2UserInfoData target_user_data ) {
			GameObject header_obj = Common.GetFindGameObj_formPath( gameObject, "Scene/header" );

			// 自分
			{
				League2UserInfoData user_data = my_user_data;

				Common.SetFindTextVal2( header_obj, "left/_dytext_owner_name", user_data.GetOwnerName() );
				Common.SetFindTextVal2( header_obj, "left/_dytext_team_name", user_data.GetOwnerTeamName() );
				Common.SetFindTextVal2( header_obj, "left/_dytext_ownerLv", user_data.GetOwnerLvStr() );

				ObjectIcon obj_icon = Common.GetFindGameObj_formPath( header_obj, "left/Icon" ).GetComponent<ObjectIcon>();
				obj_icon.SetIcon( ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_96, user_data.GetCaptainCharaId(), user_data.GetCaptainCharaPose(), user_data.GetCaptainCharaCostume(), ObjectIcon.FRAME.NOT_TOUCH );
			}

			// 対戦相手
			{
				League2UserInfoData user_data = target_user_data;

				Common.SetFindTextVal2( header_obj, "right/_dytext_owner_name", user_data.GetOwnerName() );
				Common.SetFindTextVal2( header_obj, "right/_dytext_team_name", user_data.GetOwnerTeamName() );
				Common.SetFindTextVal2( header_obj, "right/_dytext_ownerLv", user_data.GetOwnerLvStr() );

				ObjectIcon obj_icon = Common.GetFindGameObj_formPath( header_obj, "right/Icon" ).GetComponent<ObjectIcon>();
				obj_icon.SetIcon( ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_96, user_data.GetCaptainCharaId(), user_data.GetCaptainCharaPose(), user_data.GetCaptainCharaCostume(), ObjectIcon.FRAME.NOT_TOUCH );
			}

			// 得点
			int[] score_ary = league_result_data.GetScoreValAry();
			int[] pk_score_ary = league_result_data.GetPKScoreValAry();

			// pk
			if( league_result_data.IsExhibition() ) {
				if( league_result_data.IsPKResult() ) {
					Common.GetFindGameObj_formPath( header_obj, "center/_if_NOT_PK" ).SetActive( false );

					GameObject center_pk_obj = Common.GetFindGameObj_formPath( header_obj, "center/_if_PK" );
					center_pk_obj.SetActive( true );

					// Index 0 is this side's PK score and index 1 the opponent's, matching the
					// left and right header panels.
					Common.SetFindTextVal2( center_pk_obj, "PK/_dytext_pk_our", pk_score_ary[ 0 ].ToString() );
					Common.SetFindTextVal2( center_pk_obj, "PK/_dytext_pk_enemy", pk_score_ary[ 1 ].ToString() );

					if( league_result_data.IsWinResult() ) {
						Common.GetFindGameObj_formPath( header_obj, "center/_if_PK/winpoint/1" ).SetActive( true );
					}
					else {
						Common.GetFindGameObj_formPath( header_obj, "center/_if_PK/winpoint/0" ).SetActive( true );
					}
				}
			}
			else {
				// pk
				if( league_result_data.IsPKResult() ) {
					Common.GetFindGameObj_formPath( header_obj, "center/_if_NOT_PK" ).SetActive( false );

					GameObject center_pk_obj = Common.GetFindGameObj_formPath( header_obj, "center/_if_PK" );
					center_pk_obj.SetActive( true );

					Common.SetFindTextVal2( center_pk_obj, "PK/_dytext_pk_our", pk_score_ary[ 0 ].ToString() );
					Common.SetFindTextVal2( center_pk_obj, "PK/_dytext_pk_enemy", pk_score_ary[ 1 ].ToString() );

					if( league_result_data.IsWinResult() ) {
						Common.GetFindGameObj_formPath( header_obj, "center/_if_PK/winpoint/1" ).SetActive( true );
					}
					else {
						Common.GetFindGameObj_formPath( header_obj, "center/_if_PK/winpoint/0" ).SetActive( true );
					}
				}
				else {
					Common.GetFindGameObj_formPath( header_obj, "center/_if_PK" ).SetActive( false );
					Common.GetFindGameObj_formPath( header_obj, "center/_if_NOT_PK" ).SetActive( true );

					if( league_result_data.IsWinResult() ) {
						Common.GetFindGameObj_formPath( header_obj, "center/_if_NOT_PK/winpoint/3" ).SetActive( true );
					}
					else {
						Common.GetFindGameObj_formPath( header_obj, "center/_if_NOT_PK/winpoint/0" ).SetActive( true );
					}
				}
			}

			// 点数
			{
				GameObject obj = Common.GetFindGameObj_formPath( header_obj, "left/_goals_num" );
				NumericObj num_obj = Common.Add_OR_GetComponent<NumericObj>( obj );
				num_obj.SetNum( score_ary[ 0 ] );
			}
			{
				GameObject obj = Common.GetFindGameObj_formPath( header_obj, "right/_goals_num" );
				NumericObj num_obj = Common.Add_OR_GetComponent<NumericObj>( obj );
				num_obj.SetLeftPacking( true );
				num_obj.SetNum( score_ary[ 1 ] );
			}
		}

		/// <summary>
		/// Shows a sequence of speech-bubble lines, each waiting for a tap on the mask. While the
		/// three focus tutorials run, the SD objects sit on the TutorialSprite layer. Their focus x
		/// positions step from left to centre to right with the fan, sales and experience lines.
		/// After DestroySceneTutorial the layers return to Default.
		/// </summary>
		private IEnumerator tmp_tutorial() {
			GameObject root_sd_parent_obj = Common.GetFindGameObj_formPath( _root.gameObject, "SDChara" );
			GameObject root_sd_mask_obj = Common.GetFindGameObj_formPath( _root.gameObject, "SDChara/Mask" );
			GameObject root_sd_tsugumi_obj = Common.GetFindGameObj_formPath( _root.gameObject, "SDChara/SD" );
			GameObject root_sd_fukidashi_obj = Common.GetFindGameObj_formPath( _root.gameObject, "SDChara/fukidashi_tutorial" );

			_root.SetActiveFooterMenu( false );

			root_sd_mask_obj.SetActive( true );
			root_sd_tsugumi_obj.SetActive( true );
			root_sd_fukidashi_obj.SetActive( true );
			TextUnit sd_tsugumi_text_unit = Common.GetFindGameObj( root_sd_fukidashi_obj, "text_tsugumi1" ).GetComponent<TextUnit>();

			sd_tsugumi_text_unit.SetText( "試合が終わったので、\n今回の結果を確認しましょう" );
			yield return _root.StartCoroutine( tmp_wait_click( root_sd_mask_obj ) );

			sd_tsugumi_text_unit.SetText( "試合では「ファン数」「ゴールド」「経験値」が\n獲得できます" );
			yield return _root.StartCoroutine( tmp_wait_click( root_sd_mask_obj ) );

			sd_tsugumi_text_unit.SetText( "ファン数は投票券に変換することで、\n人気投票ランキングで投票することができます！" );
			_root.StartSceneTutorial( "[\r\n{\"scene\":\"league2_result\",\"dispType\":1,\"waitFrame\":10,\"focusPos\":\"-3.55,0.26\",\"sizeWH\":\"3.4,2.4\",\"isCircle\":0,\"isScreenTap\":0,\"isShowArrow\":0,\"isNaviShow\":0,\"naviPos\":\"\",\"isNaviRight\":1,\"naviMsg\":\"\"}\r\n]" );

			Common.SetLayer( root_sd_tsugumi_obj, "TutorialSprite", null );
			Common.SetLayer( root_sd_fukidashi_obj, "TutorialSprite", null );
			yield return _root.StartCoroutine( tmp_wait_click( root_sd_mask_obj ) );

			sd_tsugumi_text_unit.SetText( "売上高は獲得したお金で、\n主に経営やショップで使います" );
			_root.StartSceneTutorial( "[\r\n{\"scene\":\"league2_result\",\"dispType\":1,\"waitFrame\":10,\"focusPos\":\"0,0.26\",\"sizeWH\":\"3.4,2.4\",\"isCircle\":0,\"isScreenTap\":0,\"isShowArrow\":0,\"isNaviShow\":0,\"naviPos\":\"\",\"isNaviRight\":1,\"naviMsg\":\"\"}\r\n]" );
			yield return _root.StartCoroutine( tmp_wait_click( root_sd_mask_obj ) );

			sd_tsugumi_text_unit.SetText( "経験値は選手のレベルアップに\n必要なポイントです" );
			_root.StartSceneTutorial( "[\r\n{\"scene\":\"league2_result\",\"dispType\":1,\"waitFrame\":10,\"focusPos\":\"3.53,0.26\",\"sizeWH\":\"3.4,2.4\",\"isCircle\":0,\"isScreenTap\":0,\"isShowArrow\":0,\"isNaviShow\":0,\"naviPos\":\"\",\"isNaviRight\":1,\"naviMsg\":\"\"}\r\n]" );
			yield return _root.StartCoroutine( tmp_wait_click( root_sd_mask_obj ) );

			_root.DestroySceneTutorial();

			Common.SetLayer( root_sd_tsugumi_obj, "Default", null );
			Common.SetLayer( root_sd_fukidashi_obj, "Default", null );

			sd_tsugumi_text_unit.SetText( "これらは経営を利用することで、\nより多く獲得することができます" );
			yield return _root.StartCoroutine( tmp_wait_click( root_sd_mask_obj ) );

			sd_tsugumi_text_unit.SetText( "詳細な説明は、\nまた経営を利用した時にお話しますね♪" );
			yield return _root.StartCoroutine( tmp_wait_click( root_sd_mask_obj ) );

			sd_tsugumi_text_unit.SetText( "次はMVPなのですが、MVPは試合で最も活躍\nした選手が試合の勝敗に関係なく選ばれます" );
			yield return _root.StartCoroutine( tmp_wait_click( root_sd_mask_obj ) );

			// The SD character and mask are hidden before the last focus, which circles a point
			// below centre with an arrow.
			root_sd_parent_obj.SetActive( false );
			root_sd_mask_obj.SetActive( false );

			_root.StartSceneTutorial( "[\r\n{\"scene\":\"league2_result\",\"dispType\":1,\"waitFrame\":0,\"focusPos\":\"0,-2.13\",\"sizeWH\":\"3,1\",\"isCircle\":1,\"isScreenTap\":0,\"isShowArrow\":1,\"isNaviShow\":0,\"isDark\":1,\"naviId\":0,\"arrowType\":1}\r\n]" );

			ButtonAction btn_act = Common.GetFindGameObj_formPath( gameObject, "Scene/btn_next" ).GetComponent<ButtonAction>();
			// Only this handler ends the tutorial overlay and moves on to SubWnd2.
			btn_act.SetActionFunction( delegate () {
				_root.DestroySceneTutorial();
				_root.SetActiveSubWnd( _root.GetSubWnd<SubWnd2>() );
			} );

			yield return null;
		}

		/// <summary>
		/// Replaces the mask button's handler with one that clears a flag local to this call, so
		/// each wait ends on the next tap and earlier handlers no longer fire.
		/// </summary>
		private IEnumerator tmp_wait_click( GameObject mask ) {
			ButtonAction btn_act = mask.GetComponent<ButtonAction>();

			bool is_wait = true;
			btn_act.SetActionFunction( delegate () {
				is_wait = false;
			} );

			while( is_wait ) {
				yield return null;
			}
		}
	}
}
