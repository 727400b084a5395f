/*
 * Game mode for the SuperRich screen. Every override defers to GameMode, and entry runs the base
 * step before Initialization.
 */
using Champion.SceneManagement;
using Champion.UI;
using Marlboro.Constants;
using Marlboro.SuperRich;
using Marlboro.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// SuperRich에서 사용하는 GameMode 비슷한 역활을 하는 클래스
/// </summary>
public class SuperRichMode : GameMode
{
    /// <summary>
    /// Static, so one value is shared by all instances and survives mode switches; nothing in this
    /// class reads or writes it.
    /// </summary>
    public static long memberIdx;
    public SuperRichMode() : base(GameType.SuperRichMode)
    {

    }

    public override void PreProcessor()
    {
        base.PreProcessor();
    }

    public override void Initialization()
    {
        base.Initialization();
    }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
        Initialization();
    }

    public override void OnLeaveMode()
    {
        base.OnLeaveMode();
    }
}
