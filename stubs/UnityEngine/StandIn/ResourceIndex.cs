// Stand-in for the Unity engine: the files under src/Resources, found by the path the code asks for
// (without extension, without regard to case), and what each holds: a view, a settings asset, or text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine.StandIn
{
    internal static class ResourceIndex
    {
        /// <summary>
        /// A single folder serves as the resource root, whereas Unity merges every folder named
        /// Resources in the project.
        /// </summary>
        private static string root;
        private static Dictionary<string, List<string>> byPath;
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        internal static string Root
        {
            get
            {
                if (root == null)
                    root = Locate();
                return root;
            }
            set
            {
                root = value;
                byPath = null;
                loaded.Clear();
            }
        }

        // src/Resources, found upward from the working folder or from the program's folder.
        private static string Locate()
        {
            string env = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
            if (!string.IsNullOrEmpty(env))
                return env;
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string candidate = Path.Combine(d.FullName, "src", "Resources");
                    if (Directory.Exists(candidate))
                        return candidate;
                }
            }
            foreach (AssemblyMetadataAttribute a in typeof(ResourceIndex).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
            {
                if (a.Key == "ResourcesPath" && Directory.Exists(a.Value))
                    return a.Value;
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "Resources");
        }

        private static string Key(string path)
        {
            return path.Replace('\\', '/').Trim('/').ToLowerInvariant();
        }

        private static void Index()
        {
            if (byPath != null)
                return;
            byPath = new Dictionary<string, List<string>>();
            if (!Directory.Exists(Root))
                return;
            foreach (string file in Directory.GetFiles(Root, "*", SearchOption.AllDirectories))
            {
                string rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
                string dir = Path.GetDirectoryName(rel);
                string noExt = string.IsNullOrEmpty(dir) ? Path.GetFileNameWithoutExtension(rel) : dir.Replace('\\', '/') + "/" + Path.GetFileNameWithoutExtension(rel);
                Add(Key(noExt), file);
                // Each file is also indexed under its path with the extension, so a load that
                // names the extension finds it here, while Unity's Resources.Load gives null for
                // such a path.
                Add(Key(rel), file);
            }
        }

        private static void Add(string key, string file)
        {
            List<string> list;
            if (!byPath.TryGetValue(key, out list))
                byPath[key] = list = new List<string>();
            if (!list.Contains(file))
                list.Add(file);
        }

        internal static string FindFile(string path)
        {
            Index();
            List<string> list;
            return byPath.TryGetValue(Key(path), out list) ? list[0] : null;
        }

        internal static List<string> FilesUnder(string folder)
        {
            Index();
            string prefix = Key(folder);
            List<string> files = new List<string>();
            if (!Directory.Exists(Root))
                return files;
            foreach (string file in Directory.GetFiles(Root, "*", SearchOption.AllDirectories))
            {
                string rel = Key(Path.GetRelativePath(Root, file));
                if (prefix.Length == 0 || rel.StartsWith(prefix + "/"))
                    files.Add(file);
            }
            files.Sort(StringComparer.Ordinal);
            return files;
        }

        private static string RootElementName(string file)
        {
            if (!file.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) && !file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase) && !file.EndsWith(".asset", StringComparison.OrdinalIgnoreCase))
                return null;
            try
            {
                using (var reader = System.Xml.XmlReader.Create(file))
                {
                    reader.MoveToContent();
                    return reader.LocalName;
                }
            }
            catch (System.Xml.XmlException)
            {
                return null;
            }
        }

        private static bool IsArt(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && type != typeof(GameObject)
                && !typeof(Component).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(TextAsset);
        }

        private static Object Cached(string key, Func<Object> make)
        {
            Object o;
            if (loaded.TryGetValue(key, out o) && !o.destroyed)
                return o;
            o = make();
            if (o != null)
                loaded[key] = o;
            return o;
        }

        internal static Object LoadFile(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(TextAsset))
                return Cached(file + "|text", () => TextAsset.FromFile(file));
            string kind = RootElementName(file);
            if (kind == "GameObject" && (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type) || type.IsInterface))
            {
                GameObject go = (GameObject)Cached(file + "|view", () => ViewLoader.LoadView(XElement.Load(file), name, file));
                if (go == null || type.IsAssignableFrom(typeof(GameObject)))
                    return go;
                return go.GetComponent(type);
            }
            if (kind == "Asset")
            {
                Object so = Cached(file + "|asset", () => ViewLoader.LoadAsset(XElement.Load(file), name, file));
                return so != null && type.IsInstanceOfType(so) ? so : null;
            }
            if (IsArt(type))
                return Placeholder(file, type);
            if (type == typeof(Object))
                return Cached(file + "|text", () => TextAsset.FromFile(file));
            return null;
        }

        internal static Object Load(string path, Type type)
        {
            string file = FindFile(path);
            if (file != null)
                return LoadFile(file, type);
            // Art asked for at a path with no file gives a blank object named after the path,
            // where Unity's Resources.Load gives null.
            if (IsArt(type))
                return Placeholder(path, type);
            return null;
        }

        // Missing art: a blank object of the asked type.
        private static Object Placeholder(string path, Type type)
        {
            if (type.IsAbstract)
                return null;
            return Cached(Key(path) + "|" + type.FullName, () =>
            {
                Object o;
                try
                {
                    o = (Object)Activator.CreateInstance(type, true);
                }
                catch (MissingMethodException)
                {
                    return null;
                }
                o.name = Path.GetFileNameWithoutExtension(path.Replace('\\', '/'));
                return o;
            });
        }

        internal static void Clear()
        {
            loaded.Clear();
        }
    }
}
