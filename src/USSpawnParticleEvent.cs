/*
 * Spawns a prefab as an effect when the sequence fires and removes it on end, stop or undo. The
 * base places the instance at a spawn pose, then shifts it by offset and turns it by direction in
 * that pose's frame; subclasses supply the transform, offset and direction. It uses the pool named
 * poolName if that pool exists and otherwise instantiates the prefab. The instance is driven
 * through its EffectObject if it has one, or through its child ParticleSystems.
 */
using UnityEngine;
using WellFired;

public class USSpawnParticleEventBase : USEventBase
{
    public string _PoolName;
    public GameObject _spawnPrefab;
    
    /// <summary>
    /// Non-null from a successful Spawn until Despawn, so another fire while it is set spawns
    /// nothing.
    /// </summary>
    protected GameObject instance;
    protected EffectObject effect;
    protected ParticleSystem[] particles;

    protected Vector3 _spawnPosition;
    protected Quaternion _spawnRotation;

    protected float lastSimulateTime;

    /// <summary>
    /// Applies only to instances without an in-use EffectObject; when false, such an instance stays
    /// in the scene and is only forgotten.
    /// </summary>
    public bool destroyOnEnd = true;

    public string poolName { get { return _PoolName; } }
    public virtual GameObject spawnPrefab { get { return _spawnPrefab; } }
    /// <summary>
    /// Null here, so the base spawns at the origin with identity rotation unless a subclass
    /// overrides it.
    /// </summary>
    public virtual Transform spawnTransform { get { return null; } }

    public Vector3 spawnPosition {get {return _spawnPosition;} protected set { _spawnPosition = value; }}
    public Quaternion spawnRotation {get {return _spawnRotation;} protected set { _spawnRotation = value; }}

    public virtual Vector3 offset { get { return Vector3.zero; } set {}}
    public virtual Quaternion direction { get { return Quaternion.identity; } set {} }
	
	public bool isSpawned { get { return instance != null; } }

	public override void FireEvent() {
	    InitSpawnTransform();
        Spawn();
    }

	/// <summary>
	/// Reads the transform's world pose once, at fire time; later motion of that transform is not
	/// followed.
	/// </summary>
	protected virtual void InitSpawnTransform() {
        spawnPosition = Vector3.zero;
        spawnRotation = Quaternion.identity;

        if (spawnTransform != null) {
            spawnPosition = spawnTransform.position;
            spawnRotation = spawnTransform.rotation;
        }
	}

	public override void ProcessEvent(float deltaTime) {
    }

	public override void EndEvent() {
	    Despawn();
    }
	
	public override void StopEvent() {
		UndoEvent();
	}

	public override void UndoEvent() {
		Despawn();
	}

    protected void Spawn() {
        if (isSpawned) return;
        if (spawnPrefab == null) return;

        // When the pool exists, it is asked for an item by the prefab's name rather than by the
        // prefab itself.
        var needsPoolSpawn = PoolExtension.IsPoolExists(poolName);

        if (needsPoolSpawn) instance = PoolExtension.Spawn(poolName, spawnPrefab.name);
        else instance = Object.Instantiate(spawnPrefab);

        if (instance == null) return;

        instance.transform.position = spawnPosition;
        instance.transform.rotation = spawnRotation;

        UpdateTransform();

        effect = instance.GetComponent<EffectObject>();
        if (effect != null) {
            effect.Init(AffectedObject);
            effect.Play();
        } else {
            // Without an EffectObject, every ParticleSystem under the instance is collected so
            // Despawn can stop the same set.
            particles = instance.GetComponentsInChildren<ParticleSystem>();
            PlayParticle();
        }
    }

    protected void Despawn() {
        if (isSpawned == false) return;
        
        // An in-use EffectObject handles its own teardown, and destroyOnEnd is not consulted on
        // that path.
        if (EffectObject.IsUsing(effect)) effect.Destroy();
        else {
            StopParticle();
            if (destroyOnEnd) {
                // Instances that came from the pool go back to it; anything else is destroyed.
                if (PoolExtension.IsInstanced(poolName, instance)) {
                    MonoSingleton<PoolExtension>.instance.DespawnEffect(poolName, instance);
                } else {
                    GameObjectUtils.SafeDestroy(instance);
                }
            }
        }

        effect = null;
        instance = null;
        particles = null;
    }
    
    protected virtual void UpdateTransform() {
        if (instance == null) return;
        
        var TM = instance.transform;
        
        // The offset is rotated into the spawn frame. With spawnRotation at 90 degrees about Y and
        // offset (0,0,1), the effect lands one unit along +X from spawnPosition.
        TM.position = spawnPosition + spawnRotation * offset;
        TM.rotation = spawnRotation * direction;
    }

    protected void PlayParticle() {
        if (particles == null) return;
        
        foreach (var particle in particles) particle.Play();
    }

    protected void StopParticle() {
        if (particles == null) return;
        
        foreach (var particle in particles) {
            // Clear removes particles that are already alive, so nothing lingers once emission
            // stops.
            particle.Clear();
            particle.Stop();
        }
    }
}

[USequencerEvent("Legacy/Spawn/Spawn Particle Prefab")]
[USequencerFriendlyName("Spawn Particle Prefab")]
public class USSpawnParticleEvent : USSpawnParticleEventBase {
    public enum eTargetType {
        AffectedObject,
        GameObject,
        World,
    }

    /// <summary>
    /// World matches neither switch case, so spawnTransform is null and the effect spawns at the
    /// origin.
    /// </summary>
    [HideInInspector] public eTargetType _targetType = eTargetType.AffectedObject;
    [HideInInspector] public Transform _spawnTransform;
    [HideInInspector] public Vector3 _offset;
    [HideInInspector] public Quaternion _direction = Quaternion.identity;

    public eTargetType targetType { get { return _targetType; } }
    
    public override Transform spawnTransform {
        get {
        	switch (targetType) {
            case eTargetType.AffectedObject: return AffectedObject == null ? null : AffectedObject.transform;
            case eTargetType.GameObject: return _spawnTransform;
            }
            
            return null;
        }
    }
    
    public override Vector3 offset { get { return _offset; } set {
            if (_offset == value) return;
            _offset = value;
    }}
    public override Quaternion direction { get { return _direction; } set {
        if (_direction == value) return;
        _direction = value;
    }}
}
