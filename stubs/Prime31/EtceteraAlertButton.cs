// Stand-in for Prime31's Etcetera plugin: a button of the native alert dialog (a tap answers with its text).
using UnityEngine;

internal sealed class EtceteraAlertButton : MonoBehaviour
{
    public string text;

    private void OnClick()
    {
        EtceteraAlert dialog = GetComponentInParent<EtceteraAlert>();
        if (dialog != null)
            dialog.Answer(text);
    }
}
