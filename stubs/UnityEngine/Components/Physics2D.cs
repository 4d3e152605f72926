// Stand-in for Unity's 2D colliders and Physics2D.OverlapPoint: axis-aligned boxes in world space
// (rotation is ignored); no physics simulation runs.
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        internal virtual bool Contains(Vector2 point)
        {
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = new Vector2(1f, 1f);
        [SerializeField] private Vector2 m_Offset;

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        // The box is centred on the offset point and scaled with the object.
        internal override bool Contains(Vector2 point)
        {
            Vector3 centre = transform.TransformPoint(new Vector3(m_Offset.x, m_Offset.y, 0f));
            Vector3 scale = transform.lossyScale;
            float halfW = m_Size.x * Math.Abs(scale.x) / 2f;
            float halfH = m_Size.y * Math.Abs(scale.y) / 2f;
            return Math.Abs(point.x - centre.x) <= halfW && Math.Abs(point.y - centre.y) <= halfH;
        }
    }

    public static class Physics2D
    {
        // The first enabled collider on an active object that contains the point.
        public static Collider2D OverlapPoint(Vector2 point)
        {
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c.enabled && c.gameObject.activeInHierarchy && c.Contains(point))
                {
                    return c;
                }
            }
            return null;
        }
    }
}
