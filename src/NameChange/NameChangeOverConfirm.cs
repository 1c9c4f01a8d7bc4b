/*
 * Shows and hides a name-change notice dialog built on ConfirmBase. Init must run first, because
 * it performs the base Awake setup, binds the close button to HideWindow and leaves the dialog
 * hidden.
 */
using GameLib;
using UnityEngine;


namespace NameChange 
{
    public class NameChangeOverConfirm : ConfirmBase
    {
        [SerializeField]
        private ButtonAction _btn_close;


        private void Start()
        {
            base.Start();
        }


        private void Update()
        {
            base.Update();
        }


        public void Init()
        {
            base.Awake();

            // 閉じる
            _btn_close.SetDecisionState(ButtonAction.State.NONE);
            _btn_close.AddActionFunction(() =>
            {
                HideWindow();
            });

            base.Off();
        }


        public void ShowWindow()
        {
            base.On();

            // The cast assumes the active CommonManager is a NameChangeManager; any other manager
            // type throws InvalidCastException here.
            NameChangeManager nmg = (NameChangeManager)CommonManager.Instance;
            nmg.displayTeamName();
        }


        public void ShowWindow(string a_error_message)
        {
            // If the title object or its TextUnit is missing, the message is skipped and the
            // window still opens.
            GameObject obj = Common.GetFindGameObj_formPath(this.gameObject, "Dialog/text_title_recieve");
            if (obj != null)
            {
                TextUnit text = obj.GetComponent<TextUnit>();
                if (text != null)
                {
                    text.SetText(a_error_message);
                }
            }
            ShowWindow();
        }


        public void HideWindow()
        {
            base.Off();
        }
    }
}
