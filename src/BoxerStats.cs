/*
 * Keeps one character's stat levels from several sources and folds them into one cached level per
 * StatType, along with HP and base attack damage. Setters for training, extra, NPC stat-down, temp
 * and scaling inputs only mark the cache dirty. The next read through a public getter runs
 * Validate, which rebuilds everything in a fixed order. Max levels come from CommonLogicFunc plus
 * the glove bonus, and an arcade NPC gets INFINITE_MAX_LEVEL as its base max instead. Gear option
 * values, special extra levels and stance synergies sit in separate maps that Validate never
 * reads, so changing them does not mark the cache dirty.
 */
using System.Collections.Generic;
using Marlboro;
using Marlboro.Common;
using Marlboro.GameItem;
using Marlboro.Security;
using Evdebex.Skill;
using Marlboro.Stat;
using Marlboro.Xml;
using UnityEngine;

[System.Serializable]
public class BoxerStats
{
    /// <summary>
    /// Floor for every clamp of training, temp, stat-down and summed levels, and the fallback
    /// returned for an unreadable stat index.
    /// </summary>
    public static readonly ev_int MIN_LEVEL = 0;
    /// <summary>
    /// Only used negated, as the floor (-99) for stored extra levels.
    /// </summary>
    public static readonly ev_int MAX_LEVEL = 99;

    /// <summary>
    /// Replaces CommonLogicFunc's base max level when IsAracdeNpc is true.
    /// </summary>
    public static readonly int INFINITE_MAX_LEVEL = 999;

    /// <summary>
    /// Length of the levels array; slot i holds the level of (StatType)i.
    /// </summary>
    public static int StatTypeCount = EnumUtil<StatType>.Instance.EnumCount;

    /// <summary>
    /// Read only by IsAracdeNpc, to tell the player apart from an NPC.
    /// </summary>
    protected Character target;

    /// <summary>
    /// Starts true so the first getter call builds levels, HP and attack damages before anything is
    /// read.
    /// </summary>
    protected bool dirty = true;

    protected ev_int _HP;

    /// <summary>
    /// Kept in step with _HP by the HP setter, so reading inverseHP never divides.
    /// </summary>
    private ev_float _inverseHP;

    /// <summary>
    /// When set, Validate keeps the HP that SetData copied from NPC data instead of computing it
    /// from the HEALTH level.
    /// </summary>
    protected bool _DontCalcHP;

    protected float _DownLossRatio;

    protected ev_int _TrainingLevelSum;

    protected ev_int _ExtraLevelSum;

    /// <summary>
    /// Base damage per attack, filled by UpdateAttackDamages and read at index (AttackType - 1).
    /// </summary>
    protected ev_int[] _AttackDamages;

    /// <summary>
    /// Final per-stat levels, replaced with a new array on each Validate and null until the first
    /// one.
    /// </summary>
    protected ev_int[] levels;

    /// <summary>
    /// Base levels, each clamped to the base max without the glove bonus.
    /// </summary>
    protected Dictionary<StatType, ev_int> trainingLevels = new Dictionary<StatType, ev_int>();

    /// <summary>
    /// Signed bonuses that can go down to -MAX_LEVEL; Validate may shrink an entry to the glove
    /// max.
    /// </summary>
    protected Dictionary<StatType, ev_int> extraLevels = new Dictionary<StatType, ev_int>();

    public Dictionary<StatType, ev_int> statDownLevels = new Dictionary<StatType, ev_int>();

    private Dictionary<GearOptionType, Dictionary<int, float>> gearOptions = new Dictionary<GearOptionType, Dictionary<int, float>>();

    /// <summary>
    /// Levels added after stat-downs; they raise the final levels but are left out of both sums.
    /// </summary>
    protected Dictionary<StatType, ev_int> tempLevels = new Dictionary<StatType, ev_int>();

    protected Dictionary<GearOptionType, ev_int> specialExtraLevels = new Dictionary<GearOptionType, ev_int>();

