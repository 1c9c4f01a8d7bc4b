/*
 * A button on the half-time screen that, when pressed while no fade is running, marks the
 * half-time manager for a shop jump and loads the "shop" scene with a 0.5 second fade. Awake binds
 * the press to ActionScene and sets the button sound.
 */
using UnityEngine;
using GameLib;

namespace Team{
    public class HalfTimeJumpShop : ButtonAction
    {
        string _scene = "shop";
        float _fade_time = 0.5f;


        public new void Awake()
        {
            base.Awake();
            SetActionFunction(this.ActionScene);
            SetPlaySe("se_0001");
        }

        public new void Start()
        {
            base.Start();
        }

        public new void Update()
        {
            base.Update();
        }

        public void ActionScene()
        {
            // Skipping the call during a fade stops repeated taps from starting a second scene
            // load. The cast below requires the active manager to be HarfTimeEditManager.
            if (FadeManager.isFade() == false)
            {
                HarfTimeEditManager manager = (HarfTimeEditManager)CommonManager.Instance;
                manager.SetJumpShopFlg(true);
                FadeManager.Instance.LoadLevel(_scene, _fade_time, -0.2f);
                SetState(ButtonAction.State.DECISION);
            }
        }
    }
}
