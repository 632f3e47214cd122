// Stand-in for the Unity engine (UnityEngine): objects, components, coroutines, the frame loop,
// time, PlayerPrefs and scene loading, as far as the game's scripts use them. No physics,
// rendering or sound output. Engine is the host's side of it: scene builders and frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // Unity's null rule: a destroyed object equals null and is false.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }

        /// <summary>
        /// The copy is always made active, even when the original is inactive, unlike Unity, where
        /// a clone keeps the original's active state.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Engine.Instantiate(original, position, rotation);
        }
        public static void Destroy(Object o)
        {
            // Only a GameObject is destroyed, and at once. A component passed in is left in place,
            // unlike Unity, which removes it and waits until after the frame's update.
            if (o is GameObject go)
                Engine.Destroy(go);
        }
        public static void DontDestroyOnLoad(Object o)
        {
            ((o as Component)?.gameObject ?? (GameObject)o).keep = true;
        }
        public static T[] FindObjectsOfType<T>()
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted as a tag, unlike Unity, which throws for a tag that is not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool keep;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }
        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }
        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public void SetActive(bool value)
        {
            if (destroyed || value == activeSelf)
                return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (value)
                Engine.Activate(this);
            else if (was)
                Engine.Deactivate(this);
        }
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            Engine.Activate(this);
            return c;
        }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        /// <summary>
        /// Includes inactive children, unlike Unity, whose default leaves out components on
        /// inactive objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();
        }
        public bool CompareTag(string t) { return tag == t; }

        // Calls the method, public or private, on each script of the object; a text argument is
        // converted to the parameter's type. Unity reports a message that nothing receives.
        public void SendMessage(string method, object value = null)
        {
            bool found = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo m = Engine.Method(mb.GetType(), method, value == null ? 0 : 1);
                if (m == null)
                    continue;
                found = true;
                Type p = value == null ? null : m.GetParameters()[0].ParameterType;
                Engine.Invoke(m, mb, value == null ? new object[0] : new[] { value is string s && p != typeof(string) ? Convert.ChangeType(s, p, CultureInfo.InvariantCulture) : value });
            }
            if (!found)
                throw new MissingMethodException("SendMessage " + method + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public bool CompareTag(string t) { return gameObject.CompareTag(t); }
    }

    public class Transform : Component
    {
        /// <summary>
        /// Each transform keeps its own position, so moving a parent leaves its children where they
        /// were, unlike Unity, where a child's world position follows its parent.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Transform parent { get; private set; }
        internal List<Transform> children = new List<Transform>();

        public int childCount { get { return children.Count; } }
        public Transform root { get { return parent == null ? this : parent.root; } }
        public Transform GetChild(int index) { return children[index]; }
        public void SetParent(Transform p)
        {
            if (parent != null)
                parent.children.Remove(this);
            parent = p;
            if (p != null)
                p.children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, so setting it calls neither OnEnable nor OnDisable, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, on, started;

        // Runs the coroutine to its first yield at once.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal double until;
        internal bool real, done;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        public bool allowSceneActivation = true, isDone;
        internal int index;
    }

    // The host's side of the engine: the scene builders by build index, and the frames. A frame is
    // 1/60 s of real time; game time advances by that times Time.timeScale.
    public static class Engine
    {
        public static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool building;
        internal static int frame, scene = -1, pending = -1;
        internal static double real, game;
        internal static AsyncOperation async;
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        public static GameObject Find(string name) { return objects.FirstOrDefault(o => o.name == name); }

        // Destroys every object and clears time and PlayerPrefs, as a fresh install.
        public static void Reset()
        {
            foreach (GameObject o in objects.Where(o => o.transform.parent == null).ToArray())
                Destroy(o);
            coroutines.Clear();
            frame = 0;
            real = game = 0;
            pending = -1;
            async = null;
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            PlayerPrefs.DeleteAll();
        }

        public static void Frame()
        {
            if (async != null && async.allowSceneActivation)
            {
                pending = async.index;
                async.isDone = true;
                async = null;
            }
            if (pending >= 0)
                Load();
            frame++;
            Time.deltaTime = Time.timeScale / 60f;
            real = frame / 60.0;
            game += Time.deltaTime;
            MonoBehaviour[] live = Live();
            foreach (MonoBehaviour mb in live)
                if (!mb.started && Alive(mb))
                {
                    mb.started = true;
                    Invoke(Method(mb.GetType(), "Start", 0), mb);
                }
            foreach (MonoBehaviour mb in live)
                if (Alive(mb))
                    Invoke(Method(mb.GetType(), "Update", 0), mb);
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.frame < frame && (c.real ? real : game) >= c.until - 1e-6)
                    Step(c);
            coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour mb in Live())
                if (Alive(mb))
                    Invoke(Method(mb.GetType(), "LateUpdate", 0), mb);
        }

        static MonoBehaviour[] Live()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(mb => mb.awoken).ToArray();
        }

        static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        static void Load()
        {
            int index = pending;
            pending = -1;
            foreach (GameObject o in objects.Where(o => o.transform.parent == null && !o.keep).ToArray())
                Destroy(o);
            scene = index;
            Console.WriteLine("Scene " + index + " loaded");
            int first = objects.Count;
            building = true;
            scenes[index]();
            building = false;
            foreach (GameObject o in objects.GetRange(first, objects.Count - first))
                if (o.transform.parent == null)
                    Activate(o);
        }

        internal static void Step(Coroutine c)
        {
            bool more = false;
            try { more = c.routine.MoveNext(); }
            finally { if (!more) c.done = true; }
            if (!more)
                return;
            object y = c.routine.Current;
            c.frame = frame;
            c.real = y is WaitForSecondsRealtime;
            c.until = y is WaitForSeconds w ? game + w.seconds : y is WaitForSecondsRealtime r ? real + r.seconds : 0;
        }

        // Awake when an object first becomes active, then OnEnable; children follow.
        internal static void Activate(GameObject go)
        {
            if (building || !go.activeInHierarchy)
                return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Invoke(Method(mb.GetType(), "Awake", 0), mb);
                }
                if (mb.enabled && !mb.on && !mb.destroyed && go.activeInHierarchy)
                {
                    mb.on = true;
                    Invoke(Method(mb.GetType(), "OnEnable", 0), mb);
                }
            }
            foreach (Transform t in go.transform.children.ToArray())
                Activate(t.gameObject);
        }

        // OnDisable, and the object's coroutines end.
        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                foreach (Coroutine c in coroutines)
                    if (ReferenceEquals(c.owner, mb))
                        c.done = true;
                if (mb.on)
                {
                    mb.on = false;
                    Invoke(Method(mb.GetType(), "OnDisable", 0), mb);
                }
            }
            foreach (Transform t in go.transform.children.ToArray())
                Deactivate(t.gameObject);
        }

        internal static void Destroy(GameObject go)
        {
            if (go.destroyed)
                return;
            if (go.activeInHierarchy)
                Deactivate(go);
            go.transform.SetParent(null);
            Kill(go);
        }

        static void Kill(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
                c.destroyed = true;
            foreach (Transform t in go.transform.children)
                Kill(t.gameObject);
        }

        // Copies the object, its children and components with their serialized fields; references
        // into the original point at the copy.
        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject copy = Copy(original, null, map);
            building = wasBuilding;
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component))
                for (Type t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        {
                            object v = f.GetValue(pair.Key);
                            f.SetValue(pair.Value, v is Object o && map.ContainsKey(o) ? map[o] : v);
                        }
            copy.name = original.name + "(Clone)";
            foreach (Transform t in copy.GetComponentsInChildren<Transform>())
                t.position = t.position + position - original.transform.position;
            copy.transform.rotation = rotation;
            copy.activeSelf = true;
            Activate(copy);
            return copy;
        }

        static GameObject Copy(GameObject o, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject c = new GameObject(o.name) { tag = o.tag, activeSelf = o.activeSelf };
            c.transform.SetParent(parent);
            map[o] = c;
            map[o.transform] = c.transform;
            foreach (Component k in o.components.Where(k => !(k is Transform)))
            {
                Component n = (Component)Activator.CreateInstance(k.GetType());
                c.Attach(n);
                map[k] = n;
            }
            foreach (Transform t in o.transform.children)
                Copy(t.gameObject, c.transform, map);
            return c;
        }

        internal static MethodInfo Method(Type type, string name, int parameters)
        {
            if (!methods.TryGetValue((type, name, parameters), out MethodInfo m))
                methods[(type, name, parameters)] = m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(i => i.Name == name && i.GetParameters().Length == parameters);
            return m;
        }

        // A script's exception passes through, as Unity logs it; the host decides what to do.
        internal static void Invoke(MethodInfo m, MonoBehaviour mb, params object[] args)
        {
            if (m != null)
                m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public static class Time
    {
        /// <summary>
        /// deltaTime is set each frame to timeScale / 60, a fixed step, whereas Unity measures each
        /// frame's real length.
        /// </summary>
        public static float timeScale = 1, fixedDeltaTime = 0.02f, deltaTime;
        public static float time { get { return (float)Engine.game; } }
        public static float realtimeSinceStartup { get { return (float)Engine.real; } }
    }

    // Kept in a plain text file in the working directory, as a phone keeps them between runs.
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null)
                    prefs = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
                return prefs;
            }
        }
        static void Save() { File.WriteAllLines(file, Prefs.Select(p => p.Key + "\t" + p.Value)); }
        static void Set(string key, string value)
        {
            Prefs[key] = value;
            Save();
        }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return Prefs.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Prefs.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return Prefs.TryGetValue(key, out string v) ? v : defaultValue;
        }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void DeleteKey(string key)
        {
            Prefs.Remove(key);
            Save();
        }
        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#}, {2:0.#})", x, y, z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red { get { return new Color(1, 0, 0, 1); } }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public static class Mathf
    {
        public static float Floor(float f) { return (float)Math.Floor(f); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.WriteLine("Vibrate"); }
    }

    public static class Application
    {
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public class Material : Object { }
    public class AudioClip : Object { }
    public class Collider : Component { }
    public class Animator : Behaviour { }
    public class MeshRenderer : Behaviour { }

    public class Rigidbody : Component
    {
        public bool useGravity = true, isKinematic;
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        /// <summary>
        /// Sets isPlaying whenever a clip is assigned, even if it never played, unlike Unity, where
        /// UnPause resumes only a paused source.
        /// </summary>
        public void UnPause() { isPlaying = clip != null; }
        public void PlayOneShot(AudioClip c) { }
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    // A load takes effect at the start of the next frame.
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.pending = sceneBuildIndex; }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return Engine.async = new AsyncOperation { index = sceneBuildIndex };
        }
        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.scene }; }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        /// <summary>
        /// Stored as given, unlike Unity, which clamps fillAmount to the range 0 to 1.
        /// </summary>
        public float fillAmount = 1;
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// Stored as given, with no clamp and no onValueChanged event, unlike Unity's Slider, which
        /// keeps value between its minimum and maximum.
        /// </summary>
        public float value;
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour { }
}

namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : Behaviour { }
}
