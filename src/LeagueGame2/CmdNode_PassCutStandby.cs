/*
 * Node for waiting to cut a pass, answering only PASS_CUT_STANDBY.
 */
namespace LeagueGame2
{
	// パスカット待機.
	public class CmdNode_PassCutStandby : CmdNode
	{
		public CmdNode_PassCutStandby( string id, string text, int use_val ) : base( id, text, use_val )
		{
			_cmd_type = CMD_TYPE.PASS_CUT_STANDBY;
		}
	}
}
