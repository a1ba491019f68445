// Stand-in for the engine's input: the host sets keys, fingers and tilt before a frame; the
// scripts read them as the engine reports them, the mouse emulated from the first finger.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None, Escape, Return, Space, LeftAlt, UpArrow, DownArrow, LeftArrow, RightArrow, A, D, R, S, W, F6, F7, F8, F9 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static readonly Dictionary<int, Vector2> fingers = new Dictionary<int, Vector2>();
        static readonly Dictionary<int, Vector2> lastFingers = new Dictionary<int, Vector2>();
        static Vector3 mouse;

        public static Vector3 acceleration { get; set; }
        public static bool multiTouchEnabled { get; set; }
        public static Touch[] touches { get; private set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static Vector3 mousePosition => mouse;

        /// <summary>The host holds or lets go of a key.</summary>
        public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
        /// <summary>The host puts a finger down at, or moves it to, a screen point.</summary>
        public static void SetFinger(int id, Vector2 position) => fingers[id] = position;
        public static void LiftFinger(int id) => fingers.Remove(id);

        internal static void BeginFrame()
        {
            List<Touch> list = new List<Touch>();
            foreach (KeyValuePair<int, Vector2> f in fingers)
                list.Add(new Touch { fingerId = f.Key, position = f.Value,
                    phase = !lastFingers.TryGetValue(f.Key, out Vector2 was) ? TouchPhase.Began
                        : was.x == f.Value.x && was.y == f.Value.y ? TouchPhase.Stationary : TouchPhase.Moved });
            foreach (KeyValuePair<int, Vector2> f in lastFingers)
                if (!fingers.ContainsKey(f.Key)) list.Add(new Touch { fingerId = f.Key, position = f.Value, phase = TouchPhase.Ended });
            touches = list.OrderBy(t => t.fingerId).ToArray();
            if (touches.Length > 0) mouse = touches[0].position;
        }

        internal static void EndFrame()
        {
            before.Clear();
            before.UnionWith(held);
            lastFingers.Clear();
            foreach (KeyValuePair<int, Vector2> f in fingers) lastFingers[f.Key] = f.Value;
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key);

        /// <summary>
        /// Only "Jump" (Space) and "Fire2" (LeftAlt) are mapped, and any other name returns false
        /// in this stub, unlike Unity, which throws an ArgumentException for a button that is not
        /// set up in the input manager.
        /// </summary>
        public static bool GetButton(string name) => name == "Jump" ? GetKey(KeyCode.Space) : name == "Fire2" && GetKey(KeyCode.LeftAlt);

        /// <summary>
        /// Any name other than "Horizontal" is read as the vertical keys in this stub, unlike
        /// Unity, which throws an ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxisRaw(string name)
        {
            bool plus = name == "Horizontal" ? GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) : GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W);
            bool minus = name == "Horizontal" ? GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) : GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S);
            return (plus ? 1f : 0f) - (minus ? 1f : 0f);
        }

        public static bool GetMouseButtonDown(int button) => button == 0 && touches.Length > 0 && touches[0].phase == TouchPhase.Began;
        public static bool GetMouseButtonUp(int button) => button == 0 && touches.Length > 0 && touches[0].phase == TouchPhase.Ended;
    }
}
