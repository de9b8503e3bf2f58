// A stand-in for the Unity engine: the scene's objects and scripts, Time and Input, and the frame that a host runs.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.scene.SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }

        // A live copy, with copies of the original's scripts and their public fields.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The copy keeps the original's name, unlike Unity, which appends "(Clone)".
            var copy = new GameObject(original.name);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var script in original.components)
            {
                var type = script.GetType();
                var scriptCopy = copy.Add((Component)System.Activator.CreateInstance(type));
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    field.SetValue(scriptCopy, field.GetValue(script));
                }
            }
            return copy;
        }

        // The object leaves the scene at the end of the frame.
        public static void Destroy(GameObject obj)
        {
            obj.destroyed = true;
        }
    }

    public class Transform
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
    }

    public class GameObject : Object
    {
        public string name;
        public readonly Transform transform = new Transform();
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        // A prefab is a template: it never runs and is never found.
        public GameObject(string name, bool prefab = false)
        {
            this.name = name;
            if (!prefab)
            {
                Engine.scene.Add(this);
            }
        }

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Searches only this object's own scripts, unlike Unity, which also searches its children.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component
    {
    }

    public class Camera : Component
    {
        public int pixelWidth = 800;
        public int pixelHeight = 600;

        /// <summary>
        /// The first camera in the scene, whatever its tag, unlike Unity, which takes the one
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public enum KeyCode { W, A, S, D, UpArrow, DownArrow, LeftArrow, RightArrow, Space, LeftControl, RightControl }

    public static class Input
    {
        // The host sets these for each frame.
        public static HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static bool mouseButton0Down;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseButton0Down;
    }

    // What the host calls: the scene's live objects, and one call for each frame.
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();

        public static IReadOnlyList<GameObject> Scene => scene;

        public static void NewScene() => scene.Clear();

        // Start on the scripts not yet started, then Update, then OnGUI; objects made in this frame run from the next.
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            GUI.labels.Clear();
            var scripts = scene.SelectMany(o => o.components).ToList();
            foreach (var script in scripts.Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            scripts.ForEach(s => Send(s, "Update"));
            scripts.ForEach(s => Send(s, "OnGUI"));
            scene.RemoveAll(o => o.destroyed);
        }

        static void Send(Component script, string message)
        {
            if (!script.gameObject.destroyed)
            {
                script.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(script, null);
            }
        }
    }
}
