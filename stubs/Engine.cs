// Stand-in for the Unity engine's frame loop, scenes, assets, input and platform: a plain replacement
// that lets the game's scripts run under the host. Only members that the scripts or the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The engine's loop, driven by the host one frame at a time.</summary>
    public static class Engine
    {
        const float frameSeconds = 1f / 60;
        static double time;
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<GameObject> destroys = new List<GameObject>();
        internal static string pendingScene;
        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        class Routine
        {
            public Component owner;
            public IEnumerator steps;
            public double resumeAt;
        }

        /// <summary>Start, trigger contacts, Update, coroutines, then destroys and a scene load.</summary>
        public static void Frame()
        {
            // A destroy or scene load asked for between frames, by the host or a test, is done
            // before this frame runs, as if asked at the end of the last one.
            EndFrame();
            // Time advances a fixed 1/60 second each frame whatever real time has passed, unlike
            // Unity, where frame time follows the clock; so 60 frames always make one second of
            // WaitForSeconds.
            time += frameSeconds;
            StartAll();
            Contacts();
            // Update goes to every started script even when its enabled is false, unlike Unity,
            // which skips Update on disabled behaviours.
            foreach (MonoBehaviour script in Live<MonoBehaviour>().Where(s => s.started))
                Call(() => script.Send("Update"));
            foreach (Routine r in routines.ToList())
            {
                if (r.owner.gameObject.destroyed)
                    routines.Remove(r);
                else if (time + 1e-6 >= r.resumeAt)
                    Call(() => Step(r));
            }
            EndFrame();
        }

        static void EndFrame()
        {
            foreach (GameObject o in destroys.ToList())
                Remove(o);
            destroys.Clear();
            if (pendingScene != null)
            {
                foreach (GameObject o in live.Where(o => o.transform.parent is null).ToList())
                    Remove(o);
                routines.Clear();
                contacts.Clear();
                SceneManager.Build(pendingScene);
                pendingScene = null;
                foreach (GameObject o in live.ToList())
                    Wake(o);
                StartAll();
            }
        }

        static void StartAll()
        {
            foreach (Component c in Live<Component>().Where(c => !c.started))
            {
                c.started = true;
                Call(c.Begin);
            }
        }

        public static List<T> Live<T>() where T : Component
        {
            return live.ToList().SelectMany(o => o.components.OfType<T>()).ToList();
        }

        static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                // The engine logs a script's exception and goes on with the frame.
                Console.Error.WriteLine(e.InnerException ?? e);
            }
        }

        /// <summary>Runs to the first yield now; the rest resumes in later frames.</summary>
        internal static void Run(Component owner, IEnumerator steps)
        {
            Routine r = new Routine { owner = owner, steps = steps };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            if (r.steps.MoveNext())
                r.resumeAt = time + ((r.steps.Current as WaitForSeconds)?.seconds ?? 0);
            else
                routines.Remove(r);
        }

        static void Contacts()
        {
            List<Collider2D> colliders = Live<Collider2D>().Where(c => c.enabled).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Unlike Unity, which needs a Rigidbody2D and a trigger collider, any two
                    // enabled colliders on different objects whose boxes overlap count as
                    // touching; each new pair sends OnTriggerEnter2D to both sides, and nothing
                    // like OnTriggerStay2D or OnTriggerExit2D is ever sent.
                    if (a.gameObject == b.gameObject || !a.Holds(b.transform.position, b.size))
                        continue;
                    now.Add((a, b));
                    if (!contacts.Contains((a, b)))
                    {
                        Enter(a, b);
                        Enter(b, a);
                    }
                }
            }
            contacts = now;
        }

        /// <summary>A handler that returns IEnumerator runs as a coroutine.</summary>
        static void Enter(Collider2D self, Collider2D other)
        {
            foreach (MonoBehaviour script in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                Call(() =>
                {
                    if (script.Send("OnTriggerEnter2D", other) is IEnumerator steps)
                        Run(script, steps);
                });
        }

        static IEnumerable<GameObject> Tree(GameObject o)
        {
            return new[] { o }.Concat(o.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));
        }

        static void Remove(GameObject o)
        {
            if (o.destroyed)
                return;
            o.transform.parent?.children.Remove(o.transform);
            foreach (GameObject part in Tree(o).ToList())
            {
                live.Remove(part);
                foreach (MonoBehaviour script in part.components.OfType<MonoBehaviour>().ToList())
                    Call(() => script.Send("OnDestroy"));
                part.destroyed = true;
            }
        }

        static void Wake(GameObject o)
        {
            foreach (MonoBehaviour script in Tree(o).SelectMany(p => p.components.OfType<MonoBehaviour>()).Where(s => !s.awoken).ToList())
            {
                script.awoken = true;
                Call(() => script.Send("Awake"));
            }
        }

        /// <summary>
        /// Copies the object with its children and components: public fields are copied, private
        /// ones start from their initializers. Awake runs on each new script.
        /// </summary>
        internal static GameObject Clone(GameObject original, Vector3 position)
        {
            GameObject copy = Copy(original, null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            Wake(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components)
            {
                Component n = (Component)Activator.CreateInstance(c.GetType());
                foreach (var field in c.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
                    field.SetValue(n, field.GetValue(c));
                n.gameObject = copy;
                copy.components.Add(n);
            }
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, copy.transform);
            return copy;
        }
    }

    /// <summary>Prefabs that the host registers under a path.</summary>
    public static class Resources
    {
        internal static bool building;
        static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();

        /// <summary>Builds the prefab outside any scene.</summary>
        public static void Add(string path, Func<GameObject> build)
        {
            building = true;
            assets[path] = build();
            building = false;
        }

        /// <summary>A path with no prefab gives a blank placeholder (missing art).</summary>
        public static Object Load(string path)
        {
            if (assets.TryGetValue(path, out GameObject asset))
                return asset;
            building = true;
            asset = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            building = false;
            return asset;
        }
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum TouchPhase { Began, Moved, Ended }

    public enum KeyCode { Escape }

    /// <summary>The host sets each frame's touches and keys.</summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static KeyCode[] keysDown = new KeyCode[0];

        public static int touchCount => touches.Length;

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }
    }

    public class Camera
    {
        public static Camera main = new Camera();

        /// <summary>The screen and the world share one set of coordinates.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public enum RuntimePlatform { Android }

    public static class Application
    {
        public static int targetFrameRate;
        public static RuntimePlatform platform;
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "touch-shooter");

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            // Unity's persistentDataPath is read-only; this setter lets the host point it at
            // another folder.
            set { dataPath = value; }
        }
    }

    /// <summary>Kept in a file in the persistent data folder, so values outlive the run.</summary>
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, int> Read()
        {
            if (!File.Exists(FilePath))
                return new Dictionary<string, int>();
            return File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Read().TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> values = Read();
            values[key] = value;
            // Every SetInt rewrites the whole file at once, unlike Unity, which keeps changes in
            // memory until PlayerPrefs.Save or quitting.
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>max excluded.</summary>
        public static int Range(int min, int max)
        {
            return max > min ? random.Next(min, max) : min;
        }

        /// <summary>max included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * (random.Next(0x1000001) / (float)0x1000000);
        }
    }

    public struct Vector2
    {
        public float x, y;
        public static Vector2 zero => new Vector2(0, 0);

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float distance = (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
            if (distance <= maxDistanceDelta || distance == 0)
                return target;
            float k = maxDistanceDelta / distance;
            return new Vector3(current.x + d.x * k, current.y + d.y * k, current.z + d.z * k);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string current;

        /// <summary>The host's objects of a scene, made by its build.</summary>
        public static void Add(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>Replaces the scene's objects at the end of the frame.</summary>
        public static void LoadScene(string name)
        {
            Engine.pendingScene = name;
        }

        internal static void Build(string name)
        {
            current = name;
            scenes[name]();
        }
    }
}
