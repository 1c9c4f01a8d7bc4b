/*
 * Wires the team screen's buttons in Start, after setting up the common footer and its message.
 * Each handler looks up the active common manager and acts on it only when its runtime type is
 * exactly TeamSelectManager. It then drives that manager's mode and views while toggling which
 * buttons are visible. The screen moves between an auto-deck view, a formation view and team edit,
 * with position change as a sub-mode. SetActivePositionChangeButton keeps the start and end
 * position-change buttons mutually exclusive.
 */
using UnityEngine;
using UnityEngine.UI;
using GameLib;

namespace Team
{
    /// <summary>
    /// ユーザー選手リスト
    /// </summary>
    public class TeamBehaviour : MonoBehaviour
    {
        public const int BENCH_MAX = 3;


        /// <summary>
        /// Enters team edit; it stays hidden until the footer back action restores it.
        /// </summary>
        [SerializeField]
        ButtonAction _btnTeamEdit;

        /// <summary>
        /// フォーメーションボタン UI
        /// </summary>
        [SerializeField]
        ButtonAction _btnFormation;

        /// <summary>
        /// フォーメーションを戻すボタン UI
        /// </summary>
        [SerializeField]
        ButtonAction _btnReturnTeamEdit;

        /// <summary>
        /// コピーデッキボタン UI
        /// </summary>
        [SerializeField]
        ButtonAction _btnCoptyDeck;

        /// <summary>
        /// フォーメーションUI
        /// </summary>
        [SerializeField]
        GameObject _fomation_obj;

        /// <summary>
        /// 控え選手を表示ボタン UI
        /// </summary>
        [SerializeField]
        ButtonAction _btnBenchOpen;

        /// <summary>
        /// 控え選手表示UI
        /// </summary>
        [SerializeField]
        GameObject _BenchMemberObj;

        /// <summary>
        /// 控え選手を非表示ボタン UI
        /// </summary>
        [SerializeField]
        ButtonAction _btnBenchClose;

        /// <summary>
        /// ポジションチェンジボタン UI
        /// </summary>
        [SerializeField]
        ButtonAction _btnPosChange;

        /// <summary>
        /// ポジションチェンジ終了ボタン UI
        /// </summary>
        [SerializeField]
        ButtonAction _btnPosChangeEnd;

        /// <summary>
        /// 交換不可時のボタン表示
        /// </summary>
        [SerializeField]
        GameObject _btnPosChangeDisable;

