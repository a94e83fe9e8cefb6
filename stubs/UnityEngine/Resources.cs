// Stand-in for Unity's Resources: files under Resources/ in the output folder (text -> TextAsset, images -> blank Texture2D, sounds -> AudioClip) and the host's prefab table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public partial class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public partial class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public static class Resources
    {
        static readonly string[] TextExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".plist", ".html", ".htm", ".yaml", ".fnt" };
        static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd" };
        static readonly string[] SoundExtensions = { ".wav", ".ogg", ".mp3", ".aif" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        static Resources() { Host.Resetting += cache.Clear; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            path = path.Replace('\\', '/').Trim('/');
            Type type = systemTypeInstance ?? typeof(Object);
            GameObject prefab = Host.Prefab(path);
            if (prefab != null)
            {
                if (type.IsInstanceOfType(prefab)) return prefab;
                if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
            }
            string key = path + "|" + type.FullName;
            if (cache.TryGetValue(key, out Object cached) && cached) return cached;
            Object loaded = LoadFile(path, type);
            if (loaded != null) cache[key] = loaded;
            return loaded;
        }

        static Object LoadFile(string path, Type type)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            string stem = Path.GetFileName(path);
            foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
            {
                if (!string.Equals(Path.GetFileNameWithoutExtension(file), stem, StringComparison.OrdinalIgnoreCase)) continue;
                Object o = FromFile(file, type);
                if (o != null) return o;
            }
            return null;
        }

        static Object FromFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Object o = null;
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject) && (ext == ".json" || ext == ".asset"))
            {
                o = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), o);
            }
            else if (TextExtensions.Contains(ext)) o = new TextAsset(File.ReadAllBytes(file));
            else if (ImageExtensions.Contains(ext)) o = new Texture2D(2, 2);
            else if (SoundExtensions.Contains(ext)) o = Host.MakeAssetOf("AudioClip", file);
            else if (ext == ".guiskin" || ext == ".font" || ext == ".mat" || ext == ".ttf") o = Host.MakeAssetOf(ext.Substring(1), file);
            if (o == null || !type.IsInstanceOfType(o)) return null;
            o.name = Path.GetFileNameWithoutExtension(file);
            return o;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Root, (path ?? "").Replace('\\', '/').Trim('/'));
            var found = new List<Object>();
            if (Directory.Exists(dir))
                foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
                {
                    Object o = FromFile(file, systemTypeInstance);
                    if (o != null) found.Add(o);
                }
            return found.ToArray();
        }

        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            // Instead of Unity's table of built-in assets, this asks the registered asset makers
            // by the type's short name and otherwise falls back to a new, empty instance of T.
            return (Host.MakeAssetOf(typeof(T).Name, path) as T) ?? (Activator.CreateInstance(typeof(T), true) as T);
        }
        /// <summary>
        /// Does nothing in this stub, whereas Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        /// <summary>
        /// Returns an operation that is already done at progress 1 and unloads nothing, while
        /// Unity's runs over later frames and frees unreferenced assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
    }

    public static partial class Host
    {
        /// <summary>Lets other parts of the stand-in make assets Resources finds: (type name or file extension, file path) -> asset, or null.</summary>
        internal static readonly List<Func<string, string, Object>> AssetMakers = new List<Func<string, string, Object>>();
        internal static Object MakeAssetOf(string kind, string file)
        {
            foreach (var maker in AssetMakers) { Object o = maker(kind, file); if (o != null) return o; }
            return null;
        }
    }
}
