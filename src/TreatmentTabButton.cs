/*
 * A tab button that runs the base action, raises the treatment tab-change flag and switches the
 * TabControl on the configured object to its index.
 */
using UnityEngine;
using UnityEngine.UI;

public class TreatmentTabButton : ButtonAction
{
    [SerializeField]
    GameObject _treatment_tab_list;

    [SerializeField]
    int _move_list_index;

    [SerializeField]
    float _move_speed;

    public override void Action()
    {
        base.Action();

        Treatment.StdTreatment.setTreatmentTabChangeFlg(true);

        TabControl list = _treatment_tab_list.gameObject.GetComponent<TabControl>();
        list.ChangeTab(_move_list_index);

        OnMouseExit();
    }
}
