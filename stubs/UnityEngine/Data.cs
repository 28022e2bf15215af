// Stand-in for Unity's data side: Application, Screen, SystemInfo, PlayerPrefs (a file), JsonUtility, Resources (files under Assets/Resources), ScriptableObject, TextAsset, the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine {
    public static class Application {
        static string persistent;
        public static string dataPath => Directory.GetCurrentDirectory() + "/Assets";
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        // Host: tests may set it; else PERSISTENT_DATA_PATH, else the player's folder under ~/.config.
        public static string persistentDataPath {
            get {
                string env = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                string p = persistent ?? (string.IsNullOrEmpty(env) ? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "/.config/unity3d/groenmarkt/insecten" : env);
                Directory.CreateDirectory(p);
                return p;
            }
            set { persistent = value; }
        }
        public static int targetFrameRate { get; set; } = -1;
        public static event Action lowMemory;
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class Screen {
        /// <summary>
        /// Unlike Unity, which reports the real screen, this stub returns fixed values: 1080 by
        /// 1920 pixels, 420 dpi and portrait orientation.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 420;
        public static ScreenOrientation orientation => ScreenOrientation.Portrait;
    }

    public static class SystemInfo {
        /// <summary>
        /// Unity reports the device's RAM in megabytes. Here the value is the memory the .NET GC
        /// reports as available, shifted down by 20 bits to megabytes.
        /// </summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
    }

    // Kept in PlayerPrefs.json in persistentDataPath, written on each change.
    public static class PlayerPrefs {
        static Dictionary<string, object> prefs;
        static string dir;
        static PlayerPrefs() { Engine.OnReset += () => prefs = null; }
        static Dictionary<string, object> P {
            get {
                string p = Application.persistentDataPath;
                if (prefs != null && dir == p) return prefs;
                dir = p;
                return prefs = !File.Exists(p + "/PlayerPrefs.json") ? new() : JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(p + "/PlayerPrefs.json"))
                    .ToDictionary(kv => kv.Key, kv => kv.Value.ValueKind == JsonValueKind.Number ? (object)kv.Value.GetInt32() : kv.Value.GetString());
            }
        }
        public static bool HasKey(string key) => P.ContainsKey(key);
        public static string GetString(string key, string def = "") => P.TryGetValue(key, out var v) && v is string s ? s : def;
        public static int GetInt(string key, int def = 0) => P.TryGetValue(key, out var v) && v is int i ? i : def;
        /// <summary>
        /// Each set, delete and clear here writes the whole file at once. Unity keeps PlayerPrefs
        /// changes in memory until Save is called or the app quits.
        /// </summary>
        public static void SetString(string key, string value) { P[key] = value; Save(); }
        public static void SetInt(string key, int value) { P[key] = value; Save(); }
        public static void DeleteKey(string key) { P.Remove(key); Save(); }
        public static void DeleteAll() { P.Clear(); Save(); }
        public static void Save() { var p = P; File.WriteAllText(dir + "/PlayerPrefs.json", JsonSerializer.Serialize(p)); }
    }

    // Public and [SerializeField] instance fields; lists, arrays, nested classes; enums as numbers.
    // A field holding an engine object is read as that object's resource path.
    public static class JsonUtility {
        public static string ToJson(object obj, bool prettyPrint = false) {
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(w, obj, obj.GetType());
            return Encoding.UTF8.GetString(ms.ToArray());
        }
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        /// <summary>
        /// Any type is accepted as the root here, including primitives, arrays and lists. Unity's
        /// JsonUtility supports only plain classes and structs at the root.
        /// </summary>
        public static object FromJson(string json, Type type) => Read(JsonDocument.Parse(json).RootElement, type, null);
        public static void FromJsonOverwrite(string json, object obj) { Fill(JsonDocument.Parse(json).RootElement, obj); }

        static IEnumerable<FieldInfo> Fields(Type t) =>
            t == null || t == typeof(object) || t == typeof(Object) ? Enumerable.Empty<FieldInfo>() :
            Fields(t.BaseType).Concat(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized));

        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static void Write(Utf8JsonWriter w, object v, Type t) {
            Type el = ElementType(t);
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(float)) w.WriteNumberValue((float)v);
            else if (t == typeof(double)) w.WriteNumberValue((double)v);
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (typeof(Object).IsAssignableFrom(t)) w.WriteNullValue();
            else if (el != null) {
                w.WriteStartArray();
                if (v != null) foreach (var e in (IEnumerable)v) Write(w, e, el);
                w.WriteEndArray();
            } else {
                v ??= Activator.CreateInstance(t, true);
                w.WriteStartObject();
                foreach (var f in Fields(t)) { w.WritePropertyName(f.Name); Write(w, f.GetValue(v), f.FieldType); }
                w.WriteEndObject();
            }
        }

        static object Read(JsonElement e, Type t, object current) {
            Type el = ElementType(t);
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? current : null;
            if (t == typeof(string)) return e.GetString();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t);
            if (typeof(Object).IsAssignableFrom(t)) return e.ValueKind == JsonValueKind.String ? Resources.Load(e.GetString(), t) : null;
            if (el != null) {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(el));
                foreach (var x in e.EnumerateArray()) list.Add(Read(x, el, null));
                if (!t.IsArray) return list;
                var a = Array.CreateInstance(el, list.Count);
                list.CopyTo(a, 0);
                return a;
            }
            return Fill(e, current ?? Activator.CreateInstance(t, true));
        }

        static object Fill(JsonElement e, object obj) {
            foreach (var f in Fields(obj.GetType()))
                if (e.TryGetProperty(f.Name, out var v)) f.SetValue(obj, Read(v, f.FieldType, f.GetValue(obj)));
            return obj;
        }
    }

    // Files under Application.dataPath + "/Resources", found by path without extension.
    public static class Resources {
        static readonly Dictionary<string, Object> cache = new();
        static Resources() { Engine.OnReset += cache.Clear; }
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static T[] LoadAll<T>(string folder) where T : Object {
            string dir = Application.dataPath + "/Resources/" + folder;
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Select(f => Load<T>(folder + "/" + Path.GetFileNameWithoutExtension(f))).Where(o => o != null).ToArray();
        }
        public static Object Load(string path, Type type) {
            string key = type.FullName + ":" + path;
            if (cache.TryGetValue(key, out var o)) return o;
            if (type == typeof(Sprite)) {
                var tex = Load<Texture2D>(path);
                o = tex == null ? null : Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            } else {
                // Only these extensions are looked up. For any other type, or a type with no file
                // of a listed extension, this gives null rather than an asset Unity would have
                // imported.
                string[] exts = type == typeof(TextAsset) ? new[] { ".json", ".txt", ".bytes" } :
                    type == typeof(Texture2D) || type == typeof(Texture) ? new[] { ".png", ".jpg", ".jpeg" } :
                    type == typeof(AudioClip) ? new[] { ".wav" } :
                    typeof(ScriptableObject).IsAssignableFrom(type) ? new[] { ".asset" } : new string[0];
                string file = exts.Select(x => Application.dataPath + "/Resources/" + path + x).FirstOrDefault(File.Exists);
                if (file == null) return null;
                byte[] bytes = File.ReadAllBytes(file);
                if (type == typeof(TextAsset)) o = new TextAsset(bytes);
                else if (type == typeof(AudioClip)) o = AudioClip.FromWav(bytes);
                else if (typeof(ScriptableObject).IsAssignableFrom(type)) {
                    // The .asset file is parsed as JSON into the new instance's fields. Unity
                    // loads the imported asset instead.
                    o = ScriptableObject.CreateInstance(type);
                    JsonUtility.FromJsonOverwrite(Encoding.UTF8.GetString(bytes), o);
                } else { var tex = new Texture2D(2, 2); tex.LoadImage(bytes); o = tex; }
            }
            if (o == null) return null;
            o.name = Path.GetFileName(path);
            return cache[key] = o;
        }
    }

    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public class TextAsset : Object {
        public byte[] bytes { get; }
        public string text => Encoding.UTF8.GetString(bytes);
        internal TextAsset(byte[] bytes) { this.bytes = bytes; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
}
