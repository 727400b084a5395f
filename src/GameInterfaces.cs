/*
 * Interfaces for game components: lifecycle hooks, extra-income panels, match previews, unloading
 * unused assets, registered-component lookup, singleton marking, and match start and end
 * callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public interface GameComponent
{
    void Init();
    void Reset();
    void UpdateRoundTime();
    void OnApplicationQuit();
}

public interface IExtraIncome
{
    void Init(Intent it);
    /// <summary>
    /// As an out parameter, itemGrid must be assigned before the implementation returns.
    /// </summary>
    void SetData(out UIGrid itemGrid);
    bool CheckRewardItem(UIExtraIncomeItem incomeItem);
    bool CheckEmpty();
    void OnIncomeResult();
    void OnIncomeScrolling(Vector3[] corners);
    void OnIncomeClick();
}

public interface IMatchPreview
{
    void Init();
    void Close();
    void UpdateUI(OpponentSearchState searchState);
}

public interface IMemoryHandler
{
    void UnloadUnusedAssets();
}

public interface IRegisteredComponent
{
    Type GetRegisteredComponentBaseClassType();
}

/// <summary>
/// As an internal interface, it is visible only within its own assembly.
/// </summary>
internal interface ISingletonMonoBehaviour
{
    bool isSingletonObject { get; }
}

/// <summary>
/// Because it extends IEventSystemHandler, ExecuteEvents can deliver OnStartGame and OnEndGame to
/// any object that implements it.
/// </summary>
public interface MatchEventHandler : IEventSystemHandler
{
    void OnStartGame(Marlboro.MatchRound.MatchType matchType);
    void OnEndGame();
}
