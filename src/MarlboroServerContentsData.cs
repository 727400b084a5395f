/*
 * Enums for how audio sub-items are picked, body shapes, force states, lose-guide categories, mega
 * punch kinds and their production steps, and facial expressions.
 */
using System;
using Marlboro;

public enum AudioPickSubItemMode
{
    Disabled    = 0,
    Random      = 1,
    RandomNotSameTwice = 2,
    Sequence    = 3,
    SequenceWithRandomStart = 4,
    AllSimultaneously = 5,
    TwoSimultaneously = 6,
    StartLoopSequenceWithFirst = 7,
    RandomNotSameTwiceOddsEvens = 8,
}

public enum AudioSubItemType
{
    Clip    = 0,
    Item    = 1,
}

public enum BodyShapeType
{
    Shape_M = 0,
    Shape_S = 1,
    Shape_L = 2,
    /// <summary>
    /// Count follows the last shape, so it equals 3, the number of shapes, and can serve as a loop
    /// bound or array size.
    /// </summary>
    Count,
}


public enum ForceState
{
    Invalid,
    Active,
    Deactive,
}

public enum LoseGuideType
{
    /// <summary>
    /// Survival keeps the value 0, and any use of it triggers a compiler warning.
    /// </summary>
    [Obsolete("deprecated")]
    Survival  = 0,
    Skill     = 1,
    MegaPunch = 2,
    Status    = 3,
    Champion  = 4,
    Common    = 5,
    /// <summary>
    /// End = 6 sits one past the last category.
    /// </summary>
    End       = 6,
}

public enum MegaPunchType
{
    Control			= 0,
    NonControl		= 1,
    Buff			= 2,
    NonControlCombo = 3
}

public enum MegaPunchProductionType
{
    Sequence	 = 0,
    Action       = 1,
    Damage       = 2,
    Message      = 3,
    RandomAction = 4,
    RestoreBackground    = 5,
    Effect = 6,
    /// <summary>
    /// The production step values 0 to 7 are explicit, so reordering the members does not change
    /// their numbers.
    /// </summary>
    DestroyEffect = 7,
    }

public enum ExpressionType
{
	Invalid,
	Cry,
	Embarrass
}
