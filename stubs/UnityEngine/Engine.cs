// Stand-in for the Unity engine's object model: objects, components, messages, coroutines and the player
// loop, done the way the engine does them. There is no renderer: the host runs frames on simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Only a null reference is false here; in the engine a destroyed object also tests false.
        /// </summary>
        public static implicit operator bool(Object _object) => !ReferenceEquals(_object, null);

        public static T Instantiate<T>(T _original, Transform _parent) where T : Object
        {
            GameObject source = _original as GameObject ?? (_original as Component).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject clone = Serializer.Clone(source, map);
            clone.name = source.name + "(Clone)";
            clone.transform.parent = _parent;
            if (clone.activeInHierarchy) PlayerLoop.Enable(clone);
            return (T)map[_original];
        }

        /// <summary>Frees an object's native memory in the engine; here the garbage collector takes it.</summary>
        public static void DestroyImmediate(Object _object)
        {
        }

        public static T FindAnyObjectByType<T>() where T : Object
        {
            foreach (GameObject item in PlayerLoop.objects)
                if (item.activeInHierarchy && item.GetComponent<T>() is T found) return found;
            return null;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string _name)
        {
            name = _name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            PlayerLoop.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool _value)
        {
            if (activeSelf == _value) return;
            bool parentActive = transform.parent == null || transform.parent.gameObject.activeInHierarchy;
            activeSelf = _value;
            if (!parentActive) return;
            if (_value) PlayerLoop.Enable(this);
            else PlayerLoop.Disable(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type _type)
        {
            Component component = (Component)Activator.CreateInstance(_type);
            component.gameObject = this;
            Serializer.Fill(component, 0);
            components.Add(component);
            if (activeInHierarchy) PlayerLoop.Awake(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component item in components)
                if (item is T found) return found;
            return default;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component item in components)
                if (item is T match) found.Add(match);
            return found.ToArray();
        }

        /// <summary>Finds an active object by name, as the engine's GameObject.Find does.</summary>
        public static GameObject Find(string _name)
        {
            // Only an exact name matches here, while the engine's Find also takes a path such as
            // parent/child.
            foreach (GameObject item in PlayerLoop.objects)
                if (item.name == _name && item.activeInHierarchy) return item;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    /// <summary>
    /// There is no enabled flag here: every behaviour counts as enabled and gets its messages
    /// whenever its object is active in the hierarchy.
    /// </summary>
    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines = new List<Coroutine>();
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator _routine)
        {
            Coroutine coroutine = new Coroutine();
            coroutine.stack.Push(_routine);
            coroutines.Add(coroutine);
            if (!coroutine.Step()) coroutines.Remove(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines() => coroutines.Clear();

        public static void print(object _message) => Debug.Log(_message);
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Positions add up along the parents with no rotation or scale, which the engine's
            // transform also applies.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public int childCount => children.Count;
        public Transform GetChild(int _index) => children[_index];
        public Vector3 TransformPoint(Vector3 _point) => position + _point;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            T asset = new T();
            Serializer.Fill(asset, 0);
            return asset;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float _seconds) => seconds = _seconds;
    }

    public class Coroutine
    {
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal double until;
        internal int frame;

        internal bool Ready => PlayerLoop.frame > frame && PlayerLoop.time >= until - 1e-6;

        /// <summary>Runs to the next yield; false once the routine has ended or thrown.</summary>
        internal bool Step()
        {
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                try
                {
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                    return false;
                }
                if (top.Current is IEnumerator inner)
                {
                    stack.Push(inner);
                    continue;
                }
                frame = PlayerLoop.frame;
                // Any other yielded value, a Coroutine included, waits one frame here, while the
                // engine waits for a yielded Coroutine to end.
                until = top.Current is WaitForSeconds wait ? PlayerLoop.time + wait.seconds : 0;
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// The host's handle on the engine: it runs frames for a span of simulated game time and quits.
    /// </summary>
    public static class PlayerLoop
    {
        public const float Step = 0.02f;
        internal static List<GameObject> objects = new List<GameObject>();
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static int frame;
        internal static double time, realTime;
        static float fixedSteps;

        /// <summary>Forgets every object and resets game time, for a new scene; real time goes on.</summary>
        public static void Clear()
        {
            objects.Clear();
            behaviours.Clear();
            time = fixedSteps = frame = 0;
            Time.timeScale = 1;
        }

        public static void Run(float _seconds)
        {
            Application.isPlaying = true;
            for (int i = (int)Math.Round(_seconds / Step); i > 0; i--) Frame();
            Application.isPlaying = false;
        }

        public static void Quit()
        {
            foreach (MonoBehaviour item in behaviours.ToArray()) Send(item, "OnApplicationQuit");
        }

        static void Frame()
        {
            frame++;
            Time.deltaTime = Step * Time.timeScale;
            time += Time.deltaTime;
            realTime += Step;
            Input.NextFrame();
            foreach (MonoBehaviour item in Active())
            {
                if (item.started) continue;
                item.started = true;
                if (Send(item, "Start") is IEnumerator routine) item.StartCoroutine(routine);
            }
            for (fixedSteps += Time.timeScale; fixedSteps > 1 - 1e-4f; fixedSteps--)
                foreach (MonoBehaviour item in Active()) Send(item, "FixedUpdate");
            foreach (MonoBehaviour item in Active()) Send(item, "Update");
            foreach (MonoBehaviour item in Active())
                foreach (Coroutine routine in item.coroutines.ToArray())
                    if (item.coroutines.Contains(routine) && routine.Ready && !routine.Step()) item.coroutines.Remove(routine);
            foreach (MonoBehaviour item in Active()) Send(item, "LateUpdate");
            Input.down = false;
        }

        static IEnumerable<MonoBehaviour> Active()
        {
            foreach (MonoBehaviour item in behaviours.ToArray())
                if (item.gameObject.activeInHierarchy) yield return item;
        }

        /// <summary>Calls a message on its most derived declaration, public or not, as the engine does.</summary>
        internal static object Send(MonoBehaviour _target, string _message)
        {
            Type type = _target.GetType();
            if (!messages.TryGetValue((type, _message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(_message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                messages[(type, _message)] = method;
            }
            try
            {
                return method?.Invoke(_target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
                return null;
            }
        }

        internal static void Awake(Component _component)
        {
            if (!(_component is MonoBehaviour item) || item.awoken) return;
            item.awoken = true;
            behaviours.Add(item);
            Send(item, "Awake");
            if (item.gameObject.activeInHierarchy) Send(item, "OnEnable");
        }

        /// <summary>Awake (once) and OnEnable for an object that has become active in the hierarchy.</summary>
        internal static void Enable(GameObject _object)
        {
            if (!_object.activeInHierarchy) return;
            foreach (Component item in _object.components.ToArray())
            {
                if (item is MonoBehaviour mono && mono.awoken) Send(mono, "OnEnable");
                else Awake(item);
            }
            foreach (Transform child in _object.transform.children.ToArray()) Enable(child.gameObject);
        }

        /// <summary>An object that leaves the hierarchy's active part loses its coroutines.</summary>
        internal static void Disable(GameObject _object)
        {
            // No OnDisable is sent here, while the engine sends it to each enabled behaviour; only
            // the coroutines stop.
            foreach (Component item in _object.components)
                if (item is MonoBehaviour mono) mono.StopAllCoroutines();
            foreach (Transform child in _object.transform.children)
                if (child.gameObject.activeSelf) Disable(child.gameObject);
        }
    }
}
