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

		private int _chara_index = 0;
		private int _bg_index = 0;

		public ResponceData GetResponceData(){ return _responce_data; }

		/// <summary>
		/// Steps to the next of the user's characters shown in the room.
		/// </summary>
		public void ChangeChara(){ _chara_index++; }

		/// <summary>
		/// Steps to the next background of _BGImageIdList, back to the first after the last.
		/// </summary>
		public void ChangeBG(){ _bg_index = (_bg_index + 1) % _responce_data._BGImageIdList.Count; }
	}
}
