/*
 * Alarm that is visible only while the PromoterMatchManager state is Searched; it toggles its
 * GameObject on every state change for its whole lifetime. Until a match is scheduled, its message
 * is a random wait line from the string table. After that it shows a formatted count from
 * GetLeftCount. Clicking the bubble opens the configured shortcut scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Marlboro.StringTable;
using Marlboro.PromoterMatch;
using Marlboro.Xml;

namespace Champion.UI
{
    public class UIAlarmPromoterMatch : UIAlarm
    {
        [SerializeField]
        private string formatWaitMessageStringId;

        [SerializeField]
        private int countWaitMessage;

        [SerializeField]
        private string stringIdSearchMessage;

        [SerializeField]
        private string shortcutName = "LeaguePlayerSearch";

        private MatchState matchState { get { return MonoSingleton<PromoterMatchManager>.instance.State; } }

        private Marlboro.PromoterMatch.PromoterMatchInfo matchInfo { get { return MonoSingleton<PromoterMatchManager>.instance.matchInfo; } }

        protected override void Awake()
        {
            base.Awake();

            // Subscribed in Awake rather than OnEnable because Refresh deactivates this
            // GameObject. A deactivated alarm must still receive the state change that shows it
            // again.
            MonoSingleton<PromoterMatchManager>.instance.StateChanged += OnStateChanged;

            Refresh();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The manager may already be gone during teardown, so available is checked before
            // unsubscribing.
            if (MonoSingleton<PromoterMatchManager>.available)
                MonoSingleton<PromoterMatchManager>.instance.StateChanged -= OnStateChanged;
        }

        protected override string GetMessage()
        {
            switch (matchState)
            {
                case MatchState.Searched:
                if (matchInfo.MatchScheduled == false)
                {
                    // Random.Range with int bounds excludes the upper bound, so ids run from 1 to
                    // countWaitMessage. With a count of 3 and a format of "Wait_{0}", the key is
                    // Wait_1, Wait_2 or Wait_3; a count of 0 still yields 1.
                    int randomWaitMessageId = 1 + Random.Range(0, countWaitMessage);

                    string waitResourceMessageID = string.Format(formatWaitMessageStringId, randomWaitMessageId);

                    return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(waitResourceMessageID);
                }
                else
                {
                    int leftCount = MonoSingleton<PromoterMatchManager>.instance.GetLeftCount();
                    return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(stringIdSearchMessage, leftCount);
                }
            }

            return null;
        }

        private void Refresh()
        {
            bool isActive = false;

            switch (matchState)
            {
                case MatchState.Searched:
                isActive = true;
                break;

                default:
                isActive = false;
                break;
            }

            gameObject.SetActive(isActive);
        }

        private void OnStateChanged()
        {
            Refresh();
        }

        protected override void Execute()
        {
            base.Execute();

            if (string.IsNullOrEmpty(shortcutName) == false)
                MonoSingleton<GameManager>.instance.Goto(shortcutName);
        }
    }
}
