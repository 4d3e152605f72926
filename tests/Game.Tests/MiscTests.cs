/*
 * Exercises language selection, font sizing, the sound and music switches, the rate prompt, the
 * cross-promotion icon and the debug tools through a Player that either boots to the map or, with
 * boot: false, leaves startup to the test. Each test taps objects by hierarchy path with Command,
 * advances simulated time with Run, and then checks PlayerPrefs, archive values, scene names and
 * audio state. Tests that change Application.systemLanguage reset it to English in a finally block
 * because the setting is static and would otherwise carry into later tests.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using ZalvoRo;

namespace Game.Tests
{
    // Language and fonts, sound, music and settings, the rate prompt and the debug tools.
    public class MiscTests
    {
        [Fact]
        public void DeviceLanguagePicksTheGameLanguageAtBoot()
        {
            // The finally resets the device language even when an assertion throws, so a failure
            // here cannot change what later tests see.
            try
            {
                // With boot: false, the device language can be set before Example.Program.Start
                // reads it.
                using (Player p = new Player(boot: false))
                {
                    Application.systemLanguage = SystemLanguage.Japanese;
                    Example.Program.Start();
                    // Half a simulated second lets startup run its language selection before the
                    // checks.
                    p.Run(0.5f);

                    // Japanese maps to JP. That code is saved under CURRENT_LANGUAGE and also
                    // becomes I2's current language, so both must agree.
                    Assert.Equal("JP", PlayerPrefs.GetString(LanguageUtils.CURRENT_LANGUAGE));
                    Assert.Equal("JP", LocalizationManager.CurrentLanguage);
                }
            }
            finally
            {
                Application.systemLanguage = SystemLanguage.English;
            }
        }

        [Fact]
        public void LanguageRulesSavedChoiceDeviceAndFallback()
        {
            try
            {
                using (new Player(boot: false))
                {
                    // Unmapped device language: English.
                    Application.systemLanguage = SystemLanguage.French;
                    // French has no mapping, so InitLanguage falls back to EN.
                    LanguageUtils.InitLanguage();
                    Assert.Equal("EN", PlayerPrefs.GetString(LanguageUtils.CURRENT_LANGUAGE));

                    // A saved choice that differs from the device language is overwritten.
                    PlayerPrefs.SetString(LanguageUtils.CURRENT_LANGUAGE, "PT");
                    // The saved PT is not kept: InitLanguage takes the device's Korean and
                    // switches I2 to KR.
                    Application.systemLanguage = SystemLanguage.Korean;
                    LanguageUtils.InitLanguage();
                    Assert.Equal("KR", LocalizationManager.CurrentLanguage);

                    // A language I2 does not have changes nothing.
                    LanguageUtils.ApplyLanguage("DE");
                    // I2 has no DE, so ApplyLanguage leaves the saved KR unchanged.
                    Assert.Equal("KR", PlayerPrefs.GetString(LanguageUtils.CURRENT_LANGUAGE));

                    // Terms the game adds to a Localize only when I2 knows them.
                    Localize loc = new GameObject("t").AddComponent<Text>().gameObject.AddComponent<Localize>();
                    // SetText assigns only a term that I2 has. The unknown term leaves Term empty,
                    // while the known OK is set.
                    LanguageUtils.SetText(loc, "no such term");
                    Assert.Equal("", loc.Term);
                    LanguageUtils.SetText(loc, "OK");
                    Assert.Equal("OK", loc.Term);
                }
            }
            finally
            {
                Application.systemLanguage = SystemLanguage.English;
            }
        }

        [Fact]
        public void FontControlsFollowTheDeviceLanguage()
        {
            try
            {
                using (Player p = new Player(boot: false))
                {
                    // Starting from English makes ControlFontSize pick EnSize and ControlFont pick
                    // the bold font on the first frame.
                    LanguageUtils.ApplyLanguage("EN");
                    GameObject go = new GameObject("label");
                    Text text = go.AddComponent<Text>();
                    // The term matters because ControlFontSize chooses sizes per term, as the Free
                    // case below shows.
                    go.AddComponent<Localize>().mTerm = "OK";
                    ControlFontSize size = go.AddComponent<ControlFontSize>();
                    size.EnSize = 40;
                    size.JPSize = 30;
                    ControlFont font = go.AddComponent<ControlFont>();
                    font.MAXWELL_BOLD = new Font("bold");
                    // A tenth of a second runs the components' start-up, which applies both the
                    // size and the font.
                    p.Run(0.1f);
                    Assert.Equal(40, text.fontSize);
                    Assert.Same(font.MAXWELL_BOLD, text.font);

                    // Setting the fonts again applies the device language first.
                    Application.systemLanguage = SystemLanguage.Japanese;
                    // SetAllFont reapplies the device language first. The switch to Japanese
                    // therefore gives JPSize 30 and a font other than MAXWELL_BOLD.
                    InitLanguage.SetAllFont();
                    Assert.Equal(30, text.fontSize);
                    Assert.NotSame(font.MAXWELL_BOLD, text.font);

                    // "Free" has sizes of its own.
                    go.GetComponent<Localize>().mTerm = "Free";
                    // With the term Free, SetFontSize gives 35 in Japanese rather than the JPSize
                    // of 30, so that term's size overrides the component's.
                    size.SetFontSize();
                    Assert.Equal(35, text.fontSize);
                }
            }
            finally
            {
                Application.systemLanguage = SystemLanguage.English;
            }
        }

        [Fact]
        public void SoundSwitchInTheMenuTurnsEffectsOn()
        {
            // The callback stores sound as off, so SoundControl starts with its source muted.
            using (Player p = Player.OnMap(3, () => PlayerPrefs.SetInt(CommonDefine.SOUND, 0)))
            {
                SoundControl sound = SoundControl.Instance;
                Assert.True(sound.mAudiosource.mute);

                p.Command("tap Canvas/BottomMenu/MenuButton");
                // The count is taken after the menu has opened, so the check below counts only the
                // click that the Sound button plays.
                int played = sound.mAudiosource.PlayCount;
                p.Command("tap Canvas/BottomMenu/MenuBg/MenuItems/SoundButton");

                // Turning sound on saves 1 and unmutes the source, and the button click then plays
                // through it once.
                Assert.Equal(1, PlayerPrefs.GetInt(CommonDefine.SOUND));
                Assert.False(sound.mAudiosource.mute);
                Assert.Equal(played + 1, sound.mAudiosource.PlayCount);
                Assert.Same(sound.button_click, sound.mAudiosource.LastPlayed);
            }
        }

        [Fact]
        public void MusicSwitchAndStarSound()
        {
            using (Player p = Player.OnMap(3))
            {
                // On the map, MusicControl's source is already playing Fun_and_Happy.
                AudioSource music = MusicControl.Instance.mAudiosource;
                Assert.True(music.isPlaying);
                Assert.Equal("Fun_and_Happy", music.clip.name);
                // Volumes come from the sound config; a clip it does not list plays at 1.
                Assert.Equal(0.6f, music.volume);

                p.Command("tap Canvas/BottomMenu/MenuButton");
                // The Music item saves 0 and stops playback.
                p.Command("tap Canvas/BottomMenu/MenuBg/MenuItems/MusicButton");
                Assert.Equal(0, PlayerPrefs.GetInt(CommonDefine.MUSIC));
                Assert.False(music.isPlaying);

                // A closed menu ignores its items.
                p.Command("tap Canvas/BottomMenu/MenuButton");
                // The MenuButton tap just above closed the menu, so this tap is ignored and MUSIC
                // stays 0.
                p.Command("tap Canvas/BottomMenu/MenuBg/MenuItems/MusicButton");
                Assert.Equal(0, PlayerPrefs.GetInt(CommonDefine.MUSIC));

                // The map's star sound plays its own clip.
                new GameObject("star").AddComponent<LevelStarSound>().PlayMapWinStar();
                // The star sound goes through SoundControl's main source at volume 1.
                Assert.Same(SoundControl.Instance.map_win_star, SoundControl.Instance.mAudiosource.LastPlayed);
                Assert.Equal(1f, SoundControl.Instance.mAudiosource.volume);
            }
        }

        [Fact]
        public void RatePromptAfterAFlaggedLevelsChestOpensTheStore()
        {
            using (Player p = Player.OnMap(39))
            {
                // URLs opened by earlier tests are cleared so the store-link check sees only this
                // test's.
                Application.OpenedUrls.Clear();
                // An empty flag means the prompt has not been answered, which lets it show.
                ArchiveManager.SetString(CommonDefine.LevelRateButtonClicked, "");
                // Level 40 is won: back on the map its chest opens, then the rate prompt.
                LevelInfo info = LevelConfig.Instance.GetLevelInfo(40);
                GameData.Instance.currentLevelInfo = info;
                // Records level 40's result as the game does after a win, so the map treats that
                // level as just won.
                info.SaveResult(1000, 2, true, false);
                // Marking the settlement screen as closed makes the reloaded map run its
                // post-level steps: the chest first, then the rate prompt.
                GameMapData.SetisLevelSettlementUICLose(true);
                GameData.Instance.LoadSence(SenceType.LevelMap);
                // The first wait covers the scene load and the chest appearing. The second covers
                // the chest opening and the prompt following it.
                p.Run(5f);
                p.Command("tap ClaimButton");
                p.Run(5f);

                HaveFunDialogUI rate = Player.Showing<HaveFunDialogUI>();
                Assert.Equal("Having fun", rate.m_DialogTitle.text);
                // The first Yes turns the same dialog from Having fun into Rate us. The second Yes
                // rates.
                p.Command("tap CommonTipUI/RateUI(Clone)/YesButton");
                Assert.Equal("Rate us", rate.m_DialogTitle.text);
                p.Command("tap CommonTipUI/RateUI(Clone)/YesButton");

                // Rating stores Y, opens a store URL beginning with FruitGoGpURl and closes the
                // dialog.
                Assert.Equal("Y", ArchiveManager.GetString(CommonDefine.LevelRateButtonClicked));
                Assert.Contains(Application.OpenedUrls, u => u.StartsWith(CommonDefine.FruitGoGpURl));
                Assert.Null(Player.Showing<HaveFunDialogUI>());
            }
        }

        [Fact]
        public void RatePromptRulesDeclinedAskAgainRatedOrUnflaggedNever()
        {
            using (Player p = Player.OnMap(10))
            {
                // The RateManager sits on the rate dialog that CommonTipUI holds, so CheckLevel
                // can be called directly with any level number.
                RateManager rate = CommonTipUI.Instance.GetRateDialog().GetComponent<RateManager>();
                // The loading screen marks the prompt as answered.
                rate.CheckLevel(8);
                p.Run(0.5f);
                // At level 8 nothing shows, because loading already set the flag.
                Assert.Null(Player.Showing<HaveFunDialogUI>());

                // With the flag cleared, level 9 still shows nothing, so the prompt appears only
                // on some levels.
                ArchiveManager.SetString(CommonDefine.LevelRateButtonClicked, "");
                rate.CheckLevel(9);
                p.Run(0.5f);
                Assert.Null(Player.Showing<HaveFunDialogUI>());

                int closed = 0;
                // The close callback counts how many times the dialog's close handler runs.
                rate.CallBackClosehandle(() => closed++);
                rate.CheckLevel(8);
                p.Run(0.5f);
                HaveFunDialogUI dialog = Player.Showing<HaveFunDialogUI>();
                // The first No turns the dialog into a feedback request. The second No closes it,
                // runs the callback once and leaves the flag empty.
                p.Command("tap CommonTipUI/RateUI(Clone)/NoButton");
                Assert.Equal("How about some feedback?", dialog.m_DialogCotentText.text);
                p.Command("tap CommonTipUI/RateUI(Clone)/NoButton");
                Assert.Null(Player.Showing<HaveFunDialogUI>());
                Assert.Equal(1, closed);
                Assert.Equal("", ArchiveManager.GetString(CommonDefine.LevelRateButtonClicked));

                // Declined, so the next flagged level asks again.
                rate.CheckLevel(15);
                p.Run(0.5f);
                // Because a decline keeps the flag empty, flagged level 15 shows the prompt again.
                Assert.NotNull(Player.Showing<HaveFunDialogUI>());
            }
        }

        [Fact]
        public void CrossPromotionIconOpensTheOtherAppsStorePage()
        {
            using (Player p = Player.OnMap(10))
            {
                // The URL list is cleared so Assert.Single below counts only this tap's URL.
                Application.OpenedUrls.Clear();
                // Tapping the icon activates its tip, which the following activeSelf check
                // confirms.
                p.Command("tap Canvas/SweetHug");
                Assert.True(GameObject.Find("Canvas/SweetHugTip").activeSelf);

                p.Command("tap Canvas/SweetHugTip/PlayNowButton");
                // GameObject.Find returns null for inactive as well as destroyed objects, so this
                // holds whether Play Now hides or destroys the tip.
                Assert.Null(GameObject.Find("Canvas/SweetHugTip"));
                // Exactly one URL is opened, and it carries the percent-encoded utm_medium=Map.
                Assert.Contains("utm_medium%3DMap", Assert.Single(Application.OpenedUrls));

                // Opened again, its Close hides it.
                p.Command("tap Canvas/SweetHug");
                // The Close button removes the tip in the same way that Play Now does.
                p.Command("tap Canvas/SweetHugTip/CloseButton");
                Assert.Null(GameObject.Find("Canvas/SweetHugTip"));
            }
        }

        [Fact]
        public void DebugPanelEditsDataAndReturnsToTheMap()
        {
            using (Player p = Player.OnMap(3))
            {
                // The loading screen turns debugging off; a developer turns it on.
                ApplicationConfig.debugEnabled = true;
                // With debugging on, a queued click on this debug button opens the TEST scene.
                GUI.QueueClick("修改数据");
                p.Run(0.1f);
                Assert.Equal("TEST", SceneManager.GetActiveScene().name);

                p.Command("tap Canvas/TESTSCRIPT/AddCoins");
                // AddCoins raises the coin count from zero to 100, and the panel's counter shows
                // the same value.
                Assert.Equal(100, GameInfoManager.CreateInstance().coinAmount);
                Assert.Equal("100", GameObject.Find("Canvas/TESTSCRIPT/coinsCountTxt").GetComponent<Text>().text);
                // Unlocking with the entered index 12 records 11 as the highest passed level, one
                // below the entered index.
                GameObject.Find("Canvas/TESTSCRIPT/levelIndexField").GetComponent<InputField>().text = "12";
                p.Command("tap Canvas/TESTSCRIPT/UnlockLevel");
                Assert.Equal(11, GameInfoManager.CreateInstance().highestPassedLevel);

                // Return goes back to the LevelMap scene.
                p.Command("tap Canvas/TESTSCRIPT/Return");
                Assert.Equal("LevelMap", SceneManager.GetActiveScene().name);
            }
        }

        [Fact]
        public void DebugOverlayLeadsToThePickerAndWinsALevel()
        {
            using (Player p = Player.OnMap(10))
            {
                // Level 1 is started through the map's buttons. Debugging is turned on afterwards
                // so the overlay draws inside the Game scene.
                p.Command("tap LevelStarBtn1");
                p.Command("tap CommonTipUI/LevelTaskTipUI(Clone)/PlayButton");
                ApplicationConfig.debugEnabled = true;
                // This overlay button leaves the level for the Level picker scene.
                GUI.QueueClick("退出");
                p.Run(0.5f);
                Assert.Equal("Level", SceneManager.GetActiveScene().name);

                // Typing 12 in the user field and pressing Return loads level 12 in the Game
                // scene.
                GUI.SetText("user", "12");
                Event.QueueKey(KeyCode.Return);
                p.Run(3f);
                Assert.Equal("Game", SceneManager.GetActiveScene().name);
                Assert.Equal(12, GameController.Instance.levelInfo.levelId);

                // After this click the loop waits at most 30 simulated seconds for the settlement
                // screen and stops as soon as it appears.
                GUI.QueueClick("一键过关");
                for (int i = 0; i < 30 && Player.Showing<LevelSettlementUI>() == null; i++)
                {
                    p.Run(1f);
                }
                // A level won this way ends in GameFinish with the settlement screen showing.
                Assert.Equal(GameState.GameFinish, GameController.Instance.GetGameState());
                Assert.NotNull(Player.Showing<LevelSettlementUI>());
            }
        }
    }
}
