// Stand-in for PlayMaker: the built-in action Send Message (calls a method by name on the scripts of a GameObject,
// the owner by default, with no argument or one of the given kind), then finishes.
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
            Bool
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
                else
                    go.SendMessage(functionName.Value, FsmText.Parse(parameter.Value, ValueType()), options);
            }
            Finish();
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
