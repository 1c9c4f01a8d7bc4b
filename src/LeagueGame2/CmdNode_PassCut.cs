/*
 * Pass cut node, answering only the PASS_CUT command type.
 */
namespace LeagueGame2
{
	// パスカット.
	public class CmdNode_PassCut : CmdNode
	{
		public CmdNode_PassCut( string id, string text, int use_val ) : base( id, text, use_val )
		{
			_cmd_type = CMD_TYPE.PASS_CUT;
		}
	}
}
