/// <summary>
/// The data that a DataEventHandlerFunction (EventD.cs) is given. Nothing in the game raises such an event,
/// so it carries no members.
/// </summary>
public class CEvent
{
}
