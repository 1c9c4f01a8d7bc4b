/*
 * Fills the preset screen's outfit name and skill slots from a character. SetParam builds an
 * ordered skill list, with the worn outfit's skill first, then _venus_skill, then the learned
 * skills in order; null stands for an empty entry. It then writes the list into eight fixed child
 * slots, showing name, rarity emblem and cost for filled slots and a back panel for empty ones.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プリセット画面のスキル、固有スキル、衣装、着こなしを管理するクラス
/// </summary>
public class PresetSkillListAndCloth : MonoBehaviour
{
    #region メンバ変数


    // スキルリストの保存数
    const int LIST_NUM = 8;

    #endregion

    #region 外部で呼ばれる関数


    public void SetParam(StdChara.CharaDataEx chara_data)
    {
        List<SkillData> list = new List<SkillData>();

        // 今のデータを参照する
        var cloth_info = chara_data._now_appearance_data;

        // 衣装名
        if (cloth_info != null)
        {
            // The outfit name is written only when current appearance data exists; otherwise the
            // label keeps its previous text.
            Common.SetFindTextVal2(this.gameObject, "Cloth/_dytext_skill_name", cloth_info._name);
        }

        //--------------------------------
        // スキルをセットする
        if (cloth_info != null && cloth_info._skill_data != null)
        {
            list.Add(cloth_info._skill_data); // スキル取得
        }
        else
        {
            list.Add(null);
        }
        //--------------------------------
        // 固有スキルをセットする
        if (chara_data._venus_skill != null)
        {
            list.Add(chara_data._venus_skill);
        }
        else
        {
            list.Add(null);
        }
        //--------------------------------

        // スキルリストをセットする
        for (int i = 0; i < chara_data._lern_skill.Count; ++i)
        {
            // A negative skill id marks an empty learned entry and becomes null, which keeps later
            // skills at their positions.
            if (chara_data._lern_skill[i]._skill_id < 0)
            {
                list.Add(null);
            }
            else
            {
                list.Add(chara_data._lern_skill[i]);
            }
        }

        // Only LIST_NUM slots are drawn, so after the two leading entries at most six learned
        // skills appear. Slots past the end of the list get null and show as empty.
        for (int i = 0; i < LIST_NUM; ++i)
        {
            GameObject obj = Common.GetFindGameObj_formPath(this.gameObject, string.Format("SkillList/SkillOne ({0})", i));
            SkillData skill = null;

            // 個別のスキルエリアが見つからない
            if (obj == null)
            {
                // A slot object missing from the hierarchy is skipped without shifting the list
                // index used for later slots.
                continue;
            }

            // スキルがあるなら、取得
            if (i < list.Count)
            {
                skill = list[i];
            }

            // スキルが存在しているなら、表示開始する
            if (skill != null)
            {
                Common.SetActive_OneChild(obj, true);

                // エンブレムのセット
                SkillRarityEmblem emblem = Common.GetFindGameObj_formPath(obj, "skill_rarity_emblem").GetComponent<SkillRarityEmblem>();
                emblem.SetType(skill, true, SkillRarityEmblem.ICON_TYPE.SMALL);

                // スキル名をセット
                Common.SetFindTextVal2(obj, "_dytext_skill_name", skill._skill_name);

                // アクティブスキルの場合は、スキル名の下にコストをセットする
                if (skill.IsActive == true)
                {
                    // Active skills show their cost under the name, and passive ones clear it so a
                    // reused slot drops any old cost.
                    Common.SetFindTextVal2(obj, "_dytext_skill_cost", skill.ActiveData.GetCostStr());
                }
                else
                {
                    Common.SetFindTextVal2(obj, "_dytext_skill_cost", string.Empty);
                }

            }
            else
            {
                // Empty slots hide the child and show the background panel instead.
                Common.SetActive_OneChild(obj, false);

                // 背景パネルを表示する
                GameObject backobj = Common.GetFindGameObj_formPath(obj, "skillone_back");
                backobj.SetActive(true);
            }

        }
    }

    #endregion
}
