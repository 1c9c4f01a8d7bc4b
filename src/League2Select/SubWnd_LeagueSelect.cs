/*
 * Builds the league selection window, where each league from the root's master list becomes a
 * League2SymbolOne node in a ScrollControl, and then picks which node to scroll to. Startup must
 * run first to bind the root and register the scroll's arrow buttons. StartupWnd starts a
 * one-frame coroutine, and IsOKStartWnd reports its completion; after that StartWnd builds the
 * nodes. The start index comes from the locally saved league id, the league with a playing
 * division, or the root's launch parameters. A chosen division is saved locally and handed to
 * SubWnd_DivisionConfirm through MoveNextWnd.
 */
using System.Collections.Generic;
using UnityEngine;

namespace League2Select
{
    public class SubWnd_LeagueSelect : SubWnd
    {
        /// <summary>
        /// Key that DestoryWnd passes to ReleaseAsset for this window.
        /// </summary>
        private const string ASSET_CTRL_KEY = "SubWnd_LeagueSelect";

        // 外部参照.
        private Main_League2Select _root = null;

        // 内部変数.
        private bool _is_setup = false;

        // ローカル変数.
        private bool _is_begin_help = false;

        /// <summary>
        /// Nodes in the order they were added to the scroll, so an index here is also the index
        /// ListMoveIndex scrolls to; StartWnd clears and refills it.
        /// </summary>
        private System.Collections.Generic.List<League2SymbolOne> _league_symbol_node_list = new System.Collections.Generic.List<League2SymbolOne>();
        /// <summary>
        /// Taken from the Scroll Camera child in Startup; StartWnd adds one node to it per league.
        /// </summary>
        private ScrollControl _league_symbol_scroll = null;

        /***********************************************************
        * @brief constructor
        */
        public SubWnd_LeagueSelect()
        {
            return;
        }

        /***********************************************************
        * @brief 初期化.
        */
        public void Startup(Main_League2Select root)
        {
            // Must come before the window methods, which all dereference _root.
            this._root = root;

            // These lookups go by hierarchy path, so the paths must match the prefab's children.
            GameObject neighbor_container = Common.GetFindGameObj_formPath(this.gameObject, "Scroll Camera");

            GameObject left_button = Common.GetFindGameObj_formPath(neighbor_container, "Interface/Csr/Csr_L/arrow");
            GameObject right_button = Common.GetFindGameObj_formPath(neighbor_container, "Interface/Csr/Csr_R/arrow");
            // The left arrow comes first and the right arrow second in the array handed to
            // RegButton.
            ButtonAction[] ba = new ButtonAction[] { left_button.GetComponent<ButtonAction>(), right_button.GetComponent<ButtonAction>() };

            this._league_symbol_scroll = neighbor_container.GetComponent<ScrollControl>();
            this._league_symbol_scroll.RegButton(ba);
        }

        /***********************************************************
        * @brief InitWnd.
        */
        public void InitWnd()
        {
            // Clears the ready flag, so IsOKStartWnd answers false until tmp_startup_loading runs
            // again.
            this._is_setup = false;
        }

        /***********************************************************
        * @brief 初期化時ロード処理.
        */
        public override void StartupWnd()
        {
            // The coroutine runs on the root's MonoBehaviour, not on this window.
            this._root.StartCoroutine(this.tmp_startup_loading());
        }

        /***********************************************************
        * @brief 主にメニューの初期化.
        */
        public override void StartupMenu()
        {
            GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
            MenuVer5 mc = game_mgr.GetMenu();
            mc.SetHelpUrl("web/html/help/help_league.html");

            // The footer gets no callback and an empty label here.
            this._root.SetCustomFooterMenu(null, "");
        }

        /***********************************************************
        * @brief 遅延読み込み.
        */
        private System.Collections.IEnumerator tmp_startup_loading()
        {
            // 待機まち.
            yield return null;

            // Set one frame after StartupWnd, so IsOKStartWnd turns true from the next frame on.
            this._is_setup = true;
        }

        /***********************************************************
        * @brief Wnd開始OKか？.
        */
        public override bool IsOKStartWnd()
        {
            return this._is_setup;
        }

