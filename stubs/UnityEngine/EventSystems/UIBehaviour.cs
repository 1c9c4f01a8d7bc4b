// Stand-in for Unity's UnityEngine.EventSystems: the base of the UI components, and the event system object.
namespace UnityEngine.EventSystems
{
    // The base of the UI components: Awake and OnDestroy are theirs to extend.
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }

        protected virtual void OnDestroy() { }
    }

    public class EventSystem : UIBehaviour
    {
    }
}
