// Stand-in for the audio toolkit: AudioObject (one sound playing: its item, the clip picked, its audio source, its
// volume from item, clip, category and controller; it leaves when its clip has run out or it is stopped).
using UnityEngine;

public class AudioObject : MonoBehaviour
{
    public string audioID;

    public AudioItem audioItem;

    public AudioSubItem subItem;

    public AudioCategory category;

    private AudioSource source;
    private float playVolume = 1f;
    private float startAt;          // unscaled time at which a delayed play begins
    private bool pending;           // waiting for its delay
    private bool paused;
    private bool stopped;
    private float fadeOutLength;
    private float fadeOutFrom = -1f;

    public AudioSource primaryAudioSource
    {
        get
        {
            if (source == null)
                source = GetComponent<AudioSource>();
            return source;
        }
    }

    public float clipLength
    {
        get { return subItem != null && subItem.Clip != null ? subItem.Clip.length : 0f; }
    }

    public float audioTime
    {
        get { return primaryAudioSource != null ? primaryAudioSource.time : 0f; }
    }

    public float timeUntilEnd
    {
        get { return Mathf.Max(0f, clipLength - audioTime); }
    }

    internal void Begin(string id, AudioItem item, float volume, float delay, float startTime)
    {
        audioID = id;
        audioItem = item;
        category = item.category;
        playVolume = volume;
        subItem = item.PickSubItem();
        AudioSource s = primaryAudioSource;
        s.clip = subItem != null ? subItem.Clip : null;
        s.loop = item.Loop == AudioItem.LoopType.LoopSubitem;
        ApplyVolume();
        if (delay > 0f)
        {
            pending = true;
            startAt = Time.unscaledTime + delay;
            return;
        }
        s.Play();
        if (startTime > 0f)
            s.time = startTime;
    }

    // Playing: sounding, or waiting for its delay; a paused sound isn't playing.
    public bool IsPlaying()
    {
        if (stopped)
            return false;
        if (pending)
            return true;
        return !paused && Sounding();
    }

    public bool IsPaused()
    {
        return paused && !stopped;
    }

    // Whether the clip still sounds; a sequence goes on with the item's next clip when one runs out.
    private bool Sounding()
    {
        AudioSource s = primaryAudioSource;
        if (s == null)
            return false;
        if (s.isPlaying)
            return true;
        if (audioItem == null || audioItem.Loop != AudioItem.LoopType.LoopSequence || clipLength <= 0f)
            return false;
        subItem = audioItem.PickSubItem();
        s.clip = subItem != null ? subItem.Clip : null;
        ApplyVolume();
        s.Play();
        return s.isPlaying;
    }

    public void Pause()
    {
        if (stopped || paused)
            return;
        paused = true;
        primaryAudioSource.Pause();
    }

    public void Unpause()
    {
        if (stopped || !paused)
            return;
        paused = false;
        primaryAudioSource.UnPause();
    }

    public void Stop()
    {
        Stop(0f);
    }

    // Stops at once, or lowers the volume to nothing over fadeOut seconds first.
    public void Stop(float fadeOut)
    {
        if (stopped)
            return;
        if (fadeOut > 0f && !pending && !paused)
        {
            if (fadeOutFrom < 0f)
            {
                fadeOutFrom = Time.unscaledTime;
                fadeOutLength = fadeOut;
            }
            return;
        }
        stopped = true;
        if (primaryAudioSource != null)
            primaryAudioSource.Stop();
        AudioController.Forget(this);
        Destroy(gameObject);
    }

    internal void ApplyVolume()
    {
        AudioSource s = primaryAudioSource;
        if (s == null)
            return;
        float volume = playVolume * (audioItem != null ? audioItem.Volume : 1f) * (subItem != null ? subItem.Volume : 1f);
        AudioController controller = category != null ? category.controller : null;
        if (category != null)
            volume *= category.Volume;
        if (controller != null)
            volume *= controller.Volume;
        if (fadeOutFrom >= 0f)
            volume *= 1f - Mathf.Clamp01((Time.unscaledTime - fadeOutFrom) / fadeOutLength);
        s.volume = volume;
    }

    private void Update()
    {
        if (stopped)
            return;
        if (pending && Time.unscaledTime >= startAt)
        {
            pending = false;
            primaryAudioSource.Play();
        }
        ApplyVolume();
        if (fadeOutFrom >= 0f && Time.unscaledTime - fadeOutFrom >= fadeOutLength)
        {
            fadeOutFrom = -1f;
            Stop(0f);
            return;
        }
        if (!pending && !paused && !Sounding())
            Stop(0f);
    }

    private void OnDestroy()
    {
        stopped = true;
        AudioController.Forget(this);
    }
}
