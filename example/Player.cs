// The example player: Unity loads the game's scripts, so this plays the Unity player's part on the
// engine stand-in. It builds each scene's objects with placeholder art (Scenes.cs), passes on the
// player's clicks, drags and keys, and runs the frames. One command a line:
//   scene NAME | click PATH | drag PATH X Y | pinch PIXELS | key NAME | wait SECONDS
//   color PATH R G B | show [PATH] | quit
// Settings (environment): DRESSUP_DATA (persistent data folder), DRESSUP_WEB (folder standing in for
// the web), DRESSUP_PLATFORM (e.g. Android; a desktop player by default), DRESSUP_PERMISSION (grant or
// deny: the answer the phone's permission dialog gives), DRESSUP_TV (1: the phone says it is a TV),
// DRESSUP_SEED (random seed).
using System;
using System.Globalization;
using System.Linq;
using IndieStudio.DrawingAndColoring.Logic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Starts the game at the Menu scene and runs the player's commands.
/// </summary>
public static class Player
{
    /// <summary>
    /// Reads the settings, registers the scenes and assets and loads "Menu".
    /// </summary>
    public static void Start()
    {
        EngineHost.Platform = Enum.TryParse(Environment.GetEnvironmentVariable("DRESSUP_PLATFORM"), true, out RuntimePlatform platform)
            ? platform : RuntimePlatform.LinuxPlayer;
        AndroidPermissionsManager.DialogAnswer = Environment.GetEnvironmentVariable("DRESSUP_PERMISSION") == "grant";
        if (Environment.GetEnvironmentVariable("DRESSUP_TV") == "1")
        {
            AndroidJavaObject.Answers["getCurrentModeType"] = 4;
        }
        if (int.TryParse(Environment.GetEnvironmentVariable("DRESSUP_SEED"), out int seed))
        {
            UnityEngine.Random.InitState(seed);
        }
        Scenes.Register();
        EngineHost.LoadScene("Menu");
        EngineHost.FlushTexts();
    }

