// Stand-in for the Unity engine (UnityEngine), which can't run here. Plain forms of what the game
// calls: objects in a hierarchy with components, Unity's messages sent by name, a frame loop with
// coroutines, PlayerPrefs kept in a file, Resources read from the build output. The UI never turns,
// so rotations are identity. EngineLoop is what the Unity player itself does around the scripts.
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
        public string name { get; set; }

        /// <summary>
        /// Only a null reference converts to false here. Unity also gives false for a destroyed
        /// object, so a reference kept after Destroy still tests true in this stub.
        /// </summary>
        public static implicit operator bool(Object o) { return (object)o != null; }

        /// <summary>
        /// Does nothing in this stub. Unity keeps the object alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        // Unity destroys at the end of the frame; here the object and its children leave the scene at once.
        public static void Destroy(Object target)
        {
            // Only a GameObject can be destroyed here, because a Component fails this cast, while
            // Unity removes just that component. No OnDestroy message is sent, only the OnDisable
            // messages that deactivation brings.
            GameObject go = (GameObject)target;
            go.SetActive(false);
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) GameObject.all.Remove(t.gameObject);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.all.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<T>().ToArray();
        }

        // Clones a GameObject with its children and components; fields that point inside the
        // original point at the same parts of the clone, as Unity's serialized copy does.
        public static Object Instantiate(Object original)
        {
            var map = new Dictionary<object, object>();
            // Only GameObjects can be cloned here. Unity's Instantiate also copies a single
            // component or other object.
            GameObject source = (GameObject)original;
            GameObject clone = CloneTree(source, null, map);
            foreach (var pair in map.Where(p => p.Key is Component))
                for (Type t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                            f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
            clone.SetActive(source.activeSelf);
            return clone;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            go.activeSelf = parent != null && source.activeSelf;
            go.transform.p = parent;
            if (parent != null) parent.children.Add(go.transform);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.comps.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                go.comps.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out object copy) ? copy : o;
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                Array array = (Array)a.Clone();
                for (int i = 0; i < array.Length; i++) array.SetValue(Remap(a.GetValue(i), map), i);
                return array;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                // List items are added as they stand, so an Object held in a list still points at
                // the original. Unity's copy remaps such references into the clone.
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(item);
                return copy;
            }
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> comps = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            comps.Add(new Transform { go = this });
            all.Add(this);
        }

        public Transform transform { get { return (Transform)comps[0]; } }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public static GameObject Find(string name)
        {
            // Matches the exact name only. Unity's Find also accepts a path, with parent and child
            // names joined by a slash.
            return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) EngineLoop.Activate(this, value);
        }

        public T GetComponent<T>() { return comps.OfType<T>().FirstOrDefault(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return comps.OfType<T>().Concat(transform.children.Where(c => includeInactive || c.gameObject.activeInHierarchy)
                .SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { go = this };
            comps.Add(c);
            if (activeInHierarchy) EngineLoop.Wake(c);
            return c;
        }

        public void SendMessage(string methodName, object value = null)
        {
            // A message with no receiver is ignored here, while Unity's default RequireReceiver
            // option logs an error.
            foreach (Component c in comps.ToArray()) EngineLoop.Send(c, methodName, value);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awake, live, started;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.comps.OfType<T>().ToArray(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub, so turning it off sends no OnDisable and turning it on sends
        /// no OnEnable, unlike Unity's property. The loop only skips disabled behaviours for Start,
        /// Update and OnGUI; their coroutines keep running.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            EngineLoop.Step(new EngineLoop.Coroutine { owner = this, routine = routine });
        }
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal Transform p;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get { return p; } set { SetParent(value); } }
        public Vector3 lossyScale { get { return p == null ? localScale : Vector3.Scale(p.lossyScale, localScale); } }
        public Quaternion rotation { get { return Quaternion.identity; } }

        public Vector3 position
        {
            get { return p == null ? localPosition : p.localToWorldMatrix.MultiplyPoint3x4(localPosition); }
            set { localPosition = p == null ? value : p.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }

        public Matrix4x4 localToWorldMatrix { get { return new Matrix4x4 { scale = lossyScale, translation = position }; } }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Vector3 s = lossyScale, inverse = new Vector3(1 / s.x, 1 / s.y, 1 / s.z);
                return new Matrix4x4 { scale = inverse, translation = -Vector3.Scale(position, inverse) };
            }
        }

        public Vector3 TransformDirection(Vector3 direction) { return direction; }
        public Vector3 InverseTransformDirection(Vector3 direction) { return direction; }

        // Keeps the world position and scale, as Unity's SetParent does by default.
        public void SetParent(Transform parent)
        {
            Vector3 world = position, scale = lossyScale;
            if (p != null) p.children.Remove(this);
            p = parent;
            if (parent != null) parent.children.Add(this);
            position = world;
            localScale = parent == null ? scale : Vector3.Scale(scale, parent.worldToLocalMatrix.scale);
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 back { get { return new Vector3(0, 0, -1); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static bool operator ==(Vector3 a, Vector3 b) { Vector3 d = a - b; return Dot(d, d) < 1e-10f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object other) { return other is Vector3 v && this == v; }
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }
        /// <summary>
        /// Prints only x and y, to at most two decimals. Unity's Vector3 string also shows z.
        /// </summary>
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", x, y); }

        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public void Scale(Vector3 scale) { this = Scale(this, scale); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
        public static Vector3 operator *(Quaternion rotation, Vector3 point) { return point; }
    }

    // Scale and translation only: what a hierarchy without rotation needs.
    public struct Matrix4x4
    {
        internal Vector3 scale, translation;
        public Vector3 MultiplyPoint3x4(Vector3 point) { return Vector3.Scale(point, scale) + translation; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct Plane
    {
        Vector3 normal;
        float distance;
        public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal; distance = -Vector3.Dot(inNormal, inPoint); }

        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normal);
            enter = along == 0 ? 0 : (-Vector3.Dot(ray.origin, normal) - distance) / along;
            return enter > 0;
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        Vector3 extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public void Encapsulate(Vector3 point)
        {
            Vector3 min = center - extents, max = center + extents;
            min = new Vector3(Math.Min(min.x, point.x), Math.Min(min.y, point.y), Math.Min(min.z, point.z));
            max = new Vector3(Math.Max(max.x, point.x), Math.Max(max.y, point.y), Math.Max(max.z, point.z));
            center = (min + max) * 0.5f;
            extents = (max - min) * 0.5f;
        }
    }

    // An orthographic camera looking along z, one world unit to a screen unit.
    public class Camera : Behaviour
    {
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(transform.position + new Vector3(position.x, position.y, 0), Vector3.forward);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
    }

    public static class Mathf
    {
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Round(float f) { return (float)Math.Round(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
    }

    // Kept in the plain file that PLAYERPREFS_FILE names (playerprefs.txt beside the program by
    // default), one key=value a line, written at every change.
    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs()
        {
            string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
            if (file != path)
            {
                path = file;
                prefs = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(a => a[0], a => a[1]) : new Dictionary<string, string>();
            }
            return prefs;
        }

        static void Set(string key, string value)
        {
            Prefs()[key] = value;
            File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
        }

        public static int GetInt(string key, int defaultValue = 0) { return Prefs().TryGetValue(key, out string v) ? int.Parse(v) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return Prefs().TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    // Reads the text assets copied from src/Resources beside the program.
    public static class Resources
    {
        static string Folder(string path) { return Path.Combine(AppContext.BaseDirectory, "Resources", path); }
        static Object Asset(string file) { return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) }; }

        public static Object[] LoadAll(string path)
        {
            return Directory.Exists(Folder(path)) ? Directory.GetFiles(Folder(path)).OrderBy(f => f).Select(Asset).ToArray() : new Object[0];
        }

        public static Object Load(string path)
        {
            string folder = Path.GetDirectoryName(Folder(path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // Any matching file is read as text and returned as a TextAsset, where Unity loads the
            // asset as its own type.
            return file == null ? null : Asset(file);
        }

        /// <summary>
        /// Does nothing here, while Unity frees the assets that nothing refers to.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    // The player acts as an Android device.
    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>
        /// Writes the address to the console instead of opening it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime, time;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class WWW
    {
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
    }

    public class AudioClip : Object { }

    // There is no sound device: the source keeps its state, and the start shows it.
    public class AudioSource : Behaviour
    {
        public bool loop;
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = true; }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class GUILayout
    {
        public static void Space(float pixels) { }
    }

    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    public class ExecuteInEditMode : Attribute { }
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }

    // What the Unity player does around the scripts: Awake and OnEnable when objects come on,
    // OnDisable when they go off, Start before the first Update, Update, coroutines and OnGUI at
    // each frame, and messages sent by name.
    public static class EngineLoop
    {
        internal class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public float wake;
        }

        static List<Coroutine> coroutines = new List<Coroutine>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Reset()
        {
            GameObject.all.Clear();
            coroutines.Clear();
            Time.time = 0;
        }

        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour m in Running().Where(m => !m.started).ToArray())
            {
                m.started = true;
                Send(m, "Start");
            }
            foreach (MonoBehaviour m in Running().Where(m => m.started)) Send(m, "Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (Time.time >= c.wake) Step(c);
            }
            // OnGUI is sent once a frame here, where Unity calls it for every GUI event. No
            // FixedUpdate or LateUpdate is sent.
            foreach (MonoBehaviour m in Running()) Send(m, "OnGUI");
        }

        public static void Broadcast(string message, object value = null)
        {
            foreach (GameObject g in GameObject.all.ToArray().Where(g => g.activeInHierarchy)) g.SendMessage(message, value);
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return GameObject.all.ToArray().SelectMany(g => g.comps.ToArray()).OfType<MonoBehaviour>().Where(m => m.awake && m.enabled && m.gameObject.activeInHierarchy);
        }

        internal static void Step(Coroutine c)
        {
            coroutines.Remove(c);
            if (!c.routine.MoveNext()) return;
            c.wake = Time.time + (c.routine.Current is WaitForSeconds w ? w.seconds : 0);
            coroutines.Add(c);
        }

        internal static void Activate(GameObject go, bool on)
        {
            foreach (Component c in go.comps.ToArray())
            {
                if (on && go.activeInHierarchy) Wake(c);
                else if (!on && c.live)
                {
                    c.live = false;
                    Send(c, "OnDisable");
                }
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf && child.gameObject.activeInHierarchy == on) Activate(child.gameObject, on);
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour m)) return;
            if (!m.awake)
            {
                m.awake = true;
                Send(m, "Awake");
            }
            if (m.enabled && !m.live && m.gameObject.activeInHierarchy)
            {
                m.live = true;
                Send(m, "OnEnable");
            }
        }

        internal static void Send(Component c, string message, object value = null)
        {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(mi => mi.Name == message && mi.GetParameters().Length <= 1);
                methods[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("Exception in " + type.Name + "." + message + ": " + e.InnerException);
            }
        }
    }
}
