/*
 * Fills one ranking row from an EventRowData. It writes rank, name, level and points to the text
 * units. When id, pose and costume are all set, it also creates a size-96 character icon under
 * _icon and moves that icon and all of its children onto _icon's layer.
 */
namespace Ranking {
	using UnityEngine;

	public class RankingEventRow : MonoBehaviour {

		#region Inspector

		[SerializeField] GameObject			_ranking_no;
		[SerializeField] GameObject			_icon;
		[SerializeField] GameObject			_name;
		[SerializeField] GameObject			_level;
		[SerializeField] GameObject			_point;

		#endregion

		#region Member

		#endregion

		#region Define

		/// <summary>
		/// Every field is a string. The icon fields stay null when a record has no character, which
		/// skips icon creation.
		/// </summary>
		public class EventRowData{
			public string		_rank;
			public string		_icon_id;
			public string		_icon_costume;
			public string		_icon_pose;
			public string		_owner_name;
			public string		_owner_level;
			public string		_point;
		}
		#endregion

		#region Event
		/** データのセット */
		public void SetData(RankingEventRow.EventRowData row_data) {

			// All three icon values must be present, because each one is parsed as an int.
			if(row_data._icon_id != null && row_data._icon_pose != null && row_data._icon_costume != null) {
				GameObject _objIcon = UnityEngine.GameObject.Instantiate( Resources.Load("Prefabs/Common/Icon") ) as GameObject;
				_objIcon.GetComponent<ObjectIcon>().SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_96, int.Parse(row_data._icon_id), int.Parse(row_data._icon_pose), int.Parse(row_data._icon_costume) , ObjectIcon.FRAME.NOT_TOUCH);
				_objIcon.GetComponent<ObjectIcon>().SetLayer( "Default" , "front" , 10);
				_objIcon.transform.parent = _icon.transform;
				_objIcon.transform.localPosition = new Vector3(0,0 , 0);
				// Without this step the icon would keep the prefab's layers and might not render
				// with the row's camera.
				this.SetLayerForObject( _objIcon, _icon.layer);
			}

			_ranking_no.GetComponent<TextUnit>().SetText(row_data._rank);
			_name.GetComponent<TextUnit>().SetText(row_data._owner_name);
			_level.GetComponent<TextUnit>().SetText(row_data._owner_level);
			_point.GetComponent<TextUnit>().SetText(row_data._point);
		}
		#endregion

		#region User Function

		/// <summary>
		/// Applies the layer to the object and, recursively, to every descendant.
		/// </summary>
		void SetLayerForObject(GameObject obj, int layer) {
			obj.layer = layer;
			foreach(Transform child in obj.transform) {
				SetLayerForObject(child.gameObject, layer);
			}
		}
		#endregion
	}

}
