using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Loads scene 0 and reads typed commands, one a line; frames of 0.02 s run only when a command
/// asks for them.
/// </summary>
public static class Host
{
    public const float Step = 0.02f;

    static void Main()
    {
        Scenes.Register();
        PlayerLoop.Load(0);
        string line;
        // The loop ends when input runs out or once quitRequested is set.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line);
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
            {
                Console.WriteLine(e.Message);
            }
        }
    }

    public static void Run(string line)
    {
        // Runs of spaces make no empty words, so a blank line is ignored.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "axis":
                Input.SetAxis(words[1], Number(words[2]));
                break;
            case "press":
                Input.SetKey(Key(words[1]), true);
                // The key is down for exactly one frame of Step. hold and release run no frame.
                PlayerLoop.Frame(Step);
                Input.SetKey(Key(words[1]), false);
                break;
            case "hold":
                Input.SetKey(Key(words[1]), true);
                break;
            case "release":
                Input.SetKey(Key(words[1]), false);
                break;
            case "click":
                Click(words[1]);
                break;
            case "set":
                Set(words[1], words[2]);
                break;
            case "touch":
                PlayerLoop.Touch(Find(words[1]), Find(words[2]));
                break;
            case "wait":
                Wait(Number(words[1]));
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("Unknown command: " + line);
                break;
        }
    }

    public static void Wait(float seconds)
    {
        // The step count is rounded, so 1 s gives 50 frames and zero or negative gives none. A
        // quit request stops it early.
        for (int i = 0; i < Math.Round(seconds / Step) && !Application.quitRequested; i++)
            PlayerLoop.Frame(Step);
    }

    // A disabled button, or one that is not shown, takes no click.
    public static void Click(string name)
    {
        Button button = Find(name).GetComponent<Button>();
        if (button.enabled && button.gameObject.activeInHierarchy) button.onClick.Invoke();
        else Console.WriteLine(name + " takes no click");
    }

    public static void Set(string name, string value)
    {
        GameObject target = Find(name);
        // Every one of these controls on the object is set. A toggle turns on only for the exact
        // word "on".
        if (target.GetComponent<Slider>() is Slider slider) slider.value = Number(value);
        if (target.GetComponent<Dropdown>() is Dropdown dropdown) dropdown.value = int.Parse(value);
        if (target.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = value == "on";
    }

    public static void Show()
    {
        Console.WriteLine($"Scene {PlayerLoop.scene}, display {Screen.width} x {Screen.height} {(Screen.fullScreen ? "fullscreen" : "windowed")}");
        // Only objects active in the scene are listed, so hidden screens do not show.
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            Console.WriteLine($"  {text.gameObject.name}: {text.text.Replace("\n", "\\n")}{Tint(text.color)}");
        foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
            Console.WriteLine($"  image {image.gameObject.name}{Tint(image.color)}{(image.sprite != null ? ", sprite " + image.sprite.name : "")}");
        foreach (MeshRenderer mesh in UnityEngine.Object.FindObjectsOfType<MeshRenderer>())
            Console.WriteLine($"  mesh {mesh.gameObject.name} {mesh.material.color}");
        foreach (Camera camera in UnityEngine.Object.FindObjectsOfType<Camera>().Where(c => c.enabled))
            Console.WriteLine($"  camera {camera.gameObject.name}, field of view {camera.fieldOfView:0.0}");
        foreach (Sound sound in UnityEngine.Object.FindObjectsOfType<AudioManager>().SelectMany(m => m.sounds).Where(s => s.source.isPlaying))
            Console.WriteLine($"  playing {sound.name}, volume {sound.source.volume:0.00}, pan {sound.source.panStereo:0.00}");
        foreach (Component mover in UnityEngine.Object.FindObjectsOfType<CharacterMovement>().Concat<Component>(UnityEngine.Object.FindObjectsOfType<NavMeshAgent>()))
            Console.WriteLine($"  {mover.gameObject.name} at {mover.transform.position}");
    }

    // A colour other than opaque white, as show prints it after a name.
    static string Tint(Color color) => color == Color.white ? "" : " " + color;

    // NAME#N is the N-th object of that name, in the order in which show lists them.
    static GameObject Find(string name)
    {
        string[] parts = name.Split('#');
        // "#1" is index 0, and no "#" means the first. "#0" or a count past the end throws
        // ArgumentException.
        return PlayerLoop.Find(parts[0], parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0) ?? throw new ArgumentException("No object named " + name);
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same whatever the machine's locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
    /// <summary>
    /// The name must match a KeyCode member exactly, as in "Space". An unknown name throws
    /// ArgumentException.
    /// </summary>
    static KeyCode Key(string name) => Enum.Parse<KeyCode>(name);
}
