/*
 * Extends ScrollRect so a drag can be frozen and resumed while the pointer stays down. stopDrag
 * ends the base drag and blocks content movement, and resetDrag restarts the drag from the last
 * pointer event. Every drag event updates that event and fires onDragCallBack. The base LateUpdate
 * runs from Update, so scrolling motion is processed in the Update phase.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace ZalvoRo
{
    public class MyScrollRect : ScrollRect
    {

        private bool stopChangePos = false;
        public Action<GameObject> stopScrollCallback;
        private PointerEventData lastEventData;
        public bool isDrag = false;
        [SerializeField]
        public float inertiaMaxTime = 0.5f;
        public event OnDragCallBack onDragCallBack;

        public bool isStopChangePos()
        {
            return this.stopChangePos;
        }

        /// <summary>
        /// Calls the base OnEndDrag, not the override, so isDrag stays true; resetDrag relies on
        /// that to know whether to restart the drag.
        /// </summary>
        public void stopDrag(float offset)
        {
            this.stopChangePos = true;
            if (isDrag)
            {
                base.OnEndDrag(lastEventData);
            }
        }

        /// <summary>
        /// Restarts the drag from the most recent pointer event, so the content follows the pointer
        /// from where it is now.
        /// </summary>
        public void resetDrag()
        {
            this.stopChangePos = false;
            if (isDrag)
            {
                base.OnBeginDrag(lastEventData);
            }
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            isDrag = true;
            lastEventData = eventData;
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            isDrag = false;
            lastEventData = eventData;
        }


        public override void OnDrag(PointerEventData eventData)
        {
            if (!stopChangePos)
            {
                base.OnDrag(eventData);
            }
            // Stored even while movement is frozen, so a later resume starts from the latest
            // pointer position.
            lastEventData = eventData;
            if (onDragCallBack != null)
            {
                onDragCallBack();
            }
        }

        public override void StopMovement()
        {
            base.StopMovement();
        }

        /// <summary>
        /// Left empty so that the base per-frame update runs only from Update below, once per
        /// frame.
        /// </summary>
        protected override void LateUpdate()
        {
        }

        void Update()
        {
            base.LateUpdate();
        }

        //调整位置
        protected override void SetContentAnchoredPosition(Vector2 position)
        {
            base.SetContentAnchoredPosition(position);
         
        }

        public delegate void OnDragCallBack();
    }
}
