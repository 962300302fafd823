// Stand-in for the Unity engine: engine objects, game objects and the components they hold.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // A destroyed object compares equal to null, as the scripts' null checks expect.
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object target) => PlayerLoop.Destroy(target);
        public static GameObject Instantiate(GameObject original, Transform parent) => PlayerLoop.Instantiate(original, parent);
        public static T FindObjectOfType<T>() where T : Object => PlayerLoop.FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => PlayerLoop.FindObjectsOfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        // A prefab or character model: it belongs to no scene, and neither do its children.
        internal bool asset;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool InScene => !destroyed && !transform.root.gameObject.asset;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            PlayerLoop.Register(this);
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (value) PlayerLoop.AwakeAll(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            PlayerLoop.AwakeAll(this);
            return component;
        }

        public bool CompareTag(string value) => tag == value;
        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is T found) return found;
            return default;
        }

        /// <summary>
        /// Inactive children are searched here too. Unity's GetComponentInChildren without
        /// includeInactive returns only components on active objects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            if (GetComponent<T>() is T found) return found;
            return transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Changing enabled sends no OnEnable or OnDisable here, unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);

        public void StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)PlayerLoop.Method(GetType(), methodName, 0).Invoke(this, null));

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
    }
}
