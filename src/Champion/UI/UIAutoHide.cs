/*
 * Fades or tweens a panel out after a period with no key or touch input, and brings it back on the
 * next input. Input is polled each fixed step once Start has run. Reset records the time of the
 * last input, and Show runs the named DOTween animations when both names are set, otherwise an
 * alpha fade.
 */
using UnityEngine;
using DG.Tweening;

namespace Champion.UI
{
    [RequireComponent(typeof(UIPanel))]
    public class UIAutoHide : MonoBehaviour
    {
        [SerializeField]
        private float idleTime = 5f;

        [SerializeField]
        private float duration = 1f;

        [SerializeField]
        private string tweenShow;

        [SerializeField]
        private string tweenHide;


        UIPanel panel;

        float lastInputTime = 0f;
        bool show = true;
        bool started;
        Tween fadeTween;


        /// <summary>
        /// Real time since startup is used, so the idle timer ignores Time.timeScale and keeps
        /// counting while the game is paused.
        /// </summary>
        float time { get { return Time.realtimeSinceStartup; } }

        bool useTween { get { return string.IsNullOrEmpty(tweenShow) == false && string.IsNullOrEmpty(tweenHide) == false; } }

        void Awake()
        {
            panel = GetComponent<UIPanel>();

            Reset();
        }

        void Start()
        {
            started = true;
        }

        void FixedUpdate()
        {
            if (!started)
                return;

            if (Input.anyKey || Input.touchCount > 0)
            {
                if (show == false)
                {
                    Show(true);
                }

                // Any held key or touch restarts the idle timer, whether or not the panel was
                // hidden.
                Reset();
            }
            else
            {
                if (show == false)
                    return;

                // With the default idleTime of 5, the panel hides once more than five seconds pass
                // after the last input.
                if (lastInputTime + idleTime < time)
                {
                    Show(false);
                }
            }
        }

        void Reset()
        {
            lastInputTime = time;
        }

        void Show(bool show)
        {
            // Repeated calls with the current state do nothing, so tweens are not restarted every
            // fixed step.
            if (this.show == show)
                return;

            this.show = show;

            if (useTween)
            {
                string tweenName = show ? tweenShow : tweenHide;
                DG.Tweening.DOTween.Restart(gameObject, tweenName, true);
            }
            else
            {
                float endValue = show ? 1f : 0f;
                // The fade time scales with the remaining alpha distance. For example, fading from
                // 0.4 up to 1 with duration 1 takes 0.6 seconds.
                float distance = Mathf.Abs(endValue - panel.alpha);
                if (fadeTween != null)
                    fadeTween.Kill();
                fadeTween = panel.DOFade(endValue, distance * duration);
            }
        }
    }
}
