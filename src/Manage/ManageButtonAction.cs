/*
 * Handles presses on the buttons of the manage screens. Each button is set up through the setters
 * with a button type, the scene it belongs to, a manage type and a staff id. Action switches on
 * the button type, writes the new scene, dialog or update flags into StdManage's shared state, and
 * calls ManageUpdate(true) on the active manager so the screen rebuilds from that state. After the
 * switch every press runs the base ButtonAction handling and OnMouseExit. The move index and speed
 * are only stored and returned here.
 */
using UnityEngine;

namespace Manage{
	public class ManageButtonAction : ButtonAction {

		private int _button_type;
		private int _scene_type;
		private int _manage_type;

		private int _select_deck_man_id;

		[SerializeField]	//何番目のリストをムーブするか
		private int _move_list_index;

		[SerializeField]	//どれくらい動かすか
		private float _move_speed;


		/// <summary>
		/// Cases that cast CommonManager.Instance need it to be a ManageManager; otherwise the cast
		/// throws InvalidCastException before base.Action runs.
		/// </summary>
		public override void Action(){
			switch (_button_type) {
			case (int)StdManage.BtnActionType.SELECT:
				// Only a button on the select scene moves to the main scene with its manage type;
				// from any other scene the press just refreshes.
				if (_scene_type == (int)StdManage.SceneType.SCENE_SELECT) {
					StdManage.setAppSceneType((int)StdManage.SceneType.SCENE_MAIN);
					StdManage.setAppManageType(_manage_type);
				}
				Singleton<SceneTutorialManager>.GetInstance().IsTutorialStop = true;
				((ManageManager)CommonManager.Instance).ManageUpdate(true);
				break;
				
				
				
			case (int)StdManage.BtnActionType.BACK:
				// Back steps up one level: select clears the manage data and starts loading the
				// owner room, main returns to select, and staff returns to main. ManageUpdate runs
				// in every case, including after the owner room load has been started.
				if(_scene_type == (int)StdManage.SceneType.SCENE_SELECT)
				{
					//管理クラスのデータクリア
					StdManage.ClearManageData();
					
					FadeManager.Instance.LoadLevel("ownerroom", 0.2f, -0.2f);
					
				}
				else if(_scene_type == (int)StdManage.SceneType.SCENE_MAIN)
				{
					StdManage.setAppSceneType((int)StdManage.SceneType.SCENE_SELECT);
				}
				else if(_scene_type == (int)StdManage.SceneType.SCENE_STAFF)
				{
					StdManage.setAppSceneType((int)StdManage.SceneType.SCENE_MAIN);
				}
				
				((Manage.ManageManager)CommonManager.Instance).ManageUpdate(true);
				break;
				
				
				
			// Opening the extend dialog only takes effect on the main scene, but the refresh runs
			// from any scene.
			case (int)StdManage.BtnActionType.MAIN_EXTEND:
				if(_scene_type == (int)StdManage.SceneType.SCENE_MAIN)
				{
					StdManage.setAppDialogViewFlg(true);
					StdManage.setDialogManageType((int)StdManage.DialogType.EXTEND_TYPE);
					Singleton<SceneTutorialManager>.GetInstance().IsTutorialStop = true;
					//ダイアログが見える
				}
				((Manage.ManageManager)CommonManager.Instance).ManageUpdate(true);
				break;
				
				
				
			case (int)StdManage.BtnActionType.DIALOG_EXTEND:
				if(_scene_type == (int)StdManage.SceneType.SCENE_MAIN)
				{
					//管理データ更新フラグ
					StdManage.setManageUpdateDataFlg(true, StdManage.UpdateType.MANAGE_BUILD);
				}
				Singleton<SceneTutorialManager>.GetInstance().IsTutorialStop = true;
				//更新
				((Manage.ManageManager)CommonManager.Instance).ManageUpdate(true);
				break;
				
				
				
			case (int)StdManage.BtnActionType.DIALOG_BACK:
				if(_scene_type == (int)StdManage.SceneType.SCENE_MAIN)
				{
					StdManage.setAppDialogViewFlg(false);
					//ダイアログが見えない
				}
				((Manage.ManageManager)CommonManager.Instance).ManageUpdate(true);
				break;
				
				
				
			case (int)StdManage.BtnActionType.STAFF_SELECT:// 管理室スタッフの入れ替え
				StdManage.setManageDeckChangeManId(_select_deck_man_id);
				((ManageManager)CommonManager.Instance).SetStaffFocus(_select_deck_man_id);
				((Manage.ManageManager)CommonManager.Instance).ManageUpdate(true);
				break;
				
			case (int)StdManage.BtnActionType.STAFF_VIEW_SELECT:// 詳細削除前
				StdManage.setAppSceneType((int)StdManage.SceneType.SCENE_STAFF);
				((ManageManager)CommonManager.Instance).ManageUpdate(true);
				break;
			case (int)StdManage.BtnActionType.BUILD_VIEW_SELECT:// 削除リスト表示
				StdManage.setAppSceneType((int)StdManage.SceneType.SCENE_MAIN);
				((ManageManager)CommonManager.Instance).ManageUpdate(true);
				break;
			// Unlike the extend dialog, the short dialog refreshes only when the button belongs to
			// the main scene.
			case (int)StdManage.BtnActionType.MAIN_SHORT:
				if(_scene_type == (int)StdManage.SceneType.SCENE_MAIN)
				{
					StdManage.setAppDialogViewFlg(true);
					StdManage.setDialogManageType((int)StdManage.DialogType.SHORT_TYPE);
					((Manage.ManageManager)CommonManager.Instance).ManageUpdate(true);
				}
				break;
			case (int)StdManage.BtnActionType.DIALOG_SHORT:
				if(_scene_type == (int)StdManage.SceneType.SCENE_MAIN)
				{
					//管理データ更新フラグ
					StdManage.setManageUpdateDataFlg(true, StdManage.UpdateType.MANAGE_BUILD);
					// アップデート後に表示を変えるとき使う
					((ManageManager)CommonManager.Instance).SetUpdateManageExtendData_afterFunc(delegate() {
						AudioManager.PlaySe ("se_0107");
					});
					((Manage.ManageManager)CommonManager.Instance).ManageUpdate(true);
				}
				break;
			case (int)StdManage.BtnActionType.DIALOG_SHOP:
				// Goes straight to the shop scene without touching StdManage or calling
				// ManageUpdate.
				FadeManager.Instance.LoadLevel("shop", 0.2f, -0.2f);
				break;
			default:
				// エラー登録
				Common.Log2("manage button action fail", 1);
				break;
			}
			
			// Runs after every case, the default included, so the base press handling and the
			// hover exit always follow the state change.
			base.Action();
			OnMouseExit();
		}
		
		//何番目のリストをムーブするかをセット
		public void SetMoveListIndex(int a_index){
			_move_list_index = a_index;
		}
		public int GetMoveListIndex(){
			return _move_list_index;
		}	
		
		// ムーブの速さのセット・ゲット
		public void SetMoveSpeed(float a_speed){
			_move_speed = a_speed;
		}
		public float GetMoveSpeed(){
			return _move_speed;
		}
		
		
		/// <summary>
		/// Compared against StdManage.BtnActionType in Action; a value that matches no case only
		/// logs an error there.
		/// </summary>
		public void setBtnType(int a_type){
			_button_type = a_type;
		}
		
		
		public void setSceneType(int a_type){
			_scene_type = a_type;
		}
		
		
		public void setManageType(int a_type){
			_manage_type = a_type;
		}
		
		/// <summary>
		/// The staff id that STAFF_SELECT writes to StdManage and passes to SetStaffFocus.
		/// </summary>
		public void setSelectDeckManId(int a_deck_man_id){
			_select_deck_man_id = a_deck_man_id;
		}
		
	}
}