    protected Dictionary<GearOptionType, Dictionary<string, Dictionary<SkillAttackType, ev_int>>> stanceLevels = new Dictionary<GearOptionType, Dictionary<string, Dictionary<SkillAttackType, ev_int>>>();

    /// <summary>
    /// Per-stat multipliers that Validate applies after all clamping.
    /// </summary>
    protected Dictionary<StatType, ev_float> scalingValues = new Dictionary<StatType, ev_float>();

    /// <summary>
    /// Getter validates first when dirty. The private setter also stores the reciprocal for
    /// inverseHP.
    /// </summary>
    public int HP
    {
        get
        {
            if (dirty)
            {
                Validate();
            }
            return (int)_HP;
        }
        private set
        {
            _HP = value;
            _inverseHP = 1.0f / value;
        }
    }

    public float inverseHP
    {
        get
        {
            if (dirty)
            {
                Validate();
            }
            return (float)_inverseHP;
        }
    }

    public float downReducePercent
    {
        get
        {
            if (dirty)
            {
                Validate();
            }
            return _DownLossRatio;
        }
        private set
        {
            // Values outside 0 to 100 are clamped, so 150 is stored as 100.
            _DownLossRatio = Mathf.Clamp(value, 0f, 100f);
        }
    }

    public int trainingLevelSum
    {
        get
        {
            if (dirty)
            {
                Validate();
            }
            return (int)_TrainingLevelSum;
        }
        private set
        {
            _TrainingLevelSum = value;
        }
    }

    public int extraLevelSum
    {
        get
        {
            if (dirty)
            {
                Validate();
            }
            return (int)_ExtraLevelSum;
        }
        private set
        {
            _ExtraLevelSum = value;
        }
    }
    /// <summary>
    /// Each getter validates on its own. Both sums count the change actually applied after
    /// clamping, not the raw stored amounts.
    /// </summary>
    public int levelTotal
    {
        get
        {
            return trainingLevelSum + extraLevelSum;
        }
    }

    public BoxerStats(Character _target)
    {
        this.target = _target;
    }

    public int GetStatLevel(StatType type)
    {
        if (dirty)
        {
            Validate();
        }
        return _GetStatLevel(type);
    }

    /// <summary>
    /// Reads the cache without validating; Validate and UpdateAttackDamages call it mid-rebuild. It
    /// falls back to MIN_LEVEL when levels is null or the index fails the range check.
    /// </summary>
    private int _GetStatLevel(StatType type)
    {
        int num = (int)type;
        if (levels == null || num < 0 || num > levels.Length)
        {
            return (int)MIN_LEVEL;
        }

        return (int)levels[num];
    }

    /// <summary>
    /// True only while a GameManager exists, one of the three arcade modes is active and target is
    /// not the player.
    /// </summary>
    protected bool IsAracdeNpc ()
    {
        return (MonoSingleton<GameManager>.available && (MonoSingleton<GameManager>.instance.CheckGameMode(GameType.ArcadeWorldMap) || MonoSingleton<GameManager>.instance.CheckGameMode(GameType.ArcadeExhibitionMode) || MonoSingleton<GameManager>.instance.CheckGameMode(GameType.ArcadeFightMode))) && !GameManager.IsPlayer(target);
    }

    /// <summary>
    /// Base max plus glove max. If GetMaxStatLevel gave 50 and GetMaxGloveStatLevel gave 10, the
    /// result would be 60, or 999 + 10 = 1009 for an arcade NPC.
    /// </summary>
    public int GetTotalMaxStatLevel(StatType type)
    {
        int maxLevel = IsAracdeNpc() ? INFINITE_MAX_LEVEL : CommonLogicFunc.GetMaxStatLevel(type);
        return maxLevel + CommonLogicFunc.GetMaxGloveStatLevel(type);
    }

    public int GetTrainingLevel(StatType type)
    {
        ev_int result = MIN_LEVEL;
        trainingLevels.TryGetValue(type, out result);
        return result;
    }

