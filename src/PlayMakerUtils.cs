using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class PlayMakerUtils {

    static bool disabledGUI = false;

    /// <summary>
    /// Set global GameObject variable
    /// </summary>
    /// <param name="name">Name of global variable</param>
    /// <param name="val">GameObject value</param>
    public static void SetGlobalVariable(string name, GameObject val) {
        if (PlayMakerGlobals.Instance == null || PlayMakerGlobals.Instance.Variables == null) {
            return;
        }

        FsmGameObject variable = PlayMakerGlobals.Instance.Variables.FindFsmGameObject(name);
        variable.Value = val;
    }

    /// <summary>
    /// Set global Float variable
    /// </summary>
    /// <param name="name">Name of global variable</param>
    /// <param name="val">float value</param>
    public static void SetGlobalVariable(string name, float val) {
        if (PlayMakerGlobals.Instance == null || PlayMakerGlobals.Instance.Variables == null) {
            return;
        }

        FsmFloat variable = PlayMakerGlobals.Instance.Variables.FindFsmFloat(name);
        variable.Value = val;
    }

    /// <summary>
    /// Set global Bool variable
    /// </summary>
    /// <param name="name">Name of global variable</param>
    /// <param name="val">bool value</param>
    public static void SetGlobalVariable(string name, bool val) {
        if (PlayMakerGlobals.Instance == null || PlayMakerGlobals.Instance.Variables == null) {
            return;
        }

        FsmBool variable = PlayMakerGlobals.Instance.Variables.FindFsmBool(name);
        variable.Value = val;
    }

    /// <summary>
    /// Get global GameObject variable
    /// </summary>
    /// <param name="name">Name of global variable</param>
    /// <param name="val">GameObject value</param>
    public static void GetGlobalVariable(string name, out GameObject val) {
        FsmGameObject variable = null;
        if (PlayMakerGlobals.Instance != null && PlayMakerGlobals.Instance.Variables != null) {
            variable = PlayMakerGlobals.Instance.Variables.FindFsmGameObject(name);
        }

        val = (variable != null) ? variable.Value : null;
    }

    /// <summary>
    /// Get global Float variable
    /// </summary>
    /// <param name="name">Name of global variable</param>
    /// <param name="val">Float value</param>
    /// <param name="defaultValue">default value</param>
    public static void GetGlobalVariable(string name, out float val, float defaultValue = 0f) {
        FsmFloat variable = null;
        if (PlayMakerGlobals.Instance != null && PlayMakerGlobals.Instance.Variables != null) {
            variable = PlayMakerGlobals.Instance.Variables.FindFsmFloat(name);
        }

        val = (variable != null) ? variable.Value : defaultValue;
    }

    /// <summary>
    /// Get global Int variable
    /// </summary>
    /// <param name="name">Name of global variable</param>
    /// <param name="val">Int value</param>
    /// <param name="defaultValue">default value</param>
    public static void GetGlobalVariable(string name, out int val, int defaultValue = 0) {
        FsmInt variable = null;
        if (PlayMakerGlobals.Instance != null && PlayMakerGlobals.Instance.Variables != null) {
            variable = PlayMakerGlobals.Instance.Variables.FindFsmInt(name);
        }

        val = (variable != null) ? variable.Value : defaultValue;
    }

    /// <summary>
    /// Get global Bool variable
    /// </summary>
    /// <param name="name">Name of global variable</param>
    /// <param name="val">Bool value</param>
    /// <param name="defaultValue">default value</param>
    public static void GetGlobalVariable(string name, out bool val, bool defaultValue = false) {
        FsmBool variable = null;
        if (PlayMakerGlobals.Instance != null && PlayMakerGlobals.Instance.Variables != null) {
            variable = PlayMakerGlobals.Instance.Variables.FindFsmBool(name);
        }

        val = (variable != null) ? variable.Value : defaultValue;
    }

    /// <summary>
    /// Sets fsm's float variable value
    /// </summary>
    /// <param name="fsm">PlayMakerFSM to set variable</param>
    /// <param name="value">value to apply</param>
    /// <returns>false if failed to find variable</returns>
    public static bool SetVariable(PlayMakerFSM fsm, string name, float value) {
        FsmFloat variable = fsm.FsmVariables.FindFsmFloat(name);
        if (variable == null) {
            return false;
        }

        variable.Value = value;
        return true;
    }

    /// <summary>
    /// Sets fsm's int variable value
    /// </summary>
    /// <param name="fsm">PlayMakerFSM to set variable</param>
    /// <param name="value">value to apply</param>
    /// <returns>false if failed to find variable</returns>
    public static bool SetVariable(PlayMakerFSM fsm, string name, int value) {
		FsmInt variable = fsm.FsmVariables.FindFsmInt(name);
        if (variable == null) {
            return false;
        }

        variable.Value = value;
        return true;
    }
    
    /// <summary>
    /// Sets fsm's string variable value
    /// </summary>
    /// <param name="fsm">PlayMakerFSM to set variable</param>
    /// <param name="value">value to apply</param>
    /// <returns>false if failed to find variable</returns>
    public static bool SetVariable(PlayMakerFSM fsm, string name, string value) {
        FsmString variable = fsm.FsmVariables.FindFsmString(name);
        if (variable == null) {
            return false;
        }

        variable.Value = value;
        return true;
    }

    /// <summary>
    /// Sets fsm's bool variable value
    /// </summary>
    /// <param name="fsm">PlayMakerFSM to set variable</param>
    /// <param name="value">value to apply</param>
    /// <returns>false if failed to find variable</returns>
    public static bool SetVariable(PlayMakerFSM fsm, string name, bool value) {
        FsmBool variable = fsm.FsmVariables.FindFsmBool(name);
        if (variable == null) {
            return false;
        }

        variable.Value = value;
        return true;
    }

    /// <summary>
    /// Sets fsm's GameObject variable value
    /// </summary>
    /// <param name="fsm">PlayMakerFSM to set variable</param>
    /// <param name="value">value to apply</param>
    /// <returns>false if failed to find variable</returns>
    public static bool SetVariable(PlayMakerFSM fsm, string name, GameObject value) {
        FsmGameObject variable = fsm.FsmVariables.FindFsmGameObject(name);
        if (variable == null) {
            return false;
        }

        variable.Value = value;
        return true;
    }

    public static bool GetVariable(PlayMakerFSM fsm, string name, out string value) {
        value = string.Empty;
        FsmString variable = fsm.FsmVariables.FindFsmString(name);
        if (variable == null) {
            return false;
        }

        value = variable.Value;
        return true;
    }

    public static void DisablePlayMakerGUI() {
        if (disabledGUI) {
            return;
        }

        PlayMakerGUI.EnableStateLabels = false;
        SceneManager.sceneLoaded += AutoDestroyPlayMakerGUI;
        disabledGUI = true;
    }

    static void AutoDestroyPlayMakerGUI(Scene arg0, LoadSceneMode arg1) {
        if (PlayMakerGUI.Instance != null) {
            GameObjectUtils.SafeDestroy(PlayMakerGUI.Instance.gameObject);
        }
    }
}
