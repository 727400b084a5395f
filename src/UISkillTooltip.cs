/*
 * Shows a single shared skill tooltip attached to a target object. OnTooltipStart does nothing
 * while a skill id is pending or when the skill has no data. On first use it creates the tooltip
 * from a prefab under the target. It then raises the tooltip's panel depth above the target's
 * parent panel, fills the name and description, and positions it through UpdatePosition.
 * OnTooltipEnd hides the tooltip, and disabling destroys it. OnDestroy then resets the static
 * state so the next OnTooltipStart can run.
 */
using System.Collections.Generic;
using Marlboro;
using Evdebex.Skill;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;

public class UISkillTooltip : MonoBehaviour
{
    /* Unity Object */

    [SerializeField]
    private UILabelHelper skillName;

    [SerializeField]
    private UILabelHelper skillDesc;

    [SerializeField]
    private UIWidget _tooltip;

	/* Static Members */

	static private UISkillTooltip _instance;

	static private UIPanel _panelCache;

	static private UIPanel _parentPanel;

	// load하려는 스킬 id
	static int _curSkillId = -1;


	static public void OnTooltipStart(GameObject Target, int skill_id)
	{
		// _curSkillId stays set until OnDestroy resets it to -1, so a second start is ignored
		// until the shown tooltip has been destroyed.
		if (Target == null || _curSkillId != -1)
			return;

		SkillItemData skillData = MonoSingleton<SkillManager>.instance.GetSkillItemData(skill_id);
		if (skillData == null)
			return;

		_curSkillId = skill_id;

		if (_instance == null)
		{
			_parentPanel = NGUITools.FindInParents<UIPanel>(Target);

            _instance = GameObjectUtils.AttatchObject<UISkillTooltip>(Target.transform, Resources.Load("Prefabs/UI/UIItems/UISkillToolTip") as GameObject);

			_panelCache = _instance.GetComponent<UIPanel>();
		}

		// instance가 없으면 종료
		if ( _instance == null )
			return;


		// 부모 패널보다 높은 depth
		if ( _parentPanel != null )
		{
			_instance.transform.parent = Target.transform;

			// The tooltip must draw above its surroundings. For example, a parent panel at depth 5
			// gives the tooltip depth 15.
			_panelCache.depth = _parentPanel.depth + 10;
		}

		// 툴팁에 스킬 이름과 설명 넣기
		_instance.skillName.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetSkillName(skill_id));
		_instance.skillDesc.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetSkillDesc(skill_id));

		UpdatePosition(Target);
	}


	/// <summary>
	/// Needs _instance to be set by OnTooltipStart. The local position is relative to the target,
	/// because the tooltip is parented under it.
	/// </summary>
	static public void UpdatePosition( GameObject target )
	{
		BoxCollider box = target.GetComponent<BoxCollider>();
		// Lifts the tooltip by half the collider height. For example, a box size.y of 80 places it
		// at local y 40.
		if (box != null)
			_instance.transform.localPosition = new Vector3(0.0f, box.size.y * 0.5f);
		else
			_instance.transform.localPosition = Vector3.zero;

		_instance._tooltip.transform.position = NGUIMath.GetTooltipPosition( _instance._tooltip );
	}


    static public void OnTooltipEnd()
    {
		if (_instance != null)
		{
			// Deactivating runs OnDisable, which destroys the object. Because _instance is already
			// null when OnDestroy runs, OnDestroy resets the statics.
			_instance.gameObject.SetActive(false);
			_instance = null;
		}
    }

    public void OnDestroy()
    {
        // A tooltip that is not the current one returns here, so its destruction leaves a live
        // tooltip's state untouched.
        if (_instance != null && _instance != this)
            return;
        _instance = null;
		_panelCache = null;
		_curSkillId = -1;
    }

    private void OnDisable()
    {
        Destroy(this.gameObject);
    }
}