    /// <summary>
    /// Replaces the stored value instead of adding to it. The clamp uses the base max without the
    /// glove bonus, unlike temp and stat-down levels.
    /// </summary>
    public void SetTrainingLevel(StatType type, int level)
    {
        var maxLevel = IsAracdeNpc() ? INFINITE_MAX_LEVEL : CommonLogicFunc.GetMaxStatLevel(type);
        ev_int newValue = (ev_int)Mathf.Clamp(level, (int)MIN_LEVEL, maxLevel);
        newValue.customMessage = string.Format("[TrainingLevel] StatType : {0}", type.ToString());
        trainingLevels[type] = newValue;
        dirty = true;
    }

    public int GetExtraLevel(StatType type)
    {
        ev_int result = MIN_LEVEL;
        extraLevels.TryGetValue(type, out result);
        return result;
    }

    public void AddExtraLevel(StatType type, int level)
    {
        ev_int value = MIN_LEVEL;
        extraLevels.TryGetValue(type, out value);
        // Accumulates a signed amount. For example, a stored 5 plus -10 gives -5; Validate then
        // keeps the final level at or above MIN_LEVEL.
        extraLevels[type] = Mathf.Clamp(level + value, -(int)MAX_LEVEL, GetTotalMaxStatLevel(type));
        dirty = true;
    }

    /// <summary>
    /// Adds the same amount to every listed type and marks dirty once at the end.
    /// </summary>
    public void AddExtraLevel(StatType[] type, int level)
    {
        ev_int value = MIN_LEVEL;
        for (int i = 0; i < type.Length; i++)
        {
            extraLevels.TryGetValue(type[i], out value);
            extraLevels[type[i]] = Mathf.Clamp(level + value, -(int)MAX_LEVEL, GetTotalMaxStatLevel(type[i]));
        }

        dirty = true;
    }

    /// <summary>
    /// Subtracts instead of clearing: a stored 8 with level 3 becomes 5, within the same clamp as
    /// AddExtraLevel.
    /// </summary>
    public void ResetExtraLevel(StatType type, int level)
    {
        ev_int value = MIN_LEVEL;
        extraLevels.TryGetValue(type, out value);
        extraLevels[type] = Mathf.Clamp(value - level, -(int)MAX_LEVEL, GetTotalMaxStatLevel(type));
        dirty = true;
    }

    /// <summary>
    /// Only marks dirty when an entry was actually removed.
    /// </summary>
    public void ResetExtraLevel(StatType type)
    {
        if (!extraLevels.ContainsKey(type))
        {
            return;
        }
        extraLevels.Remove(type);
        dirty = true;
    }

    public void ResetExtraLevel()
    {
        extraLevels.Clear();
        dirty = true;
    }

    public void ResetNpcStatDownLevel()
    {
        statDownLevels.Clear();
        dirty = true;
    }

    /// <summary>
    /// Accumulates a reduction floored at MIN_LEVEL, so each entry stays non-negative; Validate
    /// subtracts it from the final level.
    /// </summary>
    public void AddNpcStatDownLevel(StatType type, int level)
    {
        ev_int value = MIN_LEVEL;
        if (statDownLevels.ContainsKey(type))
        {
            statDownLevels.TryGetValue(type, out value);
            statDownLevels[type] = Mathf.Clamp(level + value, (int)MIN_LEVEL, GetTotalMaxStatLevel(type));
        }
        else
        {
            statDownLevels.Add(type, Mathf.Clamp(level + value, (int)MIN_LEVEL, GetTotalMaxStatLevel(type)));
        }
        dirty = true;
    }

