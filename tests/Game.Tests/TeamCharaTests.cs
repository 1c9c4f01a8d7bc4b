// The team edit, half-time and skill mixer screens as the start joins them (the
// boot once, then each screen through "_common" and the title), and the rules they rest on: a deck is saved on leave
// only when it changed, the auto line-up over the seeded squad, the facility upgrade levels, costs and times that StdManage reads
// from the manage data, the skill mixer's mix and its chance (the facilities' actions and the boards: FacilityTests).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameLib;
using Manage;
using Start;
using Team;
using UnityEngine;
using Xunit;
using static Game.Tests.NewPlayer;

namespace Game.Tests
{
	[Collection("engine")]
	public class TeamCharaTests
	{
		static GameServer.Server server;
		static string root;
		static string last;
		static bool listening;

		// The screen as the start reaches it (after the boot, the first time): "_common" sets the game's systems up,
		// goes on to the title, and the screen is loaded from there.
		static T Open<T>(string scene, bool started = true) where T : CommonManager
		{
			Boot();
			SeedDeck();
			// Another test class may have run in between, with its own server and data folder.
			Application.dataRoot = root;
			Common.DomainServerURL = server.Url;
			SceneTable.Fill();
			Application.LoadLevel("_common");
			Assert.True(RunUntil(() => Application.loadedLevelName == "title", 6000), "the title is reached");
			Engine.Exceptions = 0;
			last = "";
			// as the start loads it (the fade makes it the game's active screen)
			FadeManager.GetInstance().LoadLevel(scene);
			Assert.True(RunUntil(() => Application.loadedLevelName == scene && (Started() || !started && CommonManager.Instance is T), 6000), scene + " starts " + CommonManager.Instance + " " + Engine.Exceptions + " " + Application.loadedLevelName + last);
			Engine.Run(120);
			return (T)CommonManager.Instance;
		}

		// The first time, the tests' server is made and the game boots from the splash as a new player (title, terms,
		// download, caution) into a data folder of its own.
		static void Boot()
		{
			if (!listening) Application.logMessageReceived += (c, st, t) => { if (t == LogType.Exception) last += c + "\n"; };
			listening = true;
			if (server == null)
			{
				server = new GameServer.Server();
				server.Start();
				root = Path.Combine(Path.GetTempPath(), "team-chara-tests-" + Guid.NewGuid().ToString("N"));
				Engine.Reset();
				Application.dataRoot = root;
				Common.DomainServerURL = server.Url;
				SceneTable.Fill();
				UserData.DeleteUserData();
				GameMgr.FreeInstance();		// a rule test before may have made one outside any scene
				Engine.Build(SceneTable.First);
				Assert.True(NewPlayer.ToOwnerRoom(), "the boot reaches the owner room " + Application.loadedLevelName + last);
			}
		}

		// Deck 1 as the seed has it (a test before may have saved another): the first eleven players start, the next
		// three sit on the bench.
		static void SeedDeck()
		{
			var deck = server.User["boot"]["deck_data"]["1"];
			for (int i = 0; i < 11; i++) deck["member_list"][i.ToString()] = i + 1;
			for (int i = 0; i < 3; i++) deck["bench_list"][i.ToString()] = 12 + i;
		}

		static string Members(Deck2.DeckData deck)
		{
			return string.Join(",", deck._member_list);
		}

		// A tap as the start gives it: "name#n" is the n-th active object of that name among its siblings.
		static void TapNth(string path)
		{
			GameObject target = Program.Active(path);
			Assert.True(target != null, "no active object " + path + last);
			Input.Tap(target);
			RunUntil(() => false, 30);
		}

		const string Pitch = "TeamSelectManager/_teamSelector/edit_change/_teamSelectList0/";
		const string LeaveByFooter = "MenuVer5Canvas(Clone)/HiddenFooterCommon(Clone)/bar_black/footerButton_ownerroom";

