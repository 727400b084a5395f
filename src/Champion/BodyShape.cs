/*
 * Poses a character into a named body shape by registering an animation clip and freezing it on a
 * dedicated layer. Set first runs Load, which keeps any clip already registered under that name
 * and otherwise loads one from a path under Animation/BodyShape. Set then runs Apply, which
 * disables the state of the shape applied before, enables the new state and samples its clip at
 * time 0 on the object. curShapeName holds the applied shape and is cleared before the new state
 * is looked up, so a failed lookup leaves no shape recorded.
 */
using System.IO;
using UnityEngine;

namespace Champion
{
    namespace CharacterComponent
    {
        [RequireComponent (typeof (Animation))]
        public class BodyShape : MonoBehaviour
        {
            public string curShapeName { get; private set; }

            /// <summary>
            /// Load must run before Apply, since Apply finds the shape by name among the
            /// component's states and returns quietly if no clip was registered under it.
            /// </summary>
            public void Set (string shapeName)
            {
                Load (shapeName);
                Apply (shapeName);
            }

            string GetFilePathName (string shapeName)
            {
                return Path.Combine (PathName, shapeName);
            }

            void Load (string shapeName)
            {
                Animation anim = GetComponent<Animation> ();
                if (anim == null) {
                    return;
                }

                AnimationClip clip = anim.GetClip (shapeName);
                if (clip != null) {
                    return;
                }

                string bundlePath = GetFilePathName (shapeName);
                AnimationClip bundle = ResourceManager.LoadAnimation (bundlePath);
                AddAnimationClip (bundle, shapeName);
            }

            void AddAnimationClip (AnimationClip clip, string newName)
            {
                if (clip == null) {
                    return;
                }
                Animation anim = GetComponent<Animation> ();
                if (anim == null) {
                    return;
                }

                AnimationClip existClip = anim.GetClip (newName);
                // Adding the same clip again under the same name is skipped; a different clip
                // already under that name is removed first so the name maps to the new one.
                if (existClip == clip) {
                    return;
                }

                if (existClip != null) {
                    anim.RemoveClip (existClip);
                }

                anim.AddClip (clip, newName);
            }

            void Apply (string shapeName)
            {
                Animation anim = GetComponent<Animation> ();
                if (anim == null) {
                    return;
                }

                // disable current
                if (string.IsNullOrEmpty (curShapeName) == false) {
                    AnimationState curState = anim [curShapeName];
                    if (curState != null) {
                        curState.enabled = false;
                    }
                    curShapeName = null;
                }

                AnimationState next = anim [shapeName];
                if (next == null) {
                    return;
                }

                next.layer = AnimationLayer;
                // ClampForever at normalized time 1 holds the state at the clip's end for as long
                // as it stays enabled on layer 2.
                next.wrapMode = WrapMode.ClampForever;
                next.normalizedTime = 1.0f;
                next.enabled = true;
                next.clip.SampleAnimation (gameObject, 0);

                curShapeName = shapeName;
            }

            static readonly int AnimationLayer = 2;
            static readonly string PathName = @"Animation/BodyShape";
        }
    }
}
