/*
 * Builds the ranking select screen. InitScene sends one chk_ranking_event request and loads the
 * background assets. When the response arrives, SuccessRecieveAll picks the vote or character
 * ranking button, requests up to three banner images, sets the event sprite and fills the page
 * scroller. MenuCoroutine waits for the same request before it sets up the menu and footer.
 * IsStartSceneOK reports ready only when the menu, the background assets, the request and every
 * banner registered in _loaded_list are done.
 */
using System.Collections.Generic;
using System.Collections;
using GameLib;
using UnityEngine;
using System;

/**
 * ランキンング選択Manager
 */
namespace Ranking
{
	public class RankingSelectManager : CommonManager
	{
		[SerializeField] private GameObject 	_banner_img1;
		[SerializeField] private GameObject 	_banner_img2;
		[SerializeField] private GameObject 	_banner_img3;
		[SerializeField] private GameObject 	_event_img;
		[SerializeField] private GameObject		_event_off;
		[SerializeField] private GameObject		_event_on;
		[SerializeField] private ButtonScene	_btn_chara_ranking;
		[SerializeField] private ButtonScene	_btn_vote_ranking;
		[SerializeField] private TextUnit		_vote_ranking_text;

		private bool						_use_ev_banner_flg;
		private bool						_success_flg;
		/// <summary>
		/// Each dictionary goes to the loader as the callback parameter. The matching
		/// onEndLoadImg_N stores the texture under "img" and reads it back from its own field.
		/// </summary>
		private Dictionary<string, object> 	_banner_data1 = new Dictionary<string, object>();
		private Dictionary<string, object> 	_banner_data2 = new Dictionary<string, object>();
		private Dictionary<string, object> 	_banner_data3 = new Dictionary<string, object>();

		private HttpLoader					_http_loader = new HttpLoader();
		/// <summary>
		/// Maps banner slots 1 to 3 to whether their image has arrived. Only requested slots get an
		/// entry, so readiness waits just for those.
		/// </summary>
		private Dictionary<int, bool>		_loaded_list = new Dictionary<int, bool>();
		private ScrollControl				_scroll_control;
		/// <summary>
		/// Takes event_type from the response. 1 picks the regular event art and 2 the special art;
		/// any other value falls to the regular art through the default case.
		/// </summary>
		private enum EVENT_TYPE
		{
			EVENT = 1,
			SP,
		}

		public override void	InitScene()
		{
			GameMgr.GetInstance().RequestMenuResponse();
			string url = Common.GetWebServerURL("web/ranking_event/chk_ranking_event.php");

			Dictionary<string, object>	post_data = new Dictionary<string, object>();
			_http_loader.Startup();
			// Sends no post fields. The response is read later under the same key.
			_http_loader.AddRequest("chk_ranking_event", url, post_data, HttpRequest2.SIMPLE_MODE.NONE);

			LoadBGAsset("RankingSelectManager");

			_http_loader.SetCmpCallback(SuccessRecieveAll);
			_http_loader.StartRequest();
			StartCoroutine(MenuCoroutine());
		}

		private IEnumerator MenuCoroutine()
		{
			// Polls once per frame, so the menu starts only after the response is in.
			while(_http_loader.IsCmpAll() == false)
			{
				yield return null;
			}

			// メニューの初期化
			GameMgr.GetInstance().InitStartMenu();
			GameMgr.GetInstance().GetMenu().SetReturnScene("ownerroom");

			// フッターを初期化
			GameMgr.GetInstance().InitFooterManager(MenuHiddenFooterManager.FooterType.Common); 
		}

		public override bool	IsStartSceneOK()
		{
			if(GameMgr.GetInstance().IsFinishInitMenu() == false)
			{
				return false;
			}
			GameAssetMgr asset_mgr = GameAssetMgr.GetInstance();
			if(asset_mgr.IsEndLoadAsset("RankingSelectManager") == true &&
			   _http_loader.IsCmpAll() == true)
			{
				// An empty _loaded_list counts as finished, and any single false entry holds the
				// scene back.
				bool all_finished = true;
				foreach(bool loaded in _loaded_list.Values)
				{
					if(loaded == false)
					{
						all_finished = false;
						break;
					}
				}
				return all_finished;
			}
			return false;
		}

		public override void	StartScene()
		{
			SetupBG();
		}

		public override void	Preparation()
		{
		
		}

