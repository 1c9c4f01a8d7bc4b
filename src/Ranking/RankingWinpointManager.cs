/*
 * Runs the win-point ranking scene through the CommonManager lifecycle. InitScene loads the
 * background, takes the RankingWinpoint component from the parent object and starts it, sets up
 * the scroll camera, and loads the sound effects. IsStartSceneOK holds the start back until the
 * menu, the sound effects and the ranking sprites have all loaded. InitScene must run first,
 * because it is the only place that assigns _ranking_winpoint.
 */
using UnityEngine;
using GameLib;

namespace Ranking
{
	//*****************************************************


	public class RankingWinpointManager : CommonManager
	{
		//-----------------------------------------------

		#region member

		[SerializeField]
		private ScrollControl _scroll_camera;

		#endregion member

		//-----------------------------------------------

		#region public method

		public override void InitScene()
		//-----------------------------------------------
		{
			LoadBGAsset ("RankingWinpoint");
			// If the parent has no RankingWinpoint, GetComponent returns null, InitStart fails,
			// and IsStartSceneOK never passes.
			_ranking_winpoint = this.transform.parent.gameObject.GetComponent<RankingWinpoint>();
			_ranking_winpoint.InitStart ();

			_scroll_camera.Init (0);
			_scroll_camera.ScrollIn (0);

			// Every key loaded here is unloaded in DestoryScene, so both loops depend on the same
			// _load_se list.
			foreach (string key in _load_se)
			{
				AudioManager.LoadSe (key);
			}
		}

		/// <summary>
		/// Each check returns false on its own, so the scene starts only once all of them pass.
		/// </summary>
		public override bool IsStartSceneOK()
		//-----------------------------------------------
		{
			//必要なコンポーネントが取得できているかチェック
			if (GameLib.GameMgr.GetInstance ().IsFinishInitMenu () == false){
				return false;
			}

			//ロード完了チェック

			//SEロード完了待ち
			if ( SingletonMonoBehaviour2<AudioManager>.GetInstance().IsLoadingEnd() == false )
			{
				return false;
			}

			//ウィンポイント情報
			if (_ranking_winpoint == null) {
				return false;
			}else if( _ranking_winpoint.isCompleteLoadSprite() == false)
			{
				return false;
			}

			return true;
		}

		public override void  StartScene()
		//-----------------------------------------------
		{
			SetupBG ();
		}

		public override void Preparation()
		//-----------------------------------------------
		{
		}

		public override void DestoryScene()
		//-----------------------------------------------
		{
            foreach (string key in _load_se)
            {
                AudioManager.UnloadSe(key);
            }
        }

		#endregion public method

		#region private member

		/// <summary>
		/// InitScene loads these keys and DestoryScene unloads them.
		/// </summary>
		readonly string[] _load_se = {
			"se_0008",
		};

		bool _success_flg = false;
		RankingWinpoint _ranking_winpoint;

		#endregion private member
	}
}
