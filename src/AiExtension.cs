/*
 * Extension methods that copy AI behaviour data into PlayMaker state machine variables by name,
 * and turn a pattern entry into a concrete fighting command.
 */
using Champion.Game;
using Marlboro.AI;
using Marlboro.AI.Pattern;

public static class AiExtension {

    public static void Apply(this AiRandomActionData data, PlayMakerFSM fsm) {
        // The four weights are divided by their sum so they add up to 1; for example, idle 2,
        // attack 1, evade 1 and block 0 give 0.5, 0.25, 0.25 and 0.
        var sum = data.idle + data.attack + data.evade + data.block;
        // With a zero sum no weights are written and the state machine keeps the values it already
        // held, though the time ranges below are still set.
        if ( sum != 0f ) {
            PlayMakerUtils.SetVariable(fsm, "IdleWeight", data.idle / sum);
            PlayMakerUtils.SetVariable(fsm, "AttackWeight", data.attack / sum);
            PlayMakerUtils.SetVariable(fsm, "EvadeWeight", data.evade / sum);
            PlayMakerUtils.SetVariable(fsm, "BlockWeight", data.block / sum);
        }

        PlayMakerUtils.SetVariable(fsm, "IdleTimeMin", data.idleTimeMin);
        PlayMakerUtils.SetVariable(fsm, "IdleTimeMax", data.idleTimeMax);
        PlayMakerUtils.SetVariable(fsm, "BlockTimeMin", data.blockTimeMin);
        PlayMakerUtils.SetVariable(fsm, "BlockTimeMax", data.blockTimeMax);
    }

    /// <summary>
    /// Only the idle range is sent here, under the same variable names the random-action data uses,
    /// so whichever Apply runs last on an fsm decides the values.
    /// </summary>
    public static void Apply(this AiEvadeAttackData data, PlayMakerFSM fsm) {
        PlayMakerUtils.SetVariable(fsm, "IdleTimeMin", data.idleTimeMin);
        PlayMakerUtils.SetVariable(fsm, "IdleTimeMax", data.idleTimeMax);
    }

    public static void Apply(this AiFakeAttackData data, PlayMakerFSM fsm) {
        PlayMakerUtils.SetVariable(fsm, "FakeChance", data.fakeChance);
        PlayMakerUtils.SetVariable(fsm, "CancelAttackChance", data.cancelAttackChance);
    }

    public static void Apply(this AiCounterEvadeData data, PlayMakerFSM fsm) {
        PlayMakerUtils.SetVariable(fsm, "CounterChance", data.counterChance);
    }

    public static CommandID SelectCommand(this AiPatternData data) {
        switch ( data.aiPatternCommand ) {
        case AiPatternCommandID.none:
            // A none entry yields Invalid rather than an exception.
            return CommandID.Invalid;
        case AiPatternCommandID.Idle:
            return CommandID.Idle;
        case AiPatternCommandID.Jab:
            // Side-less entries pick left or right with even odds, because the integer Range
            // excludes its maximum and so returns 0 or 1.
            return (CommandID)( UnityEngine.Random.Range(0, 2) == 0 ? CommandID.Jab_L : CommandID.Jab_R );
        case AiPatternCommandID.Jab_L:
            return CommandID.Jab_L;
        case AiPatternCommandID.Jab_R:
            return CommandID.Jab_R;
        case AiPatternCommandID.Hook:
            return (CommandID)( UnityEngine.Random.Range(0, 2) == 0 ? CommandID.Hook_L : CommandID.Hook_R );
        case AiPatternCommandID.Hook_L:
            return CommandID.Hook_L;
        case AiPatternCommandID.Hook_R:
            return CommandID.Hook_R;
        case AiPatternCommandID.Uppercut:
            return (CommandID)( UnityEngine.Random.Range(0, 2) == 0 ? CommandID.Uppercut_L : CommandID.Uppercut_R );
        case AiPatternCommandID.Uppercut_L:
            return CommandID.Uppercut_L;
        case AiPatternCommandID.Uppercut_R:
            return CommandID.Uppercut_R;
        case AiPatternCommandID.Evade:
            return (CommandID)( UnityEngine.Random.Range(0, 2) == 0 ? CommandID.Evade_L : CommandID.Evade_R );
        case AiPatternCommandID.Evade_L:
            return CommandID.Evade_L;
        case AiPatternCommandID.Evade_R:
            return CommandID.Evade_R;
        case AiPatternCommandID.Block:
            return CommandID.Block;
        case AiPatternCommandID.Clinch:
            return CommandID.Clinch;
        case AiPatternCommandID.MegaPunch:
            return CommandID.MegaPunch;
        default:
            // Any value not handled above throws, and the message includes that value.
            throw new System.Exception(string.Format("AiPatternCommand 타입을 CommandID 타입으로 변환하는 중 문제가 발생했습니다. aiPatternCommand={0}", data.aiPatternCommand));
        }
    }
}
