/*
 * Runs the game from typed commands. It builds the scene, then reads one command per line from the
 * console. Each command sets touches, steps frames, calls a GameLogic method, turns an object on
 * or off, or prints the active scene. Run picks the command by its first word and returns an error
 * text or null, which Main prints with the line. Frames advance only on frames and back, so
 * touches stay set between commands. The loop ends at end of input or once Application.Quit is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the game's scene and plays the engine's part, one typed command a line.
/// The first argument is the PlayerPrefs file (default: playerprefs.txt in the working folder).
/// </summary>
public static class Program
{
    /// <summary>
    /// A fixed step: frames 60 moves Time.time on by about one second, so a sound played just
    /// before has stopped.
    /// </summary>
    private const float FrameTime = 1f / 60f;

    public static void Main(string[] args)
    {
        GameLogic game = GameScene.Build(args.Length > 0 ? args[0] : "playerprefs.txt");
        string line;
        // isQuitting is tested before each read, so a Quit during a frame ends the loop without
        // reading more.
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            // Extra spaces are ignored, and blank lines are skipped.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            string error;
            try
            {
                error = Run(game, words);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                error = "a number cannot be read";
            }
            if (error != null)
            {
                Console.WriteLine("error: " + error + ": " + line);
            }
        }
        if (Application.isQuitting)
        {
            Console.WriteLine("quit");
        }
    }

    /// <summary>
    /// Carries out one command and returns null, or what is wrong with it.
    /// </summary>
    private static string Run(GameLogic game, string[] words)
    {
        switch (words[0])
        {
            case "touch":
                // One or two fingers: touch 300 100 sets one, touch 300 100 500 100 sets two, read
                // in pairs.
                if (words.Length != 3 && words.Length != 5)
                {
                    return "touch takes X Y [X Y]";
                }
                List<Vector2> fingers = new List<Vector2>();
                for (int i = 1; i < words.Length; i += 2)
                {
                    fingers.Add(new Vector2(Number(words[i]), Number(words[i + 1])));
                }
                // No frame is stepped here; the fingers stay down until release or the next touch.
                Input.SetTouches(fingers.ToArray());
                return null;
            case "release":
                // No arguments gives an empty array, so touchCount is 0.
                Input.SetTouches();
                return null;
            case "frames":
                if (words.Length != 2)
                {
                    return "frames takes N";
                }
                // Zero or a negative count steps nothing; the loop also stops as soon as the game
                // quits.
                int count = int.Parse(words[1], CultureInfo.InvariantCulture);
                for (int i = 0; i < count && !Application.isQuitting; i++)
                {
                    Engine.Step(FrameTime);
                }
                return null;
            case "press":
                return Press(game, words);
            case "back":
                Input.SetKeyDown(KeyCode.Escape);
                // Keys are cleared at the end of every step, so this single step is the only frame
                // that sees Escape.
                Engine.Step(FrameTime);
                return null;
            case "open":
            case "close":
                if (words.Length != 2)
                {
                    return words[0] + " takes NAME";
                }
                // Engine.objects is searched instead of GameObject.Find, so hidden objects can be
                // opened. The first match in order added is used. Prefabs are not in the list.
                GameObject panel = Engine.objects.Find(obj => obj.name == words[1]);
                if (panel == null)
                {
                    return "no such object";
                }
                panel.SetActive(words[0] == "open");
                return null;
            case "show":
                // Prints active scene objects only, in the order they were added.
                foreach (GameObject obj in Engine.objects)
                {
                    if (obj.activeInHierarchy)
                    {
                        Console.WriteLine(Describe(obj));
                    }
                }
                return null;
            default:
                return "unknown command";
        }
    }

    /// <summary>
    /// Calls a public method of GameLogic, as a UI button does, and prints what it returns.
    /// </summary>
    private static string Press(GameLogic game, string[] words)
    {
        if (words.Length < 2 || words.Length > 3)
        {
            return "press takes METHOD [INT]";
        }
        // Only public instance methods that GameLogic declares itself, not inherited ones such as
        // StartCoroutine.
        MethodInfo method = typeof(GameLogic).GetMethod(words[1], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        // The method's parameter count must equal the number of words after its name, 0 or 1.
        if (method == null || method.GetParameters().Length != words.Length - 2)
        {
            return "no such method";
        }
        object[] arguments = words.Length == 3 ? new object[] { int.Parse(words[2], CultureInfo.InvariantCulture) } : null;
        object result = method.Invoke(game, arguments);
        // Void methods return null, so they print nothing.
        if (result != null)
        {
            Console.WriteLine(words[1] + ": " + Convert.ToString(result, CultureInfo.InvariantCulture));
        }
        return null;
    }

    private static float Number(string word)
    {
        // Invariant culture: 1.5 is read with a dot, whatever the system setting.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// One line: the object's name, position and the state of its components.
    /// </summary>
    private static string Describe(GameObject obj)
    {
        Vector3 p = obj.transform.position;
        string line = obj.name + " (" + Format(p.x) + ", " + Format(p.y) + ", " + Format(p.z) + ")";
        // Components are checked in the order they were added; types not listed here, such as
        // Transform, Collider and scripts, add nothing.
        foreach (Component component in obj.GetComponents<Component>())
        {
            if (component is Text)
            {
                // Newlines are escaped so that each object stays on one output line.
                line += " text \"" + ((Text)component).text.Replace("\n", "\\n") + "\"";
            }
            else if (component is Canvas)
            {
                line += " canvas " + (((Canvas)component).enabled ? "on" : "off");
            }
            else if (component is Button)
            {
                line += " button " + (((Button)component).interactable ? "interactable" : "not interactable");
            }
            else if (component is AudioSource)
            {
                AudioSource audio = (AudioSource)component;
                line += " audio" + (audio.mute ? " muted" : "") + (audio.isPlaying ? " playing" : "");
            }
            else if (component is ParticleSystem)
            {
                ParticleSystem particles = (ParticleSystem)component;
                line += " particles " + Format(particles.startColor) + " speed " + Format(particles.startSpeed);
            }
            else if (component is Renderer)
            {
                Renderer renderer = (Renderer)component;
                // hidden appears when the renderer is disabled, as for a picked red cube.
                line += " material " + renderer.material.name + " " + Format(renderer.material.color) + (renderer.enabled ? "" : " hidden");
            }
            else if (component is Camera)
            {
                Camera camera = (Camera)component;
                line += camera.orthographic ? " camera orthographic " + Format(camera.orthographicSize) : " camera perspective";
            }
        }
        return line;
    }

    private static string Format(float value)
    {
        // At most two decimals, with trailing zeros dropped: 72.8 stays 72.8, 1/60 gives 0.02 and
        // 5.0 gives 5.
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }

    private static string Format(Color color)
    {
        return "(" + Format(color.r) + ", " + Format(color.g) + ", " + Format(color.b) + ", " + Format(color.a) + ")";
    }
}