		// The team edit by its buttons: the first starter and the second bench player swapped in position change mode
		// (a second tap on the chosen player swaps nothing), undone and redone; the auto line-up by shoot (preset 3:
		// the forward places first, then midfield, defence, goal and the bench, over the squad with the two players
		// outside the decks) and the 4-3-3 formation; leaving by the footer sends deck 1 alone. Then, with a player drawn
		// new (seven players outside the deck), the list dragged on its camera from its sixth row's place onto its first's
		// (held at its end) shows its seventh row, whose player (none of the six shown before) takes the first starter's
		// place and is sent on leave.
		[Fact]
		public void Team_edit_by_its_buttons_swaps_undoes_lines_up_by_shoot_and_saves_the_formation_on_leave()
		{
			TeamSelectManager team = Open<TeamSelectManager>("team_edit");
			var decks = Field<Dictionary<int, Deck2.DeckData>>(team, "_userDeckDataList");
			server.LastDeckUpdate = null;
			TapNth(Pitch + "_formationPosRoot/TeamCharaUnit(Clone)#1");
			// its player's detail shows the condition's mark (Aoi, 30: red, the sixth)
			TapNth("TeamSelectManager/_rightSelectCharaDetail/_btnDetail");
			Assert.NotNull(Program.Active("TeamSelectManager/_charaDetailWindow/_obj_condition_max5"));
			TapNth("TeamSelectManager/_charaDetailWindow/Confirm/Close");
			TapNth("TeamSelectManager/_btnPosChange");
			TapNth(Pitch + "_formationPosRoot/TeamCharaUnit(Clone)#1");
			Assert.Equal("1,2,3,4,5,6,7,8,9,10,11", Members(decks[1]));
			TapNth(Pitch + "_benchCharaObj/member1");
			Assert.Equal("13,2,3,4,5,6,7,8,9,10,11", Members(decks[1]));
			TapNth("TeamSelectManager/_btnUndo");
			Assert.Equal("1,2,3,4,5,6,7,8,9,10,11", Members(decks[1]));
			TapNth("TeamSelectManager/_btnRedo");
			Assert.Equal(new[] { 12, 1, 14 }, decks[1]._bench_list.GetRange(0, 3));
			TapNth("TeamSelectManager/_btnPosChangeEnd");

			// shoot: 1 (60), 4 (57), 7 (54), 10 (51), 3001 (50, more once levelled up), 13 (48), 2 (45), 3002 (44), 5 (42),
			// 3 (40), 8 (39), 6 (37), 11 (36), 9 ...: the two best shooters up front, the eleventh in goal
			TapNth("TeamSelectManager/_listAutoEdit/_obj_parent/AutoEditOne(Clone)#3/_btnEdit");
			Assert.Equal(new[] { 1, 4 }, decks[1]._member_list.GetRange(9, 2));
			Assert.Equal(8, decks[1]._member_list[0]);
			Assert.Equal(new[] { 6, 11, 9 }, decks[1]._bench_list.GetRange(0, 3));
			string lined_up = Members(decks[1]);
			TapNth("TeamSelectManager/_listFormation/_obj_parent/FormationOne(Clone)#2/_btnSelect");
			Assert.Equal(2, decks[1]._formation_id);

			TapNth(LeaveByFooter);
			Assert.True(RunUntil(() => server.LastDeckUpdate != null && Application.loadedLevelName == "ownerroom", 3000), "exe_update_deck is sent on leave " + last);
			var sent = LitJson.JsonMapper.ToObject(server.LastDeckUpdate["deck_data_list"]);
			Assert.Equal(1, sent.Count);
			Assert.Equal("1", (string)sent["0"]["deck_id"]);
			Assert.Equal("2", (string)sent["0"]["formation_id"]);
			Assert.Equal(lined_up, (string)sent["0"]["deck_man_id_ary"]);
			Assert.Equal(2, (int)server.User["boot"]["deck_data"]["1"]["formation_id"]);
			Assert.Equal(0, Engine.Exceptions);

			RunUntil(() => Started());
			var held = new List<int>(GameMgr.GetInstance().GetCharaDataArray().Keys);
			DrawUntilNew(held.Count);
			decks = Field<Dictionary<int, Deck2.DeckData>>(Open<TeamSelectManager>("team_edit"), "_userDeckDataList");
			server.LastDeckUpdate = null;
			TapNth(Pitch + "_formationPosRoot/TeamCharaUnit(Clone)#1");
			TapNth("TeamSelectManager/_btnTeamEdit");
			const string Row = "TeamSelectManager/_list/_obj_parent/ListOne2(Clone)(Clone)#";
			var shown = Array.ConvertAll(new[] { 1, 2, 3, 4, 5, 6 }, n => Field<StdChara.CharaDataEx>(Program.Active(Row + n).GetComponent<TeamCharaListDetail>(), "_chara_data")._man_id);
			Input.Drag(Program.Active("TeamSelectManager/_listCamera"), Program.Active(Row + 1), Camera.main.WorldToScreenPoint(Program.Active(Row + 6).transform.position));
			var in_deck = new List<int>(decks[1]._member_list);
			in_deck.AddRange(decks[1]._bench_list);
			int seventh = Array.FindIndex(new[] { 1, 2, 3, 4, 5, 6 }, n => Program.Active(Row + n)?.GetComponent<ScrollControlListObject>().index == 6) + 1;
			TapNth(Row + seventh + "/_btn_change");
			int placed = decks[1]._member_list[0];
			Assert.DoesNotContain(placed, in_deck);
			Assert.DoesNotContain(placed, shown);
			TapNth("MenuVer5Canvas(Clone)/HiddenFooterCommon(Clone)/bar_black/footerButton_back");
			TapNth(LeaveByFooter);
			Assert.True(RunUntil(() => server.LastDeckUpdate != null, 3000), "exe_update_deck is sent on leave " + last);
			Assert.StartsWith(placed + ",", (string)LitJson.JsonMapper.ToObject(server.LastDeckUpdate["deck_data_list"])["0"]["deck_man_id_ary"]);
			Assert.Equal(0, Engine.Exceptions);
			// The players drawn leave again: the class's other screens show the seed's squad.
			foreach (int drawn in new List<int>(GameMgr.GetInstance().GetCharaDataArray().Keys))
			{
				if (held.Contains(drawn)) continue;
				GameMgr.GetInstance().GetCharaDataArray().Remove(drawn);
				server.User["boot"]["chara_data"].AsObject().Remove(drawn.ToString());
			}
		}

		// The scout's draws, from the owner room, until one brings a player the user did not hold: the beginner draw (a
		// new user has only it listed), then ten-draws, each result closed.
		static void DrawUntilNew(int held)
		{
			TapNth("OwnerRoomManager/_onwerRoomBh/_btnScout");
			RunUntil(() => Application.loadedLevelName == "scout" && Started());
			TapNth("GachaManager/_obj_parent/GachaUnitHina(Clone)/right/offset/button_type1/btn_1");
			TapNth("GachaManager/_confirm_gacha/_button_buy");
			RunUntil(() => Application.loadedLevelName == "scout_first" && Started());
			foreach (string button in new[] { "_buttonStart", "_buttonOK", "_buttonFade" })
			{
				RunUntil(() => Program.Active("ScoutFirstProduction/" + button) != null);
				TapNth("ScoutFirstProduction/" + button);
			}
			for (int i = 0; i < 6 && GameMgr.GetInstance().GetCharaDataArray().Count == held; i++)
			{
				RunUntil(() => Application.loadedLevelName == "scout_result_0505" && Started());
				TapNth("ScoutResultManager/_compList/_closeBtn");
				RunUntil(() => Application.loadedLevelName == "scout" && Started());
				TapNth("GachaManager/_obj_parent/GachaUnitNormal(Clone)/right/offset/button_type2/btn_10");
				TapNth("GachaManager/_confirm_gacha/_button_buy");
			}
		}

