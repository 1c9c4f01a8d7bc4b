/*
 * Advances the league result screen when its animations finish. When the end-set animation
 * finishes in the GAME_END_SET state, the manager and the static StdLeagueResult both move to
 * GAME_END_PHASE2. When the result text leaves, the manager's OwnerLvUpAnimationFlg steps through
 * a short chain: the friend level-up effect, then the formation release effect, then the league
 * popup. The manager comes from casting CommonManager.Instance, so that singleton must be a
 * LeagueResultManager at that point.
 */
using UnityEngine;

namespace League
{
    public class LeagueResultAnim : MonoBehaviour {

        private void OnAnimationFinishEndSet()
        {
            switch (StdLeagueResult.GetLeagueResultSceneState())
            {
                case StdLeagueResult.SCENE_STATE.GAME_END_SET:
                    {
                        // The cast throws if the current CommonManager instance is some other
                        // manager type.
                        LeagueResultManager manager = (LeagueResultManager)CommonManager.Instance;
                        manager.SetSceneState2(StdLeagueResult.SCENE_STATE2.GAME_END_PHASE2);
                        // The manager's state and the static result state are set to the same
                        // phase, so later readers of either source see GAME_END_PHASE2.
                        StdLeagueResult.SetLeagueResultSceneState2(StdLeagueResult.SCENE_STATE2.GAME_END_PHASE2);
                    }
                    break;
                // The skip path finishes the end-set animation without changing any phase.
                case StdLeagueResult.SCENE_STATE.GAME_SKIP_END_SET:
                    break;
            }
        }
        private void OnAnimationFinishLeagueResultTextIn()
        {
        }
        private void OnAnimationFinishLeagueResultTextNormal()
        {
        }
        private void OnAnimationFinishLeagueResultTextOut()
        {
            LeagueResultManager manager = (LeagueResultManager)CommonManager.Instance;

            // Trace: with the flag at 0, a started friend effect sets it to 1, so the next
            // text-out callback goes to the release branch. If the friend effect does not start,
            // the release effect is tried directly. If neither effect starts, the popup opens. Any
            // value other than 0 or 1 does nothing.
            switch (manager.OwnerLvUpAnimationFlg)
            {
                case 0://友情レベルアップエフェクト
                    if (manager.StartFriendAddEffect())
                    {
                        manager.OwnerLvUpAnimationFlg++;
                    }
                    else
                    {   //友情レベルがアップしていないなら解散エフェクト
                        if (manager.StartFormationReleaseEffect())
                        {
                            manager.OwnerLvUpAnimationFlg++;
                        }
                        else
                        {
                            manager.ExePopUpLeague();
                        }
                    }
                    break;
                case 1://解散エフェクト
                    // Once the release effect no longer starts, the popup opens.
                    if (!manager.StartFormationReleaseEffect())
                    {
                        manager.ExePopUpLeague();
                    }
                    break;
            }
        }
	}
}
