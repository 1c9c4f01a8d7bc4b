/*
 * Part of the league result scene manager. It loads the result screen's assets, plays a two-stage
 * skip animation after an auto-played match, and sends the match-end and friend-request calls to
 * the web server. It also draws the screen for the current pair of _scene_state and _scene_state2.
 * InitSceneValue picks the starting state from the play mode and stores it in StdLeagueResult.
 * SetSceneStateView then shows the panel group for the field values and calls SetSdChara for the
 * small figures. UpdateLeagueResultAsset sets _start_scene_chk when loading ends, and
 * UpdateResultEnd sets _end_scene_chk. The skip animation runs through FunctionPlayEnd callbacks
 * in order: pass, shoot, then a move to GAME_SKIP_END_PHASE2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace League
{
    public partial class LeagueResultManager : CommonManager
    {
        #region Function
        /// <summary>
        /// アセットを読み込む。
        /// </summary>
        private IEnumerator UpdateLeagueResultAsset()
        {
            // The stored result is read once, and its play mode chooses between two load paths.
            // Auto play needs only the skip animation pack. Any other mode loads character icons,
            // reward images and MVP serif data.
            LeagueResultData result_data = StdLeagueResult.GetLeagueResultData();
            // The auto-mode constant is held as text and parsed to int on every call, so a
            // non-numeric constant would throw FormatException here.
            if (result_data._game_play_mode == int.Parse(GameLib.Def.GetConstData(GameLib.Def.GAME_PLAY_MODE_AUTO)))
            {
                // Starts loading the skip animation pack under ASSET_CTRL_KEY_SSP.
                // UpdateLeagueGameSkip and the pass-complete callback later take the pass and
                // shoot animations from this pack by name, so it has to finish loading before they
                // run.
                Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Ssp(this, "ssp_obretia1406_tokkun_anim01", ASSET_CTRL_KEY_SSP);
                // The view object is created only when the field is still null, so running this
                // coroutine again reuses it and does not add a second view object under the effect
                // parent.
                if (_league_game_skip_ssp_view_obj == null)
                {
                    _league_game_skip_ssp_view_obj = SSPUnit.CreateSSPViewObj(_game_skip_end_effect_ssp_parent_obj);
                    // The object is parented to the effect parent, and then its world position
                    // (not its local position) is set to the origin.
                    _league_game_skip_ssp_view_obj.transform.parent = _game_skip_end_effect_ssp_parent_obj.transform;
                    _league_game_skip_ssp_view_obj.transform.position = Vector3.zero;
                }
                // Polls the asset manager once per frame; yield return 0 only resumes the
                // coroutine on the next frame, until the SSP key reports that its loads are done.
                while (true)
                {
                    if (Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY_SSP))
                    {
                        break;
                    }
                    yield return 0;
                }
            }
            else
            {
                // Collects the chara_id of each deck or bench member whose man_id is flagged as
                // MVP; if the list ends up non-empty, serif data is loaded for these ids at the
                // end.
                List<int> chara_list = new List<int>();

                // The player's captain icon comes from the _captain_data dictionary. Unboxing with
                // (int) needs the stored values to be boxed ints exactly, or the cast throws
                // InvalidCastException.
                Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon(
                    this,
                    (int)StdLeagueResult.GetLeagueResultDeckData()._captain_data["chara_id"],
                    (int)StdLeagueResult.GetLeagueResultDeckData()._captain_data["pose"],
                    (int)StdLeagueResult.GetLeagueResultDeckData()._captain_data["costume"],
                    ASSET_CTRL_KEY_CHARA
                );
                // The opponent captain's icon is taken from the matching data rather than from the
                // deck.
                Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon(
                    this,
                    StdLeagueResult.GetLeagueResultMatchingData()._target_captain_id,
                    StdLeagueResult.GetLeagueResultMatchingData()._target_captain_pose,
                    StdLeagueResult.GetLeagueResultMatchingData()._target_captain_costume,
                    ASSET_CTRL_KEY_CHARA
                );
                LeagueDeckData league_result_deck_data = StdLeagueResult.GetLeagueResultDeckData();
                int chara_count = 0;
                // A slot with chara_id below 1 is empty and is skipped. A filled slot loads both
                // its icon and its full character under the CHARA key, using the pose and costume
                // stored in its chara_data.
                foreach (Dictionary<string, object> member_data in league_result_deck_data._member_list)
                {
                    if ((int)member_data["chara_id"] >= 1)
                    {
                        StdChara.CharaDataEx chara_data = (StdChara.CharaDataEx)member_data["chara_data"];
                        Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon(
                            this,
                            chara_data._chara_id,
                            chara_data._pose,
                            chara_data._costume,
                            ASSET_CTRL_KEY_CHARA
                        );
                        Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Chara(
                            this,
                            chara_data._chara_id,
                            chara_data._pose,
                            chara_data._costume,
                            ASSET_CTRL_KEY_CHARA
                        );

                        // The MVP test is keyed by man_id, but the chara_id is what gets added.
                        // The member counts only when the key exists and its value is exactly 1.
                        // Example: if _chara_mvp is {12:1} and a member has man_id 12 and chara_id
                        // 305, then 305 is added; a value of 2 would add nothing.
                        if (result_data._chara_mvp.ContainsKey((int)member_data["man_id"])
                            && result_data._chara_mvp[(int)member_data["man_id"]] == 1)
                        {
                            chara_list.Add((int)member_data["chara_id"]);
                        }
                    }
                    chara_count++;
                }
                // Bench members follow the same rules as the starting members, so a bench MVP also
                // gets its assets and serif data loaded.
                foreach (Dictionary<string, object> bench_data in league_result_deck_data._bench_list)
                {
                    if ((int)bench_data["chara_id"] >= 1)
                    {
                        StdChara.CharaDataEx chara_data = (StdChara.CharaDataEx)bench_data["chara_data"];
                        Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon(
                            this,
                            chara_data._chara_id,
                            chara_data._pose,
                            chara_data._costume,
                            ASSET_CTRL_KEY_CHARA
                        );
                        Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Chara(
                            this,
                            chara_data._chara_id,
                            chara_data._pose,
                            chara_data._costume,
                            ASSET_CTRL_KEY_CHARA
                        );

                        if (result_data._chara_mvp.ContainsKey((int)bench_data["man_id"])
                            && result_data._chara_mvp[(int)bench_data["man_id"]] == 1)
                        {
                            chara_list.Add((int)bench_data["chara_id"]);
                        }
                    }
                    chara_count++;
                }

                LeagueResultFriendData friendData = StdLeagueResult.GetLeagueResultFriendData();
                // The friend captain's icon is loaded only when the friend user id is -2 or
                // greater than 0; an id of 0 or any other negative id skips it.
                if (-2 == friendData._friend_user_id || 0 < friendData._friend_user_id)
                {
                    Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon(
                        this,
                        friendData._friend_captain_chara_id,
                        friendData._friend_captain_pose,
                        friendData._friend_captain_costume,
                        ASSET_CTRL_KEY_CHARA
                        );
                }
                // Current rental rewards are considered only when _rental_point_log_id is 0 or
                // more. The next rewards below are loaded without this check.
                if (result_data._rental_point_log_id >= 0)
                {
                    foreach (GameLib.ObjectData2 rental_now_reward in result_data._rental_reward_now)
                    {
                        // Type 1 loads a character icon with the reward's pose and costume. Type 2
                        // loads the item whose id is the reward's _id. Type 3 always loads item 4,
                        // whatever its _id is. Any other type loads nothing.
                        switch (rental_now_reward._type)
                        {
                            case 1:
                                Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon(
                                    this,
                                    rental_now_reward._id,
                                    rental_now_reward._chara_pose,
                                    rental_now_reward._chara_costume,
                                    ASSET_CTRL_KEY_REWARD
                                );
                                break;
                            case 2:
                                Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Item(this, rental_now_reward._id, ASSET_CTRL_KEY_REWARD);
                                break;
                            case 3:
                                Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Item(this, 4, ASSET_CTRL_KEY_REWARD);
                                break;
                        }
                    }
                }
                // Uses the same type switch as the current rewards, under the same REWARD key.
                foreach (GameLib.ObjectData2 rental_next_reward in result_data._rental_reward_next)
                {
                    switch (rental_next_reward._type)
                    {
                        case 1:
                            Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon(
                                this,
                                rental_next_reward._id,
                                rental_next_reward._chara_pose,
                                rental_next_reward._chara_costume,
                                ASSET_CTRL_KEY_REWARD
                            );
                            break;
                        case 2:
                            Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Item(this, rental_next_reward._id, ASSET_CTRL_KEY_REWARD);
                            break;
                        case 3:
                            Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Item(this, 4, ASSET_CTRL_KEY_REWARD);
                            break;
                    }
                }

                // Both the CHARA and the REWARD keys must report done before serif loading starts
                // and before the scene is marked ready.
                while (!Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY_CHARA))
                {
                    yield return 0;
                }
                while (!Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY_REWARD))
                {
                    yield return 0;
                }

                // Serif data is requested only when at least one MVP was found. With none, the
                // method goes straight to setting _start_scene_chk.
                if (chara_list.Count >= 1)
                {
                    // Passes the MVP chara ids to NaviChara, then polls IsLoadingSerifData once
                    // per frame until it turns false.
                    NaviChara.LoadSerifData(this, chara_list, 11);
                    while (NaviChara.IsLoadingSerifData())
                    {
                        yield return 0;
                    }
                }
            }

            /// 処理完了。
            _start_scene_chk = true;
        }

        /// <summary>
        /// First stage of the skip effect, started from SetSceneStateView in GAME_SKIP_END_PHASE1.
        /// It loads the pass animation from the pack that UpdateLeagueResultAsset loaded into the
        /// view object created there. It then plays the animation and registers the pass-complete
        /// callback to run when playback ends.
        /// </summary>
        private void UpdateLeagueGameSkip()
        {
            // The current animation name is kept in a field and is also the name used to pull the
            // prefab from the pack.
            _league_game_skip_ssp_name = "obretia1406_tokkun_pass";
            _league_game_skip_ssp.LoadFile_fromResourceObj(
                Singleton<GameLib.GameAssetMgr>.GetInstance().Load2_ssp<GameObject>("ssp_obretia1406_tokkun_anim01", _league_game_skip_ssp_name),
                false, _league_game_skip_ssp_view_obj);
            // Puts the animation on the same layer as the effect parent so it draws with the rest
            // of the skip effect.
            _league_game_skip_ssp.SetLayer(_game_skip_end_effect_ssp_parent_obj);

            // The tokkun_name_bese child of the effect parent is hidden before the pass animation
            // plays.
            GameObject _tokkun_name_bese_obj = Common.GetFindGameObj(_game_skip_end_effect_ssp_parent_obj, "tokkun_name_bese");
            _tokkun_name_bese_obj.SetActive(false);

            _league_game_skip_ssp.AnimationPlay(0, 1, -1, 0.0f);
            // The end callback is set after AnimationPlay, on the player's _ssspr, and it moves
            // the sequence on to the shoot stage.
            _league_game_skip_ssp._ssspr.FunctionPlayEnd = AnimationAlready_LeagueGameSkipPassComp;
        }
        /// <summary>
        /// Runs when the pass animation ends. It deletes that animation, loads the shoot animation
        /// into the same view object and player, plays it, and chains the shoot-complete callback.
        /// </summary>
        public bool AnimationAlready_LeagueGameSkipPassComp(GameObject ObjectControl)
        {
            // The current animation is deleted first so the same _league_game_skip_ssp instance
            // can be reloaded with the shoot animation.
            _league_game_skip_ssp.Delete();

            _league_game_skip_ssp_name = "obretia1406_tokkun_shoot";
            _league_game_skip_ssp.LoadFile_fromResourceObj(
                Singleton<GameLib.GameAssetMgr>.GetInstance().Load2_ssp<GameObject>("ssp_obretia1406_tokkun_anim01", _league_game_skip_ssp_name),
                false, _league_game_skip_ssp_view_obj);
            _league_game_skip_ssp.SetLayer(_game_skip_end_effect_ssp_parent_obj);
            _league_game_skip_ssp.AnimationPlay(0, 1, -1, 0.0f);
            _league_game_skip_ssp._ssspr.FunctionPlayEnd = AnimationAlready_LeagueGameSkipShootComp;

            return false;
        }
        /// <summary>
        /// Runs when the shoot animation ends. It starts the result adventure with null arguments
        /// and then checks _adv_fade_flg. Only when that flag is false does it move the stored
        /// state2 straight to GAME_SKIP_END_PHASE2; when it is true, this callback leaves the state
        /// unchanged.
        /// </summary>
        public bool AnimationAlready_LeagueGameSkipShootComp(GameObject ObjectControl)
        {
            PlayLeagueResultAdv(null, null);

            if (false == _adv_fade_flg)
            {
                //アドベンチャー終了後の演出
                StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.GAME_SKIP_END_PHASE2);
            }
            return false;
        }


        /// <summary>
        /// フレンド申請用データ更新処理。
        /// </summary>
        private IEnumerator UpdateFriendRequest()
        {
            // Sends the friend's user id to the friend application endpoint as target_user_id. It
            // waits until every request on the loader completes, then sets league state 7, the
            // same value that SetSceneStateView sets in FRIEND_REQUEST_PHASE4.
            LeagueResultFriendData friendData = StdLeagueResult.GetLeagueResultFriendData();

            string use_web_url = string.Empty;
            use_web_url = "web/friend/exe_friend_applicate.php";

            Dictionary<string, object> set_query = new Dictionary<string, object>();
            set_query["target_user_id"] = friendData._friend_user_id;

            // scene_loader is a shared field that UpdateResultEnd also replaces. If the two
            // coroutines overlapped, each would poll whichever loader was assigned last, so they
            // must not run at the same time.
            scene_loader = new HttpLoader();
            scene_loader.Startup();
            // The request is registered under the key scene_request, with the full URL built by
            // Common.GetWebServerURL from the relative path.
            scene_loader.AddRequest("scene_request", Common.GetWebServerURL(use_web_url), set_query, HttpRequest2.SIMPLE_MODE.NONE, true);
            scene_loader.StartRequest();

            // Polls IsCmpAll once per frame; the loop ends only when the loader reports all
            // requests complete.
            while (false == scene_loader.IsCmpAll())
            {
                yield return 0;
            }
            GameLib.GameMgr.GetInstance().SetLeagueState(7);
            Common.Log2("Friend request data update!!", 1);
        }

        /// <summary>
        /// Hides the three owner level-up effects, then branches on the league popup flag. When the
        /// flag is set, it shows the popup with empty strings and does not start the end notice.
        /// When the flag is clear, it starts UpdateResultEnd directly. InitSceneView clears this
        /// flag at scene start.
        /// </summary>
        public void ExePopUpLeague()
        {
            _owner_lvup_effect.SetActive(false);
            _owner_lvup_add_friend_effect.SetActive(false);
            _owner_lvup_release_formation_effect.SetActive(false);
            if (StdLeague.GetLeaguePopUpFlg())
            {
                // The popup object is activated before its data is set and its confirm window is
                // shown.
                _popup_league.gameObject.SetActive(true);
                _popup_league.SetPopUpData(string.Empty,string.Empty);
                _popup_league.GetPopUpConfirm().ShowWindow(string.Empty, string.Empty);
            }
            else
            {
                StartCoroutine(UpdateResultEnd());
            }
        }

        /// <summary>
        /// 試合終了の通知処理。
        /// </summary>
        public IEnumerator UpdateResultEnd()
        {
            // Sends the match-end notice with an empty query and waits for it. Then, for league
            // matches, it sends analytics events, and finally sets _end_scene_chk.
            scene_loader = new HttpLoader();
            Dictionary<string, object> query1 = new Dictionary<string, object>();

            // During the opening tutorial, the tutorial step is set to GameResult before the
            // request goes out.
            if (Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
            {
                Singleton<OpeningTutorial>.GetInstance().SetStartOpeningStep(OpeningTutorial.OpeningTutorialStep.GameResult);
            }

            scene_loader.Startup();
            scene_loader.AddRequest("php1", Common.GetWebServerURL("web/league/exe_end_league_game.php"), query1, HttpRequest2.SIMPLE_MODE.NONE, true);
            scene_loader.StartRequest();

            while (false == scene_loader.IsCmpAll())
            {
                yield return 0;
            }

            LeagueMatchingData matching_data = StdLeagueResult.GetLeagueResultMatchingData();
            DivisionMasterData divisionData = StdLeagueResult.GetLeagueResultDivisionData();
            // Tracking runs only when _exhibition_id is -1, the same test SetSceneStateView uses
            // to send the player to the league scene.
            if (-1 == matching_data._exhibition_id)
            {
                // Fires only for league 0, division 0, with _now_games exactly 1.
                if (0 == divisionData._league_id && 0 == divisionData._division_id && 1 == divisionData._now_games)
                {
                    AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_VEV, "minor_league_game_end_second_half", 1);
                }
                // Fires for league 0, division 1 or lower, and _now_games from 1 to 5. The event
                // name is built from the three numbers: division 1 and game 3 give
                // league_0_1_3_end. For division 0 and game 1, this event and the one above both
                // fire.
                if (0 == divisionData._league_id && 1 >= divisionData._division_id && 1 <= divisionData._now_games && 5 >= divisionData._now_games)
                {
                    AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_VEV, "league_" + divisionData._league_id + "_" + divisionData._division_id + "_" + divisionData._now_games + "_end", 1);
                }
            }

            /// 処理完了。
            _end_scene_chk = true;
        }
        #endregion





        #region Private

        /// <summary>
        /// シーンの初期値を設定する。
        /// </summary>
        private void InitSceneValue()
        {
            // Sets the starting scene state from the play mode, writing it both to this class's
            // fields and to StdLeagueResult.
            LeagueResultData league_data = StdLeagueResult.GetLeagueResultData();
            if (league_data._game_play_mode == int.Parse(GameLib.Def.GetConstData(GameLib.Def.GAME_PLAY_MODE_AUTO)))
            {
                // In auto mode only the _scene_state field is written here; the _scene_state2
                // field is left as it was, and only the stored state2 changes.
                _scene_state = StdLeagueResult.SCENE_STATE.GAME_SKIP_END_SET;
                StdLeagueResult.SetLeagueResultSceneState(StdLeagueResult.SCENE_STATE.GAME_SKIP_END_SET);

                StdLeagueResult.SCENE_STATE2 scene_state2 = StdLeagueResult.GetLeagueResultSceneState2();

                // Toggles the stored skip phase. If it is already GAME_SKIP_END_PHASE1, it becomes
                // PHASE2; any other value, including a fresh scene, becomes PHASE1.
                if (scene_state2 == StdLeagueResult.SCENE_STATE2.GAME_SKIP_END_PHASE1)
                {
                    StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.GAME_SKIP_END_PHASE2);
                }
                else
                {
                    StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.GAME_SKIP_END_PHASE1);
                }
            }
            else
            {
                // Outside auto mode, both fields and both stored values start at GAME_END_SET and
                // GAME_END_PHASE1.
                _scene_state = StdLeagueResult.SCENE_STATE.GAME_END_SET;
                _scene_state2 = StdLeagueResult.SCENE_STATE2.GAME_END_PHASE1;
                StdLeagueResult.SetLeagueResultSceneState(StdLeagueResult.SCENE_STATE.GAME_END_SET);
                StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.GAME_END_PHASE1);
            }
        }

        /// <summary>
        /// Outside the opening tutorial, moves the SD figure parent down by 0.28 local units. Each
        /// call moves it again, so two calls would shift it by 0.56. It also clears the league
        /// popup flag that ExePopUpLeague reads.
        /// </summary>
        private void InitSceneView()
        {
            if ( false == Singleton<OpeningTutorial>.GetInstance().IsNowOpening() )
            {
                /// SD作者の位置をずらす //
                Vector3 sd_position = _sd_parent.transform.localPosition;
                _sd_parent.transform.localPosition = new Vector3(sd_position.x, sd_position.y - 0.28f, sd_position.z);
            }
            StdLeague.SetLeaguePopUpFlg(false);
        }

        /// <summary>
        /// Shows the view for the _scene_state and _scene_state2 fields, not the stored values.
        /// With inactive_flg set, it first hides the panels listed in InactiveSceneStateView; that
        /// list does not include the skip-effect or skip-end sets.
        /// </summary>
        private void SetSceneStateView(bool inactive_flg = false)
        {
            /// 一旦すべて非表示にする。
            if (inactive_flg)
            {
                InactiveSceneStateView();
            }
            LeagueResultData league_data = StdLeagueResult.GetLeagueResultData();

            switch (_scene_state)
            {
                // The paper effect appears only on a WIN. The next button is hidden here, but its
                // handler is attached anyway. The handler writes only the stored states,
                // CHARA_CONFIRM_SET and PHASE1, and first destroys the scene tutorial if the
                // opening tutorial is running.
                case StdLeagueResult.SCENE_STATE.GAME_END_SET:
                    league_data = StdLeagueResult.GetLeagueResultData();
                    if (league_data._result == StdLeagueResult.GAME_RESULT.WIN)
                    {
                        _paper_effect_obj.SetActive(true);
                    }
                    SetGameEndWindow();
                    _game_end_next_button.gameObject.SetActive(false);
                    _game_end_next_button.SetActionFunction(
                    delegate()
                    {
                        Common.Log("game_end_next_button!!!!!!!");
                        if (Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
                        {
                            ((LeagueResultManager)CommonManager.Instance).DestroySceneTutorial();
                        }
                        StdLeagueResult.SetLeagueResultSceneState(StdLeagueResult.SCENE_STATE.CHARA_CONFIRM_SET);
                        StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE1);
                    }
                    );
                    SetSdChara();
                    _game_end_set.SetActive(true);
                    break;
                case StdLeagueResult.SCENE_STATE.GAME_SKIP_END_SET:
        
                    // Skip-end view. PHASE1 shows the effect set and starts the pass animation.
                    // PHASE2 hides the effect set and shows the result window, with the paper
                    // effect on a WIN. Any other state2 value draws nothing.
                    switch (_scene_state2)
                    {
                        case StdLeagueResult.SCENE_STATE2.GAME_SKIP_END_PHASE1:

                            _game_skip_end_effect_set.SetActive(true);
                            UpdateLeagueGameSkip();

                            break;
                        case StdLeagueResult.SCENE_STATE2.GAME_SKIP_END_PHASE2:

                            _game_skip_end_effect_set.SetActive(false);
                    
                            league_data = StdLeagueResult.GetLeagueResultData();
                            if (league_data._result == StdLeagueResult.GAME_RESULT.WIN)
                            {
                                _paper_effect_obj.SetActive(true);
                            }
                            SetSdChara();
                            SetGameSkipEndWindow();
                            _game_skip_end_set.SetActive(true);
                            break;
                    }
                    break;
                // Only these five sub-phases draw a window; any other state2 value here still
                // updates the SD figures but draws no confirm window.
                case StdLeagueResult.SCENE_STATE.CHARA_CONFIRM_SET:
                    switch (_scene_state2)
                    {
                        case StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE1:
                            SetCharaConfirmWindowPhase1();
                            break;
                        case StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE2:
                            SetCharaConfirmWindowPhase2();
                            break;
                        case StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE3:
                            SetCharaConfirmWindowPhase3();
                            break;
                        case StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE4_1:
                            SetCharaConfirmWindowPhase4();
                            break;
                        case StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE5_1:
                            SetCharaConfirmWindowPhase5();
                            break;
                    }
                    SetSdChara();
                    break;
                case StdLeagueResult.SCENE_STATE.REWARD_CONFIRM_SET:
                    // The reward window is filled before SetRewardConfirmUseButton(0) and
                    // SetSdChara run and the set is shown.
                    SetRewardConfirmWindow();
                    SetRewardConfirmUseButton(0);
                    SetSdChara();
                    _reward_confirm_set.SetActive(true);
                    break;
                case StdLeagueResult.SCENE_STATE.FRIEND_REQUEST_SET:
            
                    // Both end buttons are hidden first. Only FRIEND_REQUEST_PHASE4 shows the
                    // owner room button again and makes it the scene's end button.
                    SetFriendRequestWindow();
                    _friend_request_ownerroom_button.gameObject.SetActive(false);
                    _friend_request_next_button.gameObject.SetActive(false);
                    if (_scene_state2 == StdLeagueResult.SCENE_STATE2.FRIEND_REQUEST_PHASE4)
                    {
                        // The destination defaults to ownerroom. A league match, where
                        // _exhibition_id is -1, goes to the league scene instead.
                        string next_scene = "ownerroom";
                        LeagueMatchingData matching_data = StdLeagueResult.GetLeagueResultMatchingData();
                        if (-1 == matching_data._exhibition_id)
                        {
                            next_scene = "league";

                            league_data = StdLeagueResult.GetLeagueResultData();
                            DivisionMasterData division_data = StdLeagueResult.GetLeagueResultDivisionData();

                            StdLeague.SetFromEventBannerFlg(matching_data._event_flg);

                            // _owner_level_up is split on commas, and its second field is parsed
                            // as an int. For example, "3,1" gives 1, which is at least 1, so the
                            // load panel is turned off. "3" alone has one field and skips that
                            // test. A championship WIN with _championship_num of 1 also turns the
                            // panel off.
                            List<string> division_up_rank= Common.SplitText(league_data._owner_level_up, ",");
                            if ((division_up_rank.Count >= 2 && int.Parse(division_up_rank[1]) >= 1)
                                || (league_data._game_type == StdLeague.GAME_TYPE.CHAMPIONSHIP && league_data._result == StdLeagueResult.GAME_RESULT.WIN && division_data._championship_num == 1)
                                )
                            {
                                SingletonMonoBehaviour2<FadeManager>.Instance.SetLoadPanelFlg(false);
                            }
                        }
                        _friend_request_ownerroom_button.gameObject.SetActive(true);
                        // The handler reads _end_scene_button from the field when it runs, but
                        // next_scene is captured as a local, so the destination chosen here is
                        // fixed.
                        _end_scene_button = _friend_request_ownerroom_button;
                        _end_scene_button.SetActionFunction2(
                            delegate(ButtonAction a_btn_act)
                            {
                                Common.Log("friend_request_ownerroom_button!!!!!!!");
                                SingletonMonoBehaviour2<FadeManager>.instance.LoadLevel(next_scene, 0.2f, -0.2f);
                                _end_scene_button.OnMouseExit();
                            }
                        );
                        // League state 7 is set as soon as this phase is drawn, not when the
                        // button is pressed.
                        GameLib.GameMgr.GetInstance().SetLeagueState(7);
                        _footer_bar.gameObject.SetActive(true);
                    }
                    SetSdChara();
                    _friend_request_set.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Hides the detail panels, the SD parent and four state panel sets; the skip-effect and
        /// skip-end sets are not touched here.
        /// </summary>
        private void InactiveSceneStateView()
        {
            _chara_detail.SetActive(false);
            _reward_detail.SetActive(false);
            _sd_parent.SetActive(false);
            _game_end_set.SetActive(false);
            _chara_confirm_set.SetActive(false);
            _reward_confirm_set.SetActive(false);
            _friend_request_set.SetActive(false);
        }


        /// <summary>
        /// Sets up the SD figures, speech bubbles and tap mask for the current _scene_state field.
        /// In the opening tutorial, GAME_END_SET shows only the empty parent, REWARD_CONFIRM_SET
        /// runs a tap-driven walkthrough, and the skip and chara-confirm states change nothing.
        /// </summary>
        private void SetSdChara()
        {
            switch (_scene_state)
            {
                case StdLeagueResult.SCENE_STATE.GAME_END_SET:
                    if (Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
                    {
                        _sd_parent.SetActive(true);
                        _sd_hina.SetActive(false);
                        _sd_tsugumi.SetActive(false);
                        _sd_fukidashi_tutorial.SetActive(false);
                        _sd_mask.SetActive(false);
                    }
                    else
                    {
                        LeagueResultData league_data = StdLeagueResult.GetLeagueResultData();
                        _sd_hina.SetActive(true);
                        // A result that casts to 0 swaps in the losing figure. This branch never
                        // sets _sd_hina_lose back to false, while the other states do.
                        if ((int)league_data._result == 0)
                        {
                            _sd_hina.SetActive(false);
                            _sd_hina_lose.SetActive(true);
                        }
                        _sd_tsugumi.SetActive(true);
                        _sd_parent.SetActive(true);
                        _sd_mask.SetActive(false);
                    }
                    break;
                case StdLeagueResult.SCENE_STATE.GAME_SKIP_END_SET:
                    if (Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
                    {
                    }
                    else
                    {
                        _sd_hina.SetActive(true);
                        _sd_hina_lose.SetActive(false);
                        _sd_tsugumi.SetActive(true);
                        _sd_parent.SetActive(true);
                        _sd_mask.SetActive(false);
                    }
                    break;
                case StdLeagueResult.SCENE_STATE.CHARA_CONFIRM_SET:
                    if (Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
                    {
                    }
                    else
                    {
                        _sd_hina.SetActive(true);
                        _sd_hina_lose.SetActive(false);
                        _sd_tsugumi.SetActive(true);
                        _sd_parent.SetActive(true);
                        _sd_mask.SetActive(false);
                    }
                    break;
                case StdLeagueResult.SCENE_STATE.REWARD_CONFIRM_SET:
                    // Opening tutorial walkthrough. The next button is hidden and a mask takes
                    // taps. Each tap moves _opening_tutorial_progress from REWARD_CONFIRM_1 to 2,
                    // then to 3, showing new bubble text and a new focus tutorial each time. The
                    // step for 3 hides the SD figures and mask, shows the next button again and
                    // starts the final tutorial.
                    if (Singleton<OpeningTutorial>.GetInstance().IsNowOpening())
                    {
                        Common.GetFindGameObj(_reward_confirm_set, "btn_next").SetActive(false);
                        _sd_parent.SetActive(true);
                        _sd_hina.SetActive(false);
                        _sd_tsugumi.SetActive(false);
                        _sd_fukidashi_tutorial.SetActive(false);
                        _sd_mask.SetActive(true);
                        _sd_tsugumi.SetActive(true);
                        TextUnit sd_tsugumi_text_unit = Common.GetFindGameObj(_sd_fukidashi_tutorial, "text_tsugumi1").GetComponent<TextUnit>();
                        sd_tsugumi_text_unit.SetText("試合報酬として、\n特訓パネルとチョコが手に入りました", 0, false);
                        _sd_fukidashi_tutorial.SetActive(true);
                        _opening_tutorial_progress = OPENING_TUTORIAL_PROGRESS.REWARD_CONFIRM_1;
                        // The tap handler reassigns the captured local sd_tsugumi_text_unit,
                        // looking the text object up again on every step.
                        _sd_mask.GetComponent<ButtonAction>().SetActionFunction(() =>
                        {
                            Common.Log("sd_mask touched !!!!!!!");
                            if (OPENING_TUTORIAL_PROGRESS.REWARD_CONFIRM_1 == _opening_tutorial_progress)
                            {
                                sd_tsugumi_text_unit = Common.GetFindGameObj(_sd_fukidashi_tutorial, "text_tsugumi1").GetComponent<TextUnit>();
                                sd_tsugumi_text_unit.SetText("シュートは特訓パネルといい、選手を育成する\nのに使用するアイテムのことですよ", 0, false);
                                _sd_fukidashi_tutorial.SetActive(true);
                                // The figure and its bubble are moved to the TutorialSprite layer
                                // at each step before the focus tutorial starts.
                                Common.SetLayer(_sd_tsugumi, "TutorialSprite", null);
                                Common.SetLayer(_sd_fukidashi_tutorial, "TutorialSprite", null);
                                ((LeagueResultManager)CommonManager.Instance).StartSceneTutorial("[\r\n{\"scene\":\"league_result\",\"dispType\":1,\"waitFrame\":10,\"focusPos\":\"-0.5,1.03\",\"sizeWH\":\"1.49,1.49\",\"isCircle\":0,\"isScreenTap\":0,\"isShowArrow\":0,\"isNaviShow\":0,\"naviPos\":\"\",\"isNaviRight\":1,\"naviMsg\":\"\"}\r\n]");
                                _opening_tutorial_progress = OPENING_TUTORIAL_PROGRESS.REWARD_CONFIRM_2;
                            }
                            else if (OPENING_TUTORIAL_PROGRESS.REWARD_CONFIRM_2 == _opening_tutorial_progress)
                            {
                                sd_tsugumi_text_unit = Common.GetFindGameObj(_sd_fukidashi_tutorial, "text_tsugumi1").GetComponent<TextUnit>();
                                sd_tsugumi_text_unit.SetText("チョコは選手にプレゼントして好感度を上げる\nことができるアイテムですね", 0, false);
                                _sd_fukidashi_tutorial.SetActive(true);
                                Common.SetLayer(_sd_tsugumi, "TutorialSprite", null);
                                Common.SetLayer(_sd_fukidashi_tutorial, "TutorialSprite", null);
                                ((LeagueResultManager)CommonManager.Instance).DestroySceneTutorial();
                                ((LeagueResultManager)CommonManager.Instance).StartSceneTutorial("[\r\n{\"scene\":\"league_result\",\"dispType\":1,\"waitFrame\":10,\"focusPos\":\"0.99,1.07\",\"sizeWH\":\"1.49,1.49\",\"isCircle\":0,\"isScreenTap\":0,\"isShowArrow\":0,\"isNaviShow\":0,\"naviPos\":\"\",\"isNaviRight\":1,\"naviMsg\":\"\"}\r\n]");
                                _opening_tutorial_progress = OPENING_TUTORIAL_PROGRESS.REWARD_CONFIRM_3;
                            }
                            else if (OPENING_TUTORIAL_PROGRESS.REWARD_CONFIRM_3 == _opening_tutorial_progress)
                            {
                                ((LeagueResultManager)CommonManager.Instance).DestroySceneTutorial();
                                // Progress stays at REWARD_CONFIRM_3. The mask is hidden here,
                                // which ends the walkthrough taps, and the next button is shown
                                // again for the final pointer tutorial.
                                _sd_parent.SetActive(false);
                                _sd_mask.SetActive(false);
                                Common.GetFindGameObj(_reward_confirm_set, "btn_next").SetActive(true);
                                ((LeagueResultManager)CommonManager.Instance).StartSceneTutorial("[\r\n{\"scene\":\"league_result\",\"dispType\":1,\"waitFrame\":0,\"focusPos\":\"0,-2.13\",\"sizeWH\":\"3,1\",\"isCircle\":1,\"isScreenTap\":0,\"isShowArrow\":1,\"isNaviShow\":0,\"isDark\":1,\"naviId\":0,\"arrowType\":1}\r\n]");
                            }
                        }
                        );
                    }
                    else
                    {
                        _sd_hina.SetActive(true);
                        _sd_hina_lose.SetActive(false);
                        _sd_tsugumi.SetActive(true);
                        _sd_parent.SetActive(true);
                        _sd_fukidashi_friend_request.SetActive(false);
                        // Outside the tutorial, with one or more rewards, the reward bubble is
                        // turned on except in REWARD_CONFIRM_PHASE1, which leaves it as it was.
                        // With no rewards, the bubble and the whole SD parent are hidden.
                        int reward_num = LeagueResultSetReward.getRewardNum();
                        if (reward_num >= 1)
                        {
                            if (_scene_state2 != StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE1)
                            {
                                _sd_fukidashi_reward_confirm.SetActive(true);
                            }
                        }
                        else
                        {
                            _sd_fukidashi_reward_confirm.SetActive(false);
                            _sd_parent.SetActive(false);
                        }
                        _sd_mask.SetActive(false);
                    }
                    break;
                // This state has no tutorial branch. It always shows both figures and the friend
                // request bubble, and hides the reward bubble.
                case StdLeagueResult.SCENE_STATE.FRIEND_REQUEST_SET:
                    _sd_hina.SetActive(true);
                    _sd_hina_lose.SetActive(false);
                    _sd_tsugumi.SetActive(true);
                    _sd_parent.SetActive(true);
                    _sd_fukidashi_reward_confirm.SetActive(false);
                    _sd_fukidashi_friend_request.SetActive(true);
                    _sd_mask.SetActive(false);
                    break;
            }
        }

        #endregion
    }
}
