// Stand-in for Unity UI's ScrollRect: dragging moves the content by the pointer's travel, inertia
// carries it on after the drag, and onValueChanged is raised when the content has moved. There is
// no layout, so there are no content bounds, no elasticity and no canvas scaling.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// There is no IScrollHandler here, so a mouse wheel over it does nothing, whereas Unity's
    /// ScrollRect scrolls on wheel events.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private float m_DecelerationRate = 0.135f;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        [NonSerialized] private bool m_Dragging;
        [NonSerialized] private Vector2 m_PointerStart;
        [NonSerialized] private Vector2 m_ContentStartPosition;
        [NonSerialized] private Vector2 m_PrevPosition;
        [NonSerialized] private Vector2 m_Velocity;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
            {
                return;
            }
            m_PointerStart = eventData.position;
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive())
            {
                return;
            }
            SetContentAnchoredPosition(m_ContentStartPosition + (eventData.position - m_PointerStart));
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            m_Dragging = false;
        }

        public virtual void StopMovement()
        {
            m_Velocity = new Vector2(0f, 0f);
        }

        // Only the enabled axes move.
        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            Vector2 current = m_Content.anchoredPosition;
            if (!m_Horizontal)
            {
                position.x = current.x;
            }
            if (!m_Vertical)
            {
                position.y = current.y;
            }
            if (position.x != current.x || position.y != current.y)
            {
                m_Content.anchoredPosition = position;
            }
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null)
            {
                return;
            }
            float dt = Time.unscaledDeltaTime;
            if (!m_Dragging && (m_Velocity.x != 0f || m_Velocity.y != 0f))
            {
                if (m_Inertia && dt > 0f)
                {
                    m_Velocity = m_Velocity * (float)Math.Pow(m_DecelerationRate, dt);
                    if (Math.Abs(m_Velocity.x) < 1f)
                    {
                        m_Velocity.x = 0f;
                    }
                    if (Math.Abs(m_Velocity.y) < 1f)
                    {
                        m_Velocity.y = 0f;
                    }
                    SetContentAnchoredPosition(m_Content.anchoredPosition + m_Velocity * dt);
                }
                else
                {
                    m_Velocity = new Vector2(0f, 0f);
                }
            }
            Vector2 position = m_Content.anchoredPosition;
            if (m_Dragging && m_Inertia && dt > 0f)
            {
                // The drag speed, smoothed, is what inertia carries on with.
                Vector2 speed = (position - m_PrevPosition) / dt;
                m_Velocity = m_Velocity + (speed - m_Velocity) * Math.Min(1f, dt * 10f);
            }
            if (position.x != m_PrevPosition.x || position.y != m_PrevPosition.y)
            {
                m_PrevPosition = position;
                // Unity passes the normalized position; without layout bounds the content's
                // anchored position is passed.
                m_OnValueChanged.Invoke(position);
            }
        }

        protected override void OnDisable()
        {
            m_Dragging = false;
            m_Velocity = new Vector2(0f, 0f);
            base.OnDisable();
        }
    }
}
