using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using LeagueGame2;
using Start;
using UnityEngine;
using Xunit;

// The match's rules (src/LeagueGame2): the one-on-one checks of LeagueUtil, the AI's choice of a command
// from what a panel offers, and stamina, each with the match's random seed fixed.
[Collection("engine")]
public class MatchTests
{
	static bool RunUntil(Func<bool> done, int frames)
	{
		for (int i = 0; i < frames && !done(); i++) Engine.Run(1);
		return done();
	}

	// The match as the game reaches it: "_common" sets the game up and goes on to the title, the fade manager loads
	// league_game2, whose start reply comes from the server stand-in; both halves play with every command chosen by
	// the AI (semi-auto), and the end hands over to league2_result. On the way, the substitution window (a touch on
	// the field map) opens on the players and the bench with nothing picked; a bench card dragged onto a field card
	// reserves the change, which the match makes at its next stop.
	[Fact]
	public void A_whole_match_plays_to_the_result_and_the_result_sent_is_the_goals_scored()
	{
		Engine.Reset();
		Application.dataRoot = Path.Combine(Path.GetTempPath(), "match-tests-" + Guid.NewGuid().ToString("N"));
		GameServer.Server server = new GameServer.Server();
		server.Start();
		Common.DomainServerURL = server.Url;
		SceneTable.Fill();
		Application.LoadLevel("_common");
		Assert.True(RunUntil(() => Application.loadedLevelName == "title", 6000));
		Engine.Exceptions = 0;
		UnityEngine.Random.seed = 1;	// this seed, with the substitution below: no goal (0-0), then the shoot-out
		FadeManager.Instance.LoadLevel(LeagueGame2.LeagueGame2.GetSceneName());
		Assert.True(RunUntil(() =>
		{
			GameObject field = global::Start.Program.Active("LeagueGame2/_main_ui/Footer/FieldMap/touchArea_left");
			if (field != null) Input.Tap(field);
			return global::Start.Program.Active("ConfirmMemberChange(Clone)/Bench/0") != null;
		}, 6000));
		Engine.Run(60);
		Assert.Null(((MemberChange)UnityEngine.Object.FindObjectOfType(typeof(MemberChange))).select_field);
		Input.Drag(global::Start.Program.Active("ConfirmMemberChange(Clone)/Bench/0"), global::Start.Program.Active("ConfirmMemberChange(Clone)/Field/3"));
		Input.Tap(global::Start.Program.Active("ConfirmMemberChange(Clone)/Close"));
		Assert.True(RunUntil(() => Application.loadedLevelName == "league2_result", 60000), "the match reaches its result");
		Assert.Equal(0, Engine.Exceptions);

		// The last save sent (exe_save_league) has the first bench player on for the fourth field player.
		JsonObject match = server.User["league2_match"].AsObject();
		JsonArray players = JsonNode.Parse((string)match["play_data_str"])["player_ary"].AsArray();
		JsonNode off = players.Single(p => (int)p["exchange_order"] == 0);
		Assert.Equal(new[] { 3, 0 }, new[] { (int)off["exchange_field"], (int)off["exchange_bench"] });
		Assert.Equal(3, (int)players.Single(p => (string)p["global_man_id"] == (string)off["exchange_chara_man_id"])["member_index"]);

		// The score sent with the result is the one the goals left on the server (exe_goal_score).
		int score_1p = (int)match["score_1p"], score_2p = (int)match["score_2p"];
		Assert.Equal(score_1p + "-" + score_2p, (string)match["score"]);
		int result = int.Parse((string)match["result"]);
		if (score_1p != score_2p)
		{
			Assert.Equal(score_1p > score_2p ? Def.RESULT_VAL_WIN : Def.RESULT_VAL_LOSE, result);
			return;
		}
		// A draw goes to the shoot-out: "|is_enemy,kicker,keeper,is_goal|" per kick; the side with more goals wins.
		string[][] kicks = ((string)match["pk_result"]).Split('|', StringSplitOptions.RemoveEmptyEntries).Select(k => k.Split(',')).ToArray();
		int goals_1p = kicks.Count(k => k[0] == "0" && k[3] == "1"), goals_2p = kicks.Count(k => k[0] == "1" && k[3] == "1");
		Assert.NotEqual(goals_1p, goals_2p);
		Assert.Equal(goals_1p > goals_2p ? Def.RESULT_VAL_PK_WIN : Def.RESULT_VAL_PK_LOSE, result);
	}

