/*
 * Player-side character type that adds nothing to Chara beyond passing Startup through to it.
 */
using UnityEngine;

namespace LeagueGame2
{
	/// <summary>
	///
	/// プレイヤー
	///
	/// </summary>
	public class Player : Chara
	{
		public Player(){}

		public override void Startup( LeagueGame2 league, FormationData postion_data )
		{
			base.Startup( league, postion_data );
		}
	}
}
