/*
 * Reads one stat's level out of a plain int array by StatType. GetLevel uses the stat's integer
 * value to pick a delegate from a fixed table, and each delegate returns the array slot with that
 * same index. The table order is therefore the mapping between stat and array position.
 */
using Marlboro.Common;
using Evdebex.Skill;
using Marlboro.Stat;

public class BoxerStatsFunc
{
    public delegate int GetLevelFunc(int[] levels);

    /// <summary>
    /// Indexed by (int)StatType, so its 17 entries must stay in StatType order. Entry i reads
    /// levels[i].
    /// </summary>
    protected static GetLevelFunc[] getFuncs = new GetLevelFunc[17]
    {
        GetLevelPowerJab,
        GetLevelPowerHook,
        GetLevelPowerUppercut,
        GetLevelResistJab,
        GetLevelResistHook,
        GetLevelResistUppercut,
        GetLevelCombinationJab,
        GetLevelCombinationHook,
        GetLevelCombinationUppercut,
        GetLevelCriticalJab,
        GetLevelCriticalHook,
        GetLevelCriticalUppercut,
        GetLevelSpeedJab,
        GetLevelSpeedHook,
        GetLevelSpeedUppercut,
        GetLevelHealth,
        GetLevelRecovery
    };

    /// <summary>
    /// A null or empty array gives 0 without consulting the table. A non-empty array shorter than
    /// the stat's index is not checked here.
    /// </summary>
    public static int GetLevel(StatType type, int[] levels)
    {
        if (levels == null || levels.Length == 0)
        {
            return 0;
        }
        return getFuncs[(int)type](levels);
    }

    private static int GetLevelPowerJab(int[] levels)
    {
        return levels[0];
    }

    private static int GetLevelPowerHook(int[] levels)
    {
        return levels[1];
    }

    private static int GetLevelPowerUppercut(int[] levels)
    {
        return levels[2];
    }

    private static int GetLevelResistJab(int[] levels)
    {
        return levels[3];
    }

    private static int GetLevelResistHook(int[] levels)
    {
        return levels[4];
    }

    private static int GetLevelResistUppercut(int[] levels)
    {
        return levels[5];
    }

    private static int GetLevelCombinationJab(int[] levels)
    {
        return levels[6];
    }

    private static int GetLevelCombinationHook(int[] levels)
    {
        return levels[7];
    }

    private static int GetLevelCombinationUppercut(int[] levels)
    {
        return levels[8];
    }

    private static int GetLevelCriticalJab(int[] levels)
    {
        return levels[9];
    }

    private static int GetLevelCriticalHook(int[] levels)
    {
        return levels[10];
    }

    private static int GetLevelCriticalUppercut(int[] levels)
    {
        return levels[11];
    }

    private static int GetLevelSpeedJab(int[] levels)
    {
        return levels[12];
    }

    private static int GetLevelSpeedHook(int[] levels)
    {
        return levels[13];
    }

    private static int GetLevelSpeedUppercut(int[] levels)
    {
        return levels[14];
    }

    private static int GetLevelHealth(int[] levels)
    {
        return levels[15];
    }

    private static int GetLevelRecovery(int[] levels)
    {
        return levels[16];
    }
}
