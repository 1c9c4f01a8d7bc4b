/*
 * Runs a scene whose next button routes each tap to one of three things: a one-time maintenance
 * message, a league-in-progress dialog, or a fade to the login bonus or owner room scene. The
 * league dialog can move on, or it can stop the league. Stopping goes through a confirm dialog
 * whose confirm button unlocks only after its check box is ticked, and then posts a cancel
 * request. While the opening tutorial runs, a skip button calls the server, marks the tutorial
 * skipped and moves on. CautionTapjoyDelegate reports ad dismissal back, so the manager sends an
 * item-update request.
 */
using UnityEngine;
using System.Collections;
using GameLib;
using System.Collections.Generic;


namespace Caution
{
    public class CautionManager : CommonManager
    {
        /// <summary>
        /// One key ties three steps together: InitScene loads background assets under it,
        /// IsStartSceneOK waits for that load, and DestoryScene releases it.
        /// </summary>
        private const string ASSET_CTRL_KEY = "CautionManager";

        [SerializeField]
        ButtonAction _btnGotoNext;

		/// <summary>
		/// Root searched by path for both league dialogs; StartScene passes it to
		/// Common.SetActive_OneChild with false before the dialogs are wired.
		/// </summary>
		[SerializeField]
		GameObject _items;

        /// <summary>
        /// Found in SetupLeagueGameDialog and shown by StartLeagueGameDialog when the next button
        /// finds a league game in play.
        /// </summary>
        GameObject _dialog_game_stop = null;
        /// <summary>
        /// Stays null until the stop button is first tapped; the null check there uses it as the
        /// marker that the confirm dialog's buttons are already wired, so they are wired only once.
        /// </summary>
        GameObject _dialog_game_stop_confirm = null;
        GameObject _obj_check = null;

        ButtonAction _button_stop;
        ButtonAction _button_stop_confirm;

        /// <summary>
        /// Check box state in the confirm dialog: true unlocks the confirm button and lets its tap
        /// start the cancel request, and the close button resets it to false.
        /// </summary>
        bool _stop_check = false;

        /// <summary>
        /// Holds only the one-second stop-button lock started by StartLeagueGameDialog, so
        /// DestoryScene can stop it if the scene ends first.
        /// </summary>
        Coroutine  _coroutine = null;

        // 受信クラス
        static HttpLoader _http_loader = null;

		// 表示されるメンテナンスメッセージが、既読なら表示しない
		// こいつは起動時のみの検査
		bool _isMngMsgRead = false;

        /// <summary>
        /// Hidden in Init and shown again in StartScene only while the opening tutorial runs.
        /// </summary>
        [SerializeField]
        ButtonAction _button_tutorial_skip;

        /// <summary>
        /// Stops the stop-button lock coroutine if one was started, then releases the assets loaded
        /// under ASSET_CTRL_KEY.
        /// </summary>
        public override void DestoryScene()
        {
            if ( _coroutine != null)
            {
                StopCoroutine(_coroutine);
            }

            GameAssetMgr asset_mgr = Singleton<GameAssetMgr>.GetInstance();
            asset_mgr.ReleaseAsset(ASSET_CTRL_KEY);
        }

        public override void Init()
        {
			_btnGotoNext.SetActionFunction(() =>
			{
                _btnGotoNext.OnMouseExit();
                tmp_next_btn_proc();
			}
			);

            //--------------------------
            // tapjoy
            AdvertiseTapjoy advertise_tapjoy = AdvertiseTapjoy.GetInstance();
            // Creates the LOGIN placement, then registers a CautionTapjoyDelegate bound to this
            // manager so a dismissed placement calls EndTapjoyContents.
            AdvertiseTapjoy.GetInstance().CreatePlacement(AdvertiseTapjoy.PLACEMENT_TYPE.LOGIN);

            CautionTapjoyDelegate scene_delegate = new CautionTapjoyDelegate();
            scene_delegate.Init( this );
            advertise_tapjoy.SetSceneDelegate(scene_delegate);

            //--------------------------
            // Tutorial

            _button_tutorial_skip.gameObject.SetActive(false);


        }

