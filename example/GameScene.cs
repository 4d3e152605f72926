// Scene "Game": the level. The board under "GameArea" (cells and pieces at their x, y), the board
// camera, the effects, and "UICamera" with the in-game UI, the end-of-level dialogs and the tutorial.
// Prefabs come from src/Resources/Prefabs/Game.
using System.Collections.Generic;
using System.Reflection;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZalvoRo;

namespace Example
{
    public static partial class Scenes
    {
        static void BuildGame()
        {
            Camera board = Root<Camera>("Main Camera");
            board.tag = "MainCamera";
            board.orthographicSize = 9f;
            board.transform.position = new Vector3(0f, 0f, -10f);
            Root<EventSystem>("EventSystem");

            SpecialAnim special = Root<SpecialAnim>("SpecialAnim");
            special.tag = "SpecialAnim";
            special.pectinMakerPrefab = GamePrefab("PectinMaker");
            special.monsterMakerPrefab = GamePrefab("MonsterMaker");
            special.oneLineMatchHorizontalPrefab = GamePrefab("OneLineMatchH");
            special.oneLineMatchVerticalPrefab = GamePrefab("OneLineMatchV");
            special.tlMatchPrefab = GamePrefab("TLMatch");
            special.crushParticlePrefab = GamePrefab("CrushParticle");
            special.fireFlyDropPrefab = GamePrefab("FireFlyDrop");
            special.fireFlyTwinklePrefab = GamePrefab("FireFlyTwinkle");
            special.hammerPrefab = GamePrefab("Hammer");
            special.hammerChessPrefab = GamePrefab("HammerChess");
            special.switchPrefab = GamePrefab("Switch");
            special.flyingObjectPrefab = GamePrefab("FlyingObject");
            special.fiveMatchPrefab = GamePrefab("FiveMatch");
            special.fiveMatchRainbowPrefab = GamePrefab("FiveMatchRainbow");
            special.paiElimPrefab = GamePrefab("PaiElim");
            special.bombTimerPrefab = GamePrefab("BombTimer");
            special.rocketPrefab = GamePrefab("Rocket");
            special.add5StepPrefab = GamePrefab("Add5Step");
            special.exchangeToolPrefab = GamePrefab("ExchangeTool");

            // The board: cell (x, y) sits at local (x, y); the area is centred on the camera.
            GameObject area = new GameObject("GameArea");
            area.transform.position = new Vector3(-4f, -4f, 0f);
            GridManager grid = Child<GridManager>(area.transform, "GridManager");
            Set(grid, "m_MapCellFab", GamePrefab("Cell"));
            Set(grid, "m_BossFab", GamePrefab("Boss"));
            Set(grid, "m_RotateTransferFab", GamePrefab("RotateConveyor"));
            Set(grid, "m_parentTransfrom", area.transform);
            ChessManager chess = Child<ChessManager>(area.transform, "ChessManager");
            Set(chess, "m_ChessFab", GamePrefab("Chess"));
            Set(chess, "m_ChessInvisibleFab", GamePrefab("ChessInvisible"));
            chess.mSpecialAnim = special;
            // Serialized lists are empty, not null, as the editor saves them.
            grid.rotateConveyorList = new List<GameObject>();
            ConveyManager convey = Child<ConveyManager>(area.transform, "ConveyManager");
            convey.conveyGroupList = new List<ConveyGroup>();
            Set(convey, "m_ConveyTransferFab", GamePrefab("ConveyGrid").GetComponent<ConveyGrid>());
            Set(convey, "m_ConveyGroupFab", GamePrefab("ConveyGroup").GetComponent<ConveyGroup>());
            UsePropsController props = Root<UsePropsController>("UsePropsController");
            props.mGameArea = area.transform;
            props.mSpecialAnim = special;

            SwapMatchController swap = Root<SwapMatchController>("SwapMatchController");
            ChessboardChecker checker = Root<ChessboardChecker>("ChessboardChecker");
            checker.swapMatchController = swap;
            checker.m_NoMoreMatchFabObj = GamePrefab("NoMoreMatch");
            Root<ScoreManager>("ScoreManager");
            Root<ChessColumnDropManager>("ChessColumnDropManager");

            // The UI camera and its canvas: the in-game UI and the dialogs GameController opens.
            Camera ui = Root<Camera>("UICamera");
            ui.transform.position = new Vector3(100f, 0f, -10f);
            Canvas canvas = Child<Canvas>(ui, "GameCanvas");
            canvas.worldCamera = ui;

            GameEffect effect = Root<GameEffect>("GameEffect");
            effect.m_Camera = board;
            effect.m_GameEffectCamera = ui;
            effect.m_SpecialAnim = special;
            effect.m_JuicyPartyFab = GamePrefab("JuicyParty");
            effect.m_ProjectilesFab = GamePrefab("Projectiles");

            GameController game = Root<GameController>("GameController");
            game.mSpecialAnim = game.m_SpecialAnim = special;
            game.m_background = Child<Image>(canvas, "Background");
            GameUI gameUI = Child<GameUI>(canvas, "GameUI");
            gameUI.m_TargetUI = TargetBar(gameUI, "TargetUI");
            gameUI.m_StarGetSprite = Resources.Load<Sprite>("Textures/Game/StarGet");
            gameUI.m_StarNotSprite = Resources.Load<Sprite>("Textures/Game/StarNot");
            Wire(gameUI);
            // The five-moves-left tip: shown by GameUI, it plays in and out through its clips' events.
            Animation remain = gameUI.m_RemainTip.gameObject.AddComponent<Animation>();
            Set(remain, "m_Events", new List<ClipEvent> {
                new ClipEvent { clip = "ShowRemainStepTipAnim", time = 0.5f, functionName = "RemainTipAnimCompleted" },
                new ClipEvent { clip = "ShowRemainStepTipOutAnim", time = 0.5f, functionName = "RemainTipOutAnimCompleted" } });
            gameUI.m_RemainTip.gameObject.AddComponent<RemainTipAnimControl>();
            gameUI.m_RemainTip.gameObject.SetActive(false);
            game.m_GameUI = gameUI;
            TargetTipUI tip = Child<TargetTipUI>(canvas, "TargetTipUI");
            tip.m_TargetUI = TargetBar(tip, "TargetUI");
            Wire(tip);
            tip.gameObject.SetActive(false);
            game.m_TargetTipUI = tip;
            game.m_LevelGameOverTipUI = Dialog<LevelGameOverTipUI>(canvas, "LevelGameOverTipUI");
            // The sale the out-of-moves dialog offers beside its moves, hidden until it has one.
            Wire(game.m_LevelGameOverTipUI.failPromotionUI.AddComponent<FailPromotionUI>());
            game.m_LevelGameOverTipUI.failPromotionUI.SetActive(false);
            game.m_LevelCompletedTipUI = Dialog<LevelCompletedTipUI>(canvas, "LevelCompletedTipUI");
            game.m_LevelSettlementUI = Dialog<LevelSettlementUI>(canvas, "LevelSettlementUI");
            game.m_LevelFailedUI = Dialog<LevelFailedUI>(canvas, "LevelFailedUI");
            game.m_EndGameUI = Dialog<LevelEndGameUI>(canvas, "LevelEndGameUI");
            game.m_QuitGameTipUI = Dialog<QuitGameTipUI>(canvas, "QuitGameTipUI");
            // Its win-streak bar: four boosters, each an image with its count.
            for (int i = 0; i < 4; i++)
            {
                Child<Text>(Child<Image>(game.m_QuitGameTipUI.m_DialogProps, "Props" + i), "Count");
            }
            game.m_LevelSettlementUI.m_LevelText.GetComponent<Localize>().mTerm = "Level_Num";
            game.m_LevelFailedUI.m_LevelText.GetComponent<Localize>().mTerm = "Level_Num";
            // The settlement's stars light through their animations.
            ScoreStarUI stars = game.m_LevelSettlementUI.m_ScoreStarUI;
            foreach (GameObject star in new[] { stars.m_LightStar1_anim, stars.m_LightStar2_anim, stars.m_LightStar3_anim })
            {
                star.AddComponent<Animation>();
                star.AddComponent<ParticleSystem>();
                star.SetActive(false);
            }

            // The in-level boosters' bar, and their first-use tutorial (PropsItemUI opens it).
            Wire(Child<GamePropsUI>(canvas, "Props"));
            TeachInSidePropsManager propsTeach = Child<TeachInSidePropsManager>(ui, "TeachInSidePropsCanvas");
            propsTeach.gameObject.AddComponent<RectTransform>();
            Wire(propsTeach);
            Localizable(propsTeach);
            propsTeach.gameObject.SetActive(false);

            // The menu: in a level its third item quits the level.
            Menu(canvas, "Menu").isPlayGame = true;

            // The board tutorials: shown by GameController on a first play of levels 1-5, 11, 16.
            TeachManager teach = Child<TeachManager>(ui, "TeachCanvas");
            teach.gameObject.AddComponent<RectTransform>();
            teach.mCanvas = teach.gameObject.AddComponent<Canvas>();
            teach.swapMatchController = swap;
            teach.mTutorObj = Child<Transform>(teach, "Tutorial").gameObject;
            teach.TeachDialog = Child<TutorialDialog>(teach.mTutorObj.transform, "CanvasDialog");
            Wire(teach.TeachDialog);
            teach.TeachDialog.gameObject.SetActive(false);
            teach.TopImageList = new Sprite[7];
            for (int i = 0; i < teach.TopImageList.Length; i++)
            {
                teach.TopImageList[i] = Resources.Load<Sprite>("Textures/Game/Blank");
            }
            Wire(teach);
            Localizable(teach);
            teach.gameObject.SetActive(false);
        }

