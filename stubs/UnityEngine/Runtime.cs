// Stand-in for the Unity engine: Debug, Application, Screen, Input, PlayerPrefs (a file in persistentDataPath), JsonUtility (Newtonsoft.Json) and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string kind, object m)
        {
            var line = kind + (m == null ? "Null" : m.ToString());
            Engine.Log.Add(line);
            Engine.LogSink?.Invoke(line);
        }
        public static void Log(object m) => Write("", m);
        public static void Log(object m, Object context) => Write("", m);
        public static void LogFormat(string f, params object[] a) => Write("", string.Format(f, a));
        public static void LogWarning(object m) => Write("Warning: ", m);
        public static void LogWarningFormat(string f, params object[] a) => Write("Warning: ", string.Format(f, a));
        public static void LogError(object m) => Write("Error: ", m);
        public static void LogError(object m, Object context) => Write("Error: ", m);
        public static void LogErrorFormat(string f, params object[] a) => Write("Error: ", string.Format(f, a));
        public static void LogException(Exception e) => Write("Exception: ", e);
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>Set by host/ and tests before a scene loads.</summary>
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-stand-in");
        public static string dataPath => Engine.ResourcesRoot;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static int targetFrameRate = 30;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version => "1.0";
        public static void Quit() { Engine.Quit(); }
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Screen
    {
        public static int width = 720;
        public static int height = 1280;
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, Home = 278, Menu = 319, Mouse0 = 323 }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pendingDown = new HashSet<KeyCode>(), pendingUp = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetMouseButtonDown(int b) => b == 0 && down.Contains(KeyCode.Mouse0);
        public static bool GetMouseButtonUp(int b) => b == 0 && up.Contains(KeyCode.Mouse0);
        /// <summary>The key goes down at the next frame.</summary>
        public static void Press(KeyCode k) { pendingDown.Add(k); }
        /// <summary>The key comes up at the next frame.</summary>
        public static void Release(KeyCode k) { pendingUp.Add(k); }
        internal static void BeginFrame()
        {
            foreach (var k in pendingDown) { down.Add(k); held.Add(k); }
            foreach (var k in pendingUp) { up.Add(k); held.Remove(k); }
            pendingDown.Clear(); pendingUp.Clear();
        }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, object>();
                    try
                    {
                        if (File.Exists(FilePath))
                            foreach (var kv in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)))
                                values[kv.Key] = kv.Value is long l ? (object)(int)l : kv.Value is double d ? (object)(float)d : kv.Value;
                    }
                    catch (Exception e) { Debug.LogWarning("PlayerPrefs unreadable: " + e.Message); }
                }
                return values;
            }
        }
        static void Set(string key, object v) { Values[key] = v; Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }
        public static void SetInt(string key, int v) => Set(key, v);
        public static void SetFloat(string key, float v) => Set(key, v);
        public static void SetString(string key, string v) => Set(key, v);
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int def) => Values.TryGetValue(key, out var v) && v is int i ? i : def;
        public static float GetFloat(string key) => GetFloat(key, 0);
        public static float GetFloat(string key, float def) => Values.TryGetValue(key, out var v) && v is float f ? f : def;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string def) => Values.TryGetValue(key, out var v) && v is string s ? s : def;
    }

    public static class JsonUtility
    {
        class UnityContract : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) => Cloner.Fields(t).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo m, MemberSerialization ms)
            {
                var p = base.CreateProperty(m, ms);
                p.Readable = p.Writable = true;
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                var c = base.CreateObjectContract(t);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(t))
                {
                    c.OnSerializingCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    c.OnDeserializedCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return c;
            }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityContract(), ObjectCreationHandling = ObjectCreationHandling.Replace, ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool pretty) => obj == null ? "" : JsonConvert.SerializeObject(obj, pretty ? Formatting.Indented : Formatting.None, settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            var o = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            FromJsonOverwrite(json, o);
            return o;
        }
        public static void FromJsonOverwrite(string json, object target)
        {
            JsonConvert.PopulateObject(json, target, settings);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public static class SceneManager
    {
        public static void LoadScene(string name) => LoadScene(name, LoadSceneMode.Single);
        public static void LoadScene(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single) Engine.UnloadScene();
            var root = PrefabLoader.LoadScene(name);
            foreach (var g in root) Engine.Awaken(g);
        }
        public static void LoadScene(int index) { }
    }
}
