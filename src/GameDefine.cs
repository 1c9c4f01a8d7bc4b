/// <summary>
/// Constants shared by the game's screens.
/// </summary>
public static class GameDefine
{
	/// デバッグ通信のリクエスト名.
	public const string HTTP_REQUEST_NAME_DEBUG = "debug";

	/// プレゼントの種類(一般・運営).
	public const int PRESENT_TYPE_NORMAL = 0;
	/// <summary>
	/// Together with PRESENT_TYPE_NORMAL, the present types are told apart only by these int
	/// values, 0 and 1.
	/// </summary>
	public const int PRESENT_TYPE_RECOVERY = 1;

	/// プレゼントの中身(ObjectManager.OBJ_TYPE と同じ値).
	public const int PRESENT_OBJECT_TYPE_CHARA = ObjectManager.OBJECT_TYPE_CHARA;
	/// <summary>
	/// Each present content id copies the matching ObjectManager constant, so a change there
	/// carries over here with no edit.
	/// </summary>
	public const int PRESENT_OBJECT_TYPE_ITEM = ObjectManager.OBJECT_TYPE_ITEM;
	public const int PRESENT_OBJECT_TYPE_CHARA_ITEM = ObjectManager.OBJECT_TYPE_CHARA_ITEM;

	/// 報酬の種類(ObjectManager.OBJ_TYPE と同じ値).
	public enum OBJECT_TYPE
	{
		/// <summary>
		/// These members take the same ObjectManager constants as the present ids, so a present's
		/// CHARA or ITEM value casts to this enum with the same meaning.
		/// </summary>
		CHARA = ObjectManager.OBJECT_TYPE_CHARA,
		ITEM = ObjectManager.OBJECT_TYPE_ITEM,
		G = ObjectManager.OBJECT_TYPE_G,
	}

	/// リーグの状態(GameMgr.SetLeagueState).
	public enum LEAGUE2_STATE
	{
		RELOAD_FLG_RENTAL = -1,		// 読み直し(未取得と同じ)
	}

	public static class LeaguePositionCategory
	{
		/// <summary>
		/// Being a const, GK can stand where a constant expression is needed, such as a case label.
		/// </summary>
		public const LeagueGame2.POSITION_CATEGORY GK = LeagueGame2.POSITION_CATEGORY.GK;
	}
}
