// Stand-in for Unity's Application, the scene part: LoadLevel builds the named scene from the stand-in's scene table at the end of the frame.
namespace UnityEngine
{
    public static partial class Application
    {
        public static string loadedLevelName { get { return Engine.LoadedScene; } }

        public static void LoadLevel(string name) { Engine.RequestScene(name); }

        public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestScene(levelName); }
    }
}
