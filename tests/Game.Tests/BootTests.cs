/*
 * Drives the first scene through a Player that advances simulated time with Run and sends taps and
 * keys with Command, then checks scenes, visible objects and saved values. Boot makes the player
 * unbooted so a test can write saved state before Example.Program.Start reads it. Tip and Showing
 * work as a pair: Tip makes bare BaseTipUI objects to queue in DialogUIManager, and Showing reads
 * back which of them is up as a string of names. Each Player lives only for its using block.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using ZalvoRo;

namespace Game.Tests
{
    // Boot and routing, the dialog queue and the config assets, from the first scene.
    public class BootTests
    {
        static bool PlayShown()
        {
            // GameObject.Find only returns active objects, so a hidden or absent button gives null
            // here and counts as not shown instead of throwing.
            GameObject play = GameObject.Find("LoadingConfig/PlayButton");
            return play != null && play.activeInHierarchy;
        }

        // Boots a player whose saved state `save` put in place, and lets the loading screen finish.
        static Player Boot(Action<Player> save)
        {
            // Made without booting so the save callback can write archive values, prefs or server
            // settings before the program starts and reads them.
            Player p = new Player(boot: false);
            save(p);
            Example.Program.Start();
            // 1.5 s is past the loading bar, which the fresh-player test shows finishes between
            // 0.8 s and 1.2 s.
            p.Run(1.5f);
            return p;
        }

        static BaseTipUI Tip(string name)
        {
            // The object's name is what Showing reports, so single-letter names keep the expected
            // strings short.
            return new GameObject(name).AddComponent<BaseTipUI>();
        }

        static string Showing()
        {
            // Starts empty, so with nothing shown the result is the empty string, which tests use
            // to assert that no dialog is up.
            string names = "";
            foreach (BaseTipUI tip in UnityEngine.Object.FindObjectsOfType<BaseTipUI>())
            {
                // Names of shown tips are concatenated in FindObjectsOfType order; with the
                // one-at-a-time queue, at most one name appears.
                names += tip.IsShow ? tip.name : "";
            }
            return names;
        }

        [Fact]
        public void FreshPlayerSeesPlayAfterTheBarAndGoesToLevelOne()
        {
            using (Player p = new Player())
            {
                // 0.8 s is still inside the loading bar, and another 0.4 s (1.2 s in all) is past
                // it, so Play appears between the two checks.
                p.Run(0.8f);
                Assert.False(PlayShown());
                p.Run(0.4f);
                Assert.True(PlayShown());
                Assert.True(GameObject.Find("LoadingConfig/FbLogin").activeInHierarchy);
                // Showing the Facebook login button also records an analytics event whose text
                // begins with this category and action.
                Assert.Contains(GoogleAnalyticsV4.Events, e => e.StartsWith("FB Connect|FB Login Show|"));
                // The server object records each request it receives; the boot must have sent a
                // user-data sync.
                Assert.Contains(p.Server.Requests, r => r.Contains("syncUserData.do"));
                Assert.Equal("Happy", MusicControl.Instance.mAudiosource.clip.name);
                Assert.True(MusicControl.Instance.mAudiosource.isPlaying);

                // With no passed level and lives left, Play goes straight into level 1 instead of
                // the map.
                p.Command("tap LoadingConfig/PlayButton");

                Assert.Equal("Game", SceneManager.GetActiveScene().name);
                Assert.Equal(1, GameData.Instance.currentLevelInfo.levelId);
            }
        }

        [Fact]
        public void SavedStateDecidesWherePlayLeads()
        {
            // Highest passed level 3: the map, and the game marks the player as returning.
            using (Player p = Boot(q => ArchiveManager.SetString(GameInfoDefine.HighestPassedLevel, "3")))
            {
                p.Command("tap LoadingConfig/PlayButton");
                Assert.Equal("LevelMap", SceneManager.GetActiveScene().name);
                // ISFIRSTENTER is written as "1" on this path; the next case shows it stays empty
                // when the map is reached only for lack of lives.
                Assert.Equal("1", ArchiveManager.GetString("ISFIRSTENTER"));
            }
            // A new player without lives: the map too.
            using (Player p = Boot(q => ArchiveManager.SetString(GameInfoDefine.LifeAmount, "0")))
            {
                p.Command("tap LoadingConfig/PlayButton");
                Assert.Equal("LevelMap", SceneManager.GetActiveScene().name);
                Assert.Equal("", ArchiveManager.GetString("ISFIRSTENTER"));
            }
            // A known Facebook user goes on without Play; music switched off stays off.
            using (Player p = Boot(q =>
            {
                // Setting a UUID before the boot is enough for the game scene to be active
                // afterwards with no tap.
                UserManager.Instance.UUID = "fb1";
                // Music pref 0 must keep the boot from starting the clip.
                PlayerPrefs.SetInt(CommonDefine.MUSIC, 0);
            }))
            {
                Assert.Equal("Game", SceneManager.GetActiveScene().name);
                Assert.False(MusicControl.Instance.mAudiosource.isPlaying);
            }
            // The server refuses the user id: the screen stops waiting for it all the same.
            using (Player p = Boot(q => q.Server.ForcedResultCode = "500"))
            {
                // Play still shows after the normal 1.5 s, so the loading screen does not wait
                // indefinitely for the id.
                Assert.True(PlayShown());
                Assert.Equal("", UserManager.Instance.UserId);
            }
        }

        [Fact]
        public void DialogQueueShowsOneAtATimeInsertFirst()
        {
            using (Player p = new Player())
            {
                p.Run(1.5f);
                BaseTipUI a = Tip("A");
                BaseTipUI b = Tip("B");
                // A is queued with Append and B with Insert; Insert puts B ahead even though A
                // came first.
                DialogUIManager.Instance.ShowDialogUI(a, DialogUIManager.ShowType.Append);
                DialogUIManager.Instance.ShowDialogUI(b, DialogUIManager.ShowType.Insert);
                p.Run(0.1f);
                // Only B is up although both are queued.
                Assert.Equal("B", Showing());

                // DismissUI returns true for the dialog on screen; the queue then brings A up
                // within the next frames.
                Assert.True(DialogUIManager.Instance.DismissUI(b));
                p.Run(0.1f);
                Assert.Equal("A", Showing());

                // A dialog that lives on but is still queued when the scene changes is dropped.
                BaseTipUI c = Tip("C");
                // DontDestroyOnLoad keeps C's object alive through the scene load, so the asserts
                // below test the queue being cleared, not the object being destroyed.
                UnityEngine.Object.DontDestroyOnLoad(c.gameObject);
                // Default show type; C waits behind A, which is still showing.
                DialogUIManager.Instance.ShowDialogUI(c);
                p.Command("tap LoadingConfig/PlayButton");
                Assert.Equal("Game", SceneManager.GetActiveScene().name);
                Assert.False(c.IsShow);
                // After the load nothing in the queue is marked as showing.
                Assert.False(DialogUIManager.Instance.HasDialogShow);
            }
        }

        [Fact]
        public void DialogQueueRules()
        {
            using (Player p = new Player())
            {
                p.Run(1.5f);
                DialogUIManager manager = DialogUIManager.Instance;
                int drained = 0;
                // Counts calls of the completed callback, which the asserts show fires once the
                // queue runs empty, not after every dismiss.
                manager.AddDialogShowCompletedCallback(() => drained++);

                // A dialog of an open group goes before later groups; a queued one can be taken out.
                BaseTipUI a = Tip("A");
                BaseTipUI x = Tip("X");
                BaseTipUI y = Tip("Y");
                manager.ShowDialogUI(a);
                manager.ShowDialogUI(x);
                manager.ShowDialogUI(y);
                // A is up; X and Y wait in that order.
                p.Run(0.1f);
                BaseTipUI child = Tip("Child");
                // Tying Child to A's ID puts it in A's group, so it is placed ahead of the earlier
                // X and Y.
                child.ParentGroup = a.ID;
                manager.ShowDialogUI(child);
                // Y is only queued, so DismissUI returns false, yet it is removed: after X closes
                // the queue is empty.
                Assert.False(manager.DismissUI(y));
                manager.DismissUI(a);
                p.Run(0.1f);
                Assert.Equal("Child", Showing());
                manager.DismissUI(child);
                p.Run(0.1f);
                Assert.Equal("X", Showing());
                // Still 0 because X is showing.
                Assert.Equal(0, drained);

                // Escape closes the open dialog, or calls its own back handler when it has one.
                Input.PressKey(KeyCode.Escape);
                p.Run(0.1f);
                Assert.Equal("", Showing());
                // Escape closed X, the queue ran empty and the callback fired exactly once.
                Assert.Equal(1, drained);
                int backs = 0;
                BaseTipUI z = Tip("Z");
                // With OnBackClick set, Escape calls the handler instead of closing Z.
                z.OnBackClick = () => backs++;
                manager.ShowDialogUI(z);
                p.Run(0.1f);
                Input.PressKey(KeyCode.Escape);
                p.Run(0.1f);
                Assert.Equal(1, backs);
                Assert.Equal("Z", Showing());
                // Closed by hand so the store case starts from an empty queue.
                manager.DismissUI(z);

                // While a store tip is open, only store dialogs come up.
                SpecialTipUI storeTip = new GameObject("StoreTip").AddComponent<SpecialTipUI>();
                storeTip.dialogType = DialogUIManager.DialogType.Store;
                BaseTipUI common = Tip("Common");
                BaseTipUI store = Tip("Store");
                store.dialogType = DialogUIManager.DialogType.Store;
                manager.ShowDialogUI(common);
                manager.ShowDialogUI(store, DialogUIManager.ShowType.Append);
                p.Run(0.1f);
                // Common heads the queue and may not show under the store tip, and Store waits
                // behind it, so nothing is up.
                Assert.Equal("", Showing());
                manager.DismissUI(common);
                p.Run(0.1f);
                // With Common dismissed, Store is at the head and, being a store dialog, shows.
                Assert.Equal("Store", Showing());

                // The network notice stands outside the queue and goes away after 3 s.
                CommonUtil.ShowNetworkFailTip();
                // 2.9 s and then 0.2 s bracket the 3 s lifetime.
                p.Run(2.9f);
                Assert.NotNull(GameObject.Find("NetworkTip"));
                p.Run(0.2f);
                Assert.Null(GameObject.Find("NetworkTip"));
            }
        }

        [Fact]
        public void ConfigsLoadOnceAndOutliveTheScene()
        {
            using (Player p = new Player())
            {
                p.Run(1.5f);
                PropsConfig props = PropsConfig.Instance;
                // Configs hang under the DontDesotyObjs holder, which is how they survive the
                // scene change checked below.
                Assert.Same(DontDesotyObjs.GetInstance().transform, props.transform.parent);
                PropsInfo tnt = props.GetPropsInfo(PropsEffectType.TNT);
                Assert.Equal(PropsEffectType.TNT, tnt.effectType);
                LevelStarConfig stars = LevelStarConfig.Instance;
                // Level 1 is the first entry of the list.
                Assert.Same(stars.m_LevelStarConfigList[0], stars.GetLevelStarInfo(1));

                p.Command("tap LoadingConfig/PlayButton");

                Assert.Equal("Game", SceneManager.GetActiveScene().name);
                // Same instances after the load, so the configs were not made again.
                Assert.Same(props, PropsConfig.Instance);
                Assert.Same(stars, LevelStarConfig.Instance);
                Assert.NotNull(MapLevelConfig.Instance.mapObjs[89]);
            }
        }

        [Fact]
        public void ConfigDataCoversEveryLevelAndProp()
        {
            // No program start: config instances are used directly.
            using (new Player(boot: false))
            {
                LevelConfig levels = LevelConfig.Instance;
                LevelStarConfig stars = LevelStarConfig.Instance;
                MapLevelConfig maps = MapLevelConfig.Instance;
                // Called by hand because no map scene runs in this test.
                maps.InitMaps();
                Assert.Null(levels.GetLevelInfo(0));
                // Valid level ids are exactly 1 to 280; both neighbours outside the range return
                // null.
                Assert.Null(levels.GetLevelInfo(281));
                for (int n = 1; n <= 280; n++)
                {
                    LevelInfo info = levels.GetLevelInfo(n);
                    Assert.Equal(n, info.levelId);
                    // Each level's chapter id, appended to the background path, must name a
                    // Texture2D resource.
                    Assert.NotNull(Resources.Load(CommonDefine.GameBackgroundResourcePath + info.chapterId, typeof(Texture2D)));
                    LevelStarInfo star = stars.GetLevelStarInfo(n);
                    Assert.Equal(n, star.levelId);
                    // Star thresholds are positive and strictly rising; for example 100, 200, 300
                    // passes and 100, 100, 300 fails.
                    Assert.True(0 < star.star1 && star.star1 < star.star2 && star.star2 < star.star3);
                    Assert.True(maps.levelmap.ContainsKey(n));
                    // A level grants gold exactly when its gold amount is above zero.
                    Assert.Equal(info.isGrantGold, info.goldNum > 0);
                }
                // Each prop, each gift box and each sound the code names has its entry.
                foreach (PropsEffectType type in Enum.GetValues(typeof(PropsEffectType)))
                {
                    // Each enum value's number is the props id of its entry.
                    Assert.Equal((int)type, PropsConfig.Instance.GetPropsInfo(type).propsId);
                }
                foreach (GiftBoxConfig.GiftBoxType type in Enum.GetValues(typeof(GiftBoxConfig.GiftBoxType)))
                {
                    // Every gift box type needs at least one entry with a positive count.
                    Assert.Contains(GiftBoxConfig.Instance.m_GiftBoxList, g => g.giftBoxEffectType == type && g.giftBoxCount > 0);
                }
                // Every public field of SoundControl must be set on its instance, so a clip the
                // code names but the asset lacks fails here.
                foreach (System.Reflection.FieldInfo f in typeof(SoundControl).GetFields())
                {
                    Assert.NotNull(f.GetValue(SoundControl.Instance));
                }
                // The Happy track plays at volume 0.6.
                Assert.Equal(0.6f, MusicControl.Instance.GetVolumeFromSoundName("Happy"));
            }
        }
    }
}
