using UnityEngine;
using System.Collections.Generic;

namespace OwnerRoomVer5
{
	/// <summary>
	/// The version-5 owner room, as far as the global menu asks of it: the banner page, banner ids
	/// and background ids from its first response, and the buttons that switch the room's character
	/// and background.
	/// </summary>
	public class OwnerRoomVer5Manager : MonoBehaviour
	{
		public class ResponceData
		{
			public string _pageUrl;
			public List<int> _bannerIdList = new List<int>();
			public List<int> _BGImageIdList = new List<int>();
		}

		private ResponceData _responce_data = new ResponceData();

		public ResponceData GetResponceData(){ return _responce_data; }

		/// <summary>
		/// The room's character and background are drawn by the version-5 scene, which this build does
		/// not have (OwnerRoomVer5Def keeps it off), so the menu's switch buttons change nothing here.
		/// </summary>
		public void ChangeChara(){}

		public void ChangeBG(){}
	}
}
