/*
 * Shows the player's character favor and point totals with thousands separators, and wires the
 * button to open the manager's point conversion window. SetVividPt(long) lets a caller show a
 * given value without reading it again from the manager.
 */
using UnityEngine;

namespace ValsaTia
{
	public class VVBoardPlayerInfo : MonoBehaviour {
		[SerializeField]
		TextUnit _vividText;

		[SerializeField]
		TextUnit _charaFavorText;

		[SerializeField]
		ButtonAction _btn = null;

		ValsaTiaManager _manager;

		internal void Init(ValsaTiaManager manager)
		{
			_manager = manager;
			_btn.AddActionFunction2((aBtn) => {
				_manager.ShowConvertPointWindow();
			});
		}

		internal void SetData()
		{
			SetCharaFavor();
			SetVividPt();
		}

		internal void SetCharaFavor()
		{
			int charaFavor = _manager.GetCharaFavor();
			_charaFavorText.SetText(string.Format("{0:#,0}", charaFavor));
		}

		internal void SetVividPt()
		{
			long vvvPt = _manager.GetVVVPt();
			SetVividPt(vvvPt);
		}

		internal void SetVividPt(long vvvPt)
		{
			_vividText.SetText(string.Format("{0:#,0}", vvvPt));
		}
	}
}
