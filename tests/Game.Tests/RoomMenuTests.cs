// The owner room, the story player, the menu and the rankings as the start joins them, and the rules they rest on: the
// story script's commands, the banners' scene://name[,id] targets, the banner strip's and the ranking page's paging.
using System;
using System.Collections.Generic;
using System.Reflection;
using Adv;
using OwnerRoom;
using Start;
using UnityEngine;
using Xunit;
using POS = Adv.StdAdv.POS;
using SCRIPT_COMMAND = Adv.StdAdv.SCRIPT_COMMAND;

namespace Game.Tests
{
    [Collection("engine")]
    public class RoomMenuTests : IDisposable
    {
        // One server for these tests, as the game keeps talking to the address it was given; the address the
        // game had before is given back after each test.
        static GameServer.Server server;
        readonly string _url_before = Common.DomainServerURL;

        public void Dispose()
        {
            Common.DomainServerURL = _url_before;
        }

        internal static GameServer.Server StartServer()
        {
            if (server == null)
            {
                server = new GameServer.Server();
                server.Start();
            }
            Common.DomainServerURL = server.Url;
            return server;
        }

        internal static bool RunUntil(Func<bool> done, int frames)
        {
            for (int i = 0; i < frames && !done(); i++) Engine.Run(1);
            return done();
        }

        // A child that a placeholder made for a serialized reference of the scene's manager.
        internal static GameObject Part(string path)
        {
            return global::Start.Program.Active(path);
        }

        internal static void Tap(string path)
        {
            GameObject target = Part(path);
            Assert.True(target != null, "no active object " + path);
            Input.Tap(target);
            Engine.Run(10);
        }

        // The boot as a new player goes through it, from the splash in a data folder of its own, until the owner room
        // has started.
        internal static void ToOwnerRoom()
        {
            Engine.Reset();
            FreeGame();
            Application.dataRoot = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "room-tests-" + Guid.NewGuid().ToString("N"));
            StartServer();
            SceneTable.Fill();
            UserData.DeleteUserData();
            Engine.Build(SceneTable.First);
            Assert.True(NewPlayer.ToOwnerRoom(), "the owner room has started");
            Assert.True(Application.loadedLevelName == "ownerroom" && Started());
        }

        // The game's own release of its manager (GameLib.GameMgr, internal), whose system object a reset engine has
        // destroyed: the next start makes a new one.
        static void FreeGame()
        {
            Type.GetType("GameLib.GameMgr, Game").GetMethod("FreeInstance", BindingFlags.Static | BindingFlags.Public).Invoke(null, null);
        }

        internal static bool Started()
        {
            CommonManager manager = CommonManager.Instance as CommonManager;
            return manager != null && manager._isPreparaionEnd;
        }

        // The line the story's message box shows.
        static string Shown()
        {
            return Part("AdvManager/_message/_message/_text").GetComponent<TextUnit>()._text;
        }

