/*
 * Uses the same three handlers as the other defender AIs, with a 100-unit radius in the
 * attack-request check. Its base position depends on which side area the character and the ball
 * are in. On the first move with its team's ball, it uses offset 750 when both are in the same
 * side area and scales 550 by advantage otherwise. Without the ball, it stays near its formation
 * point, moving to formation offset 200 once advantage reaches 0.6.
 */
using UnityEngine;

namespace LeagueGame2 {
    public class CharaAI_DF_SB : CharaAI {
        public CharaAI_DF_SB() {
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
            if (this.tmpIsAttack_AdvCheck_BasePos(0.35f, 100f, false)) {
                this._is_attack_req = true;
            }
        }

        protected override void Update_BasePos() {
            float teamAdvantageVal = this._league.GetTeamAdvantageVal(this._chara);
            bool flag = this._chara.IsTeamBall();
            Vector2 vector2 = (Vector2)this._league.GetBallPos();
            if (this._league.IsFirstMove()) {
                if (flag) {
                    if (LeagueUtil.IsDownSideArea(this._chara._pos) && LeagueUtil.IsDownSideArea(vector2)) {
                        this._base_pos = this.GetCaleBasePos_OffsetX(750f);
                        this._base_pos = this._league.GetRandamPoint(this._base_pos, 100f, 0f);
                    }
                    else if (!LeagueUtil.IsUpSideArea(this._chara._pos) || !LeagueUtil.IsUpSideArea(vector2)) {
                        float single = 550f;
                        single = single * teamAdvantageVal;
                        this._base_pos = this.GetCaleBasePos_OffsetX(single);
                        this._base_pos = this._league.GetRandamPoint(this._base_pos, 100f, 0f);
                    }
                    else {
                        this._base_pos = this.GetCaleBasePos_OffsetX(750f);
                        this._base_pos = this._league.GetRandamPoint(this._base_pos, 100f, 0f);
                    }
                }
                else if (teamAdvantageVal < 0.6f) {
                    if (LeagueUtil.IsDownSideArea(this._chara._pos) && LeagueUtil.IsDownSideArea(vector2)) {
                        this._base_pos = this._chara.GetFormationPos_Offset(0f, 1f);
                    }
                    else if (!LeagueUtil.IsUpSideArea(this._chara._pos) || !LeagueUtil.IsUpSideArea(vector2)) {
                        // Advantage above 0.5 and below 0.6 holds the formation x; at 0.5 or less
                        // the offset is -50.
                        if (teamAdvantageVal > 0.5f) {
                            this._base_pos = this._chara.GetFormationPos_Offset(0f, 0.5f);
                        }
                        else {
                            this._base_pos = this._chara.GetFormationPos_Offset(-50f, 0.5f);
                        }
                    }
                    else {
                        this._base_pos = this._chara.GetFormationPos_Offset(0f, 1f);
                    }
                }
                else {
                    // From advantage 0.6 up, the formation offset is a fixed 200, randomized with
                    // radius argument 50.
                    float single1 = 200f;
                    this._base_pos = this._chara.GetFormationPos_Offset(single1, 1f);
                    this._base_pos = this._league.GetRandamPoint(this._base_pos, 50f, 0f);
                }
            }
        }
    }
}
