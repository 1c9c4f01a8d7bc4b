/*
 * Builds one bonus-list row from a string-keyed dictionary. "type" 1 shows a character icon and
 * name, and "type" 2 shows an item icon with name and count; any other type leaves the row
 * untouched. On the character path, StdChara.CharaFormat supplies defaults for the id, and
 * optional "pose" and "costume" keys override them. The merged values then drive the icon, the
 * master-data name and the appearance lookup, so all three agree.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScoutResult
{
    /// <summary>
    /// キャラクター・アイテムリスト要素のプレハブ.
    /// </summary>
    public class OmakePrefab : MonoBehaviour
    {
		/// <summary>アイコン.</summary>
        [SerializeField] private ObjectIcon _icon;

		/// <summary>テキスト.</summary>
        [SerializeField] private TextUnit _text;

        /// <summary>
        /// データセットアップ.
        /// </summary>
        /// <param name="omakeData"></param>
        ///     type:
        ///         1 キャラ
        ///         2 アイテム
        ///     id:
        ///         キャラID
        ///         アイテムID
        ///     extra: スキルのレベル＋１
        public void SetData(Dictionary<string, int> omakeData)
        {
            // Reading omakeData["type"] and omakeData["id"] uses the Dictionary indexer, so both
            // keys must be present or a KeyNotFoundException is thrown.
            if(omakeData["type"] == 1)
            {
                Dictionary<string, int> charaFormat = StdChara.CharaFormat(omakeData["id"]);
                if (omakeData.ContainsKey("pose") == true)
                {
                    // The overrides are written into charaFormat before any lookup, so the icon
                    // and the appearance name both use the requested pose and costume.
                    charaFormat["pose"] = omakeData["pose"];
                }
                if (omakeData.ContainsKey("costume") == true)
                {
                    charaFormat["costume"] = omakeData["costume"];
                }

                /* NEW マスターデータ（キャラ）コスチューム・ポーズを考慮せずにデータ取得できる */
                var charaMasterData
                    = GameLib.GameMgr.GetInstance().GetCharaMasterData(charaFormat["chara_id"]);

                var appearanceData
                    = GameLib.GameMgr.GetInstance().
                        GetAppearanceData(charaFormat["chara_id"],
                        charaFormat["pose"], charaFormat["costume"]);

                _icon.SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_96,
                    charaFormat["chara_id"], charaFormat["pose"], charaFormat["costume"], ObjectIcon.FRAME.NOT_TOUCH);

                string text = charaMasterData._name;

                if (omakeData.ContainsKey("extra") == true)
                {
                    int level = omakeData["extra"];

                    // "extra" holds level plus one. Only values 2 to 7 add a star prefix of one to
                    // six stars; for example, extra 4 gives "[★3]Name". Other values show the bare
                    // name.
                    if ((2 <= level) && (level <= 7))
                    {
                        text = "[★" + (level - 1) + "]" + text;
                    }
                }
                if(appearanceData != null)
                {
                    // The appearance name is appended in parentheses only for a non-default pose
                    // or costume, so the default form shows just the character name.
                    if(charaFormat["pose"] != 0 ||
                        charaFormat["costume"] != 0)
                    {
                        text += "(" + appearanceData._name + ")";
                    }
                }
                _text.SetText(text);
            }
            else if(omakeData["type"] == 2)
            {
                ItemManager.ItemData item= ItemManager.GetItemData(omakeData["id"]);
                _icon.SetIcon(item, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.NOT_TOUCH);

                // Item rows require a "num" key. A count of 1 shows the bare item name, and a
                // count of 3 shows "Name×3".
                int slot = omakeData["num"];
                string text = string.Empty;
                if(slot == 1)
                {
                    text = item._item_name;
                }
                else
                {
                    text = item._item_name + "×" + slot.ToString();
                }
                _text.SetText(text);
            }
        }
    }
}
