// Stand-in for Unity's Input: one pointer (mouse button 0, touch 0), pressed, moved and released by the start's tap, hold
// and drag and by tests; no keyboard on the phone, so no key is ever down.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static bool held;
        static int downFrame = -1, upFrame = -1;
        static GameObject pressedOn, downHit;

        // For UnityEngine.EventSystems: a press and a release on an object, and a click (release on the pressed object).
        internal static event Action<GameObject> PointerDown;
        internal static event Action<GameObject> PointerUp;
        internal static event Action<GameObject> PointerClick;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButton(int button) { return button == 0 && held; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && downFrame == Time.frameCount; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && upFrame == Time.frameCount; }

        public static int touchCount { get { return held || upFrame == Time.frameCount ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            TouchPhase phase = downFrame == Time.frameCount ? TouchPhase.Began : upFrame == Time.frameCount ? TouchPhase.Ended : TouchPhase.Stationary;
            return new Touch { position = mousePosition, phase = phase };
        }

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

        // Releases during the next frame: OnMouseUpAsButton on the pressed object when released over it, OnMouseUp.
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
            Hold(on, ScreenPoint(on), frames);
        }

        // A press on an object (at its place, or at a point given), the held pointer moved onto a second object's place the
        // next frame, released over it the frame after: no click (released over another object).
        internal static void Drag(GameObject on, GameObject onto, Vector3? at = null)
        {
            Press(at ?? ScreenPoint(on), on);
            Engine.Frame();
            mousePosition = ScreenPoint(onto);
            pendingOnto = onto;
            Engine.Frame();
            Release(onto);
            Engine.Frame();
        }

        static Vector3 ScreenPoint(GameObject on)
        {
            Camera cam = Camera.main;
            return cam != null ? cam.WorldToScreenPoint(on.transform.position) : Vector3.zero;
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

        static GameObject pendingDown, pendingUp, pendingUpOver, pendingOnto;

        // Unity sends the mouse messages before Update: the press's to the object it hit (OnMouseDrag while held, the
        // release's whatever its collider is by then), then, when the pointer has moved, OnMouseExit on the object it
        // was over and OnMouseEnter and OnMouseOver on the one it is over now.
        internal static void BeginFrame()
        {
            GameObject down = pendingDown, up = pendingUp, over = pendingUpOver, onto = pendingOnto;
            pendingDown = pendingUp = pendingUpOver = pendingOnto = null;
            if (down != null)
            {
                if (HasCollider(down))
                {
                    downHit = down;
                    Engine.SendMouse(down, "OnMouseDown");
                }
                PointerDown?.Invoke(down);
            }
            if (up != null)
            {
                if (up == downHit && up == over) Engine.SendMouse(up, "OnMouseUpAsButton");
                if (up == downHit) Engine.SendMouse(up, "OnMouseUp");
                downHit = null;
                PointerUp?.Invoke(up);
                if (up == over) PointerClick?.Invoke(up);
            }
            else if (held && downHit != null && down == null) Engine.SendMouse(downHit, "OnMouseDrag");
            if (onto != null && onto != downHit)
            {
                if (downHit != null) Engine.SendMouse(downHit, "OnMouseExit");
                if (HasCollider(onto))
                {
                    Engine.SendMouse(onto, "OnMouseEnter");
                    Engine.SendMouse(onto, "OnMouseOver");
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
            pressedOn = downHit = pendingDown = pendingUp = pendingUpOver = pendingOnto = null;
            mousePosition = Vector3.zero;
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began, Stationary, Ended }
}
