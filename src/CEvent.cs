/**
 * @brief データクラス: the event data that DataEventHandlerFunction (EventD.cs) passes; nothing reads its members.
 */
public class CEvent
{
}
