/*
 * A debug panel for editing and inspecting player state through GameInfoManager: coins, lives,
 * tools, level scores and stars, level unlocks, reward videos, the country code and the
 * activity-write rate. Start fills every label from the manager and starts a one-second refresh of
 * the life countdown. It also subscribes to AdManager's static ad events, which OnDestroy removes
 * again so handlers never touch a destroyed panel's labels. Most button handlers change state
 * first and then reread the affected value into its label.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ZalvoRo
{
    public class TESTSCRIPT : MonoBehaviour 
    {
        public Text coinsCountTxt;
        public Text livesCountTxt;
        public Text cdMinuteTxt;
        public Text cdSecondTxt;
        int cdMinute, cdSecond;
        public InputField toolIdField;
        public Text toolCountTxt;
        public InputField levelIndexField;
        public InputField mapIndexField;
        public Text levelStatusTxt;
        public Text levelScoreTxt;
        public InputField levelScoreField;

        public Text levelStarTxt;
        public InputField levelStarField;

        public Text admobLogTxt;
        public Text unityAdTxt;

        public Text rewardVideoCount;

        public InputField countryCodeInput;
        public Button setCountryCode;
        public Text currentCountryCode;

        public InputField userActiveInput;
        public Button setUserActiveTime;

        public Dropdown evnDropDown;
        public GameObject mDialog;

        /// <summary>
        /// A field initialiser, so the manager is obtained when the component is constructed,
        /// before Start runs.
        /// </summary>
        GameInfoManager manager = GameInfoManager.CreateInstance();

        // Use this for initialization
        void Start () 
        {
            coinsCountTxt.text = manager.coinAmount.ToString();
            livesCountTxt.text = manager.lifeAmount.ToString();
            cdMinute = 0;
            cdSecond = 0;
            cdMinuteTxt.text = cdMinute.ToString();
            cdSecondTxt.text = cdSecond.ToString();
            toolCountTxt.text = "0";
            levelStatusTxt.text = "N/A";
            levelScoreTxt.text = "0";
            levelStarTxt.text = "0";
            admobLogTxt.text = "Ready";
            rewardVideoCount.text = manager.GetRewardVideoCount().ToString();

            InvokeRepeating("CountDownConfig", 0, 1f);

            currentCountryCode.text = string.Format ("Now:{0}", AndroidMethodUtil.GetSimCoutryCode ());
            AdManager.admobInterstitialLoadedHandler += InterstitialLoaded;
            AdManager.admobInterstitialFailedToLoadHandler += InterstitialFailedToLoad;
            AdManager.admobInterstitialClosedHandler += InterstitialClosed;
            AdManager.rewardVideoFinishedHandler += rewardVideoFinished;
            AdManager.rewardVideoFailedHandler += rewardVideoFailed;
        }

        void OnDestroy()
        {
            AdManager.admobInterstitialLoadedHandler -= InterstitialLoaded;
            AdManager.admobInterstitialFailedToLoadHandler -= InterstitialFailedToLoad;
            AdManager.admobInterstitialClosedHandler -= InterstitialClosed;
            AdManager.rewardVideoFinishedHandler -= rewardVideoFinished;
            AdManager.rewardVideoFailedHandler -= rewardVideoFailed;
        }

        /// <summary>
        /// Runs every second from Start. Element 0 goes to the minute label and element 1 to the
        /// second label, padded to two digits, so 7 shows as 07. The lives label is refreshed in
        /// the same pass.
        /// </summary>
        void CountDownConfig()
        {
            int[] lifeTimeStamp = manager.GetLifeTimeStamp();
            cdMinuteTxt.text = lifeTimeStamp [0].ToString ("D2");
            cdSecondTxt.text = lifeTimeStamp [1].ToString ("D2");

            livesCountTxt.text = manager.lifeAmount.ToString ();
        }

        public void AddCoinsBtnOnClick()
        {
            manager.AddCoins(100);
            coinsCountTxt.text = manager.coinAmount.ToString();
        }

        public void SpendCoinsBtnOnClick()
        {
            // Never spends more than the balance: 70 coins spends 70 and leaves 0, while 250 coins
            // spends 100 and leaves 150.
            if (manager.coinAmount <= 100) 
            {
                manager.SpendCoins (manager.coinAmount);
            }
            else
            {
                manager.SpendCoins (100);
            }
            coinsCountTxt.text = manager.coinAmount.ToString();
        }

        public void AddLivesBtnOnClick() 
        {
            // A full life bar costs nothing. Otherwise 20 coins are charged, and a life is added
            // only if SpendCoins reports that the balance was enough.
            if (manager.isLifeBarFull()) return;
            bool isEnough = manager.SpendCoins (20);
            if (isEnough) 
            {
                coinsCountTxt.text = manager.coinAmount.ToString ();
                manager.AddLives (1, true);
                livesCountTxt.text = manager.lifeAmount.ToString();
            }
        }

        public void SpendLivesBtnOnClick()
        {
            manager.SpendLives(1);
            livesCountTxt.text = manager.lifeAmount.ToString();
        }

        public void AddLivesToFullBtnOnClick()
        {
            if (manager.isLifeBarFull()) 
            {
                return;
            }
                

            // Costs the same 20 coins as a single life, but fills the whole bar.
            bool isEnough = manager.SpendCoins (20);
            if (isEnough) 
            {
                coinsCountTxt.text = manager.coinAmount.ToString ();
                manager.AddLivesToFull ();
                livesCountTxt.text = manager.lifeAmount.ToString ();
            }
        }

        public void CheckToolInfoBtnOnClick()
        {
            int amount = manager.GetToolAmount(toolIdField.text);
            toolCountTxt.text = amount.ToString();
        }

        public void AddToolCountBtnOnClick()
        {
            // The coin label is refreshed before three tools are added to the id typed in
            // toolIdField.
            coinsCountTxt.text = manager.coinAmount.ToString ();
            manager.AddTools(toolIdField.text, 3);
            toolCountTxt.text = manager.GetToolAmount(toolIdField.text).ToString();
        }

        public void SpendToolCountBtnOnClick()
        {
            manager.SpendTools(toolIdField.text, 1);
            toolCountTxt.text = manager.GetToolAmount(toolIdField.text).ToString();
        }

        public void CheckLevelInfoBtnOnClick()
        {
            // Only empty text is rejected; non-numeric text makes int.Parse throw a
            // FormatException. A status other than the three checked leaves the status label
            // unchanged.
            if (levelIndexField.text == string.Empty) return;
            LevelStatus status = manager.GetLevelStatus (int.Parse(levelIndexField.text));
            if (status == LevelStatus.Completed)
            {
                levelStatusTxt.text = "Completed";
            }
            else if (status == LevelStatus.UnCompleted)
            {
                levelStatusTxt.text = "Uncompleted";
            }
            else if (status == LevelStatus.Underway)
            {
                levelStatusTxt.text = "Underway";
            }
            levelScoreTxt.text = manager.GetLevelHighestScore (int.Parse (levelIndexField.text)).ToString ();
            levelStarTxt.text = manager.GetLevelStars (int.Parse (levelIndexField.text)).ToString ();
        }

        public void SetMapIndexOnClick()
        {
            if (mapIndexField.text == string.Empty)
                return;
            
            int result = 0;
            // Invalid input has no effect. A valid number replaces
            // CommonDefine.ORIGINAL_IMAGE_COUNT and restarts the LoadMapResources coroutine by
            // name on the MapLevelConfig instance.
            if (int.TryParse (mapIndexField.text, out result)) 
            {
                CommonDefine.ORIGINAL_IMAGE_COUNT = result;
                MapLevelConfig.Instance.StartCoroutine ("LoadMapResources");
            }
        }

        public void UnlockLevelBtnOnClick()
        {
            if (levelIndexField.text == string.Empty) return;
            // Stores one less than the typed level, so 12 stores 11. The label is set to Underway
            // directly rather than read back from the manager.
            manager.highestPassedLevel = int.Parse(levelIndexField.text) - 1;
            levelStatusTxt.text = "Underway";
        }

        public void CheckLevelHighestScore()
        {
            // Only the score field is checked for empty, but levelIndexField is parsed as well.
            if (levelScoreField.text == string.Empty) return;
            manager.SetLevelHighestScore(int.Parse(levelIndexField.text), int.Parse (levelScoreField.text));
            levelScoreTxt.text = manager.GetLevelHighestScore(int.Parse (levelIndexField.text)).ToString ();
        }

        public void CheckLevelStars()
        {
            // The same pattern applies to stars: only the star field is checked for empty.
            if (levelStarField.text == string.Empty) return;
            manager.SetLevelStars (int.Parse(levelIndexField.text), int.Parse (levelStarField.text));
            levelStarTxt.text = manager.GetLevelStars (int.Parse (levelIndexField.text)).ToString ();
        }

        public void ShowGameInfo()
        {
            mDialog.SetActive (true);
        }

        void InterstitialLoaded()
        {
            admobLogTxt.text = "[TEST] HandleInterstitialLoaded event loaded";
        }

        void InterstitialFailedToLoad()
        {
            admobLogTxt.text = "[TEST] HandleInterstitialFailed event failed to load";
        }

        void InterstitialClosed()
        {
            admobLogTxt.text = "[TEST] HandleInterstitialFailed event closed";
        }

        public void ShowUnityAdRewardVideo()
        {
            // The label reports readiness whether or not the video was shown, and ShowVideo
            // receives no tag.
            bool status = AdManager.Instance().IsRewardVideoReady();
            if (status)
            {
                AdManager.Instance().ShowVideo(null);
            }

            unityAdTxt.text = "Reqeust Sent: " + status.ToString();
        }

        void rewardVideoFinished(string tag)
        {
            unityAdTxt.text = "Finish watching Unity reward video.";
            // The count is reread from the manager rather than incremented here.
            rewardVideoCount.text = manager.GetRewardVideoCount().ToString();
        }

        void rewardVideoFailed(string tag)
        {
            unityAdTxt.text = "Failed loading Unity reward video.";
        }

        public void ResetVideoCount()
        {
            // Shows whatever value ResetRewardVideoCount returns.
            rewardVideoCount.text = manager.ResetRewardVideoCount().ToString();
        }

        public void ReturnBtnOnClick()
        {
            SceneManager.LoadScene("LevelMap");
        }

        public void SetCountryCode()
        {
            if (!string.IsNullOrEmpty (countryCodeInput.text)) {
                // The label shows what GetSimCoutryCode returns after the key is written, not the
                // typed text.
                PlayerPrefs.SetString ("simcard_countrycode", countryCodeInput.text);
                currentCountryCode.text = string.Format ("Now:{0}", AndroidMethodUtil.GetSimCoutryCode ());
            }
        }

        public void SetActiveWritingRate()
        {
            if (!string.IsNullOrEmpty (userActiveInput.text)) {
                float rate = 0f;
                // Unparsable text leaves rate at 0, and any rate up to 0.001 is ignored. Otherwise
                // the raw text is saved and the parsed value applied, so "0.5" saves the string
                // and sets 0.5.
                float.TryParse (userActiveInput.text, out rate);
                if (rate > 0.001) {
                    PlayerPrefs.SetString ("User_Active_ActiveTime_Writing_Rate", userActiveInput.text);
                    UserActiveAnalyse.WRITE_IN_LOCAL_RATE = rate;
                }
            }
        }

        public void OnEvnDrowDownChanged(int optionIndex)
        {
            // Only logs the one-based position, so option 0 logs 1; no environment is changed
            // here.
            Debug.Log ("Changed Http Evn to: " + (optionIndex + 1));
        }
    }
}
