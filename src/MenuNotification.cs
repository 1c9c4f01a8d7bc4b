using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuNotification : MonoBehaviour
{
	private NotificationBtn				_btnPresentBox;
	private NotificationBtn				_btnChallenge;
	private NotificationBtn				_btnBingo;
	private NotificationBtn				_btnFriend;
	private NotificationBtn				_btnInjury;
	private NotificationBtn				_btnScenario;
	private NotificationBtn				_btnEvent;

	private ButtonAction2				_btnClose;
	private ButtonAction2				_btnOpen;
	
	private NotificationIcon			_notificationIcon;


	private Animator					_animNotification;
	/// <summary>
	/// True while AnimCoroutine is looping; ChangeScene and further animations are refused while it
	/// is set.
	/// </summary>
	private bool						_isAnim						= false;
	private string						_animStateName;
	/// <summary>
	/// Set only when AnimCoroutine sees this object deactivated mid-animation; OnEnable uses it
	/// with _animStateName to replay that state.
	/// </summary>
	private bool						_isOnEnableAnime			= false;

	/// <summary>
	/// Set by the open or close button just before its animation; run when the animation ends or is
	/// interrupted.
	/// </summary>
	private ButtonAction2.DelegateFunc	_animeEndFunc;


	private void OnEnable()
	{
		if(!_isOnEnableAnime) return;
		if(string.IsNullOrEmpty(_animStateName) || _animNotification == null) return;
		// The coroutine runs on GameMgr's system MonoBehaviour, not this one, because Unity stops
		// a component's coroutines when its GameObject is deactivated; running elsewhere lets the
		// loop see activeSelf turn false.
		GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine( AnimCoroutine(_animStateName) );
	}

	private void FindObj()
	{
		GameObject objPresentBox	= Common.GetFindGameObj_formPath(this.gameObject, "FooterMenu_bg/button_box");
		this._btnPresentBox			= new NotificationBtn(objPresentBox);

		GameObject objChallenge		= Common.GetFindGameObj_formPath(this.gameObject, "FooterMenu_bg/button_challenge");
		this._btnChallenge			= new NotificationBtn(objChallenge);

		GameObject objBingo			= Common.GetFindGameObj_formPath(this.gameObject, "FooterMenu_bg/button_bingo");
		this._btnBingo				= new NotificationBtn(objBingo);

		GameObject objFriend		= Common.GetFindGameObj_formPath(this.gameObject, "FooterMenu_bg/button_friend");
		this._btnFriend				= new NotificationBtn(objFriend);

		GameObject objInjury		= Common.GetFindGameObj_formPath(this.gameObject, "FooterMenu_bg/button_injury");
		this._btnInjury				= new NotificationBtn(objInjury);

		GameObject objScenario		= Common.GetFindGameObj_formPath(this.gameObject, "FooterMenu_bg/button_scenario");
		this._btnScenario			= new NotificationBtn(objScenario);

		GameObject objEvent			= Common.GetFindGameObj_formPath(this.gameObject, "FooterMenu_bg/button_event");
		this._btnEvent				= new NotificationBtn(objEvent);

		this._btnClose				= Common.GetFindGameObj_formPath(this.gameObject, "FooterMenu_bg/Button_hide").GetComponent<ButtonAction2>();
		this._btnOpen				= Common.GetFindGameObj_formPath(this.gameObject, "FooterMenu_bg/Button_show").GetComponent<ButtonAction2>();

		this._animNotification		= this.gameObject.GetComponent<Animator>();

		GameObject objNotificationIcon	= Common.GetFindGameObj_formPath(this.gameObject, "FooterMenu_bg/Button_show/unread_bg");
		this._notificationIcon			= new NotificationIcon(objNotificationIcon);
	}

	public void Init(MenuVer5 menu)
	{
		this.FindObj();
		UserInfo userInfo			= Singleton<UserInfo>.GetInstance();

		// Every jump goes through ChangeScene, so a tap during a show/hide animation is ignored.
		this._btnPresentBox.Init(	() => { this.ChangeScene("present");  } , userInfo.PresentNum);
		this._btnChallenge.Init(	() => { this.ChangeScene("challenge");  } , userInfo.challengeNum);
		this._btnBingo.Init(		() => { this.ChangeScene("bingo");  } , userInfo.BingoNum);
		this._btnFriend.Init(		() => { this.ChangeScene("friend");  } , userInfo.FriendOffsetNum);
		this._btnInjury.Init(		() => { this.ChangeScene("treatment");  } , userInfo.injuryPlayerNum);
		this._btnScenario.Init(		() => { this.ChangeScene("scenario_select");  } , userInfo.notYetReadScenarioNum);

		string eventTransition = string.Empty;
		// Events are tested against the menu data manager's init time, not the live clock.
		DateTime now = menu.GetMenuDataManager().GetInitDateTime();
		List<EventDataM> eventDataMList = menu.GetMenuDataManager().GetEventDataMList();
		foreach(EventDataM evDataM in eventDataMList)
		{
			if(!evDataM.IsResult(now)) continue;
			if(evDataM._transition_result.IndexOf("scene://") != 0) continue;
			eventTransition = evDataM._transition_result.Replace("scene://", string.Empty);
			break;
		}
		if(string.IsNullOrEmpty(eventTransition))
		{
			this._btnEvent.SetActive(false);
		}else{
			// The event button always shows a count of 1 plus the exclamation mark.
			this._btnEvent.Init(	() => { this.ChangeScene(eventTransition);  } , 1);
			this._btnEvent.EnableExclamation();
		}

		// Each button sets the swap of open/close visibility as the end callback, then plays its
		// animation; the swap happens only after the animation.
		this._btnClose.SetActionFunction(() => {
			this._animeEndFunc = (() => {
				this._btnClose.gameObject.SetActive(false);
				this._btnOpen.gameObject.SetActive(true);
			});
			GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine( AnimCoroutine("notification_hide") );
		});

		this._btnOpen.SetActionFunction(() => {
			this._animeEndFunc = (() => {
				this._btnClose.gameObject.SetActive(true);
				this._btnOpen.gameObject.SetActive(false);
			});
			GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine( AnimCoroutine("notification_show") );
		});

		// Both toggles start hidden; InitOwnerRoomSetting shows the close button.
		this._btnClose.gameObject.SetActive(false);
		this._btnOpen.gameObject.SetActive(false);

		// The icon total is the sum of the six counts and leaves out the event button, e.g. 2
		// presents plus 1 friend request gives 3.
		int exclamationNum = userInfo.PresentNum + userInfo.challengeNum + userInfo.BingoNum + userInfo.FriendOffsetNum + userInfo.injuryPlayerNum + userInfo.notYetReadScenarioNum;
		this._notificationIcon.SetNum(exclamationNum);
	}

	public void InitOwnerRoomSetting()
	{
		this._btnClose.gameObject.SetActive(true);
	}

	public void ResetOwnerRoomSetting()
	{
		this._btnClose.gameObject.SetActive(false);
	}

	private IEnumerator AnimCoroutine(string playAnimName)
	{
		// A second request while one animation runs ends here at once without playing.
		if(this._isAnim) yield break;
		this._animStateName = playAnimName;
		this._isOnEnableAnime = false;

		this._isAnim = true;
		this._animNotification.Play(playAnimName, 0, 0f);
		while(true)
		{
			AnimatorStateInfo animInfo = this._animNotification.GetCurrentAnimatorStateInfo(0);
			// normalizedTime above 1 means the state has passed the end of its first loop.
			if(animInfo.normalizedTime > 1.0f) break;
			// If the object was deactivated, the Animator is stopped and the state is marked for
			// replay in OnEnable; the loop still exits normally.
			if(!this.gameObject.activeSelf)
			{
				this._isOnEnableAnime = true;
				this._animNotification.Stop();
				break;
			}
			yield return 0;
		}

		// The end callback runs both on completion and on interruption, so the open/close buttons
		// are swapped either way.
		this._animeEndFunc();
		this._isAnim = false;
	}

	private void ChangeScene(string scene_name)
	{
		if(this._isAnim) return;
		FadeManager.Instance.LoadLevel(scene_name, 0.2f, -0.2f);
	}

	/// <summary>
	/// Refreshes counts only; the event button, actions and toggles set in Init stay as they are,
	/// so Init must have run.
	/// </summary>
	public void UpdateNotification()
	{
		UserInfo userInfo		= Singleton<UserInfo>.GetInstance();
		this._btnPresentBox.SetNum(		userInfo.PresentNum);
		this._btnChallenge.SetNum(		userInfo.challengeNum);
		this._btnBingo.SetNum(			userInfo.BingoNum);
		this._btnFriend.SetNum(			userInfo.FriendOffsetNum);
		this._btnInjury.SetNum(			userInfo.injuryPlayerNum);
		this._btnScenario.SetNum(		userInfo.notYetReadScenarioNum);
		int exclamationNum = userInfo.PresentNum + userInfo.challengeNum + userInfo.BingoNum + userInfo.FriendOffsetNum + userInfo.injuryPlayerNum + userInfo.notYetReadScenarioNum;
		this._notificationIcon.SetNum(exclamationNum);
	}
}
