/*
 * Fills in a league match confirmation screen for one league and division, from data read through
 * StdLeague. SetDivisionData is the entry point. It checks the indices, then draws one of two
 * views: the points graph (NORMAL) or a banner that is downloaded (SPECIAL). It then counts the
 * team's conditions and injuries, sets up the start and skip buttons, and builds the reward slots.
 * The reward slots are held in two dictionaries keyed by slot index. The GetLeagueRewardImgData
 * coroutine fills those slots once the assets have loaded, and the detail popup reads the same
 * dictionaries. The view must be built before the buttons, because InactiveAllCase hides the
 * button sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace League
{
    /// <summary>
    /// 最高峰シーン（リーグ）：リーグ試合合意画面
    /// </summary>
    public class LeagueDivisionConfirm : MonoBehaviour
    {
        /// <summary>
        /// Tags every reward asset load started by GetLeagueRewardImgData. IsEndLoadAsset waits on
        /// that same group and LeagueRewardImgDataRelease frees it, so all three calls must share
        /// this key.
        /// </summary>
        private const string ASSET_CTRL_KEY = "reward_item";


        // 表示ケース
        public enum DIVISION_CONFIRM_CASE
        {
            /// <summary>
            /// Chosen by SetDivisionData for every game between the first and the last; it shows
            /// the cumulative points graph.
            /// </summary>
            NORMAL,
            /// <summary>
            /// Chosen for the first game (_now_games 0) and the last (_max_games - 1); it shows a
            /// downloaded banner instead of the graph.
            /// </summary>
            SPECIAL
        }

        //報酬タイプ概要

        public static Dictionary<int,Dictionary<string,object>> REWARD_TYPE_INFO = new Dictionary<int,Dictionary<string,object>>{
            {0,  new Dictionary<string,object>(){{ "start_index",0 },{ "end_index",0 }, {"type_obj","mark_reward_victory"}, { "type_text","[優勝報酬]" } }},
            {1,  new Dictionary<string,object>(){{ "start_index",1 },{ "end_index",2 }, {"type_obj","mark_reward_win"}, { "type_text","[勝利報酬]" } }},
            {2,  new Dictionary<string,object>(){{ "start_index",3 },{ "end_index",4 }, {"type_obj","mark_reward_join"}, { "type_text","[参加報酬]" } }},
            {3,  new Dictionary<string,object>(){{ "start_index",5 },{ "end_index",5 }, {"type_obj","mark_reward_manual"}, { "type_text","[マニュアル報酬]" } }},
            {4,  new Dictionary<string,object>(){{ "start_index",6 },{ "end_index",6 }, {"type_obj","mark_reward_semiauto"}, { "type_text","[セミオート報酬]" } }},
            {5,  new Dictionary<string,object>(){{ "start_index",7 },{ "end_index",7 }, {"type_obj","mark_reward_vip"}, { "type_text","[VIP報酬]" } }}
        };

        //ポイント移動高さ(リスト位置に対する高さ)
        public static float[] GAME_POINT_GRAPH_HEIGHT = {
            0,
            0.13f,
            0.26f,
            0.39f,
            0.52f,
            0.65f,
            0.78f,
            0.91f,
            1.04f,
            1.17f,
            1.30f,
            1.43f,
            1.56f,
            1.69f,
            1.82f,
            1.95f
        };

        //ポイント移動幅 (リスト位置に対する幅)
        public static float[] GAME_POINT_GRAPH_WIDTH = {
            0.020f,
            0.886f,
            1.749f,
            2.609f,
            3.467f
        };
	
        /// <summary>
        /// The values double as keys of REWARD_TYPE_INFO, whose start_index and end_index give each
        /// type's inclusive reward slots: CHAMPIONSHIP 0, WIN 1-2, JOIN 3-4, MANUAL 5, SEMI_AUTO 6,
        /// VIP 7. NONE is what GetLeagueRewardType returns for a slot outside every range.
        /// </summary>
        public enum REWARD_TYPE
        {
            NONE = -1,
            CHAMPIONSHIP = 0,   //優勝報酬
            WIN = 1,            //勝利報酬
            JOIN = 2,           //参加報酬
            MANUAL = 3,         //マニュアル報酬
            SEMI_AUTO = 4,      //セミオート報酬
            VIP = 5             //VIP報酬
        }

        /// <summary>
        /// Holds the same numbers as the start_index entries of REWARD_TYPE_INFO; if the slot
        /// ranges change, keep both in step.
        /// </summary>
        public enum REWARD_TYPE_START_INDEX
        {
            CHAMPIONSHIP = 0,   //優勝報酬
            WIN = 1,            //勝利報酬
            JOIN = 3,           //参加報酬
            MANUAL = 5,         //マニュアル報酬
            SEMI_AUTO = 6,      //セミオート報酬
            VIP = 7             //VIP報酬
        }

        public struct RewardItemData
        {
            public int _item_type;
            public int _item_id;
            public string _item_name;
            public string _item_text;
        }
    
        /// <summary>
        /// The slot index last passed to ChangeRewardDetail; -1 means no slot.
        /// </summary>
        private int _now_reward_idx = -1;
        /// <summary>
        /// The slot whose detail popup was last opened. ChangeRewardDetail ignores a repeat of it,
        /// and the close buttons reset it to -1 so the same slot can be opened again.
        /// </summary>
        private int _before_reward_idx = -1;

        /// <summary>
        /// The reward shown in each slot, keyed by slot index. SetRewardViewList rebuilds it; the
        /// load coroutine, SetRewardText and SetRewardWindow read it.
        /// </summary>
        private Dictionary<int, GameLib.ObjectData2> _need_reward_data = new Dictionary<int, GameLib.ObjectData2>();
        /// <summary>
        /// Uses the same keys as _need_reward_data. Each entry stores the reward category under
        /// "reward_type" as the decimal string of a REWARD_TYPE value, and every reader parses it
        /// back with int.Parse.
        /// </summary>
        private Dictionary<int, Dictionary<string, string>> _need_reward_sub_data = new Dictionary<int, Dictionary<string, string>>();

        /// <summary>
        /// Root of the NORMAL view: the title, the promote and demote markers, the per-game graph
        /// stages and the championship reward text.
        /// </summary>
        [SerializeField] GameObject _normal_case_set;
        [SerializeField] GameObject _normal_case_reward_set;
        /// <summary>
        /// Carries the LeagueWinPointLine that draws the line through _win_point_position_list.
        /// </summary>
        [SerializeField] GameObject _win_point_line_obj;


        /// <summary>
        /// Root of the SPECIAL view; it holds the banner_img object whose sprite is replaced on
        /// each load.
        /// </summary>
        [SerializeField] GameObject _special_case_set;


        [SerializeField] GameObject _game_start_set;
        /// <summary>
        /// Parent of the reward slots. It stays hidden from SetRewardViewList until the coroutine
        /// has filled every slot, and SetRewardText also searches it for its text objects.
        /// </summary>
        [SerializeField] GameObject _reward_list;



        /// <summary>
        /// One object per reward slot. The array index is the slot index looked up in
        /// _need_reward_data and matched against the REWARD_TYPE_INFO ranges.
        /// </summary>
        [SerializeField] GameObject[] _reward_list_detail;
        /// <summary>
        /// A single rarity badge, shared by the reward text row and the detail popup; it is moved
        /// along x to sit after the reward name.
        /// </summary>
        [SerializeField] GameObject _reward_rarity;
        [SerializeField] GameObject _reward_detail_window;

        /// <summary>
        /// Three start-button variants chosen by SetButton: can play, short of action points, and
        /// injured members. Only one of them is turned on per call.
        /// </summary>
        [SerializeField] GameObject _game_start_case_can_play_set;
        [SerializeField] GameObject _game_start_case_short_act_set;
        [SerializeField] GameObject _game_start_case_injury_set;

        [SerializeField] GameObject _team_condition_set;
        [SerializeField] GameObject _team_condition_injury_set;
        /// <summary>
        /// Its action is replaced on each SetDivisionData call and moves the league scene to
        /// TEAM_CONFIRM.
        /// </summary>
        [SerializeField] ButtonAction _team_condition_confirm_button;

        // 通信阻害用マスク
        [SerializeField] GameObject _button_front_mask;

        /// <summary>
        /// Shows whether the skip button can be used. SetButton turns on exactly one of this pair.
        /// </summary>
        [SerializeField] GameObject _obj_case_can_skip;
        [SerializeField] GameObject _obj_case_cannot_skip;

        //スキップ確認画面
        [SerializeField] LeagueGameSkipConfirm _game_skip_confirm;
        /// <summary>
        /// Hidden by InactiveAllCase and opened by the skip button after the confirm data has been
        /// set.
        /// </summary>
        [SerializeField] LeagueGameSkipConfirmBase _game_skip_confirm_base;

        /// <summary>
        /// Graph points in local coordinates: one for each played game plus one for the next game.
        /// ActiveCaseNormal rebuilds the list on each call.
        /// </summary>
        private List<Vector3> _win_point_position_list; //ポイントが変動する位置
    

        /// <summary>
        /// 引数で渡されたデータを基に、パラメータをセットする
        /// </summary>
        public bool SetDivisionData(int a_league_idx, int a_division_idx)
        {
            // The indices are checked against this list before anything is drawn. Out-of-range
            // indices return false, after only the mask has been hidden.
            List<LeagueData> tmp_league_list = StdLeague.GetLeagueList();

            bool ret_flg = true;

            // マスク非表示
            _button_front_mask.SetActive(false);

            // The league index is checked first, so the division list is never read for a league
            // that does not exist.
            if (tmp_league_list.Count <= a_league_idx)
            {
                return false;
            }

            if (tmp_league_list[a_league_idx]._division_list.Count <= a_division_idx)
            {
                return false;
            }


            LeagueData tmp_select_league_data = tmp_league_list[a_league_idx];
            DivisionData tmp_select_division_data = tmp_select_league_data._division_list[a_division_idx];

            // With _max_games 6, _now_games 0 and 5 choose SPECIAL, and 1 to 4 choose NORMAL.
            DIVISION_CONFIRM_CASE division_case = DIVISION_CONFIRM_CASE.NORMAL;
            if (tmp_select_division_data._now_games == 0)
            {
                division_case = DIVISION_CONFIRM_CASE.SPECIAL;
            }
            else if (tmp_select_division_data._now_games == (tmp_select_division_data._max_games - 1))
            {
                division_case = DIVISION_CONFIRM_CASE.SPECIAL;
            }

            // The view is built before SetButton runs. Both case methods call InactiveAllCase,
            // which hides the start-button and injury sets, so calling SetButton first would have
            // its choices hidden again.
            switch(division_case)
            {
                case DIVISION_CONFIRM_CASE.NORMAL:
                    ActiveCaseNormal(tmp_select_league_data, tmp_select_division_data);
                    break;
                case DIVISION_CONFIRM_CASE.SPECIAL:
                    ActiveCaseSpecial(tmp_select_league_data, tmp_select_division_data);
                    break;
            }

            // Seeding all six conditions with zero lets the increments below index without a
            // missing key. It also makes every label show 0 for any condition no member has.
            Dictionary<StdChara.CONDITION, int> team_condition = new Dictionary<StdChara.CONDITION, int>();
            team_condition.Add(StdChara.CONDITION.RED, 0);
            team_condition.Add(StdChara.CONDITION.ORANGE, 0);
            team_condition.Add(StdChara.CONDITION.YELLOW, 0);
            team_condition.Add(StdChara.CONDITION.NORMAL, 0);
            team_condition.Add(StdChara.CONDITION.SILVER, 0);
            team_condition.Add(StdChara.CONDITION.GOLD, 0);

            int team_injury_num = 0;

            LeagueDeckData tmp_deck_data = StdLeague.GetLeagueDeckData();
            // Starting members and bench members are counted in the same way. Each entry's man_id
            // is stored as an object, so it goes through ToString and int.Parse. A member with no
            // character data adds to neither the condition counts nor the injury count.
            foreach(Dictionary<string,object> member_data_value in tmp_deck_data._member_list)
            {
                StdChara.CharaDataEx tmp_chara_data = GameLib.GameMgr.GetInstance().GetCharaData(int.Parse(member_data_value["man_id"].ToString()));
                if(tmp_chara_data != null)
                {
                    StdChara.CONDITION tmp_chara_condition = StdChara.GetCondition(tmp_chara_data.GetCondition());
                    team_condition[tmp_chara_condition] = team_condition[tmp_chara_condition] + 1;
                    if(tmp_chara_data.IsInjury())
                    {
                        ++team_injury_num;
                    }
                }
            }
            // The bench is counted into the same tallies as the members, so the labels show totals
            // for the whole deck.
            foreach(Dictionary<string, object> bench_data_value in tmp_deck_data._bench_list)
            {
                StdChara.CharaDataEx tmp_chara_data = GameLib.GameMgr.GetInstance().GetCharaData(int.Parse(bench_data_value["man_id"].ToString()));
                if(tmp_chara_data != null)
                {
                    StdChara.CONDITION tmp_chara_condition = StdChara.GetCondition(tmp_chara_data.GetCondition());
                    team_condition[tmp_chara_condition] = team_condition[tmp_chara_condition] + 1;
                    if(tmp_chara_data.IsInjury())
                    {
                        ++team_injury_num;
                    }
                }
            }

            //チームのコンディションを表示
            GameObject tmp_condition_img_obj = Common.GetFindGameObj(_team_condition_set, "conditions");
            // The labels are numbered in reverse of the condition order: RED writes
            // _dytext_condition6 and GOLD writes _dytext_condition1.
            foreach(StdChara.CONDITION tmp_team_condition in team_condition.Keys)
            {
                TextUnit condition_text = null;
                switch(tmp_team_condition)
                {
                    case StdChara.CONDITION.RED:
                        condition_text = Common.GetFindGameObj(tmp_condition_img_obj, "_dytext_condition6").GetComponent<TextUnit>();
                        break;
                    case StdChara.CONDITION.ORANGE:
                        condition_text = Common.GetFindGameObj(tmp_condition_img_obj, "_dytext_condition5").GetComponent<TextUnit>();
                        break;
                    case StdChara.CONDITION.YELLOW:
                        condition_text = Common.GetFindGameObj(tmp_condition_img_obj, "_dytext_condition4").GetComponent<TextUnit>();
                        break;
                    case StdChara.CONDITION.NORMAL:
                        condition_text = Common.GetFindGameObj(tmp_condition_img_obj, "_dytext_condition3").GetComponent<TextUnit>();
                        break;
                    case StdChara.CONDITION.SILVER:
                        condition_text = Common.GetFindGameObj(tmp_condition_img_obj, "_dytext_condition2").GetComponent<TextUnit>();
                        break;
                    case StdChara.CONDITION.GOLD:
                        condition_text = Common.GetFindGameObj(tmp_condition_img_obj, "_dytext_condition1").GetComponent<TextUnit>();
                        break;
                }
                condition_text.SetText(team_condition[tmp_team_condition].ToString());
            }

            // The button only sets the two scene states; the screen change follows from that
            // state, not from this class.
            _team_condition_confirm_button.SetActionFunction(() => {
                                                                        Common.Log("team_condition_confirm_button touch !!!!!!!");

                                                                        StdLeague.SetLeagueSceneState(StdLeague.SCENE_STATE.TEAM_CONFIRM);
                                                                        StdLeague.SetLeagueSceneState2(StdLeague.SCENE_STATE2.NONE);
                                                                        
                                                                     });

            // SetButton looks the league and division up again from the indices, which have
            // already been checked above.
            SetButton(team_injury_num, a_league_idx, a_division_idx);
            // The reward list fills in later: this call only prepares the slot data and starts a
            // coroutine.
            SetRewardViewList(tmp_select_league_data, tmp_select_division_data);

            return ret_flg;
        }

        /// <summary>
        /// 通常ケースの表示を行う
        /// </summary>
        /// <param name="a_league_data"></param>
        /// <param name="a_division_data"></param>
        public bool ActiveCaseNormal(LeagueData a_league_data, DivisionData a_division_data)
        {
            bool ret_flag = false;
            // Starts from a blank layout, so nothing left from a SPECIAL view or an earlier button
            // state stays visible.
            InactiveAllCase();
            // A fresh list on each call keeps the points of a previously shown division out of the
            // graph.
            _win_point_position_list = new List<Vector3>();

            Debug.Log("chk active case go@@@");

            _normal_case_set.SetActive(true);
            TextUnit title_text = Common.GetFindGameObj(_normal_case_set, "_dytext_title").GetComponent<TextUnit>();
            title_text.SetText(StdLeague.GetTeamNameMyself() + "の現在の勝ち点 ( "+a_league_data._name + " " + a_division_data._name + " ) ");
            GameObject league_win_up = Common.GetFindGameObj(_normal_case_set, "grade_up");
            if (a_division_data._promote_flg)
            {
                league_win_up.SetActive(true);
                // The marker height is the point table entry at the promote threshold, moved down
                // by 0.082. For example, _promote_point 9 gives 1.17 - 0.082 = 1.088. The
                // threshold must be from 0 to 15 to index the table.
                league_win_up.transform.localPosition = new Vector3(2.384186e-08f, (GAME_POINT_GRAPH_HEIGHT[a_division_data._promote_point] - 0.082f),2.027f);
                TextUnit win_point_text_up = Common.GetFindGameObj(league_win_up, "_dytext_point").GetComponent<TextUnit>();
                win_point_text_up.SetText("("+a_division_data._promote_point.ToString() + ")");
            }
            else
            {
                league_win_up.SetActive(false);
            }

            GameObject league_win_down = Common.GetFindGameObj(_normal_case_set, "grade_down");
            if (a_division_data._demote_flg)
            {
                league_win_down.SetActive(true);
                // Works the same way as the promote marker, using the demote threshold as the
                // table index.
                league_win_down.transform.localPosition = new Vector3(2.384186e-08f, (GAME_POINT_GRAPH_HEIGHT[a_division_data._demote_point] - 0.082f), 2.027f);
                TextUnit win_point_text_down = Common.GetFindGameObj(league_win_down, "_dytext_point").GetComponent<TextUnit>();
                win_point_text_down.SetText("("+a_division_data._demote_point.ToString() + ")");
            }
            else
            {
                league_win_down.SetActive(false);
            }

            // Running total of points over the played games. It is the height index for each graph
            // point and also the number of scale marks to light.
            int monitor_total_point = 0;
            //リーグポイントの表示
            GameObject tmp_common_base = Common.GetFindGameObj(_normal_case_set, "graph_base");
            // Only _max_games - 1 stages are drawn, named LeagueDivisionStageOne 1 upward; the
            // last game has no stage here. A stage missing from the hierarchy is skipped.
            for(int i = 0;i < a_division_data._max_games-1;++i)
            {
                GameObject game_stage = Common.GetFindGameObj(tmp_common_base, "LeagueDivisionStageOne "+(i+1));
                if(game_stage == null)
                {
                    continue;
                }

                GameObject game_scale_obj = Common.GetFindGameObj(game_stage, "scales");
                GameObject game_result_obj = Common.GetFindGameObj(game_stage, "score");
                // A game counts as played when it has an entry in _result_shift_log; entries are
                // taken in order.
                if(i < a_division_data._result_shift_log.Count)
                {
                    monitor_total_point += int.Parse(a_division_data._result_shift_log[i]["point"].ToString());
                    // x comes from the width table by game index and y from the height table by
                    // running total. If the logged points are 3 then 1, game 0 gives (0.020 - 3.3,
                    // 0.39 - 1.086) = (-3.28, -0.696) and game 1 gives (0.886 - 3.3, 0.52 - 1.086)
                    // = (-2.414, -0.566). The width table has five entries and the height table
                    // sixteen, which bound the game index and the total.
                    _win_point_position_list.Add(new Vector3(GAME_POINT_GRAPH_WIDTH[i] - 3.3f, GAME_POINT_GRAPH_HEIGHT[monitor_total_point] - 1.086f, -1f));

                    game_scale_obj.SetActive(true);


                    //残りのゲーム分の目盛りを表示する(未プレイ分は表示しない)
                    for (int scale_idx = 0; scale_idx < ((a_division_data._max_games - 1) * a_division_data._point_win); ++scale_idx)
                    {
                        // Each played stage has (_max_games - 1) * _point_win marks, named
                        // one_scale_1 upward. A mark is lit when its 1-based number is at most the
                        // running total. With _max_games 5 and _point_win 3 there are 12 marks,
                        // and a total of 4 lights marks 1 to 4.
                        GameObject point_img = Common.GetFindGameObj(game_scale_obj, "one_scale_" + (scale_idx + 1));

                        //XXX PackageRenderer使用されているUIが存在しなかったり、あるいは外部からのLoadに失敗して存在しない場合があるため、コードで追加する。
                        SpriteManager.SetSortingLayer(point_img, "middle");
                        SpriteManager.SetSortingOrder(point_img, 11);

                        if (point_img != null)
                        {
                            // Marks are compared by their 1-based number, so a total of 0 lights
                            // none of them.
                            if ((scale_idx + 1) <= monitor_total_point)
                            {
                                point_img.SetActive(true);
                            }
                            else
                            {
                                point_img.SetActive(false);
                            }
                        }
                    }

                    GameObject game_result_win_lose_base = null;
                    int now_win_point = 0;
                    // The log stores the result as a boxed int, so it is unboxed to int before the
                    // cast to the result enum.
                    switch((StdLeagueResult.GAME_RESULT)(int)(a_division_data._result_shift_log[i]["result"]))
                    {
                        case StdLeagueResult.GAME_RESULT.WIN:
                            Common.GetFindGameObj(game_result_obj, "_case_draw").SetActive(false);
                            Common.GetFindGameObj(game_result_obj, "_case_lose").SetActive(false);
                            Common.GetFindGameObj(game_result_obj, "_case_not_play").SetActive(false);

                            game_result_win_lose_base = Common.GetFindGameObj(game_result_obj, "_case_win");
                            game_result_win_lose_base.SetActive(true);
                            
                            // A WIN result is labelled by its logged point value. Exactly
                            // _point_win shows text_win; exactly _point_draw shows text_draw
                            // inside the win frame; any other value shows neither label and leaves
                            // the gain at 0.
                            if((int)(a_division_data._result_shift_log[i]["point"]) == a_division_data._point_win)
                            {
                                Common.GetFindGameObj(game_result_win_lose_base, "text_win").SetActive(true);
                                Common.GetFindGameObj(game_result_win_lose_base, "text_draw").SetActive(false);

                                now_win_point = a_division_data._point_win;
                            }
                            else if((int)(a_division_data._result_shift_log[i]["point"]) == a_division_data._point_draw)
                            {
                                
                                Common.GetFindGameObj(game_result_win_lose_base, "text_win").SetActive(false);
                                Common.GetFindGameObj(game_result_win_lose_base, "text_draw").SetActive(true);

                                now_win_point = a_division_data._point_draw;
                            }
                            break;
                        case StdLeagueResult.GAME_RESULT.DRAW:
                            Common.GetFindGameObj(game_result_obj, "_case_win").SetActive(false);
                            Common.GetFindGameObj(game_result_obj, "_case_lose").SetActive(false);
                            Common.GetFindGameObj(game_result_obj, "_case_not_play").SetActive(false);

                            game_result_win_lose_base = Common.GetFindGameObj(game_result_obj, "_case_draw");
                            game_result_win_lose_base.SetActive(true);

                            now_win_point = a_division_data._point_draw;
                            break;
                        case StdLeagueResult.GAME_RESULT.LOSE:
                            Common.GetFindGameObj(game_result_obj, "_case_win").SetActive(false);
                            Common.GetFindGameObj(game_result_obj, "_case_draw").SetActive(false);
                            Common.GetFindGameObj(game_result_obj, "_case_not_play").SetActive(false);

                            game_result_win_lose_base = Common.GetFindGameObj(game_result_obj, "_case_lose");
                            game_result_win_lose_base.SetActive(true);

                            now_win_point = a_division_data._point_lose;
                            break;
                    }

                    // The gain shown is the division's point setting for the result. In the WIN
                    // case it is the setting that matched the logged point.
                    TextUnit win_point_text = Common.GetFindGameObj(game_result_win_lose_base, "_dytext_challenge1").GetComponent<TextUnit>();
                    win_point_text.SetText("+" + now_win_point);
                        
                }
                else
                {
                    // Only the first unplayed game adds a graph point, at the current total, so
                    // the line ends at the next game; later unplayed games add none. Continuing
                    // the example above, game 2 adds (1.749 - 3.3, -0.566) = (-1.551, -0.566).
                    if (i == a_division_data._result_shift_log.Count)
                    {
                        _win_point_position_list.Add(new Vector3(GAME_POINT_GRAPH_WIDTH[i] - 3.3f, GAME_POINT_GRAPH_HEIGHT[monitor_total_point] - 1.086f, -1f));
                    }
                    game_scale_obj.SetActive(false);

                    Common.GetFindGameObj(game_result_obj, "_case_win").SetActive(false);
                    Common.GetFindGameObj(game_result_obj, "_case_draw").SetActive(false);
                    Common.GetFindGameObj(game_result_obj, "_case_lose").SetActive(false);
                    GameObject game_result_not_play_case = Common.GetFindGameObj(game_result_obj, "_case_not_play");
                    game_result_not_play_case.SetActive(true);
                    // Unplayed stages show their 1-based game number instead of a result.
                    Common.SetFindTextVal(game_result_not_play_case, "_dytext_stageNum", (i + 1).ToString());
                }
            }
            // The positions are handed over as an array after the loop, so the line covers every
            // played game plus the next one.
            _win_point_line_obj.GetComponent<LeagueWinPointLine>().SetParam(a_division_data, _win_point_position_list.ToArray());
            GameObject reward_case = Common.GetFindGameObj(_normal_case_set, "reward");
            TextUnit reward_text = Common.GetFindGameObj(reward_case, "_dytext_title").GetComponent<TextUnit>();
            // A division that has been won at least once shows the first entry of
            // reward_championship_since; otherwise it shows the first entry of
            // reward_championship_first. Both keys must exist in _reward_list, because the indexer
            // is used directly. The text reads name × count.
            if (a_division_data._championship_num > 0)
            {
                if (a_division_data._reward_list["reward_championship_since"] != null)
                {
                    if (a_division_data._reward_list["reward_championship_since"].Count >= 1)
                    {
                        reward_text.SetText(a_division_data._reward_list["reward_championship_since"][0]._object_name + "×" + a_division_data._reward_list["reward_championship_since"][0]._num);
                    }
                }
                
            }
            else
            {
                
                if (a_division_data._reward_list["reward_championship_first"] != null)
                {
                    if (a_division_data._reward_list["reward_championship_first"].Count >= 1)
                    {
                        reward_text.SetText(a_division_data._reward_list["reward_championship_first"][0]._object_name + "×" + a_division_data._reward_list["reward_championship_first"][0]._num);
                    }
                }
            }
            
            return ret_flag;
        }

        /// <summary>
        /// 特殊ケースの表示を行う
        /// </summary>
        /// <param name="a_league_data"></param>
        /// <param name="a_division_data"></param>
        public bool ActiveCaseSpecial(LeagueData a_league_data, DivisionData a_division_data)
        {
            bool ret_flag = false;
            // Hides the NORMAL view and the button sets; SetButton turns the right ones back on
            // afterwards.
            InactiveAllCase();

            _special_case_set.SetActive(true);
            
            SpriteRenderer tmp_banner = Common.GetFindGameObj(_special_case_set, "banner_img").GetComponent<SpriteRenderer>();
            // Each load creates a new Sprite, so the one made by the previous onEndLoadImg is
            // destroyed here before a new banner is requested.
            if (tmp_banner.sprite != null)
            {
                GameObject.Destroy(tmp_banner.sprite);
            }

            string tmp_banner_path = string.Empty;

            if (a_division_data._now_games == 0)
            {
                if (a_league_data._event_flg == 1)
                {
                    // Event leagues use "ev" plus the league id modulo 1000, padded to three
                    // digits. League 12005, division 3 gives banner_first_game_ev005_3.png.
                    tmp_banner_path = "league/banner_first_game/banner_first_game_" + string.Format("ev{0:D3}", a_division_data._league_id % 1000) + "_" + a_division_data._division_id + ".png";
                }
                else
                {
                    tmp_banner_path = "league/banner_first_game/banner_first_game_" + a_division_data._league_id + "_" + a_division_data._division_id + ".png";
                }
            }
            else if (a_division_data._now_games == (a_division_data._max_games - 1))
            {
                //XXX 今は降格チェックのみ行っている。
                if (a_division_data._demote_flg && (a_division_data._now_point <= a_division_data._demote_point))
                {
                    tmp_banner_path = "league/banner_downgrade_game/banner_downgrade_game.png";
                }
                else
                {
                    if (a_league_data._event_flg == 1)
                    {
                        tmp_banner_path = "league/banner_upgrade_game/banner_upgrade_game_" + string.Format("ev{0:D3}", a_division_data._league_id % 1000) + "_" + a_division_data._division_id + ".png";
                    }
                    else
                    {
                        tmp_banner_path = "league/banner_upgrade_game/banner_upgrade_game_" + a_division_data._league_id + "_" + a_division_data._division_id + ".png";
                    }
                }
            }

            // The relative path becomes a data-server address. The empty param dictionary comes
            // back to onEndLoadImg as cbParam, which stores the texture in it.
            string img_uri = Common.GetDataServerURL(tmp_banner_path, "cmn/");
            Dictionary<string, object> param = new Dictionary<string, object>();
            
            // The load is asynchronous, so this method returns before the banner appears.
            Singleton<DataLoaderMgr>.GetInstance().requestLoad(1, img_uri, param, onEndLoadImg);

            return ret_flag;
        }


        /// <summary>
        /// Callback for the banner request. On success the texture is stored in cbParam under
        /// "img", read back as a Texture2D and wrapped in a sprite that covers the whole texture
        /// with a centred pivot. On failure nothing is set, so the banner gets no new sprite.
        /// </summary>
        void onEndLoadImg(bool isSuccess, int type, string url, object loadingData, object cbParam)
        {
            if (isSuccess)
            {
                IDictionary data = cbParam as IDictionary;
                Texture rewardImg = loadingData as Texture;
                data["img"] = rewardImg;

                // 画像 
                GameObject tmp_banner = Common.GetFindGameObj(_special_case_set, "banner_img");
                SpriteRenderer img = tmp_banner.GetComponent<SpriteRenderer> ();
                Texture2D rewardTex = (Texture2D)data ["img"];
                Sprite rewardSprite = Sprite.Create (rewardTex, new Rect (0, 0, rewardTex.width, rewardTex.height), new Vector2 (0.5f, 0.5f));
                img.sprite = rewardSprite;
            }
        }


        /// <summary>
        /// 各種ボタンの表示・機能設定を行う
        /// </summary>
        /// <param name="injury_num"></param>
        /// <param name="select_league_idx"></param>
        /// <param name="select_division_idx"></param>
        public void SetButton(int injury_num, int select_league_idx, int select_division_idx)
        {
            // Reads the division again from the indices without bounds checks, so callers must
            // pass indices that have already been checked, as SetDivisionData does.
            List<LeagueData> tmp_league_list = StdLeague.GetLeagueList();
            LeagueData tmp_select_league_data = tmp_league_list[select_league_idx];

            DivisionData division_data = tmp_select_league_data._division_list[select_division_idx];
            // Injuries take priority. Any injured member shows only the injury variant, and the
            // action-point check is skipped entirely.
            if (injury_num >= 1)
            {
                // ケガ人がいるのでケガ人回復画面を設定
                _team_condition_injury_set.SetActive(true);
                
                TextUnit injury_num_text = Common.GetFindGameObj(_team_condition_injury_set, "_dytext_injury_count").GetComponent<TextUnit>();
                injury_num_text.SetText(injury_num.ToString());

                _game_start_case_injury_set.SetActive(true);
                ButtonAction tmp_recover_injury_button = Common.GetFindGameObj(_game_start_case_injury_set, "btn_game_start").GetComponent<ButtonAction>();

                tmp_recover_injury_button.SetActionFunction(() => {
                                                                        Common.Log("recover_injury_button touch !!!!!!!");
                                                                        // The mask is shown before the fade so that further
                                                                        // taps are blocked while the treatment scene loads.
                                                                        _button_front_mask.SetActive(true);
                                                                        SingletonMonoBehaviour2<FadeManager>.Instance.LoadLevel("treatment", 0.2f, -0.2f);
                                                                     });
            }
            else
            {
                // ケガ人がいない場合の設定
                _team_condition_injury_set.SetActive(false);
                _game_start_case_injury_set.SetActive(false);

                // Set when the division's cost is more than the current action points, except in
                // the final game, which the can-play text treats as costing nothing. With _use_act
                // 10, a current amount of 5 and _now_games 2 of 6, the short variant is shown.
                bool injury_flg = false;
                Dictionary<string, int> motivation = UserData.GetMotivation(false, false);
                int need_act_point = division_data._use_act;

                if (need_act_point > motivation["now"])
                {
                    if (division_data._now_games != (division_data._max_games - 1))
                    {
                        injury_flg = true;
                    }
                }

                // Both non-injury variants are hidden first, so exactly one of them is turned on
                // below.
                _game_start_case_short_act_set.SetActive(false);
                _game_start_case_can_play_set.SetActive(false);

                if (injury_flg)
                {
                    _game_start_case_short_act_set.SetActive(true);

                    TextUnit require_act_text = Common.GetFindGameObj(_game_start_case_short_act_set, "_dytext_need_actionP").GetComponent<TextUnit>();
                    // The cost is shown negated: a cost of 10 reads -10.
                    int re_need_act_point = -1 * need_act_point;
                    require_act_text.SetText(re_need_act_point.ToString());
                    ButtonAction tmp_recover_act_button_button = Common.GetFindGameObj(_game_start_case_short_act_set, "btn_game_start").GetComponent<ButtonAction>();

                    // The button opens the motivation confirm from the league manager's motivation
                    // button instead of starting a game.
                    tmp_recover_act_button_button.SetActionFunction(() => {
                                                                                 Common.Log("recover_act_button touch !!!!!!!");
                                                                                 ((LeagueManager)CommonManager.Instance).GetMotivationButton().GetComponent<MotivationManager>().OpenConfirm();
                                                                              }
                                                                    );

                }
                else
                {
                    _game_start_case_can_play_set.SetActive(true);

                    TextUnit require_act_text = Common.GetFindGameObj(_game_start_case_can_play_set, "_dytext_need_actionP").GetComponent<TextUnit>();
                    string need_act_text = "行動力";
                    // In the final game (for example _now_games 5 of 6) なし is appended instead of
                    // the cost. Otherwise the cost follows after a space, as 行動力 10.
                    if (division_data._now_games == division_data._max_games - 1)
                    {
                        need_act_text += "なし";
                    }
                    else
                    {
                        need_act_text += " " + need_act_point;
                    }

                    require_act_text.SetText(need_act_text);
                    ButtonAction tmp_game_confirm_button = Common.GetFindGameObj(_game_start_case_can_play_set, "btn_game_start").GetComponent<ButtonAction>();

                    tmp_game_confirm_button.SetActionFunction(() => {
                                                                            Common.Log("game_confirm_button touch !!!!!!!");
                                                                            // Only when the scene has a tutorial is the
                                                                            // go-button click tracked as an analytics event.
                                                                            bool TutorialFlg = Singleton<SceneTutorialManager>.GetInstance().IsSceneHaveTutorial;
                                                                            if (TutorialFlg == true)
                                                                            {
                                                                                AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_VEV, "minor_league_game_go_btn_click", 1);
                                                                            }
                                                                            // The mask blocks input and the tutorial is stopped
                                                                            // before the scene state moves to rental selection.
                                                                            _button_front_mask.SetActive(true);
                                                                            Debug.Log("league チュートリアル停止");
                                                                            Singleton<SceneTutorialManager>.GetInstance().IsTutorialStop = true;

                                                                            StdLeague.SetLeagueSceneState(StdLeague.SCENE_STATE.RENTAL_SELECT);
                                                                            StdLeague.SetLeagueSceneState2(StdLeague.SCENE_STATE2.NONE);
                                                                        });
                }
            }


            // Skipping is allowed by default. It is refused only in the final game, when promotion
            // is possible and the current points already meet the threshold. With _promote_point 9
            // and _now_point 9 the cannot-skip object shows and no skip action is set.
            bool game_skip_flg = true;
            _obj_case_can_skip.SetActive(true);
            _obj_case_cannot_skip.SetActive(false);

            if (division_data._now_games == (division_data._max_games - 1))
            {
                if (division_data._promote_flg == true && division_data._now_point >= division_data._promote_point)
                    {
                        game_skip_flg = false;
                        _obj_case_can_skip.SetActive(false);
                        _obj_case_cannot_skip.SetActive(true);
                    }
            }

            if (game_skip_flg) //スキップ可能ならボタンの機能を追加
            {
                ButtonAction tmp_gameskip_button = Common.GetFindGameObj(_obj_case_can_skip, "btn_gameskip").GetComponent<ButtonAction>();
                // The confirm dialog is filled with this division's data before it is shown, so it
                // always reflects the division the buttons were set up for.
                tmp_gameskip_button.SetActionFunction(() =>
                                                      {
                                                         //スキップ確認画面テキスト設定
                                                         _game_skip_confirm.SetGameSkipConfirmData(division_data);
                                                         _game_skip_confirm_base.On();
                                                      }
                                                     );
                
            }
            
        }

        /// <summary>
        /// すべてのケース表示を非表示にする
        /// </summary>
        public void InactiveAllCase()
        {
            // _reward_list and _team_condition_set are left as they are; SetRewardViewList
            // controls _reward_list itself.
            _normal_case_set.SetActive(false);
            _special_case_set.SetActive(false);
            _team_condition_injury_set.SetActive(false);
            _game_start_case_can_play_set.SetActive(false);
            _game_start_case_short_act_set.SetActive(false);
            _game_start_case_injury_set.SetActive(false);
            _game_skip_confirm_base.gameObject.SetActive(false);
            _reward_detail_window.SetActive(false);
        }

        /// <summary>
        /// 報酬表示リスト(試合開始画面)
        /// </summary>
        /// <param name="a_division_data"></param>
        void SetRewardViewList(LeagueData a_league_data, DivisionData a_division_data)
        {
            // The list stays hidden until the coroutine has filled every slot. Both dictionaries
            // are replaced so that slots from a previously shown division are not kept.
            _reward_list.SetActive(false);
            _need_reward_data = new Dictionary<int, GameLib.ObjectData2>();
            _need_reward_sub_data = new Dictionary<int, Dictionary<string, string>>();

            // Keys are read with the indexer, so this list must hold the championship key that
            // applies, plus reward_win, reward_join and reward_manual.
            Dictionary<string, List<GameLib.ObjectData2>> tmp_reward_list = a_division_data._reward_list;
            Debug.Log("tmp_reward_list:" + tmp_reward_list.Count);

            ///////////////////優勝報酬
            if (0 < a_division_data._championship_num)
            {
                if (tmp_reward_list["reward_championship_since"] != null)
                {


                    // At most one championship reward is taken, into slot 0; the "since" list is
                    // used once the division has been won.
                    for (int i = 0; i < tmp_reward_list["reward_championship_since"].Count && i < 1; ++i)
                    {
                        GameLib.ObjectData2 tmp_data = tmp_reward_list["reward_championship_since"][i];
                        Debug.Log("2 tmp_data:id:" + tmp_data._id + ",type:" + tmp_data._type + ",num:" + tmp_data._num);
                        _need_reward_data.Add((int)(REWARD_TYPE_INFO[0]["start_index"]) + i, tmp_data);
                        Dictionary<string, string> tmp_data_sub = new Dictionary<string, string>();
                        tmp_data_sub["reward_type"] = ((int)REWARD_TYPE.CHAMPIONSHIP).ToString();
                        _need_reward_sub_data.Add((int)(REWARD_TYPE_INFO[0]["start_index"]) + i, tmp_data_sub);
                    }
                }
            }
            else
            {
                if (tmp_reward_list["reward_championship_first"] != null)
                {

                    for (int i = 0; i < tmp_reward_list["reward_championship_first"].Count && i < 1; ++i)
                    {
                        GameLib.ObjectData2 tmp_data = tmp_reward_list["reward_championship_first"][i];
                        Debug.Log("1 tmp_data:id:" + tmp_data._id + ",type:" + tmp_data._type + ",num:" + tmp_data._num);
                        _need_reward_data.Add((int)(REWARD_TYPE_INFO[0]["start_index"]) + i, tmp_data);
                        Dictionary<string, string> tmp_data_sub = new Dictionary<string, string>();
                        tmp_data_sub["reward_type"] = ((int)REWARD_TYPE.CHAMPIONSHIP).ToString();
                        _need_reward_sub_data.Add((int)(REWARD_TYPE_INFO[0]["start_index"]) + i, tmp_data_sub);
                    }
                }
            }

            /////////////////勝利報酬
            if (tmp_reward_list["reward_win"] != null)
            {
                // Up to two win rewards go into slots 1 and 2; entries beyond the second are
                // ignored.
                for (int i = 0; i < tmp_reward_list["reward_win"].Count && i < 2; ++i)
                {
                    GameLib.ObjectData2 tmp_data = tmp_reward_list["reward_win"][i];
                    Debug.Log("win tmp_data:id:" + tmp_data._id + ",type:" + tmp_data._type + ",num:" + tmp_data._num);
                    _need_reward_data.Add((int)(REWARD_TYPE_INFO[1]["start_index"]) + i, tmp_data);
                    Dictionary<string, string> tmp_data_sub = new Dictionary<string, string>();
                    tmp_data_sub["reward_type"] = ((int)REWARD_TYPE.WIN).ToString();
                    _need_reward_sub_data.Add((int)(REWARD_TYPE_INFO[1]["start_index"]) + i, tmp_data_sub);
                }
            }

            /////////////////参加報酬
            if (tmp_reward_list["reward_join"] != null)
            {
                // Up to two join rewards go into slots 3 and 4.
                for (int i = 0; i < tmp_reward_list["reward_join"].Count && i < 2; ++i)
                {
                    GameLib.ObjectData2 tmp_data = tmp_reward_list["reward_join"][i];
                    Debug.Log("join tmp_data:id:" + tmp_data._id + ",type:" + tmp_data._type + ",num:" + tmp_data._num);
                    _need_reward_data.Add((int)(REWARD_TYPE_INFO[2]["start_index"]) + i, tmp_data);
                    Dictionary<string, string> tmp_data_sub = new Dictionary<string, string>();
                    tmp_data_sub["reward_type"] = ((int)REWARD_TYPE.JOIN).ToString();
                    _need_reward_sub_data.Add((int)(REWARD_TYPE_INFO[2]["start_index"]) + i, tmp_data_sub);
                }
            }
            /////////////////マニュアル報酬
            if (tmp_reward_list["reward_manual"] != null)
            {
                // One manual reward goes into slot 5. This method fills only slots 0 to 5, so
                // slots 6 and 7 stay empty.
                for (int i = 0; i < tmp_reward_list["reward_manual"].Count && i < 1; ++i)
                {
                    GameLib.ObjectData2 tmp_data = tmp_reward_list["reward_manual"][i];
                    Debug.Log("manual tmp_data:id:" + tmp_data._id + ",type:" + tmp_data._type + ",num:" + tmp_data._num);
                    _need_reward_data.Add((int)(REWARD_TYPE_INFO[3]["start_index"]) + i, tmp_data);
                    Dictionary<string, string> tmp_data_sub = new Dictionary<string, string>();
                    tmp_data_sub["reward_type"] = ((int)REWARD_TYPE.MANUAL).ToString();
                    _need_reward_sub_data.Add((int)(REWARD_TYPE_INFO[3]["start_index"]) + i, tmp_data_sub);
                }
            }

            Debug.Log("_need_reward_data count:" + _need_reward_data.Count);


            // Started by name; the coroutine reads the two dictionaries built above.
            StartCoroutine("GetLeagueRewardImgData");
        }


        /// <summary>
        /// Turns a reward into icon parameters. reward_type and icon_id come from the data; pose
        /// and costume become icon_param_1 and icon_param_2 for characters only, and are 0
        /// otherwise.
        /// </summary>
        private Dictionary<string, int> SetRewardDataParam(GameLib.ObjectData2 a_reward_data)
        {
            Dictionary<string, int> tmp_ret_data = new Dictionary<string,int>();

            int tmp_reward_type = a_reward_data._type;
            int tmp_reward_id = a_reward_data._id;

            tmp_ret_data["reward_type"] = tmp_reward_type;
            tmp_ret_data["icon_id"] = tmp_reward_id;
            tmp_ret_data["icon_param_1"] = 0;
            tmp_ret_data["icon_param_2"] = 0;

            if (tmp_ret_data["reward_type"] == (int)(ObjectIcon.TYPE.CHARA))
            { 
                tmp_ret_data["icon_param_1"] = a_reward_data._chara_pose;
                tmp_ret_data["icon_param_2"] = a_reward_data._chara_costume;
            }

            return tmp_ret_data;
        }

        //ObjectIconを生成した後に呼び出す
        public void SetRewardRarity(StdChara.CharaDataEx a_chara_data)
        {
            SetRewardRarity(a_chara_data._rarity, a_chara_data._rank);
        }
        /// <summary>
        /// A rarity of -1 hides the badge. Any other value is cast to the rarity enum and its
        /// sprite is looked up with the rank, which defaults to 1. A null badge makes the call do
        /// nothing.
        /// </summary>
        public void SetRewardRarity(int a_rarity,int a_rank = 1)
        {
            if (_reward_rarity != null)
            {
                if (a_rarity != -1)
                {
                    _reward_rarity.SetActive(true);
                    (_reward_rarity.GetComponent<Renderer>() as SpriteRenderer).sprite = SpriteManager.SetSprite(Resource.GetRarity((StdChara.RARITY)a_rarity, a_rank, "icondata"));
                }
                else
                {
                    _reward_rarity.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Only x changes; y and z keep their current local values.
        /// </summary>
        public void SetRewardRarityPosition(float a_pos_x)
        {
            Vector3 tmp_pos = _reward_rarity.transform.localPosition;
            _reward_rarity.transform.localPosition = new Vector3(a_pos_x,tmp_pos.y,tmp_pos.z);
        }

        /// <summary>
        /// Called before each text or popup fill, so the badge shows only when a character reward
        /// sets it again.
        /// </summary>
        public void HideRewardRarity()
        {
            _reward_rarity.SetActive(false);
        }

        /// <summary>
        /// Writes the category label, name and explanation of one slot into the _reward_list texts.
        /// A slot missing from either dictionary leaves the texts unchanged.
        /// </summary>
        private void SetRewardText(int a_reward_idx)
        {
            if (_need_reward_data.ContainsKey(a_reward_idx) && _need_reward_sub_data.ContainsKey(a_reward_idx))
            {
                switch (int.Parse(_need_reward_sub_data[a_reward_idx]["reward_type"]))
                {
                    case (int)REWARD_TYPE.CHAMPIONSHIP:
                        Common.SetFindTextVal(_reward_list, "_dytext_reward_type", (string)REWARD_TYPE_INFO[(int)REWARD_TYPE.CHAMPIONSHIP]["type_text"]);
                        break;
                    case (int)REWARD_TYPE.WIN:
                        Common.SetFindTextVal(_reward_list, "_dytext_reward_type", (string)REWARD_TYPE_INFO[(int)REWARD_TYPE.WIN]["type_text"]);
                        break;
                    case (int)REWARD_TYPE.JOIN:
                        Common.SetFindTextVal(_reward_list, "_dytext_reward_type", (string)REWARD_TYPE_INFO[(int)REWARD_TYPE.JOIN]["type_text"]);
                        break;
                    case (int)REWARD_TYPE.MANUAL:
                        Common.SetFindTextVal(_reward_list, "_dytext_reward_type", (string)REWARD_TYPE_INFO[(int)REWARD_TYPE.MANUAL]["type_text"]);
                        break;
                    case (int)REWARD_TYPE.SEMI_AUTO:
                        Common.SetFindTextVal(_reward_list, "_dytext_reward_type", (string)REWARD_TYPE_INFO[(int)REWARD_TYPE.SEMI_AUTO]["type_text"]);
                        break;
                    case (int)REWARD_TYPE.VIP:
                        Common.SetFindTextVal(_reward_list, "_dytext_reward_type", (string)REWARD_TYPE_INFO[(int)REWARD_TYPE.VIP]["type_text"]);
                        break;
                }

                Common.SetFindTextVal(_reward_list, "_dytext_reward_name", _need_reward_data[a_reward_idx]._object_name);

                TextUnit tmp_text_unit = Common.GetFindGameObj(_reward_list, "_dytext_reward_explain").GetComponent<TextUnit>();
                // The badge is hidden first so that it shows again only for a character with a
                // rarity.
                HideRewardRarity();

                switch (_need_reward_data[a_reward_idx]._type)
                {
                    case (int)(ObjectIcon.TYPE.CHARA):
                        StdChara.AppearanceData normal_chara_data = GameLib.GameMgr.GetInstance().GetAppearanceData(_need_reward_data[a_reward_idx]._id, _need_reward_data[a_reward_idx]._chara_pose, _need_reward_data[a_reward_idx]._chara_costume);

                        // The character explanation stays hidden unless appearance data is found;
                        // then it shows the character name in brackets.
                        Common.GetFindGameObj(_reward_list, "_dytext_reward_explain").SetActive(false);
                        if (normal_chara_data != null)
                        {
                            tmp_text_unit.SetText("【" + normal_chara_data._name + "】");
                            Common.GetFindGameObj(_reward_list, "_dytext_reward_explain").SetActive(true);
                        }
                        if (_need_reward_data[a_reward_idx]._extra != -1)
                        {
                            SetRewardRarity(_need_reward_data[a_reward_idx]._extra);
                            // The badge sits after the name at x = -1.5 + 0.23 per character, so a
                            // five-character name places it at -0.35.
                            SetRewardRarityPosition(-1.5f + _need_reward_data[a_reward_idx]._object_name.Length * 0.23f);
                        }
                        break;

                    case (int)(ObjectIcon.TYPE.ITEM):
                    case (int)(ObjectIcon.TYPE.G):
                        // Item and G rewards both show the item text, with 17 passed as the second
                        // SetText argument.
                        tmp_text_unit.SetText(_need_reward_data[a_reward_idx]._item_data._item_text, 17);
                        Common.GetFindGameObj(_reward_list, "_dytext_reward_explain").SetActive(true);
                        break;
                }
            }
        }

        /// <summary>
        /// Fills and opens the detail popup for one slot. The slot must exist in both dictionaries,
        /// because they are read without checks.
        /// </summary>
        private void SetRewardWindow(int a_reward_idx)
        {
            GameObject tmp_icon_obj = null;
            ObjectIcon tmp_icon_cls = null;
            GameObject tmp_close_button_obj = null;
            ButtonAction tmp_close_button_cls = null;

            // large_icon and NaviChara both start hidden, and only the one that matches the reward
            // kind is turned on.
            Common.GetFindGameObj(_reward_detail_window, "large_icon").SetActive(false);
            Common.GetFindGameObj(_reward_detail_window, "NaviChara").SetActive(false);
            HideRewardRarity();

            switch (int.Parse(_need_reward_sub_data[a_reward_idx]["reward_type"]))
            {
                case (int)REWARD_TYPE.CHAMPIONSHIP:
                    Common.SetFindTextVal(_reward_detail_window, "_dytext_type", (string)REWARD_TYPE_INFO[(int)REWARD_TYPE.CHAMPIONSHIP]["type_text"]);
                    break;
                case (int)REWARD_TYPE.WIN:
                    Common.SetFindTextVal(_reward_detail_window, "_dytext_type", (string)REWARD_TYPE_INFO[(int)REWARD_TYPE.WIN]["type_text"]);
                    break;
                case (int)REWARD_TYPE.JOIN:
                    Common.SetFindTextVal(_reward_detail_window, "_dytext_type", (string)REWARD_TYPE_INFO[(int)REWARD_TYPE.JOIN]["type_text"]);
                    break;
                case (int)REWARD_TYPE.MANUAL:
                    Common.SetFindTextVal(_reward_detail_window, "_dytext_type", (string)REWARD_TYPE_INFO[(int)REWARD_TYPE.MANUAL]["type_text"]);
                    break;
                case (int)REWARD_TYPE.SEMI_AUTO:
                    Common.SetFindTextVal(_reward_detail_window, "_dytext_type", (string)REWARD_TYPE_INFO[(int)REWARD_TYPE.SEMI_AUTO]["type_text"]);
                    break;
                case (int)REWARD_TYPE.VIP:
                    Common.SetFindTextVal(_reward_detail_window, "_dytext_type", (string)REWARD_TYPE_INFO[(int)REWARD_TYPE.VIP]["type_text"]);
                    break;
            }

            switch (_need_reward_data[a_reward_idx]._type)
            {
                case (int)(ObjectIcon.TYPE.CHARA):
                    
                    ////////////////////
                    //キャラクターの場合

                    NaviChara tmp_navi_obj_cls = Common.GetFindGameObj(_reward_detail_window, "NaviChara").GetComponent<NaviChara>();
                    // Characters are shown with their pose and costume in the NaviChara object
                    // instead of as an icon.
                    tmp_navi_obj_cls.SetChara(_need_reward_data[a_reward_idx]._id, _need_reward_data[a_reward_idx]._chara_pose, _need_reward_data[a_reward_idx]._chara_costume);
                    tmp_navi_obj_cls.gameObject.SetActive(true);

                    Common.SetFindTextVal(_reward_detail_window, "_dytext_name", _need_reward_data[a_reward_idx]._object_name);

                    StdChara.AppearanceData tmp_detail_data = GameLib.GameMgr.GetInstance().GetAppearanceData(_need_reward_data[a_reward_idx]._id, _need_reward_data[a_reward_idx]._chara_pose, _need_reward_data[a_reward_idx]._chara_costume);

                    if (tmp_detail_data != null)
                    {
                        Common.SetFindTextVal(_reward_detail_window, "_dytext_explain", "【" + tmp_detail_data._name + "】");
                    }

                    //レアリティの設定
                    if (_need_reward_data[a_reward_idx]._extra != -1)
                    {
                        SetRewardRarity(_need_reward_data[a_reward_idx]._extra);
                        // The badge sits at x = -2.11 + 0.493 per character, so a four-character
                        // name gives -0.138.
                        SetRewardRarityPosition(-2.11f + _need_reward_data[a_reward_idx]._object_name.Length * 0.493f);
                    }

                    tmp_close_button_obj = Common.GetFindGameObj(_reward_detail_window, "Close");
                    tmp_close_button_cls = tmp_close_button_obj.GetComponent<ButtonAction>();
                    // Closing hides the popup and resets both indices to -1, so tapping the same
                    // slot again reopens it. ChangeRewardDetail(-1) opens nothing, because no slot
                    // has the key -1.
                    tmp_close_button_cls.SetActionFunction(() => { _reward_detail_window.SetActive(false);ChangeRewardDetail(-1); _before_reward_idx = -1; tmp_close_button_cls.OnMouseExit();});

                    _reward_detail_window.SetActive(true);
                    break;

                case (int)(ObjectIcon.TYPE.ITEM):

                    ////////////////////
                    //アイテムの場合

                    Common.GetFindGameObj(_reward_detail_window, "large_icon").SetActive(true);

                    tmp_icon_obj = Common.GetFindGameObj(_reward_detail_window,"Icon");
                    tmp_icon_cls = tmp_icon_obj.GetComponent<ObjectIcon>();

                    // Item rewards show a large non-touch icon with the reward's own id.
                    tmp_icon_cls.SetIcon(ObjectIcon.TYPE.ITEM, ObjectIcon.SIZE.SIZE_120, _need_reward_data[a_reward_idx]._id, 0, 0, ObjectIcon.FRAME.NOT_TOUCH);
                    Common.SetFindTextVal(_reward_detail_window, "_dytext_name", _need_reward_data[a_reward_idx]._object_name);
                    Common.SetFindTextVal(_reward_detail_window, "_dytext_explain", _need_reward_data[a_reward_idx]._item_data._item_text);

                    tmp_close_button_obj = Common.GetFindGameObj(_reward_detail_window, "Close");
                    tmp_close_button_cls = tmp_close_button_obj.GetComponent<ButtonAction>();
                    tmp_close_button_cls.SetActionFunction(() => { _reward_detail_window.SetActive(false); ChangeRewardDetail(-1); _before_reward_idx = -1; tmp_close_button_cls.OnMouseExit(); });

                    _reward_detail_window.SetActive(true);
                    break;

                case (int)(ObjectIcon.TYPE.G):

                    ////////////////////
                    //スルメの場合

                    Common.GetFindGameObj(_reward_detail_window, "large_icon").SetActive(true);

                    tmp_icon_obj = Common.GetFindGameObj(_reward_detail_window,"Icon");
                    tmp_icon_cls = tmp_icon_obj.GetComponent<ObjectIcon>();

                    // G rewards are drawn with the G icon type at the same size, using the
                    // reward's id.
                    tmp_icon_cls.SetIcon(ObjectIcon.TYPE.G, ObjectIcon.SIZE.SIZE_120, _need_reward_data[a_reward_idx]._id, 0, 0, ObjectIcon.FRAME.NOT_TOUCH);
                    Common.SetFindTextVal(_reward_detail_window, "_dytext_name", _need_reward_data[a_reward_idx]._object_name);
                    Common.SetFindTextVal(_reward_detail_window, "_dytext_explain", _need_reward_data[a_reward_idx]._item_data._item_text);

                    tmp_close_button_obj = Common.GetFindGameObj(_reward_detail_window, "Close");
                    tmp_close_button_cls = tmp_close_button_obj.GetComponent<ButtonAction>();
                    tmp_close_button_cls.SetActionFunction(() => { _reward_detail_window.SetActive(false); ChangeRewardDetail(-1); _before_reward_idx = -1; tmp_close_button_cls.OnMouseExit();});

                    _reward_detail_window.SetActive(true);
                    break;
            }
        }
        /// <summary>
        /// Maps a slot index to the category whose inclusive start_index to end_index range
        /// contains it. Slot 4 gives JOIN (3 to 4); an index beyond every range gives NONE.
        /// </summary>
        private REWARD_TYPE GetLeagueRewardType(int a_idx)
        {
            REWARD_TYPE ret_enum = REWARD_TYPE.NONE;
            foreach (int i in REWARD_TYPE_INFO.Keys)
            {
                if((int)(REWARD_TYPE_INFO[i]["start_index"]) <= a_idx && (int)(REWARD_TYPE_INFO[i]["end_index"]) >= a_idx)
                {
                    ret_enum = (REWARD_TYPE)i;
                    break;
                }
            }

            return ret_enum;
        }
        /// <summary>
        /// Runs after SetRewardViewList. It requests assets for every filled slot under
        /// ASSET_CTRL_KEY and waits one frame at a time until that group has loaded. It then fills
        /// every slot object and finally shows the list.
        /// </summary>
        private IEnumerator GetLeagueRewardImgData()
        {
            //ロード要求
            foreach(int data_idx in _need_reward_data.Keys)
            {
                if (!_need_reward_data.ContainsKey(data_idx))
                {
                    continue;
                }

                switch (_need_reward_data[data_idx]._type)
                {
                    case (int)(ObjectIcon.TYPE.CHARA):
                        // Character rewards load both the icon and the full character asset, with
                        // pose and costume, because the popup's NaviChara also draws the
                        // character.
                        Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon(this, _need_reward_data[data_idx]._id, _need_reward_data[data_idx]._chara_pose, _need_reward_data[data_idx]._chara_costume, ASSET_CTRL_KEY);
                        Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Chara(this, _need_reward_data[data_idx]._id, _need_reward_data[data_idx]._chara_pose, _need_reward_data[data_idx]._chara_costume, ASSET_CTRL_KEY);

                        break;

                    case (int)(ObjectIcon.TYPE.ITEM):
                        Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Item(this, _need_reward_data[data_idx]._id, ASSET_CTRL_KEY);
                        break;

                    case (int)(ObjectIcon.TYPE.G):
                        // G rewards load a fixed item id instead of the reward's own id.
                        Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Item(this, 4, ASSET_CTRL_KEY);
                        break;
                }
            }

            //ロード完了待ち
            while(!Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY))
            {
                // Yields one frame per check, so the screen keeps running while the loads finish.
                yield return 0;
            }
            
            Debug.Log("_reward_list size:"+_reward_list_detail.Length);

            // Walks every slot object, not just the filled ones, so empty slots are reset too.
            for (int i = 0; i < _reward_list_detail.Length; ++i)
            {
                GameObject tmp_element = _reward_list_detail[i];

                GameObject tmp_icon_obj = Common.GetFindGameObj(tmp_element, "Icon");

                //タイプ表示はすべてオフ
                GameObject tmp_empty_obj = Common.GetFindGameObj(tmp_element, "item_empty");
                // Type markers are turned off before the one for this slot is turned on.
                Common.GetFindGameObj(tmp_element, (string)(REWARD_TYPE_INFO[(int)REWARD_TYPE.CHAMPIONSHIP]["type_obj"])).SetActive(false);
                Common.GetFindGameObj(tmp_element, (string)(REWARD_TYPE_INFO[(int)REWARD_TYPE.WIN]["type_obj"])).SetActive(false);
                Common.GetFindGameObj(tmp_element, (string)(REWARD_TYPE_INFO[(int)REWARD_TYPE.JOIN]["type_obj"])).SetActive(false);
                Common.GetFindGameObj(tmp_element, (string)(REWARD_TYPE_INFO[(int)REWARD_TYPE.MANUAL]["type_obj"])).SetActive(false);
                Common.GetFindGameObj(tmp_element, (string)(REWARD_TYPE_INFO[(int)REWARD_TYPE.VIP]["type_obj"])).SetActive(false);

                if (_need_reward_data.ContainsKey(i))
                {
                    tmp_empty_obj.SetActive(false);
                    tmp_icon_obj.SetActive(true);

                    tmp_icon_obj = Common.GetFindGameObj(tmp_element, "Icon");
                    ObjectIcon tmp_icon_cls = tmp_icon_obj.GetComponent<ObjectIcon>();
                    
                    GameLib.ObjectData2 tmp_set_icon_data = new GameLib.ObjectData2();
                    tmp_set_icon_data = _need_reward_data[i];

                    Dictionary<string, int> icon_set_data = SetRewardDataParam(tmp_set_icon_data);

                    switch (icon_set_data["reward_type"])
                    {
                        case (int)(ObjectIcon.TYPE.CHARA):
                            // Character icons use size 96 with pose and costume. The rarity is set
                            // on the icon only when _extra is not -1.
                            tmp_icon_cls.SetIcon(ObjectIcon.TYPE.CHARA, ObjectIcon.SIZE.SIZE_96, icon_set_data["icon_id"], icon_set_data["icon_param_1"], icon_set_data["icon_param_2"],ObjectIcon.FRAME.TOUCH);

                            int reward_chara_rarity = -1;
                            if (_need_reward_data[i]._extra != -1)
                            {
                                reward_chara_rarity = _need_reward_data[i]._extra;
                            }
                            
                            if (reward_chara_rarity != -1)
                            {
                                tmp_icon_cls.SetRarity(reward_chara_rarity);
                            }
                            break;
                        case (int)(ObjectIcon.TYPE.ITEM):
                            tmp_icon_cls.SetIcon(ObjectIcon.TYPE.ITEM, ObjectIcon.SIZE.SIZE_76, icon_set_data["icon_id"], 0, 0, ObjectIcon.FRAME.TOUCH);
                            break;
                        case (int)(ObjectIcon.TYPE.G):
                            // The G icon is set with id -1, not the reward's id.
                            tmp_icon_cls.SetIcon(ObjectIcon.TYPE.G, ObjectIcon.SIZE.SIZE_76, -1, 0, 0, ObjectIcon.FRAME.TOUCH);
                            break;
                    }

                    // The category comes from the stored string, not from the slot range, for
                    // filled slots.
                    int chk_reward_type = int.Parse(_need_reward_sub_data[i]["reward_type"]);
                    switch(chk_reward_type)
                    {
                        case (int)(REWARD_TYPE.CHAMPIONSHIP):
                            Common.GetFindGameObj(tmp_element, (string)(REWARD_TYPE_INFO[(int)REWARD_TYPE.CHAMPIONSHIP]["type_obj"])).SetActive(true);
                            break;
                        case (int)(REWARD_TYPE.WIN):
                            Common.GetFindGameObj(tmp_element, (string)(REWARD_TYPE_INFO[(int)REWARD_TYPE.WIN]["type_obj"])).SetActive(true);
                            break;
                        case (int)(REWARD_TYPE.JOIN):
                            Common.GetFindGameObj(tmp_element, (string)(REWARD_TYPE_INFO[(int)REWARD_TYPE.JOIN]["type_obj"])).SetActive(true);
                            break;
                        case (int)(REWARD_TYPE.MANUAL):
                            Common.GetFindGameObj(tmp_element, (string)(REWARD_TYPE_INFO[(int)REWARD_TYPE.MANUAL]["type_obj"])).SetActive(true);
                            break;
                    }

                    Common.GetFindGameObj(tmp_element, "reward_ratio").SetActive(true);
                    string reward_ratio_text = string.Empty;
                    // Probability maps to a label by range: 10000 or more is 確定, 7100 to 9999 高確率,
                    // 2600 to 7099 中確率, 1100 to 2599 低確率, 600 to 1099 稀, and under 600 極稀. For
                    // example, 7100 gives 高確率 and 7099 gives 中確率.
                    if (tmp_set_icon_data._probability >= 10000)
                    {
                        reward_ratio_text = "[確定]";
                    }
                    else if (tmp_set_icon_data._probability >= 7100 && tmp_set_icon_data._probability < 10000)
                    {
                        reward_ratio_text = "[高確率]";
                    }
                    else if (tmp_set_icon_data._probability >= 2600 && tmp_set_icon_data._probability < 7100)
                    {
                        reward_ratio_text = "[中確率]";
                    }
                    else if (tmp_set_icon_data._probability >= 1100 && tmp_set_icon_data._probability < 2600)
                    {
                        reward_ratio_text = "[低確率]";
                    }
                    else if (tmp_set_icon_data._probability >= 600 && tmp_set_icon_data._probability < 1100)
                    {
                        reward_ratio_text = "[稀]";
                    }
                    else if (tmp_set_icon_data._probability < 600)
                    {
                        reward_ratio_text = "[極稀]";
                    }
                    Common.SetFindTextVal(tmp_element, "_dytext_ratio", reward_ratio_text);

                    // A ButtonAction is added when the slot has none and is re-enabled. The slot
                    // index is stored as its user parameter so that the shared handler knows which
                    // slot was tapped.
                    if (_reward_list_detail[i].GetComponent<ButtonAction>() == null)
                    {
                        _reward_list_detail[i].AddComponent<ButtonAction>();
                    }
                    _reward_list_detail[i].GetComponent<ButtonAction>()._invalid_flg = false;
                    _reward_list_detail[i].GetComponent<ButtonAction>().SetUserParamObj(i);
                    _reward_list_detail[i].GetComponent<ButtonAction>().SetActionFunction2
                    (
                        (ButtonAction btn) =>
                        {
                            Common.Log("touch reward_list_detail : " + ((int)(btn.GetUserParamObj())));
                            // Taps go through ChangeRewardDetail, which ignores a repeat tap on
                            // the slot that is already open.
                            ChangeRewardDetail((int)btn.GetUserParamObj());
                        }
                    );
                }
                else
                {
                    tmp_empty_obj.SetActive(true);
                    tmp_icon_obj.SetActive(false);

                    // Empty slots still show the category marker of their range, found through
                    // GetLeagueRewardType.
                    int chk_reward_type = (int)(GetLeagueRewardType(i));
                    switch (chk_reward_type)
                    {
                        case (int)(REWARD_TYPE.CHAMPIONSHIP):
                            Common.GetFindGameObj(tmp_element, (string)(REWARD_TYPE_INFO[(int)REWARD_TYPE.CHAMPIONSHIP]["type_obj"])).SetActive(true);
                            break;
                        case (int)(REWARD_TYPE.WIN):
                            Common.GetFindGameObj(tmp_element, (string)(REWARD_TYPE_INFO[(int)REWARD_TYPE.WIN]["type_obj"])).SetActive(true);
                            break;
                        case (int)(REWARD_TYPE.JOIN):
                            Common.GetFindGameObj(tmp_element, (string)(REWARD_TYPE_INFO[(int)REWARD_TYPE.JOIN]["type_obj"])).SetActive(true);
                            break;
                        case (int)(REWARD_TYPE.MANUAL):
                            Common.GetFindGameObj(tmp_element, (string)(REWARD_TYPE_INFO[(int)REWARD_TYPE.MANUAL]["type_obj"])).SetActive(true);
                            break;
                    }

                    Common.GetFindGameObj(tmp_element, "reward_ratio").SetActive(false);
                    
                    //ロード完了後にアイコンが再表示されていたら当たり判定を消す
                    if(_reward_list_detail[i].GetComponent<ButtonAction>() != null)
                    {
                        // Removing the ButtonAction makes empty slots untappable, so a handler
                        // left from an earlier division cannot open a popup for a slot with no
                        // reward.
                        Destroy(_reward_list_detail[i].GetComponent<ButtonAction>());
                    }
                }
            }

            // Shown only after every slot is filled, so partly loaded slots are never seen.
            _reward_list.SetActive(true);
        }

        public void LeagueRewardImgDataRelease()
        {
            // Frees the reward assets loaded by GetLeagueRewardImgData, which all share
            // ASSET_CTRL_KEY.
            GameLib.GameAssetMgr asset_mgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
            asset_mgr.ReleaseAsset(ASSET_CTRL_KEY, false);
        }

        public void Destroy()
        {
            // A parameterless instance method, separate from the static Object.Destroy used to
            // remove the slot buttons; it only forwards to LeagueWinPointLine.Destroy.
            _win_point_line_obj.GetComponent<LeagueWinPointLine>().Destroy();
        }

        // Use this for initialization
        void Start()
        {
        }
    
        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// Opens the popup only when the requested slot differs from the last one opened and has a
        /// reward. Tapping slot 1 opens it; tapping slot 1 again does nothing until a close button
        /// resets _before_reward_idx.
        /// </summary>
        private void ChangeRewardDetail(int a_reward_index)
        {
            _now_reward_idx = a_reward_index;
            
            if(_now_reward_idx != _before_reward_idx)
            {
                // The index is recorded even when the slot has no reward, so a repeat request for
                // that same empty slot is also ignored.
                _before_reward_idx = _now_reward_idx;

                if(_need_reward_data.ContainsKey(_now_reward_idx))
                {
                    //popup
                    SetRewardWindow(_now_reward_idx);
                }
            }
        }

    }
}
