/*
 * Replays a recorded list of ReplayEvent items, using a frame index that is stored on
 * ReplayManager and shared with it. Each public OnSync entry point returns early when that index
 * is past the list or points at a null slot. Otherwise it starts a coroutine by name; the
 * coroutine passes events to ReplayManager.OnCallFunction up to a target event and advances the
 * shared frame. A mega punch first sorts the puncher's counter-attacks into a per-side queue and
 * the opponent's evades into _evadeEvents. HitAttackEvade and HitAttackResult later consume those
 * queues while hits resolve.
 */
using Marlboro.Replay;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReplaySyncSystem : MonoBehaviour
{
    /// <summary>
    /// Converts a gap in FireTime into seconds during mega-punch playback; a gap of 1.0 waits 0.7
    /// s.
    /// </summary>
    private readonly float megapunchFrameRate = 0.7f;
    private List<ReplayEvent> currentReplayList = new List<ReplayEvent>();

    /// <summary>
    /// Evades by the side opposite the puncher, filled by SyncMegaPunchEventSort and drained one at
    /// a time by HitAttackEvade.
    /// </summary>
    private Queue<ReplayEvent> _evadeEvents = new Queue<ReplayEvent>();
    /// <summary>
    /// Per-side counter-attack queues; GetSyncEvents chooses between them.
    /// </summary>
    private Queue<ReplayEvent> _playerEvents = new Queue<ReplayEvent>();
    private Queue<ReplayEvent> _targetEvents = new Queue<ReplayEvent>();

    private ReplayManager replayManager
    {
        get { return MonoSingleton<ReplayManager>.instance; }
    }
    /// <summary>
    /// Reads and writes go to ReplayManager, so every coroutine here that sets it moves the
    /// manager's playhead.
    /// </summary>
    public int currentFrame
    {
        get { return replayManager.currentFrame; }
        private set { replayManager.currentFrame = value; }
    }
    public int megapunchFrame
    {
        get { return replayManager.megapunchFrame; }
        private set { replayManager.megapunchFrame = value; }
    }
    /// <summary>
    /// True when the index is at or past the end, or the slot is null. Example: with 10 events and
    /// frame 10, it is true.
    /// </summary>
    private bool checkOverFlow
    {
        get { return currentReplayList.Count <= currentFrame || currentReplayList[currentFrame] == null; }
    }

    public void Initialize()
    {
    }
    /// <summary>
    /// Keeps the caller's list reference, so later changes to that list are seen here.
    /// </summary>
    public void InitLoadData(List<ReplayEvent> eventList)
    {
        currentReplayList = eventList;
    }
    public void OnReset()
    {
        foreach (Character ch in GameManager.boxers)
        {
            ch.OnReplayReset();
        }
    }

    #region Sync Call
    public void OnSyncDownEvent()
    {
        if (checkOverFlow) { return; }

        OnSyncDownEvent(currentFrame);
    }
    public void OnSyncBreakTime()
    {
        if (checkOverFlow) { return; }

        OnSyncBreakTime(currentFrame);
    }
    public void OnSyncGameResult()
    {
        if (checkOverFlow) { return; }

        OnSyncGameResult(currentFrame);
    }
    /// <summary>
    /// Round end and mega punch first empty the acting character's queue, so entries left from an
    /// earlier sort are not consumed.
    /// </summary>
    public void OnSyncRoundEnd()
    {
        if (checkOverFlow) { return; }

        OnSyncResetData(currentFrame);
        OnSyncRoundEnd(currentFrame);
    }
    public void OnSyncMegaPunch()
    {
        if (checkOverFlow) { return; }

        OnSyncResetData(currentFrame);
        OnSyncMegaPunch(currentFrame);
    }
    public void OnSyncMegaPunchEnd()
    {
        if (checkOverFlow) { return; }

        OnSyncMegaPunchEnd(currentFrame);
    }
    private void OnSyncResetData(int currentFrame)
    {
        Character character = GetCharacter(currentReplayList[currentFrame].ActionPlayer);
        if (character == null) { return; }

        Queue<ReplayEvent> syncEvents = GetSyncEvents(character);
        if (syncEvents != null && syncEvents.Count > 0)
        {
            syncEvents.Clear();
        }
    }
    #endregion

    #region Sync Event
    public void OnSyncDownEvent(int currentFrame)
    {
        // Cancels any running sync coroutine, including ones started by name, before the wake-up
        // sequence begins.
        StopAllCoroutines();
        StartCoroutine("SyncWakeUpEvent");
    }
    public void OnSyncBreakTime(int currentFrame)
    {
        StartCoroutine("SyncGameEvent", ACTION_TYPE.GAME_BREAKTIME);
    }
    public void OnSyncGameResult(int currentFrame)
    {
        StartCoroutine("SyncGameEvent", ACTION_TYPE.RESULT_GAME);
    }
    public void OnSyncRoundEnd(int currentFrame)
    {
        StartCoroutine("SyncGameEvent", ACTION_TYPE.GAME_ROUNDEND);
    }
    public void OnSyncMegaPunch(int currentFrame)
    {
        SyncMegaPunchEventSort(currentFrame);
        StopAllCoroutines();
        StartCoroutine("SyncMegaPunchEvent", ACTION_TYPE.MEGA_PUNCH);
    }
    public void OnSyncMegaPunchEnd(int currentFrame)
    {
        StartCoroutine("SyncMegaPunchEndEvent", ACTION_TYPE.MEGA_PUNCH);
    }

    /// <summary>
    /// Plays from the current frame through the next SHOW_COMBO_DOWN. Example: frame 5 with the
    /// match at 8 fires events 5 to 8 and leaves the frame at 9. Because no match returns the start
    /// index, a start of 0 exits at once.
    /// </summary>
    private IEnumerator SyncWakeUpEvent()
    {
        int findIndex = GetCurrentReplayFrame(ACTION_TYPE.SHOW_COMBO_DOWN, currentFrame);
        if (findIndex <= 0) { yield break; }

        for (int i = currentFrame; i <= findIndex; ++i)
        {
            // Only SHOW_COMBO_DOWN and RESULT_GAME events wait; all others fire immediately.
            float waitSeconds = GetSyncWakeUpWaitTime(currentReplayList[i], i);
            yield return new WaitForSeconds(waitSeconds);

            OnEventCallFunction(currentReplayList[i]);

            currentFrame = (i + 1);
        }
    }
    /// <summary>
    /// Has no yield inside the loop, so all events up to the target fire within the StartCoroutine
    /// call.
    /// </summary>
    private IEnumerator SyncGameEvent(ACTION_TYPE actionType)
    {
        int findIndex = GetCurrentReplayFrame(actionType, currentFrame);
        if (findIndex <= 0) { yield break; }

        for (int i = currentFrame; i <= findIndex; ++i)
        {
            OnEventCallFunction(currentReplayList[i]);

            currentFrame = (i + 1);
        }
    }
    /// <summary>
    /// Sets the round clock from the current event, then finds the puncher's next MEGA_PUNCH and
    /// publishes it as megapunchFrame. If nothing lies ahead, it falls back to the next
    /// GAME_ROUNDEND. It then waits one second and steps through the range.
    /// </summary>
    private IEnumerator SyncMegaPunchEvent(ACTION_TYPE actionType)
    {
        GameTime.ContorlRoundTime(currentReplayList[currentFrame].FireTime);

        int findIndex = GetCurrentReplayFrame(actionType, currentFrame, currentReplayList[currentFrame].ActionPlayer);
        megapunchFrame = findIndex;

        if (findIndex <= 0 || findIndex == currentFrame)
        {
            findIndex = GetCurrentReplayFrame(ACTION_TYPE.GAME_ROUNDEND, currentFrame);
        }

        yield return new WaitForSeconds(1f);

        for (int i = currentFrame; i <= findIndex; ++i)
        {
            // A round end inside the range fires the range's last event, then the round end, then
            // jumps the frame past the range.
            if (CheckException(i, findIndex))
                yield break;

            // Skipped events fire nothing and cost no wait.
            if (CheckContinue(i, findIndex))
                continue;

            // Pacing follows the recorded FireTime gap to the previous event.
            float waitSeconds = GetSyncMegaPunchWaitTime(currentReplayList[i - 1], currentReplayList[i]);
            yield return new WaitForSeconds(waitSeconds);

            OnEventCallFunction(currentReplayList[i]);

            currentFrame = (i + 1);
        }
    }
    /// <summary>
    /// Hides the opponent's groggy effect, waits one second, and restores the background. It then
    /// fires a pending GAME_ROUNDEND, unpauses the manager and resets megapunchFrame to 0.
    /// </summary>
    private IEnumerator SyncMegaPunchEndEvent(ACTION_TYPE actionType)
    {
        ReplayEvent eventData = currentReplayList[currentFrame];
        GameTime.ContorlRoundTime(eventData.FireTime);

        Character opponent = GameManager.GetOpponent(GetCharacter(eventData.ActionPlayer));
        if (opponent != null)
        {
            opponent.GroggyEffectHide();
        }

        yield return new WaitForSeconds(1f);

        SequenceManager.RestoreBackground();

        ReplayEvent nextEvent = currentReplayList[currentFrame];
        if (nextEvent != null && nextEvent.ActionType == ACTION_TYPE.GAME_ROUNDEND)
        {
            OnEventCallFunction(currentReplayList[currentFrame]);

            currentFrame++;
        }

        MonoSingleton<ReplayManager>.instance.updatePause = false;

        megapunchFrame = 0;
    }
    #endregion

    /// <summary>
    /// Both scans cover the frames after the current one up to the puncher's next MEGA_PUNCH. Only
    /// the evade queue is cleared here; the counter queue is cleared beforehand by OnSyncResetData.
    /// </summary>
    private void SyncMegaPunchEventSort(int currentFrame)
    {
        ReplayEvent curEvent = currentReplayList[currentFrame];
        if (curEvent == null) { return; }

        Queue<ReplayEvent> syncEvents = GetSyncEvents(GetCharacter(curEvent.ActionPlayer));

        int findIndex = GetCurrentReplayFrame(ACTION_TYPE.MEGA_PUNCH, currentFrame, curEvent.ActionPlayer);
        for (int k = currentFrame + 1; k <= findIndex; ++k)
        {
            if (currentReplayList[k].ActionType != ACTION_TYPE.COUNTER_ATTACK)
                continue;

            if (currentReplayList[k].ActionPlayer != curEvent.ActionPlayer)
                continue;

            syncEvents.Enqueue(currentReplayList[k]);
        }
        
        _evadeEvents.Clear();
        for (int k = currentFrame + 1; k <= findIndex; ++k)
        {
            if (currentReplayList[k].ActionType != ACTION_TYPE.EVADE)
                continue;

            if (currentReplayList[k].ActionPlayer == curEvent.ActionPlayer)
                continue;

            _evadeEvents.Enqueue(currentReplayList[k]);
        }
    }
    private bool CheckException(int currentIndex, int endIndex)
    {
        ReplayEvent eventData = currentReplayList[currentIndex];
        if (eventData.ActionType == ACTION_TYPE.GAME_ROUNDEND)
        {
            OnEventCallFunction(currentReplayList[endIndex]);
            OnEventCallFunction(currentReplayList[currentIndex]);
            currentFrame = endIndex + 1;

            return true;
        }
        return false;
    }
    /// <summary>
    /// If the actor is down, the event is skipped and the frame advances. An ATTACK during the
    /// actor's own mega punch is skipped without advancing. Accuracy, hit-out and evade events are
    /// skipped and the frame advances; evades reach play through HitAttackEvade.
    /// </summary>
    private bool CheckContinue(int currentIndex, int endIndex)
    {
        ReplayEvent eventData = currentReplayList[currentIndex];
        if (GetCharacter(eventData.ActionPlayer).isDown)
        {
            currentFrame = (currentIndex + 1);
            return true;
        }
        if (GetCharacter(eventData.ActionPlayer).isPlayingMegaPunch && 
            eventData.ActionType == ACTION_TYPE.ATTACK)
        {
            return true;
        }
        if (eventData.ActionType == ACTION_TYPE.ATTACK_ACCURACY ||
            eventData.ActionType == ACTION_TYPE.BATTLE_HIT_OUT ||
            eventData.ActionType == ACTION_TYPE.EVADE)
        {
            currentFrame = (currentIndex + 1);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns startIndex when there is no match, when the match is at index 0, or when it is at or
    /// before currentFrame. Example: start 4, currentFrame 4 and a match at 4 all return 4.
    /// </summary>
    private int GetCurrentReplayFrame(ACTION_TYPE actionType, int startIndex)
    {
        int findIndex = currentReplayList.FindIndex(startIndex, 
            o => o.ActionType == actionType);
        if (findIndex <= 0 || findIndex <= currentFrame)
        {
            return startIndex;
        }
        return findIndex;
    }
    /// <summary>
    /// Same rule as above, limited to events whose ActionPlayer equals memberIdx.
    /// </summary>
    private int GetCurrentReplayFrame(ACTION_TYPE actionType, int startIndex, long memberIdx)
    {
        int findIndex = currentReplayList.FindIndex(startIndex, 
            o => o.ActionType == actionType && o.ActionPlayer == memberIdx);
        if (findIndex <= 0 || findIndex <= currentFrame)
        {
            return startIndex;
        }
        return findIndex;
    }
    private float GetSyncWakeUpWaitTime(ReplayEvent replayEvent, int syncFrame)
    {
        if(replayEvent == null) { return 0f; }

        if (replayEvent.ActionType != ACTION_TYPE.SHOW_COMBO_DOWN &&
            replayEvent.ActionType != ACTION_TYPE.RESULT_GAME)
        {
            return 0f;
        }

        // Scaled time beyond one FireTime unit, capped at 9 s; a FireTime of 1.0 gives no wait.
        float calcTime = (currentReplayList[syncFrame].FireTime - 1.0f) * Constants.DownRecovery.RealTimePerSec;
        return Mathf.Min(calcTime, 9f);
    }
    private float GetSyncMegaPunchWaitTime(ReplayEvent prevEvent, ReplayEvent curEvent)
    {
        if (prevEvent == null || curEvent == null) { return 0f; }

        // Example: FireTime 10.0 then 10.5 waits 0.35 s; a gap of 0.02 gives 0.014, which is
        // raised to 0.05.
        float calcTime = (curEvent.FireTime - prevEvent.FireTime) * megapunchFrameRate;
        return Mathf.Max(calcTime, 0.05f);
    }
    private float GetSyncHitBeginTime(AttackAttribute attack)
    {
        if (attack == null) { return 0f; }

        float attackSpeed = GameLogicFunc.CalcAttackSpeed(attack);
        float hitBeginTime = GameLogicFunc.CalcHitBeginTime(attack, attackSpeed);

        return hitBeginTime;
    }

    public void OnEventCallFunction(ReplayEvent eventData)
    {
        replayManager.OnCallFunction(eventData);
    }
    private Character GetCharacter(long memberIdx)
    {
        return replayManager.GetCharacter(memberIdx);
    }

    #region Wake Up Special Effect
    public void OnWakeUpEffect(bool isPlayer)
    {
        StartCoroutine("WakeUpEffect", isPlayer);
    }
    /// <summary>
    /// Shows the round panel tooltip for three seconds; it does nothing if no panel named
    /// "RoundPanel" of that type is found.
    /// </summary>
    private IEnumerator WakeUpEffect(bool isPlayer)
    {
        UIRoundPanel roundPanel = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel") as UIRoundPanel;
        if (roundPanel == null)
        {
            yield break;
        }

        roundPanel.ShowToolTip(isPlayer);

        yield return new WaitForSeconds(3f);

        roundPanel.HideToolTip();
    }
    #endregion

    #region Utility
    private string[] GetStringParse(string param)
    {
        // Returns null for an empty parameter; otherwise it splits on commas with no trimming.
        if (string.IsNullOrEmpty(param)) { return null; }

        string[] stringParse = param.Split(',');
        return stringParse;
    }

    public Queue<ReplayEvent> GetSyncEvents(Character character)
    {
        // Any character for which IsPlayer is false shares _targetEvents.
        return GameManager.IsPlayer(character) ? _playerEvents : _targetEvents;
    }
    #endregion

    #region Hit Attack
    public void HitAttackEvade(Character hitter)
    {
        // Releases at most one evade per call, and only when its FireTime is no later than the
        // hitter's next queued counter event.
        if (_evadeEvents.Count == 0 || GetSyncEvents(hitter).Count == 0) { return; }

        if (_evadeEvents.Peek().FireTime <= GetSyncEvents(hitter).Peek().FireTime)
        {
            OnEventCallFunction(_evadeEvents.Dequeue());
        }
    }
    public AttackResult HitAttackResult(Character hitter, Character target)
    {
        // Consumes one event from the hitter's queue. Its ActionParam must hold an
        // AttackResultType name followed by two numbers parsed with invariant culture.
        string[] stringParse = GetStringParse(GetSyncEvents(hitter).Dequeue().ActionParam);

        AttackResultType resultType = (AttackResultType)System.Enum.Parse
            (typeof(AttackResultType), stringParse[0]);
        float inflictionAmount = System.Convert.ToSingle(stringParse[1], System.Globalization.CultureInfo.InvariantCulture);
        float targetCurDP = System.Convert.ToSingle(stringParse[2], System.Globalization.CultureInfo.InvariantCulture);

        AttackResult calcResult = GameLogicFunc.CalcAttackResult(hitter, target);

        // Critical and counter flags come from the live calculation, while the amount and result
        // type are the recorded ones. Example: a live curDP of 35 against a recorded 40 sets the
        // comparison flag to true.
        AttackResult syncResult = new AttackResult(hitter, target, resultType, inflictionAmount, targetCurDP,
            calcResult.isCritical, calcResult.isCounter, target.curDP <= targetCurDP, 0);

        return syncResult;
    }
    #endregion
}
