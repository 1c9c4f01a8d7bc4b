/*
 * Keeps the CharaAI_FW_CF pass logic and overrides the base position. It adds a tier above 0.7
 * times _individual_val that places the base position by advantage rate. It also uses 700 instead
 * of 600 on the first move.
 */
using UnityEngine;

namespace LeagueGame2 {
    public class CharaAI_FW_WG : CharaAI_FW_CF {
        public CharaAI_FW_WG() {
        }

        protected override void Update_BasePos() {
            float teamAdvantageVal = this._league.GetTeamAdvantageVal(this._chara);
            bool flag = this._chara.IsTeamBall();
            bool flag1 = this._chara.IsBall();
            Vector2 vector2 = (Vector2)this._league.GetBallPos();
            if (!flag || flag1 || teamAdvantageVal < 0.5f) {
                if (flag) {
                    // This tier is checked first, so with _individual_val 1.0, a holder at
                    // advantage 0.75 takes it and skips the 700 offset.
                    if (teamAdvantageVal > 0.7f * this._individual_val) {
                        // Here the advantage is taken as a rate of the pitch length, as the first
                        // move does above 0.7.
                        this._base_pos = this.GetCaleBasePos_OffsetXRate(teamAdvantageVal);
                    }
                    else if (teamAdvantageVal > 0.6f * this._individual_val) {
                        this._base_pos = this.GetCaleBasePos_OffsetX(700f);
                    }
                    else if (teamAdvantageVal > 0.4f * this._individual_val) {
                        this._base_pos = this.GetCaleBasePos_OffsetX(600f);
                    }
                    else if (teamAdvantageVal > 0.3f * this._individual_val) {
                        this._base_pos = this.GetCaleBasePos_OffsetX(300f);
                    }
                    else {
                        this._base_pos = this.GetCaleBasePos_OffsetX(100f);
                    }
                }
                else if (teamAdvantageVal > 0.5f * this._individual_val) {
                    // When the other team has the ball, the offset is 200 above half of
                    // _individual_val and 0 otherwise.
                    this._base_pos = this.GetCaleBasePos_OffsetX(200f);
                }
                else {
                    this._base_pos = this.GetCaleBasePos_OffsetX(0f);
                }
            }
            else if (this._league.IsFirstMove()) {
                if (teamAdvantageVal > 0.7f) {
                    this._base_pos = this.GetCaleBasePos_OffsetXRate(teamAdvantageVal);
                }
                else {
                    float single = 700f;
                    // For example, advantage 0.65 gives 700 * 0.7 = 490.
                    single = single * (teamAdvantageVal + 0.05f);
                    this._base_pos = this._chara.GetFormationPos_Offset(single, 1f);
                    this._base_pos = this._league.GetRandamPoint(this._base_pos, 50f, 0f);
                }
            }
        }
    }
}
