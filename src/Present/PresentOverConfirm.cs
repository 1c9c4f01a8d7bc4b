/*
 * Box-full dialog with one close button; the manager calls Init once, then ShowWindow when nothing
 * could be received.
 */
using UnityEngine;
using GameLib;

namespace Present
{
    public class PresentOverConfirm : ConfirmBase
    {
		[SerializeField]
		private ButtonAction _btn_close;

		public override void Start()
		{
			base.Start ();
		}
        
        public override void Update()
        {
            base.Update();
        }

		public void Init()
		{
            // Runs base.Awake, attaches HideWindow to the close button, then starts hidden.
            base.Awake();
            
			this._btn_close.SetDecisionState (ButtonAction.State.NONE);
			this._btn_close.AddActionFunction (delegate {
				this.HideWindow();
			});

			base.Off ();
		}

		public void ShowWindow()
		{
            base.On();
		}

		public void HideWindow()
		{
            base.Off();
        }
	}
}
