/// <summary>
/// Draws small random integers from 0 up to, but not including, a given range. It retries any draw
/// that would make the recent sequence look patterned. A ten-entry history is shifted left on each
/// call, and each candidate is written into its last slot, so every filter compares the candidate
/// with the values before it. Filters reject long repeats of one value, too many copies within the
/// last ten, short step-by-one runs, five values in a row on one side of the midpoint, and repeated
/// pairs or triples. After fifty rejected draws, the last candidate is returned as it is.
/// </summary>
public class FilteredRandomRange : System.Object
{
    /// <summary>
    /// Longest allowed run of one value ending at the newest draw; with the default of 1, a draw
    /// equal to the previous value is rejected.
    /// </summary>
    protected int _repeatingRunLength = DefaultRepeatingRunLength;
    /// <summary>
    /// History buffer, oldest first, pre-filled so the filters have earlier values from the very
    /// first call; it must stay at least 10 long because the frequency check reaches ten entries
    /// back.
    /// </summary>
    protected byte[] _hist = new byte[] { 3, 8, 0, 6, 7, 9, 7, 0, 3, 5 };

    public static readonly int DefaultRepeatingRunLength = 1;
    /// <summary>
    /// Cap on draws per call; once it is reached, the filters stop and the latest candidate is
    /// kept.
    /// </summary>
    public static readonly int OVER_CONSTRAINED_MAX_LOOPS = 50;
    public static readonly byte MinRange = 3;

    public FilteredRandomRange() { }

    public int repeatingRunLength
    {
        get { return _repeatingRunLength; }
        set { _repeatingRunLength = value; }
    }

