/*
 * Opens team menu dialogs through static methods. Each one instantiates its dialog prefab only
 * when the shared static slot is empty; the formation and auto-edit openers then set up the
 * window's singleton.
 */
using UnityEngine;
using static StdChara;
using GameLib;

namespace Team
{
public class TeamMenuManager : SingletonMonoBehaviour2<TeamMenuManager>
{

    /// <summary>
    /// One slot shared by all three openers. While it holds an object, no opener instantiates a
    /// prefab, even a different dialog's prefab.
    /// </summary>
    static GameObject _obj_manager = null;

    public static void Open()
        {
            if (TeamMenuManager._obj_manager == null) {
                TeamMenuManager._obj_manager = (GameObject)Instantiate(Resources.Load("Prefabs/Team/DialogFormation"));
            }

            // Runs every time, whether the dialog was just created or already existed.
            SingletonMonoBehaviour<TeamMenuFormationData>.Instance.InitUI();
        }



    #region 管理体力回復ウィンドウ

    public class StaminaRecovery
    {
        public static void Open()
        {
            if (TeamMenuManager._obj_manager == null) {
                TeamMenuManager._obj_manager = (GameObject)Instantiate(Resources.Load("Prefabs/Team/ConfirmStaminaCureWindow"));
            }
        }
    }
    #endregion


    #region 自動編成ウィンドウ

    public class AutoEdit
    {
        public static void Open(int id, string title, string text_info)
        {

            if (TeamMenuManager._obj_manager == null) {
                TeamMenuManager._obj_manager = (GameObject)Instantiate(Resources.Load("Prefabs/Team/DialogAutoTeamEdit"));
            }
            // Sets up the confirmation window singleton with the chosen preset, whether or not a
            // prefab was created by this call.
            SingletonMonoBehaviour<AutoEditConfirmWindow>.Instance.Init(id, title, text_info);
          }

    }
    #endregion

}
}
