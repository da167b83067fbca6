/*
 * Maps each text command onto the running game. Clicks call the game's button handlers directly,
 * while keys, the mouse axis and touches fill the stubbed Input. Clicks, keys and run then step
 * the engine in fixed frames of Step seconds. Start registers Scene0's builder, loads scene 0 and
 * steps one frame, so every woken script has had Awake and Start before the first command arrives.
 * Show prints the active panels, visible texts, car state, active road counts and sounds, and it
 * empties each source's one-shot list as it goes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The typed input of the host: clicks on the scene's buttons, keys, mouse and touch, frames and a
/// text picture of the screen.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Seconds per simulated frame. For example, "run 1.5" gives RoundToInt(1.5 / 0.02) = 75
    /// frames.
    /// </summary>
    public const float Step = 0.02f;

    /// <summary>
    /// These are the names accepted after "click". A name not in this table, like an unparseable
    /// key, falls through to the unknown-command message.
    /// </summary>
    static readonly Dictionary<string, Action> buttons = new Dictionary<string, Action>
    {
        { "start", () => GameManager.instance.StartTheGame() },
        { "restart", () => GameManager.instance.RestartGame() },
        { "reset", () => RoadManager.instance.RoadReset() },
        { "garage", () => GameManager.instance.LoadGarage() },
        { "options", () => GameManager.instance.LoadOptions(true) },
        { "close", () => GameManager.instance.LoadOptions(false) },
        { "sound", () => OptionsController.instance.ChangeOption("sound") },
        { "music", () => OptionsController.instance.ChangeOption("music") },
        { "shadow", () => OptionsController.instance.ChangeOption("shadow") },
        { "rate", () => GameManager.instance.Rate() },
        { "exit", () => GameManager.instance.Exit() },
        { "daily", () => GameManager.instance.GrabDailyReward() },
        { "hide", () => GameManager.instance.HideRewardUI() },
        { "watch", () => GameManager.instance.WatchTheVideo() },
        { "share", () => UnityEngine.Object.FindObjectOfType<ScreenshotSharer>().ShareGifWithText() },
    };

    public static void Start()
    {
        Engine.AddScene(0, Scene0.Build);
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        // This frame runs the Start methods queued by the load, before any command can act.
        Engine.Frame(Step);
    }

    public static void Execute(string line)
    {
        // Repeated spaces are dropped and only the first two words count, so "click  start extra"
        // still clicks start. An empty line reaches the unknown-command message.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1] : "";
        switch (words.Length > 0 ? words[0] : "")
        {
            // The tap sound is queued before the handler runs, and one frame follows so Update
            // sees the state the handler changed.
            case "click" when buttons.ContainsKey(argument):
                SoundController.instance.TapSound();
                buttons[argument]();
                Engine.Frame(Step);
                break;
            // The key stays down for exactly one frame, because Frame ends by clearing keysDown.
            case "key" when Enum.TryParse(argument, out KeyCode key):
                Input.keysDown.Add(key);
                Engine.Frame(Step);
                break;
            // Mouse and touch only set state and step no frame. Their values stay in place across
            // frames until the next command changes them, unlike keys.
            case "mouse":
                Input.mouseX = Number(argument);
                break;
            case "touch":
                Input.touches.Clear();
                // Replaces any earlier touch with one Moved touch whose horizontal delta is the
                // argument; the touch lasts until "release".
                Input.touches.Add(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(Number(argument), 0) });
                break;
            case "release":
                Input.touches.Clear();
                break;
            case "run":
                // A zero or negative duration runs no frames. The loop stops early once the game
                // has called Application.Quit.
                for (int i = Mathf.RoundToInt(Number(argument) / Step); i > 0 && !Application.quit; i--)
                {
                    Engine.Frame(Step);
                }
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    static void Show()
    {
        var panels = new List<string>();
        foreach (Transform child in Children(Scene0.canvas.transform))
        {
            // A direct child counts as a panel when it is active in the hierarchy and is not a
            // Text. It must also have either no Image or an enabled one, so a disabled Image hides
            // it.
            if (child.gameObject.activeInHierarchy && child.GetComponent<Text>() == null && child.GetComponent<Image>()?.enabled != false)
            {
                panels.Add(child.name);
            }
        }
        Console.WriteLine("panels: " + string.Join(", ", panels));
        var sounds = new List<string>();
        foreach (GameObject go in Engine.objects)
        {
            Text text = go.GetComponent<Text>();
            if (text != null && go.activeInHierarchy)
            {
                // Line breaks become spaces, so each label prints on a single line.
                Console.WriteLine(go.name + ": " + text.text.Replace("\n", " "));
            }
            AudioSource source = go.GetComponent<AudioSource>();
            if (source == null)
            {
                continue;
            }
            if (source.isPlaying)
            {
                sounds.Add(source.clip.name + (source.mute ? " (muted)" : ""));
            }
            foreach (AudioClip clip in source.oneShots)
            {
                sounds.Add(clip.name + " once");
            }
            // Clearing the list after reading it makes each show report only the one-shots played
            // since the previous show.
            source.oneShots.Clear();
        }
        Rigidbody car = PlayerController.instance.GetComponent<Rigidbody>();
        Console.WriteLine("car: position " + car.transform.position + " speed " + car.velocity.magnitude.ToString("F1"));
        RoadManager roads = RoadManager.instance;
        Console.WriteLine("road pieces: " + Active(roads.pistasParent) + ", obstacles: " + Active(roads.obstaclesParent) + ", coins: " + Active(roads.coinsParent));
        Console.WriteLine("sounds: " + string.Join(", ", sounds));
    }

    /// <summary>
    /// Parses with the invariant culture, so "0.5" reads the same on any machine. Text that is not
    /// a number throws.
    /// </summary>
    static float Number(string text)
    {
        return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
    }

    static IEnumerable<Transform> Children(Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            yield return parent.GetChild(i);
        }
    }

    /// <summary>
    /// Counts direct children whose own activeSelf is set, whatever the parent's state.
    /// </summary>
    static int Active(Transform parent)
    {
        int count = 0;
        foreach (Transform child in Children(parent))
        {
            count += child.gameObject.activeSelf ? 1 : 0;
        }
        return count;
    }
}
