/*
 * Drives the result window that shows the rental owner and the rental point gauge. StartWnd swaps
 * the speech bubbles and fills the owner panel in one of three layouts. It then attaches a
 * RentalPointItem to the rentalPoint object and starts it once that panel's intro animation ends,
 * and it routes a full-screen touch to Skip. The league button stays hidden until the
 * RentalPointItem callback shows it, and that callback also hides the touch layer. A friend
 * application, when offered, runs as a coroutine that posts to the server and then hides the apply
 * button.
 */
using System.Collections;
using System.Collections.Generic;
using GameLib;
using UnityEngine;

namespace League2Result
{
public class SubWnd4 : SubWnd
{
	private Coroutine _anim_coroutine = null;
	private RentalPointItem _rental_point_item = null;


    public override void StartWnd()
    {
		tmp_startup();
	}
	
	private void	tmp_startup()
	{
		GameObject	fukidashi_obj       = Common.GetFindGameObj_formPath( _root.gameObject, "SDChara/fukidashi_reward_confirm" );
		fukidashi_obj.SetActive( false );
	    fukidashi_obj = Common.GetFindGameObj_formPath( _root.gameObject, "SDChara/fukidashi_friend_request" );
        fukidashi_obj.SetActive( true );
		
		int		friend_num		= _root.GetResultFrindData().GetFriendNum();
		int		friend_max		= _root.GetResultFrindData().GetFriendMax();
		bool	is_friend		= _root.GetResultFrindData().GetIsFriend();
		setup_rental_user( friend_num, friend_max, is_friend );

		int		before_point	= _root.GetRentalPointData().GetBeforeRentalPoint();
		int		after_point		= _root.GetRentalPointData().GetAfterRentalPoint();
		bool	reward_get_flg	= _root.GetRentalPointData().GetRewardGetFlg();
		bool	multi_get_flg	= _root.GetRentalPointData().GetMultiGetFlg();
		// Before and after totals become the gauge's start and end. One flag chooses between going
		// straight to the gotten layout and animating; the other chooses between a single reward
		// popup and one per crossed stage.
		setup_rental_point_item( before_point, after_point, reward_get_flg, multi_get_flg );
		
		ButtonAction	go_league_act 	= Common.GetFindGameObj_formPath( gameObject, "btn_go_league" ).GetComponent<ButtonAction>();
		go_league_act.SetActionFunction(
			delegate()
			{
				_root.MoveNextScene("league2_select");
			}
		);
		// Hidden here and shown only by the callback passed to RentalPointItem, so it appears once
		// the point animation completes or is bypassed.
		go_league_act.gameObject.SetActive( false );
		
        gameObject.SetActive( true );
		
		// まとめてタップイベント登録
		ButtonAction	touch_screen_act 	= Common.GetFindGameObj_formPath( gameObject, "TouchScreen" ).GetComponent<ButtonAction>();
		touch_screen_act.gameObject.SetActive( true );
		// Every tap on the touch layer goes to Skip, which ignores taps while the intro or the
		// application animation is still playing.
		touch_screen_act.SetActionFunction( 
			delegate()
			{
				Skip();
			}
		);
	}
	
