// Stand-in for the Facebook SDK: Facebook.Unity.HideUnityDelegate (called when an SDK dialog hides or shows the game).
namespace Facebook.Unity
{
    public delegate void HideUnityDelegate(bool isUnityShown);
}
