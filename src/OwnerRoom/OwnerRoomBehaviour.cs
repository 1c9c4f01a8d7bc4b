/*
 * Runs the owner-room home screen. It binds navigation buttons to scene loads, fills counters,
 * banners and the navigation character from the shared UserInfo singleton when StartScene is
 * called, and picks and plays one pending notice at a time. The paging component calls
 * OnAnimationStart and OnAnimationEnd, which set _isNowPagingAnime; most navigation handlers check
 * it so taps during a page slide are ignored. Notices take two steps: fncNoticeAnimeStartFlg
 * chooses a notice type, then fncNoticeAnimeView applies that type's UserInfo changes once and
 * resets when its animation has run long enough. The information button's URL is rebuilt from the
 * last-viewed time at Start and whenever the information view closes.
 */
using UnityEngine;
using UnityEngine.UI;
using Paging;
using System;
using System.Collections;
using System.Collections.Generic;
using GameLib;
using Lobi;
using Menu;

namespace OwnerRoom
{
	/// <summary>
	/// Implements PagingElementCallBackInterface so the paging component can report page-slide
	/// start and end, which this class uses to lock navigation and to show or hide page-2 elements.
	/// </summary>
	public class OwnerRoomBehaviour : MonoBehaviour, PagingElementCallBackInterface
	{
		[SerializeField] private ButtonAction 		_btnClubHouse = null;
		[SerializeField] private ButtonAction 		_onwerInfoBtn = null;
        [SerializeField] private OwnerInfoDisp		_onwerInfoDisp = null;
		[SerializeField] private TextUnit			_ownerLvText = null;	// オーナーLv.
		[SerializeField] private TextUnit			_ownerNameText = null;	// オーナー名
		/// <summary>
		/// Its children are named by VIP level number; StartScene hides all of them and then
		/// activates the one whose name equals UserInfo.VipLv.
		/// </summary>
		[SerializeField] private GameObject  		_ownerVipLv = null;		// VIP Lv.
		
		[SerializeField] private MotivationManager		_yarukiInfo = null;			// やる気ゲージ
		[SerializeField] private TextUnit				_VHeartText = null;			// V-HEART
		[SerializeField] private GameObject				_mailNoticeIcon = null;		// メールNEW
		[SerializeField] private GameObject				_presentNoticeIcon = null;	// プレゼント数
		[SerializeField] private GameObject				_scenarioNoticeIcon = null;	// シナリオ未読
		[SerializeField] private GameObject				_friendNoticeIcon = null;	// 友だち数
		[SerializeField] private GameObject				_btnChallenge = null;		// チャレンジ回数
		[SerializeField] private GameObject				_injuryNoticeIcon = null;	// 怪我をしている選手数
		
		[SerializeField] private ButtonAction			_btnLeague = null;			// リーグ
		[SerializeField] private ButtonAction			_btnExhibition = null;		// 交流戦
		[SerializeField] private ButtonAction			_btnPlayerList = null;		// 選手
		[SerializeField] private ButtonAction			_btnScout = null;			// スカウト
		[SerializeField] private ButtonAction			_btnTeamEdit = null;		// チーム編成
		[SerializeField] private ButtonAction			_btnTokkun = null;			// 特訓
		[SerializeField] private ButtonAction			_btnEnsei = null;			// 遠征
		[SerializeField] private ButtonAction			_btnManage = null;			// 経営
		[SerializeField] private ButtonAction			_btnShop = null;			// ショップ
		[SerializeField] private ButtonAction			_btnMenu = null;			// メニュー


		[SerializeField] private OwnerRoomBanner			_bannerMain = null;			// 広告バナー 大
		[SerializeField] private OwnerRoomBannerEvent		_bannerEventMain = null;	// 広告バナー 小
		[SerializeField] private GameObject				_guerrillaExhi = null;		// ゲリラ交流戦バナー

		[SerializeField] private GameObject				_btnEvent = null;		// イベントバナー

		[SerializeField] private ButtonAction			_btnLobiOfficialCommunity = null;	// Lobi公式コミュニティボタン

		//ビュー非表示ボタン対応
		[SerializeField] private ButtonAction			_btnUIView = null;
		//投票ボタン
		[SerializeField] private ButtonAction			_btnVote = null;

		[SerializeField] private GameObject 			_UI_obj = null;

		[SerializeField] private GameObject    _noticeRentalReward = null;     // レンタル報酬発生
		[SerializeField] private GameObject    _noticeExpedition = null;     // 派遣終了
		[SerializeField] private GameObject    _noticeManage = null;     // 経営施設発生
		[SerializeField] private GameObject    _noticeScenario = null;	// シナリオ解放発生

		[SerializeField] private NoticeCodeResult _noticeCodeResult = null;	// コード報酬結果

		[SerializeField] private NaviChara _navi_chara = null;

        [SerializeField] private TextUnit       _navi_chara_name = null;
        [SerializeField] private ButtonAction   _btnSkillMixer = null;

        /// <summary>
        /// Set through navi_chara_data before StartScene runs. When it is null, StartScene forces
        /// the lottery roll to -1 so the NPC branch is taken instead of dereferencing it, as long
        /// as the threshold stays at its default of 0.
        /// </summary>
        private StdChara.CharaDataEx _navi_chara_data = null;

		/// <summary>
		/// The notice object currently playing. It is null before a notice starts, after it ends,
		/// and for notice types 5 and 6, which open dialogs instead of an animated object.
		/// </summary>
		private GameObject	notice_view_obj = null;

		/// <summary>
		/// True while a notice is selected or playing. It stops fncNoticeAnimeStartFlg from
		/// choosing again until fncNoticeAnimeView clears it.
		/// </summary>
		private bool _anime_view_start_flg = false;
		/// <summary>
		/// Makes the preparation switch in fncNoticeAnimeView run only once per notice, so the
		/// facility level increments it applies are not repeated on every call.
		/// </summary>
		private bool _anime_view_set_flg = false;
		private bool _info_list_view_flg = false;

