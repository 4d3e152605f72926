// Scene "LevelMap": the scrolling map of level buttons (its cells and buttons come from
// Prefabs/Map), the top bar with lives and coins, the bottom menu, the chest coins' flight and the
// seasonal decoration, all under "Canvas" as the game's lookups name them.
using System.Reflection;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZalvoRo;

namespace Example
{
    public static partial class Scenes
    {
        static void BuildLevelMap()
        {
            Root<Camera>("Main Camera").tag = "MainCamera";
            Root<EventSystem>("EventSystem");
            Canvas canvas = Root<Canvas>("Canvas");
            // The seasonal decoration starts first: its Start lays out Santa's path, and the top
            // bar's Start may send Santa at once.
            SantaGiftUI santa = canvas.gameObject.AddComponent<SantaGiftUI>();

            // The map: the scroll view's content lays out the background cells.
            MyScrollRect scroll = Child<MyScrollRect>(canvas, "ScrollView");
            MapBackgroundControl map = Child<MapBackgroundControl>(scroll, "Content");
            scroll.content = map.gameObject.AddComponent<RectTransform>();
            map.verticalLayout = map.gameObject.AddComponent<VerticalLayoutGroup>();
            typeof(UIList<BackgroundCell>).GetField("cellPrefab", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(map, Prefab("Prefabs/Map/BackgroundCell").GetComponent<BackgroundCell>());

            // The top bar.
            MapTopPanelControl top = Child<MapTopPanelControl>(canvas, "MapTop");
            top.mMapController = map;
            top.mLifeImage = MapButton<Image>(top, "Life", top.LifeLeftOnClick);
            top.mLifeAddImage = MapButton<Image>(top, "LifeAdd", top.LifeAddBtnOnClick);
            top.mHeartText = Child<Text>(top, "HeartText");
            top.mHeartText.gameObject.AddComponent<Localize>().mTerm = "Full";
            top.mHeartNumText = Child<Text>(top, "HeartNum");
            top.mUnlimitedLife = Child<Image>(top, "UnlimitedLife");
            top.mCoinsImage = MapButton<Image>(top, "Coins", top.CoinRightOnClick);
            MapButton<Image>(top, "CoinAdd", top.CoinAddBtnOnClick);
            top.mCoinsText = Child<Text>(top, "CoinsText");
            top.mLifeFullTipsUI = Child<LifeFullTipsUI>(top, "LifeFullTips");
            top.mLifeFullTipsUI.gameObject.SetActive(false);
            top.m_UnlimitedLifeParticleFab = Prefab("Prefabs/Map/Particle");
            Child<Image>(top, "Decorate");
            Image snow = Child<Image>(top, "Snow");
            Child<RectTransform>(snow, "smallbell_left");
            Child<RectTransform>(snow, "smallbell_right");

            // The daily spinner's button and the spinner it opens.
            DailySpinnerButton spinner = Child<DailySpinnerButton>(top, "DailySpinner");
            spinner.dailySpinnerPrefab = Prefab("Prefabs/Map/DailySpinner");
            spinner.gameObject.AddComponent<Button>().onClick.AddListener(spinner.DailySpinnerButtonOnClick);
            spinner.buttonImage = spinner.gameObject.AddComponent<Image>();
            spinner.mCountdownText = Child<ControlFontSize>(spinner, "Countdown").GetComponent<Text>();
            spinner.effects = new GameObject("Effects");
            spinner.effects.transform.SetParent(spinner.transform, false);
            top.dailySpinnerButton = spinner;

            Image goTo = MapButton<Image>(canvas, "GoToPosition", () => map.GoToPositionOnClick());
            Child<Image>(goTo, "Snow");

            // The bottom menu: its panel slides up with the items.
            MenuControl menu = Menu(canvas, "BottomMenu");
            Child<Image>(Child<Image>(menu.mMenuBgObj.GetComponent<Image>(), "Image"), "Snow");
            top.mMenuObj = menu.gameObject;
            top.mLeavingView = new GameObject("LeavingView");
            top.mLeavingView.transform.SetParent(canvas.transform, false);

            // Where a chest's coins fly from to the coin counter.
            CoinsFlyControl coinsFly = Child<CoinsFlyControl>(canvas, "CoinsFly");
            coinsFly.mOneCoins = Prefab("Prefabs/Map/FlyCoin");
            coinsFly.mPSGameObject = Prefab("Prefabs/Map/Particle");

            // The notice a locked level's chest opens.
            JewelBoxRushDiaologUI jewelBoxUI = Child<JewelBoxRushDiaologUI>(canvas, "JewelBoxUI");
            jewelBoxUI.tipCanvasAnimObject = Child<Animation>(jewelBoxUI, "Dialog").gameObject;
            Child<Text>(jewelBoxUI.tipCanvasAnimObject.transform, "Text").gameObject.AddComponent<Localize>().mTerm = "Complete the level to open reward box";
            jewelBoxUI.CloseBtn = Child<Button>(jewelBoxUI.tipCanvasAnimObject.transform, "CloseButton");
            jewelBoxUI.ContuineBtn = Child<Button>(jewelBoxUI.tipCanvasAnimObject.transform, "ContinueButton");
            jewelBoxUI.gameObject.SetActive(false);

            // The entrance icons (shop, promotion, win streak) and the daily offers.
            Object.Instantiate(Prefab("Prefabs/Map/EntranceIcons"), canvas.transform);
            Root<DailyMissionManager>("DailyMissionManager");

            // The cross-promotion icon and the popup it opens.
            SweetHug sweetHug = Child<SweetHug>(canvas, "SweetHug");
            sweetHug.gameObject.AddComponent<Button>().onClick.AddListener(sweetHug.ShowSweetHugAd);
            SweetHugUI sweetHugTip = Child<SweetHugUI>(canvas, "SweetHugTip");
            Wire(sweetHugTip);
            sweetHugTip.tipCanvasAnimObject.AddComponent<Animation>();
            sweetHugTip.gameObject.SetActive(false);
            sweetHug.tipSweetHug = sweetHugTip.gameObject;

            // The seasonal decoration finds its parts under the canvas by name; its sock and
            // sleigh are UI objects.
            top.santaGiftUi = santa;
            santa.parachute = Child<RectTransform>(santa, "parachute").gameObject;
            santa.santaClausCar = Child<RectTransform>(santa, "santaClausCar").gameObject;
            Wire(santa);
        }

        /// <summary>
        /// The settings menu (map and level): its button, and the panel that slides up with the items.
        /// </summary>
        static MenuControl Menu(Component parent, string name)
        {
            MenuControl menu = Child<MenuControl>(parent, name);
            Image menuBg = Child<Image>(menu, "MenuBg");
            menu.mMenuBgObj = menuBg.gameObject;
            Image items = Child<Image>(menuBg, "MenuItems");
            menu.mMenuItemsObj = items.gameObject;
            MapButton<Image>(items, "SoundButton", menu.SoundOnClick);
            MapButton<Image>(items, "MusicButton", menu.MusicOnClick);
            MapButton<Image>(items, "FeedbackButton", menu.FeedbackOnClick);
            MapButton<Image>(items, "FacebookButton", menu.FBLoginOnClick);
            menu.mMenuButton = MapButton<Button>(menu, "MenuButton", menu.MenuOnClick);
            menu.mBackground = MapButton<Image>(menu, "Background", menu.BackgroundOnClick).gameObject;
            menu.mBackground.SetActive(false);
            return menu;
        }

        /// <summary>
        /// A child with a Button that calls onClick, and the component asked for.
        /// </summary>
        static T MapButton<T>(Component parent, string name, UnityAction onClick) where T : Component
        {
            T made = Child<T>(parent, name);
            Button button = made.GetComponent<Button>() ?? made.gameObject.AddComponent<Button>();
            button.onClick.AddListener(onClick);
            return made;
        }
    }
}
