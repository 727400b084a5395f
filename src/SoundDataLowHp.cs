/*
 * Chooses a low-health sound by comparing a dp value against thresholds. On first use, data is
 * copied and sorted by dp from high to low, and that copy is cached, so later changes to data are
 * ignored.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[Serializable]
public class SoundDataLowHp
{
    public SoundData[] data;

    protected SoundData[] sorted;

    public string GetSoundName(float dp)
    {
        if (this.data == null || this.data.Length == 0)
        {
            return string.Empty;
        }

        if (this.sorted == null)
        {
            this.sorted = new SoundData[this.data.Length];
            this.data.CopyTo(this.sorted, 0);
            Array.Sort(this.sorted, _OrderComparer);
        }

        string soundName = string.Empty;
        // Walks the thresholds downward and keeps the last one still at or above dp. With
        // thresholds 50, 30 and 10 and dp 25, it keeps 50, then 30, stops at 10 and returns the 30
        // sound; dp 60 returns empty, and dp 5 returns the 10 sound.
        foreach (SoundData item in this.sorted)
        {
            if (dp > item.dp)
            {
                break;
            }

            soundName = item.soundName;
        }

        return soundName;
    }

    private class SoundDataComparer : IComparer<SoundData>
    {
        public int Compare(SoundData a, SoundData b)
        {
            // Putting b before a gives descending order.
            return b.dp.CompareTo(a.dp);
        }
    }

    [Serializable]
    public class SoundData
    {
        public float dp;
        public string soundName;
    }

    private static SoundDataComparer _OrderComparer = new SoundDataComparer();
}