        /***********************************************************
        * @brief Wndが開始するタイミング.
        */
        public override void StartWnd()
        {
            this.gameObject.SetActive(true);

            // The list is refilled on each start, so indices refer only to nodes added in this
            // pass.
            this._league_symbol_node_list.Clear();
            GameObject src_league_symbol_one = this._root.GetSrcLeagueSymbolOne();
            System.Collections.Generic.List<League2DataM> ms_league_data_list = this._root.GetLeagueDataMList();
            for (int i = 0; i < ms_league_data_list.Count; ++i)
            {
                League2DataM ms_league_data = ms_league_data_list[i];

                // ローカル側で条件を理由に非表示を行う場合.
                if (this.CheckEnableLeague(ms_league_data) == false)
                {
                    // A skipped league gets no node, so node indices can differ from indices in
                    // ms_league_data_list.
                    continue;
                }

                // Each node is a clone of the root's template. It is activated and given a new
                // League2SymbolOne that receives the root, this window and the league master data.
                GameObject node = GameObject.Instantiate(src_league_symbol_one);
                node.SetActive(true);

                League2SymbolOne ls_one = node.AddComponent<League2SymbolOne>();
                ls_one.Startup(this._root, this, ms_league_data);
                this._league_symbol_node_list.Add(ls_one);

                // Nodes are added in list order, which keeps scroll positions matched to
                // _league_symbol_node_list.
                this._league_symbol_scroll.AddWithPosition(node, true, true, false);
            }

            this._root.SetActiveMenu_Act(true);
            this._root.SetActiveMenu_Token(true);

            GameObject go_exivision_obj = Common.GetFindGameObj_formPath(this.gameObject, "go_exivision");
            ButtonAction go_exivision_button = go_exivision_obj.GetComponent<ButtonAction>();
            // Pressing go_exivision starts a faded scene load through FadeManager.
            go_exivision_button.SetActionFunction(() =>
            {
                FadeManager.Instance.LoadLevel("league2_select%1", 0.2f, -0.2f);
            });

            GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
            // Starts from the league id that SetSelectDivision saved. -1 signals that no node has
            // that id: saved id 5 with no node for league 5 gives -1, which falls back to the
            // first league with a playing division, or to 0.
            int select_league_index = this.GetLeagueIndex_fromLeagueId(game_mgr.Loacl_data._select_league_id, -1);
            if (select_league_index < 0)
            {
                select_league_index = this.GetPlayingLeagueIndex();
            }

            // Launch parameters override the saved choice. With two, parameter 1 is a league id;
            // with three, parameters 1 and 2 are a league id and a division id; any other count
            // keeps the index found above.
            switch (this._root.GetParamNum())
            {
                case 2:
                    {
                        int select_league_id = this._root.GetParamInt(1, 0);
                        // A non-negative id selects that league's node, or index 0 when absent. A
                        // negative id keeps the saved index, unless that league is an event, in
                        // which case the playing league's index is used.
                        if (0 <= select_league_id)
                        {
                            select_league_index = this.GetLeagueIndex_fromLeagueId(select_league_id, 0);
                        }
                        else
                        {
                            // イベント期間の場合.
                            League2DataM mc_league_data = this.GetLeagueDataM_fromLeagueIndex(select_league_index);
                            if (mc_league_data != null && mc_league_data.IsEvent() == true)
                            {
                                // プレイ中の情報を取得する.
                                select_league_index = this.GetPlayingLeagueIndex();
                            }
                        }
                    }
                    break;
                case 3:
                    {
                        int league_id = this._root.GetParamInt(1, 0);
                        int division_id = this._root.GetParamInt(2, 0);

                        League2DataM mc_league_data = this._root.GetLeagueDataM(league_id);
                        League2DivisionDataM mc_division_data = this._root.GetDivisionDataM(league_id, division_id);
                        // When both master records exist, the division is chosen at once:
                        // CancelMoveWnd is called for this window, then SetSelectDivision saves
                        // the league and requests the move to the confirm window.
                        if (mc_league_data != null && mc_division_data != null)
                        {
                            this._root.CancelMoveWnd(this);
                            this.SetSelectDivision(mc_division_data);
                        }
                    }
                    break;
            }

            // Runs in every case, including after the three-parameter branch has already requested
            // the move.
            this._league_symbol_scroll.ListMoveIndex(select_league_index, 0f);

            this._root.SetActiveMenu_Token(true);

            // The root's begin-help flag is used once: copied here and cleared right away, so only
            // this start opens the event detail help.
            this._is_begin_help = this._root.IsBeginHelp();
            this._root.SetBeginHelp(false);
            if (this._is_begin_help)
            {
                GameObject btn_event_detail_obj = Common.GetFindGameObj_formPath(this._league_symbol_node_list[select_league_index].gameObject, "event/btn_event_detail");
                // The event detail button of the selected node is pressed only when it is active
                // in the hierarchy.
                if (btn_event_detail_obj.activeInHierarchy == true)
                {
                    help.HelpButtonAction btn_event_detail_button = btn_event_detail_obj.GetComponent<help.HelpButtonAction>();
                    btn_event_detail_button.Action();
                }
            }
        }

        /***********************************************************
        * @brief クイック開始時Wnd.
        */
        public override void StartWnd_Quick()
        {
            // A quick start keeps the nodes from the last StartWnd and only refreshes their
            // dynamic values.
            base.StartWnd_Quick();

            // リーグの動的なパラメータを更新する.
            this.UpdateParam();

            this._root.SetActiveMenu_Token(true);
        }

        /***********************************************************
        * @brief リーグの動的なパラメータを更新する.
        */
        public void UpdateParam()
        {
            // Each node refreshes itself; with an empty list nothing happens.
            for (int i = 0; i < this._league_symbol_node_list.Count; ++i)
            {
                League2SymbolOne node = this._league_symbol_node_list[i];
                node.UpdateParam();
            }
        }

