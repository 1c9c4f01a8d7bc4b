// The management, treatment, expedition, skill mixer and board screens' actions as the start joins them (the boot once,
// then each screen through "_common" and the title, then the screen's own taps), with what the server keeps of them,
// and the checks they rest on: a cure without the hearts, a mix short of materials, a node costing more than
// the points held (the upgrade the gold does not cover: TeamCharaRuleTests).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json.Nodes;
using GameLib;
using Start;
using UnityEngine;
using Xunit;
using static Game.Tests.NewPlayer;

namespace Game.Tests
{
	[Collection("engine")]
	public class FacilityTests
	{
		static GameServer.Server server;
		static string root;
		static string last;

		// The first time, the tests' server is made and the game boots from the splash as a new player into a data folder
		// of its own.
		static void Boot()
		{
			if (server != null) return;
			Application.logMessageReceived += (c, st, t) => { if (t == LogType.Exception) last += c + "\n"; };
			server = new GameServer.Server();
			server.Start();
			root = Path.Combine(Path.GetTempPath(), "facility-tests-" + Guid.NewGuid().ToString("N"));
			Engine.Reset();
			Application.dataRoot = root;
			Common.DomainServerURL = server.Url;
			SceneTable.Fill();
			UserData.DeleteUserData();
			GameMgr.FreeInstance();
			Engine.Build(SceneTable.First);
			Assert.True(ToOwnerRoom(), "the boot reaches the owner room " + Application.loadedLevelName + last);
		}

		// The screen as the start reaches it: "_common" sets the game's systems up, goes on to the title, and the screen
		// is loaded from there.
		static T Open<T>(string scene) where T : CommonManager
		{
			Application.dataRoot = root;
			Common.DomainServerURL = server.Url;
			SceneTable.Fill();
			Application.LoadLevel("_common");
			Assert.True(RunUntil(() => Application.loadedLevelName == "title", 6000), "the title is reached");
			Engine.Exceptions = 0;
			last = "";
			FadeManager.GetInstance().LoadLevel(scene);	// as the start loads it: the game's active screen, ended by the fade
			Assert.True(RunUntil(() => Application.loadedLevelName == scene && Started(), 6000), scene + " starts " + last);
			Engine.Run(120);
			return (T)CommonManager.Instance;
		}

		// The n-th active child (from 0), as the start's "name#n" picks a row.
		static GameObject Child(string path, int n)
		{
			foreach (Transform child in global::Start.Program.Active(path).transform)
			{
				if (child.gameObject.activeSelf && n-- == 0) return child.gameObject;
			}
			return null;
		}

		static string Text(string path)
		{
			return global::Start.Program.Active(path)?.GetComponent<TextUnit>()._text;
		}

		static int Gold() { return int.Parse(server.User["user"]["gold"].ToString()); }

		const string Left = "ManageManager/_left_area/";

		// Every facility at level 1, none being built, and the user's gold.
		static void Manage(int gold)
		{
			Boot();
			foreach (KeyValuePair<string, JsonNode> row in server.User["manage"]["build"].AsObject())
			{
				row.Value["lv"] = 1;
				row.Value["build_start_time"] = null;
				row.Value["build_end_time"] = null;
			}
			server.User["user"]["gold"] = gold;
			Open<Manage.ManageManager>("manage");
			Tap("ManageManager/_manage_select/Company");
			Engine.Run(120);
		}