		private void SuccessRecieveAll(HttpLoader http_loader)
		{
			Dictionary<string, object> result = http_loader.GetResponceData("chk_ranking_event");

			bool	is_vote = false;

			Dictionary<string, object> event_banner_data = (Dictionary<string, object>)result["event_banner_data"];
			Dictionary<string, object> open_data	= (Dictionary<string, object>)event_banner_data["open"];
			Dictionary<string, object> result_data	= (Dictionary<string, object>)event_banner_data["result"];
			Dictionary<string, object> teaser_data	= (Dictionary<string, object>)event_banner_data["teaser"];
			string this_month = result ["this_month"].ToString();

			string jpg;
			string tex_path;

			string event_img_filename = string.Empty;
			// Checks teaser, then open, then result, and each non-empty block overwrites the
			// filename, so result wins over open and open wins over teaser. For example, with
			// teaser and open both filled, the open banner is used.
			if (teaser_data.Count > 0)
			{ // ティーザー表示
				event_img_filename = teaser_data["banner_img"].ToString();
				is_vote = false;
			}

			if (open_data.Count > 0)
			{ // 公開中
				event_img_filename = open_data["banner_img"].ToString();
				is_vote = true;
			}

			if (result_data.Count > 0)
			{ // メイン結果発表期間
				event_img_filename = result_data["banner_img"].ToString();
				is_vote = true;
			}

			_event_on.SetActive(true);

			// バナー初期化
			_loaded_list.Clear();

			// A nonzero is_announce_vote shows the vote button and caption instead of the
			// character button, and slot 2 is not loaded.
			if( int.Parse(result["is_announce_vote"].ToString()) != 0)
			{
				_btn_vote_ranking.gameObject.SetActive(true);
				_vote_ranking_text.gameObject.SetActive(true);

				_btn_chara_ranking.gameObject.SetActive(false);
				Dictionary<string, object> vote_ranking_data = (Dictionary<string, object>)result ["vote_ranking_data"];
				if(vote_ranking_data.Count > 0)
				{
					string tmp = "";
					// For example, is_main 1, is_result 0 and ranking_id 5 give "第5回\n本選中間発表表示中".
					// An is_result outside -1 to 1 adds no status text.
					if(int.Parse(vote_ranking_data["is_main"].ToString()) == 0)
					{
						tmp = "予選";
					}
					else
					{
						tmp = "本選";
					}
					if(int.Parse(vote_ranking_data["is_result"].ToString()) == -1)
					{
						tmp += "投票受付中";
					}
					else if(int.Parse(vote_ranking_data["is_result"].ToString()) == 0)
					{
						tmp += "中間発表表示中";
					}
					else if(int.Parse(vote_ranking_data["is_result"].ToString()) == 1)
					{
						tmp += "結果表示中";
					}
					string banner_txt = "第" + vote_ranking_data["ranking_id"].ToString() + "回\n" + tmp;

					_vote_ranking_text.SetText(banner_txt);
				}
			}
			else
			{
				_btn_vote_ranking.gameObject.SetActive(false);
				_vote_ranking_text.gameObject.SetActive(false);

				_btn_chara_ranking.gameObject.SetActive(true);
				// ランキングバナー取得
				if (Int32.Parse (this_month) > 2) {
					jpg = "banner/ranking/monthly/02_end.png";
				} else {
					jpg = string.Format ("banner/ranking/monthly/{0:d2}.png", Int32.Parse (this_month));
				}
				tex_path = Common.GetDataServerURL(jpg, "cmn/");
				Singleton<DataLoaderMgr>.GetInstance().requestLoad((int)DataLoaderMgr.DataType.IMG, tex_path, _banner_data2, onEndLoadImg_2);
				// Adds the entry after requestLoad and only if it is missing, so a completion that
				// already set it to true is not reset to false.
				if(_loaded_list.ContainsKey(2) == false)
				{
					_loaded_list[2] = false;
				}
			}

			// Slot 1 loads the padded this_month image in both branches; for example, 7 gives
			// "banner/ranking/monthly/07.png".
			jpg 		= string.Format ("banner/ranking/monthly/{0:d2}.png", Int32.Parse (this_month));
			tex_path 	= Common.GetDataServerURL (jpg, "cmn/");
			Singleton<DataLoaderMgr> .GetInstance ().requestLoad ((int)DataLoaderMgr.DataType.IMG, tex_path, _banner_data1, onEndLoadImg_1);
			if (_loaded_list.ContainsKey (1) == false) {
				_loaded_list [1] = false;
			}

			// Slot 3 loads only if the teaser, open or result block gave a filename.
			if (event_img_filename != string.Empty)
			{
				jpg 		= "banner/ranking/event/"+event_img_filename;
				tex_path 	= Common.GetDataServerURL(jpg, "cmn/");
				Singleton<DataLoaderMgr>.GetInstance().requestLoad((int)DataLoaderMgr.DataType.IMG, tex_path, _banner_data3, onEndLoadImg_3);
				if(_loaded_list.ContainsKey(3) == false)
				{
					_loaded_list[3] = false;
				}
				_use_ev_banner_flg = true;
			}

			int ev_type = Int32.Parse(result["event_type"].ToString());
			string ev_img_path = string.Empty;
			switch((EVENT_TYPE)ev_type)
			{
			case EVENT_TYPE.EVENT:
			default:
				ev_img_path = "Texture/Ranking/ranking_event";
				break;
			case EVENT_TYPE.SP:
				ev_img_path = "Texture/Ranking/ranking_sp";
				break;
			}

			// Loads the art from Resources at run time, picked by the switch above.
			Sprite ev_img = Resources.Load<Sprite>(ev_img_path);
			_event_img.GetComponent<SpriteRenderer>().sprite = ev_img;


			//バナースクロール初期化
			GameObject scroller_obj = Common.GetFindGameObj_formPath(gameObject,"ScrollerObj");
			GameObject scroll_cam = Common.GetFindGameObj_formPath(scroller_obj,"Scroll Camera");
			GameObject left_button = Common.GetFindGameObj_formPath(scroll_cam,"Interface/Csr/Csr_L/arrow");
			GameObject right_button = Common.GetFindGameObj_formPath(scroll_cam,"Interface/Csr/Csr_R/arrow");
			// Passes the left arrow first and the right arrow second to RegButton.
			ButtonAction[] button = {
				left_button.GetComponent<ButtonAction>(),
				right_button.GetComponent<ButtonAction>()
			};

			_scroll_control = scroll_cam.GetComponent<ScrollControl>();
			_scroll_control.RegButton(button);

			GameObject page_list = Common.GetFindGameObj_formPath (gameObject, "PageList");
			for(int i = 0; i < page_list.transform.childCount; ++i)
			{
				GameObject page = page_list.transform.GetChild (i).gameObject;
				// If is_open_team_btl parses as false, the child named Page1 is hidden and left
				// out of the scroller. Other children are added in hierarchy order. bool.Parse
				// throws on text other than true or false, such as "1".
				if (bool.Parse (result ["is_open_team_btl"].ToString ()) == false) {
					if( page.name == "Page1"){
						page.SetActive(false);
						continue;
					}
				};
				_scroll_control.AddWithPosition(page, false, true, false);
			}
			// Starts the scroller at the first page that was added.
			_scroll_control.ListMoveIndex(0, 0);
		}

