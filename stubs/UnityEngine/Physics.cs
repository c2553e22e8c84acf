// Stand-in for the Unity engine: colliders and trigger contacts between axis-aligned boxes.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
    }

    public class Collision
    {
    }

    internal static class PhysicsWorld
    {
        private static HashSet<long> s_Contacts = new HashSet<long>();

        /// <summary>
        /// Any two enabled, active BoxColliders that overlap are sent OnTriggerEnter once when
        /// contact begins. Unlike Unity, no isTrigger flag or Rigidbody is needed, and stay, exit
        /// and collision messages are never sent.
        /// </summary>
        internal static void Step()
        {
            List<BoxCollider> colliders = new List<BoxCollider>();
            foreach (Component component in Engine.s_Components)
            {
                if (component is BoxCollider collider && collider.enabled && collider.gameObject.activeInHierarchy)
                {
                    colliders.Add(collider);
                }
            }

            HashSet<long> current = new HashSet<long>();
            List<Collider> entered = new List<Collider>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (!Overlaps(colliders[i], colliders[j]))
                    {
                        continue;
                    }
                    long key = Key(colliders[i], colliders[j]);
                    current.Add(key);
                    if (!s_Contacts.Contains(key))
                    {
                        entered.Add(colliders[i]);
                        entered.Add(colliders[j]);
                    }
                }
            }
            s_Contacts = current;

            for (int k = 0; k < entered.Count; k += 2)
            {
                Send(entered[k], entered[k + 1]);
                Send(entered[k + 1], entered[k]);
            }
        }

        internal static void Reset()
        {
            s_Contacts = new HashSet<long>();
        }

        private static void Send(Collider receiver, Collider other)
        {
            foreach (Component component in receiver.gameObject.m_Components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    Engine.Call(behaviour, "OnTriggerEnter", other);
                }
            }
        }

        /// <summary>
        /// Boxes are centred on the transform position, with size neither scaled nor rotated,
        /// unlike Unity's BoxCollider.
        /// </summary>
        private static bool Overlaps(BoxCollider a, BoxCollider b)
        {
            Vector3 d = a.transform.position - b.transform.position;
            return Mathf.Abs(d.x) < (a.size.x + b.size.x) * 0.5f
                && Mathf.Abs(d.y) < (a.size.y + b.size.y) * 0.5f
                && Mathf.Abs(d.z) < (a.size.z + b.size.z) * 0.5f;
        }

        private static long Key(Collider a, Collider b)
        {
            int low = a.m_InstanceId < b.m_InstanceId ? a.m_InstanceId : b.m_InstanceId;
            int high = a.m_InstanceId < b.m_InstanceId ? b.m_InstanceId : a.m_InstanceId;
            return ((long)low << 32) | (uint)high;
        }
    }
}