		/// <summary>
		/// Write-only; StartScene reads the stored value, so it must be assigned before StartScene
		/// runs.
		/// </summary>
		public StdChara.CharaDataEx navi_chara_data
		{
			set
			{
				_navi_chara_data = value;
			}
		}
		private ConfirmHinaReview	_confirm_review = null;
        private bool _isNowPagingAnime=false;
		/// <summary>
		/// Entries added by AddNpcRateData; GetNpcRateData picks one of them for the navigation
		/// character lottery.
		/// </summary>
		private List<NpcRateData> _npc_rate_data = new List<NpcRateData>();

        // ゲリラ交流戦バナー表示用IDリスト
        private List<int> _guerrilla_id_list = new List<int>();
		private Dictionary<string,string> _event_banner_list = new Dictionary<string,string>();
		public enum EVENT_BANNER_TYPE
		{
			NONE = -1,
			/*0*/TEASER,
			/*1*/OPEN,
			/*2*/RESULT,
		};
		private EVENT_BANNER_TYPE _event_banner_type = EVENT_BANNER_TYPE.NONE;
		public enum EVENT_BANNER_KIND
		{
			NONE = -1,
			/*0*/LEAGUE,
			/*1*/EXHIBITION,
		};

		private EVENT_BANNER_KIND _event_banner_kind = EVENT_BANNER_KIND.NONE;
		/// <summary>
		/// -999 means notices are suppressed (a tutorial is showing or the information list is
		/// open), -1 means none, and 0 to 6 identify the chosen notice kind.
		/// </summary>
		private int _notice_view_type = -1;
		/// <summary>
		/// The last finished facility found in the scan: 0 company, 1 stadium, 2 clubhouse; -1 if
		/// none.
		/// </summary>
		private int _notice_view_detail_type = -1;
		/// <summary>
		/// Encodes which finished builds to apply: 0 company, 1 stadium, 2 company+stadium, 3
		/// clubhouse, 4 company+clubhouse, 5 stadium+clubhouse, 6 all three.
		/// </summary>
		private int _notice_view_detail_sub = -1;
		private bool _ui_view_flg = true;
		// メニューのWinder
		private GameObject	_menuWindowObj = null;
		
		/// <summary>
		/// Cached when the component is constructed and used for review, rental reward and facility
		/// state.
		/// </summary>
		UserInfo _userInfo = Singleton<UserInfo>.GetInstance();

        //-----------------------------------
        // Layout関連
        //-----------------------------------
		private void Start()
		{
            // Runs first so the information button has a URL before any tap; this needs
            // _mailNoticeIcon to carry a HelpButtonAction.
            SetInformationURL();
			// Each navigation handler below ignores taps while a page slide is running and
			// otherwise fades into its scene over 0.2 seconds.
			if (_btnLeague) _btnLeague.SetActionFunction(new ButtonAction.DelegateFunc(() =>
			{
				if(_isNowPagingAnime == false)
				{
					FadeManager.Instance.LoadLevel("league2_select", 0.2f);
				}
			}));

			if (_btnExhibition) _btnExhibition.SetActionFunction(new ButtonAction.DelegateFunc(() =>
			{
				if(_isNowPagingAnime == false)
				{
					FadeManager.Instance.LoadLevel("league2_select%1", 0.2f);
				}
			}));

			if (_btnPlayerList) _btnPlayerList.SetActionFunction(new ButtonAction.DelegateFunc(() =>
			{
				if(_isNowPagingAnime == false)
				{
					FadeManager.Instance.LoadLevel("chara_list", 0.2f);
				}
			}));

			if (_btnScout) _btnScout.SetActionFunction(new ButtonAction.DelegateFunc(() =>
			{
				if(_isNowPagingAnime == false)
				{
					FadeManager.Instance.LoadLevel("scout", 0.2f);
				}
			}));

			if (_btnTeamEdit) _btnTeamEdit.SetActionFunction(new ButtonAction.DelegateFunc(() =>
			{
				if(_isNowPagingAnime == false)
				{
					FadeManager.Instance.LoadLevel("team_edit", 0.2f);
				}
			}));

			if (_btnTokkun) _btnTokkun.SetActionFunction(new ButtonAction.DelegateFunc(() =>
			{
				if(_isNowPagingAnime == false)
				{
					FadeManager.Instance.LoadLevel("training", 0.2f);
				}
			}));

			if (_btnEnsei) _btnEnsei.SetActionFunction(new ButtonAction.DelegateFunc(() =>
			{
				if(_isNowPagingAnime == false)
				{
					FadeManager.Instance.LoadLevel("expedition", 0.2f);
				}
			}));


			if (_btnManage) _btnManage.SetActionFunction(new ButtonAction.DelegateFunc(() =>
			{
				if(_isNowPagingAnime == false)
				{
					FadeManager.Instance.LoadLevel("manage", 0.2f);
				}
			}));
			////////
			_UI_obj.SetActive(true);
			// The flag flips only when no page slide is running, but SetActive is applied either
			// way, so a tap during a slide just reapplies the current visibility.
			if(_btnUIView) _btnUIView.SetActionFunction(new ButtonAction.DelegateFunc(() =>
			{
				if(_isNowPagingAnime == false)
				{
					if(_ui_view_flg == true)
					{
						_ui_view_flg = false;
					}else{
						_ui_view_flg = true;
					}
				}
				_UI_obj.SetActive(_ui_view_flg);
			}));

			//投票ボタン挙動
			if(_btnVote) {
				// The vote button is visible only when VoteStartFlg is nonzero, and its handler is
				// bound only then; unlike the buttons above, it does not check the paging lock.
				_btnVote.gameObject.SetActive(Singleton<UserInfo>.GetInstance().VoteStartFlg != 0);
				if( Singleton<UserInfo>.GetInstance().VoteStartFlg != 0 ){
					_btnVote.SetActionFunction( new ButtonAction.DelegateFunc(() =>
					{
						FadeManager.Instance.LoadLevel("vote", 0.2f);
					}));
				}
			}
            // Shows or hides the skill mixer button based on the flag stored in UserInfo.
            OpenSkillMixer(Singleton<UserInfo>.GetInstance().OpenSkillMixerFlg);

			// The owner info panel starts hidden; each tap calls Setup before showing it, so it
			// reflects current data.
			_onwerInfoDisp.gameObject.SetActive(false);
           _onwerInfoBtn.SetActionFunction(new ButtonAction.DelegateFunc(() =>
           {
                _onwerInfoDisp.Setup();
                _onwerInfoDisp.gameObject.SetActive(true);
            }));

		
			//Lobi公式コミュニティボタンのアクション
			if(_btnLobiOfficialCommunity)
			{
				_btnLobiOfficialCommunity.SetActionFunction(new ButtonAction.DelegateFunc(()=>
				{ 
					//Lobiコミュニティに遷移
					CommunityBridge.officialCommunityHandler();
				}));
			}
			//メニューボタンのアクション
			_btnMenu.SetActionFunction(onMenuBtnDown );
		}
		
