/*
 * Runs a scene for trying out one character's jump and bow motions from two on-screen buttons.
 * Loading happens in two stages: InitScene shows the loading panel and runs an HTTP request
 * coroutine that IsStartSceneOK polls through _loaded. InitScene_Step2 then requests the
 * background and character assets under the tag "CheckActionManager", and IsStartSceneOK_Step2
 * waits for both. StartScene_Step2 sets up the background, wires the buttons in ParamInit and
 * hides the panel. DestoryScene releases the character and every asset under the same tag, so that
 * string must match across these methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameLib;

public class CheckActionManager : CommonManager
{
	[UnityEngine.SerializeField]
	private NaviChara _navi_chara;

	[UnityEngine.SerializeField]
    private ButtonAction _button_jump;
	[UnityEngine.SerializeField]
	private ButtonAction _button_bow;
	[UnityEngine.SerializeField]
	private ButtonAction _button_shake;

	[UnityEngine.HeaderAttribute("■キャラクタID")]
	[UnityEngine.SerializeField]
	private int _chara_id = 1;
	[UnityEngine.HeaderAttribute("■衣装番号")]
	[UnityEngine.SerializeField]
	private int _costume;

	[UnityEngine.SerializeField]
	[UnityEngine.HeaderAttribute("■ジャンプ強さ")]
	private float _jump_pow = 1.0f;
	[UnityEngine.SerializeField]
	[UnityEngine.HeaderAttribute("■ジャンプ時間")]
	private float _jump_time = 0.15f;
	[UnityEngine.HeaderAttribute("■ジャンプ回数")]
	[UnityEngine.SerializeField]
	private int _jump_num = 1;

	[UnityEngine.SerializeField]
	[UnityEngine.HeaderAttribute("■お辞儀強さ")]
	private float _bow_pow = 0.75f;
	[UnityEngine.HeaderAttribute("■お辞儀時間")]
	[UnityEngine.SerializeField]
	private float _bow_time = 0.2f;
	[UnityEngine.HeaderAttribute("■お辞儀回数")]
	[UnityEngine.SerializeField]
	private int _bow_num = 1;

	private HttpLoader _http_loader = new HttpLoader();

	/// <summary>
	/// Set once the loader reports all requests complete; nothing here resets it to false.
	/// </summary>
	private bool _loaded = false;

	public void ParamInit()
	{
		// Places the character with the serialized id and costume; this expects the character
		// assets requested in InitScene_Step2 to be loaded already.
		_navi_chara.SetChara(_chara_id,0,_costume,StdChara.FACE.BASIC, false, false);
        _button_jump.SetDecisionState(ButtonAction.State.NONE);
        _button_jump.SetActionFunction(() =>
        {
          // Presses made while a motion is still running are dropped rather than queued.
          if (!_navi_chara._chara._trans.IsMotion())
          {
              _navi_chara._chara.Jump(_jump_pow, _jump_time, _jump_num);
          }
        });
		_button_bow.SetDecisionState(ButtonAction.State.NONE);
        _button_bow.SetActionFunction(() =>
        {
          if (!_navi_chara._chara._trans.IsMotion())
          {
              // A bow reuses Jump with the power negated, so with the defaults this calls
              // Jump(-0.75, 0.2, 1).
              _navi_chara._chara.Jump(-_bow_pow, _bow_time, _bow_num);
          }
        });
	}

	private IEnumerator GetDataCoroutine()
	{
		_http_loader.Startup();
		_http_loader.StartRequest();
		
		// Yields one frame per check until every request has finished.
		while (!_http_loader.IsCmpAll())
		{
			yield return 0;
		}
		_loaded = true;
	}

	// シーンを始める前の初期化処理（待ち時間はここで追加）
	// シーンを始める前に呼ばれる
	public override void InitScene()
	{
		GameMgr.GetInstance().StartLoadingPanel();
		StartCoroutine(GetDataCoroutine());
	}

	// InitSceneの処理が終わっているかどうか
	// ゲームの進捗を見ながら終わりを監視する
	public override bool IsStartSceneOK()
	{
		if (_loaded) { return true; }
		return false;
	}

	// Manager内のシーンを開始させる
	public override void StartScene()
	{

	}

	public override void InitScene_Step2()
	{
		LoadBGAsset("CheckActionManager");
		GameAssetMgr.GetInstance().StartLoadAsset_Chara(this, _chara_id, 0, _costume, "CheckActionManager");
	}

	public override bool IsStartSceneOK_Step2()
	{
		if (GameMgr.GetInstance().IsLoading_Chara() == true) { return false; }
		// The tag must be the one passed to StartLoadAsset_Chara and ReleaseAsset.
		if (GameAssetMgr.GetInstance().IsEndLoadAsset("CheckActionManager") == false) { return false; }
		return true;
	}

	// シーンを開始する
	public override void StartScene_Step2()
	{
		// The background is set up before ParamInit wires the buttons, and the loading panel is
		// closed last.
		SetupBG();
		ParamInit();
		GameMgr.GetInstance().EndLoadingPanel();
	}

	public override void DestoryScene()
	{
        GameMgr.GetInstance().ReleaseChara();
		GameAssetMgr.GetInstance().ReleaseAsset("CheckActionManager", false);
	}
}
