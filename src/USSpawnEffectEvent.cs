/*
 * Plays an EffectObject on a target when the sequence fires. TargetType picks the affected object
 * or a chosen object; World picks nothing, so nothing spawns. Spawning tries the prefab's name
 * first and the prefab itself second. It can then set a local position and rotation before playing
 * the effect. Ending, stopping or undoing only drops the reference.
 */
using UnityEngine;
using WellFired;
using Champion;

[USequencerEvent("Custom/Spawn/Effect")]
[USequencerFriendlyName("Spawn Effect Prefab")]
public class USSpawnEffectEvent : USEventBase, IPreloadable
{
    public enum eTargetType {
        AffectedObject,
        SpecificObject,
        World,
    }
    
    /// <summary>
    /// World falls through spawnTarget's switch to null, so needSpawnTarget holds and Spawn exits.
    /// </summary>
    public eTargetType TargetType = eTargetType.AffectedObject;
    [SerializeField] private GameObject _spawnTarget;

    public GameObject SpawnPrefab;
    
    [SerializeField] private bool _ApplyTransform = false;
    [SerializeField] private Vector3 _SpawnPosition = Vector3.zero;
    [SerializeField] private Quaternion _SpawnRotation;

    /// <summary>
    /// Set by Spawn; while it is non-null, another fire spawns nothing.
    /// </summary>
    public EffectObject instance { get; protected set; }
	
	public bool needPrefab { get { return SpawnPrefab == null; } }
    public string prefabName { get { return SpawnPrefab != null ? SpawnPrefab.name : null; } }

    public bool needSpawnTarget { get { return spawnTarget == null; } }
    public bool IsSpawned { get { return instance != null; } }

    public GameObject spawnTarget {
        get {
            switch (TargetType) {
            case eTargetType.AffectedObject: return AffectedObject == null ? null : AffectedObject;
		    case eTargetType.SpecificObject: return _spawnTarget;
            }
            
            return null;
        }
    }

	public bool applyTransform { get { return _ApplyTransform; } }
	public Vector3 spawnPosition { get { return _SpawnPosition; } }
    public Quaternion spawnRotation { get { return _SpawnRotation; } }

	
	public override void FireEvent() {
        Spawn();
    }

	public override void ProcessEvent(float deltaTime) {
	}

	public override void EndEvent() {
        // Forgets the instance without destroying it here, so the next fire can spawn a new one.
        instance = null;
    }
	
	public override void StopEvent() {
        instance = null;
	}

	public override void UndoEvent() {
		instance = null;
	}

	protected void Spawn() {
        if (IsSpawned) return;
        if (needPrefab) return;
        if (needSpawnTarget) return;

	    // The lookup by name comes first; the prefab reference is used only when that returns
	    // null.
	    instance = EffectObject.Create(spawnTarget, prefabName);
	    if (instance == null) instance = EffectObject.Create(spawnTarget, SpawnPrefab);
	    if (instance == null) return;
	    
	    if (applyTransform) {
	        // These are local values, so they are relative to the effect's parent, if it has one.
	        instance.transform.localPosition = spawnPosition;
	        instance.transform.localRotation = spawnRotation;
	    }
	    
	    instance.Play();
    }

    protected void Despawn() {
        if (EffectObject.IsUsing(instance)) instance.Destroy();
        instance = null;
    }

    public void Compile(GameObject owner, PreloadData preload) {
        // prefabName is null when no prefab is set.
        if (preload != null) preload.AddEffect(prefabName);
    }

    /// <summary>
    /// Yields 0 when the prefab is null or has no EffectObject component.
    /// </summary>
    private float GetDuration(GameObject prefab) {
        float duration = 0;
        
        if (prefab != null) {
            var effect = prefab.GetComponent<EffectObject>();
            if (effect != null) duration = effect.GetDuration();
        }

        return duration;
    }
}
