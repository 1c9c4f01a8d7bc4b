// The start's taps that let a player use the screens: a held press charges a hold-to-charge control for as
// long as it is held.
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("engine")]
    public class StartTests
    {
        static GameServer.Server _server;

        // The game boots once a process to the owner room; a screen is then loaded as the game loads it.
        static void To(string scene)
        {
            if (_server == null)
            {
                RoomMenuTests.ToOwnerRoom();
                _server = RoomMenuTests.StartServer();
            }
            if (Application.loadedLevelName != scene) FadeManager.GetInstance().LoadLevel(scene);
            Assert.True(RoomMenuTests.RunUntil(() => Application.loadedLevelName == scene && RoomMenuTests.Started(), 3000), scene);
            Engine.Run(60);
        }

        // The start's tap.
        static void Tap(string path)
        {
            GameObject target = Program.Active(path);
            Assert.True(target != null, "no active object " + path);
            Input.Tap(target);
            Engine.Run(10);
        }

        // The board's favour-to-points "+" reaches its 150 (the favour above 500) in 100 frames held, eased: 31 frames make 5.
        [Fact]
        public void A_press_held_on_the_boards_plus_converts_as_much_favour_as_it_was_held_for()
        {
            To("valsatia_list");
            Tap("ValsaTiaListManager/_scroll/_list0/_obj_parent/ValsaTiaUnit(Clone)/_button_board");
            Assert.True(RoomMenuTests.RunUntil(() => Application.loadedLevelName == "valsatia" && RoomMenuTests.Started(), 3000), "the board");
            Engine.Run(60);
            long points = long.Parse(_server.User["user"]["vvv_pt"].ToString());
            Tap("ValsaTiaManager/_playerInfo/_btn");
            Input.Hold(Program.Active("ValsaTiaManager/_confirmConvVVVpt/_FavorToVVVPtObj/_plusMinusBh/_plus/_longTouchCb"), 31);
            Tap("ValsaTiaManager/_confirmConvVVVpt/_FavorToVVVPtObj/_exeBtn");
            Assert.True(RoomMenuTests.RunUntil(() => long.Parse(_server.User["user"]["vvv_pt"].ToString()) == points + 5, 300), "5 points");
        }
    }
}
