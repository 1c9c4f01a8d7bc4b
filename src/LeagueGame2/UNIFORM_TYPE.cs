/*
 * Uniform slots for normal and keeper, on the player side and the enemy side.
 */
namespace LeagueGame2
{
	public enum UNIFORM_TYPE
	{
		PLAYER_NORMAL = 0,
		PLAYER_KEEPER = 1,

		ENEMY_NORMAL = 2,
		ENEMY_KEEPER = 3,
	}
}
