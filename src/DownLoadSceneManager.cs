/*
 * Drives the download scene, where a loading panel covers the screen until the first install step
 * reports whether any files must be downloaded. UpdateAfter moves through FIRST, SECOND and END as
 * InstallMgr reports progress. The download screen and its gauge appear only when there are files
 * to fetch. Once the second step and GameMgr's after-install check finish, the scene moves to
 * "caution" by itself only if nothing was downloaded, then stops all further processing.
 */
using System;
using UnityEngine;
using GameLib;
using Downloading;


public class DownLoadSceneManager : CommonManager 
{
    [SerializeField]
    private GameObject _progrress_object;
    
    [SerializeField]
    private GameObject _camera;
    
    [SerializeField]
    private GameObject _disp_obj;
    
    private bool _start_flg = false;
    
    /// <summary>
    /// Records whether the loading panel has been ended, so DestoryScene ends it only if
    /// UpdateAfter never did.
    /// </summary>
    private bool _isEndLoadingPanel = false;
    
    private enum DOWNLOAD_STATE 
	{
		FIRST = 0,
		SECOND = 1,
		END = 2,
	}

	private DOWNLOAD_STATE _state = DOWNLOAD_STATE.FIRST;
	
	private bool _isProcessEnd = false;
    
    public override void InitScene()
	{
		_disp_obj.SetActive(false);
	    
        //ローディングパネル表示開始.
        var go_mgr = GameMgr.GetInstance(); 
        go_mgr.StartLoadingPanel();
        _isEndLoadingPanel = false;
    }
    public override void StartScene()
    {
		SetupBG();	
    }
    
    public override void Preparation(){
      
    }

    private void StartInstall(){
        // Guard so the download screen is set up only once.
        if( _start_flg ) return;
        
        _start_flg = true;
        
        _progrress_object.SetActive(true);
        //progress状態設定 ゲージ状態
        Progress progress = _progrress_object.GetComponent<Progress>();
        progress.Initialize(Progress.eType.GAUGE);
	    
	    //カメラトランジション.
	    _camera.GetComponent<Camera>().cullingMask = (1 << LayerMask.NameToLayer("Interface"));
	    
	    _disp_obj.SetActive(true);
	    DownloadingManager dlManager = _disp_obj.GetComponentInChildren<DownloadingManager>();
	    dlManager.setState(1);
    }
    	
	public override void UpdateAfter()
	{
		if (_isProcessEnd)return;
       
        switch (_state) {
			case DOWNLOAD_STATE.FIRST:
                // The state moves to SECOND once the first step ends even when no file needs
                // downloading. In that case the loading panel stays up.
                if (InstallMgr.GetInstance().IsInstallFirstStepEnd) {
                    if (InstallMgr.GetInstance().GetDownloadFileNum != 0) {
                        // ダウンロード画面の開始
                        StartInstall();
                        // ローディングパネル画面の終了
                        GameMgr.GetInstance().EndLoadingPanel();
                        _isEndLoadingPanel = true;
                    }
                    _state = DOWNLOAD_STATE.SECOND;
                }
                break;

            case DOWNLOAD_STATE.SECOND:
                if (InstallMgr.GetInstance().IsInstallSecondStepEnd) {
                    _state = DOWNLOAD_STATE.END;
                }
                break;
            
            // インストール終了処理.
            case DOWNLOAD_STATE.END:
                AfterInstall();
                break;
        }
    }
    
    
    private void StartAfterInstallProcess(){
        GameMgr go_manager = GameMgr.GetInstance();
        go_manager.exeAfterInstallProcess();
    }

	private void AfterInstall()
	{
        
        //セーブデータ読み込み終了チェック.
        GameMgr go_manager = GameMgr.GetInstance();
        if (go_manager.isEndAfterInstall())
        {
            // When files were downloaded, this scene does not load caution.
            // DownLoadingBtn.PushButton is the shown code that loads it in that case.
            if( InstallMgr.GetInstance().GetDownloadFileNum == 0 ){
                FadeManager.Instance.LoadLevel("caution", 0.2f, -0.2f);
            }
            // Set in both cases, so UpdateAfter returns immediately from then on.
            _isProcessEnd = true;
        }
	}
	
	public override void DestoryScene()
	{
		// ローディングパネル画面の終了 例外処理
		if(!_isEndLoadingPanel)	GameMgr.GetInstance().EndLoadingPanel();
		
		base.DestoryScene();
		
		DownloadingManager.Instance = null;
	}
}
