// Stand-in for PlayMaker: the built-in action Set Int Value (sets a int variable, once or every frame).
namespace HutongGames.PlayMaker.Actions
{
    public class SetIntValue : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmInt intVariable;
        public FsmInt intValue;
        public bool everyFrame;

        public override void Reset()
        {
            intVariable = null;
            intValue = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            intVariable.Value = intValue.Value;
            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            intVariable.Value = intValue.Value;
        }
    }
}
