/*
 * Forward AI that picks a base position from the team advantage value scaled by this character's
 * _individual_val, and decides whom to pass to. The base position is recomputed on each call when
 * the team lacks the ball, this character holds it, or advantage is under 0.5; otherwise it
 * changes only on the first move. Pass choice tries shooting-range receivers, then attacking
 * passes. Next it holds the ball when no opponent other than GK or DF is ahead, checks the
 * distance to the nearest teammate, and finally tries reset passes. Each step picks at random from
 * its list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LeagueGame2 {
    public class CharaAI_FW_CF : CharaAI {
        private const float ATK_ADV_VAL = 0.7f;

        public CharaAI_FW_CF() {
        }

        protected override void Update_MyBall() {
            Vector2 calcDribbleTargetPos = this.GetCalcDribbleTargetPos();
            calcDribbleTargetPos = this.GetCalcTryTargetPos(calcDribbleTargetPos, true);
            this._is_goal_attack_ok = true;
            this._chara.SetTergetPos(calcDribbleTargetPos);
        }

        /// <summary>
        /// Empty override: this role takes no action while a teammate holds the ball.
        /// </summary>
        protected override void Update_MyTeamBall() {
        }

        protected override void Update_BasePos() {
            float teamAdvantageVal = this._league.GetTeamAdvantageVal(this._chara);
            bool flag = this._chara.IsTeamBall();
            bool flag1 = this._chara.IsBall();
            Vector2 vector2 = (Vector2)this._league.GetBallPos();
            // This branch is taken when the team lacks the ball, this character holds it, or
            // advantage is below 0.5.
            if (!flag || flag1 || teamAdvantageVal < 0.5f) {
                if (flag) {
                    // The tiers scale with _individual_val. With 1.0, advantage 0.45 passes 0.4
                    // and gives 600; with 0.5, the same advantage passes 0.3 and gives 700.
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
                    // For example, advantage 0.55 gives 600 * 0.6 = 360, then a random point with
                    // radius argument 50.
                    float single = 600f;
                    single = single * (teamAdvantageVal + 0.05f);
                    this._base_pos = this._chara.GetFormationPos_Offset(single, 1f);
                    this._base_pos = this._league.GetRandamPoint(this._base_pos, 50f, 0f);
                }
            }
        }

        /// <summary>
        /// Finds the closest teammate by squared distance among those IsDir places in direction
        /// dir, skipping itself and GK, and returns null when none qualify. Squared lengths keep
        /// the order without a square root.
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
        /// Returns true unless some opponent other than GK or DF is past this character on the side
        /// given by the sign of GetGoalDir_X(1f). An opponent level in x does not count.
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
            // The Count read below needs GetPassListEx to return a list rather than null.
            List<Chara> passListEx = this._chara.GetPassListEx(null, Chara.PASS_FLG.SHOOT_RANGE, 0f, false);
            if (passListEx.Count > 0) {
                return this._league.GetRandamListNode<Chara>(passListEx);
            }
            // When IsSafe(150f) is false, attacking passes are tried before the single-attack
            // check.
            if (!this.IsSafe(150f)) {
                passListEx = this.CreatePassListAttack();
                if (passListEx != null && passListEx.Count > 0) {
                    return this._league.GetRandamListNode<Chara>(passListEx);
                }
            }
            // Returning null here means no pass is chosen.
            if (this.IsSingleAttack()) {
                return null;
            }
            // An empty list goes on to the steps below, as a null one does.
            passListEx = this.CreatePassListAttack();
            if (passListEx != null && passListEx.Count > 0) {
                return this._league.GetRandamListNode<Chara>(passListEx);
            }
            // Finds the nearest teammate on the side given by GetGoalDir_X(-1f). If its x gap
            // exceeds 280, no pass is chosen; if no such teammate exists, this check is skipped.
            Chara findNearPositionChara = this.GetFind_NearPositionChara(new Vector2(this._chara.GetGoalDir_X(-1f), 0f));
            if (findNearPositionChara != null) {
                float single = findNearPositionChara._pos.x - this._chara._pos.x;
                single = Mathf.Abs(single);
                if (single > 280f) {
                    return null;
                }
            }
            // When advantage is 0.7 or more, the list from the attacking-pass step is kept, and it
            // is null or empty at this point.
            if (teamAdvantageVal < 0.7f) {
                passListEx = this.CreatePassListReset();
            }
            if (passListEx != null) {
                return this._league.GetRandamListNode<Chara>(passListEx);
            }
            return null;
        }
    }
}
