// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.Events,
// UnityEngine.SceneManagement): not Unity, only the members that src/ and example/ call. It keeps
// the objects and components of a scene, calls Awake/OnEnable/Start/FixedUpdate by name as Unity
// does, and runs coroutines on simulated time. Nothing is drawn and no sound is played: the host
// in example/ prints the screen as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// The copy keeps the original's name, unlike Unity, which appends "(Clone)".
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)original.Clone();
        }

        /// <summary>
        /// In this stub the rotation is ignored and the original must be a GameObject. Unity also
        /// applies the rotation and copies any Object.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = (GameObject)original.Clone();
            copy.transform.position = position;
            return (T)(Object)copy;
        }

        internal virtual Object Clone()
        {
            return (Object)MemberwiseClone();
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        private bool active = true;

        /// <summary>
        /// In this stub every new object gets a RectTransform, whereas Unity gives a new GameObject
        /// a plain Transform.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            AddComponent<RectTransform>();
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Deactivating calls no OnDisable here, unlike Unity, which calls OnDisable on the
        /// behaviours it disables.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            active = value;
            if (!wasActive && activeInHierarchy) Enable();
        }

        /// <summary>Awake once and OnEnable each time, down the tree of active objects.</summary>
        private void Enable()
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList()) behaviour.Enable();
            foreach (var child in transform.children.ToList())
                if (child.gameObject.active) child.gameObject.Enable();
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// In this stub, inactive objects and their children are searched too. Unity's
        /// GetComponentInChildren&lt;T&gt;() returns only components on active objects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (var child in transform.children)
                if (found == null) found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy) behaviour.Enable();
            return component;
        }

        /// <summary>
        /// Copies the object with its children and components; a component field that points inside
        /// the original points at its counterpart in the copy.
        /// </summary>
        internal override Object Clone()
        {
            var map = new Dictionary<object, object>();
            var copy = CopyTree(map);
            foreach (var component in map.Values.OfType<Component>())
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(component);
                        if (value != null && map.TryGetValue(value, out var counterpart)) field.SetValue(component, counterpart);
                    }
            if (copy.activeInHierarchy) copy.Enable();
            return copy;
        }

        private GameObject CopyTree(Dictionary<object, object> map)
        {
            var copy = (GameObject)MemberwiseClone();
            map[this] = copy;
            all.Add(copy);
            copy.components = components.Select(component =>
            {
                var componentCopy = component.Copy();
                componentCopy.gameObject = copy;
                map[component] = componentCopy;
                return componentCopy;
            }).ToList();
            copy.transform.parentTransform = null;
            copy.transform.children = new List<Transform>();
            foreach (var child in transform.children) child.gameObject.CopyTree(map).transform.SetParent(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        private bool awoken, started;

        /// <summary>
        /// Here the coroutine is not tied to this behaviour. Unity stops a behaviour's coroutines
        /// when its object is deactivated, while this stub keeps running them.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(routine);
        }

        internal override Component Copy()
        {
            var copy = (MonoBehaviour)base.Copy();
            copy.awoken = copy.started = false;
            return copy;
        }

        internal void Enable()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            Call("OnEnable");
        }

        /// <summary>
        /// Only Start and FixedUpdate are called here. Unity also calls Update and LateUpdate each
        /// frame.
        /// </summary>
        internal void Frame()
        {
            if (!gameObject.activeInHierarchy) return;
            if (!started)
            {
                started = true;
                Call("Start");
            }
            Call("FixedUpdate");
        }

        private void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    /// <summary>
    /// The frame loop: fixed steps of 0.02 simulated seconds. Run goes on until no coroutine has
    /// waited for a whole simulated second, calling afterFrame after each step; Reset starts a new
    /// scene from nothing.
    /// </summary>
    public static class Engine
    {
        private static float time;
        private static List<(float wake, IEnumerator routine)> waiting = new List<(float, IEnumerator)>();

        internal static void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                waiting.Add((time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), routine));
        }

        public static void Run(Action afterFrame = null)
        {
            for (int idle = 0; idle < 50; idle = waiting.Count > 0 ? 0 : idle + 1)
            {
                foreach (var behaviour in GameObject.all.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
                    behaviour.Frame();
                time += 0.02f;
                foreach (var due in waiting.Where(w => w.wake < time).ToList())
                {
                    waiting.Remove(due);
                    StartCoroutine(due.routine);
                }
                afterFrame?.Invoke();
            }
        }

        public static void Reset()
        {
            time = 0;
            waiting.Clear();
            GameObject.all.Clear();
        }
    }

    /// <summary>Every object's transform; position is the pivot point, with no parent offsets.</summary>
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 localPosition { get { return position; } set { position = value; } }
        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        public void SetAsLastSibling()
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 pivot, anchorMin, anchorMax, sizeDelta;
        /// <summary>
        /// In this stub the rect is sizeDelta alone. In Unity, rect also depends on the anchors and
        /// the parent's size.
        /// </summary>
        public Rect rect { get { return new Rect { width = sizeDelta.x, height = sizeDelta.y }; } }
    }

    public struct Rect
    {
        public float width, height;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity;
    }

    /// <summary>A blank placeholder for art: only its name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    /// <summary>A silent clip with a length.</summary>
    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    /// <summary>The speaker: prints the clip's name.</summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("♪ " + clip.name);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 800 by 600 here, while Unity reports the real window size.
        /// </summary>
        public static int width = 800, height = 600;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    /// <summary>Reads the files of src/Resources/, copied beside the program.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : TextAsset, new()
        {
            string file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*").FirstOrDefault();
            return file == null ? null : new T { name = path, text = File.ReadAllText(file) };
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
        public Image image { get { return GetComponent<Image>(); } }

        internal override Component Copy()
        {
            var copy = (Button)base.Copy();
            copy.onClick = new Events.UnityEvent();
            return copy;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            foreach (var listener in listeners.ToList()) listener();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Only here so that the scripts' using directive resolves; nothing calls it.</summary>
    public static class SceneManager { }
}
