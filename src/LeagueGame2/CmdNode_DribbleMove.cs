/*
 * Dribble move node answering DRIBBLE_MOVE; GetMoveType tells whether it goes up, down or to the
 * center.
 */
namespace LeagueGame2
{
	// ドリブル移動（上・下・中央）.
	public class CmdNode_DribbleMove : CmdNode
	{
		public enum MOVE_TYPE
		{
			UP,
			DOWN,
			CENTER,
		}

		private MOVE_TYPE _move_type;

		public CmdNode_DribbleMove( string id, string text, int use_val, MOVE_TYPE move_type ) : base( id, text, use_val )
		{
			_cmd_type = CMD_TYPE.DRIBBLE_MOVE;
			_move_type = move_type;
		}

		public MOVE_TYPE GetMoveType() { return _move_type; }
	}
}
