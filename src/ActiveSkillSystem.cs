/*
 * Keeps a character's active skills indexed three ways and picks one at random per control type.
 * Add computes each skill's trigger chance once from its ability levels, then files the skill
 * under its Skill_Param name and its control type. Remove undoes those three entries. Random rolls
 * each skill's stored chance plus an option bonus of the character to gather candidates. When the
 * VIP power-up option is active, it takes every skill instead. It then picks one candidate
 * uniformly. A stored chance reflects the ability levels at the time of Add.
 */
using Evdebex.Skill;
using Marlboro.Xml;
using System.Collections.Generic;
using UnityEngine;

public class ActiveSkillSystem
{
    private Character target;
    private Dictionary<BaseSkillItem, float> chances = new Dictionary<BaseSkillItem, float>();    // 각 스킬에 대한 발동 확률
    private Dictionary<SkillControlType, List<BaseSkillItem>> controlTable = new Dictionary<SkillControlType, List<BaseSkillItem>>();
    /// <summary>
    /// Keyed by Skill_Param. A second skill with the same Skill_Param replaces the first here,
    /// while both stay in controlTable.
    /// </summary>
    private Dictionary<string, BaseSkillItem> nameTable = new Dictionary<string, BaseSkillItem>();
    /// <summary>
    /// Reused scratch list for Random's candidates, cleared after each pick.
    /// </summary>
    private List<BaseSkillItem> tempList = new List<BaseSkillItem>();

    public ActiveSkillSystem(Character target)
    {
        this.target = target;
    }

    private bool IgnoreChance
    {
        get
        {
            // True only with a target whose VIP power-up option is active; then Random skips the
            // chance rolls.
            return target != null && target.CheckVIPOptionActivated(VIPOptionSystem.abilityType.powerUp) == true;
        }
    }

    public void Add(BaseSkillItem skill)
    {
        SkillItemData item = skill.data;

        // 각 스킬에 대해 발동 확률을 초기화 한다.
        chances[skill] = GetExecuteChance(skill);

        nameTable[item.Skill_Param] = skill;
        List<BaseSkillItem> skills = Get(item.Control);

        if (skills != null)
            skills.Add(skill);
    }

    public void Remove(BaseSkillItem skill)
    {
        SkillItemData item = skill.data;

        // Removing by name drops whatever skill currently holds that name, even one that replaced
        // this skill.
        chances.Remove(skill);
        nameTable.Remove(item.Skill_Param);
        List<BaseSkillItem> skills = Get(item.Control);

        if (skills != null)
            skills.Remove(skill);
    }

    /// <summary> 모든 액티브 스킬을 제거한다. </summary>
    public void Clear()
    {
        // Clearing controlTable drops the lists themselves; Get rebuilds them on demand.
        chances.Clear();
        controlTable.Clear();
        nameTable.Clear();
    }

    /// <summary>
    /// Never returns null: a control type not yet seen gets a new empty list stored in
    /// controlTable, even when called from Remove or Random.
    /// </summary>
    private List<BaseSkillItem> Get(SkillControlType control)
    {
        List<BaseSkillItem> list = null;

        if (!controlTable.TryGetValue(control, out list))
        {
            list = new List<BaseSkillItem>();
            controlTable[control] = list;
        }

        return list;
    }

    /// <summary> 스킬에 대한 발동 확률을 구한다. </summary>
    private float GetExecuteChance(BaseSkillItem skill)
    {
        // Sums the chance of each ability at the skill's current level. Example: abilities giving
        // 0.05 and 0.10 yield 0.15. A skill with no abilities gets 0.
        float chance = 0f;
        SkillItemData skillItem = skill.data;

        foreach (int w in skillItem.Abilities)
        {
            // w : 스킬에 명시된 ability id
            int level = skill.GetAbilityLevel(w);
            SkillAbilityItemData ability = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillAbilityItemData(w, level);
            chance += GameLogicFunc.CalcExecuteChance(ability);
        }

        return chance;
    }

    public BaseSkillItem Find(string attackName)
    {
        BaseSkillItem skill = null;
        if (nameTable != null)
            nameTable.TryGetValue(attackName, out skill);

        return skill;
    }

    /// <summary>
    /// Only Jab, Hook and Uppercut map to attack types; any other control passes Invalid to the
    /// option bonus calculation.
    /// </summary>
    private SkillAttackType ConvertTo(SkillControlType control)
    {
        switch (control)
        {
            case SkillControlType.Jab: return SkillAttackType.Jab;
            case SkillControlType.Hook: return SkillAttackType.Hook;
            case SkillControlType.Uppercut: return SkillAttackType.Uppercut;
            default: return SkillAttackType.Invalid;
        }
    }

    /// <summary> 해당 컨트롤 타입에 사용 가능한 스킬 중 하나의 스킬을 선택한다. <br/>
    /// 고를 수 있는 후보 스킬이 없을 수 도 있기 때문에, 반환값이 null 일 수 있다.</summary>
    public BaseSkillItem Random(SkillControlType control)
    {
        List<BaseSkillItem> skills = Get(control);

        if (skills == null || skills.Count == 0)
            return null;

        List<BaseSkillItem> candidates = null;

        if (IgnoreChance)
            candidates = skills;
        else
        {
            candidates = tempList;
            SkillAttackType attackType = ConvertTo(control);
            // The bonus b is computed once per call and added to every skill's stored chance.
            float b = GameLogicFunc.Option.CalcSkillAppearChance(target, attackType);

            foreach (BaseSkillItem skill in skills)
            {
                float c = 0f;
                chances.TryGetValue(skill, out c);

                // Example: a stored chance of 0.2 plus a bonus of 0.1 gives 0.3, and Random01 on
                // 0.3 decides whether the skill joins the candidates.
                float rand = c + b;
                if (rand.Random01())
                    candidates.Add(skill);
            }
        }

        // candidates 가 비었을 수 있다.
        if (candidates == null || candidates.Count == 0)
            return null;

        //   candidate : 후보list
        int index = UnityEngine.Random.Range(0, candidates.Count);
        BaseSkillItem selected = candidates[index];

        // Cleared after reading the pick, so the next call starts empty. On the IgnoreChance path
        // this clears only the unused scratch list, not the skills.
        tempList.Clear();

        return selected;
    }
}
