// Stand-in for PlayMaker: reads a state machine's graph from its element in a view, in its plainest form:
//   <PlayMakerFSM fsmName="Round" startState="Idle" restartOnEnable="true">
//     <Variables><Float name="duration" value="1"/><GameObject name="target" value="Child/Path"/></Variables>
//     <State name="Idle">
//       <Action type="Wait" time="1" finishEvent="FINISHED"/>       an action: its class, its fields' values
//       <Transition event="FINISHED" to="Next"/>
//     </State>
//     <GlobalTransition event="fight" to="Fight"/>                   from any state
//   </PlayMakerFSM>
// A field's value is text of its type; an event by its name; a GameObject or component by its path in the view
// ("res:<path>" a resource); "owner" the state machine's owner; "var:<name>" a variable of the state machine (or a
// global one). An array field is a child element named like it, with one child element per item.
using System;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Object = UnityEngine.Object;

namespace HutongGames.PlayMaker
{
    internal static class FsmGraphReader
    {
        private static string Attr(XElement e, string name)
        {
            XAttribute a = e.Attribute(name);
            return a != null ? a.Value : null;
        }

        internal static void Read(Fsm fsm, XElement element, ViewContext ctx)
        {
            fsm.Name = Attr(element, "fsmName") ?? Attr(element, "name") ?? fsm.Name;
            string restart = Attr(element, "restartOnEnable");
            if (restart != null)
                fsm.RestartOnEnable = (bool)FsmText.Parse(restart, typeof(bool));
            string start = Attr(element, "startState");
            if (start != null)
                fsm.StartState = start;
            foreach (XElement child in element.Elements())
            {
                switch (child.Name.LocalName)
                {
                    case "Variables":
                        foreach (XElement v in child.Elements())
                            ReadVariable(fsm, v, ctx);
                        break;
                    case "State":
                        ReadState(fsm, child, ctx);
                        break;
                    case "GlobalTransition":
                        fsm.GlobalTransitions.Add(new FsmTransition { eventName = Attr(child, "event") ?? "", toState = Attr(child, "to") ?? "" });
                        break;
                    default:
                        Debug.LogWarning("PlayMakerFSM " + fsm.Name + ": unknown element " + child.Name.LocalName);
                        break;
                }
            }
        }

        private static void ReadVariable(Fsm fsm, XElement e, ViewContext ctx)
        {
            Type type = Type.GetType("HutongGames.PlayMaker.Fsm" + e.Name.LocalName);
            if (type == null || !typeof(NamedVariable).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogWarning("PlayMakerFSM " + fsm.Name + ": unknown variable kind " + e.Name.LocalName);
                return;
            }
            NamedVariable variable = (NamedVariable)Activator.CreateInstance(type);
            variable.Name = Attr(e, "name") ?? "";
            string value = Attr(e, "value");
            if (type == typeof(FsmGameObject))
                variable.RawValue = string.IsNullOrEmpty(value) || value == "null" ? null : ctx.Resolve(value, typeof(GameObject));
            else
                variable.RawValue = FsmText.Parse(value, FsmText.ValueTypeOf(type));
            fsm.Variables.Add(variable);
        }

        private static void ReadState(Fsm fsm, XElement e, ViewContext ctx)
        {
            FsmState state = new FsmState(Attr(e, "name") ?? "State " + fsm.States.Count);
            string start = Attr(e, "start");
            if (start != null && (bool)FsmText.Parse(start, typeof(bool)) && string.IsNullOrEmpty(fsm.StartState))
                fsm.StartState = state.Name;
            foreach (XElement child in e.Elements())
            {
                if (child.Name.LocalName == "Action")
                    state.ActionData.Add(ReadAction(fsm, child, ctx));
                else if (child.Name.LocalName == "Transition")
                    state.Transitions.Add(new FsmTransition { eventName = Attr(child, "event") ?? "", toState = Attr(child, "to") ?? "" });
                else
                    Debug.LogWarning("PlayMakerFSM " + fsm.Name + ": unknown element " + child.Name.LocalName + " in state " + state.Name);
            }
            fsm.States.Add(state);
        }

        private static FsmActionData ReadAction(Fsm fsm, XElement e, ViewContext ctx)
        {
            string typeName = Attr(e, "type") ?? "";
            Type type = FsmActionBuilder.FindActionType(typeName);
            if (type == null)
                Debug.LogWarning("PlayMakerFSM " + fsm.Name + ": no action class " + typeName);
            FsmActionData data = new FsmActionData { typeName = type != null ? type.FullName : typeName };
            foreach (XAttribute a in e.Attributes())
            {
                if (a.Name.LocalName == "type")
                    continue;
                data.parameters.Add(ReadParam(fsm, type, a.Name.LocalName, a.Value, null, ctx));
            }
            foreach (XElement child in e.Elements())
                data.parameters.Add(ReadParam(fsm, type, child.Name.LocalName, child.HasElements ? null : child.Value, child, ctx));
            return data;
        }

        private static FsmActionParam ReadParam(Fsm fsm, Type actionType, string name, string text, XElement items, ViewContext ctx)
        {
            FsmActionParam p = new FsmActionParam { field = name, text = text ?? "" };
            System.Reflection.FieldInfo f = actionType != null ? FsmActionBuilder.FindField(actionType, name) : null;
            if (actionType != null && f == null)
            {
                Debug.LogWarning("PlayMakerFSM " + fsm.Name + ": " + actionType.Name + " has no field " + name);
                return p;
            }
            if (f == null)
                return p;
            p.field = f.Name;
            Type type = f.FieldType;
            if (type.IsArray)
            {
                p.isArray = true;
                Type element = type.GetElementType();
                if (items == null)
                    return p;
                foreach (XElement item in items.Elements())
                {
                    string itemText = Attr(item, "value") ?? item.Value;
                    p.itemTexts.Add(itemText);
                    p.itemReferences.Add(Reference(element, itemText, ctx));
                }
                return p;
            }
            p.reference = Reference(type, p.text, ctx);
            return p;
        }

        private static Object Reference(Type type, string text, ViewContext ctx)
        {
            if (!FsmActionBuilder.IsReference(type, text))
                return null;
            return ctx.Resolve(text, FsmActionBuilder.ReferenceType(type)) as Object;
        }
    }
}
