// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform,
// RectTransform): messages are found by name at any access level and called in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        /// <summary>Destroys the object's GameObject at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // Destroying a component queues its whole GameObject here, unlike Unity, which removes
            // only that component.
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (!IsNull(go)) Host.QueueDestroy(go);
        }

        /// <summary>Builds a fresh copy of a prefab that Resources.Load gave.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject template = original as GameObject;
            // Unity clones any GameObject or component; here anything but a prefab from
            // Resources.Load throws.
            if (ReferenceEquals(template, null) || template.prefabPath == null)
                throw new NotSupportedException("Only prefabs from Resources.Load can be instantiated here");
            GameObject copy = Host.BuildPrefab(template.prefabPath);
            copy.name = template.name + "(Clone)";
            copy.Reconcile();
            return copy as T;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            go.transform.root.gameObject.dontDestroy = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool isPrefab;
        internal bool dontDestroy;
        internal string prefabPath;
        readonly Transform t;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, unlike Unity, which gives a plain Transform
            // to objects made in code.
            t = new RectTransform();
            t.gameObject = this;
            components.Add(t);
            Host.roots.Add(this);
        }

        public Transform transform { get { return t; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !isPrefab && (t.parent_ == null || t.parent_.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Reconcile();
        }

        /// <summary>Gives the component of type T; a missing engine component is added, a missing script is null.</summary>
        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found) return found;
            }
            // Unity's GetComponent gives null for any missing component; this stub adds one of
            // these six types instead.
            if (typeof(T) == typeof(Text) || typeof(T) == typeof(Image) || typeof(T) == typeof(Button) ||
                typeof(T) == typeof(InputField) || typeof(T) == typeof(Animator) || typeof(T) == typeof(AudioSource))
            {
                return (T)(object)AddComponent(typeof(T));
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T match) found.Add(match);
            }
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (Host.building == 0) Reconcile();
            return c;
        }

        /// <summary>Finds "Root/child/..." from an active root, walking the path without making objects; as in Unity,
        /// an object that is not active in the hierarchy is not found.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.TrimStart('/').Split('/');
            foreach (GameObject root in Host.roots.ToArray())
            {
                // Only root names match the first path part, unlike Unity, which finds a name
                // without a slash at any depth.
                if (root.name != parts[0] || !root.activeSelf || root.destroyed) continue;
                Transform cur = root.transform;
                for (int i = 1; i < parts.Length && cur != null; i++) cur = cur.FindChild(parts[i]);
                if (cur != null && cur.gameObject.activeInHierarchy) return cur.gameObject;
            }
            return null;
        }

        /// <summary>Calls the named method on every script of this object, as Unity's SendMessage does;
        /// an object that is not active in the hierarchy gets no message.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            bool found = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                MethodInfo m = Host.FindMethod(mb.GetType(), methodName);
                if (m == null) continue;
                found = true;
                object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
                Host.Guard(() => m.Invoke(mb, args));
            }
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>Brings every script under this object in line with its active state: Awake and OnEnable
        /// when it becomes active, OnDisable (and its coroutines stopped) when it stops being active.</summary>
        internal void Reconcile()
        {
            if (destroyed || Host.building > 0) return;
            bool on = activeInHierarchy;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (on != activeInHierarchy) break;
                if (on && !mb.awoken)
                {
                    mb.awoken = true;
                    Host.Message(mb, "Awake");
                }
                if (on && !mb.enabledState && activeInHierarchy)
                {
                    mb.enabledState = true;
                    Host.Message(mb, "OnEnable");
                }
                else if (!on && mb.enabledState)
                {
                    mb.enabledState = false;
                    Host.StopCoroutines(mb);
                    Host.Message(mb, "OnDisable");
                }
            }
            foreach (Transform child in t.children.ToArray())
            {
                if (child.parent_ == t) child.gameObject.Reconcile();
            }
        }

        internal void Teardown()
        {
            foreach (Transform child in t.children.ToArray()) child.gameObject.Teardown();
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.enabledState)
                    {
                        mb.enabledState = false;
                        Host.StopCoroutines(mb);
                        Host.Message(mb, "OnDisable");
                    }
                    if (mb.awoken) Host.Message(mb, "OnDestroy");
                }
                c.destroyed = true;
            }
            destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    /// <summary>
    /// Has no enabled property, unlike Unity's Behaviour.
    /// </summary>
    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledState;

        public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Vector3 euler;

        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get { return parent_; } set { SetParent(value); } }

        public Transform root { get { return parent_ == null ? this : parent_.root; } }

        public int childCount { get { return children.Count; } }

        public void SetParent(Transform p)
        {
            Vector3 world = position;
            if (parent_ != null) parent_.children.Remove(this);
            else Host.roots.Remove(gameObject);
            parent_ = p;
            if (p != null) p.children.Add(this);
            else Host.roots.Add(gameObject);
            position = world;
            gameObject.Reconcile();
        }

        internal Transform FindChild(string name)
        {
            foreach (Transform c in children)
            {
                if (c.gameObject.name == name && !c.destroyed) return c;
            }
            return null;
        }

        /// <summary>Finds a child by name or path, inactive ones too; a child the scene does not hold is made
        /// blank and active.</summary>
        public Transform Find(string path)
        {
            Transform cur = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = cur.FindChild(part);
                // A missing child is created here, unlike Unity's Transform.Find, which gives
                // null.
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(cur);
                }
                cur = next;
            }
            return cur;
        }

        /// <summary>
        /// An index past the last child makes blank children until that index exists, unlike Unity,
        /// which throws for an out-of-range index.
        /// </summary>
        public Transform GetChild(int index)
        {
            while (children.Count <= index) new GameObject("GameObject").transform.SetParent(this);
            return children[index];
        }

        public int GetSiblingIndex() { return parent_ == null ? Host.roots.IndexOf(gameObject) : parent_.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            // Root objects are left in place, unlike Unity, which reorders them among the scene's
            // roots.
            if (parent_ == null) return;
            parent_.children.Remove(this);
            parent_.children.Insert(Math.Max(0, Math.Min(index, parent_.children.Count)), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }

        public Vector3 position
        {
            // World position is the parent's position plus the local one, ignoring the parent's
            // rotation and scale, unlike Unity.
            get { return parent_ == null ? localPos : parent_.position + localPos; }
            set { localPos = parent_ == null ? value : value - parent_.position; }
        }

        /// <summary>Euler angles in degrees, each in [0, 360).</summary>
        public Vector3 eulerAngles
        {
            get { return new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z)); }
            set { euler = value; }
        }

        public Quaternion rotation
        {
            // Gives this object's own angles only, with no parent rotation, unlike Unity's world
            // rotation.
            get { return Quaternion.Euler(eulerAngles); }
            set { euler = value.eulerAngles; }
        }

        static float Wrap(float a)
        {
            a %= 360f;
            return a < 0 ? a + 360f : a;
        }
    }

    public class RectTransform : Transform
    {
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        object waitFor;
        float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Wait(object current)
        {
            waitFor = current;
            if (current is WaitForSeconds w) resumeAt = Host.Time + w.seconds;
        }

        internal bool Ready()
        {
            if (waitFor is WaitForSeconds) return Host.Time + Host.FrameTime / 2 >= resumeAt;
            if (waitFor is AsyncOperation op) return op.isDone;
            if (waitFor is WWW www) return www.isDone;
            // Any other yield, including a nested Coroutine, is ready at once, unlike Unity, which
            // waits for a nested coroutine to finish.
            return true;
        }
    }
}
