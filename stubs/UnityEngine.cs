// Stand-in for the Unity engine's objects and components: a plain replacement, not the engine, with
// only the members that the game's scripts and the host call. See Engine.cs for the frame loop.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int created;
        internal readonly int id = ++created;
        internal bool destroyed;

        public static Object Instantiate(Object original)
        {
            return Engine.Clone((GameObject)original, ((GameObject)original).transform.position);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone((GameObject)original, position);
        }

        /// <summary>Takes effect at the end of the frame, as in the engine.</summary>
        public static void Destroy(Object obj)
        {
            // Only a GameObject can be destroyed here, because a component fails the cast, unlike
            // Unity, where Destroy on a component removes just that component.
            if (obj != null)
                Engine.destroys.Add((GameObject)obj);
        }

        static bool Gone(Object o)
        {
            return o is null || o.destroyed || o is Component c && c.gameObject.destroyed;
        }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            return Gone(a) ? Gone(b) : !Gone(b) && ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return id;
        }
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        /// <summary>Joins the current scene, unless it is built as a prefab.</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            if (!Resources.building)
                Engine.live.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            // The whole name must match, unlike Unity, where a name with a slash is read as a
            // path.
            return Engine.live.FirstOrDefault(o => o.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        internal bool started, awoken;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual void Begin()
        {
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform is null ? value : value - parentTransform.position; }
        }

        /// <summary>Setting it keeps the world position.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string name)
        {
            return children.FirstOrDefault(c => c.gameObject.name == name);
        }

        public void Translate(Vector3 translation)
        {
            position += translation;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Run(this, routine);
        }

        internal override void Begin()
        {
            Send("Start");
        }

        /// <summary>Calls the script's own method of that name, if it has one.</summary>
        internal object Send(string method, params object[] args)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m?.Invoke(this, args);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>There is no sound device, so nothing is ever playing.</summary>
        public bool isPlaying => false;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>One clip event: a method called on the object's scripts clipSeconds after start.</summary>
        public string clipEvent;
        public float clipSeconds;

        public void SetBool(string name, bool value)
        {
            // The value is only stored; unlike Unity, no animation state changes follow it.
            bools[name] = value;
        }

        internal override void Begin()
        {
            if (clipEvent != null)
                Engine.Run(this, ClipEvent());
        }

        IEnumerator ClipEvent()
        {
            yield return new WaitForSeconds(clipSeconds);
            foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>().ToList())
                script.Send(clipEvent);
        }
    }

    /// <summary>A box of its size around its object's position.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Holds(Vector2 point, Vector2 extent)
        {
            Vector3 p = transform.position;
            // Every collider, PolygonCollider2D too, is this axis-aligned box, unlike Unity, where
            // a polygon collider follows its points.
            return System.Math.Abs(point.x - p.x) * 2 < size.x + extent.x && System.Math.Abs(point.y - p.y) * 2 < size.y + extent.y;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>With a zero direction, the newest enabled collider that holds the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            RaycastHit2D hit = new RaycastHit2D();
            hit.collider = Engine.Live<Collider2D>().Where(c => c.enabled && c.Holds(origin, Vector2.zero)).LastOrDefault();
            return hit;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