        // The story scene's scroll as the scene holds it: one page, under which the story's characters are placed.
        static void StoryScenePage()
        {
            Action build = Engine.Scenes["adv_scenario"];
            Engine.Scenes["adv_scenario"] = () =>
            {
                build();
                GameObject root = Part("AdvManager");
                GameObject scroll_obj = new GameObject("_scroll", false) { placeholder = true };
                scroll_obj.transform.SetParent(root.transform);
                ScrollControl scroll = scroll_obj.AddComponent<ScrollControl>();
                GameObject page = new GameObject("page", false) { placeholder = true };
                page.transform.SetParent(scroll_obj.transform);
                ((List<GameObject>)typeof(ScrollControl).GetField("_list", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scroll)).Add(page);
                typeof(AdvManager).GetField("_scroll", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(root.GetComponent<AdvManager>(), scroll);
            };
        }

        // The choice dialog's prefab as the game holds it: ConfirmAdvSelect with its three answer units.
        static void ChoicePrefab()
        {
            GameObject prefab = (GameObject)Resources.Load("Prefabs/Adv/ConfirmSelectText");
            ConfirmAdvSelect select = prefab.GetComponent<ConfirmAdvSelect>();
            FieldInfo units = typeof(ConfirmAdvSelect).GetField("_unit", BindingFlags.Instance | BindingFlags.NonPublic);
            ConfirmAdvSelectUnit[] held = (ConfirmAdvSelectUnit[])units.GetValue(select);
            if (held != null && held.Length == 3) return;
            ConfirmAdvSelectUnit[] list = new ConfirmAdvSelectUnit[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject unit = new GameObject("unit" + i, true) { placeholder = true };
                unit.transform.SetParent(prefab.transform);
                list[i] = unit.GetComponent<ConfirmAdvSelectUnit>();
            }
            units.SetValue(select, list);
        }

        // One boot a run: the game goes through its boot once a process (a second boot stops in the download).
        [Fact]
        public void From_the_owner_room_a_story_plays_through_a_choice_back_to_the_room_and_the_story_badge_opens_the_list()
        {
            ToOwnerRoom();
            ChoicePrefab();
            StoryScenePage();
            StdAdv._next_scene = null;
            StdAdv.LoadLevel("00200001", "ownerroom");
            Assert.True(RunUntil(() => Application.loadedLevelName == "adv_scenario" && Started(), 3000));

            // Each tap finishes the line being typed, or moves on; the effects (shake, fades) end by themselves.
            List<string> shown = new List<string>();
            Transform confirm_parent = Part("AdvManager/_script/_obj_confirm_parent").transform;
            for (int i = 0; i < 40 && confirm_parent.childCount == 0; i++)
            {
                shown.Add(Shown());
                ((AdvManager)CommonManager.Instance).Action();
                Engine.Run(60);
            }
            Assert.Contains("ある日のこと。", shown);
            Assert.Contains("どうする？", shown);

            // The third SELECT row opened the choice; the second answer leads to 00200003, which ends with
            // SCENE ownerroom.
            Assert.Equal(1, confirm_parent.childCount);
            ConfirmAdvSelect confirm = confirm_parent.GetChild(0).GetComponent<ConfirmAdvSelect>();
            ConfirmAdvSelectUnit answer = confirm.transform.GetChild(1).GetComponent<ConfirmAdvSelectUnit>();
            Input.Tap(answer.transform.Find("_button").gameObject);
            Assert.True(RunUntil(() => StdAdv._adv_id == "00200003", 60));
            Assert.True(RunUntil(() => Application.loadedLevelName == "adv_scenario" && Started(), 3000));

            for (int i = 0; i < 10 && Application.loadedLevelName == "adv_scenario"; i++)
            {
                shown.Add(Shown());
                ((AdvManager)CommonManager.Instance).Action();
                Engine.Run(60);
            }
            Assert.Contains("電話は鳴りやんだ。", shown);
            Assert.True(RunUntil(() => Application.loadedLevelName == "ownerroom" && Started(), 3000));

            Input.Tap(Part("OwnerRoomManager/_onwerRoomBh/_scenarioNoticeIcon"));
            Assert.True(RunUntil(() => Application.loadedLevelName == "scenario_select" && Started(), 3000));

            // The answer marked the story read and opened the one it leads to, which the main stories now list; the
            // character's story is on the other tab.
            Assert.Equal(1, (int)server.User["boot"]["scenario_user"]["00200001"]["read_flg"]);
            Scenario.ScenarioSelectManager list = (Scenario.ScenarioSelectManager)CommonManager.Instance;
            Assert.Equal(new[] { "00200001", "00200003" }, list.GetMainScenario(false).ConvertAll(info => info._adv_id));
            Assert.Equal("00300001", list.GetCharaScenario()[0]._adv_id);
        }

        [Fact]
        public void Script_command_names_and_positions_map_both_ways()
        {
            AdvScript script = new GameObject("script").AddComponent<AdvScript>();

            Assert.Equal(SCRIPT_COMMAND.MOVE_RIGHT_OUT_LEFT, StdAdv.GetCommand_fromString("MOVE_RIGHT_OUT_LEFT"));
            Assert.Equal(SCRIPT_COMMAND.NONE, StdAdv.GetCommand_fromString("JUMP"));

            // A two-position move goes from the second named place to the first.
            Dictionary<string, POS> move = script.GetMovePos_fromCommand(SCRIPT_COMMAND.MOVE_LEFT_CENTER);
            Assert.Equal(POS.LEFT, move["to"]);
            Assert.Equal(POS.CENTER, move["from"]);
            Assert.Equal(POS.NONE, script.GetMovePos_fromCommand(SCRIPT_COMMAND.MOVE_RIGHT)["from"]);

            // A skipped move is replaced by the SET of its destination.
            Assert.Equal(SCRIPT_COMMAND.SET_RIGHT_OUT, script.GetCommand_fromPos(move["to"] == POS.LEFT ? POS.RIGHT_OUT : POS.NONE));
            Assert.Equal(POS.RIGHT_OUT, script.GetSetPos_fromCommand(SCRIPT_COMMAND.SET_RIGHT_OUT));
            Assert.Equal(POS.NONE, script.GetSetPos_fromCommand(SCRIPT_COMMAND.MOVE_LEFT));
            Assert.Equal(SCRIPT_COMMAND.NONE, script.GetCommand_fromPos(POS.OUT));

            // An empty script is no command; any other is looked up by name.
            script.Analysis("", "x", "y");
            Assert.Equal(SCRIPT_COMMAND.NONE, script.GetCommand());
            script.Analysis("FADE_IN", "0.5", "");
            Assert.Equal(SCRIPT_COMMAND.FADE_IN, script.GetCommand());
        }

        [Fact]
        public void Script_effects_hold_the_story_until_they_end_and_a_deleted_character_frees_its_slot()
        {
            // A new game manager: the scene waits for the game's start-up and so never fills its character slots,
            // which leaves them to this test.
            Engine.Reset();
            FreeGame();
            SceneTable.Fill();
            Engine.Build("adv_scenario");
            Engine.Run(1);
            AdvScript script = Part("AdvManager/_script").GetComponent<AdvScript>();
            SpriteRenderer sheet = Part("AdvManager/_fade/_sprite").GetComponent<SpriteRenderer>();

            // A fade to black runs for its seconds (0.5 s: 15 frames), then lets the story go on.
            script.Next(null, "FADE_BLACK", "0.5", "");
            Assert.True(script.IsScriptRunning());
            Engine.Run(10);
            Assert.True(script.IsScriptRunning());
            Engine.Run(10);
            Assert.False(script.IsScriptRunning());
            Assert.Equal(1f, sheet.color.a);
            script.Next(null, "FADE_IN", "", "");
            Engine.Run(40);
            Assert.False(script.IsFading());
            Assert.Equal(0f, sheet.color.a);

            // A character placed in the centre moves from there to the left; skipping a move lands it at once.
            AdvChara chara = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Adv/AdvChara"))).GetComponent<AdvChara>();
            chara.Init(AdvChara.TYPE.CHARA, 31010101, 1);
            Assert.Equal(3101, chara.GetId());
            script.Next(chara, "SET_CENTER", "", "");
            Assert.Equal(POS.CENTER, chara.GetPos());
            script.Next(chara, "MOVE_LEFT_CENTER", "0.3", "");
            Assert.True(script.IsScriptRunning());
            Engine.Run(30);
            Assert.False(script.IsScriptRunning());
            Assert.Equal(POS.LEFT, chara.GetPos());
            script.Next(chara, "MOVE_RIGHT", "", "", true);
            Assert.False(script.IsScriptRunning());
            Assert.Equal(SCRIPT_COMMAND.SET_RIGHT, script.GetCommand());
            Assert.Equal(POS.RIGHT, chara.GetPos());

            // A jump rises and falls on the character's own object, whose tween's end lets the story go on.
            script.Next(chara, "CHARA_JUMP", "", "");
            Assert.True(script.IsScriptRunning());
            Engine.Run(30);
            Assert.False(script.IsScriptRunning());

            script.Next(chara, "CHARA_DELETE", "", "");
            Assert.Equal(-1, chara.GetId());
            Assert.Equal(POS.NONE, chara.GetPos());
            Engine.Reset();
            FreeGame();
        }

        // The banner strip: a placeholder OwnerRoomBanner (as a scene would hold it) set up with banners whose targets
        // the server sends.
        static OwnerRoomBanner Banners(params string[] urls)
        {
            GameObject root = new GameObject("Banners", false) { placeholder = true };
            OwnerRoomBanner banner = root.AddComponent<OwnerRoomBanner>();
            List<OwnerRoomBanner.BannerInfo> list = new List<OwnerRoomBanner.BannerInfo>();
            foreach (string url in urls)
            {
                list.Add(new OwnerRoomBanner.BannerInfo { _tex = new Texture2D(640, 200), _url = url });
            }
            banner.Setup(list);
            return banner;
        }

        static List<OwnerroomFlick> Pages()
        {
            List<OwnerroomFlick> flicks = new List<OwnerroomFlick>(UnityEngine.Object.FindObjectsOfType<OwnerroomFlick>());
            return flicks;
        }

        [Fact]
        public void A_banner_target_scene_name_with_an_id_opens_that_scene_and_hands_on_the_id()
        {
            Engine.Reset();
            SceneTable.Fill();
            Singleton<SceneManager>.GetInstance()._scout_init_id = 0;
            Banners("scene://scout,3", "http://127.0.0.1/info", "dialog://x", null);
            List<OwnerroomFlick> flicks = Pages();
            Assert.Equal(4, flicks.Count);

            // Only scene:// and http targets get a tap; the others leave the button off.
            Assert.NotNull(flicks[0]._click_callback);
            Assert.NotNull(flicks[1]._click_callback);
            Assert.Null(flicks[2]._click_callback);
            Assert.False(flicks[2].GetComponent<ButtonAction>().enabled);
            Assert.False(flicks[3].GetComponent<ButtonAction>().enabled);

            flicks[0]._click_callback();
            Assert.Equal(3, Singleton<SceneManager>.GetInstance()._scout_init_id);
            Assert.True(RunUntil(() => Application.loadedLevelName == "scout", 300));
        }

        [Fact]
        public void A_banner_target_without_an_id_leaves_the_scout_id_alone()
        {
            Engine.Reset();
            SceneTable.Fill();
            Singleton<SceneManager>.GetInstance()._scout_init_id = 7;
            Banners("scene://ranking");

            Pages()[0]._click_callback();

            Assert.Equal(7, Singleton<SceneManager>.GetInstance()._scout_init_id);
            Assert.True(RunUntil(() => Application.loadedLevelName == "ranking", 300));
        }

        // The download queue the banners' images go through (DataLoaderMgr) is loading from a request on, not before.
        [Fact]
        public void The_data_loader_is_loading_from_a_request_on_and_not_before()
        {
            Engine.Reset();
            DataLoaderMgr loader = new DataLoaderMgr();
            loader.setup(new GameObject("loader").AddComponent<MonoBehaviour>());
            Assert.False(loader.isNowLoading());

            loader.requestLoad((int)DataLoaderMgr.DataType.IMG, StartServer().Url + "/banner.png", null, (ok, type, url, data, param) => { });
            Assert.True(loader.isNowLoading());
        }

        [Fact]
        public void The_banner_strip_turns_a_page_every_240_frames_and_starts_again_after_the_last()
        {
            Engine.Reset();
            OwnerRoomBanner banner = Banners("scene://a", "scene://b", "scene://c");
            Paging.PagingMain paging = banner.GetComponentInChildren<Paging.PagingMain>();
            Assert.Equal(1, paging.GetPage());

            Engine.Run(240);
            Assert.Equal(2, paging.GetPage());
            Engine.Run(240);
            Assert.Equal(3, paging.GetPage());
            Engine.Run(240);
            Assert.Equal(1, paging.GetPage());

            // A held touch stops the turning; a swipe to the left turns one page on.
            List<OwnerroomFlick> flicks = Pages();
            flicks[0]._on_mouse_down_callback();
            Engine.Run(300);
            Assert.Equal(1, paging.GetPage());
            paging.Next();
            paging.Next();
            Assert.False(paging.HasNext());
            paging.Next();
            Assert.Equal(3, paging.GetPage());
            paging.Prev();
            Assert.Equal(2, paging.GetPage());
        }
    }

