namespace LeagueGame2
{
	// スタミナ不足のシュート：何もできないが、シュートとして扱う.
	public class CmdNode_CantMoveShoot : CmdNode
	{
		private bool _is_direct;

		public CmdNode_CantMoveShoot( string id, string text, int use_val, bool is_direct ) : base( id, text, use_val )
		{
			_cmd_type = CMD_TYPE.CANT_MOVE;
			_is_direct = is_direct;
		}

		public override bool IsCmdType( CMD_TYPE cmd_type )
		{
			if( cmd_type == CMD_TYPE.SHOOT ) return true;
			if( cmd_type == CMD_TYPE.DIRECT_SHOOT ) return _is_direct;
			return base.IsCmdType( cmd_type );
		}
	}
}
