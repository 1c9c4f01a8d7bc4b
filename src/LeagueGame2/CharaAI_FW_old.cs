/*
 * Forward AI with the same base-position tiers as CharaAI_FW_CF, minus the advantage-rate step on
 * the first move, plus an attack request while the other team has the ball. Its pass choice
 * differs in two steps. When IsSafe(150f) is false, it tries forward passes from GetPassListEx.
 * Its last step draws from the defence list instead of the reset list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LeagueGame2 {
    public class CharaAI_FW_old : CharaAI {
        private const float ATK_ADV_VAL = 0.7f;

        public CharaAI_FW_old() {
        }

        protected override void Update_MyBall() {
            Vector2 calcDribbleTargetPos = this.GetCalcDribbleTargetPos();
            calcDribbleTargetPos = this.GetCalcTryTargetPos(calcDribbleTargetPos, true);
            this._is_goal_attack_ok = true;
            this._chara.SetTergetPos(calcDribbleTargetPos);
        }

        /// <summary>
        /// Empty override: nothing is done while a teammate holds the ball.
        /// </summary>
        protected override void Update_MyTeamBall() {
        }

        protected override void Update_EnemyTeamBall() {
            float teamAdvantageVal = this._league.GetTeamAdvantageVal(this._chara);
            // Uses tmpIsAttack_AdvCheck with 0.4, 400 and true, and only ever sets the request.
            if (this.tmpIsAttack_AdvCheck(0.4f, 400f, true)) {
                this._is_attack_req = true;
            }
        }

        protected override void Update_BasePos() {
            float teamAdvantageVal = this._league.GetTeamAdvantageVal(this._chara);
            bool flag = this._chara.IsTeamBall();
            bool flag1 = this._chara.IsBall();
            Vector2 vector2 = (Vector2)this._league.GetBallPos();
            // The base position is recomputed when the team lacks the ball, this character holds
            // it, or advantage is below 0.5.
            if (!flag || flag1 || teamAdvantageVal < 0.5f) {
                if (flag) {
                    // For example, with _individual_val 0.8 the thresholds become 0.48, 0.32 and
                    // 0.24, so advantage 0.4 gives offset 600.
                    if (teamAdvantageVal > 0.6f * this._individual_val) {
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
                    this._base_pos = this.GetCaleBasePos_OffsetX(200f);
                }
                else {
                    this._base_pos = this.GetCaleBasePos_OffsetX(0f);
                }
            }
            else if (this._league.IsFirstMove()) {
                float single = 600f;
                // For example, advantage 0.7 gives 600 * 0.75 = 450, randomized with radius
                // argument 50.
                single = single * (teamAdvantageVal + 0.05f);
                this._base_pos = this._chara.GetFormationPos_Offset(single, 1f);
                this._base_pos = this._league.GetRandamPoint(this._base_pos, 50f, 0f);
            }
        }

        /// <summary>
        /// Returns the nearest teammate by squared distance in direction dir, as IsDir judges it,
        /// skipping itself and GK; returns null if none qualify.
        /// </summary>
        private Chara GetFind_NearPositionChara(Vector2 dir) {
            Chara item = null;
            float single = 0f;
            Chara[] myTeamAry = this._league.GetMyTeamAry(this._chara);
            Vector2 vector2 = this._chara._pos;
            for (int i = 0; i < myTeamAry.Length; i++) {
                Chara chara = myTeamAry[i];
                if (this._chara != chara && chara.GetPositionCategory() != POSITION_CATEGORY.GK && this._chara.IsDir(chara._pos, dir)) {
                    float calcPointLengthSqr = Common.GetCalcPointLengthSqr(vector2, chara._pos);
                    if (item == null || single > calcPointLengthSqr) {
                        item = chara;
                        single = calcPointLengthSqr;
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Returns true when every opponent beyond this character's x, toward the sign of
        /// GetGoalDir_X(1f), is GK or DF, or when there is no such opponent. The loop checks all
        /// opponents.
        /// </summary>
        private bool IsSingleAttack() {
            bool flag = true;
            Chara[] targetTeamAry = this._league.GetTargetTeamAry(this._chara);
            for (int i = 0; i < targetTeamAry.Length; i++) {
                Chara chara = targetTeamAry[i];
                bool flag1 = false;
                if (this._chara.GetGoalDir_X(1f) <= 0f) {
                    if (chara._pos.x < this._chara._pos.x) {
                        flag1 = true;
                    }
                }
                else if (chara._pos.x > this._chara._pos.x) {
                    flag1 = true;
                }
                POSITION_CATEGORY positionCategory = chara.GetPositionCategory();
                if (flag1 && positionCategory != POSITION_CATEGORY.GK && positionCategory != POSITION_CATEGORY.DF) {
                    flag = false;
                }
            }
            return flag;
        }

        public override Chara GetCalcPassChara() {
            float teamAdvantageVal = this._league.GetTeamAdvantageVal(this._chara);
            // Receivers in shooting range come first, with one picked at random.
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
            // If no opponent other than GK or DF is ahead, null is returned and no pass is made.
            if (this.IsSingleAttack()) {
                return null;
            }
            passListEx = this.CreatePassListAttack();
            if (passListEx != null && passListEx.Count > 0) {
                return this._league.GetRandamListNode<Chara>(passListEx);
            }
            // The nearest teammate on the GetGoalDir_X(-1f) side blocks the pass when it is more
            // than 280 away in x.
            Chara findNearPositionChara = this.GetFind_NearPositionChara(new Vector2(this._chara.GetGoalDir_X(-1f), 0f));
            if (findNearPositionChara != null) {
                float single = findNearPositionChara._pos.x - this._chara._pos.x;
                single = Mathf.Abs(single);
                if (single > 280f) {
                    return null;
                }
            }
            // At advantage 0.7 or more, the attack list is kept; it is null or empty at this point
            // and is what reaches the final check.
            if (teamAdvantageVal < 0.7f) {
                passListEx = this.CreatePassListDefence();
            }
            if (passListEx != null) {
                return this._league.GetRandamListNode<Chara>(passListEx);
            }
            return null;
        }
    }
}
