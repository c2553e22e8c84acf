// Stand-in for the Unity engine: the base Object with fake-null, Instantiate, Destroy and FindObjectOfType.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextId;

        private string m_Name = "";
        internal readonly int m_InstanceId = ++s_NextId;
        internal bool m_Destroyed;
        internal bool m_Dying;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null);
        }

        public static void Destroy(Object obj)
        {
            Engine.QueueDestroy(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)Engine.FindObjectOfType(typeof(T));
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }
    }

    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject go)
            {
                return CloneGameObject(go, parent);
            }
            Component component = (Component)original;
            GameObject copy = CloneGameObject(component.gameObject, parent);
            int index = component.gameObject.m_Components.IndexOf(component);
            return copy.m_Components[index];
        }

        private static GameObject CloneGameObject(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyStructure(original, map);
            root.name = original.name + "(Clone)";

            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component source && !(source is Transform))
                {
                    CopyFields(source, (Component)pair.Value, map);
                }
            }

            Transform t = root.transform;
            t.m_Parent = parent;
            parent?.m_Children.Add(t);

            Register(root);
            Engine.RefreshHierarchy(root);
            return root;
        }

        private static GameObject CopyStructure(GameObject original, Dictionary<Object, Object> map)
        {
            Transform source = original.transform;
            Transform transform = source is RectTransform sourceRect
                ? new RectTransform { offsetMin = sourceRect.offsetMin, offsetMax = sourceRect.offsetMax }
                : new Transform();
            transform.localPosition = source.localPosition;
            transform.localRotation = source.localRotation;
            transform.localScale = source.localScale;

            GameObject copy = new GameObject(original.name, transform);
            copy.tag = original.tag;
            copy.m_ActiveSelf = original.activeSelf;
            map[original] = copy;
            map[source] = transform;

            foreach (Component component in original.m_Components)
            {
                if (component is Transform)
                {
                    continue;
                }
                Component clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.m_GameObject = copy;
                copy.m_Components.Add(clone);
                map[component] = clone;
            }

            foreach (Transform child in source.m_Children)
            {
                GameObject childCopy = CopyStructure(child.gameObject, map);
                childCopy.transform.m_Parent = transform;
                transform.m_Children.Add(childCopy.transform);
            }
            return copy;
        }

        private static void Register(GameObject go)
        {
            Engine.RegisterObject(go);
            foreach (Component component in go.m_Components)
            {
                Engine.RegisterComponent(component);
            }
            foreach (Transform child in go.transform.m_Children)
            {
                Register(child.gameObject);
            }
        }

        /// <summary>
        /// Copies every instance field declared from the component's own type up to MonoBehaviour
        /// or Component, private and non-serialized ones included, whereas Unity's Instantiate
        /// copies only serialized fields and leaves the rest at their defaults.
        /// </summary>
        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(flags))
                {
                    // UnityEvent fields are not copied at all, so the clone keeps whatever its
                    // constructor put there; Unity copies the persistent listeners of a serialized
                    // UnityEvent, though not listeners added at run time.
                    if (!typeof(Events.UnityEvent).IsAssignableFrom(field.FieldType))
                    {
                        field.SetValue(target, Remap(field.GetValue(source), map));
                    }
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            // Any other value, including a List or another class instance, is shared with the
            // original rather than copied, whereas Unity gives the clone its own copy of
            // serialized lists and serializable classes.
            return value;
        }
    }
}
