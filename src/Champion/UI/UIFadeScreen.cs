/*
 * Shows and hides a full-screen colour overlay by tweening the target widget's alpha between 0 and
 * 1 with NGUI's TweenColor. FadeOut activates the object and tweens to opaque; FadeIn tweens to
 * transparent and then deactivates the object. The tweener field doubles as a busy flag: while a
 * fade runs, FadeOut, FadeIn, UpdateColor and ResetFade all return at once, so calls made mid-fade
 * are dropped rather than queued. Completion callbacks fire once and are then cleared. Awake
 * places the panel at a high depth and starts the overlay hidden and transparent.
 */
using Marlboro;
using UnityEngine;

namespace Champion.UI
{
    [RequireComponent(typeof(UIWidget))]
    public class UIFadeScreen : MonoBehaviour
    {
        [SerializeField]
        private UIWidget target;

        [SerializeField]
        private float duration = 0.25f;

        [SerializeField]
        private Color color = new Color(0, 0, 0, 1);

        /// <summary>
        /// Invoked once when a FadeOut reaches full opacity and then set to null, so it must be
        /// assigned again before each FadeOut that needs it.
        /// </summary>
        public UIManager.FadeEvent onFadeOut;

        public UIManager.FadeEvent onFadeIn;

        /// <summary>
        /// Non-null exactly while a fade tween runs; OnFadeOut and OnFadeIn set it back to null.
        /// </summary>
        private TweenColor tweener;

        public bool isPlaying { get { return tweener != null; } }

        public static UIFadeScreen Create(Transform parent, string prefabName)
        {
            var prefab = ResourceManager.LoadPrefab(prefabName, null);
            var obj = GameObjectUtils.AttatchObject<UIFadeScreen>(parent, prefab);
            return obj;
        }

        public void UpdateColor(Color c)
        {
            if (isPlaying)
                return;

            // Any alpha at or below float.Epsilon hides the whole object instead of drawing a
            // clear widget. For example, alpha 0 deactivates it and alpha 0.5 shows it with colour
            // c.
            var enable = c.a > float.Epsilon;
            gameObject.SetActive(enable);
            if (!enable)
                return;

            target.color = c;
        }

        public void FadeOut()
        {
            if (isPlaying)
                return;

            // The object is activated before the tween starts because a tween component on an
            // inactive object does not advance.
            gameObject.SetActive(true);

            var c = color;
            c.a = 1.0f;
            tweener = TweenColor.Begin(target.gameObject, duration, c);
            tweener.onFinished.Clear();
            EventDelegate.Add(tweener.onFinished, OnFadeOut, true);
        }

        public void FadeIn()
        {
            if (isPlaying)
                return;

            // The object is not activated here, so this expects the overlay to be visible already
            // from an earlier FadeOut or UpdateColor.
            var c = color;
            c.a = 0.0f;
            tweener = TweenColor.Begin(target.gameObject, duration, c);
            tweener.onFinished.Clear();
            EventDelegate.Add(tweener.onFinished, OnFadeIn, true);
        }

        //===========================================================================
        // private methods
        //===========================================================================
        void Awake()
        {
            var panel = GetComponent<UIPanel>();
            if (panel != null)
            {
                // Depth 9000 draws this panel above panels with lower depth, so the overlay covers
                // the rest of the screen.
                panel.depth = 9000;
            }

            ResetFade();
        }

        public void ResetFade()
        {
            if (isPlaying)
                return;

            var c = color;
            c.a = 0f;  
            target.color = c;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The tweener is cleared before the callback runs, so the callback can start FadeIn
        /// straight away without the isPlaying guard rejecting it.
        /// </summary>
        void OnFadeOut()
        {
            tweener = null;
            if (onFadeOut != null)
            {
                onFadeOut();
                onFadeOut = null;
            }
        }

        /// <summary>
        /// The callback runs before the object is deactivated, and the callback is cleared so it
        /// fires only once.
        /// </summary>
        void OnFadeIn()
        {
            tweener = null;
            if (onFadeIn != null)
            {
                onFadeIn();
                onFadeIn = null;
            }

            // 페이드 인 완료된 경우 비활성화처리
            if (!isPlaying)
                gameObject.SetActive(false);
        }
    }
}