		// A swap undone leaves the deck as it was: leaving sends nothing.
		[Fact]
		public void Team_edit_sends_nothing_on_leave_when_the_swap_was_undone()
		{
			Open<TeamSelectManager>("team_edit");
			server.LastDeckUpdate = null;
			TapNth(Pitch + "_formationPosRoot/TeamCharaUnit(Clone)#1");
			TapNth("TeamSelectManager/_btnPosChange");
			TapNth(Pitch + "_formationPosRoot/TeamCharaUnit(Clone)#2");
			TapNth("TeamSelectManager/_btnUndo");
			TapNth(LeaveByFooter);
			Assert.True(RunUntil(() => Application.loadedLevelName == "ownerroom" && Started(), 3000), "the owner room is reached " + last);
			Assert.Null(server.LastDeckUpdate);
			Assert.Equal(0, Engine.Exceptions);
		}

		// The formation button given another formation (4-4-2 is 1, 4-3-3 is 2) shows that one and sets the deck on it.
		[Fact]
		public void The_formation_button_shows_the_formation_it_sets()
		{
			TeamSelectManager team = Open<TeamSelectManager>("team_edit");
			var decks = Field<Dictionary<int, Deck2.DeckData>>(team, "_userDeckDataList");
			int other = 3 - decks[1]._formation_id;
			TeamBtnFormation btn = new GameObject("_btnFormation") { placeholder = true }.AddComponent<TeamBtnFormation>();
			btn.Init(decks[1]._formation_id);
			btn.SetData(other);
			Assert.Equal(other, decks[1]._formation_id);
			Assert.Equal(other == 1 ? "4-4-2" : "4-3-3", Field<TextUnit>(btn, "_formation_text")._text);
			Assert.Equal(0, Engine.Exceptions);
		}

		// A player's screen from the players' list: the first visit plays the introduction; the player is levelled up
		// by two exp balls (the count's plus stops at the two held) and takes a skill in its empty slot, whose param
		// bonus the status then shows; the other
		// player, with no exp ball left, is offered none.
		[Fact]
		public void A_players_screen_levels_the_player_up_by_exp_items_and_equips_a_skill()
		{
			Boot();
			server.SetItemNum("301", 2);
			server.SetItemNum("201", 1);
			Open<ConditionManager>("chara_list");
			TapNth("ConditionManager/_list/_obj_parent/use_icon_obj(Clone)#15");
			Assert.False(Program.Active("ConditionManager/_sort_panel") != null, "the detail hides the sort button's panel");
			Assert.NotNull(Program.Active("ConditionManager/_detail"));
			ToPlayersScreen();
			Assert.True((int)server.User["boot"]["scenario_user"]["90010004"]["read_flg"] == 1, "the introduction was played");
			Assert.Equal(3001, GameMgr.GetInstance().GetCharaData(StdChara._man_id)._chara_id);

			TapNth(Footer + "footerButton_present/button_content");
			Engine.Run(120);
			TapNth("CharaManager/_chara_present/_list/_obj_parent/CharaItemUnit(Clone)/_button_use");
			TapNth("DialogCharaPresent(Clone)/_plus_minus/_plus_minus/_plus/_longTouchCb");
			TapNth("DialogCharaPresent(Clone)/_plus_minus/_plus_minus/_plus/_longTouchCb");
			TapNth("DialogCharaPresent(Clone)/_button_present_multi");
			Assert.True(RunUntil(() => Program.Active("DialogCharaResult(Clone)") != null, 600), "the result shows " + last);
			Assert.Equal(3, GameMgr.GetInstance().GetCharaData(21)._lv);
			Assert.Equal(53, (int)server.User["boot"]["chara_data"]["21"]["shoot"]);
			Assert.Equal(0, server.ItemNum("301"));
			TapNth("DialogCharaResult(Clone)/_button_close");
			TapNth("MenuVer5Canvas(Clone)/HiddenFooterCommon(Clone)/bar_black/footerButton_back");

			TapNth(Footer + "footerButton_skill/button_content");
			// the skill screen's counters: the gold and hearts held
			Assert.Equal(((int)server.User["user"]["gold"]).ToString("#,0"), Program.Active("CharaManager/_chara_skill/_num_g/_textUnit").GetComponent<TextUnit>()._text);
			Assert.Equal(server.ItemNum("1").ToString("#,0"), Program.Active("CharaManager/_chara_skill/_skill_status/_token/_textUnit").GetComponent<TextUnit>()._text);
			TapNth("CharaManager/_chara_skill/_skill_status/_skill_frame1/_obj_empty/_button_equip");
			TapNth("CharaManager/_chara_skill/_skill_equip/_list/_obj_parent/CharaSkillEquipUnit(Clone)#1/_button0");
			TapNth("DialogCharaSkillEquip(Clone)/_button_equip_after");
			Assert.True(RunUntil(() => GameMgr.GetInstance().GetCharaData(21)._lern_skill[0]._skill_id == 101, 600), "the skill is equipped " + last);
			Assert.Equal("Shoot up 1", Program.Active("CharaManager/_chara_skill/_skill_status/_skill_frame1/_obj_equip/_text_skill_name").GetComponent<TextUnit>()._text);
			// back on the status tab: the skill's shoot +3 (its master) shows, in the total too
			TapNth("MenuVer5Canvas(Clone)/HiddenFooterCommon(Clone)/bar_black/footerButton_back");
			Assert.Equal("+3", Program.Active("CharaManager/_chara_status/_status_info/_param/_text_param_skill0").GetComponent<TextUnit>()._text);
			Assert.Equal("56", Program.Active("CharaManager/_chara_status/_status_info/_param/_text_param_total0").GetComponent<TextUnit>()._text);
			// the skill tab opened again shows its frames, not the equip list
			TapNth(Footer + "footerButton_skill/button_content");
			Assert.True(Program.Active("CharaManager/_chara_skill/_skill_equip") == null && Program.Active("CharaManager/_chara_skill/_skill_status/_skill_frame1") != null);

			// the other player: no exp ball to give
			var present = Field<Chara.CharaPresent>(CommonManager.Instance, "_chara_present");
			present.UpdateItemList(22);
			Assert.Empty(Field<List<ItemManager.ItemData>>(present, "_item_list"));
			Assert.Equal(0, Engine.Exceptions);
		}

