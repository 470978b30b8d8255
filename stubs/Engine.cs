// Stand-in for the Unity engine: objects, components, the frame loop and scene loading, with only
// what the game's scripts and the Player call. The host (example/Player) registers the scenes and
// runs the frames through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public override string ToString() { return name; }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = Clone(source, parent);
            copy.name += "(Clone)";
            Engine.Wake(copy);
            return original is GameObject ? (T)(Object)copy : (T)(Object)copy.components[source.components.IndexOf((Component)(Object)original)];
        }

        static GameObject Clone(GameObject source, Transform parent)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.components.Clear();
            foreach (Component c in source.components)
            {
                Component k = c.Copy(copy);
                copy.components.Add(k);
                if (k is Transform t)
                {
                    copy.transform = t;
                }
            }
            copy.transform.SetParent(parent);
            foreach (Transform child in source.transform.children.ToArray())
            {
                Clone(child.gameObject, copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Destruction here is immediate and calls no OnDisable or OnDestroy, unlike Unity, which
        /// destroys after the current update loop and calls both.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go && !go.destroyed)
            {
                go.destroyed = true;
                foreach (Transform child in go.transform.children.ToArray())
                {
                    Destroy(child.gameObject);
                }
                go.transform.SetParent(null);
                Engine.objects.Remove(go);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool keep;
        bool active = true;

        public string tag = "Untagged";
        public Transform transform { get; internal set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Deactivating calls no OnDisable here, unlike Unity.
            if (active != value)
            {
                active = value;
                Engine.Wake(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            if (c is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy && !Engine.loading)
            {
                Engine.Enable(b);
            }
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found == null && child.gameObject.activeSelf)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                }
            }
            return found;
        }

        public T GetComponentInParent<T>()
        {
            T found = GetComponent<T>();
            return found != null || transform.parent == null ? found : transform.parent.gameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
            {
                received |= Engine.Call(b, methodName);
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy); }

        /// <summary>
        /// A tag no object carries gives null here, unlike Unity, which throws for a tag not
        /// defined in the Tag Manager.
        /// </summary>
        public static GameObject FindWithTag(string tag) { return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy); }

        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

        internal virtual Component Copy(GameObject owner)
        {
            // The copy is shallow, so references to other objects in the copied hierarchy still
            // point at the originals, unlike Unity, which points them at the matching copies.
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub: changing it calls neither OnEnable nor OnDisable, unlike
        /// Unity.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            if (Engine.Step(c))
            {
                Engine.coroutines.Add(c);
            }
            return c;
        }

        internal override Component Copy(GameObject owner)
        {
            var b = (MonoBehaviour)base.Copy(owner);
            b.awake = b.started = false;
            return b;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        // Unity turns by z, then x, then y; System.Numerics multiplies row vectors, so the first turn comes first.
        N.Matrix4x4 LocalToWorld
        {
            get
            {
                const float rad = (float)Math.PI / 180f;
                N.Matrix4x4 local = N.Matrix4x4.CreateScale(localScale) * N.Matrix4x4.CreateRotationZ(localEulerAngles.z * rad)
                    * N.Matrix4x4.CreateRotationX(localEulerAngles.x * rad) * N.Matrix4x4.CreateRotationY(localEulerAngles.y * rad)
                    * N.Matrix4x4.CreateTranslation(localPosition);
                return parent == null ? local : local * parent.LocalToWorld;
            }
        }

        public Vector3 position
        {
            get { return TransformPoint(Vector3.zero); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 point) { return N.Vector3.Transform(point, LocalToWorld); }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            N.Matrix4x4.Invert(LocalToWorld, out N.Matrix4x4 inverse);
            return N.Vector3.Transform(point, inverse);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = (parent == null ? worldPosition : parent.InverseTransformPoint(worldPosition)) - localPosition;
            const double deg = 180 / Math.PI;
            localEulerAngles = new Vector3((float)(Math.Atan2(-d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * deg), (float)(Math.Atan2(d.x, d.z) * deg), 0);
        }

        internal override Component Copy(GameObject owner)
        {
            var t = (Transform)base.Copy(owner);
            t.parentTransform = null;
            t.children = new List<Transform>();
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        /// <summary>
        /// The pivot is fixed at the centre here, while Unity's rect depends on the pivot.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }

    /// <summary>
    /// The host's side of the engine: the scenes it registers, and one call a frame.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static bool quit;

        internal static string activeScene = "", pendingScene;
        internal static AsyncOperation pendingLoad;
        internal static bool loading;
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// One frame: a pending scene load, Start, Update, the host's input events, LateUpdate,
        /// coroutines, then trigger enter and exit.
        /// </summary>
        public static void Frame(Action events = null)
        {
            if (pendingScene != null)
            {
                Load();
            }
            MonoBehaviour[] live = objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour b in live.Where(b => !b.started))
            {
                if (b.isActiveAndEnabled)
                {
                    b.started = true;
                    Run(b, "Start");
                }
            }
            Each(live, "Update");
            Invoke(events);
            Each(live, "LateUpdate");
            // Coroutines step once per frame after LateUpdate whatever they yielded, so a
            // WaitForSeconds or a nested coroutine waits one frame only. Unity resumes a yield
            // null after Update and honours each yield instruction.
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.owner.gameObject.activeInHierarchy || !Step(c))
                {
                    coroutines.Remove(c);
                }
            }
            Triggers();
        }

        static void Each(MonoBehaviour[] live, string method)
        {
            foreach (MonoBehaviour b in live)
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Call(b, method);
                }
            }
        }

        static void Run(MonoBehaviour b, string method)
        {
            MethodInfo m = Method(b.GetType(), method);
            object result = null;
            Invoke(() => result = m?.Invoke(b, null));
            if (result is IEnumerator routine)
            {
                b.StartCoroutine(routine);
            }
        }

        static void Load()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject o in objects.Where(o => o.transform.parent == null && !o.keep).ToArray())
            {
                Object.Destroy(o);
            }
            activeScene = name;
            loading = true;
            scenes[name]();
            loading = false;
            foreach (GameObject o in objects.ToArray())
            {
                foreach (MonoBehaviour b in o.GetComponents<MonoBehaviour>())
                {
                    if (!b.awake && o.activeInHierarchy)
                    {
                        Enable(b);
                    }
                }
            }
            pendingLoad.isDone = true;
        }

        /// <summary>
        /// Awake the first time, OnEnable each time, for the behaviours of an object that has just
        /// become active and of its active children.
        /// </summary>
        internal static void Wake(GameObject o)
        {
            if (!loading && o.activeInHierarchy)
            {
                foreach (MonoBehaviour b in o.GetComponents<MonoBehaviour>())
                {
                    Enable(b);
                }
                foreach (Transform child in o.transform.children.ToArray())
                {
                    Wake(child.gameObject);
                }
            }
        }

        internal static void Enable(MonoBehaviour b)
        {
            if (!b.awake)
            {
                b.awake = true;
                Call(b, "Awake");
            }
            if (b.enabled)
            {
                Call(b, "OnEnable");
            }
        }

        internal static bool Step(Coroutine c)
        {
            bool more = false;
            Invoke(() => more = c.routine.MoveNext());
            return more;
        }

        static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                methods[(type, name)] = m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            return m;
        }

        /// <summary>
        /// Calls a script's method by name, as Unity does; false when the script has none.
        /// </summary>
        internal static bool Call(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = Method(b.GetType(), name);
            Invoke(() => m?.Invoke(b, m.GetParameters().Length == 0 ? null : args));
            return m != null;
        }

        /// <summary>
        /// A script's exception is printed and the frame goes on.
        /// </summary>
        static void Invoke(Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                Console.WriteLine(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        static void Triggers()
        {
            BoxCollider[] boxes = Boxes().ToArray();
            var now = new HashSet<(Collider, Collider)>();
            // Only box colliders count. A body touches a trigger when its centre, taken into the
            // trigger's local space, lies within half their summed sizes on each axis, and the
            // body's rotation and scale are ignored. Only the non-trigger side may hold the
            // Rigidbody, unlike Unity's full overlap test, where a Rigidbody on either side will
            // do.
            foreach (BoxCollider body in boxes.Where(b => !b.isTrigger && b.GetComponent<Rigidbody>() != null))
            {
                foreach (BoxCollider trigger in boxes.Where(b => b.isTrigger && b.gameObject != body.gameObject))
                {
                    Vector3 d = trigger.transform.InverseTransformPoint(body.transform.TransformPoint(body.center)) - trigger.center;
                    Vector3 reach = (trigger.size + body.size) * 0.5f;
                    if (Math.Abs(d.x) <= reach.x && Math.Abs(d.y) <= reach.y && Math.Abs(d.z) <= reach.z)
                    {
                        now.Add((body, trigger));
                    }
                }
            }
            foreach ((Collider body, Collider trigger) in now.Except(touching))
            {
                Tell(body, trigger, "OnTriggerEnter");
            }
            foreach ((Collider body, Collider trigger) in touching.Except(now))
            {
                Tell(body, trigger, "OnTriggerExit");
            }
            touching = now;
        }

        static void Tell(Collider body, Collider trigger, string method)
        {
            foreach ((Collider self, Collider other) in new[] { (trigger, body), (body, trigger) })
            {
                foreach (MonoBehaviour b in self.gameObject.GetComponents<MonoBehaviour>().Where(b => b.isActiveAndEnabled))
                {
                    Call(b, method, other);
                }
            }
        }

        /// <summary>
        /// The enabled box colliders of active objects, which triggers and ray casts both see.
        /// </summary>
        internal static IEnumerable<BoxCollider> Boxes()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<BoxCollider>()).Where(b => b.enabled);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }

        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }

        /// <summary>
        /// The scene loads at the start of the next frame; an unregistered name loads nothing.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Engine.scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            Engine.pendingScene = sceneName;
            return Engine.pendingLoad = new AsyncOperation();
        }
    }
}
