/*
 * Builds the formation selection list from the team select scene's formation master data and
 * clears selection marks when the choice changes.
 */
using UnityEngine;

namespace Team
{
public class TeamMenuFormationData : SingletonMonoBehaviour<TeamMenuFormationData>
{
    [SerializeField]
    private TextUnit _title;                    // 陣形タイトル

    [SerializeField]
    private GameObject _formations;             // 陣形郡    

    private int _formation_num;

    public void InitUI()
    {
        int formation_id = ((TeamSelectManager)CommonManager.Instance).GetFormationId();

        int formation_num = ((TeamSelectManager)CommonManager.Instance).GetFormationNum();
        // Kept so UpdateFormation loops over the same number of entries.
        _formation_num = formation_num;

        var formation_data_all = ((TeamSelectManager)CommonManager.Instance).GetFormationDataAll();


        for (int i = 0; i < formation_num; i++) {
            // The master data is keyed from 1, so i = 0 reads key 1, the same id FormationUnit
            // gives that entry.
            string type = formation_data_all[(i + 1)]._type.ToString();

            // Each entry is found by a child named after its formation type, so the child names
            // must match the type strings.
            var obj_formation = _formations.transform.FindChild(type).gameObject;

            var formation = obj_formation.GetComponent<FormationUnit>();

            formation.Init(formation_id, i, formation_data_all[(i + 1)]);

        }


    }

    public void UpdateFormation(int formation_id)
    {
        for (int i = 0; i < _formation_num; i++) {
            // Clearing walks the first children by position, not by type name; a child without a
            // FormationUnit is skipped.
            var obj_formation = _formations.transform.GetChild(i).gameObject;
            var formation = obj_formation.GetComponent<FormationUnit>();
            if (formation != null) {
                formation.ReleaseSelectFormation();
            }
        }
    }
}
}
