/*
 * Controls a character's skill screen: it switches between a status view and an equip view, and
 * between EQUIP and BUY modes. Each mode change is passed on to the equip list and the footer
 * message. Init must run first: it stores the character's man id, starts both child views and the
 * buy confirm with this object as their parent, and wires the help and mode buttons. It then
 * leaves the screen in the status view in EQUIP mode. UpdateData refreshes the gold display, the
 * navigator character and both views. Popups for selling and for errors open on request, and the
 * error panel is created once and reused.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameLib;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;

namespace Chara
{
    public class CharaSkill : MonoBehaviour
    {
        //--------------------------------------------------------
        // Inner.

        public enum MODE
        {
            EQUIP,	//装備
            /// <summary>
            /// In BUY mode the selected skills are converted to gold, as the footer message set in
            /// SetMode says.
            /// </summary>
            BUY,	//売却
        }

        //-----------------------------------------------------
        #region Variables

        [SerializeField]
        private NaviChara _navi_chara;
        [SerializeField]
        private CharaSkillStatus _skill_status;
        [SerializeField]
        private CharaSkillEquip _skill_equip;
        [SerializeField]
        private ButtonAction _button_help;
        [SerializeField]
        private ConfirmCharaSkillBuy _confirm_buy;
        [SerializeField]
        private ButtonAction _button_mode_buy;
        [SerializeField]
        private ButtonAction _button_mode_equip;
        [SerializeField]
        private GameObject _obj_mode_buy;
        [SerializeField]
        private GameObject _obj_mode_equip;
        [SerializeField]
        private NumberDisp _num_g;


        /// <summary>
        /// The man id given to Init; UpdateData falls back to it when passed -1.
        /// </summary>
        private int _man_id;
        private MODE _mode;

        //	スキル解放時のエラー
        private GameObject _obj_error = null;

        //------------------------------------------------

        private HttpLoader _http_loader = new HttpLoader();
        #endregion //Variables
        //-----------------------------------------------------

        //-----------------------------------------------------
        #region Methods

        /// <summary>
        /// 初期化.
        /// </summary>
        public void Init(int a_man_id)
        {
            _man_id = a_man_id;

            // Both views receive this object so they can call back into it, for example
            // CharaSkillEquip calling OpenBuyConfirm from a row.
            _skill_status.Init(this, _man_id);
            _skill_equip.Init(this, _man_id);

            // The help button is optional and null-checked; the mode buttons are used without a
            // check.
            if (_button_help != null)
            {
                _button_help.SetDecisionState(ButtonAction.State.NONE);
                _button_help.SetActionFunction(() =>
                {
                    (CommonManager.Instance as CharaManager).OpenHelp(ConfirmCharaHelp.TYPE.SKILL);
                });
            }

            _button_mode_buy.SetDecisionState(ButtonAction.State.NONE);
            _button_mode_buy.SetActionFunction(() =>
            {
                SetMode(MODE.BUY);
            });

            _button_mode_equip.SetDecisionState(ButtonAction.State.NONE);
            _button_mode_equip.SetActionFunction(() =>
            {
                SetMode(MODE.EQUIP);
            });

            // At this point the equip list has not been built, so _skill_equip.SetMode returns
            // early; SetStatus below sets EQUIP again as well.
            SetMode(MODE.EQUIP);

            _confirm_buy.Init(this);

            SetStatus();
        }

        //	更新
        public void UpdateData(int a_man_id)
        {
            _num_g.updateDisp();

            // -1 means the stored id is reused, so UpdateData(-1) after Init(12) refreshes
            // character 12.
            if (a_man_id == -1)
            {
                a_man_id = _man_id;
            }

            StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(a_man_id);

            //　アニメ入れてみる
            _navi_chara.SetChara(chara_data._chara_id, chara_data._pose, chara_data._costume, StdChara.FACE.BASIC);

            //　ステータスのキャラのスキル情報更新
            _skill_status.UpdateData();

            _skill_equip.UpdateData();
        }

        //　データ取得
        public void GetData(int a_chara_id)
        {
        }

        /// <summary>
        /// Requests the character's appearance data from the web server and polls every frame until
        /// all requests finish. It then waits for the "CharaSkill" assets to load. The response is
        /// not read here.
        /// </summary>
        private IEnumerator GetDataCoroutine(int a_chara_id)
        {
            _http_loader.Startup();

            _http_loader.AddRequest("get_chara_appearance",
                Common.GetWebServerURL("web/chara/get_chara_appearance.php"),
                new Dictionary<string, object> { { "chara_id", a_chara_id } },
                HttpRequest2.SIMPLE_MODE.NONE,
                true);

            _http_loader.StartRequest();

            while (!_http_loader.IsCmpAll())
            {
                // Yielding 0 resumes the loop on the next frame.
                yield return 0;
            }

            // ロード処理.
            while (!Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset("CharaSkill"))
            {
                yield return 0;
            }
        }

        /// <summary>
        /// ステータスUI表示.
        /// </summary>
        public void SetStatus()
        {
            // The status and equip views are mutually exclusive; this shows status.
            _skill_status.gameObject.SetActive(true);
            _skill_equip.gameObject.SetActive(false);

            // Returning to status always resets the mode to EQUIP and clears the footer return
            // action.
            SetMode(MODE.EQUIP);

            (CommonManager.Instance as CharaManager).SetFooterReturnFunction(null);

        }

        /// <summary>
        /// スキル装備UI表示.
        /// </summary>
        public void SetEquip(int a_skill_man_id)
        {
            _skill_status.gameObject.SetActive(false);
            _skill_equip.gameObject.SetActive(true);

            // The slot id must be set before UpdateData, which uses it to find the slot to
            // highlight and to decide whether to load the skill list.
            _skill_equip.SetSkillManId(a_skill_man_id);
            _skill_equip.UpdateData();

            (CommonManager.Instance as CharaManager).SetFooterReturnFunction(() =>
            {
                // While the equip view is open, the footer return button goes back to the status
                // view.
                SetStatus();
            });
        }

        /// <summary>
        /// 練習ステータスのスキル換金ポップを開く.
        /// </summary>
        public void OpenBuyConfirm(int a_skill_id)
        {
            SkillData skill_data = GameLib.GameMgr.GetInstance().GetSkillData(a_skill_id);
            // An unknown skill id opens no popup.
            if (skill_data != null)
            {
                _confirm_buy.Open(skill_data);
            }
        }

        public MODE GetMode()
        {
            return _mode;
        }

        public void SetMode(MODE a_mode)
        {
            _mode = a_mode;
            // Exactly one of the two mode indicators is visible. The footer shows the
            // gold-conversion hint only in BUY mode and is cleared with null otherwise.
            _obj_mode_buy.SetActive(_mode == MODE.BUY);
            _obj_mode_equip.SetActive(_mode == MODE.EQUIP);
            _skill_equip.SetMode(_mode);

            (CommonManager.Instance as CharaManager).SetFooterMessage(_mode == MODE.BUY ? "選択したスキルをゴールドに変換します" : null);
        }

        /// <summary>
        /// エラーポップを開く
        /// </summary>
        public void OpenError(string a_error_msg)
        {
            ErrorPanelGeneralPurpose dialog_panel = null;

            // The error panel is instantiated from Resources on first use and Setup is run only
            // then. Later calls reuse it and only change the message before showing it.
            if (_obj_error == null)
            {
                _obj_error = Instantiate(Resources.Load("Prefabs/Common/ErrorPanelGeneral-purpose")) as GameObject;
                dialog_panel = _obj_error.GetComponent<ErrorPanelGeneralPurpose>();

                // 初期化.
                if (dialog_panel != null)
                {
                    dialog_panel.Setup();
                }
            }
            else
            {
                dialog_panel = _obj_error.GetComponent<ErrorPanelGeneralPurpose>();
            }

            // エラー文設定.
            if (dialog_panel != null)
            {
                dialog_panel.SetMsg(a_error_msg);
                dialog_panel.Show();
            }
        }

        #endregion //Methods
        //-----------------------------------------------------
    }

}	//namespace Chara