		// Level 2 costs 4,000 G and takes 1,200 s: the dialog shows the company's symbols of levels 1 and 2 (its sprite
		// sheet's first two), the gold is taken and the company is being built.
		[Fact]
		public void Management_upgrades_a_facility_for_the_next_levels_gold_and_time()
		{
			Manage(10000);
			Tap(Left + "btn_extent(お金が足りてて工事中でない)");
			Assert.Equal("0001", global::Start.Program.Active("ManageManager/_manage_view_dialog/Dialog/before/Symbol").GetComponent<SpriteRenderer>().sprite?.name);
			Assert.Equal("0002", global::Start.Program.Active("ManageManager/_manage_view_dialog/Dialog/after/Symbol").GetComponent<SpriteRenderer>().sprite?.name);
			Tap("ManageManager/_manage_view_dialog/Dialog/manage_btn");
			Assert.True(RunUntil(() => server.User["manage"]["build"]["0"]["build_end_time"] != null, 600), "exe_manage_extend " + last);
			Assert.Equal(6000, Gold());
			Assert.True(RunUntil(() => global::Start.Program.Active(Left + "manage_type(３つから１つを選択)/company/underconstruction") != null, 300), "under construction");
			Assert.True(RunUntil(() => Text(Left + "manage_type(３つから１つを選択)/company/underconstruction/_dytext_underconstruction_time") == "0:20", 300), "20 minutes to build");
			Assert.Equal("6,000", Text("ManageManager/_right_area/_dytext_gold"));
			Assert.Equal(0, Engine.Exceptions);
		}

		// Expedition level 2, none running (the app starts again: no expedition kept).
		static void NoExpedition()
		{
			Boot();
			server.User["boot"]["expedition_data"] = "2\t-1\t-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1\t0";
			Singleton<UserDataManager>.GetInstance()._expeditionData = null;
		}

		// The stadium's staff list (no one away on an expedition): its first row (Olga, 23) takes the stadium's one place
		// (1/1 back on its screen), and leaving the screen sends it; the server keeps her there.
		[Fact]
		public void Management_places_a_player_in_the_stadium()
		{
			NoExpedition();
			Open<Manage.ManageManager>("manage");
			Tap("ManageManager/_manage_select/Stadium");
			Engine.Run(120);
			Tap(Left + "btn_addstuff");
			Engine.Run(120);
			Input.Tap(Child("ManageManager/_staff_list_rows", 0).transform.Find("Icon").gameObject);
			Engine.Run(60);
			Tap("MenuVer5Canvas(Clone)/HiddenFooterCommon(Clone)/bar_black/footerButton_back");
			Assert.True(RunUntil(() => Text(Left + "btn_addstuff/_dytext_staff_count") == "1/1", 300), "the stadium's place taken " + last);
			Tap("MenuVer5Canvas(Clone)/HiddenFooterCommon(Clone)/bar_black/footerButton_back");
			Engine.Run(120);
			Tap("MenuVer5Canvas(Clone)/HiddenFooterCommon(Clone)/bar_black/footerButton_ownerroom");
			Assert.True(RunUntil(() => (int)server.User["manage"]["deck"]["1"]["chara_man_id"] == 23, 600), "exe_change_staff " + last);
			Assert.Equal(0, Engine.Exceptions);
		}

		// The staff log: the stadium's staff 3 has a master row a level (exp 1-10 and 11-20); a record that gained 15 exp
		// is one line, with the action of the row its exp falls in.
		[Fact]
		public void A_staff_log_record_is_one_line_with_the_action_of_its_exp_row()
		{
			Boot();
			Func<object[], Dictionary<string, object>> row = kv => { var d = new Dictionary<string, object>(); for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1]; return d; };
			Func<Dictionary<string, object>[], Dictionary<string, object>> list = rows => { var d = new Dictionary<string, object>(); for (int i = 0; i < rows.Length; i++) d[i.ToString()] = rows[i]; return d; };
			var none = new Dictionary<string, object>();
			var master = list(new[] { row(new object[] { "man_id", 3, "type", 1, "lv", 1, "min_exp", 1, "max_exp", 10, "chara_action", "受付" }),
				row(new object[] { "man_id", 3, "type", 1, "lv", 2, "min_exp", 11, "max_exp", 20, "chara_action", "郵送" }) });
			var log = list(new[] { row(new object[] { "type", 1, "act_man_id", 3, "chara_id", 3101, "get_exp", 15, "create_time", "2016-04-01 12:00:00" }) });
			global::Manage.StdManage.initManageDBData();
			global::Manage.StdManage.setManageDBData(row(new object[] { "manage_build_user_data", none, "manage_deck_data", none, "user_chara_data", none, "log_act_base_data", master }));
			global::Manage.StdManage.cheakManageDBData(row(new object[] { "manage_build_user_data", none, "log_user_data", log }));

