// The start: plays the Unity player's part for the game's scripts. It builds the two scenes and
// the prefabs in code, reads one command a line, runs the frames and prints the screen as text.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Program
{
    /// <summary>
    /// This is the game time each command runs for, and Run turns it into frames: the default 2 s
    /// gives 120 frames and "--seconds 1" gives 60. Any other argument list leaves it at 2.
    /// </summary>
    static float seconds = 2f;

    static int Main(string[] args)
    {
        // The invariant culture makes parsed and printed numbers independent of the machine's
        // locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        if (args.Length == 2 && args[0] == "--seconds") seconds = float.Parse(args[1], CultureInfo.InvariantCulture);

        Engine.AddScene("menu", () =>
        {
            Camera();
            GameObject menu = new GameObject("Menu");
            menu.AddComponent<Menu_GUI>();
            menu.AddComponent<KeyController>();
            // The music keeps its own object: the singleton keeps that object across loads.
            GameObject sound = new GameObject("SoundManager");
            AudioSource music = sound.AddComponent<AudioSource>();
            Assets.SoundManager manager = sound.AddComponent<Assets.SoundManager>();
            // The AudioSource is written into the manager's non-public instance field by
            // reflection. If that field is renamed, GetField returns null and SetValue throws
            // while the menu scene is built, before the first screen.
            typeof(Assets.SoundManager).GetField("_backgroundMusic", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, music);
        });
        Engine.AddScene("game", () =>
        {
            Camera();
            new GameObject("Game").AddComponent<GameGUI>().back_gr = new GameObject("back_gr");
        });
        // Prefabs are taken out of Engine.objects, so they neither get frames nor print. Blank
        // carries an Item, each Instantiate copy of it gets its own Item, and those copies are
        // what tap searches for.
        Resources.Add(new GameObject("Blank")).AddComponent<Item>();
        // The mark and line prefabs are bare objects. Print tells their clones apart only by the
        // names Instantiate gives them, such as x(Clone).
        foreach (string prefab in new[] { "x", "o", "line_blue", "line_red" })
            Resources.Add(new GameObject(prefab));

        // The first screen prints before any command is read, so the n-th accepted command's
        // screen is the (n+1)-th printed.
        Engine.Load("menu");
        Run(null);
        Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The split makes at most two parts, so the argument keeps its spaces: "tap 2 1" gives
            // the command tap and the argument "2 1".
            string[] words = line.Trim().Split(' ', 2);
            GameObject touched = null;
            switch (words[0])
            {
                case "click":
                    // Buttons are counted in the order the last frame drew them, the same order
                    // Print numbered them, so click 2 hits the button shown as [2].
                    var buttons = GUI.drawn.Where(d => d.kind == "button").ToList();
                    if (!int.TryParse(words.Length > 1 ? words[1] : "", out int n) || n < 1 || n > buttons.Count)
                    {
                        Console.WriteLine("no such control");
                        // A rejected command skips Run and Print, so it adds no screen.
                        continue;
                    }
                    // The click lands on the button's centre. A button that hits it clears it, and
                    // Frame clears it after OnGUI, so it acts only in Run's first frame and on at
                    // most one button.
                    GUI.click = buttons[n - 1].rect.center;
                    break;
                case "tap":
                    string[] cell = (words.Length > 1 ? words[1] : "").Split(' ');
                    // A cell is matched by comparing the Item's x and y as text with the two
                    // words, so "tap 1" or "tap 1 a" finds nothing.
                    Item item = Engine.objects.SelectMany(o => o.GetComponents<Item>())
                        .FirstOrDefault(i => cell.Length == 2 && i.x.ToString() == cell[0] && i.y.ToString() == cell[1]);
                    if (item == null)
                    {
                        Console.WriteLine("no such cell");
                        continue;
                    }
                    touched = item.gameObject;
                    // Run empties Input.touches after each frame, so scripts see this Began touch
                    // only in the frame that also sends OnMouseDown to the tapped object.
                    Input.touches = new[] { new Touch { phase = TouchPhase.Began } };
                    break;
                case "type":
                    TouchScreenKeyboard keyboard = TouchScreenKeyboard.current;
                    if (keyboard == null || !keyboard.active)
                    {
                        Console.WriteLine("no keyboard is open");
                        continue;
                    }
                    // Typing goes one character a frame: the text is cleared, a frame runs after
                    // each character, and a final frame runs before the keyboard closes. So "type
                    // Ann" runs five frames before Run's frames.
                    keyboard.text = "";
                    Engine.Frame();
                    foreach (char c in words.Length > 1 ? words[1] : "")
                    {
                        keyboard.text += c;
                        Engine.Frame();
                    }
                    Engine.Frame();
                    keyboard.active = false;
                    break;
                case "drag":
                    if (!float.TryParse(words.Length > 1 ? words[1] : "", NumberStyles.Float, CultureInfo.InvariantCulture, out float dy))
                    {
                        Console.WriteLine("drag takes pixels");
                        continue;
                    }
                    // The drag starts at the centre of the camera's pixel area, which is (540,
                    // 960) for the 1080 by 1920 camera that Camera() makes.
                    Vector2 from = new Vector2(UnityEngine.Camera.main.pixelWidth / 2f, UnityEngine.Camera.main.pixelHeight / 2f);
                    for (int step = 0; step <= 6; step++)
                    {
                        // The drag takes seven frames: Began at the start, Moved by a fifth of dy
                        // on steps 1 to 5, and Ended at the full dy. With dy 768, y runs 960,
                        // 1113.6, 1267.2, 1420.8, 1574.4, 1728, 1728.
                        TouchPhase phase = step == 0 ? TouchPhase.Began : step == 6 ? TouchPhase.Ended : TouchPhase.Moved;
                        Input.touches = new[] { new Touch { phase = phase, position = new Vector2(from.x, from.y + dy * Math.Min(step, 5) / 5f) } };
                        Engine.Frame();
                    }
                    Input.touches = new Touch[0];
                    break;
                case "esc":
                    // Escape counts as released only until the end of the next frame, when Frame
                    // clears the list.
                    Input.released.Add(KeyCode.Escape);
                    break;
                case "wait":
                case "":
                    break;
                case "quit":
                    return 0;
                default:
                    Console.WriteLine("commands: click N, tap COL ROW, type TEXT, drag DY, esc, wait, quit");
                    continue;
            }
            Run(touched);
            if (Engine.quit) return 0;
            Print();
        }
        return 0;
    }

    static void Camera()
    {
        // Each scene makes its own camera, and drag reads this camera's size through Camera.main.
        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.pixelWidth = 1080;
        camera.pixelHeight = 1920;
    }

    /// <summary>Frames of 1/60 s for the command's time; a touch lasts the first frame.</summary>
    static void Run(GameObject touched)
    {
        // The frame count is rounded, not truncated: 2 s gives 120 frames and 0.01 s still gives
        // 1. The loop also stops right after a frame that quits.
        for (int frame = 0; frame < (int)Math.Round(seconds * 60) && !Engine.quit; frame++)
        {
            Engine.Frame(frame == 0 ? touched : null);
            Input.touches = new Touch[0];
        }
    }

    static void Print()
    {
        Console.WriteLine("== " + Engine.scene + " ==");
        // All audio sources count together: music is playing if any one plays, and the start count
        // is the sum of their Play calls.
        AudioSource[] music = Engine.objects.SelectMany(o => o.GetComponents<AudioSource>()).ToArray();
        if (music.Length > 0)
            Console.WriteLine("music: " + (music.Any(m => m.isPlaying) ? "playing" : "stopped") + ", started " + music.Sum(m => m.plays) + " time(s)");
        int number = 0;
        foreach (var (kind, rect, text) in GUI.drawn)
        {
            // Newlines are printed as a backslash and n, so each drawn control stays on one output
            // line, as in label: Bob\n win.
            string shown = (text ?? "").Replace("\n", "\\n");
            // Buttons get the same numbers, from 1, that click uses; labels and textures are
            // printed by kind and not numbered.
            if (kind == "button") Console.WriteLine("[" + ++number + "] " + shown);
            else Console.WriteLine(kind + ": " + shown);
        }
        if (Engine.scene != "game") return;
        char[,] board = new char[GameGUI.C_F, GameGUI.C_F];
        for (int col = 0; col < GameGUI.C_F; col++)
            for (int row = 0; row < GameGUI.C_F; row++)
                board[col, row] = '.';
        foreach (GameObject o in Engine.objects)
        {
            Vector3 at = o.transform.position;
            // Rows grow downward: an object at x = offset + 2 * size, y = offsety - size lands in
            // column 2, row 1. An object that rounds outside the board is skipped.
            int c = (int)Math.Round((at.x - GameGUI.offset) / GameGUI.size);
            int r = (int)Math.Round((GameGUI.offsety - at.y) / GameGUI.size);
            if (c < 0 || r < 0 || c >= GameGUI.C_F || r >= GameGUI.C_F) continue;
            if (o.name == "x(Clone)" || o.name == "o(Clone)")
                board[c, r] = o.name[0];
            if (o.name.StartsWith("line_"))
            {
                // The rounded z angle picks the stroke: 45 is /, 90 is |, 135 is \ and any other
                // value, 0 included, is -. The cell reported is the one under the line's position.
                string direction = (int)Math.Round(o.transform.eulerAngles.z) switch { 45 => "/", 90 => "|", 135 => "\\", _ => "-" };
                Console.WriteLine("strike: " + o.name.Replace("(Clone)", "") + " " + direction + " through " + c + " " + r);
            }
        }
        // Rows print top to bottom with spaced columns, so a 3 by 3 row reads like x o .
        for (int row = 0; row < GameGUI.C_F; row++)
            Console.WriteLine(string.Join(" ", Enumerable.Range(0, GameGUI.C_F).Select(col => board[col, row])));
    }
}
