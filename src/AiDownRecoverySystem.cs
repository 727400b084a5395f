/*
 * Drives the knockdown and get-up animation of a computer-controlled fighter by planning, at each
 * knockdown, a queue of animation names whose scaled lengths fill a chosen recovery time.
 * OnStartGame loads the agent's recovery data and rolls a base time and a get-up allowance. Init
 * then decides whether this knockdown can be recovered, picks the time and builds the queue. Start
 * plays the first entry, and each ProcRecovery call plays the next. A queue ending in the default
 * idle name completes the recovery; a non-recoverable queue ends lying down, with the timer pushed
 * far ahead.
 */
using Champion.UI;
using Evdebex;
using Marlboro.AI;
using Marlboro.MatchRound;
using Marlboro.Xml;
using UnityEngine;
using Marlboro.Security;

public sealed class AiDownRecoverySystem : DownRecoverySystem
{
    /// <summary>
    /// Weights for the stop time used when the fighter may not get up. Index i stands for a stop
    /// time of i + 1, and zero entries are skipped, so only 1, 9, 10 and 11 can be drawn, with
    /// weights 1, 3, 3 and 10.
    /// </summary>
    private static int[] StopTimeWeights = new int[11] {
        1,
        0,
        0,
        0,
        0,
        0,
        0,
        0,
        3,
        3,
        10
    };

    /// <summary>
    /// Built lazily from StopTimeWeights on first use and, being static, shared by every instance.
    /// </summary>
    private static FilteredRandomWeight<int> randomStopTime;

    /// <summary>
    /// Bounds that CalcRecoveryTime applies to the rounded recovery time.
    /// </summary>
    private static int RecoveryTimeMin = 1;

    private static int RecoveryTimeMax = 9;

    /// <summary>
    /// Current posture stage, from 0 to 3, while Init plans the queue; it indexes both the loop
    /// name array and the transition name array.
    /// </summary>
    private int currentRecoveryMotionIndex;

    private int loopMotionIndex;

    private ev_float initRecoveryTime;

    private DownRecoveryData recoveryData;

    /// <summary>
    /// True while the number of knockdowns so far has not passed the rolled get-up allowance and
    /// the opponent does not have the hitDown VIP option active. For example, with _recoveryCount
    /// 2, the third knockdown (downCount 3) makes this false.
    /// </summary>
    private bool recoverable
    {
        get
        {
            bool countExhausted = _recoveryCount < downCount;
            Character opponent = GameManager.GetOpponent(target);
            bool opponentHitDown = opponent.CheckVIPOptionActivated(VIPOptionSystem.abilityType.hitDown);
            return !countExhausted && !opponentHitDown;
        }
    }

    public AiDownRecoverySystem(Character c)
        : base(c)
    {
    }

    private void InitRecoveryData()
    {
        // Prefers the recovery data referenced by the agent's own data. With no agent, no agent
        // data or no table entry, it falls back to the id named by the DefaultDownRecoveryId
        // handler value. If that id also has no entry, it returns without rolling any times.
        AiAgent aiAgent = MonoSingleton<AiManager>.instance.FindAgent(target);
        if (aiAgent != null && aiAgent.newData != null)
        {
            int downRecoveryId = aiAgent.newData.downRecoveryId;
            recoveryData = AiTable.GetDownRecoveryData(downRecoveryId);
        }
        if (recoveryData == null)
        {
            int handlerValue = AiTable.Instance.GetHandlerValue<int>("DefaultDownRecoveryId");
            recoveryData = AiTable.GetDownRecoveryData(handlerValue);
            if (recoveryData == null)
            {
                return;
            }
        }
        initRecoveryTime = Random.Range(recoveryData.timeMin, recoveryData.timeMax);
        // With the integer overload of Random.Range the upper bound is exclusive, so the + 1 makes
        // countMax itself reachable.
        _recoveryCount = Random.Range(recoveryData.countMin, recoveryData.countMax + 1);
    }

