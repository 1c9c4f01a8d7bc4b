/**
 * @brief ゲームのイベントハンドラ（関数ポインタ型）.
 */
public delegate void EventHandlerFunction();
