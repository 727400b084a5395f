/*
 * Drives a number sprite from game state, depending on the chosen type: round time left, round
 * number or combo count. OnEnable resets the display, and then FixedUpdate polls GameManager on
 * every physics step. oldValue holds the last number shown, so ProcNumber is called only when the
 * value changes.
 */
using UnityEngine;

public class UINumberSpriteUpdater : MonoBehaviour
{
    public enum eNumberSpriteType
    {
        ROUND_LEFT_TIME,
        ROUND_NUMBER,
        COUNT_DOWN,
        COMBO_COUNT,
    }
    public UINumberSprite _label;
    public eNumberSpriteType _type;
    /// <summary>
    /// Holds a round time, a round number or a combo count, depending on _type.
    /// </summary>
    protected decimal oldValue;

    void OnEnable()
    {
        Reset();
    }

    public void Reset()
    {
        switch (_type)
        {
            case eNumberSpriteType.COUNT_DOWN:
                ResetCountDown();
                break;
            case eNumberSpriteType.ROUND_LEFT_TIME:
                ResetRoundTime();
                break;
            case eNumberSpriteType.ROUND_NUMBER:
                ResetRoundNumber();
                break;
            case eNumberSpriteType.COMBO_COUNT:
                ResetComboCount();
                break;
        }
    }

    /// <summary>
    /// Runs at the physics rate, not once per rendered frame.
    /// </summary>
    void FixedUpdate()
    {
        switch (_type)
        {
            case eNumberSpriteType.ROUND_LEFT_TIME:
                RefreshRoundTime();
                break;
            case eNumberSpriteType.ROUND_NUMBER:
                RefreshRoundNumber();
                break;
            case eNumberSpriteType.COUNT_DOWN:
                RefreshCountDown();
                break;
            case eNumberSpriteType.COMBO_COUNT:
                RefreshComboCount();
                break;
        }
    }

    private void RefreshRoundTime()
    {
        if (GameManager.playing == false) return;

        // 라운드 대기 시간일 때는 라운드 넘버가 되어야 함
        if (MonoSingleton<GameManager>.instance.curStateName.Equals("BreakTime"))
        {
            // Between rounds the label shows the next round number, so after round 2 ends,
            // currentRoundCount + 1 gives 3.
            if (oldValue != MonoSingleton<GameManager>.instance.currentRoundCount + 1)
            {
                _label.ProcNumber(string.Format("{0}", MonoSingleton<GameManager>.instance.currentRoundCount + 1));
                oldValue = MonoSingleton<GameManager>.instance.currentRoundCount + 1;
            }
        }
        else
        {
            if (GameManager.rounding == false) return;

            // Practice mode always shows 00 and sets the cached value to 0.
            if (GameManager.practiceMode)
            {
                oldValue = 0;
                _label.ProcNumber(string.Format("{0:00}", oldValue));
                return;
            }

            // 라운드 남은 시간 업데이트
            if (oldValue != (int)GameTime.leftRoundTime)
            {
                // The time left is truncated, not rounded, and padded to two digits, so 7.9
                // seconds shows as 07.
                _label.ProcNumber(string.Format("{0:00}", (int)GameTime.leftRoundTime));
                oldValue = (int)GameTime.leftRoundTime;
            }
        }
    }

    private void ResetRoundTime()
    {
        if (GameManager.practiceMode)
        {
            oldValue = 0;
            _label.ProcNumber(string.Format("{0:00}", oldValue));
            return;
        }

        // 전체 라운드 시간 업데이트
        if (MonoSingleton<Constants>.instance != null)
        {
            // Starts at the configured full round time, or at 60 when Constants is unavailable.
            oldValue = (int)MonoSingleton<Constants>.instance.roundTime;
        }
        else
        {
            oldValue = 60;
        }

        _label.ProcNumber(string.Format("{0:00}", oldValue));
    }

    /// <summary>
    /// The countdown type does nothing here: both its reset and its refresh are empty.
    /// </summary>
    private void RefreshCountDown() { }

    private void ResetCountDown() { }

    private void RefreshRoundNumber()
    {
        if (MonoSingleton<GameManager>.available == false || GameManager.rounding == false) return;

        // 현재 라운드 넘버 업데이트

        int value = MonoSingleton<GameManager>.instance.currentRoundCount;

        if (oldValue != value)
        {
            _label.ProcNumber(value.ToString());
            oldValue = value;
        }
    }

    private void ResetRoundNumber()
    {
        // 현재 라운드 넘버 업데이트
        oldValue = 1;
        // The round number display always restarts from 1.
        _label.ProcNumber(oldValue.ToString());
    }

    private void ResetComboCount()
    {
        // The combo count is read only when the player and its result data exist; otherwise the
        // label keeps whatever it showed before.
        if (GameManager.player != null && GameManager.player.gameResultAttribute != null)
        {
            oldValue = GameManager.player.gameResultAttribute.curComboCount;
            _label.ProcNumber(oldValue.ToString());
        }
    }

    private void RefreshComboCount()
    {
        if (MonoSingleton<GameManager>.available == false || GameManager.rounding == false) return;

        int value = GameManager.player.gameResultAttribute.curComboCount;

        // Counts below 2 are not shown; the label keeps its last number until the combo reaches 2
        // again.
        if (value < 2) return;

        if (oldValue != value)
        {
            _label.ProcNumber(value.ToString());
            oldValue = value;
        }
    }
}
