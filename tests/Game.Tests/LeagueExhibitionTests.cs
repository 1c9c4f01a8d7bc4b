// The league's exhibition, the stamina refill, the cheer and the start's whole match, as
// LeagueTests runs the league screens (its boot and taps). A class of its own: LeagueTests' error panel sends the game back to its title.
using System;
using System.Collections.Generic;
using System.Linq;
using League2Result;
using League2Select;
using UnityEngine;
using Xunit;
using static Game.Tests.LeagueTests;

namespace Game.Tests
{
    [Collection("engine")]
    public class LeagueExhibitionTests
    {
        // The exhibition (league2_select%1, the owner room's button): the first exhibition of the master, an opponent, the
        // deck, the start: its match against that opponent (the exhibition's stamina taken), then its result from the exhibition's masters.
        [Fact]
        public void PickExhibitionAndOpponentThenItsMatchAndResult()
        {
            GameServer.Server server = Boot();
            LoadSelect();
            FadeManager.Instance.LoadLevel("league2_select%1");
            Engine.Run(1);
            RunUntil(() => Application.loadedLevelName == "league2_select" && NewPlayer.Started() && Find<Exhibition2SymbolOne>() != null);
            Main_League2Select root = Find<Main_League2Select>();
            Assert.Equal(new[] { 1001, 1002, 5001, 4001, 6002, 6001 }, root.GetExhibitionDataMList().Select(m => m._exhibition_id));
            Tap(Find<Exhibition2SymbolOne>(), "league_symbol");
            Exhibition2One opponent = null;
            RunUntil(() => Active(root) is SubWnd_ExhibitionTop && (opponent = Find<Exhibition2One>()) != null);
            string name = Shown(opponent.transform, "_dytext_owner_name").GetComponent<TextUnit>()._text;
            Tap(opponent, "btn_exivision_submit");
            LeagueGame2.LeagueGame2 match = DeckToMatch(root);
            Exhibition2DataM exhibition = root.GetExhibitionDataM(1001);
            Assert.Equal("0110010000", match.GetLeagueManId());
            Assert.Equal(name, match.GetTargetTeamName());
            // The scoreboard names our side as the owner room does (its first three letters: LeagueGame2.Update_ScoreBoard).
            Assert.Equal(UserData.GetTeamName().Substring(0, 3), match.transform.Find("_main_ui/Footer/Scoreboard/left/text_teamName").GetComponent<TextUnit>()._text);
            Assert.Equal(5 - exhibition._use_act, UserData.GetMotivationNow(false));

            WonToResult(server, "2-0");
            League2ResultDataI result = Find<Main_League2Result>().GetLeagueResultData();
            Assert.True(result.IsExhibition() && result.IsWinResult());
            Assert.Equal(name, Find<Main_League2Result>().GetTargetUserData().GetOwnerName());
            Assert.Equal(exhibition._reward_g_base * 2, Common.GetCalcSum(result.GetRewardGoldAry()));
            Assert.Contains(result.GetRewardItemAllList(), r => r._type == ObjectManager.OBJ_TYPE.G && r._num == 300);   // the win's reward
            Assert.Equal(1, Find<Main_League2Result>().GetDivisionDataI()._total_win);
        }

        // The deck window's submit, the line-up's start and the captain's word: the match.
        static LeagueGame2.LeagueGame2 DeckToMatch(Main_League2Select root)
        {
            RunUntil(() => Active(root) is SubWnd_TeamEdit);
            Tap(root.GetSubWndClass<SubWnd_TeamEdit>(), "btn_submit");
            RunUntil(() => Active(root) is SubWnd_GameStarting);
            Tap(root.GetSubWndClass<SubWnd_GameStarting>(), "btn_gamestart");
            return CaptainStarts(root.GetSubWndClass<SubWnd_GameStarting>());
        }

        // The match won by that score, as the server counts it: its result screen.
        static void WonToResult(GameServer.Server server, string score)
        {
            server.User["league2_match"]["result"] = "1";
            server.User["league2_match"]["score"] = score;
            Application.LoadLevel("league2_result");
            Engine.Run(1);
            RunUntil(() => Application.loadedLevelName == "league2_result" && NewPlayer.Started());
        }

        // The exhibition select (league2_select%1), its symbols shown.
        static Main_League2Select LoadExhibitions()
        {
            FadeManager.Instance.LoadLevel("league2_select%1");
            Engine.Run(1);
            RunUntil(() => Application.loadedLevelName == "league2_select" && NewPlayer.Started() && Find<Exhibition2SymbolOne>() != null);
            return Find<Main_League2Select>();
        }

