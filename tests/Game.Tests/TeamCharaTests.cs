// The team edit, half-time and skill mixer screens as the start joins them (the
// boot once, then each screen through "_common" and the title), and the rules they rest on: a deck is saved on leave
// only when it changed, the auto line-up over the seeded squad, the facility upgrade levels, costs and times that StdManage reads
// from the manage data, the skill mixer's mix and its chance (the facilities' actions and the boards: FacilityTests).
using System;
using System.Collections.Generic;
using System.IO;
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

		static bool RunUntil(Func<bool> done, int frames = 3000)
		{
			// a frame a millisecond at least: the server's replies come on another thread
			for (int i = 0; i < frames && !done(); i++)
			{
				Engine.Run(1);
				System.Threading.Thread.Sleep(1);
			}
			return done();
		}

		static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
		}

		static bool Started()
		{
			CommonManager manager = CommonManager.Instance as CommonManager;
			return manager != null && manager._isPreparaionEnd;
		}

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
			Application.LoadLevel(scene);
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

		[Fact]
		public void Team_edit_saves_a_changed_deck_on_leave_and_nothing_when_the_change_was_undone()
		{
			TeamSelectManager team = Open<TeamSelectManager>("team_edit");
			var decks = Field<Dictionary<int, Deck2.DeckData>>(team, "_userDeckDataList");
			Assert.Equal("1,2,3,4,5,6,7,8,9,10,11", Members(decks[1]));

			// a swap undone: the end step (what the fade runs on the screen it leaves) has nothing to send
			server.LastDeckUpdate = null;
			team.SwapDeckChara(0, false, 1, false);
			Assert.Equal("2,1,3,4,5,6,7,8,9,10,11", Members(decks[1]));
			team.btnClickUndo();
			Assert.Equal("1,2,3,4,5,6,7,8,9,10,11", Members(decks[1]));
			team.StartEndScene();
			Assert.True(team.IsEndSceneOK());
			Engine.Run(60);
			Assert.Null(server.LastDeckUpdate);

			// redone: deck 1 alone is sent (index 0, deck_id 1), and the end waits for the reply
			team.btnClickRedo();
			Assert.Equal("2,1,3,4,5,6,7,8,9,10,11", Members(decks[1]));
			team.StartEndScene();
			Assert.True(RunUntil(() => server.LastDeckUpdate != null && team.IsEndSceneOK(), 600), "exe_update_deck is sent on leave " + last);
			var sent = LitJson.JsonMapper.ToObject(server.LastDeckUpdate["deck_data_list"]);
			Assert.Equal(1, sent.Count);
			Assert.Equal("1", (string)sent["0"]["deck_id"]);
			Assert.Equal("2,1,3,4,5,6,7,8,9,10,11", (string)sent["0"]["deck_man_id_ary"]);
			Assert.Equal(0, Engine.Exceptions);
		}

		// The game's auto line-up over the seeded squad: preset 3 (shoot in the auto line-up master) sorts by shoot, fills the forward places first, then
		// midfield, defence and goal (formation 1: GK, four DF, four MF, two FW), and the next three go to the bench.
		[Fact]
		public void Auto_line_up_by_shoot_fills_the_forwards_first_then_midfield_defence_goal_and_the_bench()
		{
			TeamSelectManager team = Open<TeamSelectManager>("team_edit");
			var decks = Field<Dictionary<int, Deck2.DeckData>>(team, "_userDeckDataList");

			team.AutoDeck(3);
			// shoot: 1 (60), 4 (57), 7 (54), 10 (51), 13 (48), 2 (45), 5 (42), 3 (40), 8 (39), 6 (37), 11 (36), 9, 14, 12
			Assert.Equal("11,5,3,8,6,7,10,13,2,1,4", Members(decks[1]));
			Assert.Equal(new[] { 9, 14, 12 }, decks[1]._bench_list.GetRange(0, 3));

			team.btnClickUndo();
			Assert.Equal("1,2,3,4,5,6,7,8,9,10,11", Members(decks[1]));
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
				deck[type.ToString()] = new Dictionary<string, object> { { "type", type }, { "man_id", type + 1 }, { "chara_man_id", -1 } };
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

		// A passive skill as the server sends it: params shoot, dribble, pass, technic.
		static void Skill(int id, int lv, int shoot, int dribble, int pass, int technic)
		{
			GameMgr.GetInstance().SetSkillData(new Dictionary<string, object>
			{
				{ id.ToString(), new Dictionary<string, object>
					{
						{ "skill_id", id }, { "skill_category", (int)SkillData.CATEGORY.PASSIVE }, { "skill_lv", lv }, { "skill_type", 0 },
						{ "param_shoot", shoot }, { "param_dribble", dribble }, { "param_pass", pass }, { "param_technic", technic },
					}
				},
			});
		}

		// The skill mixer's mix (ExeMixData), whose total level the chance and the heart cost scale with: the result is
		// one level above the highest material and has the materials' two strongest params.
		[Fact]
		public void A_mix_gives_the_skill_one_level_up_with_the_two_strongest_params()
		{
			Skill(1, 1, 3, 0, 0, 0);
			Skill(2, 2, 0, 0, 2, 0);
			Skill(10, 3, 1, 0, 1, 0);	// shoot and pass, level 3: the result
			Skill(11, 3, 1, 0, 0, 0);	// shoot alone
			Skill(12, 2, 1, 0, 1, 0);	// shoot and pass, a level too low
			var mix = new SkillMixer.ExeMixData();
			mix.AddUseSkillId(GameMgr.GetInstance().GetSkillData(1));
			mix.AddUseSkillId(GameMgr.GetInstance().GetSkillData(2));
			mix.Mix();

			Assert.Equal(3, mix.GetTotalSkillLevel());
			Assert.Equal(3, mix._get_skill_lv);
			Assert.Equal(new[] { 10 }, mix._get_skill_data_list.ConvertAll(s => s._skill_id));
		}
	}
}
