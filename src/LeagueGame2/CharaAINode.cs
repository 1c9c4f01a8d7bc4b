/*
 * Runs one coroutine-driven AI step for one character. Startup binds the node to a league, a
 * character and its CharaAI, then starts FuncNode through the league's StartCoroutine. Update is
 * the per-frame hook that subclasses use to end the node early. EndNode stops the coroutine and
 * reports back through OnEndAINode. Two steps are shown: one moves the ball carrier to a side
 * point and then requests a pass to a teammate near the goal, and the other parks a character near
 * the goal until it gets the ball.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LeagueGame2 {
    public class CharaAINode {
        protected LeagueGame2 _league;

        protected Chara _chara;

        protected CharaAI _chara_ai;

        protected IEnumerator _coroutine;

        public CharaAINode() {
        }

        /// <summary>
        /// Returns the runtime type name, so each subclass shows as its own class name.
        /// </summary>
        public virtual string GetText() {
            string str = string.Empty;
            str += base.GetType().ToString();
            return str;
        }

        public void Startup(LeagueGame2 league, Chara chara, CharaAI chara_ai) {
            this._league = league;
            this._chara = chara;
            this._chara_ai = chara_ai;
            // The enumerator is kept so that EndNode can stop this exact run; IsEnd reads it as
            // the running flag.
            this._coroutine = this.FuncNode();
            this._league.StartCoroutine(this._coroutine);
        }

        public virtual void Update() {
        }

        public void Clenup() {
        }

        /// <summary>
        /// The base step yields one frame and finishes without calling EndNode, so _coroutine stays
        /// set and IsEnd keeps returning false.
        /// </summary>
        protected virtual IEnumerator FuncNode() {
            yield return null;
        }

        /// <summary>
        /// Stops the step if it is still running and clears the handle so IsEnd turns true. Only
        /// then does it tell the owning CharaAI, so the owner already sees this node as ended.
        /// </summary>
        public void EndNode() {
            if (this._coroutine != null) {
                this._league.StopCoroutine(this._coroutine);
            }
            this._coroutine = null;
            this._chara_ai.OnEndAINode();
        }

        public bool IsEnd() {
            if (this._coroutine == null) {
                return true;
            }
            return false;
        }
    }

    public class CharaAINode_SideAttack : CharaAINode {
        private bool _is_up_side;

        public CharaAINode_SideAttack(bool is_up_side) {
            this._is_up_side = is_up_side;
        }

        /// <summary>
        /// Ends the step early once this character no longer has the ball, so no pass request is
        /// made.
        /// </summary>
        public override void Update() {
            if (!this._chara.IsBall()) {
                this.EndNode();
            }
        }

        protected override IEnumerator FuncNode() {
            Vector2 pos;
            // The target is SIDE_POS1 when the league reports attack to the right and SIDE_POS2
            // otherwise, using index 0 for the up side and 1 for the other.
            if (this._league.IsAtkRight()) {
                if (this._is_up_side) {
                    pos = Def.SIDE_POS1[0];
                }
                else {
                    pos = Def.SIDE_POS1[1];
                }
            }
            else if (this._is_up_side) {
                pos = Def.SIDE_POS2[0];
            }
            else {
                pos = Def.SIDE_POS2[1];
            }
            // The point becomes the AI's base position, and the loop waits frame by frame until
            // the character is within 50 units of it.
            this._chara_ai._base_pos = pos;
            while (true) {
                if (Common.IsHitCircle2Point(this._chara._pos, 50f, pos)) {
                    break;
                }
                yield return null;
            }
            Vector2 goalPos = this._league.GetGoalPos(this._chara);
            // The reference point is the goal position with GetGoalDir_X(50f) subtracted from its
            // x.
            goalPos.x -= this._chara.GetGoalDir_X(50f);
            Chara pass_target = null;
            while (true) {
                // Each frame, the first active teammate other than this one within 200 units of
                // that point becomes the target. The break leaves only the foreach, and the check
                // after it ends the wait.
                foreach (Chara tmp_chara in this._league.GetMyTeamAry(this._chara)) {
                    if (!tmp_chara.IsAction()) {
                        continue;
                    }
                    if (this._chara == tmp_chara) {
                        continue;
                    }
                    if (Common.IsHitCircle2Point(goalPos, 200f, tmp_chara._pos)) {
                        pass_target = tmp_chara;
                        break;
                    }
                }
                if (pass_target != null) {
                    break;
                }
                yield return null;
            }
            this._chara_ai.SetRequestPass(pass_target);
            this.EndNode();
        }
    }

    public class CharaAINode_SideAttake_Shooter : CharaAINode {
        public CharaAINode_SideAttake_Shooter() {
        }

        public override void Update() {
            if (this._chara.IsBall()) {
                this.EndNode();
            }
        }

        protected override IEnumerator FuncNode() {
            Vector2 goalPos = this._league.GetGoalPos(this._chara);
            // The aim point is the goal x shifted by GetGoalDir_X(80f). GetRandamPoint then picks
            // a point with radius argument 70, and this is set as the base position once per run.
            goalPos.x -= this._chara.GetGoalDir_X(80f);
            goalPos = this._league.GetRandamPoint(goalPos, 70f, 0f);
            this._chara_ai._base_pos = goalPos;
            // This loop never finishes by itself; the node ends when Update sees this character
            // holding the ball, or when EndNode is called from elsewhere.
            while (true) {
                yield return null;
            }
        }
    }
}
