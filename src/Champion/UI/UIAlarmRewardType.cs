/*
 * Alarm for one top-menu reward type; its MenuStyleTable tooltip row supplies the message string
 * id, the target scene and a tab name. If the target scene is the current scene, clicking the
 * bubble switches tabs on the open panel; otherwise it travels to that scene with an Intent naming
 * the tab. While enabled, it hides its own bubble whenever another alarm shows one. It also keeps
 * its button disabled for SCoin and Wheel until the matching out-of-game tutorial is complete.
 */
using Marlboro.SuperRich;
using UnityEngine;
using System.Collections.Generic;
using Marlboro.StringTable;
using Marlboro.Xml;
using Marlboro.Shop;

namespace Champion.UI
{
    public class UIAlarmRewardType : UIAlarm
    {
        [SerializeField]
        private string rewardType;
        [SerializeField]
        private UIButton button;

        private TopmenuTooltipData _tooltipData;
        /// <summary>
        /// The row is looked up lazily and cached, and SetRewardType clears the cache so the next
        /// read fetches the new type's row. A null result is not cached and is looked up again on
        /// every read.
        /// </summary>
        private TopmenuTooltipData tooltipData
        {
            get
            {
                if (_tooltipData == null)
                {
                    _tooltipData = MenuStyleTable.Instance.GetTopmenuTooltipData(rewardType);
                }

                return _tooltipData;
            }
        }

        public void SetRewardType(string rewardType)
        {
            this.rewardType = rewardType;
            _tooltipData = null;

            // While the alarm is inactive, the refresh is left to OnEnable, which calls
            // RefreshButtonStatus anyway.
            if (isActiveAndEnabled)
                RefreshButtonStatus();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UIAlarm.onShowMessage += OnShowAlarmMessage;

            RefreshButtonStatus();

            MonoSingleton<OutGameTutorialManager>.instance.TutorialEnd += OnTutorialEnd;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            UIAlarm.onShowMessage -= OnShowAlarmMessage;

            if (MonoSingleton<OutGameTutorialManager>.available)
                MonoSingleton<OutGameTutorialManager>.instance.TutorialEnd -= OnTutorialEnd;
        }

        private void OnTutorialEnd(int tutorialId)
        {
            // Only the two tutorials that RefreshButtonStatus checks matter here; finishing either
            // one may re-enable the button.
            if (tutorialId == (int)Marlboro.Tutorial.OutGameTutorialID.SCoin ||
                tutorialId == (int)Marlboro.Tutorial.OutGameTutorialID.Wheel)
            {
                RefreshButtonStatus();
            }
        }

        private void RefreshButtonStatus()
        {
            // The button is re-enabled first. It ends up disabled only when the row's Value is
            // SCoin or Wheel and that tutorial is unfinished; any other value, or no row at all,
            // leaves it enabled.
            button.enabled = true;

            if (tooltipData != null)
            {
                switch (tooltipData.Value)
                {
                    case "SCoin":
                    if (MonoSingleton<OutGameTutorialManager>.instance.IsOutGameCompleteTutorial((int)Marlboro.Tutorial.OutGameTutorialID.SCoin) == false)
                    {
                        button.enabled = false;
                    }
                    break;
                    case "Wheel":
                    if (MonoSingleton<OutGameTutorialManager>.instance.IsOutGameCompleteTutorial((int)Marlboro.Tutorial.OutGameTutorialID.Wheel) == false)
                    {
                        button.enabled = false;
                    }
                    break;
                }
            }
        }

        protected override string GetMessage()
        {
            string message = string.Empty;

            if (tooltipData != null)
            {
                message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(tooltipData.TooltipStringID);
            }

            return message;
        }

        protected override void Execute()
        {
            base.Execute();

            if (tooltipData != null)
            {
                // Equal names mean the target panel is already open, so only its tab changes.
                if (tooltipData.ShortcutMode == MonoSingleton<GameManager>.instance.curSceneName)
                {
                    ChangeLocalMode();
                }
                else
                {
                    ChangeMode();
                }
            }
        }

        private void ChangeMode()
        {
            Intent intent = new Intent();
            // Unknown tab names add nothing, so Goto still runs, with an empty Intent.
            switch (tooltipData.shortcutLocal)
            {
                case "HardcurruncyTab":
                intent["ShopCategory"] = ShopCategory.HardCurrency;
                break;
                case "SoftcurruncyTab":
                intent["ShopCategory"] = ShopCategory.SoftCurrency;
                break;
                case "PackageTab":
                intent["ShopCategory"] = ShopCategory.Package;
                break;
                case "CarTab":
                intent["SuperRichType"] = eSuperRichType.car;
                break;
            }
            MonoSingleton<GameManager>.instance.Goto(tooltipData.ShortcutMode, intent);
        }

        private void ChangeLocalMode()
        {
            // Each case casts the current panel to the type its tab belongs to: the shop panel for
            // the currency and package tabs, and the super-rich panel for CarTab. Unknown tab
            // names do nothing.
            switch (tooltipData.shortcutLocal)
            {
                case "HardcurruncyTab":
                UIShopPanel hardCurrencyShopPanel = MonoSingleton<UIPanelManager>.instance.current as UIShopPanel;
                hardCurrencyShopPanel.MoveToCategory(ShopCategory.HardCurrency);
                break;
                case "SoftcurruncyTab":
                UIShopPanel softCurrencyShopPanel = MonoSingleton<UIPanelManager>.instance.current as UIShopPanel;
                softCurrencyShopPanel.MoveToCategory(ShopCategory.SoftCurrency);
                break;
                case "CarTab":
                var rich = (MonoSingleton<UIPanelManager>.instance.current as UISuperRichPanel);
                rich.OnClickVehicle(rich.gameObject);
                break;

                case "PackageTab":
                var package = MonoSingleton<UIPanelManager>.instance.current as UIShopPanel;
                package.MoveToCategory(ShopCategory.Package);
                break;
            }
        }

        public void OnShowAlarmMessage(UIAlarm shownAlarm)
        {
            // The alarm that raised onShowMessage keeps its bubble, and every other subscribed
            // alarm hides its own.
            if (shownAlarm == this)
                return;

            HideMessage();
        }
    }
}
