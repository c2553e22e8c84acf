// Stand-in for the Unity engine: touches and keys fed by the host for one Step at a time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's TouchPhase also has Stationary after Moved, so Ended and Canceled have values one
    /// lower here than in Unity.
    /// </summary>
    public enum TouchPhase
    {
        Began,
        Moved,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        /// <summary>
        /// Escape has the value 0 here, whereas Unity's KeyCode.Escape is 27.
        /// </summary>
        Escape
    }

    public struct Touch
    {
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
            get { return s_Touches; }
        }

        public static bool simulateMouseWithTouches { get; set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Keys.Contains(key);
        }

        public static void SetTouches(params Touch[] touches)
        {
            s_PendingTouches = touches;
        }

        public static void PressKey(KeyCode key)
        {
            s_PendingKeys.Add(key);
        }

        internal static void BeginFrame()
        {
            s_Touches = s_PendingTouches;
            s_PendingTouches = Array.Empty<Touch>();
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
            s_PendingKeys.Clear();
        }
    }
}
