/*
 * Attacking-midfield AI with the same dribble, attack-request and base-position handlers as
 * CharaAI_MF_CMF, except that the base position is recomputed whenever advantage is below 0.3
 * rather than 0.5. Its pass choice starts with shooting-range receivers, then forward passes when
 * IsSafe(150f) is false, then the attack list, and at advantage under 0.7 the reset list. It
 * returns null when every step tried yields nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LeagueGame2 {
    public class CharaAI_MF_OMF : CharaAI {
        private const float ATK_ADV_VAL = 0.7f;

        public CharaAI_MF_OMF() {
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
                flag2 = chara.GetCharaAI().IsSafe(150f);
            }
            // With its team's ball held by a teammate, this branch runs only at advantage under
            // 0.3. From 0.3 on, only the first move changes the base position.
            if (!flag || flag1 || teamAdvantageVal < 0.3f) {
                if (flag) {
                    // For example, with _individual_val 0.5, advantage 0.25 passes 0.2 and gives
                    // offset 500.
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
                single = single * (teamAdvantageVal + 0.05f);
                // The base moves only while its normalized x is at most the advantage; for
                // example, advantage 0.4 gives offset 600 * 0.45 = 270.
                float calcFieldNormalizeX = this._chara.GetCalcFieldNormalizeX(this._base_pos.x);
                if (calcFieldNormalizeX <= teamAdvantageVal) {
                    this._base_pos = this._chara.GetFormationPos_Offset(single, 1f);
                    this._base_pos = this._league.GetRandamPoint(this._base_pos, 50f, 0f);
                }
            }
        }

        public override Chara GetCalcPassChara() {
            float teamAdvantageVal = this._league.GetTeamAdvantageVal(this._chara);
            // Shooting-range receivers are taken first, with one picked at random.
            List<Chara> passListEx = this._chara.GetPassListEx(null, Chara.PASS_FLG.SHOOT_RANGE, 0f, false);
            if (passListEx.Count > 0) {
                return this._league.GetRandamListNode<Chara>(passListEx);
            }
            if (!this.IsSafe(150f)) {
                passListEx = this._chara.GetPassListEx(null, Chara.PASS_FLG.FRONT, 0f, false);
                if (passListEx.Count > 0) {
                    return this._league.GetRandamListNode<Chara>(passListEx);
                }
            }
            // A non-null list is returned even when it is empty, so the reset step below is
            // reached when the attacking list is null or empty.
            passListEx = this.CreatePassListAttack();
            if (passListEx != null && passListEx.Count > 0) {
                return this._league.GetRandamListNode<Chara>(passListEx);
            }
            // At advantage 0.7 or more the reset list is skipped, and the empty or null attack
            // list fails the check below, so null is returned.
            if (teamAdvantageVal < 0.7f) {
                passListEx = this.CreatePassListReset();
            }
            if (passListEx != null && passListEx.Count > 0) {
                return this._league.GetRandamListNode<Chara>(passListEx);
            }
            return null;
        }
    }
}
