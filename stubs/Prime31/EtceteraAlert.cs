// Stand-in for Prime31's Etcetera plugin: the native alert dialog on the screen (the back key cancels it).
using UnityEngine;

internal sealed class EtceteraAlert : MonoBehaviour
{
    private bool answered;

    internal void Answer(string button)
    {
        if (answered)
            return;
        answered = true;
        Destroy(gameObject);
        if (button == null)
            EtceteraAndroidManager.RaiseAlertCancelled();
        else
            EtceteraAndroidManager.RaiseAlertButtonClicked(button);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Answer(null);
    }
}
