// Stand-in for the Unity engine's scene, frame loop, components, physics and navigation
// (UnityEngine, UnityEngine.AI): only what the game's scripts, the example and the tests call.
// Host is the engine's own part: the host (example or test) runs each frame through it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> scene = new();
        private static readonly List<Object> destroying = new();

        // A prefab is kept as an asset: out of the scene, so it gets no messages and no frames.
        public static GameObject Prefab(string name) => new(name, false);

        public static void LoadEmptyScene()
        {
            foreach (var go in scene.ToArray()) go.Kill();
            destroying.Clear();
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Debug.lines.Clear();
            var behaviours = scene.Where(go => go.live).SelectMany(go => go.components).OfType<Behaviour>().ToList();
            foreach (var b in behaviours.Where(b => !b.started && b.Runs))
            {
                b.started = true;
                b.Call("Start");
            }

            foreach (var b in behaviours.Where(b => b.started && b.Runs)) b.Call("Update");
            var destroyed = destroying.ToArray();
            destroying.Clear();
            foreach (var o in destroyed) o.Kill();
        }

        internal static void Destroy(Object o) => destroying.Add(o);
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!a && !b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object o)
        {
            if (o) Host.Destroy(o);
        }

        // A copy of a GameObject with its components and children, references among them pointing
        // into the copy; it joins the scene active.
        public static T Instantiate<T>(T original) where T : Object
        {
            var go = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            // The root copy keeps the original's name in this stub, while Unity appends "(Clone)"
            // to an instantiated object's name.
            var copy = go.Copy(map);
            foreach (var c in map.Values.OfType<Component>())
                for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped))
                            f.SetValue(c, mapped);
            // In this stub, the copy's root is always turned on; Unity keeps the original's active
            // state, so a copy of an inactive object stays inactive.
            copy.SetActive(true);
            return (T)map[original];
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.scene.Where(go => go.live).SelectMany(go => go.components).OfType<T>().ToArray();

        internal virtual void Kill() => destroyed = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal readonly List<Component> components = new();
        private readonly bool inScene;

        public GameObject(string name = "GameObject") : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (inScene) Host.scene.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        internal bool live => inScene && !destroyed && activeSelf && (!transform.parent || transform.parent.gameObject.live);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        private Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!GetComponent(r.type)) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (live) c.Wake();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            if (live) Each(c => c.Sleep());
            activeSelf = value;
            if (live) Each(c => c.Wake());
        }

        public void SendMessage(string method)
        {
            // In this stub, a name that no component has is silently ignored; Unity's SendMessage
            // by default logs an error when nothing receives it.
            foreach (var c in components.ToArray()) c.Call(method);
        }

        private void Each(Action<Component> action)
        {
            foreach (var c in components.ToArray()) action(c);
            foreach (var child in transform.children.ToArray()) if (child.gameObject.activeSelf) child.gameObject.Each(action);
        }

        internal GameObject Copy(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { tag = tag, layer = layer, activeSelf = false };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            foreach (var c in components.Skip(1))
            {
                var cc = c.Copy();
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }

            foreach (var child in transform.children)
            {
                var childCopy = child.gameObject.Copy(map);
                childCopy.activeSelf = child.gameObject.activeSelf;
                childCopy.transform.parent = copy.transform;
                childCopy.transform.localPosition = child.localPosition;
            }

            return copy;
        }

        /// <summary>
        /// Destruction in this stub calls OnDisable on live components but never OnDestroy, which
        /// Unity calls on destroyed scripts that were awake.
        /// </summary>
        internal override void Kill()
        {
            if (live) Each(c => c.Sleep());
            transform.parent = null;
            Remove();
        }

        private void Remove()
        {
            foreach (var child in transform.children) child.gameObject.Remove();
            foreach (var c in components) c.destroyed = true;
            Host.scene.Remove(this);
            destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal bool awoken, started;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;

        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }

            if (this is Behaviour { enabled: true }) Call("OnEnable");
        }

        internal void Sleep()
        {
            if (this is Behaviour { enabled: true }) Call("OnDisable");
        }

        internal Component Copy()
        {
            var c = (Component)MemberwiseClone();
            c.awoken = c.started = false;
            return c;
        }

        internal override void Kill()
        {
            if (gameObject.live) Sleep();
            gameObject.components.Remove(this);
            base.Kill();
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        internal readonly List<Transform> children = new();
        private Transform parentTransform;

        public Vector3 position
        {
            // World position is only the parent's position plus the local position; unlike Unity,
            // no parent rotation or scale applies.
            get => parent ? parent.position + localPosition : localPosition;
            set => localPosition = parent ? value - parent.position : value;
        }

        // Keeps the world position, as in the engine.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                if (gameObject.live) Sleep();
                isEnabled = value;
                if (gameObject.live) Wake();
            }
        }

        internal bool Runs => isEnabled && gameObject.live;
    }

    public class MonoBehaviour : Behaviour { }

    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        /// <summary>
        /// In this stub, the point comes back unchanged; Unity's method converts screen pixels into
        /// world space through the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Material
    {
        public Color color = new(1, 1, 1);
    }

    public class Renderer : Component
    {
        private Material instance;
        public int sortingOrder;

        /// <summary>
        /// In this stub, a fresh white material is made on first use; Unity's material property
        /// copies the renderer's shared material instead.
        /// </summary>
        public Material material => instance ??= new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Vector2 size;
        public Color color = new(1, 1, 1);
    }

    public class MeshRenderer : Renderer { }

    public class Sprite : Object { }

    public class TextMesh : Component
    {
        public string text;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        private Vector3 shapeScale;
        private float rate;

        public ShapeModule shape => new(this);
        public EmissionModule emission => new(this);

        /// <summary>
        /// Only sets the flag: no particles exist and nothing clears it, unlike Unity, where
        /// isPlaying is read-only and follows the simulation.
        /// </summary>
        public void Play(bool withChildren = true) => isPlaying = true;

        public struct ShapeModule
        {
            private readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) { this.system = system; }
            public Vector3 scale { get => system.shapeScale; set => system.shapeScale = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public float rateOverTime { get => system.rate; set => system.rate = value; }
        }
    }

    public class Collider : Component { }

    // An axis-aligned box centred on its transform.
    public class BoxCollider : Collider
    {
        /// <summary>
        /// In this stub, the size is used as is; Unity's box also has a center offset and follows
        /// the transform's rotation and scale.
        /// </summary>
        public Vector3 size = Vector3.one;

        // Where a segment from a to b first enters the box, as a fraction of its length; a segment
        // starting inside does not hit it.
        internal float Enter(Vector3 a, Vector3 b)
        {
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (var i = 0; i < 3; i++)
            {
                float d = b[i] - a[i], min = transform.position[i] - size[i] / 2, max = min + size[i];
                if (d == 0)
                {
                    if (a[i] < min || a[i] > max) return float.PositiveInfinity;
                    continue;
                }

                float t1 = (min - a[i]) / d, t2 = (max - a[i]) / d;
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }

            return enter >= 0 && enter <= 1 && enter <= exit ? enter : float.PositiveInfinity;
        }

        internal float Distance(Vector3 p)
        {
            var d = p - transform.position;
            return new Vector3(Outside(d.x, size.x), Outside(d.y, size.y), Outside(d.z, size.z)).magnitude;
        }

        private static float Outside(float d, float size) => Math.Max(Math.Abs(d) - size / 2, 0);
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        private static IEnumerable<BoxCollider> Boxes(int layerMask) =>
            Object.FindObjectsOfType<BoxCollider>().Where(b => (layerMask & (1 << b.gameObject.layer)) != 0);

        /// <summary>
        /// In this stub, the default mask of -1 includes layer 2, which Unity's default
        /// DefaultRaycastLayers excludes.
        /// </summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask = -1)
        {
            hit = default;
            var nearest = float.PositiveInfinity;
            foreach (var box in Boxes(layerMask))
            {
                var t = box.Enter(start, end);
                if (t < nearest)
                {
                    nearest = t;
                    hit.collider = box;
                }
            }

            return hit.collider;
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = -1)
        {
            var count = 0;
            foreach (var box in Boxes(layerMask).Where(b => b.Distance(position) <= radius).Take(results.Length))
                results[count++] = box;
            return count;
        }
    }
}

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public class NavMeshPath
    {
        public Vector3[] corners = Array.Empty<Vector3>();
    }

    // Walks straight along its path's corners; a new destination is a straight path to it.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public NavMeshPathStatus pathStatus;
        public NavMeshPath path = new();

        public Vector3 destination { get => path.corners.Length > 0 ? path.corners[^1] : transform.position; set => SetDestination(value); }
        public bool hasPath => path.corners.Length > 1;

        public float remainingDistance
        {
            get
            {
                var sum = 0f;
                for (var i = 1; i < path.corners.Length; i++) sum += Vector3.Distance(path.corners[i - 1], path.corners[i]);
                return sum;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            path = new NavMeshPath { corners = new[] { transform.position, target } };
            return true;
        }

        /// <summary>
        /// Moves at a constant speed along straight segments from the first frame, without the
        /// acceleration, stopping distance or navmesh routing of a Unity agent.
        /// </summary>
        private void Update()
        {
            if (!hasPath) return;
            var next = path.corners[1];
            var step = speed * Time.deltaTime;
            if (Vector3.Distance(transform.position, next) > step)
                transform.position += (next - transform.position).normalized * step;
            else
            {
                transform.position = next;
                path.corners = path.corners[1..];
            }

            if (hasPath) path.corners[0] = transform.position;
        }
    }
}
