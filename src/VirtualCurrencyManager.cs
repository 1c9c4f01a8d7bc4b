/*
 * Shows a confirmation filled with free and paid currency from GameMgr, and destroys its own
 * GameObject once that confirmation is deactivated. Init hides it, optionally sets the dialog
 * camera depth, and reopens it with fresh values.
 */
using UnityEngine;

public class VirtualCurrencyManager : MonoBehaviour
{
	[SerializeField]
	private ConfirmVirtualCurrency	_confirm;
	
	public void Update ()
	{
		if (_confirm.gameObject.activeSelf == false) {
			Destroy (gameObject);
		}
	}
	
	public void Init(int dialog_camera_dipth = -1)
	{
		_confirm.Off();
		
		// A negative depth, the default, leaves the camera unchanged.
		if (dialog_camera_dipth >=0) {
			GameObject dialog_camera		= Common.GetFindGameObj_formPath (gameObject, "Dialog Camera");
			
			Camera	   dialog_cam_cmp		= dialog_camera.GetComponent<Camera>();
			
			dialog_cam_cmp.depth			= dialog_camera_dipth;
		}

		OpenConfirm (true);
	}
	
	public void OpenConfirm(bool a_update = false)
	{
		if (a_update) {
			_confirm.Init (GameLib.GameMgr.GetInstance().GetVirtualCurrancy()["free"],GameLib.GameMgr.GetInstance().GetVirtualCurrancy()["pay"]);
		}
		
		_confirm.On();
	}
}
