/*
 * A back button that moves the manage screens up one level from the scene type stored in StdManage
 * and then refreshes through ManageManager.
 */
using UnityEngine;
using Manage;

public class ManageBackButton : ButtonAction {


	[SerializeField]	//どれくらい動かすか
	private float _move_speed;



	public override void Action()
	{
		base.Action();
		SetPlaySe("se_0003");

		// From select it clears the manage data and starts loading the owner room; from main it
		// goes to select, and from staff to main.
		if (StdManage.getAppSceneType () == (int)StdManage.SceneType.SCENE_SELECT) {
			//管理クラスのデータクリア
			StdManage.ClearManageData ();
			FadeManager.Instance.LoadLevel("ownerroom", 0.2f, -0.2f);
		} else if (StdManage.getAppSceneType () == (int)StdManage.SceneType.SCENE_MAIN) {
			StdManage.setAppSceneType ((int)StdManage.SceneType.SCENE_SELECT);
		} else if (StdManage.getAppSceneType () == (int)StdManage.SceneType.SCENE_STAFF) {
			StdManage.setAppSceneType ((int)StdManage.SceneType.SCENE_MAIN);
		}
		
		((Manage.ManageManager)CommonManager.Instance).ManageUpdate (true);
		OnMouseExit ();
	}

	// ムーブの速さのセット・ゲット
	public void SetMoveSpeed(float a_speed){
		_move_speed = a_speed;
	}
	public float GetMoveSpeed(){
		return _move_speed;
	}
}
