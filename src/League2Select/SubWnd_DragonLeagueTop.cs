/*
 * Shows the player's dragon league standing: current stage, point cap, up to five past daily
 * scores with a total, the next rank change time, and a promotion/stay/demotion bar. It then
 * slides the player's marker along that bar and, when the start button is pressed, fetches or
 * reuses an opponent list before moving to team edit. Startup must run first, because every other
 * method reaches through _root. InitWnd must run before StartWnd: it stores the exhibition data
 * whose action point cost SetDragonLeagueOwnerInfo reads, and it sets _isJoin, which picks the
 * marker or the not-joined panel. The marker animation uses three fields that
 * SetDragonLeagueUpDownInfo seeds and UpdateMyPointMove advances once per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameLib;
using LeagueGame2;

namespace League2Select
{
	public class SubWnd_DragonLeagueTop : SubWnd
	{
		/// <summary>
		/// Key under which this window's assets are released in DestoryWnd.
		/// </summary>
		private const string ASSET_CTRL_KEY = "SubWnd_DragonLeagueTop";

		/// <summary>
		/// 上下限バーの最大値 (アニメーション用)
		/// </summary>
		private const int UP_DOWN_BAR_WIDTH = 588;

		/// <summary>
		/// 上下限文言の横最大値
		/// これを超えた場合は横圧縮をする
		/// 圧縮する場合は 圧縮後の値 ＝ この値 / 圧縮のための比率 で求める
		/// </summary>
		private const int UP_DOWN_TEXT_WIDTH = 84;


		/// <summary>
		/// 角度1度 = Mathf.Deg2Radで定数化されているが、
		/// アセンブリ参照設定の変更を避けるため、コード上の定数値を記載
		/// </summary>
		private const float RADIAN = 0.0174527785f;

		/// <summary>
		/// ドラゴンリーグ現在の状態ポイントアニメーションの増分角度(度)
		/// 1フレームごとに増減する値
		/// </summary>
		private const float MY_POINT_ADD_ANGLE = 6f;

		/* ------------------------------------------------------------ */
		/// <summary>
		/// ルート
		/// </summary>
		private Main_League2Select _root;

		/// <summary>
		/// 対戦場モード
		/// </summary>
		private Exhibition2DataM _exhibition_data_m;

		/// <summary>
		/// 操作済フラグ
		/// </summary>
		private bool _is_setup;

		/// <summary>
		/// ドラゴンリーグ参加状態
		/// </summary>
		private bool _isJoin;

		/// <summary>
		/// 現在のポイントObj
		/// </summary>
		private GameObject _my_point_obj;

		/// <summary>
		/// Sweep angle in degrees, from 0 to a cap of 90; the marker's X is the sine of this angle
		/// times _my_point_pos_x_max.
		/// </summary>
		private double _my_point_angle;
		/// <summary>
		/// Last X position written to the marker.
		/// </summary>
		private double _my_point_pos_x;
		/// <summary>
		/// Final X of the marker: the bar width scaled by the player's share from GetMyPer.
		/// </summary>
		private double _my_point_pos_x_max;

		/// <summary>
		/// 対戦相手ユーザー情報リスト
		/// </summary>
		private List<League2UserInfoData> _target_user_data_list = new List<League2UserInfoData>();

		/* ------------------------------------------------------------ */
		public SubWnd_DragonLeagueTop () 
		{
		}

		/* ------------------------------------------------------------ */
		/// <summary>
		/// リーグ対戦場の選択画面初期化
		/// </summary>
		/// <param name="root"></param>
		public void Startup( Main_League2Select root )
		{
			// Stored first, since InitWnd, StartupWnd, StartWnd and both button actions all call
			// into the root.
			_root = root;

			// 下ボタン
			GameObject start_force_obj = Common.GetFindGameObj(gameObject, "game_start");
			// Two start buttons exist, one under each case object. SetDragonLeagueOwnerInfo keeps
			// only one case active, so the player sees either the play action or the action point
			// shortage action.
			GameObject button_play = Common.GetFindGameObj_formPath(start_force_obj, "_case_can_play/btn_game_start");
			GameObject button_lack_actionp = Common.GetFindGameObj_formPath(start_force_obj, "_case_lack_actionP/btn_game_start");
			button_play.GetComponent<ButtonAction>().SetActionFunction(() =>
			{
				// プレイ画面に移動
				StartCoroutine(tmp_matching());
			});
			// With too few action points, the button opens the motivation window instead of
			// starting a match.
			button_lack_actionp.GetComponent<ButtonAction>().SetActionFunction(() =>
			{
				_root.SetOpenMotivationWnd();
			});
		}

		/* ------------------------------------------------------------ */
		/// <summary>
		/// 初期化
		/// </summary>
		public void InitWnd( Exhibition2DataM exhibitionData )
		{
			// Kept for SetDragonLeagueOwnerInfo, which reads _use_act from it; if StartWnd runs
			// without InitWnd, that read hits a null field.
			_exhibition_data_m = exhibitionData;
			
			DragonLeague2Data drgDataM = _root.GetDragonLeagueData();
			int myRank = drgDataM.GetRank();
			// A rank of 1 or higher counts as joined; 0 or a negative rank counts as not joined.
			if ( myRank >= 1 )
			{
				_isJoin = true;
			}
			else
			{
				_isJoin = false;
			}
		}

		/* ------------------------------------------------------------ */
		public override void StartupWnd()
		{
			// Started on _root rather than on this component, so it does not depend on this
			// window's GameObject being active; StartWnd activates it later.
			_root.StartCoroutine(tmp_startup_loading());
		}

		private IEnumerator tmp_startup_loading()
		{
			// Waits one frame, then marks the window ready.
			yield return null;
			_is_setup = true;
		}

		public override bool IsOKStartWnd()
		{
			// Stays false until tmp_startup_loading has yielded once.
			return _is_setup;
		}

		public override void StartWnd()
		{
			// Fills the texts and lays out the bar first, because SetDragonLeagueUpDownInfo sets
			// _my_point_obj and the animation fields. The object is activated before the
			// animation, since StartCoroutine runs on this component.
			DragonLeague2Data drg = _root.GetDragonLeagueData();
			SetDragonLeagueOwnerInfo(drg);
			SetDragonLeagueUpDownInfo(drg);
			gameObject.SetActive(true);
			StartMyPointBarAnm();
		}

		/* ------------------------------------------------------------ */
		public override void DestoryWnd()
		{
			base.DestoryWnd();
			GameAssetMgr asset_mgr = GameAssetMgr.GetInstance();
			// Releases everything loaded under this window's key.
			asset_mgr.ReleaseAsset(ASSET_CTRL_KEY, false);
		}

		/* ------------------------------------------------------------ */
		public override void MoveNextWnd(int param_val = 0, params object[] param_obj_ary)
		{
			// Reached from tmp_matching after the chosen opponent is stored on the root.
			SubWnd_TeamEdit wnd = _root.GetSubWndClass<SubWnd_TeamEdit>();
			wnd.InitWnd(false);
			_root.SetMoveWnd(wnd);
		}

		/* ------------------------------------------------------------ */
		public override void MovePrevWnd(int param_val = 0, params object[] param_obj_ary)
		{
			// Going back resets the exhibition picker's ready flag with InitWnd, so it reloads
			// before it is shown, and uses the quick transition.
			SubWnd_ExhibitionSelect wnd = _root.GetSubWndClass<SubWnd_ExhibitionSelect>();
			wnd.InitWnd();
			_root.SetMoveWnd_Quick(wnd);
		}

		/* ------------------------------------------------------------ */
		public override void StartupMenu()
		{
			MenuVer5 menu = GameMgr.GetInstance().GetMenu();
			menu.SetHelpUrl("web/html/ranking/dragon/index_dragon.php");

			// The footer's decide action goes back to the exhibition picker.
			_root.SetCustomFooterMenu(() =>
			{// 決定が押された
				MovePrevWnd();
			}, "現在のドラゴンリーグの状況です");
		}


		/* ------------------------------------------------------------ */
		public override bool IsShowMotivation()
		{
			return true;
		}


		public void SetDragonLeagueOwnerInfo(DragonLeague2Data a_dragon_league_data)
		{
			GameObject owner_info_obj = Common.GetFindGameObj(gameObject, "OwnerInfo");

			//現在のリーグを表示
			GameObject league_rank_obj = Common.GetFindGameObj_formPath(owner_info_obj, "belong/LeagueRank");
			// Stage children are named "1" to "6". Only the child whose zero-based index equals
			// GetNowStage stays visible; for example, stage 2 shows child "3". A stage outside 0
			// to 5 leaves all six hidden.
			for (int i = 0; i < 6; i++)
			{
				GameObject rank_obj = Common.GetFindGameObj(league_rank_obj, (i + 1).ToString());
				// Children that are not found are skipped.
				if (rank_obj != null)
				{
					rank_obj.SetActive(false);
					if (i == a_dragon_league_data.GetNowStage())
					{
						rank_obj.SetActive(true);
					}
				}


			}

			//現在のポイントと限界値を表記
			bool is_leaguer_stop = (a_dragon_league_data.GetNowPoint() >= 1
									&& a_dragon_league_data.GetNowPoint() >= a_dragon_league_data.GetMaxPoint());
			// The text shows the point cap, not the current points.
			string str = Common.GetValueCommaStr(a_dragon_league_data.GetMaxPoint());
			GameObject player_point_obj = Common.GetFindGameObj(owner_info_obj, "point");
			Common.SetFindTextVal(player_point_obj, "_dytext_rank", str, 0);
			GameObject stop_view_obj = Common.GetFindGameObj(player_point_obj, "_if_over");
			// The over mark appears only when the current points are at least 1 and at or above
			// the cap; for example, 0 points with a cap of 0 keeps it hidden.
			stop_view_obj.SetActive(is_leaguer_stop);

			//過去の日の状況を表記
			GameObject same_game_past_obj = Common.GetFindGameObj(gameObject, "5past");
			int[] data_ary = a_dragon_league_data.GetNowDataAry();
			// Five slots are filled from the array. Entries past its length or below 0 show "-";
			// for example, a 3-element array fills past1 to past3 and leaves dashes in past4 and
			// past5.
			for (int i = 0; i < 5; i++)
			{
				GameObject past_info_obj = Common.GetFindGameObj(same_game_past_obj, "past" + (i + 1).ToString());
				//配列数を超えていたり、-1だった場合は表記しない。
				if (i < data_ary.Length && data_ary[i] >= 0)
				{
					Common.SetFindTextVal(past_info_obj, "_dytext_point", Common.GetValueCommaStr(data_ary[i]), 0);
				}
				else
				{
					Common.SetFindTextVal(past_info_obj, "_dytext_point", "-", 0);
				}
			}
			//トータルポイントを書く
			GameObject total_point_obj = Common.GetFindGameObj(same_game_past_obj, "past_total");
			// The total comes from GetNowPoint, not from adding the shown entries.
			Common.SetFindTextVal(total_point_obj, "_dytext_point", Common.GetValueCommaStr(a_dragon_league_data.GetNowPoint()), 0);

			//ランク変更の日時を表記
			GameObject change_league_date_obj = Common.GetFindGameObj(gameObject, "NextLeagueRankChange");
			Common.SetFindTextVal(change_league_date_obj, "_dytext_title", a_dragon_league_data.GetNextRankChangeTime(), 0);


			// 行動力
			GameObject game_start_obj = Common.GetFindGameObj(gameObject,"game_start");
			GameObject csr_play = Common.GetFindGameObj(game_start_obj,"_case_can_play");
			GameObject csr_stop = Common.GetFindGameObj(game_start_obj,"_case_lack_actionP");

			int nowActP = UserData.GetMotivationNow(false);
			int needActP = _exhibition_data_m._use_act;
			// The comparison is strict, so having exactly the needed points is enough to play.
			if ( nowActP < needActP )
			{
				// 意欲不足で遷移できませんよの表示
				Common.SetFindTextVal(csr_stop, "_dytext_need_actionP", needActP.ToString(), 0);
				csr_play.SetActive(false);
				csr_stop.SetActive(true);
			}
			else
			{
				// 意欲数で遷移できますよの表示
				Common.SetFindTextVal(csr_play, "_dytext_need_actionP", "行動力 " + needActP.ToString(), 0);
				csr_play.SetActive(true);
				csr_stop.SetActive(false);
			}
		}

		/// <summary>
		/// Positions the marker, the two threshold labels, the three bar segments and their
		/// captions inside the 588-wide bar.
		/// </summary>
		private void SetDragonLeagueUpDownInfo(DragonLeague2Data a_dragon_league_data)
		{
			string str = "";
			str = Common.GetValueCommaStr(a_dragon_league_data.GetNowPoint());

			int myRank  = a_dragon_league_data.GetRank();
			int myPer   = a_dragon_league_data.GetMyPer();               //自分のポイント%
			int upPer   = a_dragon_league_data.GetUpPer();               //昇級ポイント%
			int downPer = a_dragon_league_data.GetDownPer();             //降級ポイント%

			GameObject updownBar        = Common.GetFindGameObj_formPath(gameObject, "UpDownBar");
			_my_point_obj               = Common.GetFindGameObj_formPath(updownBar, "position_base/myPoint");
			GameObject notJoin          = Common.GetFindGameObj_formPath(updownBar, "_if_not_join");
			GameObject upSpan           = Common.GetFindGameObj_formPath(updownBar, "position_base/span/upspan");         //昇級圏のポイント
			GameObject downSpan         = Common.GetFindGameObj_formPath(updownBar, "position_base/span/downspan");       //降級圏のポイント
			GameObject barUpgrade       = Common.GetFindGameObj_formPath(updownBar, "position_base/bar/bar_up_grade");     //昇級圏のバー
			GameObject barLeave         = Common.GetFindGameObj_formPath(updownBar, "position_base/bar/bar_leave_grade");      //現状維持のバー
			GameObject barDowngrade     = Common.GetFindGameObj_formPath(updownBar, "position_base/bar/bar_down_grade");   //降級圏のバー
			GameObject textUpGrade      = Common.GetFindGameObj_formPath(updownBar, "position_base/text_img/d_up_grade");     //昇級圏テキストオブジェクト
			GameObject textLeave        = Common.GetFindGameObj_formPath(updownBar, "position_base/text_img/d_leave_grade");      //現状維持テキストオブジェクト
			GameObject textDowngrade    = Common.GetFindGameObj_formPath(updownBar, "position_base/text_img/d_down_grade");   //降級圏テキストオブジェクト

			//自分のポイント値を設定
			Common.SetFindTextVal(_my_point_obj, "_dytext_point", str, 0);

			//自分のポイント開始時にはゼロ％
			_my_point_angle = 0;
			_my_point_pos_x = 0;
			// The marker starts at X 0 and targets 588 * myPer / 10000; for example, myPer 5000
			// gives 294.
			_my_point_pos_x_max = (float)UP_DOWN_BAR_WIDTH * myPer / 10000f;
			_my_point_obj.transform.localPosition = new Vector3((float)_my_point_pos_x, 0.04f, 0);

			// Only one of these is visible, chosen by _isJoin from InitWnd.
			_my_point_obj.SetActive(_isJoin);
			notJoin.SetActive(!_isJoin);

			// Threshold labels use the same / 10000 scaling; for example, upPer 7500 puts the up
			// label at 441.
			float upPos = (float)UP_DOWN_BAR_WIDTH * upPer / 10000f;
			float downPos = (float)UP_DOWN_BAR_WIDTH * downPer / 10000f;
			upSpan.transform.localPosition = new Vector3(upPos, 0.04f, 0);
			downSpan.transform.localPosition = new Vector3(downPos, 0.04f, 0);

			// "{0:D}%" prints the integer unchanged, followed by a percent sign.
			Common.SetFindTextVal(upSpan, "_dytext_spanpoint", String.Format("{0:D}%", upPer), 0);
			Common.SetFindTextVal(downSpan, "_dytext_spanpoint", String.Format("{0:D}%", downPer), 0);

			//0%か100％はポイント範囲を表示しないように
			bool is_show_up = (upPer == 0 || upPer == 100) ? false : true;
			// A threshold label is hidden when its percent is exactly 0 or 100.
			bool is_show_down = (downPer == 0 || downPer == 100) ? false : true;
			upSpan.SetActive(is_show_up);
			downSpan.SetActive(is_show_down);

			// The three segment scales are (100 - up), (up - down) and down, each divided by 100,
			// so together they span the whole bar. For example, up 70 and down 30 give scales of
			// 0.3, 0.4 and 0.3, with floored widths of 176, 235 and 176.
			float barUpgradeRate = (100f - upPer) / 100f;
			int barUpgradeWidth = (int)Mathf.Floor(UP_DOWN_BAR_WIDTH * barUpgradeRate);

			float barLeaveRate = (upPer - downPer) / 100f;
			int barLeaveWidth = (int)Mathf.Floor(UP_DOWN_BAR_WIDTH * barLeaveRate);

			float barDowngradeRate = downPer / 100f;
			int barDowngradeWidth = (int)Mathf.Floor(UP_DOWN_BAR_WIDTH * barDowngradeRate);

			// Each segment is placed at its left edge: the upgrade segment at upPos, the stay
			// segment at downPos, and the downgrade segment at 0.
			barUpgrade.transform.localPosition = new Vector3(upPos, 0, 0);
			barUpgrade.transform.localScale = new Vector3(barUpgradeRate, 1, 1);	//残りの%から拡大率を求める

			barLeave.transform.localPosition = new Vector3(downPos, 0, 0);
			barLeave.transform.localScale = new Vector3(barLeaveRate, 1, 1);

			barDowngrade.transform.localPosition = new Vector3(0, 0, 0);
			barDowngrade.transform.localScale = new Vector3(barDowngradeRate, 1, 1);		//下の%から拡大率を求める

			//昇級文字画像の処理
			float textUpgradePos = upPos + (UP_DOWN_BAR_WIDTH / 100f - upPos)/2f;		//文字のポジションは昇級部分の中心にくるようにではす
			// A caption keeps full width when its segment is at least 84 wide; otherwise it is
			// squeezed to width / 84. For example, a 42-wide segment gives a scale of 0.5, and a
			// 0-wide segment gives 0.
			float textUpgradeSize = (UP_DOWN_TEXT_WIDTH <= barUpgradeWidth) ? 1f : barUpgradeWidth/(float)UP_DOWN_TEXT_WIDTH;	//文字の幅がバーのWidthより大きいならば横拡縮で合わず

			// The stay caption is centred between downPos and upPos.
			float textLeavePos = (downPos) + (upPos - downPos) / 2f;			//文字のポジションは現状維持部分の中心にくるようにではす
			float textLeaveSize = (UP_DOWN_TEXT_WIDTH <= barLeaveWidth) ? 1f : barLeaveWidth / (float)UP_DOWN_TEXT_WIDTH;

			// The downgrade caption is centred between 0 and downPos.
			float textDowngradePos = 0 + (downPos) / 2f;						//文字のポジションは降級部分の中心にくるようにではす
			float textDowngradeSize = (UP_DOWN_TEXT_WIDTH <= barDowngradeWidth) ? 1f : barDowngradeWidth / (float)UP_DOWN_TEXT_WIDTH;

			textUpGrade.transform.localPosition = new Vector3(textUpgradePos, 0, 0);
			textUpGrade.transform.localScale = new Vector3(textUpgradeSize, 1, 1);

			textLeave.transform.localPosition = new Vector3(textLeavePos, 0, 0);
			textLeave.transform.localScale = new Vector3(textLeaveSize, 1, 1);

			textDowngrade.transform.localPosition = new Vector3(textDowngradePos, 0, 0);
			textDowngrade.transform.localScale = new Vector3(textDowngradeSize, 1, 1);

		}

		/// <summary>
		/// Runs on this component, so the GameObject must be active; StartWnd activates it just
		/// before calling this.
		/// </summary>
		private void StartMyPointBarAnm()
		{
			// 外部からStartWndは呼ばれることがあるので一応コルーチンにしておく
			StartCoroutine(UpdateMyPoint());
		}

		private IEnumerator UpdateMyPoint()
		{
			// ちょっとだけ待つ
			for (int i=0; i<10; i++)
			{
				yield return null;
			}

			// Takes one animation step per frame until UpdateMyPointMove reports it has finished.
			while ( UpdateMyPointMove() == false )
			{
				yield return null;
			}
		}

		/// <summary>
		/// Eases the marker out with X = max * sin(angle), adding 6 degrees per call. Angles run 0,
		/// 6, …, 90, so the 16th call places the marker at about the maximum and returns true.
		/// </summary>
		private bool UpdateMyPointMove()
		{
			// 角度を元にX座標位置を求める
			// x0 + (x1-x0)*sin(θ)
			double move_rate = System.Math.Sin(_my_point_angle * RADIAN);
			_my_point_pos_x = _my_point_pos_x_max * move_rate;
			_my_point_obj.transform.localPosition = new Vector3((float)_my_point_pos_x, 0.04f, 0);

			// 90度に達したら終了
			if ( _my_point_angle >= 90 )
			{
				return true;
			}

			// 角度を増やす
			_my_point_angle += MY_POINT_ADD_ANGLE;
			// The clamp makes the last step land exactly on 90 even if the step size does not
			// divide 90.
			if ( _my_point_angle > 90 )
			{
				_my_point_angle = 90;
			}

			return false;
		}

		/// <summary>
		/// 対戦相手のマッチング処理
		/// </summary>
		private IEnumerator tmp_matching()
		{
			// The exhibition chosen on the root decides which opponent list is fetched or reused.
			int exhibition_id = _root.GetSelectExhibitionId();

			// The cache key comes from the league type and the exhibition id.
			string league_man_id = LeagueUtil.CreateLeagueManId(LEAGUE_TYPE.EXHIBTION, exhibition_id, 0, 0);
			object response = _root.GetCacheData(league_man_id);
			// The server is called only when no opponent list is cached for this exhibition.
			if ( response == null )
			{
				HttpLoader http_loader = new HttpLoader();
				http_loader.Startup();
				Dictionary<string, System.Object> query = new Dictionary<string, System.Object>();
				query["exhibition_id"] = exhibition_id;
				http_loader.AddRequest("exe_matching_exhibition_game", Common.GetWebServerURL("web/league2/exe_matching_exhibition_game.php"), query, HttpRequest2.SIMPLE_MODE.NONE);
				http_loader.StartRequest();

				// Polls once per frame until every request on the loader has completed.
				while ( !http_loader.IsCmpAll() )
				{
					yield return null;
				}

				// できれば読み込み完了待ちを他画面に飛んでも動かしておきたい
				var res_data = http_loader.GetResponceData("exe_matching_exhibition_game");
				// Only a response carrying the opponent list is cached; otherwise response stays
				// null and matching ends before the loop below.
				if ( res_data != null && res_data.ContainsKey("target_user_data_ary") )
				{
					response = res_data["target_user_data_ary"];
					_root.SetCacheData(league_man_id, response);
				}
			}

			// Cleared before parsing, so opponents from an earlier run are not mixed in.
			_target_user_data_list.Clear();
			var work_ary = response as IDictionary<string, object>;
			if ( work_ary == null )
			{
				// A null or non-dictionary response ends matching without any transition.
				yield break;
			}
			// Each dictionary value becomes one opponent; the keys are not used, and the order
			// follows the dictionary's enumeration.
			foreach ( var node in work_ary )
			{
				League2UserInfoData data = new League2UserInfoData();
				data.SetData_fromMetaObj(node.Value as IDictionary<string, object>);
				_target_user_data_list.Add(data);
			}

			// The first parsed opponent becomes the selected one.
			_root.SetSelectExhibitionUserData(_target_user_data_list[0]);
			MoveNextWnd();
		}

	}
}
