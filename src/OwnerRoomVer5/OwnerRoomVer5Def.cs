namespace OwnerRoomVer5
{
	/// <summary>
	/// Owner room switches. FadeManager.LoadLevel sends "ownerroom" to "ownerroom_v5" when the v5
	/// start is on; the v5 room's manager is not in this build, so it stays off.
	/// </summary>
	public static class OwnerRoomVer5Def
	{
		public static readonly bool ENABLE_OWNER_ROOM_VER5_START = false;
	}
}
