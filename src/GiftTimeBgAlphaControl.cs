using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GiftTimeBgAlphaControl : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares one flag; each Start resets it to false, and the time text
    /// is shown only after the background fade completes.
    /// </summary>
    public static bool isShowTimeText;
    // Use this for initialization
    void Start()
    {
        isShowTimeText = false;
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Public so an animation event or tween callback can call it when the background fade
    /// finishes.
    /// </summary>
    public void TimeBgAlphaCompled()
    {
        isShowTimeText = true;
    }
}