        // The symbol of an exhibition, tapped once the list's right arrow has brought it to the front.
        static void TapSymbol(Main_League2Select root, int exhibition_id)
        {
            Tap(ShowSymbol(root, exhibition_id), "league_symbol");
        }

        static Exhibition2SymbolOne ShowSymbol(Main_League2Select root, int exhibition_id)
        {
            Exhibition2SymbolOne symbol = null;
            RunUntil(() =>
            {
                symbol = UnityEngine.Object.FindObjectsOfType<Exhibition2SymbolOne>().FirstOrDefault(s => s.GetExhibitionDataM()._exhibition_id == exhibition_id);
                Transform csr = root.transform.Find("Exhivition Select/SymbolList/Symbol Camera/Interface/Csr/Csr_R");
                if (symbol == null && Shown(csr, "arrow") != null) Tap(csr, "arrow");
                return symbol != null;
            });
            return symbol;
        }

        static string Text(Transform under, string name)
        {
            return Shown(under, name).GetComponent<TextUnit>()._text;
        }

        // The friend match (5001): its ID list refuses an ID no owner has, with the reply's message; the owner of a known
        // ID, added, is played from its row; the match is in the history the friends' list opens.
        [Fact]
        public void FriendMatchAddsAnOwnerByIdThenPlaysItAndShowsItInTheHistory()
        {
            GameServer.Server server = Boot();
            LoadSelect();
            Main_League2Select root = LoadExhibitions();
            TapSymbol(root, 5001);
            RunUntil(() => Active(root) is SubWnd_FriendMatchTop);
            Tap(root.GetSubWndClass<SubWnd_FriendMatchTop>(), "btn_symbol_ID");
            SubWnd_FriendMatchRegist regist = root.GetSubWndClass<SubWnd_FriendMatchRegist>();
            RunUntil(() => Active(root) is SubWnd_FriendMatchRegist);
            GameObject dialog = null;
            foreach (string id in new[] { "12345", "2003" })
            {
                GUI.typed.Enqueue(id);
                Engine.Run(2);
                Tap(regist, "btn_input");
                RunUntil(() => (dialog = Shown(root.transform, "Dialog_disable_Add_IDpartner") ?? Shown(root.transform, "Dialog_Add_IDpartner")) != null);
                if (id == "12345") Assert.Equal("No owner has the ID 12345.", Text(dialog.transform, "text_confirm_disable_Add"));
                Tap(dialog.transform, id == "12345" ? "ButtonClose" : "btn_yes");
            }
            RunUntil(() => Shown(regist.transform, "btn_partner_decision") != null);
            Assert.Equal("Owner4", Text(regist.transform, "_dytext_owner_name"));
            Tap(regist, "btn_partner_decision");
            Assert.Equal("Owner4", DeckToMatch(root).GetTargetTeamName());

            WonToResult(server, "2-1");
            root = LoadExhibitions();
            TapSymbol(root, 5001);
            RunUntil(() => Active(root) is SubWnd_FriendMatchTop);
            Tap(root.GetSubWndClass<SubWnd_FriendMatchTop>(), "btn_symbol_friend");
            RunUntil(() => Active(root) is SubWnd_FriendMatchFriend);
            Tap(root.GetSubWndClass<SubWnd_FriendMatchFriend>(), "btn_to_history");
            RunUntil(() => Active(root) is SubWnd_FriendMatchResult);
            Transform history = Shown(root.GetSubWndClass<SubWnd_FriendMatchResult>().transform, "history1").transform;
            Assert.Equal("Owner4", Text(history, "_dytext_owner_name"));
            Assert.Equal("2", Text(Shown(history, "score_game").transform, "_dytext_score_one"));
            Assert.NotNull(Shown(history, "win"));
        }

