/*
 * Drives a skill wakeup banner: Init fills the rarity emblem and both texts from the skill data,
 * then hides the object; Play hands the finish callback to the animation helper and shows the
 * object, and Stop hides it again.
 */
using System;
using UnityEngine;

namespace Adv
{
    public class AdvSkillWakeup : MonoBehaviour
    {
        
        #region インスペクターで設定したい変数

        [SerializeField]
        private SkillRarityEmblem _skill_rarity_emblem;

        [SerializeField]
        private TextUnit _text_appearance_name;

        [SerializeField]
        private TextUnit _text_skill_name;

        [SerializeField]
        private AnimationCallback _anim_callback;

        #endregion


        public void Init(string a_appearance_name, SkillData a_skill_data)
        {
            _skill_rarity_emblem.SetType(a_skill_data, false, SkillRarityEmblem.ICON_TYPE.MIDDLE);
            _text_appearance_name.SetText(a_appearance_name + "のスキルが", 0, false);
            _text_skill_name.SetText(a_skill_data._skill_name, 0, false);

            // Init leaves the banner hidden, so it only appears once Play is called.
            Stop();
        }

        public void Play(Action a_finish_callback = null)
        {
            _anim_callback.SetCallbackAnimationFinish(a_finish_callback);
            this.gameObject.SetActive(true);
        }

        public void Stop()
        {
            this.gameObject.SetActive(false);
        }
    }
}