	static LeagueGame2.LeagueGame2 NewLeague(int seed)
	{
		LeagueGame2.LeagueGame2 league = new GameObject("LeagueGame2").AddComponent<LeagueGame2.LeagueGame2>();
		league.InitRandSeed(seed);
		return league;
	}

	static T NewChara<T>(LeagueGame2.LeagueGame2 league, int man_id, int shoot, int dribble, int pass, int technic) where T : LeagueGame2.Chara, new()
	{
		T chara = new T();
		chara.Init(league);
		chara.SetData_fromMetaObj(new Dictionary<string, object>
		{
			{ "man_id", man_id }, { "name", "c" + man_id }, { "stamina_max", 300 }, { "stamina", 300 },
		});
		// Without Startup (formation master data) the position-proper rate is 0, so each stat is its add value.
		chara.SetShootBaseAddVal(shoot);
		chara.SetDribbleBaseAddVal(dribble);
		chara.SetPassBaseAddVal(pass);
		chara.SetTecBaseAddVal(technic);
		chara._formation_data = new FormationData();
		return chara;
	}

	[Fact]
	public void Dribble_battle_chance_follows_the_stat_gap_and_the_seed()
	{
		LeagueGame2.LeagueGame2 league = NewLeague(777);
		Player dribbler = NewChara<Player>(league, 1, 50, 120, 50, 50);
		Enemy defender = NewDefender(league, 60);
		dribbler.SetCmdNode(new CmdNode_Dribble("dribble_btl", "", 10));

		// 120 against 60*0.75 + 60*0.25 = 60: a gap of 60, 30 over the even band, gives 80% (799 in per-mille
		// after the game's float truncation).
		int wins = 0;
		for (int i = 0; i < 200; i++)
		{
			if (LeagueUtil.ExeDribbleBtlCheck(league, dribbler, defender)) wins++;
		}
		Assert.Equal(799, dribbler.GetCmdSuccessPer());
		Assert.Equal(201, defender.GetCmdSuccessPer());
		Assert.InRange(wins, 140, 180);

		// The same seed gives the same run of results.
		LeagueGame2.LeagueGame2 again = NewLeague(777);
		int wins2 = 0;
		for (int i = 0; i < 200; i++)
		{
			if (LeagueUtil.ExeDribbleBtlCheck(again, dribbler, defender)) wins2++;
		}
		Assert.Equal(wins, wins2);
	}

	[Fact]
	public void Close_stats_are_an_even_battle_and_a_tired_side_keeps_a_fifth()
	{
		LeagueGame2.LeagueGame2 league = NewLeague(1);
		Player dribbler = NewChara<Player>(league, 1, 50, 80, 50, 50);
		Enemy defender = NewDefender(league, 60);
		dribbler.SetCmdNode(new CmdNode_Dribble("dribble_btl", "", 10));
		LeagueUtil.ExeDribbleBtlCheck(league, dribbler, defender);
		Assert.Equal(500, dribbler.GetCmdSuccessPer());

		// A dribbler who cannot move brings 80*0.2 = 16 against 60: the player side keeps its floor of 2%.
		dribbler.SetCmdNode(new CmdNode_CantMove("cant_move", "", -1));
		LeagueUtil.ExeDribbleBtlCheck(league, dribbler, defender);
		Assert.Equal(360, dribbler.GetCmdSuccessPer());
		Player weak = NewChara<Player>(league, 3, 50, 5, 50, 50);
		weak.SetCmdNode(new CmdNode_CantMove("cant_move", "", -1));
		LeagueUtil.ExeDribbleBtlCheck(league, weak, NewDefender(league, 200));
		Assert.Equal(20, weak.GetCmdSuccessPer());
	}

