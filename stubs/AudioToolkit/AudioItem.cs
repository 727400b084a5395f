// Stand-in for the audio toolkit: AudioItem (a sound the game plays by name: its clips, volume and loop mode).
using System;

[Serializable]
public class AudioItem
{
    public enum LoopType
    {
        NoLoop,
        LoopSubitem,    // the picked clip over and over
        LoopSequence,   // each clip in turn, round and round
    }

    public string Name;

    public LoopType Loop = LoopType.NoLoop;

    public float Volume = 1f;

    public AudioSubItem[] subItems = new AudioSubItem[0];

    [NonSerialized]
    internal int nextSubItem;

    [NonSerialized]
    internal AudioCategory category;

    // The clip a new play takes: the items' clips in turn.
    internal AudioSubItem PickSubItem()
    {
        if (subItems == null || subItems.Length == 0)
            return null;
        AudioSubItem picked = subItems[nextSubItem % subItems.Length];
        nextSubItem = (nextSubItem + 1) % subItems.Length;
        return picked;
    }
}
