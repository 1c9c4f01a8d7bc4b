/*
 * Shows one skill entry: a null skill shows the locked object, and any other skill shows the
 * released object with its name. For a skill whose id is not -1 it also shows the rarity emblem,
 * and the cost when the skill is active. When character data is given, the seal shows while the
 * skill is not in use.
 */
using UnityEngine;

/// <summary>
/// キャラステータス表示スキル情報ユニット
/// </summary>
public class CharaStatusInfoSkillUnit : MonoBehaviour
{
	[SerializeField]
	private GameObject _obj_lock;
	[SerializeField]
	private GameObject _obj_release;
	[SerializeField]
	private SkillRarityEmblem _skill_rarity_emblem;
	[SerializeField]
	private TextUnit _text_name;
	[SerializeField]
	private TextUnit _text_cost;
	[SerializeField]
	private GameObject _obj_seal;

	private SkillData _skill_data;
	public SkillData skill_data { get { return _skill_data; } }

    public void SetParam(SkillData a_skill_data = null,StdChara.CharaDataEx a_chara_data = null)
    {
        _skill_data = a_skill_data;
        if (a_skill_data == null)
        {
            _obj_lock.SetActive(true);
            _obj_release.SetActive(false);
        }
        else
        {
            _obj_lock.SetActive(false);
            _obj_release.SetActive(true);

            _text_name.SetText(a_skill_data._skill_name, 0, false);
            // An id of -1 shows only the name, with no emblem and no cost.
            if (a_skill_data._skill_id == -1)
            {
                _skill_rarity_emblem.gameObject.SetActive(false);
                _text_cost.gameObject.SetActive(false);
            }
            else
            {
                _skill_rarity_emblem.gameObject.SetActive(true);
                _skill_rarity_emblem.SetType(a_skill_data, true, SkillRarityEmblem.ICON_TYPE.SMALL);

                _text_cost.gameObject.SetActive(true);
                // Only active skills keep the cost text visible.
                if (a_skill_data.IsActive)
                {
                    _text_cost.gameObject.SetActive(true);
                    _text_cost.SetText(a_skill_data.ActiveData.GetCostStr(), 0, false);
                }
                else
                {
                    _text_cost.gameObject.SetActive(false);
                }
            }

            // Without character data the seal is left as it was, as in the venus skill call.
            if(a_chara_data != null && _obj_seal != null)
            {
                _obj_seal.SetActive(!a_skill_data.IsUse);
            }
        }
    }

}
