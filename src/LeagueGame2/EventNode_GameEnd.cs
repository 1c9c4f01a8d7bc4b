/*
 * Plays the "game_end" demo with the owner on the 1P side, then in the same call asks FadeManager
 * to load the "league_result" scene with fade values 0.2 and -0.2.
 */
using UnityEngine;

namespace LeagueGame2
{
	public class EventNode_GameEnd : EventNode
	{
		public EventNode_GameEnd()
		{
		}

        override public void OnPlayResultDemo()
        {
            Chara player_chara = GetEventOwnerChara();
            Chara cpu_chara = GetEventParamChara(0);

            LeagueDemoPlayer demo = CreateAddDemo("game_end", _league.IsDemoRev(player_chara));
            demo.SetDemo_1P(new Chara[]{player_chara});


            FadeManager.Instance.LoadLevel( "league_result" , 0.2f , -0.2f) ;
        }
	}
}