	static Enemy NewDefender(LeagueGame2.LeagueGame2 league, int tec)
	{
		Enemy defender = NewChara<Enemy>(league, 9, 50, tec, 50, tec);
		defender.SetCmdNode(new CmdNode_Sliding("sliding", "", 10));
		return defender;
	}

	[Fact]
	public void An_enemy_dribbler_never_passes_98_percent_and_a_pass_cut_standby_lets_him_through()
	{
		LeagueGame2.LeagueGame2 league = NewLeague(5);
		Enemy dribbler = NewChara<Enemy>(league, 1, 50, 250, 50, 50);
		Player defender = NewChara<Player>(league, 2, 50, 10, 50, 10);
		dribbler.SetCmdNode(new CmdNode_Dribble("dribble_btl", "", 10));
		defender.SetCmdNode(new CmdNode_Sliding("sliding", "", 10));
		LeagueUtil.ExeDribbleBtlCheck(league, dribbler, defender);
		Assert.Equal(980, dribbler.GetCmdSuccessPer());

		// A defender waiting for a pass does not take part: the dribbler wins without a roll.
		defender.SetCmdNode(new CmdNode_PassCutStandby("passcut", "", 10));
		Enemy weak = NewChara<Enemy>(league, 3, 50, 1, 50, 50);
		weak.SetCmdNode(new CmdNode_Dribble("dribble_btl", "", 10));
		for (int i = 0; i < 20; i++)
		{
			Assert.True(LeagueUtil.ExeDribbleBtlCheck(league, weak, defender));
		}
	}

	[Fact]
	public void Pass_cut_chance_is_the_cutter_technic_against_the_pass()
	{
		LeagueGame2.LeagueGame2 league = NewLeague(42);
		Player passer = NewChara<Player>(league, 1, 50, 50, 60, 50);
		Enemy cutter = NewChara<Enemy>(league, 2, 50, 50, 50, 140);
		passer.SetCmdNode(new CmdNode_Pass("pass_3", "", 10, null, true));
		cutter.SetCmdNode(new CmdNode_PassCut("pass_cut", "", 10));

		// Cutter: 140*0.75 + 60*0.25 = 120 against the pass 60: a gap of 60 gives the cutter 80% (799).
		int cuts = 0;
		for (int i = 0; i < 200; i++)
		{
			if (LeagueUtil.ExePassCutCheck(league, true, cutter, passer)) cuts++;
		}
		Assert.Equal(799, cutter.GetCmdSuccessPer());
		Assert.Equal(201, passer.GetCmdSuccessPer());
		Assert.InRange(cuts, 140, 180);
	}

	[Fact]
	public void Shoot_check_weighs_the_shot_power_against_the_keeper_and_a_tired_keeper()
	{
		LeagueGame2.LeagueGame2 league = NewLeague(9);
		Player shooter = NewChara<Player>(league, 1, 100, 50, 50, 50);
		Enemy keeper = NewChara<Enemy>(league, 2, 80, 50, 50, 80);
		shooter.SetCmdNode(new CmdNode_Shoot("shoot", "", 10, false));
		keeper.SetCmdNode(new CmdNode_KeeperCatch("keeper_catch", "", 10));

		// Keeper 80*0.75 + 80*0.25 = 80 against a power of 100: within the even band.
		LeagueUtil.ExeShootCheck(league, shooter, 100, keeper);
		Assert.Equal(500, shooter.GetCmdSuccessPer());

		// A keeper who cannot move keeps a fifth: 16 against 100 gives the shot 0.5 + 0.54.
		keeper.SetCmdNode(new CmdNode_CantMove("cant_move", "", -1));
		int goals = 0;
		for (int i = 0; i < 50; i++)
		{
			if (LeagueUtil.ExeShootCheck(league, shooter, 100, keeper)) goals++;
		}
		Assert.Equal(1000, shooter.GetCmdSuccessPer());
		Assert.Equal(50, goals);
	}

