/*
 * Plays the captain cut-in before an exhibition match and then starts the match.
 * UpdateCaptainEffect loads the captain's lines behind a loading indicator and calls
 * SetCaptainEffectData, which opens the effect and registers a callback for when it is disabled.
 * That callback starts UpdateGamePlayMode, which sends the matching and boost requests in turn,
 * stores the boost response, reports a start event and loads the match scene. The selected
 * exhibition, match target and boost flags are read from shared static state, so they must be set
 * before the effect starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LeagueExhibition
{
    public class LeagueExhibitionCaptainEffect : MonoBehaviour
    {
        [SerializeField]
        private League.LeagueCharaEffect _captain_chara;
        [SerializeField]
        private GameObject _game_confirm_set;
        [SerializeField]
        private GameObject _captain_effect_set;

        /// <summary>
        /// キャプテンエフェクトの設定
        /// </summary>
        /// <param name="a_captain_chara_data">キャプテンチャラ data.</param>
        public void SetCaptainEffectData(StdChara.CharaDataEx a_captain_chara_data)
        {
            _captain_chara.Init();
            _captain_chara.Open(League.LeagueCharaEffect.TYPE.CAPTAIN, a_captain_chara_data._chara_id);
            // The match is started only once the effect is disabled, so closing the cut-in is what
            // moves the flow on.
            _captain_chara.SetFunctionDisable(() =>
            {
                StartCoroutine(UpdateGamePlayMode());
            });

        }
        /// <summary>
        /// キャプテンの演出
        /// </summary>
        public IEnumerator UpdateCaptainEffect(StdChara.CharaDataEx a_captain_chara_data)
        {
            GameLib.GameMgr.GetInstance().StartIndicatorPanel(0.5f);

            // キャプテンチャラのセリフを読み込む
            List<int> chara_id_list = new List<int>();
            chara_id_list.Add(a_captain_chara_data._chara_id);
            NaviChara.LoadSerifData(this, chara_id_list, 18);
            // Polls once per frame, so this coroutine opens the effect only after the line data
            // has finished loading.
            while (NaviChara.IsLoadingSerifData() == true)
            {
                yield return 0;
            }

            GameLib.GameMgr.GetInstance().EndIndicatorPanel();

            SetCaptainEffectData(a_captain_chara_data);
        }
    

        /// <summary>
        /// 試合開始 マッチング
        /// </summary>
        private IEnumerator UpdateGamePlayMode()
        {
            HttpLoader scene_loader = new HttpLoader();
            GameLib.GameMgr.GetInstance().StartIndicatorPanel(0.5f);

            // Read before the requests because its play mode goes into the boost query.
            League.GameSetupUserData game_setup_user_data = StdLeagueExhibition.GetGameSetupUserData();

            // マッチング
            Dictionary<string, object> query = new Dictionary<string, object>();
            query["exhibition_id"] = StdLeagueExhibition._select_exhibition_id;
            query["matching_idx"] = StdLeagueExhibition._select_exhibition_match_target;
            // The same loader is reused: Startup before each request and the wait on IsCmpAll make
            // the matching call finish before the boost call is sent, and only the boost response,
            // "php2", is parsed.
            scene_loader.Startup();
            scene_loader.AddRequest("php1", Common.GetWebServerURL("web/exhibition/exe_matching_exhibition_game.php"), query, HttpRequest2.SIMPLE_MODE.NONE, true);
            scene_loader.StartRequest();

            while (scene_loader.IsCmpAll() == false)
            {
                yield return 0;
            }

            // ブースト設定
            query = new Dictionary<string, object>();
            query["boost_chara_flg"] = League.StdLeague.GetBoostCharaFlg();
            query["boost_team_flg"] = League.StdLeague.GetBoostTeamFlg();
            query["game_play_mode"] = game_setup_user_data._game_play_mode;

            Common.Log("exe_boost_league_game boost_chara_flg = " + League.StdLeague.GetBoostCharaFlg() +", boost_team_flg = " + League.StdLeague.GetBoostTeamFlg() + ", game_play_mode = " + game_setup_user_data._game_play_mode);

            scene_loader.Startup();
            scene_loader.AddRequest("php2", Common.GetWebServerURL("web/exhibition/exe_boost_exhibition_game.php"), query, HttpRequest2.SIMPLE_MODE.NONE, true);
            scene_loader.StartRequest();

            while (scene_loader.IsCmpAll() == false)
            {
                yield return 0;
            }

            // データの解析
            StdLeagueExhibition.SetLeagueExhibitionMatchingDBData(scene_loader.GetResponceData("php2"));

            // ロード画面を終了
            GameLib.GameMgr.GetInstance().EndIndicatorPanel();

            // ゲームレベルへ
            ExhibitionMatchingData league_matching_data = StdLeagueExhibition.GetExhibitionMatchingTargetData();


            // TapJoy
            string tapjoy_name = string.Empty;
            // An event id of 5, for example, gives "event_5_start"; a negative id marks a plain
            // exhibition and gives "exhibition_start".
            if (league_matching_data._event_id >= 0)
            {
                tapjoy_name = string.Format("event_{0:D}_start", league_matching_data._event_id);
            }
            else
            {
                tapjoy_name = "exhibition_start";

            }
            AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_VEV, tapjoy_name, 1);

            // A GAME_START id that is present, not empty and not "-1" is played through Adv on the
            // way to league_game2; otherwise the scene fades straight to league_game2 with the
            // same timing values.
            if(league_matching_data._adv_id.ContainsKey(League.StdLeague.ADV_TYPE.GAME_START) && string.IsNullOrEmpty(league_matching_data._adv_id[League.StdLeague.ADV_TYPE.GAME_START]) == false  && league_matching_data._adv_id[League.StdLeague.ADV_TYPE.GAME_START] != "-1")
            {
                Adv.StdAdv.LoadLevel(league_matching_data._adv_id[League.StdLeague.ADV_TYPE.GAME_START], "league_game2", 0.2f, -0.2f);

            }
            else
            {
                SingletonMonoBehaviour2<FadeManager>.instance.LoadLevel("league_game2", 0.2f, -0.2f);

            }
        }
    }
}
