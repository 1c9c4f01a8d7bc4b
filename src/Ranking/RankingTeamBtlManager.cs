/*
 * Runs the lifecycle of the team battle ranking scene. InitScene takes the RankingTeamBtl
 * component from the parent object, starts its loading, resets the scroll camera and loads sound
 * effects. IsStartSceneOK holds the start back until the menu, the audio and that component all
 * report loaded. StartScene then sets up the background, and DestoryScene unloads the sounds.
 */
using UnityEngine;

namespace Ranking
{
	public class RankingTeamBtlManager : CommonManager 
	{

        [SerializeField]
        ScrollControl _scroll_camera;

        private bool _success_flg;

        Ranking.RankingTeamBtl _ranking_team_btl;

        /// <summary>
        /// One list drives both the loading and the unloading loops, so the two stay paired.
        /// </summary>
        readonly private string[] _load_se = { "se_0008" };

		public override void InitScene()
		{
            _ranking_team_btl = transform.parent.gameObject.GetComponent<Ranking.RankingTeamBtl>();

			LoadBGAsset("load_bg_asset");

            _ranking_team_btl.InitStart();

            _scroll_camera.Init(0);
            _scroll_camera.ScrollIn(0);

            foreach (string sei in _load_se)
            {
                AudioManager.LoadSe(sei);
            }

		}

		public override bool IsStartSceneOK()
		{
			if (!GameLib.GameMgr.GetInstance().IsFinishInitMenu()) {
				return false;
			}

			if (!SingletonMonoBehaviour2<AudioManager>.GetInstance().IsLoadingEnd()){
				return false;
			}

			if (_ranking_team_btl == null)
				return false;

			if (!_ranking_team_btl.isCompleteLoad())
				return false;

			return true;
		}

		public override void StartScene()
		{
			SetupBG ();
		}

        public override void DestoryScene()
        {
            foreach (string sei in _load_se)
            {
                AudioManager.UnloadSe(sei);
            }
        }

		public override void Preparation()
		{


		}
	}
}
