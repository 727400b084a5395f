// Stand-in for PlayMaker: HutongGames.PlayMaker.ActionCategory (the editor's groups of actions; the categories the project names).
namespace HutongGames.PlayMaker
{
    public enum ActionCategory
    {
        GameObject,
        Tweening
    }
}