    // The menu and the rankings as the player reaches them. The game boots once a process (a second boot stops in the
    // download), so these run in a class of their own: the first boots to the owner room, the others go back to the
    // top as the game does ("_common") and on from the title.
    [Collection("engine")]
    public class RoomMenuScreenTests
    {
        static bool booted;
        static GameServer.Server server;

        static void Open(string scene)
        {
            if (!booted)
            {
                RoomMenuTests.ToOwnerRoom();
                server = RoomMenuTests.StartServer();
                booted = true;
                if (scene == "ownerroom") return;
            }
            Application.LoadLevel("_common");
            Assert.True(RoomMenuTests.RunUntil(() => Application.loadedLevelName == "title", 6000));
            FadeManager.GetInstance().LoadLevel(scene);
            Assert.True(RoomMenuTests.RunUntil(() => Application.loadedLevelName == scene && RoomMenuTests.Started(), 6000), scene + " starts");
            Engine.Run(120);
        }

        // The server, once the first test has booted to the owner room.
        static GameServer.Server Booted()
        {
            if (!booted) Open("ownerroom");
            return server;
        }

        // There the global menu (opened from the footer) opens its windows, whose buttons open their screens; the condition
        // list filters its players by the position picked in its sort dialog.
        [Fact]
        public void From_the_owner_room_the_menu_window_opens_and_its_condition_button_opens_the_condition_list()
        {
            Open("ownerroom");
            RoomMenuTests.Tap("OwnerRoomManager/_onwerRoomBh/_btnMenu");
            RoomMenuTests.Tap("MenuPrefab(Clone)/_menu_condition");
            Assert.True(RoomMenuTests.RunUntil(() => Application.loadedLevelName == "condition" && RoomMenuTests.Started(), 3000));
            // The sort dialog's filters: the forwards, the keepers (a filter picked, then the dialog closed by its close
            // button, leaves them), then all the players again.
            string all = Listed();
            Assert.Equal(GameLib.GameMgr.GetInstance().GetCharaDataArray().Count, all.Split(',').Length);
            // its rows' condition marks: silver (Fumi, 80) and gold (Gin, 95) too
            Assert.True(RoomMenuTests.Part("ConditionManager/_list/_obj_parent/use_icon_obj(Clone)/_icon/_obj_condition4") != null && RoomMenuTests.Part("ConditionManager/_list/_obj_parent/use_icon_obj(Clone)/_icon/_obj_condition5") != null);
            Filter("_chara_filter_list1", "_chara_button");
            Assert.Equal("Dana,Jun,Kei,Luna,Nao,Olga", Listed());
            Filter("_chara_filter_list4", "_chara_button");
            Assert.Equal("Aoi,Mio,Rei", Listed());
            Filter("_chara_filter_list1", "_button_close");
            Assert.Equal("Aoi,Mio,Rei", Listed());
            Filter("_chara_filter_list0", "_chara_button");
            Assert.Equal(all, Listed());

            const string menu = "MenuVer5Canvas(Clone)/MenuVer5(Clone)/";
            RoomMenuTests.Tap("MenuVer5Canvas(Clone)/HiddenFooterCommon(Clone)/bar_black/footerButton_menu");
            RoomMenuTests.Tap(menu + "MenuFooter/FooterMenu_bg/button_other");
            RoomMenuTests.Tap(menu + "SubMenu/MenuWindowOther(Clone)/window/button_ranking");
            Assert.True(RoomMenuTests.RunUntil(() => Application.loadedLevelName == "ranking" && RoomMenuTests.Started(), 3000));
        }

