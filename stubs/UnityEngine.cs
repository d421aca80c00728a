// A plain stand-in for the Unity engine, which can't run here: only the members that the game's
// scripts, the example and the tests call, each doing the simple thing. Engine holds the host's
// own calls, which are not Unity's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Takes the object out of the scene at once and leaves a component alone, whereas Unity
        /// defers destruction to the end of the frame and can destroy a single component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.destroyed = true;
                Engine.scene.Remove(gameObject);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).kept = true;
        }

        /// <summary>Puts a copy of the original's object, its tag and its components into the scene.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Copies only this object's own components, each member by member, whereas Unity
            // clones the whole hierarchy, children included.
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
            copy.components.Clear();
            foreach (Component component in source.components)
            {
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return original is GameObject ? copy as T : copy.GetComponent(original.GetType()) as T;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, destroyed;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            AddComponent<Transform>();
            if (inScene) Engine.scene.Add(this);
        }

        public Transform transform => GetComponent<Transform>();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        /// <summary>Calls the method of that name, private or public, on every component.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no component has is ignored here, while Unity by default logs an error
            // when nothing receives the message.
            foreach (Component component in components.ToArray()) component.Call(methodName, value);
        }

        public static GameObject Find(string name) => Engine.scene.FirstOrDefault(o => o.name == name);

        /// <summary>The loaded scene's objects first, then those kept by DontDestroyOnLoad, which live in a scene of their own.</summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.OrderBy(o => o.kept).Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);

        internal void Call(string methodName, object value = null)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public Vector2 velocity;
    }

    public class Collider2D : Component { }

    public class Animator : Component
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Sprite : Object { }

    public class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Takes the first camera in the scene whatever its tag; Unity's Camera.main wants the
        /// MainCamera tag.
        /// </summary>
        public static Camera main => Engine.scene.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>For an orthographic camera: the screen spans orthographicSize above and below its centre.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            Vector3 centre = transform.position;
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3(centre.x + (point.x / Screen.width * 2 - 1) * halfWidth,
                centre.y + (point.y / Screen.height * 2 - 1) * orthographicSize, centre.z + point.z);
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1})");
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public static class Resources
    {
        /// <summary>Loads Resources/path.png from the program's folder; null when there is no such file.</summary>
        public static T Load<T>(string path) where T : Object, new() =>
            File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png")) ? new T { name = path } : null;
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes, where Unity reports the real window or display.
        /// </summary>
        public static int width = 720, height = 1280;
    }

    public static class Input
    {
        internal static bool tap;
        public static bool GetMouseButtonDown(int button) => button == 0 && tap;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>Both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * random.Next(0x1000001) / 0x1000000;

        /// <summary>max excluded.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>
        /// An assignable field so the host can switch it; in Unity it is a read-only property.
        /// </summary>
        public static bool isEditor = true;
    }

    /// <summary>Kept in PlayerPrefs.txt in the working folder, one key=value a line.</summary>
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, int> prefs;

        static Dictionary<string, int> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, int>();
                foreach (string[] pair in (File.Exists(file) ? File.ReadAllLines(file) : new string[0]).Select(l => l.Split('=')))
                {
                    if (pair.Length == 2 && int.TryParse(pair[1], out int value)) prefs[pair[0].Trim()] = value;
                }
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out int value) ? value : defaultValue;

        /// <summary>
        /// Rewrites the file on every change; Unity keeps changes in memory until PlayerPrefs.Save
        /// or quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }

        static void Save() => File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
    }

    /// <summary>The host's part, not Unity's: the scene, prefabs, scene loads and frames.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();

        /// <summary>An object kept out of the scene, for Instantiate to copy.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, false);

        /// <summary>What loading a scene removes: each object not kept by DontDestroyOnLoad.</summary>
        public static void UnloadScene() => scene.RemoveAll(o => !o.kept);

        /// <summary>
        /// One frame: Start once on each live behaviour that has not started, then the contacts of
        /// the frame, then Update on each live behaviour; a tap holds for this frame only.
        /// </summary>
        public static void RunFrame(float deltaTime, bool tap = false, Action contacts = null)
        {
            Time.deltaTime = deltaTime;
            Input.tap = tap;
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started).ToList())
            {
                if (behaviour.gameObject.destroyed) continue;
                behaviour.started = true;
                behaviour.Call("Start");
            }
            contacts?.Invoke();
            foreach (MonoBehaviour behaviour in Behaviours().ToList())
            {
                if (behaviour.started && !behaviour.gameObject.destroyed) behaviour.Call("Update");
            }
            Input.tap = false;
        }

        static IEnumerable<MonoBehaviour> Behaviours() => scene.SelectMany(o => o.components).OfType<MonoBehaviour>();
    }
}
