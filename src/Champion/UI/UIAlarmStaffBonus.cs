/*
 * Alarm for a staff bonus that is about to run out. Refresh asks StaffManager for the staff item
 * to warn about and hides the alarm when there is none. Otherwise it sets the icon and countdown
 * and starts a coroutine that rewrites the message every second until expiry, then refreshes
 * again. Clicking opens the Staff scene with that item in the Intent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Champion.SceneManagement;
using UnityEngine;
using Marlboro.StringTable;
using Marlboro.Xml;
using Marlboro.Shop;
using MaldivesUnity.Util;

namespace Champion.UI
{
    public class UIAlarmStaffBonus : UIAlarm
    {
        [SerializeField]
        private UIRemainTime remainTime;

        [SerializeField]
        private UISprite charIcon;

        private Marlboro.Shop.StaffProductItem item = null;

        private DateTime expireTime;

        protected override void OnDisable()
        {
            base.OnDisable();
            
            // Stopping here ends the update loop, so only a later Refresh starts UpdateTime again.
            StopAllCoroutines();
        }

        protected override string GetMessage()
        {
            string message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("AlarmSequence_SpecialStaff_ContractExtension", (expireTime - CommonUtil.UTCNow).ToString(2));
            return message;
        }

        public void Refresh()
        {
            // Stops any earlier UpdateTime loop, so repeated calls never leave two loops running
            // at once.
            StopAllCoroutines();
            item = MonoSingleton<StaffManager>.instance.GetAlarmTargetStaff();
            if (item == null)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            charIcon.spriteName = item.AlarmIconImg;
            expireTime = MonoSingleton<StaffManager>.instance.GetBonusExpireTimeOfType(item.StaffOptionType);
            remainTime.Set(expireTime);
            StartCoroutine(UpdateTime());
        }

        private IEnumerator UpdateTime()
        {
            // Once the bonus expires, the loop exits and Refresh either picks the next target or
            // hides the alarm.
            while (CommonUtil.IsExpired(expireTime) == false)
            {
                labelMessage.Text = GetMessage();
                yield return new WaitForSeconds(1f);
            }

            Refresh();
        }

        protected override void Execute()
        {
            base.Execute();

            Intent intent = new Intent();
            intent["StaffProductItem"] = item;
            MonoSingleton<GameManager>.instance.Goto(GameSceneType.Staff, intent);
        }
    }
}
