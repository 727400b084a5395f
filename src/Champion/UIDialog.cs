/*
 * Shows a text message in a container, hides it again after a delay and then raises Complete.
 * Awake hides the container so the dialog starts closed. Each Show sets the label and starts an
 * UpdateComplete coroutine, which waits, deactivates the container and fires the event. Hide
 * deactivates the container and stops the pending coroutine, so Complete is not raised.
 */
using System;
using System.Collections;

using UnityEngine;
using DG.Tweening;

namespace Champion
{
    public class UIDialog : MonoBehaviour
    {
        [SerializeField]
        private GameObject container;
        [SerializeField]
        private UILabel labelMessage;

        [SerializeField]
        private float duration;

        /// <summary>
        /// MsgBox의 진행이 완료되었을 때 발생되는 이벤트
        /// </summary>
        public event Action Complete = null;
        void Awake()
        {
            this.Hide();
        }

        public void Show(string text)
        {
            this.Show(text, this.duration);
        }
        public void Show(string text, float duration)
        {
            if (this.container != null)
            {
                // If the dialog is already open, its DOTween tweens restart and the old wait is
                // stopped, so only the new timer closes the dialog.
                if (this.container.activeSelf)
                {
                    DOTween.Restart(this.container, true);
                    this.StopAllCoroutines();
                }
                else
                {
                    this.container.SetActive(true);
                }
            }

            if (this.labelMessage != null)
            {
                this.labelMessage.text = text;
            }

            this.StartCoroutine(UpdateComplete(duration));
        }

        public void Hide()
        {
            if (this.container != null)
            {
                this.container.SetActive(false);
            }

            this.StopAllCoroutines();
        }

        private IEnumerator UpdateComplete(float duration)
        {
            // A zero or negative duration skips the wait. The coroutine then closes the dialog and
            // fires Complete during the Show call itself.
            if(duration > 0.0f)
            {
                yield return new WaitForSeconds(duration);
            }
            
            if (this.container != null)
            {
                this.container.SetActive(false);
            }

            if (this.Complete != null)
            {
                this.Complete();
            }
        }
    }
}