		const string Footer = "MenuVer5Canvas(Clone)/HiddenFooter_chara(Clone)/bar_black/buttons/";

		// The player's screen from the detail open in the players' list (the first visit plays the introduction, a line a tap).
		static void ToPlayersScreen()
		{
			TapNth("ConditionManager/_detail/_button_chara");
			for (int i = 0; i < 50 && !(Application.loadedLevelName == "chara" && Started()); i++)
			{
				if (Program.Active("AdvManager/_message") != null && Started()) Input.Tap(Program.Active("AdvManager/_message"));
				RunUntil(() => false, 60);
			}
			Assert.True(Application.loadedLevelName == "chara" && Started(), "the players' screen is reached " + Application.loadedLevelName + " " + Started() + last);
		}

		// A player's screen as the player reaches it: the players list's row, its detail's button, the introduction.
		static void ToPlayer(int row)
		{
			Open<ConditionManager>("chara_list");
			TapNth("ConditionManager/_list/_obj_parent/use_icon_obj(Clone)#" + row);
			ToPlayersScreen();
		}

		static string Text(string path)
		{
			Assert.True(Program.Active(path) != null, "no active object " + path + last);
			return Program.Active(path).GetComponent<TextUnit>()._text;
		}

		static int Kept(int man_id, string key)
		{
			return (int)server.User["boot"]["chara_data"][man_id.ToString()][key];
		}

		// A favourite mark is kept when its screen is left: Aoi's, turned on her status screen (exe_chara_favorite), and
		// Beni's, turned in the players' list's detail (exe_chara_data); a mark turned round to where it was sends nothing.
		[Fact]
		public void Favourite_marks_turned_on_the_players_screen_and_in_the_players_list_are_kept_when_they_are_left()
		{
			Boot();
			int aoi = (Kept(1, "favorite") + 1) % 4, beni = (Kept(2, "favorite") + 1) % 4, chika = Kept(3, "favorite");
			ToPlayer(1);
			TapNth("CharaManager/_chara_status/_button_status_favorite");
			TapNth("MenuVer5Canvas(Clone)/HiddenFooter_chara(Clone)/bar_black/footerButton_charas");
			Assert.True(RunUntil(() => Application.loadedLevelName == "chara_list" && Started(), 3000), "the list is reached " + last);
			Assert.Equal(aoi, Kept(1, "favorite"));
			TapNth("ConditionManager/_list/_obj_parent/use_icon_obj(Clone)#2");
			TapNth("ConditionManager/_detail/_favorite");
			TapNth("ConditionManager/_detail/_button_close");
			TapNth("ConditionManager/_list/_obj_parent/use_icon_obj(Clone)#3");
			for (int i = 0; i < 4; i++) TapNth("ConditionManager/_detail/_favorite");
			TapNth("ConditionManager/_detail/_button_close");
			TapNth(LeaveByFooter);
			Assert.True(RunUntil(() => Application.loadedLevelName == "ownerroom" && Started(), 3000), "the owner room is reached " + last);
			Assert.Equal(beni, Kept(2, "favorite"));
			Assert.Equal(chika, Kept(3, "favorite"));
			Assert.Equal(0, Engine.Exceptions);
		}

		// The rental button lends out the player on the screen (its mark replaces the button) and no other.
		[Fact]
		public void The_rental_button_lends_out_the_player_on_the_screen_and_no_other()
		{
			ToPlayer(2);
			TapNth("CharaManager/_chara_status/_button_rental");
			Assert.True(RunUntil(() => Program.Active("CharaManager/_chara_status/_obj_rental") != null, 300), "Beni is lent out " + last);
			Assert.Null(Program.Active("CharaManager/_chara_status/_button_rental"));
			Assert.Equal(2, GameMgr.GetInstance().GetCharaData_fromRental()._man_id);
			foreach (var c in server.User["boot"]["chara_data"].AsObject()) Assert.Equal(c.Key == "2" ? 1 : 0, (int)c.Value["rental"]);
			Assert.Equal(0, Engine.Exceptions);
		}

