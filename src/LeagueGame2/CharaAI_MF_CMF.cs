/*
 * Midfield AI that dribbles toward an adjusted target when it has the ball and raises an attack
 * request while the other team has it. It sets a base position from the team advantage scaled by
 * _individual_val. Part of that choice depends on whether the current ball holder's AI reports
 * IsSafe(150f), which is taken as true when no one holds the ball.
 */
using UnityEngine;

namespace LeagueGame2 {
    public class CharaAI_MF_CMF : CharaAI {
        private const float ATK_ADV_VAL = 0.7f;

        public CharaAI_MF_CMF() {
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
            if (this.tmpIsAttack_AdvCheck(0.3f, 400f, true)) {
                this._is_attack_req = true;
            }
        }

        protected override void Update_BasePos() {
            float teamAdvantageVal = this._league.GetTeamAdvantageVal(this._chara);
            bool flag = this._chara.IsTeamBall();
            bool flag1 = this._chara.IsBall();
            Vector2 vector2 = (Vector2)this._league.GetBallPos();
            Chara chara = this._league.GetBallChara();
            bool flag2 = true;
            if (chara != null) {
                // Asks the ball holder's AI, not this one.
                flag2 = chara.GetCharaAI().IsSafe(150f);
            }
            if (!flag || flag1 || teamAdvantageVal < 0.5f) {
                if (flag) {
                    if (teamAdvantageVal > 0.4f * this._individual_val) {
                        this._base_pos = this.GetCaleBasePos_OffsetX(500f);
                    }
                    else if (!flag2) {
                        this._base_pos = this.GetCaleBasePos_OffsetX(200f);
                    }
                    else {
                        this._base_pos = this.GetCaleBasePos_OffsetX(300f);
                    }
                }
                else if (teamAdvantageVal <= 0.6f * this._individual_val) {
                    // When the other team has the ball, up to 0.4 of _individual_val uses
                    // GetCaleBasePos_Ball(100f), up to 0.6 uses offset 0, and above that the
                    // offset is 400.
                    if (teamAdvantageVal <= 0.4f * this._individual_val) {
                        this._base_pos = this.GetCaleBasePos_Ball(100f);
                    }
                    else {
                        this._base_pos = this.GetCaleBasePos_OffsetX(0f);
                    }
                }
                else {
                    this._base_pos = this.GetCaleBasePos_OffsetX(400f);
                }
            }
            else if (this._league.IsFirstMove()) {
                float single = 600f;
                single = single * (teamAdvantageVal + 0.05f);
                float calcFieldNormalizeX = this._chara.GetCalcFieldNormalizeX(this._base_pos.x);
                // The base moves only while its current x, normalized on the field, is not past
                // the advantage. With advantage 0.6, a normalized 0.5 moves to offset 390, while a
                // normalized 0.7 stays.
                if (calcFieldNormalizeX <= teamAdvantageVal) {
                    this._base_pos = this._chara.GetFormationPos_Offset(single, 1f);
                    this._base_pos = this._league.GetRandamPoint(this._base_pos, 50f, 0f);
                }
            }
        }
    }
}
