// Stand-in for PlayMaker: HutongGames.PlayMaker.OwnerDefaultOption (an action's target: the state machine's owner, or
// a given GameObject).
namespace HutongGames.PlayMaker
{
    public enum OwnerDefaultOption
    {
        UseOwner,
        SpecifyGameObject
    }
}
