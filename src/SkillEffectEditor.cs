/*
 * Previews a skill by pairing a scene uSequencer with an effect prefab picked by level and spawned
 * on the player or enemy. The selection, level, target, looping flag, speed and destroy time are
 * read and written through CommonUtil under SkillEffect/ keys rather than kept in fields. Awake
 * builds name-keyed tables of skill data and sequencers. Selecting a skill or level stops and
 * replays the matching sequencer and respawns the effect. When a sequencer finishes, its callback
 * stops everything and, if looping is on, schedules another Play.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using MaldivesUnity.Util;

public class SkillEffectEditor : MonoBehaviour
{
    public enum eTargetType
    {
        Player,
        Enemy
    }

    [Serializable]
    public class SkillEffectData
    {
        public string Name;
        public GameObject LV1;
        public GameObject LV2;
        public GameObject LV3;
        public GameObject LV4;
        public GameObject LV5;
    }

    public GameObject player;
    public GameObject enemy;
    public SkillEffectData[] data;

    /// <summary>
    /// Keyed by SkillEffectData.Name; ToDictionary throws on a null or duplicate name.
    /// </summary>
    protected Dictionary<string, SkillEffectData> skills = new Dictionary<string,SkillEffectData>();
    /// <summary>
    /// Keyed by the sequencer object's name, which must match a skill's Name for its effect to
    /// spawn.
    /// </summary>
    protected Dictionary<string, WellFired.USSequencer> sequencers = new Dictionary<string, WellFired.USSequencer>();

    protected WellFired.USSequencer selectedSequencer;
    protected EffectObject effectInstance;

    public string skillName
    {
        get { return CommonUtil.GetString("SkillEffect/Name", null); }
        set { CommonUtil.SetString("SkillEffect/Name", value); }
    }

    public int skillLevel
    {
        // When no level is stored, the level defaults to 1.
        get { return CommonUtil.GetInt("SkillEffect/Level", 1); }
        set { CommonUtil.SetInt("SkillEffect/Level", value); }
    }

    public eTargetType targetType
    {
        get { return (eTargetType)CommonUtil.GetInt("SkillEffect/Target", 0); }
        set { CommonUtil.SetInt("SkillEffect/Target", (int)value); }
    }

    public bool looping
    {
        // Stored as the integer 1 for true and 0 for false.
        get { return CommonUtil.GetInt("SkillEffect/Looping", 0) == 0 ? false : true; }
        set { CommonUtil.SetInt("SkillEffect/Looping", value ? 1 : 0); }
    }

    public float playbackSpeed
    {
        get { return CommonUtil.GetFloat("SkillEffect/PlaybackSpeed", 1f); }
        set
        {
            // Compares against the stored value, so setting the same speed again skips both the
            // write and the change handler.
            if (playbackSpeed == value)
            {
                return;
            }

            CommonUtil.SetFloat("SkillEffect/PlaybackSpeed", value);
            OnPlaybackSpeedChanged();
        }
    }

    public float destroyTime
    {
        // Negative values are clamped to 0 on both read and write.
        get { return Mathf.Max(CommonUtil.GetFloat("SkillEffect/DestroyTime", 0f), 0f); }
        set { CommonUtil.SetFloat("SkillEffect/DestroyTime", Mathf.Max(0f, value)); }
    }

    public GameObject target
    {
        // Any stored target other than Player resolves to the enemy.
        get { return targetType == eTargetType.Player ? player : enemy; }
    }

    public bool isPlaying
    {
        get { return selectedSequencer != null ? selectedSequencer.IsPlaying : false; }
    }

    void Awake()
    {
        UpdateSkillTable();
        UpdateSequencerTable();

        WellFired.USSequencer dummy = null;
        if (sequencers.TryGetValue("Dummy", out dummy))
        {
            dummy.Play();
            dummy.Stop();
        }
    }

    public void Select(string name)
    {
        skillName = name;
        OnSelectSkill();
    }

    public void Select(int level)
    {
        skillLevel = level;
        OnSelectSkill();
    }

    void OnSelectSkill()
    {
        if (string.IsNullOrEmpty(skillName))
        {
            return;
        }

        // Outside play mode, only the stored selection changes.
        if (Application.isPlaying)
        {
            // If no sequencer has this name, selectedSequencer becomes null and the following Stop
            // and Play do nothing.
            Stop();
            sequencers.TryGetValue(skillName, out selectedSequencer);
            Stop();
            Play();
        }
    }

    public void Play()
    {
        if (Application.isPlaying == false || selectedSequencer == null)
        {
            return;
        }

        selectedSequencer.Stop();
        // Stopping and rewinding to 0 makes Play restart from the beginning even if the sequencer
        // was already running.
        selectedSequencer.RunningTime = 0;

        selectedSequencer.Play();

        // CreateEffect returns early while an effect exists, so a fresh effect appears only after
        // Stop has destroyed the old one.
        CreateEffect();
    }

    public void Stop()
    {
        if (Application.isPlaying == false || selectedSequencer == null)
        {
            return;
        }

        selectedSequencer.Pause();
        selectedSequencer.Stop();

        DestroyEffect();
    }

    public void OnPlaybackSpeedChanged()
    {
        if (Application.isPlaying == false)
        {
            return;
        }

        if (selectedSequencer != null)
        {
            selectedSequencer.PlaybackRate = playbackSpeed;
        }

        if (effectInstance != null)
        {
            effectInstance.playbackSpeed = playbackSpeed;
        }
    }

    void Loop()
    {
        // Guards against several finish callbacks queueing more than one Play. The zero-delay
        // Invoke runs Play on a later update, outside the finish callback.
        if (IsInvoking("Play"))
        {
            return;
        }

        Invoke("Play", 0f);
    }

    void CreateEffect()
    {
        if (effectInstance != null)
        {
            return;
        }

        SkillEffectData skillData = null;
        if (skills.TryGetValue(skillName, out skillData) == false)
        {
            return;
        }

        GameObject prefab = null;
        // Levels outside 1 to 5 leave the prefab null, so no effect spawns.
        switch (skillLevel)
        {
            case 1: prefab = skillData.LV1; break;
            case 2: prefab = skillData.LV2; break;
            case 3: prefab = skillData.LV3; break;
            case 4: prefab = skillData.LV4; break;
            case 5: prefab = skillData.LV5; break;
        }

        if (prefab == null)
        {
            return;
        }

        // The target is resolved at spawn time, so changing targetType affects only the next
        // spawn.
        effectInstance = EffectObject.Create(target, prefab);
        effectInstance.playbackSpeed = playbackSpeed;
        effectInstance.Play();
    }

    void DestroyEffect()
    {
        if (effectInstance == null)
        {
            return;
        }

        effectInstance.Destroy();
        // Clearing the reference is what allows the next CreateEffect to spawn again.
        effectInstance = null;
    }

    public void UpdateList()
    {
        UpdateSkillTable();
        UpdateSequencerTable();

        // Rebuilt in sequencer order. Existing entries keep their prefabs, scene sequencers
        // without an entry get an empty one, and entries with no matching sequencer are dropped.
        var newSkills = new Dictionary<string, SkillEffectData>();
        foreach (var entry in sequencers.Values)
        {
            SkillEffectData skillData = null;
            if (skills.TryGetValue(entry.name, out skillData))
            {
                newSkills.Add(entry.name, skillData);
            }
            else
            {
                skillData = new SkillEffectData();
                skillData.Name = entry.name;
                newSkills.Add(entry.name, skillData);
            }
        }
        skills = newSkills;

        // Writes the rebuilt table back to the serialized array, so it ends up with one entry per
        // sequencer.
        data = newSkills.Values.ToArray();
    }

    void UpdateSkillTable()
    {
        skills = data != null ? data.ToDictionary(p => p.Name, p => p) : new Dictionary<string, SkillEffectData>();
    }

    void UpdateSequencerTable()
    {
        // FindObjectsOfType returns only active loaded objects, and two sequencers with the same
        // name make ToDictionary throw.
        var current = FindObjectsOfType(typeof(WellFired.USSequencer)) as WellFired.USSequencer[];
        sequencers = current.ToDictionary(p => p.name, p => p);

        foreach (var entry in sequencers.Values)
        {
            // Plain assignment replaces any handler the sequencer already had.
            entry.PlaybackFinished = OnSequencerFinished;
        }

        if (skillName != null)
        {
            // Re-resolves the selection after rescanning, so selectedSequencer matches the stored
            // name, or becomes null if no sequencer has it.
            sequencers.TryGetValue(skillName, out selectedSequencer);
        }
    }

    void OnSequencerFinished(WellFired.USSequencer seq)
    {
        // stop
        Stop();
        
        // loop
        if (looping)
        {
            Loop();
        }        
    }

} // class SkillEffectEditor
