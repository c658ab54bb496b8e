// Stand-in for the Unity engine, written for this project: not Unity's code.
// Objects, messages, coroutines and plain box physics, run frame by frame by the host (Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static Action[] scenes;
        public static float axis;
        public static bool quit;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static int load = -1;
        static List<Routine> routines = new List<Routine>();
        static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        class Routine { public MonoBehaviour owner; public IEnumerator body; public float due; public int frame; }

        public static void Press(KeyCode key) => pressed.Add(key);
        /// <summary>
        /// Sends OnMouseDown directly, with no collider, camera or pointer involved. Unity needs a
        /// collider under the mouse before it sends this message.
        /// </summary>
        public static void Click(GameObject target) => target.Send("OnMouseDown");

        public static void Frame()
        {
            Time.frameCount++;
            (down, pressed) = (pressed, new HashSet<KeyCode>());
            var all = Live().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (var b in all.Where(b => !b.started && b.gameObject.Active)) { b.started = true; Call(b, "Start"); }
            foreach (var b in all.Where(b => b.started)) Call(b, "Update");
            foreach (var r in routines.ToList())
                if (r.owner.gameObject.destroyed || (r.frame < Time.frameCount && Time.time >= r.due - 1e-4f && !Step(r))) routines.Remove(r);
            Physics();
            if (load < 0) return;
            foreach (var g in objects) g.destroyed = true;
            objects.Clear(); routines.Clear(); contacts.Clear();
            var index = load; load = -1;
            scenes[index]();
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.Active).ToList();

        // As Unity does, an exception in a script is printed and the game goes on.
        internal static object Call(MonoBehaviour b, string name, object arg = null)
        {
            var m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || !b.gameObject.Active) return null;
            try { return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); return null; }
        }

        internal static void Run(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            if (Step(r)) routines.Add(r);
        }

        static bool Step(Routine r)
        {
            try { if (!r.body.MoveNext()) return false; }
            catch (Exception e) { Console.WriteLine(e); return false; }
            r.frame = Time.frameCount;
            r.due = Time.time + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
            return true;
        }

        static void Physics()
        {
            var live = Live();
            var colliders = live.Select(g => g.GetComponent<Collider2D>()).Where(c => c != null).ToList();
            // Unlike Unity's Rigidbody2D, no gravity acts here. Velocity is damped by 0.8 each
            // frame and zeroed below 0.1, and a move that would overlap a solid box is undone
            // whole.
            foreach (var rb in live.Select(g => g.GetComponent<Rigidbody2D>()).Where(rb => rb != null))
            {
                var c = rb.GetComponent<Collider2D>();
                bool solid = c != null && !c.isTrigger;
                var walls = colliders.Where(o => solid && o != c && !o.isTrigger && !c.Near(o, 0)).ToList();
                var from = rb.transform.position;
                rb.transform.position += (Vector3)(rb.velocity * Time.deltaTime);
                if (walls.Any(o => c.Near(o, 0))) { rb.transform.position = from; rb.velocity = Vector2.zero; }
                rb.velocity *= 0.8f;
                if (rb.velocity.magnitude < 0.1f) rb.velocity = Vector2.zero;
            }
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null) && a.Near(b, 0.05f))
                        now[(a, b)] = contacts.TryGetValue((a, b), out var t) ? t : a.isTrigger || b.isTrigger;
                }
            var old = contacts;
            contacts = now;
            foreach (var ((a, b), trigger) in now.Where(p => !old.ContainsKey(p.Key)))
                if (trigger) { a.gameObject.Send("OnTriggerEnter2D", b); b.gameObject.Send("OnTriggerEnter2D", a); }
                else { a.gameObject.Send("OnCollisionEnter2D", new Collision2D(b)); b.gameObject.Send("OnCollisionEnter2D", new Collision2D(a)); }
            // Only trigger contacts get an exit message. OnCollisionExit2D, which Unity sends, is
            // never sent here.
            foreach (var ((a, b), trigger) in old.Where(p => p.Value && !now.ContainsKey(p.Key)))
            { a.gameObject.Send("OnTriggerExit2D", b); b.gameObject.Send("OnTriggerExit2D", a); }
        }
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// Removes the object and its children at once, whereas Unity waits until the end of the
        /// frame.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            foreach (var child in Engine.objects.Where(g => g.transform.parent == obj.transform).ToList()) Destroy(child);
            obj.destroyed = true;
            Engine.objects.Remove(obj);
        }

        public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() => Engine.Live().SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        internal bool Active => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.Active);
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Tree().SelectMany(g => g.components).OfType<T>().ToArray();
        IEnumerable<GameObject> Tree() =>
            new[] { this }.Concat(Engine.objects.Where(g => g.transform.parent == transform).SelectMany(g => g.Tree()));

        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);

        internal void Send(string message, object arg = null)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, message, arg);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Transform : Component
    {
        public Vector3 position, eulerAngles, localScale = new Vector3(1, 1, 1);
        /// <summary>
        /// A plain field: moving a parent leaves its children where they are, whereas in Unity
        /// children follow their parent.
        /// </summary>
        public Transform parent;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Call(this, methodName));
        public void Invoke(string methodName, float time) => StartCoroutine(Later(methodName, time));
        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, methodName);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
        /// <summary>
        /// Size and offset sit on Collider2D here. In Unity they belong to BoxCollider2D, and the
        /// abstract Collider2D cannot be added on its own.
        /// </summary>
        public Vector2 offset, size = new Vector2(1, 1);

        // The boxes, centred on position + offset, overlap or are less than `gap` apart.
        internal bool Near(Collider2D o, float gap)
        {
            Vector2 a = (Vector2)transform.position + offset, b = (Vector2)o.transform.position + o.offset;
            return Math.Abs(a.x - b.x) - (size.x + o.size.x) / 2 < gap && Math.Abs(a.y - b.y) - (size.y + o.size.y) / 2 < gap;
        }
    }

    public class Rigidbody2D : Component { public Vector2 velocity; }

    public class Collision2D
    {
        public readonly GameObject gameObject;
        internal Collision2D(Collider2D other) => gameObject = other.gameObject;
        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform => collider.transform;
    }

    public static class Physics2D
    {
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            var d = direction * (1 / direction.magnitude);
            return Engine.Live().Select(g => g.GetComponent<Collider2D>()).Where(c => c != null && Crosses(origin, d, distance, c))
                .Select(c => new RaycastHit2D { collider = c }).ToArray();
        }

        // Slab test: the segment origin + d * t, 0 <= t <= distance, meets the box.
        static bool Crosses(Vector2 o, Vector2 d, float distance, Collider2D c)
        {
            Vector2 p = (Vector2)c.transform.position + c.offset;
            float near = 0, far = distance;
            return Slab(o.x, d.x, p.x - c.size.x / 2, p.x + c.size.x / 2, ref near, ref far)
                && Slab(o.y, d.y, p.y - c.size.y / 2, p.y + c.size.y / 2, ref near, ref far);
        }

        static bool Slab(float o, float d, float low, float high, ref float near, ref float far)
        {
            if (d == 0) return o >= low && o <= high;
            float t1 = (low - o) / d, t2 = (high - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }
}
