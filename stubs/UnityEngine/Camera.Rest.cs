// Stand-in for Unity's Camera (all but Camera.main): an orthographic camera on the full screen; the point
// conversions are real maths from the camera's place, orthographicSize and the Screen size.
using System.Linq;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
        public int pixelHeight { get { return (int)(Screen.height * rect.height); } }

        // The enabled cameras, by depth.
        public static Camera[] allCameras
        {
            get { return Engine.FindObjects(typeof(Camera)).Cast<Camera>().Where(c => c.enabled && c.gameObject.activeInHierarchy).OrderBy(c => c.depth).ToArray(); }
        }

        float UnitsPerPixel { get { return orthographicSize * 2f / pixelHeight; } }

        /// <summary>
        /// The camera's rotation is not used, only its position, and the camera is always treated
        /// as orthographic; Unity applies the camera's full transform and projection, so a turned
        /// or perspective camera gives other points there.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float u = UnitsPerPixel;
            return new Vector3(cam.x + (position.x - Screen.width * rect.x - pixelWidth / 2f) * u,
                               cam.y + (position.y - Screen.height * rect.y - pixelHeight / 2f) * u,
                               cam.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float u = UnitsPerPixel;
            return new Vector3((position.x - cam.x) / u + pixelWidth / 2f + Screen.width * rect.x,
                               (position.y - cam.y) / u + pixelHeight / 2f + Screen.height * rect.y,
                               position.z - cam.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(Screen.width * rect.x + position.x * pixelWidth, Screen.height * rect.y + position.y * pixelHeight, position.z));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            return new Vector3((s.x - Screen.width * rect.x) / pixelWidth, (s.y - Screen.height * rect.y) / pixelHeight, s.z);
        }
    }
}
