/*
 * Drives the menu's "other" buttons: a news button opening a web page with query parameters, and
 * controls that exist only in the owner room. Init hides the owner-room controls;
 * InitOwnerRoomSetting shows and binds them, and ResetOwnerRoomSetting hides them again and turns
 * window drawing back on. The background-change group only follows the show/hide steps once
 * InitOwnerRoomSetting has found at least two background images, which _enableBtnChangeBG records.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuOther : MonoBehaviour
{
	private NotificationHelpBtn					_btnNews;
	
	private GameObject							_objWindow;
	private ButtonAction2						_btnWindowOn;
	private ButtonAction2						_btnWindowOff;
	
	private GameObject							_objChangeChara;
	private ButtonAction2						_btnChangeChara;
	
	private GameObject							_objChangeBG;
	private ButtonAction2						_btnChangeBGEfectOn;
	private ButtonAction2						_btnChangeBGEfectOff;

	private MenuVer5							_menu;

	/// <summary>
	/// Set only by InitOwnerRoomSetting; it decides whether the background group is shown and
	/// hidden along with the other owner-room controls.
	/// </summary>
	private bool								_enableBtnChangeBG			= false;

	public void Init(MenuVer5 menu)
	{
		this.FindObj();
		this._menu							= menu;

		//NewsBtn
		string uri							= "?platformType=" + (int)Common.GetPlatformType();
		// Both times use yyyyMMddHHmmss, a 14-digit stamp down to the second; the platform type is
		// sent as its integer value.
		uri									+= "&app_time=" + TimeManager.GetNowDateTime().ToString("yyyyMMddHHmmss");
		uri									+= "&last=" + UserData.getViewInfoDatetime().ToString("yyyyMMddHHmmss");
		// The news button gets the relative page path plus the query, and InformationNum as its
		// badge count.
		this._btnNews.Init("web/html/information/information_top.php" + uri, Singleton<UserInfo>.GetInstance().InformationNum );

		// At this point _enableBtnChangeBG is still false, so only the window and character-change
		// groups are hidden.
		this.SetActiveOwnerRoomBtn(false);
	}

	private void FindObj()
	{
		GameObject objMenu					= Common.GetFindGameObj(this.gameObject, "FooterMenu_bg");

		GameObject objNews					= Common.GetFindGameObj(objMenu, "button_news");
		this._btnNews						= new NotificationHelpBtn(objNews);

		this._objWindow						= Common.GetFindGameObj_formPath(objMenu, "button_window");
		this._btnWindowOn					= Common.GetFindGameObj_formPath(this._objWindow, "button_windowon").GetComponent<ButtonAction2>();
		this._btnWindowOff					= Common.GetFindGameObj_formPath(this._objWindow, "button_windowoff").GetComponent<ButtonAction2>();

		this._objChangeChara				= Common.GetFindGameObj_formPath(objMenu, "button_CharaChange");
		this._btnChangeChara				= Common.GetFindGameObj_formPath(this._objChangeChara, "button_content").GetComponent<ButtonAction2>();

		this._objChangeBG					= Common.GetFindGameObj_formPath(objMenu, "button_BgEffect");
		this._btnChangeBGEfectOn			= Common.GetFindGameObj_formPath(this._objChangeBG, "button_BgEffectOn").GetComponent<ButtonAction2>();
		this._btnChangeBGEfectOff			= Common.GetFindGameObj_formPath(this._objChangeBG, "button_BgEffectOff").GetComponent<ButtonAction2>();
	}

	/// <summary>
	/// Opens the news page and calls closeFunc once IsOpenHelp turns false; the coroutine runs on
	/// this object, so it stops without calling closeFunc if this object is deactivated first.
	/// </summary>
	public void OpenInfomation(ButtonAction2.DelegateFunc closeFunc)
	{
		this.StartCoroutine( OpenInfomationCoroutine(closeFunc) );
	}

	private IEnumerator OpenInfomationCoroutine(ButtonAction2.DelegateFunc closeFunc)
	{
		this._btnNews.OpenHelp();
		while(this._btnNews.IsOpenHelp())
		{
			yield return 0;
		}
		closeFunc();
	}

	private void SetActiveOwnerRoomBtn(bool active)
	{
		this._objWindow.SetActive(active);
		this._objChangeChara.SetActive(active);
		if(this._enableBtnChangeBG) this._objChangeBG.SetActive(active);
	}

	public void InitOwnerRoomSetting(OwnerRoomVer5.OwnerRoomVer5Manager ownerroomManager)
	{
		// The window starts shown, so the "off" button is the visible one.
		this.SetActiveOwnerRoomBtn(true);

		this._btnWindowOn.gameObject.SetActive(false);
		this._btnWindowOff.gameObject.SetActive(true);
		// The two window buttons mirror each other: each swaps which of them is visible and turns
		// window drawing, the news button, the character-change group and, when enabled, the
		// background group on or off together.
		this._btnWindowOn.SetActionFunction(() => {
			this._btnWindowOn.gameObject.SetActive(false);
			this._btnWindowOff.gameObject.SetActive(true);
			this._menu.SwitchWindowDraw(true);
			this._btnNews._obj.SetActive(true);
			this._objChangeChara.gameObject.SetActive(true);
			if(this._enableBtnChangeBG) this._objChangeBG.gameObject.SetActive(true);
		});
		this._btnWindowOff.SetActionFunction(() => {
			this._btnWindowOn.gameObject.SetActive(true);
			this._btnWindowOff.gameObject.SetActive(false);
			this._menu.SwitchWindowDraw(false);
			this._btnNews._obj.SetActive(false);
			this._objChangeChara.gameObject.SetActive(false);
			if(this._enableBtnChangeBG) this._objChangeBG.gameObject.SetActive(false);
		});

		this._btnChangeChara.SetActionFunction(() => {
			ownerroomManager.ChangeChara();
		});

		// With fewer than two background ids, e.g. only one, the background group is hidden and
		// kept out of later show/hide steps.
		if(ownerroomManager.GetResponceData()._BGImageIdList.Count < 2)
		{
			this._objChangeBG.SetActive(false);
			this._enableBtnChangeBG = false;
		}else{
			this._enableBtnChangeBG = true;
			this._objChangeBG.SetActive(true);
			// Both background buttons call ChangeBG and swap visibility, so together they act as
			// one toggle whose image alternates on each tap.
			this._btnChangeBGEfectOn.SetActionFunction(() => {
				ownerroomManager.ChangeBG();
				this._btnChangeBGEfectOn.gameObject.SetActive(false);
				this._btnChangeBGEfectOff.gameObject.SetActive(true);
			});
			this._btnChangeBGEfectOff.SetActionFunction(() => {
				ownerroomManager.ChangeBG();
				this._btnChangeBGEfectOn.gameObject.SetActive(true);
				this._btnChangeBGEfectOff.gameObject.SetActive(false);
			});
		}
	}

	/// <summary>
	/// Restores news and window drawing regardless of the toggle's last state; _enableBtnChangeBG
	/// is not cleared here.
	/// </summary>
	public void ResetOwnerRoomSetting()
	{
		this.SetActiveOwnerRoomBtn(false);
		this._btnNews._obj.SetActive(true);
		this._menu.SwitchWindowDraw(true);
	}
}