		private void onEndLoadImg_1(bool isSuccess, int type, string url, object loadingData, object cbParam)
		{
			// On success, stores the texture in the callback dictionary (_banner_data1), then
			// reads it back as a Texture2D to build a full-size sprite pivoted at its centre. On
			// failure, slot 1 stays false.
			if(isSuccess)
			{
				var param_map = cbParam as IDictionary;
				var texture = loadingData as Texture;
				param_map["img"] = texture;

				Texture2D texture2d = _banner_data1["img"] as Texture2D;
				Rect rect = new Rect(0f, 0f, texture2d.width, texture2d.height );
				Sprite sprite = UnityEngine.Sprite.Create(texture2d, rect, new Vector2(0.5f, 0.5f));

				_banner_img1.GetComponent<SpriteRenderer>().sprite = sprite;

				_loaded_list[1] = true;
			}
		}
		
		/// <summary>
		/// Does the same as slot 1, using _banner_data2 and _banner_img2.
		/// </summary>
		private void onEndLoadImg_2(bool isSuccess, int type, string url, object loadingData, object cbParam)
		{
			if(isSuccess)
			{
				var param_map = cbParam as IDictionary;
				var texture = loadingData as Texture;
				param_map["img"] = texture;
				
				Texture2D texture2d = _banner_data2["img"] as Texture2D;
				Rect rect = new Rect(0f, 0f, texture2d.width, texture2d.height );
				Sprite sprite = UnityEngine.Sprite.Create(texture2d, rect, new Vector2(0.5f, 0.5f));
				
				_banner_img2.GetComponent<SpriteRenderer>().sprite = sprite;

				_loaded_list[2] = true;
			}
		}
		
		
		/// <summary>
		/// Does the same as slot 1, using _banner_data3 and _banner_img3.
		/// </summary>
		private void onEndLoadImg_3(bool isSuccess, int type, string url, object loadingData, object cbParam)
		{
			if(isSuccess)
			{
				var param_map = cbParam as IDictionary;
				var texture = loadingData as Texture;
				param_map["img"] = texture;
				
				Texture2D texture2d = _banner_data3["img"] as Texture2D;
				Rect rect = new Rect(0f, 0f, texture2d.width, texture2d.height );
				UnityEngine.Sprite sprite = UnityEngine.Sprite.Create(texture2d, rect, new Vector2(0.5f, 0.5f));
				
				_banner_img3.GetComponent<SpriteRenderer>().sprite = sprite;

				_loaded_list[3] = true;
			}
		}
	}
}
