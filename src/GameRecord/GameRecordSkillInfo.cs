/*
 * Shows the skill record as a scrolling list with a used/total header. SetSkillData counts the
 * entries whose use flag is 1, writes the header, then rebuilds the ScrollControlList on
 * _skill_data_list. The rebuild clears old nodes, clones the template per skill, fills in the
 * name, rarity emblem and used state, registers each node and rescales the bar.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameRecord
{
    public class GameRecordSkillInfo : MonoBehaviour
    {
        [SerializeField]
        private GameObject _skill_data_list;
        [SerializeField]
        private GameObject _base_list_obj;
        [SerializeField]
        private TextUnit _pos_skill_num;


        public void SetSkillData(Data.StdRecord std_record)
        {
            List<Data.StdRecord.RecordSkillData> data = std_record.GetSkillRecordData();
            int use_count = 0;
            // Only a flag of exactly 1 counts as used. For 10 skills with 3 flagged 1, the header
            // reads "3/10".
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i]._skill_use_flg == 1)
                    use_count++;
            }
            _pos_skill_num._text = use_count.ToString("#,0")+"/"+data.Count.ToString("#,0");
            fnc_createSkillList(data);
        }


        /// <summary>リスト初期化</summary>
        private void fnc_deleteSkillList()
        {
            ScrollControlList _skillList = _skill_data_list.GetComponent<ScrollControlList>();

            Common.DeleteChildAll(_skill_data_list);
            _skillList.ClearObjectList();
            _skillList.ClearRendererList();
            _skillList.SetNum(0);
            Debug.Log("スキルリストリセット");
        }

        /// <summary>リスト作成</summary>
        private void fnc_createSkillList(List<Data.StdRecord.RecordSkillData> src_list)
        {
            //リスト初期化
            ScrollControlList _skillList = _skill_data_list.GetComponent<ScrollControlList>();
            // Clearing first means repeated calls replace the list rather than append to it.
            fnc_deleteSkillList();
            for (int _i = 0; _i < src_list.Count; _i++)
            {
                GameObject _node = Object.Instantiate(_base_list_obj);
                _node.SetActive(true);
                fnc_setupListNode(_node, src_list[_i]);
                // The node takes the list's current count as its index before AddNum, so indices
                // follow source order.
                _skillList.SetObjectParam(ref _node, _skillList.GetNum());
                _skillList.AddNum(_node, -1.0f, -1.0f);
            }


            // The bar is rescaled after all nodes are added, so it reflects the final length.
            ScrollControlListBar _bar = _skillList.GetBar();
            if (_bar != null)
                _bar.SetScale();

            Debug.Log("スキルリスト作成");
        }

        /// <summary>リストに表示するスキル作成</summary>
        private static void fnc_setupListNode(GameObject list_node, Data.StdRecord.RecordSkillData list_data)
        {
            Common.SetFindTextVal(list_node, "_dytext_skill_name", list_data._skill_data._skill_name);
            GameObject _icon_obj = Common.GetFindGameObj(list_node, "skill_rarity_emblem");
            SkillRarityEmblem _skill_rarity_emblem = _icon_obj.GetComponent<SkillRarityEmblem>();
            _skill_rarity_emblem.SetType(list_data._skill_data,true, SkillRarityEmblem.ICON_TYPE.SMALL);

            GameObject _skillone_notUse_mask = Common.GetFindGameObj(list_node, "skillone_notUse_mask");
            // Both objects are first set to the used look, so the result depends only on the flag.
            // Only a flag of 0 switches to the masked look. Any other value, including ones not
            // counted as used above, displays as used.
            _skillone_notUse_mask.SetActive(false);
            GameObject _skillone_back = Common.GetFindGameObj(list_node, "skillone_back");
            _skillone_back.SetActive(true);
            if (list_data._skill_use_flg == 0)
            {
                _skillone_notUse_mask.SetActive(true);
                _skillone_back.SetActive(false);
            }
        }
    }
}
