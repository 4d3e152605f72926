using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using DG.Tweening;


public class GiftShineAnimControl : MonoBehaviour
{
    /// <summary>
    /// 背景image
    /// </summary>
    public GameObject mGiftTimeBg;

    /// <summary>
    /// 剩余时间
    /// </summary>
    public GameObject mGiftTime;

    public GameObject mGiftTimeObject;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Turns the timer group on with its background image fully transparent (white at alpha 0), so
    /// a later fade can bring it in from nothing.
    /// </summary>
    void ShowGiftTimeAnime()
    {
        mGiftTimeObject.SetActive(true);


        Color mBgColor = Color.white;
        mBgColor.a = 0;
        mGiftTimeBg.GetComponent<Image>().color = mBgColor;
    }
}
