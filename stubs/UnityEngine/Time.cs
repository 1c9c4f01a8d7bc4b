// Stand-in for Unity's Time: the stand-in's clock advances a fixed 1/30 s a frame (scaled by timeScale).
namespace UnityEngine
{
    public static class Time
    {
        static float _timeScale = 1f;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float realtimeSinceStartup { get; private set; }

        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value; }
        }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = Engine.Step * _timeScale;
            time += deltaTime;
            // Real time moves by the fixed step each frame, not by the wall clock as in Unity.
            realtimeSinceStartup += Engine.Step;
        }

        internal static void Reset()
        {
            time = deltaTime = realtimeSinceStartup = 0f;
            frameCount = 0;
            _timeScale = 1f;
        }
    }
}