        // The condition list's cure: Beni (condition 0, red) with a heart fewer than the cost shown is refused, nothing
        // taken; with more, the cost shown is taken and her condition is at the time max (normal), with no time left.
        [Fact]
        public void The_condition_cure_takes_the_hearts_shown_and_is_refused_for_want_of_hearts()
        {
            GameServer.Server server = Booted();
            int hearts = server.ItemNum("1");
            Open("condition");
            RoomMenuTests.Tap("ConditionManager/_list/_obj_parent/use_icon_obj(Clone)#2");
            Assert.True(RoomMenuTests.RunUntil(() => RoomMenuTests.Part("ConditionManager/_detail/_preset_condition/_obj_condition0") != null, 300), "Beni's detail, red");
            int cost = int.Parse(Text("ConditionManager/_detail/_text_need_cost_ok"));
            Assert.True(cost > 0);
            try
            {
                server.SetItemNum("1", cost - 1);
                RoomMenuTests.Tap("ConditionManager/_detail/_button_condition");
                Assert.True(RoomMenuTests.RunUntil(() => RoomMenuTests.Part("ConditionManager/_detail/_obj_token_ng") != null, 300), "the reply shows the hearts short");
                Assert.NotNull(RoomMenuTests.Part("ConditionManager/_detail/_preset_condition/_obj_condition0"));
                Assert.Equal(cost - 1, server.ItemNum("1"));
                server.SetItemNum("1", cost + 10);
                RoomMenuTests.Tap("ConditionManager/_detail/_button_condition");
                Assert.True(RoomMenuTests.RunUntil(() => RoomMenuTests.Part("ConditionManager/_detail/_preset_condition/_obj_condition3") != null, 300), "cured");
                Assert.Equal(10, server.ItemNum("1"));
                Assert.Equal("0:00", Text("ConditionManager/_detail/_text_condition_time"));
            }
            finally
            {
                server.SetItemNum("1", hearts);
            }
        }

