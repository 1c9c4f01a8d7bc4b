using UnityEngine;
using GameLib;

namespace Ranking
{
public class RankingSceneManager : CommonManager
{
	
	
	[SerializeField]
	private ScrollControl _scroll_camera;
	[SerializeField]
	private Footer _footer_bar;

	[SerializeField]
	private RankingMonthButton _this_month_btn;
	[SerializeField]
	private RankingMonthButton _prev_month_btn;

    private bool _success_flg = false;
    private readonly string[] _load_se = new string[]{"se_0008"};
		
	public override void InitScene()
	{
		LoadBGAsset("RankingSceneManager");

		// The monthly data is requested first; Success later starts sprite loading and sets the
		// ready flag.
		SingletonMonoBehaviour<RankingMonth>.Instance.InitStart(Success);
		// Both month buttons are woken explicitly here rather than waiting for Unity to call
		// Awake.
		_this_month_btn.Awake ();
		_prev_month_btn.Awake ();

		_scroll_camera.Init (0);
		_scroll_camera.ScrollIn (0);


        // ゲーム用のフッターにする
        _footer_bar.SetReturnScene("ranking");

        foreach (string i in _load_se) {
            AudioManager.LoadSe(i);
        }      
	}

	public override bool IsStartSceneOK()
	{
        // The scene starts only after the sound effects have loaded, the ranking request has
        // succeeded, the pedestal and icon textures have loaded (a failed one waits on its retry
        // panel), and the background and character assets are ready.
        if (!AudioManager.GetInstance().IsLoadingEnd()) return false;
		// 成功フラグがTRUEならBGアセットの読み込み状態を取得
		if(_success_flg && Singleton<DataLoaderMgr>.GetInstance().isLoadingEnd()){
			GameAssetMgr assetMgr = GameAssetMgr.GetInstance ();
			return assetMgr.IsEndLoadAsset ("RankingSceneManager");
		}
		return false;
	}

	public override void StartScene()
	{
		SetupBG (); 
	}

	/// <summary>
	/// The same sound effect list loaded in InitScene is unloaded here, so loads and unloads stay
	/// paired.
	/// </summary>
	public override void DestoryScene()
	{
        foreach (string i in _load_se) {
            AudioManager.UnloadSe(i);
        }       
	}

	public override void Preparation()
	{	
		SingletonMonoBehaviour<RankingMonth>.Instance.Preparation ();
	}
	
	private void Success(HttpLoader http_loader){
		SingletonMonoBehaviour<RankingMonth>.Instance.LoadSprite();
		_success_flg = true;
	}
}
}
