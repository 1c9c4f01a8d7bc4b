// Stand-in for Unity's yield instructions: what a coroutine may yield to wait (the stand-in's player loop reads them).
namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // A loading job; a coroutine that yields it waits until isDone.
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress { get { return isDone ? 1f : 0f; } }
    }
}
