using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the host's part: makes the assets, registers the scenes, loads Splash, and runs frames of
/// 1/30 s from typed commands.
/// </summary>
public static class Host
{
    public const float c_frame = 1f / 30f;

    /// <summary>Runs are repeatable: the random numbers start from a fixed seed.</summary>
    public static void Start()
    {
        UnityEngine.Random.InitState(1);
        Assets.Make();
        Scenes.Register();
        SceneManager.LoadScene("Splash");
        Engine.Frame(c_frame);
    }

    public static void Wait(float seconds)
    {
        for (int i = Mathf.CeilToInt(seconds / c_frame - 0.001f); i > 0 && !Engine.QuitRequested; i--)
        {
            Engine.Frame(c_frame);
        }
    }

    static void Mouse(string x, string y)
    {
        Vector3 world = new Vector3(float.Parse(x, CultureInfo.InvariantCulture), float.Parse(y, CultureInfo.InvariantCulture), 0f);
        Engine.SetMouse(Camera.main.WorldToScreenPoint(world).WithZ(0f));
    }

    static void Button(int button, bool down)
    {
        Engine.SetMouseButton(button, down);
        Engine.Frame(c_frame);
    }

    /// <summary>The active button of that name, or whose label reads that name.</summary>
    public static GameObject FindButton(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Button>()
            .Where(b => b.name == name || b.GetComponentsInChildren<Text>().Any(t => t.text.Trim(' ', '/', '-', '.') == name))
            .OrderBy(b => b.name == name ? 0 : 1)
            .Select(b => b.gameObject).FirstOrDefault();
    }

    /// <summary>Runs one typed command; false once the host should stop.</summary>
    public static bool Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        switch (words[0] + "/" + words.Length)
        {
            case "wait/2":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "mouse/3":
                Mouse(words[1], words[2]);
                break;
            case "click/3":
            case "click/4":
                Mouse(words[1], words[2]);
                int button = words.Length == 4 && words[3] == "right" ? 1 : 0;
                Button(button, true);
                Button(button, false);
                break;
            case "hold/3":
                Mouse(words[1], words[2]);
                Button(0, true);
                break;
            case "release/1":
                Button(0, false);
                break;
            case "tap/2":
                GameObject target = FindButton(words[1]);
                if (target == null)
                {
                    Console.WriteLine("No active button named " + words[1]);
                }
                else
                {
                    Engine.Tap(target);
                }
                break;
            case "key/2":
                if (!Enum.TryParse(words[1], true, out KeyCode key))
                {
                    Console.WriteLine("Unknown key: " + words[1]);
                    break;
                }
                Engine.PressKey(key);
                Engine.Frame(c_frame);
                break;
            case "look/1":
                Console.Write(Look());
                break;
            case "quit/1":
                return false;
            default:
                Console.WriteLine("Unknown command: " + line);
                break;
        }
        return !Engine.QuitRequested;
    }

    /// <summary>The active objects, each indented under its parent, with what can be seen of it.</summary>
    public static string Look()
    {
        StringBuilder text = new StringBuilder();
        foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
        {
            Look(root, 0, text);
        }
        return text.ToString();
    }

    static void Look(Transform t, int depth, StringBuilder text)
    {
        Vector3 p = t.position;
        text.Append(' ', depth * 2).Append(t.name).AppendFormat(CultureInfo.InvariantCulture, " ({0:0.#}, {1:0.#})", p.x, p.y);
        Sprite sprite = t.GetComponent<SpriteRenderer>()?.sprite ?? t.GetComponent<Image>()?.sprite;
        if (sprite)
        {
            text.Append(" sprite=").Append(sprite.name);
        }
        string label = t.GetComponent<TextMesh>()?.text ?? t.GetComponent<Text>()?.text;
        if (!string.IsNullOrEmpty(label))
        {
            text.Append(" text=\"").Append(label).Append('"');
        }
        if (t.localScale != Vector3.one)
        {
            text.Append(" scale=").Append(t.localScale);
        }
        text.AppendLine();
        foreach (Transform child in t)
        {
            if (child.gameObject.activeSelf)
            {
                Look(child, depth + 1, text);
            }
        }
    }
}
