/*
 * Shows one shared tooltip for a glove option, held in static fields. The first press loads the
 * prefab from Resources under the target. Each press then fills the tooltip from the option and
 * places it above the target's collider. OnTooltipEnd deactivates it, OnDisable destroys it, and
 * OnDestroy clears the statics, so the next press loads a fresh instance.
 */
using System.Collections.Generic;
using UnityEngine;
using Marlboro.Xml;
using Marlboro.StringTable;
using Marlboro.GameItem;

public class UIGloveOptionTooltip : MonoBehaviour
{
    [SerializeField]
    private UILabelHelper _optionNameLabel;

    [SerializeField]
    private UILabelHelper _optionDescLabel;

    [SerializeField]
    protected UISprite _SpriteIcon;

    [SerializeField]
    private UIWidget _tooltip;

    /// <summary>
    /// The static fields are shared by every caller, so only one of these tooltips exists at a
    /// time.
    /// </summary>
    static GearOption _gloveOption;
    static UIGloveOptionTooltip _instance;
    static UIPanel _panelCache;
    static UIPanel _parentPanel;

    public static void OnTooltipStart(GameObject Target, GearOption gloveOption)
    {
        if (Target == null || gloveOption == null)
        {
            return;
        }

        _gloveOption = gloveOption;

        // The parent panel is looked up only when a new instance is created.
        if (_instance == null)
        {
            _parentPanel = NGUITools.FindInParents<UIPanel>(Target);
            _instance = GameObjectUtils.AttatchObject<UIGloveOptionTooltip>(Target.transform, Resources.Load("Prefabs/UI/UIItems/UIGloveOptionTooltip") as GameObject);
            _panelCache = _instance.GetComponent<UIPanel>();
        }
        if(_instance == null)
        {
            return;
        }
        // Moves the tooltip under the current target and gives it a depth 10 above the parent
        // panel's, so it draws over that panel.
        if (_parentPanel != null)
        {
            _instance.transform.parent = Target.transform;
            _panelCache.depth = _parentPanel.depth + 10;
        }

        _instance.Set(_gloveOption);

        UpdatePosition(Target);
    }

    /// <summary>
    /// Null options are ignored; the labels and sprite are expected to be assigned.
    /// </summary>
    public void Set(GearOption option)
    {
        if (option == null)
        {
            return;
        }
        _optionNameLabel.DoRefresh(GearOptionTable.GetOptionName(option.Type, option.Param));
        _optionDescLabel.DoRefresh(BaseTable<LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem(option.StringID));
        _SpriteIcon.spriteName = GearOptionTable.GetRarityIconName(option.Rarity);
    }

    /// <summary>
    /// Needs _instance to be set. A collider height of 80 gives a local y of 40, placing the
    /// tooltip at the top edge. NGUIMath then adjusts the widget's world position.
    /// </summary>
    public static void UpdatePosition(GameObject target)
    {
        BoxCollider collider = target.GetComponent<BoxCollider>();
        if (collider != null)
        {            
            _instance.transform.localPosition = new Vector3(0, collider.size.y * 0.5f);
        }
        else
        {            
            _instance.transform.localPosition = Vector3.zero;
        }
        _instance._tooltip.transform.position = NGUIMath.GetTooltipPosition(_instance._tooltip);
    }

    /// <summary>
    /// Deactivating sets off OnDisable, which destroys the object, so each press and release pair
    /// creates and removes one instance.
    /// </summary>
    public static void OnTooltipEnd()
    {
        if (_instance != null)
        {
            _instance.gameObject.SetActive(false);
            _instance = null;
        }
    }

    /// <summary>
    /// _parentPanel is not cleared here, but it is looked up again whenever _instance is null.
    /// </summary>
    public void OnDestroy()
    {        
        if (_instance != null && _instance != this)
        {
            return;
        }
        _instance = null;
        _panelCache = null;
        _gloveOption = null;            
    }

    void OnDisable()
    {        
        Destroy(gameObject);
    }
}
