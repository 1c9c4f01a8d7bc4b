// The start's taps and the engine stand-in's rules that let a player use the screens (issue 16): "name#n" taps the n-th
// of same-named rows and a path not there taps and makes nothing; a list's scroll bar hides its own frame, not the list;
// a rarity emblem holds seven marks; a played animation's end event lets the limited draw start; a held press charges a
// hold-to-charge control for as long as it is held.
using System.Reflection;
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

        [Fact]
        public void The_second_of_two_presents_is_tapped_by_number_and_a_row_not_there_is_neither_tapped_nor_made()
        {
            To("present");
            const string rows = "PresentManager/_present_list0/_obj_list_parent/_obj_parent";
            Transform parent = Program.Active(rows).transform;
            int children = parent.childCount;
            Assert.Null(Program.Active(rows + "/Set2(Clone)(Clone)#3/_btn_receive"));
            Assert.Null(Program.Active(rows + "/no_such_row"));
            Assert.Equal(children, parent.childCount);
            // The newest present is listed first: the second row is the older one, present 1.
            Tap(rows + "/Set2(Clone)(Clone)#2/_btn_receive");
            Assert.True(RoomMenuTests.RunUntil(() => _server.ShopState()["present"].AsObject().Count == 1, 300));
            Assert.NotNull(_server.ShopState()["present"]["2"]);
        }

        [Fact]
        public void A_list_whose_rows_fit_hides_its_bars_frame_and_keeps_its_rows()
        {
            To("chara_list");
            GameObject list = Program.Active("ConditionManager/_list");
            Assert.NotNull(list);
            Assert.NotNull(Program.Active("ConditionManager/_list/_obj_parent/use_icon_obj(Clone)#2"));
            Transform frame = list.GetComponent<ScrollControlList>().GetBar().transform.parent;
            Assert.Equal("_bar_frame", frame.name);
            Assert.False(frame.gameObject.activeSelf);
        }

        [Fact]
        public void A_characters_detail_shows_its_rarity_on_one_of_the_emblems_seven_marks()
        {
            To("chara_list");
            object detail = typeof(ConditionManager).GetField("_detail", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(Program.Active("ConditionManager").GetComponent<ConditionManager>());
            int exceptions = Engine.Exceptions;
            Tap("ConditionManager/_list/_obj_parent/use_icon_obj(Clone)#2");
            Engine.Run(60);
            Assert.Equal(exceptions, Engine.Exceptions);
            RarityEmblem emblem = (RarityEmblem)typeof(ConditionCharaDetail).GetField("_rarity", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(detail);
            GameObject[] marks = (GameObject[])typeof(RarityEmblem).GetField("_obj_rarity", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(emblem);
            Assert.Equal(7, marks.Length);
            // The second row is the seed's second character, of rarity 2.
            for (int i = 0; i < marks.Length; i++) Assert.Equal(i == 1, marks[i].activeSelf);
        }

        [Fact]
        public void The_limited_draw_is_sent_once_its_opening_animation_has_ended()
        {
            To("ownerroom");
            _server.ShopState()["first_scout"] = false;   // the beginner draw taken (until then the list holds only it)
            Tap("OwnerRoomManager/_onwerRoomBh/_btnScout");
            Engine.Run(300);
            Tap("GachaManager/_button_next");
            Engine.Run(100);
            Tap("GachaManager/_obj_parent/GachaUnitShiratori(Clone)/right/offset/button_type1/btn_1");
            Tap("GachaManager/_confirm_gacha/_button_buy");
            Assert.True(RoomMenuTests.RunUntil(() => (int?)_server.ShopState()["shiratori_count"] == 1, 3000), "the limited draw was sent");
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
