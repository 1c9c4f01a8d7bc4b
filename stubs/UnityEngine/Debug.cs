// Stand-in for Unity's Debug: writes to the console and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == LogType.Log) Console.WriteLine(text);
            else Console.Error.WriteLine(type + ": " + text);
            // The current call stack is passed even for exceptions, where Unity passes the
            // exception's own trace.
            Application.RaiseLog(text, Environment.StackTrace, type);
        }
    }
}
