// Stand-in for DOTween Pro: DG.Tweening.DOTweenAnimation (a tween set up on a GameObject in a view: it makes its
// tween when it wakes (target: its GameObject, id: its id), which plays at once if autoPlay; its position, rotation or
// scale goes to endValueV3 (added to the current one if isRelative; from it if isFrom); DORestart, DORewind and
// DOComplete act on that tween).
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        public float delay;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public AnimationCurve easeCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        public LoopType loopType;
        public int loops = 1;
        public string id = "";
        public bool isRelative;
        public bool isFrom;
        public bool isIndependentUpdate;
        public bool autoKill = true;
        public bool autoPlay = true;
        public bool isActive = true;
        public Vector3 endValueV3;
        public bool hasOnStart;
        public bool hasOnComplete;
        public UnityEvent onStart = new UnityEvent();
        public UnityEvent onComplete = new UnityEvent();

        private Tween tween;

        private void Awake()
        {
            if (isActive)
                CreateTween();
        }

        private void OnDestroy()
        {
            if (tween != null)
                tween.Kill(false);
            tween = null;
        }

        private void CreateTween()
        {
            Transform t = transform;
            Tweener tweener;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    tweener = Vector3Tween(() => t.position, v => t.position = v);
                    break;
                case DOTweenAnimationType.LocalMove:
                    tweener = Vector3Tween(() => t.localPosition, v => t.localPosition = v);
                    break;
                case DOTweenAnimationType.Rotate:
                    tweener = Vector3Tween(() => t.eulerAngles, v => t.eulerAngles = v);
                    break;
                case DOTweenAnimationType.LocalRotate:
                    tweener = Vector3Tween(() => t.localEulerAngles, v => t.localEulerAngles = v);
                    break;
                case DOTweenAnimationType.Scale:
                    tweener = Vector3Tween(() => t.localScale, v => t.localScale = v);
                    break;
                default:
                    return;
            }
            tweener.target = gameObject;
            tweener.id = string.IsNullOrEmpty(id) ? null : id;
            tweener.delay = delay;
            tweener.loops = loops;
            tweener.loopType = loopType;
            tweener.autoKill = autoKill;
            tweener.isIndependentUpdate = isIndependentUpdate;
            if (easeType == Ease.INTERNAL_Custom)
                tweener.SetEase(easeCurve);
            else
                tweener.SetEase(easeType);
            if (hasOnStart && onStart != null)
                tweener.onStart = onStart.Invoke;
            if (hasOnComplete && onComplete != null)
                tweener.onComplete = onComplete.Invoke;
            tweener.onKill = () => tween = null;
            if (!autoPlay)
                tweener.isPlaying = false;
            tween = tweener;
        }

        // From the current value to endValueV3 (or by it, if relative); with isFrom, the other way, set at once.
        private Tweener Vector3Tween(System.Func<Vector3> getter, System.Action<Vector3> setter)
        {
            Vector3 current = getter();
            Vector3 other = isRelative ? current + endValueV3 : endValueV3;
            if (!isFrom)
                return DOTweenValues.Vector3(getter, setter, other, duration);
            setter(other);
            return DOTweenValues.Vector3(getter, setter, current, duration);
        }

        /// <summary>
        /// The fromHere argument is ignored here; in DOTween Pro, true makes a relative tween read
        /// its start and end values again from the current position before it restarts.
        /// </summary>
        public void DORestart(bool fromHere = false)
        {
            if (tween != null)
                tween.Restart(true);
        }

        public void DORewind()
        {
            if (tween != null)
                tween.Rewind(true);
        }

        public void DOComplete()
        {
            if (tween != null)
                tween.Complete();
        }
    }
}
