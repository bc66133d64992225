// Stand-in for the Unity engine's object model, messages, coroutines and frame loop (namespace
// UnityEngine). Plain: only what the game's scripts call, plus the host's entry points
// (Engine, GameObject.Prefab, SceneManager.AddScene).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class Object
    {
        static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;
        public string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object other && this == other;
        public override int GetHashCode() => id;
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false, default);
        /// <summary>
        /// The rotation argument is ignored here; Unity gives the clone that rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, null, true, position);
        }

        static T Instantiate<T>(T original, Transform parent, bool atPosition, Vector3 position) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            // This cast throws when the original is a Component, whereas Unity clones that
            // component's whole object and returns the copied component.
            var source = (GameObject)(Object)original;
            var clone = CloneTree(source, parent, map);
            clone.name = source.name + "(Clone)";
            if (atPosition)
            {
                clone.transform.position = position;
            }
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            Engine.AwakeTree(clone);
            return (T)(Object)clone;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.activeSelf = source.activeSelf;
            go.transform.SetParent(parent);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.rotation = source.transform.rotation;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                map[c] = go.AddComponentNow(c.GetType());
            }
            foreach (var child in source.transform.children.ToList())
            {
                CloneTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        // Copies what Unity serializes: public and [SerializeField] fields, references into the
        // cloned tree pointing at their clones.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        continue;
                    }
                    object value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out var mapped))
                    {
                        value = mapped;
                    }
                    else if (value is Object[] array)
                    {
                        var copy = (Object[])array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            if (copy[i] is Object e && map.TryGetValue(e, out var m))
                            {
                                copy[i] = m;
                            }
                        }
                        value = copy;
                    }
                    // Reference values that are not Objects, such as lists, end up shared with the
                    // original here, while Unity's serialization gives the clone its own copies.
                    f.SetValue(to, value);
                }
            }
        }

        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Engine.destroyQueue.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.sceneHandle = SceneManager.keptHandle;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in Engine.objects.ToList())
            {
                if (go.activeInHierarchy && !go.isPrefab)
                {
                    found.AddRange(go.components.OfType<T>());
                    if (go is T self)
                    {
                        found.Add(self);
                    }
                }
            }
            return found.ToArray();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool prefab;
        internal int sceneHandle;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            sceneHandle = SceneManager.active.handle;
            Engine.objects.Add(this);
        }

        /// <summary>A prefab: an asset that no scene holds, that gets no messages and is only cloned.</summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { prefab = true, sceneHandle = SceneManager.assetHandle };
        }

        public Transform transform { get; }
        internal bool isPrefab => transform.root.gameObject.prefab;

        public bool activeSelf
        {
            get => activeSelfField;
            internal set => activeSelfField = value;
        }

        public bool activeInHierarchy => !destroyed && activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public Scene scene => SceneManager.SceneOf(transform.root.gameObject.sceneHandle);

        /// <summary>
        /// No OnEnable or OnDisable is sent, as Unity would send. Reactivating only runs Awake on
        /// scripts not yet awoken.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelfField != value)
            {
                activeSelfField = value;
                if (value)
                {
                    Engine.AwakeTree(this);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            var c = AddComponentNow(typeof(T));
            if (c is MonoBehaviour m && activeInHierarchy)
            {
                Engine.Awake(m);
            }
            return (T)c;
        }

        internal Component AddComponentNow(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            // The name is copied once, so it does not follow later renames, and a clone's
            // components keep the name without "(Clone)". In Unity, a component's name reads and
            // writes its GameObject's name.
            c.name = name;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default;
            }
            var own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            foreach (var child in transform.children)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: changing it sends no OnEnable or OnDisable, unlike Unity's enabled
        /// property.
        /// </summary>
        public bool enabled = true;
    }

    public class Coroutine { }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        public bool isDone;
        public float progress;
        public bool allowSceneActivation = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var r = new Engine.Routine { owner = this, body = routine };
            Engine.routines.Add(r);
            Engine.Step(r);
            return new Coroutine();
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Time.time + time));
        }
    }

    public class Transform : Component
    {
        Vector3 local;
        Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 localPosition
        {
            get => local;
            set => local = value;
        }

        public Vector3 position
        {
            // World position only adds the parents' offsets. Parent rotation and scale do not move
            // children here, unlike Unity's transform hierarchy.
            get => parentField == null ? local : parentField.position + local;
            set => local = parentField == null ? value : value - parentField.position;
        }

        public Transform parent
        {
            get => parentField;
            set => SetParent(value);
        }

        public Transform root => parentField == null ? this : parentField.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            var world = position;
            parentField?.children.Remove(this);
            parentField = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public void Translate(Vector3 translation)
        {
            // Moves in world space, while Unity's Translate(Vector3) moves along the object's own
            // axes by default.
            position += translation;
        }
    }

    /// <summary>The host's side of the engine: one call runs one frame at a fixed step.</summary>
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public float resumeAt;
            public int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Action> hooks = new List<Action>();
        static List<Action> later = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;

        /// <summary>Set by Application.Quit: the host stops its loop.</summary>
        public static bool quit;

        /// <summary>Every line the engine printed: sounds, URLs, ads, scenes, exceptions.</summary>
        public static readonly List<string> log = new List<string>();

        public static void Print(string line)
        {
            log.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>Runs an SDK's callback in the next frame, as the real SDKs call back later.</summary>
        public static void Later(Action action)
        {
            later.Add(action);
        }

        /// <summary>A fresh world: every object gone, time at zero, no scenes registered.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList())
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            destroyQueue.Clear();
            routines.Clear();
            invokes.Clear();
            hooks.Clear();
            later.Clear();
            log.Clear();
            quit = false;
            Time.time = 0;
            Time.frameCount = 0;
            Random.state = new System.Random(1);
            Input.Clear();
            SceneManager.Clear();
            Physics2D.contacts.Clear();
            PlayerPrefs.Reload();
            Advertisements.Advertisement.isInitialized = false;
            Advertisements.Advertisement.result = Advertisements.ShowResult.Finished;
            Facebook.Unity.FB.IsInitialized = false;
            GoogleMobileAds.Api.RewardBasedVideoAd.instance = null;
            AudienceNetwork.AdSettings.testDevices.Clear();
        }

        public static void Frame()
        {
            var calls = later;
            later = new List<Action>();
            calls.ForEach(Safe);
            hooks.ToList().ForEach(Safe);
            foreach (var m in Behaviours().Where(m => !m.started))
            {
                m.started = true;
                if (Call(m, "Start") is IEnumerator routine)
                {
                    m.StartCoroutine(routine);
                }
            }
            // FixedUpdate and the physics step run exactly once per frame here, whereas Unity can
            // run them zero or several times in one frame.
            Send("FixedUpdate");
            Physics2D.Step();
            Send("Update");
            if (Input.dragged != null)
            {
                SendTo(Input.dragged, "OnMouseDrag", null);
            }
            foreach (var r in routines.ToList())
            {
                if (r.owner == null || !r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                }
                else if (r.frame < Time.frameCount && Ready(r))
                {
                    Step(r);
                }
            }
            foreach (var i in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (i.owner != null)
                {
                    Call(i.owner, i.method);
                }
            }
            Send("LateUpdate");
            Input.EndFrame();
            EndFrame();
            SceneManager.AdvanceLoads();
            Time.frameCount++;
            Time.time += Time.deltaTime;
        }

        /// <summary>Runs frames for the given simulated seconds, or until the game quits.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.deltaTime) && !quit; i++)
            {
                Frame();
            }
        }

        static bool Ready(Routine r)
        {
            // Any other yielded value resumes next frame. A yielded Coroutine therefore does not
            // wait for that coroutine to finish, as it would in Unity.
            return r.wait switch
            {
                WaitForSeconds _ => Time.time >= r.resumeAt,
                AsyncOperation op => op.isDone,
                _ => true
            };
        }

        internal static void Step(Routine r)
        {
            r.frame = Time.frameCount;
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Print("Exception: " + e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            r.wait = r.body.Current;
            if (r.wait is WaitForSeconds w)
            {
                r.resumeAt = Time.time + w.seconds;
            }
        }

        internal static void EndFrame()
        {
            while (destroyQueue.Count > 0)
            {
                var queue = destroyQueue.ToList();
                destroyQueue.Clear();
                queue.ForEach(DestroyNow);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (var m in go.components.OfType<MonoBehaviour>().Where(m => m.awoken).ToList())
                {
                    Call(m, "OnDestroy");
                }
                go.components.ForEach(c => c.destroyed = true);
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                // A component destroyed on its own gets no OnDestroy here, unlike Unity.
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        /// <summary>Loads a scene now: what it replaces goes, its builder runs, then every Awake.</summary>
        internal static void Load(Action build)
        {
            foreach (var go in objects.Where(g => g.transform.parent == null && g.sceneHandle != SceneManager.keptHandle && g.sceneHandle != SceneManager.assetHandle).ToList())
            {
                DestroyNow(go);
            }
            routines.RemoveAll(r => r.owner == null);
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (var go in objects.Where(g => g.transform.parent == null).ToList())
            {
                AwakeTree(go);
            }
            EndFrame();
        }

        internal static void AwakeTree(GameObject go)
        {
            if (loading || go.isPrefab || !go.activeInHierarchy)
            {
                return;
            }
            foreach (var m in go.components.OfType<MonoBehaviour>().ToList())
            {
                Awake(m);
            }
            foreach (var child in go.transform.children.ToList())
            {
                AwakeTree(child.gameObject);
            }
        }

        internal static void Awake(MonoBehaviour m)
        {
            if (!loading && !m.awoken && !m.gameObject.isPrefab)
            {
                m.awoken = true;
                Call(m, "Awake");
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (var go in objects.ToList())
            {
                foreach (var c in go.components.ToList())
                {
                    if (c is MonoBehaviour m && m.enabled && m.awoken && !go.isPrefab && go.activeInHierarchy && !m.destroyed)
                    {
                        yield return m;
                    }
                }
            }
        }

        static void Send(string message)
        {
            foreach (var m in Behaviours().Where(m => m.started))
            {
                Call(m, message);
            }
        }

        /// <summary>Sends a message to every enabled script of one object, as the physics does.</summary>
        internal static void SendTo(GameObject go, string message, object argument)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            // Disabled scripts are skipped here, whereas Unity still sends collision messages to
            // disabled scripts.
            foreach (var m in go.components.OfType<MonoBehaviour>().Where(m => m.enabled && m.awoken).ToList())
            {
                Call(m, message, argument);
            }
        }

        static object Call(MonoBehaviour target, string name, params object[] args)
        {
            var type = target.GetType();
            if (!methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= args.Length);
                }
                methods[(type, name)] = method;
            }
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, args.Take(method.GetParameters().Length).ToArray());
            }
            catch (TargetInvocationException e)
            {
                Print("Exception: " + e.InnerException);
                return null;
            }
        }

        static void Safe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Print("Exception: " + e);
            }
        }
    }
}
