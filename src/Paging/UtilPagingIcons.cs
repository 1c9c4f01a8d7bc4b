using UnityEngine;

namespace Paging
{
	/// <summary>
	/// Row of page marks under a paged view: one mark per page, the shown page's mark lit.
	/// </summary>
	public class UtilPagingIcons : MonoBehaviour
	{
		private int _num = 0;
		private int _on = -1;

		public void Setup(int a_num)
		{
			_num = a_num;
			_on = -1;
		}

		/// <summary>
		/// a_index counts from 0.
		/// </summary>
		public void SetIconOn(int a_index)
		{
			if(a_index < 0 || _num <= a_index) return;
			_on = a_index;
		}
	}

	public class OwnerRoomBannerPagingIcons : UtilPagingIcons
	{
	}
}
