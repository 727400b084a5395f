// Stand-in for PlayMaker: makes a state's actions from their serialized form when the state machine starts up, as
// PlayMaker does: the action's class by name, Reset for its defaults, then the field values of the graph (a field
// given "var:<name>" shares that variable of the state machine, or the global one); a variable field left empty is a
// blank variable, as Unity's serializer leaves none null.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace HutongGames.PlayMaker
{
    internal static class FsmActionBuilder
    {
        internal const string VariablePrefix = "var:";

        private static readonly Dictionary<string, Type> actionTypes = new Dictionary<string, Type>();

        internal static Type FindActionType(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            lock (actionTypes)
            {
                Type found;
                if (actionTypes.TryGetValue(name, out found))
                    return found;
                try
                {
                    Assembly.Load("Program");
                }
                catch (Exception)
                {
                }
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly a in assemblies)
                {
                    found = a.GetType(name, false) ?? a.GetType("HutongGames.PlayMaker.Actions." + name, false);
                    if (found != null)
                        break;
                }
                if (found == null)
                {
                    foreach (Assembly a in assemblies)
                    {
                        if (a.IsDynamic)
                            continue;
                        Type[] all;
                        try
                        {
                            all = a.GetTypes();
                        }
                        catch (ReflectionTypeLoadException e)
                        {
                            all = e.Types;
                        }
                        foreach (Type t in all)
                        {
                            if (t != null && t.Name == name && typeof(FsmStateAction).IsAssignableFrom(t))
                            {
                                found = t;
                                break;
                            }
                        }
                        if (found != null)
                            break;
                    }
                }
                if (found != null && (!typeof(FsmStateAction).IsAssignableFrom(found) || found.IsAbstract))
                    found = null;
                actionTypes[name] = found;
                return found;
            }
        }

        // A field the graph can set: public, or marked [SerializeField]; matched by name, then regardless of case.
        internal static FieldInfo FindField(Type type, string name)
        {
            FieldInfo loose = null;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                        continue;
                    if (f.Name == name)
                        return f;
                    if (loose == null && string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase))
                        loose = f;
                }
            }
            return loose;
        }

        // Whether a field's value in the graph is an object of the view rather than text.
        internal static bool IsReference(Type type, string text)
        {
            if (string.IsNullOrEmpty(text) || text == "null" || text == "owner" || text == "self" || text == "broadcast" || text.StartsWith(VariablePrefix))
                return false;
            return typeof(Object).IsAssignableFrom(type) || type == typeof(FsmGameObject) || type == typeof(FsmOwnerDefault) || type == typeof(FsmEventTarget);
        }

        // The kind of object a reference field is looked up as in the view.
        internal static Type ReferenceType(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) ? type : typeof(GameObject);
        }

        internal static FsmStateAction[] Build(Fsm fsm, FsmState state)
        {
            List<FsmStateAction> actions = new List<FsmStateAction>();
            foreach (FsmActionData data in state.ActionData)
            {
                Type type = FindActionType(data.typeName);
                if (type == null)
                {
                    Debug.LogError(fsm.Name + " : " + state.Name + " : no action class " + data.typeName);
                    continue;
                }
                FsmStateAction action = (FsmStateAction)Activator.CreateInstance(type, true);
                action.Init(fsm, state);
                action.Reset();
                foreach (FsmActionParam p in data.parameters)
                {
                    FieldInfo f = FindField(type, p.field);
                    if (f == null)
                    {
                        Debug.LogWarning(fsm.Name + " : " + state.Name + " : " + type.Name + " has no field " + p.field);
                        continue;
                    }
                    try
                    {
                        f.SetValue(action, p.isArray ? ArrayValue(fsm, f.FieldType, p) : Value(fsm, f.FieldType, p.text, p.reference));
                    }
                    catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException || e is InvalidCastException)
                    {
                        Debug.LogError(fsm.Name + " : " + state.Name + " : " + type.Name + "." + f.Name + ": " + e.Message);
                    }
                }
                FillBlanks(action);
                actions.Add(action);
            }
            return actions.ToArray();
        }

        private static object ArrayValue(Fsm fsm, Type type, FsmActionParam p)
        {
            Type element = type.IsArray ? type.GetElementType() : type;
            Array array = Array.CreateInstance(element, p.itemTexts.Count);
            for (int i = 0; i < p.itemTexts.Count; i++)
                array.SetValue(Value(fsm, element, p.itemTexts[i], i < p.itemReferences.Count ? p.itemReferences[i] : null), i);
            return array;
        }

        internal static object Value(Fsm fsm, Type type, string text, Object reference)
        {
            if (typeof(NamedVariable).IsAssignableFrom(type))
            {
                if (text != null && text.StartsWith(VariablePrefix))
                    return Bind(fsm, type, text.Substring(VariablePrefix.Length));
                NamedVariable variable = (NamedVariable)Activator.CreateInstance(type);
                variable.RawValue = type == typeof(FsmGameObject) ? reference : FsmText.Parse(text, FsmText.ValueTypeOf(type));
                return variable;
            }
            if (type == typeof(FsmOwnerDefault))
            {
                FsmOwnerDefault owner = new FsmOwnerDefault();
                if (reference != null)
                {
                    owner.OwnerOption = OwnerDefaultOption.SpecifyGameObject;
                    owner.GameObject = new FsmGameObject();
                    owner.GameObject.RawValue = reference;
                }
                else if (text != null && text.StartsWith(VariablePrefix))
                {
                    owner.OwnerOption = OwnerDefaultOption.SpecifyGameObject;
                    owner.GameObject = (FsmGameObject)Bind(fsm, typeof(FsmGameObject), text.Substring(VariablePrefix.Length));
                }
                return owner;
            }
            if (type == typeof(FsmEvent))
                return string.IsNullOrEmpty(text) || text == "null" ? null : FsmEvent.GetFsmEvent(text);
            if (type == typeof(FsmEventTarget))
            {
                FsmEventTarget target = new FsmEventTarget();
                if (text == "broadcast")
                {
                    target.target = FsmEventTarget.EventTarget.BroadcastAll;
                }
                else if (text == "owner" || reference != null || (text != null && text.StartsWith(VariablePrefix)))
                {
                    target.target = FsmEventTarget.EventTarget.GameObject;
                    target.gameObject = (FsmOwnerDefault)Value(fsm, typeof(FsmOwnerDefault), text, reference);
                }
                return target;
            }
            if (typeof(Object).IsAssignableFrom(type))
                return AsType(reference, type);
            return FsmText.Parse(text, type);
        }

        private static Object AsType(Object reference, Type type)
        {
            if (reference == null || type.IsInstanceOfType(reference))
                return reference;
            GameObject go = reference as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type))
                return go.GetComponent(type);
            Component c = reference as Component;
            if (c != null && type == typeof(GameObject))
                return c.gameObject;
            return null;
        }

        // A field bound to a variable shares it: the state machine's own, else the global one, else a new one of the
        // state machine (so that every action naming it shares it).
        private static NamedVariable Bind(Fsm fsm, Type type, string name)
        {
            NamedVariable variable = fsm.Variables.FindVariable(name, type);
            if (variable == null)
                variable = FsmVariables.GlobalVariables.FindVariable(name, type);
            if (variable == null)
            {
                variable = (NamedVariable)Activator.CreateInstance(type, name);
                fsm.Variables.Add(variable);
            }
            return variable;
        }

        private static void FillBlanks(FsmStateAction action)
        {
            for (Type t = action.GetType(); t != null && t != typeof(FsmStateAction); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || f.GetValue(action) != null)
                        continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string))
                        f.SetValue(action, "");
                    else if (ft.IsArray)
                        f.SetValue(action, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(action, Activator.CreateInstance(ft));
                }
            }
        }
    }
}
