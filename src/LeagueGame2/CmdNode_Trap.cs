/*
 * Trap node, for dribbling on instead of shooting; answers only TRAP.
 */
namespace LeagueGame2
{
	// トラップ（シュートせずにドリブル）.
	public class CmdNode_Trap : CmdNode
	{
		public CmdNode_Trap( string id, string text, int use_val ) : base( id, text, use_val )
		{
			_cmd_type = CMD_TYPE.TRAP;
		}
	}
}