			List<global::Manage.StdManage.ManageCharaActLogData> lines = global::Manage.StdManage.getCharaActLogDataList(1);
			Assert.Single(lines);
			Assert.Equal("郵送", lines[0]._act_message_02);
			Assert.Equal("exp +15", lines[0]._act_message_03);
			global::Manage.StdManage.initManageDBData();
		}

		// Player 25 (two hours left: two hearts) is the list's first row.
		static Treatment.TreatmentManager Treatment(int hearts)
		{
			Boot();
			server.User["boot"]["chara_data"]["25"]["injury"] = 2;
			server.User["boot"]["chara_data"]["25"]["injury_time"] = null;
			server.SetItemNum("1", hearts);
			Treatment.TreatmentManager treatment = Open<Treatment.TreatmentManager>("treatment");
			Input.Tap(Child("TreatmentManager/_user_injury_obj/_treatment_injury_list", 0).transform.Find("Btn").gameObject);
			Engine.Run(60);
			return treatment;
		}

		[Fact]
		public void Treatment_cures_a_player_for_the_hearts_its_time_left_costs()
		{
			Treatment(3000);
			Tap("TreatmentManager/_dialog_obj/_case_enough_hearts/btn_reselect");
			Assert.True(RunUntil(() => (int)server.User["boot"]["chara_data"]["25"]["injury"] == 0, 600), "exe_treatment " + last);
			Assert.Equal(2998, server.ItemNum("1"));
			Assert.True(RunUntil(() => global::Start.Program.Active("TreatmentManager/_user_injury_obj/_treatment_injury_list")?.transform.childCount == 1, 300), "one injured player left");
			Assert.Equal(0, Engine.Exceptions);
		}

		[Fact]
		public void Treatment_without_the_hearts_offers_the_shop_instead()
		{
			Treatment(1);
			Assert.NotNull(global::Start.Program.Active("TreatmentManager/_dialog_obj/_case_lack_hearts"));
			Assert.Null(global::Start.Program.Active("TreatmentManager/_dialog_obj/_case_enough_hearts"));
			Assert.Equal(2, (int)server.User["boot"]["chara_data"]["25"]["injury"]);
			server.SetItemNum("1", 3000);
			Assert.Equal(0, Engine.Exceptions);
		}

		// The treatment's tabs: the friends' injured players (Kana's two, the stamina their hour or two left costs) and the
		// log (who cured the user's players, a friend or not). A friend's player is cured for 2 of the 5 stamina
		// (exe_treatment, her owner's user id); the log's other owner, Riku, is asked to be a friend (exe_friend_applicate),
		// and her row then says so.
		[Fact]
		public void The_treatment_tabs_cure_a_friends_player_and_ask_the_logs_owner_to_be_a_friend()
		{
			Boot();
			server.User["treatment"]["injured"]["0"]["injury"] = 1;
			server.User["treatment"]["injured"]["0"]["injury_time"] = null;
			server.User["user"]["motivation"] = 5;
			server.User["user"]["motivation_time"] = null;
			server.User.Remove("friend_request");
			Open<Treatment.TreatmentManager>("treatment");
			Tap("TreatmentManager/_tab_list_obj/Tab2");
			Engine.Run(60);
			GameObject row = Child("TreatmentManager/_fellow_injury_obj/_treatment_felllow_injury_list", 0);
			Assert.Equal("Kana", row.transform.Find("_dytext_ownername").GetComponent<TextUnit>()._text);
			Assert.Equal("2", row.transform.Find("Btn/text_need_hearts").GetComponent<TextUnit>()._text);
			Input.Tap(row.transform.Find("Btn").gameObject);
			Engine.Run(60);
			Tap("TreatmentManager/_other_dialog_obj/_case_enough_actionP/btn_reselect");
			Assert.True(RunUntil(() => (int)server.User["treatment"]["injured"]["0"]["injury"] == 0, 600), "exe_treatment " + last);
			Assert.Equal(3, (int)server.User["user"]["motivation"]);
			Assert.True(RunUntil(() => global::Start.Program.Active("TreatmentManager/_other_result_obj") == null, 300), "the cure's result ends");

			Tap("TreatmentManager/_tab_list_obj/Tab3");
			Engine.Run(60);
			Assert.Null(global::Start.Program.Active("TreatmentManager/_fellow_injury_obj"));
			GameObject log = Child("TreatmentManager/_log_injury_obj/_treatment_log_injury_list", 1);
			Assert.Equal("Riku", log.transform.Find("_text_name").GetComponent<TextUnit>()._text);
			Input.Tap(log.transform.Find("_button_friend").gameObject);
			Engine.Run(30);
			Tap("TreatmentManager/_confirm_applicate/Dialog/button_applicate");
			Assert.True(RunUntil(() => log.transform.Find("_text_state").GetComponent<TextUnit>()._text == "既に申請中です", 300), "exe_friend_applicate " + last);
			Assert.Equal(9012, (int)server.User["friend_request"][0]);
			Assert.Equal(0, Engine.Exceptions);
		}

