// A plain stand-in for the Unity engine, not the engine: the object model that src/ calls, written
// from its callers there. GameObjects made with new join the running scene; Engine.MakePrefab keeps
// one out of it, so that only its copies live there.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed Object compares equal to null.
        static bool Gone(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Gone(a) && Gone(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// The copy is shallow. Script fields that refer to objects in the original still refer to
        /// the original's objects and components, where Unity repoints references inside the copied
        /// hierarchy to the copy. Child copies also get "(Clone)", which Unity adds to the root
        /// only.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            if (original is Component c) {
                GameObject copy = c.gameObject.Copy(parent, worldPositionStays);
                return (T)(object)copy.components[c.gameObject.components.IndexOf(c)];
            }
            return (T)(object)((GameObject)(object)original).Copy(parent, worldPositionStays);
        }

        public static void Destroy(Object obj, float t = 0f) => Engine.destroys.Add((obj, Engine.time + t));
    }

    public class GameObject : Object
    {
        static readonly MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only a flag here: no OnEnable or OnDisable is sent, which Unity sends when an object is
        /// switched on or off.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string value) => tag == value;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));

        public Component GetComponentInChildren(Type type) => components.FirstOrDefault(type.IsInstanceOfType)
            ?? transform.children.Where(t => t.gameObject.activeSelf).Select(t => t.gameObject.GetComponentInChildren(type)).FirstOrDefault(c => c is not null);

        /// <summary>
        /// An undefined tag gives an empty array here, unlike Unity, which throws for a tag missing
        /// from its tag list.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();

        internal GameObject Copy(Transform parent, bool worldPositionStays)
        {
            var copy = new GameObject(name + "(Clone)") { tag = tag, layer = layer, activeSelf = activeSelf };
            foreach (Component c in components.Skip(1)) {
                var k = (Component)clone.Invoke(c, null);
                k.gameObject = copy;
                k.awoken = k.started = false;
                copy.components.Add(k);
            }
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = transform.localPosition;
            if (worldPositionStays) {
                copy.transform.position = transform.position;
            }
            foreach (Transform child in transform.children) {
                child.gameObject.Copy(copy.transform, false);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Console.WriteLine(message);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }

        public void SetParent(Transform value)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = value;
            value?.children.Add(this);
            position = world;
        }

        public Vector3 position {
            // Parent rotation and scale are ignored here, so world position is just the parent's
            // position plus the local one. Unity rotates and scales the local offset by the
            // parent.
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public Quaternion rotation {
            get => parent is null ? localRotation : Quaternion.Euler(0, 0, parent.rotation.angle + localRotation.angle);
            set => localRotation = parent is null ? value : Quaternion.Euler(0, 0, value.angle - parent.rotation.angle);
        }

        // Moves along the object's own rotation.
        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
    }
}
