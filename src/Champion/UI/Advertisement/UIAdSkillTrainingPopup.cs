/*
 * Popup shown before a skill-training ad. It receives optional skip and reward callbacks through
 * an Intent and shows the current training item's required time. On either button it closes the
 * popup and then runs the matching callback. CreateIntent and OnCreate must agree on the ON_SKIP
 * and ON_REWARD keys, since OnCreate reads back exactly what CreateIntent stored.
 */
using System;
using UnityEngine;
using Marlboro.Xml;
using Marlboro.StringTable;
using Evdebex.SkillTraining;

namespace Champion.UI.Advertisement
{
    public class UIAdSkillTrainingPopup : UIPopupActivity
    {
        [SerializeField]
        private UILabelHelper labelDesc;

        private UIPopupActivity.OnClickAction onSkip;

        private UIPopupActivity.OnClickAction onReward;

        /// <summary>
        /// Null callbacks are left out of the Intent. OnCreate's Contains checks then leave the
        /// matching field null, so that button only closes the popup.
        /// </summary>
        public static Intent CreateIntent(UIPopupActivity.OnClickAction skip, UIPopupActivity.OnClickAction reward)
        {
            Intent intent = new Intent();
            
            if (skip != null)
                intent.AddIntentData("ON_SKIP", skip);

            if (reward != null)
                intent.AddIntentData("ON_REWARD", reward);

            return intent;
        }

        public override void OnCreate(Intent it)
        {
            if (it.Contains("ON_SKIP"))
                this.onSkip = it.GetValue<UIPopupActivity.OnClickAction>("ON_SKIP");
            if (it.Contains("ON_REWARD"))
                this.onReward = it.GetValue<UIPopupActivity.OnClickAction>("ON_REWARD");

            SkillTrainingItemData data = MonoSingleton<TrainingManager>.instance.GetTrainingItem();
            if (data != null)
            {
                // UseTime is taken as seconds, so 3600 becomes a one-hour TimeSpan before it is
                // passed to ToString(3) for the label.
                TimeSpan needTime = TimeSpan.FromSeconds(data.UseTime);
                if (labelDesc != null)
                    labelDesc.DoRefresh(needTime.ToString(3));
            }
        }

        public override void OnClose()
        {
        }

        public void OnAdSkip()
        {
            MonoSingleton<UIPopupManager>.instance.ClosePopup();
            if (onSkip != null)
                onSkip();
        }

        public void OnAdReward()
        {
            MonoSingleton<UIPopupManager>.instance.ClosePopup();
            if (onReward != null)
                onReward();
        }
    }
}