    public void AddNpcStatDownLevel(StatType[] type, int level)
    {
        ev_int value = MIN_LEVEL;
        for (int i = 0; i < type.Length; i++)
        {
            // Reset for each type, so a type with no entry starts from MIN_LEVEL rather than the
            // previous type's amount.
            value = MIN_LEVEL;
            if (statDownLevels.ContainsKey(type[i]))
            {
                statDownLevels.TryGetValue(type[i], out value);
                statDownLevels[type[i]] = Mathf.Clamp(level + value, (int)MIN_LEVEL, GetTotalMaxStatLevel(type[i]));
            }
            else
            {
                statDownLevels.Add(type[i], Mathf.Clamp(level + value, (int)MIN_LEVEL, GetTotalMaxStatLevel(type[i])));
            }
        }

        dirty = true;
    }



    /// <summary>
    /// Replaces the temp level, clamped to the full max including the glove bonus.
    /// </summary>
    public void SetTempLevel(StatType type, int level)
    {
        ev_int newValue = Mathf.Clamp(level, (int)MIN_LEVEL, GetTotalMaxStatLevel(type));
        newValue.customMessage = string.Format("[TempLevel] StatType : {0}", type.ToString());

        tempLevels[type] = newValue;
        dirty = true;
    }

    public void ResetTempLevel()
    {
        tempLevels.Clear();
        dirty = true;
    }

    /// <summary>
    /// Adds without clamping and leaves dirty untouched, because Validate does not read these
    /// values.
    /// </summary>
    public void AddSpecialExtraLevel(GearOptionType type, int value)
    {
        int a = GetSpecialExtraLevel(type);
        this.specialExtraLevels[type] = (a + value);


    }

    public int GetSpecialExtraLevel(GearOptionType type)
    {
        ev_int ret = 0;
        if (this.specialExtraLevels != null)
        {
            this.specialExtraLevels.TryGetValue(type, out ret);
        }

        return ret;
    }

    public void ResetSpecialExtraLevel()
    {
        specialExtraLevels.Clear();
    }

    /// <summary>
    /// Nested map: option type, then special character name, then attack type. Missing levels are
    /// created, and an existing value is increased by value.
    /// </summary>
    public void AddStanceSkillSynergy(GearOptionType type,string SkillSpecialCharacter, SkillAttackType attackType, int value)
    {

        Dictionary<SkillAttackType, ev_int> dicAttackValue;
        Dictionary<string, Dictionary<SkillAttackType, ev_int>> dicAtName;
        if (this.stanceLevels.ContainsKey(type))
        {
            if (this.stanceLevels[type].ContainsKey(SkillSpecialCharacter))
            {
                if (this.stanceLevels[type][SkillSpecialCharacter].ContainsKey(attackType))
                {
                    this.stanceLevels[type][SkillSpecialCharacter][attackType] += value;
                }
                else
                {
                    stanceLevels[type][SkillSpecialCharacter].Add(attackType, value);
                }
            }
            else
            {
                dicAttackValue = new Dictionary<SkillAttackType, ev_int>();
                dicAttackValue.Add(attackType, value);
                stanceLevels[type].Add(SkillSpecialCharacter, dicAttackValue);
            }
        }
        else
        {
            dicAtName = new Dictionary<string, Dictionary<SkillAttackType, ev_int>>();
            dicAttackValue = new Dictionary<SkillAttackType, ev_int>();
            dicAttackValue.Add(attackType, value);
            dicAtName.Add(SkillSpecialCharacter, dicAttackValue);
            stanceLevels.Add(type, dicAtName);
        }
    }

