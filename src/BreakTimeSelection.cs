/*
 * Picks one of three break-time outcomes at random, weighted by three integer weights that are set
 * one at a time through the properties or all at once from a BreakTimeData. The weights array
 * follows the same order as enums, so each property reads and writes one slot. Whenever the dirty
 * flag is set, Random copies every slot into the weighted picker before it draws.
 */
using System;
using Marlboro.AI;

public class BreakTimeSelection
{
    /// <summary>
    /// This order fixes what each weight slot means: slot 0 is recovery, slot 1 is rage, and slot
    /// 2, the next-round weight, maps to None.
    /// </summary>
    private BreakTimeSelectionEnum[] enums = new BreakTimeSelectionEnum[] {
        BreakTimeSelectionEnum.KoHealthRecovery,
        BreakTimeSelectionEnum.RageGauseRise,
        BreakTimeSelectionEnum.None,
    };

    private int[] weights = new int[3];
    private FilteredRandomWeight<int> random = new FilteredRandomWeight<int>();
    /// <summary>
    /// Starts true so that the first Random call fills the picker.
    /// </summary>
    private bool dirty = true;

    public int recoveryWeight
    {
        get
        {
            return GetWeight(0);
        }
        set
        {
            SetWeight(0, value);
        }
    }

    public int rageWeight
    {
        get
        {
            return GetWeight(1);
        }
        set
        {
            SetWeight(1, value);
        }
    }

    public int nextRoundWeight
    {
        get
        {
            return GetWeight(2);
        }
        set
        {
            SetWeight(2, value);
        }
    }

    int GetWeight(int index)
    {
        if (this.weights != null && index < this.weights.Length)
        {
            return this.weights[index];
        }
        return 0;
    }

    void SetWeight(int index, int weight)
    {
        // Writing the value a slot already holds leaves dirty untouched, and out-of-range indexes
        // are ignored.
        if (weights != null && index < weights.Length && weights[index] != weight)
        {
            weights[index] = weight;
            dirty = true;
        }
    }

    public void Set(BreakTimeData data)
    {
        if (data != null)
        {
            this.recoveryWeight = data.weightHP;
            this.rageWeight = data.weightRage;
            this.nextRoundWeight = data.weightNextRound;
        }
        else
        {
            // A null source zeroes every weight rather than keeping the old ones.
            Reset();
        }
    }

    public void Reset()
    {
        for (int i = 0; i < this.weights.Length; i++)
        {
            this.weights[i] = 0;
            this.dirty = true;
        }
    }

    public BreakTimeSelectionEnum Random()
    {
        if (dirty)
        {
            random.Clear();

            for (int i = 0; i < this.enums.Length; i++)
            {
                // The enum value itself is stored as the picker's id, so the value Next hands back
                // can be cast straight back to the enum.
                int id = (int)enums[i];
                int weight = GetWeight(i);
                random.Add(id, weight);
            }
        }

        int index = 0;
        // When Next reports false, None is returned.
        if (!random.Next(out index))
        {
            return BreakTimeSelectionEnum.None;
        }

        return (BreakTimeSelectionEnum)index;
    }
}
