// Stand-in for the Unity engine: what a view file's values mean while it is read: text turned into a field's type,
// and a path turned into an object of the view ("." the root, "A/B" a child path) or, with "res:", a loaded resource.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine.StandIn
{
    public sealed class ViewContext
    {
        private readonly GameObject root;
        private readonly string source;
        private readonly List<GameObject> sceneRoots;

        internal ViewContext(GameObject root, string source)
        {
            this.root = root;
            this.source = source;
        }

        // A scene file's context: a path starts with the name of one of its root objects.
        internal ViewContext(List<GameObject> sceneRoots, string source)
        {
            this.sceneRoots = sceneRoots;
            this.source = source;
        }

        public GameObject Root
        {
            get { return root; }
        }

        public GameObject FindObject(string path)
        {
            if (sceneRoots != null && !string.IsNullOrEmpty(path))
            {
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                GameObject top = sceneRoots.Find(g => g.name == first);
                if (top == null || slash < 0)
                    return top;
                Transform found = top.transform.Find(path.Substring(slash + 1));
                return found != null ? found.gameObject : null;
            }
            if (root == null)
                return null;
            if (string.IsNullOrEmpty(path) || path == ".")
                return root;
            Transform t = root.transform.Find(path);
            if (t == null && path.StartsWith(root.name + "/"))
                t = root.transform.Find(path.Substring(root.name.Length + 1));
            return t != null ? t.gameObject : null;
        }

        public object Resolve(string path, Type type)
        {
            if (path.StartsWith("res:"))
                return Resources.Load(path.Substring(4), type);
            GameObject go = FindObject(path);
            if (go == null)
            {
                Debug.LogWarning("view " + source + ": no object at '" + path + "'");
                return null;
            }
            if (type == typeof(GameObject) || type == typeof(Object))
                return go;
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
                return go.GetComponent(type);
            return null;
        }

        private static float F(string s)
        {
            return float.Parse(s.Trim(), CultureInfo.InvariantCulture);
        }

        private static float[] Floats(string s, int count)
        {
            string[] parts = s.Split(',');
            float[] v = new float[count];
            for (int i = 0; i < count && i < parts.Length; i++)
                v[i] = F(parts[i]);
            return v;
        }

        public object Convert(string text, Type type)
        {
            if (text == "null")
                return null;
            if (type == typeof(string))
                return text;
            if (type.IsEnum)
                return Enum.Parse(type, text.Replace('|', ','), true);
            if (type == typeof(bool))
                return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
            if (type.IsPrimitive || type == typeof(decimal))
                return System.Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
            if (type == typeof(Vector2))
            {
                float[] v = Floats(text, 2);
                return new Vector2(v[0], v[1]);
            }
            if (type == typeof(Vector3))
            {
                float[] v = Floats(text, 3);
                return new Vector3(v[0], v[1], v[2]);
            }
            if (type == typeof(Vector4))
            {
                float[] v = Floats(text, 4);
                return new Vector4(v[0], v[1], v[2], v[3]);
            }
            if (type == typeof(Quaternion))
            {
                float[] v = Floats(text, 3);
                return Quaternion.Euler(v[0], v[1], v[2]);
            }
            if (type == typeof(Rect))
            {
                float[] v = Floats(text, 4);
                return new Rect(v[0], v[1], v[2], v[3]);
            }
            if (type == typeof(Color) || type == typeof(Color32))
            {
                Color c;
                if (text.StartsWith("#"))
                {
                    string h = text.Substring(1);
                    uint n = uint.Parse(h, NumberStyles.HexNumber);
                    if (h.Length == 6)
                        n = (n << 8) | 0xff;
                    c = new Color(((n >> 24) & 0xff) / 255f, ((n >> 16) & 0xff) / 255f, ((n >> 8) & 0xff) / 255f, (n & 0xff) / 255f);
                }
                else
                {
                    string[] parts = text.Split(',');
                    float[] v = Floats(text, 4);
                    c = new Color(v[0], v[1], v[2], parts.Length > 3 ? v[3] : 1f);
                }
                return type == typeof(Color) ? (object)c : (Color32)c;
            }
            if (typeof(Object).IsAssignableFrom(type) || type.IsInterface)
                return Resolve(text, type);
            object converted;
            if (TryImplicit(text, type, out converted))
                return converted;
            throw new FormatException("view " + source + ": cannot read '" + text + "' as " + type.Name);
        }

        // A value type of a library (a state machine's variable, say) made from plain text through its implicit operator.
        private bool TryImplicit(string text, Type type, out object result)
        {
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if (m.Name != "op_Implicit" || m.ReturnType != type)
                    continue;
                Type from = m.GetParameters()[0].ParameterType;
                try
                {
                    object arg = from == type ? null : Convert(text, from);
                    if (from != type)
                    {
                        result = m.Invoke(null, new[] { arg });
                        return true;
                    }
                }
                catch (FormatException)
                {
                }
                catch (OverflowException)
                {
                }
            }
            result = null;
            return false;
        }

        internal static FieldInfo FieldOf(Type type, string name)
        {
            FieldInfo exact = null;
            FieldInfo loose = null;
            foreach (FieldInfo f in Serializer.Fields(type))
            {
                if (f.Name == name)
                    exact = exact ?? f;
                else if (string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(f.Name.TrimStart('_', 'm'), name.TrimStart('_'), StringComparison.OrdinalIgnoreCase))
                    loose = loose ?? f;
            }
            return exact ?? loose;
        }

        // Sets an object's serialized fields from an element: attributes for plain values and references,
        // child elements for serializable classes and for lists (their Item elements).
        public void Apply(object target, XElement element, params string[] skip)
        {
            Type type = target.GetType();
            foreach (XAttribute a in element.Attributes())
            {
                string n = a.Name.LocalName;
                if (Array.IndexOf(skip, n) >= 0)
                    continue;
                // "type" picks the class, unless the object has a field of that very name and the value names no class.
                if (n == "type" && (TypeFinder.Find(a.Value) != null || !Serializer.Fields(type).Any(x => x.Name == "type")))
                    continue;
                FieldInfo f = FieldOf(type, n);
                if (f == null)
                {
                    if (!(target is IViewReader))
                        Debug.LogWarning("view " + source + ": " + type.Name + " has no field " + n);
                    continue;
                }
                f.SetValue(target, Convert(a.Value, f.FieldType));
            }
            foreach (XElement child in element.Elements())
            {
                FieldInfo f = FieldOf(type, child.Name.LocalName);
                if (f == null)
                {
                    if (!(target is IViewReader) && !(target is GameObject))
                        Debug.LogWarning("view " + source + ": " + type.Name + " has no field " + child.Name.LocalName);
                    continue;
                }
                f.SetValue(target, Read(child, f.FieldType, f.GetValue(target)));
            }
        }

        public object Read(XElement e, Type type, object existing)
        {
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                List<object> items = new List<object>();
                foreach (XElement item in e.Elements())
                    items.Add(Read(item, elem, null));
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(elem, items.Count);
                    for (int i = 0; i < items.Count; i++)
                        array.SetValue(items[i], i);
                    return array;
                }
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object o in items)
                    list.Add(o);
                return list;
            }
            XAttribute typeAttr = e.Attribute("type");
            bool structured = e.HasElements || e.Attributes().Any(a => a.Name.LocalName != "type");
            if (!structured && (typeAttr == null || !Serializer.IsPlainClass(type)))
                return Convert(e.Value, type);
            if (!Serializer.IsPlainClass(type) && !type.IsValueType)
                return Convert(e.Value, type);
            Type actual = typeAttr != null ? TypeFinder.Find(typeAttr.Value) ?? type : type;
            object value = existing != null && existing.GetType() == actual ? existing : Serializer.New(actual);
            if (value == null)
                return existing;
            Serializer.FillDefaults(value);
            Apply(value, e);
            return value;
        }
    }
}
