// Stand-in for the Unity engine: the frame loop (Engine.Step/Reset), lifecycle calls, Time, Screen, Application, Debug.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private const BindingFlags MethodFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Component> s_Components = new List<Component>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int s_Frame;
        private static bool s_Compact;

        public static void Step(float deltaTime)
        {
            Time.s_DeltaTime = deltaTime;
            Time.s_Time += deltaTime;
            s_Frame++;
            Input.BeginFrame();
            try
            {
                PhysicsWorld.Step();

                Component[] snapshot = s_Components.ToArray();
                foreach (Component component in snapshot)
                {
                    if (component is MonoBehaviour behaviour && behaviour.m_Live && !behaviour.m_Started)
                    {
                        behaviour.m_Started = true;
                        Call(behaviour, "Start");
                    }
                }
                foreach (Component component in snapshot)
                {
                    if (component is MonoBehaviour behaviour && behaviour.m_Live && behaviour.m_Started)
                    {
                        Call(behaviour, "Update");
                    }
                }

                RunCoroutines();
                ProcessDestroyQueue();
            }
            finally
            {
                Input.EndFrame();
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.transform.m_Parent == null)
                {
                    DestroyNow(go);
                }
            }
            s_Objects.Clear();
            s_Components.Clear();
            s_Coroutines.Clear();
            s_DestroyQueue.Clear();
            s_Frame = 0;
            PhysicsWorld.Reset();
            Resources.Clear();
            Input.Reset();
            Time.s_Time = 0;
            Time.s_DeltaTime = 0;
            Application.IsQuitRequested = false;
            Screen.width = 1080;
            Screen.height = 1920;
            PlayerPrefs.Unload();
        }

        internal static void RegisterObject(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static void RegisterComponent(Component component)
        {
            s_Components.Add(component);
        }

        internal static Object FindObjectOfType(Type type)
        {
            foreach (Component component in s_Components)
            {
                if (type.IsInstanceOfType(component) && !component.m_Destroyed && component.gameObject.activeInHierarchy)
                {
                    return component;
                }
            }
            return null;
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            foreach (Component component in go.m_Components.ToArray())
            {
                Sync(component);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                RefreshHierarchy(child.gameObject);
            }
        }

        internal static void Sync(Component component)
        {
            if (!(component is MonoBehaviour behaviour) || behaviour.m_Destroyed)
            {
                return;
            }
            bool active = !behaviour.m_Dying && behaviour.m_GameObject.activeInHierarchy;
            if (active && !behaviour.m_Awoken)
            {
                behaviour.m_Awoken = true;
                Call(behaviour, "Awake");
                active = !behaviour.m_Dying && behaviour.m_GameObject.activeInHierarchy;
            }
            if (!active)
            {
                StopCoroutines(behaviour);
            }
            if (active && !behaviour.m_Live)
            {
                behaviour.m_Live = true;
                Call(behaviour, "OnEnable");
            }
            else if (!active && behaviour.m_Live)
            {
                behaviour.m_Live = false;
                Call(behaviour, "OnDisable");
            }
        }

        internal static void Call(MonoBehaviour behaviour, string method, params object[] args)
        {
            MethodInfo info = FindMethod(behaviour.GetType(), method);
            if (info == null)
            {
                return;
            }
            try
            {
                info.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, MethodFlags);
            }
            s_Methods[(type, name)] = found;
            return found;
        }

        internal static void AddCoroutine(Coroutine coroutine)
        {
            s_Coroutines.Add(coroutine);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in s_Coroutines)
            {
                if (ReferenceEquals(coroutine.m_Owner, owner))
                {
                    coroutine.m_Finished = true;
                }
            }
        }

        internal static void Advance(Coroutine coroutine)
        {
            bool moved = false;
            try
            {
                moved = coroutine.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (coroutine.m_Finished)
            {
                return;
            }
            if (!moved)
            {
                coroutine.m_Finished = true;
                return;
            }
            coroutine.m_YieldFrame = s_Frame;
            // Any yielded value other than WaitForSeconds, a nested routine or Coroutine included,
            // waits one frame here, whereas Unity waits for a nested routine to finish.
            coroutine.m_Deadline = coroutine.m_Routine.Current is WaitForSeconds wait ? Time.s_Time + wait.m_Seconds : 0;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine coroutine in s_Coroutines.ToArray())
            {
                if (!coroutine.m_Finished && s_Frame > coroutine.m_YieldFrame && Time.s_Time >= coroutine.m_Deadline - 1e-6)
                {
                    Advance(coroutine);
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Finished);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!Object.IsNull(obj) && !s_DestroyQueue.Contains(obj))
            {
                s_DestroyQueue.Add(obj);
            }
        }

        private static void ProcessDestroyQueue()
        {
            while (s_DestroyQueue.Count > 0)
            {
                Object[] batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
            if (s_Compact)
            {
                s_Compact = false;
                s_Objects.RemoveAll(o => o.m_Destroyed);
                s_Components.RemoveAll(c => c.m_Destroyed);
            }
        }

        /// <summary>
        /// OnDestroy is never called here, whereas Unity calls OnDestroy after OnDisable on
        /// behaviours that have run Awake.
        /// </summary>
        private static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            s_Compact = true;
            if (obj is GameObject go)
            {
                MarkDying(go);
                RefreshHierarchy(go);
                if (go.transform.m_Parent != null)
                {
                    go.transform.m_Parent.m_Children.Remove(go.transform);
                    go.transform.m_Parent = null;
                }
                MarkDestroyed(go);
            }
            else
            {
                Component component = (Component)obj;
                component.m_Dying = true;
                Sync(component);
                component.m_GameObject.m_Components.Remove(component);
                component.m_Destroyed = true;
            }
        }

        private static void MarkDying(GameObject go)
        {
            go.m_Dying = true;
            foreach (Transform child in go.transform.m_Children)
            {
                MarkDying(child.gameObject);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component component in go.m_Components)
            {
                component.m_Destroyed = true;
            }
            foreach (Transform child in go.transform.m_Children)
            {
                MarkDestroyed(child.gameObject);
            }
        }
    }

    public static class Time
    {
        internal static double s_Time;
        internal static float s_DeltaTime;

        public static float deltaTime
        {
            get { return s_DeltaTime; }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here and 1080 by 1920 unless changed, whereas Unity's Screen.width and height
        /// are read-only and come from the display.
        /// </summary>
        public static int width { get; set; } = 1080;

        public static int height { get; set; } = 1920;

        /// <summary>
        /// The fullscreen argument is ignored, whereas Unity also switches fullscreen mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        public static bool IsQuitRequested { get; set; }

        /// <summary>
        /// Only raises IsQuitRequested, whereas Unity closes the running player.
        /// </summary>
        public static void Quit()
        {
            IsQuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Prints only the type and message, whereas Unity also logs the stack trace.
        /// </summary>
        public static void LogException(Exception exception)
        {
            Console.WriteLine("error: " + exception.GetType().Name + ": " + exception.Message);
        }
    }
}
