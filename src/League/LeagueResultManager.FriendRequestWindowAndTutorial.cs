/*
 * Fills the league result scene's friend request area and rental point reward panel one phase at a
 * time, and opens or closes a tutorial overlay. On each call, SetFriendRequestWindow reads the
 * result data and the friend data from StdLeagueResult, then branches on _scene_state2. Phase 1
 * shows the friend's card, phase 2 sets up the rental point gauge and reward icons, phase 3 shows
 * the reward just earned, and phase 4 wires the apply button. The phases do not animate anything
 * themselves. They leave flags, the gauge step and the rental point target in shared fields.
 * SetGauge and the tutorial methods stand alone.
 */
using UnityEngine;

namespace League
{
	public partial class LeagueResultManager : CommonManager
	{
		// オープニングランチャーで指定されたチュートリアルについて
		public enum OPENING_TUTORIAL_PROGRESS : int {
			/// <summary>
			/// Values count up from NONE = 0 in declaration order, so GAME_END_SET_8 is 8,
			/// CHARA_CONFIRM_1_1 is 9 and REWARD_CONFIRM_3 is 18; inserting a member shifts every
			/// later value.
			/// </summary>
			NONE = 0,
			GAME_END_SET_1,			// ・シーンスタート
			GAME_END_SET_2,			// ・ゲームはここまで（左のダイアログ参照）上部スコアボード
			GAME_END_SET_3,			// ・一日の出場回数は決めれたので続きは今日の17:00+参加報酬（右のダイアログ参照）
			GAME_END_SET_4,			// ・作戦成功で報酬UP　もう一度あける
			GAME_END_SET_5,			// ・選手成績　もう一度あける
			GAME_END_SET_6,			// ・強化項目　もう一度あける
			GAME_END_SET_7,			// ・リーグ戦戦績も更新（右ダイアログは参加報酬と作戦成功報酬）
			GAME_END_SET_8,			// ・最後火から歌　中央にスターマウンテン
			CHARA_CONFIRM_1_1,		// ・キャラが入手できました　吹き出し　
			CHARA_CONFIRM_2_1,
			CHARA_CONFIRM_2_2,
			CHARA_CONFIRM_3_1, 		// ・キャラ詳細を見ましょう　吹き出し　もう一度あける
			CHARA_CONFIRM_3_2,		// ・フリックして回転　シュート技拡大
			CHARA_CONFIRM_3_3,		// ・詳しく見る一覧出る
			CHARA_CONFIRM_3_4,
			REWARD_CONFIRM_1,		// ・報酬ゲット　強化素材やフレンドなど 
			REWARD_CONFIRM_2,		// ・一覧から選ぶ
			REWARD_CONFIRM_3		// ・一週間開けれなくなりました　中央でリーグ戦戦略へ
		};
		/// <summary>
		/// Finds gage_main under _chara_detail, pushes the current value and range into its bar
		/// renderer as a horizontal bar, then redraws it; a_min defaults to 0. If the object has no
		/// BarSpriteRenderer, nothing is changed.
		/// </summary>
		public void SetGauge( int a_now, int a_max, int a_min = 0 ){
			Common.Log("LeagueResultManager SetGauge() ---------------------------------------------");

			GameObject _gauge_obj = Common.GetFindGameObj(_chara_detail, "gage_main"); 
			SpriteUtil.BarSpriteRenderer gauge_bar =  _gauge_obj.GetComponent<SpriteUtil.BarSpriteRenderer>();
			if(gauge_bar != null)
			{
				gauge_bar.Val       = a_now;
				gauge_bar.MaxVal    = a_max;
				gauge_bar.MinVal   	= a_min;
				gauge_bar.Dir       = SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL;
				gauge_bar.UpdateSprite();
			}
		}

