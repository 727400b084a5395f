/*
 * Four events, each in its own WellFired namespace block: setting a camera's culling mask, playing
 * a facial expression chosen from a character's normalizeDP, fading the screen along a curve, and
 * toggling an object's active state. The camera and toggle events undo their change through state
 * kept by USSequencerUtils, while the fade resets through UIManager. The fade colours the screen
 * through UIManager when it is available, and otherwise draws a full-screen texture in OnGUI.
 */
using UnityEngine;
using WellFired;

// 카메라 레이어 마스크(가시부 조작)
namespace WellFired
{
    [USequencerFriendlyName("Set Culling Mask(Custom)")]
    [USequencerEvent("Custom/Camera/Set Culling Mask")]
    [USequencerEventHideDuration]
    [ExecuteInEditMode]
    public class USCameraSetCullingMask2 : USEventBase
    {
        [SerializeField]
        private LayerMask newLayerMask;
        /// <summary>
        /// Cached at fire time so that UndoEvent restores this camera.
        /// </summary>
        private Camera cameraToAffect;

        [SerializeField]
        private bool restoreOnStop = true;

        public override void FireEvent()
        {
            if ( AffectedObject != null )
            {
                // If AffectedObject is null, the camera cached by an earlier fire is used.
                cameraToAffect = AffectedObject.GetComponent<Camera>();
            }

            if ( cameraToAffect )
            {
                // The camera state is backed up before the mask is written, for RestoreCameraState
                // in UndoEvent.
                USSequencerUtils.BackupCameraState(cameraToAffect);

                cameraToAffect.cullingMask = newLayerMask;
            }
        }

        public override void ProcessEvent( float deltaTime )
        {

        }

        /// <summary>
        /// Left empty so that reaching the end keeps the new mask. Only stop or undo can revert it.
        /// </summary>
        public override void EndEvent()
        {

        }

        public override void StopEvent()
        {
            UndoEvent();
        }

        public override void UndoEvent()
        {
            // At runtime, a false restoreOnStop keeps the mask. In edit mode the restore always
            // happens.
            if ( Application.isPlaying && !restoreOnStop )
                return;

            if ( cameraToAffect != null )
            {
                USSequencerUtils.RestoreCameraState(cameraToAffect);
            }
        }
    }
}

// 표정 애니메이션
namespace WellFired
{
    [USequencerFriendlyName("Facial Expression")]
    [USequencerEvent("Custom/Facial Expression/Play")]
    public class USPlayFacialExpressionEvent : USEventBase
    {
		public string animationNameNormal;
		public string animationNameCaution;
		public string animationNameWarnning;

		private Champion.CharacterComponent.FacialExpression target;

        /// <summary>
        /// When empty, FireEvent picks one of the three names above from the character's
        /// normalizeDP.
        /// </summary>
        public string animationName;
        public float playbackSpeed = 1f;

		private string _animationName;

		/// <summary>
		/// normalizeDP above facialMid plays the normal name, above facialLow plays the caution
		/// name, and anything lower plays animationNameWarnning. Example: 0.45 is not above 0.6 but
		/// is above 0.3, so animationNameCaution plays.
		/// </summary>
		public float facialMid = 0.6f;
		public float facialLow = 0.3f;

        public override void FireEvent()
        {
            if ( AffectedObject != null )
                target = AffectedObject.GetComponentInChildren<Champion.CharacterComponent.FacialExpression>();
			
			if (AffectedObject != null)
			{
				if (animationName == null || animationName.Length == 0)
				{
					var ccd = AffectedObject.GetComponentInChildren<Character>();
				
					if(ccd != null)
					if(ccd.normalizeDP > facialMid)
					{
						_animationName = animationNameNormal;
					}
					else if(ccd.normalizeDP > facialLow)
					{
						_animationName = animationNameCaution;
					}
					else
					{
						_animationName = animationNameWarnning;
					}

				}
			}
            
			if ( target == null )
                return;

			// _animationName is written only by the branch above. While it stays null, the
			// configured animationName is played.
			if(_animationName == null)
			{
				target.Play(animationName, playbackSpeed);
			}
			else
			{
				target.Play(_animationName, playbackSpeed);
			}
        }

