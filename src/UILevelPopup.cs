/*
 * Shows a level notice whose message and level text arrive as ready-made strings in the intent. A
 * missing key leaves that label as set in the prefab, and OK only runs the base handling.
 */
using UnityEngine;

public class UILevelPopup : UIPopupActivity 
{
    [SerializeField] UILabel _contents;
    [SerializeField] UILabel _level;
    [SerializeField] GameObject _btnOK;

    public override void OnCreate(Intent it)
    {
        if (it != null)
        {
            if (it.Contains("CONTENTS"))
            {
                _contents.text = (string)it["CONTENTS"];
            }

            if (it.Contains("LEVEL"))
            {
                _level.text = (string)it["LEVEL"];
            }            
        }

    }

    public override void OnClose()
    {
    }

    public override void OnUpdate()
    {
    }

    public override void OnOK()
    {
        base.OnOK();
    }

}
