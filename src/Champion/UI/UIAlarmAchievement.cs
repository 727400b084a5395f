/*
 * Alarm that follows the achievement AchievementManager returns for the alarm. It hides itself
 * when there is none, shows that achievement's title as its message, and on click jumps to the
 * achievement's shortcut. When the tracked achievement becomes completable, the handler
 * unsubscribes and Refresh picks the next one.
 */
using UnityEngine;

namespace Champion.UI
{
    public class UIAlarmAchievement : UIAlarm
    {
        private Achievement progressing = null;

        protected override string GetMessage()
        {
            if (progressing != null)
                return progressing.Title;
            else
                return string.Empty;
        }

        protected override void Execute()
        {
            base.Execute();
            if (progressing == null)
                return;

            string shortCut = progressing.data.Shortcut;

            if (!string.IsNullOrEmpty(shortCut))
                MonoSingleton<GameManager>.instance.Goto(shortCut);
        }

        protected override void Awake()
        {
            base.Awake();
            Refresh();
        }

        /// <summary>
        /// Removes the handler from the achievement still tracked, so it no longer calls back into
        /// this destroyed object.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (progressing != null)
            {
                progressing.BecameCompletable -= OnAchievementCompletable;
            }
        }

        private void Refresh()
        {
            // Each call subscribes to the newly returned achievement; the previous one was already
            // unsubscribed in OnAchievementCompletable.
            progressing = MonoSingleton<AchievementManager>.instance.GetAlarmWorking();
            bool isActive = (progressing != null);
            gameObject.SetActive(isActive);

            if (progressing != null)
            {
                progressing.BecameCompletable += OnAchievementCompletable;
            }
        }

        private void OnAchievementCompletable(Achievement achivement)
        {
            if (achivement != null)
                achivement.BecameCompletable -= OnAchievementCompletable;

            Refresh();
        }
    }
}
