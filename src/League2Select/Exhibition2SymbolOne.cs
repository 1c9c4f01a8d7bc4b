/*
 * Sets up and keeps current one exhibition panel on the league select screen: its symbol image,
 * stamina cost, reward list or event/dragon/normal symbol, and, for team battles, a
 * phase-dependent info window, an SP character list dialog, a detail dialog and a post-and-reward
 * flow. Startup must run first; it stores the root, sub-window and exhibition data that every
 * other method reads, then branches on IsTeamBtl. A coroutine started on the root calls
 * UpdateParam once per second, so Update_TeamBtlSymbol and UpdateButton keep rewriting the panel
 * and the symbol button's flag and action. The double-try toggle, the cost from GetUseAct and the
 * saved local setting share the _is_dobule_try field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using GameLib;
using static StdChara;
using LitJson;

namespace League2Select
{
	public class Exhibition2SymbolOne : MonoBehaviour
	{
		/// <summary>
		/// Asset-manager key shared by the two character load steps in SetDetailWindowCharaImg, the
		/// IsEndLoadAsset polling and the release in DeleteCharaSpInfoImg, so one detail image is
		/// tracked at a time.
		/// </summary>
		private const string ASSET_CTRL_KEY2 = "SubWnd_TeamEdit_CharaSP";
        private Exhibition2DataM _exhibition_data_m = null;
        private Main_League2Select _root = null;
        private SubWnd_ExhibitionSelect _sub_wnd = null;
        private ScrollControlList _division_sclist;

        private GameObject _src_list_node;

        /// <summary>
        /// Starts empty and is replaced only by Setup_TeamBtlSymbol; until then the per-step SP
        /// list buttons stay hidden and the list dialog builds no nodes.
        /// </summary>
        private List<TeamBtlCharaSpDataM> _chara_sp_data_list = new List<TeamBtlCharaSpDataM>();
        private GameObject _sp_chara_list_obj;
        private ScrollControlList _scroll_ctrl_list;
        /// <summary>
        /// Handle of the detail-image coroutine, which runs on _root rather than on this component;
        /// it is cleared when the coroutine ends or is stopped.
        /// </summary>
        private Coroutine _coroutine_load_char_sp_info = null;
        private GameObject _willpower_x2_bg_obj;
        /// <summary>
        /// Whether double try is on; GetUseAct doubles the cost while it is set, and the select
        /// action writes it back to local data.
        /// </summary>
        private bool _is_dobule_try = false;
        /// <summary>
        /// Handle of the once-per-second refresh coroutine, started on _root in Startup and stopped
        /// in OnDestroy.
        /// </summary>
        private Coroutine _coroutine_update_param = null;

        public Exhibition2DataM GetExhibitionDataM()
        {
            return _exhibition_data_m;
        }

        // 団体戦SPキャラ一覧ダイアログ作成
        private void tmp_StartupSpCharaListDlg_TeamBtl()
        {
            // Builds the SP character list dialog under the root object; it runs once from Startup
            // for team battles, after Setup_TeamBtlSymbol has filled _chara_sp_data_list.
            _sp_chara_list_obj = Common.GetFindGameObj_formPath(_root.gameObject, "LeagueSpCharaDlg/LeagueSpCharaList");
            int exhibition_id = _exhibition_data_m.GetExhibitionId();
            GameMgr game_mgr = GameMgr.GetInstance();
            GameObject scroll_window = Common.GetFindGameObj_formPath(_sp_chara_list_obj, "Scroll/ScrollList");

            GameObject list_cam_window = Common.GetFindGameObj_formPath(scroll_window, "Tab1/List Camera");
            ScrollControlListCamera scroll_list_cam = Common.Add_OR_GetComponent<ScrollControlListCamera>(list_cam_window);

            GameObject list_window = Common.GetFindGameObj_formPath(scroll_window, "Tab1/Window/List/List");
            _scroll_ctrl_list = Common.Add_OR_GetComponent<ScrollControlList>(list_window);
            // Clearing nodes and renderer flags, then resetting the count to 0, lets this setup
            // run again without leaving rows from an earlier build.
            _scroll_ctrl_list.RemoveObjectList(); // 既に存在しているNodeを破棄
            _scroll_ctrl_list.ClearRendererList();// 表示フラグ保持配列を破棄

            scroll_list_cam.SetTarget(_scroll_ctrl_list);
            _scroll_ctrl_list.SetCamera(scroll_list_cam);
            _scroll_ctrl_list.SetNum(0);

            // closeボタン
            GameObject close_obj = Common.GetFindGameObj_formPath(_sp_chara_list_obj, "close");
            ButtonAction close_button = Common.Add_OR_GetComponent<ButtonAction>(close_obj);
            close_button.SetActionFunction
            (
                delegate ()
                {
                    // Closing swaps visibility back: the list is hidden and the exhibition
                    // sub-window reappears, the reverse of the SP list button action set in
                    // Update_TeamBtlSymbol.
                    _sp_chara_list_obj.SetActive(false);
                    _sub_wnd.gameObject.SetActive(true);
                }
            );

            // スクロールノード生成
            GameObject src_node = Common.GetFindGameObj_formPath(_root.gameObject, "Items/LeagueSpCharaNode");
            // One node is cloned from the hidden template per SP entry; each is positioned at the
            // current count before AddNum, so indices run 0, 1, 2 in list order.
            for (int i = 0; i < _chara_sp_data_list.Count; i++)
            {
                TeamBtlCharaSpDataM data_m = _chara_sp_data_list[i];
                CharaMasterData chara_data_m = game_mgr.GetCharaMasterData(data_m.GetCharaId());
                CharaDataEx chara_data = game_mgr.GetCharaData_fromCharaId(data_m.GetCharaId());

                GameObject new_obj = Instantiate(src_node);
                tmp_SetupSpCharaListNode(new_obj, data_m, chara_data_m, chara_data);

                new_obj.SetActive(true);
                _scroll_ctrl_list.SetObjectParam(ref new_obj, _scroll_ctrl_list.GetNum());
                _scroll_ctrl_list.AddNum(new_obj);
            }
            // Rescales the scroll bar after all nodes exist so it matches the final count.
            _scroll_ctrl_list.GetBar().SetScale();
        }

        // ノード生成
        private void tmp_SetupSpCharaListNode(GameObject node_obj, CharaSpDataM_IF chara_sp_data_m, CharaMasterData chara_data_m,
            CharaDataEx chara_data_ex)
        {
            // Without master data the node is left unconfigured, yet the caller still activates
            // and adds it to the list.
            if (chara_data_m == null) { return; }

            // Ownership picks which rarity feeds the bonus: the owned character's own data, or the
            // master rarity when not owned.
            bool is_get = chara_sp_data_m.IsCalcUserGet();
            int pose_id = chara_sp_data_m.GetPoseId();
            int costume_id = chara_sp_data_m.GetCostumeId();
            GameMgr game_mgr = GameMgr.GetInstance();

            AppearanceData costume_data = null;
            costume_data = game_mgr.GetAppearanceData(chara_sp_data_m.GetCharaId(), pose_id, costume_id);
            Common.SetFindTextVal2(node_obj, "chara_name_set/texts/_dytext_name", chara_data_m._name, 0);
            Common.SetFindTextVal2(node_obj, "chara_name_set/texts/_dytext_furigana", chara_data_m._furigana, 0);
            // A general pose/costume entry shows "ALL" in white; a specific one shows the costume
            // name in red, and the text is left unchanged if no appearance data is found.
            if (chara_sp_data_m.IsGeneralPoseCostumeId())
            {
                GameObject text_costume = Common.GetFindGameObj_formPath(node_obj, "chara_name_set/texts/_dytext_costume");
                TextUnit costume_text = text_costume.GetComponent<TextUnit>();
                costume_text.SetColor(Color.white);
                costume_text.SetText("ALL", 0);
            }
            else
            {
                GameObject text_costume = Common.GetFindGameObj_formPath(node_obj, "chara_name_set/texts/_dytext_costume");
                TextUnit costume_text = text_costume.GetComponent<TextUnit>();
                costume_text.SetColor(new Color(1f, 0f, 0f, 1f));
                if (costume_data != null)
                {
                    costume_text.SetText(costume_data._name, 0);
                }
            }

            GameObject node_lv = Common.GetFindGameObj_formPath(node_obj, "chara_name_set/texts/lv");
            GameObject node_text_not_get = Common.GetFindGameObj_formPath(node_obj, "chara_name_set/texts/text_not_get");
            // Owned entries show level and the real bonus; unowned entries hide level, show the
            // not-owned marker, and the bonus text is masked as "??" by the point method.
            if (is_get)
            {
                node_lv.SetActive(true);
                int bonus_val = chara_sp_data_m.GetBonusVal(chara_data_ex._rarity, 1f);
                tmp_SetupSpCharaListNode_PointVal(node_obj, chara_sp_data_m, bonus_val, is_get);
                Common.SetFindTextVal2(node_lv, "_dytext_lv", chara_data_ex._lv.ToString(), 0);
                node_text_not_get.SetActive(false);
            }
            else
            {
                Common.SetFindTextVal2(node_obj, "chara_name_set/texts/_dytext_furigana", chara_data_m._furigana, 0);

                int bonus_val = chara_sp_data_m.GetBonusVal(chara_data_m._rarity, 1f);
                tmp_SetupSpCharaListNode_PointVal(node_obj, chara_sp_data_m, bonus_val, is_get);
                node_lv.SetActive(false);
                node_text_not_get.SetActive(true);
            }
            GameObject detail_button_obj = Common.GetFindGameObj_formPath(node_obj, "btn_detail");
            ButtonAction detail_button = Common.Add_OR_GetComponent<ButtonAction>(detail_button_obj);
            // The delegate captures this node's own data, so each row opens the detail dialog for
            // its own character.
            detail_button.SetActionFunction
            (
                delegate ()
                {
                    SetDetailDlg(chara_sp_data_m, chara_data_m, chara_data_ex);
                }
            );
        }

        // ポイント部分の表示
        private void tmp_SetupSpCharaListNode_PointVal(GameObject node_obj, CharaSpDataM_IF chara_sp_data_m, int bonus_val, bool is_get)
        {
            // The exact runtime type picks the label set; a subclass of either type falls through
            // to the blank case because GetType() is compared with ==.
            if (chara_sp_data_m.GetType() == typeof(Event2LeagueCharaSpDataM))
            {
                // Event entries show the raw bonus as a percentage, for example "+15" followed by
                // "%", with no team multiplier.
                string view_str = bonus_val.ToString();
                if (is_get == false) { view_str = "??"; }

                Common.SetFindTextVal2(node_obj, "chara_name_set/texts/bonus/_dytext_Pt_name", "イベントPt", 0);
                Common.SetFindTextVal2(node_obj, "chara_name_set/texts/bonus/_text_bonus", "+" + view_str, 0);
                Common.SetFindTextVal2(node_obj, "chara_name_set/texts/bonus/text_Pt", "%", 0);
            }
            else if (chara_sp_data_m.GetType() == typeof(TeamBtlCharaSpDataM))
            {
                GameMgr game_mgr = GameMgr.GetInstance();
                int exhibition_id = _exhibition_data_m.GetExhibitionId();

                // 団体戦時にスコア乗算を計算 団体戦時以外は計算しない
                TeamBtlDataW team_btl_data_w = _root.GetTeamBtlDataW(exhibition_id);
                TeamBtlDataI team_btl_data_i = _root.GetTeamBtlDataI(exhibition_id);
                TeamBtlDataM team_btl_data_m = game_mgr.GetTeamBtlDataM(exhibition_id);
                float team_rate = 1f; // 団体戦外では 1倍
                // The multiplier applies only from the BTL phase onward and only when the
                // world-level team data exists; otherwise the rate stays 1.
                if (team_btl_data_m.GetPhase() >= TEAM_BTL_PHASE.BTL) // 団体戦
                {
                    if (team_btl_data_w != null)
                    {
                        team_rate = team_btl_data_w.GetTeamPointRate(team_btl_data_i.GetSelectTeamId()); // 活発度
                    }
                }
                // The product is truncated toward zero: a bonus of 15 at rate 1.1 becomes
                // (int)16.5 = 16, and 150 at 1.5 becomes 225.
                bonus_val = (int)(bonus_val * team_rate); // 乗算

                string view_str = bonus_val.ToString();
                // The value is still computed for unowned entries but replaced by "??" before
                // display.
                if (is_get == false) { view_str = "??"; }
                Common.SetFindTextVal2(node_obj, "chara_name_set/texts/bonus/_dytext_Pt_name", "ボーナスPt", 0);
                Common.SetFindTextVal2(node_obj, "chara_name_set/texts/bonus/_text_bonus", "+" + view_str, 0);
                Common.SetFindTextVal2(node_obj, "chara_name_set/texts/bonus/text_Pt", "Pt", 0);
            }
            else
            {
                // Types other than the two known ones get all three bonus texts cleared so a
                // reused node shows nothing stale.
                Common.SetFindTextVal2(node_obj, "chara_name_set/texts/bonus/_dytext_Pt_name", string.Empty, 0);
                Common.SetFindTextVal2(node_obj, "chara_name_set/texts/bonus/_text_bonus", string.Empty, 0);
                Common.SetFindTextVal2(node_obj, "chara_name_set/texts/bonus/text_Pt", string.Empty, 0);
            }
        }

        // CharaSpInfo画像削除処理
        private void DeleteCharaSpInfoImg()
        {
            // Stops an unfinished load first, because it runs on _root and would otherwise keep
            // polling and later set a character into the dialog.
            if (_coroutine_load_char_sp_info != null)
            {
                _root.StopCoroutine(_coroutine_load_char_sp_info);
                _coroutine_load_char_sp_info = null;
            }
            GameLib.GameAssetMgr asset_mgr = GameLib.GameAssetMgr.GetInstance();
            // Releases whatever was loaded under the shared key, so the next detail view starts
            // from an empty slot.
            asset_mgr.ReleaseAsset(ASSET_CTRL_KEY2, false);
        }

        // 詳細ダイアログをセットアップして表示する
        public void SetDetailDlg(CharaSpDataM_IF chara_sp_data_m, CharaMasterData chara_data_m, CharaDataEx chara_data_ex)
        {
            int chara_id = chara_sp_data_m.GetCharaId();
            int pose_id = chara_sp_data_m.GetPoseId();
            int costume_id = chara_sp_data_m.GetCostumeId();
            int rarity = chara_data_m._rarity;
            bool is_get = chara_sp_data_m.IsCalcUserGet(); // ユーザーが所有しているか

            GameMgr game_mgr = GameMgr.GetInstance();

            AppearanceData costume_data = game_mgr.GetAppearanceData(chara_id, pose_id, costume_id);

            GameObject detail_window = Common.GetFindGameObj_formPath(_root.gameObject, "LeagueSpCharaDlg/LeagueSpCharaDetailDlg");
            GameObject confirm = Common.GetFindGameObj_formPath(gameObject, "Confirm");
            GameObject status_owner_info = Common.GetFindGameObj_formPath(detail_window, "Confirm/StatusAndOwnerInfo");

            // The previous image load is cancelled and released before a new one starts, so quick
            // successive taps leave only the latest load running.
            DeleteCharaSpInfoImg();
            _coroutine_load_char_sp_info = _root.StartCoroutine(SetDetailWindowCharaImg(detail_window, chara_sp_data_m, chara_data_m, chara_data_ex));
            RarityEmblem rarity_emblem = Common.GetFindGameObj_formPath(status_owner_info, "CharaStatus/rarity_emblem").GetComponent<RarityEmblem>();
            PresetName name_set = Common.GetFindGameObj_formPath(status_owner_info, "CharaStatus/chara_name_set").GetComponent<PresetName>();
            PresetParam status = Common.GetFindGameObj_formPath(status_owner_info, "CharaStatus/status").GetComponent<PresetParam>();

            name_set.SetName(chara_data_m._name);
            name_set.SetFurigana(chara_data_m._furigana);
            // The costume label is "ALL" for general entries, the costume name when appearance
            // data exists, and otherwise left as it was.
            if (chara_sp_data_m.IsGeneralPoseCostumeId())
            {
                Common.SetFindTextVal2(status_owner_info, "Cloth/_dytext_skill_name", "ALL", 0);
            }
            else if (costume_data != null)
            {
                Common.SetFindTextVal2(status_owner_info, "Cloth/_dytext_skill_name", costume_data._name, 0);
            }

            // Owned characters show their own rarity, level and experience and real stats; unowned
            // ones show master rarity, no level and unknown stats.
            if (is_get) // 持っている
            {
                rarity_emblem.SetRarity(chara_data_ex._rarity, 1);
                name_set.SetEnableLv(true);
                name_set.SetLvExp(chara_data_ex._exp, chara_data_ex._lv, chara_data_ex._max_lv);
                status.SetParam(chara_data_ex, true, true, -1);
            }
            else // 持っていない
            {
                rarity_emblem.SetRarity(chara_data_m._rarity, 1);

                name_set.SetEnableLv(false);
                status.SetParam_Unknown();
            }
            GameObject close_cb = Common.GetFindGameObj(detail_window, "Close");
            ButtonAction close_button = close_cb.GetComponent<ButtonAction>();
            // The close action is replaced on every open; it hides the dialog and reactivates this
            // panel's object.
            close_button.SetActionFunction
            (
                delegate ()
                {
                    detail_window.SetActive(false);
                    gameObject.SetActive(true);
                }
            );
            status_owner_info.SetActive(true);
            detail_window.SetActive(true);
        }

        // 詳細ダイアログのキャラ画像設定 coroutine
        public IEnumerator SetDetailWindowCharaImg(GameObject detail_window, CharaSpDataM_IF chara_sp_data_m, CharaMasterData chara_data_m, CharaDataEx chara_data)
        {
            GameMgr game_mgr = GameMgr.GetInstance();
            GameLib.GameAssetMgr asset_mgr = GameLib.GameAssetMgr.GetInstance();
            GameObject navi_chara = Common.GetFindGameObj_formPath(detail_window, "Confirm/NaviChara");
            NaviChara navi_chara_cls = navi_chara.GetComponent<NaviChara>();
            // The navigator stays hidden until both load stages finish, so no earlier character
            // shows while loading.
            navi_chara_cls.gameObject.SetActive(false);

            int chara_id = chara_sp_data_m.GetCharaId();
            int pose = 0;
            int costume = 0;

            // General entries load pose 0 and costume 0; only specific entries use their own pose
            // and costume ids.
            if (!chara_sp_data_m.IsGeneralPoseCostumeId())
            {
                pose = chara_sp_data_m.GetPoseId();
                costume = chara_sp_data_m.GetCostumeId();
            }

            // キャラデータのロード
            asset_mgr.StartLoadAsset_Chara_ToDisk(chara_id, pose, costume, ASSET_CTRL_KEY2);
            while (asset_mgr.IsEndLoadAsset(ASSET_CTRL_KEY2) == false) // キャラファイルをロード中は待機
            {
                yield return null;
            }

            // The memory load starts only after the disk stage reports done for the same key; both
            // stages wait on IsEndLoadAsset.
            asset_mgr.StartLoadAsset_Chara_ToMemory(_root, chara_id, pose, costume, ASSET_CTRL_KEY2);
            while (asset_mgr.IsEndLoadAsset(ASSET_CTRL_KEY2) == false) // キャラファイルをロード中は待機
            {
                yield return null;
            }

            navi_chara_cls.SetChara(chara_sp_data_m.GetCharaId(), pose, costume, FACE.BASIC, false);
            navi_chara_cls.gameObject.SetActive(true);

            // Clearing the handle marks the load finished, so DeleteCharaSpInfoImg then skips
            // StopCoroutine and only releases assets.
            _coroutine_load_char_sp_info = null;
        }
        // ダブルトライ切り替え
        private void SetEnableDobuleTry(bool enable)
        {
            GameObject check = Common.GetFindGameObj_formPath(_willpower_x2_bg_obj, "willpower_x2_check");

            check.SetActive(enable);
            _is_dobule_try = enable;
            UpdateParam();
        }

        /// <summary>
        /// Must be called before anything else; it stores the root, sub-window and data every other
        /// method reads, then builds either the team-battle or the other symbol.
        /// </summary>
        public void Startup(Main_League2Select root, SubWnd_ExhibitionSelect sub_wnd, Exhibition2DataM exhibition_data_m)
		{
			GameMgr game_mgr = GameMgr.GetInstance ();

            _root = root;
			_sub_wnd = sub_wnd;
			_exhibition_data_m = exhibition_data_m;

            LocalData local_data = game_mgr.Loacl_data;
            // The toggle background must be found before SetEnableDobuleTry, which looks up its
            // check child; it starts hidden and Update_TeamBtlSymbol reveals it only when allowed.
            _willpower_x2_bg_obj = Common.GetFindGameObj_formPath (gameObject, "willpower_x2_bg");
            _willpower_x2_bg_obj.SetActive(false);
            // Restores the saved double-try setting; this also runs UpdateParam at once, so _root
            // and _exhibition_data_m must already be set.
            SetEnableDobuleTry(local_data._league_is_double_try);
            _willpower_x2_bg_obj.GetComponent<ButtonAction>().SetActionFunction
            (
                delegate ()
                {
                    SetEnableDobuleTry(_is_dobule_try == false);
                }
            );

			tmp_UpdateImg();
            UpdateButton ();

            // The refresh coroutine runs on _root, not this component, which is why OnDestroy
            // stops it explicitly.
            _coroutine_update_param = root.StartCoroutine (coroutine_UpdateParam ());
            if (_exhibition_data_m.IsTeamBtl() == true) // 団体戦情報をセットアップ
            {
                // The SP list is filled here before the list dialog is built below, since that
                // dialog creates one node per list entry.
                Setup_TeamBtlSymbol();
                tmp_setupTwitterBtn();
                tmp_StartupSpCharaListDlg_TeamBtl();
            }
            else
            {
                // Non-team exhibitions get the reward list: win, join and manual rewards, each
                // group followed by a padding call with the counts 2, 4 and 6 as given, then
                // Apply.
                Common.GetFindGameObj_formPath(gameObject, "reward_list_type1").SetActive(true);
                RewardInfoItem reward_info = Common.Add_OR_GetComponent<RewardInfoItem>(Common.GetFindGameObj_formPath(gameObject, "reward_list_type1"));
                reward_info.Startup(Common.GetFindGameObj_formPath(gameObject, "LeagueRewardWindow"));
                Exhibition2RewardDataM exhibitionReward = _exhibition_data_m.GetRewardData();
                reward_info.AddRewardData_fromNodeList(RewardInfoItem.WorkRewardData.TYPE.WIN, exhibitionReward._reward_win_list);
                reward_info.AddRewardData_fromNodeList(RewardInfoItem.WorkRewardData.TYPE.WIN, exhibitionReward._reward_event_win_list);
                reward_info.AddRewardData_PadingNop(RewardInfoItem.WorkRewardData.TYPE.WIN, 2);
                reward_info.AddRewardData_fromNodeList(RewardInfoItem.WorkRewardData.TYPE.JOIN, exhibitionReward._reward_join_list);
                reward_info.AddRewardData_fromNodeList(RewardInfoItem.WorkRewardData.TYPE.JOIN, exhibitionReward._reward_event_join_list);
                reward_info.AddRewardData_PadingNop(RewardInfoItem.WorkRewardData.TYPE.JOIN, 4);
                reward_info.AddRewardData_fromNodeList(RewardInfoItem.WorkRewardData.TYPE.MANUAL, exhibitionReward._reward_manual_list);
                reward_info.AddRewardData_PadingNop(RewardInfoItem.WorkRewardData.TYPE.NONE, 6);
                reward_info.Apply();

                // Dragon league ids take precedence, then the id 5001 branch, then event
                // exhibitions, and any other exhibition gets the normal title symbol.
                if (DragonLeague2Data.IsDragonLeagueId(_exhibition_data_m._exhibition_id) == true)
                {
                    SetDragonLeagueSymbolObj(_exhibition_data_m);
                }
                else if (_exhibition_data_m._exhibition_id == 5001) // ユーザ招待リンクバトル
                {
                    GameObject symbol_obj = Common.GetFindGameObj_formPath(gameObject, "league_symbol/friend_match");
                    symbol_obj.SetActive(true);

                    int use_act = GetUseAct();
                    Common.SetFindTextVal(symbol_obj, "_dytext_actionP", "行動力 " + use_act.ToString());
                }
                else if (_exhibition_data_m.IsEvent() == true)
                {
                    GameObject symbol_obj = Common.GetFindGameObj_formPath(gameObject, "league_symbol/event");
                    symbol_obj.SetActive(true);
                    //イベント終了まで
                    string end_time = _exhibition_data_m._end_time;
                    // The end time is shown as month and day, then hour and minute each padded to
                    // two digits, so hour 9 minute 5 gives "09:05" before the suffix.
                    DateTime end_time_date = TimeManager.String2DateTime2(end_time);
                    end_time = (end_time_date.Month).ToString().PadLeft(1, '0') + "月";
                    end_time += (end_time_date.Day).ToString().PadLeft(1, '0') + "日 ";
                    end_time += (end_time_date.Hour).ToString().PadLeft(2, '0') + ":";
                    end_time += (end_time_date.Minute).ToString().PadLeft(2, '0');
                    end_time += "まで";

                    GameObject time_text_obj = Common.GetFindGameObj_formPath(symbol_obj, "limit_date/_dytext_date");
                    TextUnit time_limit_text = time_text_obj.GetComponent<TextUnit>();
                    time_limit_text.SetText2(end_time);

                    int use_act = GetUseAct();
                    Common.SetFindTextVal(symbol_obj, "_dytext_actionP", "行動力 " + use_act.ToString());

                    // Points and ranking show only when the event data is found; a rank below 1
                    // shows "-", and the ranking button stores the event id before loading the
                    // ranking scene.
                    EventDataMgr event_mgr = EventDataMgr.GetInstance();
                    {
                        EventDataMgr.OneEventData event_data = event_mgr.GetEventData(_exhibition_data_m._event_id);
                        if (event_data != null)
                        {
                            string event_point = Common.GetValueCommaStr(event_data.GetEventPoint());
                            Common.SetFindTextVal2(symbol_obj, "_dytext_point", event_point);
                            string event_ranking = Common.GetValueCommaStr(event_data.GetRank());
                            if (event_data.GetRank() < 1)
                            {
                                event_ranking = "-";
                            }
                            Common.SetFindTextVal2(symbol_obj, "_dytext_ranking", event_ranking);
                            GameObject event_btn_obj = Common.GetFindGameObj_formPath(symbol_obj, "btn_event_ranking");
                            ButtonAction button = event_btn_obj.GetComponent<ButtonAction>();
                            button.SetActionFunction
                            (
                                delegate ()
                                {
                                    Ranking.RankingEvent._get_init_event_id = event_data._eventId;
                                    FadeManager.GetInstance ().LoadLevel ("ranking_event", 0.2f, -0.2f);
                                }
                            );
                            symbol_obj.SetActive(true);
                        }
                    }
                }
                else
                {
                    SetNormalExhivitionSymbolObj(_exhibition_data_m);
                }
            }
        }
        /// <summary>
        /// Builds the "所属:" label from the user's selected team, looked up through the master data.
        /// </summary>
        private string GetSelectTeamName()
        {
            TeamBtlDataM team_btl_data_m = _exhibition_data_m.GetTeamBtlDataM();
            TeamBtlDataI team_btl_data_i = _root.GetTeamBtlDataI(_exhibition_data_m.GetExhibitionId());

            string team_name = team_btl_data_i.GetSelectTeamName(team_btl_data_m);
            string text_str = string.Format("所属:{0}", team_name);

            return text_str;
        }
        // 団体戦固有セットアップ
        protected void Setup_TeamBtlSymbol()
        {
            GameMgr game_mgr = GameMgr.GetInstance();
            int exhibition_id = _exhibition_data_m.GetExhibitionId();
            TeamBtlDataM team_btl_data_m = _exhibition_data_m.GetTeamBtlDataM();
            TeamBtlDataI team_btl_data_i = _root.GetTeamBtlDataI(exhibition_id);
            // Without master or user team-battle data nothing is set up and the SP list stays
            // empty.
            if (team_btl_data_m == null) { return; }
            if (team_btl_data_i == null) {  return; }

            // SPキャラマスターデータセットアップ
            _chara_sp_data_list = game_mgr.GetTeamBtlCharaSpDataMList(exhibition_id, team_btl_data_i.GetSelectTeamId());
            Update_TeamBtlSymbol();

            UpdateButton();
        }
        /// <summary>
        /// Redraws the team-battle window for the current phase; it runs once per second through
        /// UpdateParam, so each step must reset what an earlier pass turned on.
        /// </summary>
        protected void Update_TeamBtlSymbol()
        {
            GameMgr game_mgr = GameMgr.GetInstance();
            TeamBtlDataM team_btl_data_m = _exhibition_data_m.GetTeamBtlDataM();
            TeamBtlDataI team_btl_data_i = _root.GetTeamBtlDataI(_exhibition_data_m.GetExhibitionId());
            // Missing data ends the refresh early, leaving the window as the last pass left it and
            // skipping the post button update.
            if (team_btl_data_m == null) { return; }
            if (team_btl_data_i == null) { return; }

            // タイトル文字情報更新
            GameObject team_btl_title = Common.GetFindGameObj_formPath (gameObject, "team_window");

            // ダブルトライ
            _willpower_x2_bg_obj.SetActive(false);
            // The double-try toggle is offered only during the BTL phase, to users who have
            // entered, and when InstallMgr.IsWeb_Ver500() returns true.
            if (team_btl_data_m.IsPhase(TEAM_BTL_PHASE.BTL, true) && team_btl_data_i.IsEntry() && InstallMgr.IsWeb_Ver500())
            {
                _willpower_x2_bg_obj.SetActive(true);
            }

            // 全フェーズの子オブジェクトに非表示
            GameObject team_competition_entry = Common.GetFindGameObj_formPath(gameObject, "team_competition_entry");
            GameObject team_competition_finish = Common.GetFindGameObj_formPath(gameObject, "team_competition_finish");
            GameObject team_competition_not_entry = Common.GetFindGameObj_formPath(gameObject, "team_competition_not_entry");
            GameObject team_competition_symbol = Common.GetFindGameObj_formPath(gameObject, "league_symbol/event_team_btl");
            team_competition_entry.SetActive(false);
            team_competition_finish.SetActive(false);
            team_competition_not_entry.SetActive(false);
            team_competition_symbol.SetActive(false);
            // Each of the six step nodes gets its help link and SP list button set, then is
            // hidden; the phase switch below turns on at most one of them.
            for (int i = 1; i <= 6; i++)
            {
                GameObject step_node = Common.GetFindGameObj_formPath(team_btl_title, "team_window_step" + i);
                GameObject reward_detail_btn = Common.GetFindGameObj_formPath(step_node, "btn_reward_detail");
                string help_url = "web/html/team_btl/team_btl_help.php?exhibition_id=" + team_btl_data_m.GetExhibitionId();
                help.HelpButtonAction help_action = reward_detail_btn.GetComponent<help.HelpButtonAction>();
                help_action.SetHelpUrl(help_url);
                reward_detail_btn.SetActive(true);

                // SPキャラ一覧関連
                {
                    GameObject sp_chara_btn = Common.GetFindGameObj_formPath(step_node, "LeagueSpCharaBtn/btn");
                    sp_chara_btn.SetActive(false);
                    ButtonAction sp_chara_btn_action = Common.Add_OR_GetComponent<ButtonAction>(sp_chara_btn);
                    sp_chara_btn_action.SetActionFunction
                    (
                        delegate ()
                        {
                            // The SP button hides the sub-window and shows the list dialog; its
                            // close action in the list setup reverses this.
                            _sp_chara_list_obj.SetActive(true);
                            _sub_wnd.gameObject.SetActive(false);
                        }
                    );
                    // The SP list button shows only when the selected team has SP entries, which
                    // holds only after Setup_TeamBtlSymbol has run.
                    if (_chara_sp_data_list.Count > 0)
                    {
                        sp_chara_btn.SetActive(true);
                    }
                    else
                    {
                        sp_chara_btn.SetActive(false);
                    }
                }

                step_node.SetActive(false);
            }
            team_btl_title.SetActive(true);

            // シンボルにかぶっているButtonActionを取得し、押せないように
            ButtonAction league_symbol_button = Common.GetFindGameObj_formPath(gameObject, "league_symbol").GetComponent<ButtonAction>();
            // The symbol button flag is reset on every pass; the phase branches set it again where
            // the panel cannot be selected, and UpdateButton, which runs right after in
            // UpdateParam, may set it as well.
            league_symbol_button._invalid_flg = false;
            // This uses the updating phase calculation; phases other than ENTRY, BTL and REWARD
            // match no case and leave all step nodes hidden.
            switch (team_btl_data_m.GetCalcPhase_Update())
            {
                case TEAM_BTL_PHASE.ENTRY: //! エントリー中
                    // Before entry the recruitment text, battle day and entry period show in step
                    // 1 with its SP button hidden; after entry step 2 shows the team and start
                    // time and the symbol cannot be selected.
                    if (team_btl_data_i.IsEntry() == false)
                    {
                        GameObject entry_node = Common.GetFindGameObj_formPath(team_btl_title, "team_window_step1");

                        // カラーコードで改行されてると、文字サイズ調整で死ぬので改行コードに置き換える
                        string entry_str = team_btl_data_m.GetComment().Replace("＠", "\n");
                        // Wraps the comment to a fixed width of 15 units per line, following the
                        // existing note on line width.
                        entry_str = Common.CreateLineText(entry_str, 15); // 文字列に対して日本語1行分幅で強制改行

                        Common.SetFindTextVal2(entry_node, "team_texts/_dytext_entry", entry_str);
                        Common.SetFindTextVal2(entry_node, "symbol_texts/_dytext_game_day", team_btl_data_m.GetBtlStartTimeStr("MM/dd"));
                        string entry_time = string.Format("{0}～{1}", team_btl_data_m.GetStartTimeStr("MM/dd"), team_btl_data_m.GetEntryEndTimeStr("MM/dd"));
                        Common.SetFindTextVal2(entry_node, "symbol_texts/_dytext_entry_time", entry_time);
                        entry_node.SetActive(true);

                        //SPキャラ一覧ボタン隠す
                        Common.GetFindGameObj_formPath(entry_node, "LeagueSpCharaBtn").SetActive(false);
                    }
                    else
                    {
                        team_competition_entry.SetActive(true);
                        GameObject finish_node = Common.GetFindGameObj_formPath(team_btl_title, "team_window_step2");
                        Common.SetFindTextVal2(finish_node, "team_texts/_dytext_team_name", GetSelectTeamName());
                        Common.SetFindTextVal2(finish_node, "team_texts/_dytext_start_time", team_btl_data_m.GetBtlStartTimeStr("MM/dd HH:mm") + " 開催予定");
                        finish_node.SetActive(true);
                        league_symbol_button._invalid_flg = true;
                    }
                    break;
                case TEAM_BTL_PHASE.BTL: //! エントリー済み 団体戦中
                    // Entered users in battle see team names, scores or a score-open time, their
                    // rank and contribution points; the symbol stays selectable so they can play.
                    if (team_btl_data_i.IsEntry())
                    {
                        GameObject btl_node = Common.GetFindGameObj_formPath(team_btl_title, "team_window_step3");
                        TeamBtlDataW team_btl_data_w = _root.GetTeamBtlDataW(_exhibition_data_m.GetExhibitionId());
                        // Without world-level data the pass stops here, leaving the BTL step
                        // hidden and the post button not updated.
                        if (team_btl_data_w == null) { return; }

                        Common.SetFindTextVal2(btl_node, "team_texts/_dytext_team_name", GetSelectTeamName());
                        Common.SetFindTextVal2(btl_node, "team_texts/_dytext_total_time", team_btl_data_m.GetEndTimeStr(false));
                        Common.SetFindTextVal2(btl_node, "team_texts/_dytext_1_team_name", team_btl_data_m.GetTeamName(TEAM_BTL_TEAM_ID.TEAM1));
                        Common.SetFindTextVal2(btl_node, "team_texts/_dytext_2_team_name", team_btl_data_m.GetTeamName(TEAM_BTL_TEAM_ID.TEAM2));

                        // Until scores open, both points show as question marks with the scheduled
                        // open time under each.
                        if (team_btl_data_m.IsScoreOpen()) // 公開中
                        {
                            Common.SetFindTextVal2(btl_node, "team_texts/_dytext_1_team_point", team_btl_data_w.GetResultPoint(TEAM_BTL_TEAM_ID.TEAM1).ToString());
                            Common.SetFindTextVal2(btl_node, "team_texts/_dytext_2_team_point", team_btl_data_w.GetResultPoint(TEAM_BTL_TEAM_ID.TEAM2).ToString());
                            Common.SetActive_fromObjPath(btl_node, "team_texts/_dytext_1_team_point_open_str", false);
                            Common.SetActive_fromObjPath(btl_node, "team_texts/_dytext_2_team_point_open_str", false);
                        }
                        else // クローズ
                        {
                            Common.SetFindTextVal2(btl_node, "team_texts/_dytext_1_team_point", "?????????");
                            Common.SetFindTextVal2(btl_node, "team_texts/_dytext_2_team_point", "?????????");
                            Common.SetFindTextVal2(btl_node, "team_texts/_dytext_1_team_point_open_str", string.Format("{0}公開", team_btl_data_m.GetScoreOpenTimeStr("MM/dd HH:mm")));
                            Common.SetFindTextVal2(btl_node, "team_texts/_dytext_2_team_point_open_str", string.Format("{0}公開", team_btl_data_m.GetScoreOpenTimeStr("MM/dd HH:mm")));
                        }

                        btl_node.SetActive(true);

                        // ランク
                        GameObject rank = Common.GetFindGameObj_formPath(btl_node, "rank");
                        // All rank children are reset through SetActive_OneChild, then the child
                        // whose name is the rank's integer value is shown if such a child exists.
                        Common.SetActive_OneChild(rank, false);
                        GameObject rank_node = Common.GetFindGameObj_formPath(rank, ((int)team_btl_data_i.GetRank()).ToString());
                        if (rank_node != null)
                        {
                            rank_node.SetActive(true);
                        }

                        // 貢献ポイント表示
                        int use_act = GetUseAct();
                        Common.SetFindTextVal2(team_competition_symbol, "_dytext_btl_point", team_btl_data_i.GetTeamBtlPoint() + "Pt");
                        Common.SetFindTextVal2(team_competition_symbol, "_dytext_actionP", "行動力 " + use_act);
                        team_competition_symbol.SetActive(true);
                    }
                    else
                    {
                        // Users who did not enter see step 6 and a locked symbol; the next battle
                        // is looked up at the following exhibition id, and its start time shows
                        // only if that data exists.
                        int next_exhibition_id = team_btl_data_m.GetExhibitionId() + 1;
                        TeamBtlDataM next_data_m = game_mgr.GetTeamBtlDataM(next_exhibition_id);
                        string str = string.Empty;
                        GameObject camp_not_entry = Common.GetFindGameObj_formPath(team_btl_title, "team_window_step6");

                        if (next_data_m != null)
                        {
                            str = string.Format("次回\n{0}開催予定", next_data_m.GetStartTimeStr("MM/dd HH:mm"));
                        }

                        Common.SetFindTextVal2(camp_not_entry, "team_texts/_dytext2", str);
                        camp_not_entry.SetActive(true);

                        team_competition_not_entry.SetActive(true);
                        league_symbol_button._invalid_flg = true;
                    }
                    break;
                // In the reward period the symbol is always locked; step 5 shows winner and loser
                // with points once the user's work index is RESULT, otherwise step 4 shows the
                // announcement time.
                case TEAM_BTL_PHASE.REWARD: //! 報酬期間中
                    TeamBtlDataW team_btl_data_w_reward = _root.GetTeamBtlDataW(_exhibition_data_m.GetExhibitionId());
                    if (team_btl_data_w_reward == null) { return; }
                    league_symbol_button._invalid_flg = true;
                    team_competition_finish.SetActive(true);
                    if (team_btl_data_i.GetWorldWorkIndex() == WORK_INDEX.RESULT) // リザルト後
                    {
                        GameObject finish_node = Common.GetFindGameObj_formPath(team_btl_title, "team_window_step5");
                        Common.GetFindGameObj_formPath(finish_node, "LeagueSpCharaBtn").SetActive(false);
                        Common.GetFindGameObj_formPath(finish_node, "btn_reward_detail").SetActive(false);
                        TEAM_BTL_TEAM_ID winner_team_id = team_btl_data_w_reward.GetWinnerTeamId();
                        TEAM_BTL_TEAM_ID loser_team_id = team_btl_data_w_reward.GetLoserTeamId();
                        Common.SetFindTextVal2(finish_node, "team_texts/_dytext_winner_team_name", team_btl_data_m.GetTeamName(winner_team_id));
                        Common.SetFindTextVal2(finish_node, "team_texts/_dytext_winner_team_point", team_btl_data_w_reward.GetResultPoint(winner_team_id).ToString());
                        Common.SetFindTextVal2(finish_node, "team_texts/_dytext_loser_team_name", team_btl_data_m.GetTeamName(loser_team_id));
                        Common.SetFindTextVal2(finish_node, "team_texts/_dytext_loser_team_point", team_btl_data_w_reward.GetResultPoint(loser_team_id).ToString());
                        Common.SetFindTextVal2(finish_node, "team_texts/_dytext_result_winner_team", team_btl_data_m.GetTeamName(winner_team_id));
                        finish_node.SetActive(true);
                    }
                    else
                    {
                        GameObject finish_node = Common.GetFindGameObj_formPath(team_btl_title, "team_window_step4");
                        Common.GetFindGameObj_formPath(finish_node, "LeagueSpCharaBtn").SetActive(true);
                        Common.SetFindTextVal2(finish_node, "team_texts/_dytext_start_time", team_btl_data_m.GetRewardStartTimeStr("MM/dd HH:mm") + " 発表予定");
                        finish_node.SetActive(true);
                    }
                    break;
            }

            tmp_updateTwitterBtn();
        }

        // ツイッター投稿設定
        private void tmp_setupTwitterBtn()
        {
            GameObject twitter_btn_obj = Common.GetFindGameObj_formPath(gameObject, "team_window/btn_twitter");
            ButtonAction button = twitter_btn_obj.GetComponent<ButtonAction>();

            TeamBtlDataM team_btl_data_m = _exhibition_data_m.GetTeamBtlDataM();
            TeamBtlDataI team_btl_data_i = _root.GetTeamBtlDataI(_exhibition_data_m.GetExhibitionId());
            button.SetActionFunction
            (
                delegate ()
                {
                    StartCoroutine(tmp_PostTwitterCoroutine());
                }
            );
            tmp_updateTwitterBtn();
        }

        // ツイッター投稿状態更新
        private void tmp_updateTwitterBtn()
        {
            GameObject twitter_btn_obj = Common.GetFindGameObj_formPath(gameObject, "team_window/btn_twitter");
            GameObject twitter_btn_sub_obj = Common.GetFindGameObj_formPath(gameObject, "team_window/btn_twitter/text_twitter_complete");

            // Both objects are reset first so each refresh starts from a visible button without
            // the completion mark.
            twitter_btn_obj.SetActive(true);
            twitter_btn_sub_obj.SetActive(false);
            TeamBtlDataM team_btl_data_m = _exhibition_data_m.GetTeamBtlDataM();
            TeamBtlDataI team_btl_data_i = _root.GetTeamBtlDataI(_exhibition_data_m.GetExhibitionId());
            if (team_btl_data_m == null) { return; }
            if (team_btl_data_i == null) { return; }

            if (!team_btl_data_m.IsPhase(TEAM_BTL_PHASE.ENTRY, true)) // エントリーフェーズ以外は表示しない
            {
                twitter_btn_obj.SetActive(false);
                return;
            }
            if (!team_btl_data_i.IsEntry()) // 自分がエントリーしていなければ表示しない
            {
                twitter_btn_obj.SetActive(false);
                return;
            }

            if (team_btl_data_i.IsTweet())
            {
                // 投稿済みなら表示
                twitter_btn_sub_obj.SetActive(true);
                twitter_btn_obj.GetComponent<Collider2D>().enabled = false;
            }

        }

        // ツイッター投稿coroutine
        private IEnumerator tmp_PostTwitterCoroutine()
        {
            int exhibition_id = _exhibition_data_m.GetExhibitionId();
            TeamBtlDataM team_btl_data_m = _exhibition_data_m.GetTeamBtlDataM();
            TeamBtlDataI team_btl_data_i = _root.GetTeamBtlDataI(exhibition_id);

            // ツイート文設定
            string install_url = string.Empty;
            install_url = "http://ad.example/jump/vev.php?lid=" + exhibition_id;
            string tweet_str_tag = "#びびび";

            string tweet_str1 = string.Format("団体戦にエントリーしたよ！");
            string tweet_conf_str = string.Empty;
            string tweet_conf_sub_str = string.Empty;

            // The confirmation texts are wrapped separately, the message at 27 and the link at 60,
            // while the posted text joins message, link and tag with newlines.
            tweet_conf_str = tweet_conf_str + Common.CreateLineText(tweet_str1, 27) + "\n";
            tweet_conf_sub_str = tweet_conf_sub_str + Common.CreateLineText(install_url, 60) + "\n";
            tweet_conf_sub_str = tweet_conf_sub_str + Common.CreateLineText(tweet_str_tag, 0);

            string tweet_str = tweet_str1 + "\n" + install_url + "\n" + tweet_str_tag;

            // ツイート投稿 コールバック
            TwitterMgr twitter_mgr = TwitterMgr.GetInstance();
            twitter_mgr.SetStatusDuplicateSuccess(true);
            yield return StartCoroutine(twitter_mgr.PostTweetText(this, tweet_str, tweet_conf_str, tweet_conf_sub_str, gameObject));

            // A failed post shows an error only when it was not cancelled; either way the
            // coroutine ends without contacting the server.
            if (twitter_mgr.IsTweetSuccess() == false)
            {
                if (twitter_mgr.IsCancel() == false)
                {
                    yield return StartCoroutine(ErrorPanelGeneralPurpose.StartMsgWnd_Coroutine("投稿に失敗しました"));
                } // エラーでないのに失敗なので そもまま終了
                yield break;
            }

            // 成功したら投稿通知
            HttpLoader http_loader = new HttpLoader();
            Dictionary<string, object> query = new Dictionary<string, object>();
            query["exhibition_id"] = exhibition_id;

            http_loader.Startup();
            http_loader.AddRequest("exe_tweet_reward", Common.GetWebServerURL("web/league2/exe_tweet_reward.php"), query, HttpRequest2.SIMPLE_MODE.NONE, true);
            http_loader.StartRequest();
            // Waits each frame until every queued request has completed before reading the
            // response.
            while (http_loader.IsCmpAll() == false)
            {
                yield return null;
            }

            Dictionary<string, object> res_data = http_loader.GetResponceData("exe_tweet_reward");
            // The user team-battle data is replaced only when the response includes it; the
            // refresh that follows then reads IsTweet from the new data to show the completed
            // state.
            if (res_data.ContainsKey("team_btl_data_i"))
            {
                TeamBtlDataI new_team_btl_data_i = new TeamBtlDataI();
                new_team_btl_data_i.SetData_fromMetaObj(res_data["team_btl_data_i"] as Dictionary<string, object>);
                _root.SetTeamBtlDataI(new_team_btl_data_i);
            }

            tmp_updateTwitterBtn();
            yield return StartCoroutine(ErrorPanelGeneralPurpose.StartMsgWnd_Coroutine("投稿しました。"));

            yield return null;
        }

        /// <summary>
        /// Wraps the exhibition's symbol texture in a sprite that covers the whole texture with a
        /// center pivot and assigns it to the symbol image.
        /// </summary>
        private void tmp_UpdateImg()
        {
            SpriteRenderer symbol_img = Common.GetFindGameObj_formPath(gameObject, "league_symbol/league_symbol_img").GetComponent<SpriteRenderer>();
            Texture2D symbol_tex = (Texture2D)_exhibition_data_m.GetSymbolTexture();
            Sprite texture = Sprite.Create(symbol_tex, new Rect(0.0f, 0.0f, symbol_tex.width, symbol_tex.height), new Vector2(0.5f, 0.5f));
            symbol_img.sprite = texture;

        }

        /// <summary>
        /// Team battles cost something only in the BTL phase: the RANK_D cost by default, replaced
        /// by the cost for the user's rank when user data exists, and doubled by double try, so 30
        /// becomes 60; outside BTL the result is 0. Other exhibitions use their fixed cost.
        /// </summary>
        private int GetUseAct()
        {
            int use_act = 0;
            if (_exhibition_data_m.IsTeamBtl() == true)
            {
                TeamBtlDataM team_btl_data_m = _exhibition_data_m.GetTeamBtlDataM();
                if (team_btl_data_m.IsPhase(TEAM_BTL_PHASE.BTL, true))
                {
                    // ランク4で計算する //rank_eh はなく、指定したランクですでに計算されているので、E指定を撤廃
                    use_act = team_btl_data_m.GetUseAct(TEAM_BTL_RANK.RANK_D);

                    TeamBtlDataI team_btl_data_i = _root.GetTeamBtlDataI(team_btl_data_m.GetExhibitionId());
                    if (team_btl_data_i != null)
                    {
                        use_act = team_btl_data_m.GetUseAct(team_btl_data_i.GetUseActRank());
                        if (_is_dobule_try)
                        {
                            use_act = use_act * 2;
                        }
                    }
                }
            }
            else
            {
                use_act = _exhibition_data_m._use_act;
            }
            return use_act;
        }

        /// <summary>
        /// The order matters: the team window resets the symbol flag first and UpdateButton may
        /// then lock it again.
        /// </summary>
        public void UpdateParam()
        {
            Update_TeamBtlSymbol();
            UpdateButton();
        }

		/// <summary>
		/// Chooses among three states for the symbol button from the cost and the user's current
		/// and maximum stamina, and sets the matching warning and click action.
		/// </summary>
		protected void UpdateButton()
		{
			GameObject _case_injured = Common.GetFindGameObj_formPath(gameObject, "_case_injury");
			GameObject _case_lack_actP = Common.GetFindGameObj_formPath (gameObject, "_case_lack_actionP");
			_case_injured.SetActive(false);
			_case_lack_actP.SetActive(false);

			int use_act = GetUseAct();
			int nowMotivation = UserData.GetMotivationNow(false);
			int motivationMax = UserData.GetMotivationMax(false);

            TeamBtlDataM team_btl_data_m = _exhibition_data_m.GetTeamBtlDataM();
            TeamBtlDataI team_btl_data_i = _root.GetTeamBtlDataI(_exhibition_data_m.GetExhibitionId());
            GameMgr game_mgr = GameMgr.GetInstance();

            ButtonAction button;
			button = Common.GetFindGameObj_formPath(gameObject, "league_symbol").GetComponent<ButtonAction>();
			// Cost above both the maximum and the current value can never be paid, so the shortage
			// warning shows and the button is locked; for example cost 120 with max 100 and
			// current 40.
			if (use_act > motivationMax && use_act > nowMotivation ) {
                // 絶対に無理な場合
                _case_lack_actP.SetActive(true);
                button._invalid_flg = true;
			}
			else if (nowMotivation < use_act) {
				// 行動pも該当する行動し係もＨＰが足りていないとき
				_case_lack_actP.SetActive(true);
                button.SetActionFunction
                (
				    delegate () {
					    _root.SetOpenMotivationWnd ();
				    }
                );
            }
            else {
                // When affordable, the click passes double try to the root, selects this
                // exhibition in the sub-window, and saves the double-try setting so Startup
                // restores it next time.
                button.SetActionFunction
                (
				    delegate ()
                    {
					    _root.SetDoubleTry(_is_dobule_try);
						_sub_wnd.SetSelectExhibition(_exhibition_data_m);

                        LocalData local_data = game_mgr.Loacl_data;
                        local_data._league_is_double_try = _is_dobule_try;
                        local_data.Save();
                    }
                );
			}
		}

		/// <summary>
		/// Fills the dragon league symbol with the fixed cost, current stage name and max point;
		/// without dragon data the stage is empty and the point shows "0".
		/// </summary>
		private void SetDragonLeagueSymbolObj(Exhibition2DataM exhibitionData )
		{
			DragonLeague2Data dragonData = _root.GetDragonLeagueData();
			GameObject event_warning = Common.GetFindGameObj_formPath (gameObject, "league_symbol/event_dragon");
			string maxPointStr = "0";
			string stageName = string.Empty;

			if (dragonData != null)
			{
				maxPointStr = Common.GetValueCommaStr (dragonData.GetMaxPoint ());
                stageName = dragonData.GetNowStageName();
			}

			Common.SetFindTextVal (event_warning, "_dytext_actionP", "行動力 " + exhibitionData._use_act.ToString () );
            Common.SetFindTextVal (event_warning, "_dytext_point", stageName );
			Common.SetFindTextVal (event_warning, "_dytext_ranking", maxPointStr );
			Common.GetFindGameObj (event_warning, "btn_event_detail").GetComponent<help.HelpButtonAction>().SetHelpUrl("web/html/ranking/dragon/index_dragon.php" );
			event_warning.SetActive (true);
		}
		/// <summary>
		/// Fallback symbol for ordinary exhibitions, showing the title and fixed cost.
		/// </summary>
		private void SetNormalExhivitionSymbolObj( Exhibition2DataM exhibitionData )
		{
			GameObject pict = Common.GetFindGameObj_formPath (gameObject, "league_symbol/exhivision_title");
			Common.SetFindTextVal (pict, "_dytext_actionP", "行動力 " + exhibitionData._use_act.ToString () );
			Common.SetFindTextVal (pict, "_dytext_title", exhibitionData._name );
			pict.SetActive (true);
		}

		/// <summary>
		/// Sets the symbol button flag to false and shows the shortage warning; the next refresh
		/// tick may overwrite both.
		/// </summary>
		public void SetButtonInvalid()
		{
			ButtonAction button = Common.GetFindGameObj_formPath(gameObject, "league_symbol").GetComponent<ButtonAction>();
			GameObject _case_lack_actP = Common.GetFindGameObj_formPath (gameObject, "_case_lack_actionP");
			button._invalid_flg = false;
			_case_lack_actP.SetActive (true);
		}

        // 定時更新coroutine
        private IEnumerator coroutine_UpdateParam()
        {
            while (true)
            {
                UpdateParam();
                yield return new WaitForSeconds(1.0f);
            }
        }

        /// <summary>
        /// The refresh coroutine lives on _root, which outlives this panel, so it has to be stopped
        /// here or it would keep calling UpdateParam on a destroyed object.
        /// </summary>
        public void OnDestroy()
        {
            if (_coroutine_update_param != null)
            {
                _root.StopCoroutine(_coroutine_update_param);
                _coroutine_update_param = null;
            }
        }
    }
}
