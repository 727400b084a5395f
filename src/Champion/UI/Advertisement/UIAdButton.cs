/*
 * Drives a rewarded-ad button: the wrapped button is enabled only while AdManager reports a loaded
 * video, and a click either starts a load or shows the ad. Enabling the component refreshes the
 * state and subscribes OnAdLoaded when nothing is loaded, and a successful load re-enables the
 * button and unsubscribes. When the ad ends, the rewarded flag picks whether the onReward or
 * onSkip delegates run.
 */
using System.Collections.Generic;
using UnityEngine;
using Marlboro.Xml;
using Marlboro.StringTable;
using Champion.Advertisement;

namespace Champion.UI.Advertisement
{
    public class UIAdButton : MonoBehaviour
    {
        /// <summary>
        /// Optional gate checked on each click; returning false cancels the click before any ad is
        /// loaded or shown.
        /// </summary>
        public delegate bool Validate();

        [SerializeField]
        UIButton target;

        public Validate validator;

        [HideInInspector]
        public List<EventDelegate> onSkip = new List<EventDelegate>();
        [HideInInspector]
        public List<EventDelegate> onReward = new List<EventDelegate>();

        public bool Show
        {
            get { return target != null && target.gameObject.activeSelf; }
            set
            {
                if (target != null)
                {
                    target.gameObject.SetActive(value);
                }
            }
        }

        void OnEnable()
        {
            UpdateButtonState();
        }

        void OnDisable()
        {
            // The available check keeps OnDisable from touching AdManager.instance when no manager
            // exists; this unsubscribe pairs with the subscriptions made in UpdateButtonState and
            // OnClick.
            if (AdManager.available == true)
            {
                AdManager.instance.onLoad -= OnAdLoaded;
            }
        }

        void OnClick()
        {
            if (target.isEnabled == false)
            {
                return;
            }

            if (validator != null)
            {
                if (validator() == false)
                {
                    return;
                }
            }

            if (AdManager.instance.Loaded == false)
            {
                SetDisable("Ad_Alert_Disable_Loading");

                // Removing before adding keeps exactly one subscription, even when
                // UpdateButtonState already added the handler.
                AdManager.instance.onLoad -= OnAdLoaded;
                AdManager.instance.onLoad += OnAdLoaded;

                AdManager.instance.LoadVideo();
                return;
            }

            AdManager.instance.Show(OnAdShow);
        }

        void OnAdLoaded(bool success)
        {
            // A failed load leaves the handler subscribed and the button disabled, so a later
            // successful load still re-enables it.
            if (success == true)
            {
                AdManager.instance.onLoad -= OnAdLoaded;
                if (target != null)
                {
                    target.isEnabled = true;
                }
            }
        }

        void OnAdShow(bool rewarded)
        {
            // rewarded true runs onReward, false runs onSkip.
            List<EventDelegate> eventDelegates = rewarded ? onReward : onSkip;
            if (eventDelegates != null)
            {
                EventDelegate.Execute(eventDelegates);
            }
        }

        void UpdateButtonState()
        {
            if (target == null)
            {
                return;
            }

            bool loaded = AdManager.instance.Loaded;
            target.isEnabled = loaded;

            if (loaded == false)
            {
                AdManager.instance.onLoad -= OnAdLoaded;
                AdManager.instance.onLoad += OnAdLoaded;
            }
        }

        /// <summary>
        /// 버튼을 멈추게 합니다.
        /// </summary>
        public void SetDisable(string stringId)
        {
            if (target == null)
            {
                return;
            }

            // Custom buttons receive the localized reason text, or null when the string id is not
            // in the table; other buttons are simply disabled.
            UICustomButton customButton = target as UICustomButton;
            if (customButton != null)
            {
                string reason = null;
                if (StringTable.Instance.IsExist(stringId))
                {
                    reason = StringTable.Instance.GetItem(stringId);
                }

                customButton.SetDisable(reason);
                return;
            }
            
            target.isEnabled = false;
        }
    }
}