		// フレンド申請画面のセット
		private void SetFriendRequestWindow(){

			// -------------------------------------------------------------
			Common.Log("SetFriendRequestWindow() ------------------------------------------------------");
			LeagueResultData result_data = StdLeagueResult.GetLeagueResultData();
			LeagueResultFriendData result_friend_data = StdLeagueResult.GetLeagueResultFriendData();
			GameObject _activeObj = null;

			string f_name = result_friend_data._friend_user_name;
			int f_lv = result_friend_data._friend_user_lv;
			string f_league = result_friend_data._friend_user_league_name;
			string f_logintime = result_friend_data._friend_update_time;
			int f_chara_id = result_friend_data._friend_captain_chara_id;
			int f_pose = result_friend_data._friend_captain_pose;
			int f_costume = result_friend_data._friend_captain_costume;
			int f_cou = result_friend_data._friend_num;
			int f_max = result_friend_data._friend_max_num;

			int friend_request_num   = result_friend_data._friend_request_num;		// 自分が申請した数
			int friend_max_request_num = result_friend_data._friend_apply_max_num;	// 最大申請できる数
			int friend_apply_num = result_friend_data._friend_apply_num;			// 相手に届いた申請数
			int friend_apply_max_num = result_friend_data._friend_apply_max_num;	// 相手に届いて良い申請数

			// Only the value 1 selects the application case; 0 or any other value is treated as no
			// application.
			_friend_application_flg = (result_friend_data._friend_application_flg == 1) ? true : false;

			// Both panels are hidden at the start of every call, whatever the phase, so each call
			// starts with them off.
			Common.GetFindGameObj(_friend_request_set, "rental_reward(レンタルポイントで報酬ゲット)").SetActive(false);
			Common.GetFindGameObj(_friend_request_set, "scout_end(ページ移動はせず、申請ボタンだけ非表示にする)").SetActive(false);

			switch(_scene_state2){
			case StdLeagueResult.SCENE_STATE2.FRIEND_REQUEST_PHASE1:
				_activeObj = null;
				
				if(_friend_application_flg){
					_activeObj = Common.GetFindGameObj(_friend_request_set, "_case_not_friend_rentaled(フレンド申請あり)");

					// Both sub-cases start hidden. Phase 1 only ever turns on the full case; the
					// apply button case is shown only in phase 4.
					GameObject _can = Common.GetFindGameObj(_activeObj, "_case_applicate(仲間枠に余裕のある時)");
					GameObject _cannnot = Common.GetFindGameObj(_activeObj, "_case_cannot_applicate(仲間枠いっぱい時)");
					_can.SetActive(false);
                    _cannnot.SetActive(false);
					
					// True once the friend count has reached the maximum, for example 50 of 50; a
					// count above the maximum counts as full too.
					if(f_max <= f_cou){
                    	_cannnot.SetActive(true);
					}
				}else{
					_activeObj = Common.GetFindGameObj(_friend_request_set, "_case_friend_rentaled(フレンド申請なし)");
				}
				
				// The chosen case is activated here, and the card fields below are filled under it
				// whichever case was picked.
				_activeObj.SetActive(true);
				GameObject _friend = Common.GetFindGameObj(_activeObj, "friend_owner"); 
				// アイコン
				GameObject _friend_icon = Common.GetFindGameObj( _friend, "Icon" );
				ObjectIcon icon = _friend_icon.GetComponent<ObjectIcon>();
				// The captain character is drawn with its pose and costume as a size 96 icon with
				// the NOT_TOUCH frame.
				icon.SetIcon(ObjectIcon.TYPE.CHARA, ObjectIcon.SIZE.SIZE_96, f_chara_id, f_pose, f_costume, ObjectIcon.FRAME.NOT_TOUCH);
				// -------------------------------------------------------------
				Common.SetFindTextVal(_friend, "_dytext_friend_name", f_name);
				Common.SetFindTextVal(_friend, "_dytext_friend_ranking", f_league);
				Common.SetFindTextVal(_friend, "_dytext_friend_last_logintime", f_logintime);
				Common.SetFindTextVal(_friend, "_dytext_friend_lv", f_lv.ToString());
				// The count and maximum fields are written only in the application case.
				if(_friend_application_flg){
					Common.SetFindTextVal(_friend, "_dytext_friend_count", f_cou.ToString());
					Common.SetFindTextVal(_friend, "_dytext_friend_max", f_max.ToString());
				}
				break;
			case StdLeagueResult.SCENE_STATE2.FRIEND_REQUEST_PHASE2:
				_friend_rental_point_set.SetActive(true);

				_activeObj = null;
				// The first branch runs when there is no log (id -1) or the log has no entries;
				// otherwise the log must hold before_rental_point, after_rental_point and
				// max_rental_point.
				if( ( result_data._rental_point_log_id == -1 ) || ( (result_data._rental_point_log_id != -1)&&(result_data._rental_point_log_data.Count == 0) ) ) {
					// An empty log is marked as no log, which matches the id >= 0 test phase 4
					// makes before reading get_reward_id.
					result_data._rental_point_log_id = -1;
					// With nothing to animate, the tap-to-skip button is hidden and the
					// reward-received case is shown directly.
					_friend_request_touch_screen_button.gameObject.SetActive(false);

					Common.GetFindGameObj(_friend_rental_point_set, "_case_itemNotGotten").SetActive(false);
					_activeObj = Common.GetFindGameObj(_friend_rental_point_set, "_case_itemGotten");
					_activeObj.SetActive(true);

					// ５つの報酬
					ObjectIcon next_icon = Common.GetFindGameObj(Common.GetFindGameObj(_friend_rental_point_set, "next_item"), "Icon").GetComponent<ObjectIcon>();
					// Only the first entry of the next reward list is shown; an empty list hides
					// both the icon and its caption.
					if( result_data._rental_reward_next.Count >= 1 ){
						LeagueResultSetReward.SetIcon(next_icon, ObjectIcon.FRAME.NOT_TOUCH, result_data._rental_reward_next[0]);
					}else{
						next_icon.gameObject.SetActive(false);
						Common.GetFindGameObj(Common.GetFindGameObj(_friend_rental_point_set, "next_item"), "text_this_reward").SetActive(false);
					}
				}else{
					_friend_request_touch_screen_button.gameObject.SetActive(true);
					// Tapping the screen only raises _chk_rental_point_gauge_skip_flg; the gauge
					// is not changed here.
					_friend_request_touch_screen_button.SetActionFunction( () =>
		                {
							_chk_rental_point_gauge_skip_flg = true;
						}
		            );

					Common.GetFindGameObj(_friend_rental_point_set, "_case_itemGotten").SetActive(false);
					_activeObj = Common.GetFindGameObj(_friend_rental_point_set, "_case_itemNotGotten");
					_activeObj.SetActive(true);

					Common.SetFindTextVal(_activeObj, "_dytext_rentalP_before", result_data._rental_point_log_data["before_rental_point"].ToString());
					Common.SetFindTextVal(_activeObj, "_dytext_rentalP_after", result_data._rental_point_log_data["before_rental_point"].ToString());
					Common.SetFindTextVal(_activeObj, "_dytext_rentalP_Max", result_data._rental_point_log_data["max_rental_point"].ToString());

					// ５つの報酬
					ObjectIcon now_icon = Common.GetFindGameObj(_activeObj, "Icon").GetComponent<ObjectIcon>();
					if( result_data._rental_reward_now.Count >= 1 ){
						LeagueResultSetReward.SetIcon(now_icon, ObjectIcon.FRAME.NOT_TOUCH, result_data._rental_reward_now[0]);
					}else{
						now_icon.gameObject.SetActive(false);
						Common.GetFindGameObj(_activeObj, "text_next_reward").SetActive(false);
					}
					ObjectIcon next_icon = Common.GetFindGameObj(Common.GetFindGameObj(_friend_rental_point_set, "next_item"), "Icon").GetComponent<ObjectIcon>();
					if( result_data._rental_reward_next.Count >= 1 ){
						LeagueResultSetReward.SetIcon(next_icon, ObjectIcon.FRAME.NOT_TOUCH, result_data._rental_reward_next[0]);
					}else{
						next_icon.gameObject.SetActive(false);
						Common.GetFindGameObj(Common.GetFindGameObj(_friend_rental_point_set, "next_item"), "text_this_reward").SetActive(false);
					}

					GameObject _gauge_obj = Common.GetFindGameObj(_activeObj, "gage_rentalp"); 
					SpriteUtil.BarSpriteRenderer gauge_bar =  _gauge_obj.GetComponent<SpriteUtil.BarSpriteRenderer>();
					// The bar starts at the before value out of the maximum, and _now_rental_point
					// keeps the after value as the target to climb to.
					gauge_bar.MaxVal = (int)result_data._rental_point_log_data["max_rental_point"];
					_now_rental_point = (int)result_data._rental_point_log_data["after_rental_point"];
					gauge_bar.Val = (int)result_data._rental_point_log_data["before_rental_point"];
					gauge_bar.UpdateSprite();

					float rental_diff = (int)result_data._rental_point_log_data["after_rental_point"]-(int)result_data._rental_point_log_data["before_rental_point"];
					// rental_diff is a float, so the step keeps fractions: before 20, after 50 and
					// _gauge_comp_frame_rental 60 give 30 / 60 = 0.5. A negative step is replaced
					// by 0.1, and the result goes through Common.ToRoundUp with 2.
					_add_rental = rental_diff/_gauge_comp_frame_rental;
					_add_rental = (0>_add_rental) ? 0.1f : _add_rental;
					_add_rental = Common.ToRoundUp(_add_rental,2);
				}
				// Reset in both branches so the gauge animation state starts from 0 in this phase.
				_chk_rental_point_anime_flg = 0;
				break;
			case StdLeagueResult.SCENE_STATE2.FRIEND_REQUEST_PHASE3:
				// ロウ報酬
				// 一個受け取りの処理を挟む
				ObjectIcon _get_reward = Common.GetFindGameObj(Common.GetFindGameObj(_friend_request_set, "rental_reward(レンタルポイントで報酬ゲット)"), "Icon").GetComponent<ObjectIcon>();
				// Shows the first current reward in the rental_reward panel, with its caption
				// written as name×count (a _num of 3 gives name×3). With no reward, the icon is
				// hidden and no caption is written.
				if(result_data._rental_reward_now.Count >= 1){
					LeagueResultSetReward.SetIcon(_get_reward, ObjectIcon.FRAME.NOT_TOUCH, result_data._rental_reward_now[0]);
				}else{
					_get_reward.gameObject.SetActive(false);
					Common.GetFindGameObj(_friend_rental_point_set, "text_next_reward").SetActive(false);
				}
				if(result_data._rental_reward_now.Count >= 1){
					Common.SetFindTextVal(Common.GetFindGameObj(_friend_request_set, "rental_reward(レンタルポイントで報酬ゲット)"), "_dytext_name", result_data._rental_reward_now[0]._object_name+"×"+result_data._rental_reward_now[0]._num);
				}

				// Raised together with the reward sound, even when no reward was listed.
				_chk_rental_reward_anime_flg = true;
				AudioManager.PlaySe("se_0107","reward_get_se",false);
				break;
			case StdLeagueResult.SCENE_STATE2.FRIEND_REQUEST_PHASE4:
				// If a log exists and it recorded a reward (get_reward_id not -1), the rental
				// panel switches to the reward-received case before the request buttons are set
				// up.
				if(result_data._rental_point_log_id >= 0){
					if((int)(result_data._rental_point_log_data["get_reward_id"]) != -1){
						Common.GetFindGameObj(_friend_rental_point_set, "_case_itemGotten").SetActive(true);
						Common.GetFindGameObj(_friend_rental_point_set, "_case_itemNotGotten").SetActive(false);
					}
				}
				
				_activeObj = null;
				if(_friend_application_flg){
					_activeObj = Common.GetFindGameObj(_friend_request_set, "_case_not_friend_rentaled(フレンド申請あり)");

					GameObject _v = Common.GetFindGameObj(_activeObj, "_case_applicate(仲間枠に余裕のある時)");
					GameObject _x = Common.GetFindGameObj(_activeObj, "_case_cannot_applicate(仲間枠いっぱい時)");
					_v.SetActive(false);
					_x.SetActive(false);
					// A full roster shows only the cannot-apply case. If a request was already
					// made (_chk_request_flg), both cases stay hidden. Otherwise the apply button
					// is wired and shown.
					if(f_max <= f_cou){
						_x.SetActive(true);
					}else{
						if(_chk_request_flg){
							_v.SetActive(false);
						}else{
							ButtonAction _btn = Common.GetFindGameObj(_v, "btn_applicate").GetComponent<ButtonAction>();
							// The handler uses the apply and request counts read at the start of
							// this call, not values read when the button is pressed.
							_btn.SetActionFunction( () =>
					                {

										// 上限に達した場合の挙動
										if( friend_apply_max_num <= friend_apply_num ){
											// The dialog prefab is instantiated once and kept in
											// _friendMaxDialogObj; later presses reactivate its
											// DialogFriendApplyOver child instead of creating
											// another copy.
											if(_friendMaxDialogObj == null) {
												_friendMaxDialogObj = Instantiate( Resources.Load( "Prefabs/Friend/FriendApplyOver" ) ) as GameObject;
											}else{
												GameObject _no = Common.GetFindGameObj_formPath(_friendMaxDialogObj, "DialogFriendApplyOver");
												_no.SetActive(true);
											}
											
											GameObject _yes = Common.GetFindGameObj_formPath(_friendMaxDialogObj, "DialogFriendApplyOver/Dialog/MyApplyMax");
											GameObject _you = Common.GetFindGameObj_formPath(_friendMaxDialogObj, "DialogFriendApplyOver/Dialog/FriendApplyMax");
											_yes.SetActive(true);
											_you.SetActive(false);
	
											return;
										}

										// Second limit check, reached only when the first one
										// passes: it shows FriendApplyMax instead and also returns
										// without a request.
										if( friend_max_request_num <= friend_request_num ){
											if(_friendMaxDialogObj == null) {
												_friendMaxDialogObj = Instantiate( Resources.Load( "Prefabs/Friend/FriendApplyOver" ) ) as GameObject;
											}else{
												GameObject _no = Common.GetFindGameObj_formPath(_friendMaxDialogObj, "DialogFriendApplyOver");
												_no.SetActive(true);
											}
											
											GameObject _yes = Common.GetFindGameObj_formPath(_friendMaxDialogObj, "DialogFriendApplyOver/Dialog/MyApplyMax");
											GameObject _you = Common.GetFindGameObj_formPath(_friendMaxDialogObj, "DialogFriendApplyOver/Dialog/FriendApplyMax");
											_yes.SetActive(false);
											_you.SetActive(true);
											
											return;
										}
	
										Common.Log("friend request !!!!!!!");
										// Passing both checks only raises _chk_request_anime_flg
										// and plays the apply sound.
										_chk_request_anime_flg = true;
										AudioManager.PlaySe("se_0101","friend_applicate_se",false);
									}
					            );
							_v.SetActive(true);
						}
					}
				}else{
					_activeObj = Common.GetFindGameObj(_friend_request_set, "_case_friend_rentaled(フレンド申請なし)");
				}
				break;
			}
			// -------------------------------------------------------------
		}
		// チュートリアル
		public void StartSceneTutorial(string a_tutorial_string)
        {
            // Creates a new TutorialMain instance from its prefab and hands it the tutorial string
            // before running its first update.
            _tutorialMainObj = Instantiate( Resources.Load( "Prefabs/Tutorial/TutorialMain" ) ) as GameObject;
            _tutorialMain = _tutorialMainObj.GetComponent<TutorialMain>();
            _tutorialMain.SetData( a_tutorial_string );
            _tutorialMain.UpdateTutorial();
        }
        public void DestroySceneTutorial()
        {
            // Destroys the tutorial object and clears both references, so a later
            // StartSceneTutorial starts from a fresh instance.
            Destroy( _tutorialMainObj ); _tutorialMainObj = null;
            _tutorialMain = null;
        }
	}
}