		/// <summary>
		/// Refreshes the motivation gauge and the V-HEART count every frame, so changes made
		/// elsewhere appear without calling StartScene again.
		/// </summary>
		private void Update()
		{
			_yarukiInfo.UpdateMotivation();
			UserItemHolder itemHolder = Singleton<UserItemHolder>.GetInstance();
			int v_heart = itemHolder.GetItemNum(((int)StdShopItem.KINDS.V).ToString());
			_VHeartText.SetText(v_heart.ToString());
		}
		
		/// <summary>
		/// Called from outside with banner data after the navigation character, guerrilla list and
		/// NPC rate data have been provided, since all of them are read here. It also creates the
		/// review dialog that notice type 6 later opens.
		/// </summary>
		public void StartScene(List<IDictionary> bannerDataList, List<IDictionary> bannerEventDataList)
		{
			UserInfo userInfo = Singleton<UserInfo>.GetInstance();
			setupNoticeIconBtn(_presentNoticeIcon, 	 "present", 	userInfo.PresentNum);
			setupNoticeIconBtn(_scenarioNoticeIcon, "scenario_select", userInfo.notYetReadScenarioNum);
			setupNoticeIconBtn(_friendNoticeIcon, 	 "friend", 		userInfo.FriendOffsetNum);
			setupNoticeIconBtn(_injuryNoticeIcon, 	"treatment", 	userInfo.injuryPlayerNum);
			setupNoticeIconBtn(_btnChallenge, 	"challenge", 	userInfo.challengeNum);

			// The bingo button is found by child path. When bingo is open the injury icon is
			// hidden and the bingo button takes its count and scene binding.
			GameObject btnBingo = Common.GetFindGameObj_formPath(this.gameObject, "UI/BingoBtn");
			if(userInfo.OpenBingoFlg)
			{
				_injuryNoticeIcon.SetActive(false);
				btnBingo.SetActive(true);
				setupNoticeIconBtn(btnBingo, "bingo", userInfo.BingoNum);
			}
			else
			{
				btnBingo.SetActive(false);
			}
					

			GameObject newIcon;
			// The NEW mark on the mail button shows only when the unread information count is
			// above zero.
			newIcon = Common.GetFindGameObj(_mailNoticeIcon, "icon_new");
			if(0 < Singleton<UserInfo>.GetInstance().InformationNum ){
				newIcon.SetActive(true);
			}else{
				newIcon.SetActive(false);
			}
			var helpBtn = _mailNoticeIcon.GetComponent<help.HelpButtonAction>();
			// When the information view closes, it is marked as read: the count is cleared, now is
			// stored as the last-seen time, and today's yyyyMMdd string is stored as the boot day
			// so ShowInformation will not open it again today. The URL is then rebuilt so its last
			// parameter matches.
			helpBtn.SetCloseFunc( new ButtonAction.DelegateFunc(()=>{
				newIcon.SetActive(false);
				OwnerRoomInfoListData.setViewFlg(false);
				var now_datetime = TimeManager.GetNowDateTime();
				Singleton<UserInfo>.GetInstance().LastSawInformationTime = now_datetime;
				Singleton<UserInfo>.GetInstance().InformationNum = 0;
				UserData.setViewInfoDatetime(now_datetime);
				string time_string = TimeManager.GetNowTime("yyyyMMdd");
				UserData.setBootTime( time_string );
				SetInformationURL();
			}) );


			// ショップ
			if (_btnShop) _btnShop.SetActionFunction(new ButtonAction.DelegateFunc(() =>
			{
				if(_isNowPagingAnime == false)
				{
					FadeManager.Instance.LoadLevel("shop", 0.2f);
				}
			}));
			
			_ownerNameText.SetText(UserData.GetOwnerName());
			//VIP Lv表示
			
			foreach (Transform child in _ownerVipLv.transform)
			{
				child.gameObject.SetActive(false);
			}
			
			int vlv = userInfo.VipLv;
			GameObject eff = Common.GetFindGameObj(_ownerVipLv, vlv.ToString());
			eff.SetActive(true);
			
			
			// V-ハート数
			UserItemHolder itemHolder = Singleton<UserItemHolder>.GetInstance();
			int v_heart = itemHolder.GetItemNum(((int)StdShopItem.KINDS.V).ToString());
			_VHeartText.SetText(v_heart.ToString());
			

			// やる気ゲージ
			_yarukiInfo.Init(true);
			// The gauge receives the same V-HEART count and item kind used for the text above.
			_yarukiInfo.SetAccountItemData(v_heart, (int)StdShopItem.KINDS.V);

			
			_ownerLvText.SetText(UserData.GetOwnerLv().ToString());

			// The integer overload returns 0 to 99. The NPC branch runs when the roll is below the
			// rate, so with a rate of 30 a roll of 12 picks the NPC and a roll of 30 does not.
			// With no rate data the threshold is 0, and only the forced -1 for a missing character
			// can pass it.
			int navi_chara_rate = UnityEngine.Random.Range(0, 100);
			Common.Log2("@@@@navi chara rate:" + navi_chara_rate, Common.LOG_FLG.STORY);
			if(_navi_chara_data != null){
				Common.Log2("@@@@navi chara id:" + _navi_chara_data._chara_id, Common.LOG_FLG.STORY);
			}else{
				navi_chara_rate = -1;
			}

			//NPC抽選用データの、有効性チェックと優先度チェック
			NpcRateData work_npc_rate_data = GetNpcRateData();
			int work_id = 0;
			bool work_tap = true;
			if(work_npc_rate_data != null){
				work_id = work_npc_rate_data._rate;
				work_tap = work_npc_rate_data._is_tap;
			}

			//NPC抽選開始
			if(navi_chara_rate < work_id){
				// NPC branch: lines come from the owner-room list with id -1, the speech window is
				// shown, and tapping is enabled or disabled by the chosen rate data.
				_navi_chara.SetSerifForList(NaviChara.PLACE_ID.OWNER_ROOM,-1,null);
				_navi_chara.is_tap = work_tap;
				_navi_chara.ShowWindow();
				_navi_chara.UpdateComment(-1);
			}else{
				//通常
				_navi_chara.SetChara(_navi_chara_data,StdChara.FACE.BASIC,false);
				_navi_chara.SetSerifForList(NaviChara.PLACE_ID.OWNER_ROOM,_navi_chara_data._chara_id,null);
				_navi_chara.HideWindow();
				_navi_chara.UpdateComment(-1);
				//名前も入れる
				_navi_chara_name.SetText(_navi_chara_data._name);
			}
			//ゲリラ交流戦バナー表示をするかどうか判定
			if(0 < _guerrilla_id_list.Count){
				_guerrillaExhi.SetActive(true);
			}
			

			// バナーリスト作成
			List<OwnerRoomBanner.BannerInfo> list = new List<OwnerRoomBanner.BannerInfo>();
			// Each entry's img value is cast to Texture2D; transition is optional, and without it
			// _url keeps its default.
			for (int i = 0; i < bannerDataList.Count; i++) 
			{
				OwnerRoomBanner.BannerInfo info = new OwnerRoomBanner.BannerInfo();
				info._tex = (Texture2D)bannerDataList[i]["img"];
				if(bannerDataList[i]["transition"] != null)
				{
					info._url = bannerDataList[i]["transition"].ToString();
				}
				list.Add(info);
			}
			_bannerMain.Setup(list);
			
			
			// The dialog is created only when ReviewFlg is 1, which is also the only condition
			// under which fncNoticeAnimeStartFlg can select notice type 6 and call Open on it.
			if(_userInfo.ReviewFlg == 1)
			{
				GameObject dialog = (GameObject)GameObject.Instantiate(Resources.Load ("Prefabs/OwnerRoom/DialogHinaReview"));
				_confirm_review = dialog.GetComponent<ConfirmHinaReview> ();
				_confirm_review.Init();
			}

			List<OwnerRoomBannerEvent.BannerInfo> event_list = new List<OwnerRoomBannerEvent.BannerInfo>();
			// event_id, event_type and banner_unlock_lv go through int.Parse, so a missing or
			// non-numeric value throws. The URL comes from the first non-empty banner among
			// teaser, open, result and default: teaser "x" with transition_teaser "y" gives "y",
			// and a default-only entry gets no URL.
			for (int i = 0; i < bannerEventDataList.Count; i++) {
				OwnerRoomBannerEvent.BannerInfo event_info = new OwnerRoomBannerEvent.BannerInfo ();
				event_info._id = int.Parse(bannerEventDataList[i]["event_id"].ToString());
				event_info._type = int.Parse(bannerEventDataList[i]["event_type"].ToString());
				event_info._tex = (Texture2D)bannerEventDataList [i] ["img"];
				event_info._unlock_lv = int.Parse(bannerEventDataList [i] ["banner_unlock_lv"].ToString());
				if (bannerEventDataList [i] ["banner_teaser"] != null && (bannerEventDataList [i] ["banner_teaser"].ToString() != "")) {
					//イベント開始前の画像が設定されていた場合はそちらを優先する
					if(bannerEventDataList [i] ["transition_teaser"] != null){
						event_info._url = bannerEventDataList [i] ["transition_teaser"].ToString();
					}else{
						event_info._url = null;
					}
				}else if (bannerEventDataList [i] ["banner_open"] != null  && (bannerEventDataList [i] ["banner_open"].ToString() != "")) {
					//イベント開始中の画像が設定されていた場合

					if( bannerEventDataList[i]["transition_open"] != null ){
						event_info._url = bannerEventDataList [i] ["transition_open"].ToString();
					}else{
						event_info._url = null;
					}
				}else if (bannerEventDataList [i] ["banner_result"] != null  && (bannerEventDataList [i] ["banner_result"].ToString() != "")) {
					//イベント終了後の画像が設定されていた場合
					if( bannerEventDataList[i]["transition_result"] != null ){
						event_info._url = bannerEventDataList [i] ["transition_result"].ToString();
					}else{
						event_info._url = null;
					}
					
				}else if (bannerEventDataList [i] ["banner_default"] != null  && (bannerEventDataList [i] ["banner_default"].ToString() != "")) {
					//空白期間に表示する画像の場合は遷移先なし
					event_info._url = null;
				}
				event_list.Add (event_info);
			}
			_bannerEventMain.Setup (event_list);
		}
		
