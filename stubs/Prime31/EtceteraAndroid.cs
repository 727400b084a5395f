// Stand-in for Prime31's Etcetera plugin: EtceteraAndroid (the native alert dialog). The dialog is an object on the
// device's screen over the game, its buttons children named by their text: a tap on one answers with that button,
// the back key cancels it. Showing it prints it.
using UnityEngine;
using UnityEngine.StandIn;

public static class EtceteraAndroid
{
    public static void showAlert(string title, string message, string positiveButton)
    {
        showAlert(title, message, positiveButton, null);
    }

    public static void showAlert(string title, string message, string positiveButton, string negativeButton)
    {
        GameObject dialog = new GameObject("AndroidAlert");
        Object.DontDestroyOnLoad(dialog);
        dialog.AddComponent<EtceteraAlert>();
        AddButton(dialog, positiveButton);
        if (!string.IsNullOrEmpty(negativeButton))
            AddButton(dialog, negativeButton);
        Player.Output.WriteLine("alert: " + title + " | " + message + " [" + positiveButton + "]"
            + (string.IsNullOrEmpty(negativeButton) ? "" : " [" + negativeButton + "]"));
    }

    private static void AddButton(GameObject dialog, string text)
    {
        GameObject button = new GameObject(string.IsNullOrEmpty(text) ? "OK" : text);
        button.transform.SetParent(dialog.transform, false);
        button.AddComponent<EtceteraAlertButton>().text = text;
    }
}
