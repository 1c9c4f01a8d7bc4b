/*
 * Plays the captain character effect and then starts the league match. UpdateCaptainEffect loads
 * the captain's dialogue data behind an indicator panel and then sets up the effect.
 * SetCaptainEffectData registers a callback on that effect, and the callback starts
 * UpdateGamePlayMode. That coroutine may reset the league tutorial count, then sends the selected
 * rental data and the boost flags to the server one after the other. It stores the second response
 * as match data, records a start event, and loads the league game scene, going through a story
 * scene first when one is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameLib;

namespace League {
	/// <summary>
	/// リーグ(キャプテン)演出
	/// </summary>
	public class LeagueCaptainEffect : MonoBehaviour {

		/// <summary>
		/// Character effect object; Init must run before Open on each setup.
		/// </summary>
		[SerializeField] private LeagueCharaEffect _captain_chara;

		public void SetCaptainEffectData(StdChara.CharaDataEx a_captain_chara_data) {
			_captain_chara.Init();
			_captain_chara.Open(LeagueCharaEffect.TYPE.CAPTAIN, a_captain_chara_data._chara_id);
			// The match flow starts only from this callback, so the scene does not change until
			// the character effect invokes it.
			_captain_chara.SetFunctionDisable(() => {
				StartCoroutine(UpdateGamePlayMode());
			});
			
		}

		public IEnumerator UpdateCaptainEffect(StdChara.CharaDataEx a_captain_chara_data) {
			GameMgr mgr = GameMgr.GetInstance();
			mgr.StartIndicatorPanel(0.5f);
			List<int> serif_chara_list = new List<int>();
			serif_chara_list.Add(a_captain_chara_data._chara_id);
			// Loading runs in the background; the loop below polls every frame until it finishes.
			NaviChara.LoadSerifData(this, serif_chara_list, 18);
			while(NaviChara.IsLoadingSerifData()) {
				yield return null;
			}
			
			mgr.EndIndicatorPanel();

			// Runs only after loading ends, so the captain's dialogue is available when the effect
			// opens.
			SetCaptainEffectData(a_captain_chara_data);
		}

		private IEnumerator UpdateGamePlayMode() {
			HttpLoader scene_loader = new HttpLoader();
			GameMgr game_mgr = GameMgr.GetInstance();
			game_mgr.StartIndicatorPanel(0.5f);

			//チュートリアル開始前に一旦ホームへというチュートリアルを取る
			//暫定対応.開催情報試合開始前の演出で進めることができてしまうので
			Dictionary<string, Dictionary<string, object>> scene_list = 
				SceneTutorialManager.GetInstance().GetSceneList();
			// If the owner room tutorial is listed but its count is still below 1, the league
			// tutorial count is set back to 0.
			if(scene_list.ContainsKey("ownerroom")) {
				int tutorial_num = game_mgr.GetTutorialSceneNum("ownerroom");
				if(tutorial_num < 1) {
					game_mgr.SetTutorialSceneNum("league", 0);
				} 
			}
			
			//ボーナス設定 
			GameSetupUserData game_setup_user_data = StdLeague.GetGameSetupUserData();
			
			//レンタル情報
			LeagueRentalData league_rental_data = ((LeagueManager)CommonManager.Instance).GetSelectRentalData();
			//exe_regist_rental_data
			scene_loader = new HttpLoader();
			// The server registers the rental partner picked in the league manager, identified by
			// user kind, user index and deck index.
			Dictionary<string, object> query = new Dictionary<string, object>();
			query["type"] =  Def.GetConstData(Def.RENTAL_TYPE_LEAGUE);
			query["kind"] = league_rental_data._rental_user_kind;
			query["index"] = league_rental_data._rental_user_idx;
			query["deck_index"] = league_rental_data._rental_chara_deck_idx;
			Common.Log("exe_regist_rental_data type = " + Def.GetConstData(Def.RENTAL_TYPE_LEAGUE) + ", kind = " + league_rental_data._rental_user_kind + ", index = " + league_rental_data._rental_user_idx + ", deck_index = " + league_rental_data._rental_chara_deck_idx);
			scene_loader.Startup();
			scene_loader.AddRequest("php1", Common.GetWebServerURL("web/rental/exe_regist_rental_data.php"), query, HttpRequest2.SIMPLE_MODE.NONE, true); 
			scene_loader.StartRequest();
			// The next request reuses the same loader, so it must wait here until this one is
			// fully complete.
			while(!scene_loader.IsCmpAll()){
				yield return null;
			}
			
			//ボーナス情報をスーパーリーグゲームに渡す
			//exe_boost_league_game
			Dictionary<string, object> query2 = new Dictionary<string, object>();
			query2["boost_chara_flg"] = StdLeague.GetBoostCharaFlg();
			query2["boost_team_flg"] = StdLeague.GetBoostTeamFlg();
			query2["game_play_mode"] = game_setup_user_data._game_play_mode;
			
			Common.Log("exe_boost_league_game boost_chara_flg = " + StdLeague.GetBoostCharaFlg() + " , boost_team_flg = " + StdLeague.GetBoostTeamFlg() + ", game_play_mode = " + game_setup_user_data._game_play_mode);
			
			scene_loader.Startup();
			scene_loader.AddRequest("php2", Common.GetWebServerURL("web/league/exe_boost_league_game.php"), query2, HttpRequest2.SIMPLE_MODE.NONE, true); 
			scene_loader.StartRequest();
			// After this wait the "php2" response is complete and safe to read.
			while(!scene_loader.IsCmpAll()){
				yield return null;
			}

			// The match data read below comes from this stored response.
			StdLeague.SetLeagueMatchingDBData(scene_loader.GetResponceData("php2"));
			
			GameMgr.GetInstance().EndIndicatorPanel();

			LeagueMatchingData league_matching_data = StdLeague.GetLeagueMatchingData();
			string tapjoy_name = string.Empty;
			// A non-negative event id gives a per-event name, for example id 12 gives
			// "event_12_start"; otherwise the plain league name is used.
			if(league_matching_data._event_id >= 0) {
				tapjoy_name = string.Format("event_{0:D}_start", league_matching_data._event_id);
			} else {
				tapjoy_name = "league_start";
			}
			//発車前広告
			AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_VEV, tapjoy_name, 1);

			// The story scene is used only when its id exists, is not empty and is not "-1";
			// otherwise the game scene loads directly with the same fade values.
			if(league_matching_data._adv_id.ContainsKey(StdLeague.ADV_TYPE.GAME_START)
				&& !string.IsNullOrEmpty(league_matching_data._adv_id[StdLeague.ADV_TYPE.GAME_START])
				&& league_matching_data._adv_id[StdLeague.ADV_TYPE.GAME_START] != "-1") {
				Adv.StdAdv.LoadLevel(league_matching_data._adv_id[StdLeague.ADV_TYPE.GAME_START], LeagueGame2.LeagueGame2.GetSceneName(), 0.2f, -0.2f);
			} else {
				SingletonMonoBehaviour2<FadeManager>.instance.LoadLevel(LeagueGame2.LeagueGame2.GetSceneName(), 0.2f, -0.2f);
			}
			
		}
	}	
}
