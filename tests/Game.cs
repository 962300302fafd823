using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine, loads a scene through example's builders and drives it
/// with the host's typed commands.
/// </summary>
public abstract class Game
{
    protected Game()
    {
        PlayerLoop.Reset();
        Scenes.Register();
    }

    protected static void Load(int scene, params string[] prefs)
    {
        for (int i = 0; i < prefs.Length; i += 2) PlayerPrefs.SetString(prefs[i], prefs[i + 1]);
        PlayerLoop.Load(scene);
    }

    // Loads a round and waits out its thirteen-second intro.
    protected static void Begin(int scene, params string[] prefs)
    {
        Load(scene, prefs);
        Run("wait 13.1");
    }

    // Runs the round clock out with Space held, then waits for the winner shot.
    protected static void EndClock()
    {
        Run("hold Space", "wait 10.5", "release Space", "wait 3.2");
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) Host.Run(command);
    }

    // What the run printed, for the warnings and the engine's reports.
    protected static string Printed(Action act)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            act();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    protected static GameObject Find(string name) => PlayerLoop.Find(name);
    protected static bool Shown(string name) => Find(name) != null && Find(name).activeInHierarchy;
    protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;
    protected static T The<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    protected static Sound Sound(string name) => The<AudioManager>().sounds.First(s => s.name == name);
}
