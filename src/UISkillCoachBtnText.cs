/*
 * Sets the text of the assigned label; _label has to be assigned in the inspector.
 */
using UnityEngine;

public class UISkillCoachBtnText : MonoBehaviour
{
    [SerializeField]
    private UILabel _label;

    public void SetText(string str)
    {
        _label.text = str;
    }
}