    /// <summary>
    /// The accepted value also stays as the newest history entry for the next call; it is below
    /// range because the integer Random.Range excludes its upper bound.
    /// </summary>
    public byte Next(byte range)
    {
        int i;
        int invalidLoopCount = 0;
        bool fail = true;
        int maxHistoryLength = _hist.Length;

        // unshift history
        for (i = 0; i < maxHistoryLength - 1; ++i)
        {
            // Shifting once before the retry loop means each retry overwrites only the last slot,
            // so rejected candidates do not pile up in the history.
            _hist[i] = _hist[i + 1];
        }

        while (fail && invalidLoopCount < OVER_CONSTRAINED_MAX_LOOPS)
        {
            fail = false;
            invalidLoopCount++;

            _hist[maxHistoryLength - 1] = (byte)UnityEngine.Random.Range(0, range);


            // 同じ数が n 回以上連続して出現しないようにする
            int j = 2;
            int repeatingRun = 1;

            // Walks back while earlier entries equal the candidate; with run length 1 and a
            // history ending in 4, a candidate 4 makes the run 2 and fails at once.
            while (_hist[maxHistoryLength - 1] == _hist[maxHistoryLength - j])
            {
                repeatingRun++;
                if (repeatingRun > _repeatingRunLength)
                {
                    fail = true;
                    break;
                }

                j++;

                if (j > maxHistoryLength)
                    break;
            }

            if (fail)
                continue;




            if (range >= 8)
            {
                // n 回以上同じ数が内に含まれないようにする  3/10,10 5/10
                int frequency = 1;
                // Counts the candidate plus its copies among the nine entries before it, a window
                // of ten; the cap is 3 for range 8 and above, 4 for 5 to 7, and 5 below that.
                for (i = 1; i < 10; ++i)
                {
                    if (_hist[maxHistoryLength - 1 - i] == _hist[maxHistoryLength - 1])
                        frequency++;
                }

                if (frequency > 3)
                {
                    fail = true;
                    continue;
                }
            }
            else if (range >= 5)
            {
                // n 回以上同じ数が内に含まれないようにする  3/10,10 5/10
                int frequency = 1;
                for (i = 1; i < 10; ++i)
                {
                    if (_hist[maxHistoryLength - 1 - i] == _hist[maxHistoryLength - 1])
                        frequency++;
                }

                if (frequency > 4)
                {
                    fail = true;
                    continue;
                }
            }
            else
            {
                // n 回以上同じ数が内に含まれないようにする  3/10,10 5/10
                int frequency = 1;
                for (i = 1; i < 10; ++i)
                {
                    if (_hist[maxHistoryLength - 1 - i] == _hist[maxHistoryLength - 1])
                        frequency++;
                }

                if (frequency > 5)
                {
                    fail = true;
                    continue;
                }
            }




            // 連続した(n)4個以上の数値を連続(n)４回以上変化しないようにする
            if (range > 6)
            {
                // Rejects three values stepping by one in either direction and ending at the
                // candidate, such as 3, 4, 5 or 5, 4, 3.
                if ((_hist[maxHistoryLength - 1] + 1 == _hist[maxHistoryLength - 2] &&
                    _hist[maxHistoryLength - 1] + 2 == _hist[maxHistoryLength - 3]) ||
                    (_hist[maxHistoryLength - 1] == _hist[maxHistoryLength - 2] + 1 &&
                    _hist[maxHistoryLength - 1] == _hist[maxHistoryLength - 3] + 2))
                {
                    fail = true;
                    continue;
                }
            }
            else
            {
                // For range 6 and below, only a run of four stepping by one, such as 2, 3, 4, 5,
                // is rejected.
                if ((_hist[maxHistoryLength - 1] + 1 == _hist[maxHistoryLength - 2] &&
                    _hist[maxHistoryLength - 1] + 2 == _hist[maxHistoryLength - 3] &&
                    _hist[maxHistoryLength - 1] + 3 == _hist[maxHistoryLength - 4]) ||
                    (_hist[maxHistoryLength - 1] == _hist[maxHistoryLength - 2] + 1 &&
                    _hist[maxHistoryLength - 1] == _hist[maxHistoryLength - 3] + 2 &&
                    _hist[maxHistoryLength - 1] == _hist[maxHistoryLength - 4] + 3))
                {
                    fail = true;
                    continue;
                }
            }




            // 値が全て range 半分半分 かつ 値が全て range 半分未満になることは場合になるをないようにする
            if (range > 8)
            {
                // range / 2 is integer division, so for range 10 the halves are 0 to 4 and 5 to 9,
                // and five values in a row from either half are rejected.
                if ((_hist[maxHistoryLength - 1] < range / 2 &&
                     _hist[maxHistoryLength - 2] < range / 2 &&
                     _hist[maxHistoryLength - 3] < range / 2 &&
                     _hist[maxHistoryLength - 4] < range / 2 &&
                     _hist[maxHistoryLength - 5] < range / 2) ||
                   (_hist[maxHistoryLength - 1] >= range / 2 &&
                     _hist[maxHistoryLength - 2] >= range / 2 &&
                     _hist[maxHistoryLength - 3] >= range / 2 &&
                     _hist[maxHistoryLength - 4] >= range / 2 &&
                     _hist[maxHistoryLength - 5] >= range / 2))
                {
                    fail = true;
                    continue;
                }
            }




            // 抽選結果が 1EEバグ を引き起こす条件かどうか調べる
            // 1EEバグの条件: 同じ数に続いて同じ数になる　又は　同じ数に続いて動けない方向になる

            if ((_hist[maxHistoryLength - 1] == _hist[maxHistoryLength - 2] &&
                _hist[maxHistoryLength - 3] == _hist[maxHistoryLength - 4]))
            {
                // Two adjacent equal pairs, such as 2, 2, 7, 7, are rejected; this can only
                // trigger when the run length lets a value repeat.
                fail = true;
                continue;
            }
            else if (range > 3 &&
                     (_hist[maxHistoryLength - 1] == _hist[maxHistoryLength - 3] &&
                     _hist[maxHistoryLength - 2] == _hist[maxHistoryLength - 4]))
            {
                // Alternation such as 1, 6, 1, 6 is rejected when range is above 3.
                fail = true;
                continue;
            }
            else if (range > 5)
            {
                // Compares the last three values with the triple ending 3 to 6 positions earlier,
                // in the same order and reversed, so 2, 5, 8 followed later by 2, 5, 8 or 8, 5, 2
                // is rejected.
                for (i = 3; i < 7; ++i)
                {
                    if ((_hist[maxHistoryLength - 1] == _hist[maxHistoryLength - 1 - i] &&
                         _hist[maxHistoryLength - 2] == _hist[maxHistoryLength - 1 - i - 1] &&
                         _hist[maxHistoryLength - 3] == _hist[maxHistoryLength - 1 - i - 2]) ||
                        (_hist[maxHistoryLength - 1] == _hist[maxHistoryLength - 1 - i - 2] &&
                         _hist[maxHistoryLength - 2] == _hist[maxHistoryLength - 1 - i - 1] &&
                         _hist[maxHistoryLength - 3] == _hist[maxHistoryLength - 1 - i]))
                    {
                        fail = true;
                        break;
                    }
                }

                if (fail)
                    continue;
            }
        }

        return _hist[maxHistoryLength - 1];
    }
}
