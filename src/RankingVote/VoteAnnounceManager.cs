/*
 * Builds the ranking-vote announcement screen: it fetches one character ranking from the web
 * server, fills a scroll list with one record per character, and sets the title, voting period,
 * stage icons, footer message and detail link from the same response. The scene framework calls
 * InitScene, which starts the first fetch, and waits on IsStartSceneOK until that fetch and the
 * menu are done; the Step2 calls then load and show the background under the same asset key. The
 * previous and next buttons move an index through the ranking ids from the first response and
 * start GetRankingCoroutine, which reuses the shared HttpLoader to fetch and rebuild the screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static HttpRequest2;
using GameLib;
using LitJson;
using RankingVote;

namespace RankingVote
{
	public class VoteAnnounceManager : CommonManager
	{
		/// <summary>
		/// Character icons and the background are loaded under this one key, so IsEndLoadAsset
		/// waits on all of them and DestoryScene releases them together.
		/// </summary>
		private const string ASSET_KEY = "VoteAnnounceManager"; 
		readonly string[] _load_se = new string[] {
			"se_0008",
		};

		[SerializeField]
		private ScrollControl _scroll_camera;
		[SerializeField]
		private ScrollControlList _scroll_list;

		[SerializeField]
		private TextUnit _title_text;
		[SerializeField]
		private TextUnit _time_text;
		[SerializeField]
		private GameObject _icon_main;
		[SerializeField]
		private GameObject _icon_sub;
		[SerializeField]
		private GameObject _icon_result;
		[SerializeField]
		private GameObject _icon_half;
		[SerializeField]
		private GameObject _no_record_obj;

		[SerializeField]
		private ButtonAction _button_next_ranking;
		[SerializeField]
		private ButtonAction _button_prev_ranking;
		[SerializeField]
		private help.HelpButtonAction _button_detail;

		/// <summary>
		/// Set at the end of GetDataCoroutine, even when the response is null, so the scene can
		/// still start without ranking data.
		/// </summary>
		private bool _loaded;

		/// <summary>
		/// Filled once from the first response's ranking_ids, in the order they are enumerated;
		/// later page changes never rebuild it.
		/// </summary>
		List<int> _ranking_ids = new List<int>();
		/// <summary>
		/// Index into _ranking_ids for the ranking on screen; it starts at the last entry and stays
		/// between 0 and Count - 1 while the list is not empty.
		/// </summary>
		int _select_ranking_idx;
		
		/// <summary>
		/// Shared by both coroutines: each calls Startup before adding its request and reads the
		/// response by the same request name.
		/// </summary>
		HttpLoader _http_loader = new HttpLoader();

		public override void InitScene ()
		{
			// The first fetch runs on the GameMgr's system MonoBehaviour, while page changes use
			// this component's own StartCoroutine.
			GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(GetDataCoroutine());
		}
		
		public override bool IsStartSceneOK()
		{
			// The scene starts only once the menu has finished initialising and the first fetch
			// has set _loaded.
			if (!GameMgr.GetInstance().IsFinishInitMenu()) return false;
			if (_loaded) return true;
			return false;
		}
		
		public override void StartScene()
		{
		}
		
		public override void InitScene_Step2()
		{
			LoadBGAsset(ASSET_KEY);
		}
		
		public override bool IsStartSceneOK_Step2()
		{
			return GameAssetMgr.GetInstance().IsEndLoadAsset(ASSET_KEY);
		}
		
		public override void StartScene_Step2()
		{
			SetupBG();
			ParamInit();
		}

		public override void DestoryScene()
		{
			GameMgr.GetInstance().ReleaseChara();
			GameAssetMgr.GetInstance().ReleaseAsset(ASSET_KEY);
		}

		private void ParamInit()
		{
		}

		private IEnumerator GetDataCoroutine()
		{
			// For the first fetch, ranking_id is sent as 0 and is_new as 1; the ranking id shown
			// in the title comes from the response, not from this query.
			GameMgr.GetInstance().RequestMenuResponse();
			
			_http_loader.Startup();
			Dictionary<string, object> query = new Dictionary<string, object>();
            query["ranking_id"] = 0;
            query["is_new"] = 1;
            _http_loader.AddRequest("get_top_chara_ranking", Common.GetWebServerURL("web/ranking_vote/get_top_chara_ranking.php"), query);
			_http_loader.StartRequest();			
			// Polled once per frame until every queued request has completed.
			while(_http_loader.IsCmpAll() != true)
			{
				yield return 0;
			}
			
			// The menu and footer are set up only after the response has arrived, and before the
			// response is read.
			GameMgr.GetInstance().InitStartMenu();
			
			GameMgr.GetInstance().InitFooterManager(MenuHiddenFooterManager.FooterType.Common);
			// The footer's back action fades to the "ranking" scene.
			GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetReturnActionFunction(delegate()
			{
				FadeManager.GetInstance().LoadLevel("ranking", 0.2f, -0.2f);
			});
            GameMgr.GetInstance().GetFooterManager().GetNowFooter().EnableBtnBack();
			
            Dictionary<string, object> ret_data = null;
            ret_data = _http_loader.GetResponceData("get_top_chara_ranking");
            // When there is no response data, the list, texts and buttons are left as the prefab
            // set them, but _loaded is still set below.
            if (ret_data != null)
            {
                // Every character icon is queued before any record is built, and the loop below
                // waits for the whole asset key, so each record's Init runs with its icon already
                // loaded.
                foreach (object val in ((Dictionary<string, object>)ret_data["announce_chara_data"]).Values)
                {
                    Dictionary<string, object> chara_data = (Dictionary<string, object>)val;
                    int chara_id = int.Parse(chara_data["chara_id"].ToString());
                    GameAssetMgr.GetInstance().StartLoadAsset_CharaIcon(this, chara_id, 0, 0, ASSET_KEY);
                }
                while (GameAssetMgr.GetInstance().IsEndLoadAsset(ASSET_KEY) != true)
                {
                    yield return 0;
                }

                GameObject record_base = (GameObject)Resources.Load("Prefabs/vote/announceRecord");
                foreach (object val in ((Dictionary<string, object>)ret_data["announce_chara_data"]).Values)
                {
                    Dictionary<string, object> chara_data = (Dictionary<string, object>)val;
                    GameObject record = GameObject.Instantiate(record_base);
                    int chara_id = int.Parse(chara_data["chara_id"].ToString());
                    int rank = int.Parse(chara_data["rank"].ToString());
                    int vote_num = int.Parse(chara_data["vote_num"].ToString());
                    record.GetComponent<AnnounceRecordData>().Init(chara_id, rank, vote_num);
                    // Each record goes at index GetNum(), then AddNum raises the count, so records
                    // are laid out in the order the server's entries are enumerated.
                    _scroll_list.SetObjectParam(ref record, _scroll_list.GetNum());
                    _scroll_list.AddNum(record);
                }
                // After the records are added, the list goes back to the top and the scroll bar is
                // resized to the new count.
                _scroll_list.SetPosY_fromRate(0);
                _scroll_list.GetBar().SetScale();

                _title_text.SetText("第" + ret_data["ranking_id"].ToString() + "回人気投票ランキング");
                // DateTime.Parse throws if the server sends a date it cannot parse; only month and
                // day go into the period text.
                DateTime start_time = DateTime.Parse(ret_data["start_time"].ToString());
                DateTime end_time = DateTime.Parse(ret_data["end_time"].ToString());
                string set_text = "（投票期間：" + start_time.Month + "月" + start_time.Day + "日";
                set_text += "～" + end_time.Month + "月" + end_time.Day + "日）";
                _time_text.SetText(set_text);

                // The server sends these flags as integers, and only the value 1 counts as true.
                bool is_main = int.Parse(ret_data["is_main"].ToString()) == 1 ? true : false;
                _icon_main.SetActive(is_main);
                _icon_sub.SetActive(!is_main);
               
                // The empty-list object is shown when is_draw is 0.
                _no_record_obj.SetActive(int.Parse(ret_data["is_draw"].ToString()) == 0);

                bool is_result = int.Parse(ret_data["is_result"].ToString()) == 1 ? true : false;
                _icon_result.SetActive(is_result);
                _icon_half.SetActive(!is_result);

                // The footer text combines the ranking id, the two stage flags (main or
                // preliminary, final or interim) and the period text above.
                string footter_text = "第" + ret_data["ranking_id"].ToString() + "回人気投票 ";
                if (is_main) footter_text += "本選";
                else footter_text += "予選";
                if (is_result) footter_text += "結果";
                else footter_text += "中間";
                footter_text += "発表中です。 " + set_text;

                GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetMessageText(footter_text);


                foreach (object val in ((Dictionary<string, object>)ret_data["ranking_ids"]).Values)
                {
                    int ranking_id = int.Parse(val.ToString());
                    _ranking_ids.Add(ranking_id);
                }
                // Starting on the last id matches GetRankingCoroutine, which sends is_new as 1
                // only for that index. For example, ids [3, 4, 5] give index 2.
                _select_ranking_idx = _ranking_ids.Count - 1;
                _button_next_ranking.SetActionFunction(new ButtonAction.DelegateFunc(()=>{
                    PushNextRankingBtn();
                }));
                _button_prev_ranking.SetActionFunction(new ButtonAction.DelegateFunc(()=>{
                    PushPrevRankingBtn();
                }));
                // Both buttons start disabled, and previous is enabled when there is more than one
                // id; with [3, 4, 5] next stays off and previous turns on.
                _button_next_ranking._invalid_flg = true;
                _button_prev_ranking._invalid_flg = true;
                if (_ranking_ids.Count > 1)
                {
                    _button_prev_ranking._invalid_flg = false;
                }
                string detail_url = string.Empty;
                detail_url = ret_data["jump_html"].ToString();
                // The detail button opens the URL given in the response's jump_html field.
                _button_detail.SetHelpUrl(detail_url);
            }

			_loaded = true;
			
			yield return 0;
		}

        private void PushNextRankingBtn()
        {
            // Ignored when already at the last id; otherwise the index moves forward, and next is
            // disabled once it reaches the last entry.
            if (_select_ranking_idx + 1 >= _ranking_ids.Count)
            {
                return ;
            }
            _select_ranking_idx++;
            if (_select_ranking_idx >= _ranking_ids.Count - 1)
            {
                _button_next_ranking._invalid_flg = true;
            }
            if (0 < _select_ranking_idx)
            {
                _button_prev_ranking._invalid_flg = false;
            }

            StartCoroutine(GetRankingCoroutine());
        }

        private void PushPrevRankingBtn()
        {
            // Ignored when already at index 0. With ids [3, 4, 5] at index 2, pressing previous
            // gives index 1: previous stays enabled, next is re-enabled, and ranking 4 is fetched
            // with is_new 0.
            if (_select_ranking_idx - 1 < 0)
            {
                return ;
            }
            _select_ranking_idx--;
            if (_select_ranking_idx <= 0)
            {
                _button_prev_ranking._invalid_flg = true;
            }
            if (0 < _ranking_ids.Count)
            {
                _button_next_ranking._invalid_flg = false;
            }

            StartCoroutine(GetRankingCoroutine());
        }

        /// <summary>
        /// Fetches the selected ranking and rebuilds the same parts of the screen as the first
        /// fetch, apart from the footer back action and the ranking id list.
        /// </summary>
        private IEnumerator GetRankingCoroutine()
        {
            _http_loader.Startup();
            Dictionary<string, object> query = new Dictionary<string, object>();
            query["ranking_id"] = _ranking_ids[_select_ranking_idx];
            // is_new is 1 only when the last id in the list is selected.
            if (_ranking_ids.Count - 1 == _select_ranking_idx)
            {
                query["is_new"] = 1;
            }
            else
            {
                query["is_new"] = 0;
            }
            _http_loader.AddRequest("get_top_chara_ranking", Common.GetWebServerURL("web/ranking_vote/get_top_chara_ranking.php"), query);
            _http_loader.StartRequest();
            while(_http_loader.IsCmpAll() != true)
            {
                yield return 0;
            }

            Dictionary<string, object> ret_data = null;
            ret_data = _http_loader.GetResponceData("get_top_chara_ranking");
            if (ret_data != null)
            {
                foreach (object val in ((Dictionary<string, object>)ret_data["announce_chara_data"]).Values)
                {
                    Dictionary<string, object> chara_data = (Dictionary<string, object>)val;
                    int chara_id = int.Parse(chara_data["chara_id"].ToString());
                    GameAssetMgr.GetInstance().StartLoadAsset_CharaIcon(this, chara_id, 0, 0, ASSET_KEY);
                }
                while (GameAssetMgr.GetInstance().IsEndLoadAsset(ASSET_KEY) != true)
                {
                    yield return 0;
                }

                // The old records are destroyed only after the new icons have loaded, so the
                // previous list stays on screen during the wait. The object list is then cleared
                // and the count reset so that new records start again at index 0.
                for (int i = 0; i < _scroll_list.GetObjectList().Count; ++i)
                {
                    Destroy(_scroll_list.GetObjectList()[i]);
                }
                _scroll_list.GetObjectList().Clear();
                _scroll_list.SetNum(0);


                GameObject record_base = (GameObject)Resources.Load("Prefabs/vote/announceRecord");
                foreach (object val in ((Dictionary<string, object>)ret_data["announce_chara_data"]).Values)
                {
                    Dictionary<string, object> chara_data = (Dictionary<string, object>)val;
                    GameObject record = GameObject.Instantiate(record_base);
                    int chara_id = int.Parse(chara_data["chara_id"].ToString());
                    int rank = int.Parse(chara_data["rank"].ToString());
                    int vote_num = int.Parse(chara_data["vote_num"].ToString());
                    record.GetComponent<AnnounceRecordData>().Init(chara_id, rank, vote_num);
                    _scroll_list.SetObjectParam(ref record, _scroll_list.GetNum());
                    _scroll_list.AddNum(record);
                }
                _scroll_list.SetPosY_fromRate(0);
                _scroll_list.GetBar().SetScale();

                _title_text.SetText("第" + ret_data["ranking_id"].ToString() + "回人気投票ランキング");
                DateTime start_time = DateTime.Parse(ret_data["start_time"].ToString());
                DateTime end_time = DateTime.Parse(ret_data["end_time"].ToString());
                string set_text = "（投票期間：" + start_time.Month + "月" + start_time.Day + "日";
                set_text += "～" + end_time.Month + "月" + end_time.Day + "日）";
                _time_text.SetText(set_text);

                bool is_main = int.Parse(ret_data["is_main"].ToString()) == 1 ? true : false;
                _icon_main.SetActive(is_main);
                _icon_sub.SetActive(!is_main);
               
                _no_record_obj.SetActive(int.Parse(ret_data["is_draw"].ToString()) == 0);

                bool is_result = int.Parse(ret_data["is_result"].ToString()) == 1 ? true : false;
                _icon_result.SetActive(is_result);
                _icon_half.SetActive(!is_result);

                string footter_text = "第" + ret_data["ranking_id"].ToString() + "回人気投票 ";
                if (is_main) footter_text += "本選";
                else footter_text += "予選";
                if (is_result) footter_text += "結果";
                else footter_text += "中間";
                footter_text += "発表中です。 " + set_text;

                GameMgr.GetInstance().GetFooterManager().GetNowFooter().SetMessageText(footter_text);

                string detail_url = string.Empty;
                detail_url = ret_data["jump_html"].ToString();
                _button_detail.SetHelpUrl(detail_url);
            }
        }
	}
}
