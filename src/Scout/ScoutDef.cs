/*
 * Named integer scout ids shared by code in the Scout namespace.
 */
namespace Scout
{
	public class ScoutDef
	{
		public const int SCOUT_ID_1REN = 1;
		public const int SCOUT_ID_10REN = 2;
		public const int SCOUT_ID_HINA = 999;

	}
}
