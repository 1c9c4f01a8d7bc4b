/*
 * Hands auto-edit preset data to the preset buttons in order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Team {
public class AutoEditList : MonoBehaviour
{
    [SerializeField]
    private ButtonAction[] _btn_list;       // 自動編成ボタン郡    

    public void SetBtnAutoEdit(List<IDictionary> auto_edit_data)
    {
        int i = 0;
        // Entry i goes to button i, so the data must not have more entries than there are buttons.
        // Buttons without an entry keep their previous values.
        foreach (IDictionary data in auto_edit_data) {
            var auto_edit = _btn_list[i].GetComponent<AutoEditBtnUnit>();
            auto_edit.Init(data);
            i++;
        }
    }

}
}
