/*
 * Runs the team-edit step of a league or exhibition selection flow. It resolves the user's deck
 * characters, preloads their icons and lists the characters that carry a bonus; on confirmation it
 * fetches an opponent from the server and passes both decks to the game-starting window. The root
 * calls Startup, then InitWnd to resolve deck data, then StartupWnd. StartupWnd's coroutine sets
 * _is_setup once icon and character loading finish, so IsOKStartWnd lets StartWnd proceed. The
 * submit button runs SetSelectOK, which saves the active deck and starts tmp_end_proc; that
 * coroutine branches into the normal, exhibition or team-battle request chains, which share
 * responses through the root's cache and end in MoveNextWnd. Two asset keys keep deck and opponent
 * icons apart from the detail dialog's character model, so each set can be released on its own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace League2Select
{
/// <summary>
/// チーム編成画面（準備）.
/// </summary>
public class SubWnd_TeamEdit : SubWnd, ICharaGetter
{
    /// <summary>アセットコントローラに割り当てるキー名.</summary>
    private const string ASSET_CTRL_KEY = "SubWnd_TeamEdit";

    /// <summary>ルートの参照.</summary>
    private Main_League2Select _root;
    /// <summary>選択チーム画面参照.</summary>
    private SelectTeamEdit _select_team_edit;
    /// <summary>デッキデータリスト参照.</summary>
    private List<League2DeckData> _deck_data_list;
    /// <summary>イベントポイントアップ表示参照.</summary>
    private GameObject _event_up_obj;
    /// <summary>決定ボタンGameObject.</summary>
    private GameObject _btn_submit;
    /// <summary>治療ボタンGameObject.</summary>
    private GameObject _btn_injury;
    /// <summary>
    /// Submit button inside the exhibition-side panel. StartWnd assigns it next to _btn_submit, and
    /// the change-team callback toggles both together, so whichever panel is visible shows the same
    /// state.
    /// </summary>
    private GameObject _btn_submit_exhibition;
    /// <summary>
    /// Injury button inside the exhibition-side panel. It is toggled opposite to the submit
    /// buttons, and its inner btn_game_start opens the treatment scene.
    /// </summary>
    private GameObject _btn_injury_exhibition;

    /// <summary>スペシャルキャラリスト.</summary>
    private GameObject _sp_chara_list_obj;
    /// <summary>スクロールコントロール.</summary>
    private ScrollControlList _scroll_ctrl_list = null;

    /// <summary>キャラ情報画像コルーチン.</summary>
    private Coroutine _coroutine_load_char_sp_info = null;

    /// <summary>セットアップフラグ.</summary>
    private bool _is_setup = false;

    /// <summary>チーム対抗戦マッチング成立フラグ.</summary>
    private bool _is_team_btl_matched = false;

    /// <summary>
    /// メイン側をセットアップします.
    /// </summary>
    /// <param name="root">ルートの参照.</param>
    public void Startup(Main_League2Select root)
    {
        // Must run before InitWnd, because every other method dereferences _root.
        _root = root;
    }

    /// <summary>
    /// ウィンドウ初期化.
    /// </summary>
    public void InitWnd(bool is_exhibition = false)
    {
        // Cleared so that IsOKStartWnd reports false until tmp_startup_loading completes again for
        // this opening of the window.
        _is_setup = false;

        // デッキデータリスト取得.
        _deck_data_list = _root.GetUserDeckDataList();

        // スペシャルキャラ一覧をセットアップ.
        _sp_chara_list_obj = Common.GetFindGameObj_formPath(gameObject, "LeagueSpCharaList");

        // デッキデータリスト初期化.
        for (int i = 0; i < _deck_data_list.Count; i++)
        {
            // Resolution has to happen before tmp_startup_loading runs, because icon loading reads
            // GetCharaDataEx from each node and skips nodes where it is null.
            League2DeckData deck_data = _deck_data_list[i];

            // Passing this as the ICharaGetter routes every character lookup through
            // GetCharaDataEx below, which forwards to the root's owned-character data.
            deck_data.ResolveCharaDataEx_usingICharaGetter(this);
        }

    }

    /// <summary>
    /// ウィンドウ開始.
    /// </summary>
    public override void StartupWnd()
    {
        // Hosted on the root rather than on this component. Unity does not start a coroutine on an
        // inactive object, and this window's own object is activated only later, in StartWnd.
        _root.StartCoroutine(tmp_startup_loading());
    }

    /// <summary>
    /// ウィンドウ開始ローディング.
    /// </summary>
    /// <returns>The startup loading.</returns>
    private IEnumerator tmp_startup_loading()
    {
        // The game manager is used only for the second wait, on league character data.
        GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
        GameLib.GameAssetMgr asset_mgr = GameLib.GameAssetMgr.GetInstance();

        // デッキに含まれるキャラのアイコンロード開始.
        for (int i = 0; i < _deck_data_list.Count; i++)
        {
            League2DeckData deck_data = _deck_data_list[i];

            // Queues one icon load per filled deck slot, all registered under ASSET_CTRL_KEY so
            // that a single completion check covers them.
            tmp_StartLoadAsset_fromDeckData(deck_data);
        }

        // Polled once per frame until every icon queued under ASSET_CTRL_KEY has finished loading.
        while(asset_mgr.IsEndLoadAsset(ASSET_CTRL_KEY) == false)
        {
            yield return null;
        }

        // キャラデータロード待ちループ.
        while (game_mgr.IsLoading_CharaLeague())
        {
            // Second wait: league character data tracked by the game manager must also finish
            // before the window may start.
            yield return null;
        }

        // フレーム終了待ち.
        yield return null;

        // Set only after both waits and one extra frame. IsOKStartWnd returns this flag to gate
        // StartWnd.
        _is_setup = true;

        // Ends the coroutine explicitly; nothing else runs after the flag is set.
        yield break;
    }

    /// <summary>
    /// ウィンドウ開始直前チェック.
    /// </summary>
    public override bool IsOKStartWnd()
    {
        // Stays false from InitWnd until tmp_startup_loading completes.
        return _is_setup;
    }

    //------------------------------------------------------------------------
    // スペシャルキャラ関連.
    //------------------------------------------------------------------------
    /// <summary>
    /// スペシャルキャラ一覧をセットアップ（通常リーグ・イベント）.
    /// </summary>
    private void tmp_StartupSpCharaListDlg()
    {
        // In exhibition mode this getter returns the exhibition id. The manager id is built with
        // the NORMAL type and a fixed trailing 0 either way.
        int league_id = _root.GetSelectLeagueId_OR_ExhibitionId();
        int division_id = _root.GetSelectDivisionId();
        string league_man_id = LeagueGame2.LeagueUtil.CreateLeagueManId(LEAGUE_TYPE.NORMAL, league_id, division_id, 0);

        GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();

        // スペシャルキャラ一覧ボタン非表示.
        GameObject scp_btn = Common.GetFindGameObj_formPath(gameObject, "LeagueSpCharaBtn/btn_team_btl");
        // Both list buttons start hidden. This normal variant can show only the plain button
        // later, so the team-battle button stays hidden here.
        scp_btn.SetActive(false);

        // スペシャルキャラ一覧ボタン非表示.
        GameObject scp_btn2 = Common.GetFindGameObj_formPath(gameObject, "LeagueSpCharaBtn/btn");
        // Re-shown further down only if at least one bonus character is active.
        scp_btn2.SetActive(false);

        // Without league master data the method returns with both buttons hidden and the scroll
        // list left exactly as a previous opening built it.
        League2DataM league_data_m = game_mgr.GetLeagueDataM(league_id);
        if (league_data_m == null)
        {
            // The early return skips the list rebuild, so any old nodes remain under the hidden
            // list object.
            return;
        }

        // 有効中のスペシャルキャラクターリストを取得する.
        List<Event2LeagueCharaSpDataM> scp_list = game_mgr.GetEventLeagueCharaSpDataMList_fromLeagueManId(league_data_m._event_id, league_man_id, CHARA_SP_EFFECT_ID.EV_POINT);

        // スペシャルキャラ一覧ボタンセットアップ.
        ButtonAction btn_action = Common.Add_OR_GetComponent<ButtonAction>(scp_btn2);

        // The open action is attached even when the list is empty; in that case the button simply
        // stays hidden.
        btn_action.SetActionFunction(() =>
        {
            // ボタンを押したら開く
            _sp_chara_list_obj.SetActive(true);
        });

        // The button appears only when the bonus list for this league has at least one entry.
        if (scp_list.Count > 0)
        {
            scp_btn2.SetActive(true);
        }

        // スクロールセットアップ.
        GameObject root_scroll_obj = Common.GetFindGameObj_formPath(_sp_chara_list_obj, "Scroll/ScrollList");
        // Scroll lookups walk a fixed child path under the bonus list object; a renamed child
        // breaks these path lookups.
        GameObject list_cam_obj = Common.GetFindGameObj_formPath(root_scroll_obj, "Tab1/List Camera");
        ScrollControlListCamera list_cam = Common.Add_OR_GetComponent<ScrollControlListCamera>(list_cam_obj);

        GameObject root_obj = Common.GetFindGameObj_formPath(root_scroll_obj, "Tab1/Window/List/List");

        // Add_OR_GetComponent reuses the component on later openings instead of stacking a second
        // one.
        _scroll_ctrl_list = Common.Add_OR_GetComponent<ScrollControlList>(root_obj);
        // Removes nodes and renderers from a previous opening, so re-entering StartWnd rebuilds
        // the list instead of appending duplicates.
        _scroll_ctrl_list.RemoveObjectList();
        _scroll_ctrl_list.ClearRendererList();

        // Camera and list are linked in both directions so scrolling input reaches the list.
        list_cam.SetTarget(_scroll_ctrl_list);
        _scroll_ctrl_list.SetCamera(list_cam);

        // Resets the count; the loop uses GetNum as the next slot index. For example, the first
        // node goes to slot 0, the count becomes 1, and the second node goes to slot 1.
        _scroll_ctrl_list.SetNum(0);

        // 画面一覧を閉じるボタンセットアップ.
        GameObject close_btn_obj = Common.GetFindGameObj_formPath(_sp_chara_list_obj, "close");
        ButtonAction close_cls = Common.Add_OR_GetComponent<ButtonAction>(close_btn_obj);

        // Closing only hides the panel; the nodes stay in the list until the next rebuild.
        close_cls.SetActionFunction(() =>
        {
            // ボタンを押したら閉じる
            _sp_chara_list_obj.SetActive(false);
        });

        // Template node kept under the root's Items; each bonus entry gets its own clone.
        GameObject sp_chara_node_obj = Common.GetFindGameObj_formPath(_root.gameObject, "Items/LeagueSpCharaNode");
        for (int i = 0; i < scp_list.Count; i++)
        {
            Event2LeagueCharaSpDataM chara_sp_data_m = scp_list[i];

            // Master data supplies the name, furigana and rarity. The owned-character data is read
            // only when the user has the character.
            GameLib.CharaMasterData chara_data_m = game_mgr.GetCharaMasterData(chara_sp_data_m.GetCharaId());
            StdChara.CharaDataEx chara_data_ex = game_mgr.GetCharaData_fromCharaId(chara_sp_data_m.GetCharaId());

            // The clone is filled and activated before it is handed to the scroll list.
            GameObject node_obj = GameObject.Instantiate(sp_chara_node_obj);

            // セットアップ.
            tmp_SetupSpCharaListNode(node_obj, chara_sp_data_m, chara_data_m, chara_data_ex);

            // Activated explicitly, so the clone shows whatever the template's active state was.
            node_obj.SetActive(true);

            // Assigns the clone to the current slot before AddNum advances the count. The -1f
            // arguments are passed as given.
            _scroll_ctrl_list.SetObjectParam(ref node_obj, _scroll_ctrl_list.GetNum());
            _scroll_ctrl_list.AddNum(node_obj, -1f, -1f);
        }

        // The bar is rescaled once after all nodes are added, so its size reflects the final entry
        // count.
        _scroll_ctrl_list.GetBar().SetScale();
    }

    /// <summary>
    /// スペシャルキャラ一覧をセットアップ（チーム対抗戦）.
    /// </summary>
    private void tmp_StartupSpCharaListDlg_TeamBtl()
    {
        // Here the id is treated as an exhibition id and used as the key for team-battle master
        // data.
        int exhibition_id = _root.GetSelectLeagueId_OR_ExhibitionId();

        GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();

        // スペシャルキャラ一覧ボタン非表示.
        GameObject scp_btn = Common.GetFindGameObj_formPath(gameObject, "LeagueSpCharaBtn/btn");
        // Mirror of the normal variant: the plain button stays hidden, and only the team-battle
        // button can reappear.
        scp_btn.SetActive(false);

        // スペシャルキャラ一覧ボタン非表示.
        GameObject scp_btn2 = Common.GetFindGameObj_formPath(gameObject, "LeagueSpCharaBtn/btn_team_btl");
        // Shown again below only when the selected team has bonus characters.
        scp_btn2.SetActive(false);

        // Without team-battle master data the method returns with both buttons hidden and the old
        // list left in place.
        TeamBtlDataM tb_data_m = game_mgr.GetTeamBtlDataM(exhibition_id);
        if (tb_data_m == null)
        {
            return;
        }

        // Instance data for this exhibition supplies the team the user chose, which narrows the
        // bonus list.
        TeamBtlDataI tb_data_i = _root.GetTeamBtlDataI(exhibition_id);

        // 有効中のスペシャルキャラクターリストを取得する.
        List<TeamBtlCharaSpDataM> scp_list = game_mgr.GetTeamBtlCharaSpDataMList(exhibition_id, tb_data_i.GetSelectTeamId());

        // スペシャルキャラ一覧ボタンセットアップ.
        ButtonAction btn_action = Common.Add_OR_GetComponent<ButtonAction>(scp_btn2);

        // The open action is bound even for an empty list; the button just stays hidden then.
        btn_action.SetActionFunction(() =>
        {
            // ボタンを押したら開く
            _sp_chara_list_obj.SetActive(true);
        });

        // The button shows only when at least one bonus character applies to the chosen team.
        if (scp_list.Count > 0)
        {
            scp_btn2.SetActive(true);
        }

        // スクロールセットアップ.
        GameObject root_scroll_obj = Common.GetFindGameObj_formPath(_sp_chara_list_obj, "Scroll/ScrollList");
        GameObject list_cam_obj = Common.GetFindGameObj_formPath(root_scroll_obj, "Tab1/List Camera");
        ScrollControlListCamera list_cam = Common.Add_OR_GetComponent<ScrollControlListCamera>(list_cam_obj);

        GameObject root_obj = Common.GetFindGameObj_formPath(root_scroll_obj, "Tab1/Window/List/List");

        // Reuses the scroll component from earlier openings.
        _scroll_ctrl_list = Common.Add_OR_GetComponent<ScrollControlList>(root_obj);
        // Clears the previous list so that nodes from the normal variant or an earlier team are
        // not kept.
        _scroll_ctrl_list.RemoveObjectList();
        _scroll_ctrl_list.ClearRendererList();

        list_cam.SetTarget(_scroll_ctrl_list);
        _scroll_ctrl_list.SetCamera(list_cam);

        // Restarts slot numbering at 0 for the loop below.
        _scroll_ctrl_list.SetNum(0);

        // 画面一覧を閉じるボタンセットアップ.
        GameObject close_btn_obj = Common.GetFindGameObj_formPath(_sp_chara_list_obj, "close");
        ButtonAction close_cls = Common.Add_OR_GetComponent<ButtonAction>(close_btn_obj);

        close_cls.SetActionFunction(() =>
        {
            // ボタンを押したら閉じる
            _sp_chara_list_obj.SetActive(false);
        });

        // Uses the same template node as the normal variant; the node setup tells the two kinds
        // apart by data type.
        GameObject sp_chara_node_obj = Common.GetFindGameObj_formPath(_root.gameObject, "Items/LeagueSpCharaNode");
        for (int i = 0; i < scp_list.Count; i++)
        {
            TeamBtlCharaSpDataM chara_sp_data_m = scp_list[i];

            GameLib.CharaMasterData chara_data_m = game_mgr.GetCharaMasterData(chara_sp_data_m.GetCharaId());
            StdChara.CharaDataEx chara_data_ex = game_mgr.GetCharaData_fromCharaId(chara_sp_data_m.GetCharaId());

            // Each entry gets its own clone of the template.
            GameObject node_obj = GameObject.Instantiate(sp_chara_node_obj);

            // セットアップ.
            tmp_SetupSpCharaListNode(node_obj, chara_sp_data_m, chara_data_m, chara_data_ex);

            // Activated regardless of the template's state.
            node_obj.SetActive(true);

            _scroll_ctrl_list.SetObjectParam(ref node_obj, _scroll_ctrl_list.GetNum());
            // Advances the count after the slot is assigned, so slots are numbered 0, 1, 2 in list
            // order.
            _scroll_ctrl_list.AddNum(node_obj, -1f, -1f);
        }

        // Rescaled after the loop so the bar matches the final entry count.
        _scroll_ctrl_list.GetBar().SetScale();
    }

    /// <summary>
    /// スペシャルキャラ一覧ノードのセットアップ.
    /// </summary>

    private void tmp_SetupSpCharaListNode(GameObject node_obj, CharaSpDataM_IF chara_sp_data_m, GameLib.CharaMasterData chara_data_m, StdChara.CharaDataEx chara_data_ex)
    {
        // Without master data the clone is left as a copy of the template. The caller still
        // activates it and adds it to the list.
        if (chara_data_m == null)
        {
            return;
        }

        // 基本情報取得.
        bool is_get = chara_sp_data_m.IsCalcUserGet();

        // Pose and costume ids feed the appearance lookup. costume_data may be null and is used
        // only in the non-general branch.
        int pose_id = chara_sp_data_m.GetPoseId();
        int costume_id = chara_sp_data_m.GetCostumeId();

        GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
        StdChara.AppearanceData costume_data = null;
        costume_data = game_mgr.GetAppearanceData(chara_sp_data_m.GetCharaId(), pose_id, costume_id);

        // キャラ名.
        Common.SetFindTextVal2(node_obj, "chara_name_set/texts/_dytext_name", chara_data_m._name);
        // Furigana is written here for both the owned and the not-owned case.
        Common.SetFindTextVal2(node_obj, "chara_name_set/texts/_dytext_furigana", chara_data_m._furigana);

        // Entries flagged as general show ALL in white. Specific entries show the costume name in
        // red.
        if (chara_sp_data_m.IsGeneralPoseCostumeId())
        {
            // 衣装名.
            GameObject costume_obj = Common.GetFindGameObj_formPath(node_obj, "chara_name_set/texts/_dytext_costume");

            // GetComponent here requires the costume text object to already carry a TextUnit.
            TextUnit costume_text = costume_obj.GetComponent<TextUnit>();
            costume_text.SetColor(Color.white);
            costume_text.SetText("ALL");
        }
        else
        {
            // 衣装名.
            GameObject costume_obj = Common.GetFindGameObj_formPath(node_obj, "chara_name_set/texts/_dytext_costume");

            TextUnit costume_text = costume_obj.GetComponent<TextUnit>();
            // Opaque red marks a costume-specific bonus.
            costume_text.SetColor(new Color(1.0f, 0.0f, 0.0f, 1.0f));
            // When the appearance lookup fails, the costume text keeps the template's content.
            if (costume_data != null)
            {
                costume_text.SetText(costume_data._name);
            }
        }


        // 閲覧済みかフラグ.
        GameObject is_view_sp_chara_obj = Common.GetFindGameObj_formPath(node_obj, "chara_name_set/texts/lv");
        // This label and the level label are mutually exclusive: level for owned characters, the
        // not-owned label otherwise.
        GameObject is_view_sp_chara_not_get_obj = Common.GetFindGameObj_formPath(node_obj, "chara_name_set/texts/text_not_get");


        // chara_data_ex is dereferenced only in the owned branch, so it may be null for characters
        // the user lacks.
        if (is_get)
        {
            // キャラの恒常Lvを表示.
            is_view_sp_chara_obj.SetActive(true);

            // ボーナスポイント.
            int bonus_val = chara_sp_data_m.GetBonusVal(chara_data_ex._rarity, 1f);
            // The owned character's own rarity feeds the bonus, with a multiplier of 1f.
            tmp_SetupSpCharaListNode_PointVal(node_obj, chara_sp_data_m, bonus_val, is_get);
            // The level comes from the user's copy of the character, not from master data.
            Common.SetFindTextVal2(is_view_sp_chara_obj, "_dytext_lv", chara_data_ex._lv.ToString());
            is_view_sp_chara_not_get_obj.SetActive(false);
        }
        else
        {
            // Furigana is set from master data in this branch as well.
            Common.SetFindTextVal2(node_obj, "chara_name_set/texts/_dytext_furigana", chara_data_m._furigana);

            is_view_sp_chara_obj.SetActive(false);
            is_view_sp_chara_not_get_obj.SetActive(true);
            // The user lacks the character, so master rarity is used. The point setup then masks
            // the value as ??.
            int bonus_val = chara_sp_data_m.GetBonusVal(chara_data_m._rarity, 1f);
            tmp_SetupSpCharaListNode_PointVal(node_obj, chara_sp_data_m, bonus_val, is_get);
        }

        //---------------------------------------
        // 詳細ボタン
        //---------------------------------------
        GameObject detail_btn_obj = Common.GetFindGameObj_formPath(node_obj, "btn_detail");
        ButtonAction detail_btn = Common.Add_OR_GetComponent<ButtonAction>(detail_btn_obj);
        // The lambda captures this node's own three data objects, so each detail button opens the
        // dialog for its own character.
        detail_btn.SetActionFunction((() =>
        {
            // Opens the detail dialog, which also restarts the character model load.
            SetDetailDlg(chara_sp_data_m, chara_data_m, chara_data_ex);
        }));
    }
    
    /// <summary>
    /// ポイント表示のセットアップ.
    /// </summary>
    private void tmp_SetupSpCharaListNode_PointVal(GameObject node_obj, CharaSpDataM_IF chara_sp_data_m, int bonus_val,bool is_get)
    {
        // 元になったオブジェクトのタイプで判定.
        if (chara_sp_data_m.GetType() == typeof(Event2LeagueCharaSpDataM))
        {
            // Event bonuses show as a percentage.
            string bonus_val_string = bonus_val.ToString();
            // For a character the user lacks, the number is replaced. For example, an owned bonus
            // of 20 shows +20 %, and a not-owned one shows +?? %.
            if (!is_get)
            {
                bonus_val_string = "??";
            }

            // Label text for the event-point variant; the three texts are written together so no
            // stale label remains from a reused node.
            Common.SetFindTextVal2(node_obj, "chara_name_set/texts/bonus/_dytext_Pt_name", "イベントPt");
            Common.SetFindTextVal2(node_obj, "chara_name_set/texts/bonus/_text_bonus", "+" + bonus_val_string);
            Common.SetFindTextVal2(node_obj, "chara_name_set/texts/bonus/text_Pt", "%");
        }
        else if (chara_sp_data_m.GetType() == typeof(TeamBtlCharaSpDataM))
        {
            // チームポイント倍率を掛ける.
            int exhibition_id = _root.GetSelectExhibitionId();
            // Both team-battle records are looked up by the same exhibition id that StartWnd uses
            // for its rate.
            TeamBtlDataW tb_data_w = _root.GetTeamBtlDataW(exhibition_id);
            TeamBtlDataI tb_data_i = _root.GetTeamBtlDataI(exhibition_id);

            // Rate of the team the user selected; StartWnd gives SelectTeamEdit the same value.
            float bonus_coefficient = tb_data_w.GetTeamPointRate(tb_data_i.GetSelectTeamId());

            // The cast truncates toward zero. For example, a bonus of 15 with rate 1.5 gives 22.5,
            // which becomes 22. The scaling happens before masking, so the not-owned case still
            // shows ??.
            bonus_val = (int)(bonus_val * bonus_coefficient);

            string bonus_val_string = bonus_val.ToString();
            if (!is_get)
            {
                bonus_val_string = "??";
            }

            // Team-battle bonuses are flat points, shown with the Pt unit instead of %.
            Common.SetFindTextVal2(node_obj, "chara_name_set/texts/bonus/_dytext_Pt_name", "ボーナスPt");
            Common.SetFindTextVal2(node_obj, "chara_name_set/texts/bonus/_text_bonus", "+" + bonus_val_string);
            Common.SetFindTextVal2(node_obj, "chara_name_set/texts/bonus/text_Pt", "Pt");
        }
        else
        {
            // Any other implementation of the data interface blanks all three bonus texts.
            Common.SetFindTextVal2(node_obj, "chara_name_set/texts/bonus/_dytext_Pt_name", string.Empty);
            Common.SetFindTextVal2(node_obj, "chara_name_set/texts/bonus/_text_bonus", string.Empty);
            Common.SetFindTextVal2(node_obj, "chara_name_set/texts/bonus/text_Pt", string.Empty);
        }
    }

    /// <summary>
    /// キャラ情報画像を破棄.
    /// </summary>
    private void DeleteCharaSpInfoImg()
    {
        // Stops a pending model load before its assets are released, so that routine cannot later
        // place a character into the dialog from a released load.
        if (_coroutine_load_char_sp_info != null)
        {
            // Stopped on this component, matching the StartCoroutine call in SetDetailDlg that
            // started it.
            StopCoroutine(_coroutine_load_char_sp_info);
            // Nulled so a repeated call does not try to stop the same routine again.
            _coroutine_load_char_sp_info = null;
        }

        GameLib.GameAssetMgr asset_mgr = GameLib.GameAssetMgr.GetInstance();

        // Releases only the detail-model key; deck and opponent icons under ASSET_CTRL_KEY stay
        // loaded.
        asset_mgr.ReleaseAsset(ASSET_CTRL_KEY2);
    }

    //------------------------------------------------------------------------
    // メイン側からの呼び出し関数.
    //------------------------------------------------------------------------
    /// <summary>キャラ情報画像を読み込むアセットコントローラのキー名.</summary>
    private const string ASSET_CTRL_KEY2 = "SubWnd_TeamEdit_CharaSP";
    /// <summary>
    /// キャラクター詳細ダイアログ.
    /// </summary>
    /// <param name="chara_sp_data_m">スペシャルキャラデータ.</param>
    /// <param name="chara_data_m">キャラマスタデータ.</param>
    /// <param name="chara_data_ex">所持キャラデータ.</param>
    public void SetDetailDlg(CharaSpDataM_IF chara_sp_data_m, GameLib.CharaMasterData chara_data_m, StdChara.CharaDataEx chara_data_ex)
    {
        // 基本情報取得.
        int chara_id = chara_sp_data_m.GetCharaId();

        // Pose and costume select the appearance whose name is shown as the costume label.
        int pose_id = chara_sp_data_m.GetPoseId();
        int costume_id = chara_sp_data_m.GetCostumeId();
        int rarity = chara_data_m._rarity;

        // Decides whether owned stats or master values fill the dialog.
        bool is_get = chara_sp_data_m.IsCalcUserGet();

        GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
        StdChara.AppearanceData costume_data = null;
        // May return null; the costume text is then left unchanged.
        costume_data = game_mgr.GetAppearanceData(chara_id, pose_id, costume_id);

       //-------------------------------------
        // 全体.
        //-------------------------------------
        GameObject detail_window = Common.GetFindGameObj_formPath(gameObject, "LeagueSpCharaDetailDlg");

        // キャラ情報一覧.
        GameObject confirm_info_obj = Common.GetFindGameObj_formPath(gameObject, "Confirm");

        // キャラステータスエリア.
        GameObject chara_status_obj = Common.GetFindGameObj_formPath(detail_window, "Confirm/StatusAndOwnerInfo");

        //-------------------------------------
        // キャラステータス.
        //-------------------------------------
        DeleteCharaSpInfoImg();
        // Any earlier load is stopped and released first. The new routine is stored so the next
        // call or DestoryWnd can cancel it.
        _coroutine_load_char_sp_info = StartCoroutine(SetDetailWindowCharaImg(detail_window, chara_sp_data_m,chara_data_m,chara_data_ex));

        // レアリティ.
        RarityEmblem rarity_em = Common.GetFindGameObj_formPath(chara_status_obj, "CharaStatus/rarity_emblem").GetComponent<RarityEmblem>();

        // 名前.
        PresetName name = Common.GetFindGameObj_formPath(chara_status_obj, "CharaStatus/chara_name_set").GetComponent<PresetName>();

        // ステータス.
        PresetParam param = Common.GetFindGameObj_formPath(chara_status_obj, "CharaStatus/status").GetComponent<PresetParam>();

        // 名前.
        name.SetName(chara_data_m._name);
        // Name and furigana come from master data whether or not the character is owned.
        name.SetFurigana(chara_data_m._furigana);

        // Same rule as the list node: general entries show ALL. When neither condition holds, the
        // cloth text keeps whatever the previous dialog set.
        if (chara_sp_data_m.IsGeneralPoseCostumeId())
        {
            // 衣装名.
            Common.SetFindTextVal2(chara_status_obj, "Cloth/_dytext_skill_name", "ALL");
        }
        else if (costume_data != null)
        {
            // 衣装名.
            Common.SetFindTextVal2(chara_status_obj, "Cloth/_dytext_skill_name", costume_data._name);
        }

        // Owned characters show their own rarity, level, experience and parameters. Otherwise
        // master rarity is shown, the level is hidden and the parameters are set to unknown.
        if (is_get)
        {
            // レアリティ.
            rarity_em.SetRarity(chara_data_ex._rarity);

            // Lvと経験値.
            name.SetEnableLv(true);
            // Experience, level and maximum level all come from the user's copy.
            name.SetLvExp(chara_data_ex._exp, chara_data_ex._lv, chara_data_ex._max_lv);

            // ステータス.
            param.SetParam(chara_data_ex, true, true);
        }
        else
        {
            // レアリティ.
            rarity_em.SetRarity(chara_data_m._rarity);

            // Lvと経験値は未取得の場合,設定しない.
            name.SetEnableLv(false);
            // The status panel shows an unknown state instead of numbers.
            param.SetParam_Unknown();
        }

        //-------------------------------------
        // 閉じるボタン.
        //-------------------------------------
        GameObject window_close_btn_obj = Common.GetFindGameObj(detail_window, "Close");
        // Plain GetComponent, so the Close object must already carry a ButtonAction; it is found
        // by name with GetFindGameObj rather than by path.
        ButtonAction window_close_ba = window_close_btn_obj.GetComponent< ButtonAction>();
        // Closing only hides the dialog; the model assets stay loaded until the next detail open
        // or DestoryWnd.
        window_close_ba.SetActionFunction(() =>
        {
            // 詳細ウィンドウを閉じる.
            detail_window.SetActive(false);
        });

        // Re-activated each time in case the status area was hidden elsewhere.
        chara_status_obj.SetActive(true);

        // 詳細ウィンドウを開く.
        detail_window.SetActive(true);
    }

    /// <summary>
    /// Loads the character model for the detail dialog in two awaited stages and then shows it;
    /// SetDetailDlg starts it and DeleteCharaSpInfoImg can stop it midway.
    /// </summary>
    public IEnumerator SetDetailWindowCharaImg(GameObject detail_window, CharaSpDataM_IF chara_sp_data_m,GameLib.CharaMasterData chara_data_m,StdChara.CharaDataEx chara_data)
    {
        GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
        GameLib.GameAssetMgr asset_mgr = GameLib.GameAssetMgr.GetInstance();

        // The model stays hidden while loading, so the previous character is not shown under the
        // new name.
        GameObject navi_chara = Common.GetFindGameObj_formPath(detail_window, "Confirm/NaviChara");
        NaviChara navi_chara_cls = navi_chara.GetComponent<NaviChara>();
        navi_chara_cls.gameObject.SetActive(false);

        int chara_id = chara_sp_data_m.GetCharaId();
        // General entries keep pose and costume at 0; specific entries overwrite both below.
        int pose = 0; 
        int costume = 0;

        // 汎用ポーズ、コスチュームの場合はデフォルトのキャラの衣装を取得する.
        if (chara_sp_data_m.IsGeneralPoseCostumeId() == false)
        {
            pose = chara_sp_data_m.GetPoseId();
            costume = chara_sp_data_m.GetCostumeId();
        }

        // First stage: assets to disk under ASSET_CTRL_KEY2. The memory stage below starts only
        // after this one reports done.
        asset_mgr.StartLoadAsset_Chara_ToDisk(chara_id, pose, costume, ASSET_CTRL_KEY2);

        while (asset_mgr.IsEndLoadAsset(ASSET_CTRL_KEY2) == false)
        {
            yield return null;
        }

        // Second stage loads the same character into memory, hosted on the root.
        asset_mgr.StartLoadAsset_Chara_ToMemory(_root, chara_id, pose, costume, ASSET_CTRL_KEY2);

        while (asset_mgr.IsEndLoadAsset(ASSET_CTRL_KEY2) == false)
        {
            yield return null;
        }

        // Uses the computed pose and costume, so general entries are displayed with the zeros set
        // above.
        navi_chara_cls.SetChara(chara_sp_data_m.GetCharaId(),pose,costume);
        navi_chara_cls.gameObject.SetActive(true);

        // Cleared at the natural end, so DeleteCharaSpInfoImg does not stop an already finished
        // routine.
        _coroutine_load_char_sp_info = null;
    }


    /// <summary>
    /// ウィンドウ表示.
    /// </summary>
    public override void StartWnd()
    {
        // Read in every mode but used here only to test whether the flow is a team battle.
        int exhibision_id = _root.GetSelectExhibitionId();

        // スペシャルキャラリストを非表示に.
        _sp_chara_list_obj.SetActive(false);

        // セットアップ.
        const string OBJ_SELECT_TEAM_EDIT_PATH = "SelectTeamEdit";
        // The path constant is reused below to find the event-point-up marker under the same
        // object.
        GameObject select_team_edit_obj = Common.GetFindGameObj_formPath(gameObject, OBJ_SELECT_TEAM_EDIT_PATH);

        // Outside team battles, tb_i stays null and the rate stays 1.0, so SelectTeamEdit receives
        // a neutral multiplier.
        TeamBtlDataI tb_i = null;
        TeamBtlDataW tb_w = null;
        float team_point_rate = 1.0f;
        if (League2Util.IsTeamBtlId(exhibision_id) == true)
        {
            tb_i = _root.GetTeamBtlDataI(exhibision_id);
            tb_w = _root.GetTeamBtlDataW(exhibision_id);

            TEAM_BTL_TEAM_ID tb_team_id = tb_i.GetSelectTeamId();
            // Same team rate that tmp_SetupSpCharaListNode_PointVal applies to bonus values.
            team_point_rate = tb_w.GetTeamPointRate(tb_team_id);
        }

        _select_team_edit = Common.Add_OR_GetComponent<SelectTeamEdit>(select_team_edit_obj);
        // Startup comes before the setters and before StartWnd on the component.
        _select_team_edit.Startup();
        _select_team_edit.SetTeamBtlDataI(tb_i, team_point_rate);
        // Tapping a slot opens the root's detail window with that character and a zero-based
        // formation position.
        _select_team_edit.SetClickPressedAction((TeamEditNode team_edit_node) =>
        {
            // 何か選択されたらキャラデータ取得.
            League2DeckNode deck_node = team_edit_node.GetDeckNode();

            // Stays -1 when the deck index is 11 or more or when the position id contains no
            // "position" text.
            int position = -1;

            // ポジション取得.
            if (deck_node._deck_index < 11)
            {
                // The formation belongs to the deck that owns the tapped node.
                TeamEditTeam team_edit_team = team_edit_node.GetTeamEditTeam();
                League2DeckData deck_data = team_edit_team.GetDeckData();

                GameLib.FormationMasterData.NODE formation_data = deck_data.GetFormationData();
                // Formation position indices are one higher than deck indices: deck index 0 asks
                // for position index 1.
                string position_temp = formation_data.GetPositionId_fromPositionIndex(deck_node._deck_index + 1);
                if (position_temp.IndexOf("position") != -1)
                {
                    // Drops the eight characters of "position" and makes the number zero-based.
                    // For example, "position3" gives 3, then 3 − 1 = 2.
                    position = int.Parse(position_temp.Substring("position".Length)) - 1;
                }
            }

            // May receive a null character for an empty slot, along with position -1 where none
            // was found.
            _root.SetDetailWindow(deck_node.GetCharaDataEx(), position);
        });

        // Runs when the shown team changes and switches between the submit and injury buttons.
        _select_team_edit.SetChangeTeamAction((TeamEditTeam team_edit_team) =>
        {
            League2DeckData deck_data = team_edit_team.GetDeckData();
            List<League2DeckNode> deck_node_list = deck_data.GetNodeList();

            // 負傷している場合、決定ボタンの表示を切り替える.
            bool is_injury_mode = false;
            // One injured member is enough; the loop stops at the first one found.
            for (int i = 0; i < deck_node_list.Count; i++)
            {
                if (deck_node_list[i].IsInjury())
                {
                    is_injury_mode = true;
                    break;
                }
            }

            // Both the normal and the exhibition button sets are toggled, whichever panel is
            // visible. The callback relies on the button fields that are assigned later in
            // StartWnd.
            if (is_injury_mode)
            {
                _btn_submit.SetActive(false);
                _btn_submit_exhibition.SetActive(false);
                _btn_injury.SetActive(true);
                _btn_injury_exhibition.SetActive(true);
            }
            else
            {
                _btn_submit.SetActive(true);
                _btn_submit_exhibition.SetActive(true);
                _btn_injury.SetActive(false);
                _btn_injury_exhibition.SetActive(false);
            }

            // 編成内容が変わったのでキャッシュデータ消去.
            _root.RemoveCacheData(GetMatchingPhpResponsCacheKey());
        });


        // イベントポイントアップ表示取得.
        _event_up_obj = Common.GetFindGameObj_formPath(gameObject, OBJ_SELECT_TEAM_EDIT_PATH + "/eventPointUp");

        // 決定ボタンセットアップ.
        GameObject right_obj = Common.GetFindGameObj_formPath(gameObject, "right");
        // Exactly one of the two right-hand panels is active, chosen by exhibition mode.
        GameObject right_exhibition_obj = Common.GetFindGameObj_formPath(gameObject, "right_exhibition");

        if (_root.IsExhibitionMode())
        {
            right_obj.SetActive(false);
            right_exhibition_obj.SetActive(true);
        }
        else
        {
            right_obj.SetActive(true);
            right_exhibition_obj.SetActive(false);
        }

        // Buttons are looked up under both panels, so the change-team callback can toggle either
        // set.
        _btn_submit = Common.GetFindGameObj_formPath(right_obj, "btn_submit");
        _btn_submit_exhibition = Common.GetFindGameObj_formPath(right_exhibition_obj, "btn_submit");

        _btn_injury = Common.GetFindGameObj_formPath(right_obj, "_case_injury");
        // Injury objects are containers; their inner btn_game_start carries the action.
        _btn_injury_exhibition = Common.GetFindGameObj_formPath(right_exhibition_obj, "_case_injury");


        //------------------------
        // 決定ボタン.
        //------------------------
        ButtonAction.DelegateFunc ok_act = (() =>
        {
            // 決定処理.
            SetSelectOK();
        });

        // Both submit buttons share one delegate, so either one runs SetSelectOK.
        _btn_submit.GetComponent<ButtonAction>().SetActionFunction(ok_act);
        _btn_submit_exhibition.GetComponent<ButtonAction>().SetActionFunction(ok_act);

        //------------------------
        // 治療ボタン.
        //------------------------
        ButtonAction.DelegateFunc injury_act = (() =>
        {
            // 治療画面へ移動.
            FadeManager.Instance.LoadLevel("treatment", 0.2f, -0.2f);
        });

        // The injury buttons leave this screen through a scene load; no deck is saved first.
        Common.GetFindGameObj_formPath(_btn_injury, "btn_game_start").GetComponent<ButtonAction>().SetActionFunction(injury_act);
        Common.GetFindGameObj_formPath(_btn_injury_exhibition, "btn_game_start").GetComponent<ButtonAction>().SetActionFunction(injury_act);

        // イベントデータ取得.
        int event_id = 0;

        if (_root.IsExhibitionMode())
        {
            // The event id stays 0 if no exhibition data is selected.
            Exhibition2DataM exhibition_data_m = _root.GetSelectExhibision();

            if (exhibition_data_m != null)
            {
                event_id = exhibition_data_m._event_id;
            }
        }
        else
        {
            // The event id comes from the division's league master data in normal mode.
            League2DivisionDataM league_div_data_m = _root.GetSelectLeagueDivision();

            if (league_div_data_m != null)
            {
                // Assumes the division returns league data; only the division itself is
                // null-checked.
                event_id = league_div_data_m.GetLeagueDataM()._event_id;
            }
        }

        GameLib.EventDataMgr.OneEventData event_data = GameLib.EventDataMgr.GetInstance().GetEventData(event_id);
        // Receives the deck list resolved in InitWnd along with the league or exhibition context.
        _select_team_edit.StartWnd(_deck_data_list, event_data, _root.GetSelectLeagueType(), _root.GetSelectLeagueId_OR_ExhibitionId(), _root.GetSelectDivisionId());

        // アクティブデッキ選択.
        int active_deck_id = GameLib.GameMgr.GetInstance().Loacl_data._select_deck_id;
        // Restores the deck id that SetSelectOK last saved in local data.
        _select_team_edit.SetActiveDeckId(active_deck_id, true);

        // The window object is activated only here, after the edit view is set up.
        gameObject.SetActive(true);

        // The token menu is hidden while this window is shown.
        _root.SetActiveMenu_Token(false);

        // イベント用スペシャル効果対象キャラクター一覧.
        if (League2Util.IsTeamBtlId(exhibision_id))
        {
            // スペシャルキャラ対象文言を更新.
            tmp_StartupSpCharaListDlg_TeamBtl();
        }
        else
        {
            // スペシャルキャラ対象文言を更新.
            tmp_StartupSpCharaListDlg();
        }
    }

    /// <summary>
    /// ウィンドウ表示（アニメーションを省略）.
    /// </summary>
    public override void StartWnd_Quick()
    {
        // The quick path skips the list and button setup done in StartWnd and only hides the token
        // menu.
        base.StartWnd_Quick();

        _root.SetActiveMenu_Token(false);
    }

    /// <summary>
    /// ウィンドウ破棄.
    /// </summary>
    public override void DestoryWnd()
    {
        // Releases deck and opponent icons and any detail model, and stops a running model load.
        base.DestoryWnd();

        GameLib.GameAssetMgr asset_mgr = GameLib.GameAssetMgr.GetInstance();
        asset_mgr.ReleaseAsset(ASSET_CTRL_KEY);

        // Also covers the case where the detail dialog was never opened: the coroutine field is
        // null and the release targets an empty key.
        DeleteCharaSpInfoImg();

    }

    /// <summary>
    ///メニューセットアップ.
    /// </summary>
    public override void StartupMenu()
    {
        // フッタセットアップ.
        if (_root.IsExhibitionMode())
        {
            // In both modes the footer's back action returns through MovePrevWnd; only the prompt
            // text differs.
            _root.SetCustomFooterMenu(() => MovePrevWnd(), "スタメン選手を選択してください。");

        }
        else
        {
            _root.SetCustomFooterMenu(() => MovePrevWnd(), "借りてきた選手を登録してください");
        }
    }

    //----------------------------------------------------------------
    // 内部関数.
    //----------------------------------------------------------------
    /// <summary>
    /// デッキデータからキャラアイコンのロード開始
    /// </summary>
    /// <param name="deck_data">デッキデータ.</param>
    private void tmp_StartLoadAsset_fromDeckData(League2DeckData deck_data)
    {
        GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
        GameLib.GameAssetMgr asset_mgr = GameLib.GameAssetMgr.GetInstance();

        // Each node is one deck slot; empty slots have no character data.
        List<League2DeckNode> deck_node_list = deck_data.GetNodeList();
        for (int i = 0; i < deck_node_list.Count; i++)
        {
            League2DeckNode node_data = deck_node_list[i];

            StdChara.CharaDataEx chara_data_ex = node_data.GetCharaDataEx();
            // Empty slots are skipped, so no icon is requested for them.
            if (chara_data_ex == null)
            {
                continue;
            }

            // アイコンロード開始.
            asset_mgr.StartLoadAsset_CharaIcon(_root, chara_data_ex._chara_id, chara_data_ex._pose, chara_data_ex._costume, ASSET_CTRL_KEY);
        }
    }

    /// <summary>
    /// キャラデータを取得
    /// </summary>
    public StdChara.CharaDataEx GetCharaDataEx(int owner_user_id, int chara_man_id)
    {
        // ICharaGetter implementation used by InitWnd; it forwards to the root's lookup of owned
        // characters.
        return _root.GetCharaDataEx(owner_user_id, chara_man_id);
    }





    /// <summary>
    /// 選択状態を更新.
    /// </summary>
    public void SetSelectOK()
    {
        GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();

        // アクティブID.
        GameLib.LocalData local_data = game_mgr.Loacl_data;
        // Saved before any request, so the chosen deck is kept even if matching later fails.
        local_data._select_deck_id = _select_team_edit.GetActiveDeckId();
        local_data.Save();

        // アクティブデッキ取得.
        League2DeckData active_deck = _select_team_edit.GetActiveDeckData();
        // The root receives the active deck before the end sequence runs.
        _root.SetSelectDeckData(active_deck);

        // Hosted on the root so the request chain runs independently of this component's own
        // coroutines.
        _root.StartCoroutine(tmp_end_proc());
    }

    /// <summary>
    /// 終了処理.
    /// </summary>
    /// <returns>The end procedure.</returns>
    private IEnumerator tmp_end_proc()
    {
        // Team-battle exhibitions first run matching and then share the exhibition target request;
        // other exhibitions go straight to the target request.
        if (_root.IsExhibitionMode())
        {
            if (League2Util.IsTeamBtlId(_root.GetSelectExhibitionId()))
            {
                yield return _root.StartCoroutine(tmp_end_send_data_exhibition_team_btl());
            }
            else
            {
                yield return _root.StartCoroutine(tmp_end_send_data_exhibition());
            }
        }
        else
        {
            // With a game skip ticket, no request is sent and no transition happens here.
            if (_root.IsUseGameSkipTicket() == false)
            {
                yield return _root.StartCoroutine(tmp_end_send_data());
            }
        }
    }

    /// <summary>
    /// 終了処理.
    /// </summary>
    /// <returns>The end send data.</returns>
    private IEnumerator tmp_end_send_data()
    {
        GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();

        // メッセージ表示中.
        game_mgr.StartIndicatorPanel(0.5f);

        // 通常リーグ探索データ取得.
        int league_id = _root.GetSelectLeagueId();
        // The manager id is built the same way as in tmp_StartupSpCharaListDlg, with a fixed
        // trailing 0.
        int division_id = _root.GetSelectDivisionId();
        // Serves as the cache key, so confirming again in the same division reuses the stored
        // response.
        string league_man_id = LeagueGame2.LeagueUtil.CreateLeagueManId(LEAGUE_TYPE.NORMAL, league_id, division_id, 0);

        // すでに取得済みか.
        object response = _root.GetCacheData(league_man_id);
        // Only a cache miss sends a request; a hit skips straight to reading opponent data.
        if (response == null)
        {
            HttpLoader http_loader = new HttpLoader();
            http_loader.Startup();

            // マッチングリクエスト発行.
            Dictionary<string, object> query = new Dictionary<string, object>();
            query["league_id"] = _root.GetSelectLeagueId();
            query["division_id"] = _root.GetSelectDivisionId();
            // The request name is also the key used to read the response back.
            http_loader.AddRequest("exe_matching_league_game", Common.GetWebServerURL("web/league2/exe_matching_league_game.php"), query, HttpRequest2.SIMPLE_MODE.NONE, true);

            // リクエスト開始.
            http_loader.StartRequest();

            // PHPリクエスト終了待ち.
            while (http_loader.IsCmpAll() == false)
            {
                // Polled once per frame until every queued request completes.
                yield return null;
            }

            // メタデータ取得.
            response = http_loader.GetResponceData("exe_matching_league_game");

            // キャッシュ登録.
            _root.SetCacheData(league_man_id, response);
        }

        // 敵データ取得.
        League2DeckData enemy_deck = null;
        League2UserInfoData enemy_user_data = null;

        // Missing keys in the response leave the corresponding output null.
        ReceiveEnemyData(response as Dictionary<string, object>, ref enemy_deck, ref enemy_user_data);

        // Closes the indicator opened at the top of this routine.
        game_mgr.EndIndicatorPanel();

        // The opponent user data comes first and the deck second, matching the casts in
        // MoveNextWnd.
        MoveNextWnd(0, enemy_user_data, enemy_deck);
    }

    /// <summary>
    /// exe_matching_exhibition_game.php用キャッシュキー作成.
    /// </summary>
    /// <returns>キャッシュキー.</returns>
    private string GetMatchingPhpResponsCacheKey()
    {
        // Built from the exhibition id alone with zeros, so every deck and team shares one
        // matching cache entry.
        int exhibition_id = _root.GetSelectExhibitionId();
        string exhibition_man_id = LeagueGame2.LeagueUtil.CreateLeagueManId(LEAGUE_TYPE.EXHIBTION, exhibition_id, 0, 0);
        // For example, a manager id of X gives the key exe_matching_exhibition_game_X.
        string cache_key = string.Format("exe_matching_exhibition_game_{0}", exhibition_man_id);

        return cache_key;
    }

    /// <summary>
    /// エキシビジョン用探索リクエスト送信（チーム対抗戦用）.
    /// </summary>
    /// <returns>The send data exhibition team btl.</returns>
    private IEnumerator tmp_team_btl_matching_coroutine()
    {
        GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();

        // メッセージ表示中.
        game_mgr.StartIndicatorPanel(0.5f);

        // エキシビジョン探索データ取得.
        int exhibition_id = _root.GetSelectExhibitionId();
        // The selected deck id is sent with the matching request; it is not part of the cache key.
        int select_deck_id = _select_team_edit.GetActiveDeckId();
        string exhibition_man_id = LeagueGame2.LeagueUtil.CreateLeagueManId(LEAGUE_TYPE.EXHIBTION, exhibition_id, 0, 0);

        string cache_key = GetMatchingPhpResponsCacheKey();

        // すでに取得済みか.
        object response = _root.GetCacheData(cache_key);
        // A cache hit reuses the earlier list of candidates without contacting the server.
        if (response == null)
        {
            HttpLoader http_loader = new HttpLoader();
            http_loader.Startup();

            // マッチングリクエスト発行.
            Dictionary<string, object> query = new Dictionary<string, object>();
            query["exhibition_id"] = exhibition_id;
            query["select_deck_id"] = select_deck_id;
            // The request name doubles as the key for reading the response.
            http_loader.AddRequest("exe_matching_exhibition_game", Common.GetWebServerURL("web/league2/exe_matching_exhibition_game.php"), query, HttpRequest2.SIMPLE_MODE.NONE, true);

            // リクエスト開始.
            http_loader.StartRequest();

            // PHPリクエスト終了待ち.
            while (http_loader.IsCmpAll() == false)
            {
                yield return null;
            }

            // メタデータ取得.
            Dictionary<string, object> res_data = http_loader.GetResponceData("exe_matching_exhibition_game");

            // Only two keys are copied into the cached dictionary, so later readers see just these
            // fields.
            Dictionary<string, object> response_data = new Dictionary<string, object>();
            if (res_data.ContainsKey("target_user_data_ary"))
            {
                response_data["target_user_data_ary"] = res_data["target_user_data_ary"];
            }
            if (res_data.ContainsKey("target_user_id_deepest_division_id_map"))
            {
                response_data["target_user_id_deepest_division_id_map"] = res_data["target_user_id_deepest_division_id_map"];
            }

            // The trimmed copy, not the raw response, becomes both the working data and the cache
            // entry.
            response = response_data;

            // キャッシュ登録.
            _root.SetCacheData(cache_key, response);
        }

        List<League2UserInfoData> target_user_info_list = new List<League2UserInfoData>();
        // The list is freshly created, so it starts empty.
        target_user_info_list.Clear();

        // 対象ユーザーデータをセット.
        IDictionary<string, object> work_ary = (response as Dictionary<string, object>)["target_user_data_ary"] as IDictionary<string, object>;

        // Each map entry becomes one user record, in the dictionary's enumeration order, and the
        // first record is the one selected.
        foreach (KeyValuePair<string, object> node in work_ary)
        {
            League2UserInfoData data = new League2UserInfoData();

            // メタオブジェクトからセット.
            data.SetData_fromMetaObj(node.Value as IDictionary<string, object>);

            // Candidates keep their enumeration order in the list.
            target_user_info_list.Add(data);
        }
        
        // Only the first matched user becomes the selected opponent. An empty target_user_data_ary
        // leaves the list empty, and the flow stops without selecting anyone.
        _is_team_btl_matched = target_user_info_list.Count > 0;
        if (_is_team_btl_matched == false)
        {
            // The cached empty result is removed, so the next confirmation asks the server again
            // instead of replaying it.
            _root.RemoveCacheData(cache_key);
            // Ends the indicator before leaving; the caller checks _is_team_btl_matched to stop
            // the flow.
            game_mgr.EndIndicatorPanel();
            yield break;
        }
        // The selected user is read back by tmp_end_send_data_exhibition to build its request.
        _root.SetSelectExhibitionUserData(target_user_info_list[0]);
        

        // アイコンロード開始.
        GameLib.GameAssetMgr asset_mgr = GameLib.GameAssetMgr.GetInstance();
        // Icons are requested for all matched users, even though only the first is selected.
        for (int i = 0; i < target_user_info_list.Count; i++)
        {
            League2UserInfoData user_data = target_user_info_list[i];

            // アイコンロード開始.
            asset_mgr.StartLoadAsset_CharaIcon(_root, user_data.GetCaptainCharaId(), user_data.GetCaptainCharaPose(), user_data.GetCaptainCharaCostume(), ASSET_CTRL_KEY);
        }

        // ローディング待ち.
        while (asset_mgr.IsEndLoadAsset(ASSET_CTRL_KEY) == false)
        {
            // Waits on ASSET_CTRL_KEY, which also holds the deck icons, so already finished deck
            // loads do not delay this wait.
            yield return null;
        }

        // 1フレーム処理.
        yield return null;

        // メッセージ非表示中.
        game_mgr.EndIndicatorPanel();
    }

    /// <summary>
    /// エキシビジョン用探索リクエスト送信（チーム対抗戦用）.
    /// </summary>
    /// <returns>The send data exhibition team btl.</returns>
    private IEnumerator tmp_end_send_data_exhibition_team_btl()
    {
        // This routine adds its own indicator around the nested requests.
        GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();

        // メッセージ表示中.
        game_mgr.StartIndicatorPanel(0.5f);

        // マッチングリクエスト.
        _is_team_btl_matched = false;
        // Matching runs to completion before the flag is checked. The flag is reset first, so a
        // success from an earlier attempt cannot carry over.
        yield return _root.StartCoroutine(tmp_team_btl_matching_coroutine());

        // Without a match, the indicator is closed and the user stays on this screen.
        if (_is_team_btl_matched == false)
        {
            game_mgr.EndIndicatorPanel();
            yield break;
        }

        // 探索リクエストシーケンスをキック.
        yield return _root.StartCoroutine(tmp_end_send_data_exhibition());

        // メッセージ非表示.
        game_mgr.EndIndicatorPanel();
    }

    /// <summary>
    /// エキシビジョン用探索リクエスト送信.
    /// </summary>
    /// <returns>The end send data exhibition.</returns>
    private IEnumerator tmp_end_send_data_exhibition()
    {
        GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();

        // メッセージ表示中.
        game_mgr.StartIndicatorPanel(0.5f);

        // 対象ユーザーのデータを取得.
        League2UserInfoData target_user_data = _root.GetSelectExhibitionUserData();

        int exhibition_id = _root.GetSelectExhibitionId();
        // The NPC flag is sent as 1 or 0.
        int is_npc = target_user_data.isNpc() ? 1 : 0;
        int encount_id = target_user_data.GetOwnerUserId();
        int select_deck_id = _select_team_edit.GetActiveDeckId();

        // Cache key such as 12:0:345 for exhibition 12, a non-NPC opponent, owner id 345. The deck
        // id is not part of it, so a cached response is reused even after the deck changes.
        string target_id = string.Format("{0}:{1}:{2}", exhibition_id, is_npc, encount_id);

        // すでに取得済みか.
        object response = _root.GetCacheData(target_id);
        // A cache hit skips the request and uses the stored opponent data.
        if (response == null)
        {
            HttpLoader http_loader = new HttpLoader();
            http_loader.Startup();

            // 対戦相手データリクエスト発行.
            Dictionary<string, object> query = new Dictionary<string, object>();
            query["exhibition_id"] = exhibition_id;
            query["is_npc"] = is_npc;
            query["encount_id"] = encount_id;
            query["select_deck_id"] = select_deck_id;
            // The request name is also the key used to read the response back.
            http_loader.AddRequest("get_exhibition_target_data", Common.GetWebServerURL("web/league2/get_exhibition_target_data.php"), query, HttpRequest2.SIMPLE_MODE.NONE, true);

            // リクエスト開始.
            http_loader.StartRequest();

            // PHPリクエスト終了待ち.
            while (http_loader.IsCmpAll() == false)
            {
                // Polled once per frame until the request finishes.
                yield return null;
            }

            // メタデータ取得.
            response = http_loader.GetResponceData("get_exhibition_target_data");

            // キャッシュ登録.
            _root.SetCacheData(target_id, response);
        }

        // 敵データ取得.
        League2DeckData enemy_deck = null;
        League2UserInfoData enemy_user_data = null;

        // Fills the opponent deck and user data from the response; missing keys leave them null.
        ReceiveEnemyData(response as Dictionary<string, object>, ref enemy_deck, ref enemy_user_data);

        game_mgr.EndIndicatorPanel();

        // 次のウィンドウへ.
        League2DeckData my_deck = _select_team_edit.GetActiveDeckData();
        // The opponent user data comes first and the deck second, as MoveNextWnd expects.
        MoveNextWnd(0, enemy_user_data, enemy_deck);

        // One more frame before the coroutine ends.
        yield return null;
    }

    //------------------------------------------------------------------------
    // コールバック.
    //------------------------------------------------------------------------
    /// <summary>
    /// 次のウィンドウに移動.
    /// </summary>
    /// <param name="param_val">パラメタ1.</param>
    /// <param name="param_obj_ary">パラメタの配列.</param>
    public override void MoveNextWnd(int param_val = 0, params object[] param_obj_ary)
    {
        // The player's deck is taken from the edit view, not passed in by the caller.
        League2DeckData my_deck = _select_team_edit.GetActiveDeckData();

        // 敵データ取得.
        League2UserInfoData enemy_user_data = (League2UserInfoData)param_obj_ary[0];
        // Expects exactly two objects in this order, user data then deck; a missing value arrives
        // as null.
        League2DeckData enemy_deck = (League2DeckData)param_obj_ary[1];

        SubWnd_GameStarting next_wnd = _root.GetSubWndClass<SubWnd_GameStarting>();
        // The game-starting window is initialised before the move is requested.
        next_wnd.InitWnd(my_deck, enemy_deck, enemy_user_data);

        // A normal animated transition, unlike the quick one used for going back.
        _root.SetMoveWnd(next_wnd);
    }

    /// <summary>
    /// 前のウィンドウへもどる
    /// </summary>
    public override void MovePrevWnd(int param_val = 0, params object[] param_obj_ary)
    {
        // The previous window depends on the flow that led here.
        SubWnd sub_wnd;
        
        if (_root.IsExhibitionMode())
        {
            int exhibition_id = _root.GetSelectExhibitionId();

            // Dragon League ids return to that league's top window.
            if (DragonLeague2Data.IsDragonLeagueId(exhibition_id))
            {
                sub_wnd = _root.GetSubWndClass<SubWnd_DragonLeagueTop>();
            }
            else if (exhibition_id == 5001)
            {
                // Prefers the friend-match window held by the root and falls back to the
                // friend-match top window when none is set.
                sub_wnd = _root.friendmatch_select_mode;

                if (sub_wnd == null)
                {
                    sub_wnd = _root.GetSubWndClass<SubWnd_FriendMatchTop>();
                }
            }
            else if (League2Util.IsTeamBtlId(exhibition_id))
            {
                // Team battles go back to exhibition selection, where the team is chosen.
                sub_wnd = _root.GetSubWndClass<SubWnd_ExhibitionSelect>();
            }
            else
            {
                // Other exhibitions return to the exhibition top window.
                sub_wnd = _root.GetSubWndClass<SubWnd_ExhibitionTop>();
            }
        }
        else
        {
            // Normal leagues return to rental selection, matching the footer prompt about
            // registering rented players.
            sub_wnd = _root.GetSubWndClass<SubWnd_RentalSelect>();
        }

        // The quick transition skips the window animation.
        _root.SetMoveWnd_Quick(sub_wnd);
    }


    /// <summary>
    /// 対戦対象リクエスト結果取得.
    /// </summary>
    protected void ReceiveEnemyData(Dictionary<string, object> a_response_data, ref League2DeckData enemy_deck, ref League2UserInfoData enemy_user_data)
    {
        // Opponent characters are registered before the deck is resolved, because the enemy getter
        // looks them up from the root.
        if (a_response_data.ContainsKey("enemy_chara_data"))
        {
            IDictionary<string, object> target_chara_meta = a_response_data["enemy_chara_data"] as IDictionary<string, object>;
            foreach (KeyValuePair<string, object> data in target_chara_meta)
            {
                var value = data.Value;
                // Null entries are skipped instead of being converted.
                if (value == null)
                {
                    continue;
                }

                StdChara.CharaDataEx chara_data = new StdChara.CharaDataEx((Dictionary<string, object>)value, true);
                // Adds to the root's opponent character pool, which tmp_EnemyCharaDataExGetter
                // reads.
                _root.AddTargetCharaData(chara_data);
            }
        }

        if (a_response_data.ContainsKey("enemy_deck_data"))
        {
            // A new deck is created only when the response contains deck data; otherwise the
            // caller's null stays.
            enemy_deck = new League2DeckData();
            enemy_deck.SetData_fromMetaObj((IDictionary<string, object>)a_response_data["enemy_deck_data"]);

            // The deck is resolved against opponent characters, not the user's owned ones.
            enemy_deck.ResolveCharaDataEx_usingICharaGetter(new tmp_EnemyCharaDataExGetter(_root));
        }

        if (a_response_data.ContainsKey("enemy_user_data"))
        {
            // Filled only when the response carries user data.
            enemy_user_data = new League2UserInfoData();
            enemy_user_data.SetData_fromMetaObj((IDictionary<string, object>)a_response_data["enemy_user_data"]);
        }
    }

    /// <summary>
    /// 対戦相手用CharaDataExリストから取得.
    /// </summary>
    class tmp_EnemyCharaDataExGetter : ICharaGetter
    {
        /// <summary>
        /// Holds the root so lookups go to its opponent character data.
        /// </summary>
        private Main_League2Select _root;

        public tmp_EnemyCharaDataExGetter(Main_League2Select root)
        {
            _root = root;
        }

        public StdChara.CharaDataEx GetCharaDataEx(int owner_user_id, int chara_man_id)
        {
            // Looks up the character registered by ReceiveEnemyData for this owner and character
            // id.
            return _root.GetCharaDataEx_Enemy(owner_user_id, chara_man_id);
        }
    }

};
}
