// The debug scenes "Level" (the level picker) and "TEST" (the data editor panel).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZalvoRo;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Scene "Level" holds only a camera tagged as the main camera and the LevelController
        /// object.
        /// </summary>
        static void BuildLevel()
        {
            // The "MainCamera" tag is what Unity's Camera.main looks up, so code that reaches the
            // camera that way finds this one.
            Root<Camera>("Main Camera").tag = "MainCamera";
            Root<LevelController>("LevelController");
        }

        static void BuildTest()
        {
            Root<Camera>("Main Camera").tag = "MainCamera";
            // Without an EventSystem in the scene, the canvas buttons hooked up below would
            // receive no clicks.
            Root<EventSystem>("EventSystem");
            Canvas canvas = Root<Canvas>("Canvas");
            TESTSCRIPT test = Child<TESTSCRIPT>(canvas, "TESTSCRIPT");
            Wire(test);
            // The dialog object is hidden before the buttons are hooked up, so the panel starts
            // with it closed.
            test.mDialog.SetActive(false);
            // The panel's buttons, wired to its handlers as the scene has them.
            Listen(test, "AddCoins", test.AddCoinsBtnOnClick);
            Listen(test, "SpendCoins", test.SpendCoinsBtnOnClick);
            Listen(test, "AddLives", test.AddLivesBtnOnClick);
            Listen(test, "SpendLives", test.SpendLivesBtnOnClick);
            Listen(test, "AddLivesToFull", test.AddLivesToFullBtnOnClick);
            Listen(test, "CheckTool", test.CheckToolInfoBtnOnClick);
            Listen(test, "AddTool", test.AddToolCountBtnOnClick);
            Listen(test, "SpendTool", test.SpendToolCountBtnOnClick);
            Listen(test, "CheckLevel", test.CheckLevelInfoBtnOnClick);
            Listen(test, "UnlockLevel", test.UnlockLevelBtnOnClick);
            // These two buttons are named SetLevelScore and SetLevelStars but run
            // CheckLevelHighestScore and CheckLevelStars, so search by handler name when tracing
            // them.
            Listen(test, "SetLevelScore", test.CheckLevelHighestScore);
            Listen(test, "SetLevelStars", test.CheckLevelStars);
            Listen(test, "SetMapIndex", test.SetMapIndexOnClick);
            Listen(test, "GameInfo", test.ShowGameInfo);
            Listen(test, "RewardVideo", test.ShowUnityAdRewardVideo);
            Listen(test, "ResetVideoCount", test.ResetVideoCount);
            Listen(test, "UserActiveRate", test.SetActiveWritingRate);
            Listen(test, "Return", test.ReturnBtnOnClick);
            // setCountryCode is a Button field of TESTSCRIPT rather than a child found by name, so
            // its listener is added directly.
            test.setCountryCode.onClick.AddListener(test.SetCountryCode);
        }

        /// <summary>
        /// Gets the Button named name under parent through Child and adds handler to its click
        /// event. Each call adds another listener, so hooking the same name twice runs the handler
        /// twice per click.
        /// </summary>
        static void Listen(Component parent, string name, UnityAction handler)
        {
            Child<Button>(parent, name).onClick.AddListener(handler);
        }
    }
}
