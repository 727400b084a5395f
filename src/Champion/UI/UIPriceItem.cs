/*
 * Displays a price as a currency icon plus an amount, and colors the attached button to match the
 * currency. The price type picks the icon from a fixed table and the button colors from the
 * serialized styles. The formatted-string overload just shows text with no icon and leaves the
 * button colors unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using Marlboro.Shop;

namespace Champion.UI
{
    public class UIPriceItem : MonoBehaviour
    {
        [SerializeField] private UISprite iconType = null;
        [SerializeField] private UILabelHelper labelAmount = null;
        [SerializeField] private UICustomButton button = null;
        [SerializeField] private ButtonStyle[] buttonStyle = null;

        /// <summary>
        /// Maps a price type code to a sprite name; a type not listed here gets no icon.
        /// </summary>
        private static Dictionary<string, string> PriceIcons = new Dictionary<string, string>()
        {
            { "G", "top_money" },
            { "C", "top_gold" },
            { "GiftReceit", "top_gift" },
        };

        private static string GetPriceIconName(string priceType)
        {
            string result = null;
            // TryGetValue leaves result null on a miss, so an unknown type hides the icon in
            // SetPrice.
            PriceIcons.TryGetValue(priceType, out result);
            return result;
        }

        private bool showIcon
        {
            get
            {
                return iconType != null && iconType.gameObject.activeSelf;
            }
            set
            {
                if (iconType != null)
                    iconType.gameObject.SetActive(value);
            }
        }

        public void SetPrice(IPurchasable data)
        {
            SetPrice(data.priceType, data.priceAmount);
        }

        public void SetPrice(string priceType, int priceAmount)
        {
            if (iconType != null)
            {
                string icon = GetPriceIconName(priceType);
                // Icon visibility follows the lookup: for example, type C shows top_gold, while an
                // unknown type hides the sprite.
                showIcon = !string.IsNullOrEmpty(icon);
                iconType.spriteName = icon;
            }

            if (labelAmount != null)
                labelAmount.DoRefresh(priceAmount);

            SetButtonStyle(priceType);
        }

        public void SetPrice(string formattedPrice)
        {
            showIcon = false;

            if (labelAmount != null)
                labelAmount.Text = formattedPrice;
        }

        /// <summary>
        /// The first style whose priceType equals the given type wins. With no match, the button
        /// keeps whatever colors it already had, including colors set for an earlier price.
        /// </summary>
        private void SetButtonStyle(string priceType)
        {
            if (button != null && buttonStyle != null && buttonStyle.Length > 0)
            {
                for (int i = 0; i < buttonStyle.Length; ++i)
                {
                    if (buttonStyle[i].priceType == priceType)
                    {
                        button.defaultColor = buttonStyle[i].defaultColor;
                        button.hover = buttonStyle[i].hover;
                        button.pressed = buttonStyle[i].pressed;
                        button.disabledColor = buttonStyle[i].disabledColor;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// One entry per price type, giving the four button colors.
        /// </summary>
        [System.Serializable]
        public class ButtonStyle
        {
            public string priceType;
            public Color defaultColor;
            public Color hover;
            public Color pressed;
            public Color disabledColor;
        }
    }
}
