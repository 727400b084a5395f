// Stand-in for WellFired uSequencer: WellFired.USSequencerUtils (what events change on objects outside the sequence
// is backed up before the first change and put back on demand: a camera's culling mask, an object's parent and local
// pose, an object's active state; and a sequence's timeline found by the name of the object it affects).
using System.Collections.Generic;
using UnityEngine;

namespace WellFired
{
    public static class USSequencerUtils
    {
        private struct AttachState
        {
            public Transform parent;
            public Vector3 localPosition;
            public Quaternion localRotation;
            public Vector3 localScale;
        }

        private static readonly Dictionary<Camera, int> cameraStates = new Dictionary<Camera, int>();
        private static readonly Dictionary<Transform, AttachState> attachStates = new Dictionary<Transform, AttachState>();
        private static readonly Dictionary<GameObject, bool> activeStates = new Dictionary<GameObject, bool>();

        // Forgets every backup (the objects they were taken from are gone or start afresh).
        public static void Reset()
        {
            cameraStates.Clear();
            attachStates.Clear();
            activeStates.Clear();
        }

        public static void BackupCameraState(Camera camera)
        {
            if (camera != null && !cameraStates.ContainsKey(camera))
                cameraStates.Add(camera, camera.cullingMask);
        }

        public static void RestoreCameraState(Camera camera)
        {
            int mask;
            if (ReferenceEquals(camera, null) || !cameraStates.TryGetValue(camera, out mask))
                return;
            cameraStates.Remove(camera);
            if (camera != null)
                camera.cullingMask = mask;
        }

        // Every camera backed up goes back to its state.
        public static void RestoreCameraState()
        {
            foreach (Camera camera in new List<Camera>(cameraStates.Keys))
                RestoreCameraState(camera);
        }

        public static void BackupAttachState(Transform transform)
        {
            if (transform == null || attachStates.ContainsKey(transform))
                return;
            attachStates.Add(transform, new AttachState
            {
                parent = transform.parent,
                localPosition = transform.localPosition,
                localRotation = transform.localRotation,
                localScale = transform.localScale
            });
        }

        public static void RestoreAttachState(Transform transform)
        {
            AttachState state;
            if (ReferenceEquals(transform, null) || !attachStates.TryGetValue(transform, out state))
                return;
            attachStates.Remove(transform);
            if (transform == null)
                return;
            transform.parent = state.parent;
            transform.localPosition = state.localPosition;
            transform.localRotation = state.localRotation;
            transform.localScale = state.localScale;
        }

        public static void BackupActiveState(GameObject gameObject)
        {
            if (gameObject != null && !activeStates.ContainsKey(gameObject))
                activeStates.Add(gameObject, gameObject.activeSelf);
        }

        public static void RestoreActiveState(GameObject gameObject)
        {
            bool active;
            if (ReferenceEquals(gameObject, null) || !activeStates.TryGetValue(gameObject, out active))
                return;
            activeStates.Remove(gameObject);
            if (gameObject != null)
                gameObject.SetActive(active);
        }

        // The timeline of a sequence whose object (or the path it was saved with, or the timeline itself) has that name.
        public static USTimelineContainer FindByAffectedObjectName(USSequencer sequence, string name)
        {
            if (sequence == null)
                return null;
            foreach (USTimelineContainer container in sequence.TimelineContainers)
            {
                Transform affected = container.AffectedObject;
                string path = container.AffectedObjectPath ?? "";
                string last = path.Substring(path.LastIndexOf('/') + 1);
                if ((affected != null && affected.name == name) || last == name || container.name == name)
                    return container;
            }
            return null;
        }
    }
}
