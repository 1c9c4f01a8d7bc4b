/*
 * Works out the outcome of a skill mix from the passive skills queued with AddUseSkillId. Mix adds
 * up each of the four passive parameters over the queued skills. It sets the result level to one
 * above the highest queued level. It then looks for passive skills at that level whose positive
 * parameters match the strongest totals. Results land in _get_skill_data_list and _get_skill_lv,
 * and Reset empties both lists so the object can be reused.
 */
using GameLib;
using System.Collections.Generic;
using UnityEngine;

namespace SkillMixer
{
    internal class ExeMixData
    {
        /// <summary>
        /// Skills fed into the mix, in the order they were added; every calculation below reads
        /// only this list.
        /// </summary>
        public List<SkillData> _use_skill_data_list = new List<SkillData>();
        /// <summary>
        /// Candidate result skills; Mix swaps in a new list rather than adding to this one.
        /// </summary>
        public List<SkillData> _get_skill_data_list = new List<SkillData>();
        public int _get_skill_lv;
        public int _success_rate;

        public ExeMixData()
        {
        }

        public void AddUseSkillId(SkillData skill_data)
        {
            _use_skill_data_list.Add(skill_data);
        }

        public void Reset()
        {
            _use_skill_data_list.Clear();
            _get_skill_data_list.Clear();
        }

        /// <summary>
        /// The level must be computed first because CalcSkillData reads _get_skill_lv to pick
        /// skills of that level.
        /// </summary>
        public void Mix()
        {
            int[] total_param = CalcTotalParam();
            _get_skill_lv = CalcSkillLevel();
            _get_skill_data_list = CalcSkillData(total_param);
        }

        /// <summary>
        /// Sum of the queued levels, e.g. levels 2 and 3 give 5; 0 when nothing is queued.
        /// </summary>
        public int GetTotalSkillLevel()
        {
            int result = 0;
            for (int i = 0; i < _use_skill_data_list.Count; i++)
            {
                result += _use_skill_data_list[i].PassiveData._skill_lv;
            }
            return result;
        }

        /// <summary>
        /// Element-wise sum of the four passive parameters; assumes every queued skill's _param has
        /// at least four entries.
        /// </summary>
        private int[] CalcTotalParam()
        {
            int[] param = new int[4];
            for (int i = 0; i < _use_skill_data_list.Count; i++)
            {
                param[0] += _use_skill_data_list[i].PassiveData._param[0];
                param[1] += _use_skill_data_list[i].PassiveData._param[1];
                param[2] += _use_skill_data_list[i].PassiveData._param[2];
                param[3] += _use_skill_data_list[i].PassiveData._param[3];
            }
            return param;
        }

        /// <summary>
        /// Highest queued level plus one, e.g. levels 2 and 4 give 5; returns 0 for an empty list.
        /// </summary>
        private int CalcSkillLevel()
        {
            int result = 0;
            for (int i = 0; i < _use_skill_data_list.Count; i++)
            {
                if (result < _use_skill_data_list[i].PassiveData._skill_lv + 1)
                {
                    result = _use_skill_data_list[i].PassiveData._skill_lv + 1;
                }
            }
            return result;
        }

        private List<SkillData> CalcSkillData(int[] mix_skill_param)
        {
            List<SkillData> mix_result_array = new List<SkillData>();
            int important = 0;
            int second_important = 0;
            // Finds the largest and second largest totals. A value equal to the current largest
            // still passes the else-if, so a tie makes second_important equal important, e.g.
            // [5,5,2,0] gives 5 and 5.
            for (int i = 0; i < mix_skill_param.Length; i++)
            {
                if (mix_skill_param[i] > important)
                {
                    second_important = important;
                    important = mix_skill_param[i];
                }
                else if (mix_skill_param[i] > second_important)
                {
                    second_important = mix_skill_param[i];
                }
            }
            List<int> important_list = new List<int>();
            List<int> second_important_list = new List<int>();
            for (int j = 0; j < mix_skill_param.Length; j++)
            {
                // Zero totals are never collected, so an all-zero sum yields no candidates and an
                // empty result.
                if (important != 0 && mix_skill_param[j] == important)
                {
                    important_list.Add(j);
                }
                if (second_important != 0 && mix_skill_param[j] == second_important)
                {
                    second_important_list.Add(j);
                }
            }
            // With a tie for the top, only the tied indices are paired; this also drops the copies
            // that the tie put into the second list.
            if (important_list.Count > 1)
            {
                second_important_list.Clear();
            }
            Dictionary<int, SkillData> skill_data_array = GameMgr.GetInstance().GetSkillDataArray();
            for (int k = 0; k < important_list.Count; k++)
            {
                int first_index = important_list[k];
                if (important_list.Count > 1)
                {
                    // Each unordered pair of tied indices is tried once, e.g. [2,2,2,0] tries
                    // {0,1}, {0,2} and {1,2}.
                    for (int l = k + 1; l < important_list.Count; l++)
                    {
                        int second_index = important_list[l];
                        bool[] is_set_param = new bool[4];
                        is_set_param[first_index] = true;
                        is_set_param[second_index] = true;
                        SkillData get_skill_data = findSkillByParam(is_set_param, _get_skill_lv);
                        if (get_skill_data != null)
                        {
                            mix_result_array.Add(get_skill_data);
                        }
                    }
                    continue;
                }
                // The single top index is paired with each runner-up, e.g. [3,1,1,0] tries {0,1}
                // and {0,2}.
                if (second_important_list.Count > 0)
                {
                    for (int m = 0; m < second_important_list.Count; m++)
                    {
                        int second_index2 = second_important_list[m];
                        bool[] is_set_param2 = new bool[4];
                        is_set_param2[first_index] = true;
                        is_set_param2[second_index2] = true;
                        SkillData get_skill_data2 = findSkillByParam(is_set_param2, _get_skill_lv);
                        if (get_skill_data2 != null)
                        {
                            mix_result_array.Add(get_skill_data2);
                        }
                    }
                    continue;
                }
                // Only one positive total, e.g. [4,0,0,0]: look for a skill with just parameter 0
                // set.
                bool[] is_set_param3 = new bool[4];
                is_set_param3[first_index] = true;
                SkillData get_skill_data3 = findSkillByParam(is_set_param3, _get_skill_lv);
                if (get_skill_data3 != null)
                {
                    mix_result_array.Add(get_skill_data3);
                }
            }
            return mix_result_array;
        }

        /// <summary>
        /// Returns the first passive skill, in the dictionary's enumeration order, whose positive
        /// parameters are exactly the flagged ones and whose level equals skill_lv; returns null
        /// when none matches.
        /// </summary>
        private SkillData findSkillByParam(bool[] is_set_param, int skill_lv)
        {
            Dictionary<int, SkillData> skill_data_array = GameMgr.GetInstance().GetSkillDataArray();
            foreach (SkillData v in skill_data_array.Values)
            {
                SkillData skill_data = v;
                if (skill_data.IsPassive)
                {
                    // A parameter counts as set only when it is above zero, and an unflagged one
                    // must be zero or below, so any extra positive parameter rules a skill out.
                    if ((skill_data.PassiveData._param[0] > 0 == is_set_param[0] && skill_data.PassiveData._param[1] > 0 == is_set_param[1] && skill_data.PassiveData._param[2] > 0 == is_set_param[2] && skill_data.PassiveData._param[3] > 0 == is_set_param[3]) && skill_data.PassiveData._skill_lv == skill_lv)
                    {
                        return skill_data;
                    }
                }
            }
            return null;
        }
    }
}
