/*
 * On press, reloads the current team or owner name into the input and shows the GUI text field
 * again, reversing the hide done in NameChangeChangeButton.Action.
 */
using System;

using UnityEngine;

namespace NameChange
{
    public class NameChangeConfirmCloseButton : ButtonAction
    {
    
        
		// 押下
		public override void Action()
		{
			base.Action();
            (CommonManager.Instance as NameChangeManager).displayTeamName();
            (CommonManager.Instance as NameChangeManager).SetTextFieldVisible( true );
        }
    }
}