		// Aoi's training tab lists the user's menus (the newest first): a shoot drill (+10) and a pass drill (+5) picked
		// raise her shoot 60 -> 70 and pass 55 -> 60 as the dialog shows them, the menus used; a shoot drill sold on the
		// sale tab brings its price, 500 G, and the sale pressed again while its effect plays sends nothing more.
		[Fact]
		public void The_training_tab_trains_a_player_by_the_menus_picked_and_sells_a_menu()
		{
			Boot();
			ToPlayer(1);
			const string rows = "CharaManager/_chara_training/_list/_obj_parent/CharaTrainingMenuUnit(Clone)(Clone)#";
			TapNth(Footer + "footerButton_training/button_content");
			Assert.True(RunUntil(() => Program.Active(rows + "4") != null, 600), "the menus are listed " + last);
			TapNth(rows + "1/_obj_training/_button_training_off");
			TapNth(rows + "4/_obj_training/_button_training_off");
			TapNth("CharaManager/_chara_training/_training_btn_obj/btn_sell");
			Assert.Equal("70", Text("DialogCharaTraining(Clone)/_text_param_after0"));
			TapNth("DialogCharaTraining(Clone)/Dialog/btn_submit/btn_submit");
			Assert.True(RunUntil(() => Program.Active("DialogCharaTrainingResult(Clone)/_obj_result_alone") != null, 1200), "the result shows " + last);
			Assert.Equal("60", Text("DialogCharaTrainingResult(Clone)/_obj_result_alone/_text_result_alone_param_after2"));
			Assert.Equal(70, GameMgr.GetInstance().GetCharaData(1)._shoot);
			Assert.Equal(3, server.User["training"]["menu"].AsObject().Count);
			TapNth("DialogCharaTrainingResult(Clone)/_obj_result_alone/_button_result_alone_ok");

			int gold = (int)server.User["user"]["gold"];
			TapNth("CharaManager/_chara_training/_tab_buy1");
			TapNth(rows + "2/_obj_buy/_button_buy_off");
			Assert.Equal("500", Text("CharaManager/_chara_training/_text_total_sale"));
			TapNth("CharaManager/_chara_training/_button_sale");
			int sales = 0;
			var sale = server.Handlers["web/chara/exe_chara_training_buy.php"];
			server.Handlers["web/chara/exe_chara_training_buy.php"] = req => { sales++; return sale(req); };
			Input.Tap(Program.Active("CharaManager/_chara_training/_confirm_buy/_button_buy"));
			Assert.True(RunUntil(() => Program.Active("CharaManager/_chara_training/_confirm_buy/_obj_effect") != null, 600), "the sale's effect plays " + last);
			Input.Tap(Program.Active("CharaManager/_chara_training/_confirm_buy/_button_buy"));
			Assert.True(RunUntil(() => Program.Active("CharaManager/_chara_training/_confirm_buy") == null, 600), "the dialog closes " + last);
			RunUntil(() => false, 30);
			server.Handlers["web/chara/exe_chara_training_buy.php"] = sale;
			Assert.Equal(1, sales);
			Assert.Equal(gold + 500, UserData.GetGold());
			Assert.Equal(2, server.User["training"]["menu"].AsObject().Count);
			Assert.Equal(0, Engine.Exceptions);
		}

		// Dai holds his away kit (favour 0 of 300) besides his base look (favour 400): dressed in it, he wears it (its
		// pass +3: 52 -> 55); the "+" of the favour transfer held past the kit's top moves 300, leaving 100.
		[Fact]
		public void The_appearance_tab_dresses_a_player_in_a_look_held_and_moves_favour_to_it()
		{
			Boot();
			ToPlayer(4);
			const string kit = "CharaManager/_chara_appearance/_list/_obj_parent/CharaAppearanceUnit(Clone)#2/";
			TapNth(Footer + "footerButton_clothes/button_content");
			TapNth(kit + "_button_equip");
			Assert.True(RunUntil(() => GameMgr.GetInstance().GetCharaData(4)._costume == 1 && Program.Active(kit + "_button_used") != null, 600), "Dai wears the kit " + last);
			Assert.Equal(55, GameMgr.GetInstance().GetCharaData(4)._pass);
			TapNth(kit + "_button_transfer");
			Input.Hold(Program.Active("CharaManager/_chara_appearance/_transfer/_obj_favor_to_favor/_favor_plus_minus/_plus_minus/_plus/_longTouchCb"), 200);
			TapNth("CharaManager/_chara_appearance/_transfer/_obj_favor_to_favor/_button_favor_convert");
			Assert.True(RunUntil(() => GameMgr.GetInstance().GetCharaData(4).favor == 100, 600), "the favour moves " + last);
			Assert.Equal(300, GameMgr.GetInstance().GetCharaData(4)._appearance_data["0001"]._favor);
			Assert.Equal(0, Engine.Exceptions);
		}

		// The skill list's sale mode sells skill items for their gold: two "Shoot up 1" (300 G each) bring 600 G, once
		// though the sale is pressed again while its effect plays; a sale of two "Pass up 1" when one is left on the
		// server (used elsewhere) is refused with the server's message.
		[Fact]
		public void The_skill_list_sells_skill_items_held_for_their_gold()
		{
			Boot();
			server.SetItemNum("201", 5);
			server.SetItemNum("202", 2);
			ToPlayer(1);
			const string skill = "CharaManager/_chara_skill/", rows = skill + "_skill_equip/_list/_obj_parent/CharaSkillEquipUnit(Clone)#";
			TapNth(Footer + "footerButton_skill/button_content");
			TapNth(skill + "_skill_status/_skill_frame0/_obj_equip/_button_remove");
			Assert.True(RunUntil(() => Program.Active(rows + "2") != null, 600), "the skills are listed " + last);
			TapNth(skill + "_button_mode_buy");
			int gold = (int)server.User["user"]["gold"];
			TapNth(rows + "1/_obj_buy/_button_buy");
			TapNth(skill + "_confirm_buy/_obj_select_num/_plus_minus/_plus_minus/_plus/_longTouchCb");
			TapNth(skill + "_confirm_buy/_obj_select_num/_button_select_num");
			Assert.Equal("600", Text(skill + "_confirm_buy/_obj_buy_confirm/_text_buy_total_price"));
			Input.Tap(Program.Active(skill + "_confirm_buy/_obj_buy_confirm/_button_buy"));
			Assert.True(RunUntil(() => Program.Active(skill + "_confirm_buy/_obj_effect") != null, 600), "the sale's effect plays " + last);
			Input.Tap(Program.Active(skill + "_confirm_buy/_obj_buy_confirm/_button_buy"));
			Assert.True(RunUntil(() => Program.Active(skill + "_confirm_buy") == null, 600), "the dialog closes " + last);
			RunUntil(() => false, 30);
			Assert.Equal(gold + 600, UserData.GetGold());
			Assert.Equal(3, server.ItemNum("201"));

			TapNth(rows + "2/_obj_buy/_button_buy");
			server.SetItemNum("202", 1);
			TapNth(skill + "_confirm_buy/_obj_select_num/_plus_minus/_plus_minus/_plus/_longTouchCb");
			TapNth(skill + "_confirm_buy/_obj_select_num/_button_select_num");
			TapNth(skill + "_confirm_buy/_obj_buy_confirm/_button_buy");
			Assert.True(RunUntil(() => Program.Active("ErrorPanelGeneral-purpose(Clone)") != null, 600), "the sale is refused " + last);
			Assert.Equal("Not enough of this skill to sell.", Field<TextUnit>(Program.Active("ErrorPanelGeneral-purpose(Clone)").GetComponent<ErrorPanelGeneralPurpose>(), "_msg")._text);
			Assert.Equal(gold + 600, (int)server.User["user"]["gold"]);
			Assert.Equal(0, Engine.Exceptions);
		}