	[Fact]
	public void Command_stamina_cost_follows_the_chara_rate_and_a_low_stamina_is_a_pinch()
	{
		LeagueGame2.LeagueGame2 league = NewLeague(3);
		Player player = NewChara<Player>(league, 1, 50, 50, 50, 50);
		Assert.Equal(60, player.GetCalcUseStamina(60));
		player.AddStaminaUseRateAddVal(0.25f);
		Assert.Equal(75, player.GetCalcUseStamina(60));
		player.AddStaminaUseRateAddVal(-0.75f);
		Assert.Equal(30, player.GetCalcUseStamina(60));

		Assert.False(player.IsStaminaPinch());
		player.SetStamina(10);
		Assert.True(player.IsStaminaPinch());

		// Choosing without paying keeps the stamina and the command.
		player.SetCmdNode_UseStamina(new CmdNode_Dribble("dribble_btl", "", 30), false);
		Assert.Equal(10, player.GetStamina());
		Assert.True(player.GetCmdNode().IsCmdType(CMD_TYPE.DRIBBLE));
	}

	class Util : LeagueUtil
	{
		public static int Critical(float main_val, float sub_val) { return GetCalcCriticalVal(main_val, sub_val); }
	}

	// The critical chance in percent: 20 when both stats are 100, as its comment says.
	[Fact]
	public void Critical_chance_is_a_fifth_of_the_mean_stat()
	{
		Assert.Equal(20, Util.Critical(100, 100));
		Assert.Equal(10, Util.Critical(60, 40));
	}

	class Winger : CharaAI_FW_WG
	{
		public Vector2 BasePos(LeagueGame2.LeagueGame2 league, LeagueGame2.Chara chara, float individual_val)
		{
			_league = league;
			_chara = chara;
			_individual_val = individual_val;
			Update_BasePos();
			return _base_pos;
		}
	}