        // The dragon league (4001): its window, then its match; the result scores the exhibition's win points, which the
        // window then counts among its last matches.
        [Fact]
        public void DragonLeagueMatchScoresItsPointsInItsWindow()
        {
            GameServer.Server server = Boot();
            LoadSelect();
            Main_League2Select root = LoadExhibitions();
            TapSymbol(root, 4001);
            RunUntil(() => Active(root) is SubWnd_DragonLeagueTop);
            SubWnd_DragonLeagueTop dragon = root.GetSubWndClass<SubWnd_DragonLeagueTop>();
            Assert.NotNull(Shown(dragon.transform, "_if_not_join"));
            Tap(dragon, "btn_game_start");
            DeckToMatch(root);

            WonToResult(server, "1-0");
            Assert.Equal(3, Find<Main_League2Result>().GetDragonLeagueResultData().GetLatestPoint());
            // A best run of 9 kept from before: the up/down bar's own marker still shows the 3 of this run.
            server.User["dragon_league"]["max"] = new System.Text.Json.Nodes.JsonArray(5, 4);
            root = LoadExhibitions();
            TapSymbol(root, 4001);
            RunUntil(() => Active(root) is SubWnd_DragonLeagueTop);
            dragon = root.GetSubWndClass<SubWnd_DragonLeagueTop>();
            Assert.Equal("3", Text(Shown(dragon.transform, "past1").transform, "_dytext_point"));
            Assert.Equal("3", Text(Shown(dragon.transform, "past_total").transform, "_dytext_point"));
            Assert.Equal("3", Text(Shown(dragon.transform, "myPoint").transform, "_dytext_point"));
            Assert.Null(Shown(dragon.transform, "_if_not_join"));
        }

        // The team battles: 6002, in its entry phase, takes the team picked, then its symbol shows the team (its bonus
        // players' list hidden until its button) and takes no second pick; 6001, in its battle phase with the user in team 1
        // (the seed), lists Beni's bonus (team_btl_chara_sp_data_m) behind its button, plays its match, and the result's team
        // battle window shows its points: the row's 30 for a win and that bonus of Beni, a starter.
        [Fact]
        public void TeamBattleTakesOnePickAndItsMatchBringsPoints()
        {
            GameServer.Server server = Boot();
            LoadSelect();
            Main_League2Select root = LoadExhibitions();
            int picks = 0;
            var pick = server.Handlers["web/league2/exe_team_btl_select_team.php"];
            server.Handlers["web/league2/exe_team_btl_select_team.php"] = req => { picks++; return pick(req); };
            TapSymbol(root, 6002);
            SubWnd_TeamBtlTeamSelect select = null;
            RunUntil(() => (select = Active(root) as SubWnd_TeamBtlTeamSelect) != null);
            Tap(select, "team_2");
            Tap(select, "btn_yes");
            GameObject team = null;
            RunUntil(() => Active(root) is SubWnd_ExhibitionSelect && (team = Shown(Find<Exhibition2SymbolOne>().transform, "_dytext_team_name")) != null);
            Assert.Equal("所属:Moon", team.GetComponent<TextUnit>()._text);
            Assert.Null(Shown(root.transform, "LeagueSpCharaList"));
            Tap(Find<Exhibition2SymbolOne>(), "league_symbol");
            Engine.Run(60);
            Assert.True(Active(root) is SubWnd_ExhibitionSelect);
            server.Handlers["web/league2/exe_team_btl_select_team.php"] = pick;
            Assert.Equal(1, picks);

            Tap(Shown(ShowSymbol(root, 6001).transform, "LeagueSpCharaBtn").transform, "btn");
            Transform list = Shown(root.transform, "LeagueSpCharaList").transform;
            Assert.Equal("Beni", Text(list, "_dytext_name"));
            Assert.Equal("+60", Text(list, "_text_bonus"));
            Tap(list, "close");
            TapSymbol(root, 6001);
            DeckToMatch(root);
            WonToResult(server, "1-0");
            Main_League2Result result = Find<Main_League2Result>();
            Input.Tap(TapThrough(result, "GameEndSet 1", "btn_next"));
            Input.Tap(TapThrough(result, "CharaConfirmSet", "btn_next"));
            GameObject window = null;
            RunUntil(() => (window = Shown(result.transform, "TeamBtl_result")) != null);
            Assert.Equal("Red", Shown(window.transform, "_dytext_team_name").GetComponent<TextUnit>()._text);
            Assert.Equal("30", Shown(window.transform, "_dytext_base").GetComponent<TextUnit>()._text);
            Assert.Equal("90", Shown(window.transform, "_dytext_event_point").GetComponent<TextUnit>()._text);
            // The device's exhibition back to the first, which the other tests start from.
            GameLib.GameMgr.GetInstance().Loacl_data._select_exhibition_id = 1001;
        }

