/*
 * Common base for buffs, exposing timing, data and target as overridable properties, which
 * BaseBuff replaces with computed getters.
 */
using UnityEngine;
using Evdebex.Skill;

public class BuffObject
{
    #region Common property
    /// <summary>
    /// 버프의 남은 지속시간
    /// </summary>
    public virtual float RemainTime
    {
        get;
        set;
    }

    /// <summary>
    /// 버프의 남은 지속시간 비율( 0 ~ 1)
    /// </summary>
    public virtual float RemainTimeNorm
    {
        get;
        set;
    }

    public virtual float Duration
    {
        get;
        set;
    }

    public virtual BuffItemData buffItemData
    {
        get;
        set;
    }

    /// <summary>
    /// The character the buff is applied to.
    /// </summary>
    public virtual Character target
    {
        get;
        set;
    }
    #endregion
}
