/*
 * Runs the league result scene: a startup coroutine fetches the result from the server, fills the
 * data fields and preloads icons, models, sounds and the background. Only after that does
 * StartScene build the result sub-windows, or the game-skip windows when a skip ticket was used.
 * When an end ADV id is present and no skip ticket is used, startup completes without a fetch and
 * StartScene hands off to the ADV instead. The sub-windows get this instance through Startup(this)
 * and read the shared data through its getters. The scene-end phases first show the owner
 * level-up, friend, formation and promotion popups, then post the end-of-game request; the
 * _is_startup_cmp, _is_pre_end_scene and _is_end_scene flags are what the matching IsXxxOK checks
 * report.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLib;
using static GameLib.EventMasterDataHolder;

namespace League2Result
{
	/// <summary>
	/// Scene manager for the result screen. Besides the CommonManager hooks, it is the shared data
	/// hub: every SubWnd created in StartScene receives this instance and reads results, rental
	/// data and event data back through the public getters.
	/// </summary>
	public class Main_League2Result : CommonManager, ICharaGetter
	{
		//! アセットバンドルキー
		public const string	ASSET_CTRL_KEY = "Main_League2Result";
		
		//! 準備開始時に読み込みを行う音声
		private readonly string[]	_load_se =
			{
				"se_0005" ,
				"se_0044" ,
				"se_0065" ,
				"se_0066" ,
				"se_0067" ,
				"se_0069" ,
				"se_0080" , 
				"se_0101" ,
				"se_0102" ,
				"se_0104" ,
				"se_0106" ,		// オーナーがフォーメーションのスロットを解放したときに再生するSE
				"se_0107" ,
				"se_0115" ,
				"se_0008" ,
				"se_0107" ,
				"se_0108" ,
				"se_5002" ,
				"se_0045" ,
				"se_0114" ,
				"se_0115" ,
			} ;

		/// <summary>
		/// Becomes true in one of two places: directly in InitScene when an end ADV will play
		/// without a skip ticket, or at the very end of tmp_pre_startup once every asset and sound
		/// has finished loading. IsStartSceneOK returns it.
		/// </summary>
		private bool					_is_startup_cmp ;
		
		//! Unity側UIが未整備のため、しばらくこれで表示
		private GameObject				_game_end_set1 ;
		
		/// <summary>
		/// Window currently shown; SetActiveSubWnd hides it before activating the next one, so at
		/// most one sub-window is visible at a time.
		/// </summary>
		private SubWnd					_active_sub_wnd = null ;
		/// <summary>
		/// Filled by StartScene in creation order; GetSubWnd searches it by exact runtime type.
		/// </summary>
		private List<SubWnd>			_sub_wnd_list = new List<SubWnd>() ;
		private SubWnd1					_sub_wnd1 = null ;
		private SubWnd2					_sub_wnd2 = null ;
		private SubWnd3					_sub_wnd3 = null ;		// 共通ウィンドウ
		private SubWnd4					_sub_wnd4 = null ;		// リーグ用
		private SubWnd_GameSkip			_sub_wnd_game_skip    = null ;
		private SubWnd_GameSkipSSP		_sub_wnd_game_skip_ssp = null ;
		/// <summary>
		/// Found and hidden in the normal StartScene branch, then activated only by
		/// UpdatePopUpWindow for the promotion message.
		/// </summary>
		private League.LeaguePopUpWindow _pop_up_window = null ;
		/// <summary>
		/// Assigned in the normal StartScene branch from the "Event_Mira2EvPt" child;
		/// StartMiraLeagueWnd_Coroutine starts and animates it.
		/// </summary>
		public Item_Mira2EvPt			_item_mira2_ev_pt_wnd = null ;

		/// <summary>
		/// Stays null unless the response carries "rental_owner_data"; GetRentalOwnerData can
		/// therefore return null, and tmp_pre_startup checks for null before loading its captain
		/// icon.
		/// </summary>
		private League2UserInfoData			_rental_owner_data = null ;

		/// <summary>
		/// Created up front and filled in place by SetData_fromMetaObj, so the getters return an
		/// object even when the response lacks the key.
		/// </summary>
		private League2ResultDataI			_league_result_data = new League2ResultDataI() ;
		private League2UserInfoData			_my_user_data = new League2UserInfoData() ;
		private League2UserInfoData			_target_user_data = new League2UserInfoData() ;
		/// <summary>
		/// Looked up only for non-exhibition divisions and linked into _division_data_m through
		/// SetLeagueDataM.
		/// </summary>
		private League2DataM				_league_data_m = null ;
		/// <summary>
		/// Remains null for exhibition matches, which is why GetEventDataM returns null for
		/// exhibitions before touching it.
		/// </summary>
		private League2DivisionDataM        _division_data_m = null;
		/// <summary>
		/// Built from the "division_data_i" response entry; tmp_pre_end_coroutine reads its
		/// _championship_num to decide on the promotion popup.
		/// </summary>
		private League2DivisionDataI		_division_data_i = null;
		private Exhibition2DataM			_exhibition_data_m = null;
		/// <summary>
		/// Null unless the response has "rental_point_data".
		/// </summary>
		private RentalPointData				_rental_point_data = null ;
		/// <summary>
		/// Null unless the response has "score_attack_user_data_i_cls"; StartMiraLeagueWnd reads it
		/// by division id.
		/// </summary>
		private ScoreAttackUserDataICls		_score_attack_user_data_i_cls = null;
		private DragonLeague2Data			_dragon_league_data = null;
		/// <summary>
		/// Source of every figure StartDragonLeagueWnd writes; null unless the response has
		/// "dragon_league_result_data".
		/// </summary>
		private DragonLeague2ResultData		_dragon_league_result_data = null;
		/// <summary>
		/// Keyed by each reward's own GetRewardId; Dictionary.Add throws if the response holds two
		/// rewards with the same id.
		/// </summary>
		private Dictionary<int, RentalRewardDataM>	_rental_reward_data_dic = new Dictionary<int, RentalRewardDataM>() ;
		private ResultFrindData				_result_friend_data = new ResultFrindData();
		private List<EventPointCnvDataM>	_event_point_cnv_m_list = new List<EventPointCnvDataM>();
		private List<StdChara.CharaDataEx>	_rental_chara_data_list = new List<StdChara.CharaDataEx>();
		private List<EventPointRewardData>	_event_point_reward_data_list = new List<EventPointRewardData>();
		/// <summary>
		/// Each value has the form "league_id:division_id"; for example "3:12" is parsed by
		/// GetRentalUserDeepestDivisionM into league 3, division 12.
		/// </summary>
		private Dictionary<int,string>		_rental_user_id_deepest_division_id_map = new Dictionary<int,string>() ; // key:user_id番号
		/// <summary>
		/// Local position of the rarity sprite as laid out in the scene, captured once in
		/// StartScene; SetRewardWindow offsets from it so repeated calls do not accumulate.
		/// </summary>
		private Vector3						_chara_rarity_obj_base_pos = Vector3.zero ;

		// チュートリアルフェーズ
		private string				_end_adv_id = null ;
		/// <summary>
		/// Read from OpeningTutorial in InitScene and sent to the server as "is_tutorial" when the
		/// scene ends.
		/// </summary>
		private bool				_is_tutorial  = false;
		/// <summary>
		/// Becomes true when tmp_pre_end_coroutine (or UpdatePopUpWindow inside it) finishes;
		/// IsPreEndSceneOK returns it.
		/// </summary>
		private bool				_is_pre_end_scene = false ;
		/// <summary>
		/// Set directly in StartEndScene when an end ADV exists; otherwise it stays false until the
		/// end request in tmp_end_scene has completed.
		/// </summary>
		private bool				_is_end_scene = false ;
		
		//! シーンチュートリアル変数
		private GameObject			_tutorialMainObj = null;
		private TutorialMain		_tutorialMain = null;

		/// <summary>
		/// Static, so it keeps its value into the next instance of this scene; StartScene's skip
		/// branch reads it to pick which skip window to show, then overwrites it.
		/// </summary>
		private static bool _is_jump_adv = false;

		//! チュートリアル中か
		public bool					IsTutorial()
		{
			return (_is_tutorial) ;
		}

		//! シーンチュートリアルの開始
		public void				StartSceneTutorial(string a_tutorial_string)
		{
			// Any earlier tutorial object is destroyed first, so only one TutorialMain exists at a
			// time.
			DestroySceneTutorial();

			// Loaded from Resources rather than from the scene's asset bundle; the result of
			// Instantiate is cast with as, so a prefab of another type would leave
			// _tutorialMainObj null.
			_tutorialMainObj	= Instantiate(Resources.Load("Prefabs/Tutorial/TutorialMain")) as GameObject;
			_tutorialMain		= _tutorialMainObj.GetComponent<TutorialMain>();
					
			// The tutorial string is given to SetData before the first UpdateTutorial call.
			_tutorialMain.SetData(a_tutorial_string);
			_tutorialMain.UpdateTutorial();
		}
		public void				DestroySceneTutorial()
		{
			// Returns without doing anything when no tutorial object exists, so StartSceneTutorial
			// can call it unconditionally.
			if(_tutorialMainObj == null)
			{
				return;
			}

			// Both references are cleared after Destroy so the null check above detects that the
			// object is gone.
			Destroy(_tutorialMainObj);
			_tutorialMainObj = null;
			_tutorialMain = null;
		}

		//! スコアアタック報酬の取得
		public ScoreAttackUserDataICls GetScoreAttackUserDataICls()
		{
			return _score_attack_user_data_i_cls;
		}

		//! スコアアタック用報酬を取得
		public List< EventPointRewardData > GetEventPointRewardData()
		{
			return _event_point_reward_data_list ;
		}
		
		//! スコアアタック用報酬を設定
		public void SetEventPointRewardData( List< EventPointRewardData > event_point_reward_data_list )
		{
			_event_point_reward_data_list = event_point_reward_data_list ;
		}
		

		//! ドラゴンリーグ報酬の取得
		public DragonLeague2ResultData GetDragonLeagueResultData()
		{
			return _dragon_league_result_data;
		}

		//! リーグリザルトデータ取得
		public League2ResultDataI GetLeagueResultData()
		{
			return _league_result_data ;
		}

		//! 自分の情報を取得
		public League2UserInfoData GetMyUserData()
		{
			return _my_user_data ;
		}

		//! 対戦相手の情報を取得
		public League2UserInfoData GetTargetUserData()
		{
			return _target_user_data ;
		}

		//! リーグ大会マスターリングデータ取得
		public League2DivisionDataM GetDivisionDataM()
		{
			return _division_data_m ;
		}
		
		//! リーグ大会イベントデータ取得
		public League2DivisionDataI GetDivisionDataI()
		{
			return _division_data_i;
		}
		
		//! 交流戦イベントマスターリングデータ取得
		public Exhibition2DataM GetExhibitionDataM()
		{
			return _exhibition_data_m ;
		}
		
		//! 合併したリーグ大会イベントデータ取得
		public EventMasterData GetEventDataM()
		{
			// Exhibition results have no division master, so null is returned instead of reading
			// _division_data_m.
			if( _league_result_data.IsExhibition() == true )
			{
				return null ;
			}
			return _division_data_m.GetEventDataM();
		}

		//! レンタルしたオーナーのデータ取得
		public League2UserInfoData GetRentalOwnerData()
		{
			return _rental_owner_data ;
		}

		//! レンタル用pt報酬データを取得
		public RentalPointData GetRentalPointData()
		{
			return _rental_point_data ;
		}
		
		//! レンタルしたオーナーの報酬データ取得
		public RentalRewardDataM GetRentalRewardData( int reward_id )
		{
			// Returns null for an unknown reward id rather than throwing.
			if( _rental_reward_data_dic.ContainsKey( reward_id ) == true )
			{
				return _rental_reward_data_dic[ reward_id ] ;
			}
			return null ;
		}
		
		//! レンタルしたオーナーの一番上の大会報酬データを取得
		public League2DivisionDataM GetRentalUserDeepestDivisionM( int user_id )
		{
			// Returns null for users the server did not list in the map.
			if( _rental_user_id_deepest_division_id_map.ContainsKey( user_id ) == false )
			{
				return null ;
			}
			
			string		dic_val = _rental_user_id_deepest_division_id_map[ user_id ] ;
			// The value must contain a ':' with integers on both sides; int.Parse throws on any
			// other text.
			string[]	aryWork = dic_val.Split( ':' ) ;
			int			league_id = int.Parse( aryWork[ 0 ] ) ;
			int			division_id = int.Parse( aryWork[ 1 ] ) ;
			GameMgr	g = GameMgr.GetInstance() ;
			// A master record that GameMgr does not know yields null.
			League2DivisionDataM	division_m = g.GetLeagueDivisionDataM( league_id , division_id ) ;
			if( division_m != null )
			{
				// The caller gets the result of Clone followed by ClearILink, not the object
				// GameMgr handed back.
				division_m = division_m.Clone() ;
				division_m.ClearILink() ;
				return division_m ;
			}
						
			return null ;
		}
		
		//! イベントマスターデータのallリストを取得
		public List<EventPointCnvDataM> GetEventPointCnvMList()
		{
			return _event_point_cnv_m_list;
		}
		
		//! 結果画面で表示する報酬リストを取得
		public ResultFrindData GetResultFrindData()
		{
			return _result_friend_data ;
		}
		
		//! リーグリザルトキャラ情報から生成されたリストを取得
		public List< League2ResultCharaInfoData.Node > GetLeagueResultCharaInfoNodeList()
		{
			// Delegates through the result data, so this reflects whatever tmp_pre_startup loaded.
			return _league_result_data.GetResultCharaInfoData().GetCharaInfoNodeList() ;
		}
		
		public League2ResultCharaInfoData.Node GetLeagueResultCharaInfoNode(string globa_man_id)
		{
			// Looks up one node by its global man id in the result's chara info.
			return _league_result_data.GetResultCharaInfoData().GetCharaInfoNode(globa_man_id) ;
		}

		//! リーグリザルトキャラ情報を取得
		public League2ResultCharaInfoData GetLeagueResultCahraInfoData()
		{
			return _league_result_data.GetResultCharaInfoData() ;
		}

		public League2ResultEtcData GetLeagueResultEtcData()
		{
			return _league_result_data.GetResultEtcData() ;
		}
		
			
		/*!
		 * シーンの初期化を行う
		 * 
		 * @param なし
		 * @return なし(無し)
		 */
		public override
		void	InitScene()
		{
			// Captured before anything else so later requests can report tutorial mode.
			_is_tutorial  = Singleton<OpeningTutorial>.GetInstance().IsNowOpening();

			// 遷移で攻撃側かどうか取得する
			int param_id = GetParamInt(0 , 0);
			// An end ADV is considered only when transition parameter 0 is 0.
			if ( param_id == 0 )
			{
				string tmp_end_adv_id = League.StdLeagueResult.GetLeagueEndAdvId() ;
				if (!string.IsNullOrEmpty(tmp_end_adv_id) )
				{
					// An empty id or the "-1" sentinel leaves _end_adv_id null and falls through
					// to the normal startup.
					if( tmp_end_adv_id != "-1" )
					{
						_end_adv_id = tmp_end_adv_id ;
						// This check runs before tmp_pre_startup has filled _league_result_data.
						if ( _league_result_data.IsUseGameSkipTicket() == false )
						{
							// Startup is marked complete without fetching anything, so the scene
							// can start immediately and StartScene goes straight to StartADV.
							_is_startup_cmp = true ;
							return ;
						}
					}
				}
			}		
			
			// The normal path: startup completes only when tmp_pre_startup sets _is_startup_cmp.
			StartCoroutine( tmp_pre_startup() ) ;
		}


		/*!
		 * シーン開始可能かの判定
		 * 
		 * @param なし
		 * @return なし(無し)
		 */
		public override
				bool	IsStartSceneOK()
		{
			// The scene starts only after both the global menu and this scene's own loading have
			// finished.
			if ( GameMgr.GetInstance().IsFinishInitMenu() == false )
			{
				return false ;
			}
			
			return _is_startup_cmp ;
		}

		//! リーグリザルト：footerの表示非表示
		public void SetActiveFooterMenu(bool active)
		{
			// Toggles whichever footer the footer manager currently holds.
			GameMgr.GetInstance().GetFooterManager().GetNowFooter().gameObject.SetActive(active);
		}

		/*!
		 * シーンを開始する
		 * 
		 * @param なし
		 * @return なし(無し)
		 */
		public override
				void	StartScene()
		{
			//背景前に表示する絵差分ロード
			DelaySprite.RequestLoadImg("bg/bg.png");
			
			// Without a skip ticket the full result flow is built; with one, only the skip windows
			// are created.
			if ( _league_result_data.IsUseGameSkipTicket() == false )
			{
				// オーナーレベルアップ後にadvが存在するか確認
				bool is_adv = StartADV();

				// StartADV has already begun the level change, so no windows are built for this
				// instance.
				if( is_adv == true )
				{
					return ;
				}

				// Add_OR_GetComponent reuses an existing Item_Mira2EvPt on the object instead of
				// adding a second one.
				GameObject mira2_ev_pt_obj = Common.GetFindGameObj_formPath(this.gameObject, "Event_Mira2EvPt");
				_item_mira2_ev_pt_wnd = Common.Add_OR_GetComponent<Item_Mira2EvPt>(mira2_ev_pt_obj);

				// Each sub-window is added as a component on a named child, registered in
				// _sub_wnd_list and started with this instance as its data source; GetSubWnd only
				// finds windows registered here.
				SubWnd		sub_wnd = Common.GetFindGameObj_formPath( this.gameObject , "GameEndSet 1" ).AddComponent<SubWnd1>() ;
				_sub_wnd_list.Add( sub_wnd ) ;
				sub_wnd.Startup( this ) ;
				
				sub_wnd = Common.GetFindGameObj_formPath( this.gameObject , "CharaConfirmSet" ).AddComponent<SubWnd2>() ;
				_sub_wnd_list.Add( sub_wnd ) ;
				sub_wnd.Startup( this ) ;

				sub_wnd = Common.GetFindGameObj_formPath( this.gameObject , "RewardConfirmSet" ).AddComponent<SubWnd3>() ;
				_sub_wnd_list.Add( sub_wnd ) ;
				sub_wnd.Startup( this ) ;

				sub_wnd = Common.GetFindGameObj_formPath( this.gameObject , "FriendRequestSet 2" ).AddComponent<SubWnd4>() ;
				_sub_wnd_list.Add( sub_wnd ) ;
				sub_wnd.Startup( this ) ;

				// The footer stays hidden during the result flow; ActiveFooter turns it back on.
				SetActiveFooterMenu(false);

				_pop_up_window = Common.GetFindGameObj_formPath( this.gameObject , "dialog_league" ).GetComponent<League.LeaguePopUpWindow>();
				// The promotion popup starts hidden and is activated only by UpdatePopUpWindow.
				_pop_up_window.gameObject.SetActive( false );

				// SubWnd1 is the first window shown in the normal flow.
				SetActiveSubWnd( GetSubWnd<SubWnd1>() ) ;
			}
			else
			{
				// adv がありスキップする場合は、何もしない
				if( _end_adv_id == null )
				{
					SubWnd sub_wnd = Common.GetFindGameObj_formPath( this.gameObject , "SkipGameResult" ).AddComponent<SubWnd_GameSkip>() ;
					_sub_wnd_list.Add( sub_wnd ) ;
					sub_wnd.Startup( this ) ;
				}

				// Worked case: entering with an end ADV and _is_jump_adv false creates and shows
				// the SSP window, then stores true; on the next entry without an end ADV the
				// GameSkip window is created and shown, and the flag is stored back as false.
				if( _is_jump_adv == false )
				{
					SubWnd sub_wnd = Common.GetFindGameObj_formPath( this.gameObject , "SkipGameResultSsp" ).AddComponent<SubWnd_GameSkipSSP>() ;
					_sub_wnd_list.Add( sub_wnd ) ;
					sub_wnd.Startup( this ) ;

					SetActiveSubWnd( GetSubWnd<SubWnd_GameSkipSSP>() ) ;
				}
				else
				{
					SetActiveSubWnd( GetSubWnd<SubWnd_GameSkip>() ) ;
				}

				// Records for the next instance whether an end ADV was pending this time.
				_is_jump_adv = (_end_adv_id != null);
			}

			GameObject chara_rarity_obj = Common.GetFindGameObj_formPath( this.gameObject , "DialogRewardDetail/item_name/texts/Rarity" ) ;
			// The rarity object may be absent; the base position then stays Vector3.zero.
			if( chara_rarity_obj != null )
			{
				_chara_rarity_obj_base_pos = chara_rarity_obj.transform.localPosition ;
			}

			if ( _league_result_data.IsWinResult() == true )
			{
				GameObject paper_set = Common.GetFindGameObj_formPath(this.gameObject, "paper") ;
				// The "paper" object is only shown for a win.
				paper_set.SetActive(true) ;
			}

			// ゲーム進行状態を進める
			GameMgr.GetInstance().SetLeagueState( 7 ) ;
		}
		
		/// <summary>
		/// Returns true when an end ADV exists and its level load has been requested, telling
		/// StartScene to stop building this scene.
		/// </summary>
		public bool StartADV()
		{
			if( _end_adv_id != null )
			{
				// Uses the same fade timings as MoveNextScene.
				Adv.StdAdv.LoadLevel( _end_adv_id , "league2_result%1" , 0.2f , -0.2f ) ;
				return true ;
			}
			return false ;
		}
		
		/*!
		 * オーナーレベルアップポップアップウィンドウの更新
		 * 
		 * @param なし
		 * @return なし
		 */
		IEnumerator UpdateOwnerLvPopUpWindow()
		{
			// No popups are shown when an end ADV is pending, and the loading panel is left
			// untouched.
			if( _end_adv_id != null )
			{
				yield break ;
			}

			//オーナーレベルが上昇した演出
			League2ResultEtcData league_etc_data = GetLeagueResultEtcData() ;
			
			// Without etc data there is nothing to compare, so all three popup kinds are skipped.
			if( league_etc_data == null )
			{
				yield break ;
			}
			
			GameMgr game_mgr = GameMgr.GetInstance() ;
			
			// The loading panel is hidden while the popups play and restored at the end; the early
			// exits above leave it as it was.
			game_mgr.EndLoadingPanel() ;
			
			GameObject owner_lv_up_obj = Common.GetFindGameObj_formPath(this.gameObject, "owner_lvup") ;			
			
			int before_lv = league_etc_data.GetBeforeOwnerLevel();
			int after_lv = league_etc_data.GetAfterOwnerLevel();
			// The popup appears only when the level changed; the text shows the new level and
			// current/maximum stamina, for example "45/120".
			if( before_lv != after_lv )
			{
				AudioManager.PlaySe( "se_0104" , null , false , null ) ;
				owner_lv_up_obj.SetActive( true ) ;
				GameObject owner_lv_obj = Common.GetFindGameObj_formPath( owner_lv_up_obj , "animation_base" ) ;			
				Common.SetFindTextVal2( owner_lv_obj , "OwnerLv/_dytext_owner_lv" , after_lv.ToString() , 0 ) ;
				// UserData.cs を参照しています。
				// UserData.cs に書かれている通りにスタミナの最大値、現在値が定義されています
				// 単純に最大値、現在値を取得するだけなら'UserData'を活用するべき
				int act_max = UserData.GetMotivationMax( false ) ;
				int act = UserData.GetMotivationNow( false ) ;
				Common.SetFindTextVal2( owner_lv_obj , "_dytext_actionP" , act.ToString() + "/" + act_max.ToString() , 0 ) ;
				
				Animator owner_lv_up_anim = Common.GetFindGameObj_formPath( owner_lv_up_obj , "animation_base" ).GetComponent<Animator>() ;
				// Polls layer 0 once per frame until normalizedTime passes 1.0, meaning the
				// current state has played through once.
				while( true )
				{
					AnimatorStateInfo		animInfo = owner_lv_up_anim.GetCurrentAnimatorStateInfo( 0 ) ;
					// 再生が終了したか確認
					if( animInfo.normalizedTime > 1.0f )
					{
						break ;
					}
					yield return null ;
				}
				// The popup is hidden after the animation, before the friend popup can start.
				owner_lv_up_obj.SetActive( false ) ;
				// 報酬を受け取ることでレベルアップ表示に必要な情報は更新され、リーグリザルト画面に遷移されてきた
				// ユーザー情報(UserInfo)をキャッシュしていることでレベルアップ表示がされないので、
				// ユーザー情報のキャッシュを削除
				string phpUrl = Common.RequestDomain + "web/ownerroom/get_onwer_room_first.php";
				Singleton<DataCache>.GetInstance().removeCache(phpUrl);
			}
			
			
			GameObject owner_add_friend_obj = Common.GetFindGameObj_formPath(this.gameObject, "owner_lvup_addFriend");

			int before_friend_num = league_etc_data.GetBeforeOwnerFriendNum();
			int after_friend_num = league_etc_data.GetAfterOwnerFriendNum();
			
			// Same play-and-wait pattern for a change in the friend limit, showing the before and
			// after counts.
			if( before_friend_num != after_friend_num )
			{
				AudioManager.PlaySe( "se_0102" , null , false , null ) ;
				owner_add_friend_obj.SetActive( true ) ;
				GameObject friend_num_obj = Common.GetFindGameObj_formPath(owner_add_friend_obj, "animation_base");
				Common.SetFindTextVal2( friend_num_obj , "_dytext_frined_count_before" , before_friend_num.ToString() , 0 ) ;
				Common.SetFindTextVal2( friend_num_obj , "_dytext_friend_cound_after" , after_friend_num.ToString() , 0 ) ;
				Animator owner_add_friend_anim = Common.GetFindGameObj_formPath( owner_add_friend_obj , "animation_base" ).GetComponent<Animator>() ;
				while( true )
				{
					AnimatorStateInfo		animInfo = owner_add_friend_anim.GetCurrentAnimatorStateInfo( 0 ) ;
					// 再生が終了したか確認
					if( animInfo.normalizedTime > 1.0f )
					{
						break ;
					}
					yield return null ;
				}
				owner_add_friend_obj.SetActive( false ) ;
			}
				
			// Formation unlock popups run after the friend popup, whether or not the level or
			// friend count changed.
			yield return StartCoroutine(tmp_unlcok_formation_popup_coroutine());
			
			// Restores the loading panel hidden by EndLoadingPanel above.
			GameMgr.GetInstance().StartLoadingPanel() ;
		}
		

		/*!
		 * オーナー変形スロット解放ポップアップウィンドウの更新
		 * 
		 * @param なし
		 * @return なし
		 */
		public IEnumerator tmp_unlcok_formation_popup_coroutine()
		{
			// One popup object is reused for every unlocked formation, shown and hidden once per
			// id.
			GameObject formation_release_obj = Common.GetFindGameObj_formPath(this.gameObject, "owner_lvup_formationRelease");

			League2ResultEtcData league_result_etc_data = _league_result_data.GetResultEtcData() ;
			// Ids run in the order returned by GetUnlockFormationIdAry; each popup finishes before
			// the next starts.
			foreach(int formation_id in league_result_etc_data.GetUnlockFormationIdAry())
			{
				GameLib.FormationMasterData.NODE formation_data = GameMgr.GetInstance().GetFormationMasterData().GetFormationDataNode(formation_id);
				// Ids with no master node are skipped without a popup or sound.
				if( formation_data == null ) {
					continue;
				}
				AudioManager.PlaySe( "se_0106" , null , false , null ) ;
				formation_release_obj.SetActive( true ) ;
				// The formation's _type string is the text displayed.
				string formation_str = formation_data._type;
				GameObject formation_num_obj = Common.GetFindGameObj_formPath(formation_release_obj, "animation_base");
				Common.SetFindTextVal2( formation_num_obj , "text_action" , formation_str , 0 ) ;
				Animator formation_release_anim = Common.GetFindGameObj_formPath( formation_release_obj , "animation_base" ).GetComponent<Animator>() ;
				// Same completion check as the owner level-up popup: wait until normalizedTime on
				// layer 0 exceeds 1.0.
				while( true )
				{
					AnimatorStateInfo		animInfo = formation_release_anim.GetCurrentAnimatorStateInfo( 0 ) ;
					// 再生が終了したか確認
					if( animInfo.normalizedTime > 1.0f )
					{
						break ;
					}
					yield return null ;
				}
				formation_release_obj.SetActive( false ) ;
			}
		}

		/*!
		 * フォーメーションポップアップウィンドウの更新
		 * 
		 * @param なし
		 * @return なし
		 */
		IEnumerator UpdatePopUpWindow()
		{
			// Only called after tmp_pre_end_coroutine has confirmed both strings are non-empty and
			// _division_data_m is non-null.
			string	title = _division_data_m._popup_promote_title ;
			string	detail = _division_data_m._popup_promote_detail ;
			bool	is_end = false ;
			GameMgr.GetInstance().EndLoadingPanel() ;
			
			_pop_up_window.gameObject.SetActive( true );
			// The callback given to SetPopUpData2 is the only thing that sets is_end, so the
			// coroutine waits until the popup reports it was closed.
			_pop_up_window.SetPopUpData2( title , detail , delegate()
			{
				is_end = true ;
			}
			);
			_pop_up_window.GetPopUpConfirm().ShowWindow( title , detail ) ;
			while( is_end == false )
			{
				yield return null ;
			}			
			// The loading panel is restored only after the popup is dismissed.
			GameMgr.GetInstance().StartLoadingPanel() ;
			
			// Also set by the caller afterwards; either way the pre-end phase is complete once the
			// popup closes.
			_is_pre_end_scene = true ;
			
			yield break ;
		}
		
		//! SDキャラの位置を初期化する
		public void StartUpSDCharaPos()
		{
			GameObject sd_chara = Common.GetFindGameObj_formPath( this.gameObject , "SDChara" ) ;
			// Puts the SD chara at y = -0.28 so UpdateSDCharaPos can slide it up to 0.
			sd_chara.transform.localPosition = new Vector3( sd_chara.transform.localPosition.x , -0.28f , sd_chara.transform.localPosition.z ) ;
		}
		
		//! SDキャラの位置を更新する
		public IEnumerator UpdateSDCharaPos()
		{
			GameObject sd_chara = Common.GetFindGameObj( this.gameObject , "SDChara" ) ;
			// The rise is computed from -0.28 whatever the object's actual starting height, so
			// StartUpSDCharaPos is meant to run first.
			float adjust_pos_y = -0.28f;
			// Adds 0.05 per frame and clamps at 0: -0.28 goes to -0.23, -0.18, -0.13, -0.08,
			// -0.03, then 0.02 clamps to 0, so the chara arrives after six frames and the loop
			// ends.
			while( sd_chara.transform.localPosition.y < 0 )
			{
				float move_pos_y = 0.05f;
				Vector3 tmp_sd_position = sd_chara.transform.localPosition;
				
				adjust_pos_y += move_pos_y;
				if( adjust_pos_y > 0 )
				{
					adjust_pos_y = 0;
				}
				sd_chara.transform.localPosition = new Vector3(tmp_sd_position.x , adjust_pos_y , tmp_sd_position.z) ;
				yield return null ;
			}
			yield return null ;
		}
		
		private IEnumerator tmp_end_scene()
		{
			// A fresh loader per request; the single request is tagged
			// "exe_result_end_league_game" and read back by that tag.
			HttpLoader				http_loader = new HttpLoader() ;

			http_loader.Startup() ;

			Dictionary<string , object>		query = new Dictionary<string, object>() ;

			query.Add( "league_man_id" , _league_result_data.GetLeagueManId() ) ;
			// The tutorial flag is sent as 1 or 0.
			query.Add( "is_tutorial"   , IsTutorial() ? 1 : 0 ) ;
			http_loader.AddRequest( "exe_result_end_league_game" , Common.GetWebServerURL("web/league2/exe_result_end_league_game.php") , query , HttpRequest2.SIMPLE_MODE.NONE , true ) ;

			http_loader.StartRequest() ;
			
			// Waits one frame at a time until every queued request on this loader is done.
			while( http_loader.IsCmpAll() == false )
			{
				yield return null ;
			}
			
			Dictionary<string , object>		res_data = http_loader.GetResponceData( "exe_result_end_league_game" ) ;

			// レビュー促し判定
			if (res_data.ContainsKey("is_go_review")) {
				int val = 0;
				// The value goes through ToString and TryParse, so numeric and string forms both
				// work and a non-numeric value is ignored.
				if (int.TryParse(res_data["is_go_review"].ToString(), out val)) {
					UserInfo _UserInfo = Singleton<UserInfo>.GetInstance();
					_UserInfo.ReviewFlg = val;
				}
			}

			// Set only after the response is handled, so IsEndSceneOK holds the transition until
			// the end request has finished.
			_is_end_scene = true ;
		}


		public void MoveNextScene( string scene_name )
		{
			// Scene change with the same fade timings StartADV uses.
			FadeManager.instance.LoadLevel( scene_name , 0.2f , -0.2f ) ;
		}
		
		//! フッターを有効にする
		public void ActiveFooter()
		{
			// Counterpart of SetActiveFooterMenu(false) in StartScene.
			GameMgr.GetInstance().GetFooterManager().GetNowFooter().gameObject.SetActive( true ) ;
		}
		
		/*!
		 * シーンの終了前に必要な処理を行う
		 * 
		 * @param なし
		 * @return なし
		 */
		protected override 
				void	StartPreEndScene()
		{
			// The pre-end work runs as a coroutine; IsPreEndSceneOK stays false until it sets
			// _is_pre_end_scene.
			StartCoroutine( tmp_pre_end_coroutine() ) ;
		}
		
		/*!
		 * シーンの終了前処理が出来るかの判定
		 * 
		 * @param なし
		 * @return bool	シーン遷移できるならtrue
		 */
		public override 
				bool	IsPreEndSceneOK()
		{
			// Set by tmp_pre_end_coroutine or UpdatePopUpWindow.
			return _is_pre_end_scene ;
		}

		/*!
		 * シーンの終了前コルーチン
		 * 
		 * @return なし(無し)
		 */
		private IEnumerator tmp_pre_end_coroutine()
		{
			//オーナーレベルが上昇したら表示
			yield return StartCoroutine(UpdateOwnerLvPopUpWindow());
			
			// リーグ昇格報酬の取得確認と取得
			if( _league_result_data != null && _league_result_data.IsWinChampionShip() )
			{
				if (_division_data_i != null)
				{
					if( _division_data_i._championship_num == 1 )
					{
						if( _division_data_m != null )
						{
							if (!string.IsNullOrEmpty(_division_data_m._popup_promote_title) 
								&& !string.IsNullOrEmpty(_division_data_m._popup_promote_detail))
							{
								GameMgr		game_mgr = GameMgr.GetInstance() ;
								// When an unlock league id exists, the locally saved selection
								// moves one league up, for example from league 2 to 3, before the
								// popup shows.
								if( _division_data_m._unlock_league_id >= 0 )
								{
									game_mgr.Loacl_data._select_league_id = _division_data_m._league_id + 1 ;
									game_mgr.Loacl_data.Save() ;
								}
							
								// Waits for the player to dismiss the promotion popup.
								yield return StartCoroutine( UpdatePopUpWindow() ) ;
							}
						}
					}
				}
			}
			
			// Marks the pre-end phase complete whether or not any popup was shown.
			_is_pre_end_scene = true ;
			
			yield return null ;
		}
		
		/*!
		 * シーンの終了を開始する
		 * 
		 * @param なし
		 * @return なし
		 */
		public override 
				void	StartEndScene()
		{
			// With an end ADV pending, no end request is sent and the scene may leave immediately.
			if( _end_adv_id != null )
			{
				_is_end_scene = true ;
				return ;
				
			}
			else
			{
				// Reset first so IsEndSceneOK stays false until tmp_end_scene completes.
				_is_end_scene = false ;
				StartCoroutine( tmp_end_scene() ) ;
			}
		}
		
		/*!
		 * シーン遷移できるかの判定
		 * 
		 * @param なし
		 * @return bool	シーン遷移できるならtrue
		 */
		public override 
				bool	IsEndSceneOK()
		{
			// Reports the flag set in StartEndScene or tmp_end_scene.
			return _is_end_scene ;
		}
		

		/// <summary>
		/// Compares exact runtime types, so a subclass of T does not match; returns the first match
		/// in creation order, or null when StartScene did not create that window.
		/// </summary>
		public SubWnd GetSubWnd< T >()	where T : SubWnd
		{
			for( int i = 0 ; i < _sub_wnd_list.Count ; ++ i )
			{
				if( _sub_wnd_list[ i ].GetType() == typeof( T ) )
				{
					return _sub_wnd_list[ i ] ;
				}
			}
			
			return null ;
		}

		public void SetActiveSubWnd( SubWnd next_wnd )
		{
			if( _active_sub_wnd != null )
			{
				// The previous window is hidden before the next one is activated and started.
				_active_sub_wnd.SetActive( false ) ;
			}
			// next_wnd must not be null; it is activated before StartWnd runs.
			next_wnd.SetActive( true ) ;
			next_wnd.StartWnd() ;
			
			_active_sub_wnd = next_wnd ;
		}
				
		/*!
		 * シーンの破棄を行う
		 * 
		 * @param なし
		 * @return なし(無し)
		 */
		public override 
				void	DestoryScene()
		{
			GameAssetMgr		asset_mgr = GameAssetMgr.GetInstance() ;

			// Releases every asset requested under ASSET_CTRL_KEY during tmp_pre_startup.
			asset_mgr.ReleaseAsset( ASSET_CTRL_KEY , false ) ;
			
			// Walks the same _load_se array that tmp_pre_startup loaded, so loads and unloads stay
			// paired entry for entry.
			foreach( string se in _load_se )
			{
				AudioManager.UnloadSe( se ) ;
			}
		}
		
		// private メソッド ----------------------------

		/*!
		 * 前処理コルーチン
		 * 
		 * @param なし
		 * @return なし(無し)
		 */
		private IEnumerator tmp_pre_startup()
		{
			GameAssetMgr	asset_mgr = GameAssetMgr.GetInstance() ;

			GameMgr	game_mgr = GameMgr.GetInstance() ;
			// The menu request is started alongside this scene's request; InitStartMenu runs only
			// after the result request has completed.
			game_mgr.RequestMenuResponse() ;
			
			HttpLoader				http_loader = new HttpLoader() ;
			http_loader.Startup() ;

			Dictionary<string , object>		query = new Dictionary<string, object>() ;
			
			// The result request sends an empty query.
			http_loader.AddRequest( "get_league_data" , Common.GetWebServerURL("web/league2/get_league_result_data.php") , query , HttpRequest2.SIMPLE_MODE.NONE , true ) ;
			
			http_loader.StartRequest() ;
			
			while( http_loader.IsCmpAll() == false )
			{
				yield return null ;
			}

			game_mgr.InitStartMenu() ;
			game_mgr.InitFooterManager( MenuHiddenFooterManager.FooterType.Common ) ;
			
			// Every block below is optional and runs only if its key is present; the explicit
			// casts throw if a present value is not a dictionary.
			Dictionary<string , object>		res_data = http_loader.GetResponceData( "get_league_data" ) ;

			//リーグリザルトデータ取得
			if( res_data.ContainsKey( "league_result_data" ) == true )
			{
				_league_result_data.SetData_fromMetaObj( (Dictionary<string , object>)res_data[ "league_result_data" ] ) ;
			}

			//リーグユーザー情報取得
			if( res_data.ContainsKey( "my_user_info_data" ) == true )
			{
				_my_user_data.SetData_fromMetaObj( (Dictionary<string , object>)res_data[ "my_user_info_data" ] ) ;
			}
			
			//対戦相手ユーザー情報取得
			if( res_data.ContainsKey( "target_user_info_data" ) == true )
			{
				_target_user_data.SetData_fromMetaObj( (Dictionary<string , object>)res_data[ "target_user_info_data" ] ) ;
			}

			// リーグイベントデータ取得
			if( res_data.ContainsKey( "division_data_i" ) == true )
			{
				_division_data_i = new League2DivisionDataI() ;
				_division_data_i.SetData_fromMetaObj( (Dictionary<string , object>)res_data[ "division_data_i" ] ) ;
				// Master records are looked up only for non-exhibition divisions, and then linked
				// to each other and to this instance data.
				if (!_division_data_i.IsExhibition())
                {
                    _division_data_m = game_mgr.GetLeagueDivisionDataM(_division_data_i._league_id, _division_data_i._division_id);
                    _league_data_m = game_mgr.GetLeagueDataM(_division_data_i._league_id);

                    _division_data_m.SetLeagueDataM(_league_data_m);
                    _division_data_m.SetDivisionDataI(_division_data_i);
                }
			}
			
			//交流イベントデータ取得
			if( res_data.ContainsKey( "exhibition_data" ) == true )
			{
				_exhibition_data_m = new Exhibition2DataM() ;
				_exhibition_data_m.SetData_fromMetaObj( (Dictionary<string , object>)res_data[ "exhibition_data" ] ) ;
			}

			//リーグユーザー情報取得
			if( res_data.ContainsKey( "rental_owner_data" ) == true )
			{
				_rental_owner_data = new League2UserInfoData() ;
				_rental_owner_data.SetData_fromMetaObj( (Dictionary<string , object>)res_data[ "rental_owner_data" ] ) ;
			}

			if( res_data.ContainsKey( "rental_point_data" ) == true )
			{
				_rental_point_data = new RentalPointData() ;
				_rental_point_data.SetData_fromMetaObj( (Dictionary<string , object>)res_data[ "rental_point_data" ] ) ;
			}
			
			if( res_data.ContainsKey( "rental_reward_data_ary" ) == true )
			{
				// The rental rewards arrive as a dictionary whose values are the reward records;
				// the keys are not used.
				Dictionary< string , object >	reward_data_ary = res_data[ "rental_reward_data_ary" ] as Dictionary< string , object > ;
				foreach( object node in reward_data_ary.Values )
				{
					RentalRewardDataM	reward_data = new RentalRewardDataM() ;
					reward_data.SetData_fromMetaObj( (Dictionary<string , object>)node ) ;
					_rental_reward_data_dic.Add( reward_data.GetRewardId() , reward_data ) ;
				}
			}
			
			//レンタルキャラを取得
			if (res_data.ContainsKey("rental_chara_data_ary"))
			{
				IDictionary< string , object >		work_ary = res_data["rental_chara_data_ary"] as IDictionary< string , object > ;
				foreach( KeyValuePair<string , object> node in work_ary )
				{
					// Every entry becomes a CharaDataEx in the rental list that GetCharaDataEx
					// searches.
					StdChara.CharaDataEx data = new StdChara.CharaDataEx( node.Value as Dictionary<string, object> , true ) ;
					_rental_chara_data_list.Add(data) ;
				}
			}


			if( res_data.ContainsKey( "rental_user_id_deepest_division_id_map" ) == true )
			{
				IDictionary< string , object >	work_ary = res_data[ "rental_user_id_deepest_division_id_map" ] as IDictionary< string , object > ;
				foreach( KeyValuePair< string , object > node in work_ary )
				{
					// Keys are user ids as strings; int.Parse throws on a non-numeric key, and
					// Dictionary.Add on a duplicate one.
					int		tmp_user_id = int.Parse( node.Key ) ;
					_rental_user_id_deepest_division_id_map.Add( tmp_user_id , node.Value.ToString() ) ;
				}
			}
			
			//リーグイベントポイント報酬情報取得
			if (res_data.ContainsKey("event_point_reward_data_ary"))
			{
				IDictionary< string , object >		work_ary = res_data["event_point_reward_data_ary"] as IDictionary< string , object > ;
				foreach( KeyValuePair<string , object> node in work_ary )
				{
					EventPointRewardData data = new EventPointRewardData( ) ;
					data.SetData_fromMetaObj( node.Value as IDictionary<string,object> ) ;
					_event_point_reward_data_list.Add(data);
				}
				
				//リーグイベントで獲得した報酬を、報酬一覧に追加
				if (_event_point_reward_data_list.Count > 0)
				{
					// Rewards gained from event points are appended to the result's all-reward
					// list here, before GetRewardItemAllList is read below, so their icons are
					// preloaded with the rest.
					for (int i = 0; i < _event_point_reward_data_list.Count; i++)
					{
						List<RewardNode> tmp_reward_node_list = _event_point_reward_data_list[i]._item_data_list;
						if (tmp_reward_node_list.Count > 0)
						{
							_league_result_data.AddEventRewardToRewardAllList( tmp_reward_node_list ) ;
						}
					}
				}
			}
			
			//フレンドリクエストデータ取得
			if( res_data.ContainsKey( "friend_data" ) == true )
			{
				// Replaces the default empty friend data created at field initialisation.
				_result_friend_data = new ResultFrindData() ;
				_result_friend_data.SetData_fromMetaObj( (Dictionary<string , object>)res_data[ "friend_data" ] ) ;
			}

			// スコアアタック報酬情報取得
			if (res_data.ContainsKey("score_attack_user_data_i_cls"))
			{
				_score_attack_user_data_i_cls = new ScoreAttackUserDataICls() ;
				_score_attack_user_data_i_cls.SetData_fromMetaObj((Dictionary<string, object>)res_data["score_attack_user_data_i_cls"]);
			}


			// ドラゴンリーグ結果情報取得
			if (res_data.ContainsKey("dragon_league_data"))
			{
				_dragon_league_data = new DragonLeague2Data();
				_dragon_league_data.SetDragonLeagueData((Dictionary<string, object>)res_data["dragon_league_data"]);
			}


			// ドラゴンリーグ結果情報取得
			if (res_data.ContainsKey("dragon_league_result_data"))
			{
				_dragon_league_result_data = new DragonLeague2ResultData();
				_dragon_league_result_data.SetData_fromMetaObj((Dictionary<string, object>)res_data["dragon_league_result_data"]);
			}


			//リーグイベント告知バナー取得
			if( res_data.ContainsKey( "event_point_cnv_data_m_ary" ) == true )
			{
				IDictionary< string , object >		work_ary = res_data[ "event_point_cnv_data_m_ary" ] as IDictionary< string , object > ;
				foreach( KeyValuePair<string , object> node in work_ary )
				{
					EventPointCnvDataM data = new EventPointCnvDataM() ;
					data.SetData_fromMetaObj( node.Value as IDictionary<string , object> ) ;
					_event_point_cnv_m_list.Add( data ) ;
				}
			}
			
			// Requests the background assets under the same key; SetupBG runs only after the wait
			// below.
			LoadBGAsset( ASSET_CTRL_KEY ) ;

			// キャラアイコンロード
			asset_mgr.StartLoadAsset_CharaIcon( this , _my_user_data.GetCaptainCharaId() , _my_user_data.GetCaptainCharaPose() , _my_user_data.GetCaptainCharaCostume() , ASSET_CTRL_KEY ) ;
			asset_mgr.StartLoadAsset_CharaIcon( this , _target_user_data.GetCaptainCharaId() , _target_user_data.GetCaptainCharaPose() , _target_user_data.GetCaptainCharaCostume() , ASSET_CTRL_KEY ) ;
			if( _rental_owner_data != null )
			{
				asset_mgr.StartLoadAsset_CharaIcon( this , _rental_owner_data.GetCaptainCharaId() , _rental_owner_data.GetCaptainCharaPose() , _rental_owner_data.GetCaptainCharaCostume() , ASSET_CTRL_KEY ) ;
			}
			
			League2ResultCharaInfoData	chara_info_data	= _league_result_data.GetResultCharaInfoData() ;
			string			mvp_g_man_id	= _league_result_data.GetResultCharaInfoData().GetMvpCharaGlobalManId() ;
			List< League2ResultCharaInfoData.Node >	node_list = 	chara_info_data.GetCharaInfoNodeList() ;
			for( int i = 0 ; i < node_list.Count ; i ++ )
			{
				League2ResultCharaInfoData.Node	node = node_list[ i ] ;
				
				// Empty slots are skipped.
				if( node.IsEmpty() == true )
				{
					continue ;
				}

				asset_mgr.StartLoadAsset_CharaIcon( this , node.GetCharaId() , node.GetPose() , node.GetCostume() , ASSET_CTRL_KEY ) ;
				
				// Only the MVP gets its full model and serif data loaded; the coroutine waits for
				// the serif load to finish before checking the next node.
				if( node.IsMvp() == true )
				{
					asset_mgr.StartLoadAsset_Chara( this , node.GetCharaId() , node.GetPose() , node.GetCostume() , ASSET_CTRL_KEY ) ;

					List< int >		tmp_chara_id_list = new List<int>();
					tmp_chara_id_list.Add( node.GetCharaId() ) ;
					NaviChara.LoadSerifData( this , tmp_chara_id_list, -1, false );
					while( NaviChara.IsLoadingSerifData() == true )
					{
						yield return null ;
					}
				}
			}
			
			//報酬一覧アイコンをロード
			List< RewardNode >	reward_item_list = _league_result_data.GetRewardItemAllList() ;
			asset_mgr.StartLoadAsset_Item(this, 6, ASSET_CTRL_KEY);
			for( int i = 0 ; i < reward_item_list.Count ; i ++ )
			{
				RewardNode	data = reward_item_list[ i ] ;
				int[]		id_ary = data.CreateIconIdAry() ;
				// Reward charas get both icon and model loaded from the CreateIconIdAry values
				// (id, pose, costume); item, G and VC rewards load an item icon by id; other types
				// load nothing.
				switch( data._type )
				{
				case ObjectManager.OBJ_TYPE.CHARA:
					Dictionary< string , int >	chara = StdChara.CharaFormat( data._id ) ;
					asset_mgr.StartLoadAsset_CharaIcon( this , id_ary[ 0 ] , id_ary[ 1 ] , id_ary[ 2 ] , ASSET_CTRL_KEY ) ;
					asset_mgr.StartLoadAsset_Chara( this , id_ary[ 0 ] , id_ary[ 1 ] , id_ary[ 2 ] , ASSET_CTRL_KEY ) ;
					break ;
				case ObjectManager.OBJ_TYPE.ITEM:
				case ObjectManager.OBJ_TYPE.G:
				case ObjectManager.OBJ_TYPE.VC:
					asset_mgr.StartLoadAsset_Item( this , id_ary[ 0 ] , ASSET_CTRL_KEY ) ;
					break ;
				}
			}

			// レンタルオーナー報酬読み込み
			foreach( int reward_id in _rental_reward_data_dic.Keys )
			{
				// Only the first object of each rental reward list is preloaded.
				List< ObjectData >	reward_data = GameMgr.GetInstance().ConvertObjectDataList( _rental_reward_data_dic[ reward_id ].GetRewardList() , true ) ;
				if( reward_data.Count > 0 )
				{
					switch( (ObjectManager.OBJ_TYPE)reward_data[ 0 ]._type )
					{
					case ObjectManager.OBJ_TYPE.CHARA:
						Dictionary< string , int >	chara = StdChara.CharaFormat( reward_data[ 0 ]._id ) ;
						// The chara id, pose and costume come from the keys that
						// StdChara.CharaFormat returns.
						asset_mgr.StartLoadAsset_CharaIcon( this , chara[ "chara_id" ] , chara[ "pose" ] , chara[ "costume" ] , ASSET_CTRL_KEY ) ;
						asset_mgr.StartLoadAsset_Chara( this , chara[ "chara_id" ] , chara[ "pose" ] , chara[ "costume" ] , ASSET_CTRL_KEY ) ;
						break ;
					case ObjectManager.OBJ_TYPE.ITEM:
					case ObjectManager.OBJ_TYPE.G:
					case ObjectManager.OBJ_TYPE.VC:
						asset_mgr.StartLoadAsset_Item( this , reward_data[ 0 ]._id , ASSET_CTRL_KEY ) ;
						break ;
					}
				}
			}

			League2EventLeagueInfoData	elid = _league_result_data.GetEventLeagueInfoData() ;
			//イベント報酬用に対戦者のキャラアイコンを読み込み
			//「es_la_a_002_0201_0100_3.png」のような形式
			List< League2EventLeagueInfoData.Node >		elid_node_list = elid.GetNodeList() ;
			// Opponent chara icons for the event league nodes are requested without checking that
			// they exist.
			for( int i = 0 ; i < elid_node_list.Count ; i ++ )
			{
				League2EventLeagueInfoData.Node		elid_node = elid_node_list[ i ] ;
				//アイコンの存在チェックはしない
				asset_mgr.StartLoadAsset_CharaIcon( this , elid_node.GetCharaId() , elid_node.GetCharaPose() , elid_node.GetCharaCostume() , ASSET_CTRL_KEY ) ;
			}
			
			List< GameLib.ObjectData >	obj_list = elid.CreateAllObjectDataList() ;
			for( int i = 0 ; i < obj_list.Count ; i ++ )
			{
				GameLib.ObjectData	tmp_obj = obj_list[ i ] ;
				// VC and G rewards load fixed item ids instead of the object's own id; charas load
				// only an icon, and item rewards load their own id.
				switch( (ObjectManager.OBJ_TYPE)tmp_obj._type )
				{
				case ObjectManager.OBJ_TYPE.CHARA:
					asset_mgr.StartLoadAsset_CharaIcon( this , tmp_obj._id , tmp_obj._chara_pose , tmp_obj._chara_costume , ASSET_CTRL_KEY ) ;
					break ;
				case ObjectManager.OBJ_TYPE.VC:
					asset_mgr.StartLoadAsset_Item( this , 1 , ASSET_CTRL_KEY ) ;
					break ;
				case ObjectManager.OBJ_TYPE.G:
					asset_mgr.StartLoadAsset_Item( this , 4 , ASSET_CTRL_KEY ) ;
					break ;
				case ObjectManager.OBJ_TYPE.ITEM:
					asset_mgr.StartLoadAsset_Item( this , tmp_obj._id , ASSET_CTRL_KEY ) ;
					break ;
				}
			}

			GameAssetMgr.GetInstance().StartLoadAsset_Ssp( this , "ssp_obretia1406_tokkun_anim01" , ASSET_CTRL_KEY ) ;

			// Sound effects load in parallel with the assets requested above.
			foreach( string se in _load_se )
			{
				AudioManager.LoadSe( se ) ;
			}
			
			// Startup finishes only when every asset under ASSET_CTRL_KEY has loaded and the
			// AudioManager reports its loading finished.
			while( asset_mgr.IsEndLoadAsset( ASSET_CTRL_KEY ) == false )
			{
				yield return null ;
			}
			
			while( SingletonMonoBehaviour2<AudioManager>.GetInstance().IsLoadingEnd() == false )
			{
				yield return null ;
			}
			SetupBG();
			
			// Lets IsStartSceneOK pass once the menu is also ready.
			_is_startup_cmp = true ;
			yield return null ;
		}

		//指定ユーザーが所持しているキャラゲット(QRロードのキャラか確認する時に使用)
		public StdChara.CharaDataEx GetCharaDataEx(int owner_user_id, int chara_man_id)
		{
			// Charas of the logged-in user come from GameMgr; any other owner is looked up in the
			// rental list.
			int my_user_id = UserData.GetUserId();
			//自分の情報
			if (owner_user_id == my_user_id)
			{
				return GameMgr.GetInstance().GetCharaData(chara_man_id);
			}
			
			//ほか情報
			for (int i=0; i<_rental_chara_data_list.Count; i++)
			{
				StdChara.CharaDataEx node = _rental_chara_data_list[i];
				if (node._user_id == owner_user_id && node._man_id == chara_man_id)
				{
					return node;
				}
			}
			
			return null;
		}

		
		/// <summary>
		/// Pairs a reward with the category it was earned under, so the detail window can label it.
		/// </summary>
		public class WorkRewardData
		{
			public enum TYPE
			{
				NONE ,				//!< 無し
				CHAMPIONSHIP ,		//!< 優勝報酬
				WIN ,				//!< 勝利報酬
				MANUAL ,			//!< マニュアル報酬
				JOIN ,				//!< 参加報酬
			} ;
			
			private TYPE		_type ;
			
			private RewardNode	_reward ;
			
			public WorkRewardData( TYPE type , RewardNode reward )
			{
				_type = type ;
				_reward = reward ;
			}
			
			public  string GetTypeName()
			{
				// NONE and any unlisted value produce an empty label.
				string		work_name = string.Empty ;
				switch( _type )
				{
				case TYPE.CHAMPIONSHIP :
					work_name = "優勝報酬" ;
					break ;
				case TYPE.WIN :
					work_name = "勝利報酬" ;
					break ;
				case TYPE.MANUAL :
					work_name = "マニュアル報酬" ;
					break ;
				case TYPE.JOIN :
					work_name = "参加報酬" ;
					break ;
				}
				
				return work_name ;
			}
			
			
			//! 空だったらtrue
			public bool IsEmpty()
			{
				// A WorkRewardData without a reward counts as empty.
				if( _reward == null )
				{
					return true ;
				}
				
				return false ;
			}
			
			public TYPE GetRewardType()
			{
				return _type ;
			}
			
			public RewardNode GetReward()
			{
				return _reward ;
			}
		}

		//! 報酬詳細ウィンドウを表示する
		public void SetRewardWindow(WorkRewardData reward_data)
		{
			GameMgr game_mgr = GameMgr.GetInstance();
			RewardNode reward = reward_data.GetReward();
			GameObject reward_window = Common.GetFindGameObj_formPath(this.gameObject, "DialogRewardDetail");

			GameObject chara_model_obj = Common.GetFindGameObj_formPath(reward_window, "NaviChara");
			GameObject large_icon_obj = Common.GetFindGameObj_formPath(reward_window, "large_icon");
			GameObject texts_obj = Common.GetFindGameObj_formPath(reward_window, "item_name/texts");
			
			// Element 0 is the id, 1 the pose and 2 the costume, as SetChara below uses them.
			int[] icon_id_ary = reward.CreateIconIdAry();
			
			// Chara rewards show the 3D NaviChara and a rarity sprite; every other type shows a
			// large ObjectIcon and hides the rarity sprite.
			if (reward.IsType_Chara())
			{
				GameLib.CharaMasterData data = game_mgr.GetCharaMasterData( icon_id_ary[0] ) ;
				
				NaviChara chara_cls = chara_model_obj.GetComponent<NaviChara>() ;
				chara_cls.SetChara( icon_id_ary[0] , icon_id_ary[1] , icon_id_ary[2] , StdChara.FACE.BASIC , false , false );
				chara_cls.gameObject.SetActive( true ) ;
				
				StdChara.AppearanceData appear_data = game_mgr.GetAppearanceData( icon_id_ary[ 0 ] , icon_id_ary[ 1 ] , icon_id_ary[ 2 ] ) ;
				// The rarity sprite is chosen from the master data's rarity and rank.
				Sprite sprite3 = SpriteManager.SetSprite(Resource.GetRarity( (StdChara.RARITY)data._rarity, data._rank, "icondata"));
				
				Common.SetFindTextVal( texts_obj , "_dytext_name" , data._name , 0 ) ;
				Common.SetFindTextVal( texts_obj , "_dytext_type" , reward_data.GetTypeName() , 0 ) ;
				Common.SetFindTextVal( texts_obj , "_dytext_explain" , appear_data._name , 0 ) ;

				GameObject midSprite3 = Common.GetFindGameObj_formPath( texts_obj , "Rarity" ) ;
				( midSprite3.GetComponent<Renderer>() as SpriteRenderer ).sprite = sprite3;
				
				// The sprite is moved right by 0.493 per name character from the saved base
				// position; a five-character name puts it at base x + 2.465.
				midSprite3.transform.localPosition = new Vector3(_chara_rarity_obj_base_pos.x + data._name.Length * 0.493f , midSprite3.transform.localPosition.y , midSprite3.transform.localPosition.z );
				midSprite3.SetActive( true ) ;
				
				chara_model_obj.SetActive( true ) ;
				large_icon_obj.SetActive( false ) ;
			}
			else
			{
				// Non-chara rewards take their name and description from ItemManager using element
				// 0 of the icon ids.
				ItemManager.ItemData item = ItemManager.GetItemData( icon_id_ary[ 0 ] ) ;
				
				ObjectIcon icon_cls = Common.GetFindGameObj_formPath( large_icon_obj , "animation_base/Icon" ).GetComponent<ObjectIcon>();
				icon_cls.SetIcon( reward.GetObjIconType() , ObjectIcon.SIZE.SIZE_120 , icon_id_ary[0] , icon_id_ary[1] , icon_id_ary[2] , ObjectIcon.FRAME.NOT_TOUCH );
				
				GameObject texts_obj2 = Common.GetFindGameObj_formPath(reward_window, "item_name/texts");
				
				Common.SetFindTextVal( texts_obj , "_dytext_name" , item._item_name , 0 ) ;
				Common.SetFindTextVal( texts_obj , "_dytext_type" , reward_data.GetTypeName() , 0 ) ;
				Common.SetFindTextVal( texts_obj , "_dytext_explain" , item._item_text , 0 ) ;
				
				GameObject midSprite3 = Common.GetFindGameObj_formPath(texts_obj, "Rarity")	;			
				midSprite3.SetActive(false);
				
				chara_model_obj.SetActive( false ) ;
				large_icon_obj.SetActive( true ) ;
			}

			GameObject close_btn_obj = Common.GetFindGameObj(reward_window, "Close");
			ButtonAction close_btn_action = close_btn_obj.GetComponent<ButtonAction>();
			// The close handler is set again on every call, so the button always closes the window
			// last filled.
			close_btn_action.SetActionFunction(delegate() {
				reward_window.SetActive(false);
			});
			reward_window.SetActive(true);
		}
		
		//! イベントポイント報酬の表示を開始する
		public IEnumerator StartEventPointResultWnd()
		{
			// Reads the event from the division master, so this applies only to non-exhibition
			// results.
			GameLib.EventDataMgr.OneEventData event_data = GetDivisionDataM().getEventData();
			List< EventSpecialNode > special_node_list = _league_result_data.GetEventSpecialNodeList_fromEventId( EVENT_SPECIAL_TYPE.TYPE_POINT , event_data._eventId , 0 ) ;
			// One window per TYPE_POINT special node for the event; each waits for its OK button
			// before the next opens.
			for( int i = 0 ; i < special_node_list.Count ; i ++ )
			{
				EventSpecialNode	special_node = special_node_list[ i ] ;
				yield return StartCoroutine( StartEventPointResultWnd_tmp( special_node ) ) ;
			}
		}
		
		private IEnumerator StartEventPointResultWnd_tmp( EventSpecialNode special_node )
		{
			bool	is_end = false ;
			
			GameObject obj = Common.GetFindGameObj_formPath(this.gameObject, "Event_result");
			
			string	point_str = special_node._event_point.ToString() ;		
			TextUnit point_text = Common.GetFindGameObj_formPath( obj , "animation_base/_dytext_event_point" ).GetComponent<TextUnit>() ;
			point_text.SetText2( point_str , 0 , false ) ;
			
			point_str = special_node._base_event_point.ToString() ;
			point_text = Common.GetFindGameObj_formPath( obj , "animation_base/part/_dytext_base" ).GetComponent<TextUnit>() ;
			point_text.SetText2( point_str , 0 , false ) ;

			// The bonus shown is total minus base points; 1200 total over 1000 base shows 200.
			point_str = ( special_node._event_point - special_node._base_event_point ).ToString() ;
			point_text = Common.GetFindGameObj_formPath( obj , "animation_base/part/_dytext_pointup" ).GetComponent<TextUnit>() ;
			point_text.SetText2( point_str , 0 , false ) ;
			
			int	special_par_val = special_node._rate_per_val ;
			point_str = special_par_val.ToString() ;
			point_text = Common.GetFindGameObj_formPath( obj , "animation_base/position_rate/_dytext_all" ).GetComponent<TextUnit>() ;
			// The rate is shown with a sign and percent, for example "+20%".
			point_text.SetText2( "+" + point_str + "%" , 0 , false ) ;

			//上閉じるボタンを表示
			GameObject btn_ok_obj = Common.GetFindGameObj_formPath(obj, "animation_base/btn_ok");
			if( btn_ok_obj != null )
			{
				btn_ok_obj.SetActive(true);
				// The OK button hides the window and ends the wait loop below.
				btn_ok_obj.GetComponent<ButtonAction>().SetActionFunction( delegate() {
					obj.SetActive(false);
					is_end = true ;
				}) ;
			}
			// The sound plays just before the window is shown.
			AudioManager.PlaySe( "se_0107" , "reward_get_se" , false , null ) ;
			obj.SetActive( true ) ;
			
			while( is_end == false )
			{
				yield return null ;
			}

			yield break ;
		}
		
		//! チームバトル報酬の表示を開始する
		public IEnumerator StartTeamBtlResultWnd()
		{
			bool	is_end = false ;
			
			GameObject	obj = Common.GetFindGameObj_formPath( this.gameObject , "TeamBtl_result" ) ;
			
			// The team battle master is looked up with the league id extracted from the league man
			// id.
			int		exhibition_id = League2Util.GetLeagueId_fromLeagueManId( _league_result_data.GetLeagueManId() ) ;
			League2ResultEtcData	result_etc_data = _league_result_data.GetResultEtcData() ;
			TeamBtlInfoData		team_btl_info_data = result_etc_data.GetTeamBtlInfoData() ;
			TeamBtlDataM		team_btl_data_m = GameMgr.GetInstance().GetTeamBtlDataM( exhibition_id ) ;
			
			TEAM_BTL_TEAM_ID	team_id = team_btl_info_data.GetTeamId() ;
			
			// Points are formatted with thousands separators by Common.GetValueCommaStr.
			string	total_point_str		= Common.GetValueCommaStr( team_btl_info_data.GetTotalPoint() ) ;
			string	base_point_str		= Common.GetValueCommaStr( team_btl_info_data.GetBasePoint() ) ;
			string	bonus_point_str		= Common.GetValueCommaStr( team_btl_info_data.GetDeckBonus() ) ;
			
			Common.SetFindTextVal2( obj , "animation_base/base_pos/_dytext_team_name"    , team_btl_data_m.GetTeamName( team_id ) , 0 ) ;
			Common.SetFindTextVal2( obj , "animation_base/base_pos/_dytext_event_point"  , total_point_str                       , 0 ) ;
			Common.SetFindTextVal2( obj , "animation_base/part/_dytext_base"             , base_point_str                        , 0 ) ;
			Common.SetFindTextVal2( obj , "animation_base/part/_dytext_pointup"          , bonus_point_str                       , 0 ) ;
			
			//上閉じるボタンを表示
			AudioManager.PlaySe( "se_0107" , "reward_get_se" , false , null ) ;
			obj.SetActive( true ) ;
			
			// The OK handler is set after the window is activated; it hides the window and
			// releases the wait below.
			GameObject btn_ok_obj = Common.GetFindGameObj_formPath(obj, "animation_base/btn_ok");
			if( btn_ok_obj != null )
			{
				btn_ok_obj.SetActive(true);
				btn_ok_obj.GetComponent<ButtonAction>().SetActionFunction( delegate() {
					obj.SetActive(false);
					is_end = true ;
				}) ;
			}
			
			while( is_end == false )
			{
				yield return null ;
			}

			yield break ;
		}
		
		//! イベント報酬の表示を開始する
		public IEnumerator StartEventPointRewardWnd(EventPointRewardData event_point_reward_data, RewardNode reward_node, int index)
		{
			int event_id = event_point_reward_data._event_id;
			int reward_id = event_point_reward_data._reward_id;
			int point = event_point_reward_data._point;
			bool	is_end = false ;
			
			GameObject obj = Common.GetFindGameObj_formPath(this.gameObject, "Event_point_reward");
			GameObject icon_obj = Common.GetFindGameObj_formPath(obj, "animation_base/Icon");

			// The points are formatted with grouping, so 12345 becomes "12,345" followed by the
			// suffix.
			string	point_str = point.ToString( "#,0" ) + "ポイント報酬" ;
			TextUnit point_text = Common.GetFindGameObj_formPath( obj , "animation_base/_dytext_event_point" ).GetComponent<TextUnit>() ;
			point_text.SetText2( point_str , 0 , false ) ;
			
			ObjectIcon object_icon = icon_obj.GetComponent<ObjectIcon>();
			int[]		icon_id_ary = reward_node.CreateIconIdAry() ;
			
			TextUnit item_text = Common.GetFindGameObj_formPath(obj, "animation_base/_dytext_name").GetComponent<TextUnit>();
			
			ItemManager.ItemData itemData = null;
			string nameStr = string.Empty;
			string explainStr = string.Empty;
			// Value 1 shows a chara icon with an optional rarity, 2 shows an item with its count,
			// and 3 shows the G icon with the name of item 4; any other value leaves the name text
			// and icon as they were.
			switch( (int)reward_node._type )
			{
			case 1:
				int[] charaInfAry = reward_node.CreateIconIdAry();
				CharaMasterData charaData = GameMgr.GetInstance().GetCharaMasterData( charaInfAry[ 0 ] );
				nameStr = charaData._name;
				explainStr = string.Empty;
				
				object_icon.SetIcon( ObjectIcon.TYPE.CHARA , ObjectIcon.SIZE.SIZE_76, charaInfAry[0], charaInfAry[1], charaInfAry[2], ObjectIcon.FRAME.NOT_TOUCH);
				
				int reward_chara_rarity = -1;
				// A rarity is shown only when _extra is not -1.
				if (reward_node._extra != -1)
				{
					reward_chara_rarity = reward_node._extra;
				}
				if (reward_chara_rarity != -1)
				{
					object_icon.SetRarity( reward_chara_rarity , 1 ) ;
				}

				item_text.SetText2( nameStr , 0 , false ) ;
				break;
			case 2:
				itemData = ItemManager.GetItemData( reward_node._id );
				// The name is followed by "×" and the grouped count, for example "×1,000".
				nameStr = itemData._item_name + "×" + reward_node._num.ToString( "#,0" );
				explainStr = itemData._item_text;
				
				object_icon.SetIcon( ObjectIcon.TYPE.ITEM , ObjectIcon.SIZE.SIZE_76, reward_node._id, 0, 0, ObjectIcon.FRAME.NOT_TOUCH );

				item_text.SetText2( nameStr , 0 , false ) ;
				break;
			case 3:
				itemData = ItemManager.GetItemData( 4 ) ;
				nameStr = itemData._item_name + "×" + reward_node._num.ToString( "#,0" );
				explainStr = itemData._item_text;
				object_icon.SetIcon( ObjectIcon.TYPE.G , ObjectIcon.SIZE.SIZE_76, -1, 0, 0, ObjectIcon.FRAME.NOT_TOUCH);

				item_text.SetText2( nameStr , 0 , false ) ;
				break;
			}
			
				//上閉じるボタンを表示
			GameObject btn_ok_obj = Common.GetFindGameObj_formPath(obj, "animation_base/btn_ok");
				// The OK handler hides the window and ends the wait.
				if( btn_ok_obj != null )
				{
					btn_ok_obj.SetActive(true);
					btn_ok_obj. GetComponent<ButtonAction>().SetActionFunction( delegate() {
						obj.SetActive(false);
						is_end = true ;
					}) ;
				}
			AudioManager.PlaySe( "se_0107" , "reward_get_se" , false , null ) ;
			obj.SetActive( true ) ;
			
			while( is_end == false )
			{
				yield return null ;
			}

			yield break ;
		}
		
		//! イベントレアガチャの表示を開始する
		public IEnumerator StartEventRotonWnd( bool is_arche_mode = true )
		{
			GameObject	wnd_obj ;
			
			// The flag only selects which of two window objects is used; the filling logic is
			// shared.
			if( is_arche_mode == true )
			{
				wnd_obj = Common.GetFindGameObj_formPath( this.gameObject , "Items/DialogPresentResult_roton_archeCup" ) ;
			}
			else
			{
				wnd_obj = Common.GetFindGameObj_formPath( this.gameObject , "Items/DialogPresentResult_roton_ver" ) ;
			}
			
			GameObject		icon_obj = Common.GetFindGameObj_formPath( wnd_obj , "Dialog/roton_Icon/Icon" ) ;
			ObjectIcon		icon_cls = icon_obj.GetComponent<ObjectIcon>() ;
			Present.ConfirmPresentResult		wnd_cls = wnd_obj.GetComponent<Present.ConfirmPresentResult>() ;
			
			League2EventLeagueInfoData		event_league_info_data = _league_result_data.GetEventLeagueInfoData() ;
			List< GameLib.ObjectData >		data_list = event_league_info_data.CreateAllObjectDataList() ;
			List< bool >		bool_list = new List< bool >() ;
			// With no objects to show, the coroutine ends before activating anything.
			if( data_list.Count <= 0 )
			{
				yield break ;
			}
			
			// One false flag per object, so both lists passed to Open have the same length.
			for( int i = 0 ; i < data_list.Count ; i ++ )
			{
				bool_list.Add( false ) ;
			}
			
			GameObject	btn_ok = Common.GetFindGameObj_formPath( wnd_obj , "Dialog/ButtonOK" );
			ButtonAction	btn_ok_cls = btn_ok.GetComponent<ButtonAction>() ;
			btn_ok_cls.SetPlaySe( "se_0001" ) ;
			// The OK button only hides the window; the loop below notices that and ends.
			btn_ok_cls.SetActionFunction( delegate() {
				wnd_obj.SetActive( false ) ;
			}) ;
			
			AudioManager.PlaySe( "se_0107" , null , false , null ) ;
			wnd_obj.SetActive( true ) ;
			
			// The first node's chara icon is set up and then hidden again before the dialog opens.
			League2EventLeagueInfoData.Node		node = event_league_info_data.GetNodeList()[ 0 ] ;
			icon_cls.SetIcon( ObjectIcon.TYPE.CHARA_ICON , ObjectIcon.SIZE.SIZE_120 , node.GetCharaId() , node.GetCharaPose() , node.GetCharaCostume() , ObjectIcon.FRAME.NOT_TOUCH ) ;
			icon_obj.SetActive( false ) ;
			
			wnd_cls.Init() ;
			wnd_cls.Open( data_list , bool_list , false ) ;
			while( true )
			{
				// Waits until the dialog is no longer active in the hierarchy.
				if( wnd_cls.gameObject.activeInHierarchy == false )
				{
					break ;
				}
				yield return null ;
			}
			
			yield break ;		
		}

		//! mira_league時のリザルト画面の作成
		public GameObject StartMiraLeagueWnd( ButtonAction.DelegateFunc ok_call_back )
		{
			League2DivisionDataM division_data_m = _division_data_m ;
			// The user's score-attack record is taken for the current division id.
			ScoreAttackUserDataI user_data_i = _score_attack_user_data_i_cls.GetScoreAttackUserDataI( _division_data_m._division_id ) ;
			GameLib.EventDataMgr	event_mgr = Singleton<GameLib.EventDataMgr>.GetInstance() ;
			GameLib.EventDataMgr.OneEventData	event_data = event_mgr.GetActiveEventDataOne_formEventTypeScoreAttack() ;
			EventSpecialNode	special_node = null ;
			GameObject		wnd_obj = Common.GetFindGameObj_formPath( this.gameObject , "Event_MiraLeague" ) ;
			
			// Both event types look up the TYPE_AC_POINT node for the active score-attack event.
			if( event_data._eventType == 4 )
			{
				special_node = _league_result_data.GetEventSpecialNode_fromEventId( EVENT_SPECIAL_TYPE.TYPE_AC_POINT , event_data._eventId , 0 ) ;
			}
			else
			{
				special_node = _league_result_data.GetEventSpecialNode_fromEventId( EVENT_SPECIAL_TYPE.TYPE_AC_POINT , event_data._eventId , 0 ) ;
			}
			// Without a special node the window is returned without being activated or filled.
			if( special_node == null )
			{
				return wnd_obj ;
			}
			
			string			total_point_str		= Common.GetValueCommaStr( user_data_i.GetTotalPoint() ) ;
			string			max_point_str		= Common.GetValueCommaStr( user_data_i.GetMaxPoint() ) ;
			// Exactly one of the "over" and "not over" cases is activated, depending on whether
			// this was a best record.
			if( user_data_i.IsBestRecord() == true )
			{
				Common.GetFindGameObj_formPath( wnd_obj , "animation_base/_case_over" ).SetActive( true ) ;
			}
			else
			{
				Common.GetFindGameObj_formPath( wnd_obj , "animation_base/_case_not_over" ).SetActive( true ) ;
			}

			// The maximum score fills both the current-best slot and the headline point text; the
			// total score goes to the amount slot.
			Common.SetFindTextVal2( wnd_obj , "animation_base/total_result/nowpoint/_dytext_point" , max_point_str   , 0 ) ;
			Common.SetFindTextVal2( wnd_obj , "animation_base/total_result/amount/_dytext_point"  , total_point_str , 0 ) ;
			Common.SetFindTextVal2( wnd_obj , "animation_base/_dytext_event_point"                , max_point_str   , 0 ) ;
			
			GameObject	not_lose_obj = Common.GetFindGameObj_formPath( wnd_obj , "animation_base/_case_not_lose"  );
			string		event_point_str = Common.GetValueCommaStr( special_node._event_point ) ;
			Common.SetFindTextVal2( not_lose_obj , "_dytext_event_point" , event_point_str , 0 ) ;
			not_lose_obj.SetActive( true ) ;
			
			wnd_obj.SetActive( true ) ;
			
			return wnd_obj ;
		}

		public IEnumerator StartMiraLeagueWnd_Coroutine()
		{
			GameLib.EventDataMgr			event_mgr = Singleton<GameLib.EventDataMgr>.GetInstance() ;
			GameLib.EventDataMgr.OneEventData	event_data = event_mgr.GetActiveEventDataOne_formEventTypeScoreAttack() ;
			
			bool is_end = false;
			StartMiraLeagueWnd( delegate(){
				is_end = true ;
			}
			) ;
			GameObject wnd_obj = Common.GetFindGameObj_formPath( this.gameObject , "Event_MiraLeague" ) ;
			// The OK button on the window ends the wait below.
			Common.GetFindGameObj_formPath( wnd_obj , "animation_base/btn_ok" ).GetComponent<ButtonAction>().SetActionFunction(
				delegate() {
					is_end = true ;
				}
			) ;
			
			while( is_end == false )
			{
				yield return null ;
			}

			// Event type 3 stops after this window with no point animation and no point-reward
			// windows.
			if( event_data._eventType == 3 )
			{
				wnd_obj.SetActive( false ) ;

				yield break ;
			}

			// 現在イベントポイント取得
			EventSpecialNode special_node = _league_result_data.GetEventSpecialNode_fromEventId( EVENT_SPECIAL_TYPE.TYPE_AC_POINT , event_data._eventId , 0 ) ;
			// Without a special node, the window is hidden and the coroutine ends.
			if( special_node == null )
			{
				wnd_obj.SetActive( false ) ;

				yield break ;
			}
			

			// ミラクルオブリーグイベントポイント報酬
			_item_mira2_ev_pt_wnd.Startup( this ) ;
			_item_mira2_ev_pt_wnd.gameObject.SetActive( true ) ;
			yield return StartCoroutine( _item_mira2_ev_pt_wnd.StartAnimCoroutine( special_node._plain_event_point ) ) ;
			_item_mira2_ev_pt_wnd.gameObject.SetActive( false ) ;

			wnd_obj.SetActive( false ) ;

			//イベントポイント報酬と「ミラクルオブリーグ」
			yield return StartCoroutine( StartEventPointResultWnd() ) ;
			
			yield return null ;
		}

		//! ドラゴンリーグリザルトウィンドウの作成
		public GameObject StartDragonLeagueWnd(ButtonAction.DelegateFunc ok_call_back)
		{
			DragonLeague2ResultData result_data = _dragon_league_result_data;
			GameObject wnd_obj = Common.GetFindGameObj_formPath(this.gameObject, "Event_DragonLeague");

			// Five track slots are always shown, numbered 1 to 5.
			int finish_track_num = 5;
			int latest_point = result_data.GetLatestPoint();
			int latest_point_base = result_data.GetLatestPointBase();
			int latest_point_up = result_data.GetLatestPointUp();

			List<int> track_data = result_data.GetNow();
			int now_total_point = result_data.GetNowTotalPoint();
			int max_total_point = result_data.GetMaxTotalPoint();

			// Both result cases are hidden first so that only the one chosen below stays visible.
			Common.GetFindGameObj_formPath(wnd_obj, "animation_base/_case_lose").SetActive(false);
			Common.GetFindGameObj_formPath(wnd_obj, "animation_base/_case_not_lose").SetActive(false);

			//勝ち負けで使用されるポイントの数値は変更される
			if (_league_result_data.IsWinResult() == true)
			{
				Common.GetFindGameObj_formPath(wnd_obj, "animation_base/_case_not_lose").SetActive(true);
				Common.SetFindTextVal(wnd_obj, "_dytext_event_point", Common.GetValueCommaStr(latest_point), 0);
				Common.SetFindTextVal(wnd_obj, "_dytext_base", Common.GetValueCommaStr(latest_point_base), 0);
				Common.SetFindTextVal(wnd_obj, "_dytext_pointup", Common.GetValueCommaStr(latest_point_up), 0);
			}
			else
			{
				//クリップで隠れる部分にあるのであまり気にしなくていいかも
				Common.GetFindGameObj_formPath(wnd_obj, "animation_base/_case_lose").SetActive(true);
			}

			//新UIでは1から順番に表示する
			for (int i = finish_track_num - 1; i >= 0; i--)
			{
				GameObject tmp_track_data_parent = Common.GetFindGameObj_formPath(wnd_obj, string.Format("animation_base/total_result/{0:D}", i + 1));
				Common.SetFindTextVal(tmp_track_data_parent, "_dytext_point", "-", 0);
				
				int tmp_point = 0;
				if (track_data != null && track_data.Count > i)
				{
					//null以外は確実に取る
					tmp_point = track_data[i];
					Common.SetFindTextVal(tmp_track_data_parent, "_dytext_point", Common.GetValueCommaStr(tmp_point), 0);
				}
			}

			GameObject now_total_parent = Common.GetFindGameObj_formPath(wnd_obj, "animation_base/total_result/5total");
			Common.SetFindTextVal(now_total_parent, "_dytext_point", Common.GetValueCommaStr(now_total_point), 0);

			GameObject max_total_parent = Common.GetFindGameObj_formPath(wnd_obj, "animation_base/total_result/nowpoint");
			Common.SetFindTextVal(max_total_parent, "_dytext_point", Common.GetValueCommaStr(max_total_point), 0);

			GameObject is_best_case_parent = Common.GetFindGameObj_formPath(wnd_obj, "animation_base/_case_over");
			GameObject is_best_case_not_parent = Common.GetFindGameObj_formPath(wnd_obj, "animation_base/_case_not_over");

			is_best_case_parent.SetActive(false);
			is_best_case_not_parent.SetActive(false);
			// Exactly one of the best-record cases stays active.
			if (result_data.IsBestRecord() == true)
			{
				is_best_case_parent.SetActive(true);
			}
			else
			{
				is_best_case_not_parent.SetActive(true);
			}
			
			AnimationCallback ac = Common.GetFindGameObj(wnd_obj, "animation_base").GetComponent<AnimationCallback>();
			// The OK button is activated only once the window's animation reports it has finished;
			// pressing it hides the window and then calls ok_call_back if one was given.
			ac.SetCallbackAnimationFinish(delegate
            {
                //ボタン表示
                ButtonAction button_Cls = Common.GetFindGameObj(wnd_obj, "btn_ok").GetComponent<ButtonAction>();
				button_Cls.gameObject.SetActive(true);
				button_Cls.SetActionFunction(delegate
				{
					wnd_obj.SetActive(false);
                    if (ok_call_back != null)
                    {
						ok_call_back();
					}
				});
			});
		
			// The window is shown and the reward sound played after all text and callbacks are
			// set.
			wnd_obj.SetActive(true);
			AudioManager.PlaySe("se_0107", "reward_get_se", false, null);
			return wnd_obj;
		}
	}
}
