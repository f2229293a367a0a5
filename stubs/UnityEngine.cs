// Stand-in for the Unity engine (UnityEngine): Unity is the host and can't run here, so this plain
// stand-in holds the objects' state and runs the scripts, no more. Physics, rendering and sound are
// not simulated. Members marked host-side are for the host (the example and the tests), not the game.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        // A Unity object tests true while it exists.
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        /// <summary>
        /// Marks any object to be kept, whatever its parent, unlike Unity, where DontDestroyOnLoad
        /// works only on root GameObjects.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((target as Component)?.gameObject ?? (GameObject)target).keep = true;
        }

        /// <summary>
        /// Marks the object gone at once and, for a component, removes it from its object. Unity
        /// instead defers destruction to the end of the frame, and destroying a GameObject there
        /// also destroys its components and children, which this stub leaves unmarked.
        /// </summary>
        public static void Destroy(Object o)
        {
            var component = o as Component;
            if (component != null)
            {
                component.gameObject.components.Remove(component);
            }
            o.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool keep;
        bool active = true;

        public string name;
        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        // Joins the active scene; a RectTransform among the components makes it a UI object.
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)Add(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                Add(type);
            }
            all.Add(this);
        }

        Component Add(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        // host-side
        public T AddComponent<T>() where T : Component
        {
            return (T)Add(typeof(T));
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public static GameObject Find(string name)
        {
            // Compares the whole name only, unlike Unity, where a name containing '/' is read as a
            // path through the hierarchy.
            return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        /// <summary>
        /// A message that no component has is skipped silently, unlike Unity's default SendMessage,
        /// which logs an error when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(behaviour, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public void Translate(Vector3 translation)
        {
            // Adds the vector to the position as given, unlike Unity's Translate, which by default
            // moves along the object's own rotated axes.
            position += translation;
        }

        public Transform FindChild(string name)
        {
            return children.FirstOrDefault(c => c.gameObject.name == name);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    // Scripts derive from it; the engine finds their messages (Start, Update, ...) by reflection.
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        object waiting;
        int frame;
        double until;

        internal bool Ready()
        {
            if (waiting is WaitForSeconds)
            {
                return Time.time >= until;
            }
            if (waiting is Coroutine)
            {
                return ((Coroutine)waiting).done;
            }
            if (waiting is WWW)
            {
                return ((WWW)waiting).isDone;
            }
            return Engine.frameCount > frame;
        }

        internal void Step()
        {
            // Here a coroutine ends only when its object is destroyed. In Unity, deactivating the
            // object also stops its coroutines, which this stub does not do.
            if (!owner.gameObject || !routine.MoveNext())
            {
                done = true;
                return;
            }
            waiting = routine.Current;
            frame = Engine.frameCount;
            if (waiting is WaitForSeconds)
            {
                until = Time.time + ((WaitForSeconds)waiting).seconds;
            }
        }
    }

    // host-side: runs the frames as Unity's player loop would.
    public static class Engine
    {
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;
        static double fixedTime;
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        // One frame: real time advances by seconds, scaled time by seconds * Time.timeScale; Start for new
        // behaviours, FixedUpdate every 0.02 s of scaled time, Update, coroutines, LateUpdate, then the
        // scene asked for in this frame loads.
        public static void Frame(float seconds)
        {
            frameCount++;
            Time.realtimeSinceStartup += seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> starting;
            while ((starting = Behaviours().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (var behaviour in starting)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start", null);
                }
            }
            float frameDelta = Time.deltaTime;
            for (fixedTime += frameDelta; fixedTime >= Time.fixedDeltaTime - 1e-6; fixedTime -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Send("FixedUpdate");
            }
            Time.deltaTime = frameDelta;
            Send("Update");
            foreach (var coroutine in coroutines.ToList())
            {
                if (!coroutine.done && coroutine.Ready())
                {
                    coroutine.Step();
                }
            }
            coroutines.RemoveAll(c => c.done);
            Send("LateUpdate");
            Input.EndFrame();
            SceneManager.EndFrame();
        }

        // host-side: an empty world, as at the start of the program.
        public static void Reset()
        {
            foreach (var gameObject in GameObject.all)
            {
                gameObject.destroyed = true;
            }
            GameObject.all.Clear();
            coroutines.Clear();
            SceneManager.requested = null;
            Time.timeScale = 1;
            Input.touches = new Touch[0];
            Input.EndFrame();
            Input.held.Clear();
            Advertisements.Advertisement.isInitialized = false;
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        }

        static void Send(string message)
        {
            foreach (var behaviour in Behaviours())
            {
                if (behaviour.started && behaviour.gameObject.activeInHierarchy && !behaviour.destroyed)
                {
                    Call(behaviour, message, null);
                }
            }
        }

        // Finds the message by name, private ones too, as Unity does, and passes the argument it takes.
        internal static void Call(MonoBehaviour behaviour, string name, object value)
        {
            Type type = behaviour.GetType();
            MethodInfo method;
            if (!methods.TryGetValue(type.FullName + "." + name, out method))
            {
                method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[type.FullName + "." + name] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void Unload()
        {
            foreach (var gameObject in GameObject.all.Where(g => !g.keep).ToList())
            {
                gameObject.destroyed = true;
                GameObject.all.Remove(gameObject);
            }
            coroutines.RemoveAll(c => !c.owner.gameObject);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float realtimeSinceStartup;
        internal static double time;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public enum SystemLanguage { Chinese, English, French, German, Italian, Spanish }

    public static class Application
    {
        public static string persistentDataPath;
        public static int targetFrameRate;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        /// <summary>
        /// Always Android in this stub, unlike Unity, which reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static void OpenURL(string url)
        {
            // Only logs the URL, unlike Unity, which opens it.
            Debug.Log("OpenURL: " + url);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 unless the host sets them, unlike Unity, which reports the real
        /// screen size through read-only properties.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public enum KeyCode { Escape, X, Z }

    public enum TouchPhase { Began, Ended }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();

        public static bool multiTouchEnabled;
        public static Touch[] touches = new Touch[0]; // host-side setter
        public static int touchCount { get { return touches.Length; } }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        // host-side: the key goes down in the next frame and is held until released.
        public static void PressKey(KeyCode key)
        {
            down.Add(key);
            held.Add(key);
        }

        // host-side
        public static void ReleaseKey(KeyCode key)
        {
            held.Remove(key);
        }

        internal static void EndFrame()
        {
            down.Clear();
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (var listener in listeners.ToList())
            {
                listener();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        static Scene active;
        internal static string requested;

        public static int sceneCountInBuildSettings; // host-side setter: scene 0 is "intro", scene N is "Level N"
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return active;
        }

        // The scene loads at the end of the frame: every object not given to DontDestroyOnLoad goes, then
        // the host builds the new scene's objects on sceneLoaded.
        public static void LoadScene(string sceneName)
        {
            requested = sceneName;
        }

        internal static void EndFrame()
        {
            if (requested == null)
            {
                return;
            }
            Engine.Unload();
            active = new Scene { name = requested };
            requested = null;
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