        // The condition list's rows as shown, by the names of their players in name order.
        static string Listed()
        {
            var rows = NewPlayer.Field<List<GameObject>>(RoomMenuTests.Part("ConditionManager/_list").GetComponent<ScrollControlList>(), "_obj_list") ?? new List<GameObject>();
            List<string> names = rows.ConvertAll(row => GameLib.GameMgr.GetInstance().GetCharaData((int)row.GetComponent<ConditionCharaUnit>().GetUserParamObj())._name);
            names.Sort(StringComparer.Ordinal);
            return string.Join(",", names);
        }

        // The sort dialog from the list's sort button: a filter picked, then the dialog closed by the button given.
        static void Filter(string filter, string button)
        {
            RoomMenuTests.Tap("ConditionManager/_sort_panel/_button_sort");
            RoomMenuTests.Tap("DialogSort(Clone)/_obj_type_chara_list/" + filter);
            RoomMenuTests.Tap("DialogSort(Clone)/" + button);
        }

        static void TurnPage(string arrow)
        {
            RoomMenuTests.Tap("RankingSelectManager/ScrollerObj/Scroll Camera/Interface/Csr/" + arrow + "/arrow");
            Engine.Run(300);
        }

        // The ranking page on show: the page under PageList that is active.
        static string ShownPage()
        {
            foreach (Transform page in RoomMenuTests.Part("RankingSelectManager/PageList").transform)
            {
                if (page.gameObject.activeInHierarchy) return page.name;
            }
            return null;
        }

        // The dot lit under the ranking's pages: the one drawn with the dots' sheet's sprite for the page shown.
        static int LitDot()
        {
            Transform dots = RoomMenuTests.Part("RankingSelectManager/ScrollerObj/Scroll Camera/_pos_parent").transform;
            for (int i = 0; i < dots.childCount; i++)
            {
                if (dots.GetChild(i).GetComponent<SpriteRenderer>().sprite?.name == "on") return i;
            }
            return -1;
        }

        // The ranking's pages (monthly, team battle, event, win points) turn with its arrows, the team battle's shown
        // while one is open (here), and go round from the last to the first and back; the team battle's button lists
        // its ranking. The dot of the page shown is lit.
        [Fact]
        public void The_ranking_page_turns_through_its_open_pages_and_goes_round_at_either_end()
        {
            Open("ranking");
            Assert.Equal("Page0", ShownPage());
            Assert.Equal(0, LitDot());
            TurnPage("Csr_L");
            Assert.Equal("Page3", ShownPage());
            Assert.Equal(3, LitDot());
            TurnPage("Csr_R");
            Assert.Equal("Page0", ShownPage());
            TurnPage("Csr_R");
            Assert.Equal("Page1", ShownPage());
            Assert.Equal(1, LitDot());

            int asked = server.RankingRequests.Count;
            RoomMenuTests.Tap("RankingSelectManager/PageList/Page1/_btn_team_btl");
            Assert.True(RoomMenuTests.RunUntil(() => Application.loadedLevelName == "ranking_team_btl" && RoomMenuTests.Started(), 3000));
            Assert.Equal(asked + 1, server.RankingRequests.Count);
        }

        static string Text(string path)
        {
            return RoomMenuTests.Part(path)?.GetComponent<TextUnit>()._text;
        }

