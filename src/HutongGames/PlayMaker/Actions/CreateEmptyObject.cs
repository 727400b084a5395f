/*
 * Creates a new object at a computed spawn pose and finishes in the same frame. If a source object
 * is set, it instantiates a copy of it; otherwise it makes an empty object. It writes the result
 * to storeObject. The position and rotation come from an optional spawn point, combined with the
 * optional position and rotation values. The position value is added to the spawn point's world
 * position without applying the spawn point's rotation.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions {
    [ActionCategory(ActionCategory.GameObject)]
    [Tooltip("Creates a Game Object at a spawn point.\n" +
        "Use a Game Object and/or Position/Rotation for the Spawn Point. If you specify a Game Object, Position is used as a local offset, and Rotation will override the object's rotation.")]
    public class CreateEmptyObject : FsmStateAction {
        [Tooltip("Optional GameObject to create. Usually a Prefab.")]
        public FsmGameObject gameObject;
        [Tooltip("Optional Spawn Point.")]
        public FsmGameObject spawnPoint;
        [Tooltip("Position. If a Spawn Point is defined, this is used as a local offset from the Spawn Point position.")]
        public FsmVector3 position;
        [Tooltip("Rotation. NOTE: Overrides the rotation of the Spawn Point.")]
        public FsmVector3 rotation;

        [UIHint(UIHint.Variable)]
        [Tooltip("Optionally store the created object.")]
        public FsmGameObject storeObject;

        public override void Reset() {
            gameObject = null;
            spawnPoint = null;
            // UseVariable set to true makes these values start as None, which is how OnEnter's
            // IsNone checks detect that they were left unset.
            position = new FsmVector3 { UseVariable = true };
            rotation = new FsmVector3 { UseVariable = true };
            storeObject = null;
        }

        public override void OnEnter() {
            GameObject go = gameObject.Value;

            // target position & rotation

            Vector3 pos = Vector3.zero, rot = Vector3.zero;
            // With a spawn point, the position value is an additive offset and an explicit
            // rotation replaces the spawn point's angles. For example, a spawn point at (1,0,2)
            // with position (0,1,0) gives (1,1,2).
            if (spawnPoint.Value != null) {
                pos = spawnPoint.Value.transform.position;
                if (!position.IsNone) {
                    pos += position.Value;
                }
                if (!rotation.IsNone) {
                    rot = rotation.Value;
                }
                 else {
                    rot = spawnPoint.Value.transform.eulerAngles;
                }
            } 
            else {
                // Without a spawn point, any unset value stays Vector3.zero, so the object lands
                // at the world origin with no rotation.
                if (!position.IsNone) {
                    pos = position.Value;
                }
                if (!rotation.IsNone) {
                    rot = rotation.Value;
                }
            }

            // create game object

            GameObject nperb = storeObject.Value;
            // Exactly one of these branches runs, so the value read from storeObject above is
            // always replaced by the new object.
            if (go != null) {
                nperb = GameObject.Instantiate(go);
                storeObject.Value = nperb;
            } 
            else {
                nperb = new GameObject("EmptyObjectFromNull");
                storeObject.Value = nperb;
            }

            // apply transform

            if (nperb != null) {
                // Euler angles are assigned directly, so the rotation values are in degrees around
                // the world axes.
                nperb.transform.position = pos;
                nperb.transform.eulerAngles = rot;
            }

            Finish();
        }
    }
}