		// Expedition level 2 (three places): the first two rows (the fit free players 23, 24, the newest) are sent; once
		// its time (7,200 s) has passed, the next visit collects it: 20 exp each and 200 G.
		[Fact]
		public void Expedition_sends_its_members_and_collects_the_reward_once_its_time_has_passed()
		{
			NoExpedition();
			Open<Expedition.ExpeditionManager>("expedition");
			for (int i = 0; i < 2; i++)
			{
				Input.Tap(Child("ExpeditionManager/_expedition_member_list_obj", i));
				Engine.Run(30);
				Input.Tap(Child("ExpeditionManager/_chara_list_rows", i).transform.Find("_btn_change").gameObject);
				Engine.Run(30);
			}
			Tap("ExpeditionManager/_expedition_start_btn_obj");
			Assert.True(RunUntil(() => server.User["boot"]["expedition_data"].ToString().Split('\t')[1] != "-1", 600), "exe_start_expedition " + last);
			Assert.StartsWith("23,24,-1", server.User["boot"]["expedition_data"].ToString().Split('\t')[2]);

			// The time passes (the server's end moved back) and the app starts again (no expedition kept).
			string[] exp = server.User["boot"]["expedition_data"].ToString().Split('\t');
			server.User["boot"]["expedition_data"] = exp[0] + "\t" + (DateTimeOffset.Now.ToUnixTimeSeconds() - 10) + "\t" + exp[2] + "\t0";
			Singleton<UserDataManager>.GetInstance()._expeditionData = null;
			int gold = Gold(), exp23 = (int)server.User["boot"]["chara_data"]["23"]["exp"];
			Open<Expedition.ExpeditionManager>("expedition");
			Assert.Equal(exp23 + 20, (int)server.User["boot"]["chara_data"]["23"]["exp"]);
			Assert.Equal(gold + 200, Gold());
			Assert.Equal(exp23 + 20, GameMgr.GetInstance().GetCharaData(23)._exp);
			Assert.True(Engine.Exceptions == 0, last);
		}

		// The narrowing on hides the players who cannot go (in a deck, on the staff); the sort dialog then confirmed as it
		// stands, the narrowing off lists every player again.
		[Fact]
		public void Expedition_list_narrowed_and_sorted_as_it_stands_lists_every_player_again_when_widened()
		{
			NoExpedition();
			Expedition.ExpeditionManager expedition = Open<Expedition.ExpeditionManager>("expedition");
			int all = Field<List<StdChara.CharaDataEx>>(expedition, "_dispCharaDataList").Count;
			Tap("ExpeditionManager/_btn_can_put");
			Assert.True(Field<List<StdChara.CharaDataEx>>(expedition, "_dispCharaDataList").Count < all, "the deck's players hidden");
			Tap("ExpeditionManager/_button_sort");
			Tap("DialogSort(Clone)/_manage_button");
			Tap("ExpeditionManager/_btn_can_put");
			Assert.Equal(all, Field<List<StdChara.CharaDataEx>>(expedition, "_dispCharaDataList").Count);
			Assert.True(Engine.Exceptions == 0, last);
		}

