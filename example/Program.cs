using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host: builds the scene, runs its first frame, then runs the commands read from standard
/// input, one a line, in frames of a fixed step of game time.
/// </summary>
public static class Program
{
    public const float Step = 0.05f;

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Run(line);
        }
    }

    /// <summary>
    /// An empty scene, built anew and run for one frame.
    /// </summary>
    public static void Start()
    {
        Engine.Reset();
        Scene.Build();
        Engine.Frame(Step);
    }

    public static void Run(string line)
    {
        var parts = line.Trim().Split(new[] { ' ' }, 2);
        var argument = parts.Length > 1 ? parts[1].Trim() : "";
        float seconds;
        switch (parts[0])
        {
            case "":
                break;
            case "tap":
                var target = Scene.Find(argument);
                if (target == null || !target.activeInHierarchy)
                {
                    Console.WriteLine("no such active object: " + argument);
                    break;
                }
                var collider = target.GetComponent<BoxCollider2D>();
                var point = Camera.main.WorldToScreenPoint(target.transform.position + (collider != null ? new Vector3(collider.offset.x, collider.offset.y) : new Vector3()));
                Engine.Mouse(point, true);
                Engine.Frame(Step);
                Engine.Mouse(point, false);
                Engine.Frame(Step);
                Engine.Frame(Step);
                break;
            case "wait":
                if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    Console.WriteLine("wait takes a number of seconds: " + argument);
                    break;
                }
                for (float time = 0; time < seconds - Step / 2; time += Step)
                {
                    Engine.Frame(Step);
                }
                break;
            case "orient":
                if (argument == "portrait" || argument == "landscape")
                {
                    Input.deviceOrientation = argument == "portrait" ? DeviceOrientation.Portrait : DeviceOrientation.LandscapeLeft;
                }
                else
                {
                    Console.WriteLine("orient takes portrait or landscape: " + argument);
                }
                break;
            case "pause":
            case "resume":
                Engine.Broadcast("OnApplicationPause", parts[0] == "pause");
                break;
            case "show":
                var root = argument == "" ? null : Scene.Find(argument);
                if (argument != "" && (root == null || !root.activeInHierarchy))
                {
                    Console.WriteLine("no such active object: " + argument);
                    break;
                }
                foreach (var top in root != null ? new[] { root } : Engine.Objects.Where(o => o.transform.parent == null && o.activeSelf))
                {
                    Show(top.transform);
                }
                break;
            default:
                Console.WriteLine("unknown command: " + parts[0]);
                break;
        }
    }

    /// <summary>
    /// The object's path, then what it shows: text, sprite, the animator parameters that are set,
    /// and "tap" where its collider takes touches.
    /// </summary>
    public static string Describe(GameObject gameObject)
    {
        var line = Scene.PathOf(gameObject);
        var text = gameObject.GetComponent<TextMesh>();
        if (text != null)
        {
            line += " \"" + text.text + "\"";
        }
        var sprite = gameObject.GetComponent<SpriteRenderer>();
        if (sprite != null && sprite.sprite != null)
        {
            line += " sprite=" + sprite.sprite.name;
        }
        var animator = gameObject.GetComponent<Animator>();
        if (animator != null)
        {
            line += string.Concat(animator.Parameters.Select(p => " " + p.Key + "=" + p.Value));
        }
        var collider = gameObject.GetComponent<BoxCollider2D>();
        if (collider != null && collider.enabled)
        {
            line += " tap";
        }
        return line;
    }

    private static void Show(Transform transform)
    {
        Console.WriteLine(Describe(transform.gameObject));
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                Show(transform.GetChild(i));
            }
        }
    }
}
