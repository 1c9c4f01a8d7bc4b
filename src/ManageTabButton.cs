/*
 * Tab button that switches the management screen to its own facility type and refreshes the
 * screen.
 */
using UnityEngine;
using Manage;

/// <summary>
/// 管理：控えの種類を選択するタブボタンクラス
/// </summary>
public class ManageTabButton : ButtonAction
{
    [SerializeField]
    private GameObject _manage_tab_list;
    [SerializeField]
    private int        _move_list_index;
    [SerializeField]
    private float      _move_speed;
    [SerializeField]
    private int        _tab_btn_type;

    // --- Public Function ---
    public override void Action()
    {
        base.Action();

        TabControl tab_control = _manage_tab_list.gameObject.GetComponent<TabControl>();
        int compare_tab_index = tab_control.getTabIndex();

        // Clicking the tab that is already shown runs only the base action, so no update is
        // triggered.
        if( compare_tab_index != _tab_btn_type )
        {
            StdManage.setAppManageType(_tab_btn_type);
            tab_control.ChangeTab(_tab_btn_type);
            OnMouseExit();
            
            // The cast requires the shared manager instance to be a ManageManager; otherwise it
            // throws InvalidCastException.
            var manager = (ManageManager) CommonManager.Instance;
            manager.ManageUpdate(true);
            manager.fnc_updateStaffList();
        }
    }
     
    /// <summary>
    /// The list index and move speed are only stored and returned here.
    /// </summary>
    public void SetMoveListIndex(int a_index)
    {
        _move_list_index = a_index;
    }

    public int GetMoveListIndex()
    {
        return _move_list_index;
    }

    public void SetMoveSpeed( float a_speed)
    {
        _move_speed = a_speed;
    }

    public float GetMoveSpeed()
    {
        return _move_speed;
    }
}
