// Stand-in for PlayMaker: HutongGames.PlayMaker.UIHint (how the editor shows a field; the hints the project uses).
namespace HutongGames.PlayMaker
{
    public enum UIHint
    {
        None,
        Variable,
        Method
    }
}
