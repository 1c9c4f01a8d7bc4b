/*
 * Bench slot button that shows one character's icon, name, level, experience to next level, stats,
 * position and proper panel, looked up by man id in SetCharaData. The offence, defence and technic
 * values shown are also kept. The three arrow methods compare another value against them and show
 * an up arrow, a down arrow or neither. SetSelect switches between the selected and unselected
 * looks and sets the inherited _invalid_flg. SetCharaData resets the slot to unselected each time.
 */
using UnityEngine;
using GameLib;

namespace Team
{
    /// <summary>
    /// 控え選手用テスト
    /// </summary>
    public class TeamCharaBench : ButtonAction 
    {
        /// <summary>
        /// キャラアイコン
        /// </summary>
        [SerializeField]
        public ObjectIcon _chara_icon;

        /// <summary>
        /// 選択中GameObject
        /// </summary>
        [SerializeField]
        GameObject _on;

        /// <summary>
        /// 非選択GameObject
        /// </summary>
        [SerializeField]
        GameObject _off;

        /// <summary>
        /// 名前
        /// </summary>
        string _name;

        /// <summary>
        /// ふりがな
        /// </summary>
        string _furigana;

        /// <summary>
        /// 攻撃力格納変数
        /// </summary>
        int _offence = 0;

        /// <summary>
        /// 防御力格納変数
        /// </summary>
        int _defence = 0;

        /// <summary>
        /// 技術格納変数
        /// </summary>
        int _technic = 0;

        /// <summary>
        /// 特殊能力1
        /// </summary>
        int _specialty1 = 0;

        /// <summary>
        /// 特殊能力2
        /// </summary>
        int _specialty2 = 0;

        /// <summary>
        /// 特殊能力3
        /// </summary>
        int _specialty3 = 0;

        /// <summary>
        /// 特殊能力4
        /// </summary>
        int _specialty4 = 0;

        /// <summary>
        /// 特殊能力5
        /// </summary>
        int _specialty5 = 0;

        /// <summary>
        /// 特殊能力6
        /// </summary>
        int _specialty6 = 0;

        /// <summary>
        /// 特殊能力7
        /// </summary>
        int _specialty7 = 0;

        /// <summary>
        /// 特殊能力8
        /// </summary>
        int _specialty8 = 0;

        /// <summary>
        /// 特殊能力9
        /// </summary>
        int _specialty9 = 0;

        /// <summary>
        /// 特殊能力10
        /// </summary>
        int _specialty10 = 0;

        /// <summary>
        /// 固有技
        /// </summary>
        [SerializeField]
        PositionPanel _specialty_panel;

        /// <summary>
        /// ポジションアイコン
        /// </summary>
        [SerializeField]
        GameObject _obj_position;

        /// <summary>
        /// 攻撃力の上矢印
        /// </summary>
        [SerializeField]
        GameObject _offence_arrow_up;

        /// <summary>
        /// 攻撃力の下矢印
        /// </summary>
        [SerializeField]
        GameObject _offence_arrow_down;

        /// <summary>
        /// 防御力の上矢印
        /// </summary>
        [SerializeField]
        GameObject _defence_arrow_up;

        /// <summary>
        /// 防御力の下矢印
        /// </summary>
        [SerializeField]
        GameObject _defence_arrow_down;

        /// <summary>
        /// 技術力の上矢印
        /// </summary>
        [SerializeField]
        GameObject _technic_arrow_up;

        /// <summary>
        /// 技術力の下矢印
        /// </summary>
        [SerializeField]
        GameObject _technic_arrow_down;

        /// <summary>
        /// 名前
        /// </summary>
        [SerializeField]
        TextUnit _name_unit;

        /// <summary>
        /// ふりがな
        /// </summary>
        [SerializeField]
        TextUnit _furigana_unit;

        /// <summary>
        /// Lv
        /// </summary>
        [SerializeField]
        TextUnit _lv_unit;

        /// <summary>
        /// 次のレベルGameObject
        /// </summary>
        [SerializeField]
        GameObject _next_object;

        /// <summary>
        /// 次のレベルGameObject
        /// </summary>
        [SerializeField]
        GameObject _next_lv_object;

        /// <summary>
        /// Next
        /// </summary>
        [SerializeField]
        TextUnit _next_unit;

        /// <summary>
        /// マックスGameObject
        /// </summary>
        [SerializeField]
        GameObject _max_object;

        /// <summary>
        /// 攻撃力
        /// </summary>
        [SerializeField]
        TextUnit _offence_unit;

        /// <summary>
        /// 防御力
        /// </summary>
        [SerializeField]
        TextUnit _defence_unit;

        /// <summary>
        /// 技術力
        /// </summary>
        [SerializeField]
        TextUnit _technic_unit;

        /// <summary>
        /// 選択中のセット
        /// </summary>
        [SerializeField]
        GameObject _obj_set_selected;

        /// <summary>
        /// 非選択のセット
        /// </summary>
        [SerializeField]
        GameObject _obj_set_not_selected;


        private void init()
        {

        }

