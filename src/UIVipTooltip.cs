/*
 * Shows a single shared tooltip for a VIP bonus, held in static fields. OnTooltipStart caches the
 * VIP data and creates the tooltip under the hovered object only if none exists. It then sets the
 * tooltip's panel depth above the enclosing panel, fills in the name and the chance text, and
 * positions it. OnTooltipEnd deactivates the tooltip, which makes OnDisable destroy it and
 * OnDestroy clear the statics. Each new hover therefore builds a fresh instance.
 */
using Marlboro;
using Marlboro.Constants;
using Marlboro.Shop;
using Marlboro.StringTable;
using Marlboro.Vip;
using Marlboro.Xml;
using UnityEngine;

public class UIVipTooltip : MonoBehaviour
{
	[SerializeField] private UILabelHelper skillName;
	[SerializeField] private UILabelHelper skillDesc;

	[SerializeField] private UIWidget _tooltip;
#region Cache
	private static UIVipTooltip _instance = null;
	private static UIPanel _panelCache = null;
    private static UIPanel _parentPanel = null;
    private static VipInfo _vipInfo;
    private static VipData _vipData;
#endregion // Cache

	public static void OnTooltipStart(GameObject Target, VipInfo vipInfo, bool isPlayer)
	{
        if (Target == null || vipInfo == null || vipInfo.data == null)
        {
            return;
        }

        _vipInfo = vipInfo;
        _vipData = vipInfo.data;

		// The parent panel is looked up only when the tooltip is created, which happens once per
		// hover cycle.
		if (_instance == null)
		{
			_parentPanel = NGUITools.FindInParents<UIPanel>(Target);

            _instance = GameObjectUtils.AttatchObject<UIVipTooltip>(Target.transform, (GameObject)Resources.Load(@"Prefabs/UI/UIItems/UIVipTooltip"));
			_panelCache = _instance.GetComponent<UIPanel>();
		}

        if (_instance == null)
        {
            return;
        }


		if(_parentPanel != null)
		{
            // Re-parenting each call keeps the tooltip under the target passed to this call.
            _instance.transform.parent = Target.transform;
			// Ten depth steps above the enclosing panel keep the tooltip drawn over that panel's
			// widgets.
			_panelCache.depth = _parentPanel.depth + 10;
		}

		_instance.skillName.DoRefresh(BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(_vipData.Name));

        // The base rate is shown with the "disabled" text. For the player with an active sponsor
        // staff member, the easy value is added and the "activated" text is used instead; for
        // example, a base of 5 plus 3 shows 8.
        float triggerRate = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.VIP_BASE_RATE);
        string valueText = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("VIPTriggerCondition_Disabled_Value", triggerRate);
        if (isPlayer && StaffManager.instance.IsPlayerStaffOfTypeActive(StaffOptionType.ONAIR_SPONSER))
        {
            triggerRate += Constants.instance.StaffSponsorActiveEasyValue;
            valueText = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("VIPTriggerCondition_Activated_Value", triggerRate);
        }

        // The item description takes two values in order: the total chance from VipManager, then
        // the trigger-rate text built above.
        _instance.skillDesc.DoRefresh(BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(_vipData.ItemDesc, VipManager.instance.GetTotalChance(_vipInfo), valueText));

		UpdatePosition(Target);
	}

	public static void UpdatePosition(GameObject target)
	{
		BoxCollider collider = target.GetComponent<BoxCollider>();
		if(collider != null)
		{
			// With a collider of height 80, the tooltip sits at local y = 40 on the target.
			// Without a collider it sits at the target's origin.
			_instance.transform.localPosition = new Vector3(0, collider.size.y * 0.5f);
		}
		else
		{
			_instance.transform.localPosition = Vector3.zero;
		}

		
		// NGUIMath then moves the tooltip widget itself from that anchor point.
		_instance._tooltip.transform.position = NGUIMath.GetTooltipPosition(_instance._tooltip);
	}

	public static void OnTooltipEnd()
	{
		if(_instance != null)
		{
			// Deactivating triggers OnDisable, which destroys the object at the end of the frame;
			// the instance reference is cleared now so a hover starting in the same frame builds a fresh one.
			_instance.gameObject.SetActive(false);
			_instance = null;
		}
	}

	public void OnDestroy()
	{
        if (_instance != null && _instance != this)
        {
            return;
        }
        _instance = null;
        _panelCache = null;
        _vipInfo = null;
        _vipData = null;
	}

	private void OnDisable()
	{
		GameObject.Destroy(gameObject);
	}
}
