/*
 * Confirm dialog whose Off override only forwards to ConfirmBase.
 */
using UnityEngine;

namespace League
{
    public class LeagueGameSkipConfirmBase : ConfirmBase
    {
        // 親クラスを上書きする
        public override void Off()
        {
            base.Off();
        }
    }
}