	// A winger off the ball while a teammate holds it at 520 of 1050 toward goal (advantage 0.495, over 0.7 x his 0.7):
	// his base point is that rate of the pitch, 520, not his formation spot moved by 0.495.
	[Fact]
	public void A_winger_in_the_top_tier_goes_to_the_advantage_rate_of_the_pitch()
	{
		LeagueGame2.LeagueGame2 league = NewLeague(1);
		Player winger = NewChara<Player>(league, 1, 50, 50, 50, 50);
		winger._formation_data.Set(300, 200, POSITION_TYPE.FW_WG, Vector2.zero, "position1", 0);
		Player mate = NewChara<Player>(league, 2, 50, 50, 50, 50);
		mate._pos = new Vector2(520, 300);
		typeof(LeagueGame2.LeagueGame2).GetField("_is_atk_right", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(league, true);
		typeof(LeagueGame2.LeagueGame2).GetField("_ball", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(league, new Ball { _parent = mate });
		Vector2 pos = new Winger().BasePos(league, winger, 0.7f);
		Assert.Equal(520f, pos.x, 2);
		Assert.Equal(200f, pos.y);
	}

	// A side for the shoot-out: ten outfielders (shoot 10, 20, ... 100, technic 0) and a keeper with the given technic.
	static LeagueGame2.Chara[] PKSide<T>(int man_id_base, int shoot, int keeper_technic) where T : LeagueGame2.Chara, new()
	{
		LeagueGame2.Chara[] side = new LeagueGame2.Chara[11];
		for (int i = 0; i < 11; i++)
		{
			T chara = new T();
			bool keeper = i == 10;
			StdChara.CharaDataEx data = new StdChara.CharaDataEx { _man_id = man_id_base + i, _param = new Dictionary<int, int>(), _now_appearance_data = new StdChara.AppearanceData() };
			for (int p = 0; p < 9; p++) data._param[p] = 50;
			data._shoot = keeper ? 0 : shoot * (i + 1);
			data._technic = keeper ? keeper_technic : 0;
			chara.SetData(data);
			chara._formation_data = new FormationData();
			chara._formation_data.Set(0, 0, keeper ? POSITION_TYPE.GK : POSITION_TYPE.FW_CF, Vector2.zero, "position" + (keeper ? 10 : 1), i);
			side[i] = chara;
		}
		return side;
	}

	// PKManager's shoot-out (its Battle, run by the match when the second half ends level) on the league's seeded random.
	static PKManager ShootOut(LeagueGame2.LeagueGame2 league, LeagueGame2.Chara[] players, LeagueGame2.Chara[] enemies)
	{
		PKManager pk = new GameObject("DialogPK2").AddComponent<PKManager>();
		typeof(PKManager).GetField("_league", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(pk, league);
		typeof(PKManager).GetMethod("Battle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(pk, new object[] { players, enemies, true });
		return pk;
	}

	[Fact]
	public void Shoot_out_takes_the_best_shooters_first_and_stops_once_the_trailing_side_cannot_catch_up()
	{
		LeagueGame2.LeagueGame2 league = NewLeague(11);
		// The player's kicks always score (the enemy keeper brings 0); the enemy's never do (1..10 shoot against 75000).
		PKManager pk = ShootOut(league, PKSide<Player>(1, 10, 100000), PKSide<Enemy>(100, 1, 0));
		PKManager.ResultData[] kicks = pk.GetResultData();
		Assert.Equal(new[] { 1, 0, 1, 0, 1, 0 }, kicks.Select(k => k._is_goal).ToArray());
		Assert.Equal(new[] { 10, 9, 8 }, kicks.Where(k => k._is_enemy == 0).Select(k => k._kicker.GetManId()).ToArray());
		Assert.Equal(0, pk.result);
		Assert.Equal("|0,10,110,1||1,109,11,0|", pk.GetResultStr().Substring(0, 24));

		// Two sides that always score: the fifth round's last kick is a miss, so the side kicking first wins 5-4.
		pk = ShootOut(league, PKSide<Player>(1, 10, 0), PKSide<Enemy>(100, 10, 0));
		kicks = pk.GetResultData();
		Assert.Equal(10, kicks.Length);
		Assert.Equal(9, kicks.Count(k => k._is_goal == 1));
		Assert.Equal(0, kicks[9]._is_goal);
		Assert.Equal(0, pk.result);

		// Even sides: the same seed gives the same shoot-out, and it is always decided for the side with more goals.
		string first = ShootOut(NewLeague(5), PKSide<Player>(1, 10, 60), PKSide<Enemy>(100, 10, 60)).GetResultStr();
		pk = ShootOut(NewLeague(5), PKSide<Player>(1, 10, 60), PKSide<Enemy>(100, 10, 60));
		Assert.Equal(first, pk.GetResultStr());
		kicks = pk.GetResultData();
		int goals_1p = kicks.Count(k => k._is_enemy == 0 && k._is_goal == 1), goals_2p = kicks.Count(k => k._is_enemy == 1 && k._is_goal == 1);
		Assert.Equal(goals_1p > goals_2p ? 0 : 1, pk.result);
		Assert.NotEqual(goals_1p, goals_2p);
	}

	// A tackle skill's demo, effect and sound are named for the tackle, as the other types' are for theirs.
	[Fact]
	public void A_tackle_skills_demo_and_effect_are_named_for_the_tackle()
	{
		SkillDataActive skill = new SkillDataActive { _skill_type = (int)SkillDataActive.SKILL_TYPE.TACKLE, _effect_id = 3 };
		Assert.Equal("sp_tackle_0003", skill.GetEffectResID());
		Assert.Equal("sp_tackle_0003_01", skill.GetDemoName(1));
	}

	// The save's skill-use counts (Chara.CreateDictionary's use_skill_cnt, read back on a resumed match) are the uses so
	// far, however often the match saves.
	[Fact]
	public void Each_save_holds_the_skill_uses_so_far()
	{
		Player chara = new Player();
		StdChara.CharaDataEx data = new StdChara.CharaDataEx { _man_id = 20, _param = new Dictionary<int, int>(), _now_appearance_data = new StdChara.AppearanceData() };
		for (int p = 0; p < 9; p++) data._param[p] = 50;
		SkillDataActive skill = new SkillDataActive { _skill_id = 7 };
		data._lern_skill.Add(skill);
		chara.SetData(data);
		skill.AddUseCount(2);
		Assert.Equal(2, chara.GetUseSkillCount()[7]);
		Assert.Equal(2, chara.GetUseSkillCount()[7]);
	}
}
