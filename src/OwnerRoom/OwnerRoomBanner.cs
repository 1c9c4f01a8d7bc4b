/*
 * Builds a paged, auto-rotating banner strip. Setup creates one flickable banner per BannerInfo
 * under the pager's TransUnit2D, wires its flick and press callbacks, then calls SetupEnd and sets
 * up the page icons. Update turns the page every BannerDispFrame frames and wraps back to page 1,
 * while a press on a banner pauses it through _isBannerSlide. Icon indexes are the pager's page
 * number minus one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace OwnerRoom
{
	public class OwnerRoomBanner : MonoBehaviour, Paging.PagingElementCallBackInterface
	{
		public struct BannerInfo
		{
			public Texture2D _tex;
			public string _url;
		}

		[SerializeField]
		protected Paging.PagingMain _bannerPagingMain;
		[SerializeField]
		protected Paging.OwnerRoomBannerPagingIcons _pageIconBase;
		
		/// <summary>
		/// Number of frames between automatic page turns, about four seconds at 60 fps.
		/// </summary>
		const int BannerDispFrame = 240;

		protected GameObject _flick_obj;
		bool _isBannerSlide = false;
		int _animationCounter = 0;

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
				// This is overwritten on each pass, so after Setup it refers only to the last
				// banner created.
				_flick_obj = flick_obj;

				Sprite sprite = Sprite.Create(info._tex ,new Rect(0, 0, info._tex.width, info._tex.height), new Vector2(0.5f, 0.5f));
				BoxCollider2D collider = flick_obj.GetComponent<Collider2D>()as BoxCollider2D;
				// Sprite.Create defaults to 100 pixels per unit, so scaling by 0.01 makes the
				// collider match the sprite. For example, a 640×200 texture gives a 6.4×2 box.
				collider.size = new Vector2(info._tex.width, info._tex.height) * 0.01f;
				collider.offset = Vector2.zero;
				SpriteRenderer renderer = flick_obj.GetComponent<SpriteRenderer>();
				renderer.sprite = sprite;

				// The banner sits inside an empty parent that carries the PageElement, whose width
				// and height come from the texture.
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
				if(!string.IsNullOrEmpty(info._url)){
					if(info._url.IndexOf("scene://") == 0){
						string scene = info._url.Replace("scene://", string.Empty);
						List<string> scene_param = Common.SplitText(scene, ",");
						flick_obj.GetComponent<OwnerroomFlick>().SetClickCallback(() => {
							btn.SetState(ButtonAction.State.DECISION, true);
							if (scene_param[0] == "scout" && 1 < scene_param.Count){
								Singleton<SceneManager>.GetInstance()._scout_init_id = int.Parse(scene_param[1]);
							}
							FadeManager.GetInstance().LoadLevel(scene_param[0], 0.2f, -0.2f);
						});
					}
					else if(info._url.IndexOf("http") == 0){
						flick_obj.GetComponent<OwnerroomFlick>().SetClickCallback(() => {
							btn.SetState(ButtonAction.State.DECISION, true);
							Application.OpenURL(info._url);
						});
					}
					else {
						btn.enabled = false;
					}
				}
				else {
					btn.enabled = false;
				}

				btn._scale_flg = false;
			}
			
			_bannerPagingMain.SetupEnd();
			
			_pageIconBase.Setup(list.Count);
			_pageIconBase.SetIconOn(0);
		}

		void Update()
		{
			// The count advances only while no banner is pressed. At 240 frames the counter
			// resets, and the pager moves to the next page, or back to page 1 from the last page.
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
			// Pressing a banner pauses rotation and restarts the count, so after release there is
			// a full interval before the next automatic turn.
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
