// Rules of the team edit and management screens: the editors' undo/redo history and the facility
// upgrade levels, costs and times that StdManage reads from the manage data.
using System.Collections.Generic;
using Manage;
using Team;
using Xunit;

namespace Game.Tests
{
	[Collection("engine")]
	public class TeamCharaTests
	{
		// A deck edit as TeamSelectManager records it: Do applies, Undo restores.
		class SetValue : ICommand
		{
			readonly List<int> _deck; readonly int _from; readonly int _to;
			public SetValue(List<int> deck, int to) { _deck = deck; _from = deck[0]; _to = to; }
			public void Do() { _deck[0] = _to; }
			public void Undo() { _deck[0] = _from; }
			public void Redo() { Do(); }
		}

		[Fact]
		public void UndoRedoRestoresEditsAndANewEditDropsTheRedoSide()
		{
			var deck = new List<int> { 1 };
			var history = new UndoRedoManager();
			int undo_changes = 0, redo_changes = 0;
			history.CanUndoChange += (s, e) => undo_changes++;
			history.CanRedoChange += (s, e) => redo_changes++;

			history.Do(new SetValue(deck, 2));
			history.Do(new SetValue(deck, 3));
			Assert.True(history.CanUndo);
			Assert.Equal(1, undo_changes);		// only the first edit makes undo available

			history.Undo();
			Assert.Equal(2, deck[0]);
			Assert.True(history.CanRedo);
			history.Undo();
			Assert.Equal(1, deck[0]);
			Assert.False(history.CanUndo);

			history.Redo();
			Assert.Equal(2, deck[0]);

			history.Do(new SetValue(deck, 5));
			Assert.False(history.CanRedo);
			Assert.Equal(5, deck[0]);
			Assert.Equal(2, redo_changes);		// made available by the first undo, dropped by the new edit
		}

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
	}
}
