// Stand-in for Unity's UnityEngine.Object: Instantiate at a place.
namespace UnityEngine
{
    public partial class Object
    {
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Engine.Clone(original, null);
            Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }
    }
}
