// Stand-in for the Unity engine: reads a view (prefab) or a settings asset from its file under src/Resources.
// The plain format of this stand-in:
//   <GameObject name="LoadingPanel" active="true" tag="Untagged" layer="5">
//     <Transform localPosition="0,0,0" localEulerAngles="0,0,0" localScale="1,1,1"/>
//     <UILoadingPanel speed="1.5" label="Label"/>          a component: its class name, its serialized fields
//     <GameObject name="Label"><UILabel text="Touch"/></GameObject>
//   </GameObject>
//   <Asset type="Configuration" serverHost="127.0.0.1"/>    a settings asset (ScriptableObject)
// A reference field holds a path inside the view ("." the root, "A/B" a child) or "res:<path>" (a resource).
// A serialized Component or GameObject field the file leaves unset gets a blank child object of its type.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine.StandIn
{
    internal static class ViewLoader
    {
        private sealed class Pending
        {
            public Component component;
            public XElement element;
        }

        internal static GameObject LoadView(XElement rootElement, string assetName, string source)
        {
            bool was = World.BuildingAsset;
            World.BuildingAsset = true;
            try
            {
                List<Pending> pending = new List<Pending>();
                GameObject root = Build(rootElement, null, assetName, pending);
                ViewContext ctx = new ViewContext(root, source);
                foreach (Pending p in pending)
                {
                    Serializer.FillDefaults(p.component);
                    ctx.Apply(p.component, p.element);
                    IViewReader reader = p.component as IViewReader;
                    if (reader != null)
                        reader.ReadView(p.element, ctx);
                    ISerializationCallbackReceiver receiver = p.component as ISerializationCallbackReceiver;
                    if (receiver != null)
                        receiver.OnAfterDeserialize();
                }
                foreach (Pending p in pending)
                    FillUnsetReferences(p.component, p.element);
                return root;
            }
            finally
            {
                World.BuildingAsset = was;
            }
        }

        // A scene file: <Scene> holding its root objects, in the view format. The objects enter the active scene
        // together, then wake up, as a loaded scene's do.
        internal static List<GameObject> LoadScene(XElement sceneElement, string source)
        {
            List<GameObject> roots = new List<GameObject>();
            bool was = World.BuildingAsset;
            World.BuildingAsset = true;
            try
            {
                List<Pending> pending = new List<Pending>();
                foreach (XElement e in sceneElement.Elements("GameObject"))
                    roots.Add(Build(e, null, "GameObject", pending));
                ViewContext ctx = new ViewContext(roots, source);
                foreach (Pending p in pending)
                {
                    Serializer.FillDefaults(p.component);
                    ctx.Apply(p.component, p.element);
                    IViewReader reader = p.component as IViewReader;
                    if (reader != null)
                        reader.ReadView(p.element, ctx);
                    ISerializationCallbackReceiver receiver = p.component as ISerializationCallbackReceiver;
                    if (receiver != null)
                        receiver.OnAfterDeserialize();
                }
                foreach (Pending p in pending)
                    FillUnsetReferences(p.component, p.element);
            }
            finally
            {
                World.BuildingAsset = was;
            }
            foreach (GameObject go in roots)
                Cloner.Enter(go, null, false, null, null, null);
            return roots;
        }

        private static GameObject Build(XElement e, Transform parent, string defaultName, List<Pending> pending)
        {
            XAttribute n = e.Attribute("name");
            GameObject go = new GameObject(n != null ? n.Value : defaultName);
            if (parent != null)
                go.transform.SetParent(parent, false);
            XAttribute a = e.Attribute("active");
            if (a != null)
                go.activeSelfFlag = a.Value == "1" || a.Value.Equals("true", StringComparison.OrdinalIgnoreCase);
            a = e.Attribute("tag");
            if (a != null)
                go.tag = a.Value;
            a = e.Attribute("layer");
            if (a != null)
            {
                int layer;
                go.layer = int.TryParse(a.Value, out layer) ? layer : LayerMask.NameToLayer(a.Value);
            }
            ViewContext plain = new ViewContext(go, defaultName);
            foreach (XElement child in e.Elements())
            {
                string kind = child.Name.LocalName;
                if (kind == "GameObject")
                {
                    Build(child, go.transform, "GameObject", pending);
                }
                else if (kind == "Transform")
                {
                    foreach (XAttribute t in child.Attributes())
                    {
                        if (t.Name.LocalName == "localPosition")
                            go.transform.localPosition = (Vector3)plain.Convert(t.Value, typeof(Vector3));
                        else if (t.Name.LocalName == "localEulerAngles")
                            go.transform.localEulerAngles = (Vector3)plain.Convert(t.Value, typeof(Vector3));
                        else if (t.Name.LocalName == "localScale")
                            go.transform.localScale = (Vector3)plain.Convert(t.Value, typeof(Vector3));
                    }
                }
                else
                {
                    XAttribute typeAttr = child.Attribute("type");
                    string typeName = kind == "Component" && typeAttr != null ? typeAttr.Value : kind;
                    Type type = TypeFinder.Find(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Debug.LogWarning("view " + defaultName + ": no component class " + typeName);
                        continue;
                    }
                    Component c = World.AddComponent(go, type);
                    Behaviour b = c as Behaviour;
                    XAttribute en = child.Attribute("enabled");
                    if (b != null && en != null)
                        b.enabledFlag = en.Value == "1" || en.Value.Equals("true", StringComparison.OrdinalIgnoreCase);
                    if (c != null)
                        pending.Add(new Pending { component = c, element = child });
                }
            }
            return go;
        }

        // A reference the file leaves unset: a blank child object of the field's type (missing art, in effect).
        private static void FillUnsetReferences(Component c, XElement element)
        {
            foreach (FieldInfo f in Serializer.Fields(c.GetType()))
            {
                Type t = f.FieldType;
                bool isGo = t == typeof(GameObject);
                bool isComp = typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Transform);
                if (!isGo && !isComp)
                    continue;
                if (NamedIn(element, c.GetType(), f))
                    continue;
                object current = f.GetValue(c);
                if (current != null && !(current is Object && ((Object)current).destroyed))
                    continue;
                // Unity would leave an unassigned reference field null; this stub instead makes a
                // new object named after the field, parents it under the component's object, and
                // stores that object or a new component of the field's type on it.
                GameObject child = new GameObject(f.Name);
                child.transform.SetParent(c.transform, false);
                f.SetValue(c, isGo ? (object)child : World.AddComponent(child, t));
            }
        }

        // Whether the element sets the field, by its name or by the looser name a view may give it ("atlas" for mAtlas).
        private static bool NamedIn(XElement element, Type type, FieldInfo f)
        {
            foreach (XAttribute a in element.Attributes())
            {
                if (ViewContext.FieldOf(type, a.Name.LocalName) == f)
                    return true;
            }
            foreach (XElement e in element.Elements())
            {
                if (ViewContext.FieldOf(type, e.Name.LocalName) == f)
                    return true;
            }
            return false;
        }

        internal static ScriptableObject LoadAsset(XElement e, string assetName, string source)
        {
            XAttribute typeAttr = e.Attribute("type");
            Type type = typeAttr != null ? TypeFinder.Find(typeAttr.Value) : null;
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogWarning("asset " + source + ": no ScriptableObject class " + (typeAttr != null ? typeAttr.Value : "(none)"));
                return null;
            }
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.FillDefaults(so);
            new ViewContext((GameObject)null, source).Apply(so, e, "name");
            so.name = assetName;
            World.AwakeAsset(so);
            return so;
        }
    }
}
