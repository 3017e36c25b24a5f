// Stand-in for the Unity engine core (UnityEngine): a scene of GameObjects with components, Unity's
// message methods (Awake, Start, Update, OnDestroy, OnApplicationPause), coroutines, Invoke, Destroy
// and SendMessage/BroadcastMessage. EngineHost (stand-in only) runs the frames for the host and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed_;
        private string name_;

        public virtual string name { get { return name_; } set { name_ = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed_; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Serializer.Instantiate(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Serializer.Instantiate(original, parent); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj != null) EngineHost.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineHost.SceneObjects(true).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        internal bool asset_;
        /// <summary>
        /// Any string can be assigned as a tag in this stub, unlike Unity, where assigning a tag
        /// that is not defined in the project throws.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            asset_ = asset;
            SetTransform(new Transform());
            if (!asset) EngineHost.roots.Add(this);
        }

        internal void SetTransform(Transform t)
        {
            t.gameObject = this;
            if (transform != null)
            {
                t.CopyFrom(transform);
                components.Remove(transform);
            }
            components.Insert(0, t);
            transform = t;
        }

        public bool activeSelf { get { return activeSelf_; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed_ || !activeSelf_) return false;
                Transform p = transform.parent;
                return p == null ? !asset_ : p.gameObject.activeInHierarchy;
            }
        }
        internal bool ActiveChain { get { return activeSelf_ && (transform.parent == null || transform.parent.gameObject.ActiveChain); } }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf_ = value;
            if (!was && activeInHierarchy) EngineHost.AwakeTree(this);
        }

        public T AddComponent<T>() where T : Component
        {
            Component c = Attach(typeof(T));
            if (activeInHierarchy) EngineHost.AwakeTree(this);
            return (T)c;
        }
        internal Component Attach(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                SetTransform((Transform)Activator.CreateInstance(type, true));
                return transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Tree().Where(g => includeInactive || g.ActiveChain).SelectMany(g => g.components).OfType<T>().ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (GameObject g in child.gameObject.Tree()) yield return g;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The message goes to this object even when it is inactive in this stub, unlike Unity,
            // which sends no messages to inactive objects.
            Deliver(new[] { this }, methodName, value, options);
        }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Deliver(Tree().Where(g => g.activeInHierarchy).ToArray(), methodName, value, options);
        }
        static void Deliver(GameObject[] targets, string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject g in targets)
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
                    received |= EngineHost.Call(b, methodName, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineHost.SceneObjects(true).Where(g => g.tag == tag).ToArray(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field in this stub, so switching it raises no OnEnable or OnDisable.
        /// Unity's enabled property sends those messages, and the stub never sends them, not even
        /// from SetActive.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken_;
        internal bool started_;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine); }

        /// <summary>
        /// Here a name that matches no method is dropped silently when due. Unity logs an error
        /// when an Invoke's method cannot be called.
        /// </summary>
        public void Invoke(string methodName, float time) { EngineHost.invokes.Add(new EngineHost.InvokeCall { owner = this, method = methodName, due = Time.time + time }); }
        public void CancelInvoke() { EngineHost.invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { EngineHost.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
    }

    public class Transform : Component
    {
        internal Transform parent_;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal virtual void CopyPose(Transform other)
        {
            localPosition = other.localPosition;
            localRotation = other.localRotation;
            localScale = other.localScale;
        }

        internal void CopyFrom(Transform other)
        {
            CopyPose(other);
            parent_ = other.parent_;
            children = other.children;
            if (parent_ != null) parent_.children[parent_.children.IndexOf(other)] = this;
        }

        public Transform parent { get { return parent_; } set { SetParent(value); } }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            Quaternion worldRotation = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            if (parent_ != null) parent_.children.Remove(this);
            else EngineHost.roots.Remove(gameObject);
            parent_ = p;
            if (p != null) p.children.Add(this);
            else if (!gameObject.asset_) EngineHost.roots.Add(gameObject);
            if (worldPositionStays) { position = world; rotation = worldRotation; }
            if (!wasActive && gameObject.activeInHierarchy) EngineHost.AwakeTree(gameObject);
        }

        // No scale or rotation is applied to child positions: the world position is the sum of the
        // local positions up the hierarchy.
        public Vector3 position
        {
            get { return parent_ == null ? localPosition : parent_.position + localPosition; }
            set { localPosition = parent_ == null ? value : value - parent_.position; }
        }
        public Quaternion rotation
        {
            get { return parent_ == null ? localRotation : parent_.rotation * localRotation; }
            set { localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        internal override void CopyPose(Transform other)
        {
            base.CopyPose(other);
            if (other is RectTransform r) { sizeDelta = r.sizeDelta; }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done_;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds_;
        public WaitForSeconds(float seconds) { seconds_ = seconds; }
    }

    /// <summary>
    /// Stand-in only: runs the frames of the one scene for the host program and the tests.
    /// </summary>
    public static class EngineHost
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public Coroutine handle = new Coroutine();
            public float waitUntil;
            public Coroutine waitFor;
        }

        internal class InvokeCall
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<InvokeCall> invokes = new List<InvokeCall>();
        internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static Dictionary<Type, Dictionary<string, MethodInfo[]>> messages_ = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        /// <summary>
        /// Raised by Reset, so that stand-ins with static state start over with the world.
        /// </summary>
        public static event Action onReset;

        static EngineHost()
        {
            // Frames sleep on the calling thread; enough pool threads keep thread-pool answers prompt.
            System.Threading.ThreadPool.SetMinThreads(16, 16);
        }

        public static void Reset()
        {
            foreach (GameObject g in SceneObjects(false).ToArray())
            {
                g.destroyed_ = true;
                g.components.ForEach(c => c.destroyed_ = true);
            }
            roots.Clear();
            routines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Random.InitState(0);
            PlayerPrefs.DeleteAll();
            Resources.ClearCache();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.platform = RuntimePlatform.Android;
            Application.lastOpenedURL = null;
            Social.Active = null;
            if (onReset != null) onReset();
        }

        /// <summary>
        /// Only Start, Update, coroutines, Invoke calls and due destroys run in a frame here. Unity
        /// also sends FixedUpdate and LateUpdate, which this stub never calls.
        /// </summary>
        public static void Frame(float dt = 1f / 30f)
        {
            Time.deltaTime = dt;
            Time.time += dt;

            MonoBehaviour[] behaviours = SceneObjects(true).SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started_ || !b.enabled || !b.awoken_ || !b.gameObject.activeInHierarchy) continue;
                b.started_ = true;
                Call(b, "Start", null, false);
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started_ && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update", null, false);
            }

            foreach (Routine r in routines.ToArray())
            {
                if (r.handle.done_ || r.owner == null || !r.owner.gameObject.activeInHierarchy) { r.handle.done_ = true; continue; }
                if (r.waitFor != null && !r.waitFor.done_) continue;
                if (Time.time < r.waitUntil) continue;
                Step(r);
            }
            routines.RemoveAll(r => r.handle.done_);

            foreach (InvokeCall call in invokes.Where(i => i.due <= Time.time).ToArray())
            {
                invokes.Remove(call);
                if (call.owner != null) Call(call.owner, call.method, null, false);
            }

            foreach (KeyValuePair<Object, float> pair in destroyQueue.Where(p => p.Value <= Time.time).ToArray())
            {
                destroyQueue.Remove(pair);
                DestroyNow(pair.Key);
            }
        }

        public static void Run(float seconds, float dt = 1f / 30f)
        {
            float end = Time.time + seconds;
            while (Time.time < end) Frame(dt);
        }

        /// <summary>
        /// Runs frames, sleeping a little in each so that work finishing on the thread pool lands,
        /// until the condition holds or the game time runs out.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 10f)
        {
            float end = Time.time + maxSeconds;
            while (!condition())
            {
                if (end <= Time.time) return false;
                System.Threading.SpinWait.SpinUntil(() => System.Threading.ThreadPool.PendingWorkItemCount == 0, 200);
                System.Threading.Thread.Sleep(1);
                Frame();
            }
            return true;
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in SceneObjects(true).SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray())
                Call(b, "OnApplicationPause", paused, false);
        }

        internal static IEnumerable<GameObject> SceneObjects(bool activeOnly)
        {
            return roots.ToArray().SelectMany(r => r.Tree()).Where(g => !g.destroyed_ && (!activeOnly || g.activeInHierarchy));
        }

        internal static void AwakeTree(GameObject root)
        {
            foreach (GameObject g in root.Tree().Where(g => g.activeInHierarchy).ToArray())
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (b.awoken_ || b.destroyed_) continue;
                    b.awoken_ = true;
                    Call(b, "Awake", null, false);
                }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator enumerator)
        {
            Routine r = new Routine { owner = owner };
            r.stack.Push(enumerator);
            Step(r);
            if (!r.handle.done_) routines.Add(r);
            return r.handle;
        }

        static void Step(Routine r)
        {
            r.waitFor = null;
            while (true)
            {
                IEnumerator e = r.stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    r.handle.done_ = true;
                    return;
                }
                if (!more)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0) { r.handle.done_ = true; return; }
                    continue;
                }
                object current = e.Current;
                if (current is IEnumerator nested) { r.stack.Push(nested); continue; }
                if (current is WaitForSeconds w) r.waitUntil = Time.time + w.seconds_;
                else if (current is Coroutine c) r.waitFor = c;
                return;
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject g)
            {
                foreach (GameObject child in g.Tree().Reverse().ToArray())
                {
                    foreach (MonoBehaviour b in child.components.OfType<MonoBehaviour>().ToArray())
                        if (b.awoken_) Call(b, "OnDestroy", null, false);
                    child.components.ForEach(c => c.destroyed_ = true);
                    child.destroyed_ = true;
                }
                if (g.transform.parent_ != null) g.transform.parent_.children.Remove(g.transform);
                roots.Remove(g);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b && b.awoken_) Call(b, "OnDestroy", null, false);
                // A Transform is removed here like any other component, unlike Unity, which
                // refuses to destroy a Transform and logs an error.
                c.gameObject.components.Remove(c);
                c.destroyed_ = true;
            }
            else
            {
                obj.destroyed_ = true;
            }
        }

        /// <summary>
        /// Calls a message method found by name, private ones too, with no argument or the one given.
        /// </summary>
        internal static bool Call(MonoBehaviour target, string name, object value, bool passValue)
        {
            MethodInfo[] methods = Messages(target.GetType(), name);
            if (methods.Length == 0) return false;
            MethodInfo method = methods.FirstOrDefault(m => m.GetParameters().Length == 1 && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (method == null) return false;
            try
            {
                object result = method.Invoke(target, method.GetParameters().Length == 1 ? new[] { value } : null);
                if (result is IEnumerator routine) target.StartCoroutine(routine);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException);
            }
            return true;
        }

        static MethodInfo[] Messages(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!messages_.TryGetValue(type, out byName)) messages_[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] found;
            if (!byName.TryGetValue(name, out found))
            {
                found = new MethodInfo[0];
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && found.Length == 0; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod).ToArray();
                }
                byName[name] = found;
            }
            return found;
        }
    }
}
