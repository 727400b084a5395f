/*
 * Shows a badge on a UI element when the first of its NotificationIcon items matches, and
 * otherwise hides the badge's sprite or label and all of its child objects. Every enabled instance
 * sits in a static list, so RefreshAll can re-evaluate them together. Keys of badges shown with
 * the Show reset flag are recorded per instance and in a static set. They are reset when the
 * instance is destroyed or, for all instances, when a panel exits. Clicking resets the current key
 * if it carries the Click flag, then refreshes.
 */
using System.Collections.Generic;
using Champion.Game;
using UnityEngine;

namespace Champion.UI
{
    public class UINotificationIcon : MonoBehaviour
    {
        private UISprite targetSprite = null;
        private UILabelHelper targetLabel = null;
        private UIButton parent = null;
        /// <summary>
        /// Holds only enabled instances; OnEnable adds each one and OnDisable removes it.
        /// </summary>
        private static List<UINotificationIcon> list = new List<UINotificationIcon>();
        /// <summary>
        /// Keys shown by any instance, cleared by ResetAll. The per-instance shows set holds the
        /// same kind of keys for this instance alone.
        /// </summary>
        private static HashSet<string> showList = new HashSet<string>();
        private HashSet<string> shows = new HashSet<string>();

        public List<NotificationIcon> items = new List<NotificationIcon>();

        public NotificationIcon current { get; private set; }
        protected bool isParentDisabled
        {
            get
            {
                return parent != null && parent.isEnabled == false;
            }
        }

        public void Refresh()
        {
            NotificationIcon item = Find();
            Set(item);
        }

        /// <summary>
        /// The first match in list order wins. With items A (no match), B and C (both match), the
        /// result is B. A disabled parent button hides the badge.
        /// </summary>
        protected virtual NotificationIcon Find()
        {
            if (isParentDisabled)
                return null;
            for (int i = 0; i < items.Count; ++i)
            {
                NotificationIcon item = items[i];
                bool match = item.Match();
                if (match == true)
                    return item;
            }
            return null;
        }

        private void Set(NotificationIcon item)
        {
            current = item;
            var visible = item != null;
            Show(visible);
            if (!visible)
                return;

            if (targetSprite != null)
            {
                targetSprite.spriteName = item.valueName;
                targetSprite.MakePixelPerfect();
            }
            else if (targetLabel != null)
            {
                targetLabel.SetTextWithId(item.valueName);
            }

            // Only keys with the Show flag are remembered for a later reset, and a key is recorded
            // once however many times it is shown.
            if (item.HasFlag(ResetFlag.Show))
            {
                if (!shows.Contains(item.key))
                    shows.Add(item.key);
                if (!showList.Contains(item.key))
                    showList.Add(item.key);
            }
        }

        private void Show(bool show)
        {
            if (targetSprite != null)
                targetSprite.enabled = show;
            if (targetLabel != null)
                targetLabel.Show(show);
            for (int i = 0; i < transform.childCount; ++i)
            {
                var child = transform.GetChild(i);
                child.gameObject.SetActive(show);
            }
        }

        public void Format(params object[] args)
        {
            for (int i = 0; i < items.Count; ++i)
            {
                NotificationIcon item = items[i];
                item.Format(args);
            }
        }

        private void Awake()
        {
            parent = GetComponentInParent<UIButton>();
            targetSprite = GetComponent<UISprite>();
            targetLabel = GetComponent<UILabelHelper>();

            // Subscribes only when the manager exists at Awake; OnDestroy unsubscribes under the
            // same check.
            if (MonoSingleton<UIPanelManager>.available == true)
                MonoSingleton<UIPanelManager>.instance.onExit += OnExitPanel;
        }

        private void OnEnable()
        {
            list.Add(this);
            Refresh();
        }

        private void OnDisable()
        {
            list.Remove(this);
        }

        private void OnDestroy()
        {
            if (MonoSingleton<UIPanelManager>.available == true)
                MonoSingleton<UIPanelManager>.instance.onExit -= OnExitPanel;

            Reset(ResetFlag.Show);
        }

        public static void RefreshAll()
        {
            foreach (var item in list)
            {
                if (item != null)
                    item.Refresh();
            }
        }

        public static void ResetAll()
        {
            foreach (var notiName in showList)
            {
                notiName.Reset();
            }
            showList.Clear();
        }

        private void OnExitPanel(UIPanelActivity panel)
        {
            // Each subscribed instance calls the static ResetAll, so the first call empties
            // showList and later calls find nothing left to reset.
            ResetAll();
        }

        public void OnClick()
        {
            Reset(ResetFlag.Click);
        }

        private void Reset(ResetFlag flag)
        {
            switch (flag)
            {
                case ResetFlag.Click:
                    // Only the Click flag on the current item triggers a reset. Refresh then picks
                    // the next matching item, if there is one.
                    if (current != null && current.HasFlag(flag))
                    {
                        current.key.Reset();
                        Refresh();
                    }
                    break;
                case ResetFlag.Show:
                    if (shows.Count > 0)
                    {
                        foreach (var notiName in shows)
                        {
                            notiName.Reset();
                        }
                        shows.Clear();
                    }
                    break;
            }
        }
    }
}
