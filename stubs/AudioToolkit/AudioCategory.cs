// Stand-in for the audio toolkit: AudioCategory (a named group of audio items with one volume, e.g. "BGM", "SFX").
using System;

[Serializable]
public class AudioCategory
{
    public string Name;

    public float Volume = 1f;

    public AudioItem[] AudioItems = new AudioItem[0];

    [NonSerialized]
    internal AudioController controller;

    internal AudioItem Find(string audioID)
    {
        if (AudioItems == null)
            return null;
        foreach (AudioItem item in AudioItems)
        {
            if (item != null && item.Name == audioID)
            {
                item.category = this;
                return item;
            }
        }
        return null;
    }
}
