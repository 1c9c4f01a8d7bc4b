// The boot chain as the start joins it: scenes from the start's scene table, the player's taps, the game's server
// stand-in on 127.0.0.1. What a screen shows is read as the start's "tree" reads it: the objects that are active
// and the text they show.
using System;
using System.IO;
using System.Reflection;
using Start;
using UnityEngine;
using Xunit;
using static Game.Tests.NewPlayer;

// The engine stand-in and the game keep static state (the scene, the clock, the user): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    [Collection("engine")]
    public class BootTests
    {
        const string WrongIdOrPassword = "引き継ぎIDもしくは\r\nパスワードが違います｡\r\nもう一度入力してください｡";

        static GameServer.Server server;

        // The first test starts the game from the splash; the others go back to the top as the game itself does
        // (Application.LoadLevel("_common"), which resets the game's systems). Each starts with no account on the
        // device (the game's own way back to that: UserData.DeleteUserData), against one server and one data folder.
        static void StartGame()
        {
            GUI.typed.Clear();
            if (server == null)
            {
                Application.dataRoot = Path.Combine(Path.GetTempPath(), "boot-tests-" + Guid.NewGuid().ToString("N"));
                server = new GameServer.Server();
                server.Start();
                Common.DomainServerURL = server.Url;
                SceneTable.Fill();
            }
            server.MainteMsg = null;
            server.BinVerMsg = null;
            server.DaysLater = 0;
            UserData.DeleteUserData();
            // Once the game has run in this process, it goes back to the top as the game does ("_common" resets its
            // systems); a game never started starts at the splash.
            bool started = (bool)typeof(CommonManagerPage).GetField("_isInit", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)
                || typeof(GameLib.GameMgr).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) != null;
            if (!started)
            {
                Engine.Reset();
                Engine.Build(SceneTable.First);
            }
            else Application.LoadLevel("_common");
            Engine.Exceptions = 0;
            Assert.True(RunUntil(() => Application.loadedLevelName == "title" && Active("Canvas_DefaultDisplayObj_v5(Clone)/notBG/btn_start")), "the title shows its start button");
        }

        static bool RunUntil(Func<bool> done, int frames = 3000)
        {
            for (int i = 0; i < frames; i++)
            {
                if (done()) return true;
                Engine.Run(1);
            }
            return done();
        }

        static bool Active(string path)
        {
            return global::Start.Program.Active(path) != null;
        }

        // The text a screen object shows (TextUnit and the UI texts have a "text").
        static string Text(string path)
        {
            foreach (Component c in global::Start.Program.Active(path).GetComponents<Component>())
            {
                PropertyInfo text = c.GetType().GetProperty("text", typeof(string));
                if (text != null) return (string)text.GetValue(c);
            }
            return null;
        }

        static void LoadLevel(string scene)
        {
            FadeManager.GetInstance().LoadLevel(scene);
            Assert.True(RunUntil(() => Application.loadedLevelName == scene), "scene " + scene + " loads");
            Engine.Run(60);
        }

        // From the title: takeover, type the id and password, send.
        static void SendTakeover(string id, string password)
        {
            Tap("Canvas_DefaultDisplayObj_v5(Clone)/notBG/btn_start");
            Tap("TitleManager2/_confirm_take_over_select/button_takeover");
            GUI.typed.Enqueue(id);
            GUI.typed.Enqueue(password);
            Engine.Run(1);
            Tap("TitleManager2/_takeover_send");
        }

        // Presses the immediate-mode GUI button drawn last frame with that label (the debug screens' buttons).
        static void Press(string label)
        {
            Assert.True(RunUntil(() => GUI.buttons.Exists(b => b.Key == label)), "no button " + label);
            Rect r = GUI.buttons.Find(b => b.Key == label).Value;
            Input.Click(new Vector3(r.center.x, Screen.height - r.center.y, 0f));
            Engine.Run(10);
        }

        // Owner room -> menu -> other -> the settings window.
        static void OpenSettingWindow()
        {
            foreach (string step in new[] { "OwnerRoomManager/_onwerRoomBh/_btnMenu", "MenuPrefab(Clone)/_menu_condition",
                "MenuVer5Canvas(Clone)/HiddenFooterCommon(Clone)/bar_black/footerButton_menu",
                "MenuVer5Canvas(Clone)/MenuVer5(Clone)/MenuFooter/FooterMenu_bg/button_other",
                "MenuVer5Canvas(Clone)/MenuVer5(Clone)/SubMenu/MenuWindowOther(Clone)/window/button_setting" })
            {
                Assert.True(RunUntil(() => Active(step)), step);
                Tap(step);
            }
        }

        // Title (tap start) -> new game -> terms -> light setting -> download -> caution -> login bonus -> owner room.
        static void BootToOwnerRoom()
        {
            StartGame();
            Assert.True(NewPlayer.ToOwnerRoom(), "the owner room is reached (stopped at " + Application.loadedLevelName + ")");
        }

        [Fact]
        public void Boot_goes_from_the_splash_through_title_terms_download_caution_and_login_bonus_to_the_owner_room()
        {
            BootToOwnerRoom();

            Assert.Equal(0, Engine.Exceptions);
            // create_user gave the account, kept by the game and saved in its local user DB.
            Assert.NotEqual(-1, UserData.GetUserId());
            Assert.True(UserData.GetReadConstitutionFlag());
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "data/db/chara_data_m.dat")), "the master data was installed");
        }

        [Fact]
        public void Terms_closed_with_NG_or_X_bring_back_the_new_or_takeover_choice_and_leave_the_terms_unread()
        {
            StartGame();
            Tap("Canvas_DefaultDisplayObj_v5(Clone)/notBG/btn_start");
            Tap("TitleManager2/_confirm_take_over_select/button_new");
            Tap("TitleManager2/_windowConstitution/_ng_btn");

            Assert.False(Active("TitleManager2/_windowConstitution"));
            Tap("TitleManager2/_confirm_take_over_select/button_new");
            Assert.True(Active("TitleManager2/_windowConstitution/_obj_confirm"), "the terms panel shows again");
            Tap("TitleManager2/_windowConstitution/_approval_off");
            Tap("TitleManager2/_windowConstitution/_close_btn");

            Assert.False(UserData.GetReadConstitutionFlag());
            Tap("TitleManager2/_confirm_take_over_select/button_takeover");
            Assert.True(Active("TitleManager2/_takeover_input"), "the takeover window opens");
        }

        [Fact]
        public void Terms_agreed_with_OK_close_the_terms_and_go_on_to_the_light_setting_without_the_choice()
        {
            StartGame();
            Tap("Canvas_DefaultDisplayObj_v5(Clone)/notBG/btn_start");
            Tap("TitleManager2/_confirm_take_over_select/button_new");
            Tap("TitleManager2/_windowConstitution/_approval_off");
            Tap("TitleManager2/_windowConstitution/_ok_btn");
            Engine.Run(5);

            Assert.True(UserData.GetReadConstitutionFlag());
            Assert.False(Active("TitleManager2/_windowConstitution"), "the terms window is closed");
            Assert.False(Active("TitleManager2/_confirm_take_over_select"), "the new-or-takeover choice stays closed");
            Assert.True(Active("DialogLightSetting_no_close(Clone)/_confirmSetting/_btnOk"), "the light setting opens");
        }

        // The download's number drawer (Progress.eType.NUM): its digits wait for the erase, then fade and go with it.
        [Fact]
        public void The_download_number_drawer_and_its_digits_fade_out_on_erase()
        {
            BootToOwnerRoom();
            GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Downloading/ProgressDrawObj")) as GameObject;
            ProgressDrawNum draw = obj.AddComponent<ProgressDrawNum>();
            draw.Initialize(Vector2.zero, 25);
            draw.SetNow(7);
            Engine.Run(3);
            draw.EraseStart();
            Engine.Run(5);

            Assert.Equal(0, Engine.Exceptions);
            Assert.True(obj == null, "the drawer is destroyed");
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<ProgressNumber>());
        }

        [Fact]
        public void Takeover_with_a_wrong_id_shows_the_wrong_id_or_password_message()
        {
            StartGame();
            SendTakeover("NOSUCHID", "password");

            Assert.True(RunUntil(() => Active("TitleManager2/_takeover_input_error")), "the takeover error window opens");
            Assert.Equal(WrongIdOrPassword, Text("TitleManager2/_takeover_error_serihu"));
            Assert.False(Active("TitleManager2/_takeover_input_success"));
        }

        [Fact]
        public void Takeover_with_an_empty_password_is_refused_before_the_server()
        {
            StartGame();
            SendTakeover("SOMEID", "");

            Assert.True(Active("TitleManager2/_takeover_input_error"));
            Assert.False(Active("TitleManager2/_takeover_input"));
            Assert.Equal(WrongIdOrPassword, Text("TitleManager2/_takeover_error_serihu"));
        }

        [Fact]
        public void Maintenance_reply_raises_the_maintenance_panel_with_the_servers_message()
        {
            StartGame();
            server.MainteMsg = "メンテナンス中です";
            SendTakeover("SOMEID", "password");

            Assert.True(RunUntil(() => Active("sys:GameMgr/ErrorPanelMainte(Clone)")), "the maintenance panel opens");
            Assert.Equal("メンテナンス中です", Text("sys:GameMgr/ErrorPanelMainte(Clone)/_msg"));
        }

        [Fact]
        public void Bin_version_reply_raises_the_update_panel_with_the_servers_message()
        {
            StartGame();
            server.BinVerMsg = "新しいバージョンがあります";
            SendTakeover("SOMEID", "password");

            Assert.True(RunUntil(() => Active("sys:GameMgr/ErrorPanelUpdate(Clone)")), "the update panel opens");
            Assert.Equal("新しいバージョンがあります", Text("sys:GameMgr/ErrorPanelUpdate(Clone)/_msg"));
            Assert.False(Active("TitleManager2/_takeover_input_success"));
        }

        [Fact]
        public void Login_bonus_shows_todays_and_tomorrows_reward_and_credits_todays()
        {
            BootToOwnerRoom();
            // A later day, for a user who has had no bonus yet: day 1 of db/login_bonus_data_m.
            server.User.Remove("login_bonus");
            server.DaysLater = 1;
            int points = server.ItemNum("13");
            LoadLevel("login_bonus");

            Assert.True(RunUntil(() => Active("LoginBonusManager/_skipBtn")), "the bonus screen starts");
            Assert.Equal("Rental point×10", Text("LoginBonusManager/_todayRewardObj/_nameText"));
            Assert.Equal("Exchange medal×5", Text("LoginBonusManager/_tomorrowRewardObj/_nameText"));
            Assert.Equal(points + 10, server.ItemNum("13"));
            // Skip stops today's panel, then passes it; tomorrow's follows once it has left (a second).
            Tap("LoginBonusManager/_skipBtn");
            Tap("LoginBonusManager/_skipBtn");
            Engine.Run(120);
            Tap("LoginBonusManager/_skipBtn");
            Assert.True(RunUntil(() => Active("LoginBonusManager/_endBtn")), "tomorrow's panel ends with the end button");
            Tap("LoginBonusManager/_endBtn");
            Assert.True(RunUntil(() => Application.loadedLevelName == "ownerroom"));
            Assert.Equal(0, Engine.Exceptions);
        }

        [Fact]
        public void Login_bonus_is_given_once_a_day_a_later_day_gives_the_next_and_the_last_day_starts_again()
        {
            BootToOwnerRoom();
            int medals = server.ItemNum("24");

            // The same day again: nothing is given and the screen goes on to the owner room.
            LoadLevel("login_bonus");
            Assert.True(RunUntil(() => Application.loadedLevelName == "ownerroom"), "no bonus twice a day");
            Assert.Equal(medals, server.ItemNum("24"));

            server.User["login_bonus"]["count"] = 1;
            server.DaysLater++;
            LoadLevel("login_bonus");
            Assert.True(RunUntil(() => Active("LoginBonusManager/_skipBtn")));
            Assert.Equal("Exchange medal×5", Text("LoginBonusManager/_todayRewardObj/_nameText"));
            Assert.Equal(medals + 5, server.ItemNum("24"));

            // After the last of the five days, day 1 again.
            server.User["login_bonus"]["count"] = 5;
            server.DaysLater++;
            LoadLevel("login_bonus");
            Assert.True(RunUntil(() => Active("LoginBonusManager/_skipBtn")));
            Assert.Equal("Rental point×10", Text("LoginBonusManager/_todayRewardObj/_nameText"));
            Assert.Equal(1, (int)server.User["login_bonus"]["count"]);
        }

        [Fact]
        public void Cache_clear_from_the_title_menu_deletes_the_install_and_shows_the_after_clear_state()
        {
            BootToOwnerRoom();
            StartGame();
            string installed = Path.Combine(Application.persistentDataPath, "data/db/chara_data_m.dat");
            Assert.True(File.Exists(installed));

            Tap("Canvas_DefaultDisplayObj_v5(Clone)/notBG/btn_menu");
            Tap("Canvas_DefaultDisplayObj_v5(Clone)/notBG/title_menu/btn_cash_clear");
            Assert.True(Active("TitleManager2/_windowEndCacheDelete/_before_clear"));
            Tap("TitleManager2/_windowEndCacheDelete/_btnOK");

            Assert.True(RunUntil(() => Active("TitleManager2/_windowEndCacheDelete/_after_clear")), "the after-clear state shows");
            Assert.False(File.Exists(installed));
            Tap("TitleManager2/_windowEndCacheDelete/_btnStart");
            Assert.False(Active("TitleManager2/_windowEndCacheDelete"));
            // The start downloads again.
            Assert.True(NewPlayer.ToOwnerRoom(), "the game starts again");
            Assert.True(File.Exists(installed));
            Assert.Equal(0, Engine.Exceptions);
        }

        [Fact]
        public void Event_cache_update_drops_a_chara_cached_before_its_server_update_and_keeps_one_cached_after()
        {
            BootToOwnerRoom();
            GameLib.EventCacheMgr cache = GameLib.EventCacheMgr.GetInstance();
            // 3101 cached at 15:00, 3102 at 00:30 the next day (the game's clock), each its stand image.
            TimeManager.SetTimeOffset(0f, 0, 1f);
            TimeManager.SetBaseTime(new DateTime(2016, 4, 1, 15, 0, 0));
            GameLib.GameAssetMgr.GetInstance().StartLoadAsset_Chara_ToDisk(3101, 0, 0, "event_cache_test", null, true);
            Assert.True(RunUntil(cache.IsLoadEnd), "3101 is cached");
            TimeManager.SetBaseTime(new DateTime(2016, 4, 2, 0, 30, 0));
            GameLib.GameAssetMgr.GetInstance().StartLoadAsset_Chara_ToDisk(3102, 0, 0, "event_cache_test", null, true);
            Assert.True(RunUntil(cache.IsLoadEnd), "3102 is cached");
            TimeManager.SetBaseTime(DateTime.Now);

            // The server's list: 3101 updated at 14:00 (before it was cached), 3102 at 10:00 (after).
            cache.StartCacheUpdate("3101,20160401140000\n3102,20160402100000\n");
            Assert.True(RunUntil(cache.IsEndUpdateCache), "the update ends");
            Assert.True(cache.Exist(3101, "chara_3101_0000.dat"));
            Assert.False(cache.Exist(3102, "chara_3102_0000.dat"));
        }

        [Fact]
        public void Debug_screen_commands_change_the_owners_level_and_fetch_the_user_again()
        {
            BootToOwnerRoom();
            LoadLevel("debug");

            Press("go");
            Assert.True(RunUntil(() => (int)server.User["user"]["owner_lv"] == 10), "page 01 sets the level");
            Press("02");
            // Nothing typed: refused, the user is not fetched.
            GUI.typed.Enqueue("");
            Engine.Run(1);
            Press("go");
            Assert.NotEqual(10, UserData.GetOwnerLv());
            GUI.typed.Enqueue(server.User["user"]["user_id"].ToString());
            Engine.Run(1);
            Press("go");
            Assert.True(RunUntil(() => UserData.GetOwnerLv() == 10), "page 02 fetches the user's data");
            server.User["user"]["owner_lv"] = 1;
        }

        [Fact]
        public void Debug_screens_chara_button_opens_the_character_check()
        {
            BootToOwnerRoom();
            LoadLevel("debug");
            Press("CHARA");

            Assert.True(RunUntil(() => Application.loadedLevelName == "debug_chara" && Active("DebugCharaManager/_sd_chara_list0")), "debug_chara starts");
            Engine.Run(60);
            // character 3101's files, its light ones too, all load ("なし": no load error)
            GUI.typed.Enqueue("3101");
            Engine.Run(1);
            Tap("DebugCharaManager/_chara_num_btn_p1");
            Assert.True(RunUntil(() => Text("DebugCharaManager/_page5ErrorText") == "なし"), "loaded: " + Text("DebugCharaManager/_page5ErrorText"));
            Assert.Equal(0, Engine.Exceptions);
        }

        [Fact]
        public void Takeover_set_in_the_menu_takes_a_device_over_from_the_title()
        {
            BootToOwnerRoom();
            OpenSettingWindow();
            Tap("MenuVer5Canvas(Clone)/MenuVer5(Clone)/SubMenu/MenuWindowSetting(Clone)/window/button_takeover");
            Assert.True(RunUntil(() => Active("Takeover(Clone)/_send_button")));
            GUI.typed.Enqueue("Pass1234");
            GUI.typed.Enqueue("Pass1234");
            Engine.Run(1);
            Tap("Takeover(Clone)/_send_button");
            Assert.True(RunUntil(() => server.User["takeover"] != null), "exe_takeover.php sets it");
            string id = Text("Takeover(Clone)/_takeover_id_text");

            // Another device, with no account, takes the user over with that id and password.
            StartGame();
            SendTakeover(id, "Pass1234");
            Assert.True(RunUntil(() => Active("TitleManager2/_takeover_input_success")), "the takeover succeeds");
            Assert.Equal("引き継ぎが完了しました｡", Text("TitleManager2/_takeover_input_success_serihu"));
            Assert.Equal((int)server.User["user"]["user_id"], UserData.GetUserId());
        }

        [Fact]
        public void Takeover_set_in_the_menu_refuses_a_confirmation_that_differs()
        {
            BootToOwnerRoom();
            // No takeover set yet (another test may have set one for the server's user).
            server.User.Remove("takeover");
            OpenSettingWindow();
            Tap("MenuVer5Canvas(Clone)/MenuVer5(Clone)/SubMenu/MenuWindowSetting(Clone)/window/button_takeover");
            Assert.True(RunUntil(() => Active("Takeover(Clone)/_send_button")));
            GUI.typed.Enqueue("Pass1234");
            GUI.typed.Enqueue("Pass1235");
            Engine.Run(1);
            Tap("Takeover(Clone)/_send_button");
            Engine.Run(60);

            // Nothing is sent; the error window shows.
            Assert.Null(server.User["takeover"]);
            Assert.True(Active("Takeover(Clone)/_confirm_error"));
        }

        [Fact]
        public void Name_change_refuses_an_empty_name()
        {
            BootToOwnerRoom();
            LoadLevel("namechange");
            string before = server.User["user"]["team_name"]?.ToString();

            GUI.typed.Enqueue("");
            Engine.Run(1);
            Tap("NameChangeManager/_change_button");
            Engine.Run(60);

            // An empty field disables the change button: nothing is sent and the name stays.
            Assert.Equal(before, server.User["user"]["team_name"]?.ToString());
            Assert.Equal(0, Engine.Exceptions);

            GUI.typed.Enqueue("NEWTEAM");
            Engine.Run(1);
            Tap("NameChangeManager/_change_button");
            Assert.True(RunUntil(() => server.User["user"]["team_name"]?.ToString() == "NEWTEAM"), "a name is sent");
            Assert.Equal("NEWTEAM", UserData.GetTeamName());
        }

        [Fact]
        public void A_second_start_on_the_same_data_folder_meets_the_name_changed_and_the_days_bonus_taken()
        {
            StartGame();
            string kept = Path.Combine(Application.dataRoot, "server", "user.json");
            // A start: a server keeping the user's state in the folder, and the game back at its top against it.
            GameServer.Server StartOn()
            {
                var s = new GameServer.Server();
                s.KeepIn(kept);
                s.Start();
                Common.DomainServerURL = s.Url;
                Application.LoadLevel("_common");
                Engine.Run(1);
                Assert.True(RunUntil(() => Application.loadedLevelName == "title" && Active("Canvas_DefaultDisplayObj_v5(Clone)/notBG/btn_start")));
                return s;
            }
            try
            {
                GameServer.Server first = StartOn();
                Assert.True(NewPlayer.ToOwnerRoom(), "the first start reaches the owner room");
                string hearts = Text("OwnerRoomManager/_onwerRoomBh/_VHeartText");
                LoadLevel("namechange");
                GUI.typed.Enqueue("KEPTTEAM");
                Engine.Run(1);
                Tap("NameChangeManager/_change_button");
                Assert.True(RunUntil(() => UserData.GetTeamName() == "KEPTTEAM"), "the name is changed");
                first.Stop();

                // The next start on the same folder; the device keeps its account.
                GameServer.Server second = StartOn();
                Tap("Canvas_DefaultDisplayObj_v5(Clone)/notBG/btn_start");
                Assert.True(RunUntil(() => Active("CautionManager/_btnGotoNext") && NewPlayer.Started(), 6000), "the caution shows");
                Tap("CautionManager/_btnGotoNext");
                // The day's bonus was taken in the first start: the caution goes on to the owner room.
                Assert.True(NewPlayer.RunUntil(() => Application.loadedLevelName != "caution" && NewPlayer.Started(), 6000), "stopped at " + Application.loadedLevelName);
                Assert.Equal("ownerroom", Application.loadedLevelName);
                Tap("OwnerRoomManager/_onwerRoomBh/_onwerInfoBtn");
                Assert.Equal("KEPTTEAM", Text("OwnerRoomManager/_onwerRoomBh/_onwerInfoDisp/_txtTeamName"));
                // The items held come back with the user, with no bonus that day.
                Assert.Equal(hearts, Text("OwnerRoomManager/_onwerRoomBh/_VHeartText"));
                second.Stop();
            }
            finally
            {
                Common.DomainServerURL = server.Url;
            }
        }

        [Fact]
        public void Settings_screen_sets_the_bar_pressed_and_mutes_by_its_icon_and_keeps_both()
        {
            BootToOwnerRoom();
            LoadLevel("setting");
            // The music bar pressed at 30 % of its length; the sound effects' "on" icon (its "off" icon shows in its place).
            Vector3 min = Camera.main.WorldToScreenPoint(global::Start.Program.Active("SettingManager/Bgm/_min").transform.position);
            Vector3 max = Camera.main.WorldToScreenPoint(global::Start.Program.Active("SettingManager/Bgm/_max").transform.position);
            Input.Tap(global::Start.Program.Active("SettingManager/_control_icon_list0"), Vector3.Lerp(min, max, 0.3f));
            Tap("SettingManager/_control_icon_list1/_sound_icon_on");
            Assert.Equal("3", Text("SettingManager/_control_icon_list0/_volume_level_text"));
            Assert.True(Active("SettingManager/_control_icon_list1/_sound_icon_off"));
            LoadLevel("ownerroom");

            // The settings are read back from the local user data file the screen saved.
            var saved = new GameLib.LocalData(Common.GetLocalFilePath("user_data.dat"));
            saved.Load();
            Assert.Equal(0.3f, saved._volume_bgm, 3);
            Assert.True(saved._mute_se);
            Assert.False(saved._mute_bgm);
        }

        [Fact]
        public void Settings_screen_off_icon_after_a_bar_at_0_brings_the_music_back_at_level_5()
        {
            BootToOwnerRoom();
            LoadLevel("setting");
            // The music bar pressed at its start (level 0, muted), then its "off" icon pressed.
            Vector3 min = Camera.main.WorldToScreenPoint(global::Start.Program.Active("SettingManager/Bgm/_min").transform.position);
            Input.Tap(global::Start.Program.Active("SettingManager/_control_icon_list0"), min);
            Tap("SettingManager/_control_icon_list0/_sound_icon_off");
            Assert.Equal("5", Text("SettingManager/_control_icon_list0/_volume_level_text"));
            LoadLevel("ownerroom");

            var saved = new GameLib.LocalData(Common.GetLocalFilePath("user_data.dat"));
            saved.Load();
            Assert.Equal(0.5f, saved._volume_bgm, 3);
            Assert.False(saved._mute_bgm);
        }
    }
}
