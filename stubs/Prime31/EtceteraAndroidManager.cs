// Stand-in for Prime31's Etcetera plugin: EtceteraAndroidManager (where the native alert's answer arrives: the
// button tapped, or the back key).
using System;

public static class EtceteraAndroidManager
{
    public static event Action<string> alertButtonClickedEvent;
    public static event Action alertCancelledEvent;

    internal static void RaiseAlertButtonClicked(string button)
    {
        if (alertButtonClickedEvent != null)
            alertButtonClickedEvent(button);
    }

    internal static void RaiseAlertCancelled()
    {
        if (alertCancelledEvent != null)
            alertCancelledEvent();
    }
}