        // The character ranking opens on this month's of all users; its tab shows the user's own characters, its month
        // button the previous month's (from the server's lists), and the pressed buttons give way to their pairs.
        [Fact]
        public void The_character_ranking_tabs_switch_to_the_users_own_and_the_previous_month()
        {
            Open("ranking_chara");
            Assert.Contains("全ユーザー", Text("RankingSceneManager/_navi/_text"));

            RoomMenuTests.Tap("RankingSceneManager/_ranking_button_personal");
            Assert.Contains("あなた個人", Text("RankingSceneManager/_navi/_text"));
            Assert.Null(RoomMenuTests.Part("RankingSceneManager/_ranking_button_personal"));
            Assert.NotNull(RoomMenuTests.Part("RankingSceneManager/_ranking_button_all_user"));

            RoomMenuTests.Tap("RankingSceneManager/_prev_month_btn/_button");
            Assert.StartsWith(DateTime.Now.AddMonths(-1).Month + "月1日から", Text("RankingSceneManager/_navi/_text"));
            // This month's button is pressable again, the previous month's no more.
            Assert.NotNull(RoomMenuTests.Part("RankingSceneManager/_this_month_btn/_show"));
            Assert.NotNull(RoomMenuTests.Part("RankingSceneManager/_prev_month_btn/_hide"));
        }

        // The character ranking, opened on the server's lists as the edit given changes them.
        static void OpenCharaRanking(Action<System.Text.Json.Nodes.JsonObject> edit)
        {
            GameServer.Server server = Booted();
            var get = server.Handlers["web/ranking/get_ranking_data.php"];
            server.Handlers["web/ranking/get_ranking_data.php"] = req => { var reply = get(req); edit(reply["get_ranking"].AsObject()); return reply; };
            try
            {
                Open("ranking_chara");
            }
            finally
            {
                server.Handlers["web/ranking/get_ranking_data.php"] = get;
            }
        }

        // A list longer than the one the screen opened on (the stand-in ranks its 24 characters, a server may rank more):
        // the previous month's 40 fill the 30 rows shown at once, the 24 made for this month's and 6 more.
        [Fact]
        public void The_character_ranking_fills_a_longer_list_than_the_one_it_opened_on()
        {
            OpenCharaRanking(ranking =>
            {
                var rows = ranking["get_chara_ranking_prev"]["chara_ranking_data"].AsObject();
                for (int i = rows.Count; i < 40; i++) rows[i.ToString()] = rows["0"].DeepClone();
            });
            int exceptions = Engine.Exceptions;
            RoomMenuTests.Tap("RankingSceneManager/_prev_month_btn/_button");
            Assert.Equal(exceptions, Engine.Exceptions);
            Assert.Equal(30, NewPlayer.Field<ScrollControlList>(SingletonMonoBehaviour<Ranking.RankingMonth>.Instance, "_scroll_list").GetNum());
        }

        // At a month's start the server may have no ranking of this month, only the previous month's: the screen starts,
        // and its month button shows the previous month's.
        [Fact]
        public void The_character_ranking_starts_with_no_ranking_of_this_month()
        {
            Booted();
            int exceptions = Engine.Exceptions;
            OpenCharaRanking(ranking => ranking["get_chara_ranking"] = new System.Text.Json.Nodes.JsonObject());
            Assert.Equal(exceptions, Engine.Exceptions);
            RoomMenuTests.Tap("RankingSceneManager/_prev_month_btn/_button");
            Assert.StartsWith(DateTime.Now.AddMonths(-1).Month + "月1日から", Text("RankingSceneManager/_navi/_text"));
        }

        // A tab or month with no ranking from the server (the user's own of the previous month here) shows no rows and the
        // no-data note, not the rows of the list shown before (the previous month's 40 of all users, a list that pages);
        // back on that list, its rows show again.
        [Fact]
        public void The_character_ranking_shows_no_rows_for_a_list_the_server_has_not()
        {
            OpenCharaRanking(ranking =>
            {
                var rows = ranking["get_chara_ranking_prev"]["chara_ranking_data"].AsObject();
                for (int i = rows.Count; i < 40; i++) rows[i.ToString()] = rows["0"].DeepClone();
                ranking["get_my_chara_ranking_prev"] = new System.Text.Json.Nodes.JsonObject();
            });
            int exceptions = Engine.Exceptions;
            var shown = NewPlayer.Field<List<GameObject>>(SingletonMonoBehaviour<Ranking.RankingMonth>.Instance, "_scroll_obj");
            RoomMenuTests.Tap("RankingSceneManager/_prev_month_btn/_button");
            Assert.Equal(30, shown.FindAll(row => row.activeSelf).Count);
            RoomMenuTests.Tap("RankingSceneManager/_ranking_button_personal");
            Assert.Empty(shown.FindAll(row => row.activeSelf));
            Assert.NotNull(RoomMenuTests.Part("RankingSceneManager/_no_data_obj"));
            // All users' again: its rows, no note.
            RoomMenuTests.Tap("RankingSceneManager/_ranking_button_all_user");
            Assert.Equal(30, shown.FindAll(row => row.activeSelf).Count);
            Assert.Null(RoomMenuTests.Part("RankingSceneManager/_no_data_obj"));
            Assert.Equal(exceptions, Engine.Exceptions);
        }

