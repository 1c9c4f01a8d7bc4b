/*
 * Lets the player borrow another user's character for the league division selected on the root.
 * InitWnd must run first, because it creates the collections that the loading coroutine fills. The
 * coroutine reads the rental response from the root's cache, or fetches and caches it from the web
 * server, then parses friend ids, owner infos, deepest-division strings and character data into
 * those fields. It also loads an icon for each character; only then does IsOKStartWnd turn true.
 * StartWnd builds one League2RentalOne row per character. SetDetailWindow shows one character's
 * owner, league and skills, and SetRentalCharaData commits a choice and moves to SubWnd_TeamEdit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace League2Select
{
    public class SubWnd_RentalSelect : SubWnd
    {
        /// <summary>
        /// Groups icon and full-character loads: both waits check IsEndLoadAsset on it, and
        /// DestoryWnd releases it.
        /// </summary>
        private const string ASSET_CTRL_KEY = "SubWnd_RentalSelect";

        /// <summary>
        /// One owner info per rental, matched to a character by owner user id in GetRentalUserData.
        /// </summary>
        private List<League2UserInfoData> _rental_user_data_list = new List<League2UserInfoData>();
        private List<StdChara.CharaDataEx> _rental_chara_data_list = new List<StdChara.CharaDataEx>();
        /// <summary>
        /// Maps an owner user id to a "league:division" id string, which
        /// GetRentalUserDeepestDivisionM parses. It stays null until InitWnd runs.
        /// </summary>
        private Dictionary<int, string> _rental_user_id_deepest_division_id_map = null;
        /// <summary>
        /// Friend user ids parsed from the response and exposed live through GetFriendIdList.
        /// </summary>
        private List<int> _friend_user_id_list = null;
        /// <summary>
        /// Set in StartWnd from the list object found there.
        /// </summary>
        private ScrollControlList _rental_sclist = null;

        // 外部参照.
        private Main_League2Select _root = null;

        // 内部変数.
        private bool _is_setup = false;

        /***********************************************************
        * @brief constructor
        */
        public SubWnd_RentalSelect()
        {
            return;
        }

        /***********************************************************
        * @brief 初期化.
        */
        public void Startup(Main_League2Select root)
        {
            // Only stores the root; unlike SubWnd_LeagueSelect, no scroll binding happens here.
            this._root = root;
        }

        /***********************************************************
        * @brief InitWnd.
        */
        public void InitWnd()
        {
            // Resets the ready flag and replaces every collection, so a new entry does not append
            // to a previous division's data.
            this._is_setup = false;
            this._rental_user_data_list = new List<League2UserInfoData>();
            this._rental_chara_data_list = new List<StdChara.CharaDataEx>();
            this._rental_user_id_deepest_division_id_map = new Dictionary<int, string>();

            this._friend_user_id_list = new List<int>();
            this._friend_user_id_list = new List<int>();
        }

        /***********************************************************
        * @brief 初期化時ロード処理.
        */
        public override void StartupWnd()
        {
            this._root.StartCoroutine(this.tmp_startup_loading());
        }

        /***********************************************************
        * @brief 遅延読み込み.
        */
        private System.Collections.IEnumerator tmp_startup_loading()
        {
            GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
            GameLib.GameAssetMgr asset_mgr = GameLib.GameAssetMgr.GetInstance();

            // データ取得に必要な情報を渡す.
            int league_id = this._root.GetSelectLeagueId();
            int division_id = this._root.GetSelectDivisionId();
            // Stays 0 when the root has no user division data for this league and division.
            int division_cnt = 0;
            League2DivisionDataI division_data_i = this._root.GetDivisionDataI(league_id, division_id);
            if (division_data_i != null)
            {
                division_cnt = division_data_i.GetDivisionCnt();
            }


            // APIを叩く.
            string league_man_id = LeagueGame2.LeagueUtil.CreateLeagueManId(LEAGUE_TYPE.NORMAL, league_id, division_id, division_cnt);

            // The cache key has the form rental[<league man id>], so a later load for the same
            // league manager id reuses the stored response and skips the server.
            string cache_key = "rental[" + league_man_id + "]";
            Dictionary<string, object> res_data = (Dictionary<string, object>)this._root.GetCacheData(cache_key);
            if (res_data == null)
            {
                // リーグ管理に必要な情報をサーバに叩く.
                HttpLoader http_loader = new HttpLoader();
                http_loader.Startup();
                {
                    Dictionary<string, object> query = new Dictionary<string, object>();
                    query["league_id"] = league_id;
                    query["division_id"] = division_id;
                    query["division_cnt"] = division_cnt;
                    // A single GET labelled "get", the same label GetResponceData reads below,
                    // carrying league_id, division_id and division_cnt.
                    http_loader.AddRequest("get", Common.GetWebServerURL("web/league2/get_rental_data.php"), query, HttpRequest2.SIMPLE_MODE.NONE, true);
                }
                http_loader.StartRequest();
                // Polls once per frame until every queued request has completed.
                while (http_loader.IsCmpAll() == false)
                {
                    yield return 0;
                }

                // Waits one more frame after completion before reading the response.
                yield return 0;

                // レスポンスを取得.
                res_data = http_loader.GetResponceData("get");
                // The response is cached as received, and the parsing below runs the same way on a
                // cached or a fresh response.
                this._root.SetCacheData(cache_key, res_data);
            }
            // Each section is optional, and a missing key leaves its collection empty. Entry keys
            // are ignored, except in the deepest-division map.
            if (res_data.ContainsKey("friend_user_id_ary"))
            {
                IDictionary<string, object> work_ary = res_data["friend_user_id_ary"] as IDictionary<string, object>;
                foreach (KeyValuePair<string, object> node in work_ary)
                {
                    // Each value is parsed from its string form; a value 123 goes through "123" to
                    // 123.
                    this._friend_user_id_list.Add(int.Parse(node.Value.ToString()));
                }
            }
            if (res_data.ContainsKey("rental_user_data_ary"))
            {
                IDictionary<string, object> work_ary = res_data["rental_user_data_ary"] as IDictionary<string, object>;
                foreach (KeyValuePair<string, object> node in work_ary)
                {
                    League2UserInfoData data = new League2UserInfoData();
                    data.SetData_fromMetaObj(node.Value as IDictionary<string, object>);
                    this._rental_user_data_list.Add(data);
                }
            }
            if (res_data.ContainsKey("rental_user_id_deepest_division_id_map"))
            {
                IDictionary<string, object> work_ary = res_data["rental_user_id_deepest_division_id_map"] as IDictionary<string, object>;
                foreach (KeyValuePair<string, object> node in work_ary)
                {
                    // Map keys are user ids as strings, so "42" becomes key 42.
                    int tmp_user_id = int.Parse(node.Key);
                    this._rental_user_id_deepest_division_id_map.Add(tmp_user_id, node.Value.ToString());
                }
            }
            if (res_data.ContainsKey("rental_chara_data_ary"))
            {
                IDictionary<string, object> work_ary = res_data["rental_chara_data_ary"] as IDictionary<string, object>;
                foreach (KeyValuePair<string, object> node in work_ary)
                {
                    StdChara.CharaDataEx data = new StdChara.CharaDataEx(node.Value as Dictionary<string, object>, true);
                    this._rental_chara_data_list.Add(data);
                }
            }

            // 選手を読み込み.
            for (int i = 0; i < this._rental_chara_data_list.Count; ++i)
            {
                StdChara.CharaDataEx data = this._rental_chara_data_list[i];
                // Queues one icon load per character under ASSET_CTRL_KEY; the wait below covers
                // all of them together.
                asset_mgr.StartLoadAsset_CharaIcon(this._root, data._chara_id, data._pose, data._costume, SubWnd_RentalSelect.ASSET_CTRL_KEY);
            }
            while (asset_mgr.IsEndLoadAsset(SubWnd_RentalSelect.ASSET_CTRL_KEY) == false)
            {
                yield return null;
            }
            yield return null;

            // Set only after every icon load under the key has ended and one more frame has
            // passed.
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
            GameObject camera_obj = Common.GetFindGameObj_formPath(this.gameObject, "RentalList/List Camera");
            // The camera's ScrollControlListCamera is added if missing and linked to the list in
            // both directions below.
            ScrollControlListCamera sclist_camera = Common.Add_OR_GetComponent<ScrollControlListCamera>(camera_obj);

            GameObject rental_list_list_obj = Common.GetFindGameObj_formPath(this.gameObject, "RentalList/Rental/List/List");
            // Old rows are deleted and the count is reset to 0, so calling StartWnd again does not
            // stack rows.
            Common.DeleteChildAll(rental_list_list_obj);
            this._rental_sclist = Common.Add_OR_GetComponent<ScrollControlList>(rental_list_list_obj);
            sclist_camera.SetTarget(this._rental_sclist);
            this._rental_sclist.SetCamera(sclist_camera);
            this._rental_sclist.SetNum(0);
            GameObject src_rental_one = this._root.GetSrcLeagueRentalOne();

            for (int i = 0; i < this._rental_chara_data_list.Count; ++i)
            {
                GameObject rental_node = GameObject.Instantiate(src_rental_one);
                rental_node.SetActive(true);

                // SetObjectParam gets the current count as the row index before AddNum registers
                // the row, so rows follow character order.
                this._rental_sclist.SetObjectParam(ref rental_node, this._rental_sclist.GetNum());
                this._rental_sclist.AddNum(rental_node);

                StdChara.CharaDataEx chara_data_ex = this._rental_chara_data_list[i];

                League2RentalOne rental_one = Common.Add_OR_GetComponent<League2RentalOne>(rental_node);
                // Owner info is found by the character's _user_id, and is null when no owner entry
                // matches.
                rental_one.Startup(this._root, this, this.GetRentalUserData(chara_data_ex._user_id), chara_data_ex);
            }

            ScrollControlListBar sclist_bar = this._rental_sclist.GetBar();
            // The bar is optional; when present, it is rescaled after all rows exist.
            if (sclist_bar != null)
            {
                sclist_bar.SetScale();
            }

            // The window is activated only after the list is filled.
            this.gameObject.SetActive(true);
        }

        /***********************************************************
        * @brief Wnd消去タイミング.
        */
        public override void DestoryWnd()
        {
            base.DestoryWnd();

            // アセットを解放.
            GameLib.GameAssetMgr game_asset_mgr = GameLib.GameAssetMgr.GetInstance();
            game_asset_mgr.ReleaseAsset(SubWnd_RentalSelect.ASSET_CTRL_KEY);
        }

        /***********************************************************
        * @brief 主にメニューの初期化.
        */
        public override void StartupMenu()
        {
            // The footer button moves back to the confirm window through MovePrevWnd.
            this._root.SetCustomFooterMenu(() =>
            {
                this.MovePrevWnd();
            }, "フレンドから選手を借りよう");
        }

        /***********************************************************
        * @brief 指定ユーザーIDからレンタルデータを取得する.
        */
        private League2UserInfoData GetRentalUserData(int rental_user_id)
        {
            // Returns the first owner whose id matches, or null.
            for (int i = 0; i < this._rental_user_data_list.Count; ++i)
            {
                League2UserInfoData data = this._rental_user_data_list[i];
                if (data.GetOwnerUserId() == rental_user_id)
                {
                    return data;
                }
            }

            return null;
        }

        /***********************************************************
        * @brief 選手のイメージ画像を設定する.
        */
        public System.Collections.IEnumerator SetDetailWindowCharaImg(GameObject detail_window, StdChara.CharaDataEx chara_data)
        {
            // SetDetailWindow starts this coroutine on this window.
            GameObject navi_chara = Common.GetFindGameObj_formPath(detail_window, "Confirm/NaviChara");
            NaviChara navi_chara_cls = navi_chara.GetComponent<NaviChara>();
            navi_chara_cls.gameObject.SetActive(false);

            // The full character asset is loaded on request and kept hidden until every load
            // under this window's key has ended, so a half-loaded model is never shown.
            GameLib.GameAssetMgr.GetInstance().StartLoadAsset_Chara(this._root, chara_data._chara_id, chara_data._pose, chara_data._costume, SubWnd_RentalSelect.ASSET_CTRL_KEY);
            // The wait covers the whole key, so icon loads still pending under it also delay the
            // image.
            while (GameLib.GameAssetMgr.GetInstance().IsEndLoadAsset(SubWnd_RentalSelect.ASSET_CTRL_KEY) == false)
            {
                yield return 0;
            }
            navi_chara_cls.SetChara(chara_data._chara_id, chara_data._pose, chara_data._costume);
            navi_chara_cls.gameObject.SetActive(true);
        }

        /***********************************************************
        * @brief 選手詳細ウィンドウを設定する.
        */
        public void SetDetailWindow(StdChara.CharaDataEx chara_data, League2UserInfoData user_data)
        {
            // May be null; the cloth name and the first skill slot check it below.
            StdChara.AppearanceData appearance_data = chara_data._now_appearance_data;

            GameObject detail_window = Common.GetFindGameObj_formPath(this.gameObject, "RentalPlayerDetailWindow");
            GameObject Confirm_obj = Common.GetFindGameObj_formPath(this.gameObject, "Confirm");

            GameObject status_owner_info = Common.GetFindGameObj_formPath(detail_window, "Confirm/StatusAndOwnerInfo");
            Common.SetFindTextVal2(status_owner_info, "OwnerInfo/_dytext_owner_name", user_data.GetOwnerName());
            Common.SetFindTextVal2(status_owner_info, "OwnerInfo/_dytext_owner_lv", user_data.GetOwnerLvStr());

            // 画像読み込み
            this.StartCoroutine(this.SetDetailWindowCharaImg(detail_window, chara_data));

            // リーグ情報をセットする.
            string league_str = "";
            if (user_data.isNpc() == true)
            {
                // NPC owners get a fixed placeholder instead of a league name.
                league_str = "????";
            }
            else
            {
                // The deepest division comes from the root's lookup. Without an entry, the league
                // text stays empty.
                League2DivisionDataM deepest_division_m = this._root.GetRentalUserDeepestDivisionM(user_data.GetOwnerUserId());
                if (deepest_division_m != null)
                {
                    GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
                    // The league name is followed directly by the division name, with no
                    // separator.
                    league_str = game_mgr.GetLeagueDataM(deepest_division_m._league_id)._name + deepest_division_m._name;
                }
            }
            Common.SetFindTextVal2(status_owner_info, "OwnerInfo/_dytext_myLeague", league_str);

            // チーム名をセットする.
            Common.SetFindTextVal2(status_owner_info, "OwnerInfo/team_name/_dytext_team_name", user_data.GetOwnerTeamName());

            RarityEmblem rarity_emblem = Common.GetFindGameObj_formPath(status_owner_info, "RentalPlayerStatus/rarity_emblem").GetComponent<RarityEmblem>();
            rarity_emblem.SetRarity(chara_data);

            PresetName preset_name = Common.GetFindGameObj_formPath(status_owner_info, "RentalPlayerStatus/chara_name_set").GetComponent<PresetName>();
            preset_name.SetParam(chara_data);

            PresetParam preset_param = Common.GetFindGameObj_formPath(status_owner_info, "RentalPlayerStatus/status").GetComponent<PresetParam>();
            preset_param.SetParam(chara_data, true, true);

            if (appearance_data != null)
                Common.SetFindTextVal2(status_owner_info, "Cloth/_dytext_skill_name", appearance_data._name);

            GameObject skill_list_and_cloth = Common.GetFindGameObj_formPath(detail_window, "Confirm/SkillListAndCloth");
            // Slot order is the appearance skill, then the venus skill, then learned skills; a
            // null keeps a slot empty. Example: no venus skill and learned ids 10 and -1 give
            // [appearance, null, skill 10, null].
            List<SkillData> skill_data_ary = new List<SkillData>();
            {
                if (appearance_data != null && appearance_data._skill_data != null)
                    skill_data_ary.Add(appearance_data._skill_data);
                else
                    skill_data_ary.Add(null);
                if (chara_data._venus_skill != null)
                {
                    skill_data_ary.Add(chara_data._venus_skill);
                }
                else
                {
                    skill_data_ary.Add(null);
                }
                for (int i = 0; i < chara_data._lern_skill.Count; ++i)
                {
                    // A negative skill id marks an empty learned slot.
                    if (chara_data._lern_skill[i]._skill_id < 0)
                    {
                        skill_data_ary.Add(null);
                    }
                    else
                    {
                        skill_data_ary.Add(chara_data._lern_skill[i]);
                    }
                }
            }
            // Only the first eight entries are shown, and slots past the end of the list are shown
            // empty.
            for (int i = 0; i < 8; ++i)
            {
                GameObject obj = Common.GetFindGameObj_formPath(skill_list_and_cloth, "SkillList/SkillOne " + i);
                SkillData skill_data = null;
                if (obj == null)
                {
                    // A slot object missing from the hierarchy is skipped.
                    continue;
                }
                if (i < skill_data_ary.Count)
                {
                    skill_data = skill_data_ary[i];
                }
                // A filled slot shows rarity, name and, for active skills only, cost text; an
                // empty slot shows its skillone_back object.
                if (skill_data != null)
                {
                    Common.SetActive_OneChild(obj, true);

                    SkillRarityEmblem skill_rarity_emblem = Common.GetFindGameObj_formPath(obj, "skill_rarity_emblem").GetComponent<SkillRarityEmblem>();
                    skill_rarity_emblem.SetType(skill_data, true, SkillRarityEmblem.ICON_TYPE.SMALL);
                    Common.SetFindTextVal2(obj, "_dytext_skill_name", skill_data._skill_name);
                    if (skill_data.IsActive)
                    {
                        Common.SetFindTextVal2(obj, "_dytext_skill_cost", skill_data.ActiveData.GetCostStr());
                    }
                    else
                    {
                        Common.SetFindTextVal2(obj, "_dytext_skill_cost", "");
                    }
                }
                else
                {
                    Common.SetActive_OneChild(obj, false);
                    GameObject one_back = Common.GetFindGameObj_formPath(obj, "skillone_back");
                    one_back.SetActive(true);
                }
            }

            GameObject obj_btn_status = Common.GetFindGameObj(skill_list_and_cloth, "btn_status");
            ButtonAction btn_status = obj_btn_status.GetComponent<ButtonAction>();
            // btn_status and btn_skill swap which of the two panels is active.
            btn_status.SetActionFunction(() =>
            {
                status_owner_info.SetActive(true);
                skill_list_and_cloth.SetActive(false);
            });

            GameObject obj_btn_close = Common.GetFindGameObj(detail_window, "Close");
            ButtonAction btn_close = obj_btn_close.GetComponent<ButtonAction>();
            btn_close.SetActionFunction(() =>
            {
                detail_window.SetActive(false);
            });

            GameObject obj_btn_skill = Common.GetFindGameObj_formPath(detail_window, "Confirm/StatusAndOwnerInfo/btn_skill");
            ButtonAction btn_skill = obj_btn_skill.GetComponent<ButtonAction>();
            btn_skill.SetActionFunction(() =>
            {
                status_owner_info.SetActive(false);
                skill_list_and_cloth.SetActive(true);
            });

            // Every open starts on the status and owner page.
            status_owner_info.SetActive(true);
            skill_list_and_cloth.SetActive(false);
            detail_window.SetActive(true);
        }

        /***********************************************************
        * @brief 選手を選ぶ.
        */
        public void SetRentalCharaData(League2UserInfoData owner_user_data, StdChara.CharaDataEx chara_data)
        {
            // データを設定しに行く.
            this._root.SetSelectRentalChara(owner_user_data, chara_data);

            // デッキをさっ引きなおしに行く.
            this._root.ResetUserDeck();
            // After the reset, the rental character is added to each deck under the current user
            // id, together with its owner.
            List<League2DeckData> deck_data_list = this._root.GetUserDeckDataList();
            for (int i = 0; i < deck_data_list.Count; ++i)
            {
                deck_data_list[i].AddNode_fromCharaDataEx(UserData.GetUserId(), owner_user_data, chara_data);
            }

            // Moves on only after the root and every deck hold the choice.
            this.MoveNextWnd();
        }

        /***********************************************************
        * @brief 次のWndへ移動.
        */
        public override void MoveNextWnd(int param_val = 0, params System.Object[] param_obj_ary)
        {
            SubWnd_TeamEdit subwnd_team_edit = this._root.GetSubWndClass<SubWnd_TeamEdit>();
            subwnd_team_edit.InitWnd(false);

            this._root.SetMoveWnd(subwnd_team_edit);
        }

        /***********************************************************
        * @brief 前のWndへ移動.
        */
        public override void MovePrevWnd(int param_val = 0, params System.Object[] param_obj_ary)
        {
            SubWnd_DivisionConfirm subwnd_division_confirm = this._root.GetSubWndClass<SubWnd_DivisionConfirm>();

            // Going back uses the root's quick move to the confirm window.
            this._root.SetMoveWnd_Quick(subwnd_division_confirm);
        }

        // 外部取得系.
        //=========================================================================
        public List<StdChara.CharaDataEx> GetRentalCharaDataList()
        {
            // Returns the field's list itself, so callers see what the loading coroutine added.
            return this._rental_chara_data_list;
        }
        public List<League2UserInfoData> GetRentalUserDataList()
        {
            return this._rental_user_data_list;
        }
        public League2DivisionDataM GetRentalUserDeepestDivisionM(int user_id)
        {
            // Returns null for an owner id with no entry.
            if (this._rental_user_id_deepest_division_id_map.ContainsKey(user_id) == false)
            {
                return null;
            }

            string division_id_info = this._rental_user_id_deepest_division_id_map[user_id];
            // Parses "league:division", so "3:12" gives league 3 and division 12.
            string[] data_ary = division_id_info.Split(':');
            int league_id = int.Parse(data_ary[0]);
            int division_id = int.Parse(data_ary[1]);
            GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
            League2DivisionDataM division_data_m = game_mgr.GetLeagueDivisionDataM(league_id, division_id);
            if (division_data_m != null)
            {
                // ILinkを外すためにclone()を挟む.
                division_data_m = division_data_m.Clone();
                // ClearILink is applied to the object returned by Clone, and that object is what
                // the caller receives.
                division_data_m.ClearILink();
                return division_data_m;
            }

            return null;
        }
        public List<int> GetFriendIdList()
        {
            // Returns the field's list itself, filled by the loading coroutine.
            return this._friend_user_id_list;
        }
        //=========================================================================
    }
}
