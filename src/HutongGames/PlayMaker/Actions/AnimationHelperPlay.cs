/*
 * A PlayMaker state action: on entering its state it runs the base action's entry first, then
 * hands animName's current value to the inherited Play; Reset clears the name after the base
 * reset.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Animation")]
    [Tooltip("Plays an animation through the target's AnimationHelper, which keeps it as the current one.")]
    public class AnimationHelperPlay : BaseAnimationHelperAction
    {
        [RequiredField]
        [Tooltip("The animation to play.")]
        public FsmString animName;

        public override void Reset()
        {
            base.Reset();
            animName = null;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            Play(animName.Value);
        }
    }
}
