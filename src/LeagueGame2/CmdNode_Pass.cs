namespace LeagueGame2
{
	/// <summary>
	/// Pass to one character: a high or a low pass, pass-and-go when the passer advances
	/// (advance lock), and a corner-kick pass.
	/// </summary>
	public class CmdNode_Pass : CmdNode
	{
		private Chara _target_chara;
		private bool _is_hi_pass;
		private bool _is_advance_lock;
		private bool _is_corner_kick;

		public CmdNode_Pass( string id, string text, int use_val, Chara target_chara, bool is_hi_pass, bool is_advance_lock = false, bool is_corner_kick = false ) : base( id, text, use_val )
		{
			_cmd_type = CMD_TYPE.PASS;
			_target_chara = target_chara;
			_is_hi_pass = is_hi_pass;
			_is_advance_lock = is_advance_lock;
			_is_corner_kick = is_corner_kick;
		}

		public Chara GetTargetPassChara() { return _target_chara; }

		public override bool IsCmdType( CMD_TYPE cmd_type )
		{
			switch( cmd_type ) {
			case CMD_TYPE.HI_PASS:			return _is_hi_pass;
			case CMD_TYPE.LOW_PASS:			return !_is_hi_pass;
			case CMD_TYPE.PASS_AND_GO:		return _is_advance_lock;
			case CMD_TYPE.PASS_CORNER_KICK:	return _is_corner_kick;
			}
			return base.IsCmdType( cmd_type );
		}
	}
}
