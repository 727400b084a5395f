// Stand-in for PlayMaker: the built-in action Send Message (calls a method by name on the scripts of a GameObject,
// the owner by default, with no argument or one of the given kind; an Enum parameter is the value's name, read as
// the enum the receiving method takes), then finishes.
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class SendMessage : FsmStateAction
    {
        public enum ParameterType
        {
            None,
            String,
            Int,
            Float,
            Bool,
            Enum
        }

        public FsmOwnerDefault gameObject;
        public FsmString functionName;
        public ParameterType parameterType;
        public FsmString parameter;
        public SendMessageOptions options;

        public override void Reset()
        {
            gameObject = null;
            functionName = "";
            parameterType = ParameterType.None;
            parameter = "";
            options = SendMessageOptions.DontRequireReceiver;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go != null && !string.IsNullOrEmpty(functionName.Value))
            {
                if (parameterType == ParameterType.None)
                    go.SendMessage(functionName.Value, options);
                else if (parameterType == ParameterType.Enum)
                    SendEnum(go);
                else
                    go.SendMessage(functionName.Value, FsmText.Parse(parameter.Value, ValueType()), options);
            }
            Finish();
        }

        // The enum value named by the parameter, to each script of the object whose method of that name takes an enum.
        private void SendEnum(GameObject go)
        {
            foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
            {
                foreach (System.Reflection.MethodInfo m in script.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                {
                    System.Reflection.ParameterInfo[] ps = m.GetParameters();
                    if (m.Name == functionName.Value && ps.Length == 1 && ps[0].ParameterType.IsEnum)
                    {
                        try
                        {
                            m.Invoke(script, new object[] { System.Enum.Parse(ps[0].ParameterType, parameter.Value, true) });
                        }
                        catch (System.Reflection.TargetInvocationException e)
                        {
                            Debug.LogException(e.InnerException ?? e);
                        }
                        break;
                    }
                }
            }
        }

        private System.Type ValueType()
        {
            switch (parameterType)
            {
                case ParameterType.Int:
                    return typeof(int);
                case ParameterType.Float:
                    return typeof(float);
                case ParameterType.Bool:
                    return typeof(bool);
                default:
                    return typeof(string);
            }
        }
    }
}
