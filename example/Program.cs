using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using QuameVio.KittyPawp;
using QuameVio.KittyPawp.LevelEditor;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace KittyPawp.Example
{
    /// <summary>
    /// The host's part: registers the scenes, opens one, runs frames and passes typed commands on as
    /// the player's hands, printing what the screen shows after each.
    /// </summary>
    public static class Program
    {
        const float frameTime = 1f / 30f;
        const string help = "commands: shoot X Y [right] | aim X Y | click NAME [right] | key NAME | wait SECONDS | print | quit";

        public static void Main(string[] args)
        {
            Run(args, Console.In, Console.Out);
        }

        public static void Run(string[] args, TextReader input, TextWriter output)
        {
            PlayerLoop.RegisterScene("Game", () => GameScene.Build());
            PlayerLoop.RegisterScene("LevelEditor", () => LevelEditorScene.Build());
            PlayerLoop.RegisterScene("WorldMap", WorldMapScene.Build);
            if (args.Length > 1 && args[0] == "LevelEditor")
            {
                // The editor opens on the file as another scene would open it: at the end of the first frame.
                LevelEditor.GoToSceneAndLoadLevel(args[1]);
            }
            else
            {
                BaseGame.SetCurrentLevelIndex(args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) - 1 : 0);
                PlayerLoop.LoadLevelNow(args.Length > 0 ? args[0] : "Game");
            }
            output.WriteLine(help);
            Settle();
            Print(output);

            string line;
            while (!IsOver() && (line = input.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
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
                    Command(words);
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is InvalidOperationException)
                {
                    output.WriteLine("Cannot do \"" + line + "\": " + e.Message + " (" + help + ")");
                    continue;
                }
                Settle();
                Print(output);
            }
            if (IsOver())
            {
                QuameVio.KittyPawp.KittyPawp game = UnityEngine.Object.FindObjectOfType<QuameVio.KittyPawp.KittyPawp>();
                output.WriteLine(gameFsm.Fsm.PreviousActiveState.Name == "Win" ? "Result: win, score " + game.score + ", " + game.stars + " stars" : "Result: loss, score " + game.score);
            }
            PlayerLoop.Quit();
        }

        static void Command(string[] words)
        {
            switch (words[0])
            {
                case "shoot":
                case "aim":
                    Vector3 target = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0f);
                    int mouseButton = words.Last() == "right" ? 1 : 0;
                    Input.mousePosition = Camera.main.WorldToScreenPoint(target);
                    Input.SetMouseButton(mouseButton, true);
                    PlayerLoop.Frame(frameTime);
                    if (words[0] == "shoot")
                    {
                        Input.SetMouseButton(mouseButton, false);
                    }
                    break;
                case "click":
                    GameObject clicked = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).First(g => g.name == string.Join(" ", words.Skip(1).Where(w => w != "right")));
                    Button button = clicked.GetComponent<Button>();
                    if (button != null)
                    {
                        if (!button.interactable)
                        {
                            throw new InvalidOperationException(clicked.name + " is not interactable");
                        }
                        button.onClick.Invoke();
                    }
                    foreach (IPointerClickHandler handler in clicked.GetComponents<IPointerClickHandler>())
                    {
                        handler.OnPointerClick(new PointerEventData { button = words.Last() == "right" ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left });
                    }
                    break;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    break;
                case "wait":
                    for (float time = 0f; time < float.Parse(words[1], CultureInfo.InvariantCulture); time += frameTime)
                    {
                        PlayerLoop.Frame(frameTime);
                    }
                    break;
                case "print":
                    break;
                default:
                    throw new ArgumentException("unknown command");
            }
        }

        static PlayMakerFSM gameFsm
        {
            get { return UnityEngine.Object.FindObjectOfType<PlayMakerFSM>(); }
        }

        static bool IsOver()
        {
            return gameFsm != null && gameFsm.Fsm.ActiveStateName == "End";
        }

        /// <summary>
        /// Runs frames until the game waits for the player (a second outside the Game scene).
        /// </summary>
        static void Settle()
        {
            PlayerLoop.Frame(frameTime);
            for (float time = 0f; time < 60f; time += frameTime)
            {
                if (gameFsm == null ? time >= 1f : new[] { "Aim", "SecondChance", "End" }.Contains(gameFsm.Fsm.ActiveStateName))
                {
                    return;
                }
                PlayerLoop.Frame(frameTime);
            }
        }

        /// <summary>
        /// The y of the board's top row and the board as colour letters, each followed by its kind's
        /// mark, odd rows shifted by half a cell; the aim line while it shows; then score, shots,
        /// state and the texts on screen.
        /// </summary>
        static void Print(TextWriter output)
        {
            Board board = UnityEngine.Object.FindObjectOfType<Board>();
            if (board != null && board.lastOccupiedRow >= 0)
            {
                output.WriteLine("board, top row at y " + Number(board.bubbleContainer.position.y + board.GetPositionOnBoard(0, 0).y)
                    + " (R Y G B P T colours; marks: f food, k kitty litter, m morph, r racoon, s moving steel, ? random):");
                for (int row = 0; row <= board.lastOccupiedRow; row++)
                {
                    StringBuilder line = new StringBuilder(row % 2 != 0 ? " " : string.Empty);
                    for (int col = 0; col < board.colCount; col++)
                    {
                        line.Append(board.IsValidGridPosition(col, row) ? Cell(board.GetCells(col, row)) : string.Empty);
                    }
                    output.WriteLine(line.ToString().TrimEnd());
                }
            }
            NormalAimLine aimLine = UnityEngine.Object.FindObjectOfType<NormalAimLine>();
            if (aimLine != null && aimLine.points != null)
            {
                output.WriteLine("aim line: " + string.Join(" ", aimLine.points.Select(p => "(" + Number(p.x) + ", " + Number(p.y) + ")"))
                    + "  dots " + UnityEngine.Object.FindObjectsOfType<AimLineCircle>().Length);
            }
            QuameVio.KittyPawp.KittyPawp game = UnityEngine.Object.FindObjectOfType<QuameVio.KittyPawp.KittyPawp>();
            if (game != null && game.levelSettings != null)
            {
                IBubble next = game.bubbleQueue.currentBubble;
                output.WriteLine("score " + game.score + "  shots " + game.shotsLeft + (game.gameMode == GameMode.timeAttack ? "  time " + (int)game.timeLeft : string.Empty)
                    + "  bubble " + (next == null ? "-" : Cell(new[] { next }).Trim()) + "  super " + game.superManager.charge + "  state " + gameFsm.Fsm.ActiveStateName);
            }
            var texts = UnityEngine.Object.FindObjectsOfType<Text>().Select(t => t.name + ": " + t.text)
                .Concat(UnityEngine.Object.FindObjectsOfType<TMP_Text>().Select(t => t.name + ": " + t.text))
                .Where(t => !t.EndsWith(": "));
            output.WriteLine("texts: " + string.Join(" | ", texts));
        }

        static string Number(float value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        static string Cell(IBubble[] bubbles)
        {
            if (bubbles.Length == 0)
            {
                return ". ";
            }
            IBubble bubble = bubbles.OrderBy(b => b.layer).First();
            string color = bubble.bubbleColorMask.HasColor() ? bubble.bubbleColorMask.ToString().Substring(0, 1).ToUpper() : "-";
            ColoredBubble colored = bubble as ColoredBubble;
            string mark = bubbles.Any(b => b.bubbleType == BubbleType.movingSteel) ? "s"
                : colored != null && colored.isRandomizable && !bubble.bubbleColorMask.HasColor() ? "?"
                : bubble.bubbleType == BubbleType.food ? "f" : bubble.bubbleType == BubbleType.kittyLitter ? "k"
                : bubble.bubbleType == BubbleType.morph ? "m" : bubble.bubbleType == BubbleType.racoon ? "r"
                : bubble.bubbleType == BubbleType.fireball ? "x" : " ";
            return color + mark;
        }
    }
}
