/*
 * Fills one row of the expedition member selection list and decides whether that character may be
 * picked. SetCharaDetail stores the character and manager and runs SetSelectMask to show why a
 * character is blocked (staff, in the deck, already on an expedition, or injured). Only for
 * selectable rows does it wire the select button to ChangeMemberData and the detail button to the
 * detail window. SetParam and SetPositionMaching read the stored character, so SetCharaDetail must
 * have run with non-null data first.
 */
using UnityEngine;
using static StdChara;
using SpriteUtil;
using System.Collections.Generic;
using Team;

namespace Expedition
{
    public class ExpeditionCharaListDetail : MonoBehaviour
    {
        [SerializeField]
        private TeamCharaUnit _charaUnit;
        [SerializeField]
        private ObjectIcon _icon;

        [SerializeField]
        private GameObject _preset_name;

        [SerializeField]
        private ButtonAction _btn_change;               //!< 選択ボタン
        
        [SerializeField]
        private ButtonAction _btnDetail;               //!< 選手詳細ボタン
        [SerializeField]
        private GameObject _positionMaching;  //!< ポジション適正
        [SerializeField]
        private PositionPanel _position_panel;

        [SerializeField]
        private TextUnit _text_stamina;     //!< スタミナのテキスト値

        [SerializeField]
        private BarSpriteRenderer _bar_stamina;     //!< スタミナのゲージ

        [SerializeField]
        private TextUnit[] _text_param_total;
        
        [SerializeField]
        private GameObject _canNotSelectMask;        //!< 選択できないキャラを示すマスク

        [SerializeField]
        private GameObject _caseStaff;               //!< キャラがスタッフ化されているとき

        /// <summary>
        /// Staff-variant labels at indices 0 to 2; SetSelectMask turns on one of them according to
        /// the affiliation value.
        /// </summary>
        [SerializeField]
        private GameObject[] _caseStaffList;
        
        [SerializeField]
        private GameObject _caseInjury;              //!< キャラがけが人化されているとき

        [SerializeField]
        private GameObject _caseTeamMember;       //!< キャラが現在のチームメンバーに入っているとき

        [SerializeField]
        private GameObject _caseExpedition;       //!< キャラが冒険に出ているとき

        private StdChara.CharaDataEx _chara_data;

        /// <summary>
        /// Id of this row's character. The select button's delegate reads it when pressed and hands
        /// it to ChangeMemberData.
        /// </summary>
        private int _man_id;

        [SerializeField]
        private PresetParam _presetParam;           //!< 汎用選手パラメータ用のプリセット

        private ExpeditionManager _manager;

        //---------------------------------------------------------

        public void SetCharaDetail(ExpeditionManager manager, CharaDataEx chara_data)
        {
            _chara_data = chara_data;
            _manager = manager;

            if (_chara_data != null)
            {
                _man_id = _chara_data._man_id;

                // The mask is decided first because its result chooses which button wiring
                // follows.
                bool isInvlid = this.SetSelectMask(_chara_data);

                _presetParam.SetParam(_chara_data, true, true, -1);

                _icon.gameObject.SetActive(true);
                _icon.SetBackActive(false);
                _icon.SetIcon(_chara_data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.TOUCH);
                _icon.SetRarity(_chara_data._rarity, _chara_data._rank);
                _icon.SetCondition(_chara_data);
                _preset_name.GetComponent<PresetName>().SetParam(_chara_data);

                // Selectable rows get an enabled select button, which passes the id to the manager
                // and plays a sound effect, plus a visible detail button.
                if (!isInvlid)
                {
                    _btn_change._invalid_flg = false;

                    if (_btn_change != null)
                    {
                        _btn_change.SetActionFunction(delegate ()
                        {
                            _manager.ChangeMemberData(_man_id);
                            AudioManager.PlaySe("se_0009");
                        }
                        );
                    }
                    _btnDetail.SetVisible(true);

                    if (_btnDetail != null)
                    {
                        _btnDetail.SetActionFunction(delegate ()
                        {
                            _manager.ShowCharaDetailWindow(_chara_data);
                        }
                        );
                    }
                }
                else
                {
                    // Blocked rows mark the select button invalid and hide the detail button. No
                    // new delegate is attached, and any delegate set when this row last held a
                    // selectable character is not cleared here.
                    _btn_change._invalid_flg = true;
                    _btnDetail.SetVisible(false);
                }
            }

        }

