/*
 * Sliding tackle node, answering only the SLIDING command type.
 */
namespace LeagueGame2
{
	// スライディング.
	public class CmdNode_Sliding : CmdNode
	{
		public CmdNode_Sliding( string id, string text, int use_val ) : base( id, text, use_val )
		{
			_cmd_type = CMD_TYPE.SLIDING;
		}
	}
}
