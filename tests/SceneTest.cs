/*
 * Gives every scene test a fresh game. The constructor points saved data at a temp folder, clears
 * prefs, quit and input state, captures console output and then starts the command runner. Dispose
 * puts the real console back. Helpers reach the singleton managers and list, place or deactivate
 * objects. Parallel runs are disabled because all of this state is static and shared.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts scene 0 as example/ does, with its own empty saved values.
/// </summary>
public abstract class SceneTest : IDisposable
{
    /// <summary>
    /// Captured once, before any test redirects the console, so Dispose can always restore the real
    /// writer.
    /// </summary>
    static readonly TextWriter standardOutput = Console.Out;
    protected readonly StringWriter output = new StringWriter();

    protected SceneTest()
    {
        // The process id keeps separate test processes from sharing saved data.
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
        PlayerPrefs.DeleteAll();
        Application.quit = false;
        Input.touches.Clear();
        Input.mouseX = 0;
        // Redirecting before Commands.Start catches anything it prints.
        Console.SetOut(output);
        Commands.Start();
    }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Commands.Execute(line);
        }
    }

    protected static RoadManager Roads => RoadManager.instance;
    protected static GameManager Game => GameManager.instance;
    protected static PlayerController Car => PlayerController.instance;

    protected static GameObject PlaceAhead(GameObject thing, float distance, float height = 0.5f)
    {
        // The 0.5 offset means the default height keeps the object level with the car, while
        // distance moves it forward along z.
        thing.transform.position = Car.transform.position + new Vector3(0, height - 0.5f, distance);
        return thing;
    }

    protected static GameObject Rock(string tag)
    {
        var rock = new GameObject(tag);
        rock.AddComponent<BoxCollider>();
        rock.tag = tag;
        return rock;
    }

    protected static GameObject[] Active(Transform parent)
    {
        // Only direct children are listed, and each is kept by its own activeSelf flag, whatever
        // its parent's state.
        return Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).gameObject).Where(go => go.activeSelf).ToArray();
    }

    protected static void ClearObstacles()
    {
        foreach (GameObject obstacle in Active(Roads.obstaclesParent))
        {
            obstacle.SetActive(false);
        }
    }

    public void Dispose()
    {
        Console.SetOut(standardOutput);
    }
}
