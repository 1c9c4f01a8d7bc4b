/*
 * Handles one defending role in three cases. With its own ball, it dribbles toward a target
 * adjusted by GetCalcTryTargetPos. When the other team has the ball, it raises an attack request
 * from a base-position check. On the league's first move, it places its base position from the
 * team advantage value.
 */
using UnityEngine;

namespace LeagueGame2 {
    public class CharaAI_DF_CB : CharaAI {
        public CharaAI_DF_CB() {
        }

        protected override void Update_MyBall() {
            this._is_goal_attack_ok = true;
            Vector2 calcDribbleTargetPos = this.GetCalcDribbleTargetPos();
            calcDribbleTargetPos = this.GetCalcTryTargetPos(calcDribbleTargetPos, true);
            this._chara.SetTergetPos(calcDribbleTargetPos);
        }

        protected override void Update_EnemyTeamBall() {
            float teamAdvantageVal = this._league.GetTeamAdvantageVal(this._chara);
            Vector2 vector2 = (Vector2)this._league.GetBallPos();
            // Only sets the request; nothing in this class clears it.
            if (this.tmpIsAttack_AdvCheck_BasePos(0.35f, 200f, false)) {
                this._is_attack_req = true;
            }
        }

        protected override void Update_BasePos() {
            float teamAdvantageVal = this._league.GetTeamAdvantageVal(this._chara);
            bool flag = this._chara.IsTeamBall();
            Vector2 vector2 = (Vector2)this._league.GetBallPos();
            // Outside the first move, the base position is left as it was.
            if (this._league.IsFirstMove()) {
                if (flag) {
                    float single = 400f;
                    // The offset grows with advantage: 0.5 gives 200, which is then randomized
                    // with radius argument 100.
                    single = single * teamAdvantageVal;
                    this._base_pos = this.GetCaleBasePos_OffsetX(single);
                    this._base_pos = this._league.GetRandamPoint(this._base_pos, 100f, 0f);
                }
                else {
                    // The offset passed is the negation of this value. Advantage 0.2 gives 30, so
                    // the offset is -30; advantage 0.8 gives -30, so the offset is +30.
                    float single1 = 50f - 100f * teamAdvantageVal;
                    this._base_pos = this._chara.GetFormationPos_Offset(-single1, 0.6f);
                    this._base_pos = this._league.GetRandamPoint(this._base_pos, 50f, 0f);
                }
            }
        }
    }
}
