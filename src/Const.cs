/// <summary>
/// Fixed ids of the game's own data.
/// </summary>
public static class Const
{
	/// 試合用デッキの番号(GameMgr.GetDeckData).
	public static class CHARA_BTL_DECK
	{
		public const int FRIEND = 1;	// キャプテンがいない時に使うデッキ(1番目のデッキ)
	}
}
