/// <summary>
/// Produces floats from 0 to 1 by taking a filtered digit 0 to 9 from a FilteredRandomRange, adding
/// a random fraction and scaling by 0.1. It then rejects values that cluster or trend. A five-entry
/// history is shifted on each call and the candidate written into its last slot; after fifty
/// rejections, the last candidate is kept.
/// </summary>
public class FilteredRandomReal : System.Object
{
    private static readonly int RandMax = 32767;
    private static readonly int OVER_CONSTRAINED_MAX_LOOPS = 50;

    private bool m_change = false;
    /// <summary>
    /// Float history, oldest first, pre-filled so the comparisons work from the first call; the
    /// checks below need at least five entries.
    /// </summary>
    private float[] m_hist = new float[] { 0.9f, 0.3f, 0.1f, 0.4f, 0.6f };
    private FilteredRandomRange m_filteredRandomRange = new FilteredRandomRange();

    public FilteredRandomReal()
    {
    }

    public float Next()
    {
        int i;
        int invalidLoopCount = 0;
        int maxHistoryLength = m_hist.Length;

        for (i = 0; i < maxHistoryLength - 1; i++)
        {
            m_hist[i] = m_hist[i + 1];
        }

        m_change = true;

        while (m_change && invalidLoopCount < OVER_CONSTRAINED_MAX_LOOPS)
        {
            m_change = false;
            invalidLoopCount++;

            // Each retry also calls the digit generator, so rejected draws still advance that
            // generator's own history.
            float rangedValue = (float)m_filteredRandomRange.Next(10);
            // Set after the first draw, so only the very first digit uses the default run length
            // of 1; later digits may repeat once.
            m_filteredRandomRange.repeatingRunLength = 2;
            // The integer draw is 0 to 32766 and the factor is 1/32766, so the fraction spans 0 to
            // 1 inclusive; digit 9 plus fraction 1 scales to 1.0, the top the clamp allows.
            float rawRandom = (float)UnityEngine.Random.Range(0, RandMax) * (1.0f / (RandMax - 1));
            float value = rangedValue + rawRandom;
            value *= 0.1f;
            if (value > 1.0f)
                value = 1.0f;

            // histories un-shift
            m_hist[maxHistoryLength - 1] = value;

            float a = m_hist[maxHistoryLength - 1] - m_hist[maxHistoryLength - 2];
            float b = m_hist[maxHistoryLength - 1] - m_hist[maxHistoryLength - 3];
            float c = m_hist[maxHistoryLength - 2] - m_hist[maxHistoryLength - 3];

            const float threatholdValue = 0.1f;
            // Rejects when the newest three values all lie within 0.1 of one another.
            if (a <= threatholdValue && a >= -threatholdValue &&
                b <= threatholdValue && b >= -threatholdValue &&
                c <= threatholdValue && c >= -threatholdValue)
            {
                m_change = true;
            }
            else
            {
                // ２個前の間隔を調査 (重複、局部停滞抑止)
                float d = m_hist[maxHistoryLength - 1] - m_hist[maxHistoryLength - 2];
                if (d <= 0.02f && d >= -0.02f)
                {
                    m_change = true;
                }
                else if (m_hist[maxHistoryLength - 1] > m_hist[maxHistoryLength - 2] &&
                    m_hist[maxHistoryLength - 2] > m_hist[maxHistoryLength - 3] &&
                    m_hist[maxHistoryLength - 3] > m_hist[maxHistoryLength - 4] &&
                    m_hist[maxHistoryLength - 4] > m_hist[maxHistoryLength - 5] ||

                    m_hist[maxHistoryLength - 1] < m_hist[maxHistoryLength - 2] &&
                    m_hist[maxHistoryLength - 2] < m_hist[maxHistoryLength - 3] &&
                    m_hist[maxHistoryLength - 3] < m_hist[maxHistoryLength - 4] &&
                    m_hist[maxHistoryLength - 4] < m_hist[maxHistoryLength - 5])
                {
                    // Five values in strict order, such as 0.1, 0.3, 0.5, 0.7, 0.9, also force a
                    // redraw.
                    m_change = true;
                }
            }
        }

        return m_hist[maxHistoryLength - 1];
    }
}