    public override void OnStartGame(MatchType matchType)
    {
        base.OnStartGame(matchType);
        // The base time and allowance are rolled here at game start, not at each knockdown.
        InitRecoveryData();
    }

    private float GetMotionLength(string animationName)
    {
        // Returns the scaled length of the recovery variant of a clip if the Animation component
        // has it, else the length of the clip under the plain name, else 0, so a missing clip adds
        // no time to the plan.
        float recoveryTimeScale = Constants.DownRecovery.RecoveryTimeScale;
        AnimationState animationState = target.GetComponent<Animation>()[GetRecoveryAnimName(animationName)];
        if (animationState != null)
        {
            return animationState.length * recoveryTimeScale;
        }
        if (target.GetComponent<Animation>()[animationName] != null)
        {
            return target.GetComponent<Animation>()[animationName].length * recoveryTimeScale;
        }
        return 0f;
    }

    private int CalcRecoveryTime()
    {
        // Without recovery data, the fallback of 10 is returned as is, above the RecoveryTimeMax
        // clamp.
        if (recoveryData == null)
        {
            return 10;
        }
        // Each knockdown after the first adds timePenalty, scaled by RealTimePerSec, to the rolled
        // base. Example: base 3.4, second knockdown (_downCount 2), timePenalty 1.5 and
        // RealTimePerSec 1 give 4.9, which rounds to 5; a result of 12 would be clamped to 9.
        int downIndex = _downCount - 1;
        float penalty = downIndex * recoveryData.timePenalty * Constants.DownRecovery.RealTimePerSec;
        int time = Mathf.RoundToInt((float)initRecoveryTime + penalty);
        return Mathf.Clamp(time, RecoveryTimeMin, RecoveryTimeMax);
    }

    private int CalcRecoveryStopTime()
    {
        if (randomStopTime == null)
        {
            randomStopTime = new FilteredRandomWeight<int>();
            for (int i = 0; i < StopTimeWeights.Length; i++)
            {
                int weight = StopTimeWeights[i];
                if (weight > 0)
                {
                    randomStopTime.Add(i + 1, weight);
                }
            }
        }
        int stopTime = 0;
        randomStopTime.Next(out stopTime);
        // If the draw yields nothing and stopTime stays 0, the normal recovery time is used
        // instead.
        if (stopTime == 0)
        {
            stopTime = CalcRecoveryTime();
        }
        return stopTime;
    }

