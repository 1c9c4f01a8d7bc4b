/*
 * Subclass of ButtonAction whose Action override only forwards to the base ButtonAction behaviour.
 */
using UnityEngine;

namespace OwnerRoom
{
    public class OwnerRoomConfirmCloseButton : ButtonAction
    {
        //-------------------------------------------
        // 親関数
        //-------------------------------------------
        override public void Action()
        {
            base.Action();
        }
    }
}
