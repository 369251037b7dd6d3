// Stand-in for Unity's player loop (not Unity's code). Engine is the small entry that the example host
// and the tests use: run a frame, register scenes, set input and the screen, tap a button, reset.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal class PendingInvoke
        {
            public MonoBehaviour m_target;
            public string m_method;
            public float m_due;
        }

        internal static List<GameObject> s_objects = new List<GameObject>();
        internal static List<Object> s_destroyQueue = new List<Object>();
        internal static List<PendingInvoke> s_invokes = new List<PendingInvoke>();
        internal static bool s_deferAwake;
        internal static List<GameObject> s_built = new List<GameObject>();
        internal static List<string> s_scenes = new List<string>();
        static Dictionary<string, Action> s_sceneBuilders = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        internal static string s_pendingScene;
        internal static int s_loadedScenes;
        static Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Exceptions that the game's scripts threw, logged as Unity logs them.</summary>
        public static List<Exception> Exceptions = new List<Exception>();

        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(string name, Action build)
        {
            if (!s_sceneBuilders.ContainsKey(name))
            {
                s_scenes.Add(name);
            }
            s_sceneBuilders[name] = build;
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetMouse(Vector3 screenPosition)
        {
            Input.mousePosition = screenPosition;
        }

        public static void SetMouseButton(int button, bool down)
        {
            Input.s_buttons[button] = down;
        }

        public static void PressKey(KeyCode key)
        {
            Input.s_keysDown.Add(key);
        }

        /// <summary>Taps a UI button as the event system does: pointer down, pointer up, then onClick.</summary>
        public static void Tap(GameObject target)
        {
            // Unity's ExecuteEvents skips components that are not active and enabled, but this
            // stub sends pointer down and up to every handler on the target. No
            // IPointerClickHandler other than the Button's onClick is called. No raycast is made,
            // so an object covering the target doesn't block the tap as it would in Unity.
            PointerEventData data = new PointerEventData(null);
            foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>())
            {
                Guard(() => handler.OnPointerDown(data));
            }
            foreach (IPointerUpHandler handler in target.GetComponents<IPointerUpHandler>())
            {
                Guard(() => handler.OnPointerUp(data));
            }
            Button button = target.GetComponent<Button>();
            if (button && button.interactable && button.isActiveAndEnabled)
            {
                Guard(() => button.onClick.Invoke());
            }
        }

        /// <summary>Destroys every object, kept ones too, and clears timers and input, so that a test starts clean.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToList())
            {
                if (go && go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            s_destroyQueue.Clear();
            s_invokes.Clear();
            s_pendingScene = null;
            s_loadedScenes = 0;
            Time.timeScale = 1f;
            Input.s_buttons = new bool[3];
            Input.s_previous = new bool[3];
            Input.s_keysDown.Clear();
            QuitRequested = false;
            Exceptions.Clear();
        }

        /// <summary>Runs one frame of the given unscaled length.</summary>
        public static void Frame(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            // Unity caps deltaTime at Time.maximumDeltaTime, but this stub doesn't. Frame(2f) at
            // timeScale 1 gives deltaTime 2, where Unity's default cap would give about 0.33.
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += seconds;
            Time.frameCount++;

            foreach (Behaviour b in Behaviours())
            {
                if (b.m_enabledState && !b.m_started && b)
                {
                    b.m_started = true;
                    Call(b, "Start");
                    // The application has focus from the start.
                    Call(b, "OnApplicationFocus", true, true);
                }
            }
            foreach (Behaviour b in Behaviours())
            {
                if (b.m_enabledState && b.m_started && b)
                {
                    Call(b, "Update");
                }
            }
            foreach (PendingInvoke invoke in s_invokes.Where(x => x.m_due <= Time.time).ToList())
            {
                s_invokes.Remove(invoke);
                if (invoke.m_target)
                {
                    Call(invoke.m_target, invoke.m_method);
                }
            }
            foreach (Behaviour b in Behaviours())
            {
                if (b.m_enabledState && b)
                {
                    Guard(b.Tick);
                }
            }
            foreach (Behaviour b in Behaviours())
            {
                if (b.m_enabledState && b.m_started && b)
                {
                    Call(b, "LateUpdate");
                }
            }
            while (s_destroyQueue.Count > 0)
            {
                Object obj = s_destroyQueue[0];
                s_destroyQueue.RemoveAt(0);
                if (obj)
                {
                    DestroyNow(obj);
                }
            }
            if (s_pendingScene != null)
            {
                string scene = s_pendingScene;
                s_pendingScene = null;
                LoadNow(scene);
            }
            Array.Copy(Input.s_buttons, Input.s_previous, 3);
            Input.s_keysDown.Clear();
        }

        static List<Behaviour> Behaviours()
        {
            return s_objects.ToList().SelectMany(go => go.m_components.OfType<Behaviour>()).ToList();
        }

        static void LoadNow(string name)
        {
            if (!s_sceneBuilders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in s_objects.ToList())
            {
                if (go && go.transform.parent == null && !go.m_kept)
                {
                    DestroyNow(go);
                }
            }
            s_deferAwake = true;
            s_built.Clear();
            try
            {
                build();
            }
            finally
            {
                s_deferAwake = false;
            }
            s_loadedScenes = 1;
            foreach (GameObject go in s_built.ToList())
            {
                if (go && go.activeInHierarchy)
                {
                    foreach (Component c in go.m_components.ToList())
                    {
                        Awaken(c);
                    }
                }
            }
        }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
            if (s_deferAwake)
            {
                s_built.Add(go);
            }
        }

        internal static List<Object> FindActive(Type type)
        {
            return s_objects.Where(go => go && go.activeInHierarchy)
                .SelectMany<GameObject, Object>(go => type == typeof(GameObject) ? new Object[] { go } : go.m_components.Where(type.IsInstanceOfType))
                .ToList();
        }

        internal static void Awaken(Component c)
        {
            if (!c || !c.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!c.m_awoken)
            {
                c.m_awoken = true;
                Call(c, "Awake");
            }
            if (c is Behaviour b)
            {
                UpdateEnabledState(b);
            }
        }

        internal static void UpdateEnabledState(Behaviour b)
        {
            bool on = b.m_enabled && b.m_awoken && b && b.gameObject.activeInHierarchy;
            if (on == b.m_enabledState)
            {
                return;
            }
            b.m_enabledState = on;
            if (on)
            {
                Guard(b.OnEngineEnable);
            }
            Call(b, on ? "OnEnable" : "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (wasActive == go.activeInHierarchy || s_deferAwake)
            {
                return;
            }
            Walk(go, wasActive);
        }

        static void Walk(GameObject go, bool deactivate)
        {
            if (deactivate)
            {
                foreach (Behaviour b in go.m_components.OfType<Behaviour>().ToList())
                {
                    UpdateEnabledState(b);
                }
            }
            else if (go.activeInHierarchy)
            {
                foreach (Component c in go.m_components.ToList())
                {
                    Awaken(c);
                }
            }
            foreach (Transform child in go.transform)
            {
                Walk(child.gameObject, deactivate);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    go.m_activeSelf = false;
                    Walk(go, true);
                }
                DestroyTree(go);
                go.transform.m_parent?.m_children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is Transform)
                {
                    // Destroying a Transform is refused silently in this stub, while Unity also
                    // refuses but logs an error saying to destroy the game object instead.
                    return;
                }
                if (c is Behaviour b)
                {
                    b.m_enabled = false;
                    UpdateEnabledState(b);
                }
                if (c.m_awoken)
                {
                    Call(c, "OnDestroy");
                }
                c.m_destroyed = true;
                c.gameObject.m_components.Remove(c);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToList())
            {
                if (c.m_awoken)
                {
                    Call(c, "OnDestroy");
                }
            }
            foreach (Transform child in go.transform)
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.m_components)
            {
                c.m_destroyed = true;
            }
            go.m_destroyed = true;
            s_objects.Remove(go);
            s_invokes.RemoveAll(x => ReferenceEquals(x.m_target.m_gameObject, go));
        }

        internal static T Clone<T>(T original, Transform parent, bool worldPositionStays, Tuple<Vector3, Quaternion> placement) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool defer = s_deferAwake;
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    Serializer.CopyFields(from, (Component)pair.Value, map);
                }
            }
            s_deferAwake = true;
            copy.transform.SetParent(parent, worldPositionStays);
            s_deferAwake = defer;
            if (placement != null)
            {
                copy.transform.position = placement.Item1;
                copy.transform.rotation = placement.Item2;
            }
            if (!s_deferAwake && copy.activeInHierarchy)
            {
                Walk(copy, false);
            }
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.m_activeSelf = source.m_activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.m_localPosition = source.transform.m_localPosition;
            go.transform.m_localRotation = source.transform.m_localRotation;
            go.transform.m_localScale = source.transform.m_localScale;
            foreach (Component c in source.m_components)
            {
                if (!(c is Transform) && c)
                {
                    Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                    made.m_gameObject = go;
                    if (made is Behaviour b)
                    {
                        b.m_enabled = ((Behaviour)c).m_enabled;
                    }
                    go.m_components.Add(made);
                    map[c] = made;
                }
            }
            foreach (Transform child in source.transform)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.m_parent = go.transform;
                go.transform.m_children.Add(childCopy.transform);
            }
            return go;
        }

        internal static void Send(IEnumerable<GameObject> targets, string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in targets.ToList())
            {
                foreach (MonoBehaviour mb in go.m_components.OfType<MonoBehaviour>().ToList())
                {
                    received |= Call(mb, methodName, value, true);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>Calls a method by name, private too, with the value or with none where it takes none.</summary>
        internal static bool Call(Component target, string methodName, object value = null, bool withValue = false)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName);
            if (method == null)
            {
                return false;
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = parameters.Length == 0 ? null : new[] { withValue ? value : null };
            Guard(() => method.Invoke(target, args));
            return true;
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (!s_methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
                }
                s_methods[(type, name)] = found;
            }
            return found;
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Exceptions.Add(e);
                Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }
    }
}