        // A pedestal as this month's top reward shows the pedestal's picture, a download of its own: when it fails the
        // screen waits on the retry panel and, retried, starts with the picture and its month buttons.
        [Fact]
        public void The_character_ranking_waits_for_its_pedestal_picture_through_a_retry()
        {
            GameServer.Server server = Booted();
            int exceptions = Engine.Exceptions;
            var get = server.Handlers["web/ranking/get_ranking_data.php"];
            server.Handlers["web/ranking/get_ranking_data.php"] = req =>
            {
                var reply = get(req);
                reply["get_ranking"]["get_chara_ranking"]["reward_data"] = System.Text.Json.Nodes.JsonNode.Parse(
                    "{\"0\":{\"item_data\":{\"id\":10000001,\"type\":1,\"name\":\"台座\"}}}");
                return reply;
            };
            server.Handlers["cmn/costume/0001.png"] = req => throw new InvalidOperationException("no picture");
            DataCache.GetInstance().removeCache(Common.GetDataServerURL("costume/0001.png", "cmn/"));
            try
            {
                Application.LoadLevel("_common");
                Assert.True(RoomMenuTests.RunUntil(() => Application.loadedLevelName == "title", 6000));
                FadeManager.GetInstance().LoadLevel("ranking_chara");
                Assert.True(RoomMenuTests.RunUntil(() => RoomMenuTests.Part("sys:GameMgr/ErrorPanel(Clone)/_retry_btn") != null, 3000), "the retry panel");
                Engine.Run(300);
                server.Handlers.Remove("cmn/costume/0001.png");
                RoomMenuTests.Tap("sys:GameMgr/ErrorPanel(Clone)/_retry_btn");
                Assert.True(RoomMenuTests.RunUntil(() => RoomMenuTests.Started(), 3000), "ranking_chara starts");
            }
            finally
            {
                server.Handlers["web/ranking/get_ranking_data.php"] = get;
                server.Handlers.Remove("cmn/costume/0001.png");
            }
            Assert.Equal(exceptions, Engine.Exceptions);
            Assert.NotNull(RoomMenuTests.Part("RankingSceneManager/_rule_item_image").GetComponent<SpriteRenderer>().sprite);
            RoomMenuTests.Tap("RankingSceneManager/_prev_month_btn/_button");
            Assert.StartsWith(DateTime.Now.AddMonths(-1).Month + "月1日から", Text("RankingSceneManager/_navi/_text"));
        }

        const string Vote = "VoteManager/";

        static void TapPlus(string dialog, int times)
        {
            for (int i = 0; i < times; i++) RoomMenuTests.Tap(Vote + dialog + "/_plus_minus/_plus/_longTouchCb");
        }

        // Fans buy two tickets, one of which is a vote for the first candidate; the ranking page then shows the vote
        // ranking in place of the character ranking, listing the counted votes.
        [Fact]
        public void Fans_buy_vote_tickets_a_vote_is_counted_and_the_vote_ranking_lists_it()
        {
            Booted().User.Remove("vote");
            server.User["user"]["fan_point"] = "300";
            Open("vote");
            Assert.Equal("300", Text(Vote + "_fan_text"));

            RoomMenuTests.Tap(Vote + "_button_buy_ticket");
            TapPlus("_dialog_change_vote", 2);
            RoomMenuTests.Tap(Vote + "_dialog_change_vote/_btn_change");
            Assert.True(RoomMenuTests.RunUntil(() => Text(Vote + "_ticket_text") == "2", 120));
            Assert.Equal("100", Text(Vote + "_fan_text"));

            RoomMenuTests.Tap(Vote + "_list/_obj_parent/voteCharaUnit(Clone)");
            Engine.Run(60);
            TapPlus("_dialog_vote", 1);
            RoomMenuTests.Tap(Vote + "_dialog_vote/_btn_vote");
            Assert.True(RoomMenuTests.RunUntil(() => Text(Vote + "_ticket_text") == "1", 120));
            Assert.Equal(1, (int)server.User["vote"]["votes"]["3101"]);

            Open("ranking");
            Assert.Null(RoomMenuTests.Part("RankingSelectManager/_btn_chara_ranking"));
            RoomMenuTests.Tap("RankingSelectManager/_btn_vote_ranking");
            Assert.True(RoomMenuTests.RunUntil(() => Application.loadedLevelName == "ranking_vote" && RoomMenuTests.Started(), 3000));
            Engine.Run(60);
            Assert.Equal("Aoi", Text("VoteAnnounceManager/_scroll_list/_obj_parent/announceRecord(Clone)/_name_text"));
        }

