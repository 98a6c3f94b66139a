// Stand-in for the Unity engine, which can't run here: only the members that the game's scripts
// and the example call. It keeps the object tree, the messages (Awake, OnEnable, OnDisable, Start,
// Update), coroutines and Instantiate. It draws nothing, plays no sound and has no touch screen:
// the host sets the finger with Input.SetTouch and runs each frame with MonoBehaviour.RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Only GameObjects are copied here; the copy is active.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = ((GameObject)original).Copy();
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.SetActive(true);
            return copy;
        }

        public static void DestroyImmediate(Object obj)
        {
            var gameObject = (GameObject)obj;
            gameObject.SetActive(false);
            gameObject.transform.SetParent(null);
            var dead = gameObject.Tree(true).SelectMany(node => node.components).ToHashSet();
            MonoBehaviour.all.RemoveAll(dead.Contains);
        }

        // Destroyed at once here, not at the end of the frame.
        public static void Destroy(Object obj) => DestroyImmediate(obj);

        // This stand-in holds one scene and never unloads it.
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            component.Refresh();
            return component;
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                MonoBehaviour.all.Add(behaviour);
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            activeSelf = value;
            Refresh();
        }

        // Sends Awake, OnEnable or OnDisable down the tree, wherever being active has changed.
        internal void Refresh()
        {
            foreach (Component component in Tree(true).SelectMany(node => node.components).ToList())
            {
                component.Refresh();
            }
        }

        // This object and its descendants, parents first, children in the order they were parented.
        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                yield break;
            }
            yield return this;
            foreach (Transform child in transform.children.ToList())
            {
                foreach (GameObject node in child.gameObject.Tree(includeInactive))
                {
                    yield return node;
                }
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInParent<T>()
        {
            for (Transform node = transform; node != null; node = node.parent)
            {
                T component = node.gameObject.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return default;
        }

        // An inactive copy with copies of the components and children; Instantiate activates it.
        internal GameObject Copy()
        {
            var copy = new GameObject(name) { activeSelf = false };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components.Where(c => c != transform))
            {
                copy.Attach(component.Clone());
            }
            foreach (Transform child in transform.children)
            {
                GameObject childCopy = child.gameObject.Copy();
                childCopy.activeSelf = child.gameObject.activeSelf;
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.Tree(false).SelectMany(node => node.components.OfType<T>()).ToArray();

        internal virtual void Refresh()
        {
        }

        // As Unity's serializer does, the copy gets its own [System.Serializable] objects and arrays.
        internal virtual Component Clone()
        {
            var copy = (Component)MemberwiseClone();
            for (Type type = GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(this);
                    if (value is Array array)
                    {
                        field.SetValue(copy, array.Clone());
                    }
                    else if (value != null && value is not Object && value is not string && field.FieldType.IsClass && field.FieldType.IsDefined(typeof(SerializableAttribute), false))
                    {
                        field.SetValue(copy, memberwiseClone.Invoke(value, null));
                    }
                }
            }
            return copy;
        }
    }

    // Parents only carry their children along: their scale and rotation are not applied.
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public int GetSiblingIndex() => parent.children.IndexOf(this);

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
            gameObject.Refresh();
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    Refresh();
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;
        bool awoken, running, started;

        // Awake the first time the object is active; OnEnable and OnDisable as that and enabled change.
        internal override void Refresh()
        {
            if (!gameObject.activeInHierarchy)
            {
                StopAllCoroutines();
            }
            else if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            bool on = awoken && enabled && gameObject.activeInHierarchy;
            if (on != running)
            {
                running = on;
                Send(on ? "OnEnable" : "OnDisable");
            }
        }

        internal override Component Clone()
        {
            var copy = (MonoBehaviour)base.Clone();
            copy.awoken = copy.running = copy.started = false;
            return copy;
        }

        // Messages are found by name, private or public; an exception is logged and the game goes on.
        void Send(string message)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                method?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        // Runs at once up to the first yield.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            if (coroutine.Resume())
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        public void StopAllCoroutines() => coroutines.RemoveAll(c => c.owner == this);

        // The host's frame: Start where it is due, every Update, then the coroutines whose wait is over.
        public static void RunFrame(float deltaTime)
        {
            frameCount++;
            foreach (MonoBehaviour behaviour in all.ToList())
            {
                if (behaviour.running && !behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
                if (behaviour.running)
                {
                    behaviour.Send("Update");
                }
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutines.Contains(coroutine) && coroutine.Due(deltaTime) && !coroutine.Resume())
                {
                    coroutines.Remove(coroutine);
                }
            }
            Input.EndFrame();
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        int frame;
        float waited;

        internal bool Resume()
        {
            frame = MonoBehaviour.frameCount;
            waited = 0;
            return routine.MoveNext();
        }

        // null and WaitForEndOfFrame wait for the next frame, WaitForSeconds for that much frame time.
        internal bool Due(float deltaTime)
        {
            if (frame == MonoBehaviour.frameCount)
            {
                return false;
            }
            waited += deltaTime;
            return routine.Current is not WaitForSeconds wait || waited >= wait.seconds;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    // One finger, as a phone fills mouse button 0 from one touch.
    public static class Input
    {
        static bool held, heldBefore;
        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && held && !heldBefore;

        public static bool GetMouseButton(int button) => button == 0 && held;

        public static bool GetMouseButtonUp(int button) => button == 0 && !held && heldBefore;

        // The host's touch: whether the finger is on the screen, and where, in pixels.
        public static void SetTouch(bool touching, Vector3 position)
        {
            held = touching;
            mousePosition = position;
        }

        internal static void EndFrame() => heldBefore = held;
    }

    public static class Debug
    {
        static string lastLine;
        static int lastFrame = -1;

        // Like the console's Collapse, a line repeated within one frame is printed once.
        public static void Log(object message)
        {
            string line = message?.ToString();
            if (line != lastLine || lastFrame != MonoBehaviour.frameCount)
            {
                lastLine = line;
                lastFrame = MonoBehaviour.frameCount;
                Console.WriteLine(line);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditModeAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspectorAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenuAttribute : Attribute
    {
        public ContextMenuAttribute(string itemName)
        {
        }
    }
}
