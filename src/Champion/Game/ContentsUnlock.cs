/*
 * Tracks which named contents are unlocked, keeping each flag as a persisted bool under
 * "ContentsUnlock/" plus the id. Init walks the whole unlock table once: entries already flagged
 * are skipped, those whose achievements now pass are flagged and announced, and the rest go into a
 * pending list. Refresh then rechecks only that list, so Init must run first for Refresh to find
 * anything. Once a flag is set, none of these methods clears it.
 */
using System.Collections.Generic;
using Marlboro.ContentsUnlock;
using Marlboro.Xml;
using UnityEngine;

namespace Champion.Game
{
    public class ContentsUnlock
    {
        /// <summary>
        /// Entries still locked as of the last Init or Refresh.
        /// </summary>
        private List<ContentsUnlockData> locks = new List<ContentsUnlockData>();

        private static string GetKeyName(string contentsName)
        {
            return $"ContentsUnlock/{contentsName}";
        }

        public static void ResetForTest()
        {
        }

        public static bool IsUnlock(string contentsName)
        {
            string key = GetKeyName(contentsName);
            return MaldivesUnity.Util.CommonUtil.GetBool(key, defaultValue: false);
        }

        private static void SetUnlock(string contentsName)
        {
            string key = GetKeyName(contentsName);
            MaldivesUnity.Util.CommonUtil.SetBool(key, value: true);
        }

        /// <summary>
        /// Clears the pending list first, so repeated calls rebuild it instead of adding
        /// duplicates.
        /// </summary>
        public void Init()
        {
            locks.Clear();
            foreach (ContentsUnlockData item in BaseTable<string, ContentsUnlockData, ContentsUnlockContainer, ContentsUnlockTable>.Items.Values)
            {
                if (!IsUnlock(item.Id))
                {
                    if (CheckUnlock(item))
                    {
                        SetUnlock(item.Id);
                        Notify(item);
                    }
                    else
                    {
                        locks.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Each listed achievement must be rewarded or completable. The first one that is neither
        /// returns false, and an empty list returns true.
        /// </summary>
        private bool CheckUnlock(ContentsUnlockData contents)
        {
            bool flag = true;
            List<int> achvIdList = contents.AchvIdList;
            for (int i = 0; i < achvIdList.Count; i++)
            {
                if (!MonoSingleton<AchievementManager>.instance.IsRewarded(achvIdList[i]) && !MonoSingleton<AchievementManager>.instance.CanComplete(achvIdList[i]))
                {
                    return false;
                }
            }
            return flag;
        }

        /// <summary>
        /// Unlocked entries are collected and removed after the loop, which keeps the indices
        /// stable while iterating.
        /// </summary>
        public void Refresh()
        {
            List<ContentsUnlockData> list = null;
            for (int i = 0; i < locks.Count; i++)
            {
                ContentsUnlockData contentsUnlockData = locks[i];
                if (CheckUnlock(contentsUnlockData))
                {
                    if (list == null)
                    {
                        list = new List<ContentsUnlockData>();
                    }
                    SetUnlock(contentsUnlockData.Id);
                    Notify(contentsUnlockData);
                    list.Add(contentsUnlockData);
                }
            }
            if (list == null)
            {
                return;
            }
            for (int j = 0; j < list.Count; j++)
            {
                locks.Remove(list[j]);
            }
        }

        /// <summary>
        /// Only entries with Notify set are announced.
        /// </summary>
        private void Notify(ContentsUnlockData contents)
        {
            if (contents != null && contents.Notify)
            {
                NotificationExtension.SetNewContents(contents.Id);
            }
        }
    }
}
