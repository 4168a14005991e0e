// Stand-in for the Unity engine's object model: objects, components, their lifecycle and messages,
// resources, prefs, and the plain values (cameras, renderers, sounds) that are only held, not drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Object
    {
        private string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        internal virtual bool IsGone { get { return m_Destroyed; } }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.IsGone;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override string ToString()
        {
            return name;
        }

        public static void Destroy(Object obj, float t = 0)
        {
            if (!IsNull(obj))
            {
                Scene.s_PendingDestroy.Add((obj, Time.time + t));
            }
        }

        /// <summary>
        /// This stub does nothing here, while Unity moves the object into a scene that survives
        /// scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // The cast throws InvalidCastException for anything but a GameObject, such as a
            // component. Unity clones the component's whole GameObject and returns the matching
            // component of the copy.
            GameObject copy = Scene.Clone((GameObject)(Object)original, parent);
            copy.name = original.name + "(Clone)";
            if (copy.activeInHierarchy)
            {
                Scene.AwakeTree(copy);
            }
            return (T)(Object)copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        internal bool m_IsAsset;
        public string tag = "Untagged";
        public int layer;

        public Transform transform { get; }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            m_IsAsset = isAsset;
            transform = new Transform();
            Attach(transform);
            if (!isAsset)
            {
                Scene.s_Roots.Add(this);
            }
        }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get { return m_Active && !m_IsAsset && !m_Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// In this stub, switching activity sends no OnEnable or OnDisable message, and turning an
        /// object off sends nothing at all. Unity sends those messages to the object's behaviours.
        /// </summary>
        public void SetActive(bool value)
        {
            m_Active = value;
            if (value && activeInHierarchy)
            {
                Scene.AwakeTree(this);
            }
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (!m_IsAsset)
            {
                Scene.Register(c);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            if (activeInHierarchy)
            {
                Scene.Awake(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t && !c.IsGone)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            if (activeInHierarchy)
            {
                T own = GetComponent<T>();
                if (own != null)
                {
                    return own;
                }
            }
            foreach (Transform child in transform.m_Children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                // This stub returns components on inactive objects too. By default, Unity's
                // GetComponentInParent returns only components on active GameObjects.
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            return Scene.Walk().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } }
        public string tag { get { return m_GameObject.tag; } }

        internal override bool IsGone { get { return m_Destroyed || m_GameObject == null || m_GameObject.m_Destroyed; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field in this stub, so changing it sends no OnEnable or OnDisable. In
        /// Unity, enabled is a property that sends them.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;

        public void Invoke(string methodName, float time)
        {
            Scene.s_Invokes.Add(new Scene.Invocation { m_Target = this, m_Method = methodName, m_Due = Time.time + time, m_Rate = -1 });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Scene.s_Invokes.Add(new Scene.Invocation { m_Target = this, m_Method = methodName, m_Due = Time.time + time, m_Rate = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            Scene.s_Invokes.RemoveAll(i => i.m_Target == this && i.m_Method == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                Vector3 world = position;
                SetParent(value);
                // Only the world position is kept across the reparent in this stub; the local
                // rotation and scale are left as they were. Unity's parent setter also keeps the
                // world rotation and scale.
                position = world;
                if (gameObject.activeInHierarchy)
                {
                    Scene.AwakeTree(gameObject);
                }
            }
        }

        internal void SetParent(Transform value)
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            else
            {
                Scene.s_Roots.Remove(gameObject);
            }
            m_Parent = value;
            if (value != null)
            {
                value.m_Children.Add(this);
            }
            else if (!gameObject.m_IsAsset && !gameObject.m_Destroyed)
            {
                Scene.s_Roots.Add(gameObject);
            }
        }

        private Vector3 ToParentSpace(Vector3 local)
        {
            return localPosition + localRotation * Vector3.Scale(localScale, local);
        }

        private Vector3 FromParentSpace(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        internal Vector3 TransformPoint(Vector3 local)
        {
            Vector3 p = ToParentSpace(local);
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        internal Vector3 InverseTransformPoint(Vector3 world)
        {
            return FromParentSpace(m_Parent == null ? world : m_Parent.InverseTransformPoint(world));
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); }
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return m_Children.ToList().GetEnumerator();
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }
    }

    /// <summary>
    /// In this stub, RectTransform derives from Component, so it is a separate component beside the
    /// object's Transform. In Unity it derives from Transform and replaces it.
    /// </summary>
    public class RectTransform : Component
    {
        public Vector2 offsetMin;
        public Vector2 offsetMax;
    }

    public class ScriptableObject : Object
    {
    }

    /// <summary>
    /// The scene: root objects, behaviours and colliders, queued invokes and destroys, and one frame
    /// of the lifecycle (Start, Update, invokes, LateUpdate, triggers, destroys).
    /// </summary>
    internal static class Scene
    {
        internal class Invocation
        {
            public MonoBehaviour m_Target;
            public string m_Method;
            public float m_Due;
            public float m_Rate;
        }

        internal static List<GameObject> s_Roots = new List<GameObject>();
        internal static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static List<Collider> s_Colliders = new List<Collider>();
        internal static List<Invocation> s_Invokes = new List<Invocation>();
        internal static List<(Object, float)> s_PendingDestroy = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Reset()
        {
            s_Roots = new List<GameObject>();
            s_Behaviours = new List<MonoBehaviour>();
            s_Colliders = new List<Collider>();
            s_Invokes = new List<Invocation>();
            s_PendingDestroy = new List<(Object, float)>();
        }

        internal static IEnumerable<GameObject> Walk()
        {
            return s_Roots.ToList().SelectMany(Walk);
        }

        internal static IEnumerable<GameObject> Walk(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.m_Children.ToList())
            {
                foreach (GameObject g in Walk(child.gameObject))
                {
                    yield return g;
                }
            }
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                s_Behaviours.Add(mb);
            }
            if (c is Collider col)
            {
                s_Colliders.Add(col);
            }
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour mb && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
            }
        }

        internal static void AwakeTree(GameObject go)
        {
            foreach (GameObject g in Walk(go).Where(g => g.activeInHierarchy))
            {
                foreach (Component c in g.m_Components.ToList())
                {
                    Awake(c);
                }
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            if (!s_Methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                s_Methods[(type, name)] = found;
            }
            return found;
        }

        /// <summary>Calls a message by name, private ones too; an exception is printed, as Unity logs it.</summary>
        internal static void Send(MonoBehaviour target, string name, object arg = null)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m != null)
            {
                Guard(() => m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }));
            }
        }

        internal static void SendMessage(GameObject go, string name, object arg)
        {
            foreach (MonoBehaviour mb in go.m_Components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.IsGone && mb.m_Awoken)
                {
                    Send(mb, name, arg);
                }
            }
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.WriteLine("Exception: " + inner);
            }
        }

        private static bool Live(MonoBehaviour mb)
        {
            return !mb.IsGone && mb.m_Awoken && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        internal static void Update(MonoBehaviour[] behaviours)
        {
            foreach (MonoBehaviour mb in behaviours)
            {
                if (Live(mb) && !mb.m_Started)
                {
                    mb.m_Started = true;
                    Send(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in behaviours)
            {
                if (Live(mb) && mb.m_Started)
                {
                    Send(mb, "Update");
                }
            }
            foreach (Invocation inv in s_Invokes.ToList())
            {
                if (inv.m_Target.IsGone)
                {
                    s_Invokes.Remove(inv);
                }
                else if (inv.m_Due <= Time.time + 0.0001f && s_Invokes.Contains(inv))
                {
                    if (inv.m_Rate > 0)
                    {
                        inv.m_Due += inv.m_Rate;
                    }
                    else
                    {
                        s_Invokes.Remove(inv);
                    }
                    Send(inv.m_Target, inv.m_Method);
                }
            }
            foreach (MonoBehaviour mb in behaviours)
            {
                if (Live(mb) && mb.m_Started)
                {
                    Send(mb, "LateUpdate");
                }
            }
            // Physics.Step runs here after LateUpdate, once per frame, whereas Unity runs its
            // fixed physics steps before Update.
            Physics.Step();
            foreach ((Object obj, float due) in s_PendingDestroy.ToList())
            {
                if (due <= Time.time + 0.0001f)
                {
                    s_PendingDestroy.Remove((obj, due));
                    DestroyNow(obj);
                }
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.IsGone)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (GameObject g in Walk(go).Reverse().ToList())
                {
                    foreach (Component c in g.m_Components.ToList())
                    {
                        DestroyComponent(c);
                    }
                    g.m_Destroyed = true;
                }
                go.transform.SetParent(null);
                s_Roots.Remove(go);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.m_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed)
            {
                Send(mb, "OnDestroy");
            }
            c.m_Destroyed = true;
            if (c is MonoBehaviour b)
            {
                s_Behaviours.Remove(b);
            }
            if (c is Collider col)
            {
                s_Colliders.Remove(col);
            }
        }

        /// <summary>Deep copy of a hierarchy: each component with its public and [SerializeField] fields.</summary>
        internal static GameObject Clone(GameObject source, Transform parent)
        {
            var go = new GameObject(source.name, false) { tag = source.tag, layer = source.layer, m_Active = source.m_Active };
            go.transform.SetParent(parent);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                foreach (FieldInfo f in CopiedFields(c.GetType()))
                {
                    // Object references are copied as they are, so a reference to an object inside
                    // the source hierarchy still points at the original. Unity redirects such
                    // references to the matching copies.
                    f.SetValue(copy, f.GetValue(c));
                }
                go.Attach(copy);
            }
            foreach (Transform child in source.transform.m_Children)
            {
                Clone(child.gameObject, go.transform);
            }
            return go;
        }

        private static IEnumerable<FieldInfo> CopiedFields(Type type)
        {
            for (Type t = type; t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    // Only public fields whose type is a value type, string or Object are copied.
                    // Unity's Instantiate also copies private [SerializeField] fields, plus
                    // serializable classes, arrays and lists.
                    bool shared = ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft);
                    if (shared && f.IsPublic)
                    {
                        yield return f;
                    }
                }
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            // In this stub an error is printed to standard output exactly like Log, with no error
            // level. Unity records it as an error.
            Console.WriteLine(message);
        }
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer, tvOS }

    public static class Application
    {
        /// <summary>
        /// This stub always reports Android, whatever it runs on; the identifier below is fixed
        /// too.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string identifier { get { return "com.example.game"; } }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Game");
                }
                return path;
            }
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            PlayerLoop.s_Quit = true;
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Console.WriteLine("Vibrate");
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Both values are a fixed 1/60 second in this stub, whereas Unity measures them each frame
        /// from real elapsed time. Time.time itself only moves when something inside the stub sets
        /// it.
        /// </summary>
        public static float deltaTime { get { return 1 / 60f; } }
        public static float smoothDeltaTime { get { return 1 / 60f; } }
    }

    /// <summary>Kept in memory and written to prefs.json in Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store s_Store;
        private static bool s_Dirty;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

        private static Store Data
        {
            get
            {
                if (s_Store == null)
                {
                    s_Store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                }
                return s_Store;
            }
        }

        internal static void Reset()
        {
            s_Store = null;
            s_Dirty = false;
        }

        /// <summary>
        /// Save is internal in this stub, so game code cannot call it as it can Unity's public
        /// PlayerPrefs.Save. Changes reach prefs.json only when something inside the stub calls
        /// Save.
        /// </summary>
        internal static void Save()
        {
            if (s_Dirty)
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
                s_Dirty = false;
            }
        }

        private static void Set<T>(Dictionary<string, T> into, string key, T value)
        {
            DeleteKey(key);
            into[key] = value;
        }

        public static void SetInt(string key, int value) { Set(Data.Ints, key, value); }
        public static void SetFloat(string key, float value) { Set(Data.Floats, key, value); }
        public static void SetString(string key, string value) { Set(Data.Strings, key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Data.Ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return Data.Floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.Strings.TryGetValue(key, out string v) ? v : defaultValue; }

        public static void DeleteKey(string key)
        {
            Data.Ints.Remove(key);
            Data.Floats.Remove(key);
            Data.Strings.Remove(key);
            s_Dirty = true;
        }

        public static void DeleteAll()
        {
            s_Store = new Store();
            s_Dirty = true;
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            // System.Text.Json with IncludeFields writes public fields and public properties but
            // skips private [SerializeField] fields. Unity's JsonUtility writes public and
            // [SerializeField] fields and no properties.
            return JsonSerializer.Serialize(obj, obj.GetType(), s_Options);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            return JsonSerializer.Deserialize(json, type, s_Options);
        }
    }

    public class ResourceRequest
    {
        public Object asset;
    }

    /// <summary>Reads the Resources folder beside the program: A/B.json (a table or a prefab), B.png, B.wav.</summary>
    public static class Resources
    {
        private static Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        internal static void Reset()
        {
            s_Cache = new Dictionary<string, Object>();
        }

        public static Object Load(string path)
        {
            if (!s_Cache.TryGetValue(path, out Object asset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                if (File.Exists(file + ".json"))
                {
                    using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file + ".json"));
                    if (doc.RootElement.TryGetProperty("m_Script", out JsonElement script))
                    {
                        asset = (Object)JsonUtility.FromJson(doc.RootElement.GetRawText(), FindType(script.GetString()));
                    }
                    else
                    {
                        asset = BuildPrefab(doc.RootElement, null);
                    }
                }
                else if (File.Exists(file + ".png"))
                {
                    asset = new Sprite();
                }
                else if (File.Exists(file + ".wav"))
                {
                    asset = new AudioClip { length = WavLength(File.ReadAllBytes(file + ".wav")) };
                }
                if (asset != null)
                {
                    asset.name = Path.GetFileName(path);
                }
                s_Cache[path] = asset;
            }
            return asset;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = Load(path);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static ResourceRequest LoadAsync(string path)
        {
            // In this stub the asset is loaded at once and the request is returned already filled.
            // Unity's ResourceRequest is an AsyncOperation that may finish on a later frame.
            return new ResourceRequest { asset = Load(path) };
        }

        /// <summary>
        /// This stub frees nothing and returns nothing, unlike Unity, which unloads unreferenced
        /// assets and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }

        private static float WavLength(byte[] wav)
        {
            int byteRate = BitConverter.ToInt32(wav, 28);
            for (int i = 12; i + 8 <= wav.Length; i += 8 + BitConverter.ToInt32(wav, i + 4))
            {
                if (wav[i] == 'd' && wav[i + 1] == 'a' && wav[i + 2] == 't' && wav[i + 3] == 'a')
                {
                    return (float)BitConverter.ToInt32(wav, i + 4) / byteRate;
                }
            }
            return 0;
        }

        internal static Type FindType(string name)
        {
            foreach (string full in new[] { name, "UnityEngine." + name, "UnityEngine.UI." + name, "UnityEngine.EventSystems." + name })
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type t = a.GetType(full);
                    if (t != null)
                    {
                        return t;
                    }
                }
            }
            throw new ArgumentException("No such type: " + name);
        }

        /// <summary>Keys: name, active, tag, layer, position, scale, components, children.</summary>
        private static GameObject BuildPrefab(JsonElement e, Transform parent)
        {
            var go = new GameObject(e.GetProperty("name").GetString(), true);
            go.transform.SetParent(parent);
            if (e.TryGetProperty("active", out JsonElement active)) go.m_Active = active.GetBoolean();
            if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.GetInt32();
            if (e.TryGetProperty("position", out JsonElement pos)) go.transform.localPosition = (Vector3)Convert(pos, typeof(Vector3));
            if (e.TryGetProperty("scale", out JsonElement scale)) go.transform.localScale = (Vector3)Convert(scale, typeof(Vector3));
            if (e.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonElement c in components.EnumerateArray())
                {
                    bool plain = c.ValueKind == JsonValueKind.String;
                    var component = (Component)Activator.CreateInstance(FindType(plain ? c.GetString() : c.GetProperty("type").GetString()), true);
                    if (!plain)
                    {
                        foreach (JsonProperty p in c.EnumerateObject().Where(p => p.Name != "type"))
                        {
                            SetMember(component, p.Name, p.Value);
                        }
                    }
                    go.Attach(component);
                }
            }
            if (e.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    BuildPrefab(child, go.transform);
                }
            }
            return go;
        }

        private static void SetMember(object target, string name, JsonElement value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(name, flags);
                if (f != null)
                {
                    f.SetValue(target, Convert(value, f.FieldType));
                    return;
                }
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null)
                {
                    p.SetValue(target, Convert(value, p.PropertyType));
                    return;
                }
            }
            throw new ArgumentException("No member " + name + " on " + target.GetType().Name);
        }

        private static object Convert(JsonElement v, Type type)
        {
            if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Color))
            {
                float[] f = v.EnumerateArray().Select(x => x.GetSingle()).ToArray();
                if (type == typeof(Vector2)) return new Vector2(f[0], f[1]);
                if (type == typeof(Vector3)) return new Vector3(f[0], f[1], f[2]);
                return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1);
            }
            if (type.IsEnum)
            {
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
            }
            return JsonSerializer.Deserialize(v.GetRawText(), type);
        }
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public enum RenderTextureFormat { ARGB32 }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// In this stub the width, height, depth and format are all ignored. Unity keeps them as
        /// the texture's settings.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
        private Material m_Material;

        public Material material
        {
            // The first read here makes a new white Material. Unity returns a copy of the
            // renderer's shared material.
            get { return m_Material ?? (m_Material = new Material()); }
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Canvas : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
    }

    public class Animation : Behaviour
    {
        public string m_Playing;

        public bool Play(string animation)
        {
            m_Playing = animation;
            // This stub always returns true, even for a name that has no clip. Unity returns false
            // when the animation cannot be played.
            return true;
        }

        public void Stop()
        {
            m_Playing = null;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool loop;
        public AudioClip clip;

        public void Play()
        {
            Console.WriteLine("Sound " + (clip == null ? "none" : clip.name) + " at volume " + volume);
        }

        /// <summary>
        /// This stub does nothing here, and Play only prints a line. Unity stops the sound that is
        /// playing.
        /// </summary>
        public void Stop()
        {
        }
    }
}
