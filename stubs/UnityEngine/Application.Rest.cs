// Stand-in for Unity's Application (all but its scene part): frame rate, URLs, the log event, the data folders.
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static int targetFrameRate { get; set; } = -1;

        // The phone this stand-in plays is an Android one (see AndroidJava.cs).
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        // No browser here: the address is printed.
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null) handler(condition, stackTrace, type);
        }

        // The folder under which the game's data folders are kept on this machine;
        // the start and the tests may set it, else the env var UNITY_STANDIN_ROOT, else a folder under the system temp.
        internal static string dataRoot = Environment.GetEnvironmentVariable("UNITY_STANDIN_ROOT")
            ?? Path.Combine(Path.GetTempPath(), "unity-standin");

        public static string persistentDataPath { get { return Folder("persistent"); } }

        public static string streamingAssetsPath { get { return Folder("streaming"); } }

        static string Folder(string name)
        {
            string p = Path.Combine(dataRoot, name);
            Directory.CreateDirectory(p);
            return p;
        }
    }

    public enum RuntimePlatform { Android }
}