		/// <summary>
		/// Sets the badge count and binds the button to its scene; both NoticeIcon and ButtonAction
		/// must be on obj. The "information" scene is left unbound, and none of the calls here pass
		/// it.
		/// </summary>
		private void setupNoticeIconBtn(GameObject obj, string sceneName, int num)
		{
			NoticeIcon noticeIcon = obj.GetComponent<NoticeIcon>();
			noticeIcon.setNum(num);
			
			ButtonAction btn = obj.GetComponent<ButtonAction>();
			if(sceneName != "information")
			{
				btn.SetActionFunction (new ButtonAction.DelegateFunc (() => {
					FadeManager.Instance.LoadLevel (sceneName, 0.2f);
				}));
			}
			else
			{

			}
		}
		
		/// <summary>
		/// Locks navigation for the slide. The navigation character is shown as soon as the target
		/// is page 2 so it is visible while sliding in.
		/// </summary>
		public void OnAnimationStart(int beforePage, int afterPage)
		{
		    _isNowPagingAnime = true;
			if( afterPage == 2 ){
				_navi_chara.ShowChara();
			}else{
			}
		}
		
		/// <summary>
		/// Unlocks navigation. Only page 2 keeps the navigation character and the club house
		/// renderer; any other page hides both.
		/// </summary>
		public void OnAnimationEnd(int beforePage, int afterPage)
		{
		    _isNowPagingAnime = false;

			//2ページ目・・・ナビキャラを表示、クラブハウスボタンも表示する
			//それ以外・・・ナビキャラとクラブハウスボタンを非表示
			if( afterPage == 2 ){
				_navi_chara.ShowChara();
				_btnClubHouse.GetComponent<Renderer>().enabled = true;
			}else{
				_navi_chara.HideChara();
				_btnClubHouse.GetComponent<Renderer>().enabled = false;
			}
		}

