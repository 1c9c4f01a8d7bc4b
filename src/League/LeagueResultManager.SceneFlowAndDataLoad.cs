/*
 * Runs the league result scene after a match. A per-frame update copies the two-level scene state
 * kept in StdLeagueResult into the cached _scene_state and _scene_state2. It moves from phase to
 * phase by polling how far Animator clips have played, and redraws through SetSceneStateView only
 * when a change has flagged a redraw. UpdateLeagueGameStateEnd chooses the next scene: an
 * adventure scenario, the league select screen, or a popup. The Start*Effect methods read the
 * comma-separated _owner_level_up field to show level-up, friend-cap and formation-release
 * effects. Asset loading is a fixed chain of coroutines: result data, then background, then SE,
 * then reward assets, then UpdateLeagueResultAsset, and each link starts the next only after its
 * own wait ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLib;
using Adv;

namespace League {
  public partial class LeagueResultManager : CommonManager {
    //-------------------------------------------------------
    // シーン遷移
    //-------------------------------------------------------
    /** 
    更新
    @param bool start_chk true:update false:updateやめて
    */
    public void LeagueResultUpdate(bool a_start_chk)
    {
      // Defaults to true. Later phases set it to false so SetSceneStateView keeps the fade. It
      // only has an effect when _chk_view_update_flg is still true at the end of the method.
      bool clear_fade_flg = true; // fade解除するか
      // When a_start_chk is false, all state polling is skipped, but a redraw already pending in
      // _chk_view_update_flg still runs at the bottom.
      if (a_start_chk) {
        // The do/while(false) body runs exactly once per call.
        do {
          // スキップしてのセットかどうかのチャック
          StdLeagueResult.SCENE_STATE now_scene_state = StdLeagueResult.GetLeagueResultSceneState();
          if (_scene_state != now_scene_state) {
            Common.Log("LeagueResultUpdate() scene state change!!!!!!!");
            _scene_state = now_scene_state;
            clear_fade_flg = true;
            _chk_view_update_flg = true;
          } 
          // During GAME_SKIP_END_SET a sub-state change only requests a redraw and leaves
          // clear_fade_flg as it is.
          if (now_scene_state == StdLeagueResult.SCENE_STATE.GAME_SKIP_END_SET) {
            StdLeagueResult.SCENE_STATE2 now_scene_state2 = StdLeagueResult.GetLeagueResultSceneState2();
            if (_scene_state2 != now_scene_state2) {
              Common.Log("LeagueResultUpdate() scene state2 change!!!!!!!");
              _scene_state2 = now_scene_state2;
              _chk_view_update_flg = true;
            }
          }

          // キャラトリタイトルへ移動するか
          if (now_scene_state == StdLeagueResult.SCENE_STATE.CHARA_CONFIRM_SET) {
            // Each sub-state is handled once, on the frame it first differs from the cache. After
            // that _scene_state2 matches and this switch is skipped.
            StdLeagueResult.SCENE_STATE2 now_scene_state2 = StdLeagueResult.GetLeagueResultSceneState2();
            if (_scene_state2 != now_scene_state2) {
              Common.Log("LeagueResultUpdate() scene state2 change!!!!!!!");
              _scene_state2 = now_scene_state2;
              _chk_view_update_flg = true;

              switch (_scene_state2) {
                case StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE1: {
                    clear_fade_flg = true;
                  }
                break;

                case StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE2:
                case StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE3:
                case StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE4_1:
                case StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE5_1: {
                    clear_fade_flg = false;
                  }
                break;

                // These two sub-states stop the SE and cancel the redraw requested a few lines up,
                // so the current view stays on screen. PHASE5_2 opens the detail window further
                // down instead.
                case StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE4_2:
                case StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE5_2: {
                    AudioManager.StopSe("se_0080");
                    _chk_view_update_flg = false;
                  }
                break;
              }
            }
          }

          // 報酬確認処理
          if (now_scene_state == StdLeagueResult.SCENE_STATE.REWARD_CONFIRM_SET) {
            // Unlike the character-confirm branch, the redraw flag here is set after the switch.
            // So every sub-state change redraws, including sub-states the switch does not list.
            StdLeagueResult.SCENE_STATE2 now_scene_state2 = StdLeagueResult.GetLeagueResultSceneState2();
            if (_scene_state2 != now_scene_state2) {
              Common.Log("LeagueResultUpdate() scene state2 change!!!!!!!");
              _scene_state2 = now_scene_state2;

              switch (_scene_state2) {
                case StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE1: 
                case StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE2: {
                    clear_fade_flg = true;
                  }
                break;

                case StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE3_1: 
                case StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE3_2: {
                    clear_fade_flg = false;
                  }
                break;
              }

              // view_update
              _chk_view_update_flg = true;
            }
          }

          // フレンド申請画面
          if (now_scene_state == StdLeagueResult.SCENE_STATE.FRIEND_REQUEST_SET) {
            // Same pattern as the reward branch: PHASE1 clears the fade, PHASE2 to PHASE4 keep it,
            // and any change redraws.
            StdLeagueResult.SCENE_STATE2 now_scene_state2 = StdLeagueResult.GetLeagueResultSceneState2();
            if (_scene_state2 != now_scene_state2) {
              Common.Log("LeagueResultUpdate() scene state2 change!!!!!!!");
              _scene_state2 = now_scene_state2;
              switch (_scene_state2) {
                case StdLeagueResult.SCENE_STATE2.FRIEND_REQUEST_PHASE1: {
                    clear_fade_flg = true;
                  }
                break;

                case StdLeagueResult.SCENE_STATE2.FRIEND_REQUEST_PHASE2:
                case StdLeagueResult.SCENE_STATE2.FRIEND_REQUEST_PHASE3:
                case StdLeagueResult.SCENE_STATE2.FRIEND_REQUEST_PHASE4: {
                    clear_fade_flg = false;
                  }
                break;
              }

              // view_update
              _chk_view_update_flg = true;
            }
          }

          // シーンステートがphase1だった場合
          if (_scene_state2 == StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE1) {
            // PHASE1 ends by polling layer 0 of the confirm animation. At normalizedTime 0.5, half
            // of the first play, it requests PHASE2. The cached _scene_state2 stays PHASE1 until
            // the next call, when the branch above picks up the change.
            GameObject a_bind_obj = Common.GetFindGameObj(_chara_confirm_set,"animation_root");
            Animator animator = a_bind_obj.GetComponent<Animator>() ;
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo( 0 );
            if (info.normalizedTime >= 0.5f) {
              StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE2);
            }
          }
          if (_scene_state2 == StdLeagueResult.SCENE_STATE2.CHARA_CONFIRM_PHASE5_2) {
            // _view_chara_detail makes this a one-shot. The flag is cleared after opening, so the
            // window is not reopened every frame while the state stays PHASE5_2.
            if (_view_chara_detail) { 
              StdChara.CharaDataEx a_data = GameMgr.GetInstance().GetCharaData(StdLeagueResult.GetLeagueResultSelectDetailCharaId());
              _chara_detail.SetActive(true);
              Team.CharaDetailWindow a_chara_detail = _chara_detail.GetComponent<Team.CharaDetailWindow>();
              // asset_key is static, so it must be set before OpenDetailWindow for the window to
              // use this scene's character asset key.
              Team.CharaDetailWindow.asset_key = ASSET_CTRL_KEY_CHARA;
              a_chara_detail.OpenDetailWindow(this,a_data, Team.CharaDetailWindow.DETAIL_TYPE.STATUS,()=>{
                // The close callback hides the "_if_selected" marker on each confirm icon. The
                // loop length comes from _chara_confirm_icon_is_play_list, so
                // _chara_confirm_icon_obj_list needs at least that many entries.
                for (int ii = 0;ii < _chara_confirm_icon_is_play_list.Length; ii++) {
                  Common.GetFindGameObj(_chara_confirm_icon_obj_list[ii], "_if_selected").SetActive(false);
                }
              }, false);
              _view_chara_detail = false;
            }
          }

          // キャラトリを確認しきったので、報酬処理に進む
          if (_go_reward_confirm == true) {
            // With injuries, the two buttons are hidden and injury_label is shown and played
            // before the move to reward confirmation. Without injuries the move happens on this
            // frame.
            if (_injury_existence == true) {
              GameObject a_bind_obj0 = Common.GetFindGameObj(_chara_confirm_set,"btn_go_ownerroom(報酬がない場合である時はボタンこっち)");
              GameObject a_bind_obj1 = Common.GetFindGameObj(_chara_confirm_set,"btn_next");
              a_bind_obj0.SetActive(false);
              a_bind_obj1.SetActive(false);
              GameObject a_bind_obj = Common.GetFindGameObj(_chara_confirm_set,"injury_label");
              a_bind_obj.SetActive(true);
              Animator animator = a_bind_obj.GetComponent<Animator>() ;
              AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo( 0 );
              // The wait threshold depends on the opening tutorial: 1 play inside it, 2.5 plays
              // outside it. For example, at normalizedTime 1.2 the tutorial path goes on, while
              // the normal path keeps waiting.
              if ((Singleton<OpeningTutorial>.GetInstance().IsNowOpening() == true && info.normalizedTime < 1f)
                || (Singleton<OpeningTutorial>.GetInstance().IsNowOpening() == false && info.normalizedTime < 2.5f)){
                // ローディングアニメーションの時間がたりないので何もしない
              } else {
                if (Singleton<OpeningTutorial>.GetInstance().IsNowOpening() == true) {
                  // Guarded by the mask being inactive and progress CHARA_CONFIRM_2_2. Progress
                  // moves to CHARA_CONFIRM_3_1 below, so the setup runs only once even though this
                  // block is reached every frame.
                  if (_sd_mask.activeSelf == false && _opening_tutorial_progress == OPENING_TUTORIAL_PROGRESS.CHARA_CONFIRM_2_2) {
                    _sd_parent.SetActive(true);
                    _sd_hina.SetActive(false);
                    _sd_tsugumi.SetActive(false);
                    _sd_fukidashi_tutorial.SetActive(false);
                    _sd_mask.SetActive(true);
                    // The mask, character and speech bubble go to the "Effect" layer, and the last
                    // two to the "front" sorting layer, so they draw over the confirm screen.
                    Common.SetLayer(_sd_mask,"Effect");
                    _sd_tsugumi.SetActive(true);
                    var sd_tsugumi_text_unit = Common.GetFindGameObj(_sd_fukidashi_tutorial,"text_tsugumi1").GetComponent<TextUnit>();
                    sd_tsugumi_text_unit.SetText("あらら、\nどうやらケガ人が出ちゃったみたいです",0,false);
                    _sd_fukidashi_tutorial.SetActive(true);
                    Common.SetLayer(_sd_tsugumi,"Effect");
                    SpriteManager.SetSortingLayer(_sd_tsugumi, "front");
                    Common.SetLayer(_sd_fukidashi_tutorial,"Effect");
                    SpriteManager.SetSortingLayer(_sd_fukidashi_tutorial, "front");
                    _opening_tutorial_progress = OPENING_TUTORIAL_PROGRESS.CHARA_CONFIRM_3_1;
                    // Each tap on the mask shows the next message and advances the progress by one
                    // step. At CHARA_CONFIRM_3_4 the mask and character are hidden and timeScale
                    // goes back to 1. Later taps match no case and do nothing.
                    _sd_mask.GetComponent<ButtonAction>().SetActionFunction(()=>{
                      Common.Log("sd_mask touched !!!!!!! " + _opening_tutorial_progress);
                      switch (_opening_tutorial_progress) {
                        case OPENING_TUTORIAL_PROGRESS.CHARA_CONFIRM_3_1: {
                            sd_tsugumi_text_unit = Common.GetFindGameObj(_sd_fukidashi_tutorial,"text_tsugumi1").GetComponent<TextUnit>();
                            sd_tsugumi_text_unit.SetText("各選手にはコンディションがあり、低下している\nとケガをしやすくなるので十分に注意して下さい",0,false);
                            _sd_fukidashi_tutorial.SetActive(true);
                            _opening_tutorial_progress = OPENING_TUTORIAL_PROGRESS.CHARA_CONFIRM_3_2;
                          }
                          break;

                        case OPENING_TUTORIAL_PROGRESS.CHARA_CONFIRM_3_2: {
                            sd_tsugumi_text_unit = Common.GetFindGameObj(_sd_fukidashi_tutorial,"text_tsugumi1").GetComponent<TextUnit>();
                            sd_tsugumi_text_unit.SetText("ケガ人がチーム内にいると試合を行うことが\nできなくなりますので注意が必要ですよ",0,false);
                            _sd_fukidashi_tutorial.SetActive(true);
                            _opening_tutorial_progress = OPENING_TUTORIAL_PROGRESS.CHARA_CONFIRM_3_3;
                          }
                          break;

                        case OPENING_TUTORIAL_PROGRESS.CHARA_CONFIRM_3_3: {
                            sd_tsugumi_text_unit = Common.GetFindGameObj(_sd_fukidashi_tutorial,"text_tsugumi1").GetComponent<TextUnit>();
                            sd_tsugumi_text_unit.SetText("ケガは治療することもできるので、\n後でやり方を教えますね♪",0,false);
                            _sd_fukidashi_tutorial.SetActive(true);
                            _opening_tutorial_progress = OPENING_TUTORIAL_PROGRESS.CHARA_CONFIRM_3_4;
                          }
                          break;

                        case OPENING_TUTORIAL_PROGRESS.CHARA_CONFIRM_3_4: {
                            _sd_parent.SetActive(false);
                            _sd_mask.SetActive(false);
                            Time.timeScale = 1; // ゲーム再開
                          }
                          break;
                      }
                    });
                    // With an Animator in the default scaled-time update mode, timeScale 0 stops
                    // normalizedTime from advancing. The 2.5 check below is then not reached until
                    // the last tap restores time.
                    Time.timeScale = 0; // 再生をポーズする
                  }
                  // In the tutorial this branch is already entered at 1 play, but the move to
                  // rewards still waits for 2.5. Between the two, only the one-time tutorial setup
                  // above runs.
                  if (info.normalizedTime >= 2.5f) {
                    // Both flags are cleared first, so this whole _go_reward_confirm block does
                    // not run again next frame. The same transition is repeated in the other two
                    // branches below, and all three copies must stay alike.
                    _injury_existence = false;
                    _go_reward_confirm = false;
                    StdLeagueResult.SetLeagueResultSceneState(StdLeagueResult.SCENE_STATE.REWARD_CONFIRM_SET);
                    // If getRewardBaseData(7) returns at least one entry, the flow goes to PHASE1,
                    // which plays the effect handled further down. An empty result goes straight
                    // to PHASE2.
                    var reward_base_data = LeagueResultSetReward.getRewardBaseData(7);
                    if (reward_base_data.Count >= 1) {
                      StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE1);
                    } else {
                      StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE2);
                    }
                  }
                } else {
                  _injury_existence = false;
                  _go_reward_confirm = false;
                  StdLeagueResult.SetLeagueResultSceneState(StdLeagueResult.SCENE_STATE.REWARD_CONFIRM_SET);
                  var reward_base_data = LeagueResultSetReward.getRewardBaseData(7);
                  if (reward_base_data.Count >= 1) {
                    StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE1);
                  } else {
                    StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE2);
                  }
                }
              }
            } else {
              _injury_existence = false;
              _go_reward_confirm = false;
              StdLeagueResult.SetLeagueResultSceneState(StdLeagueResult.SCENE_STATE.REWARD_CONFIRM_SET);
              var reward_base_data = LeagueResultSetReward.getRewardBaseData(7);
              if (reward_base_data.Count >= 1) {
                StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE1);
              } else {
                StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE2);
              }
            }
          }
          
          // 報酬の詳細画面を開く(選択中のアイテムがあれば)
          if (LeagueResultSetReward.getConformViewFlg() == true) {
            // The view flag is a one-shot request. It is reset whether or not an item is selected,
            // so a null item simply drops the request.
            ObjectData2 a_object_data = LeagueResultSetReward.GetSelectItemObjectData();
            if (a_object_data != null){
              _reward_detail.GetComponent<ConfirmRewardDetail>().Open(a_object_data, string.Empty, ()=>{});
            }
            LeagueResultSetReward.setConformViewFlg(false);
          }

          // プレイモードで行われています画面の処理
          if (_scene_state2 == StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE1) {
            // The PHASE1 effect is shown and polled. At normalizedTime 1, one full play, its root
            // is hidden and PHASE2 is requested.
            GameObject a_bind_obj = Common.GetFindGameObj(_reward_play_mode_effect,"animation_base");
            a_bind_obj.SetActive(true);
            Animator animator = a_bind_obj.GetComponent<Animator>() ;
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo( 0 );
            if (info.normalizedTime < 1) { //fade切り替わり時間
              Common.Log2("anime play",1);
            } else {
              _reward_play_mode_effect.SetActive(false);
              StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.REWARD_CONFIRM_PHASE2);
            }
          }

          // フレンド申請バージョン
          if (_scene_state2 == StdLeagueResult.SCENE_STATE2.FRIEND_REQUEST_PHASE1) { 
            GameObject bind_obj = null;
            // _friend_application_flg chooses which of the two page variants has its
            // animation_root polled. The move to PHASE2 comes at half of the first play.
            if (_friend_application_flg) {
              bind_obj = Common.GetFindGameObj(_friend_request_set,"_case_not_friend_rentaled(フレンド申請あり)"); 
            } else {
              bind_obj = Common.GetFindGameObj(_friend_request_set,"_case_friend_rentaled(フレンド申請なし)"); 
            }
            GameObject a_bind_obj = Common.GetFindGameObj(bind_obj,"animation_root");
            Animator animator = a_bind_obj.GetComponent<Animator>() ;
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo( 0 );
            if (info.normalizedTime < 0.5f) {
              Common.Log2("anime play",1);
            } else {
              StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.FRIEND_REQUEST_PHASE2);
            }
          }
          // 申請ボタンの演出
          if (_chk_request_anime_flg) {
            // The three effect checks form an else-if chain, so at most one runs per frame. The
            // request animation comes first, then the rental point animation, then the rental
            // reward.
            GameObject a_bind_obj = Common.GetFindGameObj(_friend_request_set,"scout_end(ページ移動はせず、申請ボタンだけ非表示にする)"); // 激重だ
            a_bind_obj.SetActive(true);
            Animator animator = a_bind_obj.GetComponent<Animator>() ;
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo( 0 );
            // After 2.5 plays, the UpdateFriendRequest coroutine starts, the animation is hidden,
            // and a redraw that keeps the fade is requested. _chk_request_anime_flg is cleared so
            // this happens once.
            if (info.normalizedTime < 2.5f) {
              Common.Log2("anime play",1);
            } else {
              StartCoroutine("UpdateFriendRequest");
              a_bind_obj.SetActive(false);
              clear_fade_flg = false;
              _chk_request_anime_flg = false;
              _chk_view_update_flg = true;
              _chk_request_flg = true;
            }
          // フレンド消費ポイントの演出
          } else if (_chk_rental_point_anime_flg == 0) {
            GameObject a_bind_obj = Common.GetFindGameObj(_friend_rental_point_set,"animation_root");
            a_bind_obj.SetActive(true);
            Animator animator = a_bind_obj.GetComponent<Animator>() ;
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo( 0 );
            if (info.normalizedTime < 1) {
              Common.Log2("anime play",1);
            } else {
              LeagueResultData league_data = StdLeagueResult.GetLeagueResultData();
              if (league_data._rental_point_log_id == -1) {
                _chk_rental_point_anime_flg = -1;
                StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.FRIEND_REQUEST_PHASE4);
              } else {
                _chk_rental_point_anime_flg = 1;
              }
            }
          // フレンドレンタルポイントの演出
          } else if (_chk_rental_reward_anime_flg) {
            // Same polling as the request animation. After 2.5 plays the button is hidden, the
            // flag is cleared, and PHASE4 is requested.
            GameObject btn = Common.GetFindGameObj(_friend_request_set,"rental_reward(レンタルポイントで報酬ゲット)");
            btn.SetActive(true);
            Animator animator = btn.GetComponent<Animator>() ;
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo( 0 );
            if (info.normalizedTime < 2.5f) {
              Common.Log2("anime play",1);
            } else {
              _chk_rental_reward_anime_flg = false;
              btn.SetActive(false);
              StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.FRIEND_REQUEST_PHASE4);
            }
          }
        } while (false);
      }


      // 表示部分の更新チェック
      if (_chk_view_update_flg) {
        // The redraw runs at most once per call. The flag is cleared afterwards so later frames do
        // not redraw until a new change sets it.
        SetSceneStateView(clear_fade_flg);
        _chk_view_update_flg = false;
      }
    }

    /**
    リーグを戦い終えた後の遷移の更新処理
    */
    private void UpdateLeagueGameStateEnd()
    {
      // Runs when the league flow is over. It hides the action button and footer, sets the next
      // scene, then shows either the owner level-up effect or the promotion/demotion popup.
      Common.Log("UpdateLeagueGameStateEnd() ------------------------------------------------");
      
      //-------------------------------------------------------
      // アクションボタンのオフ
      //-------------------------------------------------------
      if (_end_scene_button != null) {
        _end_scene_button.gameObject.SetActive(false);
      }
      
      if (_footer_bar != null) {
        _footer_bar.gameObject.SetActive(false);
      }
      //-------------------------------------------------------
      // リーグでのアドベンチャーパート遷移処理
      //-------------------------------------------------------
      // 本戦遷移用処理
      LeagueMatchingData matching_data = StdLeagueResult.GetLeagueResultMatchingData();
      // Only when _exhibition_id is -1 is the next league scene prepared. Otherwise only the
      // effect or popup at the end runs.
      if(matching_data._exhibition_id == -1) {
        // 予選だったとき
        LeagueResultData result_data = StdLeagueResult.GetLeagueResultData();
        DivisionMasterData division_data = StdLeagueResult.GetLeagueResultDivisionData();

        // リーグセレクトシーンへ
        StdLeague.SetLeagueSceneState(StdLeague.SCENE_STATE.LEAGUE_SELECT);
        StdLeague.SetLeagueSceneState2(StdLeague.SCENE_STATE2.LEAGUE_SELECT_PHASE1);

        // Order matters: PROMOTE is checked before DEMOTE, and DEMOTE before NORMAL. The first
        // present id that is not "-1" wins. If a key exists but every matching id is "-1", nothing
        // is changed, and the championship popup branch is not tried either.
        if (matching_data._adv_id.ContainsKey(StdLeague.ADV_TYPE.GAME_PROMOTE) || matching_data._adv_id.ContainsKey(StdLeague.ADV_TYPE.GAME_DEMOTE) || matching_data._adv_id.ContainsKey(StdLeague.ADV_TYPE.GAME_NORMAL)) {
          if (matching_data._adv_id.ContainsKey(StdLeague.ADV_TYPE.GAME_PROMOTE) && matching_data._adv_id[StdLeague.ADV_TYPE.GAME_PROMOTE] != "-1") {
            // @@@ LOG @@@
            Common.Log("GAME_PROMOTE リーグへ");
            // ------------------------------------------
            // 入れ替わり時はアドベンチャーへ遷移
            StdAdv._adv_id = matching_data._adv_id[StdLeague.ADV_TYPE.GAME_PROMOTE];
            // The fade target that was pending is saved in StdAdv._next_scene and replaced with
            // "adv_scenario", so the scenario plays first with that saved scene as its next step.
            StdAdv._next_scene = FadeManager.GetInstance().getSceneNext();
            FadeManager.GetInstance().setSceneNext("adv_scenario");
          }else if (matching_data._adv_id.ContainsKey(StdLeague.ADV_TYPE.GAME_DEMOTE) && matching_data._adv_id[StdLeague.ADV_TYPE.GAME_DEMOTE] != "-1") {
            // @@@ LOG @@@
            Common.Log("GAME_DEMOTE リーグへ");
            // ------------------------------------------
            // 入れ替わり時はアドベンチャーへ遷移
            StdAdv._adv_id = matching_data._adv_id[StdLeague.ADV_TYPE.GAME_DEMOTE];
            StdAdv._next_scene = FadeManager.GetInstance().getSceneNext();
            FadeManager.GetInstance().setSceneNext("adv_scenario");
          }else if (matching_data._adv_id.ContainsKey(StdLeague.ADV_TYPE.GAME_NORMAL) && matching_data._adv_id[StdLeague.ADV_TYPE.GAME_NORMAL] != "-1") {
            // @@@ LOG @@@
            Common.Log("GAME_NORMAL リーグへ");
            // ------------------------------------------
            // 入れ替わり時はアドベンチャーへ遷移
            StdAdv._adv_id = matching_data._adv_id[StdLeague.ADV_TYPE.GAME_NORMAL];
            StdAdv._next_scene = FadeManager.GetInstance().getSceneNext();
            FadeManager.GetInstance().setSceneNext("adv_scenario");
          }
        } else if (result_data._game_type == StdLeague.GAME_TYPE.CHAMPIONSHIP && result_data._result == StdLeagueResult.GAME_RESULT.WIN && division_data._championship_num == 1){
          if (!string.IsNullOrEmpty(division_data._popup_promote_title) && !string.IsNullOrEmpty(division_data._popup_promote_detail)) {
            StdLeague.SetLeaguePopUpFlg(true);
            StdLeague.SetLeaguePopUpTitle(division_data._popup_promote_title);
            StdLeague.SetLeaguePopUpDetail(division_data._popup_promote_detail);
          }
        }
      }

      // オーナーレベルアップエフェクト表示
      if (StartOwnerLvUpEffect() == false) {
        // 昇格降格のポップアップ
        ExePopUpLeague();    
      }
    }

    /**
    オーナーレベルアップエフェクトの開始
    */
    public bool StartOwnerLvUpEffect() 
    {
      // _owner_level_up is split on commas, and field 1 is the number of level-ups. It needs at
      // least two fields and a value of 1 or more; for example "0,1" shows the effect. int.Parse
      // throws if that field is not a number.
      bool chk = false;

      LeagueResultData league_data = StdLeagueResult.GetLeagueResultData();
      List<string> lv_list = Common.SplitText(league_data._owner_level_up,",");
      if (lv_list.Count >= 2 && int.Parse(lv_list[1]) >= 1) {
        AdvertiseTapjoy.GetInstance().SetUserDataLv(UserData.GetOwnerLv());

        //レベル更新カウント
        int ownerLevel = UserData.GetOwnerLv();
        // The event is only reported when the level reaches exactly 10, 15 or 20, and only if the
        // event id is not -1.
        int partyObserveID = Advertise.GetPartytrackEventID(Advertise.PARTYTRACK_EVENTTYPE.OWNERLEVEL);
        if(partyObserveID != -1){
          switch (ownerLevel) {
            case 10:
              Advertise.PartyTrackEventObserve(partyObserveID);
              break;    
            case 15:
              Advertise.PartyTrackEventObserve(partyObserveID);
              break;
            case 20:
              Advertise.PartyTrackEventObserve(partyObserveID);
              break;
            default:
              break;
          }
        }
        // The motivation dictionary must contain "now" and "max". They are shown as "now/max", for
        // example "40/50".
        Dictionary<string,int> owner_lvup_motivation = UserData.GetMotivation(false, false);
        Common.SetFindTextVal(_owner_lvup_effect,"_dytext_actionP",owner_lvup_motivation["now"] + "/" + owner_lvup_motivation["max"]);
        Common.SetFindTextVal(_owner_lvup_effect,"_dytext_owner_lv",UserData.GetOwnerLv().ToString());
        _owner_lvup_effect.SetActive(true);
        AudioManager.PlaySe("se_0104","owner_lvup_se");
        chk = true;
      }
      return chk;
    }

    /**
    フレンド上限アップエフェクトの開始
    */
    public bool StartFriendAddEffect() 
    {
      // Field 2 of _owner_level_up is the friend-cap increase, and at least three fields are
      // required. The "before" count is the current FriendMaxNum minus that field: with
      // FriendMaxNum 30 and field 5 the text shows 25 then 30. So FriendMaxNum must already hold
      // the raised cap.
      bool chk = false;


      LeagueResultData league_data = StdLeagueResult.GetLeagueResultData();
      List<string> lv_list = Common.SplitText(league_data._owner_level_up,",");
      if (lv_list.Count >= 3 && int.Parse(lv_list[2]) >= 1) {
        UserInfo user_data = UserInfo.GetInstance();
        Common.SetFindTextVal(_owner_lvup_add_friend_effect,"_dytext_frined_count_before",(user_data.FriendMaxNum - int.Parse(lv_list[2])).ToString());
        Common.SetFindTextVal(_owner_lvup_add_friend_effect,"_dytext_friend_cound_after",user_data.FriendMaxNum.ToString());
        _owner_lvup_add_friend_effect.SetActive(true);
        AudioManager.PlaySe("se_0102","friend_add_se");
        chk = true;
      }
      return chk;
    }

    /**
    フォーメーション開放エフェクトの開始
    */
    public bool StartFormationReleaseEffect() 
    {
      // The effect is hidden first, so a call that finds nothing leaves it hidden. It returns true
      // only when a formation name was found.
      string release_xx = string.Empty;
      bool chk = false;
      _owner_lvup_release_formation_effect.SetActive(false);

      // フォーメーション
      Dictionary<int, Deck2.FormationData> formation_data_ary = GameLib.GameMgr.GetInstance().GetFormationDataAry();
      Dictionary<int, Deck2.FormationReleaseData> formation_release_data_ary = GameLib.GameMgr.GetInstance().GetFormationReleaseDataAry();
      LeagueResultData league_data = StdLeagueResult.GetLeagueResultData();
      List<string> lv_list = Common.SplitText(league_data._owner_level_up,",");
      if (lv_list.Count >= 2 && int.Parse(lv_list[1]) >= 1) {
        int level_up_num = int.Parse(lv_list[1]);

        // オーナーレベルのレベルアップ数だけ回す
        int chk_owner_lv = _chk_formation_release_owner_lv >= 1 ? _chk_formation_release_owner_lv : (UserData.GetOwnerLv() - level_up_num + 1);
        chk_owner_lv = Mathf.Max(2, chk_owner_lv);
        for (int ii = chk_owner_lv; ii <= UserData.GetOwnerLv(); ii++) {
          // 貯めただけフォーメーションの表示テキストがとれたならやめる
          foreach (int vv in formation_release_data_ary.Keys) {
            // For each level, the first release entry whose _owner_lv equals it gives its key. The
            // name comes from formation_data_ary under the same key, so that key must exist there.
            if (formation_release_data_ary[vv]._owner_lv == ii) {
              release_xx = formation_data_ary[vv]._type; // フォーメーション名
              break;
            }
          }
          if (release_xx != string.Empty) {
            // The next call resumes at the level after the one shown, so repeated calls show one
            // formation each until none remain. For example, a find at 11 stores 12. At most one
            // formation per level is shown.
            _chk_formation_release_owner_lv = ii + 1; //　やめるときは次の分からチェックするようにする
            break;
          }
        }
      }

      // メッセージが取得できたら開放エフェクト
      if (release_xx != string.Empty) {
        Common.SetFindTextVal(_owner_lvup_release_formation_effect,"text_action",release_xx); 
        _owner_lvup_release_formation_effect.SetActive(true);
        AudioManager.PlaySe("se_0106","formation_add_se");
        chk = true;
      }
      return chk;
    }

    /**
    リーグアセットデータ読み込み(コルーチン更新)
    */
    private IEnumerator UpdateLeagueResultData()
    {
      Common.Log("UpdateLeagueResultData() ------------------------------------------------");
      //-------------------------------------------------------
      // 対戦結果データのゲット
      //-------------------------------------------------------
      LeagueResultData league_result_data = StdLeagueResult.GetLeagueResultData();
      // The result is fetched from the server only when no result data exists or its _result is
      // NONE. Otherwise the chain goes straight to background loading.
      if(league_result_data == null ||
        league_result_data._result == StdLeagueResult.GAME_RESULT.NONE) {
        // 対戦結果用のマスタデータがないときは取得しにいく

        scene_loader = new HttpLoader();
        Dictionary<string, object> query = new Dictionary<string, object>();
        query["league_id"] = -1; //本戦時のみ値が入りうるので、とりあえず-1でリクエストをなげる(サーバ側では本戦でリクエストができるかのみチェック)

        scene_loader.Startup();
        scene_loader.AddRequest("php1",Common.GetWebServerURL("web/league/get_league_result_data.php"),query);
        scene_loader.StartRequest();
        // Polls the loader once per frame until every request has completed. The response for key
        // "php1" is then stored through SetLeagueResultDBData, and UpdateLeagueResultRewardAsset
        // reads it later.
        while(!scene_loader.IsCmpAll())
          yield return 0;

        Dictionary<string, object> responce_data = scene_loader.GetResponceData("php1");
       
        StdLeagueResult.SetLeagueResultDBData(responce_data);

      }

  
      // Each loader coroutine starts the next only after its own wait, so the steps run in a fixed
      // order and later ones can rely on earlier results.
      StartCoroutine(UpdateLeagueResultBg());
    }

    /**
    リーグ背景アセットデータ読み込み(コルーチン更新)
    */
    private IEnumerator UpdateLeagueResultBg()
    {
      // あらかじめリザルトbgのアセット読み込みを開始しておく
      LoadBGAsset(ASSET_CTRL_KEY_BG);
      // Waits, one frame at a time, until every asset requested under the background key has
      // loaded.
      while (Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY_BG) == false) {
        yield return 0;
      }

      StartCoroutine(UpdateLeagueResultSe());
    }

    /**
    リーグアセットSeデータ読み込み(コルーチン更新)
    */
    private IEnumerator UpdateLeagueResultSe()
    {
      string[] se_list = StdLeagueResult.GetSceneSeList();
      // Loading for every SE in the scene's list starts first. The wait below then checks
      // AudioManager's overall loading state, not each name.
      foreach (string se_name in se_list) {
        AudioManager.LoadSe(se_name);
      }
      while(AudioManager.GetInstance().IsLoadingEnd() == false){
        yield return 0;   
      }

      StartCoroutine(UpdateLeagueResultRewardAsset());
    }

    /**
    リーグアセット報酬アイテム系読み込み(コルーチン更新)
    */
    private IEnumerator UpdateLeagueResultRewardAsset()
    {
      // 報酬系情報の読み込み
      LeagueResultData league_result_data = StdLeagueResult.GetLeagueResultData();
      LeagueMatchingData league_result_matching_data = StdLeagueResult.GetLeagueResultMatchingData();
      // Reward data is reset before the base data is set from the nine reward fields of the result
      // data.
      LeagueResultSetReward.LeagueResultRewardDataInit();
      LeagueResultSetReward.setLeagueResultRewardBaseData(
        league_result_data._reward_join,
        league_result_data._reward_win,
        league_result_data._reward_championship,
        league_result_data._reward_event_join,
        league_result_data._reward_event_win,
        league_result_data._reward_event_championship,
        league_result_data._reward_event_special,
        league_result_data._reward_play_mode,
        league_result_data._reward_vip
      );
      // The argument set for getRewardData depends on whether _exhibition_id is -1.
      Dictionary<int,ObjectData2> tmp_reward_data = (league_result_matching_data._exhibition_id == -1) ? LeagueResultSetReward.getRewardData(1,2,2,1,1): LeagueResultSetReward.getRewardData(0,2,2,1,0);

      // プレイモード報酬は別途読み込みする
      if (league_result_data._game_play_mode == int.Parse(Def.GetConstData(Def.GAME_PLAY_MODE_AUTO))) {
        GameAssetMgr.GetInstance().StartLoadAsset_Item(this, 6,ASSET_CTRL_KEY_REWARD);
      }
      foreach (int rr in tmp_reward_data.Keys) {
        if (tmp_reward_data[rr]._type == (int)StdLottery.LOTTERY_CONTENTS_TYPE.CHARA) {
          // キャラタイプアイテムは表情と服装が変わる可能性があるのでIconと個体差分二つ呼ぶ
          GameAssetMgr.GetInstance().StartLoadAsset_CharaIcon(this, tmp_reward_data[rr]._id, tmp_reward_data[rr]._chara_pose, tmp_reward_data[rr]._chara_costume, ASSET_CTRL_KEY_REWARD);
          GameAssetMgr.GetInstance().StartLoadAsset_Chara(this, tmp_reward_data[rr]._id, tmp_reward_data[rr]._chara_pose, tmp_reward_data[rr]._chara_costume, ASSET_CTRL_KEY_REWARD);
        }
        if (tmp_reward_data[rr]._type == (int)StdLottery.LOTTERY_CONTENTS_TYPE.ITEM) {
          GameAssetMgr.GetInstance().StartLoadAsset_Item(this, tmp_reward_data[rr]._id,ASSET_CTRL_KEY_REWARD);
        }
        if (tmp_reward_data[rr]._type == (int)StdLottery.LOTTERY_CONTENTS_TYPE.HEART) {
          // Heart rewards all load the same item asset, whatever their _id.
          GameAssetMgr.GetInstance().StartLoadAsset_Item(this, 4,ASSET_CTRL_KEY_REWARD);
        }
      }
      // Waits until every request under the reward key has loaded, then moves to the last step,
      // UpdateLeagueResultAsset.
      while(Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY_REWARD) == false){
        yield return 0;   
      }

      StartCoroutine(UpdateLeagueResultAsset());
    }
  }
}
