/*
 * Midfield AI whose handlers match CharaAI_MF_CMF step for step. It dribbles to an adjusted target
 * when it has the ball, and raises an attack request through tmpIsAttack_AdvCheck(0.3f, 400f,
 * true) when the other team has it. Its base position comes from advantage, _individual_val and
 * whether the ball holder's AI reports IsSafe(150f).
 */
using UnityEngine;

namespace LeagueGame2 {
    public class CharaAI_MF_old : CharaAI {
        private const float ATK_ADV_VAL = 0.7f;

        public CharaAI_MF_old() {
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
            // With no ball holder the flag stays true, which selects the 300 offset below.
            if (chara != null) {
                flag2 = chara.GetCharaAI().IsSafe(150f);
            }
            if (!flag || flag1 || teamAdvantageVal < 0.5f) {
                if (flag) {
                    // For example, with _individual_val 1.0, advantage 0.45 gives 500, while 0.35
                    // gives 200 or 300 depending on the holder's IsSafe result.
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
                // For example, advantage 0.55 gives 600 * 0.6 = 360, used only if the normalized
                // base x is at most 0.55.
                single = single * (teamAdvantageVal + 0.05f);
                float calcFieldNormalizeX = this._chara.GetCalcFieldNormalizeX(this._base_pos.x);
                if (calcFieldNormalizeX <= teamAdvantageVal) {
                    this._base_pos = this._chara.GetFormationPos_Offset(single, 1f);
                    this._base_pos = this._league.GetRandamPoint(this._base_pos, 50f, 0f);
                }
            }
        }
    }
}
