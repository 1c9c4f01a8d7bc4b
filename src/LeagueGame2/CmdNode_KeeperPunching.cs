/*
 * Keeper punching node, answering only the KEEPER_PUNCHING command type.
 */
namespace LeagueGame2
{
	// キーパーパンチング.
	public class CmdNode_KeeperPunching : CmdNode
	{
		public CmdNode_KeeperPunching( string id, string text, int use_val ) : base( id, text, use_val )
		{
			_cmd_type = CMD_TYPE.KEEPER_PUNCHING;
		}
	}
}
