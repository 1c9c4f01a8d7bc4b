/*
 * Shows a push-notification permission prompt. Init can place it under a parent, makes it visible,
 * and wires two buttons. Accept stores true and starts push notifications, while refuse stores
 * false. Either button then hides the prompt and destroys it.
 */
using UnityEngine;

/// <summary>
/// 設定：プッシュ通知の許可確認
/// </summary>
public class SettingPushInfo : MonoBehaviour
{
	[SerializeField]
	private ButtonAction _btn_ok;

	[SerializeField]
	private ButtonAction _btn_refuse;

	public void Init(GameObject parent_obj = null)
	{
		// 親の設定を行う
		if (parent_obj != null)
		{
			gameObject.transform.localPosition = new Vector3(0, 0, -3);
			// Parenting with worldPositionStays false puts the local offset (0,0,-3) relative to
			// the parent; detaching right after keeps that world position but leaves the prompt
			// with no parent.
			gameObject.transform.SetParent(parent_obj.transform,false);
			gameObject.transform.SetParent(null);
		}

        // 表示
		gameObject.SetActive(true);

		Common.Log2("SettingPushInfo init", 1);
		
		_btn_ok.SetActionFunction(
			() => {
			Singleton<PushNotificationManager>.GetInstance().UserNotificationSetting = true;
			Singleton<PushNotificationManager>.GetInstance().StartPushNotification();
	
			gameObject.SetActive(false);
			_btn_ok.OnMouseExit();
			Destroy(gameObject);
			return;
		});
		
		_btn_refuse.SetActionFunction(
			() => {
			Singleton<PushNotificationManager>.GetInstance().UserNotificationSetting = false;
			
			gameObject.SetActive(false);
			_btn_refuse.OnMouseExit();
			Destroy(gameObject);
			return;
		});
	}
}
