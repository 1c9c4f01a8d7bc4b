/*
 * Builds and runs the main menu. Init finds its header, notification, footer, other and banner
 * parts under this object, creates a MenuDataManager stamped with the current time, and wires the
 * back button and the footer callbacks. The menu has two modes. In normal mode the back button is
 * hidden only while a footer window is open. In owner room mode, entered through
 * InitOwnerRoomSetting, the back button stays hidden and a banner list is loaded. IsFinishInit
 * lets callers wait until the asynchronous footer and banner setup is done.
 */
using UnityEngine;
using GameLib;
using OwnerRoomVer5;
public class MenuVer5 : MonoBehaviour {
	MenuOwnerInfo _ownerInfo;
	MenuBanner _menuBanner;
	MenuNotification _menuNotification;
	MenuFooter _menuFooter;
	MenuOther _menuOther;

	GameObject _windowParent;
	MenuDataManager _menuDataManager;
	Canvas _canvas;

	ButtonAction2 _btnBack;
	ButtonAction2.DelegateFunc _closeMenuFunc;
	bool _is_ownerroom;
	string _helpUrl = string.Empty;
	
	/// <summary>
	/// Call this before any other method. The data manager is created only on the first call and is
	/// reinitialised on every call, so the same instance is reused each time the menu reopens.
	/// </summary>
	public void Init(GameObject parentObj , ButtonAction2.DelegateFunc closeMenuFunc)
	{
		FindObj();
		_closeMenuFunc = closeMenuFunc;

		_btnBack.gameObject.SetActive(true);
		_btnBack.SetActionFunction(this.CloseMenu);

		if (_menuDataManager == null) {
			_menuDataManager = new MenuDataManager();
		}

		_menuDataManager.Init(TimeManager.GetNowDateTime());
		_ownerInfo.Init();
		_menuNotification.Init(this);
		_windowParent.SetActive(false);
		// The footer coroutine runs on the system MonoBehaviour rather than on this one, so
		// CloseMenu deactivating this object does not stop it.
		GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(_menuFooter.InitCoroutine( this , _windowParent , CloseMenu));
		_menuFooter.SetOpenWindowFunc( ()=> { _btnBack.gameObject.SetActive(false); } );
		_menuFooter.SetCloseWindowFunc( ()=> { _btnBack.gameObject.SetActive(true); } );
		_menuOther.Init( this );
		_helpUrl = string.Empty;

		// Init always ends in normal mode, and this call sets the same footer callbacks that were
		// set just above.
		ResetOwnerRoomSetting();
	}

	/// <summary>
	/// Switches to owner room mode and needs Init to have run first, because it uses the data
	/// manager and the parts Init found. The footer callbacks become no-ops, so opening or closing
	/// a window never brings the back button back.
	/// </summary>
	public void InitOwnerRoomSetting( OwnerRoomVer5.OwnerRoomVer5Manager ownerroomManager ) {
		_is_ownerroom = true;
		_btnBack.gameObject.SetActive(false);
		_menuOther.InitOwnerRoomSetting(ownerroomManager);
		_menuFooter.InitOwnerRoomSetting();
		_menuFooter.SetOpenWindowFunc( ()=> { } );
		_menuFooter.SetCloseWindowFunc( ()=> { } );
		_menuNotification.InitOwnerRoomSetting();
		_menuDataManager.CreateBannerData( ownerroomManager.GetResponceData()._pageUrl );
		_menuBanner.gameObject.SetActive(true);
		// The banner is activated before its coroutine starts, so IsFinishInit waits on it.
		GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(_menuBanner.InitCoroutine( this , ownerroomManager.GetResponceData()._bannerIdList) );
	}

	public void ResetOwnerRoomSetting() {
		_is_ownerroom = false;
		_btnBack.gameObject.SetActive(true);
		_menuFooter.SetOpenWindowFunc( ()=> { _btnBack.gameObject.SetActive(false); } );
		_menuFooter.SetCloseWindowFunc( ()=> { _btnBack.gameObject.SetActive(true); } );

		// Hiding the banner also removes it from the IsFinishInit check.
		_menuBanner.gameObject.SetActive(false);
		_menuBanner.ClearBanner();
		_menuOther.ResetOwnerRoomSetting();
		_menuFooter.ResetOwnerRoomSetting();
		_menuNotification.ResetOwnerRoomSetting();
	}



