/*!
 * @brief AI 명령 간 딜레이 시간을 관리하는 class.
 */
using Evdebex;

using Decimal = System.Decimal;

using Marlboro.AI;
using Marlboro.AI.CommandDelay;
using Marlboro.Common;
using Marlboro.UserData;
using Marlboro.InGame;


/// <summary>
/// Picks a random wait before the AI's next command. Set loads per-delay-type min/max ranges for a
/// match type and delay id. GetDelayTime maps a boxer state and command to a delay type, then draws
/// a value from that type's range.
/// </summary>
public class AiCommandDelay {
    public AiCommandDelay() {
    }

    public void Set(Marlboro.MatchRound.MatchType matchType, int delayId) {
        this.delayTimes = AiTable.GetDelayTimeData(matchType, delayId);
    }

    public float GetDelayTime(Marlboro.InGame.BoxerState state, BoxerCommandType command, float defaultValue = 0f) {
        var delayType = AiTable.GetDelayType(state, command);
        return this.GetDelayTime(delayType, defaultValue);
    }

    public float GetDelayTime(DelayType delayType, float defaultValue = 0f) {
        int index = (int)delayType;
        // The caller's default is returned when Set was never called, the index falls outside the
        // table, or the slot is empty.
        if ( this.delayTimes != null && index >= 0 && index < this.delayTimes.Length ) {
            var data = this.delayTimes[index];
            if ( data != null ) {
                return UnityEngine.Random.Range(data.min, data.max);    
            }
        }

        return defaultValue;
    }

    private DelayTimeData[] delayTimes;
}
