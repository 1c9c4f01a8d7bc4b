/*
 * Static helpers for a league match simulation, mostly one-on-one contests (dribble against
 * cutter, pass against cutter, shot against keeper) that turn character stats into a win chance
 * and roll it. Each contest builds an offence and a defence value with GetCalcVal_Offence and
 * GetCalcVal_Defence. It then adds the formation bonus, applies a 0.2 fatigue factor and passes
 * both values to GetCalcWinPer for a per-mille chance. The roll goes through
 * league.IsPercentTrue_1000, and the outcome is written back to both Chara objects via
 * SetCmdSuccess and SetCmdSuccessPer. The shot contest is split in two: GetShootPow and
 * GetCalcShootPow produce an int power, and ExeShootCheck takes it as the offence value. Geometry
 * tests, stat-to-speed and stat-to-range curves, ID string formats and demo-title choices complete
 * the file.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LeagueGame2
{
    public class LeagueUtil
    {
        /// <summary>
        /// Writes three log lines for one character: effective totals, base stats, and the rate
        /// fields of its FormationData. GetFormationData must return a non-null object, or the
        /// third line throws. The logs label the GetTec value as "defence".
        /// </summary>
        public static void SetLogBaseInfo(Chara chara)
        {
            string str = string.Format("dev_check: lgid:{0} Total {1} [stamina:{2}/{3}] [shoot:{4} dribble:{5} pass:{6} defence:{7} shoot_range:{8} pass_range:{9} skill_per:{10} map_speed:{11}] ",
                chara.GetLgManId(), chara.GetName(), chara.GetStamina(), chara.GetStaminaMax(),
                chara.GetShoot(), chara.GetDribble(), chara.GetPass(), chara.GetTec(), chara.GetShootRange(), chara.GetPassRange(), chara.GetAISkillUsePer(), chara.GetSpeedPlain());
            Common.Log(str);
            str = string.Format("dev_check: lgid:{0} Base {1}[shoot:{2} dribble:{3} pass:{4} defence:{5} shoot_range:{6},pass_range{7}] ", 
                chara.GetLgManId(), chara.GetName(), chara.GetShootBase(), chara.GetDribbleBase(), chara.GetPassBase(), chara.GetTecBase(), chara.GetShootRangeBase(), chara.GetPassRangeBase());
            Common.Log(str);
            FormationData formation_data = chara.GetFormationData();
            str = string.Format("dev_check: lgid:{0} Formation [ shoot:{1} dribble:{2} pass:{3} defence:{4} map_speed:{5} shoot_range:{6} per_bounus:{7} AI_skill_per:{8}]",
                chara.GetLgManId(), formation_data.GetShootRate(), formation_data.GetDribbleRate(), formation_data.GetPassRate(), formation_data.GetDefenceRate(), formation_data.GetMapSpeed(), formation_data.GetShootRange(), formation_data.GetPerBouns(), formation_data.GetAiSkillPer());
            Common.Log(str);
        }


        /// <summary>
        /// Looks up the rate for a skill level directly in Def.SKILL_RATE, so a level outside that
        /// table throws instead of clamping.
        /// </summary>
        public static float GetSkillVal(int skill_lv )
        {
            return Def.SKILL_RATE[skill_lv];
        }


        // キャラレアリティ値取得
        public static float GetCharaRareVal( Chara chara )
        {
            // Returns 1 for every character, so each rarity factor used below multiplies by one
            // and has no effect on the outcome.
            return 1f;
        }


        /// <summary>
        /// Mixes a main stat with a quarter of a secondary stat, scaled by condition relative to 75
        /// and by the skill value. For example, main 100, sub 40, condition 75 and skill 1 give
        /// (100 + 10) * 1 * 1 = 110. Condition 150 doubles the result, and condition 0 gives 0.
        /// </summary>
        protected static float GetCalcVSVal(float main_val, float sub_val, int condition, float skill_val)
        {
            float val = 0;
            //confition val
            val = (main_val + sub_val * 0.25f) * (condition / 75f) * skill_val;
            return val;
        }

        /// <summary>
        /// Takes a tenth of the stat sum and truncates it, so (100 + 100) * 20 / 200 = 20 and (30 +
        /// 15) gives 4.5, which truncates to 4.
        /// </summary>
        protected static int GetCalcCriticalVal( float main_val, float sub_val )
        {
            // どっちも100 だと、クリティカル成功率20%
            float per = (main_val + sub_val) * 20f / 200f;
            return (int)per;
        }




        /// <summary>
        /// Weights the main stat at 75% and the sub stat at 25% before multiplying by skill, rarity
        /// and base rate. For example, tec 100 and dribble 60 with all factors at 1 give 75 + 15 =
        /// 90.
        /// </summary>
        protected static float GetCalcVal_Defence( float main_val, float sub_val, float skill_val, float rare_val, float base_rate )
        {
            return (main_val * 0.75f + sub_val * 0.25f) * skill_val * rare_val * base_rate;
        }


        /// <summary>
        /// Offence uses a single stat with no secondary blend, so it is the plain product of the
        /// four inputs.
        /// </summary>
        protected static float GetCalcVal_Offence(float main_val, float skill_val, float rare_val, float base_rate)
        {
            return main_val * skill_val * rare_val * base_rate;
        }

        /// <summary>
        /// Returns val1's chance of winning in per-mille (0 to 1000). Differences up to 30 count as
        /// an even 500. Beyond that, each extra point of difference moves the chance by 0.1%, with
        /// at most 100 points counted. When val1 is the player side, the result is floored at 2%;
        /// otherwise it is capped at 98%.
        /// </summary>
        protected static int GetCalcWinPer(float val1, float val2, bool val1_player)
        {
            float val;
            const float par = 0.01f;


            // Only the size of the gap is used for the threshold; the sign is re-read from the
            // comparison of val1 and val2 further down.
            val = val1 - val2;
            val = Mathf.Abs(val);

            //性能差アドバンテージがある場合は、減算すればよい
            if (val <= 30f)
            {
                return 500;
            }
            // For example, 150 against 100 gives a gap of 50, which becomes 20 here, 0.2 after
            // scaling and 0.7 after adding to 0.5, so the result is 700.
            val -= 30f;

            // Capping the excess at 100 puts the raw chance between -0.5 and 1.5 before the
            // side-specific clamp below narrows it.
            Common.Clamp(ref val, 0f, 100f);
            val = val * par;
            if (val1 > val2)
            {
                val = 0.5f + val;
            }
            else
            {
                val = 0.5f - val;
            }


            // The clamps are asymmetric: player val1 can reach 1000 but never drops below 20,
            // while an enemy val1 can reach 0 but never exceeds 980.
            if (val1_player)
            {
                Common.Clamp(ref val, 0.02f, 1f);
            }
            else
            {
                Common.Clamp(ref val, 0f, 0.98f);
            }

            return (int)(val * 1000f);
        }

        /// <summary>
        /// Picks the main and sub stats for GetCalcVSVal from the action kind. The skill value
        /// replaces 1 only when the action is marked as special (IsSp). Any ACT_VAL not listed in
        /// the switch leaves the result at 0.
        /// </summary>
        protected static float GetCalcVSVal_formChara(Chara chara, EventNode.ACT_DATA chara_act_data)
        {
            float skill_val = 1.0f;
            if (chara_act_data.IsSp())
            {
                skill_val = chara_act_data._skill.GetLeagueSkillVal();
            }

            float chara_val = 0;

            switch (chara_act_data._val)
            {
                case ACT_VAL.OFFENCE_DLIBBLE:
                    chara_val = GetCalcVSVal(chara.GetDribble(), chara.GetShoot(),  chara.GetCondition(), skill_val);
                    break;

                case ACT_VAL.OFFENCE_LOW_PASS:
                case ACT_VAL.OFFENCE_HI_PASS:
                    chara_val = GetCalcVSVal(chara.GetPass(), chara.GetDribble(), chara.GetCondition(), skill_val);
                    break;

                case ACT_VAL.OFFENCE_SHOOT_SELECT:
                case ACT_VAL.SHOOT_OFFENCE_SHOOT:
                    chara_val = GetCalcVSVal(chara.GetShoot(), chara.GetTec(), chara.GetCondition(), skill_val);
                    break;

                case ACT_VAL.DEFENCE_SLIDING:
                    chara_val = GetCalcVSVal(chara.GetPass(), chara.GetShoot(), chara.GetCondition(), skill_val);
                    break;

                case ACT_VAL.DEFENCE_TACKLE:
                    chara_val = GetCalcVSVal(chara.GetPass(), chara.GetShoot(), chara.GetCondition(), skill_val);
                    break;

                case ACT_VAL.DEFENCE_PASS_CUT:
                    chara_val = GetCalcVSVal(chara.GetDribble(), chara.GetTec(), chara.GetCondition(), skill_val);
                    break;

                case ACT_VAL.SHOOT_DEFENCE_PUNCHING:
                    chara_val = GetCalcVSVal(chara.GetTec(), chara.GetPass(), chara.GetCondition(), skill_val);
                    break;

                case ACT_VAL.SHOOT_DEFENCE_CATCH:
                    chara_val = GetCalcVSVal(chara.GetTec(), chara.GetPass(), chara.GetCondition(), skill_val);
                    break;
            }
            return chara_val;
        }


        protected static float GetCalcVSVal_formCharaRare(Chara chara, EventNode.ACT_DATA chara_act_data)
        {
            float val = 0;
            val = GetCalcVSVal_formChara(chara, chara_act_data);
            float rare_rate = GetCharaRareVal(chara);

            // The contest value is truncated to an int before the rarity factor is applied, so
            // fractional points are dropped first.
            return ((int)val * rare_rate);
        }

        /// <summary>
        /// Computes damage as half of chara1's truncated contest value minus 60% of half of
        /// chara2's, then multiplies by ten and floors the result at 1. For example, values 110 and
        /// 80 with rarity 1 give 55 - 24 = 31, which becomes 310. Any case where chara2 outweighs
        /// chara1 yields 1.
        /// </summary>
        public static int GetCalcDamage(Chara chara1, EventNode.ACT_DATA chara1_act_data,
            Chara chara2, EventNode.ACT_DATA chara2_act_data)
        {
            float val1 = GetCalcVSVal_formChara(chara1, chara1_act_data);
            float val2 = GetCalcVSVal_formChara(chara2, chara2_act_data);
            float rare1_rate = GetCharaRareVal(chara1);
            float rare2_rate = GetCharaRareVal(chara2);
            float ans = 0f;

            ans = (int)val1 * (rare1_rate / 2f) - ((int)val2 * (rare2_rate / 2f)) * 0.6f;
            ans *= 10f;

            int per = (int)ans;
            if ( per < 1 )
            {
                per = 1;
            }

            return per;
        }

        //--

        // 1P側が肯定
        static bool tmp_GetForceWinChara( Chara chara1, Chara chara2)
        {
            // Settles a contest without rolling: the non-enemy side is always marked as the
            // winner. The return value is true exactly when chara1 is that side.
            if (chara1.IsEnemy())
            {
                chara1.SetCmdSuccess(false);
                chara2.SetCmdSuccess(true);
                return false;
            }
            else
            {
                chara1.SetCmdSuccess(true);
                chara2.SetCmdSuccess(false);
                return true;
            }
        }



        /// <summary>
        /// ドリブル突進対決
        /// chara1 がドリブル突進　chara2 がカット役
        /// v = dribble *　rare_val * base_rate　+ bonus_per
        /// defence_val =　main_val * (sub_val * 0.25) * rare_val * base_rate + bonu
        /// v > defence_val で chara1 がドリブル突進成功
        /// v < defence_val で chara2 がインターセプト成功
        /// </summary>
        public static bool ExeDribbleBtlCheck(LeagueGame2 league, Chara chara1, Chara chara2)
        {

            CmdNode chara1_node = chara1.GetCmdNode();
            CmdNode chara2_node = chara2.GetCmdNode();
            // 1 means no penalty. The value drops to 0.2 when the character's command is
            // CANT_MOVE, cutting that side's final value to a fifth after the bonuses have been
            // added.
            float chara1_base_rate = 1f;            // 1体1判定のベース補正値
            float chara2_base_rate = 1f;            // 1体1判定のベース補正値

            Common.Log("ExeDribbleBtlCheck");

            SetLogBaseInfo(chara1);
            SetLogBaseInfo(chara2);

            // 疲労

            // 疲労チェックは、自分の値だけ行う
            if (chara1_node.IsCmdType(CMD_TYPE.CANT_MOVE))
            {
                chara1_base_rate = 0.2f;
            }
            if (chara2_node.IsCmdType(CMD_TYPE.CANT_MOVE))
            {
                chara2_base_rate = 0.2f;
            }
        
            // カット役のみ特別処理( 装備動作が優先 )
            if (chara2_node.IsCmdType(CMD_TYPE.PASS_CUT_STANDBY))
            {
                string lg_str = string.Format("dev_check:ExeDribbleBtlCheck |{0} vs {1} | Defence PassCut待機",
                    chara1.GetName(), chara2.GetName());

                Common.Log(lg_str);

                // 当然攻撃側の勝利
                chara1.SetCmdSuccess(true);
                chara2.SetCmdSuccess(false);

                return true;
            }



            //--
            // 八百長を仕込む
            if (league.Is1PWinForce())
            {
                Common.Log("ExeDribbleBtlCheck:八百長");

                return tmp_GetForceWinChara(chara1, chara2);
            }


            //--
            // スキルによる補正
            float chara1_skill_per = 1f;
            float chara2_skill_per = 1f;
            // レアリティによる補正
            float chara1_rare_rate = 1f;
            float chara2_rare_rate = 1f;

            // スキル補正影響度
            {
                // A skill value is stored in thousandths, so 1200 becomes a 1.2 multiplier.
                // Without a skill the multiplier stays at 1.
                if (chara1_node.IsSkill())
                {
                    chara1_skill_per = chara1_node.GetSkillData().GetSkillVal() * 0.001f;
                }
                if (chara2_node.IsSkill())
                {
                    chara2_skill_per = chara2_node.GetSkillData().GetSkillVal() * 0.001f;
                }
            }

            // レアリティ影響度
            chara1_rare_rate = GetCharaRareVal(chara1);
            chara2_rare_rate = GetCharaRareVal(chara2);


            //--
            // ドリブル側
            //--
            {
                float atk_val = GetCalcVal_Offence(chara1.GetDribble(), chara1_skill_per, chara1_rare_rate, 1f);
                // The defender blends its tec (75%) with its own dribble (25%) against the
                // dribbler's raw dribble stat.
                float defence_val = GetCalcVal_Defence(chara2.GetTec(), chara2.GetDribble(), chara2_skill_per, chara2_rare_rate, 1f);

                // フォーメーション補正
                atk_val += atk_val * chara1._formation_data.GetPerBouns();
                defence_val += defence_val * chara2._formation_data.GetPerBouns();

                // ドリの場合の疲労度影響
                // ドリの場合は、反射強化があるので
                atk_val *= chara1_base_rate;
                defence_val *= chara2_base_rate;

                // Only the dribbler's side decides which clamp applies. For example, 132 against
                // 90 gives a gap of 42, so a non-enemy dribbler gets 620 (62%).
                int win_per = GetCalcWinPer(atk_val, defence_val, !chara1.IsEnemy());

                // デバッグ用に書き込み
                chara1.SetCmdSuccessPer(win_per);
                // The two stored chances always sum to 1000 so that either side's value can be
                // shown.
                chara2.SetCmdSuccessPer(1000 - win_per);

                // ログ出力
                string lg_str = string.Format("dev_check:ExeDribbleBtlCheck |{0} vs {1} | {2} vs {3} | per {4}%",
                    chara1.GetName(), chara2.GetName(), atk_val, defence_val, win_per * 0.1f);
                
                Common.Log(lg_str);

                // The roll happens after the chances are stored, so the displayed percentage
                // matches the one actually rolled.
                bool success = league.IsPercentTrue_1000(win_per);

                Common.Log("rand=" + win_per + ":" + success);


                if (success)
                {
                    chara1.SetCmdSuccess(true);
                    chara2.SetCmdSuccess(false);
                    return true;
                }
                else
                {
                    chara1.SetCmdSuccess(false);
                    chara2.SetCmdSuccess(true);
                    return false;
                }
            }
        }



        //--

        /// <summary>
        /// パスカット対決
        /// pass_chara がパス役　passcut_chara がカット役
        /// atk_val = pass *　rare_val + bonus_per
        /// defence_val =　main_val * (sub_val * 0.25) * rare_val + bonus_per
        /// 判定に勝てば pass_chara のパス成功、負ければ passcut_chara がインターセプト成功
        /// </summary>
        public static bool ExePassCutCheck(LeagueGame2 league, bool is_cmd_passcut, Chara passcut_chara, Chara pass_chara)
        {

            CmdNode chara1_node = pass_chara.GetCmdNode();
            CmdNode chara2_node = passcut_chara.GetCmdNode();
            // The cutter's stamina cost for this contest is derived from a fixed base of 50
            // through GetCalcUseStamina.
            int pass_cost = passcut_chara.GetCalcUseStamina( 50 );       // とりあえず固定値
            float chara1_base_rate = 1f;            // 1体1判定のベース補正値
            float chara2_base_rate = 1f;            // 1体1判定のベース補正値

            Common.Log("ExePassCutCheck");

            SetLogBaseInfo(passcut_chara);
            SetLogBaseInfo(pass_chara);


            //--
            // 八百長を仕込む
            if (league.Is1PWinForce())
            {
                Common.Log("ExePassCutCheck:八百長");

                return tmp_GetForceWinChara(passcut_chara, pass_chara);
            }

            //--
            // スタミナ
            // パス側のスタミナ切れ
            if (chara1_node.IsCmdType(CMD_TYPE.CANT_MOVE))
            {
                chara1_base_rate = 0.2f;
            }
            // カット側のスタミナ切れ
            // パスカットコマンドは、スタミナ条件関係なく行えるので除外
            if (!is_cmd_passcut && passcut_chara.GetStamina() < pass_cost)
            {
                chara2_base_rate = 0.2f;
            }


            // スキルによる補正
            float chara1_skill_per = 1f;
            float chara2_skill_per = 1f;
            // レアリティによる補正
            float chara1_rare_rate = 1f;
            float chara2_rare_rate = 1f;

            // スキル補正影響度
            {
                if (chara1_node.IsSkill())
                {
                    chara1_skill_per = chara1_node.GetSkillData().GetSkillVal() * 0.001f;
                }
                if (chara2_node.IsSkill())
                {
                    chara2_skill_per = chara2_node.GetSkillData().GetSkillVal() * 0.001f;
                }
            }

            // レアリティ影響度
            chara1_rare_rate = GetCharaRareVal(pass_chara);
            chara2_rare_rate = GetCharaRareVal(passcut_chara);


            //--
            // パス側の走っている側への補正度
            {
                float atk_val = GetCalcVal_Offence(pass_chara.GetPass(), chara1_skill_per, chara1_rare_rate, 1f);
                // The defence value uses the cutter's tec as the main stat but the passer's pass
                // stat as the sub stat.
                float defence_val = GetCalcVal_Defence(passcut_chara.GetTec(), pass_chara.GetPass(), chara2_skill_per, chara2_rare_rate, 1f);

                // フォーメーション補正
                atk_val += atk_val * pass_chara._formation_data.GetPerBouns();
                defence_val += defence_val * passcut_chara._formation_data.GetPerBouns();

                // 疲労度影響
                atk_val *= chara1_base_rate;
                defence_val *= chara2_base_rate;

                // 加害側の負けパターンを設定
                int win_per = GetCalcWinPer(defence_val, atk_val, !passcut_chara.IsEnemy());

                // デバッグ用に書き込み
                passcut_chara.SetCmdSuccessPer(win_per);
                pass_chara.SetCmdSuccessPer(1000 - win_per);

                bool success = league.IsPercentTrue_1000(win_per);

                // ログ出力
                string lg_str = string.Format("dev_check::ExePassCutCheck |{0} vs {1} | {2} vs {3} | per {4}%",
                    passcut_chara.GetName(), pass_chara.GetName(), defence_val, atk_val, win_per * 0.1f );
                
                Common.Log(lg_str);
                Common.Log("rand=" + win_per + ":" + success);



                // A true roll marks pass_chara as successful and returns true, and a false roll
                // marks the cutter as successful.
                if (success)
                {
                    pass_chara.SetCmdSuccess(true);
                    passcut_chara.SetCmdSuccess(false);
                    return true;
                }
                else
                {
                    pass_chara.SetCmdSuccess(false);
                    passcut_chara.SetCmdSuccess(true); 
                    return false;
                }
            }
        }


        //--


        /// <summary>
        /// シュート対決１体１チェック（旧版）
        /// </summary>
        public static bool ExeShootCheck_old(LeagueGame2 league, Chara shoot_chara, Chara keeper_chara)
        {
            // The locals are named pass and katch but hold the shooter's and keeper's command
            // nodes.
            CmdNode pass_node = shoot_chara.GetCmdNode();
            CmdNode katch_node = keeper_chara.GetCmdNode();
            float pass_base_rate = 1f;            // 1体1判定のベース補正値
            float katch_base_rate = 1f;            // 1体1判定のベース補正値

            Common.Log("ExeShootCheck");

            SetLogBaseInfo(shoot_chara);
            SetLogBaseInfo(keeper_chara);

            //--
            // 距離による補正
            Vector2 len_pos = keeper_chara._pos - shoot_chara._pos;
            // Squared distance is compared against squared fractions of the shoot range, which
            // avoids a square root.
            float len = len_pos.SqrMagnitude();

            float pass_len_rate = 1f;

            // For a shoot range of 300, a distance up to 150 keeps the full value, a distance up
            // to 225 gives 0.8, and anything farther, including beyond the range itself, gives
            // 0.5.
            if (len <= Common.GetSqr(shoot_chara.GetShootRange() * 0.5f))
            {
                pass_len_rate = 1f;
            }
            else
            if (len <= Common.GetSqr(shoot_chara.GetShootRange() * 0.75f))
            {
                pass_len_rate = 0.8f;
            }
            else
            {
                pass_len_rate = 0.5f;
            }


            // 疲労

            if (pass_node.IsCmdType(CMD_TYPE.CANT_MOVE))
            {
                pass_base_rate = 0.2f;
            }
            if (katch_node.IsCmdType(CMD_TYPE.CANT_MOVE))
            {
                katch_base_rate = 0.2f;
            }
        
            // スキルによる補正
            float pass_skill_per = 1f;
            float katch_skill_per = 1f;

            // レアリティによる補正
            float pass_rare_rate = 1f;
            float katch_rare_rate = 1f;

            float tec_rate = 1f;
            // Both branches yield 1, so a KEEPER_CATCH command currently does not change the
            // keeper's value.
            if ( katch_node.IsCmdType( CMD_TYPE.KEEPER_CATCH))
            {
                // キャッチは除外
                tec_rate = 1f;
            }
            else
            {
                tec_rate = 1f;
            }

            // スキル補正影響度
            {
                if (pass_node.IsSkill())
                {
                    pass_skill_per = pass_node.GetSkillData().GetSkillVal() * 0.001f;
                }
                if (katch_node.IsSkill())
                {
                    katch_skill_per = katch_node.GetSkillData().GetSkillVal() * 0.001f;
                }
            }

            // レアリティ影響度
            pass_rare_rate = GetCharaRareVal(shoot_chara) * pass_len_rate;      // パス値は距離依存
            katch_rare_rate = GetCharaRareVal(keeper_chara);


            //--
            // シュート側
            //--
            {
                float atk_val = GetCalcVal_Offence(shoot_chara.GetShoot(), pass_skill_per, pass_rare_rate, 1f);
                float defence_val = GetCalcVal_Defence(keeper_chara.GetTec(), keeper_chara.GetShoot(), katch_skill_per, katch_rare_rate, tec_rate);

                // フォーメーション補正
                atk_val += atk_val * shoot_chara._formation_data.GetPerBouns();
                defence_val += defence_val * keeper_chara._formation_data.GetPerBouns();

                atk_val *= pass_base_rate;
                defence_val *= katch_base_rate;

                int win_per = GetCalcWinPer(atk_val, defence_val, !shoot_chara.IsEnemy());

                // ログ出力
                string lg_str = string.Format("dev_check:ExeShootCheck |{0} vs {1} | {2} vs {3} | per {4}%",
                    shoot_chara.GetName(), keeper_chara.GetName(), atk_val, defence_val, win_per * 0.1f);
          
                Common.Log(lg_str);

                // デバッグ用に書き込み
                shoot_chara.SetCmdSuccessPer(win_per);
                keeper_chara.SetCmdSuccessPer(1000 - win_per);

                bool success = league.IsPercentTrue_1000(win_per);

                Common.Log("rand=" + win_per + ":" + success);

                // 八百長を仕込む
                if (league.Is1PWinForce())
                {
                    Common.Log("ExePassCutCheck:八百長");
                    return tmp_GetForceWinChara(shoot_chara, keeper_chara);
                }

                if (success)
                {
                    shoot_chara.SetCmdSuccess(true);
                    keeper_chara.SetCmdSuccess(false);
                    return true;
                }
                else
                {
                    shoot_chara.SetCmdSuccess(false);
                    keeper_chara.SetCmdSuccess(true);
                    return false;
                }
            }
        }





        /// <summary>
        /// シュート対決１体１チェック
        /// 攻撃側 vs 守備側で判定する
        /// </summary>
        public static bool ExeShootCheck(LeagueGame2 league, Chara shoot_chara, int shoot_pow, Chara keeper_chara)
        {
            // The shooter's node is read only for logging context; the shooter's skill, distance
            // and fatigue are already contained in shoot_pow.
            CmdNode shoot_node = shoot_chara.GetCmdNode();
            CmdNode keeper_node = keeper_chara.GetCmdNode();
            // Only the keeper's fatigue is applied here, because the shooter's fatigue is part of
            // the power calculation.
            float keeper_base_rate = 1f;            // 1体1判定のベース補正値

            Common.Log("ExeShootCheck");

            SetLogBaseInfo(shoot_chara);
            SetLogBaseInfo(keeper_chara);

            // 疲労

            if (keeper_node.IsCmdType(CMD_TYPE.CANT_MOVE))
            {
                keeper_base_rate = 0.2f;
            }

            float defence_val = 0f;

            float base_rate = 1f;
            if (keeper_node.IsCmdType(CMD_TYPE.KEEPER_CATCH))
            {
                base_rate = 1f;
            }
            else
            {
                base_rate = 1f;
            }

            // スキル補正影響度
            float keeper_skill_per = 1;

            if (keeper_node.IsSkill())
            {
                keeper_skill_per = keeper_node.GetSkillData().GetSkillVal() * 0.001f;
            }

            // レアリティ影響度
            float keeper_rare_rate = GetCharaRareVal(keeper_chara);

            // The keeper's defence blends 75% tec with 25% of the keeper's own shoot stat.
            defence_val = GetCalcVal_Defence(keeper_chara.GetTec(), keeper_chara.GetShoot(), keeper_skill_per, keeper_rare_rate, base_rate);

            // フォーメーション補正
            defence_val += defence_val * keeper_chara._formation_data.GetPerBouns();

            defence_val *= keeper_base_rate;


            //--
            int win_per = GetCalcWinPer(shoot_pow, defence_val, !shoot_chara.IsEnemy());

            // ログ出力
            string lg_str = string.Format("dev_check:ExeShootCheck |{0} vs {1} | {2} vs {3} | per {4}%",
                shoot_chara.GetName(), keeper_chara.GetName(), shoot_pow, defence_val, win_per * 0.1f);

            Common.Log(lg_str);

            // デバッグ用に書き込み
            shoot_chara.SetCmdSuccessPer(win_per);
            keeper_chara.SetCmdSuccessPer(1000 - win_per);

            bool success = league.IsPercentTrue_1000(win_per);

            Common.Log("rand=" + win_per + ":" + success);

            // 八百長を仕込む
            if (league.Is1PWinForce())
            {
                Common.Log("ExeShootCheck:八百長");
                return tmp_GetForceWinChara( shoot_chara, keeper_chara );
            }

            if (success)
            {
                shoot_chara.SetCmdSuccess(true);
                keeper_chara.SetCmdSuccess(false);
                return true;
            }
            else
            {
                shoot_chara.SetCmdSuccess(false);
                keeper_chara.SetCmdSuccess(true);
                return false;
            }
        }

        /// <summary>
        /// シュートの威力を求める
        /// </summary>
        public static int GetShootPow(LeagueGame2 league, Chara shoot_chara, Chara keeper_chara)
        {
            CmdNode shoot_node = shoot_chara.GetCmdNode();

            float shoot_base_rate = 1f;            // 1体1判定のベース補正値

            //--
            // 距離による補正
            Vector2 len_pos = keeper_chara._pos - shoot_chara._pos;
            float len = len_pos.SqrMagnitude();

            float len_rate = 1f;

            if (len <= Common.GetSqr(shoot_chara.GetShootRange() * 0.5f))
            {
                len_rate = 1f;
            }
            else
            if (len <= Common.GetSqr(shoot_chara.GetShootRange() * 0.75f))
            {
                len_rate = 0.8f;
            }
            else
            {
                // A shot from beyond three quarters of the range keeps half its power, for example
                // 200 becomes 100.
                len_rate = 0.5f;
            }


            // 疲労
            if (shoot_node.IsCmdType(CMD_TYPE.CANT_MOVE))
            {
                shoot_base_rate = 0.2f;
            }


            //--
            {
                float shoot_skill_per = 1;
                float shoot_rare_rate = 1;

                // スキル補正影響度
                if (shoot_node.IsSkill())
                {
                    shoot_skill_per = shoot_node.GetSkillData().GetSkillVal() * 0.001f;
                }

                // レアリティ影響度
                shoot_rare_rate = GetCharaRareVal(shoot_chara) * len_rate;



                float atk_val = GetCalcVal_Offence(shoot_chara.GetShoot(), shoot_skill_per, shoot_rare_rate, 1f);
                // フォーメーション補正
                atk_val += atk_val * shoot_chara._formation_data.GetPerBouns();

                atk_val *= shoot_base_rate;


                return (int)atk_val;
            }
        }


        /// <summary>
        /// シュートの減退値を加味して、ゴールパワーを計算
        /// </summary>
        public static int GetCalcShootPow(int shoot_pow, LeagueGame2 league, Chara shoot_chara, Chara shoot_decay_chara )
        {

            // Reduces the power by half of the decaying character's tec, truncated. For example,
            // 150 with tec 45 loses (int)22.5 = 22 and becomes 128. No lower bound is applied, so
            // the result can reach zero or below.
            const float SHOOT_DECEY_RATE = 0.5f;

            // とりあえず減退は、テク値の 5割
            shoot_pow -= (int)(shoot_decay_chara.GetTec() * SHOOT_DECEY_RATE);

            return shoot_pow;
        }





        /// <summary>
        /// Appends the skill's effect id as an underscore suffix padded to at least two digits, so
        /// "demo" with id 7 becomes "demo_07". A null skill or an id of 0 or less keeps the base
        /// name.
        /// </summary>
        public static string GetSkillDemoName(string base_name, SkillDataActive skill)
        {
            if (skill == null)
            {
                return base_name;
            }
            if ( skill._effect_id > 0 )
            {
                return string.Format("{0}_{1:D2}", base_name, skill._effect_id);
            }
            return base_name;
        }


        /// <summary>
        /// 座標を反転 Y=0 で軸反転
        /// </summary>
        public static Vector2 GetCalcLeaguePosCenterRev(Vector2 pos)
        {
            // The position is mirrored through this centre point on both axes, which is the same
            // as 2 * center - pos. For example, (600, 400) becomes (450, 280), and the centre maps
            // to itself.
            Vector2 center_pos = new Vector2( 525, 340);

            Vector2 gpos = new Vector2();
            Vector2 cpos = pos;

            cpos.x -= center_pos.x;
            cpos.y -= center_pos.y;
            cpos.x = -cpos.x;
            cpos.y = -cpos.y;
            gpos.Set(center_pos.x + cpos.x, center_pos.y + cpos.y);
            return gpos;
        }

        /// <summary>
        /// A skill name takes precedence over the command node's own text.
        /// </summary>
        public static string GetCalcDemoTitle(Chara chara1, CmdNode chara1_node)
        {

            SkillDataActive skill = chara1_node.GetSkillData();

            if (skill != null)
            {
                return skill._skill_name;
            }

            return chara1_node.GetText();
        }

        /// <summary>
        /// The title comes from whichever participant is not the enemy: chara2 when chara1 is an
        /// enemy, otherwise chara1. Each case prefers the skill name over the node text.
        /// </summary>
        public static string GetCalcDemoTitle(Chara chara1, CmdNode chara1_node, Chara chara2, CmdNode chara2_node )
        {

            SkillDataActive chara1_skill = chara1_node.GetSkillData();
            SkillDataActive chara2_skill = chara2_node.GetSkillData();

            if (chara1.IsEnemy())
            {
                if ( chara2_skill != null)
                {
                    return chara2_skill._skill_name;
                }
                return chara2_node.GetText();
            }
            else
            {
                if (chara1_skill != null)
                {
                    return chara1_skill._skill_name;
                }
                return chara1_node.GetText();
            }

            
        }


        /// <summary>
        /// Uses the same side choice as GetCalcDemoTitle, returning the stored per-mille chance of
        /// the non-enemy participant.
        /// </summary>
        public static int GetCalcDemoSuccessPer(Chara chara1, Chara chara2)
        {
            CmdNode chara1_node = chara1.GetCmdNode();
            CmdNode chara2_node = chara2.GetCmdNode();

            if (chara1.IsEnemy())
            {
                return chara2.GetCmdSuccessPer();
            }
            else
            {
                return chara1.GetCmdSuccessPer();
            }
        }


        /// <summary>
        /// True when the cutter's circle reaches the pass segment and the cutter is not behind the
        /// start point along the pass direction. The intersection point written into cut_pos is not
        /// used.
        /// </summary>
        public static bool IsHitPassCutCheck( Chara cut_chara, Vector2 start_pos, Vector2 end_pos )
        {
            float cut_radius = cut_chara.GetPassCutRadius();
            Vector2 pos = cut_chara._pos;
            Vector2 cut_pos = Vector2.zero;

            if (!Common.IsHitCircle2Line(pos, cut_radius, start_pos, end_pos, ref cut_pos))
            {
                return false;
            }

            Vector2 line_dir = end_pos - start_pos;

            // A negative projection means the cutter stands behind the start point. For example, a
            // pass toward +x with a cutter 10 units to the left of the start gives -10 and is
            // rejected.
            float line_dot = Vector2.Dot(line_dir.normalized, pos - start_pos);

            if (line_dot < 0f)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same test as IsHitPassCutCheck, but with the character's shoot-decay radius instead of
        /// its pass-cut radius.
        /// </summary>
        public static bool IsHitShootCutCheck(Chara cut_chara, Vector2 start_pos, Vector2 end_pos)
        {
            float cut_radius = cut_chara.GetShootDecayRadius();
            Vector2 pos = cut_chara._pos;
            Vector2 cut_pos = Vector2.zero;

            if (!Common.IsHitCircle2Line(pos, cut_radius, start_pos, end_pos, ref cut_pos))
            {
                return false;
            }

            Vector2 line_dir = end_pos - start_pos;

            float line_dot = Vector2.Dot(line_dir.normalized, pos - start_pos);

            if (line_dot < 0f)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 座標から、 ２点線分に、下した垂線の出発点座標を求める
        /// </summary>
        public static Vector2 GetLinePos( Vector2 pos, Vector2 line_start_pos, Vector2 line_end_pos )
        {
            Vector2 line_dir = line_end_pos - line_start_pos;
            line_dir.Normalize();

            Vector2 start_dir = pos - line_start_pos;
            float start_dot = Vector2.Dot(line_dir.normalized, start_dir);

            Vector2 line_len = line_dir * start_dot;

            Vector2 final_pos = line_len + line_start_pos;
            return final_pos;
        }

            // キャラのターゲットチームの面子と接触するなら true
        public static bool IsHitCharaCourseCheck( Chara chara, Vector2 target_pos, LeagueGame2 league )
        {
            // Only characters from the team returned by GetTargetTeamAry are checked.
            Chara[] chara_ary = league.GetTargetTeamAry( chara );
            Vector2 chara_dir = target_pos - chara._pos;

            chara_dir.Normalize();

            Vector2 chara_end_pos = chara._pos + chara_dir * 100;
            // The probe is a single point 50 units from the character toward target_pos, tested
            // against each member's position with a radius of 25, and the loop returns on the
            // first contact.
            Vector2 check_pos = chara._pos + chara_dir * 50;
            Vector2 target_dir = Vector2.zero;


            for (int i = 0; i < chara_ary.Length; i++)
            {
                Chara target_chara = chara_ary[i];

                
                    if (Common.IsHitCircle2Point(check_pos, 25f, target_chara._pos))
                    {
                        return true;
                    }

            }

            return false;
        }
        /// <summary>
        /// プレイヤーの移動速度を獲得
        /// </summary>
        public static float GetCalcCharaMapMoveSpeed(float dribble_param )
        {
            // Speed grows with the square root of dribble, so dribble 100 gives 10 * 0.03 + 0.7 =
            // 1.0. The 0.7 to 4 clamp reaches its top when the square root hits 110, which is a
            // dribble of 12100.
            float val = Mathf.Sqrt(dribble_param) * 3 * 0.01f + 0.7f;

            Common.Clamp(ref val, 0.7f, 4f);
            return val;
        }
        /// <summary>
        /// シュートレンジの、獲得( 値はとりあえずのものなので、変更あり )
        /// </summary>
        public static float GetCalcCharaShootRangeBase(float shoot_param)
        {
            // The square root is capped at 50, so the range runs from 250 to 300. For example,
            // shoot 400 gives 270, and shoot 2500 or more gives 300.
            float val = Mathf.Sqrt(shoot_param);
            float ret;

            Common.Clamp(ref val, 0f, 50f);
            ret = 250f + val;

            return ret;
        }

        /// <summary>
        /// パス相手が、バックパスかチェック
        /// </summary>
        public static bool IsBackPass(Chara pass_start_chara, Chara pass_end_chara )
        {
            bool back_pass = false;

            Vector2 pass_dir = pass_end_chara._pos - pass_start_chara._pos;

            // Only the x component of the goal direction is used, so vertical movement never
            // counts toward a back pass.
            Vector2 goal_dir = new Vector2(pass_start_chara.GetGoalDir_X(1f), 0);

            // The pass vector is not normalised, so the -0.1 threshold scales with pass length.
            // With a goal direction of (1, 0), a pass of (-50, 10) gives -50 and counts as a back
            // pass, while a purely vertical pass gives 0 and does not.
            float dot = Vector2.Dot(pass_dir, goal_dir);

            if (dot < -0.1f)
            {
                back_pass = true;
            }

            return back_pass;
        }

        public static ButtonAction CreateButtonAction(GameObject obj, string se_id="se_0001")
        {
            // Reuses an existing ButtonAction on the object if one is present, so repeated calls
            // configure the same component with the given sound id.
            ButtonAction button = Common.Add_OR_GetComponent<ButtonAction>(obj);
            button.SetPlaySe(se_id);
            return button;
        }

        /**
         * 上サイドにいるかチェック
         */
        public static bool IsUpSideArea(Vector2 pos)
        {
            if (Common.IsHitRect2Point(Def.SIDE_AREA_UP, pos))
            {
                return true;
            }

            return false;
        }
        /**
         * 下サイトにいるかチェック
         */
        public static bool IsDownSideArea(Vector2 pos)
        {
            if (Common.IsHitRect2Point(Def.SIDE_AREA_DOWN, pos))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// センターエリアにいるかチェック
        /// </summary>
        public static bool IsCenterArea( Vector2 pos )
        {
            // Any position inside neither side rectangle counts as centre, including positions
            // outside the pitch.
            if ( IsUpSideArea(pos))
            {
                return false;
            }
            if (IsDownSideArea(pos))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 選手のリーグ中での一意なIDを取得
        /// </summary>
        public static string GetGlobalManId(int user_id, int man_id)
        {
            // Joins the two ids with a hyphen, so user 12 and man 345 give "12-345". The two parse
            // helpers below read the parts back by position.
            return string.Format("{0:d}-{1:d}", user_id, man_id);
        }


        /// <summary>
        /// 選手のリーグ中での一意なIDから、ID 取得
        /// </summary>
        public static int GetUserId_fromGlobalManId(string global_man_id)
        {
            // int.Parse throws FormatException when the first part is not numeric, and a string
            // without a hyphen leaves no second part for GetManId_fromGlobalManId.
            List<string> result = Common.SplitText(global_man_id, "-");
            return int.Parse(result[0]);
        }
        /// <summary>
        /// 選手のリーグ中での一意なIDから、ID 取得
        /// </summary>
        public static int GetManId_fromGlobalManId(string global_man_id)
        {
            List<string> result = Common.SplitText(global_man_id, "-");
            return int.Parse(result[1]);
        }

        /// <summary>
        /// リーグマンIDを作成
        /// </summary>
        public static string CreateLeagueManId(LEAGUE_TYPE a_league_type, int a_league_id, int a_division_id = 0, int a_division_cnt = 0)
        {
            // Exhibition IDs ignore the division arguments and always end in "0000".
            if (a_league_type == LEAGUE_TYPE.EXHIBTION)
            {
                return string.Format("{0:D2}{1:D4}{2:D2}{3:D2}", (int)a_league_type, a_league_id, 0, 0);
            }

            // Concatenates zero-padded fields of 2, 4, 2 and 2 digits. For example, a type value
            // of 1, league 23, division 4 and count 5 give "0100230405". A value wider than its
            // field widens the string instead of being cut.
            return string.Format("{0:D2}{1:D4}{2:D2}{3:D2}", (int)a_league_type, a_league_id, a_division_id, a_division_cnt);
        }

    }
}
