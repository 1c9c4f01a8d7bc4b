/*
 * Node for a character who cannot act, answering only the CANT_MOVE command type.
 */
namespace LeagueGame2
{
	// 何もできない（スタミナ不足）.
	public class CmdNode_CantMove : CmdNode
	{
		public CmdNode_CantMove( string id, string text, int use_val ) : base( id, text, use_val )
		{
			_cmd_type = CMD_TYPE.CANT_MOVE;
		}
	}
}
