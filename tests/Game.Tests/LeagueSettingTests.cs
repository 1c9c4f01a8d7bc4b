// The league setting, as the start reaches it: from the owner room to league2_select, its menu's other and
// setting windows, the league setting; a locked colour is refused with its tip, an open one is picked and saved, and
// the window opens on it again; the line-up opens in it and its match starts. A class of its own: the game boots once a process.
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("engine")]
    public class LeagueSettingTests
    {
        const string Menu = "MenuVer5Canvas(Clone)/MenuVer5(Clone)/";
        const string Dialog = Menu + "SubMenu/MenuWindowSetting(Clone)/LeagueSettingDialog(Clone)/Window/Dialog_setting/Dialog0/";
        const string Colour = Dialog + "Dialog/setting_uniform/buttons/uniform_0";

        // The start's tap, once the object shows.
        static void Tap(string path)
        {
            Assert.True(RoomMenuTests.RunUntil(() => Program.Active(path) != null, 600), "no active object " + path);
            Input.Tap(Program.Active(path));
            Engine.Run(10);
        }

        // The menu (unless still open: it stays open under the setting once that closes), other, setting, league setting.
        static void OpenLeagueSetting(bool menu_open)
        {
            if (!menu_open) Tap("MenuVer5Canvas(Clone)/HiddenFooterCommon(Clone)/bar_black/footerButton_menu");
            foreach (string step in new[] { Menu + "MenuFooter/FooterMenu_bg/button_other", Menu + "SubMenu/MenuWindowOther(Clone)/window/button_setting",
                Menu + "SubMenu/MenuWindowSetting(Clone)/window/button_leagueSetting" })
            {
                Tap(step);
            }
            Assert.True(RoomMenuTests.RunUntil(() => Program.Active(Colour + "0") != null, 600), "the league setting shows");
        }

        [Fact]
        public void A_locked_colour_is_refused_and_an_open_one_is_saved_and_shown_again()
        {
            RoomMenuTests.ToOwnerRoom();
            RoomMenuTests.StartServer();
            Tap("OwnerRoomManager/_onwerRoomBh/_btnLeague");
            Assert.True(RoomMenuTests.RunUntil(() => Application.loadedLevelName == "league2_select" && RoomMenuTests.Started(), 3000));
            OpenLeagueSetting(false);

            // No division cleared: colours 0 and 1 open, 4 locked; its tap shows the tip and keeps colour 0.
            Assert.NotNull(Program.Active(Colour + "4/lock_fillter"));
            Tap(Colour + "4");
            Assert.Equal("Clear a division", Program.Active(Colour + "4/lock_tips/text").GetComponent<TextUnit>()._text);
            Assert.NotNull(Program.Active(Colour + "0/select"));
            Tap(Dialog + "Mask_top");
            Assert.Null(Program.Active(Colour + "4/lock_tips"));

            Tap(Colour + "1");
            Tap(Dialog + "Dialog/btn_submit");
            Assert.True(RoomMenuTests.RunUntil(() => UserData.GetLeagueSelectUnifromColorType() == UNIFORM_COLOR_TYPE.TYPE_1 && Program.Active(Dialog) == null, 600), "saved");

            OpenLeagueSetting(true);
            Assert.NotNull(Program.Active(Colour + "1/select"));
            Assert.NotNull(Program.Active(Colour + "0/unselect"));

            // The line-up opens dressed in colour 1 (its uniform's install files load), and its match starts.
            League2Select.SubWnd_GameStarting starting = LeagueTests.ToGameStarting(LeagueTests.Find<League2Select.Main_League2Select>());
            LeagueTests.RunUntil(starting.IsOKStartWnd);
            Assert.NotNull(starting.GetUniformTexList(GameLib.GameMgr.GetInstance().GetCharaDataM(3101).GetUniformId3(UNIFORM_COLOR_TYPE.TYPE_1, false)));
            LeagueTests.Tap(starting, "btn_gamestart");
            LeagueTests.CaptainStarts(starting);
        }
    }
}
