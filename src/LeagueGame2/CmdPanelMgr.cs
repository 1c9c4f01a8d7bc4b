/*
 * Collects command panels and picks a node for a character without input. CreateCmdPanel registers
 * each new panel. StartPanel_AutoSelect gathers from all of them the nodes the character's stamina
 * can pay for, adds every cannot-act node, and hands the list to the character's AI. Reset drops
 * every panel.
 */
using System.Collections.Generic;

namespace LeagueGame2
{
	/// <summary>
	/// The old command menu (CmdUtil.CreateMenu_*): panels made by name, their nodes chosen by the
	/// character's AI.
	/// </summary>
	public class CmdPanelMgr
	{
		private LeagueGame2 _league;
		private List<CmdPanel> _panel_list = new List<CmdPanel>();

		public CmdPanelMgr()
		{
		}

		public void Startup( LeagueGame2 league )
		{
			_league = league;
		}

		public CmdPanel CreateCmdPanel( string name )
		{
			CmdPanel panel = new CmdPanel( name );
			_panel_list.Add( panel );
			return panel;
		}

		// 選べるノード数：メニュー項目以外で、スタミナが足りるもの.
		public int GetCalcSelectCnt( int stamina )
		{
			return tmp_GetSelectNodeList( stamina ).Count;
		}

		// キャラのAIでノードを選び、キャラにセットしてスタミナを消費する.
		public void StartPanel_AutoSelect( Chara chara )
		{
			List<CmdNode> node_list = tmp_GetSelectNodeList( chara.GetStamina() );
			foreach( CmdPanel panel in _panel_list ) {
				foreach( CmdNode node in panel.GetNodeList() ) {
					// Cannot-act nodes join the list whatever their cost, so the AI can still pick
					// one when the stamina pays for nothing else.
					if( node.IsCmdType( CMD_TYPE.CANT_MOVE ) ) node_list.Add( node );
				}
			}
			CmdNode select_node = chara.GetCharaAI().GetSelectCmdNode( node_list );
			if( select_node != null ) {
				chara.SetCmdNode_UseStamina( select_node );
			}
		}

		public void Reset()
		{
			_panel_list.Clear();
		}

		private List<CmdNode> tmp_GetSelectNodeList( int stamina )
		{
			List<CmdNode> node_list = new List<CmdNode>();
			foreach( CmdPanel panel in _panel_list ) {
				foreach( CmdNode node in panel.GetNodeList() ) {
					// Menu entries are left out, as is any node costing less than 0 or more than
					// the stamina; for example, with stamina 3, costs 0 and 3 pass and a cost of 4
					// does not.
					if( node.GetNextPanelName() == null && 0 <= node.GetUseVal() && node.GetUseVal() <= stamina ) {
						node_list.Add( node );
					}
				}
			}
			return node_list;
		}
	}
}
