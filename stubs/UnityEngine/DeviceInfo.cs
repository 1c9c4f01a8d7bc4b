// Stand-in for Unity's device helpers: TouchScreenKeyboard, Handheld, Profiler, SystemInfo (plain values).
namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
        public static bool hideInput { get; set; }
    }

    public static class Handheld
    {
        public static void StartActivityIndicator() { }
    }

    public static class Profiler
    {
        public static uint usedHeapSize { get { return (uint)System.GC.GetTotalMemory(false); } }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This gives the memory in megabytes that the .NET runtime may use, not the device's RAM
        /// as in Unity.
        /// </summary>
        public static int systemMemorySize { get { return (int)(System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / 1048576); } }
    }
}
