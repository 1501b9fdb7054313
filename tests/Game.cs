using System;
using System.IO;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;

// The tests share the engine's static state and the console: one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A run of the game through the play host, with PlayerPrefs in a file of its own and the printed
/// output kept for the test to read.
/// </summary>
public sealed class Game : IDisposable
{
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;

    public GameHost Host { get; }

    public Game(string prefsFile = null)
    {
        PlayerPrefs.FilePath = prefsFile ?? Path.GetTempFileName();
        Console.SetOut(output);
        UnityEngine.Random.InitState(1);
        Host = new GameHost();
    }

    // A run that has clicked Play and is in Level1
    public static Game Level(string prefsFile = null)
    {
        var game = new Game(prefsFile);
        game.Run("click ButtonPlay", "wait 2");
        return game;
    }

    // All that the run has printed
    public string Output => output.ToString();

    // Runs the commands and returns what they printed
    public string Run(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands) Host.Execute(command);
        return output.ToString().Substring(start);
    }

    // Runs frames until the object is gone; its last place and the frames it took
    public (Vector3 place, int frames) Follow(Transform target)
    {
        Vector3 place = Vector3.zero;
        int frames = 0;
        for (; target != null; frames++)
        {
            place = target.position;
            Run("wait 1");
        }
        return (place, frames);
    }

    // The mouse at X Y units from the camera's centre, which is on the player in Level1 (108 pixels a unit)
    public static string Mouse(float x, float y) => $"mouse {960 + x * 108} {540 + y * 108}";

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public static void Put(string name, float x, float y) => GameObject.Find(name).transform.position = new Vector3(x, y, 0f);

    // Active objects of that name
    public static int Count(string name)
    {
        int count = 0;
        foreach (Transform t in UnityEngine.Object.FindObjectsByType<Transform>(FindObjectsSortMode.None))
        {
            if (t.name == name) count++;
        }
        return count;
    }

    public static T Element<T>(string name) where T : VisualElement =>
        UnityEngine.Object.FindFirstObjectByType<UIDocument>().rootVisualElement.Q<T>(name);

    public void Dispose() => Console.SetOut(console);
}
