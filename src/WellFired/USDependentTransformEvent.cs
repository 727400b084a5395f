/*
 * Two events that reparent transforms for the span of a sequence and put them back on stop or
 * undo. USAttachToParentEvent2 makes AffectedObject a child of a chosen parent, and
 * USAttachToTargetEvent makes a chosen object a child of AffectedObject. Each keeps both a
 * serialized Transform reference and its full hierarchy path, so a lost reference is found again
 * with GameObject.Find on the next access. Reparenting happens once per fire: the fired flag skips
 * repeat fires until undo restores the backed-up attach state through USSequencerUtils and clears
 * the flag.
 */
using System;

using UnityEngine;
using WellFired;

namespace WellFired
{
    [USequencerFriendlyName("Attach Object To Parent")]
    [USequencerEvent("Custom/Attach/Attach To Parent")]
    [USequencerEventHideDuration]
    public class USAttachToParentEvent2 : USEventBase
    {
        [HideInInspector, SerializeField]
        private Transform parentObject;

        /// <summary>
        /// The full hierarchy path of parentObject, rewritten whenever the setter assigns a
        /// non-null transform.
        /// </summary>
        [HideInInspector, SerializeField]
        private string parentObjectPath;

        private bool fired;
        
        public Transform ParentObject
        {
            get
            {
                // The lookup runs only while the reference is null and a path is stored. A found
                // object is cached, so later reads skip Find.
                if ( parentObject == null && !String.IsNullOrEmpty(parentObjectPath) )
                {
                    var go = GameObject.Find(parentObjectPath);

                    // If nothing exists at that path, the getter returns null and FireEvent does
                    // nothing.
                    if ( go )
                        parentObject = go.transform;
                }

                return parentObject;
            }

            set
            {
                parentObject = value;
                UpdatePath();
            }
        }

        public string ParentObjectPath
        {
            get
            {
                return parentObjectPath;
            }
        }

        public override void FireEvent()
        {
            // With no parent there is no backup and fired stays clear, so a later undo leaves the
            // object alone.
            if ( !ParentObject )
                return;

            if ( !fired )
            {
                if ( AffectedObject != null )
                {
                    // The backup is taken before reparenting so that RestoreAttachState can return
                    // the object to its earlier state.
                    USSequencerUtils.BackupAttachState(AffectedObject.transform);
                    AffectedObject.transform.parent = ParentObject;
                }

                // This is set even when AffectedObject is null, so later fires are skipped until
                // undo resets it.
                fired = true;
            }
        }

        public override void ProcessEvent( float deltaTime )
        {
        }

        public override void StopEvent()
        {
            UndoEvent();
        }

        public override void UndoEvent()
        {
            // Without an affected object nothing is restored, and fired stays set.
            if (!AffectedObject)
                return;

            if ( fired )
            {
                USSequencerUtils.RestoreAttachState(AffectedObject.transform);

                fired = false;
            }
        }

        private void UpdatePath()
        {
            // Assigning null keeps the old path, so the getter can still find the former object by
            // that path.
            if ( parentObject != null )
                parentObjectPath = parentObject.GetFullHierarchyPath();
        }
    }

    [USequencerFriendlyName("Attach Object To Target")]
    [USequencerEvent("Custom/Attach/Attach To Target")]
    [USequencerEventHideDuration]
    public class USAttachToTargetEvent : USEventBase
    {
        [HideInInspector, SerializeField]
        private Transform attachObject;

        [HideInInspector, SerializeField]
        private string attachObjectPath;

        private bool fired;

        public Transform AttachObject
        {
            get
            {
                if ( attachObject == null && !String.IsNullOrEmpty(attachObjectPath) )
                {
                    var go = GameObject.Find(attachObjectPath);

                    if ( go )
                        attachObject = go.transform;
                }

                return attachObject;
            }

            set
            {
                attachObject = value;
                UpdatePath();
            }
        }

        private void UpdatePath()
        {
            if ( attachObject != null )
                attachObjectPath = attachObject.GetFullHierarchyPath();
        }

        public string AttachObjectPath
        {
            get
            {
                return attachObjectPath;
            }
        }

        public override void FireEvent()
        {
            // AffectedObject is checked first here because it becomes the new parent.
            if ( !AffectedObject )
                return;

            if ( !fired )
            {
                if ( AttachObject != null )
                {
                    USSequencerUtils.BackupAttachState(AttachObject);
                    AttachObject.parent = AffectedObject.transform;
                }

                fired = true;
            }
        }

        public override void ProcessEvent( float deltaTime )
        {
        }

        public override void StopEvent()
        {
            UndoEvent();
        }

        public override void UndoEvent()
        {
            if ( fired )
            {
                // Reading AttachObject may trigger a path lookup. fired is cleared even if nothing
                // is found.
                if ( AttachObject != null )
                {
                    USSequencerUtils.RestoreAttachState(AttachObject);
                }

                fired = false;
            }
        }
    }
}
