/*
 * Holds one mix outcome: its success grade, the resulting skill, and the bonus item id and count.
 */
using UnityEngine;

namespace SkillMixer
{
    internal class MixResultData
    {
        public SkillMixerDialogResult.SuccessState _success_state;
        public SkillData _skill_data;
        public int _omake_item_id;
        public int _omake_item_num;
    }
}