		/// <summary>
		/// Opens information automatically at most once per day: when the stored boot day differs
		/// from today's yyyyMMdd string, it marks information as read, opens the help scene, and
		/// sets the list view flag, which makes fncNoticeAnimeStartFlg suppress notices.
		/// </summary>
		public void ShowInformation()
		{
			//お知らせが見れてない場合の処理
			string time_string = TimeManager.GetNowTime("yyyyMMdd");
			string session_begin = UserData.getBootTime();

			if (session_begin != time_string)
			{
				System.DateTime now_datetime = TimeManager.GetNowDateTime();
				Singleton<UserInfo>.GetInstance().LastSawInformationTime = now_datetime;
				Singleton<UserInfo>.GetInstance().InformationNum = 0;
				UserData.setViewInfoDatetime(now_datetime);
				string time_string2 = TimeManager.GetNowTime("yyyyMMdd");
				UserData.setBootTime(time_string2);
				_mailNoticeIcon.GetComponent<help.HelpButtonAction>().ActionScene();
					OwnerRoomInfoListData.setViewFlg(true);
			}
		}

		// ゲリラ交流戦
		public void setGuerrillaDataList(List<int> a_data_list){
			// Keeps the caller's list reference rather than copying it.
			_guerrilla_id_list = a_data_list;
		}

		public void setInfolistViewFlg(bool a_flg){
			_info_list_view_flg = a_flg;
		}
		public bool getInfolistViewFlg(){
			return _info_list_view_flg;
		}
		/// <summary>
		/// rental_reward_data holds records separated by '|' whose fields are separated by ','. For
		/// example, "0,12,3|1,45,1" takes the last record "1,45,1" and returns 45. It returns -1
		/// when the data is null or empty.
		/// </summary>
		public int getRentalRewardImg(){
			int re_lin = -1;
			if(_userInfo.rental_reward_data != null && _userInfo.rental_reward_data != string.Empty)
			{
				List<string> list = Common.SplitText(_userInfo.rental_reward_data, "|" );
				string version = list[list.Count - 1];
				List<string> res = Common.SplitText(version, "," );
				re_lin = int.Parse(res[1]);
			}
			return re_lin;
		}

