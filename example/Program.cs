// The start: plays the Unity player's part and no more. It sets the data folder, registers a builder
// for each scene the game loads, loads the first scene, steps the player loop, then takes the
// player's input as typed lines (tap, swap, key, hint, wait, pause, resume, show, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZalvoRo;

namespace Example
{
    public static class Program
    {
        /// <summary>Game time after each typed line, in seconds.</summary>
        const float StepSeconds = 3f;

        public static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            string data = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "data");
            Directory.CreateDirectory(data);
            EngineHost.Reset(data);
            SceneManager.activeSceneChanged += (from, to) => Console.WriteLine("scene " + to.name);
            Start();
            EngineHost.Run(StepSeconds);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                if (words[0] == "quit")
                {
                    break;
                }
                try
                {
                    Console.Write(Command(words));
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            EngineHost.ApplicationQuit();
            return 0;
        }

        /// <summary>
        /// Sets the device's language and country (DEVICE_LANGUAGE, a SystemLanguage name, and
        /// DEVICE_COUNTRY), registers the scenes and loads the first one, on a player the host has reset.
        /// </summary>
        public static void Start()
        {
            string language = Environment.GetEnvironmentVariable("DEVICE_LANGUAGE");
            if (!string.IsNullOrEmpty(language))
            {
                Application.systemLanguage = Enum.Parse<SystemLanguage>(language);
            }
            string country = Environment.GetEnvironmentVariable("DEVICE_COUNTRY");
            if (!string.IsNullOrEmpty(country))
            {
                AndroidJavaObject.Answers["java.util.Locale.getDefault.getCountry"] = country;
            }
            Scenes.Register();
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// Runs one typed command, then lets game time pass; returns what it prints.
        /// </summary>
        public static string Command(string[] words)
        {
            string output = "";
            switch (words[0])
            {
                case "tap":
                    Tap(string.Join(" ", words.Skip(1)));
                    break;
                case "swap":
                    Swap(int.Parse(words[1]), int.Parse(words[2]), int.Parse(words[3]), int.Parse(words[4]));
                    break;
                case "key":
                    // A key press, as Input and the IMGUI events see it; Escape is Android's Back.
                    KeyCode key = Enum.Parse<KeyCode>(words[1]);
                    Input.PressKey(key);
                    Event.QueueKey(key);
                    break;
                case "hint":
                    output = Hint() + "\n";
                    break;
                case "pause":
                case "resume":
                    // The app goes to the background or comes back.
                    EngineHost.ApplicationPause(words[0] == "pause");
                    break;
                case "wait":
                    EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    return "";
                case "show":
                    return Show();
                default:
                    return "commands: tap PATH | swap X1 Y1 X2 Y2 | key NAME | hint | wait SECONDS | pause | resume | show | quit\n";
            }
            EngineHost.Run(StepSeconds);
            return output;
        }

        /// <summary>
        /// A touch on the object at that hierarchy path: its Button (or other pointer-click handler),
        /// or OnMouseDown on a collider.
        /// </summary>
        public static void Tap(string path)
        {
            GameObject go = GameObject.Find(path);
            if (go == null)
            {
                throw new ArgumentException("nothing active at " + path);
            }
            // A Button is a pointer-click handler: it reacts only while active and interactable.
            IPointerClickHandler handler = go.GetComponent<IPointerClickHandler>();
            if (handler != null)
            {
                handler.OnPointerClick(new PointerEventData(EventSystem.current));
            }
            else
            {
                go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// A drag from one board cell to another, through SwapMatchController's touch input.
        /// </summary>
        public static void Swap(int x1, int y1, int x2, int y2)
        {
            Vector3 from = CellOnScreen(x1, y1);
            Vector3 to = CellOnScreen(x2, y2);
            Input.SetMouse(from, true);
            EngineHost.Step();
            Input.SetMouse(to, true);
            EngineHost.Step();
            Input.SetMouse(to, false);
            EngineHost.Step();
        }

        static Vector3 CellOnScreen(int x, int y)
        {
            Chess chess = ChessManager.Instance.gridChess[x, y];
            if (chess == null)
            {
                throw new ArgumentException(string.Format("no piece at {0},{1}", x, y));
            }
            return Camera.main.WorldToScreenPoint(chess.transform.position);
        }

        /// <summary>
        /// The pair that the game's own move finder offers.
        /// </summary>
        public static string Hint()
        {
            ChessboardChecker checker = ChessboardChecker.Instance;
            if (checker.CheckNoMoreMove())
            {
                return "no move";
            }
            Chess a = (Chess)Field(checker, "mSuggestChess1");
            Chess b = (Chess)Field(checker, "mSuggestChess2");
            checker.StopSuggestionAnimation();
            return string.Format("swap {0} {1} {2} {3}", a.chessPosition.x, a.chessPosition.y, b.chessPosition.x, b.chessPosition.y);
        }

        static object Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        /// <summary>
        /// The active scene, the open dialogs and popups with their texts, coins and lives, the
        /// map's top bar, in a level the board with its counters, the boss and the cells, then
        /// what the game asked of the outside since the last show.
        /// </summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("scene " + SceneManager.GetActiveScene().name);
            GameInfoManager info = GameInfoManager.CreateInstance();
            sb.AppendLine(string.Format("coins {0}, lives {1}", info.coinAmount, info.lifeAmount));
            Dialogs<BaseTipUI>(sb, "dialog ");
            Dialogs<SpecialTipUI>(sb, "dialog ");
            Dialogs<LevelCompletedTipUI>(sb, "dialog ");
            Dialogs<GiftRewardControl>(sb, "popup ");
            Dialogs<LifeFullTipsUI>(sb, "popup ");
            Dialogs<TutorialDialog>(sb, "tutorial ");
            foreach (MapTopPanelControl top in UnityEngine.Object.FindObjectsOfType<MapTopPanelControl>())
            {
                sb.AppendLine("top" + Texts(top.gameObject));
            }
            if (SceneManager.GetActiveScene().name == "Game" && ChessManager.Instance != null && GameController.Instance.levelInfo != null)
            {
                sb.AppendLine(string.Format("level {0}, {1}, score {2}", GameController.Instance.levelInfo.levelId, GameController.Instance.GetGameState(), ScoreManager.Instance.totlaScore));
                sb.AppendLine("ui" + Texts(GameController.Instance.m_GameUI.gameObject));
                if (GridManager.Instance.bossUI != null)
                {
                    sb.AppendLine("boss" + Texts(GridManager.Instance.bossUI.gameObject));
                }
                // The no-more-matches banner the move checker puts up before it reshuffles.
                foreach (Transform banner in ChessboardChecker.Instance.transform)
                {
                    sb.AppendLine("banner " + banner.name);
                }
                sb.Append(Board());
                sb.Append(Cells());
            }
            Calls(sb, "device ", AndroidJavaObject.Calls);
            Calls(sb, "url ", Application.OpenedUrls);
            Calls(sb, "ad ", AdCalls.Calls);
            Calls(sb, "analytics event ", GoogleAnalyticsV4.Events);
            Calls(sb, "analytics timing ", GoogleAnalyticsV4.Timings);
            Calls(sb, "appsflyer ", AppsFlyer.Events);
            Calls(sb, "facebook login ", FBStandIn.Logins);
            Calls(sb, "facebook share ", FBStandIn.Shares);
            return sb.ToString();
        }

        // How many of each stand-in's recorded calls the last show printed.
        static readonly Dictionary<List<string>, int> s_Shown = new Dictionary<List<string>, int>();

        static void Calls(StringBuilder sb, string label, List<string> calls)
        {
            s_Shown.TryGetValue(calls, out int shown);
            foreach (string call in calls.Skip(shown <= calls.Count ? shown : 0))
            {
                sb.AppendLine(label + call);
            }
            s_Shown[calls] = calls.Count;
        }

        static void Dialogs<T>(StringBuilder sb, string label) where T : Component
        {
            foreach (T tip in UnityEngine.Object.FindObjectsOfType<T>())
            {
                sb.AppendLine(label + tip.name + Texts(tip.gameObject));
                foreach (IPointerClickHandler handler in tip.GetComponentsInChildren<IPointerClickHandler>())
                {
                    sb.AppendLine("  tap " + PathOf(((Component)handler).transform));
                }
            }
        }

        static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        static string Texts(GameObject root)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Text text in root.GetComponentsInChildren<Text>())
            {
                if (!string.IsNullOrEmpty(text.text))
                {
                    sb.Append(" | " + text.name + ": " + text.text.Replace("\n", " "));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// The board as text, top row first: the piece's colour letter, a sign for a special
        /// effect, a lower-case letter for a special kind, '.' for an empty cell, ' ' for no cell.
        /// </summary>
        public static string Board()
        {
            return Rows(1, (x, y) =>
            {
                ZalvoRo.Grid grid = GridManager.Instance.gridCells[x, y];
                return grid == null || !grid.hasChess ? " " : Piece(ChessManager.Instance.gridChess[x, y]);
            });
        }

        // A grid of text, top row first, each cell right-aligned in width, the columns numbered below.
        static string Rows(int width, Func<int, int, string> cell)
        {
            StringBuilder sb = new StringBuilder();
            for (int y = CommonDefine.MapMaxRows - 1; y >= 0; y--)
            {
                sb.Append(y).Append(' ');
                for (int x = 0; x < CommonDefine.MapMaxColumns; x++)
                {
                    sb.Append(' ').Append(cell(x, y).PadLeft(width));
                }
                sb.AppendLine();
            }
            sb.Append("  ");
            for (int x = 0; x < CommonDefine.MapMaxColumns; x++)
            {
                sb.Append(' ').Append(x.ToString().PadLeft(width));
            }
            return sb.AppendLine().ToString();
        }

        /// <summary>
        /// When a cell holds more than a plain cell, the cells' codes as the level files write
        /// them, top row first: the ice (5, 55) then the obstacle (6 to 66666 cream, 7 fence, 9
        /// pectin, 10 paper, 17 boss, 22 to 22222 firefly, 231 232 monster, 250 to 252 pie), '.' a
        /// plain cell; then each secret box, discolour piece and timer with its colour and value.
        /// </summary>
        public static string Cells()
        {
            StringBuilder pieces = new StringBuilder();
            string[,] codes = new string[CommonDefine.MapMaxColumns, CommonDefine.MapMaxRows];
            int width = 1;
            bool plain = true;
            for (int y = CommonDefine.MapMaxRows - 1; y >= 0; y--)
            {
                for (int x = 0; x < CommonDefine.MapMaxColumns; x++)
                {
                    ZalvoRo.Grid grid = GridManager.Instance.gridCells[x, y];
                    if (grid == null || grid.gridType == GridType.Invalid)
                    {
                        codes[x, y] = "";
                        continue;
                    }
                    string code = (grid.gridType == GridType.Normal ? "" : ((int)grid.gridType).ToString())
                        + (grid.gridObstacleType == GridObstacleType.Normal ? "" : ((int)grid.gridObstacleType).ToString());
                    codes[x, y] = code == "" ? "." : code;
                    width = Math.Max(width, code.Length);
                    plain &= code == "";
                    Chess chess = ChessManager.Instance.gridChess[x, y];
                    if (chess != null && (chess.chessType == ChessType.SecretBox || chess.chessType == ChessType.Discolor || chess.chessType == ChessType.Timer))
                    {
                        string value = chess.chessType == ChessType.Timer ? " " + (chess.RetrieveRemainTime() ?? chess.chessValue)
                            : chess.chessType == ChessType.SecretBox ? string.Format(" {0:D11}", chess.chessValue) : "";
                        pieces.AppendLine(string.Format("piece {0} {1} {2} {3}{4}", x, y, chess.chessType, chess.chessColor, value));
                    }
                }
            }
            return (plain ? "" : Rows(width, (x, y) => codes[x, y])) + pieces;
        }

        static string Piece(Chess chess)
        {
            if (chess == null)
            {
                return ".";
            }
            if (chess.chessType == ChessType.Discolor)
            {
                return "x";
            }
            if (chess.chessType != ChessType.Normal)
            {
                return chess.chessType.ToString().Substring(0, 1).ToLowerInvariant();
            }
            switch (chess.chessEffect)
            {
                case ChessEffect.RowElim: return "-";
                case ChessEffect.ColumnElim: return "|";
                case ChessEffect.TNT: return "*";
                case ChessEffect.Universal: return "@";
            }
            return chess.chessColor == ChessColor.Invalid ? "?" : chess.chessColor.ToString().Substring(0, 1);
        }
    }
}
