// Stand-in for the Unity engine: a plugin's native dialog over the game (its own window, not the game's). While one is
// on the screen the device's back key goes to it (the last one shown), not to the game behind it.
namespace UnityEngine.StandIn
{
    public abstract class NativeDialog : MonoBehaviour
    {
        // The back key on this dialog.
        protected abstract void OnBackKey();

        // The back key: to the dialog on top, if any; false when none is on the screen.
        internal static bool Back()
        {
            NativeDialog top = null;
            foreach (GameObject go in World.LiveObjects())
            {
                NativeDialog dialog = go.activeInHierarchy && !go.destroyed ? go.GetComponent<NativeDialog>() : null;
                if (dialog != null)
                    top = dialog;
            }
            if (top == null)
                return false;
            top.OnBackKey();
            return true;
        }
    }
}