        /// <summary>
        /// Picks the first matching route on each tap: an unread maintenance message, then a
        /// running opening tutorial, then a league game in play, else the next scene. Example: with
        /// a message set, the first tap only opens the message window and sets _isMngMsgRead; the
        /// second tap skips it and falls through to the later checks.
        /// </summary>
        void tmp_next_btn_proc()
        {
            GameMgr mgr = GameMgr.GetInstance();

            // 以下のふたつは、リーグプレイよりも先に表示
            string tmpMngMsg = ApplicationSettingData.GetMngMsg();
            if (!string.IsNullOrEmpty(tmpMngMsg) && !_isMngMsgRead)
            {
                OpenMsgWindow(tmpMngMsg);
                _isMngMsgRead = true;
                // Returning here keeps one tap from both opening the message and leaving the
                // scene.
                return;
            }
            else if (Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
            {
                // This branch opens no dialog and changes no scene, so while the opening tutorial
                // runs the next button stays on this scene.
                string scene_name = Singleton<OpeningTutorial>.GetInstance().GetSceneName();
            }
            else if ( mgr.IsLeagueState_PlayGame() )
            {
                // Shows the dialog that StartScene wired through SetupLeagueGameDialog.
                StartLeagueGameDialog();
            }
            else
            {
                GotoOwnerRoom();
            }
        }




        /// <summary>
        /// Chooses the destination by the login bonus flag; the tutorial skip path uses the same
        /// rule and the same fade arguments, 0.2 and -0.2.
        /// </summary>
        void GotoOwnerRoom()
        {
            // ログインボーナスがあればログインボーナス画面へ
            if (UserData.GetLoginBonusFlag() == true)
            {
                FadeManager.Instance.LoadLevel("login_bonus", 0.2f, -0.2f);
            }
            else
            {
                FadeManager.Instance.LoadLevel("ownerroom", 0.2f, -0.2f);
            }
        }

        /// <summary>
        /// Wires the league dialog once per StartScene: the go-on button leads to GotoOwnerRoom,
        /// and the stop button, locked here, opens a confirm dialog built on its first tap.
        /// </summary>
        void SetupLeagueGameDialog()
        {
            GameMgr mgr = GameMgr.GetInstance();

            //--------------------------------------
            // ダイアログ起動
            _dialog_game_stop = Common.GetFindGameObj_formPath(_items, "dialog_game_stop");

            GameObject dialog = Common.GetFindGameObj_formPath(_dialog_game_stop, "Window/Dialog/Dialog0/Dialog");

            // 中止しないでゲームへ移行 
            ButtonAction button_not = Common.GetFindGameObj_formPath(dialog, "btn_not_Resumption").GetComponent<ButtonAction>();

            // Leaves the league untouched and moves on through GotoOwnerRoom.
            button_not.SetActionFunction(() =>
            {
                {
                    // 画面移動 
                    GotoOwnerRoom();
                }
            }
            );

            // 中止する
            _button_stop = Common.GetFindGameObj_formPath(dialog, "btn_Resumption").GetComponent<ButtonAction>();
            // Starts locked; StartLeagueGameDialog unlocks it one second after the dialog is
            // shown.
            _button_stop._invalid_flg = true;

            // Each tap shows the confirm dialog with its confirm button locked; the first tap also
            // finds that dialog and wires its check box, close and confirm buttons.
            _button_stop.SetActionFunction(() =>
            {
               // v3.52 中止確認ダイアログを出す
               if ( _dialog_game_stop_confirm == null )
                {
                    // 初回のみ処理
                    _dialog_game_stop_confirm = Common.GetFindGameObj_formPath(_items, "dialog_game_stop_confirm");

                    // チェックボックスからボタンを操作できるように
                    _obj_check = Common.GetFindGameObj_formPath(_dialog_game_stop_confirm, "Dialog/check/check_box/check_mark");
                    ButtonAction button_check = Common.GetFindGameObj_formPath(_dialog_game_stop_confirm, "Dialog/check/check_box").GetComponent<ButtonAction>();
                    button_check.SetDecisionState(ButtonAction.State.NONE);

                    // The lambda reads _button_stop_confirm at tap time, so assigning that field
                    // further below is enough. Each tap flips _stop_check: going from false to
                    // true shows the check mark and clears the confirm button's invalid flag, and
                    // a second tap locks it again.
                    button_check.SetActionFunction(() =>
                    {
                        _stop_check = !_stop_check;
                        _obj_check.SetActive(_stop_check);
                        _button_stop_confirm._invalid_flg = !_stop_check;
                    }
                    );

                    // バツボタン
                    button_check = Common.GetFindGameObj_formPath(_dialog_game_stop_confirm, "Dialog/btn_close").GetComponent<ButtonAction>();
                    button_check.SetDecisionState(ButtonAction.State.NONE);
                    // Closing resets the check, the check mark, the dialog and the lock together,
                    // so the next open starts unchecked with confirm locked.
                    button_check.SetActionFunction(() =>
                    {
                        _stop_check = false;
                        _obj_check.SetActive(_stop_check);
                        _dialog_game_stop_confirm.SetActive(_stop_check);
                        _button_stop_confirm._invalid_flg = !_stop_check;
                    }
                    );

                    _button_stop_confirm = Common.GetFindGameObj_formPath(_dialog_game_stop_confirm, "Dialog/btn_Resumption").GetComponent<ButtonAction>();
                    _button_stop_confirm.SetDecisionState(ButtonAction.State.NONE);
                    // The _stop_check test backs up the _invalid_flg lock, so the cancel request
                    // starts only with the box ticked.
                    _button_stop_confirm.SetActionFunction(() =>
                    {
                        if (_stop_check)
                        {
                            StartCoroutine(tmp_cancel_league_coroutine());
                        }
                    }
                    );
                }

                // These two lines run on every stop tap, not only the first, so reopening after
                // the close button shows the dialog locked again.
                _dialog_game_stop_confirm.SetActive(true);// ダイアログを表示
                _button_stop_confirm._invalid_flg = true;// 確定ボタンをロック

            }
            );
        }

        /// <summary>
        /// Posts the league cancel request with an empty query and polls IsCmpAll once per frame
        /// until it reports completion. It then sets the league state to -1 and moves on through
        /// GotoOwnerRoom.
        /// </summary>
        IEnumerator tmp_cancel_league_coroutine()
        {
            HttpLoader http_loader = new HttpLoader();
            http_loader.Startup();

            Dictionary<string, object> query = new Dictionary<string, object>();

            http_loader.AddRequest("exe_cancel_league", Common.GetWebServerURL("web/league2/exe_cancel_league.php"), query, HttpRequest2.SIMPLE_MODE.NONE);

            http_loader.StartRequest();

            while (http_loader.IsCmpAll() == false)
            {
                yield return null;
            }

            GameMgr.GetInstance().SetLeagueState( -1);

            GotoOwnerRoom();

            yield return null;
        }

        /// <summary>
        /// Shows the league dialog and starts the one-second stop-button lock, keeping its handle
        /// in _coroutine for DestoryScene.
        /// </summary>
        void StartLeagueGameDialog()
        {
			_dialog_game_stop.SetActive(true);// ダイアログを表示

            _coroutine = StartCoroutine(CoroutineInterval());
        }
        

        /// <summary>
        /// Locks the stop button, waits one second, then clears the lock and calls UpdateState on
        /// the button.
        /// </summary>
        IEnumerator CoroutineInterval()
        {
            _button_stop._invalid_flg = true;

            yield return new WaitForSeconds(1);// 1秒だけ停止
            
            _button_stop._invalid_flg = false;
            _button_stop.UpdateState();
        }

		/// <summary>
		/// Starts the background asset load that IsStartSceneOK polls.
		/// </summary>
		public override void InitScene()
		{
            LoadBGAsset(ASSET_CTRL_KEY);
        }

		/// <summary>
		/// Reports true only once GameAssetMgr says the ASSET_CTRL_KEY load has ended.
		/// </summary>
		public override bool IsStartSceneOK ()
		{
            bool isEnd = GameAssetMgr.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY);
            if (isEnd)
            {
                return true;
            }
            return false;
		}
		/// <summary>
		/// Sets up the background, the tutorial skip button, the push info panel and the league
		/// dialog, in that order. SetupLeagueGameDialog runs last, after _items is passed to
		/// Common.SetActive_OneChild.
		/// </summary>
		public override void StartScene()
		{
            // 背景設定
            SetupBG();

            // チュートリアル未実施の場合はスキップボタンを表示する
            if (Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
            {
                _button_tutorial_skip.gameObject.SetActive(true);
                _button_tutorial_skip.SetDecisionState(ButtonAction.State.NONE);
                _button_tutorial_skip.SetActionFunction(() =>
                {
                    // The skip coroutine runs on GameMgr's system MonoBehaviour instead of this
                    // component, because Unity coroutines stop with their owner and this one ends
                    // by loading another scene.
                    GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(TutorialSkipCoroutine());
                }
                );
            }

            //--------------
            // URLスキーマ
            GameObject push = Common.GetFindGameObj_formPath(this.gameObject, "push_info");
            // If the panel is found it starts hidden and is shown only for the id range below.
            if (push)
            {
                push.SetActive(false);
            }
            if ( URLSchemeReader.ExistURLSchemeData() )
            {
                // データ内容による分岐
                string url_scheme_id = URLSchemeReader.GetURLSchemeParam("id");

                // IDs from 2000 up to but not including 3000 show the push info panel. A missing
                // or non-numeric id shows nothing.
                int url_scheme_num;
                if( int.TryParse(url_scheme_id, out url_scheme_num) && url_scheme_num >= 2000 && url_scheme_num < 3000)
                {
                    if (push)
                    {
                        push.SetActive(true);
                    }
                    var push_info = push.GetComponent<SettingPushInfo>();
                    push_info.Init(null);
                }
            }

            Common.SetActive_OneChild(_items ,  false);

            SetupLeagueGameDialog();
        }
        /// <summary>
        /// Starts character icon loading while this scene ends.
        /// </summary>
        public override void StartEndScene()
        {
            // キャラアイコンの読みこみを開始
            GameMgr game_mgr = GameMgr.GetInstance();
            game_mgr.StartLoad_CharaIcon();
        }

        /// <summary>
        /// Has no condition of its own and returns true on every call.
        /// </summary>
        public override bool IsEndSceneOK()
        {
            return true;
        }

        public override void UpdateTapJoy()
        {
            // 強制表示付きの検査
            AdvertiseTapjoy.GetInstance().ShowContents();
        }

		/// <summary>
		/// Instantiates the general-purpose error panel prefab from Resources. When the instance
		/// carries an ErrorPanelGeneralPurpose component, it runs Setup, then SetMsg with the text,
		/// then Show; without the component the instance is left as created.
		/// </summary>
		void OpenMsgWindow(string a_msg)
		{
			ErrorPanelGeneralPurpose _generalWindow = null;
			GameObject generalWindow = null;

			generalWindow = Instantiate( UnityEngine.Resources.Load ("Prefabs/Common/ErrorPanelGeneral-purpose")  ) as GameObject;
			_generalWindow = generalWindow.GetComponent<ErrorPanelGeneralPurpose>();
			if( _generalWindow != null )
			{
				_generalWindow.Setup();
			}
			if( _generalWindow != null )
			{
				_generalWindow.SetMsg(a_msg);
				_generalWindow.Show();
			}
		}

        /// <summary>
        /// Called by CautionTapjoyDelegate when a placement's content is dismissed.
        /// </summary>
        public void EndTapjoyContents()
        {
            StartCoroutine(updateItemWhenEndTapjoy());
        }

        /// <summary>
        /// Sends a request to web/common/do_nothing.php with ChkTokenFlg and IsItemUpdateFlag set.
        /// It then yields each frame until the second callback given to SetCallBack sets isEnd; the
        /// first callback does nothing.
        /// </summary>
        IEnumerator updateItemWhenEndTapjoy()
        {
            bool isEnd = false;

            HttpRequest2 http = new HttpRequest2();
            http.Startup();
            http.Url = Common.RequestDomain + "web/common/do_nothing.php";
            http.ChkTokenFlg = true;
            http.IsItemUpdateFlag = true;
            http.SetCallBack((HttpRequest2 HttpRequest2) =>
            {
            }
            , (HttpRequest2 HttpRequest2) =>
            {
                isEnd = true;
            }
            );
            http.ConnectionWithRequest();

            yield return 0;

            while (!isEnd)
            {
                yield return 0;
            }
        }

        #region チュートリアルスキップ


        /// <summary>
        /// Shows the indicator first, then posts the skip request on the shared static loader and
        /// waits for completion. Afterwards it sets the opening tutorial to the Skip step and marks
        /// the treatment and tutorial_chara scenes with 1 in GameMgr. It then sends the tutorial
        /// events, ends the indicator and loads the login bonus or owner room scene by the same
        /// rule as GotoOwnerRoom.
        /// </summary>
        IEnumerator TutorialSkipCoroutine()
        {
            // 画面に表示するまでが重い事があるので先に表示させておく
            GameMgr.GetInstance().StartIndicatorPanel(0.5f);

            // The loader is static, so it is created once and reused by later skips; Startup runs
            // on every skip before the request is added.
            if (_http_loader == null)
            {
                _http_loader = new HttpLoader();
            }

            _http_loader.Startup();

            _http_loader.AddRequest("tutorial_skip", Common.GetWebServerURL("web/tutorial/exe_tutorial_skip.php"), null, HttpRequest2.SIMPLE_MODE.NONE);

            _http_loader.StartRequest();

            while (_http_loader.IsCmpAll() == false)
            {
                yield return 0;
            }

            Dictionary<string, object> ret_data = _http_loader.GetResponceData("tutorial_skip");

            // ステップ3に進めておく
            Singleton<OpeningTutorial>.GetInstance().SetStartOpeningStep(OpeningTutorial.OpeningTutorialStep.Skip);
            // 病院とチャレンジシーンを飛ばす為にデータをセットしておく
            GameMgr.GetInstance().SetTutorialSceneData(SceneID.SceneNameToSceneID("treatment"), 1);
            GameMgr.GetInstance().SetTutorialSceneData(SceneID.SceneNameToSceneID("tutorial_chara"), 1);

            // tapjoy用
            TutorialClearUpdate();

            // エラーパネル表示中なら終了させておく
            GameMgr.GetInstance().EndIndicatorPanel();


            // ログインボーナスがあればログインボーナス画面へ
            if (UserData.GetLoginBonusFlag() == true)
            {
                FadeManager.Instance.LoadLevel("login_bonus", 0.2f, -0.2f);
            }
            else
            {
                FadeManager.Instance.LoadLevel("ownerroom", 0.2f, -0.2f);
            }

            yield return 0;
        }

        /// <summary>
        /// チュートリアル終了時の処理
        /// </summary>
        void TutorialClearUpdate()
        {
            // パーティトラック「チュートリアル終了時」の広告を送信する
            int event_id = Advertise.GetPartytrackEventID(Advertise.PARTYTRACK_EVENTTYPE.TUTORIAL);
            Advertise.PartyTrackEventObserve(event_id);

            // Sends six CATEGORY_VEV events, each with value 1, in the fixed order below.
            AdvertiseTapjoy adTapjoy = AdvertiseTapjoy.GetInstance();
            adTapjoy.TrackEvent(AdvertiseTapjoy.CATEGORY_VEV, "tutorial_scenario", 1);
            adTapjoy.TrackEvent(AdvertiseTapjoy.CATEGORY_VEV, "tutorial_scenario_end", 1);
            adTapjoy.TrackEvent(AdvertiseTapjoy.CATEGORY_VEV, "tutorial_name", 1);
            adTapjoy.TrackEvent(AdvertiseTapjoy.CATEGORY_VEV, "tutorial_cure", 1);
            adTapjoy.TrackEvent(AdvertiseTapjoy.CATEGORY_VEV, "tutorial_tokkun", 1);
            adTapjoy.TrackEvent(AdvertiseTapjoy.CATEGORY_VEV, "tutorial_wear_chg", 1);
        }

        #endregion
    }


    /// <summary>
    /// Forwards the placement dismiss callback to a CautionManager; Init must run before any
    /// dismiss, because HandlePlacementContentDismiss calls through _manager.
    /// </summary>
    public class CautionTapjoyDelegate : AdvertiseTapjoy.AdvertiseTapjoySceneDelegate
    {
        CautionManager _manager;

        public void Init( CautionManager manager)
        {
            _manager = manager;
        }

        // インセンティブ広告終了したら、マニージャに通達する
        public override void HandlePlacementContentDismiss(TapjoyUnity.TJPlacement placement)
        {
            _manager.EndTapjoyContents();
        }
    }

}