	// カスタム
	public void setup_rental_user( int friend_num, int friend_max, bool is_frined )
	{
		// With no rental owner, both owner layouts are hidden. A friend owner gets the friend
		// layout with no apply button. Otherwise the counts are shown, and the apply button
		// appears only while friend_num is below friend_max; both non-null cases then fill the
		// shared owner info.
		League2UserInfoData rental_user_data = _root.GetRentalOwnerData();
		League2DivisionDataM rental_user_division_m = null;
		if( rental_user_data != null )
		{
			// Looked up only when an owner exists, so the division stays null otherwise.
			rental_user_division_m = _root.GetRentalUserDeepestDivisionM( rental_user_data.GetOwnerUserId() );
		}
		
		GameObject case_not_firend_rentaled = Common.GetFindGameObj_formPath( gameObject, "_case_not_friend_rentaled" );
		GameObject	case_friend_rentaled    = Common.GetFindGameObj_formPath( gameObject, "_case_friend_rentaled" );

		GameObject	friend_owner = null;
		if( rental_user_data == null )
		{
			case_not_firend_rentaled.SetActive( false );
			case_friend_rentaled.SetActive( false );
		}
		else
		{
			if( is_frined == true )
			{
				case_not_firend_rentaled.SetActive( false );
				case_friend_rentaled.SetActive( true );
				
				friend_owner = Common.GetFindGameObj_formPath( gameObject, "_case_friend_rentaled/friend_owner" );
			}
			else
			{
				case_not_firend_rentaled.SetActive( true );
				case_friend_rentaled.SetActive( false );
				
				friend_owner = Common.GetFindGameObj_formPath( gameObject, "_case_not_friend_rentaled/friend_owner" );

				Common.SetFindTextVal2( friend_owner, "animation_root/friend_count/_dytext_friend_count", friend_num.ToString(), 0 );
				Common.SetFindTextVal2( friend_owner, "animation_root/friend_count/_dytext_friend_max", friend_max.ToString(), 0 );

				// え？申請ボタンなのに相手側のカテゴリに突っ込んでいるの？！という感じですが、
				// デザイン（レスポンシブお気に入りCSS）の都合上こういうことが起きています。
				GameObject	case_applicate		= Common.GetFindGameObj_formPath( friend_owner, "animation_root/buttons/_case_applicate(仲間枠に余裕のある時)" );
				GameObject	case_cannot			= Common.GetFindGameObj_formPath( friend_owner, "animation_root/buttons/_case_cannot_applicate(仲間枠いっぱい時)" );
				// At or above the limit, only the cannot-apply case shows; for example, 50 of 50
				// hides the button.
				if( friend_num >= friend_max )
				{
					case_applicate.SetActive(false);
					case_cannot.SetActive(true);
				}
				else
				{
					case_applicate.SetActive(true);
					case_cannot.SetActive(false);

					ButtonAction	applicate_button = Common.GetFindGameObj_formPath( case_applicate, "btn_applicate" ).GetComponent<ButtonAction>();
					applicate_button.SetActionFunction(
						delegate()
						{
							// Each tap starts a new request coroutine; the button is hidden when
							// one finishes.
							StartCoroutine( UpdateApplicateFriend() );
						}
					);
				}
			}
			
			setup_rental_user_info( rental_user_data, rental_user_division_m, friend_owner, ObjectIcon.SIZE.SIZE_96 );
		}
	}


	public void setup_rental_user_info( League2UserInfoData user_info_data, League2DivisionDataM division_data, GameObject wnd_obj, ObjectIcon.SIZE icon_size )
	{
		// Writes nothing for a null owner, leaving the earlier texts in place.
		if( user_info_data == null ) return;
		
		// ユーザー名
		Common.SetFindTextVal2( wnd_obj, "animation_root/_dytext_friend_name", user_info_data.GetOwnerName(), 0 );
		
		// 最高ランク
		string ranking_str = string.Empty;
		// Ranking text is the league name followed by the division name, or empty when there is no
		// division.
		if( division_data != null )
		{
			League2DataM	league_data = GameMgr.GetInstance().GetLeagueDataM( division_data._league_id );
			ranking_str = league_data._name + division_data._name;
		}
		Common.SetFindTextVal2( wnd_obj, "animation_root/_dytext_friend_ranking", ranking_str, 0 );

		// 最終ログイン

		Common.SetFindTextVal2( wnd_obj, "animation_root/_dytext_friend_last_logintime", user_info_data.GetOwnerLoginTimeStr(), 0 );
		
		// レベル
		Common.SetFindTextVal2( wnd_obj, "animation_root/_dytext_friend_lv", user_info_data.GetOwnerLvStr(), 0 );

		// アイコンキャラ設定
		ObjectIcon		icon = Common.GetFindGameObj_formPath( wnd_obj, "animation_root/Icon" ).GetComponent<ObjectIcon>();
		// The icon is the owner's captain character, at the size the caller passes.
		icon.SetIcon(
                    ObjectIcon.TYPE.CHARA_ICON,
                    icon_size,
                    user_info_data.GetCaptainCharaId(),
                    user_info_data.GetCaptainCharaPose(),
                    user_info_data.GetCaptainCharaCostume(),
                    ObjectIcon.FRAME.NOT_TOUCH );
	}

