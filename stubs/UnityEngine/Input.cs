// Stand-in for Unity's Input: one pointer (mouse button 0, touch 0), pressed and released by the start's tap and hold and
// by tests; no keyboard on the phone, so no key is ever down.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static bool held;
        static int downFrame = -1, upFrame = -1;
        static GameObject pressedOn;

        // For UnityEngine.EventSystems: a press and a release on an object, and a click (release on the pressed object).
        internal static event Action<GameObject> PointerDown;
        internal static event Action<GameObject> PointerUp;
        internal static event Action<GameObject> PointerClick;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButton(int button) { return button == 0 && held; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && downFrame == Time.frameCount; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && upFrame == Time.frameCount; }

        public static int touchCount { get { return held || upFrame == Time.frameCount ? 1 : 0; } }

        public static Touch GetTouch(int index) { return new Touch { position = mousePosition }; }

        public static bool GetKey(KeyCode key) { return false; }

        public static bool GetKeyUp(KeyCode key) { return false; }

        // Presses at a screen point during the next frame (on an object, when given: OnMouseDown on its scripts).
        internal static void Press(Vector3 point, GameObject on)
        {
            mousePosition = point;
            held = true;
            downFrame = Time.frameCount + 1;
            pressedOn = on;
            pendingDown = on;
        }

        // Releases during the next frame: OnMouseUp on the pressed object, OnMouseUpAsButton when released over it.
        internal static void Release(GameObject over)
        {
            held = false;
            upFrame = Time.frameCount + 1;
            pendingUp = pressedOn;
            pendingUpOver = over;
            pressedOn = null;
        }

        // A click on an object: press, one frame, release, one frame.
        internal static void Tap(GameObject on)
        {
            Hold(on, 1);
        }

        // A press on an object held n frames, then released over it, one frame (a hold-to-charge control charges as
        // long as it is held).
        internal static void Hold(GameObject on, int frames)
        {
            Camera cam = Camera.main;
            Hold(on, cam != null ? cam.WorldToScreenPoint(on.transform.position) : Vector3.zero, frames);
        }

        // A click on an object with the pointer at a screen point (a bar reads where along it the press lands).
        internal static void Tap(GameObject on, Vector3 point)
        {
            Hold(on, point, 1);
        }

        internal static void Hold(GameObject on, Vector3 point, int frames)
        {
            Press(point, on);
            Engine.Run(frames);
            Release(on);
            Engine.Frame();
        }

        // A click at a screen point on no object (the immediate-mode GUI's buttons read the pointer).
        internal static void Click(Vector3 point)
        {
            Press(point, null);
            Engine.Frame();
            Release(null);
            Engine.Frame();
        }

        static GameObject pendingDown, pendingUp, pendingUpOver;

        // Unity sends the mouse messages before Update.
        internal static void BeginFrame()
        {
            GameObject down = pendingDown, up = pendingUp, over = pendingUpOver;
            pendingDown = pendingUp = pendingUpOver = null;
            if (down != null)
            {
                if (HasCollider(down)) Engine.SendMouse(down, "OnMouseDown");
                PointerDown?.Invoke(down);
            }
            if (up != null)
            {
                if (HasCollider(up)) Engine.SendMouse(up, "OnMouseUp");
                PointerUp?.Invoke(up);
                if (up == over)
                {
                    if (HasCollider(up)) Engine.SendMouse(up, "OnMouseUpAsButton");
                    PointerClick?.Invoke(up);
                }
            }
        }

        // Unity sends the OnMouse messages only to an object with an enabled collider; a placeholder whose collider
        // nobody asked for stands for a prefab that has one.
        static bool HasCollider(GameObject g)
        {
            Component[] colliders = g.GetComponents(typeof(Collider2D));
            return colliders.Any(c => ((Collider2D)c).enabled) || (g.placeholder && colliders.Length == 0);
        }

        internal static void Reset()
        {
            held = false;
            downFrame = upFrame = -1;
            pressedOn = pendingDown = pendingUp = pendingUpOver = null;
            mousePosition = Vector3.zero;
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }
}
