using System.Collections.Generic;

namespace LeagueGame2
{
	/// <summary>
	/// One panel of the old command menu: a named list of nodes, with the panel the back node
	/// returns to.
	/// </summary>
	public class CmdPanel
	{
		private string _name;
		private List<CmdNode> _node_list = new List<CmdNode>();
		private CmdPanel _prev_panel;

		public CmdPanel( string name )
		{
			_name = name;
		}

		public List<CmdNode> GetNodeList() { return _node_list; }

		public void AddCmdNode( Chara owner_chara, CmdNode node )
		{
			_node_list.Add( node );
		}

		public void SetPrevPanel( CmdPanel prev_panel ) { _prev_panel = prev_panel; }
	}
}
