// Stand-in for Unity's Camera: Camera.main, the first enabled camera on an active object tagged "MainCamera".
using System.Linq;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                return (Camera)Engine.FindObjects(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled && ((Camera)c).gameObject.tag == "MainCamera");
            }
        }
    }
}
