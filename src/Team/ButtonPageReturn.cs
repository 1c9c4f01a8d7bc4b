/*
 * A return button that, on the team select screen in team-edit mode, goes back to the auto-deck
 * view instead of leaving the page.
 */
using UnityEngine;
using GameLib;

namespace Team
{
	public class ButtonPageReturn : ButtonReturn
	{
		public override void  Action()
		{
			CommonManager common_mgr = GameMgr.GetInstance().GetActiveCommonMgr();

			// The exact type match means a subclass of TeamSelectManager, or any other manager,
			// makes the tap do nothing.
			if (common_mgr.GetType() == typeof(TeamSelectManager))
			{
				var teamManager = (TeamSelectManager)common_mgr;
				TeamSelectManager.Mode mode = teamManager.GetEditMode();
				//チーム編集画面からチーム変更画面
				if (mode == TeamSelectManager.Mode.TEAMEDIT)
				{
					teamManager.SetEditMode(TeamSelectManager.Mode.NONE);
					teamManager.ShowAutoDeckMode();
					// ResetState is called in place of base.Action, so the normal return is
					// skipped.
					base.ResetState();
				}
				else
				{
					base.Action();
				}
			}
		}

		// Use this for initialization
		void Awake () {
			base.Awake ();
		}
	
		// Use this for initialization
		void Start () {
			base.Start ();
		}
	
		// Update is called once per frame
		void Update () {
			base.Update ();
		}
	}

}
