// Stand-in for PlayMaker: the built-in action Set String Value (sets a string variable, once or every frame).
namespace HutongGames.PlayMaker.Actions
{
    public class SetStringValue : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmString stringVariable;
        public FsmString stringValue;
        public bool everyFrame;

        public override void Reset()
        {
            stringVariable = null;
            stringValue = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            stringVariable.Value = stringValue.Value;
            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            stringVariable.Value = stringValue.Value;
        }
    }
}
