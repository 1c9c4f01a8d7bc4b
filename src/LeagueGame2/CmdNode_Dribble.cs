/*
 * Dribble breakthrough node, answering only the DRIBBLE command type.
 */
namespace LeagueGame2
{
	// ドリブル突破.
	public class CmdNode_Dribble : CmdNode
	{
		public CmdNode_Dribble( string id, string text, int use_val ) : base( id, text, use_val )
		{
			_cmd_type = CMD_TYPE.DRIBBLE;
		}
	}
}
