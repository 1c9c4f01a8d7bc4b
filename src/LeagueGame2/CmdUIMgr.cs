/*
 * Holds one instance of each command panel type, all made and started in Startup, together with
 * the nodes offered for the current input. Callers start a panel by its type, and that panel
 * offers its nodes through AddSelectNode. A chosen node id, or ExeAutoSelect's AI pick, becomes
 * the result, and IsEnd turns true once a result exists. Clear or Reset must run before the next
 * input, because the offered list only grows until then.
 */
using System.Collections.Generic;

namespace LeagueGame2
{
	/// <summary>
	/// Owns the command panels and the choice they offer. A started panel adds every node the
	/// character may pick (AddSelectNode); a button, or the AI when input is automatic, sets one of
	/// them as the result, which ends the input.
	/// </summary>
	public class CmdUIMgr
	{
		private LeagueGame2 _league;
		private List<CmdUIPanel> _panel_list = new List<CmdUIPanel>();
		private CmdUIPanel _active_panel;
		private List<CmdNode> _select_node_list = new List<CmdNode>();
		private CmdNode _result_node;

		public CmdUIMgr()
		{
		}

		public void Startup( LeagueGame2 league )
		{
			_league = league;

			_panel_list.Add( new CmdUIPanel_Normal() );
			_panel_list.Add( new CmdUIPanel_CornerKick() );
			_panel_list.Add( new CmdUIPanel_Defence() );
			_panel_list.Add( new CmdUIPanel_Keeper() );
			_panel_list.Add( new CmdUIPanel_Offence() );
			_panel_list.Add( new CmdUIPanel_Pass() );
			_panel_list.Add( new CmdUIPanel_PassAndGo() );
			_panel_list.Add( new CmdUIPanel_SkillPass() );
			_panel_list.Add( new CmdUIPanel_Skill() );
			_panel_list.Add( new CmdUIPanel_ShootSelect() );

			foreach( CmdUIPanel panel in _panel_list ) {
				panel.Startup( league, this );
			}
		}

		// 指定の型のパネルを探して開始前処理をする.
		public T GetFindPanel_AndPreStart<T>() where T : CmdUIPanel
		{
			foreach( CmdUIPanel panel in _panel_list ) {
				// The type must match exactly, so a subclass of T is not found. StartCmdPanel
				// calls Start on the result, so T must be one of the ten types added in Startup.
				if( panel.GetType() == typeof(T) ) {
					panel.PreStart();
					return (T)panel;
				}
			}
			return null;
		}

		public T StartCmdPanel<T>( Chara target_chara ) where T : CmdUIPanel
		{
			T panel = GetFindPanel_AndPreStart<T>();
			panel.Start( target_chara );
			return panel;
		}

		public void SetActivePanel( CmdUIPanel panel ) { _active_panel = panel; }
		public CmdUIPanel GetActivePanel() { return _active_panel; }
		public bool IsPanelEmpty() { return _active_panel == null; }

		public void AddSelectNode( CmdNode node )
		{
			_select_node_list.Add( node );
		}

		public void SetResultNode_forNodeId( string node_id )
		{
			foreach( CmdNode node in _select_node_list ) {
				// The first offered node with that id wins; an id that no offered node has leaves
				// the previous result unchanged.
				if( node.GetId() == node_id ) {
					_result_node = node;
					return;
				}
			}
		}

		public CmdNode GetResultNode() { return _result_node; }

		public bool IsEnd() { return _result_node != null; }

		// 入力なしでキャラのAIに選ばせる（開いているパネルは閉じる）.
		public void ExeAutoSelect( Chara chara, bool is_skill_ok = true )
		{
			// If the AI returns null, no result is set and IsEnd stays false.
			_result_node = chara.GetCharaAI().GetSelectCmdNode( _select_node_list, is_skill_ok );
			if( _active_panel != null ) {
				_active_panel.SetEnable( false );
			}
		}

		// 選択を消して、パネルを全部閉じる.
		public void Clear()
		{
			foreach( CmdUIPanel panel in _panel_list ) {
				panel.SetEnable( false );
			}
			_active_panel = null;
			_select_node_list.Clear();
			_result_node = null;
		}

		// 次の入力の前に初期状態に戻す.
		public void Reset()
		{
			Clear();
		}

		public void PrintSelectNode_Debug()
		{
			foreach( CmdNode node in _select_node_list ) {
				Common.Log( "select_node:" + node.GetId() + ( node == _result_node ? " *" : string.Empty ) );
			}
		}
	}
}
