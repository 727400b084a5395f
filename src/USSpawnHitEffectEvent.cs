/*
 * Spawns a particle effect at the hitter's hit position and rotation once SetTargets has supplied
 * both characters. Offset and direction come from per-side arrays picked by the hitter's current
 * side.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("Custom/Spawn/Spawn Hit Effect")]
[USequencerFriendlyName("Spawn Hit Effect")]
public class USSpawnHitEffectEvent : USSpawnParticleEventBase
{
    [HideInInspector] public bool _flip;
    protected Character _hitter;
    protected Character _target;

    /// <summary>
    /// One entry per SideType value, minus one; for example, three values give two-entry arrays.
    /// </summary>
    protected static int sidecount = System.Enum.GetValues(typeof(SideType)).Length - 1;

    [HideInInspector] public Vector3[] _offset = new Vector3[sidecount];
    [HideInInspector] public Quaternion[] _direction = new Quaternion[sidecount];

    public bool flip { get { return _flip; }}
	
    /// <summary>
    /// Side value 1 maps to entry 0 and 2 maps to entry 1; values below 1 clamp to entry 0.
    /// </summary>
    protected int index { get { return Mathf.Max(0, (int)hitter.curSide - 1); } }
    
    public override Vector3 offset { get { return _offset[index]; }}
    public override Quaternion direction { get { return _direction[index]; } }

    public Character hitter { get { return _hitter; }}
    public Character target { get { return _target; }}

    private Vector3 GetHitPosition() {
        var pos = hitter.GetHitPosition();

        return pos;
    }

	
	public override void FireEvent() {
        if (hitter == null || target == null) return;
        // Sets the pose directly instead of calling InitSpawnTransform; Spawn then applies offset
        // and direction.
        spawnPosition = GetHitPosition();
        spawnRotation = hitter.TM.rotation;
        Spawn();
    }

    public void SetTargets(Character hitter, Character target) {
        _hitter = hitter;
        _target = target;
    }
}
