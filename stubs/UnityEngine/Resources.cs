// Stand-in for the Unity engine (not the engine): Resources.Load from the output folder's Resources/.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> cache = new Dictionary<(Type, string), Object>();

        internal static void Clear() { cache.Clear(); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((type, path), out Object o)) return o;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = null;
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir))
                    if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) { file = f; break; }
            if (file == null) return null;
            if (type == typeof(Object))
                type = file.EndsWith(".png") ? typeof(Sprite) : file.EndsWith(".wav") ? typeof(AudioClip) : file.EndsWith(".ttf") ? typeof(Font) : typeof(TextAsset);
            // Any Component type gives null here, whereas Unity returns that component from a
            // prefab stored at the path.
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || typeof(Component).IsAssignableFrom(type)) return null;
            o = (Object)Activator.CreateInstance(type, true);
            o.name = Path.GetFileName(path);
            if (o is TextAsset t) t.text = File.ReadAllText(file);
            return cache[(type, path)] = o;
        }
    }
}