		// The skill mixer with three "shoot up 1" and two "pass up 1" held; n materials chosen with the rows' "+".
		static SkillMixer.SkillMixerManager Mixer(int n)
		{
			Boot();
			server.SetItemNum("201", 3);
			server.SetItemNum("202", 2);
			server.SkillMixerFreeNum = 1;
			server.MixRandom = new System.Random(1);	// its first roll (24) is under the mix's 50% chance
			SkillMixer.SkillMixerManager mixer = Open<SkillMixer.SkillMixerManager>("skill_mixer");
			foreach (GameObject row in Field<ScrollControlList>(mixer, "_scroll_list").GetObjectList())
			{
				SkillMixer.SkillCompositionUnit unit = row.GetComponent<SkillMixer.SkillCompositionUnit>();
				for (int i = 0; i < (unit.GetSkillData()._skill_id == 101 ? 3 : 2) && n-- > 0; i++)
				{
					Input.Tap(Field<ButtonAction>(unit.GetPlusMinusBehaviour(), "_plusBtn").gameObject);
					Engine.Run(10);
				}
			}
			return mixer;
		}

		// The five mix into the level-2 "shoot and pass up 2" (today's free mix): the materials are used, the result given.
		[Fact]
		public void Skill_mixer_mixes_five_materials_into_the_skill_it_shows()
		{
			SkillMixer.SkillMixerManager mixer = Mixer(5);
			Tap("SkillMixerManager/_mix_btn");
			Engine.Run(60);
			Assert.Equal("Shoot and pass up 2", Text("SkillMixerManager/_composition_dialog/_get_skill_name_text"));
			Input.Tap(Field<ButtonAction>(Field<SkillMixerDialogComposition>(mixer, "_composition_dialog"), "_use_mix_btn").gameObject);
			Assert.True(RunUntil(() => server.ItemNum("203") == 1, 600), "exe_skill_mixer " + last);
			Assert.Equal(0, server.ItemNum("201"));
			Assert.Equal(0, server.ItemNum("202"));
			Assert.Equal(0, server.SkillMixerFreeNum);
			Assert.Equal(0, Engine.Exceptions);
		}

		[Fact]
		public void Skill_mixer_does_not_mix_four_materials()
		{
			Mixer(4);
			Tap("SkillMixerManager/_mix_btn");
			Engine.Run(60);
			Assert.Null(global::Start.Program.Active("SkillMixerManager/_composition_dialog/_get_skill_name_text"));
			Assert.Equal(3, server.ItemNum("201"));
			Assert.Equal(0, Engine.Exceptions);
		}

		// The board (from the board list) with five vivid points.
		static void OpenBoard()
		{
			Boot();
			server.User["user"]["vvv_pt"] = 5;
			Open<ValsaTiaList.ValsaTiaListManager>("valsatia_list");
			Tap("ValsaTiaListManager/_scroll/_list0/_obj_parent/ValsaTiaUnit(Clone)/_button_board");
			Assert.True(RunUntil(() => Application.loadedLevelName == "valsatia" && Started()), "the board opens " + last);
			Engine.Run(60);
		}

		// Each tap on a node's charge control charges a point.
		static ValsaTia.ValsaTiaManager Board(int node, int taps)
		{
			OpenBoard();
			Input.Tap(Child("ValsaTiaManager/_pinch/_obj_child/New Game Object", node - 1));
			Engine.Run(60);
			server.LastNodeRelease = null;
			for (int i = 0; i < taps; i++)
			{
				Tap("ValsaTiaManager/_nodeWindow/" + (node == 2 ? "_right" : "_left") + "/_unlock/_longTouch");
				Engine.Run(20);
			}
			return (ValsaTia.ValsaTiaManager)CommonManager.Instance;
		}

