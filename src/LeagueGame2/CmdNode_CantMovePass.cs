/*
 * Cannot-act node that also answers PASS, so code looking for a pass still finds it while it
 * counts as CANT_MOVE.
 */
namespace LeagueGame2
{
	// スタミナ不足のパス：何もできないが、パスとして扱う（idが "cant_move_pass_<受け手>"）.
	public class CmdNode_CantMovePass : CmdNode
	{
		public CmdNode_CantMovePass( string id, string text, int use_val ) : base( id, text, use_val )
		{
			_cmd_type = CMD_TYPE.CANT_MOVE;
		}

		public override bool IsCmdType( CMD_TYPE cmd_type )
		{
			return cmd_type == CMD_TYPE.PASS || base.IsCmdType( cmd_type );
		}
	}
}
