/*
 * Shows the event point name and total. The name is assigned to the text field directly, while the
 * total goes through SetText with thousands separators.
 */
using UnityEngine;

namespace ValsaTia
{
	public class VVBoardPlayerInfoEvent : MonoBehaviour {
		[SerializeField]
		TextUnit _pointNameText;

		[SerializeField]
		TextUnit _pointText;

		ValsaTiaManager _manager;

		internal void Init(ValsaTiaManager manager)
		{
			_manager = manager;
		}

		internal void SetData()
		{
			string name = _manager.GetVVVPtName();
			_pointNameText._text = name;

			long vvvPt = _manager.GetVVVPt();
			SetVividPt(vvvPt);
		}

		internal void SetVividPt(long vvvPt)
		{
			_pointText.SetText(string.Format("{0:#,0}", vvvPt));
		}
	}
}
