/*
 * Fills one row of the team battle ranking list from string data. SetData builds a character icon
 * when icon id, pose and costume are all present, then writes the shared texts. It then picks a
 * layout: an empty team name or rank shows the battle-phase panel, and otherwise the result panel
 * shows rank and team name. TeamBtlRowData carries every value as text, so the numeric fields are
 * parsed here.
 */
using UnityEngine;

namespace Ranking
{
	public class RankingTeamBtlRow : MonoBehaviour
	{
        public class TeamBtlRowData
        {
            public string _ranking_no;
            public string _rank;
            public string _icon_id;
            public string _icon_costume;
            public string _icon_pose;
            public string _owner_name;
            public string _point;
            public string _team_name;

            /// <summary>
            /// Rank, owner and team name start empty rather than null, and SetData reads an empty
            /// rank or team name as the battle phase. Icon fields start null, which skips icon
            /// creation.
            /// </summary>
            public TeamBtlRowData()
            {
                _rank = string.Empty;
                _owner_name = string.Empty;
                _team_name = string.Empty;
                _icon_id = null;
                _icon_costume = null;
                _icon_pose = null;
            }
        }

        [SerializeField]
        private GameObject _ranking_no;

        [SerializeField]
        private GameObject _icon;

        [SerializeField]
        private GameObject _name;

        [SerializeField]
        private GameObject _rank;

        [SerializeField]
        private GameObject _point;

        [SerializeField]
        private GameObject _team_name;

        public void SetData(TeamBtlRowData row_data)
        {
            // All three icon fields must be set, and any null leaves the icon slot empty.
            // int.Parse throws on non-numeric text such as "" or "a".
            if (row_data._icon_id != null && row_data._icon_pose != null && row_data._icon_costume != null)
            {
                int pose = int.Parse(row_data._icon_pose);
                int costume = int.Parse(row_data._icon_costume);

                GameObject obj = Instantiate(Resources.Load("Prefabs/Common/Icon")) as GameObject;
                obj.GetComponent<ObjectIcon>().SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_96, int.Parse(row_data._icon_id), int.Parse(row_data._icon_pose), int.Parse(row_data._icon_costume), ObjectIcon.FRAME.NOT_TOUCH);
                obj.GetComponent<ObjectIcon>().SetLayer("Default", "front", 10);

                // Pose 0 with costume 0 activates face120_back and hides face120_back2. Any other
                // pair, for example pose 1 with costume 0, does the reverse.
                bool there_costume = false;
                if (pose == 0 &&
                   costume == 0)
                {
                    there_costume = true;
                }
                Common.GetFindGameObj(this.gameObject, "face120_back").SetActive(there_costume);
                Common.GetFindGameObj(this.gameObject, "face120_back2").SetActive(!there_costume);
                // Parenting the icon and then zeroing its local position centres it on the _icon
                // anchor.
                obj.transform.parent = _icon.transform;
                obj.transform.localPosition = Vector3.zero;

                // The whole prefab hierarchy takes the anchor's layer, so the icon is drawn on the
                // same layer as the row.
                SetLayerForObject(obj, _icon.layer);
            }

            _ranking_no.GetComponent<TextUnit>().SetText(row_data._ranking_no);
            _name.GetComponent<TextUnit>().SetText(row_data._owner_name);
            _point.GetComponent<TextUnit>().SetText(row_data._point);

            // This is string equality, so a null team name or rank does not count as empty here
            // and takes the result layout.
            if (row_data._team_name == string.Empty ||
                row_data._rank == string.Empty)
            {
                SetDataOnBtlPhase(row_data);
                return;
            }

            SetDataOnResult(row_data);
        }

        /// <summary>
        /// Shows only the battle-phase panel and writes the owner name into that panel's own text
        /// object. Rank and team name are not displayed in this layout.
        /// </summary>
        protected void SetDataOnBtlPhase(TeamBtlRowData row_data)
        {
            GameObject btl_phase_obj = Common.GetFindGameObj_formPath(this.gameObject, "btl_phase");
            GameObject result_phase_obj = Common.GetFindGameObj_formPath(this.gameObject, "result_phase");

            btl_phase_obj.SetActive(true);
            result_phase_obj.SetActive(false);

            Common.SetFindTextVal2(btl_phase_obj, "_dytext_owner_name_game_time", row_data._owner_name);
        }

        /// <summary>
        /// Mirrors SetDataOnBtlPhase: it hides the battle panel and fills owner name, rank and team
        /// name in the result panel.
        /// </summary>
        protected void SetDataOnResult(TeamBtlRowData row_data)
        {
            GameObject btl_phase_obj = Common.GetFindGameObj_formPath(this.gameObject, "btl_phase");
            GameObject result_phase_obj = Common.GetFindGameObj_formPath(this.gameObject, "result_phase");

            btl_phase_obj.SetActive(false);
            result_phase_obj.SetActive(true);

            Common.SetFindTextVal2(result_phase_obj, "_dytext_owner_name", row_data._owner_name);
            Common.SetFindTextVal2(result_phase_obj, "_dytext_owner_rank", row_data._rank);
            Common.SetFindTextVal2(result_phase_obj, "_dytext_team_name", row_data._team_name);
        }

        /// <summary>
        /// A depth-first walk. Enumerating a Transform yields only its direct children, so the
        /// recursion is what reaches every descendant.
        /// </summary>
        private void SetLayerForObject(GameObject obj, int layer)
        {
            obj.layer = layer;
            foreach (Transform n in obj.transform)
            {
                SetLayerForObject(n.gameObject, layer);
            }
        }
    }
}
