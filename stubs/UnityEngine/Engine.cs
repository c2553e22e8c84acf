// Stand-in for the Unity engine: the frame loop (Engine.Step/Reset), lifecycle calls, Time, Screen, Application, Debug.
using System;
using System.Collections;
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
                    if (component is MonoBehaviour behaviour && behaviour.m_Live && !behaviour.m_Started && !behaviour.m_Destroyed)
                    {
                        behaviour.m_Started = true;
                        Call(behaviour, "Start");
                    }
                }
                foreach (Component component in snapshot)
                {
                    if (component is MonoBehaviour behaviour && behaviour.m_Live && behaviour.m_Started && !behaviour.m_Destroyed)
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
            for (int pass = 0; pass < 10 && s_Objects.Count > 0; pass++)
            {
                foreach (GameObject go in s_Objects.ToArray())
                {
                    if (!go.m_Destroyed && go.transform.m_Parent == null)
                    {
                        try
                        {
                            DestroyNow(go);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(e);
                        }
                    }
                }
                s_Objects.RemoveAll(o => o.m_Destroyed);
            }
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
            }
            foreach (Component component in s_Components)
            {
                component.m_Destroyed = true;
            }
            foreach (Coroutine coroutine in s_Coroutines)
            {
                coroutine.m_Finished = true;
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
            if (type == typeof(GameObject))
            {
                foreach (GameObject go in s_Objects)
                {
                    if (go.activeInHierarchy)
                    {
                        return go;
                    }
                }
                return null;
            }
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
            if (!(component is MonoBehaviour behaviour) || behaviour.m_GameObject == null || behaviour.m_Destroyed)
            {
                return;
            }
            bool active = !behaviour.m_Dying && behaviour.m_GameObject.activeInHierarchy;
            if (active && !behaviour.m_Awoken)
            {
                behaviour.m_Awoken = true;
                Call(behaviour, "Awake");
                active = !behaviour.m_Dying && !behaviour.m_Destroyed && behaviour.m_GameObject.activeInHierarchy;
            }
            if (!active)
            {
                behaviour.StopAllCoroutinesInternal();
            }
            bool live = active && behaviour.m_Enabled;
            if (live && !behaviour.m_Live)
            {
                behaviour.m_Live = true;
                Call(behaviour, "OnEnable");
            }
            else if (!live && behaviour.m_Live)
            {
                behaviour.m_Live = false;
                Call(behaviour, "OnDisable");
            }
        }

        internal static void Call(MonoBehaviour behaviour, string method)
        {
            MethodInfo info = FindMethod(behaviour.GetType(), method);
            if (info == null)
            {
                return;
            }
            object result = info.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
            if (result is IEnumerator routine)
            {
                behaviour.StartCoroutine(routine);
            }
        }

        internal static void CallTrigger(MonoBehaviour behaviour, Collider other)
        {
            MethodInfo info = FindMethod(behaviour.GetType(), "OnTriggerEnter");
            if (info != null)
            {
                info.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, new object[] { other }, null);
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo candidate in t.GetMethods(MethodFlags))
                {
                    if (candidate.Name != name || candidate.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = candidate.GetParameters();
                    bool fits = name == "OnTriggerEnter"
                        ? parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(typeof(Collider))
                        : parameters.Length == 0;
                    if (fits)
                    {
                        found = candidate;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            s_Methods[(type, name)] = found;
            return found;
        }

        internal static void AddCoroutine(Coroutine coroutine)
        {
            s_Coroutines.Add(coroutine);
        }

        internal static void Advance(Coroutine coroutine)
        {
            while (!coroutine.m_Finished)
            {
                IEnumerator top = coroutine.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch
                {
                    Finish(coroutine);
                    throw;
                }
                if (coroutine.m_Finished)
                {
                    return;
                }
                if (!moved)
                {
                    coroutine.m_Stack.Pop();
                    if (coroutine.m_Stack.Count == 0)
                    {
                        Finish(coroutine);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                coroutine.m_YieldFrame = s_Frame;
                if (current is IEnumerator nested)
                {
                    coroutine.m_Stack.Push(nested);
                    continue;
                }
                if (current is Coroutine other)
                {
                    if (other.m_Finished)
                    {
                        continue;
                    }
                    coroutine.m_Wait = Coroutine.Wait.Routine;
                    coroutine.m_WaitFor = other;
                    return;
                }
                if (current is WaitForSeconds wait)
                {
                    coroutine.m_Wait = Coroutine.Wait.Seconds;
                    coroutine.m_Deadline = Time.s_Time + wait.m_Seconds;
                    return;
                }
                coroutine.m_Wait = Coroutine.Wait.NextFrame;
                return;
            }
        }

        private static void Finish(Coroutine coroutine)
        {
            coroutine.m_Finished = true;
            coroutine.m_Owner.m_Coroutines.Remove(coroutine);
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine coroutine in s_Coroutines.ToArray())
            {
                if (coroutine.m_Finished || !IsReady(coroutine))
                {
                    continue;
                }
                Advance(coroutine);
            }
            bool resumed = true;
            while (resumed)
            {
                resumed = false;
                foreach (Coroutine coroutine in s_Coroutines.ToArray())
                {
                    if (!coroutine.m_Finished && coroutine.m_Wait == Coroutine.Wait.Routine && coroutine.m_WaitFor.m_Finished)
                    {
                        resumed = true;
                        Advance(coroutine);
                    }
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Finished);
        }

        private static bool IsReady(Coroutine coroutine)
        {
            switch (coroutine.m_Wait)
            {
                case Coroutine.Wait.Routine:
                    return coroutine.m_WaitFor.m_Finished;
                case Coroutine.Wait.Seconds:
                    return s_Frame > coroutine.m_YieldFrame && Time.s_Time >= coroutine.m_Deadline - 1e-6;
                default:
                    return s_Frame > coroutine.m_YieldFrame;
            }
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
                CallOnDestroy(go);
                if (go.transform.m_Parent != null)
                {
                    go.transform.m_Parent.m_Children.Remove(go.transform);
                    go.transform.m_Parent = null;
                }
                MarkDestroyed(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component component)
            {
                component.m_Dying = true;
                if (component is MonoBehaviour behaviour)
                {
                    Sync(behaviour);
                    if (behaviour.m_Awoken)
                    {
                        Call(behaviour, "OnDestroy");
                    }
                }
                if (component.m_GameObject != null)
                {
                    component.m_GameObject.m_Components.Remove(component);
                }
                component.m_Destroyed = true;
            }
            else
            {
                obj.m_Destroyed = true;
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

        private static void CallOnDestroy(GameObject go)
        {
            foreach (Component component in go.m_Components.ToArray())
            {
                if (component is MonoBehaviour behaviour && behaviour.m_Awoken && !behaviour.m_Destroyed)
                {
                    Call(behaviour, "OnDestroy");
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                CallOnDestroy(child.gameObject);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component component in go.m_Components)
            {
                component.m_Destroyed = true;
                if (component is MonoBehaviour behaviour)
                {
                    behaviour.StopAllCoroutinesInternal();
                }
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

        public static float time
        {
            get { return (float)s_Time; }
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;

        public static int height { get; set; } = 1920;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        public static bool IsQuitRequested { get; set; }

        public static void Quit()
        {
            IsQuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(Format(message));
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + Format(message));
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + Format(message));
        }

        private static string Format(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