		/// <summary>
		/// Picks which notice to show, but only when none is pending. Notices start suppressed
		/// (-999) and become eligible (-1) only when neither tutorial is showing and the
		/// information list is not open. Each source sets its own flag, and the final checks
		/// overwrite in order, so the winner runs from lowest to highest priority: review 6, code
		/// 5, busy 1, space 0, expedition 2, scenario 3, rental 4.
		/// </summary>
		public void fncNoticeAnimeStartFlg()
		{
			bool notice_busy_flg = false;
			bool notice_space_flg = false;
			bool notice_expedition_flg = false;
			bool notice_scenarioex_flg = false;
			bool notice_rentalreward_flg = false;
			bool notice_code_flg = false;
			bool notice_review_flg = false;

			if(_anime_view_start_flg == false)
			{
				bool showSceneTutorial = Singleton<SceneTutorialManager>.GetInstance().ShowSceneTutorial();
				bool showSceneTutorialMidstream = Singleton<SceneTutorialManager>.GetInstance().ShowSceneTutorialMidstream();

				_notice_view_type = -999;

				if( showSceneTutorial == false && showSceneTutorialMidstream == false)
				{
					_notice_view_type = -1;
				}
				if( OwnerRoomInfoListData.getViewFlg() == true)
				{
					_notice_view_type = -999;
				}
				if(_notice_view_type == -1)
				{
					//------------------
					// 経営施設
					//------------------
					_notice_view_detail_type = -1;
					_notice_view_detail_sub = -1;
					if(_userInfo.ManageCompanyStartTime != null && _userInfo.ManageCompanyStartTime != string.Empty)
					{
						// The remaining seconds are added to now to get an end-time string. A
						// false result from IsPeriod is treated as the build being finished.
						string company = TimeManager.AddTimeSec(int.Parse(_userInfo.ManageCompanyRestTime),null);
						bool comp_flg = TimeManager.IsPeriod(TimeManager.GetNowDateTime(),TimeManager.String2DateTime(company));
						if(comp_flg == false)
						{
							_notice_view_detail_type = 0;
							notice_busy_flg = true;
							// 施設ごと
							_notice_view_detail_sub = 0;

							// 開放施設判定
							int current_lv = _userInfo.ManageCompanyLv + 1;
							int current_st = _userInfo.ManageStadiumLv + 1;
							int current_ch = _userInfo.ManageClubhouseLv + 1;
							Dictionary<int, int> dat_dic = GameMgr.GetInstance().GetManageBuildReleaseData(_userInfo.ManageCompanyLv,_userInfo.ManageStadiumLv,_userInfo.ManageClubhouseLv);
							Dictionary<int, int> nex_dic = GameMgr.GetInstance().GetManageBuildReleaseData(current_lv, current_st, current_ch);
							if(dat_dic.Count != nex_dic.Count){
								if(dat_dic.Count == 2){
									//会社建設、スタジアム建設の経営施設を開放
									notice_space_flg = true;
								}

							}

						}
					}
					if(_userInfo.ManageStadiumStartTime != null && _userInfo.ManageStadiumStartTime != string.Empty)
					{
						string stadium = TimeManager.AddTimeSec(int.Parse(_userInfo.ManageStadiumRestTime),null);
						bool stad_flg = TimeManager.IsPeriod(TimeManager.GetNowDateTime(),TimeManager.String2DateTime(stadium));
						if(stad_flg == false)
						{
							// Combines with an earlier company finish; for example, company then
							// stadium turns sub 0 into 2.
							_notice_view_detail_type = 1;
							notice_busy_flg = true;
							// 施設ごと
							if(0 <= _notice_view_detail_sub){
								// 会社建築の時とかぶってたら、会社建設＋スタジアム建設に変更
								_notice_view_detail_sub = 2;
							}else{
								_notice_view_detail_sub = 1;
							}
							// 開放施設判定
							int current_lv = _userInfo.ManageCompanyLv + 1;
							int current_st = _userInfo.ManageStadiumLv + 1;
							int current_ch = _userInfo.ManageClubhouseLv + 1;
							Dictionary<int, int> dat_dic = GameMgr.GetInstance().GetManageBuildReleaseData(_userInfo.ManageCompanyLv,_userInfo.ManageStadiumLv,_userInfo.ManageClubhouseLv);
							Dictionary<int, int> nex_dic = GameMgr.GetInstance().GetManageBuildReleaseData(current_lv, current_st, current_ch);
							if(dat_dic.Count != nex_dic.Count){
								// For the stadium build, the space notice is raised only when the
								// current release count is 1.
								if(dat_dic.Count == 1){
									//スタジアム建設の経営施設を開放
									notice_space_flg = true;
								}
							}
						}
					}
					if(_userInfo.ManageClubhouseStartTime != null && _userInfo.ManageClubhouseStartTime != string.Empty)
					{
						string clubhouse = TimeManager.AddTimeSec(int.Parse(_userInfo.ManageClubhouseRestTime),null);
						bool club_flg = TimeManager.IsPeriod(TimeManager.GetNowDateTime(),TimeManager.String2DateTime(clubhouse));
						if(club_flg == false)
						{
							_notice_view_detail_type = 2;
							notice_busy_flg = true;
							// 施設ごと
							if(0 <= _notice_view_detail_sub){
								if(_notice_view_detail_sub == 0){
									// 会社建築とクラブハウスがかぶってたら、会社建設＋クラブハウスに変更する
									_notice_view_detail_sub = 4;
								}else if(_notice_view_detail_sub == 1){
									// スタジアム建築とクラブハウスがかぶってたら、スタジアム建設＋クラブハウスに変更する
									_notice_view_detail_sub = 5;
								}else if(_notice_view_detail_sub == 2){
									// 会社建築,スタジアム建築とクラブハウスがかぶってたら、会社建設＋スタジアム建設＋クラブハウスに変更する
									_notice_view_detail_sub = 6;
								}
							}else{
								_notice_view_detail_sub = 3;
							}
						}
					}
					//------------------
					// 派遣終了
					//------------------
					GameLib.ExpeditionData.ExditionUserData exdtUserData = Singleton<UserDataManager>.GetInstance()._expeditionData;
					// Fires only when at least one whole minute has passed since _endTime, because
					// the minute difference is truncated to int. The end is marked as notified
					// here, when the notice is selected, not when it plays.
					if(exdtUserData.IsNotificationEnd() == false && exdtUserData.IsNowExpedition() == true){
						DateTime now_dt = TimeManager.GetNowDateTime();
						int diff_minute = (int)(now_dt - exdtUserData._endTime).TotalMinutes;
						if(diff_minute > 0){
							notice_expedition_flg = true;
							exdtUserData.SetNotificationEndOn();
						}
					}

					//------------------
					// シナリオ解放
					//------------------
					if(LocalFlags.GetFlag(LocalFlags.FlagType.OWNERROOM_INFO_SCENARIO_RELEASE) == true){
						notice_scenarioex_flg = true;
					}

					//------------------
					// レンタル報酬発生
					//------------------
					if(_userInfo.rental_reward_read_flg == 0 &&
					   _userInfo.rental_reward_data != null && _userInfo.rental_reward_data != string.Empty
					) {
						notice_rentalreward_flg = true;
						
					}
					//------------------
					// コード報酬結果
					//------------------
					if(GameMgr.GetInstance().GetCodeDataNum() > 0){
						notice_code_flg = true;
					}

					//------------------
					// レビュー
					//------------------
					if(_userInfo.ReviewFlg == 1){
						notice_review_flg = true;
					}
				}
				//------------------
				// 最終判定
				//------------------
				if(notice_review_flg == true){
					_notice_view_type = 6;
				}
				if(notice_code_flg == true){
					_notice_view_type = 5;
				}
				if(notice_busy_flg == true){
					_notice_view_type = 1;
				}
				if(notice_space_flg == true){
					_notice_view_type = 0;
				}
				if(notice_expedition_flg == true){
					_notice_view_type = 2;
				}
				if(notice_scenarioex_flg == true){
					_notice_view_type = 3;
				}
				if(notice_rentalreward_flg == true){
					_notice_view_type = 4;
				}
			}

			// The pending flag is set only for a real notice type, so -1 and -999 leave the screen
			// idle.
			if(_notice_view_type > -1){
				_anime_view_start_flg = true;
			}

		}
		
