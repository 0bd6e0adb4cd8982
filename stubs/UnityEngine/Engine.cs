// A plain stand-in for the Unity engine, not the engine: the frame loop, 2D physics, input, scene
// loading and resources that src/ relies on, written from its callers there. The host builds a
// scene, then calls Engine.Step once a frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static float time;
        internal static string sceneToLoad;
        public static bool Quit;

        public static void MakePrefab(GameObject prefab)
        {
            objects.Remove(prefab);
            foreach (Transform child in prefab.transform.children) {
                MakePrefab(child.gameObject);
            }
        }

        // The components of the scene's active objects.
        public static List<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).ToList();

        // One frame. Returns the name of the scene to build when one was loaded, after the old one is gone.
        public static string Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            foreach (Component c in Live<Component>().Where(c => !c.awoken)) {
                c.awoken = true;
                Send(c, "Awake");
            }
            foreach (Behaviour b in Live<Behaviour>().Where(b => b.enabled && !b.started)) {
                b.started = true;
                Send(b, "Start");
            }
            Each("FixedUpdate");
            // Physics steps once per Step call here, right after FixedUpdate. Unity steps physics
            // on its own fixed timestep, independent of the frame count.
            Physics2D.Step(deltaTime);
            Each("Update");
            foreach (var d in destroys.Where(d => d.due <= time).ToList()) {
                destroys.Remove(d);
                Remove(d.obj);
            }
            string scene = sceneToLoad;
            if (scene != null) {
                Clear();
            }
            return scene;
        }

        // Takes every object out of the scene, as a scene change does.
        public static void Clear()
        {
            foreach (GameObject o in objects.Where(o => o.transform.parent is null).ToList()) {
                Remove(o);
            }
            destroys.Clear();
            sceneToLoad = null;
        }

        static void Each(string message)
        {
            foreach (Behaviour b in Live<MonoBehaviour>().Where(b => b.started)) {
                if (b.enabled && b.gameObject.activeInHierarchy) {
                    Send(b, message);
                }
            }
        }

        static void Remove(Object o)
        {
            if (o == null) {
                return;
            }
            if (o is GameObject g) {
                foreach (Transform child in g.transform.children.ToList()) {
                    Remove(child.gameObject);
                }
                g.transform.SetParent(null);
                foreach (Component c in g.components.ToList()) {
                    Remove(c);
                }
                objects.Remove(g);
            } else if (o is Component c) {
                if (c.awoken) {
                    Send(c, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        // Messages go by name to the methods as the scripts write them, private ones included.
        internal static void Send(Component c, string message, object arg = null)
        {
            if (!methods.TryGetValue((c.GetType(), message), out MethodInfo m)) {
                methods[(c.GetType(), message)] = m = Find(c.GetType(), message);
            }
            try {
                m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            } catch (TargetInvocationException e) {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static void Send(GameObject o, string message, object arg)
        {
            foreach (Component c in o.components.ToList()) {
                if (o.activeInHierarchy) {
                    Send(c, message, arg);
                }
            }
        }

        static MethodInfo Find(Type t, string name) => t == null ? null
            : t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) ?? Find(t.BaseType, name);
    }

    public static class Physics2D
    {
        const float Gravity = 9.81f, Skin = 0.001f;
        static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> overlapping = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Ignoring a pair only stops a body landing on the other collider here. Unity's
        /// IgnoreCollision also stops trigger messages between the pair, which this stub still
        /// sends.
        /// </summary>
        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (ignore) {
                ignored.Add((a, b));
                ignored.Add((b, a));
            } else {
                ignored.Remove((a, b));
                ignored.Remove((b, a));
            }
        }

        // Bodies fall and land on top of solid colliders that have no Rigidbody2D; triggers report
        // overlaps with any collider when one of the two has a Rigidbody2D.
        internal static void Step(float dt)
        {
            List<Collider2D> colliders = Engine.Live<Collider2D>();
            var onBodies = colliders.Where(c => c.GetComponent<Rigidbody2D>() != null).ToHashSet();
            // Bodies only land on the top faces of solid colliders without a Rigidbody2D, and
            // never hit walls or each other. Unity's physics resolves contacts in every direction,
            // including between two bodies.
            foreach (Rigidbody2D rb in Engine.Live<Rigidbody2D>()) {
                Collider2D body = rb.GetComponents<Collider2D>().FirstOrDefault(c => !c.isTrigger);
                float from = Math.Max(rb.bottom, body is null ? 0 : body.Min.y);
                rb.velocity.y -= Gravity * rb.gravityScale * dt;
                rb.transform.position += (Vector3)(rb.velocity * dt);
                var touching = new List<Collider2D>();
                foreach (Collider2D c in colliders) {
                    if (body is not null && !c.isTrigger && !onBodies.Contains(c) && !ignored.Contains((body, c))
                        && from >= c.Max.y - Skin && body.Min.y < c.Max.y && body.Min.x < c.Max.x && body.Max.x > c.Min.x) {
                        rb.transform.position += new Vector3(0, c.Max.y - body.Min.y, 0);
                        rb.velocity.y = Math.Max(rb.velocity.y, 0);
                        touching.Add(c);
                    }
                }
                foreach (Collider2D c in touching.Except(rb.touching)) {
                    Engine.Send(rb.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = c.gameObject });
                    Engine.Send(c.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = rb.gameObject });
                }
                rb.touching = touching;
                rb.bottom = body is null ? float.NegativeInfinity : body.Min.y;
            }

            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Overlaps(b)
                        && (onBodies.Contains(a) || onBodies.Contains(b))) {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var (a, b) in now) {
                Report(a, b, overlapping.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach (var (a, b) in overlapping.Except(now)) {
                Report(a, b, "OnTriggerExit2D");
            }
            overlapping = now;
        }

        static void Report(Collider2D a, Collider2D b, string message)
        {
            Engine.Send(a.gameObject, message, b);
            Engine.Send(b.gameObject, message, a);
        }
    }

    public static class Input
    {
        // Set by the host before each frame: held axes, and the buttons and keys that went down.
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        public static readonly HashSet<string> Down = new HashSet<string>();
        public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetButtonDown(string buttonName) => Down.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => Down.Contains(key.ToString());
    }

    public static class Application
    {
        public static void Quit() => Engine.Quit = true;
    }

    public static class Resources
    {
        // What the build copied to Resources/ beside the program; null when the file is missing.
        public static T Load<T>(string path) where T : Object, new()
            => File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png")) ? new T { name = path } : null;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
    }
}
