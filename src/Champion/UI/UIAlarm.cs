/*
 * Base for small alarm icons. Clicking the icon fills a message bubble from GetMessage and
 * restarts the bubble's DOTween animations, and clicking the bubble hides it and runs the
 * subclass's Execute. The static onShowMessage hook is raised whenever a bubble is shown, so other
 * alarms can react to it. Enabling or disabling an alarm asks its UIGrid to reposition.
 */
using UnityEngine;
using DG.Tweening;

namespace Champion.UI
{
    public abstract class UIAlarm : MonoBehaviour
    {
        public delegate void OnShowMessage(UIAlarm shownAlarm);

        /// <summary>
        /// Static, so one delegate list is shared by every alarm instance. Subscribers must remove
        /// themselves, or they stay referenced by it.
        /// </summary>
        public static OnShowMessage onShowMessage;

        [SerializeField]
        private UIGrid grid;

        [SerializeField]
        protected GameObject messageObject;

        [SerializeField]
        protected UILabelHelper labelMessage;

        protected abstract string GetMessage();

        /// <summary>
        /// Write-only helper that forwards to the grid and does nothing when no grid is assigned.
        /// </summary>
        private bool repositionNow
        {
            set
            {
                if (grid != null)
                    grid.repositionNow = value;
            }
        }

        protected virtual void OnEnable()
        {
            repositionNow = true;
        }

        protected virtual void OnDisable()
        {
            repositionNow = true;
            HideMessage();
        }

        public void OnClickAlaram()
        {
            ShowMessage();
        }

        public void OnClickMessage()
        {
            HideMessage();
            Execute();
        }

        protected virtual void Awake()
        {
            HideMessage();
        }

        protected virtual void OnDestroy()
        {
            
        }

        public void ShowMessage()
        {
            // An inactive alarm shows nothing, and onShowMessage is raised only when a
            // messageObject exists.
            if (gameObject.activeSelf == false)
                return;
            
            if (labelMessage != null)
                labelMessage.Text = GetMessage();

            if (messageObject != null)
            {
                if (messageObject.activeSelf == true)
                {
                    DOTween.Restart(messageObject, true);
                }
                else
                {
                    messageObject.SetActive(true);
                    DOTween.Restart(messageObject, true);
                }

                if (onShowMessage != null)
                    onShowMessage(this);
            }
        }

        public void HideMessage()
        {
            if (messageObject != null)
                messageObject.SetActive(false);
        }

        protected virtual void Execute()
        {
            
        }
    }
}
