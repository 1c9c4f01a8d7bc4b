// Stand-in for Unity's CustomYieldInstruction: a yield value that a coroutine waits on while keepWaiting is true
// (it is an IEnumerator, so the coroutine runner steps it like a nested one).
using System.Collections;

namespace UnityEngine
{
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public virtual void Reset() { }
    }
}
