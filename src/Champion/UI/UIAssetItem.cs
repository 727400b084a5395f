/*
 * Shows one player asset as an icon with an animated amount. Create attaches the prefab and calls
 * SetType, which picks a style, a suffix and one update function for the asset type. Refresh runs
 * that function, which reads the current value and writes it through the amountText property. The
 * property stores the raw value in prevText, so each later call compares against the last value
 * written. A change after the first call plays a plus or minus sound and maybe a delayed icon
 * effect, and Refresh also starts the number animation and re-raises the alarm.
 */
using DG.Tweening;
using Marlboro.GameItem;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Champion.UI
{
	public class UIAssetItem : MonoBehaviour
    {
        /// <summary>
        /// Holds named styles; SetType selects the one named after the asset type.
        /// </summary>
        [SerializeField]
        UIWidgetStyleController styles;
        /// <summary>
        /// Indexed by the effectState argument of SetEffect, which is an EffectState value cast to
        /// int, so it needs an entry for each of the four values below MAX.
        /// </summary>
        [Header("순서 : Cash, SkillPoint, GoldBar, SCoin")]
        [SerializeField]
        string[] listStrPlusSound;
        /// <summary>
        /// Indexed the same way as listStrPlusSound and played when a value does not increase.
        /// </summary>
        [Header("순서 : Cash, SkillPoint, GoldBar, SCoin")]
        [SerializeField]
        string[] listStrMinusSound;
        /// <summary>
        /// Awake instantiates listEffect[0] through listEffect[3], one per EffectState below MAX,
        /// so fewer entries make Awake throw.
        /// </summary>
        [Header("순서 : Cash, SkillPoint, GoldBar, SCoin")]
        [SerializeField]
        GameObject[] listEffect;
        [SerializeField]
        UISprite assetIcon;
        [SerializeField]
        UILabelHelper assetAmount;
        [SerializeField]
        UILabel amountSuffix;
        /// <summary>
        /// Animates the displayed number in Refresh; Awake sets its finishFunc to RefreshEndEffect.
        /// </summary>
        [SerializeField]
        UIScoringNaturalNumber numScoring;        
        [SerializeField]
        UIAlarmRewardType alarm;
        [SerializeField]
        GameObject tweenTarget;
        [SerializeField]
        GameObject tweenPlus;
        [SerializeField]
        GameObject tweenMinus;

        /// <summary>
        /// Set to true by the money, cash, skill point and SCoin updates; while false, those
        /// updates write the value without sound or effect, so the first display is silent.
        /// </summary>
        bool init;
        /// <summary>
        /// Second argument to numScoring.Play; the money, cash and SCoin updates set 0.5 and the
        /// skill point update sets 0.1.
        /// </summary>
        float speed = 0.5f;
        [SerializeField]
        float effectDelayTime = 0.1f;

        /// <summary>
        /// Chosen once by SetUpdateFunc; it stays null for asset types without a case, and then
        /// Refresh does nothing.
        /// </summary>
        UpdateFunc updateFunc;

        /// <summary>
        /// Effect instances parented under the icon in EffectState order, so an EffectState value
        /// indexes its own effect.
        /// </summary>
        List<GameObject> listPlayEffect = new List<GameObject>();

        /// <summary>
        /// MAX is the count of real states (4) and bounds the loop in Awake.
        /// </summary>
        public enum EffectState
        {
            Money,
            SkillPoint,            
            Cash,
            Scoin,
            MAX
        }

        /// <summary>
        /// Forwards subscriptions to the child UITable found in Awake; adding or removing a handler
        /// while table is null is silently dropped, so subscribe after Awake.
        /// </summary>
        public event UITable.OnReposition onReposition
        {
            add {
                if (table != null)
                    table.onReposition += value;
            }
            remove {
                if (table != null)
                    table.onReposition -= value;
            }
        }
        public AssetType assetType { get; private set; }

        private UITable table;

        /// <summary>
        /// Attaches the named prefab under parent through GameObjectUtils and, when a UIAssetItem
        /// comes back, configures it for type; otherwise returns null.
        /// </summary>
        public static UIAssetItem Create(AssetType type, Transform parent, string prefabName)
        {
            var newItem = GameObjectUtils.AttatchObject<UIAssetItem>(parent, prefabName);
            if(newItem != null)
            {
                newItem.SetType(type);
            }
            return newItem;
        }

        // Use this for initialization
        private void Awake()
        {
            // The table may be null, and every use below checks for that.
            this.table = GetComponentInChildren<UITable>();
            init = false;
            // Each finished number animation triggers a table reposition, so the layout is redone
            // once the number settles.
            numScoring.finishFunc = RefreshEndEffect;

            // Each instance is centered on the icon.
            for (int i = 0; i < (int)EffectState.MAX; ++i)
            {
                // Effect
                var obj = GameObject.Instantiate(listEffect[i]);
                obj.transform.SetParent(assetIcon.transform);
                obj.transform.localPosition = Vector3.zero;
                listPlayEffect.Add(obj);
            }
        }

        private void OnEnable()
        {
            // OnEndPlus does nothing from enable until the next Refresh clears this flag.
            skipTween = true;
        }

        private void SetType(AssetType type)
        {
            this.assetType = type;

            if (styles != null)
            {
                // Selects the style named by the enum string, then resizes the icon to its new
                // sprite's native size.
                var style = EnumUtil<AssetType>.Instance.GetEnumString(type);
                styles.Select(style);

                if (assetIcon != null)
                {
                    assetIcon.MakePixelPerfect();
                }
            }

            SetAmountSuffix(type);
            SetUpdateFunc(type);

            // The alarm is keyed by the plain enum name from ToString.
            alarm.SetRewardType(type.ToString());
        }

        /// <summary>
        /// Only GiftReceipt gets a suffix: the maximum ticket count with group separators, for
        /// example a maximum of 1200 appends "/1,200" in an English culture. Every other type
        /// clears it.
        /// </summary>
        void SetAmountSuffix(AssetType type)
        {
            if (amountSuffix == null)
                return;

            switch (type)
            {
                case AssetType.GiftReceipt:
                    amountSuffix.text = string.Format("/{0}", MonoSingleton<Constants>.instance.MaxCostumeTicket.ToString("N0"));
                    break;
                default:
                    amountSuffix.text = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Types without a case leave updateFunc null.
        /// </summary>
        void SetUpdateFunc(AssetType type)
        {
            UpdateFunc func = null;
            switch (type)
            {
                case AssetType.Money:
                    func = UpdateMoney;
                    break;
                case AssetType.Cash:
                    func = UpdateCash;
                    break;
                case AssetType.EnergyDrink:
                    func = UpdateAP;
                    break;
                case AssetType.SkillPoint:
                    func = UpdateSkillPoint;
                    break;
                case AssetType.StarDrink:
                    func = UpdateStarDrink;
                    break;
                case AssetType.LookChange:
                    func = UpdateLookChange;
                    break;
                case AssetType.SCoin:
                    func = UpdateSCoin;
                    break;
                case AssetType.Wheel:
                    func = UpdateWheelCount;
                    break;
                case AssetType.OCoin:
                    func = UpdateOCoinCount;
                    break;
                case AssetType.GiftReceipt:
                    func = UpdateGiftReceitCount;
                    break;
            }

            updateFunc = func;
        }

		/// <summary>
		/// Runs the type's update function, and only when the value changed does it animate and
		/// alert. The animation needs a plain integer, so stamina text such as "3/10" fails
		/// TryParse and skips the animation while the label still updates.
		/// </summary>
		public void Refresh()
        {
            if (updateFunc == null)
                return;

            var updated = updateFunc();

            if (updated == true)
            {
                long amount;
                if (Int64.TryParse(amountText, out amount))
                    numScoring.Play(amount, speed);

                if(alarm != null)
                {
                    // Hides the alarm and then re-shows it through the static
                    // UIAlarm.onShowMessage hook, if one is registered.
                    alarm.HideMessage();
                    if (UIAlarm.onShowMessage != null)
                    {
                        UIAlarm.onShowMessage(alarm);
                    }
                }
            }

            // Cleared on every Refresh, whether or not the value changed, which re-enables
            // OnEndPlus.
            skipTween = false;
        }

        public void RefreshTable()
        {
            if(table != null)
                table.Reposition();
        }

        /// <summary>
        /// Used as the number animation's finish callback; it repositions the table just like
        /// RefreshTable.
        /// </summary>
        public void RefreshEndEffect()
        {
            if (table != null)
                table.Reposition();
        }

        /// <summary>
        /// Returns true when the newly read value differs from prevText, the last value written.
        /// </summary>
        delegate bool UpdateFunc();

        /// <summary>
        /// Writes money on the first call or on a change. On a change after the first call, it
        /// parses the old and new label text to choose plus or minus feedback. Example: the label
        /// shows 100 and money becomes 250, so SetEffect(100, 250) plays the plus sound and the
        /// Money effect.
        /// </summary>
        bool UpdateMoney()
        {            
            speed = 0.5f;
            // Read before the write, so it still holds the label text for the previous value.
            var prevAmount = amountText;
            var nextMoney = MonoSingleton<PCDataManager>.instance.money.ToString();
            var prevMoney = this.prevText;
            var updated = prevMoney != nextMoney;

            if (!init || updated)
            {
                UpdateAssetAmount(nextMoney);
            }

            if (init && updated)
            {
                SetEffect(Int64.Parse(prevAmount),
                          Int64.Parse(amountText),
                          "TopMenu_Cash_Count_MinusValue",
                          "TopMenu_Cash_Count_PlusValue",
                          (int)EffectState.Money);
            }

            init = true;
            return updated;
        }

        /// <summary>
        /// Follows the same flow as UpdateMoney, using totalCash and the Cash effect slot.
        /// </summary>
        bool UpdateCash()
        {
            speed = 0.5f;
            var prevAmount = amountText;
            var nextCash = MonoSingleton<PCDataManager>.instance.totalCash.ToString();
            var prevMoney = this.prevText;
            var updated = prevMoney != nextCash;

            if (!init || updated)
            {
                UpdateAssetAmount(nextCash);
            }

            if (init && updated)
            {
                SetEffect(Int64.Parse(prevAmount),
                          Int64.Parse(amountText),
                          "TopMenu_Goldbar_Count_MinusValue",
                          "TopMenu_Goldbar_Count_PlusValue",
                          (int)EffectState.Cash);
            }

            init = true;
            return updated;
        }

        /// <summary>
        /// Shows stamina as "current/max", for example "3/10"; it plays no sound or effect.
        /// </summary>
        bool UpdateAP()
        {
            var curStamina = MonoSingleton<PCDataManager>.instance.CurrentStamina;
            var maxCharge = MonoSingleton<PCDataManager>.instance.MaxChargeStamina;
            var next = string.Format("{0}/{1}", curStamina, maxCharge);
            var prev = this.prevText;
            var updated = prev != next;

            if (!init || updated)
            {
                UpdateAssetAmount(next);
            }

            return updated;
        }

        /// <summary>
        /// Follows the same flow as UpdateMoney with SkillPoint, but sets the speed argument to
        /// 0.1.
        /// </summary>
        bool UpdateSkillPoint()
        {
            speed = 0.1f;
            var prevAmount = amountText;
            var next = MonoSingleton<PCDataManager>.instance.SkillPoint.ToString();
            var prev = this.prevText;
            var updated = prev != next;

            if (!init || updated)
            {
                UpdateAssetAmount(next);
            }

            if (init && updated)
            {
                SetEffect(Int64.Parse(prevAmount),
                          Int64.Parse(amountText),
                          "TopMenu_SkillPoint_Plus_PlusValue",
                          "TopMenu_SkillPoint_Minus_PlusValue",
                          (int)EffectState.SkillPoint);
            }

            init = true;
            return updated;
        }

        /// <summary>
        /// Shows RankerMatchPoint as text without sound or effect.
        /// </summary>
        bool UpdateStarDrink()
        {
            var next = MonoSingleton<PCDataManager>.instance.RankerMatchPoint.ToString();
            var prev = this.prevText;
            var updated = prev != next;

            if (!init || updated)
            {
                UpdateAssetAmount(next);
            }

            return updated;
        }

        /// <summary>
        /// Counts OptionChange consumables in the inventory and writes the count on a change or
        /// before init.
        /// </summary>
        bool UpdateOptionChange()
        {            
            var count = MaldivesUnity.MaldivesInventory.GetItemCount(Marlboro.GameItem.ConsumeType.OptionChange);
            var next = count.ToString();

            var prev = this.prevText;
            var updated = prev != next;

            if (!init || updated)
            {
                UpdateAssetAmount(next);
            }

            return updated;
        }

        /// <summary>
        /// Counts LookChange consumables the same way.
        /// </summary>
        bool UpdateLookChange()
        {
            var count = MaldivesUnity.MaldivesInventory.GetItemCount(Marlboro.GameItem.ConsumeType.LookChange);
            var next = count.ToString();

            var prev = this.prevText;
            var updated = prev != next;

            if (!init || updated)
            {
                UpdateAssetAmount(next);
            }

            return updated;
        }

        /// <summary>
        /// Follows the same flow as UpdateMoney, using SCoin and the Scoin effect slot.
        /// </summary>
        bool UpdateSCoin()
        {
            speed = 0.5f;
            var prevAmount = amountText;
            var next = MonoSingleton<PCDataManager>.instance.SCoin.ToString();
            var prev = this.prevText;
            var updated = prev != next;

            if (!init || updated)
            {
                UpdateAssetAmount(next);
            }

            if (init && updated)
            {
                SetEffect(Int64.Parse(prevAmount),
                          Int64.Parse(amountText),
                          "TopMenu_SuperRichCoin_Minus_PlusValue",
                          "TopMenu_SuperRichCoin_Count_PlusValue",
                          (int)EffectState.Scoin);
            }

            init = true;
            return updated;
        }

        /// <summary>
        /// Shows the wheel count from TimeBoxService without sound or effect.
        /// </summary>
        bool UpdateWheelCount()
        {
            var count = TimeBoxService.GetWheelCount();
            var next = count.ToString();
            var prev = this.prevText;
            var updated = prev != next;

            if (!init || updated)
            {
                UpdateAssetAmount(next);
            }

            return updated;
        }

        /// <summary>
        /// Gets the OCoin item ID from ConsumeItemTable and shows its inventory count.
        /// </summary>
        bool UpdateOCoinCount()
        {
            var itemID = ConsumeItemTable.Instance.GetOCointItemID();
            return UpdateInventoryItemCount(itemID);
        }

        /// <summary>
        /// Shows the gift receipt count, which SetAmountSuffix pairs with a "/max" suffix.
        /// </summary>
        bool UpdateGiftReceitCount()
        {
            var itemID = ConsumeItemTable.Instance.GetGiftReceitItemID();
            return UpdateInventoryItemCount(itemID);
        }

        /// <summary>
        /// Shows the ItemValue of the inventory entry for itemID; a missing entry, or one that is
        /// not an InventoryItem, counts as 0.
        /// </summary>
        bool UpdateInventoryItemCount(int itemID)
        {
            var itemCount = 0;
            var gameItem = MaldivesUnity.MaldivesInventory.Find(itemID);
            InventoryItem inventoryItem = null;

            if (gameItem != null)
            {
                inventoryItem = gameItem as InventoryItem;
            }

            if (inventoryItem != null)
            {
                itemCount = inventoryItem.ItemValue;
            }

            var next = itemCount.ToString();
            var prev = this.prevText;
            var updated = prev != next;

            if (!init || updated)
            {
                UpdateAssetAmount(next);
            }

            return updated;
        }

        /// <summary>
        /// Every write goes through amountText, so prevText always tracks the last written value.
        /// </summary>
        void UpdateAssetAmount(string text)
        {
            amountText = text;
        }

        /// <summary>
        /// Only a strictly larger next value counts as a gain. A gain plays the plus sound and, if
        /// the object is active in the hierarchy (StartCoroutine requires this), starts the delayed
        /// effect. Anything else plays only the minus sound. Example: 500 to 300 plays
        /// listStrMinusSound[effectState] with no effect.
        /// </summary>
        void SetEffect(long prev, long next, string prevID, string nextID, int effectState)
        {
            var sign = false;

            if (prev < next)
            {
                sign = true;
            }

            if (sign == true)
            {
                if (gameObject.activeInHierarchy)
                    StartCoroutine(PlayEffect(effectState));

                AudioController.Play(listStrPlusSound[effectState]);
            }
            else
                AudioController.Play(listStrMinusSound[effectState]);

        }

        /// <summary>
        /// The raw value last written; it can differ from the displayed text when the label formats
        /// the value through a StringId.
        /// </summary>
        private string prevText;
        /// <summary>
        /// The getter returns the label's displayed text, or null without a label. The setter
        /// records the raw value in prevText before writing it.
        /// </summary>
        private string amountText
        {
            get
            {
                return assetAmount != null ? assetAmount.Text : null;
            }
            set
            {
                prevText = value;

                if (assetAmount != null)
                {
                    // A label without a StringId takes the value as plain text; otherwise the
                    // value goes through DoRefresh.
                    if (string.IsNullOrEmpty(assetAmount.StringId))
                    {
                        assetAmount.Text = value;
                    }
                    else
                    {
                        assetAmount.DoRefresh(value);
                    }
                }
            }
        }

        private bool skipTween;
        /// <summary>
        /// Waits effectDelayTime seconds, then activates the effect for effectState; deactivating
        /// the object during the wait stops the coroutine, so the effect is not shown.
        /// </summary>
        IEnumerator PlayEffect(int effectState)
        {
            yield return new WaitForSeconds(effectDelayTime);
            listPlayEffect[effectState].SetActive(true);
        }

        /// <summary>
        /// Restarts the DOTween tweens for tweenTarget, except while skipTween is set.
        /// </summary>
        public void OnEndPlus()
        {
            if (tweenTarget != null && skipTween == false)
            {
                DOTween.Restart(tweenTarget);
            }
        }

        public void OnEndMinus()
        {
        }
    }
}
