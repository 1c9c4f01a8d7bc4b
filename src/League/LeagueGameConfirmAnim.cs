/*
 * Animation-event receiver that reapplies the lineup with the manager's stored captain index,
 * without re-binding the sprites.
 */
using UnityEngine;

namespace League
{
	public class LeagueGameConfirmAnim: MonoBehaviour
	{
        [SerializeField]
        private LeagueGameConfirm _parent_obj;

        private void OnAnimationFinishTeamCheer()
        {
            _parent_obj.SetStartingCharaList((CommonManager.Instance as LeagueManager).GetCaptainIdx(), false);
        }

    }
}
