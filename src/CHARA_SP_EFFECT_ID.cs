/// <summary>
/// Values start at 1, so a zero or default value matches no effect.
/// </summary>
public enum CHARA_SP_EFFECT_ID
{
	ROTON_GOLD = 1, // ロトンオン記憶(ゲーム内獲得)
	ROTON_ITEM = 2, // ロトンオン記憶(アイテム獲得)
	EV_POINT = 3,	// 称号ポイント
}
