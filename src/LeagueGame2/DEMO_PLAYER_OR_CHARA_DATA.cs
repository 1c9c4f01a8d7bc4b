/*
 * Bundles a character id, a pose and a costume number, all set together by the constructor and
 * left public for change afterwards.
 */
using UnityEngine;

namespace LeagueGame2
{
    public class DEMO_PLAYER_OR_CHARA_DATA
    {
        public int chara_id;
        public int pose;
        public int costume;

        public DEMO_PLAYER_OR_CHARA_DATA( int a_chara_id, int a_pose, int a_costume )
        {
            this.chara_id = a_chara_id;
            this.pose = a_pose;
            this.costume = a_costume;
        }
    }
}