  // 仮
    private IEnumerator   tmp_wait_touch_coroutine()
    {
		// Registers a handler on the TouchScreen button every frame and ends on the frame after a
		// tap clears is_loop.
		ButtonAction	touch_act = Common.GetFindGameObj_formPath( gameObject, "TouchScreen" ).GetComponent<ButtonAction>();
		
		bool	is_loop = true;
		while( is_loop == true )
		{
			touch_act.SetActionFunction(
				delegate()
				{
					is_loop = false;
					return;
				}
			);
			
			yield return null;
		}
		
		yield break;
	}

	public void setup_rental_point_item( int start_point, int end_point, bool reward_get_flg, bool multi_get_flg )
	{
		GameObject	rental_point_obj = Common.GetFindGameObj_formPath( gameObject, "rentalPoint" );
		// The item is created here rather than placed in the scene; Skip reaches it through
		// _rental_point_item.
		_rental_point_item = rental_point_obj.AddComponent<RentalPointItem>();
		rental_point_obj.SetActive( true );

		// 初期化
		_rental_point_item.Startup( _root, start_point, end_point, reward_get_flg, multi_get_flg,
			delegate()
			{
				// Runs when the gauge finishes, while any reward popup may still be playing, or at
				// once for an already-taken reward. It shows the league button and footer, starts
				// the root's character move, and hides the touch layer so Skip stops firing.
				GameObject	go_league_obj = Common.GetFindGameObj_formPath( gameObject, "btn_go_league" );
				go_league_obj.SetActive(true);
				_root.ActiveFooter();
				_root.StartCoroutine( _root.UpdateSDCharaPos() );

				GameObject	touch_screen = Common.GetFindGameObj_formPath( gameObject, "TouchScreen" );
				touch_screen.SetActive( false );

			}
		);
		
		// アニメ開始
		StartCoroutine( StartRentalPointAnim() );
	}

	/// <summary>
	/// Waits for the rental point panel's intro animation to pass one cycle before counting starts,
	/// so the gauge does not move while the panel is still appearing.
	/// </summary>
	private IEnumerator StartRentalPointAnim()
	{
		Animator	rental_point_anim = Common.GetFindGameObj_formPath( gameObject, "rentalPoint/animation_root" ).GetComponent<Animator>();
		
		while( true )
		{
			AnimatorStateInfo	animInfo = rental_point_anim.GetCurrentAnimatorStateInfo(0);
			if( animInfo.normalizedTime > 1.0f )
			{
				break;
			}
			
			yield return null;
		}

		// ポイント更新開始
		_rental_point_item.StartAnim();
		
		yield return null;
	}
	