        // The refill window of league select: closed, it shows no OK, and its close button closes it; it shows the hearts
        // held, and its OK buys the missing stamina at the cure's price a point; at full stamina its button takes no tap and
        // its time is hidden, and the select's hearts counter shows the hearts left.
        [Fact]
        public void RefillBuysTheMissingStaminaWithHearts()
        {
            GameServer.Server server = Boot();
            string later = DateTime.Now.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss");
            server.User["user"]["motivation"] = 2;
            server.User["user"]["motivation_time"] = later;
            UserData.UpdSetUserData(new Dictionary<string, object> { { "motivation", 2 }, { "motivation_time", later } });
            Main_League2Select root = LoadSelect();
            MotivationManager refill = Find<MotivationManager>();
            Assert.Null(Shown(refill.transform, "_button_ok"));
            Tap(refill, "_button");
            Tap(refill, "_button_close");
            Assert.Null(Shown(refill.transform, "_obj_confirm"));
            Tap(refill, "_button");
            GameObject confirm = NewPlayer.Field<GameObject>(refill, "_obj_confirm");
            Assert.Equal("3,000", Shown(confirm.transform, "_dytext_heart_before").GetComponent<TextUnit>()._text);
            Assert.Equal("2,994", Shown(confirm.transform, "_dytext_heart_after").GetComponent<TextUnit>()._text);
            Tap(refill, "_button_ok");
            RunUntil(() => UserData.GetMotivationNow(false) == 5);
            Assert.Equal(2994, server.ItemNum("1"));
            Assert.Equal(2994, GameLib.GameMgr.GetInstance().GetVirtualCurrancySum());
            Assert.True(NewPlayer.Field<ButtonAction>(refill, "_button")._invalid_flg);
            Assert.Null(Shown(refill.transform, "_text_time"));
            Assert.Equal("2,994", NewPlayer.Field<TextUnit>(Shown(root.transform, "heart").GetComponent<NumberDisp>(), "_textUnit")._text);
        }

        // The cheer: its dialog shows the hearts it takes; taken, the start sends it and the game holds that many hearts
        // fewer. With too few hearts the dialog offers no cheer.
        [Fact]
        public void CheerTakesItsHeartsAndGoesWithTheStart()
        {
            GameServer.Server server = Boot();
            SubWnd_GameStarting starting = ToGameStarting(LoadSelect());
            int hearts = GameLib.GameMgr.GetInstance().GetVirtualCurrancySum();
            Tap(starting, "btn_team_cheer");
            GameObject dialog = Shown(starting.transform, "DialogCheering");
            Assert.Equal("30", Shown(dialog.transform, "_dytext_need_harts").GetComponent<TextUnit>()._text);
            Dictionary<string, string> sent = null;
            var start = server.Handlers["web/league2/exe_start_league.php"];
            server.Handlers["web/league2/exe_start_league.php"] = req => { sent = req; return start(req); };
            Tap(dialog.transform, "btn_reselect");
            CaptainStarts(starting);
            server.Handlers["web/league2/exe_start_league.php"] = start;
            Assert.Equal("1", sent["cheer_flag"]);
            Assert.Equal(hearts - 30, GameLib.GameMgr.GetInstance().GetVirtualCurrancySum());

            server.User = new GameServer.Server().User;
            server.SetItemNum("1", 29);
            starting = ToGameStarting(LoadSelect());
            Tap(starting, "btn_team_cheer");
            dialog = Shown(starting.transform, "DialogCheering");
            Assert.NotNull(Shown(dialog.transform, "_case_lack_hearts"));
            Assert.Null(Shown(dialog.transform, "_case_enough_hearts"));
        }

        // The start's whole match (league_game2 from the title, the AI picking every command): its result is counted
        // and shown; the match started again replays to the same result, not counted twice.
        [Fact]
        public void WholeMatchFromTheStartShowsItsResult()
        {
            GameServer.Server server = Boot();
            Application.LoadLevel("league_game2");
            Engine.Run(1);
            RunUntil(() => Application.loadedLevelName == "league2_result" && NewPlayer.Started());
            Main_League2Result root = Find<Main_League2Result>();
            Assert.Equal(1, root.GetDivisionDataI()._total_games);
            Assert.Equal((string)server.User["league2_match"]["score"], root.GetLeagueResultData().GetScoreValAry()[0] + "-" + root.GetLeagueResultData().GetScoreValAry()[1]);
            Assert.False(Find<ErrorPanel>() != null && Find<ErrorPanel>().gameObject.activeInHierarchy);

            // Started again (a returning player), the finished match replays to its result, counted once.
            Application.LoadLevel("league_game2");
            Engine.Run(1);
            RunUntil(() => Application.loadedLevelName == "league2_result" && NewPlayer.Started());
            Assert.Equal(1, Find<Main_League2Result>().GetDivisionDataI()._total_games);
        }
    }
}
