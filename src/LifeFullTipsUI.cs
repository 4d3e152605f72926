/*
 * Shows a tip that hides itself two seconds after showing and then runs the given callback. On the
 * first activation Start schedules the timer; later calls to Show schedule it only when no Close
 * is already pending.
 */
using ZalvoRo;
using UnityEngine;

public class LifeFullTipsUI : MonoBehaviour
{
    VoidDelegate mOnClose;
    bool mStarted;
    bool mHasShow = false;

    void Start()
    {
        if (!mStarted)
        {

            Invoke("Close", 2f);
            mStarted = true;
        }
    }

    public bool hasShow
    {
        get
        {
            return mHasShow;
        }
    }

    public void Show(VoidDelegate onClose)
    {
        mOnClose = onClose;
        gameObject.SetActive(true);
        mHasShow = true;
        if (mStarted && !IsInvoking("Close"))
        {
            Invoke("Close", 2f);
        }
    }

    void Close()
    {
        gameObject.SetActive(false);

        if (mOnClose != null)
        {
            mOnClose();
        }
    }
}
