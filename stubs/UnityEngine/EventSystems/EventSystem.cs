// Stand-in for UnityEngine.EventSystems: UIBehaviour, EventSystem, pointer event data and the
// handler interfaces the game and the UI stand-ins implement. No input module or raycaster runs:
// the host delivers pointer events itself.
using System;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }

        public bool IsDestroyed()
        {
            return this == null;
        }
    }

    public class EventSystem : UIBehaviour
    {
        [SerializeField] private int m_DragThreshold = 10;

        // The UI object under the pointer. Nothing is drawn, so there is no UI raycast: the host
        // sets this when its pointer sits on a UI object, and clears it after.
        [NonSerialized] public GameObject pointerOverObject;

        // The first enabled EventSystem of the loaded scenes.
        public static EventSystem current
        {
            get
            {
                foreach (EventSystem es in FindObjectsOfType<EventSystem>())
                {
                    if (es.isActiveAndEnabled)
                    {
                        return es;
                    }
                }
                return null;
            }
        }

        public int pixelDragThreshold
        {
            get { return m_DragThreshold; }
            set { m_DragThreshold = value; }
        }

        public bool IsPointerOverGameObject()
        {
            return pointerOverObject != null && pointerOverObject.activeInHierarchy;
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public InputButton button;
        public int clickCount;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
