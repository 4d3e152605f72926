/*
 * Shows a popup with an achievement picture, a localized caption, and a shine image that spins
 * while the popup is active. A caller passes the sprite and term to SetStatusUI, which stores them
 * and calls Show. OnEnable then applies them in InitUI and starts the spin. Closing resets the
 * share state on FBAchievementShareControl, sharing asks it to share after a short delay, and both
 * paths destroy the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZalvoRo;

public class AchievementShareUI :SpecialTipUI{
    /// <summary>
    /// These references are found in Awake from fixed child paths, so renaming children in the
    /// prefab breaks these lookups.
    /// </summary>
    Transform content;
    Button closeBtn;
    Button shareBtn;
    Transform shareBody;
    Transform shine;
    Image achievementPic;
    Text achievementText;

    Sprite achievementSprite;
    string textTerm;

    public float shineTurnSpeed = 20;

    void Awake(){
        content = transform.Find("Content");
        closeBtn = content.Find("CloseBtn").GetComponent<Button>();
        shareBtn = content.Find("BtnContent/ShareBtn").GetComponent<Button>();
        shareBody = content.Find("ShareBody");
        shine = shareBody.Find("Shine");
        achievementPic = shareBody.Find("AchievementPic").GetComponent<Image>();
        achievementText = achievementPic.GetComponentInChildren<Text>();
    }

    void Start () {
        OnBackClick = CloseAchievementShareUI;
        closeBtn.onClick.AddListener(CloseAchievementShareUI);
        shareBtn.onClick.AddListener(AchievementShare);
    }

    /// <summary>
    /// tipType is set before base.OnEnable runs so the value is already in place when the base code
    /// executes.
    /// </summary>
    protected override void OnEnable()
    {
        tipType = DialogUIManager.SpecialTipType.TopSide;
        base.OnEnable();
        InitUI();
        StartCoroutine(MakeShareShineTurn());
    }

    protected override void Dismiss()
    {
        Destroy(gameObject);
    }

    IEnumerator MakeShareShineTurn(){
        while (gameObject.activeInHierarchy)
        {
            // Turns shineTurnSpeed degrees per second around Z; at 20 and 60 fps that is about
            // 0.33 degrees a frame.
            shine.transform.localEulerAngles += new Vector3(0,0,shineTurnSpeed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// InitUI reads the sprite and term stored by SetStatusUI, so they must be set before the popup
    /// becomes active.
    /// </summary>
    void InitUI(){
        achievementPic.sprite = achievementSprite;
        achievementText.GetComponent<I2.Loc.Localize>().Term = textTerm;
        // Only the term Little_Roar_defeated gets the negative offset and font size 70; every
        // other term gets the 61.5 offset and keeps its current size.
        if(textTerm.Equals("Little_Roar_defeated")){
            achievementText.GetComponent<ControlFontPos>().ChangeOldDis(-66.5f);
            achievementText.fontSize = 70;
        }else{
            achievementText.GetComponent<ControlFontPos>().ChangeOldDis(61.5f);
        }
    }

    public void SetStatusUI(Sprite achievementSprite, string textTerm){
        this.achievementSprite = achievementSprite;
        this.textTerm = textTerm;
        Show();
    }

    void CloseAchievementShareUI()
    {
        SoundControl.Instance.PlayButtonClick();
        FBAchievementShareControl._instance.InitAchievementShareType();
        Dismiss();
    }

    void AchievementShare()
    {
        GaAnalyticsV4.SendGAData("FB Connect", "FB Level Share Click", null);
        StartCoroutine(PlayButtonSoundAndShare());
    }

    IEnumerator PlayButtonSoundAndShare()
    {
        SoundControl.Instance.PlayButtonClick();
        // The half-second pause lets the click sound play before sharing starts and the popup is
        // destroyed.
        yield return new WaitForSeconds(0.5f);
        FBAchievementShareControl._instance.AchievementShare();
        Dismiss();
    }
}
