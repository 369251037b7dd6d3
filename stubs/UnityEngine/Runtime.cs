// Stand-in for Unity's runtime services (not Unity's code): time, input, screen, logging, the
// application, PlayerPrefs, the camera, 2D ray casts, renderers and the serialization attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Engine-side services that the game's scripts read. The engine writes Time, Input and Screen
    /// values internally. PlayerPrefs keeps a dictionary that is loaded from a tab-separated
    /// PlayerPrefs.txt under persistentDataPath on first use, or whenever that path is set, and is
    /// written back by Save or Application.Quit. Camera converts between screen pixels and world
    /// units, and Physics2D.Raycast tests points with BoxCollider2D.Contains.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    public static class Input
    {
        internal static bool[] s_buttons = new bool[3];
        internal static bool[] s_previous = new bool[3];
        internal static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButton(int button) { return s_buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return s_buttons[button] && !s_previous[button]; }
        public static bool GetMouseButtonUp(int button) { return !s_buttons[button] && s_previous[button]; }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public enum RuntimePlatform
    {
        WindowsEditor,
        OSXEditor,
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        static string s_persistentDataPath;

        /// <summary>The game is an Android build.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null)
                {
                    persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ShipBattle");
                }
                return s_persistentDataPath;
            }
            set
            {
                s_persistentDataPath = value;
                Directory.CreateDirectory(value);
                PlayerPrefs.Read();
            }
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values == null)
                {
                    Read();
                }
                return s_values;
            }
        }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Read()
        {
            s_values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t', 3);
                if (parts.Length == 3)
                {
                    s_values[Uri.UnescapeDataString(parts[1])] = parts[0] == "i" ? int.Parse(parts[2], CultureInfo.InvariantCulture)
                        : parts[0] == "f" ? float.Parse(parts[2], CultureInfo.InvariantCulture) : (object)Uri.UnescapeDataString(parts[2]);
                }
            }
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(pair => (pair.Value is int ? "i" : pair.Value is float ? "f" : "s") + "\t"
                + Uri.EscapeDataString(pair.Key) + "\t"
                + (pair.Value is string s ? Uri.EscapeDataString(s) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture))));
        }

        static T Get<T>(string key, T defaultValue)
        {
            return Values.TryGetValue(key, out object value) && value is T typed ? typed : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>
        /// This is always an orthographic mapping that ignores the camera's rotation and its
        /// orthographic flag, whereas Unity's Camera also handles perspective and rotated cameras.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
                c.y + (position.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(((position.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((position.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, position.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), Vector3.forward);
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = Vector2.one;

        internal bool Contains(Vector2 point)
        {
            Vector2 centre = transform.TransformPoint(offset);
            Vector3 scale = transform.lossyScale;
            return Mathf.Abs(point.x - centre.x) <= Mathf.Abs(size.x * scale.x) * 0.5f
                && Mathf.Abs(point.y - centre.y) <= Mathf.Abs(size.y * scale.y) * 0.5f;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        /// <summary>Hits the first active, enabled box collider that holds the origin point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The direction is ignored and colliders are tested as unrotated boxes, while Unity
            // casts a ray along the direction against each collider's real shape.
            return new RaycastHit2D { collider = Object.FindObjectsOfType<BoxCollider2D>().FirstOrDefault(c => c.enabled && c.Contains(origin)) };
        }
    }

    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class MeshRenderer : Component
    {
        public Bounds bounds;
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Font : Object
    {
        public Material material;
    }

    public static class Gizmos
    {
        /// <summary>
        /// Empty body: nothing is drawn, whereas Unity draws the cube in the Scene view.
        /// </summary>
        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    public sealed class SelectionBaseAttribute : Attribute
    {
    }
}
