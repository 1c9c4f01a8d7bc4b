/*
 * Node for a defender who waits this turn, answering only DEFENCE_WAIT.
 */
namespace LeagueGame2
{
	// ディフェンス待機（何もしない）.
	public class CmdNode_DefenceWait : CmdNode
	{
		public CmdNode_DefenceWait( string id, string text, int use_val ) : base( id, text, use_val )
		{
			_cmd_type = CMD_TYPE.DEFENCE_WAIT;
		}
	}
}