		// How many exp balls (100 exp each) a player may take: no more than are held, none without one, and no more
		// than the exp to the top level (lv 30: 2900 exp) needs.
		[Fact]
		public void Exp_items_are_usable_up_to_those_held_and_the_exp_to_the_top_level()
		{
			Boot();
			ItemManager.ItemData ball = ItemManager.GetItemData(301);
			StdChara.CharaDataEx player = new StdChara.CharaDataEx { _max_lv = 30, _exp = 0 };
			Assert.Equal(2, ItemManager.GetUseNum(ball, player, 2));
			Assert.Equal(0, ItemManager.GetUseNum(ball, player, 0));
			player._exp = 2850;
			Assert.Equal(1, ItemManager.GetUseNum(ball, player, 2));
			player._exp = 2900;
			Assert.Equal(0, ItemManager.GetUseNum(ball, player, 2));
		}

		// The players' book lists the players met, the twenty held with their names, by name; a player not held (Fay)
		// opens no detail, a held one opens hers and the next button goes on to the next.
		[Fact]
		public void The_players_book_lists_the_players_held_and_opens_their_detail()
		{
			PlayersbookManager book = Open<PlayersbookManager>("players_book");
			Assert.Equal("(登録選手 20/21)", Field<TextUnit>(book, "_text_num")._text);
			TapNth("PlayersbookManager/_list/_obj_parent/PlayersbookUnit(Clone)#8");
			Engine.Run(60);
			Assert.Null(Program.Active("MenuVer5Canvas(Clone)/HiddenFooter_playersbook(Clone)"));
			TapNth("PlayersbookManager/_list/_obj_parent/PlayersbookUnit(Clone)#1");
			Engine.Run(120);
			Assert.Equal("Aoi", Program.Active("PlayersbookManager/_detail/_text_nickname").GetComponent<TextUnit>()._text);
			TapNth("PlayersbookManager/_detail/_button_status_chara_next");
			Engine.Run(120);
			Assert.Equal("Beni", Program.Active("PlayersbookManager/_detail/_text_nickname").GetComponent<TextUnit>()._text);
			Assert.Equal(0, Engine.Exceptions);
		}

