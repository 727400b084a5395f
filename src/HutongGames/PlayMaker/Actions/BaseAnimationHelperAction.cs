/*
 * Base for actions that play animations through an AnimationHelper. The helper is found on the
 * target, or added when the target has an Animation. OnEnter resolves the helper and subscribes to
 * its finished and loop callbacks, then a subclass calls Play, which records the current animation
 * name. Callbacks for other names are ignored. A finish sends finishEvent and ends the action,
 * while a loop only sends loopEvent. OnExit unsubscribes and can optionally stop the animation.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	/// <summary>
	/// AnimationHelper 클래스가 부착된 대상의 PlayMaker Action 의 기반 클래스입니다.
	/// Animation 클래스가 부착되지 않았다면 함수가 아무런 영향을 주지 않습니다.
	/// </summary>
	public abstract class BaseAnimationHelperAction : FsmStateAction {
		[RequiredField]
		[CheckForComponent(typeof(Animation))]
		[Tooltip("Game Object to play the animation on.")]
		public FsmOwnerDefault gameObject;

		[HasFloatSlider(0, 5)]
		[Tooltip("Time taken to blend to this animation.")]
		public FsmFloat blendTime;

		[Tooltip("Event to send when the animation is finished playing. " +
			"NOTE: Not sent with Loop or PingPong wrap modes!")]
		public FsmEvent finishEvent;

		[Tooltip("Event to send when the animation loops. " +
			"If you want to send this event to another FSM use Set Event Target. NOTE: " +
			"This event is only sent with Loop and PingPong wrap modes.")]
		public FsmEvent loopEvent;

		[Tooltip("Stop playing the animation when this state is exited.")]
		public bool stopOnExit;

		/// <summary>
		/// Set only once Play confirms the animation is running. The callbacks compare against it
		/// to filter out other animations.
		/// </summary>
		protected string curAnimName;

		protected AnimationHelper animationHelper { get; private set; }

		/// <summary>
		/// Lets a re-entry with the same target reuse the helper without looking it up again.
		/// </summary>
		private GameObject cachedGameObject;

		/// <summary>
		/// AnimationHelper 클래스를 초기화합니다.
		/// </summary>
		private void InitAnimationHelper() {
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null) {
				Finish();
				return;
			}

			if (animationHelper != null && cachedGameObject == go) {
				return;
			}

			animationHelper = go.GetComponent<AnimationHelper>();
			if (animationHelper == null) {
				// A helper is added only when an Animation exists. Otherwise the action finishes,
				// because there is nothing to drive.
				var anim = go.GetComponent<Animation>();
				if (anim == null) {
					Finish();
					return;
				}

				animationHelper = go.AddComponent<AnimationHelper>();
			}

			cachedGameObject = go;
		}

		public override void Reset() {
			base.Reset();
			gameObject = null;
			// The default blend is 0.3 seconds.
			blendTime = 0.3f;
			finishEvent = null;
			loopEvent = null;
			stopOnExit = false;
			curAnimName = null;
			animationHelper = null;
		}

		public override void OnEnter() {
			base.OnEnter();

			InitAnimationHelper();
			// Subscribes after initialisation. If no helper was found, nothing is attached.
			AttachListener(true);
		}

		public override void OnExit() {
			// Detaching first stops later plays from other states raising events into this
			// inactive action.
			AttachListener(false);

			if (stopOnExit) {
				Stop(curAnimName);
			}

			base.OnExit();
		}

		/// <summary>
		/// Attach and detach must stay paired across OnEnter and OnExit. An unpaired attach would
		/// add the handlers twice and send every event twice.
		/// </summary>
		private void AttachListener(bool attach) {
			var helper = animationHelper;
			if (helper == null) {
				return;
			}

			if (attach) {
				helper.onFinished += OnAnimFinished;
				helper.onLoop += OnAnimLooped;
			} else {
				helper.onFinished -= OnAnimFinished;
				helper.onLoop -= OnAnimLooped;
			}
		}

		/// <summary>
		/// 애니메이션을 재생합니다.
		/// </summary>
		/// <param name="animName">The name of the animation to crossfade.</param>
		protected virtual void Play(string animName) {
			if (animationHelper == null || string.IsNullOrEmpty(animName)) {
				Finish();
				return;
			}

			animationHelper.Play(animName, blendTime.Value);
			// If the clip is not running after the request, the action finishes at once and
			// curAnimName keeps its earlier value.
			bool isPlaying = animationHelper.IsPlaying(animName);
			if (!isPlaying) {
				Finish();
				return;
			}

			curAnimName = animName;
		}

		/// <summary>
		/// 지정한 애니메이션을 정지합니다.
		/// </summary>
		/// <param name="animName">The animation's name to stop.</param>
		protected virtual void Stop(string animName) {
			if (animationHelper == null) {
				return;
			}

			animationHelper.Stop(animName);
		}

		private void OnAnimFinished(string animName) {
			if (curAnimName == null || !curAnimName.Equals(animName)) {
				return;
			}

			OnAnimFinished();
		}

		private void OnAnimLooped(string animName) {
			if (curAnimName == null || !curAnimName.Equals(animName)) {
				return;
			}

			OnAnimLooped();
		}

		protected virtual void OnAnimFinished() {
			// finishEvent is sent before Finish.
			Fsm.Event(finishEvent);
			Finish();
		}

		protected virtual void OnAnimLooped() {
			// A loop sends loopEvent but does not finish, so the action keeps waiting for further
			// loops or a finish.
			Fsm.Event(loopEvent);
		}
	}
}
