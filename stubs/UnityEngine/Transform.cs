// Stand-in for the Unity engine: Transform and RectTransform (translation-only world space).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        private Vector3 m_LocalPosition;
        private Quaternion m_LocalRotation = Quaternion.identity;
        private Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 position
        {
            // World position only adds parent offsets and ignores parent rotation and scale, which
            // Unity's Transform applies.
            get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
            set { m_LocalPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : Quaternion.Euler(m_Parent.rotation.eulerAngles + m_LocalRotation.eulerAngles); }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Euler(value.eulerAngles - m_Parent.rotation.eulerAngles); }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 eulerAngles
        {
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Transform parent
        {
            get { return m_Parent; }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = parent;
            // A null parent throws here, whereas Unity's SetParent(null) moves the object to the
            // scene root.
            parent.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            Engine.RefreshHierarchy(m_GameObject);
        }

        public void SetAsLastSibling()
        {
            m_Parent.m_Children.Remove(this);
            m_Parent.m_Children.Add(this);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + point;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin { get; set; }

        public Vector2 offsetMax { get; set; }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Only subtracts the rect's world position, ignoring cam, pivot and canvas scaling, and
        /// returns nothing; Unity's version returns whether the point hit the rectangle's plane.
        /// </summary>
        public static void ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = rect.position;
            localPoint = new Vector2(screenPoint.x - world.x, screenPoint.y - world.y);
        }
    }
}
