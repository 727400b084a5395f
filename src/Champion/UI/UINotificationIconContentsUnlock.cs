/*
 * Narrows the base badge lookup so that an item whose key is tied to a locked content entry is
 * skipped and the next match is tried. The key-to-content table is built from the serialized
 * conditions after each deserialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Champion.UI
{
    public class UINotificationIconContentsUnlock : UINotificationIcon, ISerializationCallbackReceiver
    {
        [SerializeField] private LockCondition[] conditions = null;
        private Dictionary<string, string> conditionTable = null;

        protected override NotificationIcon Find()
        {
            if (isParentDisabled)
                return null;

            for (int i = 0; i < items.Count; ++i)
            {
                NotificationIcon item = items[i];
                bool match = item.Match();
                if (match == false)
                    continue;
                // A matching but locked item does not stop the search; later items still get a
                // chance.
                if (IsLocked(item.key))
                    continue;
                return item;
            }
            return null;
        }

        /// <summary>
        /// Keys absent from the table, or a table not yet built, count as unlocked.
        /// </summary>
        private bool IsLocked(string notificationName)
        {
            if (conditionTable == null)
                return false;
            string contentsName;
            if (conditionTable.TryGetValue(notificationName, out contentsName) == false)
                return false;

            return !Champion.Game.ContentsUnlock.IsUnlock(contentsName);
        }

        public void OnAfterDeserialize()
        {
            conditionTable = new Dictionary<string, string>();
            for (int i = 0; i < conditions.Length; ++i)
            {
                LockCondition condition = conditions[i];
                // Dictionary.Add throws on a repeated NotificationName, so each name must appear
                // only once in conditions.
                conditionTable.Add(condition.NotificationName, condition.ContentsName);
            }
        }

        public void OnBeforeSerialize()
        {
        }

        [Serializable]
        public class LockCondition
        {
            public string NotificationName;
            public string ContentsName;

        }
    }
}