		public void fncNoticeAnimeEndFlg()
		{

		}

		/// <summary>
		/// Meant to be called repeatedly. The first call for a notice prepares its object, text and
		/// sound and applies its state changes; later calls only watch the animator until the
		/// notice finishes.
		/// </summary>
		public void fncNoticeAnimeView()
		{
			if(_anime_view_start_flg == true)
			{
				if(_anime_view_set_flg == false){
				
					GameObject _txt = null;
					TextUnit tmpTextUnit = null;
					String text = string.Empty;
					switch(_notice_view_type)
					{
						case 0:
							notice_view_obj = _noticeManage;
							_txt = Common.GetFindGameObj(notice_view_obj, "_dytext_name");
							tmpTextUnit = _txt.GetComponent<TextUnit>();
							text = text + "新たな経営施設が解放されました。";
							tmpTextUnit.SetText(text);
							// For a newly opened facility, detail type 1 raises the stadium level
							// and sets the company level to 1, while detail type 0 raises the
							// company level and sets the clubhouse level to 1.
							if(_notice_view_detail_type == 1)
							{
								_userInfo.ManageStadiumLv = _userInfo.ManageStadiumLv + 1;
								_userInfo.ManageCompanyLv = 1;
							}else if(_notice_view_detail_type == 0){
								_userInfo.ManageCompanyLv = _userInfo.ManageCompanyLv + 1;
								_userInfo.ManageClubhouseLv = 1;
							}
							AudioManager.PlaySe("se_0112");
							break;
						case 1:
							notice_view_obj = _noticeManage;
							_txt = Common.GetFindGameObj(notice_view_obj, "_dytext_name");
							tmpTextUnit = _txt.GetComponent<TextUnit>();
							text = text + "経営施設が完成しました。";
							tmpTextUnit.SetText(text);
							// Clearing each finished start time stops fncNoticeAnimeStartFlg from
							// finding the same build again, and each finished facility's level
							// goes up by one.
							switch(_notice_view_detail_sub)
							{
								case 0:
									_userInfo.ManageCompanyStartTime = string.Empty;
									_userInfo.ManageCompanyLv = _userInfo.ManageCompanyLv + 1;
								break;
								case 1:
									_userInfo.ManageStadiumStartTime = string.Empty;
									_userInfo.ManageStadiumLv = _userInfo.ManageStadiumLv + 1;
								break;
								case 2:
									_userInfo.ManageCompanyStartTime = string.Empty;
									_userInfo.ManageCompanyLv = _userInfo.ManageCompanyLv + 1;
									_userInfo.ManageStadiumStartTime = string.Empty;
									_userInfo.ManageStadiumLv = _userInfo.ManageStadiumLv + 1;
								break;
								case 3:
									_userInfo.ManageClubhouseStartTime = string.Empty;
									_userInfo.ManageClubhouseLv = _userInfo.ManageClubhouseLv + 1;
								break;
								case 4:
									_userInfo.ManageCompanyStartTime = string.Empty;
									_userInfo.ManageCompanyLv = _userInfo.ManageCompanyLv + 1;
									_userInfo.ManageClubhouseStartTime = string.Empty;
									_userInfo.ManageClubhouseLv = _userInfo.ManageClubhouseLv + 1;
								break;
								case 5:
									_userInfo.ManageStadiumStartTime = string.Empty;
									_userInfo.ManageStadiumLv = _userInfo.ManageStadiumLv + 1;
									_userInfo.ManageClubhouseStartTime = string.Empty;
									_userInfo.ManageClubhouseLv = _userInfo.ManageClubhouseLv + 1;
								break;
								case 6:
									_userInfo.ManageCompanyStartTime = string.Empty;
									_userInfo.ManageCompanyLv = _userInfo.ManageCompanyLv + 1;
									_userInfo.ManageStadiumStartTime = string.Empty;
									_userInfo.ManageStadiumLv = _userInfo.ManageStadiumLv + 1;
									_userInfo.ManageClubhouseLv = _userInfo.ManageClubhouseLv + 1;
									_userInfo.ManageClubhouseStartTime = string.Empty;
								break;
							}
							AudioManager.PlaySe("se_0112");
							break;
						case 2:
							notice_view_obj = _noticeExpedition;
							AudioManager.PlaySe("se_0112");
							break;
						case 3:
							notice_view_obj = _noticeScenario;
							_txt = Common.GetFindGameObj(notice_view_obj, "_dytext_name");
							tmpTextUnit = _txt.GetComponent<TextUnit>();
							text = text + "新たに開放されたシナリオがあります。";
							tmpTextUnit.SetText(text);
							LocalFlags.SetFlag(LocalFlags.FlagType.OWNERROOM_INFO_SCENARIO_RELEASE, false);
							AudioManager.PlaySe("se_0112");
							break;
						case 4:
							notice_view_obj = _noticeRentalReward;
							// Record fields are type (1 means character, anything else means
							// item), id and count, taken from the last '|' record as in
							// getRentalRewardImg.
							if(_userInfo.rental_reward_data != null && _userInfo.rental_reward_data != string.Empty)
							{
								List<string> list = Common.SplitText(_userInfo.rental_reward_data, "|" );
								string version = list[list.Count - 1];
								List<string> res = Common.SplitText(version, "," );
								ObjectIcon.TYPE _st_type = ObjectIcon.TYPE.ITEM;
								int _icon_id = int.Parse(res[1]);
								int _item_num = int.Parse(res[2]);
								if(int.Parse(res[0]) == 1) _st_type = ObjectIcon.TYPE.CHARA;
								GameObject _icon = Common.GetFindGameObj(notice_view_obj, "Icon");
								ObjectIcon _objectIcon = _icon.GetComponent<ObjectIcon>();
								_objectIcon.SetIcon(_st_type, ObjectIcon.SIZE.SIZE_96, _icon_id, 0, 0, ObjectIcon.FRAME.NOT_TOUCH);

								ObjectData item = GameLib.GameMgr.GetInstance().GetObjectData2((int)_st_type, _icon_id, _item_num);
								text = item._item_data._item_name + "x" + _item_num.ToString();
								_txt = Common.GetFindGameObj(notice_view_obj, "_dytext_name");
								tmpTextUnit = _txt.GetComponent<TextUnit>();
								tmpTextUnit.SetText(text);
							
								_userInfo.rental_reward_read_flg = 1;
							}
							AudioManager.PlaySe("se_0112");
							break;
						// Types 5 and 6 set no notice object, so the else branch below resets the
						// state right after the dialog opens.
						case 5:
							AudioManager.PlaySe("se_0112");
							_noticeCodeResult.Open();
							break;
						case 6:
							_confirm_review.Open();
							break;
						// An unknown type resets to -1; since notice_view_obj stays null, the
						// pending state is cleared below.
						default:
							_notice_view_type = -1;
							break;
						
					}
					_anime_view_set_flg = true;
				}
				if(notice_view_obj != null)
				{
					notice_view_obj.SetActive(true);
					Animator notice_anim = notice_view_obj.GetComponent<Animator>();
					AnimatorStateInfo currentState  = notice_anim.GetCurrentAnimatorStateInfo(0);
					// normalizedTime on layer 0 counts completed loops of the state, so the notice
					// stays up until the third loop ends, and then every notice field is reset.
					if(currentState.normalizedTime < 3.0f)
					{

					}else{
						_anime_view_start_flg = false;
						notice_view_obj.SetActive(false);
						_notice_view_type = -1;
						notice_view_obj = null;
						_anime_view_set_flg = false;
						Common.Log2("@@@@@anime end", Common.LOG_FLG.STORY);
					}
				}else{
					_anime_view_start_flg = false;
					_notice_view_type = -1;
					_anime_view_set_flg = false;
				}
			}
			
			
		}

