// Stand-in for the Unity engine's input, cameras and physics. The host sets the input of each
// frame; a screen point is the world x, y the camera sees at that offset from its centre, and a
// ray hits the nearest enabled collider whose box (position +- scale / 2) holds the point.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }

    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
    }

    public static class Input
    {
        static bool mouseDown, mouseUp;
        static readonly List<KeyCode> keysDown = new List<KeyCode>();
        static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;

        // Set by the host for the coming frame; cleared after it.
        public static void SetMouseButton(bool down, bool up, Vector3 position)
        {
            mouseDown = down;
            mouseUp = up;
            mousePosition = position;
        }

        public static void SetTouches(params Touch[] frameTouches) { touches = frameTouches; }

        public static void SetKeyDown(KeyCode key) { keysDown.Add(key); }

        internal static void Clear()
        {
            mouseDown = mouseUp = false;
            keysDown.Clear();
            touches = new Touch[0];
        }

        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public class Camera : Behaviour
    {
        public float aspect = 1.5f;
        public float orthographicSize = 50f;

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Ray(new Vector3(c.x + position.x, c.y + position.y, c.z), new Vector3(0, 0, 1));
        }

        // True when the world point lies inside what this camera shows.
        public bool Sees(Vector3 world)
        {
            Vector3 c = transform.position;
            return System.Math.Abs(world.x - c.x) <= orthographicSize * aspect && System.Math.Abs(world.y - c.y) <= orthographicSize;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Collider c in go.GetComponents(typeof(Collider)))
                {
                    if (!c.enabled) continue;
                    Vector3 p = go.transform.position, s = go.transform.lossyScale;
                    if (System.Math.Abs(ray.origin.x - p.x) > System.Math.Abs(s.x) / 2 || System.Math.Abs(ray.origin.y - p.y) > System.Math.Abs(s.y) / 2) continue;
                    if (p.z < best)
                    {
                        best = p.z;
                        hitInfo.collider = c;
                    }
                }
            }
            return hitInfo.collider != null;
        }
    }

    public enum TouchScreenKeyboardType { Default }

    public class TouchScreenKeyboard
    {
        public string text;

        // The keyboard last opened: the host types into it.
        public static TouchScreenKeyboard Last { get; private set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            Last = new TouchScreenKeyboard { text = text };
            return Last;
        }
    }
}
