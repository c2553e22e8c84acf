// Stand-in for the Unity engine: touches and keys fed by the host for one Step at a time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static Touch[] s_PendingTouches = Array.Empty<Touch>();
        private static Touch[] s_Touches = Array.Empty<Touch>();
        private static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

        public static Touch[] touches
        {
            get { return (Touch[])s_Touches.Clone(); }
        }

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static bool simulateMouseWithTouches { get; set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Keys.Contains(key);
        }

        public static void SetTouches(params Touch[] touches)
        {
            s_PendingTouches = touches == null ? Array.Empty<Touch>() : (Touch[])touches.Clone();
        }

        public static void PressKey(KeyCode key)
        {
            s_PendingKeys.Add(key);
        }

        internal static void BeginFrame()
        {
            s_Touches = s_PendingTouches;
            s_PendingTouches = Array.Empty<Touch>();
            s_Keys.Clear();
            s_Keys.UnionWith(s_PendingKeys);
            s_PendingKeys.Clear();
        }

        internal static void EndFrame()
        {
            s_Touches = Array.Empty<Touch>();
            s_Keys.Clear();
        }

        internal static void Reset()
        {
            s_PendingTouches = Array.Empty<Touch>();
            s_Touches = Array.Empty<Touch>();
            s_PendingKeys.Clear();
            s_Keys.Clear();
            simulateMouseWithTouches = false;
        }
    }
}
