/*
 * Base component for popup dialogs. Show and Dismiss switch the GameObject on or off and track
 * isShow. Enabling or disabling the object sets the shared flags GameData.isShowTip and
 * DialogUIManager.HasDialogShow. Each frame it checks Escape and, if DialogUIManager allows it,
 * runs OnBackClick or has the manager dismiss this popup. TipsPriority holds a per-instance
 * priority next to static priority levels.
 */
using ZalvoRo;
using UnityEngine;

/// <summary>
/// popwindow
/// </summary>
namespace ZalvoRo
{
    public class BaseTipUI : MonoBehaviour
    {
        private int id;
        private bool hasNext;
        private int priority;
        private bool isShow = false;

        /// <summary>
        /// Overrides the default Escape behavior. When null, Escape dismisses this popup through
        /// DialogUIManager.
        /// </summary>
        public BackEventListener OnBackClick;
        protected int NeedLayer = 1;
        public DialogUIManager.DialogType dialogType = DialogUIManager.DialogType.Common;

        public int mSortOrder = 0;


        /// <summary>
        /// Starts at -1 until it is set through ParentGroup.
        /// </summary>
        private int parentGroup = -1;

        public int ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public int ParentGroup
        {
            get { return this.parentGroup; }
            set { this.parentGroup = value; }
        }

        public int Priority
        {
            get
            {
                return priority;
            }
        }

        public bool IsShow
        {
            get { return this.isShow; }
            set { this.isShow = value; }
        }

        public virtual void Show()
        {
            // SetActiveSafe changes nothing when the state already matches. A real change fires
            // OnEnable or OnDisable, which update the shared flags.
            CommonUtil.SetActiveSafe(gameObject, true);
            this.isShow = true;
        }

        public virtual void Dismiss()
        {
            CommonUtil.SetActiveSafe(gameObject, false);
            this.isShow = false;
        }

        void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {

        }

        protected void OnEnable()
        {
            OnEnableForAddOrder();
        }

        protected void OnDisable()
        {
            OnDisableForRemoveOrder();
        }

        /// <summary>
        /// Plain booleans, not counters: any popup that is enabled sets them to true.
        /// </summary>
        protected void OnEnableForAddOrder()
        {
            GameData.Instance.isShowTip = true;
            DialogUIManager.Instance.HasDialogShow = true;
        }

        /// <summary>
        /// Sets both shared flags to false whenever any popup is disabled.
        /// </summary>
        protected void OnDisableForRemoveOrder()
        {
            GameData.Instance.isShowTip = false;
            DialogUIManager.Instance.HasDialogShow = false;
        }

        // Update is called once per frame
        void Update()
        {
            PressBack();
        }

        protected void PressBack()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // When the manager blocks closing, this returns early, so neither the listener nor
                // the default dismiss runs.
                if(!DialogUIManager.Instance.CanCloseBaseTipUI())
                {
                    return;
                }

                //基础类响应回退事件
                if (OnBackClick != null)
                {
                    OnBackClick();
                }
                else
                {
                    // The default close goes through the manager instead of calling Dismiss here.
                    DialogUIManager.Instance.DismissUI(this);
                }
            }
        }


        /// <summary>
        /// Takes the next order number from TipUIMananger and applies it to this object's Canvas.
        /// mSortOrder is updated even when no Canvas is attached.
        /// </summary>
        private void SetCanvasSortOrder()
        {
            Canvas mCanvas = gameObject.GetComponent<Canvas>();
            mSortOrder = TipUIMananger.GetInstance().GetOrderListNumber();
            if (mCanvas != null)
            {
                mCanvas.sortingOrder = mSortOrder;
            }
        }


        public delegate void BackEventListener();
    }


    // 提示弹窗优先级
    public class TipsPriority
    {
        /// <summary>
        /// Stores the given value in mCurrentPriority.
        /// </summary>
        public TipsPriority(int priority)
        {
            this.mCurrentPriority = priority;
        }
        //兼容老tip的弹窗，将弹窗优先级设置为10
        public static int priorityNormal = 10;
        /// <summary>
        /// Static levels from 10 up to 100. Being writable statics, they can be reassigned at
        /// runtime.
        /// </summary>
        public static int priorityFbLoginGuide = 100;
        public static int priorityPromotion = 90;
        public static int priorityDialyLogin = 80;
        public static int priorityLevelRush = 70;
        public static int prioritySeeVideoOpenBox = 60;

        //弹窗优先级，建议为tip队列下弹窗使用
        public int mCurrentPriority { set; get; }
    }
}