		[Fact]
		public void Half_time_lists_the_starters_of_the_match()
		{
			HarfTimeEditManager half = Open<HarfTimeEditManager>("league_game_halftime");
			var starters = Field<List<StdChara.CharaDataEx>>(half, "_league_deck_data");
			Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 }, starters.ConvertAll(c => c._man_id));
			Assert.Equal(0, Engine.Exceptions);
		}

		// The skill mixer with two level-1 skills held, three of one and two of the other: all five chosen (a mix takes
		// five materials; each "+" pressed), the mix dialog opened by the mix button.
		static SkillMixerDialogComposition MixDialog()
		{
			server.SetItemNum("201", 3);
			server.SetItemNum("202", 2);
			SkillMixer.SkillMixerManager mixer = Open<SkillMixer.SkillMixerManager>("skill_mixer");
			foreach (GameObject row in Field<ScrollControlList>(mixer, "_scroll_list").GetObjectList())
			{
				SkillMixer.SkillCompositionUnit unit = row.GetComponent<SkillMixer.SkillCompositionUnit>();
				for (int i = 0; i < (unit.GetSkillData()._skill_id == 101 ? 3 : 2); i++)
				{
					Input.Tap(Field<ButtonAction>(unit.GetPlusMinusBehaviour(), "_plusBtn").gameObject);
					Engine.Run(10);
				}
			}
			Input.Tap(Field<ButtonAction>(mixer, server.SkillMixerFreeNum > 0 ? "_mix_btn" : "_mix_btn_pay").gameObject);
			Engine.Run(60);
			Assert.True(Field<SkillMixerDialogComposition>(mixer, "_composition_dialog").gameObject.activeSelf, "the mix dialog opens " + last);
			return Field<SkillMixerDialogComposition>(mixer, "_composition_dialog");
		}

		// The chance of a mix: base x the materials' total level x 100 / the rate of the result's level; five level-1
		// skills (shoot and pass) make the level-2 shoot-and-pass skill: 2 x 5 x 100 / 20 = 50%. Today's free mix needs
		// no hearts.
		[Fact]
		public void Skill_mixer_shows_the_chance_of_a_mix()
		{
			Boot();
			server.SkillMixerFreeNum = 1;
			SkillMixerDialogComposition dialog = MixDialog();
			Assert.Equal("50.0%", Field<TextUnit>(dialog, "_success_rate_text")._text);
			Assert.Equal("Shoot and pass up 2", Field<TextUnit>(dialog, "_get_skill_name_text")._text);
			Assert.False(Field<ButtonAction>(dialog, "_use_mix_btn")._invalid_flg);
			Assert.Equal(0, Engine.Exceptions);
		}

		// With no free mix left, a mix costs 10 hearts a level of the materials (50): with fewer hearts its button is
		// disabled.
		[Fact]
		public void Skill_mixer_with_too_few_hearts_disables_the_mix()
		{
			Boot();
			int hearts = server.ItemNum("1");
			server.SkillMixerFreeNum = 0;
			server.SetItemNum("1", 49);
			try
			{
				SkillMixerDialogComposition dialog = MixDialog();
				Assert.Equal("50.0%", Field<TextUnit>(dialog, "_success_rate_text")._text);
				Assert.True(Field<ButtonAction>(dialog, "_use_mix_btn")._invalid_flg);
				Assert.Equal(0, Engine.Exceptions);
			}
			finally
			{
				server.SkillMixerFreeNum = 1;
				server.SetItemNum("1", hearts);
			}
		}

		// The team edit's list by its sort dialog: shoot, lowest first (a second press turns the button's order), puts
		// the players outside the decks by shoot (the four at 20 by their order, then 44 and 50); a sort picked, then
		// the dialog closed by its close button, leaves the list so; the filter FW keeps the forwards alone (Olga, Dana).
		[Fact]
		public void The_sort_dialog_orders_the_team_edits_list_by_the_sort_picked()
		{
			TeamSelectManager team = Open<TeamSelectManager>("team_edit");
			Func<string> names = () => string.Join(",", Field<List<object>>(Field<ScrollControlList>(team, "_list"), "_object_list").ConvertAll(o => Field<StdChara.CharaDataEx>(o, "_chara_data")._name));
			TapNth(Pitch + "_formationPosRoot/TeamCharaUnit(Clone)#1");
			TapNth("TeamSelectManager/_btnTeamEdit");
			Assert.Equal("Olga,Pia,Quin,Rei,Dana,Eri", names());
			TapNth("TeamSelectManager/_button_sort");
			TapNth("DialogSort(Clone)/_obj_type_team_edit/_team_sort_list4");
			TapNth("DialogSort(Clone)/_obj_type_team_edit/_team_sort_list4");
			TapNth("DialogSort(Clone)/_team_button");
			Assert.Equal("Quin,Rei,Olga,Pia,Eri,Dana", names());
			TapNth("TeamSelectManager/_button_sort");
			TapNth("DialogSort(Clone)/_obj_type_team_edit/_team_sort_list1");
			TapNth("DialogSort(Clone)/_button_close");
			Assert.Equal("Quin,Rei,Olga,Pia,Eri,Dana", names());
			TapNth("TeamSelectManager/_button_sort");
			TapNth("DialogSort(Clone)/_obj_type_team_edit/_team_filter_list1");
			TapNth("DialogSort(Clone)/_team_button");
			Assert.Equal("Olga,Dana", names());
			Assert.Equal(0, Engine.Exceptions);
		}

		// The sort dialogs of the training tab, the skill list and the skill mixer. Aoi's drills (as seeded: the training
		// test may have used and sold some), newest first: type, highest first (a button's first press), puts the pass
		// drill first and the shoot drills last; the filter shoot keeps the three shoot drills. Dana's skill list: value,
		// lowest first (a second press turns the button's order), puts Pass up 1 (+2) before Shoot up 1 (+3), which the
		// type order it starts in (a tie) leaves by skill id; the mixer's: number held, fewest first, puts Pass up 1 (2)
		// before Shoot up 1 (3).
		[Fact]
		public void Sort_dialogs_reorder_the_drills_the_skill_list_and_the_mixers_list_by_the_key_picked()
		{
			Open<ConditionManager>("chara_list");
			server.User["training"] = new GameServer.Server().User["training"].DeepClone();
			TapNth("ConditionManager/_list/_obj_parent/use_icon_obj(Clone)#1");
			ToPlayersScreen();
			const string tab = "CharaManager/_chara_training/", rows = tab + "_list/_obj_parent/CharaTrainingMenuUnit(Clone)(Clone)#";
			Func<string> drills = () => string.Join(",", Enumerable.Range(1, 5).Where(i => Program.Active(rows + i) != null).Select(i => Text(rows + i + "/_text_menu_name").Split(' ')[0]));
			TapNth(Footer + "footerButton_training/button_content");
			Assert.True(RunUntil(() => Program.Active(rows + "5") != null, 600), "the drills are listed " + last);
			Assert.Equal("Shoot,Dribble,Shoot,Pass,Shoot", drills());
			TapNth(tab + "_button_sort");
			TapNth(tab + "_confirm_sort/_sort_list1");
			TapNth(tab + "_confirm_sort/_button");
			Assert.Equal("Pass,Dribble,Shoot,Shoot,Shoot", drills());
			Assert.Equal("種類[▼]", Text(tab + "_text_sort"));
			TapNth(tab + "_button_sort");
			TapNth(tab + "_confirm_sort/_filter_list0");
			TapNth(tab + "_confirm_sort/_button");
			Assert.Equal("Shoot,Shoot,Shoot", drills());
			Assert.Equal(0, Engine.Exceptions);
			Open<ConditionManager>("chara_list");
			server.SetItemNum("201", 3);
			server.SetItemNum("202", 2);
			TapNth("ConditionManager/_list/_obj_parent/use_icon_obj(Clone)#15");
			ToPlayersScreen();
			TapNth(Footer + "footerButton_skill/button_content");
			TapNth("CharaManager/_chara_skill/_skill_status/_skill_frame0/_obj_equip/_button_remove");
			var list = Field<ScrollControlList>(Field<Chara.CharaSkillEquip>(Field<Chara.CharaSkill>(CommonManager.Instance, "_chara_skill"), "_skill_equip"), "_list");
			Func<string> names = () => string.Join(",", (Field<List<GameObject>>(list, "_obj_list") ?? new List<GameObject>()).ConvertAll(o => Field<SkillData>(o.GetComponent<Chara.CharaSkillEquipUnit>(), "_skill_data")._skill_name));
			Assert.True(RunUntil(() => names() == "Shoot up 1,Pass up 1", 600), "the skills are listed: " + names() + last);
			// the dialog's fourth key (the skill list's value, the mixer's number held), lowest first, decided
			Action<string, string> fourthKeyLowestFirst = (button, dialog) => { TapNth(button); TapNth(dialog + "_sort_list3"); TapNth(dialog + "_sort_list3"); TapNth(dialog + "_button"); };
			fourthKeyLowestFirst("CharaManager/_chara_skill/_skill_equip/_sort_frame/_button_sort", "DialogSkillSort(Clone)/");
			Assert.Equal("Pass up 1,Shoot up 1", names());
			Assert.Equal(0, Engine.Exceptions);
			SkillMixer.SkillMixerManager mixer = Open<SkillMixer.SkillMixerManager>("skill_mixer");
			names = () => string.Join(",", Field<ScrollControlList>(mixer, "_scroll_list").GetObjectList().ConvertAll(o => o.GetComponent<SkillMixer.SkillCompositionUnit>().GetSkillData()._skill_name));
			Assert.Equal("Shoot up 1,Pass up 1", names());
			fourthKeyLowestFirst("SkillMixerManager/_sort_btn", "SkillMixerManager/_sort_dialog/");
			Assert.Equal("Pass up 1,Shoot up 1", names());
			Assert.Equal(0, Engine.Exceptions);
		}

	}

	// The rules the management screen rests on, from the manage data as StdManage reads it (a class of its own: its
	// static data stays out of the screens' runs above).
	[Collection("engine")]
	public class TeamCharaRuleTests
	{
		// The manage data as get_manage_data answers it: each facility at a level, three master levels a facility.
		static Dictionary<string, object> ManageReply(int company_lv)
		{
			var build = new Dictionary<string, object>();
			var deck = new Dictionary<string, object>();
			var base_data = new Dictionary<string, object>();
			for (int type = 0; type < 3; type++)
			{
				build[type.ToString()] = new Dictionary<string, object>
				{
					{ "type", type }, { "lv", type == 0 ? company_lv : 1 }, { "staff_num", 1 }, { "release_lv", 1 },
					{ "build_start_time", "" }, { "update_time", "" }, { "rest_time", 0 },
				};
				deck[type.ToString()] = new Dictionary<string, object> { { "type", type }, { "man_id", 1 }, { "chara_man_id", -1 } };
				for (int lv = 1; lv <= 3; lv++)
				{
					base_data[(type * 3 + lv - 1).ToString()] = new Dictionary<string, object>
					{
						{ "type", type }, { "lv", lv }, { "need_gold", 1000 * lv + type }, { "img", "" }, { "base_val", lv },
						{ "extend_flg", lv == 2 ? 1 : 0 }, { "build_time", 600 * lv }, { "speed_use_num", lv },
					};
				}
			}
			return new Dictionary<string, object>
			{
				{ "manage_build_user_data", build }, { "manage_deck_data", deck },
				{ "user_chara_data", new Dictionary<string, object>() },
				{ "manage_build_base_data", base_data },
			};
		}

		static void LoadManage(int company_lv)
		{
			StdManage.initManageAppData();
			StdManage.initManageDBData();
			StdManage.setManageDBData(ManageReply(company_lv));
		}

		[Fact]
		public void UpgradeCostAndTimeAreTheNextLevelsRow()
		{
			LoadManage(1);
			var now = StdManage.getManageBuildDataList(0);
			var next = StdManage.getManageBuildDataList(1);

			// one row a facility, in type order
			Assert.Equal(new[] { 0, 1, 2 }, now.ConvertAll(d => d._type));
			Assert.Equal(1, now[0]._lv);
			Assert.Equal(2, next[0]._lv);
			Assert.Equal(2000, next[0]._need_gold);
			Assert.Equal(1200, next[0]._build_time);
			Assert.Equal(2001, next[1]._need_gold);
		}

		[Fact]
		public void AtTheTopLevelTheNextLevelIsTheTopLevel()
		{
			LoadManage(3);
			Assert.Equal(3, StdManage.getManageBuildMaxLvData(0));
			var next = StdManage.getManageBuildDataList(1);
			Assert.Equal(3, next[0]._lv);
			Assert.Equal(3000, next[0]._need_gold);
		}

		[Fact]
		public void StaffPlacesOpenAtTheLevelsMarkedForExtension()
		{
			LoadManage(1);
			var extend = StdManage.getManageBuildStaffExtendLvData(1);
			Assert.Single(extend);
			Assert.Equal(2, extend[0]._lv);
		}
		// ManageManager's upgrade check: the next level's cost against the user's gold, and no upgrade at the top level.
		static bool CanUpgradeCompany(long gold)
		{
			BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
			typeof(ManageManager).GetField("_mg_manage_base_data", flags).SetValue(null, StdManage.getManageBuildDataList(0)[0]);
			typeof(ManageManager).GetField("_mg_next_manage_base_data", flags).SetValue(null, StdManage.getManageBuildDataList(1)[0]);
			typeof(UserData).GetMethod("SetVal", flags).Invoke(null, new object[] { UserData.KEY_GOLD, gold });	// the user's gold only
			typeof(ManageManager).GetMethod("fnc_chkManageExtend", flags).Invoke(null, null);
			return StdManage.getAppManageExtendFlg();
		}

		[Fact]
		public void A_facility_upgrades_only_when_the_gold_covers_the_next_levels_cost_and_not_past_the_top()
		{
			LoadManage(1);
			Assert.True(CanUpgradeCompany(2000));
			Assert.False(CanUpgradeCompany(1999));

			LoadManage(3);
			Assert.False(CanUpgradeCompany(1000000));
		}
	}
}
