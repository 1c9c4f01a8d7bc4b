/*
 * Works like the plain banner strip, except that each BannerInfo also carries an id, a type and an
 * unlock level. Setup builds each banner and wires a click action only when IsURL allows it, then
 * shows a level-lock overlay on locked banners. League scene links store the banner id in GameMgr
 * before the scene loads. Update rotates the pages every BannerDispFrame frames unless a press has
 * paused it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace OwnerRoom
{
	public class OwnerRoomBannerEvent : MonoBehaviour, Paging.PagingElementCallBackInterface
	{
		public struct BannerInfo
		{
			public int _id;
			public int _type;
			public Texture2D _tex;
			public string _url;
			public int _unlock_lv;

			/// <summary>
			/// Any _unlock_lv of zero or less counts as unlocked; a positive value such as 10 keeps
			/// the banner locked.
			/// </summary>
			public bool IsLvUnlock()
			{
				if(_unlock_lv <= 0){							return true;	}
				return false;
			}
			/// <summary>
			/// A banner is clickable only when its URL is non-empty and it has no level lock.
			/// </summary>
			public bool IsURL()
			{
				if(string.IsNullOrEmpty(_url)){					return false;	}
				if(IsLvUnlock() == false){						return false;	}
				return true;
			}
		}

		[SerializeField]
		protected Paging.PagingMain _bannerPagingMain;
		[SerializeField]
		protected Paging.OwnerRoomBannerPagingIcons _pageIconBase;
		
		const int BannerDispFrame = 240;

		bool _isBannerSlide = false;
		int _animationCounter = 0;


		/// <summary>
		/// Shows or hides the banner's "lv_lock" child, and leaves a banner without that child as
		/// it is. When the banner is locked, the "mask" child is scaled to the texture's pixel size
		/// and the "text" child gets a message with _unlock_lv inside a rich-text size tag.
		/// </summary>
		private void tmp_SetupBannerLvUnlock(BannerInfo banner_info, GameObject banner_obj)
		{
			GameObject lv_lock_obj = Common.GetFindGameObj_formPath(banner_obj, "lv_lock");
			if(lv_lock_obj == null)										{	return;	}
			if(banner_info.IsLvUnlock()){	lv_lock_obj.SetActive(false);	}
			else{
				GameObject lv_lock_mask = Common.GetFindGameObj_formPath(lv_lock_obj, "mask");
				lv_lock_mask.transform.localScale = new Vector2(banner_info._tex.width, banner_info._tex.height);
				string lv_lock_msg = string.Format("オーナーレベル<size=30>{0}</size>で解放", banner_info._unlock_lv);
				Common.SetFindTextVal2(lv_lock_obj, "text", lv_lock_msg, 0);
				lv_lock_obj.SetActive(true);
			}
		}


		public void Setup(List<BannerInfo> list)
		{
			if(list.Count == 0){
				return;
			}

			var trans = _bannerPagingMain.GetComponentInChildren<TransUnit2D>();
			trans.SetPos(Vector2.zero);

			for(int ii=0;ii<list.Count;ii++){
				BannerInfo info = list[ii];

				var flick_obj = Instantiate(Resources.Load("Prefabs/OwnerRoom/Banner")) as GameObject;

				Sprite sprite = Sprite.Create(info._tex ,new Rect(0, 0, info._tex.width, info._tex.height), new Vector2(0.5f, 0.5f));
				BoxCollider2D collider = flick_obj.GetComponent<Collider2D>()as BoxCollider2D;
				collider.size = new Vector2(info._tex.width, info._tex.height) * 0.01f;
				collider.offset = Vector2.zero;
				SpriteRenderer renderer = flick_obj.GetComponent<SpriteRenderer>();
				renderer.sprite = sprite;

				var new_obj = new GameObject();
				flick_obj.transform.SetParent(new_obj.transform, false);
				
				Paging.PageElement element = new_obj.AddComponent<Paging.PageElement>();
				element._width = info._tex.width;
				element._height = info._tex.height;
				new_obj.transform.SetParent(trans.gameObject.transform, false);
				
				flick_obj.GetComponent<OwnerroomFlick>().AddFlickEvent(OwnerroomFlickCallBackRule.FlickType.LEFT, FlickNextScoutBanner);
				flick_obj.GetComponent<OwnerroomFlick>().AddFlickEvent(OwnerroomFlickCallBackRule.FlickType.RIGHT, FlickPrevScoutBanner);
				flick_obj.GetComponent<OwnerroomFlick>().SetOnMouseDownCallback(onAnimationStart);
				flick_obj.GetComponent<OwnerroomFlick>().SetOnMouseUpCallback(OnAnimationEnd);
				ButtonAction btn = flick_obj.GetComponent<ButtonAction>();
				// A locked banner fails IsURL, so its button is disabled even when a URL is
				// present.
				if(info.IsURL()){
					if(info._url.IndexOf("scene://") == 0){
						string sceneName = info._url.Replace("scene://", string.Empty);

						if (sceneName.Contains("league%0")) {
							flick_obj.GetComponent<OwnerroomFlick>().SetClickCallback(() => {
								btn.SetState(ButtonAction.State.DECISION, true);
								GameLib.GameMgr.GetInstance().SetEventBannerFlg(true);
								GameLib.GameMgr.GetInstance().SetEventBannerId(info._id);
								FadeManager.GetInstance().LoadLevel(sceneName, 0.2f, -0.2f);
							});
						}else if (sceneName.Contains("league%1")){
							flick_obj.GetComponent<OwnerroomFlick>().SetClickCallback(() => {
								btn.SetState(ButtonAction.State.DECISION, true);
								GameLib.GameMgr.GetInstance().SetEventBannerFlg(true);
								GameLib.GameMgr.GetInstance().SetEventBannerId(info._id);
								FadeManager.GetInstance().LoadLevel(sceneName, 0.2f, -0.2f);
							});
						}else{
							flick_obj.GetComponent<OwnerroomFlick>().SetClickCallback(() => {
								btn.SetState(ButtonAction.State.DECISION, true);
								FadeManager.GetInstance().LoadLevel(sceneName, 0.2f, -0.2f);
							});
						}
					}else if(info._url.IndexOf("http") == 0){
						flick_obj.GetComponent<OwnerroomFlick>().SetClickCallback(() => {
								btn.SetState(ButtonAction.State.DECISION, true);
								Application.OpenURL(info._url);
						});
					}else if(info._url.IndexOf("dialog://") == 0){
						// dialog links keep the button enabled without a click action
					}else {
						btn.enabled = false;
					}
				}
				else {
					btn.enabled = false;
				}

				btn._scale_flg = false;

				// This runs after the click wiring, so every banner gets the overlay check whether
				// or not it has a link.
				tmp_SetupBannerLvUnlock(info, flick_obj);
			}
			
			_bannerPagingMain.SetupEnd();
			
			_pageIconBase.Setup(list.Count);
			_pageIconBase.SetIconOn(0);
		}

		void Update()
		{
			// Each frame without a press adds one to the count. At 240 the counter resets, the
			// pager moves to the next page or wraps to page 1, and the icon for the new page is
			// lit.
			if (_isBannerSlide == false) {
				_animationCounter++;
				if (BannerDispFrame <= _animationCounter) {
					_animationCounter = 0;
					if (_bannerPagingMain.HasNext()) {
						_bannerPagingMain.Next();
					}
					else {
						_bannerPagingMain.MovePage(1);
					}
					_pageIconBase.SetIconOn(_bannerPagingMain.GetPage() - 1);
				}
			}
		}

		protected virtual void onAnimationStart()
		{
			// A press halts rotation and zeroes the count; OnAnimationEnd on release lets counting
			// resume from zero.
			_isBannerSlide = true;
			_animationCounter = 0;
		}
		
		protected virtual void OnAnimationEnd()
		{
			_isBannerSlide = false;
		}
		
		///====================================================
		/// PagingMain
		///====================================================
		public void OnAnimationStart(int beforePage, int afterPage)
		{
			// The icon index is the page number minus one, so page 3 lights icon 2.
			_pageIconBase.SetIconOn(afterPage - 1);
		}
		public void OnAnimationEnd(int beforePage, int afterPage)
		{
		}
		protected void FlickNextScoutBanner(){
			_bannerPagingMain.Next();
			_pageIconBase.SetIconOn(_bannerPagingMain.GetPage() - 1);
		}
		protected void FlickPrevScoutBanner(){
			_bannerPagingMain.Prev();
			_pageIconBase.SetIconOn(_bannerPagingMain.GetPage() - 1);
		}
	}
}
