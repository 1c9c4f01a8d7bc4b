/*
 * A confirm popup that shows one skill's details: rarity emblem, name and description, then either
 * the passive stat boosts or the active cost. SetParam fills the popup from the skill data, using
 * the character's data for the passive stat display. On and Off override the base class. They
 * return early when the object is already in the requested state, run the optional callback,
 * switch the GameObject, and log the result.
 */
using UnityEngine;
using GameLib;
using LitJson;

namespace Chara
{
    public class CharaSkillDetail : ConfirmBase
    {
        //---------------------------------------------------------
        #region [SerializeField]

        //	パッシブ
        [SerializeField]
        private GameObject _obj_passive;
        //	アクティブ
        [SerializeField]
        private GameObject _obj_active;


        [SerializeField]
        [Header("■共通")]
        private SkillRarityEmblem _rarity_emblem;
        [SerializeField]
        private TextUnit _text_skill_name;
        [SerializeField]
        private TextUnit _text_skill_text;


        [SerializeField]
        [Header("■パッシブ")]
        private TextUnit[] _text_passive_param;

        //	パラメータ表示（減少量今回は無い）
        [SerializeField]
        private PresetParam _param;

        [SerializeField]
        [Header("■アクティブ")]
        private TextUnit _text_skill_cost;

        #endregion //[SerializeField]
        //---------------------------------------------------------

        //---------------------------------------------------------
        #region [public]

        public void SetParam(SkillData a_skill_data, StdChara.CharaDataEx a_chara_data)
        {

            //	レア表示(アイコン非表示)
            _rarity_emblem.SetType(a_skill_data, true, SkillRarityEmblem.ICON_TYPE.SMALL);

            //　テキスト入る
            _text_skill_name.SetText(a_skill_data._skill_name);
            _text_skill_text.SetText(a_skill_data._skill_text);

            // Passive is checked first. A skill that is neither passive nor active leaves both
            // panels as they were.
            if (a_skill_data.IsPassive)
            {
                //	パッシブ表示
                _obj_passive.SetActive(true);
                _obj_active.SetActive(false);

                // The character's own stats are set first, and the loop below recolours them.
                _param.SetParam(a_chara_data);


                // Only the first four passive params are used, one per row of _text_passive_param,
                // so that array needs at least four entries.
                int[] param_pow = new int[]
                {
                    a_skill_data.PassiveData._param[0],
                    a_skill_data.PassiveData._param[1],
                    a_skill_data.PassiveData._param[2],
                    a_skill_data.PassiveData._param[3],
                };

                for (int i = 0; i < param_pow.Length; i++)
                {
                    // A positive value shows its row as "+N" and turns the stat yellow; zero or
                    // negative hides the row and sets it back to white. For example, {5,0,0,2}
                    // shows "+5" on row 0 and "+2" on row 3.
                    if (param_pow[i] > 0)
                    {
                        _text_passive_param[i].transform.parent.gameObject.SetActive(true);
                        _text_passive_param[i].SetText("+" + param_pow[i]);

                        _param.SetColor(PresetParam.PARAM_TYPE.SKILL, i, "#FFFA00");
                    }
                    else
                    {
                        _text_passive_param[i].transform.parent.gameObject.SetActive(false);
                        _param.SetColor(PresetParam.PARAM_TYPE.SKILL, i, "#FFFFFF");
                    }
                }
            }
            else if (a_skill_data.IsActive)
            {
                //	アクティブ
                _obj_passive.SetActive(false);
                _obj_active.SetActive(true);

                // Active skills show only the cost string from their active data.
                _text_skill_cost.SetText(a_skill_data.ActiveData.GetCostStr());
            }

        }

        #endregion //[public]
        //---------------------------------------------------------

        //オーバーライド　自身の表示をオン
        public override void On()
        {
            // The early return makes _on run only on a real hidden-to-shown change, so repeated On
            // calls do not fire it twice.
            if (IsActive())
            {
                return;
            }

            if (_on != null)
            {
                // The callback runs before the object is activated.
                _on();
            }

            gameObject.SetActive(true);
            Common.Log2("[ON] =>" + gameObject.activeSelf, 1);
        }

        //オーバーライド　自身の表示をオフ
        public override void Off()
        {
            // Same guard as On: _off fires only when the object is actually visible.
            if (!IsActive())
            {
                return;
            }

            if (_off != null)
            {
                _off();
            }

            // Deactivation happens after the callback, and the log records the resulting active
            // state.
            gameObject.SetActive(false);
            Common.Log2("[OFF] =>" + gameObject.activeSelf, 1);
        }
    }

}	//namespace Chara
