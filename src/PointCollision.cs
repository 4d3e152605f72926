using UnityEngine;
using System.Collections;
using ZalvoRo;

public class PointCollision : MonoBehaviour
{

    private string mLastCollisionEnterName = null;

    IEnumerator DelayResetPoint()
    {
        yield return new WaitForSeconds(2.0f);
        transform.rotation = Quaternion.identity;
    }

#if UNITY_ANDROID || UNITY_IOS
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (mLastCollisionEnterName == collision.gameObject.name)
        {
            return;
        }
        mLastCollisionEnterName = collision.gameObject.name;
        SoundControl.Instance.PlayDaliySpinnerRotate();
    }

    void OnCollisionExit2D(Collision2D collision)
    {
    }

    void OnCollisionStay2D(Collision2D collision)
    {
    }
#endif
}
