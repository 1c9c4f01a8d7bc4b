// Stand-in for Unity's RectTransform (the Transform of a UI object) and RectTransformUtility.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
    }

    public static class RectTransformUtility
    {
        // A null camera is a screen-space overlay canvas: world points are already screen points.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }
}
