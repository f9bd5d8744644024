// Stand-in for the Unity engine: Resources (assets read from resource folders on disk), JsonUtility and PlayerPrefs (a JSON file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>Stand-in: extra folders searched after AppContext.BaseDirectory/Resources.</summary>
        public static List<string> Roots { get; } = new List<string>();

        internal static IEnumerable<string> AllRoots()
        {
            yield return Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (string r in Roots.ToArray()) yield return r;
        }

        /// <summary>Files whose name without extension is the last part of path, in every root.</summary>
        internal static IEnumerable<string> FindFiles(string path)
        {
            if (string.IsNullOrEmpty(path)) yield break;
            path = path.Replace('\\', '/').Trim('/');
            string dir = Path.GetDirectoryName(path) ?? "", baseName = Path.GetFileName(path);
            foreach (string root in AllRoots())
            {
                string folder = Path.Combine(root, dir);
                if (!Directory.Exists(folder)) continue;
                foreach (string f in Directory.GetFiles(folder))
                    if (Path.GetFileNameWithoutExtension(f) == baseName && !f.EndsWith(".meta", StringComparison.Ordinal)) yield return f;
            }
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>
        /// Each call reads the file and builds a new object, whereas Unity returns the same loaded
        /// instance for repeated loads of one asset.
        /// </summary>
        internal static Object Load(string path, Type type)
        {
            foreach (string file in FindFiles(path))
            {
                Object o = LoadFile(file, type);
                if (o != null) return o;
            }
            return null;
        }

        internal static Object LoadFile(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (type == typeof(Object)) type = GuessType(ext);
            if (type == typeof(TextAsset)) return new TextAsset { data = File.ReadAllBytes(file), name = name };
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // A ScriptableObject comes only from a .json file, filled through
                // UnitySerialization; Unity loads it from an imported asset.
                if (ext != ".json" || type.IsAbstract) return null;
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                so.name = name;
                JsonConvert.PopulateObject(File.ReadAllText(file), so, UnitySerialization.Settings);
                return so;
            }
            if (textExtensions.Contains(ext)) return null;
            if (type == typeof(Texture2D) || type == typeof(Texture))
            {
                var tex = new Texture2D(0, 0, TextureFormat.RGBA32, false) { name = name };
                tex.LoadImage(File.ReadAllBytes(file));
                return tex;
            }
            if (type == typeof(Sprite))
            {
                // Any image becomes a sprite covering the whole texture with a centred pivot,
                // whereas Unity loads a sprite only from a texture imported as one.
                var tex = (Texture2D)LoadFile(file, typeof(Texture2D));
                return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            // The clip, GameObject and Material below are empty objects carrying only the file's
            // name; the file's contents are not read, unlike Unity, which loads the imported
            // audio, prefab hierarchy or material.
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            if (type == typeof(GameObject)) return new GameObject(name, false, true);
            if (type == typeof(Material)) return new Material { name = name };
            if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && !typeof(Component).IsAssignableFrom(type)
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                var o = (Object)Activator.CreateInstance(type, true);
                o.name = name;
                return o;
            }
            return null;
        }

        private static readonly HashSet<string> textExtensions = new HashSet<string> { ".txt", ".json", ".bytes", ".xml", ".csv", ".md" };

        private static Type GuessType(string ext) => ext switch
        {
            ".png" or ".jpg" or ".jpeg" => typeof(Texture2D),
            ".wav" or ".mp3" or ".ogg" => typeof(AudioClip),
            ".prefab" => typeof(GameObject),
            _ => typeof(TextAsset)
        };

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).ConvertAll(o => (T)o).ToArray();

        /// <summary>Every asset of the type in the folder path and below (or the asset at path).</summary>
        internal static List<Object> LoadAll(string path, Type type)
        {
            var list = new List<Object>();
            path = (path ?? "").Replace('\\', '/').Trim('/');
            var seen = new HashSet<string>();
            foreach (string root in AllRoots())
            {
                string folder = Path.Combine(root, path);
                if (!Directory.Exists(folder)) continue;
                foreach (string f in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                {
                    if (f.EndsWith(".meta", StringComparison.Ordinal)) continue;
                    if (!seen.Add(Path.ChangeExtension(Path.GetRelativePath(root, f), null))) continue;
                    Object o = LoadFile(f, type);
                    if (o != null && type.IsInstanceOfType(o)) list.Add(o);
                }
            }
            if (list.Count == 0 && Load(path, type) is Object single && type.IsInstanceOfType(single)) list.Add(single);
            return list;
        }

        /// <summary>Loads now; the request reports done on the next frame.</summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            var request = new ResourceRequest { loaded = Load(path, typeof(T)) };
            EngineLoop.AddOperation(request);
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is freed in this stub; the operation only completes through EngineLoop,
            // whereas Unity unloads assets nothing references.
            var op = new AsyncOperation();
            EngineLoop.AddOperation(op);
            return op;
        }

        /// <summary>Unloads an asset; loading it again gives a new object.</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            // Apart from this check nothing is released in this stub, whereas Unity frees the
            // asset's memory.
            if (assetToUnload is GameObject || assetToUnload is Component)
                throw new ArgumentException("UnloadAsset may only be used on individual assets and can not be used on GameObject's / Components or AssetBundles");
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Object o in ObjectRegistry.FindAll(typeof(T), true, true)) list.Add((T)o);
            return list.ToArray();
        }
    }

    /// <summary>Serialized fields as the engine sees them: public fields and fields marked [SerializeField]; engine objects are not written.</summary>
    internal sealed class UnitySerialization : DefaultContractResolver
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnitySerialization(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var members = new List<MemberInfo>();
            var names = new HashSet<string>();
            // Fields are taken without checking that their types are marked Serializable, whereas
            // Unity's JsonUtility skips fields of types lacking that attribute.
            for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType) && names.Add(f.Name))
                        members.Add(f);
            return members;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty p = base.CreateProperty(member, memberSerialization);
            p.Readable = p.Writable = true;
            Type t = p.PropertyType;
            Type element = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (typeof(Object).IsAssignableFrom(t)) p.Converter = AssetPathConverter.Instance;
            else if (element != null && typeof(Object).IsAssignableFrom(element)) p.ItemConverter = AssetPathConverter.Instance;
            return p;
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract c = base.CreateObjectContract(objectType);
            if (c.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface && objectType.IsClass
                && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                c.DefaultCreator = () => Activator.CreateInstance(objectType, true);
            return c;
        }
    }

    /// <summary>An engine object in serialized data: read from a resource path string, written as its instance id.</summary>
    internal sealed class AssetPathConverter : JsonConverter
    {
        internal static readonly AssetPathConverter Instance = new AssetPathConverter();

        public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);
            return token.Type == JTokenType.String ? Resources.Load((string)token, objectType) : null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("instanceID");
            writer.WriteValue(value is Object o && o ? o.GetInstanceID() : 0);
            writer.WriteEndObject();
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, UnitySerialization.Settings);
    }

    public sealed class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error) { }
    }

    /// <summary>Preferences kept in PlayerPrefs.json under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        private static readonly object gate = new object();
        private static Dictionary<string, JToken> values;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, JToken> Values()
        {
            string path = FilePath;
            if (values == null || loadedFrom != path)
            {
                loadedFrom = path;
                values = new Dictionary<string, JToken>();
                try
                {
                    if (File.Exists(path))
                        foreach (var kv in JObject.Parse(File.ReadAllText(path))) values[kv.Key] = kv.Value;
                }
                catch (Exception e) when (e is IOException || e is JsonException)
                {
                    Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
                }
            }
            return values;
        }

        private static void Set(string key, JToken value)
        {
            lock (gate)
            {
                Values()[key] = value;
                // Every set rewrites the whole file at once, whereas Unity keeps changes in memory
                // until Save is called or the application quits.
                Save();
            }
        }

        private static T Get<T>(string key, T defaultValue, JTokenType type)
        {
            lock (gate)
                return Values().TryGetValue(key, out JToken t) && t.Type == type ? t.ToObject<T>() : defaultValue;
        }

        public static void SetInt(string key, int value) => Set(key, new JValue(value));
        public static void SetFloat(string key, float value) => Set(key, new JValue(value));
        public static void SetString(string key, string value) => Set(key, new JValue(value ?? ""));
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue, JTokenType.Integer);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue, JTokenType.Float);
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue, JTokenType.String);

        public static bool HasKey(string key)
        {
            lock (gate) return Values().ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                if (Values().Remove(key)) Save();
            }
        }

        public static void DeleteAll()
        {
            lock (gate)
            {
                Values().Clear();
                Save();
            }
        }

        public static void Save()
        {
            lock (gate)
            {
                if (values == null) return;
                Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
                var o = new JObject();
                foreach (var kv in values) o[kv.Key] = kv.Value;
                File.WriteAllText(loadedFrom, o.ToString());
            }
        }
    }
}
