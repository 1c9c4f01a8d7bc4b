/*
 * Keeper catch node, answering only the KEEPER_CATCH command type.
 */
namespace LeagueGame2
{
	// キーパーキャッチ.
	public class CmdNode_KeeperCatch : CmdNode
	{
		public CmdNode_KeeperCatch( string id, string text, int use_val ) : base( id, text, use_val )
		{
			_cmd_type = CMD_TYPE.KEEPER_CATCH;
		}
	}
}
