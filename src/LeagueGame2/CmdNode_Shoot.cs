/*
 * Shoot node: it answers SHOOT, and answers DIRECT_SHOOT only when built with is_direct, so a
 * plain shoot never counts as direct.
 */
namespace LeagueGame2
{
	// シュート（ダイレクトシュートはSHOOTとDIRECT_SHOOTの両方）.
	public class CmdNode_Shoot : CmdNode
	{
		private bool _is_direct;

		public CmdNode_Shoot( string id, string text, int use_val, bool is_direct ) : base( id, text, use_val )
		{
			_cmd_type = CMD_TYPE.SHOOT;
			_is_direct = is_direct;
		}

		public override bool IsCmdType( CMD_TYPE cmd_type )
		{
			if( cmd_type == CMD_TYPE.DIRECT_SHOOT ) return _is_direct;
			return base.IsCmdType( cmd_type );
		}
	}
}
