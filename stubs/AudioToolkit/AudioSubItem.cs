// Stand-in for the audio toolkit: AudioSubItem (one clip of an audio item, with its own volume).
using System;
using UnityEngine;

[Serializable]
public class AudioSubItem
{
    public AudioClip Clip;

    public float Volume = 1f;
}
