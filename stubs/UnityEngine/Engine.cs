// Stand-in for the Unity engine, not Unity itself: only the members that the game's scripts and
// the host call. Scenes are registered by name and built by code; a frame runs Start where it is
// due, OnMouseDown for a touched object, Update on every behaviour, then OnGUI on every behaviour;
// a LoadLevel takes effect at the end of the frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool building;
        internal static string pending;
        public static string scene;
        public static bool quit;

        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>Destroys the scene's objects but those kept across loads, builds the new
        /// scene, then wakes each of its behaviours.</summary>
        public static void Load(string name)
        {
            foreach (GameObject old in objects.ToArray())
                if (!old.kept) Object.Destroy(old);
            scene = name;
            int first = objects.Count;
            building = true;
            scenes[name]();
            building = false;
            foreach (GameObject made in objects.GetRange(first, objects.Count - first))
                foreach (Component c in made.components.ToArray())
                    Send(c, "Awake");
        }

        public static void Frame(GameObject touched = null)
        {
            // Each frame counts as exactly 1/60 s and ignores Time.timeScale, unlike Unity, where
            // deltaTime is the measured frame time scaled by timeScale.
            Time.deltaTime = 1f / 60f;
            foreach (MonoBehaviour b in Behaviours())
                if (!b.started && !b.destroyed) { b.started = true; Send(b, "Start"); }
            if (touched != null)
                foreach (Component c in touched.components.ToArray()) Send(c, "OnMouseDown");
            foreach (MonoBehaviour b in Behaviours()) Send(b, "Update");
            GUI.drawn.Clear();
            foreach (MonoBehaviour b in Behaviours()) Send(b, "OnGUI");
            GUI.click = null;
            Input.released.Clear();
            if (pending != null)
            {
                string next = pending;
                pending = null;
                Load(next);
            }
        }

        static MonoBehaviour[] Behaviours()
        {
            return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
        }

        internal static void Send(Component target, string message)
        {
            if (!(target is MonoBehaviour) || target.destroyed) return;
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, a script's exception is logged and the frame goes on.
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject;
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.transform.position = source.transform.position;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.eulerAngles = source.transform.eulerAngles;
            foreach (Component c in source.components)
            {
                // MemberwiseClone copies every field, private ones included, and shares any list
                // or object they reference. Unity's Instantiate copies only serialized fields and
                // gives the clone its own copies of serialized lists.
                Component clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                clone.started = false;
                copy.Add(clone);
            }
            return copy as T;
        }

        public static void Destroy(Object obj)
        {
            // Destruction here takes effect at once, even in the middle of a frame, while Unity's
            // Destroy waits until after the current Update loop.
            obj.destroyed = true;
            if (obj is GameObject g)
            {
                Engine.objects.Remove(g);
                foreach (Component c in g.components) c.destroyed = true;
            }
            else if (obj is Component c)
                c.gameObject.components.Remove(c);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? ((Component)target).gameObject;
            g.kept = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        internal void Add(Component c)
        {
            components.Add(c);
            if (!Engine.building && Engine.objects.Contains(this)) Engine.Send(c, "Awake");
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this, name = name };
            Add(c);
            return c;
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool started;

        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Vector3 eulerAngles;

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            eulerAngles = new Vector3(eulerAngles.x + xAngle, eulerAngles.y + yAngle, eulerAngles.z + zAngle);
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        static Camera found;
        public int pixelWidth;
        public int pixelHeight;
        public float orthographicSize;

        public static Camera main
        {
            get
            {
                // The first camera found becomes the main one, with no tag check, unlike Unity,
                // which returns the first enabled camera tagged MainCamera.
                if (found == null || found.destroyed)
                    found = Engine.objects.SelectMany(o => o.GetComponents<Camera>()).FirstOrDefault();
                return found;
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;
        public int plays;

        public void Play()
        {
            isPlaying = true;
            plays++;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Texture2D : Object
    {
    }

    public class Font : Object
    {
    }

    public class GUISkin : Object
    {
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Makes a host-built object a prefab: out of the scene, loaded by its name.</summary>
        public static GameObject Add(GameObject prefab)
        {
            Engine.objects.Remove(prefab);
            assets[prefab.name] = prefab;
            return prefab;
        }

        /// <summary>The host's prefab of that name, else a blank placeholder that carries the name:
        /// the game's art is not here.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (assets.TryGetValue(path, out Object found) && found is T asset) return asset;
            if (typeof(T) == typeof(GameObject)) return null;
            // A missing asset of any type other than GameObject comes back as a new blank named by
            // the path, unlike Unity, where Resources.Load returns null for a missing asset.
            T blank = (T)Activator.CreateInstance(typeof(T));
            blank.name = path;
            assets[path] = blank;
            return blank;
        }
    }

    public enum SystemLanguage
    {
        English,
        Russian
    }

    public static class Application
    {
        /// <summary>PERSISTENT_DATA_PATH when set, else a folder under the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Read from the machine's locale: LC_ALL, LC_MESSAGES, then LANG.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string locale = new[] { "LC_ALL", "LC_MESSAGES", "LANG" }.Select(Environment.GetEnvironmentVariable).FirstOrDefault(v => !string.IsNullOrEmpty(v)) ?? "";
                return locale.StartsWith("ru") ? SystemLanguage.Russian : SystemLanguage.English;
            }
        }

        public static void Quit()
        {
            Engine.quit = true;
        }

        public static void LoadLevel(string name)
        {
            Engine.pending = name;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, int> Values()
        {
            if (values == null)
            {
                values = new Dictionary<string, int>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int at = line.LastIndexOf('=');
                        values[line.Substring(0, at)] = int.Parse(line.Substring(at + 1));
                    }
            }
            return values;
        }

        public static int GetInt(string key)
        {
            return Values().TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values().Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
