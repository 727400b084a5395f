/*
 * Plays a skill-specific effect on a character when the sequence fires in play mode with the
 * hitEffect option on. The character comes from the target chosen by TargetType. Its skill is the
 * one executing now or, failing that, the last one used. A SpawnSkillEffectInfos entry with that
 * skill id supplies the prefab name. The max-level name is used once the skill's total level
 * reaches MaxLevel.
 */
using UnityEngine;
using WellFired;
using Evdebex.Skill;

[USequencerEvent("Legacy/Spawn/Skill Effect")]
[USequencerFriendlyName ("Spawn Effect Prefab")]
public class USSpawnSkillEffectEvent : USEventBase
{
    public enum eTargetType {
        AffectedObject,
        SpecificObject,
        World,
    }

    /// <summary>
    /// World matches neither case in spawnTarget, so it yields null and nothing spawns.
    /// </summary>
    public eTargetType TargetType = eTargetType.AffectedObject;
    
    public GameObject _spawnTarget;

    public int SpawnSkillEffectCount;
    public SpawnSkillEffectInfo[] SpawnSkillEffectInfos;

    public USSpawnSkillEffectEvent() {
    }

    [System.Serializable]
    public class SpawnSkillEffectInfo {
        public int skill_id;

        public string spawnPrefabName;
        public string maxLvSpawnPrefabName;
    }

    /// <summary>
    /// Ending, stopping or undoing only clears this reference; the effect itself is not destroyed
    /// here.
    /// </summary>
    public EffectObject instance { get; protected set; }

    public bool IsSpawned { get { return instance != null; }}

    public GameObject spawnTarget {
        get {
            switch (TargetType) {
            case eTargetType.AffectedObject: return AffectedObject == null ? null : AffectedObject;
            case eTargetType.SpecificObject: return _spawnTarget;
            }
            
            return null;
        }
    }

	public override void FireEvent() {
        Spawn();
    }

	public override void ProcessEvent(float runningTime) {
    }

	public override void EndEvent() {
        instance = null;
    }
	
	public override void StopEvent() {
        instance = null;
	}

	public override void UndoEvent() {
        instance = null;
	}

    protected void Spawn() {
        if (IsSpawned || !Options.hitEffect) return;

        if (spawnTarget == null) return;
        var character = spawnTarget.GetComponent<Character>();
        if (character == null) return;

        if (Application.isPlaying == false) return;


        // Prefers the skill being executed and falls back to the last used one, choosing item and
        // data separately.
        var skillItem = character.skillExecuteItem != null ? character.skillExecuteItem : character.lastUseSkill;
        var skillData = character.skillExecuteItemData != null ? character.skillExecuteItemData : character.lastUseSkillData;

        if (skillItem == null || skillData == null || SpawnSkillEffectInfos == null || SpawnSkillEffectInfos.Length <= 0) return;

        foreach (var info in SpawnSkillEffectInfos) {
            if (skillItem.Skill_ID == info.skill_id) {

                var spawnPrefabName = string.Empty;
                // At or above max level, the max-level name is picked: with MaxLevel 5, total
                // levels 5 and 6 use maxLvSpawnPrefabName, while 4 uses spawnPrefabName.
                if (skillItem.GetSkillTotalLevel() >= skillData.MaxLevel) {
                    spawnPrefabName = info.maxLvSpawnPrefabName;
                }
                else {
                    spawnPrefabName = info.spawnPrefabName;
                }

                // Every matching entry spawns and instance keeps the last one; a failed create
                // returns and ends the scan.
                instance = EffectObject.Create(spawnTarget, spawnPrefabName);

                if (instance == null) return;
                instance.Play();
            }
        }
    }

    protected void Despawn() {
        if (EffectObject.IsUsing(instance)) instance.Destroy();
        instance = null;
    }
}
