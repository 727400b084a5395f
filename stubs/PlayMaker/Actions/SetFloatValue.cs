// Stand-in for PlayMaker: the built-in action Set Float Value (sets a float variable, once or every frame).
namespace HutongGames.PlayMaker.Actions
{
    public class SetFloatValue : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmFloat floatVariable;
        public FsmFloat floatValue;
        public bool everyFrame;

        public override void Reset()
        {
            floatVariable = null;
            floatValue = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            floatVariable.Value = floatValue.Value;
            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            floatVariable.Value = floatValue.Value;
        }
    }
}