	private IEnumerator UpdateApplicateFriend()
	{
		// レンタル申請処理
		bool	is_success = false;

		// Sends the owner's user id with scene 1 to the friend application endpoint, then polls
		// the loader each frame until every request completes.
		League2UserInfoData rental_user_data = _root.GetRentalOwnerData();
		string				use_web_url = string.Empty;
		use_web_url		= "web/friend/exe_friend_applicate.php";

		Dictionary<string,object> set_query = new Dictionary<string, object>();
		set_query[ "target_user_id" ] = rental_user_data.GetOwnerUserId();
		set_query[ "scene"			] = 1;

		HttpLoader scene_loader = new HttpLoader();
		scene_loader.Startup();
		scene_loader.AddRequest( "scene_request",
								 Common.GetWebServerURL(use_web_url),
								 set_query,
								 HttpRequest2.SIMPLE_MODE.NONE,
								 true );
		scene_loader.StartRequest();
		
		while( scene_loader.IsCmpAll() == false )
		{
			yield return 0;
		}

		Dictionary<string,object>		result_data			= scene_loader.GetResponceData( "scene_request" );

		// Success means exe_result is present and equals 0; a missing key or any other value takes
		// the error path.
		if( result_data.ContainsKey( "exe_result" ) == true )
		{
			if( (int)result_data[ "exe_result" ] == 0 )
			{
				is_success = true;
			}
		}
		
		// Set whether or not the request succeeded.
		GameMgr.GetInstance().SetLeagueState( (int)GameDefine.LEAGUE2_STATE.RELOAD_FLG_RENTAL );
		
		if( is_success == true )
		{
			AudioManager.PlaySe( "se_0101" );

			GameObject	scout_end_anim_obj = Common.GetFindGameObj_formPath( gameObject, "scout_end(ページ移動はせず、申請ボタンだけ非表示にする)" );
			Animator	scout_end_anim = Common.GetFindGameObj_formPath( scout_end_anim_obj, "animation_base" ).GetComponent<Animator>();
			scout_end_anim_obj.gameObject.SetActive( true );

			while( true )
			{
				AnimatorStateInfo	animInfo = scout_end_anim.GetCurrentAnimatorStateInfo(0);
				if( animInfo.normalizedTime > 1.0f )
				{
					break;
				}
				
				yield return null;
			}
			
			scout_end_anim_obj.gameObject.SetActive( false );
		}
		else
		{
			// On failure a fixed message window is shown, and this coroutine waits for that
			// window's coroutine to end.
			yield return StartCoroutine(ErrorPanelGeneralPurpose.StartMsgWnd_Coroutine("フレンドの枠が上限に達しており、\nフレンド申請できません。", null));
		}
		
		// The apply button is hidden on both paths, allowing one application per visit.
		GameObject friend_owner = Common.GetFindGameObj_formPath( gameObject, "_case_not_friend_rentaled/friend_owner" );
		GameObject case_applicate = Common.GetFindGameObj_formPath( friend_owner, "animation_root/buttons/_case_applicate(仲間枠に余裕のある時)" );
		case_applicate.SetActive(false);
		
		yield return null;
	}

	/// <summary>
	/// Passes taps to the gauge only once the rental point intro has reached its end and the
	/// application animation is either inactive or finished.
	/// </summary>
	private void	Skip()
	{
		// ゲージアニメ完了チェック
		bool	is_skip = true;
		Animator		rental_gage_anim 	= Common.GetFindGameObj_formPath( gameObject, "rentalPoint/animation_root" ).GetComponent<Animator>();
		AnimatorStateInfo		rental_info			= rental_gage_anim.GetCurrentAnimatorStateInfo(0);
		if( rental_info.normalizedTime < 1.0f )
		{
			is_skip = false;
		}
		
		// スカウトできない演出完了チェック
		GameObject				scout_end_obj			= Common.GetFindGameObj_formPath( gameObject, "scout_end(ページ移動はせず、申請ボタンだけ非表示にする)" );
		Animator				scout_end_anim			= Common.GetFindGameObj_formPath( scout_end_obj, "animation_base" ).GetComponent<Animator>();
		// The animator is read even while its object is inactive; only an active, unfinished
		// animation holds the skip back.
		AnimatorStateInfo		scout_end_info			= scout_end_anim.GetCurrentAnimatorStateInfo(0);
		if( scout_end_obj.activeSelf == true && scout_end_info.normalizedTime < 1.0f )
		{
			is_skip = false;
		}
		

		// スキップ開始
		if( is_skip == true )
		{
			_rental_point_item.SkipGauge();
		}
	}
}
}
