/*
 * Creates, caches and switches the menu's hidden footers, with at most one instance per footer
 * class. Each GetCreateFooter_ method either returns the cached footer of its exact type or loads
 * its prefab from Resources, instantiates it, parents it under _parentObj, runs its Init with the
 * stored menu function, and caches it. Init must be called first, because creation reads
 * _parentObj and _openMenuFunc. ChangeActiveFooter then hides the current footer and shows the
 * requested one, and Release destroys them all.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// フッター種類マネージャー
public class MenuHiddenFooterManager
{
		public enum FooterType
		{
				//デフォルト
				Common,
				//キャラ関係
				Chara,
				//ハーフタイムショップ
				HalfTimeShop,
				//選手名鑑
				Playersbook,
				//スカウト
				Scout,
		}

		private MenuHiddenFooterBase _nowHiddenFooter;
		private ButtonAction2.DelegateFunc _openMenuFunc;
		private GameObject _parentObj;
		private List<MenuHiddenFooterBase> _footerList = new List<MenuHiddenFooterBase> ();

		// 初期化
		public void Init (GameObject parentObj, FooterType footerType, ButtonAction2.DelegateFunc openMenuFunc)
		{
				_parentObj = parentObj;
				_openMenuFunc = openMenuFunc;

				// Init activates the chosen footer without hiding any footer shown before, and it
				// assumes footerType is one of the five listed values, since a null result would
				// throw here.
				_nowHiddenFooter = GetCreateFooter (footerType);
				_nowHiddenFooter.gameObject.SetActive (true);
		}
	
		// リストの生成済みのフッターから探す
		private T GetFindFooter<T> () where T : MenuHiddenFooterBase
		{
				foreach (MenuHiddenFooterBase footer in _footerList) {
						// Compares exact runtime types, so a footer of a derived class never
						// matches a lookup for its base class.
						if (footer.GetType () == typeof(T))
								return (T)footer;
				}

				return null;
		}

		// フッタータイプに合わせたフッターを返す
		private MenuHiddenFooterBase GetCreateFooter (FooterType footerType)
		{
				MenuHiddenFooterBase footer = null;

				// Any value outside the five branches leaves footer null.
				if (footerType == FooterType.Common) {
						footer = GetCreateFooter_Common ();
				} else if(footerType == FooterType.Chara){
						footer = GetCreateFooter_Chara();
				}else if(footerType == FooterType.HalfTimeShop){
						footer = GetCreateFooter_HalfTimeShop ();
				}else if(footerType == FooterType.Playersbook){
						footer = GetCreateFooter_Playersbook ();
				}else if(footerType == FooterType.Scout){
						footer = GetCreateFooter_Scout ();
				}

				return footer;
		}

		// 共通フッターを返す
		public MenuHiddenFooter GetCreateFooter_Common ()
		{
				MenuHiddenFooter footer = GetFindFooter<MenuHiddenFooter> ();

				if (footer != null) {
						return footer;
				}

				var obj = Resources.Load<GameObject> ("Prefabs/MenuVer5/MenuFooter/HiddenFooterCommon");
				var headerObj = UnityEngine.GameObject.Instantiate (obj);
			
				footer = headerObj.GetComponent<MenuHiddenFooter> ();

				FooterSetParent (footer);

				// The footer is cached only after its Init, so later lookups return this same,
				// already wired instance instead of loading the prefab again.
				footer.Init (_openMenuFunc);

				_footerList.Add (footer);

				return footer;
		}

		// キャラフッターを返す
		public MenuHiddenFooter_Chara GetCreateFooter_Chara ()
		{
				MenuHiddenFooter_Chara footer = GetFindFooter<MenuHiddenFooter_Chara> ();
		
				if (footer != null) {
						return footer;
				}

				var obj = Resources.Load<GameObject> ("Prefabs/MenuVer5/MenuFooter/HiddenFooter_chara");
				var headerObj = UnityEngine.GameObject.Instantiate (obj);
		
				footer = headerObj.GetComponent<MenuHiddenFooter_Chara> ();
			
				FooterSetParent (footer);

				footer.Init (_openMenuFunc);

				_footerList.Add (footer);
			
				return footer;
		}

		// ハーフタイムフッターを返す
		public MenuHiddenFooter_HalfTimeShop GetCreateFooter_HalfTimeShop ()
		{
				MenuHiddenFooter_HalfTimeShop footer = GetFindFooter<MenuHiddenFooter_HalfTimeShop> ();
		
				if (footer != null) {
						return footer;
				}

				var obj = Resources.Load<GameObject> ("Prefabs/MenuVer5/MenuFooter/HiddenFooter_halfTImeShop");
				var headerObj = UnityEngine.GameObject.Instantiate (obj);
		
				footer = headerObj.GetComponent<MenuHiddenFooter_HalfTimeShop> ();
		
				FooterSetParent (footer);

				footer.Init (_openMenuFunc);

				_footerList.Add (footer);

				return footer;
		}

		
		// 選手名鑑フッターを返す
		public MenuHiddenFooter_Playersbook GetCreateFooter_Playersbook ()
		{
				MenuHiddenFooter_Playersbook footer = GetFindFooter<MenuHiddenFooter_Playersbook> ();
		
				if (footer != null) {
						return footer;
				}
				
				var obj = Resources.Load<GameObject> ("Prefabs/MenuVer5/MenuFooter/HiddenFooter_playersbook");
				var headerObj = UnityEngine.GameObject.Instantiate (obj);
		
				footer = headerObj.GetComponent<MenuHiddenFooter_Playersbook> ();
		
				FooterSetParent (footer);
				
				footer.Init (_openMenuFunc);
				
				_footerList.Add (footer);
				
				return footer;
		}

		// スカウトフッターを返す
		public MenuHiddenFooter_Scout GetCreateFooter_Scout ()
		{
				MenuHiddenFooter_Scout footer = GetFindFooter<MenuHiddenFooter_Scout> ();
		
				if (footer != null) {
						return footer;
				}

				var obj = Resources.Load<GameObject> ("Prefabs/MenuVer5/MenuFooter/HiddenFooter_scout");
				var headerObj = UnityEngine.GameObject.Instantiate (obj);
		
				footer = headerObj.GetComponent<MenuHiddenFooter_Scout> ();
		
				FooterSetParent (footer);
				
				footer.Init (_openMenuFunc);
				
				_footerList.Add (footer);
			
				return footer;
		}

		// フッターの親を設定する
		private void FooterSetParent (MenuHiddenFooterBase footer)
		{
				// Passing false keeps the prefab's local position, rotation and scale relative to
				// the new parent instead of preserving its world placement; z is then forced to 0
				// so the footer sits in the parent's plane.
				footer.transform.SetParent (_parentObj.transform, false);
				Vector3 newPos = footer.transform.localPosition;
				newPos.z = 0;
				footer.transform.localPosition = newPos;
		}

		#region abstract

		// 現在表示しているフッターを切り替える
		public void ChangeActiveFooter (FooterType footerType)
		{
				var footer = this.GetCreateFooter (footerType);

				// An unknown type leaves the current footer shown.
				if (footer == null) {
						return;
				}

				if (_nowHiddenFooter != null) {
						_nowHiddenFooter.gameObject.SetActive (false);
				}
				// Requesting the footer already shown hides and re-shows the same object, which
				// ends up active.
				_nowHiddenFooter = footer;

				_nowHiddenFooter.gameObject.SetActive (true);
		}

		//その時設定されているのフッターを返す
		public MenuHiddenFooterBase GetNowFooter ()
		{
				return _nowHiddenFooter;
		}

		// 作成しているフッターを解放する
		public void Release()
		{
				// Unity destroys the objects at the end of the frame; clearing the list and the
				// current reference means the next request loads a fresh prefab.
				foreach(var footer in _footerList)
				{
						UnityEngine.Object.Destroy(footer.gameObject);
				}

				_footerList.Clear();

				_nowHiddenFooter = null;
		}

		#endregion

}