        static GameObject GamePrefab(string name)
        {
            return Prefab("Prefabs/Game/" + name);
        }

        // A target bar: TargetUI lays its items out on a RectTransform.
        static TargetUI TargetBar(Component parent, string name)
        {
            TargetUI bar = Child<TargetUI>(parent, name);
            bar.gameObject.AddComponent<RectTransform>();
            bar.m_TargetItemFab = GamePrefab("TargetItem");
            return bar;
        }

        // A dialog as the scene holds it: wired, its texts localizable, hidden until shown.
        static T Dialog<T>(Component parent, string name) where T : Component
        {
            T dialog = Child<T>(parent, name);
            Wire(dialog);
            Localizable(dialog);
            // The show/hide animation each dialog plays.
            FieldInfo anim = typeof(T).GetField("tipCanvasAnimObject");
            if (anim != null)
            {
                ((GameObject)anim.GetValue(dialog)).AddComponent<Animation>();
            }
            dialog.gameObject.SetActive(false);
            return dialog;
        }

        static void Localizable(Component root)
        {
            foreach (Text text in root.GetComponentsInChildren<Text>(true))
            {
                text.gameObject.AddComponent<Localize>();
            }
        }

        // An inspector field the component keeps private.
        static void Set(Component component, string field, object value)
        {
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
        }
    }
}
