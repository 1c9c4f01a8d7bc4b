/*
 * Fills one reward row of the collaboration reward list from a RewardData. SetData picks an icon
 * by object kind and chooses a one-line or two-line layout from the requirement message. It then
 * writes the reward name with its count and the message into the chosen layout, and toggles the
 * new, complete and not-complete marks from the reward status. Child objects are looked up by name
 * on each call, and missing text or icon targets are skipped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Collaboration
{
    public class CollaboRewardRow : MonoBehaviour
    {
        /// <summary>
        /// Replaced on every SetData call, so a reused row always reflects its latest reward.
        /// </summary>
        private RewardData _reward_data;

        /// <summary>
        /// 初期設定
        /// </summary>
        /// <param name="reward_data"></param>
        public void SetData(RewardData reward_data)
        {
            _reward_data = reward_data;

            {
                GameObject obj_icon = Common.GetFindGameObj_formPath(gameObject, "Item_icon/Icon/Icon");
                if (obj_icon != null)
                {
                    ObjectIcon icon = obj_icon.GetComponent<ObjectIcon>();
                    if (_reward_data._obj_data._type == ((int)ObjectManager.OBJ_TYPE.CHARA))
                    {
                        // Character icons also need the pose and costume that were stored when the
                        // reward was decoded.
                        icon.SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_76, _reward_data._obj_data._id, _reward_data._obj_data._chara_pose, _reward_data._obj_data._chara_costume, ObjectIcon.FRAME.NOT_TOUCH);
                    }
                    else if (_reward_data._obj_data._type == ((int)ObjectManager.OBJ_TYPE.ITEM))
                    {
                        icon.SetIcon(ObjectIcon.TYPE.ITEM, ObjectIcon.SIZE.SIZE_76, _reward_data._obj_data._id, 0, 0, ObjectIcon.FRAME.NOT_TOUCH);
                    }
                    else if (_reward_data._obj_data._type == (int)ObjectManager.OBJ_TYPE.G)
                    {
                        // A G reward is shown with the data of item 4, which matches the fixed id
                        // stored in RewardData.
                        var itemData = ItemManager.GetItemData(4);
                        icon.SetIcon(itemData, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.NOT_TOUCH);
                    }
                }
            }

            GameObject line_1 = Common.GetFindGameObj(gameObject, "requirement_1line");
            GameObject line_2 = Common.GetFindGameObj(gameObject, "requirement_2line");

            // A full-width ＠ anywhere in the message selects the two-line layout; otherwise the
            // one-line layout is used. Only one of the two stays active.
            if (_reward_data._message.IndexOf("＠") == -1)
            {
                line_1.SetActive(true);
                line_2.SetActive(false);

                {
                    GameObject obj = Common.GetFindGameObj(line_1, "_dytext_item");
                    if (obj != null)
                    {
                        TextUnit text = obj.GetComponent<TextUnit>();
                        if (text != null)
                        {
                            // The item line is the object name, then "x", then the count. For
                            // example, a count of 3 ends the text with "x3".
                            text.SetText(_reward_data._obj_data._object_name + "x" + _reward_data._obj_data._num);
                        }
                    }
                }

                {
                    GameObject obj = Common.GetFindGameObj(line_1, "_dytext_requirement");
                    if (obj != null)
                    {
                        TextUnit text = obj.GetComponent<TextUnit>();
                        if (text != null)
                        {
                            text.SetText2(_reward_data._message);
                        }
                    }
                }
            }
            else
            {
                line_1.SetActive(false);
                line_2.SetActive(true);

                {
                    // The two-line branch fills the same named children under line_2, so both
                    // layouts must use these names.
                    GameObject obj = Common.GetFindGameObj(line_2, "_dytext_item");
                    if (obj != null)
                    {
                        TextUnit text = obj.GetComponent<TextUnit>();
                        if (text != null)
                        {
                            text.SetText(_reward_data._obj_data._object_name + "x" + _reward_data._obj_data._num);
                        }
                    }
                }

                {
                    GameObject obj = Common.GetFindGameObj(line_2, "_dytext_requirement");
                    if (obj != null)
                    {
                        TextUnit text = obj.GetComponent<TextUnit>();
                        if (text != null)
                        {
                            text.SetText2(_reward_data._message);
                        }
                    }
                }
            }

            // NEW
            {
                GameObject obj = Common.GetFindGameObj(gameObject, "new");
                if (obj != null)
                {
                    // Only status 1 shows the NEW mark.
                    obj.SetActive(_reward_data.IsNew());
                }
            }

            // 達成
            {
                GameObject obj = Common.GetFindGameObj(gameObject, "status_complete");
                if (obj != null)
                {
                    // The complete and not-complete marks are always opposite, so exactly one
                    // shows when both exist. Status 2, for example, shows complete without NEW.
                    obj.SetActive(_reward_data.IsComplete());
                }
            }

            // 未達成
            {
                GameObject obj = Common.GetFindGameObj(gameObject, "status_noncomplete");
                if (obj != null)
                {
                    obj.SetActive(!_reward_data.IsComplete());
                }
            }
        }
    }
}
