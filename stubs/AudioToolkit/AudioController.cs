// Stand-in for the audio toolkit: AudioController (plays sounds by audio ID from its categories; sounds nothing, but
// keeps what is playing, the current music and ambience, paused sounds, the categories' volumes, the music and audio
// switches). Additional controllers (loaded beside the main one) add their categories.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : SingletonMonoBehaviour<AudioController>
{
    public AudioCategory[] AudioCategories = new AudioCategory[0];

    public bool isAdditionalAudioController;

    public float Volume = 1f;

    [SerializeField]
    private bool _musicEnabled = true;

    [SerializeField]
    private bool _audioDisabled;

    private static readonly List<AudioController> controllers = new List<AudioController>();
    private static readonly List<AudioObject> playing = new List<AudioObject>();
    private static AudioObject currentMusic;
    private static AudioObject currentAmbience;

    public override bool isSingletonObject
    {
        get { return !isAdditionalAudioController; }
    }

    // Off: the music pauses, and music played meanwhile waits paused; on: it goes on.
    public bool musicEnabled
    {
        get { return _musicEnabled; }
        set
        {
            if (_musicEnabled == value)
                return;
            _musicEnabled = value;
            AudioObject music = GetCurrentMusic();
            if (music == null)
                return;
            if (value)
                music.Unpause();
            else
                music.Pause();
        }
    }

    // On: every sound stops and none plays.
    public bool DisableAudio
    {
        get { return _audioDisabled; }
        set
        {
            _audioDisabled = value;
            if (value)
                StopAll();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        if (!controllers.Contains(this))
            controllers.Add(this);
    }

    protected override void OnDestroy()
    {
        controllers.Remove(this);
        base.OnDestroy();
    }

    // The main controller first, then the additional ones.
    public static List<AudioController> GetAllAudioControllers()
    {
        List<AudioController> all = new List<AudioController>();
        AudioController main = DoesInstanceExist();
        if (main != null)
            all.Add(main);
        foreach (AudioController c in controllers)
        {
            if (c != null && c != main)
                all.Add(c);
        }
        return all;
    }

    public static AudioItem GetAudioItem(string audioID)
    {
        if (string.IsNullOrEmpty(audioID))
            return null;
        foreach (AudioController c in GetAllAudioControllers())
        {
            if (c.AudioCategories == null)
                continue;
            foreach (AudioCategory category in c.AudioCategories)
            {
                if (category == null)
                    continue;
                category.controller = c;
                AudioItem item = category.Find(audioID);
                if (item != null)
                    return item;
            }
        }
        return null;
    }

    private static List<AudioCategory> FindCategories(string categoryName)
    {
        List<AudioCategory> found = new List<AudioCategory>();
        foreach (AudioController c in GetAllAudioControllers())
        {
            if (c.AudioCategories == null)
                continue;
            foreach (AudioCategory category in c.AudioCategories)
            {
                if (category != null && category.Name == categoryName)
                    found.Add(category);
            }
        }
        return found;
    }

    private static AudioObject Launch(string audioID, float volume, float delay, float startTime)
    {
        AudioController main = DoesInstanceExist();
        if (main == null)
        {
            Debug.LogWarning("No AudioController to play '" + audioID + "'");
            return null;
        }
        if (main.DisableAudio)
            return null;
        AudioItem item = GetAudioItem(audioID);
        if (item == null)
        {
            Debug.LogWarning("Audio item with name '" + audioID + "' does not exist");
            return null;
        }
        GameObject go = new GameObject("AudioObject:" + audioID);
        go.AddComponent<AudioSource>();
        AudioObject audio = go.AddComponent<AudioObject>();
        audio.Begin(audioID, item, volume, delay, startTime);
        playing.Add(audio);
        return audio;
    }

    internal static void Forget(AudioObject audio)
    {
        playing.Remove(audio);
    }

    private static List<AudioObject> Live()
    {
        playing.RemoveAll(a => a == null);
        return new List<AudioObject>(playing);
    }

    public static AudioObject Play(string audioID)
    {
        return Play(audioID, 1f, 0f, 0f);
    }

    public static AudioObject Play(string audioID, float volume, float delay, float startTime)
    {
        return Launch(audioID, volume, delay, startTime);
    }

    public static bool IsPlaying(string audioID)
    {
        foreach (AudioObject audio in Live())
        {
            if (audio.audioID == audioID && audio.IsPlaying())
                return true;
        }
        return false;
    }

    public static void Stop(string audioID)
    {
        Stop(audioID, 0f);
    }

    /// <summary>
    /// A negative fadeOut is clamped to 0 here, so the sound stops at once; in the public toolkit a
    /// negative fade-out length means the sub-item's own fade-out time is used.
    /// </summary>
    public static void Stop(string audioID, float fadeOut)
    {
        foreach (AudioObject audio in Live())
        {
            if (audio.audioID == audioID)
                audio.Stop(Mathf.Max(fadeOut, 0f));
        }
    }

    public static void StopAll()
    {
        StopAll(0f);
    }

    public static void StopAll(float fadeOut)
    {
        foreach (AudioObject audio in Live())
            audio.Stop(Mathf.Max(fadeOut, 0f));
    }

    public static AudioObject PlayMusic(string audioID, float volume)
    {
        return PlayMusic(audioID, volume, 0f, 0f);
    }

    /// <summary>
    /// The music before it stops at once here, with no fade; the public toolkit fades from the old
    /// music to the new over the controller's music cross-fade time.
    /// </summary>
    public static AudioObject PlayMusic(string audioID, float volume, float delay, float startTime)
    {
        StopMusic();
        AudioObject music = Launch(audioID, volume, delay, startTime);
        currentMusic = music;
        AudioController main = DoesInstanceExist();
        if (music != null && main != null && !main.musicEnabled)
            music.Pause();
        return music;
    }

    public static AudioObject GetCurrentMusic()
    {
        if (currentMusic == null)
            currentMusic = null;    // destroyed: gone
        return currentMusic;
    }

    public static void StopMusic()
    {
        StopMusic(0f);
    }

    public static void StopMusic(float fadeOut)
    {
        AudioObject music = GetCurrentMusic();
        currentMusic = null;
        if (music != null)
            music.Stop(Mathf.Max(fadeOut, 0f));
    }

    public static AudioObject PlayAmbienceSound(string audioID, float volume)
    {
        StopAmbienceSound();
        currentAmbience = Launch(audioID, volume, 0f, 0f);
        return currentAmbience;
    }

    public static void StopAmbienceSound()
    {
        AudioObject ambience = currentAmbience;
        currentAmbience = null;
        if (ambience != null)
            ambience.Stop();
    }

    // Pauses and unpauses are at once (the fade lengths are not waited for).
    public static void PauseCategory(string categoryName, float fadeOut)
    {
        List<AudioCategory> categories = FindCategories(categoryName);
        foreach (AudioObject audio in Live())
        {
            if (categories.Contains(audio.category))
                audio.Pause();
        }
    }

    public static void UnpauseCategory(string categoryName, float fadeIn)
    {
        List<AudioCategory> categories = FindCategories(categoryName);
        foreach (AudioObject audio in Live())
        {
            if (categories.Contains(audio.category) && !IsHeldMusic(audio))
                audio.Unpause();
        }
    }

    /// <summary>
    /// The fadeOut and fadeIn of the music and all-sound pause calls are ignored here as well, so
    /// they pause or resume at once; the public toolkit fades the volume over them.
    /// </summary>
    public static void PauseMusic(float fadeOut)
    {
        AudioObject music = GetCurrentMusic();
        if (music != null)
            music.Pause();
    }

    public static void UnpauseMusic(float fadeIn)
    {
        AudioObject music = GetCurrentMusic();
        if (music != null && !IsHeldMusic(music))
            music.Unpause();
    }

    public static void PauseAll(float fadeOut)
    {
        foreach (AudioObject audio in Live())
            audio.Pause();
    }

    public static void UnpauseAll(float fadeIn)
    {
        foreach (AudioObject audio in Live())
        {
            if (!IsHeldMusic(audio))
                audio.Unpause();
        }
    }

    // Music stays paused while music is switched off.
    private static bool IsHeldMusic(AudioObject audio)
    {
        AudioController main = DoesInstanceExist();
        return audio == GetCurrentMusic() && main != null && !main.musicEnabled;
    }
}
