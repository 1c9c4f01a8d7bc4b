// Stand-in for Unity's Behaviour: a component that can be enabled and disabled (OnEnable/OnDisable on a change).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Engine.EnabledChanged(this);
            }
        }
    }
}