		// Node 2 costs 3 points: three charges release it, the points taken by the server and its reward (500 G) given;
		// back on the board list, the board counts the node released and the points left.
		[Fact]
		public void A_board_node_is_released_for_its_cost_in_vivid_points()
		{
			int gold = Gold();
			ValsaTia.ValsaTiaManager board = Board(2, 3);
			CharaGraph.NodeInfo node = Field<CharaGraph>(board, "_charaGraph").GetGraphNodeFromNodeID(2);
			Assert.True(RunUntil(() => node.IsReleased, 600), "exe_node_release " + last);
			Assert.Equal("2", server.LastNodeRelease["node_id"]);
			Assert.Equal(2L, long.Parse(server.User["user"]["vvv_pt"].ToString()));
			Assert.Equal(gold + 500, UserData.GetGold());
			Tap("MenuVer5Canvas(Clone)/HiddenFooterCommon(Clone)/bar_black/footerButton_back");
			Assert.True(RunUntil(() => Application.loadedLevelName == "valsatia_list" && Started()), "the list again " + last);
			Assert.Equal("1/2", Text("ValsaTiaListManager/_scroll/_list0/_obj_parent/ValsaTiaUnit(Clone)/_text_release"));
			Assert.Equal("2", Text("ValsaTiaListManager/_text_vivid_point"));
			Assert.Equal(0, Engine.Exceptions);
		}

		// Aoi at rarity 13 with two of her board's special item (401): its use button and its confirm take the 6,500 G
		// db/svenus_cost_data_m asks at 13 and raise her to 14, the top; the item's button is then the convert's, which
		// turns the one left into the board's special_item_id_2 (23), a user item.
		[Fact]
		public void A_boards_special_item_raises_the_rarity_for_gold_and_at_the_top_the_rest_is_converted()
		{
			Boot();
			server.User["boot"]["chara_data"]["1"]["rarity"] = 13;
			server.User["chara_item"]["3101"]["401"] = 2;
			server.User["user"]["gold"] = 10000;
			int stars = server.ItemNum("23");
			OpenBoard();
			Tap("ValsaTiaManager/_itemInfo/_useItemBtn");
			Assert.Equal("6,500Ｇ", Text("ValsaTiaManager/_confirmUseItem/_cost"));
			Tap("ValsaTiaManager/_confirmUseItem/_useItemBtn");
			Assert.True(RunUntil(() => global::Start.Program.Active("ValsaTiaManager/_itemInfo/_cnvItemBtn") != null, 600), "exe_use_special_item " + last);
			Assert.Equal(3500, Gold());
			Assert.Equal(14, (int)server.User["boot"]["chara_data"]["1"]["rarity"]);
			Tap("ValsaTiaManager/_itemInfo/_cnvItemBtn");
			var cnv = server.Handlers["web/valsatia/exe_cnv_special_item.php"];
			string sent = null;
			server.Handlers["web/valsatia/exe_cnv_special_item.php"] = req => { sent = req["num"]; return cnv(req); };
			Tap("ValsaTiaManager/_confirmCnvItem/_useItemBtn");
			Assert.True(RunUntil(() => server.ItemNum("23") == stars + 1, 600), "exe_cnv_special_item " + last);
			// the count sent is the one left with her, the one the dialog shows
			Assert.Equal("1", sent);
			Assert.True(RunUntil(() => global::Start.Program.Active("ValsaTiaManager/_itemInfo/_cnvItemBtn") == null, 300), "none left");
			Assert.Equal(0, Engine.Exceptions);
		}

		// Node 3 costs 10: the five points run out first (the control locks), and no release is sent.
		[Fact]
		public void A_board_node_costing_more_than_the_points_is_not_released()
		{
			ValsaTia.ValsaTiaManager board = Board(3, 6);
			Engine.Run(120);
			Assert.NotNull(global::Start.Program.Active("ValsaTiaManager/_nodeWindow/_left/_unlock/_noVividPt"));
			Assert.False(Field<CharaGraph>(board, "_charaGraph").GetGraphNodeFromNodeID(3).IsReleased);
			Assert.Null(server.LastNodeRelease);
			Assert.Equal("残り　5", Text("ValsaTiaManager/_nodeWindow/_left/_unlock/_leftVVVPt"));
			Assert.Equal(0, Engine.Exceptions);
		}
	}
}
