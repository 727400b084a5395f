/*
 * Instantiates a prefab when the sequence fires, at spawnTransform's world pose or at the origin
 * when none is set. If destroyOnExit is set, it destroys the copy at once on end, stop or undo.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("Legacy/Spawn/Spawn Prefab (Advanced)")]
[USequencerFriendlyName("Spawn Prefab")]
public class USSpawnPrefabAdvEvent : USEventBase
{
    public GameObject spawnPrefab;
    public Transform spawnTransform;
    public bool destroyOnExit = true;

    private GameObject instance;

    private Vector3 spawnPosition;
    private Quaternion spawnRotation;
	
	public override void FireEvent() {
        spawnPosition = Vector3.zero;
        spawnRotation = Quaternion.identity;

        if (spawnTransform != null) {
            spawnPosition = spawnTransform.position;
            spawnRotation = spawnTransform.rotation;
        }

        Spawn();
    }

	public override void ProcessEvent(float deltaTime) {
    }

	public override void EndEvent() {
        if (destroyOnExit) Despawn();
    }
	
	public override void StopEvent() {
		UndoEvent();
	}

	public override void UndoEvent() {
        if (destroyOnExit) Despawn();
	}

    private void Spawn() {
        // With destroyOnExit off, the first copy is kept and never cleared, so later fires spawn
        // nothing more.
        if (instance != null) return;
        if (spawnPrefab == null) return;
        
        instance = GameObject.Instantiate(spawnPrefab, spawnPosition, spawnRotation) as GameObject;
        if (instance == null) return;
    }

    private void Despawn() {
        // instance is not cleared, but a destroyed Unity object compares equal to null, so Spawn
        // can create a new one.
        if (instance != null) GameObject.DestroyImmediate(instance);
    }
}