    public override void Init(string lastDownAniName, SideType downSideType, AttackType attackType)
    {
        // Planning state and the queue are cleared before base.Init, so nothing from the previous
        // knockdown ends up in this plan.
        currentRecoveryMotionIndex = 0;
        loopMotionIndex = 0;
        _motionQueue.Clear();
        base.Init(lastDownAniName, downSideType, attackType);
        // A fighter with no HP left never gets up; the final else branch just keeps it lying down.
        _isDownRecovery = (target.curHP > 0f);
        if (_isDownRecovery)
        {
            // endMotionTime reserves the length of the motions appended after the loop phase, so
            // the loop phase only fills what is left of the recovery time.
            float endMotionTime = 0f;
            if (recoverable)
            {
                recoveryTime = CalcRecoveryTime();
                endMotionTime += GetMotionLength("3-4");
                endMotionTime += GetMotionLength(target.defaultIdleAnimName);
            }
            else
            {
                recoveryTime = CalcRecoveryStopTime();
                endMotionTime += GetMotionLength("0loof");
            }
            if (MonoSingleton<GameManager>.instance.isReplayMatch)
            {
                _recoveryTime = 100;
            }
            _recoveryElapsedTime = 0f;
            // With a time of 2 or less there is no room for loops, so the fighter goes straight
            // through the stage transitions to idle.
            if (_recoveryTime <= 2)
            {
                _motionQueue.Enqueue(GetRecoveryAnimName("1-2"));
                _motionQueue.Enqueue(GetRecoveryAnimName("2-3"));
                _motionQueue.Enqueue(GetRecoveryAnimName("3-4"));
                _motionQueue.Enqueue(target.defaultIdleAnimName);
                return;
            }
            float startMotionTime = 0f;
            _motionQueue.Enqueue(GetRecoveryAnimName("0loof"));
            startMotionTime += GetMotionLength("0loof");
            string[] loopAnimNames = new string[4]
            {
                "0loof",
                "1loof",
                "2loof",
                "3loof"
            };
            string[] transitionAnimNames = new string[4]
            {
                "0-1",
                "1-2",
                "2-3",
                "3-4"
            };
            float recoveryTimeScale = Constants.DownRecovery.RecoveryTimeScale;
            // Starts at a random stage from 0 to 3 and queues the transitions leading up to it,
            // counting their lengths toward the start time; for example, stage 2 queues 0-1 and
            // 1-2.
            currentRecoveryMotionIndex = Random.Range(0, transitionAnimNames.Length);
            for (int i = 0; i < currentRecoveryMotionIndex; i++)
            {
                string transitionName = transitionAnimNames[i];
                _motionQueue.Enqueue(GetRecoveryAnimName(transitionName));
                AnimationState animationState = target.GetComponent<Animation>()[GetRecoveryAnimName(transitionName)];
                if (animationState != null)
                {
                    startMotionTime += animationState.length * recoveryTimeScale;
                }
            }
            // The recovery time is truncated to whole seconds before the start and end motions are
            // subtracted; for example, 5 minus 1.2 and 1.5 leaves 2.3 for the loop phase.
            float remainingTime = (int)_recoveryTime - (startMotionTime + endMotionTime);
            string motionName = GetRecoveryAnimName("1loof");
            float queuedTime = 0f;
            float motionLength = 0f;
            string lastQueuedAnim = string.Empty;
            // Each pass picks a loop stage from 1 to 3. At or below the current stage, the loops
            // from the current stage down to it are queued; above it, a random run of forward
            // transitions is queued. A motion that would overrun remainingTime is skipped, and the
            // loop stops once the last measured motion no longer fits.
            while (queuedTime + motionLength <= remainingTime)
            {
                loopMotionIndex = Random.Range(1, loopAnimNames.Length);
                if (currentRecoveryMotionIndex >= loopMotionIndex)
                {
                    // Example: at stage 3 with a pick of 1, this queues 3loof, 2loof and 1loof,
                    // and the stage becomes 1.
                    for (int loopIndex = currentRecoveryMotionIndex; loopIndex >= loopMotionIndex; loopIndex--)
                    {
                        motionName = loopAnimNames[loopIndex];
                        AnimationState animationState2 = target.GetComponent<Animation>()[GetRecoveryAnimName(motionName)];
                        if (animationState2 != null)
                        {
                            motionLength = animationState2.length * recoveryTimeScale;
                            if (queuedTime + motionLength <= remainingTime)
                            {
                                _motionQueue.Enqueue(GetRecoveryAnimName(motionName));
                                queuedTime += motionLength;
                                // lastQueuedAnim keeps the plain name, not the recovery variant,
                                // because the checks after the loop compare against plain names.
                                lastQueuedAnim = motionName;
                            }
                        }
                    }
                    currentRecoveryMotionIndex = loopMotionIndex;
                }
                else
                {
                    // nextIndex may equal the current stage, in which case nothing is queued this
                    // pass. For example, from stage 1 with nextIndex 3, the transitions 1-2 and
                    // 2-3 are queued.
                    int nextIndex = Random.Range(currentRecoveryMotionIndex, transitionAnimNames.Length);
                    for (int j = currentRecoveryMotionIndex; j < nextIndex; j++)
                    {
                        motionName = transitionAnimNames[j];
                        AnimationState animationState3 = target.GetComponent<Animation>()[GetRecoveryAnimName(motionName)];
                        if (animationState3 != null)
                        {
                            motionLength = animationState3.length * recoveryTimeScale;
                            if (queuedTime + motionLength <= remainingTime)
                            {
                                _motionQueue.Enqueue(GetRecoveryAnimName(motionName));
                                queuedTime += motionLength;
                                lastQueuedAnim = motionName;
                            }
                        }
                    }
                    currentRecoveryMotionIndex = nextIndex;
                }
            }
            if (recoverable)
            {
                // Brings the fighter up to stage 3 if the loop phase left it in stage 1 or 2, then
                // pads with 3loof until the queued time reaches remainingTime; these added
                // transitions are not counted in queuedTime.
                if (lastQueuedAnim.Equals("0-1") || lastQueuedAnim.Equals("1loof"))
                {
                    _motionQueue.Enqueue(GetRecoveryAnimName("1-2"));
                    lastQueuedAnim = "1-2";
                }
                if (lastQueuedAnim.Equals("1-2") || lastQueuedAnim.Equals("2loof"))
                {
                    _motionQueue.Enqueue(GetRecoveryAnimName("2-3"));
                    lastQueuedAnim = "2-3";
                }
                float loopLength = GetMotionLength("3loof");
                while (remainingTime > queuedTime)
                {
                    queuedTime += loopLength;
                    _motionQueue.Enqueue(GetRecoveryAnimName("3loof"));
                }
                // The plain default idle name is queued last, and ProcRecovery treats it as the
                // signal to complete the recovery.
                _motionQueue.Enqueue(GetRecoveryAnimName("3-4"));
                _motionQueue.Enqueue(target.defaultIdleAnimName);
                return;
            }
            // Non-recoverable: the elapsed time is set well in the future, which also keeps
            // ProcRecovery from starting its own timer. The queue ends in 0loof so the fighter
            // stays down, and a fighter left at stage 4 is first sent back with 4-0.
            _recoveryTime = 100;
            _recoveryElapsedTime = Time.time + 100f;
            if (lastQueuedAnim.Equals("3-4"))
            {
                _motionQueue.Enqueue(GetRecoveryAnimName("4-0"));
            }
            _motionQueue.Enqueue(GetRecoveryAnimName("0loof"));
        }
        else
        {
            _recoveryTime = 100;
            _recoveryElapsedTime = Time.time + 100f;
            _motionQueue.Enqueue(GetRecoveryAnimName("0loof"));
        }
    }