        // Use this for initialization
        void Start()
        {

            // 購入ダイアログ用フッター

            GameMgr.GetInstance().InitFooterManager(MenuHiddenFooterManager.FooterType.Common);
            GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetMessageText("チームを編成して試合を優位に進めましょう！");

            // チーム編集ボタン
            if (_btnTeamEdit)
            {
                // The surrounding check on the Unity object skips wiring when this reference is
                // unassigned.
                _btnTeamEdit.SetActionFunction(() =>
                {
                    CommonManager cmn_mgr = GameMgr.GetInstance().GetActiveCommonMgr();
                    // GetType equality means a subclass of TeamSelectManager does not match, and
                    // in that case the press does nothing.
                    if (typeof(TeamSelectManager) == cmn_mgr.GetType())
                    {
                        SetActivePositionChangeButton(true);

                        int mem_num = (((TeamSelectManager)cmn_mgr).GetSelectMemberNum());
                        TeamSelectManager.POSITION_TYPE p_type = (((TeamSelectManager)cmn_mgr).GetSelectPositionType());
                        // A negative index means nothing is selected. The first starting-member
                        // slot (index 0, STAMEN) is selected so the detail view below has a
                        // character to show.
                        if (mem_num < 0)
                        {
                            mem_num = 0;
                            p_type = TeamSelectManager.POSITION_TYPE.STAMEN;

                            ((TeamSelectManager)cmn_mgr).SetSelectPositionIndex(mem_num, p_type);
                        }

                        ((TeamSelectManager)cmn_mgr).ShowSelectedCharaDetail();
                        ((TeamSelectManager)cmn_mgr).SetEditMode(TeamSelectManager.Mode.TEAMEDIT);

                        ((TeamSelectManager)cmn_mgr).ShowTeamEditMode();

                        // All four top buttons are hidden while editing; the footer back action
                        // set below is the way out.
                        _btnFormation.gameObject.SetActive(false);
                        _btnReturnTeamEdit.gameObject.SetActive(false);
                        _btnTeamEdit.gameObject.SetActive(false);
                        _btnCoptyDeck.gameObject.SetActive(false);

                        ((TeamSelectManager)cmn_mgr).SetCharaListFirst();

                        GameMgr.GetInstance().GetFooterManager().GetNowFooter().EnableBtnBack();
                        // The back action undoes team edit. It resets the deck top character,
                        // clears the mode and returns to the auto-deck view. It then brings back
                        // the formation, team edit and copy buttons, leaving the formation-return
                        // button hidden.
                        GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetReturnActionFunction(() =>
                        {
                            TeamSelectManager.Mode nowEditMode = ((TeamSelectManager)cmn_mgr).GetEditMode();
                            ((TeamSelectManager)cmn_mgr).SetDeckTopChara();
                            ((TeamSelectManager)cmn_mgr).SetEditMode(TeamSelectManager.Mode.NONE);

                            ((TeamSelectManager)cmn_mgr).ShowAutoDeckMode();

                            SetActivePositionChangeButton(true);

                            _btnFormation.gameObject.SetActive(true);
                            _btnReturnTeamEdit.gameObject.SetActive(false);
                            _btnTeamEdit.gameObject.SetActive(true);
                            _btnCoptyDeck.gameObject.SetActive(true);

                            // Switches the footer's back button to its owner-room setting.
                            GameMgr.GetInstance().GetFooterManager().GetCreateFooter_Common().EnableOwnerroomBack();

                        });
                    }
                });
            }

            // フォーメーションボタン
            if (_btnFormation)
            {
                _btnFormation.SetActionFunction(() =>
                {

                    CommonManager cmn_mgr = GameMgr.GetInstance().GetActiveCommonMgr();
                    if (typeof(TeamSelectManager) == cmn_mgr.GetType())
                    {
                        ((TeamSelectManager)cmn_mgr).ShowFormartionSelectMode();
                    }

                    // The formation and formation-return buttons swap so only one shows. The swap
                    // happens even when the manager type does not match.
                    _btnFormation.gameObject.SetActive(false);
                    _btnReturnTeamEdit.gameObject.SetActive(true);
                });
            }

            // フォーメーションを戻すボタン
            if (_btnReturnTeamEdit)
            {
                _btnReturnTeamEdit.SetActionFunction(() =>
                {

                    CommonManager cmn_mgr = GameMgr.GetInstance().GetActiveCommonMgr();

                    if (typeof(TeamSelectManager) == cmn_mgr.GetType())
                    {
                        ((TeamSelectManager)cmn_mgr).ShowAutoDeckMode();
                    }

                    // The buttons swap back to the formation button, again regardless of the
                    // manager type.
                    _btnFormation.gameObject.SetActive(true);
                    _btnReturnTeamEdit.gameObject.SetActive(false);
                });
            }
            // The formation-return button starts hidden; only the formation button leads to it.
            _btnReturnTeamEdit.gameObject.SetActive(false);

            // 控え選手表示ボタン
            if (_btnBenchOpen)
            {
                _btnBenchOpen.SetActionFunction(() =>
                {
                    // The bench panel is only shown and hidden here; its contents are not touched.
                    _BenchMemberObj.SetActive(true);
                });
            }
            // 控え選手非表示ボタン
            if (_btnBenchClose)
            {
                _btnBenchClose.SetActionFunction(() =>
                {
                    _BenchMemberObj.SetActive(false);
                });
            }

            // ポジションチェンジボタン
            if (_btnPosChange)
            {
                _btnPosChange.SetActionFunction(() =>
                {
                    // The start button is swapped for the end button before the mode is set, even
                    // when the manager type does not match.
                    SetActivePositionChangeButton(false);
                    CommonManager cmn_mgr = GameMgr.GetInstance().GetActiveCommonMgr();
                    if (typeof(TeamSelectManager) == cmn_mgr.GetType())
                    {
                        ((TeamSelectManager)cmn_mgr).SetEditMode(TeamSelectManager.Mode.SETPOSITION);
                    }
                });
            }
            // ポジションチェンジ終了ボタン
            if (_btnPosChangeEnd)
            {
                _btnPosChangeEnd.SetActionFunction(() =>
                {
                    CommonManager cmn_mgr = GameMgr.GetInstance().GetActiveCommonMgr();
                    if (typeof(TeamSelectManager) == cmn_mgr.GetType())
                    {
                        TeamSelectManager.Mode tmp_mode = ((TeamSelectManager)cmn_mgr).GetEditMode();

                        // Ending only acts in SETPOSITION mode; in any other mode this press
                        // changes nothing, not even the buttons.
                        if (tmp_mode == TeamSelectManager.Mode.SETPOSITION)
                        {
                            ((TeamSelectManager)cmn_mgr).SetEditMode(TeamSelectManager.Mode.NONE);

                            int selected_num = ((TeamSelectManager)cmn_mgr).GetSelectMemberNum();
                            // -1 means no member is selected; the first starting slot is picked so
                            // the detail panel is not left empty.
                            if (selected_num == -1)
                            {
                                ((TeamSelectManager)cmn_mgr).SetSelectPositionIndex(0, TeamSelectManager.POSITION_TYPE.STAMEN);
                                ((TeamSelectManager)cmn_mgr).ShowSelectedCharaDetail();
                            }
                            SetActivePositionChangeButton(true);
                        }
                    }
                });
            }

            // コピーデッキボタン
            if (_btnCoptyDeck)
            {
                _btnCoptyDeck.SetActionFunction(() =>
                {
                    CommonManager cmn_mgr = GameMgr.GetInstance().GetActiveCommonMgr();
                    if (typeof(TeamSelectManager) == cmn_mgr.GetType())
                    {
                        TeamSelectManager teamSelect = (TeamSelectManager)cmn_mgr;
                        teamSelect.SetDeckCopyMode();
                    }
                });
            }
        }

        /// <summary>
        /// Exactly one of the two buttons is active: true shows the start button and hides the end
        /// button, and false does the opposite.
        /// </summary>
        public void SetActivePositionChangeButton(bool active_flg)
        {
            _btnPosChange.gameObject.SetActive(active_flg);

            if (active_flg)
            {
                _btnPosChangeEnd.gameObject.SetActive(false);
            }
            else
            {
                _btnPosChangeEnd.gameObject.SetActive(true);
            }

        }
    }
}
