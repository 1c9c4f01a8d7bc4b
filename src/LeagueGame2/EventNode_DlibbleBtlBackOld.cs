/*
 * Resolves a dribble battle between the event owner, as offence, and each listed defender in array
 * order, then builds the matching result demos. onStartup caches the owner, its command node and a
 * defender array, and onStartupEvent registers all of them with the event. OnExeEvent fights
 * defenders one by one and stops at the first loss, recording one BTL_RESULT per fought defender
 * in _result_ary and moving the ball, stop counts and fan points. OnPlayResultDemo reads
 * _result_ary and repeats the same early stop, so OnExeEvent must run first and both loops must
 * keep the same stopping rule.
 */
using UnityEngine;

namespace LeagueGame2
{
    public class EventNode_DlibbleBtlBackOld : EventNode
    {
        /// <summary>
        /// WIN is the first member and so the default value, which means a freshly allocated
        /// _result_ary reads as all WIN until entries are written.
        /// </summary>
        enum BTL_RESULT
        {
            WIN,
            BALL_OUT,
            LOSE,
        }

        /// <summary>
        /// Allocated in OnExeEvent with one slot per defender and read by OnPlayResultDemo; slots
        /// after the first non-WIN result keep their default and are skipped by the demo loop.
        /// </summary>
        BTL_RESULT[] _result_ary;
        Chara _offence_chara;
        /// <summary>
        /// Cached once in onStartup and reused by OnExeEvent and both demo methods, so all phases
        /// see the same offence command.
        /// </summary>
        CmdNode _offece_node;

        Chara[] _defence_chara_ary;

        public EventNode_DlibbleBtlBackOld()
        {
        }

        public override void onStartup()
        {
            _offence_chara = GetEventOwnerChara();
            _offece_node = _offence_chara.GetCmdNode();

            // Taken as an array once, so every later phase indexes the same defender order that
            // the battle loop used.
            _defence_chara_ary = GetEventParamCharaList().ToArray();
        }


        public override void onStartupEvent()
        {
            AddEventChara(_offence_chara);
            for(int i = 0; i < _defence_chara_ary.Length; ++i)
            {
                AddEventChara(_defence_chara_ary[i]);
            }
        }

