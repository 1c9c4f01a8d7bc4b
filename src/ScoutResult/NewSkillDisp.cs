/*
 * Shows a skill name and, for passive skills only, up to four parameter bonuses as "+N" text.
 */
using UnityEngine;

namespace ScoutResult
{
    public class NewSkillDisp : MonoBehaviour
    {
        [SerializeField] private TextUnit _name;
        [SerializeField] private TextUnit _status1;
        [SerializeField] private TextUnit _status2;
        [SerializeField] private TextUnit _status3;
        [SerializeField] private TextUnit _status4;

        public void SetData(SkillData skillData)
        {
            _name.SetText(skillData._skill_name);

            // All four fields are emptied first, so a non-passive skill, or any parameter below 1,
            // leaves that field blank. For example, passive params {5,0,2,0} give "+5", "", "+2",
            // "".
            _status1.SetText(string.Empty);
            _status2.SetText(string.Empty);
            _status3.SetText(string.Empty);
            _status4.SetText(string.Empty);

            if (skillData.IsPassive)
            {
                // Indices 0 to 3 are read directly, so a passive skill's _param must hold at least
                // four entries.
                if(1 <= skillData.PassiveData._param[0])
                {
                    _status1.SetText("+" + skillData.PassiveData._param[0].ToString());
                }
                if(1 <= skillData.PassiveData._param[1])
                {
                    _status2.SetText("+" + skillData.PassiveData._param[1].ToString());
                }
                if(1 <= skillData.PassiveData._param[2])
                {
                    _status3.SetText("+" + skillData.PassiveData._param[2].ToString());
                }
                if(1 <= skillData.PassiveData._param[3])
                {
                    _status4.SetText("+" + skillData.PassiveData._param[3].ToString());
                }
            }
        }
    }
}
