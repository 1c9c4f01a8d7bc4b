/*
 * Fills one row of the win-point ranking. If the row data holds all three icon values, it builds a
 * character icon under the _icon slot. It then writes the rank, name, level and win-point strings
 * into the row's TextUnit components.
 */
using UnityEngine;

namespace Ranking
{
	public class RankingWinpointRow : MonoBehaviour
	{
		[SerializeField]
		private GameObject	_ranking_no;
		[SerializeField]
		private GameObject	_icon;
		[SerializeField]
		private GameObject	_name;
		[SerializeField]
		private GameObject	_level;
		[SerializeField]
		private GameObject	_win_point;


		public class WinpointRowData
		{
			public string 	_rank ;
			public string 	_icon_id;
			public string   _icon_costume;
			public string   _icon_pose;
			public string	_owner_name;
			public string	_owner_level;
			public string	_win_point;
		}

		public void SetData(WinpointRowData row_data)
		{
			// The icon is built only when the id, pose and costume are all non-null. Each one goes
			// through int.Parse, so a non-numeric value throws before any text is set.
			if ( row_data._icon_id != null && row_data._icon_pose != null && row_data._icon_costume != null )
			{
				GameObject icon_obj = GameObject.Instantiate(Resources.Load("Prefabs/Common/Icon")) as GameObject ;
				icon_obj.GetComponent<ObjectIcon>().SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_96, int.Parse(row_data._icon_id), int.Parse(row_data._icon_pose), int.Parse(row_data._icon_costume),ObjectIcon.FRAME.NOT_TOUCH);
				icon_obj.GetComponent<ObjectIcon>().SetLayer("Default", "front", 10);
				icon_obj.transform.parent = _icon.transform;
				icon_obj.transform.localPosition = new Vector3 ();
				// The slot's layer is applied to the whole icon hierarchy, not just its root
				// object.
				SetLayerForObject(icon_obj,_icon.layer);
			}
			// The text fields are filled whether or not an icon was built.
			_ranking_no.GetComponent<TextUnit>().SetText(row_data._rank);
			_name.GetComponent<TextUnit>().SetText(row_data._owner_name);
			_level.GetComponent<TextUnit>().SetText(row_data._owner_level);
			_win_point.GetComponent<TextUnit> ().SetText (row_data._win_point); 
		}

		/// <summary>
		/// Walks depth-first through every descendant of obj.
		/// </summary>
		void SetLayerForObject(GameObject obj,int layer)
		{
			obj.layer = layer;
			foreach (Transform temp in obj.transform) {
				SetLayerForObject(temp.gameObject ,layer);
			}
		}
	}
}