        public override void OnExeEvent()
        {
            Chara offence_chara = _offence_chara;
            CmdNode offence_cmd_node = _offece_node;


            // Reallocated on each call, so results from an earlier run are discarded and every
            // slot starts as WIN.
            _result_ary = new BTL_RESULT[_defence_chara_ary.Length];

            // The offence skill is counted once per event, not once per defender fought.
            if(offence_cmd_node.IsCmdType(CMD_TYPE.SKILL) == true)
            {
                offence_cmd_node.GetSkillData().AddUseCount(1);
            }




            for(int i = 0; i < _defence_chara_ary.Length; ++i)
            {
                Chara defence_chara = _defence_chara_ary[i];
                CmdNode defence_cmd_node = defence_chara.GetCmdNode();

                // The real check runs for every fought defender, even in a tutorial where its
                // result is then overridden.
                bool win_flag = LeagueUtil.ExeDribbleBtlCheck(_league, offence_chara, defence_chara);


                // Only defenders actually reached by the loop have their skill use counted;
                // defenders after a loss are not counted.
                if(defence_cmd_node.IsCmdType(CMD_TYPE.SKILL) == true)
                {
                    defence_cmd_node.GetSkillData().AddUseCount(1);
                }

                // In a tutorial the offence always wins, and the success flags are forced to match
                // the forced result.
                if(_league.IsTutorial() == true)
                {
                    win_flag = true;

                    offence_chara.SetCmdSuccess(true);
                    defence_chara.SetCmdSuccess(false);
                }

                if(win_flag == true)
                {
//成功した

                    _result_ary[i] = BTL_RESULT.WIN;

                    // On a win the ball stays with the offence, so the next defender in the array
                    // is fought by the same ball holder.
                    _league.SetBallChara(offence_chara);

                    _league.UpdateActionComboResetCheck(null);

                    // The beaten defender, not the offence, gets the 72 stop count.
                    defence_chara.SetStopCnt(72);

                    // Fan points on a win: offence gets 2 when using a skill and 4 otherwise;
                    // defender gets 2 with a skill and 1 otherwise.
                    if(offence_cmd_node.IsCmdType(CMD_TYPE.SKILL) == true)
                    {
                        offence_chara.AddFan(2);

                    }
                    else
                    {
                        offence_chara.AddFan(4);
                    }

                    if(defence_cmd_node.IsCmdType(CMD_TYPE.SKILL) == true)
                    {
                        defence_chara.AddFan(2);

                    }
                    else
                    {
                        defence_chara.AddFan(1);
                    }
                }
                else
                {
//失敗した場合
                    if(_league.IsPercentTrue(10) == true && _league.IsBallOutArea(offence_chara._pos) == true)
                    {
                        // Reached only when the 10 percent roll succeeds and the offence stands in
                        // the ball-out area; any other loss is a plain LOSE.
                        _result_ary[i] = BTL_RESULT.BALL_OUT;    //ball out を true
                    }
                    else
                    {
                        _result_ary[i] = BTL_RESULT.LOSE;
                    }

                    // On a loss the offence is stopped instead of the defender, with the same
                    // count of 72.
                    offence_chara.SetStopCnt(72);
                    //ball のパス送り先設定
                    _league.SetBallChara(defence_chara);

                    _league.UpdateActionComboResetCheck(null);


                    // Fan points on a loss: offence gets 1 with a skill and 2 otherwise; defender
                    // gets 4 with a skill and 2 otherwise.
                    if(offence_cmd_node.IsCmdType(CMD_TYPE.SKILL) == true)
                    {
                        offence_chara.AddFan(1);

                    }
                    else
                    {
                        offence_chara.AddFan(2);
                    }

                    if(defence_cmd_node.IsCmdType(CMD_TYPE.SKILL) == true)
                    {
                        defence_chara.AddFan(4);

                    }
                    else
                    {
                        defence_chara.AddFan(2);
                    }

                    // The first loss ends the battle, so later defenders are neither fought nor
                    // scored, and their result slots stay WIN.
                    break;
                }
            }


            // Whoever holds the ball after the loop, the offence after all wins or the winning
            // defender, is warped; nothing is warped when no ball holder is set.
            Chara ball_chara = _league.GetBallChara();
            if(ball_chara != null)
            {
                ball_chara.SetPos_BtlWarp();
            }

            // Requests the next turn once, after all battles are settled.
            SetNextTern(true);
        }

        /// <summary>
        /// Registers skill effects for the offence and for every defender with a skill command,
        /// including defenders after an early loss.
        /// </summary>
        public override void onStartupResultDemo()
        {
            //スキル演出を再生
            Chara offence_chara = _offence_chara;
            CmdNode offence_cmd_node = _offece_node;

            if(offence_cmd_node.IsCmdType(CMD_TYPE.SKILL) == true)
            {
                SkillDataActive play_skill = offence_cmd_node.GetSkillData();
                AddEventSkill(play_skill);
            }

            for(int i = 0; i < _defence_chara_ary.Length; ++i)
            {
                Chara defence_chara = _defence_chara_ary[i];
                CmdNode defence_cmd_node = defence_chara.GetCmdNode();
                if(defence_cmd_node.IsCmdType(CMD_TYPE.SKILL) == true)
                {
                    SkillDataActive play_skill = defence_cmd_node.GetSkillData();
                    AddEventSkill(play_skill);
                }
            }
        }