	/// <summary>
	/// Looks up each part once and caches it; only the SubMenu window parent is looked up again on
	/// every call. Notification, footer and other get their component added if it is missing, while
	/// owner info, banner and back button must already have theirs.
	/// </summary>
	void FindObj() {
		if (_canvas == null)
		{
			_canvas = this.gameObject.GetComponent<Canvas>();
		}




		if (_btnBack == null)
		{
			_btnBack = Common.GetFindGameObj_formPath(this.gameObject , "black").GetComponent<ButtonAction2>();
		}


		_windowParent = Common.GetFindGameObj_formPath(this.gameObject , "SubMenu");

		if (_ownerInfo == null)
		{
			GameObject _common = Common.GetFindGameObj(this.gameObject , "Header");
			_ownerInfo = _common.GetComponent< MenuOwnerInfo >();
		}

		if (_menuNotification == null) {
			GameObject _menunotify = Common.GetFindGameObj(this.gameObject , "MenuNotification");
			_menuNotification = _menunotify.GetComponent< MenuNotification >();

			if( _menuNotification == null ) {
				_menuNotification = _menunotify.AddComponent<MenuNotification>();
			}
		}

		if (_menuFooter == null) {
			GameObject _menufooter = Common.GetFindGameObj(this.gameObject , "MenuFooter");
			_menuFooter = _menufooter.GetComponent< MenuFooter >();
			
			if( _menuFooter == null ) {
				_menuFooter = _menufooter.AddComponent<MenuFooter>();
			}
		}


		if (_menuOther == null) {
			GameObject _menuother = Common.GetFindGameObj(this.gameObject , "Other");
			_menuOther = _menuother.GetComponent< MenuOther >();
			
			if( _menuOther == null ) {
				_menuOther = _menuother.AddComponent<MenuOther>();
			}
		}

		if (_menuBanner == null) {
			GameObject _menuObj = Common.GetFindGameObj( this.gameObject , "MenuBanner" );
			_menuBanner = _menuObj.GetComponent< MenuBanner >();
			_menuBanner.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Returns true only when every part it checks reports done. A null data manager or footer is
	/// skipped, and the banner counts only while it is active, which is in owner room mode.
	/// </summary>
	public bool IsFinishInit() {

		bool _res = true;

		if( _menuDataManager != null ) {
			if( !_menuDataManager.IsFinishInit() ) {
				_res = false;
			}
		}

		if( _menuBanner.gameObject.activeSelf ){
			if( !_menuBanner.IsFinishInit() ) {
				_res = false;
			}
		}

		if( _menuFooter != null ) {
			if( !_menuFooter.IsFinishInit() ) {
				_res = false;
			}
		}
		return _res;
	}

	public void OpenInfomation(ButtonAction2.DelegateFunc closeFunc) {
		_menuOther.OpenInfomation(closeFunc);
	}
	
	/// <summary>
	/// The banner is toggled only in owner room mode; in normal mode it stays hidden.
	/// </summary>
	public void SwitchWindowDraw(bool isDraw) {
		if (_is_ownerroom) {
			_menuBanner.gameObject.SetActive(isDraw);
		}

		_menuFooter.gameObject.SetActive(isDraw);
		_menuNotification.gameObject.SetActive(isDraw);
		_ownerInfo.gameObject.SetActive(isDraw);
	}
	public MenuDataManager GetMenuDataManager() {
		return this._menuDataManager;
	}

	/// <summary>
	/// Destroys every window placed under SubMenu, keeping only the child named black.
	/// </summary>
	public void CloseWindow() {
		GameObject contents = Common.GetFindGameObj(this.gameObject , "SubMenu" );
		for( int i = 0; i < contents.transform.childCount; i++ ) {
			GameObject _obj = contents.transform.GetChild(i).gameObject;
			if( "black" != _obj.name ) {				
				Destroy( _obj );
			}
		}
	}
	public void SetMessageText(string message)
	{
	}
	
	public void SetReturnScene(string scene)
	{
	}	
	
	public void SetReturnActionFunction(ButtonAction.DelegateFunc func)
	{
	}

	public int GetCanvasOrderInLayer() {
		return _canvas.sortingOrder;
	}

	public MenuNotification GetMenuNotification() {
		return this._menuNotification;
	}

	public MenuFooter GetMenuFooter() {
		return this._menuFooter;
	}


	/// <summary>
	/// Hides the whole menu, then runs the callback that was given to Init.
	/// </summary>
	void CloseMenu() {
		this.gameObject.SetActive(false);
		_closeMenuFunc();
	}

	public MenuOwnerInfo GetOwnerInfo() {
		return this._ownerInfo;
	}

	public void SetHelpUrl( string url ){
		_helpUrl = url;
	}

	public string GetHelpUrl() {
		return this._helpUrl;
	}
}
