/*
 * Parses the event type 5 block of a match result. The block holds a list of integer values, a
 * selected index into that list, points before and after, and a bonus effect flag with the
 * character id used for it. fromValueString resets the state first, fills the other fields from
 * the dictionary, and parses the value list itself.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class League2ResultEtcDataEventType5Data {
    private int _ver;
    private List<int> _value_list;
    private int _select_index;
    private int _before_point;
    private int _after_point;
    private bool _is_bonus_effect;
    private string _bonus_effect_chara_full_id = string.Empty;

    public void fromValueString(string val_str)
    {
        // The defaults are set before the empty check, so an empty input still leaves an empty
        // list and index -1, which means nothing is selected.
        _select_index = -1;
        _value_list = new List<int>();
        _ver = 0;
        _is_bonus_effect = false;

        if(string.IsNullOrEmpty(val_str))
        {
            return ;
        }

        JsonData json_data = JsonMapper.ToObject(
            val_str);
        Dictionary<string, object> meta_obj = 
            Common.JsonData2DictionaryEx(json_data);
        Common.SetMemberValue_fromMetaObj(this, meta_obj, new string[] {"_value_ary"});
        if (meta_obj.ContainsKey("value_ary"))
        {
            string value_str = meta_obj["value_ary"].ToString();
            string[] value_item_ary = value_str.Split(',');
            for (int i = 0; i < value_item_ary.Length; ++i)
            {
                int value_int = 0;
                if (!int.TryParse(value_item_ary[i], out value_int))
                {
                    // An item that is not an integer is stored as 1, which keeps the list
                    // positions aligned with the source items.
                    value_int = 1;
                }
                _value_list.Add(value_int);
            }
        }

        // 演出なしなら演出用の文字列は不要
        if (_is_bonus_effect && string.IsNullOrEmpty (_bonus_effect_chara_full_id)) {
            // When the bonus flag is on and no id was supplied, this falls back to a fixed id
            // built from chara 3249 with pose 0 and costume 0.
            _bonus_effect_chara_full_id = CharaUtil.CreateCharaPoseCosId (3249, 0, 0);
        }
    }

    public List<int> GetValueList()
    {
        return _value_list;
    }

    public int GetSelectIndex()
    {
        return _select_index;
    }

    public int GetSelectValue()
    {
        if (!IsSelected())
        {
            return 0;
        }

        // An index past the end returns 0 instead of throwing.
        if(_value_list.Count <= _select_index)
        {
            return 0;
        }

        return _value_list[_select_index];
    }

    public int GetMaxValueIndex()
    {
        int max_index = -1;
        int max_number = -1;

        for (int i = 0; i < _value_list.Count; ++i)
        {
            // The <= lets a later equal value win, so [3, 5, 5] gives index 2; an empty list gives
            // -1.
            if ((max_index < 0) || (max_number <= _value_list[i]))
            {
                max_number = _value_list[i];
                max_index = i;
            }
        }

        return max_index;
    }

    /// <summary>
    /// 選択済か
    /// </summary>
    /// <returns></returns>
    public bool IsSelected()
    {
        if (_select_index >= 0)
        {
            return true;
        }
        return false;
    }

    public int GetBeforePoint()
    {
        return _before_point;
    }

    public int GetAfterPoint()
    {
        return _after_point;
    }

    public bool IsBonusEffect()
    {
        return _is_bonus_effect;
    }

    public string GetBonusEffectCharaFullId()
    {
        return _bonus_effect_chara_full_id;
    }
}