        public override void ProcessEvent( float runningTime )
        {
        }
    }
}

// 스크린 페이드 인/아웃
namespace WellFired
{
    [USequencerFriendlyName("Fade Screen")]
    [USequencerEvent("Custom/Fullscreen/Fade Screen")]
    public class USFadeScreenEvent2 : USEventBase
    {
        public UILayer uiLayer;
        /// <summary>
        /// With the default curve, alpha rises from 0 to 1 over the first second, holds at 1 until
        /// time 3, and falls to 0 at time 4. OnGUI therefore sets Duration to 4.
        /// </summary>
        public AnimationCurve fadeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1), new Keyframe(3, 1), new Keyframe(4, 0));
        public Color fadeColour = Color.black;
        public bool resetOnExit = true;

        /// <summary>
        /// Used only when UIManager is unavailable, to tell OnGUI whether to draw the overlay.
        /// </summary>
        private bool show = false;
        private Color current;

        public override void FireEvent()
        {
            // The full-strength colour. UpdateTexture replaces only its alpha, and ProcessEvent(0)
            // applies the curve's first value at once.
            current = fadeColour;
            ProcessEvent(0);
        }

        private void UpdateTexture( float alpha )
        {
            // Alpha is clamped to 0..1, so curve values outside that range cannot overshoot.
            current.a = Mathf.Clamp01(alpha);

            if (Champion.UI.UIManager.available)
            {
                Champion.UI.UIManager.instance.UpdateFade(current);
            }
            else
            {
                // Any alpha above float.Epsilon counts as visible.
                show = current.a > float.Epsilon;
            }
        }

        private void ResetFade()
        {
            show = false;

            if (Champion.UI.UIManager.available)
            {
                Champion.UI.UIManager.instance.ResetFade();
            }
        }

        public override void ProcessEvent( float deltaTime )
        {
            float value = fadeCurve.Evaluate(deltaTime);

            UpdateTexture(value);
        }

        public override void EndEvent()
        {
            base.EndEvent();

            // Evaluating at the last key's time applies the final curve value even if the last
            // tick stopped short of it.
            float value = fadeCurve.Evaluate(fadeCurve.keys[fadeCurve.length - 1].time);
            UpdateTexture(value);

            if ( resetOnExit )
            {
                ResetFade();
            }
        }

        public override void StopEvent()
        {
            UndoEvent();
        }

        public override void UndoEvent()
        {
            base.UndoEvent();
            if ( resetOnExit )
            {
                ResetFade();
            }
        }

        private void OnGUI()
        {
            if ( !Sequence.IsPlaying )
                return;

            // While the sequence plays, Duration is recomputed from the largest key time on every
            // GUI pass, so the event length follows the curve.
            float maxTime = 0;
            foreach ( var key in fadeCurve.keys )
            {
                if ( key.time > maxTime ) maxTime = key.time;
            }

            Duration = maxTime;

            // With UIManager available, UpdateTexture never sets show, so this fallback does not
            // draw.
            if ( !show )
                return;

            // GUI depth and colour are global, so they are saved before the draw and put back
            // after it.
            int prevDepth = GUI.depth;
            Color prevColor = GUI.color;
            {
                // The UILayer value is cast to an int and used as the GUI depth.
                GUI.depth = (int)(uiLayer);
                GUI.color = current;
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
            }
            GUI.depth = prevDepth;
            GUI.color = prevColor;
        }
    }
}

// 오브젝트 활성화 on/off 
namespace WellFired
{
    [USequencerFriendlyName("Toggle Object")]
    [USequencerEvent("Custom/Object/Toggle Object")]
    [USequencerEventHideDuration]
    public class USEnableObjectEvent2 : USEventBase
    {
        public bool enable;

        public override void FireEvent()
        {
            // The active state is backed up before it changes so that RestoreActiveState can undo
            // the change.
            USSequencerUtils.BackupActiveState(AffectedObject);
            AffectedObject.SetActive(enable);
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
            // The active state is restored only while AffectedObject still exists.
            if (!AffectedObject)
                return;

            USSequencerUtils.RestoreActiveState(AffectedObject);
        }
    }
}
