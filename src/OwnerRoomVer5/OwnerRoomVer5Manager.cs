using UnityEngine;
using System.Collections.Generic;

namespace OwnerRoomVer5
{
	/// <summary>
	/// Switch for the version-5 owner room ("ownerroom_v5"); this build starts in the version-4 room.
	/// </summary>
	public static class OwnerRoomVer5Def
	{
		public const bool ENABLE_OWNER_ROOM_VER5_START = false;
	}

	/// <summary>
	/// The version-5 owner room, as far as the global menu asks of it: the banner page and ids from
	/// its first response.
	/// </summary>
	public class OwnerRoomVer5Manager : MonoBehaviour
	{
		public class ResponceData
		{
			public string _pageUrl;
			public List<int> _bannerIdList = new List<int>();
		}

		private ResponceData _responce_data = new ResponceData();

		public ResponceData GetResponceData(){ return _responce_data; }
	}
}
