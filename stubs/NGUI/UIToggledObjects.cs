// Stand-in for NGUI: UIToggledObjects (beside a UIToggle: when the toggle changes, the objects of activate are shown
// while it is on and those of deactivate while it is off).
using System.Collections.Generic;
using UnityEngine;

public class UIToggledObjects : MonoBehaviour
{
    public List<GameObject> activate = new List<GameObject>();
    public List<GameObject> deactivate = new List<GameObject>();

    private void Awake()
    {
        UIToggle toggle = GetComponent<UIToggle>();
        if (toggle != null)
            EventDelegate.Add(toggle.onChange, Toggle);
    }

    public void Toggle()
    {
        if (!enabled || UIToggle.current == null)
            return;
        bool on = UIToggle.current.value;
        foreach (GameObject go in activate)
            if (go != null)
                go.SetActive(on);
        foreach (GameObject go in deactivate)
            if (go != null)
                go.SetActive(!on);
    }
}