        /***********************************************************
        * @brief Wnd消去タイミング.
        */
        public override void DestoryWnd()
        {
            // Runs the base teardown first, then releases the assets grouped under ASSET_CTRL_KEY.
            base.DestoryWnd();

            // アセットを解放.
            GameLib.GameAssetMgr game_asset_mgr = GameLib.GameAssetMgr.GetInstance();
            game_asset_mgr.ReleaseAsset(SubWnd_LeagueSelect.ASSET_CTRL_KEY);
        }

        /***********************************************************
        * @brief ローカル条件を理由に非表示を行うかチェック.
        */
        private bool CheckEnableLeague(League2DataM league_data)
        {
            // Returns true for every league, so StartWnd never takes its skip branch.
            return true;
        }

        /***********************************************************
        * @brief. プレイ中階級を取得.
        */
        private int GetPlayingLeagueIndex()
        {
            // Scans nodes in scroll order and returns the first one whose league has any division
            // where IsPlaying(true) holds. Returns 0 when none does or the list is empty.
            for (int i = 0; i < this._league_symbol_node_list.Count; ++i)
            {
                League2SymbolOne ls_one = this._league_symbol_node_list[i].GetComponent<League2SymbolOne>();
                League2DataM league_data_m = ls_one.GetLeagueDataM();

                List<League2DivisionDataM> division_data_m_list = league_data_m.GetDivisionDataMList();
                for (int di = 0; di < division_data_m_list.Count; ++di)
                {
                    if (division_data_m_list[di].IsPlaying(true) == true)
                    {
                        return i;
                    }
                }
            }

            return 0;
        }

        /***********************************************************
        * @brief. リーグIDからリーグインデックスを取得.
        */
        private int GetLeagueIndex_fromLeagueId(int league_id, int null_val = 0)
        {
            // Linear search by _league_id. The default null_val of 0 maps an unknown id to the
            // first node, while StartWnd passes -1 to detect a miss.
            for (int i = 0; i < this._league_symbol_node_list.Count; ++i)
            {
                League2SymbolOne ls_one = this._league_symbol_node_list[i].GetComponent<League2SymbolOne>();
                League2DataM league_data_m = ls_one.GetLeagueDataM();
                if (league_data_m._league_id == league_id)
                {
                    return i;
                }
            }

            return null_val;
        }

        /***********************************************************
        * @brief リーグインデックス指定からリーグマスターデータを取得.
        */
        private League2DataM GetLeagueDataM_fromLeagueIndex(int league_index)
        {
            // The index must lie inside the node list; StartWnd passes one from the lookups above.
            League2SymbolOne ls_one = this._league_symbol_node_list[league_index].GetComponent<League2SymbolOne>();

            return ls_one.GetLeagueDataM();
        }

        /***********************************************************
        * @brief リーグ選択.
        */
        public void SetSelectDivision(League2DivisionDataM division_data)
        {
            // First the root gets the division. Then the league id is saved, so the next StartWnd
            // scrolls back to this league. Last, the confirm window opens.
            this._root.SetSelectLeagueDivision(division_data);

            GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
            game_mgr.Loacl_data._select_league_id = division_data._league_id;
            game_mgr.Loacl_data.Save();

            this.MoveNextWnd(0, division_data);
        }

        /***********************************************************
        * @brief 次のWndへ移動.
        */
        public override void MoveNextWnd(int param_val = 0, params System.Object[] param_obj_ary)
        {
            SubWnd_DivisionConfirm subwnd_division_confirm = this._root.GetSubWndClass<SubWnd_DivisionConfirm>();

            // param_obj_ary[0] must be a League2DivisionDataM, as SetSelectDivision supplies.
            League2DivisionDataM selected_league_division_data_m = (League2DivisionDataM)param_obj_ary[0];
            League2DivisionDataI selected_league_division_data_i = selected_league_division_data_m.GetDivisionDataI();

            // 現在のプレイ中合を-1
            // もし選択した部がプレイ中情報の場合は+1
            League2DivisionDataI pre_data_division_data_i = this._root.GetFindPlayDivisionDataI(selected_league_division_data_m._league_id);
            // The division now marked playing in this league loses its pre-playing mark, then the
            // selected one gains it. If both are the same object, it ends up marked true.
            if (pre_data_division_data_i != null)
            {
                pre_data_division_data_i.SetPrePlaying(false);
            }
            if (selected_league_division_data_i != null)
            {
                selected_league_division_data_i.SetPrePlaying(true);
            }

            // The confirm window is set up with the selection before the root is asked to move to
            // it.
            subwnd_division_confirm.InitWnd(selected_league_division_data_m);
            this._root.SetMoveWnd(subwnd_division_confirm);
        }

        /***********************************************************
        * @brief 前のWndへ移動.
        */
        public override void MovePrevWnd(int param_val = 0, params System.Object[] param_obj_ary)
        {
            // Moving back from this window does nothing.
            return;
        }

        /***********************************************************
        * @brief モチベーション表示を表示するか？.
        */
        public override bool IsShowMotivation()
        {
            // Motivation display is always on for this window.
            return true;
        }
    }
}
