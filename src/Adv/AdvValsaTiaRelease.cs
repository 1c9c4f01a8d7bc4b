/*
 * Drives a release banner that shows one name: Init optionally sets the name and hides the object,
 * Play registers the finish callback and shows it, and Stop hides it.
 */
using System;
using UnityEngine;

namespace Adv
{
    public class AdvValsaTiaRelease : MonoBehaviour
    {

        #region インスペクターで設定したい変数

        [SerializeField]
        private TextUnit _text_name;

        [SerializeField]
        private AnimationCallback _anim_callback;

        #endregion


        public void Init(string a_name = null)
        {
            // A null name keeps whatever text the label already holds.
            if (a_name != null)
            {
                _text_name.SetText(a_name, 0, false);
            }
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