        public override void OnPlayResultDemo()
        {
            Chara offence_chara = _offence_chara;
            CmdNode offence_cmd_node = _offece_node;



            if(offence_cmd_node.IsCmdType(CMD_TYPE.SKILL) == true)
            {
                SkillDataActive play_skill = offence_cmd_node.GetSkillData();
                _title = play_skill._skill_name;

                // The offence skill demo always pairs the offence with the first defender only,
                // with the SP point read for the attacker's side.
                LeagueDemoPlayer demo = CreateAddDemo(play_skill.GetDemoName(0), _league.IsDemoRev(offence_chara));
                // The SP point is taken for the attacker's own side.
                demo.SetSkill(offence_chara, play_skill, _league.GetSPPoint(offence_chara.IsEnemy()));
                demo.SetDemoTitle(_title);
                demo.SetDemo_1P(new Chara[] { offence_chara });
                demo.SetDemo_2P(new Chara[] { _defence_chara_ary[0] });
                demo.SetGaugeChara_1P(offence_chara, STATUS_INDEX.DRIBBLE, STATUS_INDEX.NONE);
                demo.SetGaugeChara_2P(_defence_chara_ary[0], STATUS_INDEX.TEC, STATUS_INDEX.DRIBBLE);
                demo.SetFateChara(new Chara[] { offence_chara, _defence_chara_ary[0] });
            }



            // Plays per-defender demos in order and stops after the first non-WIN entry, matching
            // the early stop in OnExeEvent; for example, results WIN, LOSE give demos for indexes
            // 0 and 1 only.
            for(int i = 0; i < _result_ary.Length; ++i)
            {
                tmp_PlayResultDemo(i);
                if(_result_ary[i] != BTL_RESULT.WIN)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Builds the demos for one defender index from _result_ary: an optional defender skill
        /// demo, then a win, ball-out or loss demo, and for ball-out it also queues the throw-in
        /// events.
        /// </summary>
        protected void tmp_PlayResultDemo(int index)
        {
            int val_param = GetValParam();


            Chara offence_chara = _offence_chara;
            CmdNode offence_cmd_node = _offece_node;

            Chara defence_chara = _defence_chara_ary[index];
            CmdNode defence_cmd_node = defence_chara.GetCmdNode();
            // Fetched before the skill check but used only inside the skill branch below.
            SkillDataActive play_skill = defence_cmd_node.GetSkillData();


            if(defence_cmd_node.IsCmdType(CMD_TYPE.SKILL) == true)
            {
                // The title is replaced by the defender skill name only for a non-enemy defender;
                // otherwise the offence title set earlier stays.
                if(defence_chara.IsEnemy() == false)
                {
                    _title = defence_cmd_node.GetSkillName();
                }

                // A defender skill demo is built only when the skill command is also a sliding or
                // can't-move type.
                if(defence_cmd_node.IsCmdTypeOR(new CMD_TYPE[]{
                                                CMD_TYPE.SLIDING, CMD_TYPE.CANT_MOVE}) == true)
                {
                    LeagueDemoPlayer demo = CreateAddDemo(play_skill.GetDemoName(0), _league.IsDemoRev(defence_chara));
                    demo.SetSkill(defence_chara, defence_cmd_node.GetSkillData(), _league.GetSPPoint(defence_chara.IsEnemy()));
                    demo.SetDemo_1P(new Chara[] { offence_chara });
                    demo.SetDemo_2P(new Chara[] { defence_chara });
                    demo.SetGaugeChara_1P(offence_chara, STATUS_INDEX.DRIBBLE, STATUS_INDEX.NONE);
                    demo.SetGaugeChara_2P(defence_chara, STATUS_INDEX.TEC, STATUS_INDEX.DRIBBLE);
                    demo.SetFateChara(new Chara[] { defence_chara, offence_chara });

                    //デモ上の数値は、enemy 側を基準にして成功率をデモに表示する（タクティクスで全体表示する率にしている）
                    if(offence_chara.IsEnemy() == true)
                    {
                        demo.SetSuccessPer(defence_chara.GetCmdSuccessPer());
                    }
                    else{
                        demo.SetSuccessPer(offence_chara.GetCmdSuccessPer());
                    }
                }
            }


            // On an offence win, a sliding, pass-cut standby or can't-move defender gets the
            // sliding-fail demo, with the direction flipped from the defender's own.
            if(_result_ary[index] == BTL_RESULT.WIN)
            {
                //成功した

                if(defence_cmd_node.IsCmdTypeOR(new CMD_TYPE[]{
                                                CMD_TYPE.SLIDING, CMD_TYPE.PASS_CUT_STANDBY, CMD_TYPE.CANT_MOVE}) == true)
                {
                    tmp_CreateAddDemo("back_sliding_fail",
                                        !_league.IsDemoRev(defence_chara), offence_chara, defence_chara);


                }
            }
            else if(_result_ary[index] == BTL_RESULT.BALL_OUT)
            {
                    if(defence_cmd_node.IsCmdTypeOR(new CMD_TYPE[]{
                                                CMD_TYPE.SLIDING, CMD_TYPE.PASS_CUT_STANDBY, CMD_TYPE.CANT_MOVE}) == true)
                    {
                        tmp_CreateAddDemo("back_sliding_success",
                                            !_league.IsDemoRev(defence_chara), offence_chara, defence_chara);
                    }


                // Ball out: the throw-in point is whichever touchline, y 0 or y 680, at the ball's
                // x lies nearer to the ball.
                Vector2 ball_pos = _league.GetBallPos();
                bool y1_flag = false;

                // Example: a ball at (300, 500) is 500 from (300, 0) and 180 from (300, 680), so
                // near_pos is (300, 680) and y1_flag becomes true.
                Vector2 near_pos = Common.GetNearestPoint(ball_pos, new Vector2[]{new Vector2(ball_pos.x, 0.0f),
                                                                    new Vector2(ball_pos.x, 680.0f)});

                if(near_pos.y == 680.0f)
                {
                    y1_flag = true;
                }


                if(y1_flag == true)
                {
                    tmp_CreateAddDemo("ball_out_bottom", _league.IsDemoRev(offence_chara),
                                            offence_chara, defence_chara);
                }
                else
                {
                    tmp_CreateAddDemo("ball_out_bottom", _league.IsDemoRev(offence_chara),
                                            offence_chara, defence_chara);
                }

                // A member change event, when member change data exists, is queued before the
                // throw-in.
                if(_league.IsMemberChangeData() == true)
                {
                    _league.PushEvent(new EventNode_MemberChange(), 0,
                                                offence_chara, new Chara[0]);
                }

                // The throw-in starts at the chosen touchline point and is given to the defender.
                _league.PushEvent(new EventNode_ThrowIn(near_pos, defence_chara), 0,
                                            offence_chara, new Chara[0]);
            }
            else
            {
                // A plain loss shows the sliding-success demo only for the same three defender
                // command types.
                if(defence_cmd_node.IsCmdTypeOR(new CMD_TYPE[]{
                                                CMD_TYPE.SLIDING, CMD_TYPE.PASS_CUT_STANDBY, CMD_TYPE.CANT_MOVE}) == true)
                {
                    tmp_CreateAddDemo("back_sliding_success",
                                        !_league.IsDemoRev(defence_chara), offence_chara, defence_chara);
                }
            }


        }

        /// <summary>
        /// Shared builder for the outcome demos: the title comes from both characters' command
        /// nodes, the offence always fills 1P and the defender 2P, and the fate order puts the
        /// defender first.
        /// </summary>
        private void tmp_CreateAddDemo(string demo_name, bool demo_rev,Chara offence_chara, Chara defence_chara)
        {
            CmdNode offence_cmd = offence_chara.GetCmdNode();
            CmdNode defence_cmd = defence_chara.GetCmdNode();

            LeagueDemoPlayer demo = CreateAddDemo(demo_name,
                                        demo_rev);
            string title = LeagueUtil.GetCalcDemoTitle(offence_chara, offence_cmd,
                                    defence_chara, defence_cmd);

            demo.SetDemoTitle(title);
            demo.SetDemo_1P(new Chara[] { offence_chara });
            demo.SetDemo_2P(new Chara[] { defence_chara });
            demo.SetGaugeChara_1P(offence_chara, STATUS_INDEX.DRIBBLE, STATUS_INDEX.NONE);
            demo.SetGaugeChara_2P(defence_chara, STATUS_INDEX.TEC, STATUS_INDEX.DRIBBLE);
            demo.SetFateChara(new Chara[] { defence_chara, offence_chara });

            //デモ上の数値は、enemy 側を基準にして成功率をデモに表示する（タクティクスで全体表示する率にしている）
            if(offence_chara.IsEnemy() == true)
            {
                demo.SetSuccessPer(defence_chara.GetCmdSuccessPer());
            }
            else{
                demo.SetSuccessPer(offence_chara.GetCmdSuccessPer());
            }
        }

    }
}
