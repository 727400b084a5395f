/*
 * Wraps one rarity filter toggle. It passes its toggle and its rarity to a caller's callback, and
 * it lets the caller set or read the toggle.
 */
using Marlboro.GameItem;
using UnityEngine;

public class UIGearRaritySelectButton : MonoBehaviour
{
    [SerializeField] private UIToggle toggle;
    [SerializeField] private Rarity rarity;

    public delegate void OnToggleSelectRarity(UIToggle toggle, Rarity rarity);
    public void ToggleSelectRarity(OnToggleSelectRarity callback)
    {
        if(callback != null )
            callback(toggle, rarity);
    }

    public void SetToggle(bool value)
    {
        toggle.value = value;
    }

    public bool GetToggle()
    {
        return toggle.value;
    }
}
