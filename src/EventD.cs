/**
 * @brief データベントハンドラ（関数ポインタ型).
 * @param e データクラス.
 */
public delegate void DataEventHandlerFunction(CEvent e);

/**
 * @brief イベント紐付けセット.
 */
public enum EVENT_SPECIAL_TYPE
{
	/** ポイント報酬. */
	TYPE_POINT = 1,

	/** ロトンアイテム報酬. */
	TYPE_ROTON_ITEM = 2,

	/** 称号ポイント. */
	TYPE_AC_POINT = 3,
}
