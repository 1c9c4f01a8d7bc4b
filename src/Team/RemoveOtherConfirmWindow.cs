/*
 * Asks whether a character should be removed from another team, and lets the player confirm or
 * cancel. Init must run first: it finds the buttons, message texts and character widgets under
 * fixed child paths of the dialog and attaches their handlers, all of which call back into the
 * TeamSelectManager passed in. SetChara then fills the dialog for one character and picks which
 * message and which buttons appear. The remove button acts on the character stored by that call.
 */
using UnityEngine;
using GameLib;

namespace Team
{
    /// <summary>
    /// 他のチームからの削除前確認ダイアログ
    /// </summary>
    public class RemoveOtherConfirmWindow : ConfirmBase
    {
        /// <summary>
        /// 文言表示用共通テキスト
        /// </summary>
        TextUnit _title;

        #region ボタン
        /// <summary>
        /// Single OK button, shown only when removal is blocked; it just closes the dialog.
        /// </summary>
        GameObject _btnOKObj;

        ButtonAction _btnOk;

        /// <summary>
        /// Remove button, shown together with the keep button whenever removal is allowed.
        /// </summary>
        GameObject _btnOkRemoveObj;

        ButtonAction _btnOkRemove;

        GameObject _btnNoRemoveObj;

        ButtonAction _btnNoRemove;

        #endregion ボタン

        #region 文言表示用テキスト
        /// <summary>
        /// After SetChara, at most one of these five messages is active.
        /// </summary>
        GameObject _textCompany;
        GameObject _textClubHouse;
        GameObject _textStadium;
        GameObject _textExpedition;
        GameObject _textNotExpedition;
        #endregion 文言表示用テキスト

        #region 選手情報
        GameObject _charaIconObj;

        ObjectIcon _charaIcon;

        GameObject _charaNameSetObj;

        PresetName _charaNameSet;
        #endregion 選手情報

        /// <summary>
        /// Character from the last SetChara call; Remove acts on it.
        /// </summary>
        StdChara.CharaDataEx _chara;
        private TeamSelectManager _manager;

        public void Init(TeamSelectManager manager)
        {
            _manager = manager;
            
            // Each lookup uses a path relative to this dialog's root object.
            _btnOKObj = Common.GetFindGameObj_formPath(this.gameObject, "Dialog/btn_confirm/btn_Ok");
            _btnOk = _btnOKObj.GetComponent<ButtonAction>();
            _btnOkRemoveObj = Common.GetFindGameObj_formPath(this.gameObject, "Dialog/btn_confirm/btn_Remove");
            _btnOkRemove = _btnOkRemoveObj.GetComponent<ButtonAction>();
            _btnNoRemoveObj = Common.GetFindGameObj_formPath(this.gameObject, "Dialog/btn_confirm/btn_Not_Remove");
            _btnNoRemove = _btnNoRemoveObj.GetComponent<ButtonAction>();

            _textCompany = Common.GetFindGameObj_formPath(this.gameObject, "Dialog/text/text_company");
            _textClubHouse = Common.GetFindGameObj_formPath(this.gameObject, "Dialog/text/text_clubhouse");
            _textStadium = Common.GetFindGameObj_formPath(this.gameObject, "Dialog/text/text_stadium");
            _textExpedition = Common.GetFindGameObj_formPath(this.gameObject, "Dialog/text/text_expedition");
            _textNotExpedition = Common.GetFindGameObj_formPath(this.gameObject, "Dialog/text/text_not_expedition");

            _charaIconObj = Common.GetFindGameObj_formPath(this.gameObject, "Dialog/chara_list/icon");
            _charaIcon = _charaIconObj.GetComponent<ObjectIcon>();
            _charaNameSetObj = Common.GetFindGameObj_formPath(this.gameObject, "Dialog/chara_list/chara_name_set");
            _charaNameSet = _charaNameSetObj.GetComponent<PresetName>();

            // The handlers read _manager when pressed, so they use the manager from the latest
            // Init call.
            if (_btnOk != null)
            {
                _btnOk.SetActionFunction(() =>
                {
                    // OK and the keep button both close the dialog without changing anything.
                    _manager.HideRemoveOtherMemberDialog();
                });
            }

            if (_btnOkRemove != null)
            {
                _btnOkRemove.SetActionFunction(() =>
                {
                    Remove();
                });
            }

            if (_btnNoRemove != null)
            {
                _btnNoRemove.SetActionFunction(() =>
                {
                    _manager.HideRemoveOtherMemberDialog();
                });
            }
        }

        public void SetChara(StdChara.CharaDataEx charaData)
        {
            _chara = charaData;
            // The icon is drawn at size 120 with no frame.
            _charaIcon.SetIcon(charaData, ObjectIcon.SIZE.SIZE_120, ObjectIcon.FRAME.NONE, true);
            _charaNameSet.SetParam(charaData);

            // All five messages are hidden first so a message from a previously shown character
            // does not stay visible.
            _textCompany.SetActive(false);
            _textClubHouse.SetActive(false);
            _textStadium.SetActive(false);
            _textExpedition.SetActive(false);
            _textNotExpedition.SetActive(false);

            // flag stays true, meaning removal is allowed, unless the character is on an
            // expedition that is in progress.
            bool flag = true;
            GameLib.ExpeditionData.ExditionUserData expeditionUserData = Singleton<GameLib.UserDataManager>.GetInstance()._expeditionData;
            // Expedition status is checked before affiliation, so an expedition member never gets
            // an affiliation message.
            bool isExpeditionMember = expeditionUserData.IsExpeditionMember(charaData._man_id);
            if (isExpeditionMember)
            {
                bool isNowExp = expeditionUserData.IsNowExpedition();
                // An expedition in progress shows the not-expedition message and leaves only the
                // OK button.
                if(isNowExp){
                    _textNotExpedition.SetActive(true);
                    flag = false;
                }
                else{
                    _textExpedition.SetActive(true);
                }
            }
            else
            {
                // Affiliation 1, 2 and 3 pick the company, stadium and clubhouse messages. Any
                // other value shows no message but still allows removal. For example, a value of 2
                // shows only the stadium text.
                int affiliation = charaData._affiliation;
                switch (affiliation)
                {
                    case 3:
                        {
                            _textClubHouse.SetActive(true);
                            break;
                        }
                    case 2:
                        {
                            _textStadium.SetActive(true);
                            break;
                        }
                    case 1:
                        {
                            _textCompany.SetActive(true);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            // Example: a member of an expedition in progress gives false, so only OK shows. Every
            // other character gets the remove and keep buttons instead.
            bool flag2 = flag;
            if (flag2)
            {
                _btnOKObj.SetActive(false);
                _btnOkRemoveObj.SetActive(true);
                _btnNoRemoveObj.SetActive(true);
            }
            else
            {
                _btnOKObj.SetActive(true);
                _btnOkRemoveObj.SetActive(false);
                _btnNoRemoveObj.SetActive(false);
            }
        }

        /// <summary>
        /// The manager removes the character first, then the dialog closes, then the character list
        /// is refreshed after the change.
        /// </summary>
        void Remove()
        {
            _manager.ExeRemoveOtherMember(_chara);
            _manager.HideRemoveOtherMemberDialog();
            _manager.UpdateCharaList();
        }
    }
}
