/*
 * One selectable formation entry: it shows either the select button or the selected marker, and
 * choosing it records the formation on the team select scene.
 */
using UnityEngine;

namespace Team {
public class FormationUnit : MonoBehaviour
{
    [SerializeField]
    private ButtonAction _btn_select;       // 選択ボタン

    [SerializeField]
    private GameObject _btn_selected;       // 選択済みボタン

    [SerializeField]
    private TextUnit _text_info;            // 説明文

    private int _formation_id = -1;         // 陣形ID

    public void Init(int select_formation_id, int num, GameLib.FormationMasterData.NODE formation_data)
    {
        // Formation ids start at 1, so position 0 becomes id 1.
        _formation_id = num + 1;

        if (select_formation_id == _formation_id) {
            _btn_select.SetVisible(false);
            _btn_selected.SetActive(true);
        }
        else {
            _btn_select.SetVisible(true);
            _btn_selected.SetActive(false);
        }

        if (_btn_select != null) {
            _btn_select.SetActionFunction(() => 
                {
                    // All entries are cleared first and then this one marks itself. In the reverse
                    // order the clearing would also cancel this entry's selected state.
                    SingletonMonoBehaviour<TeamMenuFormationData>.Instance.UpdateFormation(_formation_id);
                    SetFormation();
                });
        }

        string info_text = formation_data._text_info.ToString();

        _text_info.SetText(info_text, 8, false);
    }

    /// <summary>
    /// Marks this entry as selected and gives its id to the team select scene, which then refreshes
    /// the selected deck data.
    /// </summary>
    public void SetFormation()
    {
        _btn_select.SetVisible(false);
        _btn_selected.SetActive(true);
        ((TeamSelectManager)CommonManager.Instance).SetFormationID(this._formation_id);
        ((TeamSelectManager)CommonManager.Instance).SetSelectDeckData();
    }

    public void ReleaseSelectFormation()
    {
        _btn_select.SetVisible(true);
        _btn_selected.SetActive(false);
    }
}
}
