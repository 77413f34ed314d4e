// Stand-in for Unity's web and data helpers (WWW, WWWForm, UnityWebRequest, AssetBundle, JsonUtility).
// WWW and UnityWebRequest make real requests (file://, jar:// paths and HTTP); an AssetBundle is read as a
// zip archive whose entries are its assets; JsonUtility writes the serialized fields as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string name, string value) => fields.Add(new KeyValuePair<string, string>(name, value));
        public void AddField(string name, int value) => AddField(name, value.ToString());
        public byte[] data => System.Text.Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
    }

    internal static class Fetch
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public static Task<(byte[] data, string error)> Start(string url, WWWForm form)
        {
            if (url.StartsWith("file://") || url.StartsWith("jar://"))
            {
                // jar:// reaches only the files packed with the app (its streaming assets).
                string path = url.Substring(url.IndexOf("://") + 3);
                bool packed = url.StartsWith("file://") || path.StartsWith(Application.streamingAssetsPath);
                var result = packed && File.Exists(path) ? (File.ReadAllBytes(path), (string)null) : ((byte[])null, "Couldn't open file " + path);
                return Task.FromResult(result);
            }
            return Task.Run(async () =>
            {
                try
                {
                    var response = form == null ? await client.GetAsync(url)
                        : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    var bytes = await response.Content.ReadAsByteArrayAsync();
                    return response.IsSuccessStatusCode ? (bytes, (string)null) : (bytes, (int)response.StatusCode + " " + response.ReasonPhrase);
                }
                catch (Exception e) { return ((byte[])null, e.Message); }
            });
        }
    }

    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Task<(byte[] data, string error)> task;
        public string url { get; }
        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form) { this.url = url; task = Fetch.Start(url, form); }
        public bool isDone => task.IsCompleted;
        public override bool keepWaiting => !isDone;
        /// <summary>
        /// Progress is only 0 or 1 in this stub, unlike Unity, which reports the fraction
        /// downloaded so far.
        /// </summary>
        public float progress => isDone ? 1 : 0;
        public string error { get { task.Wait(); return task.Result.error; } }
        public byte[] bytes { get { task.Wait(); return task.Result.data ?? new byte[0]; } }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public AssetBundle assetBundle => AssetBundle.LoadFromMemory(bytes);
        /// <summary>
        /// This stub gives an empty Texture2D named after the URL and never decodes the downloaded
        /// image, unlike Unity, which builds the texture from the received bytes.
        /// </summary>
        public Texture2D texture => new Texture2D { name = url };
        public void Dispose() { }
    }

    public partial class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
        public static AssetBundle LoadFromMemory(byte[] data)
        {
            try
            {
                var bundle = new AssetBundle();
                using (var zip = new ZipArchive(new MemoryStream(data)))
                    foreach (var e in zip.Entries)
                        using (var s = e.Open()) { var ms = new MemoryStream(); s.CopyTo(ms); bundle.entries[e.FullName] = ms.ToArray(); }
                return bundle;
            }
            catch (InvalidDataException) { return null; }
        }
        public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path)) : null;
        public bool Contains(string name) => Find(name) != null;
        string Find(string name) => entries.Keys.FirstOrDefault(k => k == name || Path.GetFileNameWithoutExtension(k) == name);
        /// <summary>
        /// Every entry that is found comes back as a TextAsset holding the raw bytes, whatever was
        /// stored, unlike Unity, which returns the asset as its own type.
        /// </summary>
        public Object LoadAsset(string name) { var k = Find(name); return k == null ? null : new TextAsset(entries[k]) { name = name }; }
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name) as T;
        public string[] GetAllAssetNames() => entries.Keys.ToArray();
        /// <summary>
        /// The body is empty in this stub, unlike Unity, which frees the bundle's memory and, when
        /// the argument is true, also destroys the objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public static partial class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
            => obj == null ? "" : Write(obj).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            var obj = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, obj);
            return obj;
        }
        public static void FromJsonOverwrite(string json, object obj)
        {
            JsonNode node;
            try { node = JsonNode.Parse(json); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            if (node is JsonObject o) Fill(o, obj);
        }

        static IEnumerable<FieldInfo> Fields(Type t) => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)));

        static JsonNode Write(object v)
        {
            switch (v)
            {
                case null: return null;
                case string s: return JsonValue.Create(s);
                case bool b: return JsonValue.Create(b);
                case Enum e: return JsonValue.Create(Convert.ToInt64(e));
                case float f: return JsonValue.Create(f);
                case double d: return JsonValue.Create(d);
                case IConvertible c when v.GetType().IsPrimitive: return JsonValue.Create(Convert.ToDecimal(c));
                case IList list: return new JsonArray(list.Cast<object>().Select(Write).ToArray());
            }
            var o = new JsonObject();
            foreach (var f in Fields(v.GetType())) o[f.Name] = Write(f.GetValue(v));
            return o;
        }

        static void Fill(JsonObject o, object obj)
        {
            foreach (var f in Fields(obj.GetType()))
                if (o.TryGetPropertyValue(f.Name, out var node)) f.SetValue(obj, Read(node, f.FieldType, f.GetValue(obj)));
        }

        static object Read(JsonNode node, Type type, object existing)
        {
            if (node == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return node.GetValue<string>();
            if (type.IsEnum) return Enum.ToObject(type, node.GetValue<long>());
            if (type.IsPrimitive) return Convert.ChangeType(node.GetValue<double>(), type);
            if (type.IsArray)
            {
                var arr = (JsonArray)node; var et = type.GetElementType();
                var a = Array.CreateInstance(et, arr.Count);
                for (int i = 0; i < arr.Count; i++) a.SetValue(Read(arr[i], et, null), i);
                return a;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                var list = (IList)Activator.CreateInstance(type); var et = type.GetGenericArguments()[0];
                foreach (var item in (JsonArray)node) list.Add(Read(item, et, null));
                return list;
            }
            var obj = existing ?? Activator.CreateInstance(type, true);
            Fill((JsonObject)node, obj);
            return obj;
        }
    }
}
