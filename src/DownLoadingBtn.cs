/*
 * Button that closes the download mini-game, stores its result in user data and moves to the
 * "caution" scene. Awake attaches a ButtonAction whose handler hides the mini-game objects and
 * then calls PushButton.
 */
using UnityEngine;
using Downloading;

public class DownLoadingBtn : MonoBehaviour {
	
	private ButtonAction _button;

	[SerializeField] GameObject downloding_obj;
	[SerializeField] GameObject progress_obj;
	[SerializeField] GameObject hide_oj_1;
	[SerializeField] GameObject hide_oj_2;

	// Use this for initialization
	void Awake () {
		_button = this.gameObject.AddComponent<ButtonAction>();
		_button.SetDecisionState( ButtonAction.State.NONE );
		_button._scale_flg = false;

			_button.SetActionFunction (delegate () {
			DownloadingManager.Instance.minigameHide();
			downloding_obj.SetActive(false);
			progress_obj.SetActive(false);
			
			hide_oj_1.SetActive(false);
			hide_oj_2.SetActive(false);
           
            PushButton();
            return;
        });
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void PushButton(){

		// DownloadingManager.Instance is read several times here and must be set.
		// DownLoadSceneManager.DestoryScene sets it to null.
		if(DownloadingManager.Instance.checkPointReward() )
			UserData.SetGetMinigameRewardFlag(true);
		

		// Heart count and score are set before UpdateUserData so that the update includes them
		// along with the reward flag.
		UserData.setMinigameVHeart( DownloadingManager.Instance.getHeartNum() );
		UserData.setMinigameScore( DownloadingManager.Instance.getPoint() );

		UserData.UpdateUserData();
		DownloadingManager.Instance.minigameHide();
		downloding_obj.SetActive(false);
		progress_obj.SetActive(false);
			
		hide_oj_1.SetActive(false);
		hide_oj_2.SetActive(false);
		//スリープを復活
		Screen.sleepTimeout = SleepTimeout.SystemSetting ;
		FadeManager.Instance.LoadLevel("caution", 0.2f, -0.2f);
	}
}
