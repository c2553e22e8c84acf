// Stand-in for the Unity engine: colliders and trigger contacts between axis-aligned boxes.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        internal virtual bool TryGetBox(out Vector3 center, out Vector3 halfSize)
        {
            center = Vector3.zero;
            halfSize = Vector3.zero;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        internal override bool TryGetBox(out Vector3 center, out Vector3 halfSize)
        {
            center = transform.position + this.center;
            halfSize = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)) * 0.5f;
            return true;
        }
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

        internal static void Step()
        {
            List<Collider> colliders = new List<Collider>();
            List<Vector3> centers = new List<Vector3>();
            List<Vector3> halves = new List<Vector3>();
            foreach (Component component in Engine.s_Components)
            {
                if (component is Collider collider && collider.enabled && !collider.m_Destroyed
                    && collider.gameObject.activeInHierarchy && collider.TryGetBox(out Vector3 center, out Vector3 half))
                {
                    colliders.Add(collider);
                    centers.Add(center);
                    halves.Add(half);
                }
            }

            HashSet<long> current = new HashSet<long>();
            List<Collider> entered = new List<Collider>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (ReferenceEquals(colliders[i].gameObject, colliders[j].gameObject) || !Overlaps(centers[i], halves[i], centers[j], halves[j]))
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
            if (receiver.m_Destroyed || other.m_Destroyed)
            {
                return;
            }
            foreach (Component component in receiver.gameObject.m_Components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.m_Destroyed)
                {
                    Engine.CallTrigger(behaviour, other);
                }
            }
        }

        private static bool Overlaps(Vector3 a, Vector3 ha, Vector3 b, Vector3 hb)
        {
            return Mathf.Abs(a.x - b.x) < ha.x + hb.x
                && Mathf.Abs(a.y - b.y) < ha.y + hb.y
                && Mathf.Abs(a.z - b.z) < ha.z + hb.z;
        }

        private static long Key(Collider a, Collider b)
        {
            int low = a.m_InstanceId < b.m_InstanceId ? a.m_InstanceId : b.m_InstanceId;
            int high = a.m_InstanceId < b.m_InstanceId ? b.m_InstanceId : a.m_InstanceId;
            return ((long)low << 32) | (uint)high;
        }
    }
}
