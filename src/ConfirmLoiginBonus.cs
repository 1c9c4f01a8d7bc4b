/*
 * A dialog telling the player a daily bonus can be received. ShowLoginBonusNotification creates it
 * from its prefab only when the next bonus time from UserData is earlier than the current time.
 * Its goto button closes the dialog and loads the login bonus scene.
 */
using UnityEngine;
using System;

//============================================================================
//
//  デイリーボーナス受け取り可能ダイアログ
//
//============================================================================
public class ConfirmLoiginBonus : ConfirmBase 
{
	[SerializeField] private ButtonAction _button_goto;

	//
	//	初期化処理
	//
	void Awake()
	{
		base.Awake();

		// The closure captures this flag, so repeated presses load the scene only once.
		bool is_call_self = false;
		_button_goto.SetActionFunction(()=>{
			if(is_call_self){
				return;
			}
			is_call_self = true;
			Off();
			FadeManager.Instance.LoadLevel("login_bonus", 0.2f);
		});
	}


	public static bool IsShowLoginBonusNotification()
	{
		DateTime now = TimeManager.GetNowDateTime();
		if(UserData.GetNextLoginBonusDate() < now)
		{
			//時間を超えている
			return true;
		}

		return false;
	}


	public static void ShowLoginBonusNotification()
	{
		if(ConfirmLoiginBonus.IsShowLoginBonusNotification())
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/Common/DialogDayOver"));
			ConfirmLoiginBonus script = obj.GetComponent<ConfirmLoiginBonus>();

			script.On();
		}
	}
}