    public override void Start()
    {
        // The KO check is taken before base.Start runs, and on a KO no motion is started.
        bool flag = CheckKo();
        base.Start();
        if (flag)
        {
            return;
        }
        if (_motionQueue.Count > 0)
        {
            string name = _motionQueue.Dequeue();
            target.RecoveryDown(name);
        }
    }

    public override void ProcRecovery()
    {
        base.ProcRecovery();
        if (_motionQueue.Count > 0)
        {
            // On the first dequeue of a recoverable plan, _recoveryElapsedTime is still 0. The
            // embarrassed expression is then shown for half a second less than the whole-second
            // recovery time, and the deadline is set to now plus that time.
            if (_recoveryElapsedTime == 0f)
            {
                target.Expression(ExpressionType.Embarrass, (int)_recoveryTime - 0.5f);
                _recoveryElapsedTime = Time.time + (int)_recoveryTime;
            }
            string animName = _motionQueue.Dequeue();
            // Reaching the idle entry ends the recovery instead of playing it as a down motion.
            bool isIdle = animName.Equals(target.defaultIdleAnimName);
            if (isIdle)
            {
                RecoveryCompleted();
            }
            else
            {
                target.RecoveryDown(animName);
            }
            _lastDownAnimation = animName;
        }
    }

    public override void ApplyForceDownRecovery(bool isFullRecovery)
    {
        base.ApplyForceDownRecovery(isFullRecovery);
        // HP is set from the HP at the time of the knockdown and the max HP, and the rollup value
        // uses the same number.
        float recoveredHp = target.curHP = GameLogicFunc.CalcImmediatelyDownRecoveryHp((float)_downHP, target.maxHP);
        _rollUpValue = recoveredHp;
        RecoveryCompleted();
    }
}
