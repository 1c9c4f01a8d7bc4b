/*
 * Plays a two-stage skip animation and then loads the league result scene. InitScene starts a
 * coroutine that loads the background asset and then the SSP asset, creating the view object under
 * _obj_ssp_parent in between. Once both loads finish, it sets the start flag that IsStartSceneOK
 * reports. StartScene plays the pass animation; its end callback swaps in the shoot animation,
 * whose end callback calls FadeManager.LoadLevel for league_result. DestoryScene deletes the SSP
 * unit and releases both assets. The tokkun_name_bese child is hidden in StartScene and again in
 * every UpdateAfter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameLib;

namespace League
{
	/// <summary>
	/// スキップ演出
	/// </summary>
	public class LeagueGameSkipManager : CommonManager
	{
		/// <summary>
		/// Asset control keys shared by the loads in UpdateLeagueGameSkipAsset and the releases in
		/// DestoryScene, so both places must use the same strings.
		/// </summary>
		private const string ASSET_CTRL_KEY_BG = "LeagueGameSkipManagerBg";
		private const string ASSET_CTRL_KEY_SSP = "LeagueGameSkipManagerSsp";

		[SerializeField]
		private GameObject _obj_ssp_parent;
		private GameObject _ssp_view_obj;

		private string _league_game_skip_ssp_name;

		private bool _start_scene_chk;
		private bool _end_scene_chk;

		SSPUnit _ssp_league_game_skip = new SSPUnit();

		public override void Init()
		{
			_start_scene_chk = false;
			// The end check is true from the start, so IsEndSceneOK never makes the scene wait.
			_end_scene_chk = true;
		}

		public override void InitScene()
		{
			StartCoroutine(UpdateLeagueGameSkipAsset());
		}

		public override bool IsStartSceneOK()
		{
			return _start_scene_chk;
		}

		public override void StartScene()
		{
			SetupBG();

			_league_game_skip_ssp_name = "obretia1406_tokkun_pass";
			_ssp_league_game_skip.LoadFile_fromResourceObj(GameLib.GameAssetMgr.GetInstance().Load2_ssp<GameObject>("ssp_obretia1406_tokkun_anim01", _league_game_skip_ssp_name), false, _ssp_view_obj);
			_ssp_league_game_skip.SetLayer(_obj_ssp_parent);

			GameObject obj = Common.GetFindGameObj(_obj_ssp_parent, "tokkun_name_bese");
			obj.SetActive(false);
			
			_ssp_league_game_skip.AnimationPlay(0, 1, -1, 0f);
			_ssp_league_game_skip._ssspr.FunctionPlayEnd = AnimationAlready_LeagueGameSkipPassComp;
		}

		public override void StartEndScene()
		{

		}

		public override bool IsEndSceneOK()
		{
			return _end_scene_chk;
		}

		public override void DestoryScene()
		{
			_ssp_league_game_skip.Delete();

			GameAssetMgr.GetInstance().ReleaseAsset(ASSET_CTRL_KEY_SSP, false);
			GameAssetMgr.GetInstance().ReleaseAsset(ASSET_CTRL_KEY_BG, false);
		}

		public override void UpdateBefore()
		{
		}

		public override void UpdateAfter()
		{
			GameObject obj = Common.GetFindGameObj(_obj_ssp_parent, "tokkun_name_bese");
			// 上で発光してしまうので強制的に消しておく
			if (obj != null)
			{
				obj.SetActive(false);
			}
		}

		private IEnumerator UpdateLeagueGameSkipAsset()
		{
			LoadBGAsset(ASSET_CTRL_KEY_BG);

			while (!GameAssetMgr.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY_BG))
			{
				yield return 0;
			}

			GameAssetMgr.GetInstance().StartLoadAsset_Ssp(this, "ssp_obretia1406_tokkun_anim01", ASSET_CTRL_KEY_SSP);

			// The view object is created while the SSP asset is still loading; the null check
			// means a repeated InitScene reuses the existing one instead of making another.
			if (_ssp_view_obj == null)
			{
				_ssp_view_obj = SSPUnit.CreateSSPViewObj(_obj_ssp_parent);
				_ssp_view_obj.transform.parent = _obj_ssp_parent.transform;
				_ssp_view_obj.transform.position = Vector3.zero;
			}

			while (!GameAssetMgr.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY_SSP))
			{
				yield return 0;
			}

			_start_scene_chk = true;
		}

		public bool AnimationAlready_LeagueGameSkipPassComp(GameObject ObjectControl)
		{
			// The unit is deleted before reloading, so the shoot animation replaces the pass
			// animation in the same unit and view object.
			_ssp_league_game_skip.Delete();

			_league_game_skip_ssp_name = "obretia1406_tokkun_shoot";
			_ssp_league_game_skip.LoadFile_fromResourceObj(GameLib.GameAssetMgr.GetInstance().Load2_ssp<GameObject>("ssp_obretia1406_tokkun_anim01", _league_game_skip_ssp_name), false, _ssp_view_obj);
			_ssp_league_game_skip.SetLayer(_obj_ssp_parent);
			_ssp_league_game_skip.AnimationPlay(0, 1, -1, 0f);

			_ssp_league_game_skip._ssspr.FunctionPlayEnd = AnimationAlready_LeagueGameSkipShootComp;

			return false;
		}

		public bool AnimationAlready_LeagueGameSkipShootComp(GameObject ObjectControl)
		{
			FadeManager.GetInstance().LoadLevel("league_result", 0.2f, - 0.2f);
			return false;
		}
	}
}