		/// <summary>
		/// True while a notice is pending or playing.
		/// </summary>
		public bool GetAnimeFlg()
		{
			return _anime_view_start_flg;
		}

		// スキルミキサーの表示をするかどうか
		public void OpenSkillMixer (bool is_open)
		{
			// When closed, the button is hidden and marked invalid; the scene handler is bound
			// only when opening.
			if(_btnSkillMixer)
			{
				_btnSkillMixer.gameObject.SetActive(is_open);
				_btnSkillMixer._invalid_flg = !is_open;
				if (is_open)
				{
					_btnSkillMixer.SetActionFunction (new ButtonAction.DelegateFunc (() => {
						FadeManager.Instance.LoadLevel ("skill_mixer", 0.2f);
					}));
				}
			}
		}

		//NPC抽選用データ追加
		public void AddNpcRateData(NpcRateData a_data)
		{
			// Null entries are ignored; duplicates are kept and all take part in selection.
			if(a_data != null)
			{
				_npc_rate_data.Add(a_data);
			}
		}

		/// <summary>
		/// Among entries whose IsEffective is true, it returns the highest priority. An earlier
		/// pick is kept only when its priority is strictly greater, so with priorities 2, 5 and 5
		/// the third entry wins. It returns null if none are effective.
		/// </summary>
		public NpcRateData GetNpcRateData()
		{
			NpcRateData re_rate_data = null;

			foreach (NpcRateData rate_data in _npc_rate_data)
			{
				// 期限内かチェック
				if(rate_data.IsEffective() == false)
				{
					continue;
				}
				// すでに選ばれていたら優先度でチェック
				if(re_rate_data != null){
					if(re_rate_data._priority > rate_data._priority){
						continue;
					}
				}
				re_rate_data = rate_data;
			}

			return re_rate_data;
		}


		// ***********************************************
		// メニュー
		// ***********************************************
		/** メニューボタン押下 */
		private void onMenuBtnDown ()
		{
			// Each press creates a new menu instance and passes onMenuClose as its close callback;
			// the field holds only the latest instance.
			_menuWindowObj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Menu/MenuPrefab"));
			MenuInfoData menuInfo = _menuWindowObj.GetComponent<MenuInfoData>();
			menuInfo.InitUI(onMenuClose);
			_menuWindowObj.SetActive(true);
		}

		private void onMenuClose()
		{
			// Destroys the menu and clears the reference, so a repeated close does nothing.
			if(_menuWindowObj != null)
			{
				Destroy(_menuWindowObj);
				_menuWindowObj = null;
			}
		}

        //-----------------------------------
        // Util関連
        //-----------------------------------
    	private void SetInformationURL()
    	{
			// The query carries the platform type as an integer plus the current time and the
			// last-seen information time, both formatted as yyyyMMddHHmmss, and is appended to the
			// relative information page path.
			string transit_url = "?platformType=" + (int)Common.GetPlatformType();
			transit_url += "&app_time=" + TimeManager.GetNowDateTime().ToString("yyyyMMddHHmmss");
			transit_url += "&last=" + UserData.getViewInfoDatetime().ToString("yyyyMMddHHmmss");
			var helpBtn = _mailNoticeIcon.GetComponent<help.HelpButtonAction>();
			helpBtn.SetHelpUrl( "web/html/information/information_top.php" + transit_url );        
        }
	}
}
