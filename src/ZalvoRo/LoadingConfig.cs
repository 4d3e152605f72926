/*
 * Runs the loading screen. Awake turns logging off and caps the frame rate. Start applies the
 * saved music setting, begins the user-data and Facebook setup, and schedules DelayWork, which
 * requests interstitial ads and fills mapLevelConfig. Update waits at least one second, then until
 * the last map object has the expected name and the user-id request has finished. It then plays
 * the animation once and starts ActivateButtonEffect, which shows the play and login buttons, or
 * loads the next scene at once when a UUID already exists.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace ZalvoRo
{
    public class LoadingConfig : MonoBehaviour
    {
        public GameObject loadingBg_short;
        public Button playButton;
        public GameObject bottomMenu;
        public GameObject mFbLogin;

        private bool isProgressBarFinished = false;
        private MapLevelConfig mapLevelConfig;

        public Sprite santaGift_loading;
        private float fillAmount = 0;
        void Awake()
        {
            Debug.unityLogger.logEnabled = false;
            // Copies the logger flag, so debugEnabled also becomes false.
            ApplicationConfig.debugEnabled = Debug.unityLogger.logEnabled;
            Application.targetFrameRate = 50;
            EventItemUtil.GetInstance().SaveEventItemToLocal("1");
        }

        void Start()
        {
            ArchiveManager.SetString(CommonDefine.LevelRateButtonClicked, "Y");
            UserManager.Instance.RequestUserIdAndData();
            // A missing MUSIC key reads as 1, so music starts on by default.
            if (PlayerPrefs.GetInt(CommonDefine.MUSIC, 1) == 1)
            {
                MusicControl.Instance.MusicON();
            }
            else
            {
                MusicControl.Instance.MusicOFF();
            }
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            // The holiday result is kept in a static flag on LevelRushManager; while it is set,
            // the loading background uses santaGift_loading.
            LevelRushManager.isSantaGiftTime = LevelRushManager.IsInChristmas();
            if (LevelRushManager.isSantaGiftTime)
            {
                loadingBg_short.GetComponent<Image>().sprite = santaGift_loading;
            }
            FBManager.Instance.Init(null);

            // Writes ISFIRSTENTER as "1" once the player has passed at least one level.
            if (GameInfoManager.CreateInstance().highestPassedLevel > 0)
            {
                ArchiveManager.SetString("ISFIRSTENTER", "1");
            }

            // mapLevelConfig is only assigned inside DelayWork, so it is still null here and the
            // coroutine is started by its name string.
            if (mapLevelConfig == null)
            {
                StartCoroutine("DelayWork");
            }
            // Ads are set up only when BuySign is not "1"; the return value of
            // AdManager.Instance() is not used.
            if (!UserManager.Instance.BuySign.Equals("1"))
            {
                AdManager.Instance();
            }

            playButton.onClick.AddListener(PlayButtonOnClick);
            // Both the play button and the login panel start hidden; ActivateButtonEffect reveals
            // them once loading is done.
            playButton.gameObject.SetActive(false);
            mFbLogin.SetActive(false);

        }

        private void initConfigs()
        {
            // Update polls this field to decide when loading has finished.
            mapLevelConfig = MapLevelConfig.Instance;
            mapLevelConfig.InitMaps();
            PlayerPrefs.SetInt("CanShowSweetHugTip", 0);
            ArchiveManager.SetBoolean("key_bool_can_show_promotion", true);//每次进入游戏都刷新促销
        }
        private IEnumerator DelayWork()
        {
            yield return new WaitForSeconds(0.2f);
            AdmobInteritialAdManager.Instance().RequestAdmobInteritialAd(AdManager.ADShowPlace.AppStart);
            AdmobInteritialAdManager.Instance().RequestAdmobInteritialAd(AdManager.ADShowPlace.AppQuit);
            initConfigs();
        }

        void Update()
        {
            // fillAmount grows by one per second of frame time, so nothing below runs during the
            // first second, which is about 50 frames at the target rate.
            fillAmount += 1 * Time.deltaTime;
            if (fillAmount < 1)
            {
                return;
            }

            // Loading counts as complete only when the last entry of mapObjs exists and is named
            // after ORIGINAL_IMAGE_COUNT. Until initConfigs has run, mapLevelConfig is null and
            // this check fails.
            if (mapLevelConfig != null && mapLevelConfig.mapObjs != null && mapLevelConfig.mapObjs[mapLevelConfig.mapObjs.Length - 1] != null
                && mapLevelConfig.mapObjs[mapLevelConfig.mapObjs.Length - 1].name == CommonDefine.ORIGINAL_IMAGE_COUNT.ToString()
                )
            {
                if (UserManager.Instance.isUserIdRequesting)
                {
                    return;
                }
                // isProgressBarFinished makes this block run only once, although Update reaches
                // this point every frame afterwards.
                if (!isProgressBarFinished)
                {
                    WinStreakLevelActivities.Instance().UpdateServerDate();
                    isProgressBarFinished = true;
                    GetComponent<Animation>().Play();
                    StartCoroutine(ActivateButtonEffect());
                    MusicControl.Instance.PlayBackground2Music();
                }
                // On Android, the back key quits only after loading has finished, while no login
                // is in progress and no tip is showing. Event "2" is saved locally before the
                // quit.
                if ((Application.platform == RuntimePlatform.Android) && Input.GetKeyDown(KeyCode.Escape) && isProgressBarFinished && !LoginManager.Instance.IsLoginProgress)
                {
                    if (!GameData.Instance.isShowTip)
                    {
                        EventItemUtil.GetInstance().SaveEventItemToLocal("2");
                        CommonUtil.CallQuit();
                    }
                }
            }
        }

        private void PlayButtonOnClick()
        {
            if (PlayerPrefs.GetInt(CommonDefine.SOUND, 1) == 1)
            {
                SoundControl.Instance.PlayButtonClick();
            }
            // A player who has passed no level and has at least one life skips the interstitial.
            // Everyone else goes through ShowAdmobInteritialAd, and its last two callbacks both
            // load the scene, so either outcome reaches the same load.
            if (GameInfoManager.CreateInstance().highestPassedLevel < 1 && GameInfoManager.CreateInstance().lifeAmount > 0)
            {
                SceneLoadManager.GetInstance.LoadScene();
                return;
            }
            else
            {
                AdmobInteritialAdManager.Instance().ShowAdmobInteritialAd(AdManager.ADShowPlace.AppStart, null,
                () =>
                {
                    SceneLoadManager.GetInstance.LoadScene();
                    return;
                }
                , () =>
                {
                    SceneLoadManager.GetInstance.LoadScene();
                    return;
                }); 
            }
        }

        private IEnumerator LoadGameLevel()
        {
            // Waits 0.5 s, then loads the game scene for level 1 with both the from-loading and
            // from-next flags cleared.
            yield return new WaitForSeconds(0.5f);
            GameMapData.SetIsFromLoadingScene(false);
            LevelInfo info = LevelConfig.Instance.GetLevelInfo(1);
            GameData.Instance.currentLevelInfo = info;
            GameMapData.SetIsFromNextButtonClick(false);
            GameData.Instance.LoadSence(SenceType.Game);
        }

        private IEnumerator ActivateButtonEffect()
        {
            // An empty UUID keeps the player here with the play button shown. A non-empty UUID
            // loads the next scene without showing any button.
            if (UserManager.Instance.UUID == string.Empty)
            {
                yield return new WaitForEndOfFrame();
                playButton.gameObject.SetActive(true);
                playButton.GetComponent<ButtonEffect>().enabled = true;
                // Read again after the one-frame wait. Only if it is still empty is the Facebook
                // login panel shown, with its button effect turned on and a GA event sent.
                if (UserManager.Instance.UUID != string.Empty)
                {
                    mFbLogin.SetActive(false);
                }
                else
                {
                    GaAnalyticsV4.SendGAData("FB Connect", "FB Login Show", "FB Connect Show");
                    mFbLogin.SetActive(true);
                    mFbLogin.GetComponent<FBLogin>().LoginButton.GetComponent<ButtonEffect>().enabled = true;
                }
            }
            else
            {
                SceneLoadManager.GetInstance.LoadScene();
            }
        }

        IEnumerator LoadLevelMap()
        {
            // Waits 0.5 s, sends the map-show event, marks the map as entered from loading and
            // loads the level map scene.
            yield return new WaitForSeconds(0.5f);
            GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_Map_Show, string.Empty, string.Empty);
            GameMapData.SetIsFromLoadingScene(true);
            GameData.Instance.LoadSence(SenceType.LevelMap);
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // pauseStatus is not checked, so the language reload and notification setup run on
            // both pause and resume.
            LanguageUtils.InitLanguage();
            LocalNotification.PrepareEnterGameNotification();
        }
    }
}
