// The league screens: league2_select (pick a league, division, rental player and deck, start the match) and
// league2_result (the result the server sends, then back to select), run as the start runs them, against the
// game's server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using League2Result;
using League2Select;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("engine")]
    public class LeagueTests
    {
        static GameServer.Server _server;

        // The server stand-in (one for the tests: the game keeps the domains it was given), the game's domains
        // pointed at it, and the user as user.json seeds it.
        static GameServer.Server Server()
        {
            if (_server == null)
            {
                _server = new GameServer.Server();
                _server.Start();
            }
            _server.User = new GameServer.Server().User;
            Common.DomainServerURL = _server.Url;
            return _server;
        }

        // Runs frames until done() holds (the server answers on its own thread: at most a minute), then asserts it.
        internal static void RunUntil(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!done() && DateTime.Now < end)
            {
                Engine.Run(1);
            }
            Assert.True(done(), "not reached (scene " + Application.loadedLevelName + ")");
        }

        static bool Started()
        {
            CommonManager manager = CommonManager.Instance as CommonManager;
            return manager != null && manager._isPreparaionEnd;
        }

        // The sub-window the select screen shows.
        internal static League2Select.SubWnd Active(Main_League2Select root)
        {
            return (League2Select.SubWnd)typeof(Main_League2Select).GetField("_active_sub_wnd", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(root);
        }

        internal static T Find<T>() where T : UnityEngine.Object
        {
            return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
        }

        static bool _booted;

        // The game from its start, once for these tests: the common scene (caches, GameMgr) leads to the title.
        // Each test then starts from the seed user.
        internal static GameServer.Server Boot()
        {
            GameServer.Server server = Server();
            if (!_booted)
            {
                Engine.Reset();
                SceneTable.Fill();
                Application.LoadLevel("_common");
                RunUntil(() => Application.loadedLevelName == "title" && Started());
                _booted = true;
            }
            return server;
        }

        internal static Main_League2Select LoadSelect()
        {
            Application.LoadLevel("league2_select");
            Engine.Run(1);
            RunUntil(() => Application.loadedLevelName == "league2_select" && Started());
            return Find<Main_League2Select>();
        }

        // The shown object of that name under a screen part (the game's button on it).
        internal static GameObject Shown(Transform under, string name)
        {
            foreach (Transform child in under)
            {
                if (!child.gameObject.activeInHierarchy) continue;
                if (child.name == name) return child.gameObject;
                GameObject found = Shown(child, name);
                if (found != null) return found;
            }
            return null;
        }

        internal static void Tap(Component under, string name)
        {
            GameObject target = Shown(under.transform, name);
            Assert.True(target != null, "no shown " + name + " under " + under.name);
            Input.Tap(target);
            Engine.Run(10);
        }

        // Taps the result screen where it takes a tap (which skips or ends an animation) until the page's button shows.
        internal static GameObject TapThrough(Main_League2Result root, string page, string button)
        {
            GameObject shown = null;
            RunUntil(() =>
            {
                if ((shown = Shown(root.transform.Find(page), button)) != null) return true;
                // The MVP's word (LeagueCharaEffect) takes its taps on its own button.
                GameObject screen = Shown(root.transform, "_button") ?? Shown(root.transform, "TouchScreen");
                if (screen != null) Input.Tap(screen);
                return false;
            });
            return shown;
        }

        // From a division's row (league 1's first, or the league's given) to the line-up screen: its challenge, the confirm's
        // start, the first rental player, the deck.
        internal static SubWnd_GameStarting ToGameStarting(Main_League2Select root, int league_id = 1)
        {
            Tap(Array.Find(UnityEngine.Object.FindObjectsOfType<League2DivisionOne>(), r => r.GetDivisionDataM() == root.GetDivisionDataM(league_id, 1)), "btn_challenge");
            RunUntil(() => Active(root) is SubWnd_DivisionConfirm);
            Tap(root.GetSubWndClass<SubWnd_DivisionConfirm>(), "btn_game_start");
            League2RentalOne rental = null;
            RunUntil(() => Active(root) is SubWnd_RentalSelect && (rental = Find<League2RentalOne>()) != null);
            Tap(rental, "btn_rental_submit");
            RunUntil(() => Active(root) is SubWnd_TeamEdit);
            Tap(root.GetSubWndClass<SubWnd_TeamEdit>(), "btn_submit");
            RunUntil(() => Active(root) is SubWnd_GameStarting);
            return root.GetSubWndClass<SubWnd_GameStarting>();
        }

        // The captain's comment, whose button sends the start; the match scene.
        internal static LeagueGame2.LeagueGame2 CaptainStarts(SubWnd_GameStarting starting)
        {
            GameObject captain = null;
            RunUntil(() => (captain = Shown(starting.transform, "CaptainComment")) != null);
            Tap(captain.transform, "Button");
            RunUntil(() => Application.loadedLevelName == "league_game2" && NewPlayer.Started());
            return Find<LeagueGame2.LeagueGame2>();
        }

        // The job: league 1's first division, its start button, the first rental player, the active deck, the
        // line-up's start: the match.
        [Fact]
        public void PickLeagueDivisionAndDeckThenTheMatchStarts()
        {
            GameServer.Server server = Boot();
            Main_League2Select root = LoadSelect();
            League2DivisionDataM division = root.GetDivisionDataM(1, 1);
            Dictionary<string, string> sent = null;
            var start = server.Handlers["web/league2/exe_start_league.php"];
            server.Handlers["web/league2/exe_start_league.php"] = req => { sent = req; return start(req); };

            Tap(ToGameStarting(root), "btn_gamestart");
            CaptainStarts(root.GetSubWndClass<SubWnd_GameStarting>());
            server.Handlers["web/league2/exe_start_league.php"] = start;
            Assert.Equal(1, (int)server.User["league2"]["league_id"]);
            Assert.Equal(1, (int)server.User["league2"]["division_id"]);
            // The rental player is in the deck the match is played with (League2DeckNode.OWNER_ID_TYPE.RENTAL_USER).
            JsonArray nodes = JsonNode.Parse(sent["deck_data_json"])["node_list"].AsArray();
            Assert.Contains(nodes, n => (int)n["owner_id_type"] == (int)League2DeckNode.OWNER_ID_TYPE.RENTAL_USER);
            // The match plays what was sent: the players in deck order (the rental one under its owner), the captain,
            // the mode (manual, not picked otherwise); the start took the division's stamina.
            List<StdChara.CharaDataEx> played = (List<StdChara.CharaDataEx>)typeof(LeagueGame2.LeagueGame2)
                .GetField("_load_my_deck_chara_data_list", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Find<LeagueGame2.LeagueGame2>());
            Assert.Equal(nodes.Where(n => (int)n["chara_man_id"] > 0).OrderBy(n => (int)n["deck_index"]).Select(n => (int)n["owner_user_id"] + "-" + (int)n["chara_man_id"]),
                played.Select(c => c.GetGlobalManId()));
            Assert.Equal(sent["captain_man_id"], played.Single(c => c._captain == 1)._man_id.ToString());
            Assert.False(Find<LeagueGame2.LeagueGame2>().IsPlayMode_SemiAuto());
            Assert.Equal(5 - division._use_act, UserData.GetMotivationNow(false));
        }

        // With less stamina than the division takes, its confirm offers the stamina window instead of the start.
        [Fact]
        public void NotEnoughStaminaOffersTheStaminaWindowAndStartsNothing()
        {
            GameServer.Server server = Boot();
            Main_League2Select root = LoadSelect();
            UserData.UpdSetUserData(new Dictionary<string, object> { { "motivation", 0 }, { "motivation_time", DateTime.Now.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss") } });
            try
            {
                League2DivisionOne row = Array.Find(UnityEngine.Object.FindObjectsOfType<League2DivisionOne>(), r => r.GetDivisionDataM() == root.GetDivisionDataM(1, 1));
                Tap(row, "btn_challenge");
                SubWnd_DivisionConfirm confirm = root.GetSubWndClass<SubWnd_DivisionConfirm>();
                GameObject lack = null;
                RunUntil(() => (lack = Shown(confirm.transform, "_case_lack_actionP")) != null);
                Assert.Null(Shown(confirm.transform, "_case_can_play"));
                Tap(lack.transform, "btn_game_start");
                Assert.True(Find<MotivationManager>().gameObject.activeInHierarchy);
                Assert.Null(server.User["league2"]["start"]);
            }
            finally
            {
                UserData.UpdSetUserData(new Dictionary<string, object> { { "motivation", 5 }, { "motivation_time", null } });
            }
        }

        // The skip: once the division has a match played, its confirm offers the skip; the dialog spends a ticket and the
        // skipped match's result opens with its animation.
        [Fact]
        public void SkipTicketSkipsTheMatchToItsResult()
        {
            GameServer.Server server = Boot();
            LoadSelect();
            server.User["league2"]["plays"] = new JsonObject
            {
                ["0"] = new JsonObject { ["user_id"] = 1001, ["league_man_id"] = "0000010101", ["result"] = 1, ["result_score_str"] = "1-0", ["win_point_get"] = 3 },
            };
            Main_League2Select root = LoadSelect();
            League2DivisionOne row = Array.Find(UnityEngine.Object.FindObjectsOfType<League2DivisionOne>(), r => r.GetDivisionDataM() == root.GetDivisionDataM(1, 1));
            Tap(row, "btn_challenge");
            SubWnd_DivisionConfirm confirm = root.GetSubWndClass<SubWnd_DivisionConfirm>();
            GameObject skip = null;
            RunUntil(() => (skip = Shown(confirm.transform, "_case_can_skip")) != null);
            Tap(skip.transform, "btn_gameskip");
            GameObject dialog = null;
            RunUntil(() => (dialog = Shown(confirm.transform, "DialogGameSkip")) != null);
            Tap(dialog.transform, "btn_gameskip");

            RunUntil(() => Application.loadedLevelName == "league2_result" && Started());
            Assert.True(Find<Main_League2Result>().GetLeagueResultData().IsUseGameSkipTicket());
            Assert.Equal(1, server.ItemNum("6"));
            RunUntil(() => Find<SubWnd_GameSkipSSP>() != null && Find<SubWnd_GameSkipSSP>().gameObject.activeInHierarchy);
        }

        // Half time of a match of 14 players (the 1st tired: 12 of 50 stamina, 2-1 up): the screen as the game loads it.
        static Team.HarfTimeEditManager ToHalfTime(GameServer.Server server)
        {
            LoadSelect();
            JsonArray nodes = new JsonArray();
            for (int i = 0; i < 14; i++)
            {
                nodes.Add(new JsonObject { ["deck_index"] = i, ["user_id"] = 1001, ["chara_man_id"] = i + 1, ["owner_user_id"] = 1001, ["owner_id_type"] = 0 });
            }
            server.User["league2"]["start"] = new JsonObject { ["play_mode"] = 1, ["captain_man_id"] = 1, ["formation_id"] = 1, ["node_list"] = nodes };
            JsonObject tired = new JsonObject { ["global_man_id"] = "1001-1", ["stamina"] = "12", ["stamina_max"] = "50", ["exchange_order"] = -1, ["exchange_chara_man_id"] = "" };
            server.User["league2_match"] = new JsonObject
            {
                ["state"] = 2, ["score_1p"] = 2, ["score_2p"] = 1, ["rand_seed"] = 1,
                ["play_data_str"] = new JsonObject { ["save_data_ver"] = 1, ["player_ary"] = new JsonArray(tired) }.ToJsonString(),
            };
            FadeManager.Instance.LoadLevel("league_game_halftime");
            Engine.Run(1);
            RunUntil(() => Application.loadedLevelName == "league_game_halftime" && Started());
            return Find<Team.HarfTimeEditManager>();
        }

        // Half time: the screen shows the first half the client saved; the auto fill sends the bench on, and the
        // second half is played with it.
        [Fact]
        public void HalfTimeAutoFillPlaysTheBenchInTheSecondHalf()
        {
            GameServer.Server server = Boot();
            Team.HarfTimeEditManager halftime = ToHalfTime(server);
            JsonArray nodes = server.User["league2"]["start"]["node_list"].AsArray();
            Assert.Equal("2", Shown(halftime.transform, "_dytext_player_score").GetComponent<TextUnit>()._text);

            Engine.Exceptions = 0;
            Engine.Run(300);
            Tap(halftime, "_btn_auto");
            Tap(halftime, "_btn_next");
            RunUntil(() => Find<LeagueGame2.LeagueGame2>() != null && Started());
            Assert.Equal(0, Engine.Exceptions);
            Assert.True((int)nodes.Single(n => (int)n["chara_man_id"] == 12)["deck_index"] <= 10);
            List<StdChara.CharaDataEx> played = (List<StdChara.CharaDataEx>)typeof(LeagueGame2.LeagueGame2)
                .GetField("_load_my_deck_chara_data_list", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Find<LeagueGame2.LeagueGame2>());
            Assert.Contains("1001-12", played.Take(11).Select(c => c.GetGlobalManId()));
        }

        // Half time's stamina: the recovery window's OK buys a quarter of each player's stamina for 30 hearts, and the
        // second half starts with the staminas bought (the tired player's 12 of 50 now 24).
        [Fact]
        public void HalfTimeStaminaBoughtWithHeartsStartsTheSecondHalf()
        {
            GameServer.Server server = Boot();
            Team.HarfTimeEditManager halftime = ToHalfTime(server);
            Engine.Exceptions = 0;
            Engine.Run(300);
            Tap(halftime, "_btnStamina");
            GameObject ok = null;
            RunUntil(() => (ok = global::Start.Program.Active("ConfirmStaminaCureWindow(Clone)/_btnOk")) != null);
            Input.Tap(ok);
            RunUntil(() => server.ItemNum("1") == 3000 - 30 && !ok.activeInHierarchy);
            Assert.Equal(0, Engine.Exceptions);
            Tap(halftime, "_btn_next");
            RunUntil(() => Find<LeagueGame2.LeagueGame2>() != null && Started());
            Assert.Equal(24, Find<LeagueGame2.LeagueGame2>().GetPlayerAry().Single(c => c.GetGlobalManId() == "1001-1").GetStamina());
        }

        // What the select screen's row of a division offers: the one of its cases that shows.
        static string Offered(League2DivisionDataM division)
        {
            foreach (League2DivisionOne row in UnityEngine.Object.FindObjectsOfType<League2DivisionOne>())
            {
                if (row.GetDivisionDataM() == division)
                {
                    List<string> shown = new List<string>();
                    foreach (string c in new[] { "_case_challenge", "_case_retry", "_case_cannot_challenge" })
                    {
                        if (row.transform.Find(c).gameObject.activeSelf) shown.Add(c);
                    }
                    return string.Join(",", shown);
                }
            }
            throw new Exception("no row for division " + division);
        }

        // A division with an unlock condition stays locked until the division it names is cleared; a cleared
        // division is offered again as a retry.
        [Fact]
        public void SecondDivisionUnlocksOnceTheFirstIsCleared()
        {
            GameServer.Server server = Boot();
            Main_League2Select root = LoadSelect();
            Assert.Equal("_case_challenge", Offered(root.GetDivisionDataM(1, 1)));
            Assert.Equal("_case_cannot_challenge", Offered(root.GetDivisionDataM(1, 2)));

            server.User["league2"]["divisions"]["1-1"]["clear_flg"] = 1;
            root = LoadSelect();
            Assert.Equal("_case_retry", Offered(root.GetDivisionDataM(1, 1)));
            Assert.Equal("_case_challenge", Offered(root.GetDivisionDataM(1, 2)));
        }

        // A regular league the user has never entered (no division rows of it in the reply): the select still opens on
        // its league list.
        [Fact]
        public void SelectOpensWithARegularLeagueNeverEntered()
        {
            GameServer.Server server = Boot();
            var handler = server.Handlers["web/league2/get_league_data.php"];
            server.Handlers["web/league2/get_league_data.php"] = req =>
            {
                JsonObject reply = handler(req);
                JsonObject rows = reply["league_division_data_i_ary"].AsObject();
                foreach (string key in rows.Select(r => r.Key).Where(k => k.StartsWith("1-")).ToList()) rows.Remove(key);
                return reply;
            };
            try
            {
                Engine.Exceptions = 0;
                Main_League2Select root = LoadSelect();
                RunUntil(() => Active(root) is SubWnd_LeagueSelect);
                Assert.Null(root.GetDivisionDataI(1, 1));
                Assert.Equal(0, Engine.Exceptions);
            }
            finally
            {
                server.Handlers["web/league2/get_league_data.php"] = handler;
            }
        }

        // The challenge of the next division: with the first cleared while its run goes on (two matches played), the
        // second's challenge asks first; its confirm ends the league's run, and the select opens the second's confirm
        // with the first's matches and points gone.
        [Fact]
        public void TheNextDivisionChallengedEndsTheLeaguesRunAndOpensIt()
        {
            GameServer.Server server = Boot();
            LoadSelect();
            JsonObject first = server.User["league2"]["divisions"]["1-1"].AsObject();
            first["clear_flg"] = 1;
            first["now_division_cnt"] = 2;
            first["now_win_point"] = 6;
            JsonObject plays = new JsonObject();
            foreach (string man_id in new[] { "0000010101", "0000010102" })
            {
                plays[plays.Count.ToString()] = new JsonObject { ["user_id"] = 1001, ["league_man_id"] = man_id, ["result"] = 1, ["result_score_str"] = "1-0", ["win_point_get"] = 3 };
            }
            server.User["league2"]["plays"] = plays;
            Main_League2Select root = LoadSelect();
            Tap(Array.Find(UnityEngine.Object.FindObjectsOfType<League2DivisionOne>(), r => r.GetDivisionDataM() == root.GetDivisionDataM(1, 2)), "btn_challenge");
            GameObject dialog = null;
            RunUntil(() => (dialog = Shown(root.transform, "Challenge Dialog")) != null);
            Tap(dialog.transform, "ButtonChallenge");

            RunUntil(() => (root = Find<Main_League2Select>()) != null && Active(root) is SubWnd_DivisionConfirm);
            Assert.Equal(2, root.GetSelectDivisionId());
            Assert.Equal(0, root.GetDivisionDataI(1, 1).GetDivisionCnt());
            Assert.Equal(0, root.GetDivisionDataI(1, 1)._now_win_point);
            Assert.True(root.GetDivisionDataI(1, 1).IsClear());
        }

        // The result's friend request goes to the owner whose player the line-up borrowed, once: the request is kept and
        // its button goes; a second request to that owner, after another match, is refused with the game's message.
        [Fact]
        public void FriendRequestFromTheResultGoesOnceToTheRentalOwner()
        {
            GameServer.Server server = Boot();
            LoadSelect();
            JsonObject rental = new JsonObject { ["deck_index"] = 11, ["user_id"] = 1001, ["chara_man_id"] = 2, ["owner_user_id"] = 9003, ["owner_id_type"] = 1 };
            server.User["league2"]["start"] = new JsonObject { ["play_mode"] = 1, ["node_list"] = new JsonArray(rental) };
            foreach (bool first in new[] { true, false })
            {
                server.User["league2"]["counted"] = false;
                server.User["league2_match"] = new JsonObject { ["state"] = 5, ["score_1p"] = 1, ["score_2p"] = 0, ["result"] = "1", ["score"] = "1-0", ["rand_seed"] = 1, ["play_data_str"] = "" };
                Application.LoadLevel("league2_result");
                Engine.Run(1);
                RunUntil(() => Application.loadedLevelName == "league2_result" && Started());
                Main_League2Result root = Find<Main_League2Result>();
                foreach (string page in new[] { "GameEndSet 1", "CharaConfirmSet", "RewardConfirmSet" })
                {
                    Input.Tap(TapThrough(root, page, "btn_next"));
                }
                Transform owner = root.transform.Find("FriendRequestSet 2/_case_not_friend_rentaled/friend_owner");
                Input.Tap(TapThrough(root, "FriendRequestSet 2", "btn_applicate"));
                Assert.Equal("Rental 2", Shown(owner, "_dytext_friend_name").GetComponent<TextUnit>()._text);
                ErrorPanelGeneralPurpose refused = null;
                RunUntil(() => Shown(owner, "btn_applicate") == null || (refused = Find<ErrorPanelGeneralPurpose>()) != null);
                Assert.Equal(first, refused == null);
                if (!first) Assert.Equal("フレンドの枠が上限に達しており、\nフレンド申請できません。", NewPlayer.Field<TextUnit>(refused, "_msg")._text);
                Assert.Equal(new[] { 9003 }, server.User["friend_request"].AsArray().Select(n => (int)n));
            }
        }

        // A won match: the result shows the score, the join and win rewards of the division, and the
        // gold from before to after; the division's win points count the win. Back to select after.
        [Fact]
        public void ResultShowsTheRewardsOfAWinAndReturnsToSelect()
        {
            GameServer.Server server = Boot();
            LoadSelect();
            server.User["league2"]["counted"] = false;
            server.User["league2_match"] = new System.Text.Json.Nodes.JsonObject
            {
                ["state"] = 5, ["score_1p"] = 2, ["score_2p"] = 1, ["result"] = "1", ["score"] = "2-1", ["rand_seed"] = 1,
                // Who played (the client's player_ary): man 1 with both goals, man 2 with more fans, the rental player.
                ["play_data_str"] = new JsonObject { ["player_ary"] = new JsonArray(Played("1001-1", 1, 0, 2, 30), Played("1001-2", 2, 0, 0, 50), Played("9002-1", 1, 1, 0, 10)) }.ToJsonString(),
            };

            Application.LoadLevel("league2_result");
            Engine.Run(1);
            RunUntil(() => Application.loadedLevelName == "league2_result" && Started());
            Main_League2Result root = Find<Main_League2Result>();

            League2ResultDataI result = root.GetLeagueResultData();
            Assert.True(result.IsWinResult());
            Assert.Equal(new[] { 2, 1 }, result.GetScoreValAry());
            List<RewardNode> rewards = result.GetRewardItemAllList();
            Assert.Equal(2, rewards.Count);
            Assert.Equal(ObjectManager.OBJ_TYPE.ITEM, rewards[0]._type);     // join: rental point x1
            Assert.Equal(13, rewards[0]._id);
            Assert.Equal(ObjectManager.OBJ_TYPE.G, rewards[1]._type);        // win: 500 G
            Assert.Equal(500, rewards[1]._num);
            Assert.Equal(200, Common.GetCalcSum(result.GetRewardGoldAry()));  // reward_g_base 100, doubled on a win
            long[] gold = result.GetUserGoldAry();
            Assert.Equal(gold[0] + 200, gold[1]);
            Assert.Equal(3, root.GetDivisionDataI()._now_win_point);
            // The players' exp page and the MVP (the goals first), the owner's exp (the division's reward bases).
            List<League2ResultCharaInfoData.Node> charas = root.GetLeagueResultCharaInfoNodeList();
            Assert.Equal(new[] { "1001-1", "1001-2", "9002-1" }, charas.Select(c => c.GetGlobalManId()));
            Assert.Equal("1001-1", charas.Single(c => c.IsMvp()).GetGlobalManId());
            Assert.Equal(10, charas[1].GetAfterExp() - charas[1].GetBeforExp());
            Assert.Equal(10, root.GetLeagueResultEtcData().GetAfterOwnerExp() - root.GetLeagueResultEtcData().GetBeforeOwnerExp());

            // The pages (score and takings, the players' exp, the rewards, the rental owner), each tapped through to its
            // button; the last one's goes back to select.
            foreach (string page in new[] { "GameEndSet 1", "CharaConfirmSet", "RewardConfirmSet" })
            {
                Input.Tap(TapThrough(root, page, "btn_next"));
            }
            Input.Tap(TapThrough(root, "FriendRequestSet 2", "btn_go_league"));
            RunUntil(() => Application.loadedLevelName == "league2_select");

            // A shoot-out win: the result shows the shoot-out's goals, and it is counted as the screen counts it
            // (SubWnd1: 1 win point, the draw's), with the gold not doubled.
            server.User["league2"]["counted"] = false;
            server.User["league2_match"] = new JsonObject
            {
                ["state"] = 5, ["score_1p"] = 1, ["score_2p"] = 1, ["result"] = "4", ["score"] = "1-1", ["rand_seed"] = 1, ["play_data_str"] = "",
                ["pk_result"] = "|0,1,1001,1||1,1001,1,0||0,2,1001,1||1,1002,1,1|",
            };
            Application.LoadLevel("league2_result");
            Engine.Run(1);
            RunUntil(() => Application.loadedLevelName == "league2_result" && Started());
            root = Find<Main_League2Result>();
            result = root.GetLeagueResultData();
            Assert.True(result.IsPKResult() && result.IsWinResult());
            Assert.Equal(new[] { 2, 1 }, result.GetPKScoreValAry());
            Assert.Equal(3 + 1, root.GetDivisionDataI()._now_win_point);
            Assert.Equal(100, Common.GetCalcSum(result.GetRewardGoldAry()));
        }

        static JsonObject Played(string global_man_id, int man_id, int is_rental, int goals, int fan)
        {
            return new JsonObject
            {
                ["global_man_id"] = global_man_id, ["man_id"] = man_id, ["is_rental"] = is_rental, ["is_play_game"] = 3,
                ["shoot_success_cnt"] = goals, ["fan"] = fan,
            };
        }


        // The event league (league 2, for event_data_m's type-5 event): after a won match the result offers five panels,
        // and the one picked (x3) multiplies the match's battle points (the stage's 10 for a win): its event point window
        // shows the event points 30 bring (event_point_cnv_data_m: 50) over those of 10 (30), and the stage's confirm the
        // score attack's best and sum, 30.
        [Fact]
        public void EventLeagueWinPicksAPanelThatMultipliesItsPoints()
        {
            GameServer.Server server = Boot();
            try
            {
                SubWnd_GameStarting starting = ToGameStarting(ToEventLeague(LoadSelect()), 2);
                Tap(starting, "btn_gamestart");
                CaptainStarts(starting);
                server.User["league2_match"]["result"] = "1";
                server.User["league2_match"]["score"] = "1-0";
                Application.LoadLevel("league2_result");
                Engine.Run(1);
                RunUntil(() => Application.loadedLevelName == "league2_result" && Started());
                Main_League2Result result = Find<Main_League2Result>();
                Input.Tap(TapThrough(result, "GameEndSet 1", "btn_next"));
                Input.Tap(TapThrough(result, "CharaConfirmSet", "btn_next"));
                GameObject panel = null;
                RunUntil(() => Shown(result.transform, "introduction") != null && (panel = Shown(result.transform, "select_4")) != null);
                Input.Tap(panel);
                // The pick's animation, then the conversion table: each ends at a tap.
                GameObject window = null;
                RunUntil(() =>
                {
                    GameObject tap = Shown(result.transform, "tap_collider") ?? Shown(result.transform, "touch_mask");
                    if (tap != null) Input.Tap(tap);
                    return (window = Shown(result.transform, "Event_result")) != null;
                });
                Assert.Equal("50", Shown(window.transform, "_dytext_event_point").GetComponent<TextUnit>()._text);
                Assert.Equal("30", Shown(window.transform, "_dytext_base").GetComponent<TextUnit>()._text);
                Assert.Equal("+200%", Shown(window.transform, "_dytext_all").GetComponent<TextUnit>()._text);

                Main_League2Select root = ToEventLeague(LoadSelect());
                Tap(Array.Find(UnityEngine.Object.FindObjectsOfType<League2DivisionOne>(), r => r.GetDivisionDataM() == root.GetDivisionDataM(2, 1)), "btn_challenge");
                GameObject arche = null;
                RunUntil(() => (arche = Shown(root.GetSubWndClass<SubWnd_DivisionConfirm>().transform, "_if_arche")) != null);
                Assert.Equal("30", Shown(arche.transform, "_dytext_highest").GetComponent<TextUnit>()._text);
                Assert.Equal("30", Shown(arche.transform, "_dytext_amount").GetComponent<TextUnit>()._text);
            }
            finally
            {
                // The device's league back to league 1, which the other tests start from.
                GameLib.GameMgr.GetInstance().Loacl_data._select_league_id = 1;
            }
        }

        // Half time reads its league from the match's man id: league 1's shows no event part; the event league's match,
        // picked on the select, is played as the event's, and its half time shows the event part, the bonus on Beni's unit
        // alone (event2_league_chara_sp_data_m: 20 at her rarity 2).
        [Fact]
        public void EventLeagueHalfTimeShowsTheEventBonusOfItsPlayers()
        {
            GameServer.Server server = Boot();
            Assert.Null(Shown(ToHalfTime(server).transform, "_specialNumObj"));
            try
            {
                SubWnd_GameStarting starting = ToGameStarting(ToEventLeague(LoadSelect()), 2);
                Tap(starting, "btn_gamestart");
                Assert.True(CaptainStarts(starting).IsArcheMiraEvent());
                Team.HarfTimeEditManager halftime = ToHalfTime(server);
                Assert.NotNull(Shown(halftime.transform, "_specialNumObj"));
                Team.HarfTimeCharaUnit unit = UnityEngine.Object.FindObjectsOfType<Team.HarfTimeCharaUnit>().Single(u => Shown(u.transform, "_specialPointUpObj") != null);
                Assert.Equal(3102, NewPlayer.Field<StdChara.CharaDataEx>(unit, "_charaData")._chara_id);
                Assert.Equal(20, NewPlayer.Field<int>(unit, "_specialTotalParam"));
            }
            finally
            {
                GameLib.GameMgr.GetInstance().Loacl_data._select_league_id = 1;
            }
        }

        // The league select's symbols one at a time (its right arrow) until league 2's shows.
        static Main_League2Select ToEventLeague(Main_League2Select root)
        {
            RunUntil(() =>
            {
                if (Array.Exists(UnityEngine.Object.FindObjectsOfType<League2DivisionOne>(), r => r.GetDivisionDataM() == root.GetDivisionDataM(2, 1))) return true;
                Input.Tap(root.transform.Find("League2Select/Scroll Camera/Interface/Csr/Csr_R/arrow").gameObject);
                Engine.Run(60);
                return false;
            });
            return root;
        }

        // A line-up unit given a held player's man id shows that player's stat (Aoi, man id 1: shoot 60).
        [Fact]
        public void LineUpUnitShowsTheStatOfItsPlayer()
        {
            Boot();
            Application.LoadLevel("league2_select");
            RunUntil(() => GameLib.GameMgr.GetInstance().GetCharaData(1) != null);
            ObjectIcon icon = new GameObject("Icon") { placeholder = true }.AddComponent<ObjectIcon>();
            icon.SetIcon(ObjectIcon.TYPE.CHARA, ObjectIcon.SIZE.SIZE_76, GameLib.GameMgr.GetInstance().GetCharaData(1)._chara_id, 0, 0, ObjectIcon.FRAME.NOT_TOUCH);
            League.LeagueCharaUnit unit = new GameObject("unit").AddComponent<League.LeagueCharaUnit>();
            unit.SetIcon(icon);
            unit.SetManId(1);
            unit.SetParam(ObjectIcon.DECK_PARAM.SHOOT);
            TextUnit text = (TextUnit)typeof(ObjectIcon).GetField("_text_deck_param", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(icon);
            Assert.Equal("60", text._text);
        }

        // A reply with an error code: the game's error panel opens with the server's message.
        [Fact]
        public void ErrorReplyOpensTheErrorPanel()
        {
            GameServer.Server server = Boot();
            var handler = server.Handlers["web/league2/get_league_data.php"];
            server.Handlers["web/league2/get_league_data.php"] = req => new System.Text.Json.Nodes.JsonObject
            {
                ["res_code"] = GameServer.Server.ERROR,
                ["err_message"] = "league closed",
            };
            try
            {
                Application.LoadLevel("league2_select");
                ErrorPanel panel = null;
                RunUntil(() => (panel = Find<ErrorPanel>()) != null && panel.gameObject.activeInHierarchy);
                TextUnit msg = (TextUnit)typeof(ErrorPanel).GetField("_msg", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
                Assert.Equal("league closed", msg._text);
            }
            finally
            {
                server.Handlers["web/league2/get_league_data.php"] = handler;
            }
        }
    }
}
