/*
 * Drives a single pop-up notification. Set fills the title, text, icon and sound name from a
 * Notification. Play shows the object, restarts its tweens and starts a timer that ends the
 * notification after duration seconds. Ending by timer or by click hides the object and invokes
 * onComplete, while Stop hides it without invoking the callback. isPlaying guards Play and Stop,
 * so repeated calls do nothing.
 */
using DG.Tweening;
using UnityEngine;

namespace Champion.UI
{
    public class UINotification : MonoBehaviour
    {
        public delegate void NotificationEvent();
        public NotificationEvent onComplete = null;

        [SerializeField] private GameObject tweenTarget = null;
        [SerializeField] private UISprite iconSprite = null;
        [SerializeField] private UIResourceTexture iconTexture = null;
        [SerializeField] private UILabelHelper labelTitle = null;
        [SerializeField] private UILabelHelper labelText = null;

        /// <summary>
        /// Seconds the notification stays up. WaitForSeconds uses scaled time, so a time scale of
        /// zero holds it open.
        /// </summary>
        [SerializeField] private float duration = Notification.DefaultDuration;

        public bool isPlaying { get; private set; }
        private UIPlayAudioToolkit audioPlay = null;

        private void Awake()
        {
            audioPlay = GetComponent<UIPlayAudioToolkit>();
        }

        private System.Collections.IEnumerator WaitEnd()
        {
            yield return new WaitForSeconds(duration);
            OnComplete();
        }

        public void Set(Notification notification)
        {
            SetIcon(notification);

            if (labelTitle != null)
                labelTitle.Text = notification.title;
            if (labelText != null)
                labelText.Text = notification.text;
            if (audioPlay != null)
                audioPlay.audioName = notification.audioName;
        }

        /// <summary>
        /// When both the sprite and the texture exist, only one of them is active, chosen by
        /// isTexture. The icon string is read as a sprite name in one case and as a texture name in
        /// the other.
        /// </summary>
        private void SetIcon(Notification notification)
        {
            if (iconSprite != null)
            {
                iconSprite.gameObject.SetActive(!notification.isTexture);
                if (notification.isTexture == false)
                {
                    iconSprite.spriteName = notification.icon;
                    iconSprite.ResetAspectRatio();
                }
            }

            if (iconTexture != null)
            {
                iconTexture.gameObject.SetActive(notification.isTexture);
                if (notification.isTexture == true)
                {
                    iconTexture.SetTexture(notification.icon);
                    iconTexture.ResetAspectRatio();
                }
            }
        }

        public void Play()
        {
            if (isPlaying)
                return;
            isPlaying = true;

            gameObject.SetActive(true);
            if (tweenTarget != null)
                DOTween.Restart(tweenTarget, true);
            // The coroutine is started by name so that Stop can cancel it by the same name.
            StartCoroutine("WaitEnd");
        }

        public void Stop()
        {
            if (!isPlaying)
                return;
            isPlaying = false;

            if (tweenTarget != null)
                DOTween.Kill(tweenTarget);
            StopCoroutine("WaitEnd");
            gameObject.SetActive(false);
        }

        public void OnComplete()
        {
            isPlaying = false;
            gameObject.SetActive(false);

            if (onComplete != null)
                onComplete();
        }

        /// <summary>
        /// Stop first cancels the timer and the tweens, then OnComplete fires the callback, so a
        /// dismissed notification reports completion just like a timed-out one.
        /// </summary>
        public void OnClick()
        {
            Stop();
            OnComplete();
        }
    }
}
