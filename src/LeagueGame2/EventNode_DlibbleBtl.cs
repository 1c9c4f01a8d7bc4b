/*
 * Resolves one dribble battle between the ball-carrying owner and a list of defenders, then queues
 * the demos that show it. onStartup caches the owner, its command node and the defenders.
 * OnExeEvent walks the defenders in order, rolls each battle, awards fans and stop counts, and
 * stops at the first lost battle; it stores each defender's outcome in _result_ary and the final
 * holder in _last_ball_chara. onStartupResultDemo registers the skills used, OnPlayResultDemo
 * replays _result_ary up to the same stopping point and hands the ball to _last_ball_chara, and
 * OnPlayEnd sets the combo team from who ended with the ball. OnExeEvent must run before the demo
 * and end methods, because they read the state it sets.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LeagueGame2
{
    //ドリブル付帯勝負
    public class EventNode_DlibbleBtl : EventNode
    {
        /// <summary>
        /// Outcome of one defender's battle. WIN is the enum's zero value, so any _result_ary slot
        /// that OnExeEvent never writes after its break reads as WIN.
        /// </summary>
        enum BTL_RESULT
        {
            WIN,
            BALL_OUT,
            LOSE,
            DEFENCE_WAIT,
        };
        /// <summary>
        /// One entry per defender, at the same index as _defence_chara_ary; it is reallocated on
        /// each OnExeEvent call.
        /// </summary>
        private BTL_RESULT[] _result_ary;


        /// <summary>
        /// The event owner and its command node, captured once in onStartup. Every later step reads
        /// these instead of querying the owner again.
        /// </summary>
        private Chara _offence_chara = null;
        private CmdNode _offece_node = null;
        /// <summary>
        /// Defenders in event-parameter order; the battles and the demos both follow this order.
        /// </summary>
        private Chara[] _defence_chara_ary;
        /// <summary>
        /// _start_ball_chara is the holder when OnExeEvent begins, and _last_ball_chara is the
        /// holder after the latest battle. OnPlayEnd compares the two.
        /// </summary>
        private Chara _last_ball_chara = null;
        private Chara _start_ball_chara = null;


//=============================================================
//	
//=============================================================
		public EventNode_DlibbleBtl()
			:base()
		{
		}

//=============================================================
//	
//=============================================================
        public override void onStartup()
        {
            _offence_chara = this.GetEventOwnerChara();
            _offece_node = this._offence_chara.GetCmdNode();
            // Stored as an array so that later steps can index it alongside _result_ary.
            _defence_chara_ary = this.GetEventParamCharaList().ToArray();
        }

//=============================================================
//	
//=============================================================
        public override void onStartupEvent()
        {
            // Registers the attacker first, then each defender in order, as participants of the
            // event.
            this.AddEventChara(_offence_chara);
            for (int i = 0; i < _defence_chara_ary.Length; i++)
            {
                this.AddEventChara(_defence_chara_ary[i]);
            }
        }
 

//=============================================================
//	イベント本体実行
//=============================================================
        public override void OnExeEvent()
        {
            //攻撃側のコマンド名
            Chara offence_chara = this._offence_chara;
            CmdNode cmd_node_off = this._offece_node;
            // Sized to the defender count, with every slot starting as WIN until it is written.
            this._result_ary = new BTL_RESULT[this._defence_chara_ary.Length];  //選手それぞれの結果

            // _last_ball_chara starts as the current holder, so if every defender only waits, the
            // holder is left unchanged.
            this._start_ball_chara   = this._league.GetBallChara();
            this._last_ball_chara   = this._start_ball_chara;

            // When an enemy holds the ball at the start, the combo team switches to that enemy's
            // team and the combo count is reset with true before any battle is rolled.
            if (this._start_ball_chara.IsEnemy())
            {   //ボール持ち許可チーム切り替え
                this._league.SetActionComboTeamId_force(this._start_ball_chara.GetTeamId());
                this._league.ResetActionComboCnt(true);
            }

            //スキル:回数セット
            if (cmd_node_off.IsCmdType(CMD_TYPE.SKILL))
            {   //スキル状態での使用回数カウント増加
                // The attacker's skill use is counted once per event, before any defender is
                // checked, even if every defender only waits.
                cmd_node_off.GetSkillData().AddUseCount(1);
            }

            //各選手に対してチェック
            for (int i = 0; i < this._defence_chara_ary.Length; i++)
            {
                Chara def_chara = this._defence_chara_ary[i];
                //コマンド名
                CmdNode cmd_node_def = def_chara.GetCmdNode();

                // A waiting defender skips the roll entirely: it gets DEFENCE_WAIT and a stop
                // count of 72, and the ball holder does not change.
                if (cmd_node_def.IsCmdType(CMD_TYPE.DEFENCE_WAIT))
                {   //守備待ち
                    this._result_ary[i] = BTL_RESULT.DEFENCE_WAIT;
                    def_chara.SetStopCnt(72);
                    continue;
                }

                // LeagueUtil rolls the battle; the tutorial check below may override its result.
                bool is_win = LeagueUtil.ExeDribbleBtlCheck(this._league, offence_chara, def_chara);

                //スキル:回数セット
                if (cmd_node_def.IsCmdType(CMD_TYPE.SKILL))
                {   //スキル状態での使用回数カウント増加
                    // A defender's skill use is counted only when that defender actually battles,
                    // after the roll.
                    cmd_node_def.GetSkillData().AddUseCount(1);
                }

                //チュートリアルなら強制勝負
                if (this._league.IsTutorial())
                {
                    // In the tutorial the attacker always wins, and both command success flags are
                    // set to match, whatever the roll gave.
                    is_win = true;
                    offence_chara.SetCmdSuccess(true);
                    def_chara.SetCmdSuccess(false);
                }


                // On a win the attacker keeps the ball and the loop moves on, so one attacker can
                // beat several defenders in turn. Example: an attacker on a normal command who
                // beats two normal-command defenders gains 4 + 4 = 8 fans, and each defender gains
                // 1.
                if (is_win)
                {   //勝利
                    this._result_ary[i] = BTL_RESULT.WIN;
                    this._last_ball_chara = offence_chara;

                    // Only the beaten defender gets the stop count of 72; the attacker is not
                    // stopped.
                    def_chara.SetStopCnt(72);

                    //戦力
                    if (cmd_node_off.IsCmdType(CMD_TYPE.SKILL))
                    {   //オフェンス=スキル
                        offence_chara.AddFan(2);
                    }
                    else
                    {   //通常コマンド
                        offence_chara.AddFan(4);
                    }
                    if (cmd_node_def.IsCmdType(CMD_TYPE.SKILL))
                    {   //ディフェンス=スキル
                        def_chara.AddFan(2);
                    }
                    else
                    {   //通常コマンド
                        def_chara.AddFan(1);
                    }
                }
                else
                {   //敗北
                    //ボールがコート外に出る確率
                    bool is_ball_out = (this._league.IsPercentTrue(50) && this._league.IsBallOutArea(offence_chara._pos));
                    // Ball out needs both a 50% roll and the attacker's position being inside the
                    // ball-out area; if either fails, the result is a plain LOSE.
                    if (is_ball_out)
                    {   //ボールアウト
                        this._result_ary[i] = BTL_RESULT.BALL_OUT;
                    }
                    else
                    {   //ただの敗北
                        this._result_ary[i] = BTL_RESULT.LOSE;
                    }

                    //攻撃側、守備側
                    offence_chara.SetStopCnt(72);
                    // The defender who won takes the ball and the attacker gets the stop count of
                    // 72. Fan example: a skill defender beating a normal-command attacker gains 4,
                    // and the attacker gains 2.
                    this._last_ball_chara = def_chara;

                    //戦力
                    if (cmd_node_off.IsCmdType(CMD_TYPE.SKILL))
                    {   //オフェンス=スキル
                        offence_chara.AddFan(1);
                    }
                    else
                    {   //通常コマンド
                        offence_chara.AddFan(2);
                    }
                    if (cmd_node_def.IsCmdType(CMD_TYPE.SKILL))
                    {   //ディフェンス=スキル
                        def_chara.AddFan(4);
                    }
                    else
                    {   //通常コマンド
                        def_chara.AddFan(2);
                    }

                    // Ends the battles at the first loss. Later defenders never roll and keep the
                    // default WIN slot; OnPlayResultDemo breaks at the same index, so those slots
                    // are never played.
                    break;
                }



            }



            // Marks the turn to advance once every battle up to the stopping point is settled.
            this.SetNextTern(true);
        }

//=============================================================
//	イベント終了
//=============================================================
        public override void OnPlayEnd()
        {
            //次にイベントが動く可能性のあるキャラを通常（ドリブル）に設定
            this._league.SetActionComboTeamId_force(this._last_ball_chara.GetTeamId());

            // Both branches leave the combo team set to the last holder's team. The only extra
            // effect is ResetActionComboCnt(false) when an enemy ends with the ball. Example: the
            // enemy starts with the ball and a player steals it, so the count is kept; a player
            // starts with it and an enemy wins it, so the count is reset.
            if (this._start_ball_chara.IsEnemy() && 
                !this._last_ball_chara.IsEnemy())
            {   //敵からボールを奪った

                this._league.SetActionComboTeamId_force(this._last_ball_chara.GetTeamId());
            }
            else
            {
                //元々敵がボール持ち かつ 奪い返した場合以外は、COMBO削除

                if (this._last_ball_chara.IsEnemy()) 
                {   //奪い返して敵がボール持ちになった
                    this._league.ResetActionComboCnt(false);
                }
                this._league.SetActionComboTeamId_force(this._last_ball_chara.GetTeamId());
                
            }
        }
 

//=============================================================
//	リザルトデモ前準備
//=============================================================
        public override void onStartupResultDemo()
        {
            Chara offence_chara = this._offence_chara;
            CmdNode cmd_node_off = this._offece_node;

            // Skills are registered before any demo plays. Every skill-using defender is
            // registered, including defenders after the stopping point.
            if (cmd_node_off.IsCmdType(CMD_TYPE.SKILL))
            {   //オフェンス=スキル
                SkillDataActive skill_data = cmd_node_off.GetSkillData();
                this.AddEventSkill(skill_data);
            }

            //各選手に対してチェック
            for (int i = 0; i < this._defence_chara_ary.Length; i++)
            {
                Chara def_chara = this._defence_chara_ary[i];
                //コマンド名
                CmdNode cmd_node_def = def_chara.GetCmdNode();

                if (cmd_node_def.IsCmdType(CMD_TYPE.SKILL))
                {   //ディフェンス=スキル
                    SkillDataActive skill_data = cmd_node_def.GetSkillData();
                    this.AddEventSkill(skill_data);
                }
            }
        }

//=============================================================
//	リザルトデモ実行
//=============================================================
        public override void OnPlayResultDemo()
        {
            Chara offence_chara = this._offence_chara;
            CmdNode cmd_node_off = this._offece_node;

            if (cmd_node_off.IsCmdType(CMD_TYPE.SKILL))
            {   //オフェンス=スキル
                
                SkillDataActive skill_data = cmd_node_off.GetSkillData();
                // The attacker's skill name goes into _title; tmp_PlayResultDemo may overwrite it
                // with the skill name of a non-enemy defender.
                this._title = skill_data._skill_name;

                // The attacker's skill demo is queued ahead of all per-defender demos, and its 2P
                // gauge has no chara.
                LeagueDemoPlayer ld = this.CreateAddDemo(skill_data.GetDemoName(DEMO_STEP.ONLY), this._league.IsDemoRev(offence_chara));
                ld.SetSkill(offence_chara, skill_data, this._league.GetSPPoint(offence_chara.IsEnemy()));
                ld.SetDemoTitle(this._title);
                ld.SetDemo_1P(new Chara[]{offence_chara});
                ld.SetGaugeChara_1P(offence_chara, STATUS_INDEX.DRIBBLE, STATUS_INDEX.NONE);
                ld.SetGaugeChara_2P(null, STATUS_INDEX.TEC, STATUS_INDEX.DRIBBLE);
                // Uses the first defender as the fate partner, so this path expects at least one
                // defender.
                ld.SetFateChara(new Chara[] { offence_chara, this._defence_chara_ary[0] }); 
            }

            // Plays demos in defender order and stops after the first LOSE or BALL_OUT, matching
            // the break in OnExeEvent.
            for (int i = 0; i < this._result_ary.Length; i++)
            {
                tmp_PlayResultDemo(i);

                if (this.IsDemoFuncBreak(this._result_ary[i]))
                {   //デモが続かない
                    break;
                }
            }


            //最終的にボールを奪った人をカウントに登録
            if (this._last_ball_chara != null)
            {
                // _last_ball_chara is the start holder if no defender battled, the attacker if
                // every battle was won, or otherwise the defender who won. The ball moves only
                // after all demos are queued.
                this._league.SetBallChara(this._last_ball_chara);
                this._last_ball_chara.SetPos_BtlWarp();
            }
        }


        /// <summary>
        /// Queues the demos for one defender's result. set_offence chooses the demo type. It is 1
        /// when the attacker dribbles or cannot move and the defender slides, cannot move or waits;
        /// it is 2 when the attacker dribbles or cannot move and the defender does anything else;
        /// it is 0 otherwise, in which case only the defender's skill demo, if any, is queued.
        /// </summary>
        protected void tmp_PlayResultDemo(int index)
        {
            int val_param = this.GetValParam();
            int set_offence = 0;    //0=なし, 1=攻撃側、2=守備側

            //攻撃側のコマンド名
            Chara offence_chara = this._offence_chara;
            CmdNode cmd_node_off = this._offece_node;
            Chara def_chara = this._defence_chara_ary[index];
            CmdNode cmd_node_def = def_chara.GetCmdNode();

            //スキル残し
            SkillDataActive skill_data = cmd_node_def.GetSkillData();
            if (cmd_node_def.IsCmdType(CMD_TYPE.SKILL))
            {   //守備側=スキル

                // Only a non-enemy defender's skill name replaces _title.
                if (!def_chara.IsEnemy())
                {   //自分
                    this._title = cmd_node_def.GetSkillName();
                }

                // The defender's skill demo is queued only when the skill command is also a
                // sliding type, and it is played from the defender's side through the negated
                // IsDemoRev.
                if (cmd_node_def.IsCmdType(CMD_TYPE.SLIDING))
                {   //スライディング
                    LeagueDemoPlayer ld = this.CreateAddDemo(skill_data.GetDemoName(DEMO_STEP.ONLY), !this._league.IsDemoRev(def_chara));
                    ld.SetSkill(def_chara, cmd_node_def.GetSkillData(), this._league.GetSPPoint(def_chara.IsEnemy()));
                    ld.SetDemo_1P(new Chara[] { def_chara });
                    ld.SetGaugeChara_1P(null, STATUS_INDEX.DRIBBLE, STATUS_INDEX.NONE);
                    ld.SetGaugeChara_2P(def_chara, STATUS_INDEX.TEC, STATUS_INDEX.DRIBBLE);
                    ld.SetFateChara(new Chara[] { def_chara, offence_chara });

                    // The percentage shown belongs to the non-enemy side: the defender's when the
                    // attacker is an enemy, the attacker's otherwise.
                    if (offence_chara.IsEnemy())
                    {   //相手が攻撃だったら、自分が成否表示
                        ld.SetSuccessPer(def_chara.GetCmdSuccessPer());
                    }
                    else
                    {   //自分が攻撃だったら、自分が成否表示
                        ld.SetSuccessPer(offence_chara.GetCmdSuccessPer());
                    }
                }
            }

            if (cmd_node_off.IsCmdTypeOR(new CMD_TYPE[] { CMD_TYPE.DRIBBLE, CMD_TYPE.CANT_MOVE }))
            {   //攻撃がドリブル
                if (cmd_node_def.IsCmdTypeOR(new CMD_TYPE[] {CMD_TYPE.SLIDING, CMD_TYPE.CANT_MOVE, CMD_TYPE.DEFENCE_WAIT }))
                {   //守備側がスライディング
                    set_offence = 1;    //攻撃者にブレンド
                }
                else
                {   //はドリブル
                    set_offence = 2;    //キャラデモ攻撃者
                }
            }


            // For a WIN only set_offence 1 queues sliding_fail here; for set_offence 2 the avoid
            // demo at the end covers it.
            if(this._result_ary[index] == BTL_RESULT.WIN)
            {   //負け
                if( set_offence == 1 )
                {   //攻撃側にブレンド
                    this.tmp_CreateAddDemo("sliding_fail", !this._league.IsDemoRev(def_chara), offence_chara, def_chara);
                }
            }
            else if (this._result_ary[index] == BTL_RESULT.DEFENCE_WAIT)
            {   //守備待ち
                // dribble_result is queued only when every slot is DEFENCE_WAIT, with the attacker
                // passed as both sides.
                if (this.IsDribbleResult())
                {   //すべて守備待ち
                    this.tmp_CreateAddDemo("dribble_result", this._league.IsDemoRev(offence_chara), offence_chara, offence_chara);
                }
            }
            else if (this._result_ary[index] == BTL_RESULT.BALL_OUT)
            {   //ボールアウト
                //攻撃勝ち　守備負け
                if (set_offence == 1)
                {   //攻撃側にブレンド
                    this.tmp_CreateAddDemo("sliding_success", !this._league.IsDemoRev(def_chara), offence_chara, def_chara);
                }
                // This ball position feeds both the edge test below and the throw-in event.
                UnityEngine.Vector2 ball_pos = this._league.GetBallPos();

                bool IsAlive = false;
                // The two candidates share the ball's x, with y at 0 and at 680. IsAlive is set
                // when the point returned has y equal to 680.
                if(Common.GetNearestPoint(ball_pos, 
                    new Vector2[]{new Vector2(ball_pos.x, 0), new Vector2(ball_pos.x, 680f) }
                    ).y == 680f)
                {   //ボールが上方向でアウト
                    IsAlive = true;
                }

                //同じ挙動だがエフェクトつけるかどうかが違う
                if (IsAlive)
                {   //ボールが上方向でアウト
                    this.tmp_CreateAddDemo("ball_out_bottom", this._league.IsDemoRev(offence_chara), offence_chara, def_chara);
                }
                else
                {   //ボールが下方向でアウト
                    this.tmp_CreateAddDemo("ball_out_bottom", this._league.IsDemoRev(offence_chara), offence_chara, def_chara);
                }

                // The member-change event is pushed before the throw-in event.
                if (this._league.IsMemberChangeData())
                {   //プレイヤーが変更されている場合
                    this._league.PushEvent(new EventNode_MemberChange(), 0, offence_chara);
                }

                //スローイン開始
                this.tmp_CreateAddDemo("throw_in_begin", false, offence_chara, def_chara);
                // The throw-in takes the ball position and the defender who won, and is pushed
                // after the throw_in_begin demo is queued.
                this._league.PushEvent(new EventNode_ThrowIn(ball_pos, def_chara), 0, offence_chara);

            }else if (this._result_ary[index] == BTL_RESULT.LOSE)
            {   //負け
                // A LOSE queues the same slide demo as BALL_OUT, but with no throw-in.
                if (set_offence == 1)
                {   //攻撃側にブレンド
                    this.tmp_CreateAddDemo("sliding_success", !this._league.IsDemoRev(def_chara), offence_chara, def_chara);
                }
            }

            // Runs after the result-specific demo for any result. Because set_offence 2 excludes
            // waiting defenders, it never follows a DEFENCE_WAIT result.
            if (set_offence == 2)
            {   //キャラデモ攻撃側選手を回避
                this.tmp_CreateAddDemo("dribble_btl_avoid", !this._league.IsDemoRev(def_chara), offence_chara, def_chara, true);
            }
        }

        /// <summary>
        /// True exactly for the results at which OnExeEvent breaks its loop.
        /// </summary>
        private bool IsDemoFuncBreak(BTL_RESULT btl_result)
        {
            if (btl_result == BTL_RESULT.LOSE || 
                btl_result == BTL_RESULT.BALL_OUT)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when every slot is DEFENCE_WAIT. A default WIN slot left after a break makes
        /// it false, and an empty array returns true.
        /// </summary>
        private bool IsDribbleResult()
        {
            for (int i = 0; i < this._result_ary.Length; i++)
            {
                if (this._result_ary[i] != BTL_RESULT.DEFENCE_WAIT)
                {
                    return false;
                }

            }
            return true;
        }


        /// <summary>
        /// Builds one two-sided demo: the title comes from LeagueUtil using both commands, the
        /// attacker plays 1P and the defender 2P. When dribble_result passes the attacker as both
        /// sides, the percentage shown is the attacker's either way.
        /// </summary>
        private void tmp_CreateAddDemo(string demo_name, bool demo_rev, Chara offence_chara, Chara defence_chara, bool is_avoid = false)
        {
            //攻撃側、守備側のコマンド名
            CmdNode cmd_node_off = offence_chara.GetCmdNode();
            CmdNode cmd_node_def = defence_chara.GetCmdNode();

            LeagueDemoPlayer ld =  this.CreateAddDemo(demo_name, demo_rev);

            string demo_title = LeagueUtil.GetCalcDemoTitle(offence_chara, cmd_node_off, defence_chara, cmd_node_def);
            ld.SetDemoTitle(demo_title);
            ld.SetDemo_1P(new Chara[] { offence_chara });
            ld.SetDemo_2P(new Chara[] { defence_chara });

            if (is_avoid)
            {   //回避挙動 = ゲージ減らない
                ld.SetGaugeChara_1P(offence_chara, STATUS_INDEX.NONE, STATUS_INDEX.NONE ); 
                ld.SetGaugeChara_2P(defence_chara, STATUS_INDEX.NONE, STATUS_INDEX.NONE);
            }
            else
            {   //動き = 減る
                ld.SetGaugeChara_1P(offence_chara, STATUS_INDEX.DRIBBLE, STATUS_INDEX.NONE);
                ld.SetGaugeChara_2P(defence_chara, STATUS_INDEX.TEC, STATUS_INDEX.DRIBBLE);
            }

            // The fate order is defender first, then attacker, the reverse of the attacker skill
            // demo in OnPlayResultDemo.
            ld.SetFateChara(new Chara[] { defence_chara, offence_chara });

            if (offence_chara.IsEnemy())
            {   //相手が攻撃だったら、自分が成否表示
                ld.SetSuccessPer(defence_chara.GetCmdSuccessPer());
            }
            else
            {   //自分が攻撃だったら、自分が成否表示
                ld.SetSuccessPer(offence_chara.GetCmdSuccessPer());
            }

        }

    }




}