    /// <summary>
    /// Turns the name into a hitter or target option type. A name matching none of the four keeps
    /// default(GearOptionType) as the key. It returns 0 when any level of the lookup is missing.
    /// </summary>
    public int GetStanceSkillSynergy(bool hitter, string SkillSpecialCharacter,SkillAttackType attackType)
    {
        GearOptionType opType = default(GearOptionType);
        SkillTable skillTable = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance;
        if ((SkillSpecialCharacter.CompareTo(skillTable.COUNTERMASTER)==0 ) )
        {
            opType = hitter? GearOptionType.STANCE_JAB_COUNTERMASTER_HITTER :GearOptionType.STANCE_JAB_COUNTERMASTER_TARGET;
            
        }
        else if((SkillSpecialCharacter.CompareTo(skillTable.LUCKYPUNCH) == 0))
        {
            opType = hitter ? GearOptionType.STANCE_HOOK_LUCKYPUNCH_HITTER : GearOptionType.STANCE_HOOK_LUCKYPUNCH_TARGET;
        }
        else if((SkillSpecialCharacter.CompareTo(skillTable.GROGGYHUNT) == 0))
        {
            opType = hitter ? GearOptionType.STANCE_HOOK_GROGGYHUNT_HITTER : GearOptionType.STANCE_HOOK_GROGGYHUNT_TARGET;
        }
        else if((SkillSpecialCharacter.CompareTo(skillTable.STAMANABURNING)==0))
        {
            opType = hitter ? GearOptionType.STANCE_UPPERCUT_STAMANABURNING_HITTER : GearOptionType.STANCE_UPPERCUT_STAMANABURNING_TARGET;
        }

        if (stanceLevels.ContainsKey(opType) && stanceLevels[opType].ContainsKey(SkillSpecialCharacter) && stanceLevels[opType][SkillSpecialCharacter].ContainsKey(attackType))
        {

            
            return stanceLevels[opType][SkillSpecialCharacter][attackType];
        }
        else
        {
            return 0;
        }
    }

    public void ResetStanceSkillDamage()
    {
        stanceLevels.Clear();
    }

    /// <summary>
    /// Sums repeated additions under the same option type and key.
    /// </summary>
    public void AddOptionValue(GearOptionType type, int optionKey, float optionValue)
    {
        Dictionary<int, float> dic = null;
        if (!this.gearOptions.TryGetValue(type, out dic))
        {
            dic = new Dictionary<int, float>();
            this.gearOptions[type] = dic;
        }

        float result = 0;
        dic.TryGetValue(optionKey, out result);
        dic[optionKey] = result + optionValue;
    }

    /// <summary>
    /// A miss on the type inserts an empty inner map, so reading can add entries. A missing key
    /// yields 0.
    /// </summary>
    public float GetOptionValue(GearOptionType type, int optionKey)
    {
        Dictionary<int, float> dic = null;
        if (!this.gearOptions.TryGetValue(type, out dic))
        {
            dic = new Dictionary<int, float>();
            this.gearOptions[type] = dic;
        }

        float result = 0;
        dic.TryGetValue(optionKey, out result);
        return result;
    }

    public void ResetOptionValues()
    {
        this.gearOptions.Clear();
    }

    /// <summary>
    /// A null argument leaves all state unchanged. Otherwise HP calculation is turned back on
    /// before the new levels are loaded.
    /// </summary>
    public void SetData(BaseCharacterData data)
    {
        if (data == null)
        {
            return;
        }
        _DontCalcHP = false;
        SetData(data.stats);
        downReducePercent = data.GetDownReduceHp();
        if (data is NpcCharacterData)
        {
            NpcCharacterData npc = data as NpcCharacterData;
            // A positive NPC HP replaces the computed value. _DontCalcHP keeps Validate from
            // overwriting it, while dirty stays set from the training levels.
            if (npc.HP > 0)
            {
                HP = npc.HP;
                _DontCalcHP = true;
            }
        }
    }

    /// <summary>
    /// Only the keys present in data are set; other training levels keep their values.
    /// </summary>
    public void SetData(StatData data)
    {
        foreach (StatType i in data.Keys)
        {
            SetTrainingLevel(i, data.GetStatLevel(i));
        }
    }

