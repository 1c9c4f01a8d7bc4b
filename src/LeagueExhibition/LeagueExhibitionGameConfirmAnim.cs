/*
 * Reapplies the confirm panel's line-up using the captain index held by LeagueExhibitionManager,
 * with a_init_flg false, so marks and animations refresh without new waits or tap handlers.
 */
using UnityEngine;

namespace LeagueExhibition {
	public class LeagueExhibitionGameConfirmAnim : MonoBehaviour {

		[SerializeField] private LeagueExhibitionGameConfirm _parent_obj;

		private void OnAnimationFinishTeamCheer(){
			_parent_obj.SetStartingCharaList( ((LeagueExhibitionManager)CommonManager.Instance).GetCaptainIdx(), false );
		}
	}
}
