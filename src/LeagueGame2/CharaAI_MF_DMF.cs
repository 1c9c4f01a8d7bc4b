/*
 * Midfield AI that does not override Update_EnemyTeamBall. Its base position is recomputed unless
 * a teammate holds the ball with advantage 0.7 or more. Its pass choice favors attacking passes to
 * the listed midfield and defence position types, and falls back to a back pass only when
 * IsSafe(30f) is false.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LeagueGame2 {
    public class CharaAI_MF_DMF : CharaAI {
        private const float ATK_ADV_VAL = 0.7f;

        public CharaAI_MF_DMF() {
        }

        protected override void Update_MyBall() {
            this._is_goal_attack_ok = true;
            Vector2 calcDribbleTargetPos = this.GetCalcDribbleTargetPos();
            calcDribbleTargetPos = this.GetCalcTryTargetPos(calcDribbleTargetPos, true);
            this._chara.SetTergetPos(calcDribbleTargetPos);
        }

        protected override void Update_BasePos() {
            float teamAdvantageVal = this._league.GetTeamAdvantageVal(this._chara);
            bool flag = this._chara.IsTeamBall();
            bool flag1 = this._chara.IsBall();
            Vector2 vector2 = (Vector2)this._league.GetBallPos();
            Chara chara = this._league.GetBallChara();
            bool flag2 = true;
            if (chara != null) {
                flag2 = chara.GetCharaAI().IsSafe(150f);
            }
            // The 0.7 threshold keeps this branch active over a wider range than the 0.5 used by
            // the other midfield AIs.
            if (!flag || flag1 || teamAdvantageVal < 0.7f) {
                if (flag) {
                    // With its team's ball, this branch uses offset 300 whatever the advantage.
                    this._base_pos = this.GetCaleBasePos_OffsetX(300f);
                }
                else if (teamAdvantageVal <= 0.6f * this._individual_val) {
                    // When the other team has the ball, up to 0.4 of _individual_val is
                    // ball-relative, up to 0.6 uses offset 0, and above that the offset is 200.
                    if (teamAdvantageVal <= 0.4f * this._individual_val) {
                        this._base_pos = this.GetCaleBasePos_Ball(100f);
                    }
                    else {
                        this._base_pos = this.GetCaleBasePos_OffsetX(0f);
                    }
                }
                else {
                    this._base_pos = this.GetCaleBasePos_OffsetX(200f);
                }
            }
            else if (this._league.IsFirstMove()) {
                float single = 500f;
                // For example, advantage 0.75 gives 500 * 0.8 = 400, applied only while the
                // normalized base x is at most the advantage.
                single = single * (teamAdvantageVal + 0.05f);
                float calcFieldNormalizeX = this._chara.GetCalcFieldNormalizeX(this._base_pos.x);
                if (calcFieldNormalizeX <= teamAdvantageVal) {
                    this._base_pos = this._chara.GetFormationPos_Offset(single, 1f);
                    this._base_pos = this._league.GetRandamPoint(this._base_pos, 50f, 0f);
                }
            }
        }

        public override Chara GetCalcPassChara() {
            float teamAdvantageVal = this._league.GetTeamAdvantageVal(this._chara);
            List<Chara> chara = null;
            bool flag = this._chara.IsTeamBall();
            bool flag1 = this._chara.IsBall();
            // Above advantage 0.5, attacking targets are narrowed to the listed position types
            // through the ref filter, and one is picked at random if any remain.
            if (teamAdvantageVal > 0.5f) {
                chara = this.CreatePassListAttack();
                if (chara != null) {
                    this._chara.GetCalcCharaListFilter_PositionType(ref chara, new POSITION_TYPE[] { POSITION_TYPE.MF_DMF, POSITION_TYPE.MF_OMF, POSITION_TYPE.MF_SMF, POSITION_TYPE.DF_CB, POSITION_TYPE.DF_SB });
                    if (chara.Count > 0) {
                        return this._league.GetRandamListNode<Chara>(chara);
                    }
                }
            }
            // A back pass is tried only when IsSafe(30f) is false; otherwise null means no pass.
            if (!this.IsSafe(30f)) {
                chara = this.CreatePassListBack();
                if (chara != null && chara.Count > 0) {
                    return this._league.GetRandamListNode<Chara>(chara);
                }
            }
            return null;
        }
    }
}