    /// <summary>
    /// Rebuild order matters: training, then extra, then stat-down subtraction, then temp, then
    /// scaling. Each step clamps against what the earlier ones left.
    /// </summary>
    private void Validate()
    {
        levels = new ev_int[StatTypeCount];
        _TrainingLevelSum = 0;
        _ExtraLevelSum = 0;
        _TrainingLevelSum = (ev_int)SumLevels(ref levels, trainingLevels);
        // Extras are clamped after training, so their sum records only the part that fit under the
        // max.
        _ExtraLevelSum += (ev_int)SumOptionLevels(ref levels, extraLevels);
        this.SubOptionLevels(ref this.levels, this.statDownLevels);
        // The return value is dropped, so temp levels are left out of trainingLevelSum and
        // extraLevelSum.
        SumLevels(ref levels, tempLevels);
        // Runs after every clamp, so a scaled level is not clamped again.
        ApplyScaling();
        if (!_DontCalcHP)
        {
            // Uses the final HEALTH level, after temp and scaling.
            HP = GameLogicFunc.CalcHealth(_GetStatLevel(StatType.HEALTH), GetTotalMaxStatLevel(StatType.HEALTH));
        }
        UpdateAttackDamages();
        // Cleared last, because the _GetStatLevel calls above read the new levels directly without
        // revalidating.
        dirty = false;
    }

    /// <summary>
    /// Multiplies each scaled stat and passes the result through MathExt.Integer. For example, a
    /// level of 40 with scaling 1.5 gives 60 before that conversion.
    /// </summary>
    private void ApplyScaling()
    {
        if (scalingValues.Count <= 0)
        {
            return;
        }
        ev_float value = 0f;
        for (int i = 0; i < levels.Length; i++)
        {
            StatType key = (StatType)i;
            if (scalingValues.TryGetValue(key, out value))
            {
                // The double-by-float product is widened to double before MathExt.Integer.
                levels[i] = MathExt.Integer((double)(int)levels[i] * (float)value);
            }
        }
    }

    public void SetStatsScaling(StatType type, float scaling)
    {
        scalingValues[type] = scaling;
        dirty = true;
    }

    /// <summary>
    /// Marks dirty even when there was nothing to remove.
    /// </summary>
    public void RemoveStatsScaling(StatType type)
    {
        if (scalingValues.ContainsKey(type))
        {
            scalingValues.Remove(type);
        }
        dirty = true;
    }

    /// <summary>
    /// Rebuilds whether or not dirty is set.
    /// </summary>
    public void ApplyForceValidate()
    {
        Validate();
    }

    /// <summary>
    /// The array is allocated once and reused. Slot i gets the value CommonLogicFunc gives for the
    /// power stat at position i of the local list.
    /// </summary>
    protected void UpdateAttackDamages()
    {
        int enumCount = EnumUtil<AttackType>.Instance.EnumCountContainsInvalidValue;
        if (_AttackDamages == null)
        {
            _AttackDamages = new ev_int[enumCount];
        }
        StatType[] array = new StatType[3]
        {
            StatType.POWER_JAB,
            StatType.POWER_HOOK,
            StatType.POWER_UPPERCUT
        };
        for (int i = 0; i < enumCount; i++)
        {
            int statLevel = _GetStatLevel(array[i]);
            _AttackDamages[i] = (int)CommonLogicFunc.GetStatLevelToValue(array[i], statLevel, 0);
            _AttackDamages[i].customMessage = string.Format("Base AttackDamage : {0}", array[i].ToString());
        }
    }

    /// <summary>
    /// Returns 0 for Invalid; otherwise slot (type - 1), so an AttackType with value 1 reads slot
    /// 0.
    /// </summary>
    public int GetAttackDamage(AttackType type)
    {
        if (dirty)
        {
            Validate();
        }
        if (type == AttackType.Invalid || _AttackDamages == null)
        {
            return 0;
        }
        int num = (int)(type - 1);
        return (int)_AttackDamages[num];
    }

