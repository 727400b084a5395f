/*
 * Queues notices grouped by id and plays one group at a time in a single notification widget.
 * Update must be called often; it does nothing while a notice plays and otherwise picks the group
 * whose table priority is lowest. Several notices in one group are merged into a single notice
 * with their summed count. Rewind stops the current notice so the next Update replays it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Champion.UI
{
    public class UINotificationManager
    {
        private Transform group;
        private UINotification current;

        private bool rewind = false;

        /// <summary>
        /// Each id owns a set of notices; the whole set is removed when it is shown.
        /// </summary>
        private Dictionary<string, HashSet<Notification>> items = new Dictionary<string, HashSet<Notification>>();

        public UINotificationManager(Transform parent)
        {
            string path = "prefabs/ui/common/notification";

            GameObject prefab = ResourceManager.LoadPrefab(path);
            GameObject parentObject = GameObjectUtils.AttatchObject(parent, prefab);

            UIPanel panel = parentObject.GetComponent<UIPanel>();
            group = panel.transform;

            current = parentObject.GetComponentInChildren<UINotification>();
            current.gameObject.SetActive(false);

            NotificationTable.Load();
        }

        public bool isPlaying { get { return ((current != null) ? current.isPlaying : false); } }
        public bool isEmpty { get { return (items.Count == 0); } }

        public void Add(Notification newItem)
        {
            if (newItem == null)
                return;

            HashSet<Notification> sameItems = null;
            items.TryGetValue(newItem.id, out sameItems);
            if (sameItems == null)
            {
                sameItems = new HashSet<Notification>();
                items.Add(newItem.id, sameItems);
            }

            // Notification has no equality override, so only the same instance counts as a
            // duplicate.
            if (sameItems.Contains(newItem) == true)
                return;

            sameItems.Add(newItem);
        }

        public void Update()
        {
            // A pending rewind can play even when the queue is empty.
            bool hasNext = rewind || !isEmpty;
            if (isPlaying == true || hasNext == false)
                return;

            Notification item = null;
            if (rewind == false && isEmpty == false)
            {
                int priorityMax = int.MaxValue;
                string priorityKey = string.Empty;
                foreach(string key in items.Keys)
                {
                    NotificationData data = NotificationTable.Get(key);
                    if (data != null)
                    {
                        int priority = NotificationTable.Get(key).priority;
                        // Lower numbers win, and for equal priorities the first key found is kept;
                        // ids with no table entry are never picked here.
                        if (priority < priorityMax)
                        {
                            priorityMax = priority;
                            priorityKey = key;
                        }
                    }
                }

                // If no queued id has a table entry, the first group found is used instead, and
                // only its first notice plays while the rest are dropped with the group.
                if (priorityMax != int.MaxValue)
                {
                    Notification[] merges = items[priorityKey].ToArray();
                    item = Merge(merges);
                    items.Remove(item.id);
                }
                else
                {
                    foreach(HashSet<Notification> sameItems in items.Values)
                    {
                        item = sameItems.ToArray()[0];
                        items.Remove(item.id);
                        break;
                    }
                }
            }

            if(current != null)
            {
                // With no new item, as after Rewind, the widget replays what it
                // already holds.
                if (item != null)
                    current.Set(item);

                current.Play();
            }
            rewind = false;
        }

        /// <summary>
        /// Has an effect only while a notice is playing.
        /// </summary>
        public void Rewind()
        {
            if (isPlaying == false)
                return;

            rewind = true;
            if(current != null)
            {
                current.Stop();
            }
        }

        private Notification Merge(Notification[] merges)
        {
            if (merges == null || merges.Length == 0)
                return null;

            Notification latest = merges[0];
            if (merges.Length == 1)
                return latest;

            int totalCount = 0;
            for (int i = 0; i < merges.Length; ++i)
                totalCount += merges[i].count;

            // Counts are summed and text is rebuilt: three notices with counts 1, 2 and 1 become
            // one notice of count 4 with plural text. Icon comes from the first array element.
            Notification merged = Notification.Create(latest.id, totalCount);
            merged.SetIcon(latest.icon, latest.isTexture);

            return merged;
        }
    }
}
