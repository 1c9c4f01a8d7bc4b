/*
 * Base class for menu sub windows. CreateOpenWindow loads a prefab from Resources, hands it the
 * menu, parents it, and starts a coroutine that destroys the window once Close is called.
 * Subclasses override Init and AddCloseBtnFunc.
 */
using UnityEngine;
using GameLib;
using System.Collections;
using System.Collections.Generic;
using OwnerRoomVer5;
using UnityEngine.UI;
public class MenuWindowBase : MonoBehaviour 
{
	protected bool _isClose = false;
	protected MenuVer5 _menu;

	private void Init(MenuVer5 menu) {
		_menu = menu;
		Init();
	}

	virtual protected void Init() {

	}

	bool IsClose() {
		return _isClose;
	}

	public static MenuWindowBase CreateOpenWindow(MenuVer5 menu , GameObject parent, string resourcesPath) {
		
		GameObject gameObj = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>(resourcesPath));
		MenuWindowBase menuWindow = gameObj.GetComponent<MenuWindowBase>();
		menuWindow.Init(menu);
		menuWindow.transform.SetParent(parent.transform, false);
		
		// The window's world x and y are set to zero, and its z is one unit less than the parent's
		// z.
		Vector3 pos = new Vector3();
		pos.z = parent.transform.position.z - 1;
		menuWindow.transform.position = pos;
		
		GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine( CreateOpenWindowCoroutine( menuWindow) );

		return menuWindow;
	}

	/// <summary>
	/// Checks once per frame. If the window is already gone it stops without destroying anything;
	/// otherwise it destroys the window after Close.
	/// </summary>
	protected static IEnumerator CreateOpenWindowCoroutine( MenuWindowBase menuWindow ) {
		bool isOut = false;

		while(!isOut) {
			if(menuWindow != null) {
				isOut = menuWindow.IsClose();
			}
			else {
				yield break;
			}
			yield return 0;
		}

		Destroy( menuWindow.gameObject);
	}

	/// <summary>
	/// Registers every Image under the button with that button, including the button's own Image.
	/// </summary>
	protected void InitBtnChildrenImage( ButtonAction2 btn ) {
		Image[] children = btn.transform.GetComponentsInChildren<Image>();
		
		foreach(Image obj in children) {
			btn.AddImage(obj);
		}
	}

	public virtual void AddCloseBtnFunc( ButtonAction2.DelegateFunc func ) {

	}

	public void Close() {
		_isClose = true;
	}
}