    /// <summary>
    /// Adds each entry with a clamp and returns the net change. For example, a total of 10, an add
    /// of 5 and a max of 60 gives 15, adding 5. Keys whose index is not below totals.Length are
    /// skipped.
    /// </summary>
    private int SumLevels(ref ev_int[] totals, Dictionary<StatType, ev_int> adds)
    {
        int sumResult = 0;
        foreach (StatType key in adds.Keys)
        {
            int num = (int)key;
            if (totals.Length > num)
            {
                int before = totals[num];
                int after = Mathf.Clamp(totals[num] + adds[key], (int)MIN_LEVEL, GetTotalMaxStatLevel(key));
                int dif = after - before;
                sumResult += dif;
                totals[num] = after;
            }
        }
        return sumResult;
    }

   
    /// <summary>
    /// Like SumLevels, but it also writes back to adds. When the sum passes the max and the extra
    /// alone exceeds the glove max, the stored extra is cut to the glove max. For example, with a
    /// max of 60, a glove max of 10, a total of 40 and an extra of 25, the extra becomes 10, the
    /// total 50 and the returned change 10.
    /// </summary>
    private int SumOptionLevels(ref ev_int[] totals, Dictionary<StatType, ev_int> adds)
    {
        int sumResult = 0;
        for (int i = 0; i < StatTypeCount; i++)
        {
            if (!adds.ContainsKey((StatType)i))
            {
                continue;
            }
            int addValue = adds[(StatType)i];
            int newValue = totals[i] + addValue;
            int maxStatLevel = GetTotalMaxStatLevel((StatType)i);
            int maxGloveStatLevel = CommonLogicFunc.GetMaxGloveStatLevel((StatType)i);
            if (newValue > maxStatLevel && addValue > maxGloveStatLevel)
            {
                adds[(StatType)i] = maxGloveStatLevel;
                addValue = maxGloveStatLevel;
            }
            int before = totals[i];
            int after = Mathf.Clamp(totals[i] + addValue, (int)MIN_LEVEL, maxStatLevel);
            int dif = after - before;
            totals[i] = after;
            sumResult += dif;
        }
        return sumResult;
    }

    /// <summary>
    /// Subtracts each reduction and clamps to 0 to max. For example, a total of 20 with a reduction
    /// of 25 becomes 0.
    /// </summary>
    private void SubOptionLevels(ref ev_int[] totals, Dictionary<StatType, ev_int> subs)
    {
        for (int i = 0; i < StatTypeCount; i++)
        {
            if (!subs.ContainsKey((StatType)i))
            {
                continue;
            }
            int subValue = subs[(StatType)i];
            int maxStatLevel = GetTotalMaxStatLevel((StatType)i);
            int result = Mathf.Clamp(totals[i] - (ev_int)subValue, (int)MIN_LEVEL, maxStatLevel);
            totals[i] = result;
        }
       
    }

    /// <summary>
    /// Power stats start at StatType index 0, matching the order of BoxerStatsFunc's table.
    /// </summary>
    public int GetAttackLevel(AttackType attack)
    {
        StatType type = (StatType)(attack - 1);
        return GetStatLevel(type);
    }

    public int GetCriticalLevel(AttackType attack)
    {
        // An AttackType with value 2 maps to index 10, which BoxerStatsFunc's table pairs with
        // GetLevelCriticalHook.
        StatType type = (StatType)(9 + (attack - 1));
        return GetStatLevel(type);
    }

    public int GetResistLevel(AttackType attack)
    {
        // Resist stats start at index 3.
        StatType type = (StatType)(3 + (attack - 1));
        return GetStatLevel(type);
    }

    public int GetCombinationLevel(AttackType attack)
    {
        // Combination stats start at index 6.
        StatType type = (StatType)(6 + (attack - 1));
        return GetStatLevel(type);
    }

    public int GetSpeedLevel(AttackType attack)
    {
        // Speed stats start at index 12.
        StatType type = (StatType)(12 + (attack - 1));
        return GetStatLevel(type);
    }

    /// <summary>
    /// Adds the power, critical, combination and speed levels for one attack; resist is not
    /// included.
    /// </summary>
    public int GetStatLevel(AttackType type)
    {
        int sum = 0;
        sum += GetAttackLevel(type);
        sum += GetCriticalLevel(type);
        sum += GetCombinationLevel(type);
        sum += GetSpeedLevel(type);
        return sum;
    }
}
