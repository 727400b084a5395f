/*
 * Keeps "new" badge flags as persistent keys shaped like slash-separated paths, and keeps a count
 * on each ancestor path so a menu can ask how many flagged children sit below it. Set and Reset
 * write or delete a leaf flag and move its parent's count by one. SetCount then climbs further
 * only when a counter appears or disappears, and raises onCountChange for each counter it changes.
 * The feature methods build a key from table data, ids or slots, often show an on-screen
 * Notification first, and then call Set or Reset. Nested static classes group the keys for CRM,
 * defense records, group matches and sponsors.
 */
using Champion.UI;
using MaldivesUnity.Util;
using Marlboro.Achievement;
using Marlboro.Box;
using Marlboro.Coach;
using Marlboro.GameItem;
using Marlboro.PromoterMatch;
using Marlboro.Shop;
using Evdebex.Skill;
using Marlboro.SkillTrainingCoach;
using Marlboro.StringTable;
using Marlboro.Vip;
using Marlboro.Xml;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Champion.Game
{
    /// <summary>
    /// 특정 키를 기억하고 있다가 돌려줌
    /// UI 부팅시 초기화나 업데이트시 사용
    /// </summary>
    public static class NotificationExtension
    {
        /// <summary>
        /// Matches the last slash plus the word characters after it at the end of a key. Splitting
        /// on it leaves the parent path as the first piece; for example,
        /// "Notification/Skill/Tree/3/1001" gives "Notification/Skill/Tree/3".
        /// </summary>
        private static readonly Regex FindParentRegex = new Regex("\\/\\w*$");

        /// <summary>
        /// Key templates filled by string.Format. Each slash-separated segment becomes one level of
        /// the counter tree, so the order of placeholders decides how flags are grouped.
        /// </summary>
        private class KeyName
        {
            public static readonly string Costume = "Notification/Costume/{0}/{1}";
            public static readonly string Contents = "Notification/Contents/{0}";
            public static readonly string Skill = "Notification/Skill/Tree/{0}/{1}";
            public static readonly string Training = "Notification/Training";
            public static readonly string Equipments = "Notification/Equipments/{0}/{1}/{2}";
            public static readonly string Mail = "Notification/Mail";
            public static readonly string SocialInvite = "Notification/SocialInvite";
            public static readonly string Achievement = "Notification/Achievement/{0}/{1}";
            public static readonly string CanUpgradeCoach = "Notification/CanUpgradeCoach";
            public static readonly string TimeBox = "Notification/TimeBox/{0}";
            public static readonly string WinningReward = "Notification/WinningReward";
            public static readonly string PromoterMatch = "Notification/PromoterMatch";
            public static readonly string CRM = "Notification/CRM/{0}";
            public static readonly string SystemMessage = "Notification/Message/SystemMessage";
            public static readonly string Staff = "Notification/Staff/{0}";
        }

        public delegate void EventFunc(string keyName);
        /// <summary>
        /// Raised with the counter key each time SetCount changes a stored count, including when
        /// the count drops to zero and the key is deleted. Setting or clearing a leaf flag alone
        /// does not raise it.
        /// </summary>
        public static event EventFunc onCountChange;

        /// <summary>
        /// Returns null when the regex finds no match and Split yields a single piece. This happens
        /// for a key with no slash, or one whose last segment holds a character outside letters,
        /// digits and underscore, such as a minus sign. Such a key has no parent, and counting
        /// stops there.
        /// </summary>
        private static string GetParentKey(string keyName)
        {
            string[] names = FindParentRegex.Split(keyName);
            if (names != null && names.Length > 1)
            {
                return names[0];
            }

            return null;
        }

        /// <summary>
        /// Reads the number of direct children flagged under a path; an absent key reads as 0.
        /// </summary>
        public static int GetCount(string key)
        {
            return CommonUtil.GetInt(key, 0);
        }

        /// <summary>
        /// Moves a counter by delta and keeps every ancestor consistent. Each counter holds how
        /// many of its direct children exist. So a grandparent is only touched when this counter is
        /// created (+1) or removed (-1), not on every change.
        /// </summary>
        private static void SetCount(string key, int delta)
        {
            if (delta == 0)
            {
                return;
            }

            int value = CommonUtil.GetInt(key, 0);
            // Clamps at zero, so extra decrements on an empty counter are absorbed. The equality
            // check below then ends the call without events or propagation.
            int newValue = Mathf.Max(value + delta, 0);

            if (value == newValue)
            {
                return;
            }

            bool shouldDelete = newValue == 0;
            // Checked before the write below; once SetInt runs, the key would always exist.
            bool isNew = !CommonUtil.HasKey(key);

            if (shouldDelete)
            {
                CommonUtil.DeleteKey(key);
            }
            else
            {
                CommonUtil.SetInt(key, newValue);
            }

            if (onCountChange != null)
            {
                onCountChange(key);
            }

            // Example: the first skill flagged in category 3 takes "Notification/Skill/Tree/3"
            // from 0 to 1. Because that counter is new, "Notification/Skill/Tree",
            // "Notification/Skill" and "Notification" each gain 1. A second skill in the same
            // category takes it from 1 to 2 and stops there.
            string parentKey = GetParentKey(key);
            if (!string.IsNullOrEmpty(parentKey))
            {
                if (shouldDelete)
                {
                    SetCount(parentKey, -1);
                }
                else if (isNew)
                {
                    SetCount(parentKey, 1);
                }
            }
        }

        /// <summary>
        /// Stores the leaf as a bool and adds one to its parent. A null or empty key, which the key
        /// builders return when their data is missing, is ignored.
        /// </summary>
        public static void Set(string keyName)
        {
            if (string.IsNullOrEmpty(keyName))
            {
                return;
            }

            // Without this guard, a repeated Set would add one to the parent again, and one Reset
            // could never bring it back to zero.
            if (Exist(keyName))
            {
                return;
            }

            CommonUtil.SetBool(keyName, true);

            string parentKey = GetParentKey(keyName);
            if (!string.IsNullOrEmpty(parentKey))
            {
                SetCount(parentKey, 1);
            }
        }

        /// <summary>
        /// Deletes a leaf that exists and takes one from its parent. Clearing an absent flag does
        /// nothing, so counts cannot go below the real number of children.
        /// </summary>
        public static void Reset(this string keyName)
        {
            if (string.IsNullOrEmpty(keyName) || !Exist(keyName))
            {
                return;
            }

            CommonUtil.DeleteKey(keyName);

            string parentKey = GetParentKey(keyName);
            // The parent is only decremented while it holds a count, so a counter already removed
            // is not touched again.
            if (Exist(parentKey))
            {
                SetCount(parentKey, -1);
            }
        }

        public static bool Exist(string key)
        {
            return CommonUtil.HasKey(key);
        }

        /// <summary>
        /// Groups skills by their table category; returns null for an id missing from SkillTable,
        /// which turns the Set and Reset calls below into no-ops.
        /// </summary>
        private static string GetSkillKey(int id)
        {
            SkillItemData item = SkillTable.Instance.Get(id);
            if (item == null)
            {
                return null;
            }

            return string.Format(KeyName.Skill, item.Category, id);
        }

        /// <summary>
        /// The notice is shown on every call, even when the skill is already flagged; only the flag
        /// itself is deduplicated by Set.
        /// </summary>
        public static void SetUnlockNewSkill(this int id)
        {
            Notification notification = Notification.Create("UnlockSkill");
            NotificationData notificationData = NotificationTable.Get("UnlockSkill");

            string skillName = StringTable.Instance.GetSkillName(id);
            string contents = StringTable.Instance.Format(notificationData.textIdSingular, skillName);
            notification.SetText(contents);
            notification.Notify();

            string keyName = GetSkillKey(id);
            Set(keyName);
        }

        public static void SetGetNewSkill(int id)
        {
            Notification notification = Notification.Create("SkillAcquisition");
            NotificationData notificationData = NotificationTable.Get("SkillAcquisition");

            string skillName = StringTable.Instance.GetSkillName(id);
            string contents = StringTable.Instance.Format(notificationData.textIdSingular, skillName);
            notification.SetText(contents);
            notification.Notify();

            string keyName = GetSkillKey(id);
            Set(keyName);
        }

        /// <summary>
        /// Reports whether the skill's badge flag is currently stored.
        /// </summary>
        public static bool IsNewSkill(this int id)
        {
            string keyName = GetSkillKey(id);
            return Exist(keyName);
        }

        public static void ResetNewSkill(this int id)
        {
            string keyName = GetSkillKey(id);
            Reset(keyName);
        }

        public static void SetTraining()
        {
            Set(KeyName.Training);
        }

        public static void ResetTraining()
        {
            Reset(KeyName.Training);
        }

        /// <summary>
        /// Costume flags are grouped by costume type, then item id.
        /// </summary>
        private static string GetCostumeKey(CostumeItemData data)
        {
            if (data == null)
            {
                return null;
            }

            return string.Format(KeyName.Costume, data.costumeType, data.itemID);
        }

        /// <summary>
        /// Flags every unlocked costume; null entries yield a null key and are skipped by Set.
        /// </summary>
        public static void SetNewCostume(List<CostumeItemData> unlocks)
        {
            if (unlocks == null || unlocks.Count == 0)
            {
                return;
            }

            for (int i = 0; i < unlocks.Count; i++)
            {
                CostumeItemData data = unlocks[i];
                string keyName = GetCostumeKey(data);
                Set(keyName);
            }
        }

        public static void ResetNewCostume(this CostumeItemData costume)
        {
            string keyName = GetCostumeKey(costume);
            Reset(keyName);
        }

        /// <summary>
        /// Shows one notice for the whole batch, passing the batch size. Only when exactly one
        /// costume unlocked is the text filled with its name; for more than one, no text is set
        /// here.
        /// </summary>
        public static void NotifyNewCostume(List<CostumeItemData> unlocks)
        {
            Notification notification = Notification.Create("UnlockCostume", unlocks.Count, true);

            if (unlocks.Count == 1)
            {
                CostumeItemData costume = unlocks[0];
                NotificationData notificationData = NotificationTable.Get("UnlockCostume");
                if (notificationData != null)
                {
                    string costumeName = StringTable.Instance.GetItem(costume.nameID);
                    string contents = StringTable.Instance.Format(notificationData.textIdSingular, costumeName);
                    notification.SetText(contents);
                }
            }

            notification.Notify();
        }

        /// <summary>
        /// Only items whose table category is Gear get a key. The key ends in the item's serial
        /// number, so two copies of the same gear id are flagged separately under their gear type
        /// and main option type.
        /// </summary>
        private static string GetKeyName(GameItem newItem)
        {
            if (newItem == null)
            {
                return null;
            }

            GameItemData itemData = GameItemTable.Instance.GetItemData(newItem.id);
            if (itemData == null || itemData.category != GameItemCategory.Gear)
            {
                return null;
            }

            GearItemData gearData = GearItemTable.Instance.Get(newItem.id);
            if (gearData == null)
            {
                return null;
            }

            return string.Format(KeyName.Equipments, gearData.gearItemType, gearData.mainOptionType, newItem.sn);
        }

        public static void SetNewItem(GameItem newItem)
        {
            string keyName = GetKeyName(newItem);
            Set(keyName);
        }

        public static void ResetNewItem(this GameItem newItem)
        {
            string keyName = GetKeyName(newItem);
            Reset(keyName);
        }

        /// <summary>
        /// Returns early when the content is already flagged, so its unlock notice is shown once
        /// until the flag is reset.
        /// </summary>
        public static void SetNewContents(string contentsName)
        {
            string keyName = string.Format(KeyName.Contents, contentsName);
            if (Exist(keyName))
            {
                return;
            }

            Set(keyName);

            // Not every content has a notice; the table lookup decides, for example
            // "ContentsUnlockShop" for a content named "Shop".
            string notificationKey = string.Format("ContentsUnlock{0}", contentsName);
            if (NotificationTable.Get(notificationKey) != null)
            {
                Notification notification = Notification.Create(notificationKey);
                notification.Notify();
            }
        }

        /// <summary>
        /// Any positive mail count raises the single mail flag; zero or a negative count clears it.
        /// </summary>
        public static void SetMail(int count)
        {
            if (count > 0)
            {
                Set(KeyName.Mail);
            }
            else
            {
                Reset(KeyName.Mail);
            }
        }

        public static void SetSocialInvite(bool set)
        {
            if (set)
            {
                Set(KeyName.SocialInvite);
            }
            else
            {
                Reset(KeyName.SocialInvite);
            }
        }

        /// <summary>
        /// Keys are grouped by the achievement's tab. Setting shows a notice only for tabs of 0 or
        /// more, while the flag is stored for any tab. The notice repeats on each set call even if
        /// the flag already exists.
        /// </summary>
        public static void SetAchievement(int achievementId, bool set)
        {
            AchievementData data;
            if (!AchievementTable.Items.TryGetValue(achievementId, out data) || data == null)
            {
                return;
            }

            string keyName = string.Format(KeyName.Achievement, data.Tab, data.AchievementID);
            if (set)
            {
                Set(keyName);
                
                if(data.Tab >= 0)
                {
                    Notification notification = Notification.Create("Achievement");
                    notification.Notify();
                }
            }
            else
            {
                Reset(keyName);
            }
        }

        public static bool HasAchievement(int achievementId)
        {
            AchievementData data;
            if (!AchievementTable.Items.TryGetValue(achievementId, out data) || data == null)
            {
                return false;
            }

            string keyName = string.Format(KeyName.Achievement, data.Tab, data.AchievementID);
            return Exist(keyName);
        }

        /// <summary>
        /// Finishing an achievement only matters here when it is the upgrade condition of the
        /// current training coach level; then the upgrade badge is raised.
        /// </summary>
        public static void CompleteAchievement(int achievementId)
        {
            if (IsCoachUpgradeCondition(achievementId))
            {
                //훈련장 강화 가능
                SetCanUpgradeCoach(true);
            }
        }

        /// <summary>
        /// Returns true only when coach status exists, and its task is running. The current level
        /// must also have table data, and training must have reached that level's MaxTrainingID.
        /// Finally, the level's UpgradeCondition must equal this achievement id. Any missing piece
        /// returns false.
        /// </summary>
        private static bool IsCoachUpgradeCondition(int achievementId)
        {
            CoachStatus status = MonoSingleton<TrainingManager>.instance.GetCoachStatus();
            if (status == null)
            {
                return false;
            }

            if (status.TaskState != eTaskType.Running)
            {
                return false;
            }

            SkillTrainingCoachItemData data = null;
            SkillTrainingCoachTable.Items.TryGetValue(status.CurrentLevel, out data);

            if (data == null)
            {
                return false;
            }

            if (status.currentTrainingID < data.MaxTrainingID)
            {
                return false;
            }

            return data.UpgradeCondition == achievementId;
        }

        public static void SetCanUpgradeCoach(bool set)
        {
            if (set)
            {
                Set(KeyName.CanUpgradeCoach);
            }
            else
            {
                Reset(KeyName.CanUpgradeCoach);
            }
        }

        /// <summary>
        /// One flag per box slot. The end-of-timer notice is shown only while the slot is
        /// unflagged, so repeated calls for the same slot stay silent until ResetTimeBoxOpen clears
        /// it.
        /// </summary>
        public static void SetTimeBoxOpen(BoxData item, int slotId)
        {
            string keyName = string.Format(KeyName.TimeBox, slotId);
            if (Exist(keyName))
            {
                return;
            }

            Notification notification = Notification.Create("TimeBoxEnd");
            NotificationData notificationData = NotificationTable.Get("TimeBoxEnd");

            string boxName = StringTable.Instance.GetItem(item.BoxName);
            string contents = StringTable.Instance.Format(notificationData.textIdSingular, boxName);

            notification.SetText(contents);
            notification.Notify();

            Set(keyName);
        }

        public static void ResetTimeBoxOpen(int slotId)
        {
            string keyName = string.Format(KeyName.TimeBox, slotId);
            Reset(keyName);
        }

        /// <summary>
        /// Flags per CRM id under "Notification/CRM". Its counter holds how many CRM ids are
        /// flagged.
        /// </summary>
        public static class CRM
        {
            private static string GetKey(int id)
            {
                return string.Format(KeyName.CRM, id);
            }

            public static void Set(int id)
            {
                string keyName = GetKey(id);
                NotificationExtension.Set(keyName);
            }

            public static bool Exist(int id)
            {
                string keyName = GetKey(id);
                return NotificationExtension.Exist(keyName);
            }
        }

        /// <summary>
        /// The reward badge shows once the points reach UIWinningReward.REWARD_POINT_MAX and clears
        /// when they fall below it.
        /// </summary>
        public static void SetWinningReward(int winningBoxPoint)
        {
            string keyName = KeyName.WinningReward;
            if (winningBoxPoint >= UIWinningReward.REWARD_POINT_MAX)
            {
                Set(keyName);
            }
            else
            {
                Reset(keyName);
            }
        }

        /// <summary>
        /// All promoter matches share one key, so after the first notice, later matches show
        /// nothing until the flag is reset.
        /// </summary>
        public static void SetGeneratePromoterMatch(PromoterMatchInfo info)
        {
            string keyName = KeyName.PromoterMatch;
            if (Exist(keyName))
            {
                return;
            }

            Notification notification = Notification.Create("GeneratePromoterMatch");
            PromoterMatchData data = PromoterMatchTable.Instance.GetPromoterMatchData(info.MatchId);
            NotificationData notificationData = NotificationTable.Get("GeneratePromoterMatch");

            string matchName = StringTable.Instance.GetItem(data.Match_Name);
            string contents = StringTable.Instance.Format(notificationData.textIdSingular, matchName);

            notification.SetText(contents);
            notification.Notify();

            Set(keyName);
        }

        /// <summary>
        /// The info argument is not used; the shared key is always cleared.
        /// </summary>
        public static void ResetGeneratePromoterMatch(PromoterMatchInfo info)
        {
            string keyName = KeyName.PromoterMatch;
            Reset(keyName);
        }

        public static void SetSystemMessage(bool set)
        {
            if (set)
            {
                Set(KeyName.SystemMessage);
            }
            else
            {
                Reset(KeyName.SystemMessage);
            }
        }

        /// <summary>
        /// The notice is shown on every call; the flag is keyed by staff id and deduplicated by
        /// Set.
        /// </summary>
        public static void SetNewStaff(int staffId)
        {
            Notification notification = Notification.Create("StaffUnlockStaffButton");
            NotificationData notificationData = NotificationTable.Get("StaffUnlockStaffButton");

            StaffProductItem staffData = StaffProductTable.Instance.GetStaffData(staffId);
            string name = StringTable.Instance.GetItem(staffData.StaffName);
            string contents = StringTable.Instance.Format(notificationData.textIdSingular, name);

            notification.SetText(contents);
            notification.Notify();

            Set(string.Format(KeyName.Staff, staffId));
        }

        /// <summary>
        /// A single flag for unseen defense records. OnNotify clears it whatever the count was.
        /// </summary>
        public static class DefenseRecord
        {
            public static void SetNewCount(int count)
            {
                if (count > 0)
                {
                    Set(KeyNameNew);
                }
                else
                {
                    Reset(KeyNameNew);
                }
            }

            public static void OnNotify()
            {
                Reset(KeyNameNew);
            }

            public static readonly string KeyNameNew = "Notification/DefenseRecord/New";
        }

        /// <summary>
        /// A single flag that stays raised while any group match remains.
        /// </summary>
        public static class GroupMatch
        {
            public static void SetLeftMatchCount(int count)
            {
                if (count > 0)
                {
                    Set(KeyNameLeftMatch);
                }
                else
                {
                    Reset(KeyNameLeftMatch);
                }
            }

            private static readonly string KeyNameLeftMatch = "Notification/GroupMatch/LeftMatchCount";
        }

        public static class Sponsor
        {
            /// <summary>
            /// Inside this class, this string hides the outer KeyName class; it is the root of
            /// every sponsor key.
            /// </summary>
            private static readonly string KeyName = "Notification/Sponsor";

            public enum Type
            {
                Invalid = 0,
                New,
                Complete,
                Upgrade,
            }

            /// <summary>
            /// Appends each argument as a path segment in the given order; enums are written in
            /// their text form. For example, (Type.New, 12, grade, 500) builds
            /// "Notification/Sponsor/New/12/" plus the grade text plus "/500".
            /// </summary>
            private static string GetKey(params object[] args)
            {
                var key = new StringBuilder(KeyName);
                if (args != null && args.Length > 0)
                {
                    foreach (var arg in args)
                    {
                        key.AppendFormat("/{0}", arg);
                    }
                }

                return key.ToString();
            }

            /// <summary>
            /// The full key is a leaf under type, sponsor and grade. Its parent counter is what
            /// GetNewCount reads.
            /// </summary>
            public static void Set(Type type, int sponsorId, VipGradeType grade, int itemId)
            {
                var key = GetKey(type, sponsorId, grade, itemId);
                NotificationExtension.Set(key);
            }

            public static void Reset(Type type, int sponsorId, VipGradeType grade, int itemId)
            {
                var key = GetKey(type, sponsorId, grade, itemId);
                NotificationExtension.Reset(key);
            }

            public static bool Exist(Type type, int sponsorId, VipGradeType grade, int itemId)
            {
                var key = GetKey(type, sponsorId, grade, itemId);
                return NotificationExtension.Exist(key);
            }

            /// <summary>
            /// Checks the "type/sponsorId" counters rather than leaves. These exist whenever any
            /// grade or item under that type is flagged, because counters propagate upward. The
            /// loop relies on New, Complete and Upgrade being consecutive and skips Invalid.
            /// </summary>
            public static bool Exist(int sponsorId)
            {
                for (var type = Type.New; type <= Type.Upgrade; ++type)
                {
                    var key = GetKey(type, sponsorId);
                    if (NotificationExtension.Exist(key))
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Returns how many items are flagged new for this sponsor and grade, read from the
            /// counter one level above the item keys.
            /// </summary>
            public static int GetNewCount(int sponsorId, VipGradeType grade)
            {
                var key = GetKey(Type.New, sponsorId, grade);
                return NotificationExtension.GetCount(key);
            }
        }
    }
}