        /// <summary>
        /// キャラ情報を登録
        /// </summary>
        /// <param name="a_man_id"></param>
        public void SetCharaData(int a_man_id)
        {
            // A man id with no character data leaves the slot unchanged, including its selection
            // state and stored stats.
            StdChara.CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData(a_man_id);

            if (chara_data != null)
            {
                // Selection is reset to unselected before the new character is shown.
                SetSelect(false);
                // The icon is built at size 76 from the character id, pose and costume, with the
                // touch frame.
                _chara_icon.SetIcon(ObjectIcon.TYPE.CHARA, ObjectIcon.SIZE.SIZE_76, chara_data._chara_id, chara_data._pose, chara_data._costume, ObjectIcon.FRAME.TOUCH);
                _chara_icon.SetRarity(chara_data._rarity, chara_data._rank);

                _name_unit.SetText(chara_data._name);
                _furigana_unit.SetText(chara_data._furigana);
                _lv_unit.SetText(chara_data._lv.ToString());

                // A result of -1 is treated as max level; any other value is shown as the
                // experience still needed.
                int next_exp = StdChara.GetNextExp(chara_data._exp, chara_data._lv, chara_data._max_lv);

                // At max, the level text is hidden and the max marker shown; otherwise the reverse
                // happens and the next text is updated.
                if (next_exp == -1)
                {
                    // 最大の場合
                    _lv_unit.gameObject.SetActive(false);
                    _max_object.SetActive(true);
                }
                else
                {
                    _lv_unit.gameObject.SetActive(true);
                    _max_object.SetActive(false);
                    _next_unit.SetText(next_exp.ToString(), 0, true);
                }

                _offence_unit.SetText(chara_data._offense.ToString());
                _defence_unit.SetText(chara_data._defense.ToString());
                // The technic figure shown and stored is the character's pass value.
                _technic_unit.SetText(chara_data._pass.ToString());
                // These stored values are the baseline for the three arrow methods; until a
                // character is set they stay 0.
                _offence = chara_data._offense;
                _defence = chara_data._defense;
                _technic = chara_data._pass;

                // A value of -1 means no position; the icon object is hidden, and it is
                // reactivated here for later characters.
                if (chara_data._affiliation_position != -1)
                {
                    _obj_position.SetActive(true);
                    (_obj_position.GetComponent<Renderer>() as SpriteRenderer).sprite = SpriteManager.SetSprite(Resource.GetPosition((StdChara.POSITION)chara_data._affiliation_position));
                }
                else
                {
                    _obj_position.SetActive(false);
                }

                // The proper panel gets the proper data together with the affiliation position
                // index.
                _specialty_panel.SetProper(chara_data._proper, chara_data._affiliation_position_index);

            }
        }

        /// <summary>
        /// デッキに登録しているかどうか
        /// </summary>
        /// <param name="a_selected"></param>
        public void SetSelect(bool a_selected)
        {
            // While selected, the inherited _invalid_flg is set and the icon's back is hidden;
            // unselected clears the flag and shows the back again.
            if (a_selected)
            {
                _invalid_flg = true;
                _obj_set_selected.SetActive(true);
                _obj_set_not_selected.SetActive(false);
                _chara_icon.SetBackActive(false);
            }
            else
            {
                _invalid_flg = false;
                _obj_set_selected.SetActive(false);
                _obj_set_not_selected.SetActive(true);
                _chara_icon.SetBackActive(true);
            }
        }

        /// <summary>
        /// The up arrow shows when this character's stored offence is above the given value, and
        /// the down arrow when it is below; equal values show neither. Example: stored 50 with
        /// argument 40 shows up, and with 60 shows down. With the default 0, any positive stored
        /// value shows up.
        /// </summary>
        public void SetOffenceArrow(int a_offence_point = 0)
        {
            if (a_offence_point > _offence)
            {
                _offence_arrow_up.SetActive(false);
                _offence_arrow_down.SetActive(true);
            }
            else if (a_offence_point < _offence)
            {
                _offence_arrow_up.SetActive(true);
                _offence_arrow_down.SetActive(false);
            }
            else
            {
                _offence_arrow_up.SetActive(false);
                _offence_arrow_down.SetActive(false);
            }
        }

        /// <summary>
        /// Same rule as offence: the up arrow shows when the stored defence exceeds the argument,
        /// the down arrow when it is lower.
        /// </summary>
        public void SetDefenceArrow(int a_defence_point = 0)
        {
            if (a_defence_point > _defence)
            {
                _defence_arrow_up.SetActive(false);
                _defence_arrow_down.SetActive(true);
            }
            else if (a_defence_point < _defence)
            {
                _defence_arrow_up.SetActive(true);
                _defence_arrow_down.SetActive(false);
            }
            else
            {
                _defence_arrow_up.SetActive(false);
                _defence_arrow_down.SetActive(false);
            }
        }

        /// <summary>
        /// Same rule against the stored pass value: with 30 stored, an argument of 30 hides both
        /// arrows.
        /// </summary>
        public void SetTechnicArrow(int a_technic_point = 0)
        {
            if (a_technic_point > _technic)
            {
                _technic_arrow_up.SetActive(false);
                _technic_arrow_down.SetActive(true);
            }
            else if (a_technic_point < _technic)
            {
                _technic_arrow_up.SetActive(true);
                _technic_arrow_down.SetActive(false);
            }
            else
            {
                _technic_arrow_up.SetActive(false);
                _technic_arrow_down.SetActive(false);
            }
        }
    }
}