        /// <summary>
        /// Returns true when the character cannot be picked, and shows the matching reason labels.
        /// Each check runs independently, so several labels can be on at once, except that injury
        /// switches the other reasons off. Example: an injured stadium staff member ends with ret
        /// true, the mask on, the select collider off, and the injury label showing while
        /// _caseStaff is off.
        /// </summary>
        private bool SetSelectMask(CharaDataEx chara_data)
        {


            bool ret = false;

            // Everything is reset to the selectable state first, so a reused row does not keep a
            // label or a disabled collider from the previous character.
            _canNotSelectMask.SetActive(false);
            _btn_change.GetComponent<BoxCollider2D>().enabled = true;

            _caseStaff.SetActive(false);
            _caseInjury.SetActive(false);
            _caseTeamMember.SetActive(false);
            _caseExpedition.SetActive(false);

            //!< スタッフの場合 マスク表示
            if (chara_data._affiliation == (int)StdChara.AFFILIATION.CLUBHOUSE 
                || chara_data._affiliation == (int)StdChara.AFFILIATION.STADIUM
                || chara_data._affiliation == (int)StdChara.AFFILIATION.COMPANY)
            {
                ret = true;
                _canNotSelectMask.SetActive(true);
                _btn_change.GetComponent<BoxCollider2D>().enabled = false;

                _caseStaff.SetActive(true);

                // Affiliation value 3 lights index 0, 2 lights index 1, and 1 lights index 2.
                // These three entries are not reset at the top of this method, though _caseStaff
                // itself is.
                switch (chara_data._affiliation)
                {
                    case 3:
                        _caseStaffList[0].SetActive(true);
                        _caseStaffList[1].SetActive(false);
                        _caseStaffList[2].SetActive(false);
                        break;
                    case 2:
                        _caseStaffList[0].SetActive(false);
                        _caseStaffList[1].SetActive(true);
                        _caseStaffList[2].SetActive(false);
                        break;
                    case 1:
                        _caseStaffList[0].SetActive(false);
                        _caseStaffList[1].SetActive(false);
                        _caseStaffList[2].SetActive(true);
                        break;
                }
            }
            if (GameLib.GameMgr.GetInstance().IsInDeck(chara_data._man_id))
            {
                ret = true;
                _canNotSelectMask.SetActive(true);
                _btn_change.GetComponent<BoxCollider2D>().enabled = false;

                _caseTeamMember.SetActive(true);
            }

            // Characters the manager already holds as expedition members cannot be picked again.
            if (_manager.IsExpeditionMember(chara_data))
            {
                ret = true;
                _canNotSelectMask.SetActive(true);
                _btn_change.GetComponent<BoxCollider2D>().enabled = false;

                _caseExpedition.SetActive(true);
            }

            // Any non-zero injury value blocks selection and takes priority in the display: the
            // other reason labels are switched off so only the injury label shows.
            if (chara_data.GetInjury() != 0)
            {
                ret = true;
                _canNotSelectMask.SetActive(true);
                _btn_change.GetComponent<BoxCollider2D>().enabled = false;

                _caseInjury.SetActive(true);
                _caseStaff.SetActive(false);
                _caseTeamMember.SetActive(false);
                _caseExpedition.SetActive(false);
            }

            return ret;

        }

        //! グラフ表示のセット
        public void SetParam(ObjectIcon.PARAM a_param)
        {
            // NONE hides the parameter graph on the icon and leaves the name, stamina and numeric
            // labels as they are.
            if (a_param == ObjectIcon.PARAM.NONE)
            {
                _icon.SetParamActive(false);
            }
            else
            {
                _icon.SetParamActive(true);
                _icon.SetParam(a_param, _chara_data);

                PresetName preset_name = _preset_name.GetComponent<PresetName>();
                preset_name.SetParam(_chara_data);
                
                // スタミナ
                int stamina_now = _chara_data._stamina;
                int stamina_max = _chara_data._stamina;

                this.SetStaminaGauge(stamina_now, stamina_max);

                // Only parameter slots 0 to 3 are shown. They are copied into a dictionary and
                // then written to the label at the same position.
                int[] parame_index_list = { 0, 1, 2, 3 };

                //! 各パラメータを取得
                Dictionary<int, int> dictParam = new Dictionary<int, int>();

                foreach (int paramIndex in parame_index_list)
                {
                    dictParam[paramIndex] = _chara_data._param[paramIndex];
                }

                //! 各パラメータをセット
                for (int i = 0; i < parame_index_list.Length; i++)
                {
                    // Labels are optional and may number fewer than four, in which case the extra
                    // slots are skipped. For example, with two labels, slots 0 and 1 are written
                    // and slots 2 and 3 are ignored.
                    if (_text_param_total != null && _text_param_total.Length > i)
                    {
                        _text_param_total[i].SetText(dictParam[parame_index_list[i]].ToString());
                    }
                }

            }

        }            
        
        public void SetStaminaGauge(int a_now, int a_max)
        {
            if (_text_stamina != null)
            {
                _text_stamina.SetText(a_now.ToString() + "/" + a_max.ToString());
            }
            
            // ゲージ
            if (_bar_stamina != null)
            {
                _bar_stamina.Val = a_now;
                _bar_stamina.MaxVal = a_max;
                _bar_stamina.Dir = BarSpriteRenderer.DIR.HORIZONTAL;
                _bar_stamina.UpdateSprite();
            }
        }

        /// <summary>
        /// Returns the character this row currently holds, which is null if SetCharaDetail was
        /// given null.
        /// </summary>
        public CharaDataEx GetCharaData()
        {
            return _chara_data;
        }

        /// <summary>
        /// Shows the aptitude marker when the character's proper entry for the chosen deck slot is
        /// at least 1. Slot numbers are zero-based while keys are one-based, so select_deck_num 0
        /// checks "position1". If select_deck_num is not below the entry count, the marker stays
        /// hidden.
        /// </summary>
        public void SetPositionMaching(int select_deck_num)
        {
            _positionMaching.SetActive(false);

            for (int i = 0; i < _chara_data._proper.Count; ++i)
            {
                if (i == select_deck_num && _chara_data._proper["position" + (i + 1)] >= 1)
                {
                    _positionMaching.SetActive(true);
                }
            }
        }

        private void Start()
        {

        }

        void Update()
        {
        }
    }
}
