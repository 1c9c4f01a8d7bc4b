/*
 * Fills a skill row for a new outfit: the skill name, a small rarity emblem, and the active
 * skill's cost text in the first status field.
 */
using UnityEngine;

namespace ScoutResult
{
    public class NewClothSkillDisp : MonoBehaviour
    {
        [SerializeField] private TextUnit _name;
        [SerializeField] private TextUnit _status1;
        [SerializeField] private TextUnit _status2;
        [SerializeField] private TextUnit _status3;
        [SerializeField] private TextUnit _status4;
        [SerializeField] private SkillRarityEmblem _skill_rarity_emblem;

        public void SetData(SkillData skillData)
        {
            _name.SetText(skillData._skill_name);

            _skill_rarity_emblem.SetType(skillData, true, SkillRarityEmblem.ICON_TYPE.SMALL);

            // The cost field is cleared first, so a refilled row shows nothing when the cost is
            // below 1.
            _status1.SetText(string.Empty);
            if (1 <= skillData.ActiveData._cost)
            {
                _status1.SetText(skillData.ActiveData.GetCostStr());
            }
        }
    }
}
