/*
 * Alarm for time-limited shop packages. It asks ShopService for alarm items from the player's CRM
 * list and hides itself when none remain unexpired; otherwise it counts down to the soonest expiry
 * with UIRemainTime. Refresh runs on Awake, on each CRM change and when the countdown finishes, so
 * the next-expiring package takes over. Clicking the bubble opens ShopService's alarm popup.
 */
using UnityEngine;
using System.Collections.Generic;
using Marlboro.Shop;
using Marlboro.StringTable;
using Marlboro.Xml;

namespace Champion.UI
{
    public class UIAlarmShop : UIAlarm
    {
        [SerializeField]
        private UIRemainTime remainTime;

        private CRMConditionInfo expireItem;

        private List<CRMConditionInfo> alarmItems = new List<CRMConditionInfo>();

        protected override string GetMessage()
        {
            // The message describes the package held in expireItem. A CRMCountDown of -1 selects
            // the generic Packages_Alarm text; any other value selects the deadline text, with the
            // package's localized name filled in.
            CRMProductData crmProductData = BaseTable<int, CRMProductData, CRMProductContainer, CRMProductTable>.Instance.GetCRMData(expireItem.crm_id);
            
            string message = string.Empty;
            
            if (crmProductData.CRMCountDown == -1)
            {
                message = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Packages_Alarm"));
            }
            else
            {
                string packageNameStringKey = BaseTable<int, CRMProductData, CRMProductContainer, CRMProductTable>.Instance.GetCRMData(expireItem.crm_id).ProductName;
                message = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Packages_Alarm_Deadline"), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(packageNameStringKey));
            }

            return message;
        }

        protected override void Execute()
        {
            base.Execute();
            
            ShopService.ShowAlarmPopup(false);
        }
        
        protected override void Awake()
        {
            base.Awake();
            
            if (remainTime != null)
            {
                remainTime.Finished += OnExpireTime;
            }

            MonoSingleton<PCDataManager>.instance.CrmChanged += Refresh;
            
            Refresh();
        }

        /// <summary>
        /// available is checked because PCDataManager may already be gone when this alarm is
        /// destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            if (MonoSingleton<PCDataManager>.available)
                MonoSingleton<PCDataManager>.instance.CrmChanged -= Refresh;
        }

        private void OnExpireTime()
        {
            Refresh();
        }

        private void Refresh()
        {
            alarmItems?.Clear();
            expireItem = null;
            alarmItems = ShopService.GetAlarmItems(MonoSingleton<PCDataManager>.instance.crmList, false);

            bool isActive = alarmItems != null && alarmItems.Count > 0;
            gameObject.SetActive(isActive);

            if (isActive == false)
                return;
            
            // Keeps the earliest expiry still in the future. With items that expired an hour ago,
            // expire in 2 hours and expire in 5 hours, the past one is skipped and the 2-hour item
            // wins.
            foreach (CRMConditionInfo info in alarmItems)
            {
                if (info.expired_date < MaldivesUnity.Util.CommonUtil.UTCNow)
                {
                    continue;
                }

                if (expireItem == null || info.expired_date < expireItem.expired_date)
                {
                    expireItem = info;
                }
            }
            
            if (expireItem != null)
            {
                remainTime.Set(expireItem.expired_date);
            }
            else
            {
                // Alarm items exist but all have expired, so the alarm hides even though isActive
                // was true.
                gameObject.SetActive(false);
            }
        }
    }
}
