/*
 * Goalkeeper AI that acts only in event updates while its character holds the ball, and then
 * passes at once. Its own-ball update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LeagueGame2
{
    public class CharaAI_GK : CharaAI
    {
        public CharaAI_GK() { }
        protected override void Update_MyBall()
        {
        }
        public override void Update_Event()
        {
            base.Update_Event();

            if (!this._chara.IsBall()) return;

            // Pending commands are cleared before the pass is queued, so the pass replaces
            // whatever the keeper had planned.
            this._league.ResetCmdNode(this._chara);
            {
                Chara target_pass_chara = this.GetCalcPassChara();
                if (target_pass_chara != null )
                {
                    this._league.PushEvent(new EventNode_PassStart( true,
                                                                    this._chara,
                                                                    target_pass_chara,
                                                                    false ), 0, this._chara, new Chara[0] );
                } else {
                    // With no computed target, the pass goes to index 10 of the team array. That
                    // array must hold at least 11 characters, or this indexing throws.
                    this._league.PushEvent(new EventNode_PassStart(true,
                                                                    this._chara,
                                                                    this._league.GetMyTeamAry( this._chara )[ 10 ] ,
                                                                    false ), 0, this._chara, new Chara[0] );
                }
            }
        }
        /// <summary>
        /// Recomputes the base position from the ball with a zero argument.
        /// </summary>
        public virtual void Reset()
        {
            this._base_pos = this.GetCaleBasePos_Ball( 0.0f);
        }
    }
}
