// Stand-in for Unity's LogType: the kind of a log message.
namespace UnityEngine
{
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }
}