    /// <summary>
    /// Runs one command; false for quit.
    /// </summary>
    public static bool Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return true;
        }
        try
        {
            switch (words[0])
            {
                case "quit":
                    return false;
                case "scene":
                    EngineHost.LoadScene(words[1]);
                    break;
                case "click":
                    Click(Find(words[1]));
                    EngineHost.Step();
                    break;
                case "drag":
                    Drag(Find(words[1]), new Vector3(Number(words[2]), Number(words[3])));
                    break;
                case "pinch":
                    Pinch(Number(words[1]));
                    break;
                case "key":
                    EngineHost.KeysDown.Add(Enum.Parse<KeyCode>(words[1], true));
                    EngineHost.Step();
                    break;
                case "wait":
                    EngineHost.Wait(Number(words[1]));
                    break;
                case "color":
                    ShapePart part = Find(words[1]).GetComponent<ShapePart>();
                    if (part == null)
                    {
                        throw new PlayerException(words[1] + " has no colourable part");
                    }
                    part.targetColor = new Color(Number(words[2]), Number(words[3]), Number(words[4]));
                    break;
                case "show":
                    Show(words.Length > 1 ? Find(words[1]) : null);
                    break;
                default:
                    EngineHost.Print("player", "unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is PlayerException || e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            EngineHost.Print("player", e is IndexOutOfRangeException ? "missing argument" : e.Message);
        }
        EngineHost.FlushTexts();
        return true;
    }

    class PlayerException : Exception
    {
        public PlayerException(string message) : base(message) { }
    }

    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    /// <summary>
    /// Finds an object by its path from its root, as Transform.Find reads it (inactive ones too).
    /// </summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/', 2);
        Transform found = EngineHost.Roots().Where(g => g.name == parts[0])
            .Select(g => parts.Length == 1 ? g.transform : g.transform.Find(parts[1])).FirstOrDefault(t => t != null);
        return found != null ? found.gameObject : throw new PlayerException("no object at " + path);
    }

    /// <summary>
    /// A click on a Button selects and presses it; on a Toggle it flips it.
    /// </summary>
    static void Click(GameObject go)
    {
        if (!go.activeInHierarchy)
        {
            throw new PlayerException(go.name + " is hidden");
        }
        MousePosition(go.transform.position, go.GetComponent<RectTransform>() != null);
        if (go.GetComponent<Button>() is Button button)
        {
            button.Select();
            button.onClick.Invoke();
        }
        else if (go.GetComponent<Toggle>() is Toggle toggle)
        {
            toggle.isOn = !toggle.isOn;
        }
        else
        {
            throw new PlayerException(go.name + " is not a button or toggle");
        }
    }

    static void MousePosition(Vector3 position, bool screenSpace)
    {
        EngineHost.MousePosition = screenSpace ? position : WorldToScreen(position);
    }

    static Vector3 WorldToScreen(Vector3 world)
    {
        Camera camera = Camera.main;
        float unit = EngineHost.ScreenHeight / 2f / camera.orthographicSize;
        Vector3 c = camera.transform.position;
        return new Vector3(EngineHost.ScreenWidth / 2f + (world.x - c.x) * unit, EngineHost.ScreenHeight / 2f + (world.y - c.y) * unit, 0);
    }

    /// <summary>
    /// A pointer drag of the object from where it is to a screen point, through its drag handlers.
    /// </summary>
    static void Drag(GameObject go, Vector3 to)
    {
        var data = new PointerEventData(EventSystem.current);
        MousePosition(go.transform.position, false);
        foreach (IBeginDragHandler h in go.GetComponents<IBeginDragHandler>())
        {
            h.OnBeginDrag(data);
        }
        EngineHost.Step();
        EngineHost.MousePosition = to;
        foreach (IDragHandler h in go.GetComponents<IDragHandler>())
        {
            h.OnDrag(data);
        }
        EngineHost.Step();
        foreach (IEndDragHandler h in go.GetComponents<IEndDragHandler>())
        {
            h.OnEndDrag(data);
        }
        EngineHost.Step();
    }

    /// <summary>
    /// Two fingers moving apart by the given pixels (together when negative) over one frame.
    /// </summary>
    static void Pinch(float pixels)
    {
        float half = pixels / 2;
        EngineHost.Touches.Add(new Touch { position = new Vector2(300 - half, 300), deltaPosition = new Vector2(-half, 0) });
        EngineHost.Touches.Add(new Touch { position = new Vector2(500 + half, 300), deltaPosition = new Vector2(half, 0), fingerId = 1 });
        EngineHost.Step();
        EngineHost.Touches.Clear();
    }

    /// <summary>
    /// Prints the active objects (of one subtree or of the whole scene) with texts, positions (anchored
    /// ones in the UI), animators, outline colours and scroll positions.
    /// </summary>
    static void Show(GameObject root)
    {
        foreach (GameObject go in root != null ? new[] { root } : EngineHost.Roots().Where(g => g.activeInHierarchy).ToArray())
        {
            ShowTree(go.transform, 0);
        }
    }

    static void ShowTree(Transform t, int depth)
    {
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        string line = new string(' ', depth * 2) + t.name;
        if (t.GetComponent<Text>() is Text text)
        {
            line += " \"" + text.text.Replace("\n", "\\n") + "\"";
        }
        if (!(t is RectTransform rect))
        {
            Vector3 screen = Camera.main != null ? WorldToScreen(t.position) : Vector3.zero;
            line += string.Format(CultureInfo.InvariantCulture, " at ({0:0.##}, {1:0.##}) screen ({2:0}, {3:0})", t.position.x, t.position.y, screen.x, screen.y);
        }
        else
        {
            line += string.Format(CultureInfo.InvariantCulture, " anchored ({0:0.#}, {1:0.#})", rect.anchoredPosition.x, rect.anchoredPosition.y);
        }
        if (t.GetComponent<Animator>() is Animator animator)
        {
            line += animator.enabled ? " animator on" : " animator off";
        }
        if (t.GetComponent<Renderer>()?.sharedMaterial?.GetColor("_OutlineColor") is Color outline && outline != Color.clear)
        {
            line += " outline " + outline;
        }
        if (t.GetComponent<ScrollRect>() is ScrollRect scroll)
        {
            line += string.Format(CultureInfo.InvariantCulture, " scroll ({0:0.##}, {1:0.##})", scroll.horizontalNormalizedPosition, scroll.verticalNormalizedPosition);
        }
        Console.WriteLine(line);
        foreach (Transform child in t)
        {
            ShowTree(child, depth + 1);
        }
    }
}
