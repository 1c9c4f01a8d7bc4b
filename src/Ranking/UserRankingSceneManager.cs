/*
 * Drives the user ranking scene through the CommonManager steps. InitScene starts the background
 * load and the RankingMonthlyUser request. The Success callback starts the character sprite load
 * and sets _success_flg. IsStartSceneOK waits for that flag and the background asset group, and
 * Preparation then builds the list.
 */
using UnityEngine;
using GameLib;

namespace Ranking
{
public class UserRankingSceneManager : CommonManager
{	
	[SerializeField]
	private ScrollControl _scroll_camera;
	
	[SerializeField]
	private Footer _footer_bar;
	
	private bool _success_flg = false;

	
	public override void InitScene()
	{
		LoadBGAsset("UserRankingSceneManager");
		
		SingletonMonoBehaviour<RankingMonthlyUser>.Instance.Init (Success);
		
		_scroll_camera.Init (0);
		_scroll_camera.ScrollIn (0);
	}


	public override bool IsStartSceneOK()
	{
		// 成功フラグがTRUEならBGアセットの読み込み状態を取得
		if(_success_flg){
			GameAssetMgr assetMgr = GameAssetMgr.GetInstance ();
			return assetMgr.IsEndLoadAsset ("UserRankingSceneManager");
		}
		
		return false;
	}
	
	public override void StartScene()
	{
		SetupBG (); 
	}


	public override void Preparation()
	{	
		SingletonMonoBehaviour<RankingMonthlyUser>.Instance.CreateRanking();
	}

	
	private void Success(HttpLoader http_loader){
		SingletonMonoBehaviour<RankingMonthlyUser>.Instance.LoadSprite();
		_success_flg = true;
	}
	
	
}
}