        // Without tickets the vote dialog's count stays at 0 and its button refuses; without the fans a ticket costs, so
        // does the exchange's.
        [Fact]
        public void A_vote_without_tickets_and_an_exchange_without_fans_are_refused()
        {
            Booted().User.Remove("vote");
            server.User["user"]["fan_point"] = "50";
            Open("vote");

            RoomMenuTests.Tap(Vote + "_list/_obj_parent/voteCharaUnit(Clone)");
            Engine.Run(60);
            TapPlus("_dialog_vote", 1);
            Assert.Equal("0", Text(Vote + "_dialog_vote/_use_ticket_num_text"));
            Assert.True(RoomMenuTests.Part(Vote + "_dialog_vote/_btn_vote").GetComponent<ButtonAction>()._invalid_flg);
            RoomMenuTests.Tap(Vote + "_dialog_vote/_button_close");

            RoomMenuTests.Tap(Vote + "_button_buy_ticket");
            TapPlus("_dialog_change_vote", 1);
            Assert.Equal("50", Text(Vote + "_dialog_change_vote/_after_fan_text"));
            Assert.True(RoomMenuTests.Part(Vote + "_dialog_change_vote/_btn_change").GetComponent<ButtonAction>()._invalid_flg);
            Assert.Equal(0, server.User["vote"]["votes"].AsObject().Count);
        }

        // The records count the league and exhibition matches the server recorded: this month's and all.
        [Fact]
        public void The_records_count_the_recorded_league_matches()
        {
            int month = int.Parse(DateTime.Now.ToString("yyyyMM"));
            Booted().User["league_record"] = new System.Text.Json.Nodes.JsonArray
            {
                new System.Text.Json.Nodes.JsonObject { ["date"] = month, ["result"] = "win", ["point"] = 3, ["lost"] = 1 },
                new System.Text.Json.Nodes.JsonObject { ["date"] = month, ["result"] = "lose", ["point"] = 0, ["lost"] = 2 },
            };
            server.User["exhibition_record"] = new System.Text.Json.Nodes.JsonArray
            {
                new System.Text.Json.Nodes.JsonObject { ["date"] = month, ["result"] = "draw", ["point"] = 1, ["lost"] = 1 },
            };
            Open("game_record");
            const string league = "GameRecordManager/_scroll_list/_record_league/";
            Assert.Equal("2", Text(league + "_total_game0"));
            Assert.Equal("1", Text(league + "_total_win0"));
            Assert.Equal("50%", Text(league + "_winning_rate0"));
            Assert.Equal("3", Text(league + "_total_get_point1"));
            Assert.Equal("1", Text(league + "_ex_total_game1"));
        }

        // The rank the win-point list's first row shows.
        static string FirstRank()
        {
            return RoomMenuTests.Part("RankingWinpoint/_parent").transform.GetChild(0).Find("_ranking_no").GetComponent<TextUnit>()._text;
        }

        static Dictionary<string, string> LastRequest()
        {
            return server.RankingRequests[server.RankingRequests.Count - 1];
        }

        static void OpenWinpoint()
        {
            Open("ranking");
            TurnPage("Csr_L");
            RoomMenuTests.Tap("RankingSelectManager/PageList/Page3/_btn_winpoint");
            Assert.True(RoomMenuTests.RunUntil(() => Application.loadedLevelName == "ranking_winpoint" && RoomMenuTests.Started(), 3000));
            Engine.Run(60);
        }

        // The win-point ranking, reached from the ranking page's last page, shows a window of ranks from the top; its
        // jump buttons show from the ranks the server names, asking for the window from there. The user's own row shows
        // once it has played a league match: its win points (4, two games) ranked below the others' (rank 121), and its
        // jump asks for the window that holds it.
        [Fact]
        public void The_win_point_ranking_opens_from_the_top_and_a_jump_button_asks_for_the_ranks_from_its_own()
        {
            OpenWinpoint();
            Assert.Equal("0", LastRequest()["record_offset"]);
            Assert.Equal("1", FirstRank());
            Assert.NotNull(RoomMenuTests.Part("RankingWinpoint/_no_my_data_text"));
            Assert.Null(RoomMenuTests.Part("RankingWinpoint/_btn_jump_own"));

            RoomMenuTests.Tap("RankingWinpoint/_btn_jump_rank1");
            Assert.True(RoomMenuTests.RunUntil(() => LastRequest()["record_offset"] == "99", 120));
            Engine.Run(30);
            Assert.Equal("100", FirstRank());

            server.User["league2"]["divisions"]["1-1"]["now_win_point"] = 4;
            server.User["league2"]["divisions"]["1-1"]["total_games"] = 2;
            OpenWinpoint();
            Assert.Equal("121", Text("RankingWinpoint/_my_data/WinpointRow(Clone)/_ranking_no"));
            Assert.Equal("4", Text("RankingWinpoint/_my_data/WinpointRow(Clone)/_win_point"));
            RoomMenuTests.Tap("RankingWinpoint/_btn_jump_own");
            Assert.True(RoomMenuTests.RunUntil(() => LastRequest()["is_own"] == "1", 120));
            Engine.Run(30);
            Assert.Equal("121", FirstRank());
        }
    }
}
