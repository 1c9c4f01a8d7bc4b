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
            return GameObject.Find(path) != null;
        }

        // The text a screen object shows (TextUnit and the UI texts have a "text").
        static string Text(string path)
        {
            foreach (Component c in GameObject.Find(path).GetComponents<Component>())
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

        // Title (tap start) -> new game -> terms -> light setting -> download -> caution -> login bonus -> owner room.
        static void BootToOwnerRoom()
        {
            StartGame();
            Assert.True(NewPlayer.ToOwnerRoom(), "the owner room is reached");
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
        }

        [Fact]
        public void Settings_screen_saves_the_volumes_when_it_ends()
        {
            BootToOwnerRoom();
            LoadLevel("setting");
            AudioManager.SetBGM_Volume(0.3f);
            AudioManager.SetSE_Volume(0.7f);
            AudioManager.SetVOICE_Volume(0.1f);
            LoadLevel("ownerroom");

            // The settings are read back from the local user data file the screen saved.
            var saved = new GameLib.LocalData(Common.GetLocalFilePath("user_data.dat"));
            saved.Load();
            Assert.Equal(0.3f, saved._volume_bgm, 3);
            Assert.Equal(0.7f, saved._volume_se, 3);
            Assert.Equal(0.1f, saved._volume_voice, 3);
        }
    }
}
