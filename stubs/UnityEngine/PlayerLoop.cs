// Stand-in for the Unity engine: the player loop that the host drives. It sends Awake, Start and
// Update, steps coroutines, carries out Destroy at the end of the frame, reports touches, copies
// prefabs and loads scenes through the host's builders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float wait;
            public int frame;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static AsyncOperation loading;
        static bool building;
        static int frame;

        // The host's builder for each scene number; a builder makes the scene's objects in code.
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static int scene { get; private set; } = -1;

        internal static void Register(GameObject go) => objects.Add(go);

        static List<Component> Live() => objects.Where(o => o.InScene).SelectMany(o => o.components).ToList();

        static bool Runs(Component c) =>
            !c.destroyed && c.awoken && c.gameObject.InScene && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        // A prefab or character model: made by the host, copied into a scene by Instantiate.
        public static GameObject Asset(string name)
        {
            GameObject go = new GameObject(name) { asset = true };
            objects.Remove(go);
            return go;
        }

        // The index-th object of that name in the scene, counted from 0, shown ones first.
        public static GameObject Find(string name, int index = 0) =>
            objects.Where(o => o.InScene && o.name == name).OrderBy(o => o.activeInHierarchy ? 0 : 1).ElementAtOrDefault(index);

        public static void Reset()
        {
            Unload();
            scene = -1;
            PlayerPrefs.DeleteAll();
            Input.axes.Clear();
            Input.held.Clear();
            Input.down.Clear();
            Time.time = 0;
            Screen.SetResolution(1920, 1080, false);
            QualitySettings.SetQualityLevel(0);
            Cursor.lockState = CursorLockMode.None;
            Application.quitRequested = false;
        }

        static void Unload()
        {
            foreach (GameObject o in objects.ToList()) Kill(o);
            routines.Clear();
            doomed.Clear();
            loading = null;
        }

        // The scene's objects get all their fields from the builder before any Awake.
        public static void Load(int index)
        {
            Unload();
            scene = index;
            building = true;
            try
            {
                scenes[index]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject o in objects.ToList()) AwakeAll(o);
        }

        public static void Frame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Progress();
            List<Component> live = Live();
            foreach (Component c in live.Where(c => !c.started && Runs(c)))
            {
                c.started = true;
                Send(c, "Start");
            }
            foreach (Component c in live.Where(c => c.started && Runs(c))) Send(c, "Update");
            foreach (Routine r in routines.ToList())
            {
                if (r.frame == frame) continue;
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if ((r.wait -= deltaTime) <= 1e-5f && !Advance(r)) routines.Remove(r);
            }
            Input.down.Clear();
            foreach (Object o in doomed.ToList()) Kill(o);
            doomed.Clear();
        }

        // Two objects touched: both sides get OnTriggerEnter when either collider is a trigger,
        // otherwise OnCollisionEnter. A missing or disabled collider takes no touch.
        public static void Touch(GameObject a, GameObject b)
        {
            Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
            if (ca == null || cb == null || !ca.enabled || !cb.enabled || !a.activeInHierarchy || !b.activeInHierarchy) return;
            // No Rigidbody is needed here. In Unity a trigger or collision message needs a
            // Rigidbody on at least one side.
            bool trigger = ca.isTrigger || cb.isTrigger;
            // Disabled behaviours get nothing here. Unity sends trigger and collision messages to
            // disabled MonoBehaviours too.
            foreach (Component c in a.components.ToList().Where(Runs)) Send(c, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? cb : new Collision(b));
            foreach (Component c in b.components.ToList().Where(Runs)) Send(c, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? ca : new Collision(a));
        }

        internal static MethodInfo Method(Type type, string name, int arguments)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == arguments);
            return methods[(type, name)] = found;
        }

        static void Send(Component c, string message, params object[] arguments)
        {
            MethodInfo method = Method(c.GetType(), message, arguments.Length);
            try
            {
                method?.Invoke(c, arguments);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine($"Exception in {c.GetType().Name}.{message} on {c.gameObject.name}: {e.InnerException}");
            }
        }

        // Awake runs once for each component whose object is active in a scene, unless a
        // builder is still setting the scene's fields.
        internal static void AwakeAll(GameObject go)
        {
            if (building || !go.InScene || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList().Where(c => !c.awoken))
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            foreach (Transform child in go.transform.children.ToList()) AwakeAll(child.gameObject);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine r = new Routine { owner = owner, steps = steps, frame = frame };
            if (Advance(r)) routines.Add(r);
        }

        static bool Advance(Routine r)
        {
            try
            {
                if (!r.steps.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Console.WriteLine($"Exception in a coroutine of {r.owner.GetType().Name}: {e}");
                return false;
            }
            r.wait = r.steps.Current is WaitForSeconds w ? w.seconds : 0;
            return true;
        }

        internal static void Destroy(Object target) => doomed.Add(target);

        static void Kill(Object target)
        {
            if (target is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) Kill(child.gameObject);
                go.components.ForEach(c => c.destroyed = true);
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (target is Component c) c.gameObject.components.Remove(c);
            target.destroyed = true;
        }

        internal static IEnumerable<T> FindObjectsOfType<T>() where T : Object =>
            objects.Where(o => o.InScene && o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().Where(c => !c.destroyed);

        // Copies the original, components and children, into the scene under parent; references
        // inside the copied hierarchy point at the copies, as the engine's Instantiate does.
        internal static GameObject Instantiate(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject root = Copy(original, parent, copies);
            root.name = original.name + "(Clone)";
            foreach (Component c in copies.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object value && copies.TryGetValue(value, out Object copy)) f.SetValue(c, copy);
            AwakeAll(root);
            return root;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject go = new GameObject(original.name) { tag = original.tag, active = original.active };
            go.transform.Attach(parent);
            go.transform.local = original.transform.local;
            go.transform.yaw = original.transform.yaw;
            go.transform.pitch = original.transform.pitch;
            go.transform.localScale = original.transform.localScale;
            copies[original] = go;
            copies[original.transform] = go.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                Component copy = c.Copy();
                copy.gameObject = go;
                copy.awoken = copy.started = false;
                go.components.Add(copy);
                copies[c] = copy;
            }
            foreach (Transform child in original.transform.children) Copy(child.gameObject, go.transform, copies);
            return go;
        }

        internal static AsyncOperation BeginLoad(int index)
        {
            Debug.Log("Scene " + index + " asked for");
            return loading = new AsyncOperation { scene = index };
        }

        // At the start of each frame progress rises by 0.3 up to 0.9; the frame after, the old
        // scene's objects are destroyed and the builder makes the new scene, which runs that
        // frame. Without a builder the old scene stays.
        static void Progress()
        {
            if (loading == null) return;
            if (loading.progress < 0.9f) loading.progress = Math.Min(0.9f, loading.progress + 0.3f);
            else if (!scenes.ContainsKey(loading.scene))
            {
                Debug.Log("No builder for scene " + loading.scene + "; the current scene stays");
                loading = null;
            }
            else
            {
                loading.progress = 1;
                loading.isDone = true;
                Load(loading.scene);
            }
        }
    }

    public class AsyncOperation
    {
        internal int scene;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => PlayerLoop.BeginLoad(sceneBuildIndex);
    }
}
