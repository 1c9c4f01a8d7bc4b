/*
 * Drives the pre-match confirmation screen of a league game: it fills the player's and the
 * opponent's panels, sets up the team-cheer button, builds the starting lineup of animated sprite
 * characters and totals an event bonus. SetGameData is the entry point, and its order matters,
 * because SetStartingCharaList stores the deck and formation that SetEventPointNum reads
 * afterwards. ExpandStartingCharaList creates the sprite units and views, SetStartingCharaList
 * reuses them, and Update then unpauses or restarts each slot's current animation after a short
 * random delay. Captain and boost choices are written both to the shared league state and to the
 * league manager. Cheering runs a coroutine that sends two server requests one after the other.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Deck2;
using GameLib;
using System;

namespace League
{
    /// <summary>
    /// Holds the serialized panels of the screen and the per-slot sprite state; the slot arrays are
    /// sized for 11 starting slots, so every index into _starting_chara_list must stay below 11.
    /// </summary>
    public class LeagueGameConfirm : MonoBehaviour
    {
        [SerializeField]
        private GameObject _my_info_set;
        [SerializeField]
        private GameObject _captain_select_set;
        [SerializeField]
        private GameObject _team_cheer_set;
        [SerializeField]
        private GameObject _team_cheer_message;
        [SerializeField]
        private GameObject _game_start_set;
        [SerializeField]
        private GameObject _starting_chara_parent;
        [SerializeField]
        private GameObject[] _starting_chara_list;
        /// <summary>
        /// Turned on when game start is tapped and turned off again by SetGameData.
        /// </summary>
        [SerializeField]
        private GameObject _button_front_mask;
        [SerializeField]
        private GameObject _special_num_obj;
        /// <summary>
        /// Dialog opened by the team-cheer button, but only when the player has enough hearts and
        /// no tutorial is running.
        /// </summary>
        [SerializeField]
        LeagueCheerVenusHeartConfirm _cheer_venus_heart_confirm;

        private int _formation_id;
        private FormationData _formation_data;
        private DeckData _deck_data;
        /// <summary>
        /// Sprite units per slot and animation type, indexed [slot, (int)ANIMATION_TYPE]. They are
        /// allocated lazily as 11 by 3 in ExpandStartingCharaList, and SetStartingCharaList relies
        /// on that call having run.
        /// </summary>
        private SSPUnit[,] _starting_sd_chara;
        /// <summary>
        /// Scene objects that render the matching unit in _starting_sd_chara; same indexing, and
        /// each is destroyed together with its unit.
        /// </summary>
        private GameObject[,] _starting_sd_chara_view;
        /// <summary>
        /// Face and body textures per slot, shared by all three animation types of that slot.
        /// </summary>
        private Texture2D[] _starting_face;
        private Texture2D[] _starting_body;
        private ObjectIcon _target_captain_icon;
        /// <summary>
        /// Index of the captain slot, or -1 while none is chosen.
        /// </summary>
        private int _captain_idx;
        /// <summary>
        /// Set by Destroy; nothing clears it, so once it is true Update does nothing for the rest
        /// of this object's life.
        /// </summary>
        private bool _destroy_flg;

        /// <summary>
        /// Fills the whole screen for one match. When a_captain_idx is 0 or more it forces the
        /// captain onto that slot; -1 keeps each character's stored captain flag.
        /// </summary>
        public void SetGameData(LeagueMatchingData a_league_matching_data, int a_captain_idx = -1)
        {
            // Clears the mask left on by an earlier tap on game start.
            _button_front_mask.SetActive(false);

            SetMyInfo();
            SetCaptainSelect();
            SetTeamCheer();
            SetGameStart(a_league_matching_data);

            // Must be reset before SetStartingCharaList, which only picks a random captain when
            // this is still -1 after its slot loop.
            _captain_idx = -1;
            SetStartingCharaList(a_captain_idx);

            // Runs last because it reads the _deck_data and _formation_data that
            // SetStartingCharaList has just stored.
            SetEventPointNum();
        }

        /// <summary>
        /// Copies the owner's name, team name and level from UserData into the three labels of the
        /// own-info panel.
        /// </summary>
        public void SetMyInfo()
        {
            //リスト作成
            Common.GetFindGameObj(_my_info_set, "_dytext_owner_name").GetComponent<TextUnit>().SetText(UserData.GetOwnerName());    //オーナー名
            Common.GetFindGameObj(_my_info_set, "_dytext_team_name").GetComponent<TextUnit>().SetText(UserData.GetTeamName());    //チーム名
            Common.GetFindGameObj(_my_info_set, "_dytext_ownerlv").GetComponent<TextUnit>().SetText(UserData.GetOwnerLv().ToString());    //オーナーのレべル
        }

        /// <summary>
        /// The captain picker panel stays hidden; captain changes go through taps on the lineup
        /// characters, which SetStartingCharaList wires up.
        /// </summary>
        public void SetCaptainSelect()
        {
            _captain_select_set.SetActive(false);
        }

        /// <summary>
        /// Puts the cheer button into one of four states, checked in this order: already cheered,
        /// too few hearts, tutorial running, or active. For example, with a cost of 100 and 60
        /// hearts held, the second branch greys the button out.
        /// </summary>
        public void SetTeamCheer()
        {
            //ベヌスの心の数
            int use_venus_heart = int.Parse(Def.GetConstData(Def.USE_TOKEN_BOOST_TYPE_TEAM));
            // The cost label is filled before any branch, so it is set even when the panel is
            // hidden just below.
            Common.GetFindGameObj(_team_cheer_set, "_dytext_need_hearts").GetComponent<TextUnit>().SetText(Common.GetValueCommaStr(use_venus_heart));

            //ブーストのFLGが0より大きかったら（応援ポイント振り込んであったら）
            if (int.Parse(StdLeague.GetBoostTeamFlg()) >= 1)
            {
                // A boost flag of 1 or more means the team was already cheered: the whole panel is
                // replaced by the message and the manager's token button is hidden.
                _team_cheer_set.SetActive(false);
                _team_cheer_message.SetActive(true);
                (CommonManager.Instance as LeagueManager).GetTokenButton().SetActive(false);
            }
            //持っているハートが足りない場合
            else if (GameMgr.GetInstance().GetVirtualCurrancySum() < use_venus_heart)
            {
                // Too few hearts: the button is marked invalid and its label greyed, but the panel
                // stays visible.
                _team_cheer_set.GetComponent<ButtonAction>()._invalid_flg = true;
                TextUnit text_unit = Common.GetFindGameObj(_team_cheer_set, "_dytext_cheer1").GetComponent<TextUnit>();
                text_unit.SetColor(new UnityEngine.Color(0.4f, 0.4f, 0.4f, 1f));
                _team_cheer_message.SetActive(false);
            }
            else
            {
                //チュートリアル用。
                bool is_have_tutorial = Singleton<SceneTutorialManager>.GetInstance().IsSceneHaveTutorial;
                // While the scene has a tutorial, the button is disabled and greyed exactly as in
                // the low-heart case.
                if (is_have_tutorial)
                {
                    _team_cheer_set.GetComponent<ButtonAction>()._invalid_flg = true;
                    TextUnit text_unit = Common.GetFindGameObj(_team_cheer_set, "_dytext_cheer1").GetComponent<TextUnit>();
                    text_unit.SetColor(new UnityEngine.Color(0.4f, 0.4f, 0.4f, 1f));
                }
                else
                {
                    // A tap handler is attached only in this branch; it fills the confirm dialog's
                    // data before showing it.
                    _team_cheer_set.GetComponent<ButtonAction>().SetActionFunction(() =>
                    {
                        Common.Log("team cheer touched !!!!!!!");
                        _cheer_venus_heart_confirm.SetCheerVenusHeartConfirmData();
                        _cheer_venus_heart_confirm.On();
                    });
                }
                // The message is hidden in both sub-branches because the team has not been cheered
                // yet.
                _team_cheer_message.SetActive(false);
            }
        }

        /// <summary>
        /// Fills the opponent panel from the matching data and wires the game start button. A level
        /// below 1 is shown as "??": a _target_lv of 0 gives "??" and 12 gives "12".
        /// </summary>
        public void SetGameStart(LeagueMatchingData a_league_matching_data)
        {
            Common.GetFindGameObj(_game_start_set, "_dytext_owner_name").GetComponent<TextUnit>().SetText(a_league_matching_data._target_name); //オーナー名
            Common.GetFindGameObj(_game_start_set, "_dytext_team_name").GetComponent<TextUnit>().SetText(a_league_matching_data._target_team_name); //チーム名
            Common.GetFindGameObj(_game_start_set, "_dytext_owner_lv").GetComponent<TextUnit>().SetText(a_league_matching_data._target_lv >= 1 ? a_league_matching_data._target_lv.ToString() : "??"); //対戦相手のオーナーのレべル

            // The opponent captain icon is instantiated once and reused on later calls; only its
            // picture is refreshed below.
            if (_target_captain_icon == null)
            {
                GameObject obj = Instantiate(Resources.Load("Prefabs/Common/Icon")) as GameObject;
                _target_captain_icon = obj.GetComponent<ObjectIcon>();
                // Parented under the game start panel, so it moves and hides with that panel; its
                // local position is fixed relative to it.
                _target_captain_icon.gameObject.transform.parent = _game_start_set.transform;
                _target_captain_icon.gameObject.transform.localPosition = new Vector3(1.28f, 0.676f, 0.0f);
                _target_captain_icon.SetLayer("TopMenu", "middle", 301);
            }
            _target_captain_icon.SetIcon(ObjectIcon.TYPE.CHARA, ObjectIcon.SIZE.SIZE_96,
                a_league_matching_data._target_captain_id,
                a_league_matching_data._target_captain_pose,
                a_league_matching_data._target_captain_costume,
                ObjectIcon.FRAME.NOT_TOUCH);

            // The handler sends nothing to a server; it only sets both league scene states.
            Common.GetFindGameObj(_game_start_set, "btn_gamestart").GetComponent<ButtonAction>().SetActionFunction(() =>
            {
                Common.Log("game start touched !!!!!!!");
                // The mask is turned on before the scene state changes.
                _button_front_mask.SetActive(true);

                StdLeague.SetLeagueSceneState(StdLeague.SCENE_STATE.CAPTAIN_EFFECT);
                StdLeague.SetLeagueSceneState2(StdLeague.SCENE_STATE2.NONE);
            });
        }

        /// <summary>
        /// Creates a sprite unit for every filled slot, one per non-NONE animation type, and leaves
        /// each unit paused. The three animation resources are loaded once and shared by all slots.
        /// Calling it again destroys and rebuilds the units of each filled slot, so it can be rerun
        /// without piling up views.
        /// </summary>
        public void ExpandStartingCharaList()
        {
            GameObject ssp_run = Singleton<GameAssetMgr>.GetInstance().Load2_ssp<GameObject>("ssp_player_run1", "player_run1");
            GameObject ssp_jump1 = Singleton<GameAssetMgr>.GetInstance().Load2_ssp<GameObject>("ssp_player_jump1", "player_jump1");
            GameObject ssp_jump2 = Singleton<GameAssetMgr>.GetInstance().Load2_ssp<GameObject>("ssp_player_jump2", "player_jump2");

            // Uses the deck's own members without rental substitution; SetStartingCharaList later
            // reloads the face from the rental character where one applies.
            DeckData deck_data = (CommonManager.Instance as LeagueManager).GetDeckData();
            StdChara.CharaDataEx[] deck_chara_list = new StdChara.CharaDataEx[deck_data._member_list.Count];
            for (int i = 0; i < deck_chara_list.Length; i++)
            {
                deck_chara_list[i] = GameMgr.GetInstance().GetCharaData(deck_data._member_list[i]);
            }

            for (int i = 0; i < _starting_chara_list.Length; i++)
            {
                // Slots past the deck size are hidden; for example, with 9 members, slots 9 and 10
                // are turned off.
                if (i > deck_chara_list.Length - 1)
                {
                    _starting_chara_list[i].SetActive(false);
                }
                else
                {
                    StdChara.CharaDataEx chara_data = deck_chara_list[i];
                    LeagueCharaSd chara_parent = _starting_chara_list[i].GetComponent<LeagueCharaSd>();

                    // The arrays are allocated on the first filled slot and kept across calls; the
                    // sizes 11 and 3 fix the slot count and how many animation types fit.
                    if (_starting_sd_chara == null)
                    {
                        _starting_sd_chara = new SSPUnit[11, 3];
                    }
                    if (_starting_sd_chara_view == null)
                    {
                        _starting_sd_chara_view = new GameObject[11, 3];
                    }
                    if (_starting_face == null)
                    {
                        _starting_face = new Texture2D[11];
                    }
                    if (_starting_body == null)
                    {
                        _starting_body = new Texture2D[11];
                    }

                    _starting_face[i] = Singleton<GameAssetMgr>.GetInstance().Load2_chara_league<Texture2D>(chara_data._chara_id, "sd_face_00");

                    // The second dimension is indexed by the enum's integer value, so every
                    // non-NONE type must map to 0, 1 or 2.
                    foreach (LeagueCharaSd.ANIMATION_TYPE animation_type in Enum.GetValues(typeof(LeagueCharaSd.ANIMATION_TYPE)))
                    {
                        if (animation_type == LeagueCharaSd.ANIMATION_TYPE.NONE)
                        {
                            continue;
                        }
                        // An existing unit and its view are released before being replaced, so a
                        // rerun does not leave the old ones behind.
                        if (_starting_sd_chara[i, (int)animation_type] != null)
                        {
                            Destroy(_starting_sd_chara_view[i, (int)animation_type]);
                            _starting_sd_chara[i, (int)animation_type].Delete();
                        }
                        _starting_sd_chara_view[i, (int)animation_type] = SSPUnit.CreateSSPViewObj(chara_parent.GetCharaParent(animation_type));
                        _starting_sd_chara[i, (int)animation_type] = new SSPUnit();

                        switch (animation_type)
                        {
                            case LeagueCharaSd.ANIMATION_TYPE.RUN:
                                // Slot 10 gets a different body texture from every other slot. The
                                // body is assigned in each case, but all three cases write the
                                // same choice for that slot.
                                _starting_body[i] = (i == 10) ? Resources.Load<Texture2D>("League/player_uf_gk") : Resources.Load<Texture2D>("League/player_uf");
                                _starting_sd_chara[i, (int)animation_type].LoadFile_fromResourceObj(ssp_run, false, _starting_sd_chara_view[i, (int)animation_type]);
                                break;
                            case LeagueCharaSd.ANIMATION_TYPE.JUMP1:
                                _starting_body[i] = (i == 10) ? Resources.Load<Texture2D>("League/player_uf_gk") : Resources.Load<Texture2D>("League/player_uf");
                                _starting_sd_chara[i, (int)animation_type].LoadFile_fromResourceObj(ssp_jump1, false, _starting_sd_chara_view[i, (int)animation_type]);
                                break;
                            case LeagueCharaSd.ANIMATION_TYPE.JUMP2:
                                _starting_body[i] = (i == 10) ? Resources.Load<Texture2D>("League/player_uf_gk") : Resources.Load<Texture2D>("League/player_uf");
                                _starting_sd_chara[i, (int)animation_type].LoadFile_fromResourceObj(ssp_jump2, false, _starting_sd_chara_view[i, (int)animation_type]);
                                break;
                        }
                        // The -1 x scale mirrors the character horizontally.
                        chara_parent.SetSdChara(_starting_sd_chara[i, (int)animation_type], _starting_face[i], _starting_body[i], new Vector3(0f, 0f, 0f), new Vector3(-1f, 1f, 1f), _starting_sd_chara_view[i, (int)animation_type], animation_type);
                        chara_parent.PlaySdChara(animation_type);
                        // Playing and then pausing holds the animation at its start; Update
                        // unpauses it later, after the slot's random wait.
                        chara_parent.PauseSdChara(true, animation_type);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the deck to the lineup slots: for each slot it picks the character, decides the
        /// captain, and sets the animation, tap handler, markers and condition icon. With
        /// a_init_flg false, the sprites are not re-bound and the tap handlers and wait frames are
        /// left untouched. That is the mode LeagueGameConfirmAnim uses after the cheer animation.
        /// </summary>
        public void SetStartingCharaList(int a_captain_idx = -1, bool a_init_flg = true)
        {
            // Stores the deck in the field that SetEventPointNum reads later.
            _deck_data = (CommonManager.Instance as LeagueManager).GetDeckData();
            StdChara.CharaDataEx[] deck_chara_list = new StdChara.CharaDataEx[_deck_data._member_list.Count];
            for (int i = 0; i < deck_chara_list.Length; i++)
            {
                deck_chara_list[i] = GameMgr.GetInstance().GetCharaData(_deck_data._member_list[i]);
            }

            _formation_id = _deck_data._formation_id;
            // Looks up the formation by the deck's formation id; SetEventPointNum reads its _pos
            // by slot index.
            _formation_data = (CommonManager.Instance as LeagueManager).GetFormationList()[_formation_id]; //フォーメーション

            LeagueRentalData rental_data = (CommonManager.Instance as LeagueManager).GetSelectRentalData();
            for (int i = 0; i < _starting_chara_list.Length; i++)
            {
                if (i > deck_chara_list.Length - 1)
                {
                    _starting_chara_list[i].SetActive(false);
                }
                else
                {
                    StdChara.CharaDataEx chara_data;
                    // The rental slot shows the borrowed character instead of the deck member.
                    if (i == rental_data._rental_chara_deck_idx)
                    {
                        chara_data = rental_data._rental_chara_data;
                    }
                    else
                    {
                        chara_data = deck_chara_list[i];
                    }

                    int captain = 0;
                    // Only characters owned by the current user can be captain; a rental character
                    // always gets captain 0.
                    if (chara_data._user_id == UserData.GetUserId())
                    {
                        captain = chara_data._captain;

                        // A forced index overrides the stored flag for every owned slot. For
                        // example, a_captain_idx 3 makes slot 3 captain and clears the flag on
                        // every other slot, even where _captain was 1.
                        if (a_captain_idx >= 0)
                        {
                            if (i == a_captain_idx)
                            {
                                captain = 1;
                            }
                            else
                            {
                                captain = 0;
                            }
                        }
                    }

                    if (captain == 1)
                    {
                        // If several owned slots end up with captain 1, each writes the manager
                        // and the boost flag in turn, so the last one wins; the earlier ones keep
                        // their captain mark.
                        _captain_idx = i;
                        // The boost flag is the captain's man id, a comma and 1; for example, man
                        // id 57 gives "57,1".
                        StdLeague.SetBoostCharaFlg(chara_data._man_id.ToString() + "," + "1");
                        (CommonManager.Instance as LeagueManager).SetCaptainIdx(i);
                        (CommonManager.Instance as LeagueManager).SetCaptainCharaData(chara_data);
                        Common.GetFindGameObj(_starting_chara_list[i], "captain_mark").SetActive(true);
                    }
                    else
                    {
                        Common.GetFindGameObj(_starting_chara_list[i], "captain_mark").SetActive(false);
                    }

                    LeagueCharaSd chara_parent = _starting_chara_list[i].GetComponent<LeagueCharaSd>();

                    #region 親の処理
                    // Reloaded on every call so that the rental character's face replaces the deck
                    // member's face loaded in ExpandStartingCharaList; this needs _starting_face
                    // to be allocated already.
                    _starting_face[i] = Singleton<GameAssetMgr>.GetInstance().Load2_chara_league<Texture2D>(chara_data._chara_id, "sd_face_00");

                    foreach (LeagueCharaSd.ANIMATION_TYPE animation_type in Enum.GetValues(typeof(LeagueCharaSd.ANIMATION_TYPE)))
                    {
                        if (animation_type == LeagueCharaSd.ANIMATION_TYPE.NONE)
                        {
                            continue;
                        }
                        // Only on init are the sprites re-bound to the slot with the newly loaded
                        // face.
                        if (a_init_flg)
                        {
                            chara_parent.SetSdChara(_starting_sd_chara[i, (int)animation_type], _starting_face[i], _starting_body[i], new Vector3(0f, 0f, 0f), new Vector3(-1f, 1f, 1f), _starting_sd_chara_view[i, (int)animation_type], animation_type);
                            chara_parent.PlaySdChara(animation_type);
                            chara_parent.PauseSdChara(true, animation_type);
                        }
                    }
                    #endregion 親の処理

                    // After a team cheer every slot runs; otherwise the captain uses JUMP2 and
                    // everyone else JUMP1.
                    LeagueCharaSd.ANIMATION_TYPE animation_type2 = LeagueCharaSd.ANIMATION_TYPE.NONE;
                    if (int.Parse(StdLeague.GetBoostTeamFlg()) >= 1)
                    {
                        animation_type2 = LeagueCharaSd.ANIMATION_TYPE.RUN;
                    }
                    else
                    {
                        if (captain == 1)
                        {
                            animation_type2 = LeagueCharaSd.ANIMATION_TYPE.JUMP2;
                        }
                        else
                        {
                            animation_type2 = LeagueCharaSd.ANIMATION_TYPE.JUMP1;
                        }
                    }
                    chara_parent.ChangeAnimationType(animation_type2);

                    if (a_init_flg)
                    {
                        // Picks a wait of 0 to 9 frames, because the int Range upper bound is
                        // exclusive; this staggers when Update starts each character.
                        chara_parent.SetRandomWaitFrame(UnityEngine.Random.Range(0, 10));

                        // Owned characters become tappable to switch the captain; taps on the
                        // rental character are disabled.
                        if (chara_data._user_id == UserData.GetUserId())
                        {
                            _starting_chara_list[i].GetComponent<LeagueCharaSd>()._invalid_flg = false;
                            _starting_chara_list[i].GetComponent<LeagueCharaSd>().SetActionFunction(() =>
                            {
                                AudioManager.PlaySe("se_0008", "captain_change_se");
                                // The closure captures this call's deck list, which holds the deck
                                // members and not the rental character.
                                ChangeCaptainChara(deck_chara_list, chara_data._man_id);
                            });
                        }
                        else
                        {
                            _starting_chara_list[i].GetComponent<LeagueCharaSd>()._invalid_flg = true;
                        }
                        // Resetting the counter restarts the random wait in Update; both branches
                        // do this.
                        chara_parent._pass_frame = 0;
                    }
                    else
                    {
                        chara_parent._pass_frame = 0;
                    }
                    // Update skips a slot until this is set.
                    chara_parent._is_set = true;

                    // Characters owned by someone else, such as the rental one, get the rental
                    // badge.
                    if (chara_data._user_id != UserData.GetUserId())
                    {
                        Common.GetFindGameObj(_starting_chara_list[i], "rentaledMark").SetActive(true);
                    }
                    else
                    {
                        Common.GetFindGameObj(_starting_chara_list[i], "rentaledMark").SetActive(false);
                    }

                    // All six condition icons are hidden first, so afterwards exactly one is
                    // shown, or none when the condition matches no case.
                    StdChara.CONDITION c_type = StdChara.GetCondition(chara_data.GetCondition());
                    GameObject condition_obj = Common.GetFindGameObj(_starting_chara_list[i], "Condition");
                    GameObject condition_icon_red_obj = Common.GetFindGameObj(condition_obj, "icon_condition6");
                    GameObject condition_icon_yellow_obj = Common.GetFindGameObj(condition_obj, "icon_condition5");
                    GameObject condition_icon_orange_obj = Common.GetFindGameObj(condition_obj, "icon_condition4");
                    GameObject condition_icon_green_obj = Common.GetFindGameObj(condition_obj, "icon_condition3");
                    GameObject condition_icon_blue_obj = Common.GetFindGameObj(condition_obj, "icon_condition2");
                    GameObject condition_icon_purple_obj = Common.GetFindGameObj(condition_obj, "icon_condition1");
                    condition_icon_red_obj.SetActive(false);
                    condition_icon_yellow_obj.SetActive(false);
                    condition_icon_orange_obj.SetActive(false);
                    condition_icon_green_obj.SetActive(false);
                    condition_icon_blue_obj.SetActive(false);
                    condition_icon_purple_obj.SetActive(false);

                    Common.Log("chara_idx = " + i + ", chara_id = " + chara_data._chara_id + ", chara_type = " + StdChara.GetCharaType(chara_data._chara_id) + ", condition = " + c_type);

                    switch (c_type)
                    {
                        case StdChara.CONDITION.RED:
                            condition_icon_red_obj.SetActive(true);
                            break;
                        case StdChara.CONDITION.ORANGE:
                            condition_icon_yellow_obj.SetActive(true);
                            break;
                        case StdChara.CONDITION.YELLOW:
                            condition_icon_orange_obj.SetActive(true);
                            break;
                        case StdChara.CONDITION.NORMAL:
                            condition_icon_green_obj.SetActive(true);
                            break;
                        case StdChara.CONDITION.SILVER:
                            condition_icon_blue_obj.SetActive(true);
                            break;
                        case StdChara.CONDITION.GOLD:
                            condition_icon_purple_obj.SetActive(true);
                            break;
                    }

                    // Turning off the parent Animator and hiding the cheer effect stops any cheer
                    // playback still running when the lineup is reapplied.
                    Animator animator = _starting_chara_parent.GetComponent<Animator>();
                    animator.enabled = false;
                    Common.GetFindGameObj(_starting_chara_list[i], "cheer_effect").SetActive(false);
                }
            }

            //キャプテンが0から10の数値じゃないとき,つまりは上記で決まっていない場合はランダムに決める
            if (_captain_idx == -1)
            {
                // Random fallback over the filled slots. If it lands on the rental slot, the next
                // slot is used instead, or the one before when the rental slot is the last filled one.
                int captain_id = UnityEngine.Random.Range(0, deck_chara_list.Length);

                // The loop only serves to find slot captain_id, which stays within the deck.
                for (int i = 0; i < _starting_chara_list.Length; i++)
                {

                    if (i == captain_id)
                    {
                        if (captain_id == rental_data._rental_chara_deck_idx)
                        {
                            // For example, with 11 members and the rental at slot 10, a draw of 10
                            // becomes 9; with the rental at slot 4, a draw of 4 becomes 5.
                            if (captain_id == deck_chara_list.Length - 1)
                            {
                                captain_id = deck_chara_list.Length - 2;
                            }
                            else
                            {
                                ++captain_id;
                            }
                        }
                        // The fallback takes the character from the deck list, not the rental
                        // character, and does not check ownership.
                        StdChara.CharaDataEx chara_data = deck_chara_list[captain_id];
                        _captain_idx = captain_id;
                        StdLeague.SetBoostCharaFlg(chara_data._man_id.ToString() + "," + "1");

                        (CommonManager.Instance as LeagueManager).SetCaptainIdx(captain_id);
                        (CommonManager.Instance as LeagueManager).SetCaptainCharaData(chara_data);
                        Common.GetFindGameObj(_starting_chara_list[captain_id], "captain_mark").SetActive(true);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the event bonus only when the selected league is an event league whose event is
        /// currently active; otherwise it hides the panel and stops. Each position group adds the
        /// best value among its slots: positions 1 to 3 feed defense, 4 to 6 midfield, 7 to 9
        /// offense, and position 10 the keeper. For example, defenders at 5, 8 and 3, a midfielder
        /// at 4, a forward at 6 and a keeper at 2 give 8 + 4 + 6 + 2, shown as "+20%".
        /// </summary>
        public void SetEventPointNum()
        {
            int total_pow_up_rate = 0;
            int offense_point_up = 0;
            int midfield_point_up = 0;
            int deffense_point_up = 0;
            int keeper_point_up = 0;

            int pow_rate = 0;
            bool event_chara_count = false;

            LeagueData league_data = StdLeague.GetSelectLeagueData();
            // The active ids are searched only when the event flag is 1 and the event id is not
            // negative.
            if (league_data._event_flg == 1 && league_data._event_id >= 0)
            {
                List<int> active_event_ids = Singleton<EventDataMgr>.GetInstance().GetEventActiveIds();
                foreach (int event_id in active_event_ids)
                {
                    if (event_id == league_data._event_id)
                    {
                        event_chara_count = true;
                        break;
                    }
                }
            }
            if (event_chara_count)
            {
                _special_num_obj.SetActive(true);
            }
            else
            {
                _special_num_obj.SetActive(false);
                return;
            }

            // Deck slot i is matched with _pos[i] of the formation, so the deck size must not
            // exceed the formation's position count.
            LeagueRentalData rental_data = (CommonManager.Instance as LeagueManager).GetSelectRentalData();
            for (int i = 0; i < _deck_data._member_list.Count; i++)
            {
                int manID = _deck_data._member_list[i];
                StdChara.CharaDataEx charaData = GameMgr.GetInstance().GetCharaData(manID);
                bool onomodep_flg = true;
                // The rental slot uses the borrowed character and passes false as the third
                // argument to GetSpecialTotalParam.
                if (i == rental_data._rental_chara_deck_idx)
                {
                    charaData = rental_data._rental_chara_data;
                    onomodep_flg = false;
                }

                int[] temp_proper = new int[charaData._proper.Count];

                string position = _formation_data._pos[i];
                // The j step chosen for the group updates the maximum and breaks when the value is
                // higher; otherwise the loop runs on through steps that match nothing. The net
                // result is a maximum per group.
                for (int j = 0; j < 4; j++)
                {
                    // The value does not depend on j, so it is the same in every pass.
                    pow_rate = charaData.GetSpecialTotalParam(null, null, onomodep_flg);
                    if (position == "position1" || position == "position2" || position == "position3")
                    {
                        if (j == 0)
                        {
                            if (pow_rate > deffense_point_up)
                            {
                                deffense_point_up = pow_rate;
                                break;
                            }
                            continue;
                        }
                    }
                    if (position == "position4" || position == "position5" || position == "position6")
                    {
                        if (j == 1)
                        {
                            if (pow_rate > midfield_point_up)
                            {
                                midfield_point_up = pow_rate;
                                break;
                            }
                            continue;
                        }
                    }
                    if (position == "position7" || position == "position8" || position == "position9")
                    {
                        if (j == 2)
                        {
                            if (pow_rate > offense_point_up)
                            {
                                offense_point_up = pow_rate;
                                break;
                            }
                            continue;
                        }
                    }
                    // The keeper value is assigned rather than maximized, so if more than one slot
                    // is position10, the last one wins.
                    if (position == "position10")
                    {
                        if (j == 3)
                        {
                            keeper_point_up = pow_rate;
                            break;
                        }
                    }
                }
            }
            // Positions with any other name add nothing to the total.
            total_pow_up_rate = offense_point_up + midfield_point_up + deffense_point_up + keeper_point_up;
            // The D format prints the integer without decimals; for example, 20 gives "+20%".
            Common.SetFindTextVal(_special_num_obj, "_dytext_eventPointUp", string.Format("+{0:D}%", total_pow_up_rate), 0);
        }

        /// <summary>
        /// Moves the captain to the owned character with a_man_id; tapping the current captain does
        /// nothing. Only the old and the new captain get animation and mark updates, and every
        /// other slot loses the mark.
        /// </summary>
        public void ChangeCaptainChara(StdChara.CharaDataEx[] a_deck_chara_list, int a_man_id)
        {
            // Reads the current captain from the manager, so SetStartingCharaList must already
            // have set one.
            int last_man_id = (CommonManager.Instance as LeagueManager).GetCaptainCharaData()._man_id;
            if (a_man_id == last_man_id)
            {
                return;
            }

            for (int i = 0; i < _starting_chara_list.Length; i++)
            {
                if (i > a_deck_chara_list.Length - 1)
                {
                    _starting_chara_list[i].SetActive(false);
                }
                else
                {
                    StdChara.CharaDataEx chara_data = a_deck_chara_list[i];
                    if (chara_data._user_id == UserData.GetUserId())
                    {
                        if (chara_data._man_id == last_man_id || chara_data._man_id == a_man_id)
                        {
                            // After a team cheer everyone runs, so the jump animations are swapped
                            // only while the boost flag is 0.
                            if (int.Parse(StdLeague.GetBoostTeamFlg()) == 0)
                            {
                                LeagueCharaSd.ANIMATION_TYPE animation_type = (chara_data._man_id == a_man_id) ? LeagueCharaSd.ANIMATION_TYPE.JUMP2 : LeagueCharaSd.ANIMATION_TYPE.JUMP1;

                                LeagueCharaSd chara_parent = _starting_chara_list[i].GetComponent<LeagueCharaSd>();
                                chara_parent.ChangeAnimationType(animation_type);
                            }

                            // The new captain is written to the boost flag and the manager in the
                            // same way as in SetStartingCharaList.
                            if (chara_data._man_id == a_man_id)
                            {
                                StdLeague.SetBoostCharaFlg(a_man_id.ToString() + "," + "1");
                                (CommonManager.Instance as LeagueManager).SetCaptainIdx(i);
                                (CommonManager.Instance as LeagueManager).SetCaptainCharaData(chara_data);
                                Common.GetFindGameObj(_starting_chara_list[i], "captain_mark").SetActive(true);
                            }
                            else
                            {
                                Common.GetFindGameObj(_starting_chara_list[i], "captain_mark").SetActive(false);
                            }
                            continue;
                        }
                    }
                    // Rental slots and all other unaffected slots lose the captain mark.
                    Common.GetFindGameObj(_starting_chara_list[i], "captain_mark").SetActive(false);
                }
            }
        }

        /// <summary>
        /// Disables the cheer button, sets the boost flag to 1 and starts the server update.
        /// </summary>
        public void SetBoostLeagueGameParam()
        {
            // The button is disabled first, so it cannot be tapped again while the requests run.
            _team_cheer_set.GetComponent<ButtonAction>()._invalid_flg = true;
            TextUnit text_unit = Common.GetFindGameObj(_team_cheer_set, "_dytext_cheer1").GetComponent<TextUnit>();
            text_unit.SetColor(new UnityEngine.Color(0.4f, 0.4f, 0.4f, 1f));

            //ブーストのフラグを1に
            StdLeague.SetBoostTeamFlg("1");
            // The flag must already be 1 when this starts, because the coroutine sends it in its
            // second request; false selects the cheer-effect ending instead of game start.
            StartCoroutine(UpdateBoostLeagueGameData(false));
        }


        /// <summary>
        /// Sends two requests in sequence: first it registers the chosen rental, then it sends the
        /// boost with the current boost flag and play mode. The matching data from the second
        /// response is stored in the league state. With a_game_start_flg true it advances the scene
        /// state; otherwise it swaps the cheer panel for the message and plays the lineup effect.
        /// </summary>
        IEnumerator UpdateBoostLeagueGameData(bool a_game_start_flg)
        {
            // One loader serves both requests, with Startup called before each.
            HttpLoader scene_loader = new HttpLoader();
            GameSetupUserData game_setup_user_data = StdLeague.GetGameSetupUserData();
            LeagueRentalData league_rental_data = (CommonManager.Instance as LeagueManager).GetSelectRentalData();
            {
                Dictionary<string, object> query = new Dictionary<string, object>();
                query["type"] = Def.GetConstData(Def.RENTAL_TYPE_LEAGUE);
                query["kind"] = league_rental_data._rental_user_kind;
                query["index"] = league_rental_data._rental_user_idx;
                query["deck_index"] = league_rental_data._rental_chara_deck_idx;
                Common.Log("exe_regist_rental_data type = " + Def.GetConstData(Def.RENTAL_TYPE_LEAGUE) + ", kind = " + league_rental_data._rental_user_kind + ", index = " + league_rental_data._rental_user_idx + ", deck_index = " + league_rental_data._rental_chara_deck_idx);

                scene_loader.Startup();
                scene_loader.AddRequest("php1", Common.GetWebServerURL("web/rental/exe_regist_rental_data.php"), query, HttpRequest2.SIMPLE_MODE.NONE, true);
                scene_loader.StartRequest();
                // Yields one frame at a time until every request on the loader completes, so the
                // second request starts only after the first has finished.
                while (scene_loader.IsCmpAll() == false)
                {
                    yield return 0;
                }
            }

            //ブーストのPHP
            {
                Dictionary<string, object> query = new Dictionary<string, object>();
                query["boost_team_flg"] = StdLeague.GetBoostTeamFlg();
                query["game_play_mode"] = game_setup_user_data._game_play_mode;
                Common.Log("exe_boost_league_game boost_chara_flg = " + StdLeague.GetBoostCharaFlg() + " , boost_team_flg = " + StdLeague.GetBoostTeamFlg());

                scene_loader.Startup();
                scene_loader.AddRequest("php2", Common.GetWebServerURL("web/league/exe_boost_league_game.php"), query, HttpRequest2.SIMPLE_MODE.NONE, true);
                scene_loader.StartRequest();
                while (scene_loader.IsCmpAll() == false)
                {
                    yield return 0;
                }
            }

            // Only the second request's response is read here.
            StdLeague.SetLeagueMatchingDBData(scene_loader.GetResponceData("php2"));

            if (a_game_start_flg)
            {
                StdLeague.SetLeagueSceneState(StdLeague.SCENE_STATE.CAPTAIN_EFFECT);
                StdLeague.SetLeagueSceneState2(StdLeague.SCENE_STATE2.NONE);
            }
            else
            {
                _team_cheer_set.SetActive(false);
                _team_cheer_message.SetActive(true);
                (CommonManager.Instance as LeagueManager).GetTokenButton().SetActive(false);
                // Enabling the Animator and playing the effect state starts the cheer animation
                // over the lineup.
                Animator _animator = _starting_chara_parent.GetComponent<Animator>();
                _animator.enabled = true;
                _animator.Play("players_effect");
            }
        }

        /// <summary>
        /// Update stops once _destroy_flg is set, so it never touches the freed views. Every cell
        /// of the 11 by 3 arrays is visited; a cell left null because its slot was empty or NONE
        /// is skipped for Delete but still passed to Destroy.
        /// </summary>
        public void Destroy()
        {
            _destroy_flg = true;

            //各imageをdestroy
            if (_starting_sd_chara != null)
            {
                foreach (var element in _starting_sd_chara)
                {
                    SSPUnit element_img = element;
                    if (element_img != null)
                    {
                        element_img.Delete();
                    }
                }
            }

            if (_starting_sd_chara_view != null)
            {
                foreach (var element in _starting_sd_chara_view)
                {
                    GameObject element_img = element;
                    Destroy(element_img);
                }
            }
        }

        void Start()
        {

        }

        /// <summary>
        /// Each frame, for every slot that has been set up, starts the current animation once the
        /// slot's wait has elapsed: a paused animation is unpaused and a stopped one is played
        /// again. While waiting, _pass_frame counts up; for example, with a wait of 4, the
        /// animation resumes on the fifth frame after the counter was reset.
        /// </summary>
        void Update()
        {
            if (_destroy_flg)
            {
                return;
            }

            //デフォルトのアニメーション再生
            for (int i = 0; i < _starting_chara_list.Length; i++)
            {
                LeagueCharaSd chara_parent = _starting_chara_list[i].GetComponent<LeagueCharaSd>();
                if (chara_parent._is_set)
                {
                    foreach (LeagueCharaSd.ANIMATION_TYPE animation_type in Enum.GetValues(typeof(LeagueCharaSd.ANIMATION_TYPE)))
                    {
                        if (animation_type == LeagueCharaSd.ANIMATION_TYPE.NONE)
                        {
                            continue;
                        }
                        // Only the slot's current type is driven; the other types are left as they
                        // are.
                        if (animation_type == chara_parent.GetAnimationType())
                        {
                            if (chara_parent.CheckPauseSdChara(animation_type) || chara_parent.CheckPlaySdChara(animation_type) == false)
                            {
                                // Once the counter reaches the wait it stops rising, so any later
                                // stop is restarted on the next frame with no further wait.
                                if (chara_parent._pass_frame >= chara_parent.GetRandomWaitFrame())
                                {
                                    if (chara_parent.CheckPauseSdChara(animation_type))
                                    {
                                        chara_parent.PauseSdChara(false, animation_type);
                                    }
                                    else if (chara_parent.CheckPlaySdChara(animation_type) == false)
                                    {
                                        chara_parent.PlaySdChara(animation_type);
                                    }
                                }
                                else
                                {
                                    chara_parent._pass_frame++;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

}
