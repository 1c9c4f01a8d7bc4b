/*
 * Follows the same steps as CharaAI_DF_CB, with a 150-unit radius in the attack-request check. It
 * dribbles to an adjusted target when it has the ball, raises an attack request when the other
 * team has it, and sets its base position only on the first move.
 */
using UnityEngine;

namespace LeagueGame2 {
    public class CharaAI_DF_old : CharaAI {
        public CharaAI_DF_old() {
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
            // Only raises the request; this class never clears it.
            if (this.tmpIsAttack_AdvCheck_BasePos(0.35f, 150f, false)) {
                this._is_attack_req = true;
            }
        }

        protected override void Update_BasePos() {
            float teamAdvantageVal = this._league.GetTeamAdvantageVal(this._chara);
            bool flag = this._chara.IsTeamBall();
            Vector2 vector2 = (Vector2)this._league.GetBallPos();
            if (this._league.IsFirstMove()) {
                if (flag) {
                    float single = 400f;
                    // For example, advantage 0.25 gives offset 100, randomized with radius
                    // argument 100.
                    single = single * teamAdvantageVal;
                    this._base_pos = this.GetCaleBasePos_OffsetX(single);
                    this._base_pos = this._league.GetRandamPoint(this._base_pos, 100f, 0f);
                }
                else {
                    // The offset is the negation of 50 - 100 * advantage, so it crosses zero at
                    // advantage 0.5: 0.3 gives -20, and 0.7 gives +20.
                    float single1 = 50f - 100f * teamAdvantageVal;
                    this._base_pos = this._chara.GetFormationPos_Offset(-single1, 0.6f);
                    this._base_pos = this._league.GetRandamPoint(this._base_pos, 50f, 0f);
                }
            }
        }
    }
}
