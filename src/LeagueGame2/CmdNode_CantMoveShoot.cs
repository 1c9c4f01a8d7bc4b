/*
 * Cannot-act shoot node: it answers SHOOT and CANT_MOVE, and answers DIRECT_SHOOT only when built
 * with is_direct, through CmdNode_Shoot's check.
 */
namespace LeagueGame2
{
	// スタミナ不足のシュート：何もできないが、シュートとして扱う.
	public class CmdNode_CantMoveShoot : CmdNode_Shoot
	{
		public CmdNode_CantMoveShoot( string id, string text, int use_val, bool is_direct ) : base( id, text, use_val, is_direct )
		{
			_cmd_type = CMD_TYPE.CANT_MOVE;
		}

		public override bool IsCmdType( CMD_TYPE cmd_type )
		{
			if( cmd_type == CMD_TYPE.SHOOT ) return true;
			return base.IsCmdType( cmd_type );
		}
	}
}
