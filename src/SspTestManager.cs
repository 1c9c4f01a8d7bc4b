/*
 * Test scene that plays an SSP prefab and toggles it with a button. InitScene builds the animation
 * under this object and starts a coroutine that runs the asset bundle install, followed by
 * GameMgr's after-install processing. IsStartSceneOK stays false until that coroutine sets
 * _install_end.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

using GameLib;

using LitJson;

/// <summary>
/// テスト用SSPファイル読み込みマネージャー
/// </summary>
public class SspTestManager : CommonManager
{
    [Header("読み込むSSPプレハブ")]
    [SerializeField]
    private GameObject _ssp_obj;

    [Header("再生番号")]
    [SerializeField]
    private int _play_no;

    [Header("================")]
    [SerializeField]
    private ButtonAction _button;


	private SSPUnit _ssp;

	private bool _install_end = false;

    [Header("再生回数(-1でループ)")]
    [SerializeField] private int _play_count = 1;
    

    public override void InitScene()
    {
		_ssp = new SSPUnit();
		_ssp.LoadFile_fromResourceObj( _ssp_obj , false, null );
		// The object is parented before localPosition is set, so the zero position is relative to
		// this object.
		_ssp._obj.transform.parent = this.gameObject.transform;
		_ssp._obj.transform.localPosition = Vector3.zero;
		
        
		_ssp.SetSortingLayer("front", 0 );

		
		_ssp.SetLayer (this.gameObject);
		
        _button.SetDecisionState( ButtonAction.State.NONE );
        _button.SetActionFunction (delegate () {
            // Each press toggles the animation: a playing animation is stopped, otherwise it plays
            // again from _play_no using _play_count.
            if (_ssp.AnimationCheckPlay() )
            {
                _ssp.AnimationStop();
            }
            else
            {
                _ssp.AnimationPlay(_play_no,_play_count,-1,0.0f);
            }
            return;
        });

		 StartCoroutine(InstallCoroutine());
    }

    public override bool IsStartSceneOK()
    {
		if (_install_end == false)return false;
        
		

        return true;
    }

    public override void StartScene()
    {
        
    }

	private IEnumerator InstallCoroutine()
	{
		InstallMgr inst = InstallMgr.GetInstance();
		
		//アセットバンドルインストール.
		inst.StartInstall();
		yield return 0;
		// Polls once per frame with no timeout. The after-install step below starts only after the
		// install has ended.
		while ( inst.IsEndInstall () == false)
			yield return 0;
		
		//セーブデータ読み込み.
		GameMgr.GetInstance().exeAfterInstallProcess();
		while (GameMgr.GetInstance().isEndAfterInstall () == false)
			yield return 0;
		
		//完了.
	    _install_end  = true;
	}
}
